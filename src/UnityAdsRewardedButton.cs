/*
 * Drives a single rewarded-ad chest button, unlocked either by saved progress or by OpenStep.
 * Update restyles the button every frame from ad readiness and the unlock flag. A press shows the
 * ad, and the result callback saves the outcome under adSuccess, may raise stepsOpened and loads
 * TreasureBoxScene.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UnityAdsRewardedButton : MonoBehaviour
{
    public string zoneId;
    public Button adButton;
    public MapController mapController;

    public int step;

    private ShowOptions options;

    private int stepsOpened;
    private int playerStep;


    public ParticleSystem treasureBoxGlow;

    public int adStep;
    /// <summary>
    /// Unlock flag, set in Start when adStep is at most the saved stepsOpened (for adStep 5, a
    /// stepsOpened of 5 or more) or set by OpenStep. Nothing here clears it.
    /// </summary>
    private bool enabled;

    public GameObject movieLogo;

    public int rewardQty = 250;


    void Start ()
    {
        options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        if(adStep <= PlayerPrefs.GetInt("stepsOpened"))
            enabled = true;
    }

    /// <summary>
    /// There are four states. Ready and unlocked shows "Ready" with the button, chest spinner,
    /// movie logo and glow on. Not ready but unlocked shows "Loading...", and either locked case
    /// shows "Disabled"; in all three of these, everything is off.
    /// </summary>
    void Update()
    {
        // An empty zone id becomes null before it is passed to IsReady and Show.
        if (string.IsNullOrEmpty(zoneId))
            zoneId = null;



        if (Advertisement.IsReady(zoneId) == true && enabled == true)
        {
            adButton.GetComponent<Button>().enabled = true;
            adButton.GetComponentInChildren<ChestSpinner>().enabled = true;
            adButton.GetComponentInChildren<Text>().text = "Ready";
            movieLogo.SetActive(true);
            treasureBoxGlow.gameObject.SetActive(true);
        }

        else if (Advertisement.IsReady(zoneId) == true && enabled == false)
        {
            adButton.GetComponentInChildren<Text>().text = "Disabled";
            adButton.GetComponent<Button>().enabled = false;
            adButton.GetComponentInChildren<ChestSpinner>().enabled = false;
            treasureBoxGlow.gameObject.SetActive(false);
            movieLogo.SetActive(false);
        }

        else if (Advertisement.IsReady(zoneId) == false && enabled == true)
        {
            adButton.GetComponentInChildren<Text>().text = "Loading...";
            adButton.GetComponent<Button>().enabled = false;
            adButton.GetComponentInChildren<ChestSpinner>().enabled = false;
            treasureBoxGlow.gameObject.SetActive(false);
            movieLogo.SetActive(false);
        }

        else
        {
            adButton.GetComponentInChildren<Text>().text = "Disabled";
            adButton.GetComponent<Button>().enabled = false;
            adButton.GetComponentInChildren<ChestSpinner>().enabled = false;
            treasureBoxGlow.gameObject.SetActive(false);
            movieLogo.SetActive(false);
        }
    }

    /// <summary>
    /// Saves stepsOpened and playerStep before showing the ad, because CloseAd compares them
    /// afterwards. If no ad is ready, the press does nothing.
    /// </summary>
    public void AdButtonPushed()
    {
        stepsOpened = PlayerPrefs.GetInt("stepsOpened");
        playerStep = PlayerPrefs.GetInt("playerStep");


        if (Advertisement.IsReady(zoneId) == true)
        {
            Advertisement.Show(zoneId, options);
        }
    }

    public void OpenStep ()
    {

        Debug.Log("Enabling ad " + adStep.ToString());
        enabled = true;
    }

    /// <summary>
    /// Stores the outcome code (1 finished, 2 skipped, 0 failed) for the treasure box scene, then
    /// loads that scene whatever the outcome.
    /// </summary>
    void CloseAd(int success)
    {
        if (success == 1)
            PlayerPrefs.SetInt("adSuccess", 1);
        else if (success == 2)
            PlayerPrefs.SetInt("adSuccess", 2);


        if (success == 0)
            PlayerPrefs.SetInt("adSuccess", 0);

        // For example, playerStep 9 with stepsOpened 7 saves stepsOpened as 9; otherwise the saved
        // value is left as it is.
        if (playerStep > stepsOpened)
        {
            stepsOpened = playerStep;
            PlayerPrefs.SetInt("stepsOpened", stepsOpened);
        }

        SceneManager.LoadScene("TreasureBoxScene");
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed. User rewarded.");
                CloseAd(1);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
                CloseAd(2);
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
                CloseAd(0);
                break;
        }
    }
}
