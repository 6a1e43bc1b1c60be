using System.Collections.Generic;
using ProtoBuf;

// The loot of chest number index, as shown when it is opened and sent back when it is closed.
[ProtoContract]
public class ChestInfo
{
    [ProtoMember(1)]
    public int index;
    [ProtoMember(2)]
    public List<ChestItemInfo> infoList = new List<ChestItemInfo>();

    // A copy with its own list and items, so taking loot from the copy leaves the shared chest data alone.
    public ChestInfo Clone()
    {
        ChestInfo result = new ChestInfo();
        result.index = index;
        if (infoList != null)
        {
            foreach (ChestItemInfo item in infoList)
            {
                ChestItemInfo copy = new ChestItemInfo();
                copy.tag = item.tag;
                copy.name = item.name;
                copy.num = item.num;
                result.infoList.Add(copy);
            }
        }
        return result;
    }
}
