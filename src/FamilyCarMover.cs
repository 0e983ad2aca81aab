/*
 * Runs the opening sequence: timed title screens, then a repeating MovingCar tick that chains a
 * text slide, a camera tilt, a countdown, the boy walking to the car, the car driving off, the dog
 * walking up, a truck arriving, the junkman's dialogue and departure, and a final camera return.
 * Start reads the saved music and skip settings and schedules Jep, whose Invokes step through the
 * title screens up to HideFirstScreen5, which starts the tick. Each stage has an enabled flag and
 * often a step index; reaching a target within 0.1 units clears the flag and raises the next stage
 * or schedules a timed callback, ending in StartGame.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class FamilyCarMover : MonoBehaviour
{
    /// <summary>
    /// Waypoints for this object, the car; at each one the car takes the waypoint's rotation and
    /// moves on to the next.
    /// </summary>
    public GameObject[] targets;
    /// <summary>
    /// Distance moved per MovingCar call, not per second.
    /// </summary>
    public float speed;
    private bool carMoving;
    private int step;
    private bool moveCamera;
    public GameObject camTarget;
    public GameObject cam;
    private bool moveDog;
    public GameObject dog;
    public GameObject dogTarget;

    //boy
    private bool boyMoving;
    public GameObject camTarget1;
    public GameObject boy;
    public GameObject boyTarget1;
    public GameObject boyTarget2;
    private int boyStep;

    //smoke
    public ParticleSystem p1;
    public ParticleSystem p2;


    //bubbles 
    public GameObject smoke;
    public GameObject bubble;
    public GameObject bubble2;

    //counter
    private bool counterEnabled;
    /// <summary>
    /// Calls to wait after the camera tilt before the boy starts: it is decremented from 100 on
    /// each call, and the boy starts once it drops below zero, after 101 calls.
    /// </summary>
    private int startCounter = 100;

    //text counter
    public GameObject[] presentsTextPositions;
    public GameObject presentsText;
    private int textStep;
    private bool textEnabled;

    //camTilt
    public GameObject camTiltPos2;
    private bool camTiltEnabled;

    //firstScreen
    public GameObject[] firstScreens;

    //startMusic
    public AudioSource startMusic;

    //bubbles
    private bool bubblesEnabled;

    //truck
    public GameObject truck;
    public GameObject[] truckTargets;
    private int truckStep;
    private bool truckEnabled;

    //cam2
    private bool movCam2;
    public GameObject[] cam2Targets;
    private int cam2Step;
    

    //junkman
    private bool junkmanEnabled;
    private int junkmanStep;
    public GameObject junkman;
    public GameObject[] junkmanTargets;

    //jbubbles

    public GameObject jBubble1;
    public GameObject jBubble2;
    public GameObject jBubble3;

    //bubble3,4
    public GameObject bubble3;
    public GameObject bubble4;

    //sounds
    public AudioSource truckSOund;
    

    //junkman2
    private bool junkmanEnabled2;

    //truck2
    private bool truckEnabled2;

    //cam3
    private bool movCam3;

    //Wheels
    public WheelSpinner w1;
    public WheelSpinner w2;

    //cars lightd
    public Light b1;
    public Light b2;

    //sounds
    public AudioSource truckIdle;
    public AudioSource brakeSqueeze;
    public AudioSource puppyCry;
    public AudioSource puppyBark;
    public AudioSource puppyCrySHort;

    //firstscene new
    private int firstScreenStep;
    /// <summary>
    /// Animators paired with firstScreens: indexes 0 and 1 get show and then shake, and index 2 is
    /// shown at 9 s and hidden by HideHouse 2 s later.
    /// </summary>
    public Animator[] firstScreenAnims;

    //windowDown
    public GameObject startWindow;

    //button
    public GameObject skipButton;

    //truckParticles
    public ParticleSystem truckParticles1;
    public ParticleSystem truckParticles2;
    public ParticleSystem truckParticles3;
    //music button
    public Button musicButton;
    /// <summary>
    /// True means music on; it is stored inverted in PlayerPrefs mapMusic, as 0 for on and 1 for
    /// off.
    /// </summary>
    private bool music = true;
    public Sprite musicON;
    public Sprite musicOFF;
    //buttonClickSound
    public AudioSource buttonClickSound;

    //sounds
    public AudioSource blahSound;
    public AudioSource hahaSound;
    public AudioSource boyLaugh;
    



    // Use this for initialization
    void Start()
    {
        musicButton.gameObject.SetActive(false);
        // A missing mapMusic key reads as 0, so music starts on by default; 0.415 is the same
        // on-volume that ToggleMusic uses.
        if (PlayerPrefs.GetInt("mapMusic") == 0)
        {
            music = true;
            musicButton.image.sprite = musicON;
            startMusic.volume = 0.415f;
        }
        else
        {
            music = false;
            musicButton.image.sprite = musicOFF;
            startMusic.volume = 0;
        }

        // The skip button is shown only when flyby is saved as 1.
        if (PlayerPrefs.GetInt("flyby") == 1)
        {
            skipButton.SetActive(true);
        }
        else
        {
            skipButton.SetActive(false);
        }
           
        
        // Jep runs 1 s after Start, so every title timing scheduled there is offset by that
        // second.
        Invoke("Jep", 1);
    }

    private void Jep()
    {
        firstScreens[0].SetActive(true);
        buttonClickSound.Play();
        firstScreenAnims[0].SetBool("show", true);

        // Title timeline, in seconds after Jep: screen 0 to 1 at 4, screen 1 hidden with the
        // index-2 animation at 9, shake at 13, screen 2 at 14, barks from 15 to 19 with a laugh at
        // 15.5, screen 2 to 3 at 21, window and music button at 31, and the MovingCar loop at 32.
        Invoke("HideFirstScreen0", 4f);
        Invoke("HideFirstScreen1", 9f);
        Invoke("HideFirstScreen2", 13f);
        Invoke("HideFirstScreen25", 14.0f);
        Invoke("Bark", 15);
        Invoke("BoyLaugh", 15.5f);
        Invoke("Bark", 16);
        Invoke("Bark", 17);
        Invoke("Bark", 17.5f);
        Invoke("Bark", 19);
        Invoke("HideFirstScreen3", 21);
        Invoke("HideFirstScreen4", 31f);
        Invoke("HideFirstScreen5", 32f);
    }

    /// <summary>
    /// Skipping loads the level directly, bypassing the rest of the title and MovingCar sequence.
    /// </summary>
    public void SkipButtonPushed()
    {
        StartGame();
    }

    void HideText()
    {
        presentsText.SetActive(false);
    }

    private void SwitchFirstScreen()
    {
        
    }

    private void HideFirstScreen0()
    {
        firstScreens[0].SetActive(false);
        firstScreens[1].SetActive(true);
        firstScreenAnims[1].SetBool("show", true);
    }

    private void HideFirstScreen1()
    {
        firstScreens[1].SetActive(false);
        firstScreenAnims[2].SetBool("show", true);
        Invoke("HideHouse", 2);
    }

    private void HideHouse()
    {
        firstScreenAnims[2].SetBool("show", false);
    }

    private void HideFirstScreen2()
    {
        firstScreenAnims[0].SetBool("shake", true);
        firstScreenAnims[1].SetBool("shake", true);
    }

    private void BoyLaugh()
    {
        boyLaugh.Play();
    }

    private void HideFirstScreen25()
    {
        firstScreens[2].SetActive(true);
    }

    private void Bark()
    {
        puppyBark.Play();
    }

    private void HideFirstScreen3()
    {
        firstScreens[2].SetActive(false);
        firstScreens[3].SetActive(true);
    }

    private void HideFirstScreen4()
    {
        startWindow.GetComponent<Animator>().SetBool("move", true);
        musicButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Places the text at its first waypoint before the loop starts, so the first text check finds
    /// it already there and heads for the second.
    /// </summary>
    private void HideFirstScreen5()
    {
        presentsText.transform.position = presentsTextPositions[textStep].transform.position;
        InvokeRepeating("MovingCar", 0.01f, 0.01f);
        textEnabled = true;
        presentsText.SetActive(true);
        startMusic.Play();
    }

    

    /// <summary>
    /// Each call advances every active stage by a fixed amount, in the order below. Several checks
    /// call Vector3.Distance before testing their flag, so presentsTextPositions, truckTargets,
    /// cam2Targets and junkmanTargets need assigned entries at their current index from the first
    /// call.
    /// </summary>
    void MovingCar()
    {
        //speech mover

        if (Vector3.Distance(presentsText.transform.position, presentsTextPositions[textStep].transform.position) < 0.1f && textEnabled)
        {
            // The text slides at 0.1 per call through presentsTextPositions; at the last entry it
            // stops, is hidden 3 s later, and the camera tilt begins.
            if (textStep < presentsTextPositions.Length - 1)
            {
                textStep += 1;
                
            }
            else
            {
                textEnabled = false;
                Invoke("HideText", 3);

                //cam tilt

                camTiltEnabled = true;
                
            }
        }
        else if (textEnabled)
        {
            presentsText.transform.position = Vector3.MoveTowards(presentsText.transform.position, presentsTextPositions[textStep].transform.position, 0.1f);

        }



        // Compares only the x components of the two quaternions, not angles, with a 0.1 tolerance;
        // until then the camera turns 0.1 degrees per call, and arrival starts the countdown.
        if (Mathf.Abs(cam.transform.rotation.x - camTiltPos2.transform.rotation.x) < 0.1f && camTiltEnabled)
        {
            
            camTiltEnabled = false;
            
            counterEnabled = true;
        }
        else if (camTiltEnabled)
        {
            cam.transform.rotation = Quaternion.RotateTowards(cam.transform.rotation, camTiltPos2.transform.rotation, 0.1f);
        }


        // Starting the boy also raises moveCamera, so the camera heads for camTarget while he
        // walks. carMoving keeps the boy from being started again: after he reaches the car,
        // boyMoving is false and the else branch keeps decrementing startCounter with no effect.
        if (counterEnabled && startCounter < 0 && !boyMoving && !carMoving)
        {
            boyMoving = true;
            moveCamera = true;
            boy.GetComponent<Animator>().SetBool("walk", true);

        }
        else if (!boyMoving && counterEnabled)
        {
            startCounter--;
        }

        //boy
        if (boyMoving)
        {
            // The boy walks to boyTarget1 at 0.06 per call, then takes boyTarget2's rotation and
            // walks to it at 0.1 per call.
            if (Vector3.Distance(boy.transform.position, boyTarget1.transform.position) < 0.1f && boyStep == 0)
            {
                boyStep = 1;
                boy.transform.rotation = boyTarget2.transform.rotation;
            }
            else if (boyStep == 0)
            {
                boy.transform.position = Vector3.MoveTowards(boy.transform.position, boyTarget1.transform.position, 0.06f);

            }

            if (Vector3.Distance(boy.transform.position, boyTarget2.transform.position) < 0.1f && boyStep == 1)
            {
                // Reaching the car starts it: particles, wheel spinners, smoke, and both lights at
                // intensity 1.
                carMoving = true;
                boyMoving = false;
                boy.GetComponent<Animator>().SetBool("walk", false);
                p1.Play();
                p2.Play();
                w1.enabled = true;
                w2.enabled = true;
                smoke.SetActive(true);
                b1.intensity = 1;
                b2.intensity = 1;
            }
            else if (boyMoving && boyStep == 1)
            {
                boy.transform.position = Vector3.MoveTowards(boy.transform.position, boyTarget2.transform.position, 0.1f);

            }

        }

        // The step < targets.Length guard ends the drive after the last waypoint. The music fades
        // by 0.001 per call only while the car is moving, so from 0.415 it takes 415 moving calls
        // to reach 0.
        if (carMoving && step < targets.Length)
        {
            if (Vector3.Distance(transform.position, targets[step].transform.position) < 0.1f)
            {
                transform.rotation = targets[step].transform.rotation;
                step++;
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, targets[step].transform.position, speed);
                //turn the sound down
                if (startMusic.volume > 0)
                {
                    startMusic.volume = startMusic.volume - 0.001f;
                }
            }
        }

        // Once the car has advanced its step to 3 and the camera is idle, the camera move is
        // raised again.
        if (step == 3 && !moveCamera)
        {
            moveCamera = true;
        }

        //move camera
        if (moveCamera)
        {
            cam.transform.position = Vector3.MoveTowards(cam.transform.position, camTarget.transform.position, 0.02f);
            if (Vector3.Distance(cam.transform.position, camTarget.transform.position) < 0.1f)
            {
                moveDog = true;
                moveCamera = false;
                // Arriving at camTarget releases the dog and sets step to 4 directly, so the car's
                // next waypoint is targets[4]; the drive ends if targets has four or fewer
                // entries.
                step = 4;
            }
        }

        //move dog and start car
        if (moveDog)
        {
            // bubblesEnabled, set when the dog arrives, keeps the dog still and stops its arrival
            // block from running again if moveDog is raised later.
            if (!bubblesEnabled)
            {
                dog.transform.position = Vector3.MoveTowards(dog.transform.position, dogTarget.transform.position, 0.03f);
                dog.GetComponent<Animator>().SetBool("walk", true);
            }
            if (Vector3.Distance(dog.transform.position, dogTarget.transform.position) < 0.1f && moveDog && !bubblesEnabled)
            {
                moveDog = false;
                bubble.SetActive(true);
                bubblesEnabled = true;
                // ActivateTruck at 4 s hides bubble2 and starts the truck; SwitchBubble at 5 s
                // hides bubble.
                Invoke("SwitchBubble", 5);
                Invoke("ActivateTruck", 4);
                dog.GetComponent<Animator>().SetBool("walk", false);
                puppyCrySHort.Play();
                dog.GetComponent<Animator>().SetTrigger("listen");
            }
        }

        // The truck visits truckTargets 0 to 3 at 0.03 per call. Reaching index 0 (truckStep
        // becoming 1) plays the brake and idle sounds, and reaching index 3 stops it, starts the
        // second camera move and brings the junkman 1 s later.
        if (Vector3.Distance(truck.transform.position, truckTargets[truckStep].transform.position) < 0.1f && truckEnabled)
        {
            if (truckStep < 3)
            {
                truckStep++;
                if (truckStep == 1)
                {
                    brakeSqueeze.Play();
                    truckIdle.Play();
                }
            }
            else
            {

                truckEnabled = false;
                movCam2 = true;
                Invoke("BringJ", 1);
            }
        }
        else if (truckEnabled)
        {
            truck.transform.position = Vector3.MoveTowards(truck.transform.position, truckTargets[truckStep].transform.position, 0.03f);

        }

        // Second camera move, to cam2Targets at the current cam2Step, at 0.03 per call.
        if (Vector3.Distance(cam.transform.position, cam2Targets[cam2Step].transform.position) < 0.1f && movCam2)
        {
            movCam2 = false;

        }
        else if (movCam2)
        {
            cam.transform.position = Vector3.MoveTowards(cam.transform.position, cam2Targets[cam2Step].transform.position, 0.03f);

        }

        //junkmanmove
        if (Vector3.Distance(junkman.transform.position, junkmanTargets[junkmanStep].transform.position) < 0.1f && junkmanEnabled)
        {
            // The junkman walks to junkmanTargets 0 and then 1. At 1 the dialogue timeline starts:
            // bubbles switch at 5, 10 and 15 s, the laugh comes at 17 s, and at 20 s PBubble4
            // sends him on.
            if (junkmanStep == 0)
            {
                junkmanStep++;

            }
            else if (junkmanStep == 1)
            {
                junkmanEnabled = false;
                junkman.GetComponent<Animator>().SetBool("walk", false);
                jBubble1.SetActive(true);
                blahSound.Play();
                dog.GetComponent<Animator>().SetBool("listen", true);
                Invoke("PBubble", 5);
                Invoke("PBubble2", 10);
                Invoke("PBubble3", 15);
                Invoke("Haha", 17);
                Invoke("PBubble4", 20);
            }

        }
        else if (junkmanEnabled)
        {
            junkman.transform.position = Vector3.MoveTowards(junkman.transform.position, junkmanTargets[junkmanStep].transform.position, 0.03f);

        }

        //junkman2
        if (Vector3.Distance(junkman.transform.position, junkmanTargets[junkmanStep].transform.position) < 0.1f && junkmanEnabled2)
        {
            // After PBubble4 has advanced junkmanStep to 2, reaching that target hides the junkman
            // and swaps the idle loop for the truck sound, and the truck leaves 2 s later.
            junkmanEnabled2 = false;
            junkman.GetComponent<Animator>().SetBool("walk", false);
            junkman.SetActive(false);
            truckIdle.Stop();
            truckSOund.Play();
            Invoke("TruckLeaves", 2);
        }
        else if (junkmanEnabled2)
        {
            junkman.transform.position = Vector3.MoveTowards(junkman.transform.position, junkmanTargets[junkmanStep].transform.position, 0.03f);

        }

        //truck2
        if (Vector3.Distance(truck.transform.position, truckTargets[truckStep].transform.position) < 0.1f && truckEnabled2)
        {
            // The truck's exit leg runs to truckTargets[4] at 0.08 per call once TruckLeaves
            // enables it.
            truckEnabled2 = false;
            


        }
        else if (truckEnabled2)
        {
            truck.transform.position = Vector3.MoveTowards(truck.transform.position, truckTargets[truckStep].transform.position, 0.08f);

        }

        // Final camera return to camTarget; arrival schedules StartGame 6 s later.
        if (Vector3.Distance(cam.transform.position, camTarget.transform.position) < 0.1f && movCam3)
        {
            movCam3 = false;
            Invoke("StartGame", 6f);


        }
        else if (movCam3)
        {
            cam.transform.position = Vector3.MoveTowards(cam.transform.position, camTarget.transform.position, 0.03f);

        }
    }

    //music

    public void ToggleMusic()
    {
        // Turning music on restores 0.415 even if the car's fade had lowered it, and the fade then
        // continues from there while the car moves; turning it off sets 0, where the fade stops.
        if (music)
        {
            music = false;
            musicButton.image.sprite = musicOFF;
            PlayerPrefs.SetInt("mapMusic", 1);
            startMusic.volume = 0;
        }
        else
        {
            music = true;
            musicButton.image.sprite = musicON;
            PlayerPrefs.SetInt("mapMusic", 0);
            startMusic.volume = 0.415f;
        }
    }

    private void TruckLeaves()
    {
        truckEnabled2 = true;
        truckParticles1.Play();
        truckParticles2.Play();
        truckParticles3.Play();
        dog.GetComponent<Animator>().SetBool("down", true);
        Invoke("LastBubble", 2);
        // truckStep goes from 3 to 4 here, the target used by the truck's exit leg.
        truckStep++;
    }

    private void PBubble()
    {
        jBubble1.SetActive(false);
        dog.GetComponent<Animator>().SetBool("listen", false);
        jBubble2.SetActive(true);
    }

    private void PBubble2()
    {
        puppyBark.Play();
        jBubble2.SetActive(false);
        bubble3.SetActive(true);
        junkman.GetComponent<Animator>().SetTrigger("surprise");
    }

    private void BringJ()
    {
        junkmanEnabled = true;
        junkman.GetComponent<Animator>().SetBool("walk", true);

    }

    private void PBubble3()
    {
        bubble3.SetActive(false);
        jBubble3.SetActive(true);
    }

    private void PBubble4()
    {
        jBubble3.SetActive(false);
        dog.GetComponent<Animator>().SetBool("listen", false);
        // Moves the junkman on to his third target, the one the junkman2 stage walks to.
        junkmanStep++;
        junkmanEnabled2 = true;
        junkman.GetComponent<Animator>().SetBool("walk", true);
    }

    /// <summary>
    /// Starts the final camera return and shows the last bubble with a short cry.
    /// </summary>
    private void LastBubble()
    {
        movCam3 = true;
        dog.GetComponent<Animator>().SetBool("down", false);
        bubble4.SetActive(true);
        puppyCrySHort.Play();
    }

    private void ActivateTruck()
    {
        bubble2.SetActive(false);
        truckEnabled = true;
    }

    /// <summary>
    /// Shared by the skip button and the end of the sequence: it writes Basic20Scene as levelName
    /// before loading LoadingScene.
    /// </summary>
    private void StartGame()
    {
        PlayerPrefs.SetString("levelName", "Basic20Scene");
        SceneManager.LoadScene("LoadingScene");
    }

    private void SwitchBubble()
    {
        bubble.SetActive(false);        
    }

    private void Haha()
    {
        hahaSound.Play();
        dog.GetComponent<Animator>().SetBool("listen", true);
    }
}
