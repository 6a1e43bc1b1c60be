/*
 * Runs the chat panel. Chat text and quick phrases become messages of the form sender^filtered
 * text^target, which go to UIMessageManager.AddOneChatMessage. Each send locks sending, and Update
 * unlocks it after two seconds. Toggles set the target from their own names, and OpenChatNode
 * shows only the target toggles that fit the local player's team. Four quick phrases load from
 * UserdataController at Start; an edit toggle swaps a phrase row's button for an input field, and
 * turning the toggle off saves the edit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIChatManager : MonoBehaviour {

    public static UIChatManager mInstance;

    public GameObject chatNode;
    public GameObject chatTeamNode;
    public GameObject spyToggle;
    public GameObject copToggle;
    public GameObject allToggle;
    public Button sendBtn;

    /// <summary>
    /// Seconds counted since the last send. Update adds to it only while sending is locked, and
    /// delataTimeCycle (2 s) sets how long the lock lasts.
    /// </summary>
    private float delataTime;
    private bool isSendBtnEnabled = true;
    private float delataTimeCycle = 2.0f;
    /// <summary>
    /// Target written as the third '^' field of every message. TeamToggleValueChanged replaces it
    /// with the part of a toggle's name after the first underscore.
    /// </summary>
    private string curChatObjectsStr = "All";

    public GameObject phraseNode;
    public GameObject[] phraseBtnObj;
    public GameObject[] phraseInputObj;
    public Text[] phraseText;
    public Toggle[] editToggle;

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
        InitPhraseText();
    }

    // Update is called once per frame
    void Update()
    {
        // While locked, frame time is added. Once the total passes 2 s, the counter is cleared and
        // both the flag and the send button are unlocked. At 60 fps this takes roughly 120 frames
        // after a send.
        if (!isSendBtnEnabled)
        {
            delataTime += Time.deltaTime;
            if (delataTime > delataTimeCycle)
            {
                delataTime = 0;
                isSendBtnEnabled = true;
                sendBtn.interactable = true;
            }
        }
    }

    //Send btn
    public void SendBtnPressed(InputField input)
    {
        string tempStr = input.text;
        // Empty input sends nothing. Otherwise the button locks before the message is built, so
        // only Update reopens it. This method does not read isSendBtnEnabled; it relies on the
        // button not being interactable while locked.
        if (tempStr != string.Empty)
        {
            sendBtn.interactable = false;
            isSendBtnEnabled = false;

            string chatPlayerName = JBRoomLogic.mInstance.localCharacter.playerAttributes.name;
            // For example, sender P1 with target All gives "P1^<filtered text>^All".
            string chatMessageStr = chatPlayerName + "^" + ToolClass.FilterString(tempStr) + "^" + curChatObjectsStr;
            UIMessageManager.mInstance.AddOneChatMessage(chatMessageStr);
        }
    }

    public void TeamToggleValueChanged(Toggle toggle)
    {
        // Only a toggle turning on changes the target. A toggle named Toggle_Cop, for example,
        // yields "Cop". A name without an underscore throws on the [1] index.
        if (toggle.isOn)
        {
            curChatObjectsStr = toggle.name.Split(new char[] { '_' })[1];
        }
    }

    public void OpenChatNode()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        chatNode.SetActive(true);

        // Each team is offered the other teams as targets: cops see All and spy, spies see All and
        // cop, and any other team sees no target toggles, so curChatObjectsStr keeps its last
        // value.
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop)
        {
            chatNode.SetActive(true);
            allToggle.SetActive(true);
            copToggle.SetActive(false);
            spyToggle.SetActive(true);
        }
        else if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            chatNode.SetActive(true);
            allToggle.SetActive(true);
            copToggle.SetActive(true);
            spyToggle.SetActive(false);
        }
        else
        {
            chatNode.SetActive(true);
            copToggle.SetActive(false);
            spyToggle.SetActive(false);
            allToggle.SetActive(false);
        }
    }

    public void CloseChatNode()
    {
        UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.baseBtn);

        chatNode.SetActive(false);
    }

    private void InitPhraseText()
    {
        // Exactly four phrase slots are used, so phraseText must have at least four entries.
        for (int i = 0; i < 4; i++)
        {
            phraseText[i].text = UserdataController.GetQuickPhrase(i);
        }
    }

    public void EditToggleValueChanged(Toggle toggle)
    {
        // The row index comes from the toggle name after the underscore; for example, Edit_2 gives
        // 2. editToggle, phraseBtnObj and phraseInputObj must all have at least four entries.
        int index = int.Parse(toggle.name.Split(new char[] { '_' })[1]);
        if (toggle.isOn)
        {
            phraseBtnObj[index].SetActive(false);
            phraseInputObj[index].SetActive(true);

            // The input starts with the phrase currently shown. Every other row closes its editor
            // and has its toggle turned off. Setting Toggle.isOn raises the value-changed event
            // when the value actually changes, so a row still being edited runs the off branch
            // below if its event is wired to this method.
            phraseInputObj[index].GetComponent<InputField>().text = phraseText[index].text;
            for (int i = 0; i < 4; i++)
            {
                if (i != index)
                {
                    if (phraseInputObj[i].activeSelf)
                    {
                        phraseInputObj[i].SetActive(false);
                    }
                    if (!phraseBtnObj[i].activeSelf)
                    {
                        phraseBtnObj[i].SetActive(true);
                    }
                    editToggle[i].isOn = false;
                }
            }
        }
        else
        {
            // Turning the toggle off commits the edit: the input text becomes the shown phrase and
            // is stored under this index through UserdataController.
            phraseBtnObj[index].SetActive(true);
            phraseInputObj[index].SetActive(false);

            phraseText[index].text = phraseInputObj[index].GetComponent<InputField>().text;
            UserdataController.SetQuickPhrase(phraseText[index].text, index);
        }
    }

    public void PhraseBtnPressed(Button btn)
    {
        int index = int.Parse(btn.name.Split(new char[] { '_' })[1]);
        string tempStr = phraseText[index].text;

        // Phrases share the send cooldown, so nothing is sent while isSendBtnEnabled is false.
        // Other rows' editors are closed either way.
        if (tempStr != string.Empty && isSendBtnEnabled)
        {
            isSendBtnEnabled = false;
            sendBtn.interactable = false;

            string chatPlayerName = JBRoomLogic.mInstance.localCharacter.playerAttributes.name;
            string chatMessageStr = chatPlayerName + "^" + ToolClass.FilterString(tempStr) + "^" + curChatObjectsStr;
            UIMessageManager.mInstance.AddOneChatMessage(chatMessageStr);
        }

        for (int i = 0; i < 4; i++)
        {
            if (i != index)
            {
                if (phraseInputObj[i].activeSelf)
                {
                    phraseInputObj[i].SetActive(false);
                }
                if (!phraseBtnObj[i].activeSelf)
                {
                    phraseBtnObj[i].SetActive(true);
                }
                editToggle[i].isOn = false;
            }
        }
    }

    public void OpenPhraseNodeToggleValueChanged(Toggle toggle)
    {
        // Showing activates phraseNode first and then slides chatTeamNode to local y 0 over 0.2 s.
        // Hiding slides it to y 270 and deactivates phraseNode only in the tween's completion
        // callback, so the panel stays visible during the slide.
        if (toggle.isOn)
        {
            phraseNode.SetActive(true);
            chatTeamNode.transform.DOLocalMoveY(0, 0.2f);
        }
        else
        {
            chatTeamNode.transform.DOLocalMoveY(270, 0.2f).OnComplete(
                delegate()
                {
                    HidePhraseNode();
                });
        }
    }

    private void HidePhraseNode()
    {
        phraseNode.SetActive(false);
    }
}
