using UnityEngine;

/// <summary>
/// Shows one level step of the map as locked, open, or open with its saved rating, through the
/// step's Animator.
/// </summary>
public class StepController : MonoBehaviour
{
    public void DisableStep()
    {
        GetComponent<Animator>().SetBool("open", false);
    }

    public void EnableStep()
    {
        GetComponent<Animator>().SetBool("open", true);
    }

    public void OpenStep(int rating)
    {
        EnableStep();
        GetComponent<Animator>().SetInteger("rating", rating);
    }
}
