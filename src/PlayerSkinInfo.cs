using ProtoBuf;

// A custom skin sent to another player: the view id of the wearer and the skin texture as PNG bytes.
[ProtoContract]
public class PlayerSkinInfo
{
    [ProtoMember(1)]
    public int id;
    [ProtoMember(2)]
    public byte[] skinData;
}
