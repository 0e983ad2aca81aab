using UnityEngine;

/// <summary>
/// Shows one level step of the map as locked, open, or open with its saved rating.
/// </summary>
public class StepController : MonoBehaviour
{
    public void DisableStep()
    {
    }

    public void EnableStep()
    {
    }

    public void OpenStep(int rating)
    {
    }
}
