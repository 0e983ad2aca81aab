using UnityEngine;

/// <summary>
/// Drives one car of the freeway intro down its lane.
/// </summary>
public class CarMover : MonoBehaviour
{
    public GameObject target;
    public float speed;
    public bool thisEnabled;
    public GameObject introPlayerSpot;
    public MovingPackScene movingPackScript;
}
