/*
 * Stores a grid column and row for a spot, and nothing else.
 */
using UnityEngine;

public class CardSpot : MonoBehaviour
{
    public int column;
    public int row;

}
