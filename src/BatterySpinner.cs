/*
 * Rotates its object by 2 and 4 degrees about x and y on a repeating timer.
 */
using UnityEngine;

public class BatterySpinner : MonoBehaviour {
	
	void Start () {
        InvokeRepeating("Spin", 0.01f, 0.01f);
    }

    void Spin()
    {
        transform.Rotate(2f, 4f, 0);
    }
}
