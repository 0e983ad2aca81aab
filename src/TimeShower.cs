/*
 * Counts an integer down once per second, starting one second after Start, and shows each new
 * value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TimeShower : MonoBehaviour
{

    public int timeToComplete;
    public Text textTime;


    void Start()
    {
        InvokeRepeating("RadialProgress", 1f, 1f);
    }



    void RadialProgress()
    {


        timeToComplete = timeToComplete - 1;

        // The field keeps falling below zero but the text stops changing; starting from 3 it shows
        // 2, 1, 0 and then stays at 0.
        if(timeToComplete >= 0)
            textTime.text = timeToComplete.ToString();
    }

}
