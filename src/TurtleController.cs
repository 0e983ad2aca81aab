/*
 * Repeats an "act" animation: it waits 100 frames, holds act on for 2 seconds, then starts a new
 * countdown.
 */
using UnityEngine;

public class TurtleController : MonoBehaviour {

    public Animator anim;

    private int counter = 100;



	void Start () {
	
	}
	
	void Update () {
        if (counter <= 0)
        {
            anim.SetBool("act", true);
            // While act is on, the counter stays at 0, so this guard keeps only one pending
            // Continue.
            if (!IsInvoking("Continue")) Invoke("Continue", 2f);
        }
        else
            counter--;
	}

    void Continue ()
    {
        anim.SetBool("act", false);
        // The counter resets to 10 rather than the initial 100, so every pause after the first is
        // shorter.
        counter = 10;
    }
}
