/*
 * Runs a cutscene on physics steps. Start freezes the lamb animators and places the player on
 * pTargets[0]. The player then walks through two targets, and reaching the first one sends the
 * lion toward lionTarget. When the player stops, a bubble and the listen animation follow 5
 * seconds later, and the outro's GameEnded is called after 10 seconds.
 */
using UnityEngine;

public class LambScene2 : MonoBehaviour {

	public GameObject[] lambs;

	public GameObject player;
	public GameObject[] pTargets;
	int pStep;
	bool pEnabled = true;

	public GameObject lion;
	bool lEnabled;

	public GameObject cam;

	public GameObject lBubble;
	public GameObject pBubble;

	public OutroScene outro;

	public GameObject lionTarget;

	public GameObject skipButton;

	public GameObject canvas;

	public AudioSource buttonClickSound;

	// Use this for initialization
	void Start () {
		canvas.SetActive (true);

		foreach (GameObject lamb in lambs) {
			lamb.gameObject.GetComponent<Animator>().enabled = false;
		}

		player.transform.position = pTargets [pStep].transform.position;
		// Starting at step 1 means the walk heads to pTargets[1]; pTargets[0] is only the spawn
		// point.
		pStep = 1;

		player.gameObject.GetComponent<Animator>().SetBool("walk", true);

		cam.SetActive (true);

	}

	public void SkipIntro () {
		buttonClickSound.Play();
		EndThisScene ();
	}

	void FixedUpdate () {
	

		if (pEnabled && Vector3.Distance(player.transform.position, pTargets[pStep].transform.position) < 0.1f && pStep == 1) {
			// Reaching pTargets[1] also releases the lion, and the step 2 block below starts
			// moving in the same call.
			pStep ++;
			lEnabled = true;
		} else if (pEnabled && pStep == 1) {
			player.transform.position = Vector3.MoveTowards(player.transform.position, pTargets[pStep].transform.position, 0.15f);
		}

		if (pEnabled && Vector3.Distance(player.transform.position, pTargets[pStep].transform.position) < 0.1f && pStep == 2) {
			pEnabled = false;
			player.gameObject.GetComponent<Animator>().SetBool("walk", false);
			Invoke ("PBubble", 5f);
			Invoke ("EndThisScene", 10f);
		} else if (pEnabled && pStep == 2) {
			player.transform.position = Vector3.MoveTowards(player.transform.position, pTargets[pStep].transform.position, 0.15f);
		}

		if (lEnabled && Vector3.Distance(lion.transform.position, lionTarget.transform.position) < 0.1f) {
			lEnabled = false;
		} else if (lEnabled) {
			lion.transform.position = Vector3.MoveTowards(lion.transform.position, lionTarget.transform.position, 0.05f);
		}

		// This check has no flag, so while the two stay within 3 units the bubble is set active
		// and StartViiva is scheduled again on every physics step.
		if (Vector3.Distance(player.transform.position, lion.transform.position) < 3f) {
			lBubble.SetActive (true);
			Invoke ("StartViiva", 1f);
		}
	}

	void PBubble () {
		pBubble.SetActive (true);
		player.gameObject.GetComponent<Animator>().SetTrigger("listen");
	}

	void EndThisScene () {
		outro.GameEnded ();
	}

	void StartViiva () {
		lion.GetComponent<Animator>().SetBool("viiva", true);
	}
}
