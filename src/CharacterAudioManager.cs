/*
 * Holds a player character's sound clips and plays a chosen one on an AudioSource.
 */
using UnityEngine;

// The sounds a player character makes (chests, eating, potions, hits, weapons), played on its own AudioSource.
public class CharacterAudioManager : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip openChest;
    public AudioClip electricity;
    public AudioClip eat;
    public AudioClip potion;
    public AudioClip beAttack;
    public AudioClip attackBow;
    public AudioClip attackAxe;
    public AudioClip attackDagger;
    public AudioClip attackKnife;
    public AudioClip attackShovel;
    public AudioClip attackStick;
    public AudioClip attackSword;
    public AudioClip attackBase;

    void Awake()
    {
        // Falls back to this object's AudioSource when none is assigned in the Inspector.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
    }

    public void PlayOneShot(AudioClip clip)
    {
        if (audioSource != null && clip != null)
        {
            // The clip replaces the source's current one and restarts it, so a sound still playing
            // is cut off; a null clip or a missing source does nothing.
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
