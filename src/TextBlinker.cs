/*
 * Picks a two-line bonus-game label from saved progress in Start, then keeps toggling the score
 * line on and off. The stored high score is shown only when exactly 41 steps are opened and that
 * score is positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBlinker : MonoBehaviour
{

    public Text highScoreText;
    public Text scoreText;


    void Start()
    {
        
        // GetInt returns 0 for a missing key. With stepsOpened at 41 and a negative high score,
        // neither test passes and the label falls through to "COMING SOON".
        if (PlayerPrefs.GetInt("stepsOpened") == 41 && PlayerPrefs.GetInt("step18HighScore") > 0) {
            highScoreText.text = "HIGHSCORE";
            scoreText.text = PlayerPrefs.GetInt("step18HighScore").ToString();
        }

        else if (PlayerPrefs.GetInt("stepsOpened") == 41 && PlayerPrefs.GetInt("step18HighScore") == 0) {
            highScoreText.text = "BONUS GAME";
            scoreText.text = "NOW OPEN";
        }

        else
        {
            highScoreText.text = "BONUS GAME";
            scoreText.text = "COMING SOON";
        }


        // The first toggle comes after 1 second and then one per second, so the line is shown for
        // a second and hidden for the next.
        InvokeRepeating("Blink", 1f, 1f);
    }

   
    void Blink()
    {
        if (scoreText.gameObject.activeSelf)
            scoreText.gameObject.SetActive(false);
        else
            scoreText.gameObject.SetActive(true);
    }
}
