// Stand-in for Unity Ads (UnityEngine.Advertisements): ready once initialised; Show plays a blank video that lasts
// VideoSeconds and then answers ShowResult.Finished through the caller's resultCallback (Failed, on the next frame, when
// no ad was ready). ShowOptions.pause is kept but does not stop the game (the host's frames keep running).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
        public bool pause { get; set; }
    }

    public static class Advertisement
    {
        public const float VideoSeconds = 1f;

        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        static bool showing;
        static int shownAt;

        // A frame count below shownAt means EngineHost.Reset dropped the video still playing.
        public static bool isShowing { get { return showing && Time.frameCount >= shownAt; } }

        public static void Initialize(string appId) { isInitialized = true; }

        public static bool IsReady(string zoneId = null) { return isInitialized && !isShowing; }

        public static void Show(string zoneId, ShowOptions options)
        {
            Action<ShowResult> done = options != null ? options.resultCallback : null;
            ShowResult result = IsReady(zoneId) ? ShowResult.Finished : ShowResult.Failed;
            if (result == ShowResult.Finished) { showing = true; shownAt = Time.frameCount; }
            PluginCalls.Later(() =>
            {
                if (result == ShowResult.Finished) showing = false;
                if (done != null) done(result);
            }, result == ShowResult.Finished ? VideoSeconds : 0f);
        }
    }
}
