/*
 * Owns the AdMob banner and interstitial for the current scene, through a static instance set in
 * Awake and cleared in OnDestroy. Start does nothing unless UserdataController.GetAdMob() is true;
 * then it initialises the plugin with targeting data and, by scene name, either places a bottom
 * banner or rolls a 50% interstitial. Only one banner is tracked: every Create method overwrites
 * banner1, and B1Destroy removes it when this object is destroyed.
 */
using UnityEngine;
using System;

public class AdMobAdsController : MonoBehaviour
{
    public static AdMobAdsController mInstance;

    private GoogleMobileAdBanner banner1;
    private GoogleMobileAdBanner banner2;

    private bool IsInterstisialsAdReady = false;

    void Awake()
    {
        AdMobAdsController.mInstance = this;
    }

    void OnDestroy()
    {
        B1Destroy();
        AdMobAdsController.mInstance = null;
    }

    void Start()
    {
		if (UserdataController.GetAdMob())
    	{
	        GoogleMobileAd.Init();
	        GoogleMobileAd.SetGender(GoogleGender.Male);
	        GoogleMobileAd.AddKeyword("game");
	        GoogleMobileAd.SetBirthday(2010, AndroidMonth.MARCH, 18);
	        GoogleMobileAd.TagForChildDirectedTreatment(false);
	        if (Application.loadedLevelName== "GameScene_1"
				|| Application.loadedLevelName=="SkinEditorScene")
	        {
	        	CreateBannerBottomCenter();
				// The banner is created before the game UI is asked to make room for it, and the
				// null check covers a scene that has no UIGameManager.
				if(UIGameManager.mInstance!=null)
				{
					UIGameManager.mInstance.MoveForAdsBanner();
				}
	        }
			else if(Application.loadedLevelName == "UILoadingScene")
			{
				ShowInterstisials(50);
			}
        }
    }

	void StartInterstitialAd()
	{
		GoogleMobileAd.StartInterstitialAd();
	}

	void LoadInterstitialAd()
	{
		GoogleMobileAd.LoadInterstitialAd();
	}

	void ShowInterstitialAd()
	{
		GoogleMobileAd.ShowInterstitialAd();
	}

	void CreateBannerCustomPos()
	{
		banner1 = GoogleMobileAd.CreateAdBanner(300, 100, GADBannerSize.SMART_BANNER);
	}

	void CreateBannerUpperLeft()
	{
		banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperLeft, GADBannerSize.SMART_BANNER);
	}

	void CreateBannerUpperCneter()
	{
		banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.BANNER);
	}

	void CreateBannerBottomLeft()
	{
		banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerLeft, GADBannerSize.BANNER);
	}

	public void CreateBannerBottomCenter()
	{
		// Wide screens get the larger size: at 2560 pixels wide LEADERBOARD is used, at 1920
		// BANNER.
		if (Screen.width > 2200)
        {
            banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.LEADERBOARD);
        }
        else {
            banner1 = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
        }
	}

	public void B1Hide()
	{
		if (banner1 != null)
			banner1.Hide();
	}

	public void B1Show()
	{
		if (banner1 != null)
			banner1.Show();
	}

	void B1Refresh()
	{
		banner1.Refresh();
	}

	public void B1Destroy()
	{
		if (banner1 != null)
			GoogleMobileAd.DestroyBanner(banner1.id);
		// Clearing the field makes later B1Show and B1Hide calls do nothing.
		banner1 = null;
	}


    public void ShowBanner()
    {
        if (UserdataController.GetAdMob())
        {
            B1Show();
        }
    }

    public void HideBanner()
    {
        if (UserdataController.GetAdMob())
        {
            B1Hide();
        }
    }
	/// <summary>
	/// Hides the banner even when the user's AdMob setting is off.
	/// </summary>
	public void HideBannerIngoreUser()
	{
		B1Hide ();
	}

	public void ShowInterstisials(int rate)
	{
		// Random.Range(0,100) yields 0 to 99, so rate is a percentage: 50 shows on 50 of 100
		// rolls, 0 never shows and 100 always does.
		if(UnityEngine.Random.Range(0,100)<rate && UserdataController.GetAdMob())
		{
			StartInterstitialAd();
		}
	}

    void OnInterstisialsLoaded()
    {
        IsInterstisialsAdReady = true;
    }
    void OnInterstisialsOpen()
    {
        IsInterstisialsAdReady = false;
    }
}
