/*
 * Plays a scripted scene in which the player object glides along preset targets, a truck pulls in,
 * a figure walks out, a can is thrown with a spin and a help bubble appears before control passes
 * to LoadingScene. MovingCar, repeated every 0.01 seconds from Start, drives all motion. Each
 * actor has an enabled flag and often a step index, and reaching a target (within 0.1 units)
 * clears that flag and raises the next actor's. Timed Invoke calls add the speech bubbles, brake
 * lights and the final scene change, and Skip jumps straight to that change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DumpsterScene : MonoBehaviour {

    //truck
    public GameObject truck;
    public GameObject[] truckTargets;
    private int truckStep;
    private bool truckEnabled = true;

    //junkman
    private bool junkManEnabled;
    public GameObject junkMan;
    public GameObject[] junkManTargets;
    private int junkManStep;

    //dumpster
    private bool pEnabled = true;
    private bool trashCanEnabled;
    public GameObject trashCan;
    public GameObject[] trashCanTargets;
    /// <summary>
    /// 0 while the can flies to its first target and 1 for the second; reaching the second ends the
    /// sequence through Help.
    /// </summary>
    private int trashCanSTep;

    //cam
    public GameObject cam;
    public GameObject[] pTargets;
    /// <summary>
    /// Index into pTargets: 0 and 1 are walked by the player stage, and the truck's arrival
    /// advances it once more so the player's drift during the junkman walk heads for the next
    /// entry.
    /// </summary>
    private int pStep;
    public GameObject player;

    //cat
    public GameObject cat;
    public GameObject catTarget;
    private bool catEnabled;

    //bubbles 
    public GameObject mumsBubble;
    public GameObject helpBubble;

    //button
    public GameObject skipButton;

    //sounds
    public AudioSource buttonClickSound;
    public AudioSource truckBrakeSound;
    public AudioSource truckIdleSound;
    public AudioSource throwSound;
    public AudioSource dogCrySOund;

    //brakelights
    public GameObject[] brakeLights;

    // Use this for initialization
    void Start () {
        cam.SetActive(true);
        player.SetActive(true);
        cat.SetActive(true);

        PlayerPrefs.SetString("levelName", "Sliding");

        Material Skybox1 = RenderSettings.skybox;
        Skybox1.SetFloat("_AtmosphereThickness", 1f);

        // Every stage moves by a fixed distance per call, so all speeds below are per 0.01-second
        // call rather than per second; changing this interval changes how fast everything moves.
        InvokeRepeating("MovingCar", 0.01f, 0.01f);
        truckIdleSound.Play();
    }

    private void Brake()
    {
        truckBrakeSound.Play();
        brakeLights[0].gameObject.SetActive(true);
        brakeLights[1].gameObject.SetActive(true);
        // The brake lights stay on for 1.5 seconds; brakeLights needs at least two entries.
        Invoke("StopBrakeLight", 1.5f);
    }

    private void StopBrakeLight()
    {
        brakeLights[0].gameObject.SetActive(false);
        brakeLights[1].gameObject.SetActive(false);
    }

    private void Mums()
    {
        mumsBubble.SetActive(true);
        
    }

    public void Skip()
    {
        buttonClickSound.Play();
        EndThisScene();
    }

    private void MovingCar()
    {
        // Fades the idle sound in by 0.00005 per call until it reaches 0.023; from a volume of 0
        // that takes 460 calls.
        if (truckIdleSound.volume < 0.023f)
        {
            truckIdleSound.volume = truckIdleSound.volume + 0.00005f;
        }


        // Player stage: moves toward pTargets[0] at 0.07 per call and, once within 0.1, advances
        // to step 1; the step-1 check below runs in the same call, so movement toward the second
        // target starts without a gap.
        if (pEnabled && Vector3.Distance(player.transform.position, pTargets[pStep].transform.position) < 0.1f && pStep == 0)
        {
                pStep++;
        }
        else if (pEnabled && pStep == 0)
        {
            player.transform.position = Vector3.MoveTowards(player.transform.position, pTargets[pStep].transform.position, 0.07f);

        }

        if (pEnabled && Vector3.Distance(player.transform.position, pTargets[pStep].transform.position) < 0.1f && pStep == 1)
        {
            // Clearing pEnabled stops the player stage, so Mums and Brake are scheduled once; they
            // fire 1 and 5 seconds later regardless of where the truck is.
            pEnabled = false;
            Invoke("Mums", 1);
            Invoke("Brake", 5);
        }
        else if (pEnabled && pStep == 1)
        {
            player.transform.position = Vector3.MoveTowards(player.transform.position, pTargets[pStep].transform.position, 0.06f);

        }

        if (catEnabled && Vector3.Distance(cat.transform.position, catTarget.transform.position) < 0.1f)
        {
            catEnabled = false;
        }
        else if (catEnabled )
        {
            cat.transform.position = Vector3.MoveTowards(cat.transform.position, catTarget.transform.position, 0.04f);

        }

        // The truck moves from the first call; on arrival it stops and hands over: mumsBubble is
        // hidden, the junkman and cat start, and pStep is advanced so the player's drift targets
        // the next pTargets entry.
        if (truckEnabled && Vector3.Distance(truck.transform.position, truckTargets[truckStep].transform.position) < 0.1f)
        {
            truckEnabled = false;
            mumsBubble.SetActive(false);
            junkManEnabled = true;
            catEnabled = true;
            pStep++;
            junkMan.GetComponent<Animator>().SetBool("walk", true);
        }
        else if (truckEnabled )
        {
            truck.transform.position = Vector3.MoveTowards(truck.transform.position, truckTargets[truckStep].transform.position, 0.08f);

        }

        // The junkman walks to junkManTargets[0] and then to [1]; at [1] he stops walking and
        // releases the trash can.
        if (junkManEnabled && Vector3.Distance(junkMan.transform.position, junkManTargets[junkManStep].transform.position) < 0.1f)
        {
            if (junkManStep == 0)
            {
                junkManStep = 1;
            }
            else if (junkManStep == 1)
            {
                trashCanEnabled = true;
                junkManEnabled = false;
                junkMan.GetComponent<Animator>().SetBool("walk", false);
                
            }

        }
        else if (junkManEnabled)
        {
            junkMan.transform.position = Vector3.MoveTowards(junkMan.transform.position, junkManTargets[junkManStep].transform.position, 0.06f);
            // The player drifts at 0.03 per call, and only while the junkman is walking.
            player.transform.position = Vector3.MoveTowards(player.transform.position, pTargets[pStep].transform.position, 0.03f);
        }


        // The trash can moves 1 unit per call, so short gaps are crossed almost at once, while it
        // turns 1 degree about x and y each call. The throw sound plays when it reaches its first
        // target, and reaching the second schedules Help 1 second later.
        if (trashCanEnabled && Vector3.Distance(trashCan.transform.position, trashCanTargets[trashCanSTep].transform.position) < 0.1f)
        {
            if (trashCanSTep == 0)
            {
                trashCanSTep = 1;
                throwSound.Play();
            }
            else if (trashCanSTep == 1)
            {
                trashCanEnabled = false;
                Invoke("Help", 1);
            }

        }
        else if (trashCanEnabled)
        {
            trashCan.transform.position = Vector3.MoveTowards(trashCan.transform.position, trashCanTargets[trashCanSTep].transform.position, 1f);
            trashCan.transform.Rotate(1f, 1f, 0f);

        }
    }

    private void Help()
    {
        helpBubble.SetActive(true);
        // The isPlaying check keeps a cry that is already sounding from restarting.
        if(!dogCrySOund.isPlaying)
            dogCrySOund.Play();
        Invoke("EndThisScene", 3);
    }

    /// <summary>
    /// Shared end point for the Help timeline and Skip: it writes levelName and then loads
    /// LoadingScene.
    /// </summary>
    private void EndThisScene()
    {
        PlayerPrefs.SetString("levelName", "Sliding");
        SceneManager.LoadScene("LoadingScene");
    }
}
