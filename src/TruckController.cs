/*
 * Drives an intro truck toward a target in fixed steps every 0.01 s. As the truck passes two
 * markers, a dog steps through listen, jump and landing moves. When the truck reaches its target,
 * or SkipIntro is called, the level name is stored as "Sliding" and LoadingScene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TruckController : MonoBehaviour
{

    public GameObject target1;
    public GameObject target2;

    public GameObject target;

    private int dogStep;
    public GameObject dog;
    public GameObject dogTarget1;
    public GameObject dogTarget2;
    public bool thisEnabled = true;

    public AudioSource truckSound;

    // Use this for initialization
    void Start()
    {
        InvokeRepeating("MovingTruck", 0.01f, 0.01f);
        truckSound.Play();
    }


    void MovingTruck()
    {

        if (thisEnabled == true)
        {
            // The test compares signed z, so it holds once the truck's z is less than 0.2 above
            // the marker, including after the truck has passed it. dogStep makes each stage happen
            // once, in order from 0 to 3.
            if ((transform.position.z - target2.transform.position.z) < 0.2f && dogStep == 0)
            {

                dog.GetComponent<Animator>().SetTrigger("listen");
                dogStep = 1;
            }

            if ((transform.position.z - target1.transform.position.z) < 0.2f && dogStep == 1)
            {
                Debug.Log("Jump");
                dogStep = 2;
                dog.GetComponent<Animator>().SetBool("jump", true);
            }

            if (dogStep == 2)
            {
                // Moves the dog up to 0.5 units per call. Once it is within 0.1 of the first
                // target, it switches to the second.
                dog.transform.position = Vector3.MoveTowards(dog.transform.position, dogTarget1.transform.position, 0.5f);
                if (Vector3.Distance(dog.transform.position, dogTarget1.transform.position) < 0.1f)
                {
                    dogStep = 3;
                }
            }


            if (dogStep == 3)
            {
                // Stage 3 has no exit, so the dog keeps heading for dogTarget2 until the scene
                // ends.
                dog.transform.position = Vector3.MoveTowards(dog.transform.position, dogTarget2.transform.position, 0.5f);


            }




            // Arrival is checked after the dog stages, so the dog still advances on the final
            // call. Until arrival, the truck moves up to 0.6 units per call toward target.
            if (Vector3.Distance(transform.position, target.transform.position) < 0.2f)
            {
                Debug.Log("In Target");
                // Clearing thisEnabled stops all further work in this repeating call while the
                // scene loads.
                thisEnabled = false;
                EndThisScene();
            }
            else
                transform.position = Vector3.MoveTowards(transform.position, target.transform.position, 0.6f);
        }

    }

    private void EndThisScene()
    {
        PlayerPrefs.SetString("levelName", "Sliding");
        SceneManager.LoadScene("LoadingScene");
    }

    public void SkipIntro()
    {
        EndThisScene();

    }
}
