/*
 * Runs a hide-and-show cycle for the in-game reward-video button and hands out a random reward
 * after a watched video. The button stays hidden for a random 300 to 480 seconds, appears only if
 * UnityADSDirector reports a video ready, and hides again after 30 seconds or when pressed; every
 * hide rolls a new interval. Pressing opens a tip whose button starts the video, and the success
 * callback applies the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnityAdsInGame : MonoBehaviour {

    public GameObject adsBtn;
    private float adsIntervalTime;
    private float adsActiveTime;

    /// <summary>
    /// How long, in seconds, the button stays visible before hiding itself.
    /// </summary>
    private float adsIntervalTimeToDisactive = 30f;
    private float adsDisactiveTime;
    private bool adsBtnIsActive;

	void Start () {
	    adsBtn.SetActive(false);
        RandomAdsIntervalTime();
	}
    void Update()
    {
        if (adsBtnIsActive)
        {
            adsActiveTime += Time.deltaTime;

            if (adsActiveTime > adsIntervalTimeToDisactive)
            {
                adsBtn.SetActive(false);
                adsBtnIsActive = false;
                adsActiveTime = 0f;
                RandomAdsIntervalTime();
            }
        }
        else
        {
            adsDisactiveTime += Time.deltaTime;
            if (adsDisactiveTime > adsIntervalTime)
            {
                if (UnityADSDirector.mInstance.IsADSReady())
                {
                    adsBtn.SetActive(true);
                    adsBtnIsActive = true;
                    adsDisactiveTime = 0f;
                }
                else
                {
                    // With no video ready, the wait restarts with a fresh interval instead of
                    // checking again every frame.
                    adsDisactiveTime = 0f;//按理说不应该出现
                    RandomAdsIntervalTime();//按理说不应该出现
                }
            }
        }
    }
    private void RandomAdsIntervalTime()
    {
        adsIntervalTime = Random.Range(300f, 480f);
    }
    public void AdsBtnPressed()
    {

        UIGameManager.mInstance.PopGeneralTipNode("Watch a video to get some reward!", "Ok");
        // The video starts only when the player confirms the tip, not on the button press itself.
        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(()=>{
            WatchVideo();
        });
        adsBtn.SetActive(false);
        adsBtnIsActive = false;
        adsActiveTime = 0f;
        RandomAdsIntervalTime();
    }
    void WatchVideo()
    {
        UnityADSDirector.mInstance.ShowADS(VideoPlaySucess, VideoPlayFail);
        UIGameManager.mInstance.CloseGeneralTipNode();
    }
    void VideoPlaySucess()
    {
        // rewardRoll is 1 to 9999, split into five bands of about 20% each: above 8000 coins, above 6000
        // recovery, above 4000 sprint, above 2000 rage, otherwise three Handle items.
        int rewardRoll = Random.Range(1, 10000);
        if (rewardRoll > 8000)
        {
            int coinNum = 0;
            // coinRoll is 1 to 999: 801 to 999 gives 3 coins, 401 to 800 gives 2, and 1 to 400 gives 1.
            int coinRoll = Random.Range(1, 1000);
            if (coinRoll > 800)
            {
                coinNum = 3;
            }
            else if (coinRoll > 400)
            {
                coinNum = 2;
            }
            else
            {
                coinNum = 1;
            }
            UIGameManager.mInstance.PopTipNode("Congratulations on getting Coin X " + coinNum.ToString() + ".");
            UserdataController.AddCoin(coinNum);
        }
        else if (rewardRoll > 6000)
        {
            //激活恢复药水
            UIGameManager.mInstance.PopTipNode("Congratulations on getting a Recovery Potion, and it's working.");
            JBRoomLogic.mInstance.localCharacter.playerLogic.UsingRecoveryPotion();
        }
        else if (rewardRoll>4000)
        {
            //激活加速药水
            UIGameManager.mInstance.PopTipNode("Congratulations on getting a Sprint Potion, and it's working.");
            JBRoomLogic.mInstance.localCharacter.playerLogic.UsingSprintPotion();
        }
        else if (rewardRoll > 2000)
        {
            //激活狂奔药水
            UIGameManager.mInstance.PopTipNode("Congratulations on getting a Rage Potion, and it's working.");
            JBRoomLogic.mInstance.localCharacter.playerLogic.UsingRagePotion();
        }
        else
        {
            UIGameManager.mInstance.PopTipNode("Congratulations on getting Handle X 3. Check it in your bag.");
            UserdataController.AddBagItemNum("Handle", 3);
        }

    }
    void VideoPlayFail()
    {
        UIGameManager.mInstance.PopTipNode("Sorry! It's failed to play a video.");
    }
}
