// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout): records what each OnGUI pass draws and answers host presses and typing.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public sealed class Item
        {
            public string Kind;   // "Button", "Label" or "TextArea"
            public Rect Rect;
            public string Text;
        }

        struct Typing { public Vector2 point; public string text; }

        // What the last complete OnGUI pass drew.
        public static List<Item> Drawn = new List<Item>();
        public static Color color = Color.white;

        static List<Item> drawing = new List<Item>();
        static readonly List<string> pendingPresses = new List<string>(), presses = new List<string>();
        static readonly List<Typing> pendingTyping = new List<Typing>(), typing = new List<Typing>();

        // ---- host side: consumed by the next OnGUI pass
        public static void Press(string label) { pendingPresses.Add(label); }
        public static void Type(float x, float y, string text) { pendingTyping.Add(new Typing { point = new Vector2(x, y), text = text }); }

        internal static void BeginPass()
        {
            drawing = new List<Item>();
            presses.Clear(); presses.AddRange(pendingPresses); pendingPresses.Clear();
            typing.Clear(); typing.AddRange(pendingTyping); pendingTyping.Clear();
        }
        internal static void EndPass()
        {
            Drawn = drawing;
            presses.Clear();
            typing.Clear();
        }
        internal static void Reset()
        {
            Drawn = new List<Item>(); drawing = new List<Item>();
            pendingPresses.Clear(); presses.Clear(); pendingTyping.Clear(); typing.Clear();
            color = Color.white;
        }

        static void Add(string kind, Rect rect, string text) { drawing.Add(new Item { Kind = kind, Rect = rect, Text = text }); }

        // ---- game side
        public static bool Button(Rect position, string text)
        {
            Add("Button", position, text);
            // Unity's Button returns true when the mouse is released over its rect. Here it
            // returns true when the host called Press with exactly this text since the last pass.
            // Each press is used up by the first button with that text.
            return presses.Remove(text);
        }
        public static void Label(Rect position, string text) { Add("Label", position, text); }
        public static string TextArea(Rect position, string text, int maxLength)
        {
            Add("TextArea", position, text);
            int i = typing.FindIndex(t => position.Contains(t.point));
            if (i < 0) return text;
            string typed = typing[i].text ?? "";
            typing.RemoveAt(i);
            return maxLength >= 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text) { GUI.Label(new Rect(0f, 0f, 0f, 0f), text); }
    }
}
