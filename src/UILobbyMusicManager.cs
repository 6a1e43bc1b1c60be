/*
 * Applies the saved sound settings once at Start to the lobby's button and music sources, finding
 * both by object path.
 */
using UnityEngine;

public class UILobbyMusicManager : MonoBehaviour {
	
	private AudioSource ButtonAudioSource;
	private AudioSource BGMusicAudioSource;

	// Use this for initialization
	void Start () {


		ButtonAudioSource = GameObject.Find ("UIAudioManager").GetComponent<AudioSource> ();
		BGMusicAudioSource = GameObject.Find ("LobbySoundDirector/lobbySound").GetComponent<AudioSource> ();
		
		if (UserdataController.GetSoundFx () == true) {
			ButtonAudioSource.volume = 1;
		} else {
			ButtonAudioSource.volume = 0;
		}

		if (UserdataController.GetMusic () == true) {
			// Music that is switched on plays at 0.2 here, while UIHomeDirector's toggle sets its
			// own source to 1.
			BGMusicAudioSource.volume = (float)0.2;
		} else {
			BGMusicAudioSource.volume=0;
		}

	}	
	
	// Update is called once per frame
	void Update () {
	
	}

}
