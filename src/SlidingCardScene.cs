using UnityEngine;

/// <summary>
/// Drives the sliding card level: the cards creep toward an end line while pairs are matched.
/// </summary>
public class SlidingCardScene : MonoBehaviour
{
    public bool paused;
    public bool stopSlide;
    public bool gameEnded;

    public void Initialize()
    {
    }

    public void CardTurned(GameObject card)
    {
    }

    public void TimeIsUp()
    {
    }

    public void ActivateBooster()
    {
    }
}
