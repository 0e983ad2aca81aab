/*
 * Animate fires the animator's "act" trigger after one second; the Continue call it schedules for
 * four seconds does nothing.
 */
using UnityEngine;

public class UniversalAnimalController : MonoBehaviour {

    public Animator anim;
    public string animalName;

    void Continue ()
    {

    }

    public void Animate()
    {
        Invoke("AnimationStart", 1f);
        Invoke("Continue", 4f);
    }

    void AnimationStart ()
    {
        anim.SetTrigger("act");
    }

}
