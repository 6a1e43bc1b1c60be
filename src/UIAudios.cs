using UnityEngine;

// Home-screen sound: the background music and the button click, at the volumes saved in the settings.
public class UIAudios : MonoBehaviour
{
    public static UIAudios mInstance;

    public AudioSource audioSource_bgm;
    public AudioSource audioSource_UI;
    public AudioClip audioClip_button;

    void Awake()
    {
        mInstance = this;
        audioSource_bgm.volume = UserdataController.GetMusic() ? 1 : 0;
        audioSource_UI.volume = UserdataController.GetSoundFx() ? 1 : 0;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void UIAudioButton()
    {
        audioSource_UI.PlayOneShot(audioClip_button);
    }
}
