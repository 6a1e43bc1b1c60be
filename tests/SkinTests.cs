/*
 * Tests the store's skin page, the skin editor scene, the voxel item renderer and keyframe curves
 * by calling the game's singletons directly. Skins saves a number of custom skin names and the
 * skin-master flag through the callback that PurchaseTests.Home takes, opens the shop, and returns
 * the store's skin manager. Each test then presses that manager's button handlers. Preview reads
 * the shop character's renderer, so checks on what the character wears go through it. Scene
 * changes are checked only after Host.Frames has advanced the loop.
 */
using System;
using System.IO;
using System.Linq;
using ObveVo;
using StbImageWriteSharp;
using UnityEngine;
using Xunit;

// Issue 5: custom skins, the skin editor scene, the character and item previews, the voxel item mesh and keyframe curves.
public class SkinTests
{
    /// <summary>
    /// Every saved name ends in a semicolon. With customSkins = 2 the stored string is
    /// "Custom_1;Custom_2;", and with the default of zero it is empty.
    /// </summary>
    static UISkinManagerInStore Skins(int customSkins = 0, bool skinMaster = false)
    {
        PurchaseTests.Home(() =>
        {
            PlayerPrefs.SetString("CustomSkinNames", string.Concat(Enumerable.Range(1, customSkins).Select(i => "Custom_" + i + ";")));
            UserdataController.SetSkinMasterEnableStaus(skinMaster);
        });
        UIHomeDirector.mInstance.ToShopView();
        return UISkinManagerInStore.mInstance;
    }

    /// <summary>
    /// The property reads the singleton on each access, so it follows whatever renderer the shop
    /// holds at that moment.
    /// </summary>
    static REPlayerRenderer Preview => UIShopCharacter.mInstance.pRenderer;

    [Fact]
    public void ThePreviewWearsTheChosenSystemSkinsMaterialsOrTheCustomSkinsTexture()
    {
        var sk = Skins(1);
        // One step right from the starting skin reaches Skin_2. All three material names must then
        // match its item info; for the hands, only the renderer at index 1 is checked.
        sk.OnShopSkinRight();
        var info = GameDataKit.GetSkinItemInfoByName("Skin_2");
        Assert.Equal((info.mHeadMaterialName, info.mBodyMaterialName, info.mHandMaterialName),
            (Preview.headRenderer.sharedMaterial.name, Preview.bodyRenderer.sharedMaterial.name, Preview.handRenderers[1].sharedMaterial.name));
        // Two steps left from Skin_2 reach the only custom skin. Assert.Same needs the entity's
        // own texture object to be on the head material.
        sk.OnShopSkinLeft(); sk.OnShopSkinLeft();
        Assert.Same(SkinManager.mInstance.myCustomSkinEntityList[0].tex, Preview.headRenderer.sharedMaterial.mainTexture);
    }

    [Fact]
    public void CreatingACustomSkinOpensTheEditorOnANewSkinUpToThirty()
    {
        // There are three cases. A skin master with no custom skins enters the editor on a new
        // Custom_1. A skin master with 30 skins gets a tip and stays home. A player without the
        // flag first sees the quick-purchase offer, and "buy later" still opens the editor.
        var sk = Skins(skinMaster: true);
        sk.CustomSkinrBtnPressed();
        // Frames must run before the scene switch shows up in loadedLevelName.
        Host.Frames(0.1f);
        Assert.Equal("SkinEditorScene", Application.loadedLevelName);
        Assert.Equal("Custom_1", SkinManager.mInstance.curEditSkinEntity.name);
        Assert.Equal("Custom_1;", PlayerPrefs.GetString("CustomSkinNames"));
        Assert.NotNull(TestGame.Find<CharacterManagerSkinEditor>());

        sk = Skins(30, skinMaster: true);
        sk.CustomSkinrBtnPressed();
        Assert.Equal("You need delete some custom skins first.", UIHomeDirector.mInstance.tips_generalIntroT.text);
        Host.Frames(0.1f);
        Assert.Equal("UIHome", Application.loadedLevelName);

        sk = Skins();
        sk.CustomSkinrBtnPressed();
        Assert.True(sk.skinMasterQuickPurchaseNode.activeSelf);
        sk.BuyLaterBtnPressed();
        Host.Frames(0.1f);
        Assert.Equal("SkinEditorScene", Application.loadedLevelName);
    }

