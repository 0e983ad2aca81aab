/*
 * Counts down 100 frames, sets the animator's eat flag for two seconds, then clears it and
 * restarts the count.
 */
using UnityEngine;

public class PandaController : MonoBehaviour {

	public Animator anim;
	int counter = 100;

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(counter <= 0)
		{
			anim.SetBool ("eat", true);
			if (!IsInvoking("Continue")) Invoke ("Continue", 2.0f);
		}
		else
		{
			counter--;
		}
	}

	void Continue()
	{
		anim.SetBool ("eat", false);
		counter = 100;
	}
}
