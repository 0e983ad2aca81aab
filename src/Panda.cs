using UnityEngine;

public class Panda : MonoBehaviour {

    int counter;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {

        // counter starts at 0, so the first trigger fires on the second frame.
        if(counter<0)
        {
            this.gameObject.GetComponent<Animator>().SetTrigger("act");
            // Re-arms the idle action for a random 100 to 599 frames.
            counter = Random.Range(100, 600);
        }
        else
        {
            counter--;
        }
    }
}
