// Stand-in for Unity's immediate-mode and legacy GUI: GUI, GUIElement, GUIText, TextAlignment, TextAnchor. Nothing is drawn:
// OnGUI runs once a frame, GUI.Button lists its label and answers true in the frame after the host pressed that label.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAlignment { Left, Center, Right }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public static class GUI
    {
        public static readonly List<string> shown = new List<string>();
        public static string pressed;

        public static bool Button(Rect position, string text)
        {
            shown.Add(text);
            return pressed == text;
        }
    }

    public class GUIElement : Behaviour { }

    public class GUIText : GUIElement
    {
        public string text { get; set; } = "";
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
    }
}
