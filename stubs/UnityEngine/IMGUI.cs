// Stand-in for the Unity engine: immediate-mode GUI (draws nothing; clicks and typing come from the host's script).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static GUISkin s_Skin;
        public static GUISkin skin { get => s_Skin ?? IMGUIHost.DefaultSkin; set => s_Skin = value; }
        public static Color color { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static int depth { get; set; }
        public static bool changed { get; set; }
        public static string tooltip { get; set; } = "";

        public static void Label(Rect position, string text) => Label(position, new GUIContent(text), null);
        public static void Label(Rect position, Texture image) => Label(position, new GUIContent(image), null);
        public static void Label(Rect position, string text, GUIStyle style) => Label(position, new GUIContent(text), style);
        public static void Label(Rect position, Texture image, GUIStyle style) => Label(position, new GUIContent(image), style);
        /// <summary>
        /// Only reports the control to the host. The style is ignored and nothing is drawn, whereas
        /// Unity renders the content with the given style.
        /// </summary>
        public static void Label(Rect position, GUIContent content, GUIStyle style) => IMGUIHost.Control("Label", position, content, false);

        public static void Box(Rect position, string text) => IMGUIHost.Control("Box", position, new GUIContent(text), false);
        /// <summary>
        /// The style argument is ignored here, unlike Unity, which draws the box with it.
        /// </summary>
        public static void Box(Rect position, string text, GUIStyle style) => IMGUIHost.Control("Box", position, new GUIContent(text), false);

        public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), null);
        public static bool Button(Rect position, Texture image) => Button(position, new GUIContent(image), null);
        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
        public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, new GUIContent(image), style);
        /// <summary>
        /// Returns true for a scripted click that matches the text, the image name or the tooltip,
        /// and for a mouse release inside the rect. Unity counts a click only when the mouse is
        /// both pressed and released over the button.
        /// </summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => IMGUIHost.Control("Button", position, content, true);

        // A scripted click counts as one press: true in one pass only.
        public static bool RepeatButton(Rect position, string text) => IMGUIHost.Control("RepeatButton", position, new GUIContent(text), true);
        public static bool RepeatButton(Rect position, Texture image, GUIStyle style) => IMGUIHost.Control("RepeatButton", position, new GUIContent(image), true);

        /// <summary>
        /// Only a scripted click on a cell's text changes the selection. Mouse presses and the
        /// style are ignored, unlike Unity, where clicking a cell selects it.
        /// </summary>
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            int hit = IMGUIHost.Grid(position, texts ?? new string[0], xCount);
            if (hit >= 0 && hit != selected) { changed = true; return hit; }
            return selected;
        }

        /// <summary>
        /// The returned text changes only through a scripted Type whose index matches this field's
        /// drawing order. Keystrokes are ignored, unlike Unity, where a focused field takes
        /// keyboard input. maxLength trims only the scripted text.
        /// </summary>
        public static string TextField(Rect position, string text) => IMGUIHost.Field("TextField", position, text, -1, false);
        public static string TextField(Rect position, string text, int maxLength) => IMGUIHost.Field("TextField", position, text, maxLength, false);
        public static string TextField(Rect position, string text, GUIStyle style) => IMGUIHost.Field("TextField", position, text, -1, false);
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => IMGUIHost.Field("TextField", position, text, maxLength, false);
        /// <summary>
        /// maskChar is ignored, and the trace always masks with '*'. Unity shows the given
        /// character instead.
        /// </summary>
        public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) => IMGUIHost.Field("PasswordField", position, password, -1, true);
        public static string TextArea(Rect position, string text) => IMGUIHost.Field("TextArea", position, text, -1, false);

        /// <summary>
        /// Always returns value unchanged, and leftValue and rightValue go unused. Unity's slider
        /// moves when the mouse drags it.
        /// </summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            IMGUIHost.Control("HorizontalSlider", position, new GUIContent(value.ToString(System.Globalization.CultureInfo.InvariantCulture)), false);
            return value;
        }

        public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
        {
            IMGUIHost.Control("HorizontalScrollbar", position, new GUIContent(value.ToString(System.Globalization.CultureInfo.InvariantCulture)), false);
            // A press on the bar centres the thumb under the mouse (Unity without page scrolling).
            if (Event.current.type != EventType.MouseDown || !position.Contains(Event.current.mousePosition)) return value;
            Event.current.Use();
            changed = true;
            float v = leftValue + (Event.current.mousePosition.x - position.x) / position.width * (rightValue - leftValue) - size / 2f;
            return Mathf.Clamp(v, Math.Min(leftValue, rightValue - size), Math.Max(leftValue, rightValue - size));
        }

        /// <summary>
        /// scaleMode and alphaBlend are ignored and nothing is drawn. Unity uses them to fit and
        /// blend the texture.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true)
            => IMGUIHost.Control("Texture", position, new GUIContent(image), false);

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            IMGUIHost.Control("ScrollView", position, new GUIContent(""), false);
            // Unity clamps the scroll to the content that overflows the view.
            scrollPosition = new Vector2(Mathf.Clamp(scrollPosition.x, 0f, Mathf.Max(0f, viewRect.width - position.width)), Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, viewRect.height - position.height)));
            // Content at viewRect's corner shows at position's corner, shifted by the scroll.
            IMGUIHost.PushOffset(position.x - viewRect.x - scrollPosition.x, position.y - viewRect.y - scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView() => IMGUIHost.PopOffset();

        public static void SetNextControlName(string name) => IMGUIHost.NextControlName = name;
        public static void FocusControl(string name) => IMGUIHost.FocusedName = name ?? "";
        public static string GetNameOfFocusedControl() => IMGUIHost.FocusedName;
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            // Translate(pivot) * RotateZ(angle) * Translate(-pivot), applied before the current matrix.
            float c = (float)Math.Cos(angle * Math.PI / 180), s = (float)Math.Sin(angle * Math.PI / 180);
            Matrix4x4 m = Matrix4x4.identity;
            m.m00 = c; m.m01 = -s; m.m10 = s; m.m11 = c;
            m.m03 = pivotPoint.x - c * pivotPoint.x + s * pivotPoint.y;
            m.m13 = pivotPoint.y - s * pivotPoint.x - c * pivotPoint.y;
            GUI.matrix = m * GUI.matrix;
        }
    }

    public class GUIContent
    {
        public string text { get; set; } = "";
        public Texture image { get; set; }
        public string tooltip { get; set; } = "";

        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
        public GUIContent(string text, string tooltip) { this.text = text ?? ""; this.tooltip = tooltip ?? ""; }
        public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip ?? ""; }
        public GUIContent(string text, Texture image, string tooltip) { this.text = text ?? ""; this.image = image; this.tooltip = tooltip ?? ""; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
        public int horizontal => left + right;
        public int vertical => top + bottom;

        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public ImagePosition imagePosition { get; set; }
        public Vector2 contentOffset { get; set; }
        public float fixedWidth { get; set; }
        public bool stretchWidth { get; set; } = true;
        public bool stretchHeight { get; set; }

        public GUIStyle() { }

        // fontSize 0 means the default size, as in Unity.
        int Size => fontSize == 0 ? 13 : Math.Max(fontSize, 1);
        /// <summary>
        /// Text is measured from character counts rather than real glyphs. Each character is 0.55
        /// of the size wide and each line is 1.2 of the size high, and font and fontStyle are
        /// ignored. At the default size 13, that gives 7.15 per character and 15.6 per line. Unity
        /// instead measures the font's actual glyphs.
        /// </summary>
        float lineHeight => Size * 1.2f;
        float CharWidth => Size * 0.55f;

        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = TextOf(content).Split('\n');
            float tw = 0;
            foreach (string l in lines) tw = Math.Max(tw, l.Length * CharWidth);
            // Empty text still takes one line, unless the style shows only the image.
            float th = imagePosition == ImagePosition.ImageOnly && content?.image != null ? 0 : lines.Length * lineHeight;
            Vector2 s = Combine(content, tw, th);
            return new Vector2(fixedWidth > 0 ? fixedWidth : s.x + padding.horizontal, s.y + padding.vertical);
        }

        public float CalcHeight(GUIContent content, float width)
        {
            string text = TextOf(content);
            Texture img = imagePosition == ImagePosition.TextOnly ? null : content?.image;
            float avail = width - padding.horizontal;
            if (img != null && imagePosition == ImagePosition.ImageLeft) avail -= img.width;
            int lines = 0;
            if (!(imagePosition == ImagePosition.ImageOnly && img != null))
                foreach (string para in text.Split('\n'))
                    lines += wordWrap ? WrappedLines(para, avail) : 1;
            return Combine(content, 0, lines * lineHeight).y + padding.vertical;
        }

        string TextOf(GUIContent c) => imagePosition == ImagePosition.ImageOnly ? "" : c?.text ?? "";

        Vector2 Combine(GUIContent c, float tw, float th)
        {
            Texture img = imagePosition == ImagePosition.TextOnly ? null : c?.image;
            if (img == null) return new Vector2(tw, th);
            if (imagePosition == ImagePosition.ImageAbove) return new Vector2(Math.Max(tw, img.width), th + img.height);
            return new Vector2(tw + img.width, Math.Max(th, img.height));
        }

        /// <summary>
        /// Lines break at spaces by character count, and an overlong word is cut into pieces of
        /// maxChars. For example, with maxChars 10, a 12-letter word takes 2 lines.
        /// </summary>
        int WrappedLines(string para, float avail)
        {
            int maxChars = Math.Max(1, (int)Math.Floor(avail / Math.Max(CharWidth, 0.001f)));
            int lines = 1, len = 0;
            foreach (string w in para.Split(' '))
            {
                int wl = w.Length;
                if (len > 0 && len + 1 + wl > maxChars) { lines++; len = 0; }
                else if (len > 0) len++;
                while (wl > maxChars) { lines++; wl -= maxChars; }
                len += wl;
            }
            return lines;
        }
    }

    public class GUISettings
    {
        public Color cursorColor { get; set; } = Color.white;
    }

    public class GUISkin : Object
    {
        public GUISettings settings { get; set; } = new GUISettings();
        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle { fixedWidth = 15 };
        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle { fixedWidth = 15 };
    }

    public class Event
    {
        static Event s_Current = new Event { type = EventType.Layout };
        public static Event current { get => s_Current; internal set => s_Current = value; }

        internal Vector2 screenMouse;
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        // In GUI coordinates (y down), relative to the innermost scroll view, as Unity gives it.
        public Vector2 mousePosition => this == s_Current ? screenMouse - IMGUIHost.Offset : screenMouse;

        public void Use() => type = EventType.Used;
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, Repaint = 7, Layout = 8, Used = 12 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ImagePosition { ImageLeft, ImageAbove, ImageOnly, TextOnly }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    // The host's script: clicks controls by caption, types into text fields by their drawing order.
    public static class GUIScript
    {
        public static bool Trace { get; set; }
        public static IReadOnlyList<string> LastCaptions => IMGUIHost.LastCaptions;
        public static void Click(string caption) => IMGUIHost.PendingClicks.Add(new IMGUIHost.Pending { caption = caption ?? "" });
        public static void Type(int n, string text) => IMGUIHost.PendingTexts.Add(new IMGUIHost.Pending { field = n, caption = text ?? "" });
    }

    internal static class IMGUIHost
    {
        internal class Pending { internal string caption; internal int field; internal int age; }

        // Frames a click or a typed text waits for its control before it is dropped.
        const int MaxWait = 10;

        internal static readonly List<Pending> PendingClicks = new List<Pending>();
        internal static readonly List<Pending> PendingTexts = new List<Pending>();
        internal static IReadOnlyList<string> LastCaptions = new List<string>();
        internal static string NextControlName = "";
        internal static string FocusedName = "";

        static readonly GUISkin s_DefaultSkin = new GUISkin { name = "BuiltinSkin" };
        internal static GUISkin DefaultSkin => s_DefaultSkin;

        static readonly List<Vector2> s_Offsets = new List<Vector2>();
        static readonly HashSet<string> s_ClickedThisFrame = new HashSet<string>();
        static List<string> s_Captions = new List<string>();
        static int s_FieldIndex;

        internal static Vector2 Offset => s_Offsets.Count == 0 ? Vector2.zero : s_Offsets[s_Offsets.Count - 1];

        internal static void PushOffset(float dx, float dy) { Vector2 o = Offset; s_Offsets.Add(new Vector2(o.x + dx, o.y + dy)); }
        internal static void PopOffset() { if (s_Offsets.Count > 0) s_Offsets.RemoveAt(s_Offsets.Count - 1); }

        // Called once per frame by the player loop; drawAll calls every active OnGUI.
        internal static void Frame(Action drawAll)
        {
            s_ClickedThisFrame.Clear();
            var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            var passes = new List<Event> { new Event { type = EventType.Layout } };
            for (int i = 0; i < 3; i++)
            {
                if (Input.GetMouseButtonDown(i)) passes.Add(new Event { type = EventType.MouseDown });
                if (Input.GetMouseButtonUp(i)) passes.Add(new Event { type = EventType.MouseUp });
            }
            foreach (KeyCode k in Input.KeysDownThisFrame) passes.Add(new Event { type = EventType.KeyDown, keyCode = k });
            passes.Add(new Event { type = EventType.Repaint });

            foreach (Event e in passes)
            {
                e.screenMouse = mouse;
                Event.current = e;
                GUI.skin = null;
                GUI.color = Color.white;
                GUI.contentColor = Color.white;
                GUI.matrix = Matrix4x4.identity;
                GUI.changed = false;
                GUI.tooltip = "";
                NextControlName = "";
                s_Offsets.Clear();
                s_FieldIndex = 0;
                s_Captions = new List<string>();
                if (GUIScript.Trace) Console.WriteLine("[gui] -- " + e.type + " pass");
                drawAll();
                LastCaptions = s_Captions;
            }
            Age(PendingClicks, p => "[gui] no control \"" + p.caption + "\"");
            Age(PendingTexts, p => "[gui] no text field " + p.field);
        }

        static void Age(List<Pending> list, Func<Pending, string> warning)
        {
            for (int i = list.Count - 1; i >= 0; i--)
                if (++list[i].age > MaxWait) { Console.WriteLine(warning(list[i])); list.RemoveAt(i); }
        }

        static string Caption(GUIContent c)
        {
            if (c == null) return "";
            if (!string.IsNullOrEmpty(c.text)) return c.text;
            if (c.image != null) return c.image.name;
            return c.tooltip ?? "";
        }

        static Rect ScreenRect(Rect r) { Vector2 o = Offset; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }

        static void Print(string kind, Rect sr, string caption)
        {
            if (!GUIScript.Trace) return;
            var ci = System.Globalization.CultureInfo.InvariantCulture;
            Console.WriteLine(string.Format(ci, "[gui] {0} \"{1}\" ({2:0.#}, {3:0.#}, {4:0.#}, {5:0.#})", kind, caption, sr.x, sr.y, sr.width, sr.height));
        }

        // Takes the first pending click for this caption (one per caption per frame).
        static bool TakeClick(params string[] captions)
        {
            foreach (Pending p in PendingClicks)
            {
                if (s_ClickedThisFrame.Contains(p.caption) || p.caption.Length == 0) continue;
                // A caption ending in '*' matches by its start (e.g. a save's timestamp).
                bool prefix = p.caption.Length > 1 && p.caption.EndsWith("*");
                if (Array.IndexOf(captions, p.caption) < 0 && !(prefix && Array.Exists(captions, c => c.Length > 0 && c.StartsWith(p.caption.Substring(0, p.caption.Length - 1), StringComparison.Ordinal)))) continue;
                PendingClicks.Remove(p);
                s_ClickedThisFrame.Add(p.caption);
                return true;
            }
            return false;
        }

        internal static bool Control(string kind, Rect position, GUIContent content, bool clickable)
        {
            content = content ?? new GUIContent("");
            Rect sr = ScreenRect(position);
            if (!string.IsNullOrEmpty(content.tooltip) && sr.Contains(Event.current.screenMouse)) GUI.tooltip = content.tooltip;
            string caption = Caption(content);
            Print(kind, sr, caption + (content.tooltip.Length > 0 && content.tooltip != caption ? "\" tip=\"" + content.tooltip : ""));
            NextControlName = "";
            if (!clickable) return false;
            s_Captions.Add(caption);
            // A mouse release inside the control clicks it too; the first control drawn takes the event.
            if (Event.current.type == EventType.MouseUp && sr.Contains(Event.current.screenMouse)) { Event.current.Use(); GUI.changed = true; return true; }
            if (!TakeClick(content.text ?? "", content.image != null ? content.image.name : "", content.tooltip ?? "")) return false;
            GUI.changed = true;
            return true;
        }

        internal static int Grid(Rect position, string[] texts, int xCount)
        {
            Rect sr = ScreenRect(position);
            int cols = Math.Max(1, Math.Min(xCount, texts.Length));
            int rows = Math.Max(1, (texts.Length + cols - 1) / cols);
            int hit = -1;
            for (int i = 0; i < texts.Length; i++)
            {
                string t = texts[i] ?? "";
                Print("SelectionGrid[" + i + "]", new Rect(sr.x + sr.width / cols * (i % cols), sr.y + sr.height / rows * (i / cols), sr.width / cols, sr.height / rows), t);
                s_Captions.Add(t);
                if (hit < 0 && TakeClick(t)) hit = i;
            }
            NextControlName = "";
            return hit;
        }

        internal static string Field(string kind, Rect position, string text, int maxLength, bool password)
        {
            int n = s_FieldIndex++;
            string name = NextControlName;
            text = text ?? "";
            Pending typed = PendingTexts.Find(p => p.field == n);
            if (typed != null)
            {
                PendingTexts.Remove(typed);
                text = maxLength >= 0 && typed.caption.Length > maxLength ? typed.caption.Substring(0, maxLength) : typed.caption;
                FocusedName = name;
                GUI.changed = true;
            }
            Print(kind + "#" + n, ScreenRect(position), password ? new string('*', text.Length) : text);
            NextControlName = "";
            return text;
        }
    }
}
