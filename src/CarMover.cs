using UnityEngine;

/// <summary>
/// Drives one car of the freeway down its lane to the target at the lane's end, where it is
/// removed. A car that reaches the dog while the intro runs throws it (MovingPackScene.HittedDog
/// only acts during the intro).
/// </summary>
public class CarMover : MonoBehaviour
{
    public GameObject target;
    /// <summary>
    /// Distance per physics step.
    /// </summary>
    public float speed;
    public bool thisEnabled;
    public GameObject introPlayerSpot;
    public MovingPackScene movingPackScript;

    void FixedUpdate()
    {
        if (thisEnabled && !movingPackScript.paused)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed);

            if (Vector3.Distance(transform.position, movingPackScript.freewayPlayer.transform.position) < 0.5f)
            {
                movingPackScript.HittedDog();
            }

            if (transform.position == target.transform.position)
            {
                Destroy(gameObject);
            }
        }
    }
}
