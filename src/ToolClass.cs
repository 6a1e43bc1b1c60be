using System.Text;
using UnityEngine;

// Small text and scene helpers shared by the home, lobby and match screens.
public static class ToolClass
{
    // Removes what would break the game's own message formats: '^' splits chat and game-over messages, and line breaks.
    public static string FilterString(string s)
    {
        if (s == null)
        {
            return string.Empty;
        }
        StringBuilder result = new StringBuilder();
        foreach (char c in s)
        {
            if (c != '^' && !char.IsControl(c))
            {
                result.Append(c);
            }
        }
        return result.ToString();
    }

    // True when a name holds only letters, digits, spaces, '_', '-' and '.'.
    public static bool CheckIllegalCharacter(string s)
    {
        foreach (char c in s)
        {
            if (!char.IsLetterOrDigit(c) && c != ' ' && c != '_' && c != '-' && c != '.')
            {
                return false;
            }
        }
        return true;
    }

    // Rich-text colour, colorHex as "#RRGGBB".
    public static string ColorString(string s, string colorHex)
    {
        return "<color=" + colorHex + ">" + s + "</color>";
    }

    // Cuts s to maxLength characters and marks the cut with "...".
    public static string StringLengthLimited(string s, int maxLength)
    {
        if (s == null)
        {
            return string.Empty;
        }
        return s.Length > maxLength ? s.Substring(0, maxLength) + "..." : s;
    }

    // Seconds as "mm:ss".
    public static string ParseTimeSeconds(int seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }

    // Goes to sceneName through the loading scene, which loads the scene saved here.
    public static void LoadLevel(string sceneName)
    {
        UserdataController.SetSceneNameToGo(sceneName);
        Application.LoadLevel("UILoadingScene");
    }

    // The name of an item's art (Images/Item/<name>, Textures/Items/<name>). The art is named after the items
    // themselves (no seasonal variants are shipped), so this is the item name; no item is "".
    public static string SantaItemName(string itemName)
    {
        return itemName == null ? string.Empty : itemName;
    }
}
