using System.Collections.Generic;
using UnityEngine;

// The room's shared state, a room-owned scene object the master client creates. The master keeps the values
// (round clock, day clock, spy-task rounds, votes, world fixtures) and its PhotonView shows them to every
// client through OnPhotonSerializeView. chestData and handleStausStr travel through JBRPC instead.
public class JBNetworkGlobalInfo : Photon.MonoBehaviour
{
    public static JBNetworkGlobalInfo mInstance;

    // A round lasts the saved room time (UserdataController.GetDefaultRoomTime); a day (EnviromentState) is 1200 s,
    // dark after 780 s.
    public const float dayTime = 1200;
    public const float nightStartTime = 780;
    // A new spy task comes this long after the last one ended.
    public const float taskIntervalTime = 60;
    // "Twice chances only!"
    public const int maxVoteTimes = 2;

    public bool isPlaying = false;
    public int remainTime;
    public float pastTime;              // seconds played in this round
    public float dayOrNightPastTime;    // the day clock, running since the room began
    public bool isNight = false;

    public int taskIndex;
    public bool spyHasExposed = false;
    public bool canVote = false;

    public int mNetworkAINum;
    public ChestData chestData = new ChestData();
    // Door handles for players who join later: two characters a handle (fitted, door open), handles by name.
    public string handleStausStr = string.Empty;

    public int npcStatus;
    public int npcStatus2;
    public bool sewerOpen = false;
    public bool wireBroken = false;
    public bool planeDoorOpen = false;
    public bool copOfficeDoorOpen = false;
    public bool ladderisSetup = false;
    public bool ladderisSetup2 = false;
    public bool sailisSetup = false;
    public bool rudderisSetup = false;
    public int mSecretPassageComeBackRoomPositionIndex;

    private bool playedWithOthers = false;
    private float nextTaskTime;
    private int voteTimes;
    private bool isVoting = false;
    private float voteStartTime;
    private int voteCount;
    private Dictionary<string, int> votes = new Dictionary<string, int>();