    [Fact]
    public void EditingACustomSkinOpensTheEditorAndBackLandsOnTheSkinTab()
    {
        // With two custom skins, one step left lands on Custom_2, the entry the editor must then
        // open.
        var sk = Skins(2);
        sk.OnShopSkinLeft();
        sk.EditBtnPressed();
        Host.Frames(0.1f);
        Assert.Equal("Custom_2", SkinManager.mInstance.curEditSkinEntity.name);
        Host.Exec("click Canvas(SkinEditor)/Button(Back)");
        // Three seconds of frames cover leaving the editor scene. Back home, the skin tab's toggle
        // and its node must both be active again.
        Host.Frames(3);
        Assert.Equal("UIHome", Application.loadedLevelName);
        Assert.True(UISkinManagerInStore.mInstance.skinToggle.isOn);
        Assert.True(Host.Find("Canvas(Shop)/Node(Skin)").activeInHierarchy);
    }

    [Fact]
    public void DeletingTheCustomSkinInUseFallsBackToSkinZero()
    {
        var sk = Skins(2, skinMaster: true);
        // Two steps left over the two custom skins reach Custom_1, which is then equipped.
        sk.OnShopSkinLeft(); sk.OnShopSkinLeft();
        sk.OnShopSkinEquipBtnPressed();
        Assert.Equal("Custom_1", UserdataController.GetCurSkinName());
        Assert.Same(SkinManager.mInstance.myCustomSkinEntityList[0], SkinManager.mInstance.myCharacterSkinEntity);
        sk.DeleteBtnPressed();
        // Delete only asks first: the skin is still listed until the tip's general button confirms
        // it.
        Assert.Equal("Custom_1", SkinManager.mInstance.myCustomSkinEntityList[0].name);
        UIHomeDirector.mInstance.tips_generalButtonBtn.onClick.Invoke();
        Assert.Equal(new[] { "Custom_2" }, SkinManager.mInstance.myCustomSkinEntityList.Select(s => s.name));
        Assert.Equal("Custom_2;", PlayerPrefs.GetString("CustomSkinNames"));
        // Once the skin in use is deleted, both the saved current name and the character's entity
        // fall back to Skin_1.
        Assert.Equal(("Skin_1", "Skin_1"), (UserdataController.GetCurSkinName(), SkinManager.mInstance.myCharacterSkinEntity.name));
        // One step right now shows the first shop skin, which must already be marked as equipped.
        sk.OnShopSkinRight();
        Assert.Equal(GameDataKit.GetShopSkinList()[0].intro, sk.skinNameText.text);
        Assert.True(sk.equipStatusImg.gameObject.activeSelf);
    }

    [Fact]
    public void EditorAndBagPreviewsDressTheCharacterAndBuildTheHeldItem()
    {
        Skins(1);
        SkinManager.mInstance.LoadEditorForExistSkin("Custom_1");
        Host.Frames(0.1f);
        var editor = CharacterManagerSkinEditor.mInstance;
        // The call takes a skin name, an armour material name and a held item name. A custom skin
        // puts its texture on the renderer in editor mode, and the item is built as a mesh.
        editor.RefreshCharacter("Custom_1", "Plate Mail", "Sword");
        Assert.True(editor.pRenderer.isSkinEditor);
        Assert.Same(SkinManager.mInstance.myCustomSkinEntityList[0].tex, editor.pRenderer.skinTexture);
        Assert.True(editor.pRenderer.armorRenderer.gameObject.activeSelf);
        Assert.Equal("Plate Mail", editor.pRenderer.armorRenderer.sharedMaterial.name);
        Assert.Equal(("Sword", 8), (editor.iRenderer.m_ItemName, editor.iRenderer.itemObj.gameObject.layer));
        Assert.NotNull(editor.iRenderer.itemObj.GetComponent<MeshFilter>());
        // A system skin name switches to that skin's materials, and empty armour and item names
        // hide the armour renderer.
        editor.RefreshCharacter("Skin_3", "", "");
        Assert.Equal(GameDataKit.GetSkinItemInfoByName("Skin_3").mBodyMaterialName, editor.pRenderer.bodyRenderer.sharedMaterial.name);
        Assert.False(editor.pRenderer.armorRenderer.gameObject.activeSelf);
    }

