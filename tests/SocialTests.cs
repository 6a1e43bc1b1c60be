/*
 * Tests chat, quick phrases, system lines, pop-ups, spy tasks and voting between the test process
 * and a second player process. Each test instance starts the server process in a field
 * initialiser. EnterRoom may also start a guest that scripts its way into the same room and prints
 * its screen once per "show". Until mixes frames with real sleeps because the guest runs on
 * wall-clock time. Screen blocks until the guest exits, so a test reads it only after every
 * in-process step the guest should see. StartRound seeds Unity's random generator so the roles
 * come out the same on every run.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

// Chat, quick phrases, system messages and pop-ups, spy tasks and the vote.
public class SocialTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own server, and Dispose
    /// stops it afterwards.
    /// </summary>
    readonly Process server = TestGame.StartServer();
    Process guest;

    public void Dispose()
    {
        PhotonNetwork.Disconnect();
        // The guest is null when EnterRoom was called with no shows. Kill(true) also ends the
        // process's child processes.
        guest?.Kill(true);
        server.Kill(true);
    }

    /// <summary>
    /// Phrase sits under Team, so phrase control paths build on the chat team node.
    /// </summary>
    const string Team = "Canvas/UIChatManager/chatNode/chatTeamNode/", Phrase = Team + "phraseNode/";

    // The in-process player "Host1" creates room R; "Guest" (an example process) joins it, waits, then shows its screen.
    void EnterRoom(int shows = 0)
    {
        TestGame.Start("UIHome");
        TestGame.Run("type InputField(Name) Host1", "click Button(Create)", "click Button(MultiPlayer)");
        float t0 = Time.time;
        // The wait goes one second past the moment of connecting before the room controls are
        // used.
        Until(() => PhotonNetwork.connected && Time.time > t0 + 1);
        TestGame.Run("type Canvas/RoomNameInput R", "click Canvas/CreateRoomBtn");
        Until(() => JBRoomLogic.mInstance != null && JBRoomLogic.mInstance.localCharacter != null);
        if (shows == 0) return;
        // Each show adds the string "wait 1\nshow". It is written as one stdin line but holds two
        // commands, so 15 shows means 15 one-second pauses, each followed by a screen dump.
        guest = TestGame.StartPlayer(new[] { "wait 4", "type InputField(Name) Guest", "click Button(Create)", "click Button(MultiPlayer)", "wait 3",
            "type Canvas/RoomNameInput R", "click Canvas/JoinRoomBtn", "wait 3" }.Concat(Enumerable.Repeat("wait 1\nshow", shows)).ToArray());
        // The wait holds until both players are listed and each has a non-empty name.
        Until(() => JBLocalGlobalInfo.mInstance.networkPlayerList.Count == 2
            && JBLocalGlobalInfo.mInstance.networkPlayerList.All(p => p.GetComponent<RENetworkCharacter>().playerAttributes.name != ""));
    }

    // Starts the round as the master's start button does; the seed makes the in-process player the spy, the guest the cop.
    static void StartRound()
    {
        int s = 0;
        // This finds the first seed from 1 up whose first Random.Range(0, 2) gives 1. Seeding with
        // it again restores that state, so the next draw after the reseed yields 1 once more.
        do Random.InitState(++s); while (Random.Range(0, 2) != 1);
        Random.InitState(s);
        Host.Exec("call UIGameManager.StartBtnPressed");
        // The round counts as started once the local player is the spy and a cop name has been
        // set.
        Until(() => Me.team == PunTeams.Team.spy && JBLocalGlobalInfo.mInstance.copName != string.Empty);
    }

    static NetworkPlayerAttributes Me => JBRoomLogic.mInstance.localCharacter.playerAttributes;

    // Frames in real time (the other player runs in real time) until the condition holds.
    static void Until(Func<bool> done, float seconds = 30)
    {
        // t counts simulated time, Host.Step per pass, not wall-clock time. The 33 ms sleep per
        // frame gives the other process real time to answer.
        for (float t = 0; !done(); t += Host.Step)
        {
            Assert.True(t < seconds, "timed out");
            Host.Frames(Host.Step);
            Thread.Sleep(33);
        }
    }

    static string Screen(Process p)
    {
        // ReadToEnd returns only when the guest closes its output, that is, after its last
        // command. WaitForExit then waits for the process to end.
        string s = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return s;
    }

    static string Text(string path) => Host.Find(path).GetComponent<Text>().text;
    static string Tip => UIGameManager.mInstance.tipText.text;

    [Fact]
    public void ChatToAllReachesEveryoneAndCopSpyMessagesOnlyTheirTarget()
    {
        EnterRoom(15);
        StartRound();
        // The empty message sent in between must add no line, since the expected text holds only
        // two. Turning on the cop toggle sends the last message to the cop alone.
        TestGame.Run("click Canvas/ChatBtn", "type Canvas/UIChatManager/chatNode/ChatInput hi all", "click Canvas/UIChatManager/chatNode/sendBtn", "wait 2.1",
            "type Canvas/UIChatManager/chatNode/ChatInput ", "click Canvas/UIChatManager/chatNode/sendBtn", "wait 2.1",
            "toggle " + Team + "Toggle_Cop on", "type Canvas/UIChatManager/chatNode/ChatInput psst", "click Canvas/UIChatManager/chatNode/sendBtn");
        Until(() => UIMessageManager.mInstance.chatMsgText.text.Contains("psst"));
        Assert.Equal("You :hi all\n<color=#EE00EE>You to Cop :psst</color>", UIMessageManager.mInstance.chatMsgText.text);
        // The spy's chat node offers no toggle for messaging the spy.
        Assert.False(Host.Find(Team + "Toggle_Spy").activeSelf);
        string shown = Screen(guest);
        Assert.Contains("chatMsgText: \"Host1 :hi all", shown);
        // The guest, as cop, sees the same message as coming from the spy.
        Assert.Contains("Spy to You :psst</color>\"", shown);
    }

    [Fact]
    public void PhraseButtonsSendTheirTextAndAnEditedPhraseIsKeptForTheNextStart()
    {
        EnterRoom();
        // Phrase button 2 sends entry 2 of GameDataKit.phraseStr as the local player's line.
        TestGame.Run("click Canvas/ChatBtn", "toggle Canvas/UIChatManager/chatNode/PhraseToggle on", "click " + Phrase + "PhraseBtn_2", "wait 0.5");
        Assert.Equal("You :" + GameDataKit.phraseStr[2], UIMessageManager.mInstance.chatMsgText.text);
        // Typing while edit toggle 1 is on and then turning it off stores the new text as the
        // label of button 1.
        TestGame.Run("toggle " + Phrase + "EditToggle_1 on", "type " + Phrase + "PhraseInput_1 Meet at the gate", "toggle " + Phrase + "EditToggle_1 off");
        Assert.Equal("Meet at the gate", Text(Phrase + "PhraseBtn_1/Text"));
        // Restarting with keepPrefs shows that the edited phrase was saved. Phrase 0 still holds
        // its default.
        TestGame.Start("GameScene_1", keepPrefs: true);
        Assert.Equal("Meet at the gate", UIChatManager.mInstance.phraseText[1].text);
        Assert.Equal(GameDataKit.phraseStr[0], UIChatManager.mInstance.phraseText[0].text);
    }

    [Fact]
    public void JoinsLeavesAndDeathsShowInTheSystemLinesAndPopUpsRiseAndVanish()
    {
        EnterRoom(1);
        Until(() => UIMessageManager.mInstance.systemMsgText.text.Contains("join"));
        Assert.Equal("<color=#FF0000>Guest</color> join the room.", UIMessageManager.mInstance.systemMsgText.text);
        // The guest prints once and exits, and its leaving must add a system line.
        Screen(guest);
        Until(() => UIMessageManager.mInstance.systemMsgText.text.Contains("leave"));
        // Damage of 10000 through the notification centre kills the local player, which adds a
        // death line.
        NotificationCenter.GetInstance().PostNotification("BeDamaged", this, new JBDamageEventArgs { damage = 10000 });
        Host.Frames(0.5f);
        Assert.Contains("<color=#FF0000>Guest</color> leave the room.\nHost1 is dead.", UIMessageManager.mInstance.systemMsgText.text);

        // Using a card with nothing selected raises a pop-up under the card pop-up parent.
        UIBagSystem.mInstance.CardUseBtnPressed();
        Transform pop = UIMessageManager.mInstance.popParentUseCardNode.transform.GetChild(0);
        Assert.Equal("No item selected!", pop.GetComponent<UIPopMsgPrefab>().msgText.text);
        Host.Frames(0.8f);
        // After 0.8 s the pop-up must stand at y = 150 with x scale 1.1, each within 0.01.
        Assert.Equal((150f, 1.1f), (pop.localPosition.y, pop.localScale.x), new Tol());
        Host.Frames(0.6f);
        // Unity's overloaded == returns true for a destroyed object, so this checks that the
        // pop-up was removed after 1.4 s in all.
        Assert.True(pop == null);
    }

    /// <summary>
    /// This comparer lets Assert.Equal compare a pair of floats within 0.01. The constant hash
    /// makes Equals the only thing that decides.
    /// </summary>
    class Tol : System.Collections.Generic.IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Math.Abs(a.Item1 - b.Item1) < 0.01f && Math.Abs(a.Item2 - b.Item2) < 0.01f;
        public int GetHashCode((float, float) a) => 0;
    }

    /// <summary>
    /// Teleports the local character onto the position of the object at World/zone.
    /// </summary>
    static void Enter(string zone) => JBRoomLogic.mInstance.localCharacter.transform.position = Host.Find("World/" + zone).transform.position;

    [Fact]
    public void SpyTasksComeFromTheMasterAndEndDoneOrExposeTheSpy()
    {
        EnterRoom(25);
        StartRound();
        // Sixty seconds of frames come before waiting for the master's first task tip.
        Host.Frames(60);
        Until(() => Tip.StartsWith("Spy Task"));
        // The task index picks the text from the spy task list and the time from the task time
        // list; both must appear in the tip and in the task panel.
        int i = JBNetworkGlobalInfo.mInstance.taskIndex, time = GameDataKit.GetTaskTimeList()[i];
        Assert.Equal("Spy Task : \n" + GameDataKit.GetSpyTaskList()[i] + " in " + time + " seconds.", Tip);
        Assert.EndsWith(GameDataKit.GetSpyTaskList()[i] + " in " + time + " seconds.", UITaskManager.mInstance.taskContentText.text);

        JBRPC.mInstance.BroadcastTask(7); // "Go to the bathroom", as the master's next round would send it
        Host.Frames(0.1f);
        int defense = Me.defense;
        Enter("task_bathroom");
        Host.Frames(0.1f);
        // Defense grows by a tenth using integer division: 25 becomes 25 + 2 = 27.
        Assert.Equal(("Task finished!\n\ndefense + 10%", defense + defense / 10), (Tip, Me.defense));

        Host.Exec("toggle Canvas/ActionToggle on");
        JBRPC.mInstance.BroadcastTask(0); // dance in the library: leaving it first makes a dance elsewhere count for nothing
        Enter("task_library");
        Host.Frames(0.1f);
        Enter("task_playground");
        Host.Frames(0.1f);
        // Clicking the action in the wrong zone still starts the performance.
        Assert.StartsWith("clicked", Host.Exec("click Canvas/UIGameManager/actionHideNode/actionNode/ActionBtn_1"));
        Assert.True(UITaskManager.mInstance.beingPerform);
        Enter("task_library");
        Host.Frames(0.1f);
        Host.Exec("click Canvas/UIGameManager/actionHideNode/actionNode/ActionBtn_1");
        // Clicking again back in the library must leave no performance running.
        Assert.False(UITaskManager.mInstance.beingPerform);

        JBRPC.mInstance.BroadcastTask(3);
        Host.Frames(52);
        // Fifty-two seconds into task 3, the timer reads "8" in red. Nine more seconds make the
        // task fail, which exposes the spy with the Skin_Spy skin.
        Assert.Equal(("8", Color.red), (UITaskManager.mInstance.taskTimeText.text, UITaskManager.mInstance.taskTimeText.color));
        Host.Frames(9);
        Assert.Equal("Sorry! The task failed! You are exposed. Robbers will find and kill you!", Tip);
        Assert.Equal("Skin_Spy", Me.skin);
        string shown = Screen(guest);
        // The guest's printed screen must show the robber wording of task 3, the finished task
        // from earlier and the exposure tip.
        Assert.Contains("Spy Task : </color>" + GameDataKit.GetRobberTaskList()[3] + ".", shown);
        Assert.Contains("Spy task had been finished!", shown);
        Assert.Contains("tipText: \"The spy has been exposed! You need protect him!\"", shown);
    }

    [Fact]
    public void AVoteAfterTheCooldownExposesTheSpyWithTheMostVotes()
    {
        EnterRoom(20);
        StartRound();
        UIVoteManager vm = UIVoteManager.mInstance;
        // Right after the round starts, the vote button is not usable.
        Assert.False(vm.voteBtn.interactable);
        vm.voteDeltaTime = 299.9f; // the 300 s cooldown has run
        Until(() => vm.voteBtn.interactable);
        TestGame.Run("click Canvas/UIVoteManager/voteBtn");
        Until(() => vm.seekVoteNode.activeSelf);
        Assert.Equal("Host1 initiate a vote to find out the spy. Do you want to Participate? Twice chances only!", vm.seekVoteText.text);
        TestGame.Run("click Canvas/UIVoteManager/seekVoteNode/YesBtn");
        // After joining, the first vote name is the local player's, and the second vote toggle
        // stays hidden.
        Assert.Equal(("Host1", false), (vm.nameText[0].text, vm.voteToggle[1].gameObject.activeSelf));
        Host.Frames(15.5f); // no submit: the first name goes in
        // With only one name in the vote, the local spy gets the most votes and is exposed.
        Until(() => JBNetworkGlobalInfo.mInstance.spyHasExposed);
        Assert.Equal("You got the most votes, so you are exposed now. Robbers will find and kill you!", Tip);
        Assert.Contains("tipText: \"Host1 got the most votes. He has been exposed! You need protect him!\"", Screen(guest));
    }

    [Fact]
    public void ChatLinesReachOnlyTheirTargetsAndSystemAndChatLinesAreCappedAndExpire()
    {
        EnterRoom();
        UIMessageManager mm = UIMessageManager.mInstance;
        // Each message is sender^text^target. A message from "X" to Cop appears to a cop as coming
        // from the spy, and one to Spy appears to a spy as coming from the cop. The local player's
        // own message appears as "You to Cop".
        string[] sent = { "X^a^All", "X^b^Cop", "X^c^Spy", "Host1^d^Cop" };
        foreach (var team in new[] { PunTeams.Team.robber, PunTeams.Team.cop, PunTeams.Team.spy })
        {
            Me.team = team;
            // Six seconds of frames let the previous team's lines expire before the next batch is
            // sent.
            Host.Frames(6);
            foreach (string m in sent) mm.TeamChat(m);
            string expect = "X :a" + (team == PunTeams.Team.cop ? "\n<color=#EE00EE>Spy to You :b</color>" : team == PunTeams.Team.spy ? "\n<color=#EE00EE>Cop to You :c</color>" : "");
            Assert.Equal(expect + "\n<color=#EE00EE>You to Cop :d</color>", mm.chatMsgText.text);
        }
        // Eight chat lines keep only the last six, 3 to 8. Eight system lines keep only the last
        // four, 5 to 8.
        for (int i = 1; i <= 8; i++) { mm.OnAddOneChatMessage("X^" + i + "^All"); mm.OnAddOneSystemMessage("s" + i); }
        Assert.Equal("X :3\nX :4\nX :5\nX :6\nX :7\nX :8", mm.chatMsgText.text);
        Assert.Equal("s5\ns6\ns7\ns8", mm.systemMsgText.text);
        // The empty system message adds no visible line, since the text still reads s5 to s8
        // afterwards.
        mm.OnAddOneSystemMessage(string.Empty);
        Until(() => mm.chatMsgText.text != "X :3\nX :4\nX :5\nX :6\nX :7\nX :8");
        Assert.Equal(string.Empty, mm.chatMsgText.text); // lines of the same age leave together, after 5 s
        Assert.Equal("s5\ns6\ns7\ns8", mm.systemMsgText.text);
        // The system lines clear at least 2.1 s after the chat lines.
        Host.Frames(2.1f);
        Assert.Equal(string.Empty, mm.systemMsgText.text);
    }

    [Fact]
    public void TheMasterCountsVotesTwiceARoundAndEachResultIsShown()
    {
        EnterRoom();
        JBNetworkGlobalInfo info = JBNetworkGlobalInfo.mInstance;
        UIVoteManager vm = UIVoteManager.mInstance;
        // The master's vote counting starts from StartToPlay. The local player is a robber, and
        // the spy is known as "Spy".
        info.StartToPlay();
        Me.team = PunTeams.Team.robber;
        JBLocalGlobalInfo.mInstance.spyNameForVote = "Spy";
        foreach (string name in new[] { "Bob", "Ann" })
        {
            info.canVote = true;
            // A vote request from Host1 while voting is allowed opens the seek prompt, which is
            // then hidden again so the next request can be observed.
            info.ProcessVoteRequest("Host1");
            Assert.True(vm.seekVoteNode.activeSelf);
            vm.seekVoteNode.SetActive(false);
            info.IncreaseVotesForPlayer(name);
            Host.Frames(0.1f);
            Assert.Equal(name + " got the most votes, but he is not the spy!", Tip);
            // After the first wrong result the vote button stays; after the second it is hidden.
            Assert.Equal(name == "Bob", vm.voteBtn.gameObject.activeSelf); // the last chance gone, the button goes
        }
        info.canVote = true;
        info.ProcessVoteRequest("Host1");
        // A third request no longer opens the prompt.
        Assert.False(vm.seekVoteNode.activeSelf);
        // An empty name before the caret counts as a failed vote and disables the button. A name
        // that matches the spy exposes the spy.
        vm.ShowVoteResult("^0");
        Assert.Equal(("Vote failed!", false), (Tip, vm.voteBtn.interactable));
        vm.ShowVoteResult("Spy^1");
        Assert.Equal("Spy got the most votes. He is the spy! Find and kill him now!", Tip);
        Assert.True(info.spyHasExposed);
    }
}
