using UnityEngine;

/// <summary>
/// Marker component with no behaviour; other logic locates it by type.
/// </summary>
public class LaneEnd : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {   

    }
}
