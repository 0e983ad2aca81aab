using UnityEngine;

/// <summary>
/// Makes the monkey smile for 2 s roughly every 100 frames.
/// </summary>
public class MonkeyController : MonoBehaviour
{
    public Animator anim;
    private int counter = 100;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    void Update()
    {
        // While waiting for Continue the counter stays at 0, so Continue is queued only once.
        if (counter <= 0)
        {
            anim.SetBool("smile", true);
            if (!IsInvoking("Continue")) Invoke("Continue", 2f);
        }
        else
        {
            counter--;
        }
    }

    void Continue()
    {
        anim.SetBool("smile", false);
        counter = 100;
    }

}
