/*
 * Turns its object one degree about its local z axis on every physics step.
 */
using UnityEngine;

public class ConfigRotator : MonoBehaviour {

    void FixedUpdate()
    {
        gameObject.transform.Rotate(0, 0, 1);
    }

}
