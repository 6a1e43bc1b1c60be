/*
 * Runs the in-match spy vote for robber and spy players. The vote button drains a 300 second
 * cooldown and then asks the master client once about reopening the vote; pressing the button
 * sends a request to the master. ShowSeekVoteNode gives non-cop players a 15 second prompt to
 * join, and joining opens a 15 second name picker whose choice is submitted. ShowVoteResult
 * applies the outcome: it exposes the spy, returns the button to cooldown, or hides it. All timers
 * advance only from Update, which runs them only for robber and spy players.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIVoteManager : MonoBehaviour {
    /// <summary>
    /// Caps the name picker at eight toggles and labels.
    /// </summary>
    private const int maxNum = 8;
    /// <summary>
    /// The first three constants, in seconds, set how long the cooldown, join prompt and name
    /// picker countdowns last.
    /// </summary>
    private const float voteCdTimeCycle = 300;
    private const float seekTimeCycle = 15;
    private const float voteProcessTimeCycle = 15;
    public const float arbitrateVoteTimeCycle = 30;
    public static UIVoteManager mInstance = null;

    public Button voteBtn;
    public Image voteFrontImage;
    public float voteDeltaTime;
    public bool hasVoteBtnShow = false;
    /// <summary>
    /// Set when the cooldown ends and the request goes to the master. It stops the cooldown from
    /// running again until ShowVoteBtnCanVote or ShowVoteBtnCannotVote clears it.
    /// </summary>
    private bool waitForMasterClientCanVoteResponse = false;

    public GameObject seekVoteNode;
    public Text seekVoteText;
    public Image progressImage;
    /// <summary>
    /// Times the join prompt together with deltaTime.
    /// </summary>
    private bool progressEnable = false;
    private float deltaTime;

    public GameObject voteSelectNode;
    private int curIndex = 0;
    /// <summary>
    /// Times the name picker together with deltaTime2.
    /// </summary>
    private bool progressEnable2 = false;
    private float deltaTime2;
    public Image progressImage2;
    public Toggle[] voteToggle = new Toggle[maxNum];
    public Text[] nameText = new Text[maxNum];
    private List<string> nameList = new List<string>();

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

    void Start () {
        voteBtn.interactable = false;
        voteBtn.gameObject.SetActive(false);
    }

    void Update () {
        if (JBRoomLogic.mInstance.localCharacter != null) {
            // Cop players never advance these timers or see the vote button refresh.
            if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.robber || JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy) {
                UpdateProgressBar();
                UpdateSelectNodeProgressBar();
                RefreshVoteBtn();
            }
        }
    }

    /// <summary>
    /// Shows an active button while the network info allows voting. Otherwise, while the button is
    /// shown, it drains the cooldown: after 75 seconds the fill is 1 - 75/300 = 0.75. Once the spy
    /// is exposed the button is hidden.
    /// </summary>
    public void RefreshVoteBtn() {
        if (JBNetworkGlobalInfo.mInstance == null) { return; }
        if (!JBNetworkGlobalInfo.mInstance.spyHasExposed) {
            if (JBNetworkGlobalInfo.mInstance.canVote) {
                // The show call is skipped when the button is already shown and interactable, so
                // its reset of the cooldown fields does not repeat every frame.
                if (!hasVoteBtnShow || !voteBtn.interactable) {
                    ShowVoteBtnCanVote();
                }
            }
            else if (hasVoteBtnShow && !waitForMasterClientCanVoteResponse){
                voteDeltaTime += Time.deltaTime;
                if (voteDeltaTime > voteCdTimeCycle) {
                    voteDeltaTime = 0;
                    waitForMasterClientCanVoteResponse = true;
                    // After a full 300 seconds the master is asked once, and the timer waits for
                    // its answer.
                    JBRPC.mInstance.SendCanVoteToMaster(true);
                }
                else {
                    voteFrontImage.fillAmount = 1 - voteDeltaTime / voteCdTimeCycle;
                }
            }
        }
        else {
            if (hasVoteBtnShow) {
                HideVoteBtn();
            }
        }
    }

    public void VoteBtnPressed() {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        // Sends the local player's name to the master client with the vote request.
        JBRPC.mInstance.RequestSeekVoteToMaster(JBRoomLogic.mInstance.localCharacter.playerAttributes.name);
    }

    public void ShowVoteBtnCanVote() {
        if (!JBNetworkGlobalInfo.mInstance.spyHasExposed) {
            voteBtn.gameObject.SetActive(true);
            voteBtn.interactable = true;
            voteFrontImage.fillAmount = 0;
            hasVoteBtnShow = true;
            voteDeltaTime = 0;
            waitForMasterClientCanVoteResponse = false;
        }
    }

    /// <summary>
    /// A disabled button with a full fill starts the cooldown that RefreshVoteBtn then drains. Like
    /// ShowVoteBtnCanVote, it does nothing once the spy is exposed.
    /// </summary>
    public void ShowVoteBtnCannotVote() {
        if (!JBNetworkGlobalInfo.mInstance.spyHasExposed) {
            voteBtn.gameObject.SetActive(true);
            voteBtn.interactable = false;
            voteFrontImage.fillAmount = 1;
            hasVoteBtnShow = true;
            voteDeltaTime = 0;
            waitForMasterClientCanVoteResponse = false;
        }
    }

    public void HideVoteBtn() {
        voteBtn.gameObject.SetActive(false);
        voteBtn.interactable = false;
        hasVoteBtnShow = false;
        voteDeltaTime = 0;
    }

    /// <summary>
    /// Cop players never see this prompt; for others the vote button is hidden while the prompt is
    /// open.
    /// </summary>
    public void ShowSeekVoteNode(string name) {
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team != PunTeams.Team.cop) {
            HideVoteBtn();
            seekVoteNode.SetActive(true);
            progressImage.fillAmount = 1;
            progressEnable = true;
            seekVoteText.text = name + " initiate a vote to find out the spy. Do you want to Participate? Twice chances only!"; 
        }
    }

    public void YesBtnPressed() {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        progressEnable = false;
        deltaTime = 0;
        seekVoteNode.SetActive(false);
        ShowVoteSelectNode();
    }

    public void NoBtnPressed() {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        progressEnable = false;
        deltaTime = 0;
        seekVoteNode.SetActive(false);
    }

    /// <summary>
    /// Letting the 15 seconds run out counts as pressing No. At 6 seconds the fill is 1 - 6/15 =
    /// 0.6.
    /// </summary>
    private void UpdateProgressBar() {
        if (progressEnable) {
            deltaTime += Time.deltaTime;
            if (deltaTime > seekTimeCycle) {
                NoBtnPressed();
            }
            else {
                progressImage.fillAmount = 1 - (deltaTime * 1f / seekTimeCycle);
            }
        }
    }

    /// <summary>
    /// When the picker runs out, the current choice is submitted as if Submit had been pressed.
    /// </summary>
    private void UpdateSelectNodeProgressBar() {
        if (progressEnable2) {
            deltaTime2 += Time.deltaTime;
            if (deltaTime2 > voteProcessTimeCycle) {
                SubmitBtnPressed();
            }
            else {
                progressImage2.fillAmount = 1 - (deltaTime2 * 1f / voteProcessTimeCycle);
            }
        }
    }

    /// <summary>
    /// Names come from the local robber name list. The first toggle is switched on, and toggles
    /// past the list's length are hidden with their labels, so at most eight names appear.
    /// </summary>
    private void ShowVoteSelectNode() {
        nameList = JBLocalGlobalInfo.mInstance.robberNamelist;
        progressEnable2 = true;
        voteSelectNode.SetActive(true);
        voteToggle[0].isOn = true;

        for (int i = 0; i < maxNum; i++) {
            if (i < nameList.Count) {
                voteToggle[i].gameObject.SetActive(true);
                nameText[i].text = nameList[i];
            }
            else {
                voteToggle[i].gameObject.SetActive(false);
                nameText[i].text = string.Empty;
            }
        }
    }

    public void VoteToggleValueChanged(Toggle toggle) {
        if (toggle.isOn) {
            // Toggle names end in a 1-based number after an underscore, so a toggle named
            // "Toggle_3" gives curIndex 2.
            curIndex = int.Parse(toggle.name.Split('_')[1]) - 1;
        }
    }

    public void SubmitBtnPressed() {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);
        progressEnable2 = false;
        deltaTime2 = 0;
        voteSelectNode.SetActive(false);

        // curIndex comes from the last toggle that was switched on.
        JBRPC.mInstance.SubmitPlayerNameForVote(nameList[curIndex]);
    }

    /// <summary>
    /// The argument has the form "name^flag". For example, "PlayerA^1" gives results "PlayerA" and
    /// renew true, and any flag other than 1 gives false. An empty name means the vote failed.
    /// </summary>
    public void ShowVoteResult(string resultArg) {
        string results = resultArg.Split('^')[0];
        bool renew = (int.Parse(resultArg.Split('^')[1]) == 1) ? true : false;

        if (results == string.Empty) {
            if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team != PunTeams.Team.cop) {
                UIGameManager.mInstance.PopTipNode("Vote failed!");
                ShowVoteBtnCannotVote();
            }
                
        }
        else if (results == JBLocalGlobalInfo.mInstance.spyNameForVote) {
            // Only the master client writes the shared exposure flags; other clients update only
            // their local UI.
            if (PhotonNetwork.isMasterClient) {
                JBNetworkGlobalInfo.mInstance.spyHasExposed = true;
                JBNetworkGlobalInfo.mInstance.canVote = false;
            }
            if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy) {
                JBRoomLogic.mInstance.localCharacter.playerAttributes.skin = "Skin_Spy";
                UIGameManager.mInstance.PopTipNode("You got the most votes, so you are exposed now. Robbers will find and kill you!");
            }
            else if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.robber) {
                UIGameManager.mInstance.PopTipNode(results + " got the most votes. He is the spy! Find and kill him now!");
            }
            else if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop) {
                UIGameManager.mInstance.PopTipNode(results + " got the most votes. He has been exposed! You need protect him!");
            }
            // Once the spy is exposed, the timed spy task is stopped and its text hidden.
            HideVoteBtn();
            UITaskManager.mInstance.ResetTask();
            UITaskManager.mInstance.HideTaskContentText();
        }
        else {
            UIGameManager.mInstance.PopTipNode(results + " got the most votes, but he is not the spy!");
            if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team != PunTeams.Team.cop)
            {
                // After a wrong guess, renew hides the button; otherwise the button returns in its
                // cooldown state.
                if (renew)
                {
                    HideVoteBtn();
                }
                else
                {
                    ShowVoteBtnCannotVote();
                }
            }
        }
    }
}