    // A 3x2 item: bottom row X X ., top row X . X (PNG rows run top first).
    static byte[] ItemPng()
    {
        // o and t are the alpha bytes. The 24 bytes hold the 3 x 2 = 6 pixels at four bytes each.
        byte o = 255, t = 0;
        byte[] px = { 9, 9, 9, o, 0, 0, 0, t, 9, 9, 9, o, 9, 9, 9, o, 9, 9, 9, o, 0, 0, 0, t };
        var ms = new MemoryStream();
        // StbImageWriteSharp encodes the raw RGBA buffer as a PNG into the stream, and ToArray
        // returns the bytes written.
        new ImageWriter().WritePng(px, 3, 2, ColorComponents.RedGreenBlueAlpha, ms);
        return ms.ToArray();
    }

    [Fact]
    public void AVoxelItemHasACubePerOpaquePixelWithSidesOnlyAtEdges()
    {
        TestGame.Start("SkinEditorScene");
        var ir = CharacterManagerSkinEditor.mInstance.iRenderer;
        ir.RenderItemForNetworkPlayer("Pick", ItemPng(), 3, 2);
        var mesh = ir.itemObj.GetComponent<MeshFilter>().mesh;
        // 4 cubes: front and back each (8), sides: (0,0) 2, (1,0) 3, (0,1) 3, (2,1) 4
        Assert.Equal((20 * 4, 20 * 6), (mesh.vertices.Length, mesh.triangles.Length));
        // 0.09 * 16 / 3 = 0.48 for x and y, with depth kept at 0.09.
        Assert.Equal(new Vector3(0.09f * 16 / 3, 0.09f * 16 / 3, 0.09f), ir.itemObj.localScale);
        // Assert.Same checks that the renderer's material shows the renderer's own texture object.
        Assert.Same(ir.m_Texture, ir.itemObj.GetComponent<MeshRenderer>().material.mainTexture);

        REItemRenderer.CreateDroppedItem("Sword", new Vector3(1, 2, 3));
        var dropped = GameObject.Find("Sword");
        // The dropped item is found by its item name and takes the given position and a uniform
        // scale of 0.0378.
        Assert.Equal((new Vector3(1, 2, 3), new Vector3(0.0378f, 0.0378f, 0.0378f)), (dropped.transform.position, dropped.transform.localScale));
        float yaw = dropped.transform.localEulerAngles.y;
        Host.Frames(0.5f);
        // Half a second of frames must change its yaw, so it keeps turning on its own.
        Assert.NotEqual(yaw, dropped.transform.localEulerAngles.y);

        // The mirrored arrow takes its name from the item name: "Bow_2" gives a child named
        // "Arrow_2".
        ir.m_ItemName = "Bow_2";
        ir.CreateArrowMirror();
        var arrow = ir.itemObj.Find("Arrow_2");
        Assert.True(arrow.GetComponent<Arrow>().isMirror);
        Assert.Equal(new Vector3(15, 15, 0), arrow.localPosition);
        Assert.Equal(90f, arrow.localEulerAngles.z, 3);
    }

    [Fact]
    public void CurvesInterpolateLinearlyBetweenKeysAndLoopWhenEnabled()
    {
        // Keys sit at times 0, 1 and 3. At 0.5 the value is halfway from 0 to 10, so 5. At 1.5 it
        // is a quarter of the way from key 1 to key 3, so y = 20 * 0.25 = 5. At 4, past the last
        // key, it holds the last key's value.
        var curve = new REAnimationCurve(new REKeyframe(0, Vector3.zero), new REKeyframe(1, new Vector3(10, 0, 0)), new REKeyframe(3, new Vector3(10, 20, 0)));
        Assert.Equal(new Vector3(10, 0, 0), curve.Evaluate(1));
        Assert.Equal(new Vector3(5, 0, 0), curve.Evaluate(0.5f));
        Assert.Equal(new Vector3(10, 5, 0), curve.Evaluate(1.5f));
        Assert.Equal(new Vector3(10, 20, 0), curve.Evaluate(4));
        // With looping on, 3.5 gives the same value as 0.5, (5, 0, 0). With looping off again, it
        // clamps to the last key.
        curve.EnableLoop();
        Assert.Equal(new Vector3(5, 0, 0), curve.Evaluate(3.5f));
        curve.DisableLoop();
        Assert.Equal(new Vector3(10, 20, 0), curve.Evaluate(3.5f));
    }
}