    void Awake()
    {
        if (mInstance == null)
        {
            mInstance = this;
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    void Update()
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        dayOrNightPastTime += Time.deltaTime;
        isNight = dayOrNightPastTime % dayTime > nightStartTime;

        if (!isPlaying)
        {
            return;
        }

        pastTime += Time.deltaTime;
        remainTime = Mathf.CeilToInt(UserdataController.GetDefaultRoomTime() - pastTime);
        if (remainTime <= 0)
        {
            remainTime = 0;
            isPlaying = false;
            // The robbers did not escape in time: they have not won.
            JBRPC.mInstance.BroadcastGameOver("false^Time is up! Game over!");
            return;
        }
        // Everyone else left during the round.
        int playerCount = JBLocalGlobalInfo.mInstance != null ? JBLocalGlobalInfo.mInstance.networkPlayerList.Count : 0;
        if (playerCount > 1)
        {
            playedWithOthers = true;
        }
        else if (playerCount == 1 && playedWithOthers)
        {
            JBRoomLogic.mInstance.GameOverOnlyOnePlayerWin();
            return;
        }

        // Spy-task rounds: a task is drawn and sent to all; the next follows the task's time and a pause,
        // or a pause after the spy finished it (ResetForNewTaskRound). A failed task exposes the spy and ends them.
        if (!spyHasExposed && pastTime >= nextTaskTime)
        {
            List<int> taskTimeList = GameDataKit.GetTaskTimeList();
            if (taskTimeList.Count > 0)
            {
                taskIndex = Random.Range(0, taskTimeList.Count);
                nextTaskTime = pastTime + taskTimeList[taskIndex] + taskIntervalTime;
                JBRPC.mInstance.BroadcastTask(taskIndex);
            }
        }

        if (voteTimes >= maxVoteTimes)
        {
            canVote = false;
        }
        if (isVoting && (Time.time - voteStartTime > UIVoteManager.arbitrateVoteTimeCycle || voteCount >= VoterCount()))
        {
            EndVote();
        }
    }

    // The master starts the round clock.
    public void StartToPlay()
    {
        isPlaying = true;
        pastTime = 0;
        remainTime = UserdataController.GetDefaultRoomTime();
        nextTaskTime = taskIntervalTime;
        spyHasExposed = false;
        canVote = false;
        voteTimes = 0;
        isVoting = false;
        playedWithOthers = false;
    }

    public void ResetForNewTaskRound()
    {
        nextTaskTime = pastTime + taskIntervalTime;
    }

    // A robber or the spy asks for a vote: at most twice a round, one at a time, only while voting is allowed.
    public void ProcessVoteRequest(string name)
    {
        if (!isPlaying || isVoting || spyHasExposed || !canVote || voteTimes >= maxVoteTimes)
        {
            return;
        }
        isVoting = true;
        voteTimes++;
        canVote = false;
        voteCount = 0;
        votes.Clear();
        voteStartTime = Time.time;
        JBRPC.mInstance.StartVoteToAll(name);
    }

    public void IncreaseVotesForPlayer(string name)
    {
        if (!isVoting)
        {
            return;
        }
        int num;
        votes.TryGetValue(name, out num);
        votes[name] = num + 1;
        voteCount++;
        if (voteCount >= VoterCount())
        {
            EndVote();
        }
    }

    // Everyone but the cop is asked (UIVoteManager.ShowSeekVoteNode).
    private int VoterCount()
    {
        int count = 0;
        foreach (GameObject player in JBLocalGlobalInfo.mInstance.networkPlayerList)
        {
            if (player != null && player.GetComponent<RENetworkCharacter>().playerAttributes.team != PunTeams.Team.cop)
            {
                count++;
            }
        }
        return count;
    }

    // Announces "name^renew": the name with the most votes, empty when nobody voted or the most votes are tied;
    // renew is 1 when no vote chance is left.
    private void EndVote()
    {
        isVoting = false;
        string result = string.Empty;
        int most = 0;
        foreach (KeyValuePair<string, int> pair in votes)
        {
            if (pair.Value > most)
            {
                most = pair.Value;
                result = pair.Key;
            }
            else if (pair.Value == most)
            {
                result = string.Empty;
            }
        }
        JBRPC.mInstance.NotificationVoteResultToAll(result + "^" + (voteTimes >= maxVoteTimes ? 1 : 0));
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(isPlaying);
            stream.SendNext(remainTime);
            stream.SendNext(pastTime);
            stream.SendNext(dayOrNightPastTime);
            stream.SendNext(isNight);
            stream.SendNext(taskIndex);
            stream.SendNext(spyHasExposed);
            stream.SendNext(canVote);
            stream.SendNext(mNetworkAINum);
            stream.SendNext(npcStatus);
            stream.SendNext(npcStatus2);
            stream.SendNext(sewerOpen);
            stream.SendNext(wireBroken);
            stream.SendNext(planeDoorOpen);
            stream.SendNext(copOfficeDoorOpen);
            stream.SendNext(ladderisSetup);
            stream.SendNext(ladderisSetup2);
            stream.SendNext(sailisSetup);
            stream.SendNext(rudderisSetup);
            stream.SendNext(mSecretPassageComeBackRoomPositionIndex);
        }
        else
        {
            isPlaying = (bool)stream.ReceiveNext();
            remainTime = (int)stream.ReceiveNext();
            pastTime = (float)stream.ReceiveNext();
            dayOrNightPastTime = (float)stream.ReceiveNext();
            isNight = (bool)stream.ReceiveNext();
            taskIndex = (int)stream.ReceiveNext();
            // Exposure is never undone in a round; a client may learn it (OnSpyTaskFail) before the master's next send.
            spyHasExposed = (bool)stream.ReceiveNext() || (spyHasExposed && isPlaying);
            canVote = (bool)stream.ReceiveNext();
            mNetworkAINum = (int)stream.ReceiveNext();
            npcStatus = (int)stream.ReceiveNext();
            npcStatus2 = (int)stream.ReceiveNext();
            sewerOpen = (bool)stream.ReceiveNext();
            wireBroken = (bool)stream.ReceiveNext();
            planeDoorOpen = (bool)stream.ReceiveNext();
            copOfficeDoorOpen = (bool)stream.ReceiveNext();
            ladderisSetup = (bool)stream.ReceiveNext();
            ladderisSetup2 = (bool)stream.ReceiveNext();
            sailisSetup = (bool)stream.ReceiveNext();
            rudderisSetup = (bool)stream.ReceiveNext();
            mSecretPassageComeBackRoomPositionIndex = (int)stream.ReceiveNext();
        }
    }
}
