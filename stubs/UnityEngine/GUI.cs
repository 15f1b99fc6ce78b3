// Stand-in for the Unity engine's immediate-mode GUI and editor drawing (UnityEngine.GUI, GUILayout,
// GUILayoutOption, GUISkin, GUIStyle, GUIStyleState, FontStyle, Gizmos): inert. Nothing is drawn, no
// button is ever pressed (OnGUI is not called here); styles keep their settings.
namespace UnityEngine
{
    /// <summary>
    /// GUI and gizmo calls do nothing: nothing is laid out or drawn, and skins and styles only hold
    /// their values.
    /// </summary>
    public static class GUI
    {
        static readonly GUISkin defaultSkin = new GUISkin();

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { return defaultSkin; }
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            // This is always false here; in Unity it is true in the OnGUI pass in which the button
            // is clicked.
            return false;
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void FlexibleSpace()
        {
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; } = new GUIStyle();
        public GUIStyle button { get; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            normal.textColor = other.normal.textColor;
        }

        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public enum FontStyle
    {
        Normal,
        Bold
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawGUITexture(Rect screenRect, Texture texture)
        {
        }
    }
}
