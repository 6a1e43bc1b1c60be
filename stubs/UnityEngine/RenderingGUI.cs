// Stand-in for Unity's immediate-mode and legacy GUI: GUI, GUIElement, GUIText, TextAlignment, TextAnchor. Nothing is drawn.
namespace UnityEngine
{
    public enum TextAlignment { Left, Center, Right }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class GUI
    {
        // No immediate-mode GUI is drawn here, so no such button is ever clicked.
        public static bool Button(Rect position, string text) { return false; }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
    }
}
