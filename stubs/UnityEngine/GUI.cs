// Unity engine stand-in: immediate-mode GUI. Nothing is drawn: each call of the frame is recorded
// with its kind, its text or texture name and where it lands on screen after GUI.matrix. GUILayout
// stacks its items top to bottom in its areas and groups, a plain layout with no flexible room.
// Text is measured with a fixed-width metric and word wrap.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>One recorded GUI call, for the host.</summary>
    public class GuiCall
    {
        public string kind;
        public Rect rect;
        public string content;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1:0.#} {2:0.#} {3:0.#} {4:0.#} {5}", kind,
                rect.x, rect.y, rect.width, rect.height, (content ?? "").Replace("\n", "\\n"));
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public const float CharWidth = 8f;
        public const float LineHeight = 16f;

        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public RectOffset padding = new RectOffset();

        /// <summary>The widest line and all the lines, unwrapped.</summary>
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (string line in lines)
                longest = Math.Max(longest, line.Length);
            return new Vector2(longest * CharWidth, lines.Length * LineHeight);
        }

        /// <summary>The height of the text wrapped at word boundaries to the width.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            // Each character counts as CharWidth wide, and the style's padding is ignored, unlike
            // Unity, which measures with the style's font and adds its padding. For example, a
            // width of 100 gives 12 characters a line.
            int perLine = Math.Max(1, (int)(width / CharWidth));
            int lines = 0;
            foreach (string paragraph in (content.text ?? "").Split('\n'))
            {
                lines++;
                int used = 0;
                foreach (string word in paragraph.Split(' '))
                {
                    int needed = used == 0 ? word.Length : used + 1 + word.Length;
                    if (needed <= perLine)
                    {
                        used = needed;
                        continue;
                    }
                    if (used > 0)
                        lines++;
                    lines += (word.Length - 1) / perLine;
                    used = (word.Length - 1) % perLine + 1;
                }
            }
            return lines * LineHeight;
        }
    }

    public static class GUI
    {
        static List<GuiCall> recording = new List<GuiCall>();

        public static Matrix4x4 matrix { get; set; }
        public static Color color { get; set; }

        /// <summary>What the last frame drew, for the host.</summary>
        public static List<GuiCall> lastFrame { get; internal set; }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("DrawTexture", position, NameOf(image));
        }

        public static void Label(Rect position, string text)
        {
            Record("Label", position, text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", position, text);
        }

        public static void Label(Rect position, Texture image, GUIStyle style)
        {
            Record("Label", position, NameOf(image));
        }

        internal static string NameOf(Texture image)
        {
            return image == null ? "(none)" : image.name;
        }

        internal static void Record(string kind, Rect position, string content)
        {
            Vector3 topLeft = matrix.MultiplyPoint(new Vector3(position.x, position.y, 0f));
            Vector3 bottomRight = matrix.MultiplyPoint(new Vector3(position.xMax, position.yMax, 0f));
            recording.Add(new GuiCall
            {
                kind = kind,
                rect = new Rect(topLeft.x, topLeft.y, bottomRight.x - topLeft.x, bottomRight.y - topLeft.y),
                content = content
            });
        }

        internal static void BeginFrame()
        {
            recording = new List<GuiCall>();
        }

        internal static void EndFrame()
        {
            lastFrame = recording;
            GUILayout.EndFrame();
        }
    }

    public class GUILayoutOption
    {
        internal bool isWidth;
        internal float value;
    }

    public static class GUILayout
    {
        class Group
        {
            public Rect rect;
            public float cursor;
        }

        static readonly Stack<Group> groups = new Stack<Group>();

        /// <summary>The text of the button that the host clicks; its Button returns true in the next frame.</summary>
        public static string clicked { get; set; }

        public static void BeginArea(Rect screenRect)
        {
            groups.Push(new Group { rect = screenRect, cursor = screenRect.y });
        }

        /// <summary>
        /// The style is ignored here, while Unity draws its background behind the area.
        /// </summary>
        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
            BeginArea(screenRect);
        }

        public static void EndArea()
        {
            groups.Pop();
        }

        public static void BeginVertical(GUIStyle style)
        {
            Group parent = groups.Peek();
            Rect inner = new Rect(parent.rect.x + style.padding.left, parent.cursor + style.padding.top,
                parent.rect.width - style.padding.left - style.padding.right, parent.rect.yMax - parent.cursor);
            groups.Push(new Group { rect = inner, cursor = inner.y });
        }

        public static void EndVertical()
        {
            Group vertical = groups.Pop();
            groups.Peek().cursor = vertical.cursor;
        }

        /// <summary>
        /// Adds nothing, unlike Unity, where flexible space takes up the room left over in the
        /// group.
        /// </summary>
        public static void FlexibleSpace()
        {
        }

        public static void Label(Texture image, GUIStyle style)
        {
            Place("Label", GUI.NameOf(image), image == null ? 0f : image.height, null, new GUILayoutOption[0]);
        }

        public static void Label(string text, GUIStyle style)
        {
            Place("Label", text, 0f, style, new GUILayoutOption[0]);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Place("Button", text, 0f, style, options);
            // Returns true only when the host has set clicked to this same text, and then only
            // once, rather than on a mouse click as in Unity.
            if (clicked != text)
                return false;
            clicked = null;
            return true;
        }

        public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options)
        {
            Place("Box", GUI.NameOf(image), image == null ? 0f : image.height, null, options);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption { isWidth = true, value = width };
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption { value = height };
        }

        /// <summary>The item takes the group's width and the text's or picture's height, unless an option sets them.</summary>
        static void Place(string kind, string content, float height, GUIStyle style, GUILayoutOption[] options)
        {
            Group group = groups.Count > 0 ? groups.Peek() : new Group { rect = new Rect(0f, 0f, Screen.width, Screen.height) };
            float width = group.rect.width;
            foreach (GUILayoutOption option in options)
            {
                if (option.isWidth)
                    width = option.value;
            }
            if (style != null)
                height = style.CalcHeight(new GUIContent(content), width);
            foreach (GUILayoutOption option in options)
            {
                if (!option.isWidth)
                    height = option.value;
            }
            GUI.Record(kind, new Rect(group.rect.x, group.cursor, width, height), content);
            group.cursor += height;
        }

        internal static void EndFrame()
        {
            groups.Clear();
            clicked = null;
        }
    }
}
