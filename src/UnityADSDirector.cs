/*
 * Starts the video ad service in Awake and exposes itself through a static instance so other
 * scripts can check readiness and request ads. ShowADS stores the caller's two callbacks in static
 * fields and plays an ad if one is ready. The service later reports the outcome to
 * HandleShowResult, which runs the finished callback for a full view and the failed callback for a
 * skip or failure.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityADSDirector : MonoBehaviour
{
    // 单例
    public static UnityADSDirector mInstance;

    // 上面的gameID
    private string mGameID = "YOUR_UNITY_ADS_GAME_ID";//http://unityads.unity3d.com/help/engineering-guides/unity/integration-guide-unity

    void Awake()
    {
        // Set even on unsupported platforms, so mInstance is usable there; a later instance
        // replaces it.
        mInstance = this;
        if (Advertisement.isSupported)
        {
            // Initialize the Ads service:初始化
            Advertisement.Initialize(mGameID);
        }
        else
        {
            Debug.Log("Platform not supported");
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    public bool IsADSReady()
    {
        return Advertisement.IsReady();
    }

    // Show an ad:播放广告
    private static System.Action _handleFinished;
    private static System.Action _handleFailed;
    public void ShowADS(System.Action handleFinished, System.Action handleFailed)
    {
        _handleFinished = handleFinished;
        _handleFailed = handleFailed;

        // When no ad is ready, neither callback runs, so the caller gets no result.
        if (Advertisement.IsReady())
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            options.pause = true;
            Advertisement.Show(null, options);
        }
        else
        {
            Debug.Log("@@@@@@: Advertisement is not ready!");
        }
    }

    // 回调
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                if (!ReferenceEquals(_handleFinished, null))
                {
                    _handleFinished();
                }
                break;

            case ShowResult.Skipped:
                if (!ReferenceEquals(_handleFailed, null))
                {
                    _handleFailed();
                }
                break;

            case ShowResult.Failed:
                if (!ReferenceEquals(_handleFailed, null))
                {
                    _handleFailed();
                }
                break;
        }
    }
}
