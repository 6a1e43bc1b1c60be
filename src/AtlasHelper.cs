/*
 * Looks up sprites by name from an inspector-assigned array, reached through a static instance.
 */
using UnityEngine;

public class AtlasHelper : MonoBehaviour
{
    public static AtlasHelper mInstance;

    public Sprite[] sprites;

    /// <summary>
    /// Linear scan that returns the first sprite whose name matches exactly, or null when none
    /// does.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        foreach (Sprite s in sprites)
        {
            if (s.name == name)
            {
                Debug.Log(s.packed);
                return s;
            }
        }
        return null;
    }
    void Awake()
    {
        AtlasHelper.mInstance = this;
    }
    void OnDestroy()
    {
        AtlasHelper.mInstance = null;
    }

    void Start()
    {
    }
    void Update()
    {
    }
}
