using ProtoBuf;

// The network animal the master client should destroy.
[ProtoContract]
public class NetworkAIItemInfo
{
    [ProtoMember(1)]
    public int NetworkAIViewID;
}
