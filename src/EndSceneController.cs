/*
 * Runs the closing scene: the player walks to a target, music starts, a boy walks over in two
 * legs, then credits show, the camera drifts and an exit button appears. EndScene, repeated every
 * 0.01 seconds, moves each actor a fixed distance per call and uses inTarget, boyEnabled, boyStep
 * and camEnabled to pass control from stage to stage. Start schedules the barks, cry, laugh and
 * bubble changes on fixed timers, and Exit clears levelName and loads LoadingScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndSceneController : MonoBehaviour {
    public GameObject player;
    public GameObject target;
    public GameObject boy;
    public GameObject[] boyTargets;
    private bool boyEnabled;
    private int boyStep;
    private bool inTarget;
    public AudioSource touchingMusic;
    public GameObject boyBubble1;
    public GameObject boyBubble2;
    public GameObject congratsBubble;
    //credits
    public GameObject credits;
    //Cam
    public GameObject camTarget;
    public GameObject cam;
    private bool camEnabled;
    //exitButton
    public GameObject exitButton;
    //sounds
    public AudioSource buttonClickSound;

    //sounds2
    public AudioSource dogBark;
    public AudioSource boyLaugh;
    public AudioSource dogCry;

    // Use this for initialization
    void Start () {
        PlayerPrefs.SetInt("stepsOpened", 41);
        player.GetComponent<Animator>().SetBool("walk", true);
        InvokeRepeating("EndScene", 0.01f, 0.01f);
        if (PlayerPrefs.GetInt("hardEnabled") == 0)
        {
            
        }
        // These timers run from scene start, apart from the walking stages: HideCongrats at 10 s,
        // barks at 2, 2.5 and 3 s, the laugh at 3 s and the cry at 6 s.
        Invoke("HideCongrats", 10f);

        Invoke("Bark", 2);
        Invoke("Bark", 2.5f);
        Invoke("Bark", 3);
        Invoke("Cry", 6);
        Invoke("Laugh", 3);
    }

    private void Bark()
    {
        dogBark.Play();
    }

    private void Cry()
    {
        dogCry.Play();
    }

    private void Laugh()
    {
        boyLaugh.Play();
    }

    private void EndScene()
    {
        // inTarget makes the arrival block run once. Afterwards the else branch still runs on each
        // call, and because the player is already within 0.1 units it snaps him onto the target
        // and holds him there.
        if (Vector3.Distance(player.transform.position, target.transform.position) < 0.1f && !inTarget)
        {
            player.GetComponent<Animator>().SetBool("walk", false);
            player.GetComponent<Animator>().SetTrigger("listen");
            inTarget = true;
            touchingMusic.Play();
            boy.GetComponent<Animator>().SetBool("walk", true);
            boyEnabled = true;
            boyBubble1.SetActive(true);
            
        }
        else
        {
            player.transform.position = Vector3.MoveTowards(player.transform.position, target.transform.position, 0.08f);
        }
        // Boy stage: the first leg runs at 0.08 per call to boyTargets[0] and the second at 0.05
        // to boyTargets[1]; the second check runs in the same call in which the step switches.
        if (boyEnabled && Vector3.Distance(boy.transform.position, boyTargets[boyStep].transform.position) < 0.1f && boyStep == 0)
        {
            boyStep = 1;
            
        }
        else if (boyEnabled && boyStep == 0)
        {
            boy.transform.position = Vector3.MoveTowards(boy.transform.position, boyTargets[boyStep].transform.position, 0.08f);
        }
        if (boyEnabled && Vector3.Distance(boy.transform.position, boyTargets[boyStep].transform.position) < 0.1f && boyStep == 1)
        {
            boy.GetComponent<Animator>().SetBool("walk", false);
            // End (the exit button) follows 20 s and Talk2 2 s after the boy arrives; clearing
            // boyEnabled keeps these from being scheduled again.
            Invoke("End", 20f);
            Invoke("Talk2", 2.0f);
            camEnabled = true;
            boyEnabled = false;
            credits.GetComponent<Animator>().SetBool("show", true);
        }
        else if (boyEnabled && boyStep == 1)
        {
            boy.transform.position = Vector3.MoveTowards(boy.transform.position, boyTargets[boyStep].transform.position, 0.05f);
        }

        if(camEnabled)
        {
            // At 0.005 per call the camera drift is slow: a 1-unit gap takes 200 calls.
            cam.transform.position = Vector3.MoveTowards(cam.transform.position, camTarget.transform.position, 0.005f);
        }
    }

    /// <summary>
    /// Also hides boyBubble2, 10 s after start, whatever stage the boy has reached.
    /// </summary>
    private void HideCongrats()
    {
        congratsBubble.SetActive(false);
        boyBubble2.SetActive(false);
    }

    private void Talk2()
    {
        boyBubble1.SetActive(false);
        boyBubble2.SetActive(true);
    }

    private void End()
    {
        exitButton.SetActive(true);
    }

    public void Exit()
    {
        buttonClickSound.Play();
        // An empty levelName is written before LoadingScene loads, unlike the other scenes, which
        // store a level name there.
        PlayerPrefs.SetString("levelName", "");
        SceneManager.LoadScene("LoadingScene");
    }
}
