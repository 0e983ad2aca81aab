/*
 * Plays a short two-step intro. The bubble animation starts 0.5 s after Start, and 2 s later the
 * boy's "wow" animation begins and the bubble object is shown.
 */
using UnityEngine;

public class TrailerController : MonoBehaviour {

    public Animator bubbleAanim;

    public Animator boyAnim;

    public GameObject bubble;

    void Start () {
        Invoke("now", 0.5f);
    }

        void now()
        {
        bubbleAanim.SetBool("start", true);
        Invoke("next", 2f);
    }

    void next()
    {
        boyAnim.SetBool("wow", true);
        bubble.SetActive(true);
    }



    void Update () 
    {
    }
}
