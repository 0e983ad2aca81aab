/*
 * Flips the Animator's hide flag each time its per-frame countdown drops below zero, then restarts
 * the countdown at a random 300 to 699.
 */
using UnityEngine;

public class MapCatHide : MonoBehaviour {

	bool hiding;
	
	int counter = 100;
	
	
	// Update is called once per frame
	void Update () {
		if (counter < 0) {
			if (!hiding) {
				GetComponent<Animator>().SetBool("hide", true);
				hiding = true;
			} else {
				GetComponent<Animator>().SetBool("hide", false);
				hiding = false;
			}
			counter = UnityEngine.Random.Range(300, 700);
		} else {
			counter --;
		}
	}
}
