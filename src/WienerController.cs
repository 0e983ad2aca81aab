using UnityEngine;

public class WienerController : MonoBehaviour {

    public Animator anim;

    /// <summary>
    /// Counts frames, not seconds, so the first "hear" comes after 100 frames and each later one
    /// after the same.
    /// </summary>
    private int counter = 100;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (counter <= 0)
        {
            anim.SetBool("hear", true);
            if (!IsInvoking("Continue")) Invoke("Continue", 2f);
        }
        else
            counter--;
	}

    void Continue()
    {
        anim.SetBool("hear", false);
        counter = 100;
    }

}
