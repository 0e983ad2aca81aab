using UnityEngine;

public class CatController : MonoBehaviour {

	public Animator anim;
	private int counter = 100;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Counts 100 frames, then holds "look" for about 2 s.
		if (counter <= 0)
		{
			anim.SetBool ("look", true);
			if (!IsInvoking("Continue")) this.Invoke ("Continue", 2);
		}

		else
		{
			counter--;
		}



	}

	void Continue ()
	{
		anim.SetBool ("look", false);
		counter = 100;
	}
}
