using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CountdownTimer : MonoBehaviour
{
    public float timeLeft; //Current countdown time.
    float minutes; //Minutes variable to store the value of the minutes left...
    float seconds; //Seconds variable to store the value of the seconds left...

    public bool stop = true; //check if the countdown is to be stopped prematurely
    private bool up = true;

    public Text text; //Text onto which the countdown is to be written onto
    public GameManager gameManager;

    float lastUpdate = 0.0f;

    public bool blink = false;
    public bool offerBooster = false;

    public Sprite getBoosterImage;
    public Sprite inactiveBoosterImage;
    public GameObject inactiveBoosterButton;
    public GameSceneADs gameSceneAds;

    public Sprite boosterButtonUpImage;
    public Sprite boosterButtonDownImage;
    public Sprite boosterButtonErrorImage;
    public Button boosterButton;



    public bool gameEnded;


    /// <summary>
    /// Restarts from the given time. Each call starts another display coroutine, and all of them
    /// end once stop is true.
    /// </summary>
    public void startTimer(float from)
    { //We can set the the countdown timer at any number we want with this function...
        stop = false; //countdown should not be stopped rather it should be started...


        timeLeft = from; //store the value into a variable...
        text.gameObject.SetActive(true);
        // Runs once now so minutes and seconds are set before the coroutine first writes the text.
        Update();

        StartCoroutine(updateCoroutine());
    }

    public void AddTime(float addedTime)
    {
        // Restarts with the sum, so this can also revive a stopped timer.
        float newTime = timeLeft + addedTime;
        startTimer(newTime);
    }


    void Update()
    {

        if (!stop) //if not stop then proceed...
        {
            timeLeft -= Time.deltaTime; //reducing the value over and over till the countdown is ended
            minutes = Mathf.Floor(timeLeft / 60); //Converting the timeLeft into minutes and storing into a variable
            // Example: 119.7 gives minutes 1 and seconds 59.7. The clamp below turns that into
            // "1:59" instead of rounding to "1:60".
            seconds = (timeLeft % 60);

            if (seconds > 59)
            {
                seconds = 59;
            }

            // Floor turns negative only once timeLeft drops below 0, e.g. -0.01/60 floors to -1.
            // Setting stop first makes TimesUp run once.
            if (minutes < 0)
            { //To check if the countdown has ended or not...

                stop = true; //Stop the countdown

                //Set the variables to zero so as to avoid messing with results...
                minutes = 0;
                seconds = 0;

                //Display out code for when the countdown is over...
                TimesUp();
            }

            // In the last 5 seconds, every 0.5 s this toggles the text, swaps the booster sprite
            // when blinking and plays the tick.
            if (timeLeft < 5 && !gameEnded)
            {
                text.color = Color.red;

                if (Time.time - lastUpdate >= 0.5f)
                {
              
                    if (text.gameObject.activeSelf)
                    {
                        text.gameObject.SetActive(false);

                        if (blink)
                        {
                            if (offerBooster)
                            {
                                inactiveBoosterButton.GetComponent<Image>().sprite = getBoosterImage;

                            }
                            else
                            {
                              if (gameManager.playerBoosters > 0)
                              {
                                    boosterButton.GetComponent<Image>().sprite = boosterButtonDownImage;

                                }
                            }
                        }

                    }
                    else if (!text.gameObject.activeSelf)
                    {
                        text.gameObject.SetActive(true);

                        if (blink)
                        {
                            if (offerBooster)
                            {
                                inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;

                            }
                            else
                            {
                              if (gameManager.playerBoosters > 0)
                              {
                                    boosterButton.GetComponent<Image>().sprite = boosterButtonUpImage;

                              }
                            }
                        }
                    }

                    gameManager.timeOutSOund.Play();


                    lastUpdate = Time.time;
                }

                // Checked every frame until blinking starts. With no boosters, an unused bonus, a
                // ready ad and a verified connection, it offers the ad booster. With boosters, a
                // ready ad and a connection, it blinks the booster button. When offline, it shows
                // the error image.
                if (!blink)
                {


                    // This class only reads "boosterBonusUsed"; 0 means not yet used.
                    if (gameManager.playerBoosters == 0 && PlayerPrefs.GetInt("boosterBonusUsed") == 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                    {
                  
                        inactiveBoosterButton.GetComponent<Button>().enabled = true;
                        offerBooster = true;
                        blink = true;


                    } else if (gameManager.playerBoosters > 0 && gameSceneAds.IsAdReady() && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
                    {
                    
                        blink = true;

                    } else if (InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified)
                    {
                        inactiveBoosterButton.GetComponent<Image>().sprite = boosterButtonErrorImage;
                    }

                }


            }
            else if (blink || text.color == Color.red)
            {
                text.color = Color.black;
                text.gameObject.SetActive(true);
                blink = false;
                inactiveBoosterButton.GetComponent<Image>().sprite = inactiveBoosterImage;
                inactiveBoosterButton.GetComponent<Button>().enabled = false;
                offerBooster = false;

                if (gameManager.playerBoosters > 0)
                {
                    boosterButton.GetComponent<Image>().sprite = boosterButtonUpImage;
                }
            }

        }

    }

    IEnumerator updateCoroutine()
    { // we make use of the enumerator co-routine in order to constantly update the value in the text variable over and over till the countdown ends


        // Refreshes every 0.2 s, so the shown time can lag by that much. Nothing is written after
        // stop.
        while (!stop)
        {
            text.text = string.Format("{0:0}:{1:00}", minutes, seconds);
            yield return new WaitForSeconds(0.2f);
        }
    }

    void TimesUp()
    {
        Debug.Log("Time is up");

        // Requires a GameManager on this same GameObject, separate from the gameManager field.
        gameObject.GetComponent<GameManager>().TimesUp();
    }

}
