// A system skin as GameDataKit describes it: id, names and the materials of head, body and hands.
public class GSkinItemInfo
{
    public int mId;
    public string mName = string.Empty;
    public string mNameDisplay = string.Empty;
    public bool mIsEnabled;
    public string mHeadMaterialName = string.Empty;
    public string mBodyMaterialName = string.Empty;
    public string mHandMaterialName = string.Empty;
}
