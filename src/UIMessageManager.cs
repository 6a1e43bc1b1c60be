/*
 * Shows two rolling on-screen message feeds, one for system messages and one for chat, plus pop-up
 * messages built from a prefab. Incoming text goes into a pending list, and each refresh moves at
 * most one pending entry into the visible list. Update ages every visible entry each frame. Every
 * 0.4 seconds it drops entries past their lifetime and rebuilds the Text contents. The On* and
 * AddOneLocal* methods queue a message and refresh at once. The AddOne* methods only hand the
 * message to JBRPC.mInstance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only when empty, and cleared in OnDestroy.
    /// </summary>
    public static UIMessageManager mInstance;

    private const float allMsgUIRefreshCycle = 0.4f;

    /// <summary>
    /// Caps and lifetimes: the system feed shows at most 4 lines, each for about 7 seconds; the
    /// chat feed shows at most 6 lines, each for about 5 seconds.
    /// </summary>
    private const int systemMsgMaxNum = 4;
    private const int chatMsgMaxNum = 6;
    private const float chatMsgLiveTimeCycle = 5.0f;
    private const float sysMsgLiveTimeCycle = 7.0f;

    public Text systemMsgText;
    public Text chatMsgText;

    private float deltaTime = 0.0f;

    /// <summary>
    /// The message lists run in parallel with the live-time lists of the same feed: index i of one
    /// pairs with index i of the other, so every add or remove must touch both.
    /// </summary>
    private List<string> systemMsgList = new List<string>();
    private List<string> chatMsgList = new List<string>();
    /// <summary>
    /// Pending messages are kept in arrival order, and each refresh removes at most one from the
    /// front.
    /// </summary>
    private List<string> systemMsgReadyList = new List<string>();
    private List<string> chatMsgReadyList = new List<string>();
    private List<float> systemMsgLiveTimeList = new List<float>();
    private List<float> chatMsgLiveTimeList = new List<float>();

    public GameObject popMsgPrefab;
    public GameObject popParentPlay;
    public GameObject popParentChest;
    public GameObject popParentUseCardNode;
    public GameObject popParentBag;

    private void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    private void OnDestroy()
    {
        if (mInstance != null)
        {
            mInstance = null;
        }
    }

    void Start()
    {
        systemMsgText.text = string.Empty;
        chatMsgText.text = string.Empty;
    }

    void Update()
    {
        RefreshAllMessage();
    }

	private void RefreshAllMessage()
    {
        // Ages grow every frame, but expiry is checked and the text rebuilt only when the
        // accumulated time passes the refresh cycle.
        deltaTime += Time.deltaTime;

        for (int i = 0; i < systemMsgLiveTimeList.Count; i++)
        {
            systemMsgLiveTimeList[i] += Time.deltaTime;
        }

        for (int i = 0; i < chatMsgLiveTimeList.Count; i++)
        {
            chatMsgLiveTimeList[i] += Time.deltaTime;
        }

        if (deltaTime > allMsgUIRefreshCycle)
        {
            // Reset to zero, not reduced by the cycle, so the time past 0.4 seconds is dropped.
            deltaTime = 0;

            RefreshSystemMessage();
            RefreshChatMessage();
        }
    }

    private void RefreshSystemMessage()
    {
        // After a removal, i is set to -1 so the loop's i++ restarts the scan at 0. For ages [8,
        // 2, 9], entry 0 goes, giving [2, 9], and the rescan then removes the 9, leaving [2].
        for (int i = 0; i < systemMsgList.Count; i++)
        {
            if (systemMsgLiveTimeList[i] > sysMsgLiveTimeCycle)
            {
                systemMsgList.RemoveAt(i);
                systemMsgLiveTimeList.RemoveAt(i);
                i = -1;
            }
        }

        string tlSystemMsg = string.Empty;

        if (systemMsgReadyList.Count > 0)
        {
            tlSystemMsg = systemMsgReadyList[0];
            systemMsgReadyList.RemoveAt(0);
        }

        if (tlSystemMsg != string.Empty)
        {
            systemMsgList.Add(tlSystemMsg);
            systemMsgLiveTimeList.Add(0);

            // Adding can push the count one over the cap, so the oldest entry (index 0) is
            // dropped. For example, a fifth system line evicts the first.
            if (systemMsgList.Count > systemMsgMaxNum)
            {
                systemMsgList.RemoveAt(0);
                systemMsgLiveTimeList.RemoveAt(0);
            }
        }

        string tlSystemMessageText = string.Empty;

        // Lines are joined with newlines, oldest first, and an empty list blanks the Text.
        if (systemMsgList.Count > 0)
        {
            for (int i = 0; i < systemMsgList.Count; i++)
            {
                if (tlSystemMessageText != string.Empty)
                {
                    tlSystemMessageText += "\n";
                }

                tlSystemMessageText += systemMsgList[i];
            }

            systemMsgText.text = tlSystemMessageText;
        }
        else
        {
            systemMsgText.text = string.Empty;
        }
    }

    private void RefreshChatMessage()
    {
        for (int i = 0; i < chatMsgList.Count; i++)
        {
            if (chatMsgLiveTimeList[i] > chatMsgLiveTimeCycle)
            {
                chatMsgList.RemoveAt(i);
                chatMsgLiveTimeList.RemoveAt(i);
                i = -1;
            }
        }

        string tlChatMsg = string.Empty;

        if (chatMsgReadyList.Count > 0)
        {
            tlChatMsg = chatMsgReadyList[0];
            chatMsgReadyList.RemoveAt(0);
        }

	    if(tlChatMsg!=string.Empty)
	    {
		    // Chat entries use "sender^text^receiver". "P1^hi^All" becomes "P1 :hi". "P1^hi^P2"
		    // becomes "P1 to P2 :hi", passed through ToolClass.ColorString with "#EE00EE". A
		    // sender of "You" reads the same, except the public form is fixed as "You :".
		    if(tlChatMsg.Split('^').Length == 3)
		    {
			    string sendName = tlChatMsg.Split('^')[0];
			    string msg = tlChatMsg.Split('^')[1];
			    string receiveName = tlChatMsg.Split('^')[2];

			    if(sendName == "You")
			    {
					if(receiveName == "All"){
						tlChatMsg = "You :"+msg;
					}else{
						tlChatMsg = sendName+" to "+receiveName+" :"+msg;
						tlChatMsg = ToolClass.ColorString(tlChatMsg,"#EE00EE");
					}
				}else{
					if(receiveName == "All"){
						tlChatMsg = sendName + " :"+msg;
					}else{
						tlChatMsg = sendName+" to "+receiveName+" :"+msg;
						tlChatMsg = ToolClass.ColorString(tlChatMsg,"#EE00EE");
					}
				}
				
			}else if(tlChatMsg.Split('^').Length == 2){
				tlChatMsg = tlChatMsg.Replace("^",":");
			}
		    
		    chatMsgList.Add(tlChatMsg);
	        chatMsgLiveTimeList.Add(0);
	
	        if (chatMsgList.Count > chatMsgMaxNum)
	        {
	            chatMsgList.RemoveAt(0);
	            chatMsgLiveTimeList.RemoveAt(0);
	        }
	    }

        string tlChatMessageText = string.Empty;

        if (chatMsgList.Count > 0)
        {
            for (int i = 0; i < chatMsgList.Count; i++)
            {
                if (tlChatMessageText != string.Empty)
                {
                    tlChatMessageText += "\n";
                }

                tlChatMessageText += chatMsgList[i];
            }

            chatMsgText.text = tlChatMessageText;
        }
        else
        {
            chatMsgText.text = string.Empty;
        }
    }

    /// <summary>
    /// Does not queue locally; display here happens only when something calls
    /// OnAddOneSystemMessage.
    /// </summary>
    public void AddOneSystemMessage(string message)
    {
        if (message != string.Empty)
        {
            JBRPC.mInstance.AddOneSystemMessage(message);
        }
    }

    public void AddOneChatMessage(string message)
    {
        if (message != string.Empty)
        {
            JBRPC.mInstance.AddOneChatMessage(message);
        }
    }

    /// <summary>
    /// Refreshes right away so the message appears without waiting for the next 0.4-second tick.
    /// </summary>
    public void OnAddOneSystemMessage(string message)
    {
        if (message != string.Empty)
        {
            systemMsgReadyList.Add(message);
            RefreshSystemMessage();
        }
    }

    public void OnAddOneChatMessage(string message)
    {
        if (message != string.Empty)
        {
            chatMsgReadyList.Add(message);
            RefreshChatMessage();
        }
    }

    /// <summary>
    /// Expects at least three '^' parts, or the indexing throws. A message from the local player is
    /// relabelled with "You" as sender. "All" messages pass through. A "Cop" message is shown only
    /// to a cop-team player, as "Spy^text^You", and a "Spy" message only to a spy-team player, as
    /// "Cop^text^You". Any other channel is dropped.
    /// </summary>
    public void TeamChat(string msg)
    { 
        string _sendMan = msg.Split('^')[0];
		string _message = msg.Split('^')[1];
        string _chatteam = msg.Split('^')[2];
		string _sendMsg = msg;

		if(_sendMan == JBRoomLogic.mInstance.localCharacter.playerAttributes.name)
		{
			_sendMsg = "You"+"^"+_message+"^"+_chatteam;
			OnAddOneChatMessage(_sendMsg);
		}else{
			if(_chatteam == "All")
			{
				OnAddOneChatMessage(_sendMsg);
			}else if(_chatteam == "Cop"){
                if(JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop)
                {
                    _sendMsg = "Spy"+"^"+_message+"^"+"You";
					OnAddOneChatMessage(_sendMsg);
                }
            }else if(_chatteam == "Spy"){
                if(JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy)
                {
                    _sendMsg = "Cop"+"^"+_message+"^"+"You";
					OnAddOneChatMessage(_sendMsg);
                }
            }
		}
    }

    public void AddOneLocalSystemMessage(string message)
    {
        if (message != string.Empty)
        {
            systemMsgReadyList.Add(message);
            RefreshSystemMessage();
        }
    }

    public void AddOneLocalChatMessage(string message)
    {
        if (message != string.Empty)
        {
            chatMsgReadyList.Add(message);
            RefreshChatMessage();
        }
    }

    /// <summary>
    /// The parent's transform applies after SetParent, so local position (0, 50, 0) and unit scale
    /// are set afterwards. UIPopMsgPrefab.PopMsg then receives the text.
    /// </summary>
    public void PopOneMessage(string content, GameObject popParent)
    {        
        GameObject curObj = (GameObject)GameObject.Instantiate(popMsgPrefab, Vector3.zero, Quaternion.identity);
        curObj.transform.SetParent(popParent.transform);

        curObj.transform.localPosition = new Vector3(0f, 50f, 0f);
        curObj.transform.localScale = Vector3.one;

        UIPopMsgPrefab tlUIPopMsgPrefab = curObj.GetComponent<UIPopMsgPrefab>();

        tlUIPopMsgPrefab.PopMsg(content);
    }
}
