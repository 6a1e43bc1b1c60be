using System;
using ProtoBuf;

// Damage to a player, sent to the target's owner and posted there as "BeDamaged".
// name stays empty for damage nobody dealt (animals, electric shock, falls).
[ProtoContract]
public class JBDamageEventArgs : EventArgs
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public string name = string.Empty;
    [ProtoMember(3)]
    public PunTeams.Team team;
    [ProtoMember(4)]
    public int damage;
    [ProtoMember(5)]
    public string weapon;
}
