using UnityEngine;

/// <summary>
/// Sets "hide" after 100 frames, clears it 2 s later, and restarts the count.
/// </summary>
public class HedgehogController : MonoBehaviour {

	public Animator anim;

	int counter = 100;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (counter <= 0) {
			anim.SetBool("hide", true);
			if (!IsInvoking("Continue")) Invoke ("Continue", 2f);
		} else {
			counter --;
		}
	}

	void Continue () {
		anim.SetBool("hide", false);
		counter = 100;
	}
}
