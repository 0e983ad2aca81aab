using UnityEngine;

public class ChestSpinner : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Turns 2 degrees about Y per physics step.
    /// </summary>
    void FixedUpdate()
    {
        transform.Rotate(0, 2, 0);
    }
}
