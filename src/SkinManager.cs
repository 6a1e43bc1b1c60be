using System;
using System.Collections.Generic;
using UnityEngine;

// The player's custom skins, kept across starts in PlayerPrefs (names under "CustomSkinNames", each texture as
// Base64 PNG under "CustomSkin_<name>"), the skin in use, and the way into the skin editor. Lives on the object
// "SkinManager", which is kept between the home screen and the skin editor.
public class SkinManager : MonoBehaviour
{
    public static SkinManager mInstance;

    public List<SkinEntity> myCustomSkinEntityList = new List<SkinEntity>();
    public SkinEntity myCharacterSkinEntity;
    // The skin the editor scene opens on.
    public SkinEntity curEditSkinEntity;

    private const string skinNamesKey = "CustomSkinNames";
    private const string skinDataKey = "CustomSkin_";
    private const int skinWidth = 64;
    private const int skinHeight = 32;

    void Awake()
    {
        if (mInstance != null && mInstance != this)
        {
            Destroy(gameObject);
            return;
        }
        mInstance = this;
        DontDestroyOnLoad(gameObject);

        LoadCustomSkins();
        string curSkin = UserdataController.GetCurSkinName();
        myCharacterSkinEntity = FindCustomSkin(curSkin);
        if (myCharacterSkinEntity == null)
        {
            myCharacterSkinEntity = new SkinEntity();
            myCharacterSkinEntity.name = curSkin;
        }
    }

    void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    // index counts the system skins first, then the custom ones, as the shop's skin list does.
    public void SetCurSettedSkin(int index)
    {
        int systemCount = GameDataKit.allSystemSkinNameList.Length;
        if (index >= systemCount)
        {
            myCharacterSkinEntity = myCustomSkinEntityList[index - systemCount];
        }
        else
        {
            myCharacterSkinEntity = new SkinEntity();
            myCharacterSkinEntity.name = GameDataKit.allSystemSkinNameList[index];
        }
    }

    // index as in SetCurSettedSkin; only custom skins can be deleted.
    public void DeleteSkin(int index)
    {
        int customIndex = index - GameDataKit.allSystemSkinNameList.Length;
        if (customIndex >= 0 && customIndex < myCustomSkinEntityList.Count)
        {
            myCustomSkinEntityList.RemoveAt(customIndex);
            SaveCustomSkins();
        }
    }

    // Adds a blank custom skin named "Custom_<n>" and opens the editor on it.
    public void LoadEditorForNewSkin()
    {
        int number = 0;
        foreach (SkinEntity entity in myCustomSkinEntityList)
        {
            number = Math.Max(number, int.Parse(entity.name.Split('_')[1]));
        }
        SkinEntity skin = new SkinEntity();
        skin.name = "Custom_" + (number + 1);
        skin.tex = new Texture2D(skinWidth, skinHeight);
        skin.tex.name = skin.name;
        myCustomSkinEntityList.Add(skin);
        SaveCustomSkins();
        OpenEditor(skin);
    }

    public void LoadEditorForExistSkin(string skinName)
    {
        OpenEditor(FindCustomSkin(skinName));
    }

    private void OpenEditor(SkinEntity skin)
    {
        curEditSkinEntity = skin;
        UserdataController.SetFromSkinEditorSceneToHome(true);
        Application.LoadLevel("SkinEditorScene");
    }

    public byte[] SerializeSkinData(Texture2D tex)
    {
        return tex == null ? new byte[0] : tex.EncodeToPNG();
    }

    // A material wearing the skin texture sent by SerializeSkinData; null when none was sent (a system skin).
    public static Material DeserializeSkinDataToMat(byte[] skinData)
    {
        if (skinData == null || skinData.Length == 0)
        {
            return null;
        }
        Texture2D tex = new Texture2D(skinWidth, skinHeight);
        tex.LoadImage(skinData);
        Material mat = new Material(Shader.Find("Diffuse"));
        mat.mainTexture = tex;
        return mat;
    }

    public SkinEntity FindCustomSkin(string skinName)
    {
        foreach (SkinEntity entity in myCustomSkinEntityList)
        {
            if (entity.name == skinName)
            {
                return entity;
            }
        }
        return null;
    }

    // Writes the list and every texture (after the editor has changed one, call it again).
    public void SaveCustomSkins()
    {
        string names = string.Empty;
        foreach (SkinEntity entity in myCustomSkinEntityList)
        {
            names += entity.name + ";";
            PlayerPrefs.SetString(skinDataKey + entity.name, Convert.ToBase64String(entity.tex.EncodeToPNG()));
        }
        PlayerPrefs.SetString(skinNamesKey, names);
    }

    private void LoadCustomSkins()
    {
        myCustomSkinEntityList.Clear();
        foreach (string skinName in PlayerPrefs.GetString(skinNamesKey, string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            SkinEntity entity = new SkinEntity();
            entity.name = skinName;
            entity.tex = new Texture2D(skinWidth, skinHeight);
            entity.tex.name = skinName;
            entity.tex.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(skinDataKey + skinName, string.Empty)));
            myCustomSkinEntityList.Add(entity);
        }
    }
}
