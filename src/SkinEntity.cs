using UnityEngine;

// A skin by name with its texture (null for a system skin, which is dressed from its materials).
public class SkinEntity
{
    public string name = string.Empty;
    public Texture2D tex;
}
