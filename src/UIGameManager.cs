/*
 * Drives the in-match HUD. Update runs a five-second death countdown when needed, and every half
 * second refreshes the HP and hunger bars, the remaining time, the spy name display, the master
 * client's start button and the recording label. Public handlers cover role-based setup, emote and
 * attack buttons, tip and confirm dialogs, and the game-over screen, which awards random handbook
 * items through UserdataController. The last four methods move the prop bar and the bottom node by
 * 100 units for the banner ad. Cached fields such as playerHp, remainTime and gameStarted let the
 * refresh skip UI writes when nothing has changed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class UIGameManager : MonoBehaviour
{
    public static UIGameManager mInstance;

    public Text dieCountdownText;
    public Image dieCountdownTextBg;
    public bool isDead = false;
    private float deadTime;
    /// <summary>
    /// Seconds between HUD refreshes in RefreshGameUI.
    /// </summary>
    private float refreshTimeCycle = 0.5f;
    private DateTime lastDateTime;
    /// <summary>
    /// One flag per countdown digit, so each digit is written only once per death. DieCountdown
    /// clears them when the countdown ends.
    /// </summary>
    bool isOne = false;
    bool isTwo = false;
    bool isThree = false;
    bool isFour = false;
    bool isFive = false;
    float refreshTime;

    public Text bloodText;
    public Image bloodValueImage;
    public Image hungerValueImage;
    /// <summary>
    /// Last values drawn on the bars. Both start at 0, so the first refresh draws them only if the
    /// player's values differ from 0.
    /// </summary>
    private int playerHp;
    private int playerHunger;

    public Button transmitBtn;

    public GameObject remainTimeObj;
    public Text remainTimeText;
    /// <summary>
    /// Last remaining time displayed. The whole time and spy-name block runs only when this value
    /// changes.
    /// </summary>
    private int remainTime;

    public GameObject spyLogoObj;
    public Text spyNameText;

    public Button startBtn;
    /// <summary>
    /// Once true, RefreshStartBtn never shows the start button again in this scene.
    /// </summary>
    private bool gameStarted = false;

    public GameObject actionNode;
    public GameObject actionHideNode;

    public GameObject tipNode;
    public Text tipText;

    public GameObject generalTipNode;
    public Text generalTipText;
    public Text generalTipBtnText;
    public Button generalTipBtn;

    public GameObject generalOKSelfDefineTipNode;       //Self define ok btn tip node
    public Text generalOKSelfDefineTipText;
    public Button generalOKSelfDefineTipBtn;

    public GameObject disconnectTipNode;
    public Text disconnectTipText;

    public Text everyplayText;
    public GameObject everyplayToggleObj;

    public GameObject gameOverNode;
    public GameObject winNode;
    public GameObject loseNode;
    public GameObject prizeItemPrefab;
    public Text gameoverReasonText;

    public Image sprintPotionCdImage;               //Cool down image for sprint type potion
    public Image sprintPotionCdImageFg;
    public Image ragePotionCdImage;
    public Image ragePotionCdImageFg;
    public Image recoveryPotionCdImage;             //Cool down image for recovey type potion
    public Image recoveryPotionCdImageFg;

    public GameObject damageScreenLogo;

    public GameObject copSpyCardTipButtonNode;
    public GameObject forAdsBannerNode;
    public GameObject forAdsBannerNodeBottom;
    public GameObject propBarNode;

    // Use this for initialization
    void Awake()
    {
        //singleton mode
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

    void Start()
    {
        // The time display and transmit button stay hidden until RefreshGameUI sees play and
        // InitUIAfterAllocateRole sees a cop.
        remainTimeText.text = string.Empty;
        remainTimeObj.SetActive(false);

        transmitBtn.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isDead)
        {
            DieCountdown();
        }

        RefreshGameUI();
    }

    /// <summary>
    /// Init ui by roles
    /// </summary>
    public void InitUIAfterAllocateRole()
    {
        // Spies and every team other than cop get the vote button in its cannot-vote form. Only
        // cops get the transmit button. The card tip buttons are hidden for everyone after roles
        // are assigned.
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            UIVoteManager.mInstance.ShowVoteBtnCannotVote();
        }
        else if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            transmitBtn.gameObject.SetActive(true);
        }
        else
        {
            UIVoteManager.mInstance.ShowVoteBtnCannotVote();
        }

        copSpyCardTipButtonNode.SetActive(false);
    }

    public void DieToStartCountdown()
    {
        // Repeated calls during a countdown are ignored, so the start time is not pushed back. The
        // time is wall-clock DateTime.Now, so the countdown keeps real time regardless of
        // Time.timeScale.
        if (!isDead)
        {
            isDead = true;
            lastDateTime = DateTime.Now;

            dieCountdownTextBg.gameObject.SetActive(true);
        }
    }

    private void DieCountdown()
    {
        DateTime now = System.DateTime.Now;
        TimeSpan t1 = new System.TimeSpan(lastDateTime.Ticks);
        TimeSpan t2 = new System.TimeSpan(now.Ticks);
        // Duration() makes the span non-negative. dur.Seconds is only the seconds part of the span
        // (0–59), while TotalSeconds is the whole span.
        TimeSpan dur = t2.Subtract(t1).Duration();

        // The countdown ends on the first frame after 5.2 s. For example, at 5.3 s, Seconds is 5
        // and TotalSeconds is 5.3, so it respawns. Between 5.0 and 5.2 s no digit branch matches,
        // so "1" stays on screen.
        if (dur.Seconds >= 5 && dur.TotalSeconds > 5.2f)
        {
            isOne = false;
            isTwo = false;
            isThree = false;
            isFour = false;
            isFive = false;
            dieCountdownTextBg.gameObject.SetActive(false);
            isDead = false;
            // Posts "Respawn" through NotificationCenter with this HUD as sender, after the flags
            // are reset so the next death shows every digit again.
            NotificationCenter.GetInstance().PostNotification("Respawn", this, EventArgs.Empty);
        }
        else
        {
            // Seconds 0 through 4 show 5 down to 1. Each digit is set once, guarded by its flag.
            if (dur.Seconds == 0 && !isFive)
            {
                dieCountdownText.text = "5";
                isFive = true;
            }
            else if (dur.Seconds == 1 && !isFour)
            {
                dieCountdownText.text = "4";
                isFour = true;
            }
            else if (dur.Seconds == 2 && !isThree)
            {
                dieCountdownText.text = "3";
                isThree = true;
            }
            else if (dur.Seconds == 3 && !isTwo)
            {
                dieCountdownText.text = "2";
                isTwo = true;
            }
            else if (dur.Seconds == 4 && !isOne)
            {
                dieCountdownText.text = "1";
                isOne = true;
            }
        }
    }

    private void RefreshGameUI()
    {
        // Frame time accumulates, and the refresh fires once the total exceeds 0.5 s. Resetting to
        // 0 drops any overshoot.
        refreshTime += Time.deltaTime;

        if (refreshTime > refreshTimeCycle)
        {
            refreshTime = 0;

            RefreshStartBtn();

            if (JBRoomLogic.mInstance != null && JBRoomLogic.mInstance.localCharacter != null)
            {
                if (playerHp != JBRoomLogic.mInstance.localCharacter.playerAttributes.hp)
                {
                    playerHp = JBRoomLogic.mInstance.localCharacter.playerAttributes.hp;

                    // HP is scaled by 0.01 into the bar fill; for example, hp 75 gives 0.75.
                    // Image.fillAmount is clamped to 0–1, so values over 100 show a full bar.
                    bloodValueImage.fillAmount = playerHp * 0.01f;
                }

                if (playerHunger != JBRoomLogic.mInstance.localCharacter.playerAttributes.hunger)
                {
                    playerHunger = JBRoomLogic.mInstance.localCharacter.playerAttributes.hunger;

                    hungerValueImage.fillAmount = playerHunger * 0.01f;
                }
            }

            if (JBNetworkGlobalInfo.mInstance != null)
            {
                if (JBNetworkGlobalInfo.mInstance.isPlaying)
                {
                    if (remainTime != JBNetworkGlobalInfo.mInstance.remainTime)
                    {
                        remainTime = JBNetworkGlobalInfo.mInstance.remainTime;

                        if (!remainTimeObj.activeSelf)
                        {
                            remainTimeObj.SetActive(true);
                        }

                        remainTimeText.text = ToolClass.ParseTimeSeconds(remainTime);

                        // Robbers see the spy logo only after spyHasExposed is set. Every other
                        // team sees it whenever spyName is non-empty. Changes here appear only on
                        // a refresh where the remaining time also changed.
                        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.robber)
                        {
                            if (JBNetworkGlobalInfo.mInstance.spyHasExposed)
                            {
                                if (JBLocalGlobalInfo.mInstance.spyName == string.Empty)
                                {
                                    if (spyLogoObj.activeSelf)
                                    {
                                        spyLogoObj.SetActive(false);
                                        spyNameText.text = string.Empty;
                                    }
                                }
                                else
                                {
                                    if (!spyLogoObj.activeSelf)
                                    {
                                        spyLogoObj.SetActive(true);
                                    }

                                    if (spyNameText.text != JBLocalGlobalInfo.mInstance.spyName)
                                    {
                                        spyNameText.text = JBLocalGlobalInfo.mInstance.spyName;
                                    }
                                }
                            }
                            else
                            {
                                if (spyLogoObj.activeSelf)
                                {
                                    spyLogoObj.SetActive(false);
                                    spyNameText.text = string.Empty;
                                }
                            }
                        }
                        else
                        {
                            if (JBLocalGlobalInfo.mInstance.spyName == string.Empty)
                            {
                                if (spyLogoObj.activeSelf)
                                {
                                    spyLogoObj.SetActive(false);
                                    spyNameText.text = string.Empty;
                                }
                            }
                            else
                            {
                                if (!spyLogoObj.activeSelf)
                                {
                                    spyLogoObj.SetActive(true);
                                }

                                if (spyNameText.text != JBLocalGlobalInfo.mInstance.spyName)
                                {
                                    spyNameText.text = JBLocalGlobalInfo.mInstance.spyName;
                                }
                            }
                        }
                    }
                }
            }

            RefreshEveryplayText();
        }
    }

    public void OnTransmitBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            JBRoomLogic.mInstance.localPlayer.transform.position = GameDataKit.copRoomPos;
        }
    }

    private void RefreshStartBtn()
    {
        if (JBNetworkGlobalInfo.mInstance != null)
        {
            // Only the master client's start button is managed. Seeing play marks gameStarted.
            // Before play, the button shows with more than four players (five or more) and hides
            // otherwise; once gameStarted is true, it stays hidden.
            if (PhotonNetwork.isMasterClient)
            {
                if (JBNetworkGlobalInfo.mInstance.isPlaying)
                {
                    if (!gameStarted)
                    {
                        gameStarted = true;
                    }
                }
                else
                {
                    if (!gameStarted)
                    {
                        if (JBLocalGlobalInfo.mInstance.networkPlayerList.Count > 4)
                        {
                            if (!startBtn.gameObject.activeSelf)
                            {
                                startBtn.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (startBtn.gameObject.activeSelf)
                            {
                                startBtn.gameObject.SetActive(false);
                            }
                        }
                    }
                    else
                    {
                        if (startBtn.gameObject.activeSelf)
                        {
                            startBtn.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public void StartBtnPressed()
    {
        // This does nothing outside a Photon room. gameStarted is set first so the next refresh
        // does not re-show the button, and roles are allocated before StartToPlay is sent.
        if (PhotonNetwork.room != null)
        {
            gameStarted = true;
            startBtn.gameObject.SetActive(false);

            //Allocate all player role
            JBRoomLogic.mInstance.AllocateAllPlayerRole();

            //CMD: Start to play
            if (JBNetworkGlobalInfo.mInstance != null)
            {
                JBNetworkGlobalInfo.mInstance.StartToPlay();
            }
        }
    }

    public void ActionNodeToggleValueChanged(Toggle toggle)
    {
        // Showing activates actionHideNode and then slides actionNode to local x 0 over 0.2 s.
        // Hiding slides it to x 237 and deactivates actionHideNode only when the tween completes.
        if (toggle.isOn)
        {
            actionHideNode.SetActive(true);
            actionNode.transform.DOLocalMoveX(0, 0.2f);
        }
        else
        {
            actionNode.transform.DOLocalMoveX(237, 0.2f).OnComplete(
                delegate()
                {
                    HideActionCanHideNode();
                });
        }
    }

    private void HideActionCanHideNode()
    {
        actionHideNode.SetActive(false);
    }

    public void ActionBtnPressed(Button btn)
    {
        // Button names are numbered from 1 after an underscore; for example, Action_1 gives index
        // 0 (dance). An index outside 0–5 does nothing.
        int index = int.Parse(btn.name.Split(new char[] { '_' })[1]) - 1;
        switch (index)
        {
            case 0:
                //Dance
                {
                    JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Special_Dance);

                    // A dancing spy completes a task check for the current location: library 0,
                    // bathroom 1, restaurant 2. The first matching location wins, and elsewhere no
                    // task is checked.
                    if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy)
                    {
                        if (JBRoomLogic.mInstance.localCharacter.playerLogic.isInLibrary == true)
                        {
                            UITaskManager.mInstance.TaskFinishCheck(0);
                        }
                        else if (JBRoomLogic.mInstance.localCharacter.playerLogic.isInBathroom == true)
                        {
                            UITaskManager.mInstance.TaskFinishCheck(1);
                        }
                        else if (JBRoomLogic.mInstance.localCharacter.playerLogic.isInRestaurant == true)
                        {
                            UITaskManager.mInstance.TaskFinishCheck(2);
                        }
                    }

                    break;
                }
            case 1:
                //Sit Down
                {
                    JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Special_SitDown);
                    break;
                }
            case 2:
                //Crouch
                {
                    JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Special_Crouch);
                    break;
                }
            case 3:
                //Hands Up
                {
                    JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Special_HandsUp);
                    break;
                }
            case 4:
                //Happy
                {
                    JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Special_Happy);
                    break;
                }
            case 5:
                //Hug
                {
                    JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Special_Hug);
                    break;
                }
        }
    }

    // The attack button, held: the local character attacks with what it holds (eats bread or meat, draws the bow,
    // else swings), in the walking form while the stick walks it. Let go, it stands.
    public void AttackBtnDown()
    {
        RENetworkCharacter character = JBRoomLogic.mInstance.localCharacter;
        if (character.m_PlayerState == ObveVo.REPlayerState.Dead)
        {
            return;
        }
        // The walking form depends on MobileFPSInputController.isWalking at press time. Food is
        // checked against playerAttributes.weapon before the bow check. The bow check uses the
        // saved weapon tag's part before the first underscore; for example, Bow_2 gives Bow.
        bool walking = character.GetComponent<MobileFPSInputController>().isWalking;
        string weapon = character.playerAttributes.weapon;
        if (weapon == "Bread" || weapon == "Meat")
        {
            character.UpdatePlayerState(walking ? ObveVo.REPlayerState.WalkEat : ObveVo.REPlayerState.Eat);
        }
        else if (UserdataController.GetCurWeaponTag().Split('_')[0] == "Bow")
        {
            character.UpdatePlayerState(walking ? ObveVo.REPlayerState.WalkAttack_Bow : ObveVo.REPlayerState.IdleAttack_Bow);
        }
        else
        {
            character.UpdatePlayerState(walking ? ObveVo.REPlayerState.WalkAttack : ObveVo.REPlayerState.IdleAttack);
        }
    }

    public void AttackBtnUp()
    {
        // Release returns to Idle but never overrides Dead.
        if (JBRoomLogic.mInstance.localCharacter.m_PlayerState != ObveVo.REPlayerState.Dead)
        {
            JBRoomLogic.mInstance.localCharacter.UpdatePlayerState(ObveVo.REPlayerState.Idle);
        }
    }

    public void PopTipNode(string content)
    {
        tipNode.SetActive(true);
        tipText.text = content;
    }

    public void TipOkBtnPressed()
    {
        tipNode.SetActive(false);
        tipText.text = string.Empty;
    }

    /// <summary>
    /// General tip pop node: Two btns(one to choose and another to cancel the behavior)
    /// </summary>
    /// <param name="content"></param>
    /// <param name="btnText"></param>
    public void PopGeneralTipNode(string content, string btnText)
    {
        // Previous click handlers are cleared here, so callers add their own listener after
        // calling this method, as CopTipBtnPressed and SpyTipBtnPressed do. RemoveAllListeners
        // clears only listeners added from code, not ones set in the Inspector.
        generalTipBtn.onClick.RemoveAllListeners();
        generalTipNode.SetActive(true);
        generalTipText.text = content;
        generalTipBtnText.text = btnText;
    }

    public void CloseGeneralTipNode()
    {
        generalTipNode.SetActive(false);
    }

    /// <summary>
    /// General tip pop node with a self defined ok btn
    /// </summary>
    /// <param name="content"></param>
    public void PopGeneralOKSelfDefineTipNode(string content)
    {
        // Cleared here in the same way; the caller then adds its own OK handler.
        generalOKSelfDefineTipBtn.onClick.RemoveAllListeners();
        generalOKSelfDefineTipNode.SetActive(true);
        generalOKSelfDefineTipText.text = content;
    }

    public void CloseGeneralOKSelfDefineTipNode()
    {
        generalOKSelfDefineTipNode.SetActive(false);
    }

    /// <summary>
    /// Disconnect tip
    /// </summary>
    public void PopDisconnectTipNode()
    {
        disconnectTipNode.SetActive(true);
        disconnectTipText.text = "Sorry! You are disconnected. Back to room list lobby now.";
    }

    public void DisconnectTipOkBtnPressed()
    {
        // Confirming the disconnect tip goes through the normal quit path, which includes the
        // sound, saving any recording and loading the lobby.
        QuitBtnPressed();
    }

    /// <summary>
    /// Everyplay recording btn event
    /// </summary>
    public void EveryplayToggleValueChanged()
    {
        EveryplayController.mInstance.RecordingBtnPressed();
    }

    /// <summary>
    /// Refresh everyplay text
    /// </summary>
    private void RefreshEveryplayText()
    {
        // The recording toggle is hidden when support is off or no EveryplayController exists.
        // Otherwise the label is visible only while isRecording is true.
        if (UserdataController.GetEveryplaySupport())
        {
            if (EveryplayController.mInstance != null)
            {
                if (EveryplayController.mInstance.isRecording)
                {
                    if (!everyplayText.gameObject.activeSelf)
                    {
                        everyplayText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (everyplayText.gameObject.activeSelf)
                    {
                        everyplayText.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (everyplayToggleObj.activeSelf)
                {
                    everyplayToggleObj.SetActive(false);
                }
            }
        }
        else
        {
            if (everyplayToggleObj.activeSelf)
            {
                everyplayToggleObj.SetActive(false);
            }
        }
    }

    public void RestartBtnPressed()
    {
    }

    public void QuitBtnPressed()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        //Save everyplay video
        if (everyplayText.gameObject.activeSelf)
        {
            EveryplayToggleValueChanged();
        }

        ToolClass.LoadLevel("UINewLobby");
    }

    public void PopGameOverNode(bool isWin)
    {
        // Any open self-defined OK tip is closed before the result screen appears.
        mInstance.CloseGeneralOKSelfDefineTipNode();

        gameOverNode.SetActive(true);

        RefreshPrizeList(isWin);

        //AdMob: Show interstisials
        AdMobAdsController.mInstance.ShowInterstisials(100);

        //Hide banner
        AdMobAdsController.mInstance.HideBanner();
    }

    private void RefreshPrizeList(bool isWin)
    {
        // tempDic maps handbook tags to display names. tagList is a fresh copy of all tags, so
        // removing entries below does not change GameDataKit.
        Dictionary<string, string> tempDic = GameDataKit.GetAllHandbookTagNameDictionary();

        List<string> tagList = new List<string>();
        tagList.AddRange(GameDataKit.allHandbookTagArray);

        if (isWin)
        {
            //Play game win audio
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.gameWin);

            winNode.SetActive(true);
            loseNode.SetActive(false);

            //Set random winNode prize ---- Prize is a random number between 1 and 2.
            int randomNum = UnityEngine.Random.Range(1, 3);
            string tempStr = string.Empty;
            for (int i = 0; i < randomNum; i++)
            {
                GameObject prize = (GameObject)Instantiate(prizeItemPrefab);
                prize.transform.SetParent(winNode.transform);
                prize.transform.localScale = Vector3.one;

                // Prizes are placed 100 units apart from x −280, at −280 and −180.
                prize.transform.localPosition = new Vector3(-280 + i * 100, 0, 0);

                int tempCountRandomNum = UnityEngine.Random.Range(1, 3);

                int tempTagRandomNum = UnityEngine.Random.Range(0, tagList.Count);
                // Each drawn tag is removed from tagList, so the two prizes always differ. tempStr
                // holds the previous draw.
                while (tempStr == tagList[tempTagRandomNum])
                {
                    tempTagRandomNum = UnityEngine.Random.Range(0, tagList.Count);
                }
                tempStr = tagList[tempTagRandomNum];
                tagList.RemoveAt(tempTagRandomNum);

                prize.GetComponent<PrizeItemPrefab>().ReadItemData(tempDic[tempStr], tempCountRandomNum);

                // The awarded count is saved to the player's handbook data at once, so the screen
                // and the saved data match.
                UserdataController.AddHandbookNum(tempStr, tempCountRandomNum);
            }
        }
        else
        {
            //Play game lose audio
            UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.gameLose);

            winNode.SetActive(false);
            loseNode.SetActive(true);

            //Set random loseNode prize ----- Prize is 1 weapon.
            GameObject prize = (GameObject)Instantiate(prizeItemPrefab);
            prize.transform.SetParent(loseNode.transform);
            prize.transform.localScale = Vector3.one;

            prize.transform.localPosition = new Vector3(-280, 0, 0);

            // A loss gives exactly one prize, drawn from the full tag list with a count of 1.
            int tempCountRandomNum = 1;

            int tempTagRandomNum = UnityEngine.Random.Range(0, tagList.Count);
            prize.GetComponent<PrizeItemPrefab>().ReadItemData(tempDic[tagList[tempTagRandomNum]], tempCountRandomNum);
            UserdataController.AddHandbookNum(tagList[tempTagRandomNum], tempCountRandomNum);
        }
    }

    /// <summary>
    /// When the player presses the cop tip btn
    /// </summary>
    public void CopTipBtnPressed()
    {
        // With at least one Cop Card, the confirm dialog opens and its button is wired to use the
        // card. The listener is added after PopGeneralTipNode clears old listeners. With no cards,
        // the two-item quick purchase dialog opens instead.
        if (UserdataController.GetWarehouseItemNum("Cop Card") > 0)
        {
            //If number of cop card is bigger than 0, then can take the card; else ask for buying
            UIGameManager.mInstance.PopGeneralTipNode("Cost a Cop Card to act as a cop!", "Use Card");

            UIGameManager.mInstance.generalTipBtn.onClick.AddListener(
                delegate ()
                {
                    UIBagSystem.mInstance.CopCardUseBtnPressed();
                });
        }
        else
        {
            UIQuickPurchaseManager.mInstance.PopTwoItemQuickPurchaseNode("Sorry! You can't act as a cop because of your lack of Cop Card.",
                "Cop Card *5", "Spy Card *5", "$ 0.99", "$ 0.99", "Cop Card", "Spy Card");
        }
    }

    /// <summary>
    /// When the player presses the spy tip btn
    /// </summary>
    public void SpyTipBtnPressed()
    {
        // Same flow as CopTipBtnPressed, but for the Spy Card count and SpyCardUseBtnPressed.
        if (UserdataController.GetWarehouseItemNum("Spy Card") > 0)
        {
            //If number of spy card is bigger than 0, then can take the card; else ask for buying
            UIGameManager.mInstance.PopGeneralTipNode("Cost a Spy Card to act as a spy!", "Use Card");

            UIGameManager.mInstance.generalTipBtn.onClick.AddListener(
                delegate ()
                {
                    UIBagSystem.mInstance.SpyCardUseBtnPressed();
                });
        }
        else
        {
            UIQuickPurchaseManager.mInstance.PopTwoItemQuickPurchaseNode("Sorry! You can't act as a spy because of your lack of Spy Card.",
                "Cop Card *5", "Spy Card *5", "$ 0.99", "$ 0.99", "Cop Card", "Spy Card");
        }
    }

    public void MoveForAdsBanner()
    {
        // Raises the bottom node and the prop bar by 100 units. NoAdMobRefreshUI and the bag
        // methods below undo or redo the prop bar part of this shift.
        forAdsBannerNodeBottom.transform.localPosition += new Vector3(0, 100, 0);
        propBarNode.transform.localPosition += new Vector3(0, 100, 0);
    }

    public void NoAdMobRefreshUI()
    {
        // Acts only when GetAdMob returns true. It lowers the bottom node by 100, and lowers the
        // prop bar too unless the bag is open, since opening the bag already lowered it.
        if (UserdataController.GetAdMob())
        {
            forAdsBannerNodeBottom.transform.localPosition -= new Vector3(0, 100, 0);

            if (!UIBagSystem.mInstance.bagNode.activeSelf)
            {
                propBarNode.transform.localPosition -= new Vector3(0, 100, 0);
            }
        }
    }

    public void OpenBagAdMobMove()
    {
        // Acts only while bagNode is still inactive, so it takes effect when called before the bag
        // is shown. It lowers the prop bar by 100 and hides the banner.
        if (UserdataController.GetAdMob())
        {
            if (!UIBagSystem.mInstance.bagNode.activeSelf)
            {
                propBarNode.transform.localPosition -= new Vector3(0, 100, 0);
                AdMobAdsController.mInstance.HideBanner();
            }
        }
    }

    public void CloseBagAdMobMove()
    {
        // Acts only while bagNode is still active, so it takes effect when called before the bag
        // is hidden. It raises the prop bar back by 100 and shows the banner again.
        if (UserdataController.GetAdMob())
        {
            if (UIBagSystem.mInstance.bagNode.activeSelf)
            {
                propBarNode.transform.localPosition += new Vector3(0, 100, 0);
                AdMobAdsController.mInstance.ShowBanner();
            }
        }
    }
}
