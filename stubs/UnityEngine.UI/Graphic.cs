// Stand-in for uGUI's graphics: UnityEngine.EventSystems.UIBehaviour and UnityEngine.UI.Graphic, MaskableGraphic, Text, Image.
// They keep what the code sets (colour, text, sprite, fill) and draw nothing.
using System.Collections;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UnityEngine.EventSystems.UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        int fade;

        public CanvasRenderer canvasRenderer
        {
            get { var c = GetComponent<CanvasRenderer>(); return c != null ? c : gameObject.AddComponent<CanvasRenderer>(); }
        }

        // Fades the canvas alpha (not color) to alpha over duration seconds, as Unity does; the alpha reached stays.
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            int id = ++fade;
            if (duration <= 0 || !IsActive()) canvasRenderer.SetAlpha(alpha);
            else StartCoroutine(Fade(id, canvasRenderer.GetAlpha(), alpha, duration));
        }

        IEnumerator Fade(int id, float from, float to, float duration)
        {
            for (float t = 0; id == fade && t < duration; )
            {
                yield return null;
                t += Time.deltaTime;
                if (id == fade) canvasRenderer.SetAlpha(t >= duration ? to : from + (to - from) * t / duration);
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        float fill = 1;
        public float fillAmount { get { return fill; } set { fill = value < 0 ? 0 : value > 1 ? 1 : value; } }
    }
}
