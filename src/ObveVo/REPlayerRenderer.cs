using System;
using UnityEngine;

namespace ObveVo
{
    // Dresses the voxel character: a system skin from its head/body/hand materials (Resources "Materials/<name>"),
    // a custom skin from its texture, and the armour (Resources "Materials/Armors/<name>"); plays REAnimators on the
    // bones and reports the end of each one-shot animation.
    public class REPlayerRenderer : MonoBehaviour
    {
        public event Action<AnimatorType> OnAnimationFinished;

        public Renderer headRenderer;
        public Renderer bodyRenderer;
        public Renderer[] handRenderers = new Renderer[0];
        public Renderer armorRenderer;
        public Transform[] bones = new Transform[(int)BoneType.Length];

        public string skinName = string.Empty;
        public string armorName = string.Empty;
        public Texture2D skinTexture;
        public Material headMaterial;
        public Material bodyMaterial;
        public Material handMaterial;
        public Material armorMaterial;
        public bool isSkinEditor;

        private REAnimator curAnimator;
        private float animTime;

        public void InitStorePlayer(string skin, string armor)
        {
            isSkinEditor = false;
            Dress(skin, armor);
        }

        public void InitSkinEditorPlayer(string skin, string armor)
        {
            isSkinEditor = true;
            Dress(skin, armor);
        }

        // A custom skin: one texture over head, body and hands.
        public void ChangeSkinByTexture(Texture2D tex)
        {
            skinTexture = tex;
            Material mat = new Material(Shader.Find("Diffuse"));
            mat.mainTexture = tex;
            ChangeSkinByMaterial(mat);
        }

        // One material over head, body and hands; null (no custom skin was sent) keeps the current skin.
        public void ChangeSkinByMaterial(Material mat)
        {
            if (mat == null)
            {
                return;
            }
            headMaterial = mat;
            bodyMaterial = mat;
            handMaterial = mat;
            ApplyMaterials();
        }

        // An empty skin keeps the current one. System skins take GameDataKit's material names; the role skins
        // (Skin_Cop, Skin_Spy) follow the same pattern, <skin>_1 for the head and <skin>_2 for body and hands.
        private void Dress(string skin, string armor)
        {
            SkinEntity custom = SkinManager.mInstance == null ? null : SkinManager.mInstance.FindCustomSkin(skin);
            if (custom != null)
            {
                ChangeSkinByTexture(custom.tex);
                skinName = skin;
            }
            else if (skin != string.Empty)
            {
                string head = skin + "_1";
                string body = skin + "_2";
                string hand = skin + "_2";
                if (Array.IndexOf(GameDataKit.allSystemSkinNameList, skin) >= 0)
                {
                    GSkinItemInfo info = GameDataKit.GetSkinItemInfoByName(skin);
                    head = info.mHeadMaterialName;
                    body = info.mBodyMaterialName;
                    hand = info.mHandMaterialName;
                }
                skinName = skin;
                skinTexture = null;
                headMaterial = Resources.Load("Materials/" + head, typeof(Material)) as Material;
                bodyMaterial = Resources.Load("Materials/" + body, typeof(Material)) as Material;
                handMaterial = Resources.Load("Materials/" + hand, typeof(Material)) as Material;
                ApplyMaterials();
            }

            armorName = armor;
            armorMaterial = armor == string.Empty ? null : Resources.Load("Materials/Armors/" + armor, typeof(Material)) as Material;
            if (armorRenderer != null)
            {
                armorRenderer.gameObject.SetActive(armorMaterial != null);
                if (armorMaterial != null)
                {
                    armorRenderer.sharedMaterial = armorMaterial;
                }
            }
        }

        private void ApplyMaterials()
        {
            if (headRenderer != null)
            {
                headRenderer.sharedMaterial = headMaterial;
            }
            if (bodyRenderer != null)
            {
                bodyRenderer.sharedMaterial = bodyMaterial;
            }
            foreach (Renderer hand in handRenderers)
            {
                if (hand != null)
                {
                    hand.sharedMaterial = handMaterial;
                }
            }
        }

        // Plays an animation from its start. One with a time above zero ends after that many seconds and is
        // reported through OnAnimationFinished; one with time 0 runs until another replaces it.
        public void PlayAnimator(REAnimator animator)
        {
            curAnimator = animator;
            animTime = 0;
        }

        void Update()
        {
            if (curAnimator == null)
            {
                return;
            }
            animTime += Time.deltaTime;
            for (int i = 0; i < (int)BoneType.Length && i < bones.Length; i++)
            {
                if (bones[i] == null || curAnimator.ignoredCurve[i])
                {
                    continue;
                }
                if (curAnimator.curve != null && curAnimator.curve[i] != null)
                {
                    bones[i].localEulerAngles = curAnimator.curve[i].Evaluate(animTime);
                }
                if (curAnimator.pCurve != null && curAnimator.pCurve[i] != null)
                {
                    bones[i].localPosition = curAnimator.pCurve[i].Evaluate(animTime);
                }
            }
            if (curAnimator.time > 0 && animTime >= curAnimator.time)
            {
                AnimatorType type = curAnimator.type;
                curAnimator = null;
                if (OnAnimationFinished != null)
                {
                    OnAnimationFinished(type);
                }
            }
        }
    }
}
