using ProtoBuf;

// Damage to a network animal, sent to the master client (JBRPC.DamageToBoss).
[ProtoContract]
public class BossDamageArgs
{
    [ProtoMember(1)]
    public int viewID;
    [ProtoMember(2)]
    public int damage;
}
