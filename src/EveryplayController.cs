/*
 * Drives Everyplay gameplay recording with an optional FaceCam and tracks recording state for the
 * UI. Start subscribes to Everyplay events: recording start and stop set isRecording and
 * isRecordingFinished, and a finished upload clears isRecordingFinished again. RecordingBtnPressed
 * toggles recording, and ShowEveryplayBtnPressed replays the last recording while one is finished
 * and otherwise opens Everyplay.
 */
using UnityEngine;


public class EveryplayController : MonoBehaviour
{
    public static EveryplayController mInstance;
    private bool recordingPermissionGranted;
    private GameObject debugMessage;

    public bool isRecordingFinished;
    public bool isRecording;

    void Awake()
    {
        // Only the first instance becomes mInstance, but every instance is kept across scene
        // loads.
        if (mInstance == null)
        {
            mInstance = this;
        }
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Everyplay.FaceCamRecordingPermission += CheckFaceCamRecordingPermission;
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
        Everyplay.UploadDidComplete += UploadDidComplete;

    }

    /// <summary>
    /// Detaches the same four handlers that Start attaches.
    /// </summary>
    void OnDestroy()
    {
        Everyplay.FaceCamRecordingPermission -= CheckFaceCamRecordingPermission;
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;
        Everyplay.UploadDidComplete -= UploadDidComplete;
    }
    void Update()
    {

    }
    private void CheckFaceCamRecordingPermission(bool granted)
    {
        // Remembered so FaceCameraSet asks for permission only while it has not been granted.
        recordingPermissionGranted = granted;

        // The debugMessage check creates the denial message at most once; its position is in
        // viewport coordinates, so 0.5, 0.5 centres it on screen.
        if (!granted && !debugMessage)
        {
            // Create a debug message object
            debugMessage = new GameObject("FaceCamDebugMessage", typeof(GUIText));
            debugMessage.transform.position = new Vector3(0.5f, 0.5f, 0.0f);
            if (debugMessage != null)
            {
                GUIText message = debugMessage.GetComponent<GUIText>();
                if (message)
                {
                    message.text = "Microphone access denied. FaceCam requires access to the microphone.\nPlease enable Microphone access from Settings / Privacy / Microphone.";
                    message.alignment = TextAlignment.Center;
                    message.anchor = TextAnchor.MiddleCenter;
                }
            }
        }
    }

    private void RecordingStarted()
    {
        isRecording = true; isRecordingFinished = false;
    }

    private void RecordingStopped()
    {
        isRecording = false;
        isRecordingFinished = true;
        // Check if FaceCam session is still running, and if so, stop it
        if (UserdataController.GetFaceCamera() && Everyplay.FaceCamIsSessionRunning())
        {
            Everyplay.FaceCamStopSession();
        }
        Everyplay.SetMetadata("score", 1);

    }
    public void FaceCameraSet(bool needOpen)
    {
        if (needOpen)
        {
            if (!recordingPermissionGranted)
            {
                // Requesting permission to record from FaceCam microphone
                Everyplay.FaceCamRequestRecordingPermission();
            }
        }
        else
        {
            // Turning the option off stops a running FaceCam session at once.
            if (Everyplay.FaceCamIsSessionRunning())
            {
                Everyplay.FaceCamStopSession();
            }
        }
    }
    public void RecordingBtnPressed()
    {
        if (isRecording)
        {
            Everyplay.StopRecording();
        }
        else
        {
            // Check that FaceCam session has been started and if not, start it
            if (UserdataController.GetFaceCamera() && !Everyplay.FaceCamIsSessionRunning())
            {
                Everyplay.FaceCamStartSession();
            }
            Everyplay.StartRecording();
        }
    }
    /// <summary>
    /// Clearing isRecordingFinished sends the next show press to the Everyplay view instead of
    /// replaying the uploaded clip, and the home screen's video tip is hidden when that screen
    /// exists.
    /// </summary>
    void UploadDidComplete(int videoId)
    {
        isRecordingFinished = false;
        if (UIHomeDirector.mInstance != null)
        {
            UIHomeDirector.mInstance.videoTipsImg.gameObject.SetActive(false);
        }
    }
    public void ShowEveryplayBtnPressed()
    {
        if (isRecordingFinished)
        {
            Everyplay.PlayLastRecording();
        }
        else
        {
            Everyplay.Show();     
        }
    }

}
