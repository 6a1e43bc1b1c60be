using ProtoBuf;

// An item lying in the world; pos and rotation are "x_y_z" strings. name stays null until the item is known.
[ProtoContract]
public class DropPropItemInfo
{
    [ProtoMember(1)]
    public string tag;
    [ProtoMember(2)]
    public string name;
    [ProtoMember(3)]
    public int num;
    [ProtoMember(4)]
    public bool isAi;
    [ProtoMember(5)]
    public string pos;
    [ProtoMember(6)]
    public string rotation;
    [ProtoMember(7)]
    public int propsViewID;
}
