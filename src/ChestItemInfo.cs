using ProtoBuf;

// One kind of loot in a chest and how many of it.
[ProtoContract]
public class ChestItemInfo
{
    [ProtoMember(1)]
    public string tag = string.Empty;
    [ProtoMember(2)]
    public string name = string.Empty;
    [ProtoMember(3)]
    public int num;
}
