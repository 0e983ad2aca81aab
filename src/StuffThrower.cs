using UnityEngine;

/// <summary>
/// Throws its own object through the targets in order once it is enabled, then stops at the last
/// one.
/// </summary>
public class StuffThrower : MonoBehaviour
{
    public GameObject[] targets;
    int target;

    /// <summary>
    /// Distance per physics step, as in BoogieMan.
    /// </summary>
    float speed = 0.2f;

    void FixedUpdate()
    {
        if (target < targets.Length)
        {
            transform.position = Vector3.MoveTowards(transform.position, targets[target].transform.position, speed);

            if (transform.position == targets[target].transform.position)
            {
                target++;
            }
        }
    }
}
