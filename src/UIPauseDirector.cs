/*
 * Runs the in-game pause panel. Opening it plays a click, calls the interstitial and banner ad
 * methods and calls UpdateNetworkPlayerList. While both the pause and lobby panels are visible,
 * Update redraws the room name, the player count and the cop, spy and robber names about once a
 * second. A menu toggle switches between the lobby and settings sub-panels, and the settings
 * toggles store preferences through UserdataController and set audio volumes directly. The static
 * mInstance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPauseDirector : MonoBehaviour
{
    /// <summary>
    /// Awake sets this only if it is empty, so only the first instance to wake claims it.
    /// </summary>
    public static UIPauseDirector mInstance;

    public GameObject pauseNode;
    public GameObject lobbyNode;
    public GameObject settingNode;
    public Text roomNameText;
    public Text roomPlayerNumText;
    public Text copNameText;
    public Text robberNameText;
    public Text spyNameText;

    /// <summary>
    /// Seconds gathered since the last panel refresh. It only grows while both panels are active,
    /// and it is reset to zero once it passes one second.
    /// </summary>
    float deltaTime = 0;

    public Toggle settingMusicToggle;
    public Toggle settingSoundToggle;
    public Toggle settingFaceCamToggle;

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

	// Use this for initialization
    void Start()
    {
        // PhotonNetwork.room is null when not in a room, and then the room texts stay as they
        // were. With 3 players and room for 8, the count reads "3/ 8".
        if (PhotonNetwork.room != null)
        {
            roomNameText.text = PhotonNetwork.room.name;
            roomPlayerNumText.text = JBLocalGlobalInfo.mInstance.networkPlayerList.Count.ToString() + "/ " + PhotonNetwork.room.maxPlayers.ToString();
        }
        // Starts the role names blank until the first timed refresh fills them in.
        copNameText.text = string.Empty;
        robberNameText.text = string.Empty;
        spyNameText.text = string.Empty;
	}
	
	// Update is called once per frame
    void Update()
    {
        RefreshPlayerListTimer();
	}

    //-------------------------------------------------------------------------------------------
    public void PauseBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        // The banner is hidden while the pause panel is open, and BackBtnPressed shows it again.
        AdMobAdsController.mInstance.ShowInterstisials(50);
        AdMobAdsController.mInstance.HideBanner();

        pauseNode.SetActive(true);
        JBLocalGlobalInfo.mInstance.UpdateNetworkPlayerList(0.5f);
    }
    //pauseNode function-------------------------
    public void QuitBtnPressed()
    {
        // The confirmation uses the shared general tip node. The listener added to its button runs
        // BackToLobbyBtnPressed when the player presses it.
        UIGameManager.mInstance.PopGeneralTipNode("Leave the room ?", "OK");

        UIGameManager.mInstance.generalTipBtn.onClick.AddListener(delegate()
        {
            BackToLobbyBtnPressed();
        });
    }
    public void BackToLobbyBtnPressed()
    {
        UIGameManager.mInstance.QuitBtnPressed();
    }
    public void BackBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        pauseNode.SetActive(false);
        AdMobAdsController.mInstance.ShowBanner();
    }
    //--------------------------------------------
    public void MenuToggleValueChanged(Toggle toggle)
    {
        // Only the toggle that turns on reacts, so the off event of the other menu toggle changes
        // nothing. The lobby toggle is recognised by its GameObject name "Toggle(Lobby)", and any
        // other name opens settings.
        if (toggle.isOn)
        {
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
            if (toggle.gameObject.name == "Toggle(Lobby)")
            {
                lobbyNode.SetActive(true);
                settingNode.SetActive(false);
            }
            else
            {
                lobbyNode.SetActive(false);
                settingNode.SetActive(true);
            }
        }
    }
    //--------------------------------------------------------------
    public void RefreshPlayerListTimer()
    {
        // At 60 fps each frame adds about 0.0167, so the refresh runs about every 61 frames. Any
        // time over one second is dropped when the timer resets.
        if (pauseNode.activeSelf && lobbyNode.activeSelf)
        {
            deltaTime += Time.deltaTime;
            if (deltaTime > 1)
            {
                deltaTime = 0;

                // Each role name goes through StringLengthLimited with a limit of 13.
                copNameText.text = ToolClass.StringLengthLimited(JBLocalGlobalInfo.mInstance.copName, 13);

                // When JBNetworkGlobalInfo has no instance, the spy text keeps whatever state it
                // had.
                if (JBNetworkGlobalInfo.mInstance != null)
                {
                    if(JBNetworkGlobalInfo.mInstance.spyHasExposed)
                    {
                        if (!spyNameText.gameObject.activeSelf)
                        {
                            spyNameText.gameObject.SetActive(true);
                        }
                        if (spyNameText.text != JBLocalGlobalInfo.mInstance.spyName)
                        {
                            spyNameText.text = ToolClass.StringLengthLimited(JBLocalGlobalInfo.mInstance.spyName, 13);
                        }
                    }
                    else
                    {
                        spyNameText.gameObject.SetActive(false);
                    }
                }

                // The robber text is rebuilt from empty on every tick, one name per line, each
                // line ending in a newline.
                robberNameText.text = string.Empty;
                for (int i = 0; i < JBLocalGlobalInfo.mInstance.robberNamelist.Count; i++)
                {
                    robberNameText.text += ToolClass.StringLengthLimited(JBLocalGlobalInfo.mInstance.robberNamelist[i], 13) + "\n";
                }

                if (PhotonNetwork.room != null)
                {
                    // Here the room name is limited to 14, while Start shows it in full.
                    roomNameText.text = ToolClass.StringLengthLimited(PhotonNetwork.room.name, 14);
                    roomPlayerNumText.text = JBLocalGlobalInfo.mInstance.networkPlayerList.Count.ToString() + "/ " + PhotonNetwork.room.maxPlayers.ToString();
                }
            }
        }
    }
    //---------------------------------------------------------------
    public void InitSettingNode()
    {
        // Copies the stored sound and music preferences onto the toggles. Setting isOn raises the
        // toggle's onValueChanged when the value changes.
        if (UserdataController.GetSoundFx())
        {
            settingSoundToggle.isOn = true;
        }
        else
        {
            settingSoundToggle.isOn = false;
        }

        if (UserdataController.GetMusic())
        {
            settingMusicToggle.isOn = true;
        }
        else
        {
            settingMusicToggle.isOn = false;
        }

        if (UserdataController.GetEveryplaySupport())
        {
            UIGameManager.mInstance.everyplayToggleObj.SetActive(true);
        }
        else
        {
            UIGameManager.mInstance.everyplayToggleObj.SetActive(false);
        }
    }
        //----------------------settingNode------------------------------
    public void SettingSoundFxChanged(Toggle toggle)
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        if (toggle.isOn)
        {
            UserdataController.SetSoundFx(true);
            // Sound effects are switched by setting the UI audio source's volume to 1 or 0.
            UIAudioManager.mInstance.audioSource.volume = 1;
        }
        else
        {
            UserdataController.SetSoundFx(false);
            UIAudioManager.mInstance.audioSource.volume = 0;
        }
    }
    public void SettingMusicChanged(Toggle toggle)
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        if (toggle.isOn)
        {
            UserdataController.SetMusic(true);
            // The music volume is on the local character's audio manager, so JBRoomLogic needs a
            // local character here.
            JBRoomLogic.mInstance.localCharacter.audioManager.audioSource.volume = 1;
        }
        else
        {
            UserdataController.SetMusic(false);
            JBRoomLogic.mInstance.localCharacter.audioManager.audioSource.volume = 0;
        }
    }
    public void SettingViewChanged(Toggle toggle)
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        if (toggle.isOn)
        {
            // Only the preference is stored. Nothing in this method changes the camera.
            UserdataController.SetFirstView(true);
        }
        else
        {
            UserdataController.SetFirstView(false);
        }
    }
    public void SettingEveryplayCamChanged(Toggle toggle)
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        // The preference is stored even when there is no EveryplayController. It only takes effect
        // at once when that controller exists.
        UserdataController.SetFaceCamera(toggle.isOn);
        if (EveryplayController.mInstance != null)
        {
            EveryplayController.mInstance.FaceCameraSet(toggle.isOn);
        }
    }
}
