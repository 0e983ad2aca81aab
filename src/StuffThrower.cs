using UnityEngine;

/// <summary>
/// Throws its own object through the targets in order once it is enabled.
/// </summary>
public class StuffThrower : MonoBehaviour
{
    public GameObject[] targets;
}
