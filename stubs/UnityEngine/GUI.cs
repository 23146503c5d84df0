// Engine stand-in (UnityEngine API, headless): immediate-mode GUI that records the controls drawn and answers button clicks.
using System.Collections.Generic;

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

    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public class GUIStyle
    {
        public string name = string.Empty;
        public TextAnchor alignment;
        public bool wordWrap;

        public GUIStyle()
        {
        }

        /// <summary>
        /// The custom style of that name in the current skin, else a new style of that name.
        /// </summary>
        public static implicit operator GUIStyle(string styleName)
        {
            if (GUI.skin != null)
            {
                foreach (GUIStyle style in GUI.skin.customStyles)
                {
                    if (style != null && style.name == styleName)
                    {
                        return style;
                    }
                }
            }
            GUIStyle created = new GUIStyle();
            created.name = styleName;
            return created;
        }

        public override string ToString()
        {
            return "GUIStyle '" + name + "'";
        }
    }

    /// <summary>
    /// Draws nothing: each control is recorded in drawn with its rect on the screen. Groups shift
    /// the controls inside them by their x, y.
    /// </summary>
    public static class GUI
    {
        /// <summary>
        /// A control drawn: its rect on the screen (top-left origin), style name ("" for none),
        /// text, and whether it is a button.
        /// </summary>
        public class Control
        {
            public Rect rect;
            public string style;
            public string text;
            public bool isButton;
        }

        /// <summary>
        /// The controls of the last frame; Host.Frame starts a new list before OnGUI.
        /// </summary>
        public static List<Control> drawn = new List<Control>();

        internal static bool hasClick;
        internal static Vector2 clickPoint;

        private static List<Vector2> groups = new List<Vector2>();
        private static bool clickTaken;
        private static GUISkin currentSkin;
        private static Color currentColor = Color.white;

        public static GUISkin skin
        {
            get { return currentSkin; }
            set { currentSkin = value; }
        }

        public static Color color
        {
            get { return currentColor; }
            set { currentColor = value; }
        }

        /// <summary>
        /// True when this frame's click falls in it and no button drawn before took the click.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Rect absolute = record(position, text, style, true);
            if (hasClick && !clickTaken && absolute.Contains(clickPoint))
            {
                clickTaken = true;
                return true;
            }
            return false;
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, text, null);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            record(position, text, style, false);
        }

        public static void Label(Rect position, string text)
        {
            record(position, text, null, false);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            record(position, text, style, false);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            record(position, string.Empty, null, false);
        }

        public static void BeginGroup(Rect position)
        {
            Vector2 offset = groups.Count == 0 ? Vector2.zero : groups[groups.Count - 1];
            groups.Add(offset + new Vector2(position.x, position.y));
        }

        /// <summary>
        /// The group's background is recorded like a label.
        /// </summary>
        public static void BeginGroup(Rect position, string text, GUIStyle style)
        {
            record(position, text, style, false);
            BeginGroup(position);
        }

        public static void EndGroup()
        {
            groups.RemoveAt(groups.Count - 1);
        }

        /// <summary>
        /// Clears the groups and sets the click for a new frame's OnGUI.
        /// </summary>
        internal static void beginFrame(bool click, Vector2 point)
        {
            drawn = new List<Control>();
            groups.Clear();
            hasClick = click;
            clickPoint = point;
            clickTaken = false;
        }

        internal static void reset()
        {
            drawn = new List<Control>();
            groups.Clear();
            hasClick = false;
            clickTaken = false;
            currentSkin = null;
            currentColor = Color.white;
        }

        private static Rect record(Rect position, string text, GUIStyle style, bool isButton)
        {
            Rect absolute = position;
            if (groups.Count > 0)
            {
                absolute.x += groups[groups.Count - 1].x;
                absolute.y += groups[groups.Count - 1].y;
            }
            Control control = new Control();
            control.rect = absolute;
            control.style = style == null ? string.Empty : style.name;
            control.text = text ?? string.Empty;
            control.isButton = isButton;
            drawn.Add(control);
            return absolute;
        }
    }
}
