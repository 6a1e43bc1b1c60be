/*
 * Carries the state of every chest in a match as one protobuf message: a list of open flags, a
 * list of view ids, and twenty fixed loot lists, one for each chest from 1 to 20.
 */
using System.Collections.Generic;
using ProtoBuf;

// The chests of a match: open status and view id by chest number, and the loot of chests 1..20.
[ProtoContract]
public class ChestData
{
    /// <summary>
    /// Every list starts empty, so a message that leaves a field out still yields an empty list
    /// rather than null.
    /// </summary>
    [ProtoMember(1)]
    public List<bool> chestStatusList = new List<bool>();
    [ProtoMember(2)]
    public List<int> chestViewIdList = new List<int>();
    /// <summary>
    /// Loot list N is field N + 2, so chest 1 is field 3 and chest 20 is field 22. These numbers
    /// are the wire format, so every client must use the same numbering to read the others'
    /// messages.
    /// </summary>
    [ProtoMember(3)]
    public List<ChestItemInfo> chestItemInfoList1 = new List<ChestItemInfo>();
    [ProtoMember(4)]
    public List<ChestItemInfo> chestItemInfoList2 = new List<ChestItemInfo>();
    [ProtoMember(5)]
    public List<ChestItemInfo> chestItemInfoList3 = new List<ChestItemInfo>();
    [ProtoMember(6)]
    public List<ChestItemInfo> chestItemInfoList4 = new List<ChestItemInfo>();
    [ProtoMember(7)]
    public List<ChestItemInfo> chestItemInfoList5 = new List<ChestItemInfo>();
    [ProtoMember(8)]
    public List<ChestItemInfo> chestItemInfoList6 = new List<ChestItemInfo>();
    [ProtoMember(9)]
    public List<ChestItemInfo> chestItemInfoList7 = new List<ChestItemInfo>();
    [ProtoMember(10)]
    public List<ChestItemInfo> chestItemInfoList8 = new List<ChestItemInfo>();
    [ProtoMember(11)]
    public List<ChestItemInfo> chestItemInfoList9 = new List<ChestItemInfo>();
    [ProtoMember(12)]
    public List<ChestItemInfo> chestItemInfoList10 = new List<ChestItemInfo>();
    [ProtoMember(13)]
    public List<ChestItemInfo> chestItemInfoList11 = new List<ChestItemInfo>();
    [ProtoMember(14)]
    public List<ChestItemInfo> chestItemInfoList12 = new List<ChestItemInfo>();
    [ProtoMember(15)]
    public List<ChestItemInfo> chestItemInfoList13 = new List<ChestItemInfo>();
    [ProtoMember(16)]
    public List<ChestItemInfo> chestItemInfoList14 = new List<ChestItemInfo>();
    [ProtoMember(17)]
    public List<ChestItemInfo> chestItemInfoList15 = new List<ChestItemInfo>();
    [ProtoMember(18)]
    public List<ChestItemInfo> chestItemInfoList16 = new List<ChestItemInfo>();
    [ProtoMember(19)]
    public List<ChestItemInfo> chestItemInfoList17 = new List<ChestItemInfo>();
    [ProtoMember(20)]
    public List<ChestItemInfo> chestItemInfoList18 = new List<ChestItemInfo>();
    [ProtoMember(21)]
    public List<ChestItemInfo> chestItemInfoList19 = new List<ChestItemInfo>();
    /// <summary>
    /// A chest numbered above 20 has no loot list here.
    /// </summary>
    [ProtoMember(22)]
    public List<ChestItemInfo> chestItemInfoList20 = new List<ChestItemInfo>();
}
