// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent): nothing is drawn and there is no input,
// so a control hands back the value it was given; the text that labels and boxes draw in a frame's OnGUI is kept
// (Host.GUIText); styles keep what is set on them.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void Box(Rect position, string text)
        {
            Host.DrawGUIText(text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Host.DrawGUIText(text);
        }
    }

    public static class GUILayout
    {
        public static void BeginVertical()
        {
        }

        public static void BeginVertical(string style)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        // No GUI is drawn here, so the toggle is never clicked.
        public static bool Toggle(bool value, string text)
        {
            return value;
        }

        public static void FlexibleSpace()
        {
        }

        public static void Label(string text)
        {
            Host.DrawGUIText(text);
        }

        public static int SelectionGrid(int selected, string[] texts, int xCount)
        {
            return selected;
        }
    }

    public class GUIContent
    {
        public string text;
    }

    public class RectOffset
    {
        public int left;
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public RectOffset padding = new RectOffset();
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        // Without a font, a character is taken as half the font size wide and a line as the font size high.
        public Vector2 CalcSize(GUIContent content)
        {
            int length = content.text == null ? 0 : content.text.Length;
            return new Vector2(padding.left + length * fontSize * 0.5f, fontSize);
        }
    }
}
