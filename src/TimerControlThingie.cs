/*
 * Counts elapsed time upward from timeLeft while stop is false. Update does the arithmetic and a
 * coroutine writes the label as "m:ss" while the timer runs. startTimer must be called to begin,
 * and the timer ends itself after two minutes by calling TimeOutEndGame on a BasicScene on the
 * same object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimerControlThingie : MonoBehaviour {

    public float timeLeft;
    float minutes;
    float seconds;
    public Text text;
    public GameManager gameManager;

    float lastUpdate;
    public bool stop = true;
    public bool gameEnded;

    public void startTimer()
    {

        stop = false;
        text.gameObject.SetActive(true);
        // Calling Update directly fills minutes and seconds before the coroutine's first write, so
        // the label never starts with stale values.
        Update();

        StartCoroutine( updateCoroutine() );
    }

    public float TimeIs()
    {
        return timeLeft;
    }

    public void ZeroTime()
    {
        timeLeft = 0f;
        text.text = string.Format("{0:0}:{1:00}", 0, 0);
    }

    public void Continue()
    {
        startTimer();
    }


    void Update()
    {
        if (stop == true)
            return;
        timeLeft += Time.deltaTime;   
        minutes = Mathf.Floor(timeLeft / 60.0f);
        // For example, a timeLeft of 65.3 gives minutes 1 and seconds 5.3, which is written as
        // "1:05".
        seconds = timeLeft % 60;
        // The "00" format rounds, so 59.7 would print as "60". Clamping to 59 keeps the label at
        // "0:59".
        if (seconds > 59)
            seconds = 59;
        // This branch runs when timeLeft is negative: -30 gives Floor(-0.5) = -1. TimesUp then
        // calls GameManager on this object.
        if (minutes < 0)
        {
            stop = true;
            minutes = 0;
            seconds = 0;
            TimesUp();
        }

        // A minutes value above 1 means at least 120 seconds have elapsed.
        if (minutes >1 && stop == false)
        {
            stop = true;
            text.gameObject.SetActive(false);
            gameObject.GetComponent<BasicScene>().TimeOutEndGame();
        }
    }

    IEnumerator updateCoroutine () 
    {
        
        // The loop exits once stop becomes true, so the label keeps the last value it wrote.
        while (stop == false) {
            text.text = string.Format("{0:0}:{1:00}", minutes, seconds);
            yield return new WaitForSeconds(.2f); // update every .2 seconds
        }
    }

    void TimesUp()
    {
        Debug.Log("Time is up");
        gameObject.GetComponent<GameManager>().TimesUp();
    }
}
