// Stand-in for Unity's animation, sound, rendering and immediate-mode GUI as the game scripts
// call them: nothing is drawn or heard; values are kept, sounds and GUI text are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public bool applyRootMotion;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>The name of each clip played, in order (the stand-in's own).</summary>
        public readonly List<string> played = new List<string>();
        public void Play() => played.Add(clip ? clip.name : "");
        public void PlayOneShot(AudioClip clip) => played.Add(clip.name);
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Texture2D : Object { }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>Used by the scripts as a clipboard helper only.</summary>
    public class TextEditor
    {
        public GUIContent content = new GUIContent("");
        bool all;
        public void SelectAll() => all = true;
        public void Copy()
        {
            if (all) GUIUtility.systemCopyBuffer = content.text;
        }
    }

    /// <summary>Each call records its text in Engine.Gui for the frame.</summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static void Label(Rect position, string text, GUIStyle style) => Engine.Gui.Add(text);

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Engine.Gui.Add(text);
            func(id);
            return clientRect;
        }

        /// <summary>True once after Engine.Click with its text.</summary>
        public static bool Button(Rect position, string text)
        {
            Engine.Gui.Add(text);
            return Engine.clicks.Remove(text);
        }
    }
}
