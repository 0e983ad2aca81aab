/*
 * Moves its object each frame toward either a fixed point or another object's current position, at
 * speed units per second. Slide always replaces the target, while SlideToGO is ignored until the
 * previous follow has finished.
 */
using UnityEngine;

public class RowMover : MonoBehaviour {

    public int number;

    public int column;
    public int row;

    float step;

    public bool slide;
    public bool slideToGO;

    Vector3 target;
    GameObject targetGO;

    public float speed;
    // Use this for initialization
    void Start () {
        slide = false;
        slideToGO = false;
    }
	
	// Update is called once per frame
	void Update () {
        // step scales speed by Time.deltaTime, so movement does not depend on frame rate;
        // MoveTowards never overshoots, so the equality checks below are eventually reached and
        // end the slide.
        step = speed * Time.deltaTime;
        if(slide)
        {
            this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, target, step);
            if(this.gameObject.transform.position == target)
            {
                slide = false;
            }
        }
        if(slideToGO)
        {
            this.gameObject.transform.position = Vector3.MoveTowards(this.gameObject.transform.position, targetGO.transform.position, step);
            if(this.gameObject.transform.position == targetGO.transform.position)
            {
                slideToGO = false;
            }
        }
    }

    public void Slide(Vector3 targeted, float newSpeed)
    {
        target = targeted;
        slide = true;
        speed = newSpeed;
    }

    public void SlideToGO(GameObject targeted, float newSpeed)
    {
        if (!slideToGO)
        {
            targetGO = targeted;
            slideToGO = true;
            speed = newSpeed;
        }
        
    }
}
