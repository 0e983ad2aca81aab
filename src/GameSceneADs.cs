/*
 * Shows a rewarded ad and passes the outcome to the game manager's ContinueGame as a code: 1 when
 * the ad finished, 2 when it was skipped, 0 when it failed or could not be shown. Start must run
 * before OpenAD, because it builds the ShowOptions whose callback delivers the result.
 */
using UnityEngine.Advertisements;
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class GameSceneADs : MonoBehaviour {
	
	public string zoneId;
	ShowOptions options;

	public GameManager gameManager;
	
	// Use this for initialization
	void Start () {
		options = new ShowOptions();
		options.resultCallback = HandleShowResult;
	}
	
	// Update is called once per frame
	void Update () {
		// Turns an empty zone id into null, so the ready check and Show get null rather than an
		// empty string.
		if (string.IsNullOrEmpty(zoneId)) {
			zoneId = null;
		}
	}
	
	public bool IsAdReady() {
		if (Advertisement.IsReady(zoneId)) {
			Debug.Log("AD ready");
			return true;
		} else {
			Debug.Log("AD not ready");
			return false;
		}
	}
	
	public void OpenAD() {
		if (Advertisement.IsReady(zoneId) && InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified) {
			Advertisement.Show(zoneId, options);
		} else {
			gameManager.ContinueGame(0);
		}
		
	}

    private void HandleShowResult(ShowResult result) {
        switch (result) {
            case ShowResult.Finished:
                Debug.Log("Video completed. User rewarded.");
			// A saved count that was never set reads as 0, so the first finished ad stores 1.
			int adsWatched = PlayerPrefs.GetInt("adsWatched");
			adsWatched++;
			PlayerPrefs.SetInt("adsWatched", adsWatched);

			string adsEventName = "watchAd";
			Dictionary<string, object> adEventParameters = new Dictionary< string, object>();
			adEventParameters.Add("level", "Step" + gameManager.playerStep);
			adEventParameters.Add("boosterAmount", PlayerPrefs.GetInt("playerBoosters"));
			adEventParameters.Add("userStarted", "yes");
			Analytics.CustomEvent(adsEventName, adEventParameters);
			
			gameManager.ContinueGame(1);
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped.");
			gameManager.ContinueGame(2);
                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show.");
			gameManager.ContinueGame(0);
                break;
        }
    }
}
