/*
 * Runs the timed spy task during a match. A "BroadcastTask" notification uses the shared task
 * index to pick a text and a duration from three parallel lists. The spy gets a countdown, while
 * other players only see the task text. Update takes one second off per elapsed second, plays
 * warnings near the end and reports failure at zero. TaskFinishCheck can end the task early with a
 * defense bonus. UIVoteManager also calls ResetTask and HideTaskContentText once the spy is
 * exposed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITaskManager : MonoBehaviour {
    public static UITaskManager mInstance = null;
    private JBNetworkGlobalInfo networkGlobalInfo;

    public Text taskTimeText;

    private int remainTime = 0;
    private float taskDeltaTime = 0;
    public Text taskContentText;
    private bool startTask = false;
    private int taskTotalTime;

    /// <summary>
    /// Set when the local spy receives a task and cleared on finish or failure; TaskFinishCheck
    /// ignores completions while it is false.
    /// </summary>
    public bool beingPerform;

    /// <summary>
    /// The same task index selects the spy text, the robber text and the duration from these three
    /// lists.
    /// </summary>
    private List<string> spyTaskList = new List<string>();
    private List<string> robberTaskList = new List<string>();
    private List<int> taskTimeList = new List<int>();

    void Awake () {
        if (mInstance == null) {
            mInstance = this;
        }
    }

    void OnDestroy() {
        if ( mInstance != null ) {
            mInstance = null;
        }
    }

	// Use this for initialization
	void Start () {
        // Each "BroadcastTask" event calls ShowTaskWithIndex.
        NotificationObserver.mInstance.AddEventHandler("BroadcastTask", new EventHandler(ShowTaskWithIndex));
        spyTaskList = GameDataKit.GetSpyTaskList();
        robberTaskList = GameDataKit.GetRobberTaskList();
        taskTimeList = GameDataKit.GetTaskTimeList();

        networkGlobalInfo = JBNetworkGlobalInfo.mInstance;

        taskTimeText.text = string.Empty;
        taskTimeText.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        // Start reads the network info once; this reads it again each frame while it is still
        // null.
        if (networkGlobalInfo == null) { networkGlobalInfo = JBNetworkGlobalInfo.mInstance; }
        TaskTimeCountdown();
    }

    /// <summary>
    /// Restarts the countdown from the given number of seconds. Only ResetTask restores the red
    /// text to white, not this method.
    /// </summary>
    public void StartTask(int time) {
        taskDeltaTime = 0;
        taskTotalTime = time;
        taskTimeText.gameObject.SetActive(true);
        taskTimeText.text = time.ToString();
        startTask = true;
    }

    private void TaskTimeCountdown() {
        if (startTask) {
            // Subtracting 1 instead of zeroing keeps the leftover time, so an accumulator of 1.02
            // leaves 0.02 toward the next second. At most one second is taken per frame.
            taskDeltaTime += Time.deltaTime;
            if (taskDeltaTime > 1) {
                taskDeltaTime -= 1;
                taskTotalTime--;
                // The timer stops before the failure is sent, so the failure does not fire again
                // on later frames.
                if (taskTotalTime <= 0) {
                    ResetTask();
                    JBRPC.mInstance.SpyTaskFail();
                }
                else {
                    // Warnings start below 31 seconds. A sound plays at 30, 20 and 10. Below 10
                    // the text turns red and the sound plays on even seconds: 8, 6, 4 and 2.
                    if (taskTotalTime < 31) {
                        if (taskTotalTime < 10) {
                            if (taskTotalTime % 2 == 0) { UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.spyWillExposed); }
                            if (taskTimeText.color != Color.red) { taskTimeText.color = Color.red; }
                            
                        }
                        else {
                            if (taskTotalTime % 10 == 0) { UIAudioManager.mInstance.PlayOneShot(UIAudioManager.mInstance.spyWillExposed); }
                        }
                    }
                    
                    taskTimeText.text = taskTotalTime.ToString();
                }
                    
            }
        }
    }

    public void ResetTask() {
        taskTimeText.text = string.Empty;
        if (taskTimeText.color != Color.white) { taskTimeText.color = Color.white; }
        taskTimeText.gameObject.SetActive(false);
        startTask = false;
    }

    /// <summary>
    /// Spies get a popup, the countdown and the task text, and everyone else gets the robber task
    /// text. The text is written only when its node is hidden, so a repeat broadcast while it is
    /// shown keeps the old text.
    /// </summary>
    public void ShowTaskWithIndex(object sender, EventArgs e) {
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy)
        {
            beingPerform = true;
            UIGameManager.mInstance.PopTipNode("Spy Task : \n" + spyTaskList[networkGlobalInfo.taskIndex] + " in " + taskTimeList[networkGlobalInfo.taskIndex] + " seconds.");
            StartTask(taskTimeList[networkGlobalInfo.taskIndex]);

            if (!taskContentText.gameObject.activeSelf)
            {
                taskContentText.gameObject.SetActive(true);
                taskContentText.text = ToolClass.ColorString("Spy Task : ", "#FF0000") + spyTaskList[networkGlobalInfo.taskIndex] + " in " + taskTimeList[networkGlobalInfo.taskIndex] + " seconds.";
            }
        }
        else
        {
            if (!taskContentText.gameObject.activeSelf)
            {
                taskContentText.gameObject.SetActive(true);
                taskContentText.text = ToolClass.ColorString("Spy Task : ", "#FF0000") + robberTaskList[networkGlobalInfo.taskIndex] + ".";
            }
        }
       
    }

    /// <summary>
    /// A completion counts only while beingPerform is true and its id matches the current task
    /// index. Defense then grows by a truncated tenth: 55 gains (int)5.5 = 5 and becomes 60.
    /// </summary>
    public void TaskFinishCheck(int id) {
        if (beingPerform && id == networkGlobalInfo.taskIndex) {
            beingPerform = false;
            UIGameManager.mInstance.PopTipNode("Task finished!\n\ndefense + 10%");
            ResetTask();
            JBRoomLogic.mInstance.localCharacter.playerAttributes.defense += (int)(JBRoomLogic.mInstance.localCharacter.playerAttributes.defense * 0.1f);
            JBRPC.mInstance.SpyTaskFinish();
            HideTaskContentText();
        }
    }

    /// <summary>
    /// Non-spy players get a system message, and the task text is hidden for all players.
    /// </summary>
    public void TaskSuccess() {
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team != PunTeams.Team.spy) { UIMessageManager.mInstance.AddOneLocalSystemMessage("Spy task had been finished!"); }
        HideTaskContentText();
    }

    /// <summary>
    /// Clears the task and gives the local spy the "Skin_Spy" skin. Each team gets its own message,
    /// and the vote button is hidden as well.
    /// </summary>
    public void TaskFailed(){
        beingPerform = false;
        if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.spy) {
            JBRoomLogic.mInstance.localCharacter.playerAttributes.skin = "Skin_Spy";
            UIGameManager.mInstance.PopTipNode("Sorry! The task failed! You are exposed. Robbers will find and kill you!");
        }
        else if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.robber) {
            UIGameManager.mInstance.PopTipNode("The spy has been exposed! Find and kill him now!");
        }
        else if (JBRoomLogic.mInstance.localCharacter.playerAttributes.team == PunTeams.Team.cop) {
            UIGameManager.mInstance.PopTipNode("The spy has been exposed! You need protect him!");
        }
        HideTaskContentText();
        UIVoteManager.mInstance.HideVoteBtn();
    }

    public void HideTaskContentText() {
        if (taskContentText.gameObject.activeSelf) {
            taskContentText.gameObject.SetActive(false);
            taskContentText.text = string.Empty;
        }
    }
}
