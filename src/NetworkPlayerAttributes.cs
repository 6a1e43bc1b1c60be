using System;
using ProtoBuf;

// A player's role and stats in a match; sent to every player and posted as "AllocatePlayerRole".
[ProtoContract]
public class NetworkPlayerAttributes : EventArgs
{
    [ProtoMember(1)]
    public bool inited;
    [ProtoMember(2)]
    public int id;
    [ProtoMember(3)]
    public string name = string.Empty;
    [ProtoMember(4)]
    public PunTeams.Team team;
    [ProtoMember(5)]
    public int hp;
    [ProtoMember(6)]
    public int hunger;
    [ProtoMember(7)]
    public int damage;
    [ProtoMember(8)]
    public int defense;
    [ProtoMember(9)]
    public int speed;
    [ProtoMember(10)]
    public float distance;
    [ProtoMember(11)]
    public string armor = string.Empty;
    [ProtoMember(12)]
    public string weapon = string.Empty;
    [ProtoMember(13)]
    public string skin = string.Empty;
}
