/*
 * Saves progress when the outro ends, clears levelName and opens LoadingScene; PlaySuccessSound
 * only plays the assigned clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OutroScene : MonoBehaviour {

    public AudioSource levelSuccessSound;

    private int playerStep;
    private int stepsOpened;

    public void GameEnded () {
        playerStep = PlayerPrefs.GetInt("playerStep");
        stepsOpened = PlayerPrefs.GetInt("stepsOpened");
        // stepsOpened only ever rises, so finishing an earlier step never lowers saved progress.
        if (playerStep > stepsOpened) {
            stepsOpened = playerStep;
            PlayerPrefs.SetInt("stepsOpened", stepsOpened);
        }
        PlayerPrefs.SetString("levelName", string.Empty);
        SceneManager.LoadScene("LoadingScene");
    }

    public void PlaySuccessSound() {
        levelSuccessSound.Play();
    }
}
