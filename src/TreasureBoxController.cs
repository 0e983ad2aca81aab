/*
 * Plays the treasure-chest reward sequence on a timer after an ad. Begin is called from
 * UnityAdsButton.StartTrunk and reads the ad result that CloseAd saved. It schedules the lid, the
 * booster and a message bubble, and after 10 seconds hands control back through
 * UnityAdsButton.BackToMap.
 */
using UnityEngine;

public class TreasureBoxController : MonoBehaviour {

    public GameObject[] effects;
    private int effect;

    public GameObject[] boosters;
    private int booster;

    public GameObject boosterBubble;
    public GameObject failBubble;



    private int success;

    public AudioSource boosterSound;
    public AudioSource failSound;


    public UnityAdsButton unityAds;

    public void Begin () {
        success = PlayerPrefs.GetInt("adSuccess");
        // The key is cleared right after it is read, so a later Begin with no new ad result takes
        // the fail branch.
        PlayerPrefs.SetInt("adSuccess", 0);

        // Both bubbles are hidden first because they may still be active from an earlier run.
        boosterBubble.SetActive(false);
        failBubble.SetActive(false);


        // Only a finished ad (code 1) gets the booster; a skip (2) or a failure (0) takes the else
        // branch. On success the lid opens at 1 s, the booster shows from 2 s to 9 s, the lid
        // closes at 5 s, the bubble appears at 6 s and the scene ends at 10 s.
        if (success == 1)
        {

            Invoke("Open", 1f);
            Invoke("CloseLid", 5f);

            Invoke("ActivateBooster", 2f);
            Invoke("DisableBooster", 9f);

        
          
          
            Invoke("EndThisScene", 10f);
            Invoke("ActivateBubble", 6f);
        }

        else
        {
            Invoke("Open", 1f);
            Invoke("CloseLid", 5f);

            Invoke("EndThisScene", 10f);
            // Without a booster, the bubble appears a second later, at 7 s.
            Invoke("ActivateBubble", 7f);

        }


    }

    void Open ()
    {
        gameObject.GetComponent<Animator>().SetBool("open", true);
    }

    void CloseLid()
    {
        gameObject.GetComponent<Animator>().SetBool("open", false);
    }

    void ActivateEffect()
    {
        effects[effect].SetActive(true);
    }

    void ActivateBooster()
    {
        // booster is never assigned, so it stays 0 and boosters[0] is the one shown.
        boosters[booster].SetActive(true);
        boosters[booster].GetComponent<Animator>().SetBool("show", true);
    }

    void DisableBooster()
    {
        boosters[booster].GetComponent<Animator>().SetBool("show", false);
        boosters[booster].SetActive(false);
    }

    void ActivateBubble()
    {
        if (success == 1)
        {
            boosterBubble.SetActive(true);
            boosterSound.Play();
        }
        
            
        else
        {
            failBubble.SetActive(true);
            failSound.Play();
        }
    }


    void EndThisScene()
    {
        unityAds.BackToMap();
    }
}
