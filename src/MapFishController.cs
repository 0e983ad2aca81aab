/*
 * Moves this object through targets 0 to 3 at up to 0.15 units and 5 degrees per frame until
 * position and rotation both match within 0.1. At targets[3] it idles, then restarts at targets[0]
 * and moves go to one of spots 0 to 3.
 */
using UnityEngine;

public class MapFishController : MonoBehaviour
{
    public Transform[] targets;
    private int step;
    private int counter;

    public GameObject go;
    public GameObject[] spots;

    private float speed = 0.15f;
    private float rotation = 5;

    void Update()
    {
        if (Vector3.Distance(transform.position, targets[step].transform.position) < 0.1f &&
            Quaternion.Angle(transform.rotation, targets[step].transform.rotation) < 0.1f)
        {
            if (step == 3)
            {
                if (counter > 0)
                {
                    counter--;
                }
                else
                {
                    step = 0;
                    // Integer Random.Range excludes its maximum, so the wait is 200 to 699 frames;
                    // the first arrival finds counter at 0 and restarts at once.
                    counter = Random.Range(200, 700);
                    go.transform.position = spots[Random.Range(0, 4)].transform.position;
                }
            }
            else
            {
                step++;
            }
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, targets[step].transform.position, speed);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, targets[step].transform.rotation, rotation);
        }
    }
}
