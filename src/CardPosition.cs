/*
 * Moves this object each frame, either to a fixed point (Slide) or after another object
 * (SlideToGO). Each call also sets the single shared speed. Both slides can be active at once, and
 * then each takes its own step in the same frame.
 */
using UnityEngine;

public class CardPosition : MonoBehaviour
{
    public int number;
    public int column;
    public int row;
    private float step;

    public bool slide;
    public bool slideToGO;
    private Vector3 target;
    private GameObject targetGO;
    public float speed;

    // Use this for initialization
    void Start()
    {
        slide = false;
        slideToGO = false;
    }

    void Update()
    {
        // Slide and SlideToGO replace the default speed with their own.
        step = speed * Time.deltaTime;
        if (slide)
        {
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, target, step);

            if (gameObject.transform.position == target)
            {
                slide = false;
            }

        }

        if (slideToGO)
        {
            // The target position is read again each frame, so the slide follows the object if it
            // moves.
            gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, targetGO.transform.position, step);

            if (gameObject.transform.position == targetGO.transform.position)
            {
                slideToGO = false;
            }

        }

    }

    public void Slide(Vector3 targeted, float newSpeed)
    {
        target = targeted;
        slide = true;
        // This also changes the speed of any SlideToGO that is already running.
        speed = newSpeed;
    }

    public void SlideToGO(GameObject targeted, float newSpeed)
    {
        targetGO = targeted;
        slideToGO = true;
        speed = newSpeed;
    }

}
