using UnityEngine;

/// <summary>
/// Sits on an ad step and turns the spinning of the chest under it on or off.
/// </summary>
public class SpinnerControl : MonoBehaviour
{
    public void ToggleChest(bool on)
    {
        gameObject.GetComponentInChildren<ChestSpinner>(true).enabled = on;
    }
}
