// Engine stand-in (UnityEngine API, headless): immediate-mode GUI that records the controls drawn and answers button clicks.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public class GUIStyle
    {
        public string name = string.Empty;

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
    /// Draws nothing: each control is recorded in drawn with the part of its rect that shows on
    /// the screen. Groups shift the controls inside them by their x, y and clip them to their rect.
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

        private static List<Vector2> origins = new List<Vector2>();
        private static List<Rect> clips = new List<Rect>();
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
            Rect shown = record(position, text, style, true);
            if (hasClick && !clickTaken && shown.Contains(clickPoint))
            {
                clickTaken = true;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            record(position, text, style, false);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
            record(position, string.Empty, null, false);
        }

        /// <summary>
        /// Each group is kept as its origin on the screen and its rect clipped to the group around
        /// it.
        /// </summary>
        public static void BeginGroup(Rect position)
        {
            Rect onScreen = screenRect(position);
            origins.Add(new Vector2(onScreen.x, onScreen.y));
            clips.Add(clip(onScreen, currentClip()));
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
            origins.RemoveAt(origins.Count - 1);
            clips.RemoveAt(clips.Count - 1);
        }

        /// <summary>
        /// Clears the groups and sets the click for a new frame's OnGUI.
        /// </summary>
        internal static void beginFrame(bool click, Vector2 point)
        {
            drawn = new List<Control>();
            origins.Clear();
            clips.Clear();
            hasClick = click;
            clickPoint = point;
            clickTaken = false;
        }

        internal static void reset()
        {
            beginFrame(false, Vector2.zero);
            currentSkin = null;
            currentColor = Color.white;
        }

        /// <summary>
        /// Records the control with the part of its rect that shows; one that shows nowhere is not
        /// recorded and gets an empty rect.
        /// </summary>
        private static Rect record(Rect position, string text, GUIStyle style, bool isButton)
        {
            Rect shown = clip(screenRect(position), currentClip());
            if (shown.width <= 0 || shown.height <= 0)
            {
                return new Rect(0, 0, 0, 0);
            }
            Control control = new Control();
            control.rect = shown;
            control.style = style == null ? string.Empty : style.name;
            control.text = text ?? string.Empty;
            control.isButton = isButton;
            drawn.Add(control);
            return shown;
        }

        /// <summary>
        /// The rect of the innermost group, or the whole screen outside groups.
        /// </summary>
        private static Rect currentClip()
        {
            return clips.Count == 0 ? new Rect(0, 0, Screen.width, Screen.height) : clips[clips.Count - 1];
        }

        private static Rect screenRect(Rect position)
        {
            Vector2 origin = origins.Count == 0 ? Vector2.zero : origins[origins.Count - 1];
            return new Rect(origin.x + position.x, origin.y + position.y, position.width, position.height);
        }

        private static Rect clip(Rect rect, Rect within)
        {
            float x = Mathf.Max(rect.x, within.x);
            float y = Mathf.Max(rect.y, within.y);
            return new Rect(x, y, Mathf.Max(0, Mathf.Min(rect.xMax, within.xMax) - x), Mathf.Max(0, Mathf.Min(rect.yMax, within.yMax) - y));
        }
    }
}
