using UnityEngine;

using DG.Tweening;
#if UNITY_ANDROID
using UltimateAndroidPlugin;
#endif

public class JBIOSRateUsPopUp : BaseIOSFeaturePreview {

public static JBIOSRateUsPopUp mInstance;
	// Use this for initialization
	void Awake () 
	{
		mInstance = this;	
		
	}
    public void ShowRateUsPopUp()       
    {
		IOSRateUsPopUp pop = IOSRateUsPopUp.Create("Like this game?", "Please rate to support future updates!");		
		pop.OnComplete += onRatePopUpClose;
	}

    private void onRatePopUpClose( IOSDialogResult result) 
    {

        switch (result) 
        {
		case IOSDialogResult.RATED:
			UserdataController.SetNeedRateCurVersionTip(false);
			break;
		case IOSDialogResult.REMIND:
			UserdataController.SetNeedRateCurVersionTip(true);
			break;
		case IOSDialogResult.DECLINED:
			UserdataController.SetNeedRateCurVersionTip(false);
			break;
		}
				
		
	}
}
public class JBRateUsPopUp : MonoBehaviour {
    public static JBRateUsPopUp mInstance;
    void Awake()
    {
        mInstance = this;
    }
    // Use this for initialization
    void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void ShowRateUsPopUp()
    {
        if (JBPaymentDirector.mInstance.mAndroidType == GooglePlayOrAmazon.GooglePlay)
        {
            JBAndroidRateUsPopUP.mInstance.RateDialogPopUp();
        }
    }
}
