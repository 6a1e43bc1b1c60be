/*
 * Keeps one client's view of the match and handles the local player's slow upkeep. Every
 * refreshTimeCycle seconds, and on request after a delay, it rescans the scene's characters to
 * rebuild the player list and the cop, spy and robber names. While the local character is alive
 * and the match is playing, it applies hunger and, once switched on, timed hp recovery. A handle
 * hit is applied by name and then packed into JBNetworkGlobalInfo.handleStausStr, which a joining
 * player unpacks to set every door.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// What this client knows about the match: the players' objects in the room (self included) and their roles'
// names, the local player's timed hp recovery and hunger, and the cell doors' state.
public class JBLocalGlobalInfo : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it alone.
    /// </summary>
    public static JBLocalGlobalInfo mInstance;

    public List<GameObject> networkPlayerList = new List<GameObject>();
    public string copName = string.Empty;
    public string spyName = string.Empty;
    public string spyNameForVote = string.Empty;
    // Every player but the cop (the spy hides among the robbers), by view id.
    public List<string> robberNamelist = new List<string>();

    public float refreshTimeCycle = 1f;
    private float refreshTime;

    /// <summary>
    /// With the defaults the player gains 1 hp each time more than 2 s have built up; leftover time
    /// is dropped when the timer resets.
    /// </summary>
    public float hpRecoverTimeCycle = 2f;
    public int hpRecoverValue = 1;
    private bool hpRecoverActive = false;
    private float hpRecoverTime;

    /// <summary>
    /// Hunger drops by 1 each time more than 6 s have built up.
    /// </summary>
    public float hungerTimeCycle = 6f;
    public int hungerReduceValue = 1;
    private float hungerTime;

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

    void Update()
    {
        // The rescan runs even when there is no living local character or no running match.
        refreshTime += Time.deltaTime;
        if (refreshTime > refreshTimeCycle)
        {
            refreshTime = 0;
            RefreshNetworkPlayerList();
        }

        RENetworkCharacter character = JBRoomLogic.mInstance != null ? JBRoomLogic.mInstance.localCharacter : null;
        // Upkeep pauses here; the timers keep what they have built up and resume from it.
        if (character == null || character.m_PlayerState == ObveVo.REPlayerState.Dead
            || JBNetworkGlobalInfo.mInstance == null || !JBNetworkGlobalInfo.mInstance.isPlaying)
        {
            return;
        }
        if (hpRecoverActive)
        {
            hpRecoverTime += Time.deltaTime;
            if (hpRecoverTime > hpRecoverTimeCycle)
            {
                hpRecoverTime = 0;
                character.playerLogic.HpValueRecover(hpRecoverValue);
            }
        }
        hungerTime += Time.deltaTime;
        if (hungerTime > hungerTimeCycle)
        {
            hungerTime = 0;
            character.playerLogic.HungerValueReduce(hungerReduceValue);
        }
    }

    public void UpdateNetworkPlayerList(float delay)
    {
        StartCoroutine(RefreshNetworkPlayerListLater(delay));
    }

    private IEnumerator RefreshNetworkPlayerListLater(float delay)
    {
        yield return new WaitForSeconds(delay);
        RefreshNetworkPlayerList();
    }

    // New lists each time, so a vote already showing names keeps them.
    private void RefreshNetworkPlayerList()
    {
        List<RENetworkCharacter> characters = new List<RENetworkCharacter>(FindObjectsOfType<RENetworkCharacter>());
        // Sorting by view id keeps the order stable between rescans.
        characters.Sort((a, b) => a.photonView.viewID.CompareTo(b.photonView.viewID));
        List<GameObject> players = new List<GameObject>();
        List<string> robbers = new List<string>();
        string cop = string.Empty;
        string spy = string.Empty;
        foreach (RENetworkCharacter character in characters)
        {
            players.Add(character.gameObject);
            // A player on any other team is listed in networkPlayerList but in none of the names.
            // With two cops, the one with the higher view id wins because it is assigned last.
            if (character.playerAttributes.team == PunTeams.Team.cop)
            {
                cop = character.playerAttributes.name;
            }
            else if (character.playerAttributes.team == PunTeams.Team.spy)
            {
                spy = character.playerAttributes.name;
                robbers.Add(spy);
            }
            else if (character.playerAttributes.team == PunTeams.Team.robber)
            {
                robbers.Add(character.playerAttributes.name);
            }
        }
        networkPlayerList = players;
        robberNamelist = robbers;
        copName = cop;
        spyName = spy;
        spyNameForVote = spy;
    }

    // The cop slowly gets hp back during the round.
    public void InitRoleHpRecoverCycle()
    {
        hpRecoverActive = true;
        hpRecoverTime = 0;
    }

    // A handle was hit: the door (or the fitted handle) changes as the hitter saw it, for this client too.
    public void UpdateDoorItem(DoorItemInfo info)
    {
        // Handles are found by name; for example, index 2 with isHandleIn gives HandleIn_3. An
        // unknown name drops the update.
        HandleItemManager handle = FindHandle((info.isHandleIn ? "HandleIn_" : "HandleOut_") + (info.index + 1));
        if (handle == null)
        {
            return;
        }
        handle.UpdateDoorItem(info.handleActive, info.isOpen, info.isDown, info.index);
        // The handle on the other side of the same door takes only the door's open state.
        HandleItemManager otherSide = FindHandle((info.isHandleIn ? "HandleOut_" : "HandleIn_") + (info.index + 1));
        if (otherSide != null)
        {
            otherSide.doorOpen = handle.doorOpen;
        }

        if (JBNetworkGlobalInfo.mInstance != null)
        {
            string status = string.Empty;
            // Adds two characters per handle in AllHandles order, active first and then open; for
            // example, an active handle on a closed door adds 10.
            foreach (HandleItemManager item in AllHandles())
            {
                status += (item.handleActive ? "1" : "0") + (item.doorOpen ? "1" : "0");
            }
            JBNetworkGlobalInfo.mInstance.handleStausStr = status;
        }
    }

    // A player who just joined takes every door as handleStausStr has it.
    public void UpdateAllDoorItem()
    {
        string status = JBNetworkGlobalInfo.mInstance.handleStausStr;
        List<HandleItemManager> handles = AllHandles();
        // Pairs are matched to handles by position, so both clients need the same handles; extra
        // handles or pairs are skipped. The door index comes from the name, so HandleOut_4 gives
        // 3. JBNetworkGlobalInfo.mInstance must exist here.
        for (int i = 0; i < handles.Count && i * 2 + 1 < status.Length; i++)
        {
            handles[i].UpdateDoorItemForNewPlayer(status[i * 2] == '1', status[i * 2 + 1] == '1', int.Parse(handles[i].gameObject.name.Split('_')[1]) - 1);
        }
    }

    private List<HandleItemManager> AllHandles()
    {
        List<HandleItemManager> handles = new List<HandleItemManager>(FindObjectsOfType<HandleItemManager>());
        // Sorts by ordinal name, since FindObjectsOfType gives no order; HandleIn_10 sorts before
        // HandleIn_2.
        handles.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));
        return handles;
    }

    private HandleItemManager FindHandle(string name)
    {
        // Returns the first handle with exactly this name, or null.
        foreach (HandleItemManager item in FindObjectsOfType<HandleItemManager>())
        {
            if (item.gameObject.name == name)
            {
                return item;
            }
        }
        return null;
    }
}
