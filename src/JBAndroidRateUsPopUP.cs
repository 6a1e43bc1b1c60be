using UnityEngine;

// The Android "rate this game" dialog. Its answer sets whether this version asks again, as JBIOSRateUsPopUp does on iOS:
// rated or declined never again, later again.
public class JBAndroidRateUsPopUP : MonoBehaviour
{
    public static JBAndroidRateUsPopUP mInstance;

    public GameObject rateDialogObj;
    public const string rateUrl = "https://play.google.com/store/apps/details?id=com.studio.example";

    void Awake()
    {
        mInstance = this;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void RateDialogPopUp()
    {
        rateDialogObj.SetActive(true);
    }

    public void OnRateBtnPressed()
    {
        rateDialogObj.SetActive(false);
        UserdataController.SetNeedRateCurVersionTip(false);
        Application.OpenURL(rateUrl);
    }

    public void OnRemindLaterBtnPressed()
    {
        rateDialogObj.SetActive(false);
        UserdataController.SetNeedRateCurVersionTip(true);
    }

    public void OnDeclineBtnPressed()
    {
        rateDialogObj.SetActive(false);
        UserdataController.SetNeedRateCurVersionTip(false);
    }
}
