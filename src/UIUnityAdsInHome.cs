/*
 * Offers a one-coin reward video on the home screen. When the user's free-coins flag is set, Start
 * arms the offer on roughly 40% of launches (rolls 601 to 999 out of 1 to 999). Update then waits
 * for a ready video, clears the flag so the offer is used up, and shows the button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIUnityAdsInHome : MonoBehaviour {

    public GameObject adsBtn;
    private bool adsActive;

    void Start()
    {
        adsBtn.SetActive(false);
        if (UserdataController.GetIsFreeCoins())
        {
            if (UnityEngine.Random.Range(1, 1000) > 600)
            {
                adsActive = true;
            }
        }
    }

    void Update()
    {
        if (adsActive)
        {
            if (UnityADSDirector.mInstance.IsADSReady())
            {
                UserdataController.SetIsFreeCoins(false);
                adsActive = false;
                adsBtn.SetActive(true);
            }

        }
    }
    public void AdsBtnPressed()
    {

        UIHomeDirector.mInstance.TipsGeneralButton("Watch a video to get a coin!", "Ok");
        // Clearing earlier listeners first means each confirm runs one WatchVideo and one button
        // sound.
        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.RemoveAllListeners();
        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.AddListener(() => WatchVideo());
        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.AddListener(() => UIAudios.mInstance.UIAudioButton());
        adsBtn.SetActive(false);
    }

    void WatchVideo()
    {
        UnityADSDirector.mInstance.ShowADS(VideoPlaySucess, VideoPlayFail);
        UIHomeDirector.mInstance.tips_generalButtonTipNodeObj.SetActive(false);
    }

    void VideoPlaySucess()
    {
        UIHomeDirector.mInstance.TipsGeneral("Congratulations on getting 1 coin.");
        UserdataController.AddCoin(1);
    }
    void VideoPlayFail()
    {
        UIHomeDirector.mInstance.TipsGeneral("Sorry! It's failed to play a video.");
    }

}
