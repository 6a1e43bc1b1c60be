// Stand-in for the Everyplay SDK (game video recording and sharing): recording starts and stops and raises its events on
// a later frame, no video is made. FaceCam sessions keep their running state; a permission request answers through
// FaceCamRecordingPermission with the host setting FaceCamPermissionGranted. PlayLastRecording and Show (the Everyplay
// screen) are recorded in Opened. UploadDidComplete is raised only when the host calls CompleteUpload.
using System.Collections.Generic;

public static class Everyplay
{
    public delegate void FaceCamRecordingPermissionDelegate(bool granted);
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public delegate void UploadDidCompleteDelegate(int videoId);

    public static event FaceCamRecordingPermissionDelegate FaceCamRecordingPermission;
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;
    public static event UploadDidCompleteDelegate UploadDidComplete;

    // Host settings: whether the device can record, and the user's answer to the microphone permission request.
    public static bool Supported = true, FaceCamPermissionGranted = true;
    public static readonly List<string> Opened = new List<string>();
    public static readonly Dictionary<string, object> Metadata = new Dictionary<string, object>();
    static bool recording, faceCamSession;

    public static bool IsSupported() { return Supported; }
    public static bool IsRecording() { return recording; }

    public static void StartRecording()
    {
        if (!Supported || recording) return;
        recording = true;
        Metadata.Clear();
        PluginCalls.Later(() => { if (RecordingStarted != null) RecordingStarted(); });
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = false;
        PluginCalls.Later(() => { if (RecordingStopped != null) RecordingStopped(); });
    }

    public static void SetMetadata(string key, object val) { Metadata[key] = val; }
    public static void PlayLastRecording() { Opened.Add("PlayLastRecording"); }
    public static void Show() { Opened.Add("Show"); }

    public static bool FaceCamIsSessionRunning() { return faceCamSession; }
    public static void FaceCamStartSession() { faceCamSession = Supported; }
    public static void FaceCamStopSession() { faceCamSession = false; }

    public static void FaceCamRequestRecordingPermission()
    {
        PluginCalls.Later(() => { if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(FaceCamPermissionGranted); });
    }

    public static void CompleteUpload(int videoId)
    {
        if (UploadDidComplete != null) UploadDidComplete(videoId);
    }
}
