/*
 * Loops a truck around a closed chain of waypoints, moving it 0.04 units per frame toward the
 * current one. On arrival, the truck is turned to the next waypoint's rotation.
 */
using UnityEngine;

public class TruckMapController : MonoBehaviour {

    public GameObject[] truckTargets;
    /// <summary>
    /// The index starts at 1, so the truck is expected to begin at truckTargets[0].
    /// </summary>
    private int nextTarget = 1;

    public GameObject truck;


    void Update ()
    {
        if (Vector3.Distance(truck.transform.position, truckTargets[nextTarget].transform.position) < 0.1f)
        {
            // With three waypoints, the order visited is 1, 2, 0, 1 and so on.
            if (nextTarget == (truckTargets.Length-1) )
            {
                nextTarget = 0;
                truck.transform.rotation = truckTargets[nextTarget].transform.rotation;
            }
            else
            {
                nextTarget++;
                truck.transform.rotation = truckTargets[nextTarget].transform.rotation;
            }
        }
        else
            truck.transform.position = Vector3.MoveTowards(truck.transform.position, truckTargets[nextTarget].transform.position, 0.04f);
    }
}
