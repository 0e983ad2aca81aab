/*
 * Runs a cutscene on physics steps once a 4-second delay ends. The player walks to one target, the
 * camera zooms in, and the lamb walks to its target. Five speech bubbles are then shown one after
 * another, and LoadingScene is loaded. Each stage clears its flag and sets the next one on
 * arrival.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LambSceneController : MonoBehaviour {

	public GameObject[] pTargets;
	int pStep;
	bool pEnabled = true;
	public GameObject player;


	public GameObject cam;
	bool camZoomInEnabled;

	public GameObject lamb;
	bool lambEnabled;
	public GameObject[] lTargets;
	int lStep;

	public GameObject[] bubbles;
	int bubbleStep;
	bool bubblesEnabled;
	int bubbleCounter;

	public GameObject skipButton;

	bool started;

	public AudioSource dogBarkSound;
	public AudioSource lambSound;
	public AudioSource buttonClickSound;

	public GameObject brainBubble;


	int counter = 500;

	// Use this for initialization
	void Start () {
	
		cam.SetActive (true);

		Invoke ("Started", 4f);

	}

	void Started () {
		player.gameObject.GetComponent<Animator>().SetBool("walk", true);
		started = true;
	}

	public void SkipIntro () {
		buttonClickSound.Play();
		EndThisScene ();
	}


	void FixedUpdate () {
		if (started) {
			// pStep and lStep are never changed, so only the first entry of pTargets and lTargets
			// is used.
			if (pEnabled && Vector3.Distance (player.transform.position, pTargets [pStep].transform.position) < 0.1f) {
				pEnabled = false;
				player.gameObject.GetComponent<Animator>().SetBool("walk", false);
				camZoomInEnabled = true;
			} else if (pEnabled) {
				player.transform.position = Vector3.MoveTowards (player.transform.position, pTargets [pStep].transform.position, 0.08f);
			}

			if (camZoomInEnabled && cam.GetComponent<Camera>().fieldOfView < 12.4f) {
				camZoomInEnabled = false;
				lambEnabled = true;
			} else if (camZoomInEnabled) {
				cam.GetComponent<Camera>().fieldOfView -= 0.2f;
			}

			if (lambEnabled && Vector3.Distance (lamb.transform.position, lTargets [lStep].transform.position) < 0.1f) {
				lambEnabled = false;
				bubblesEnabled = true;
			} else if (lambEnabled) {
				lamb.transform.position = Vector3.MoveTowards (lamb.transform.position, lTargets [lStep].transform.position, 0.06f);
			}

			// This block runs once, since it clears its own flag. It schedules bubbles 1 to 4 at
			// 5, 10, 15 and 20 seconds, and the last switch ends the scene 6 seconds later, 26
			// seconds after the lamb arrives. bubbles needs at least five entries.
			if (bubblesEnabled) {
				bubbles[0].SetActive (true);
				dogBarkSound.Play();
				bubblesEnabled = false;
				Invoke ("SwitchBubble1", 5f);
				Invoke ("SwitchBubble2", 10f);
				Invoke ("SwitchBubble3", 15f);
				Invoke ("SwitchBubble4", 20f);
			}
		}
	}

	void SwitchBubble1 () {
		bubbles[0].SetActive (false);
		bubbles [1].SetActive (true);
		lambSound.Play ();
		player.gameObject.GetComponent<Animator>().SetTrigger("listen");
	}

	void SwitchBubble2 () {
		bubbles [1].SetActive (false);
		bubbles [2].SetActive (true);
		dogBarkSound.Play ();
	}

	void SwitchBubble3 () {
		bubbles [2].SetActive (false);
		bubbles [3].SetActive (true);
	}

	void SwitchBubble4 () {
		bubbles [3].SetActive (false);
		bubbles [4].SetActive (true);
		Invoke ("EndThisScene", 6f);
	}

	void EndThisScene () {
		// Stores the same levelName that GandalfEncounter writes at its start.
		PlayerPrefs.SetString ("levelName", "Shuffling");
		SceneManager.LoadScene ("LoadingScene");
	}
}
