/*
 * Plays the UI clips through one AudioSource, reached through the static mInstance while this
 * object lives; the volume is set once, in Awake.
 */
using UnityEngine;

// Lobby and match UI sounds, played on this object's AudioSource at the saved sound volume.
public class UIAudioManager : MonoBehaviour
{
    public static UIAudioManager mInstance;

    public AudioSource audioSource;

    public AudioClip baseBtn;
    public AudioClip getProp;
    public AudioClip spyWillExposed;
    public AudioClip synthesizeSuccess;
    public AudioClip gameWin;
    public AudioClip gameLose;
    public AudioClip gameOver;

    void Awake()
    {
        mInstance = this;
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        // The saved setting is on or off, so sounds play at full volume or not at all.
        audioSource.volume = UserdataController.GetSoundFx() ? 1 : 0;
    }

    void OnDestroy()
    {
        mInstance = null;
    }

    public void PlayOneShot(AudioClip clip)
    {
        audioSource.PlayOneShot(clip);
    }
}
