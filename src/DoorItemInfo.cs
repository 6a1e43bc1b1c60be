using ProtoBuf;

// A hit on a cell-door handle: the door (index = N - 1 of "HandleIn_N"/"HandleOut_N") as the hitter saw it.
[ProtoContract]
public class DoorItemInfo
{
    [ProtoMember(1)]
    public int index;
    [ProtoMember(2)]
    public bool isOpen;
    [ProtoMember(3)]
    public bool isDown;
    [ProtoMember(4)]
    public bool handleActive;
    [ProtoMember(5)]
    public bool isHandleIn;
}
