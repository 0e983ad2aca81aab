using UnityEngine;

/// <summary>
/// Fires the "act" trigger at random intervals of 200 to 499 frames.
/// </summary>
public class GandalfCOntroller : MonoBehaviour {

	int counter = 0;

	// Update is called once per frame
	void Update () {
		// The counter starts at 0 and must drop below zero, so the first trigger comes on the
		// second frame.
		if (counter < 0) {
			GetComponent<Animator>().SetTrigger("act");
			counter = UnityEngine.Random.Range(200, 500);
		} else {
			counter --;
		}
	}
}
