// Stand-in for the rest of UnityEngine that src/ calls: Time, Random, PlayerPrefs, Debug, Gizmos, GUI,
// Screen, Application, Input, Animator, AudioSource, Camera, ScriptableObject, the yield instructions,
// the inspector attributes, and AndroidJavaClass/AndroidJavaObject, which stand in for the phone's
// activity (the ad host): each call is printed, nothing more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
            unscaledTime += seconds;
        }
        internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        /// <summary>The int overload excludes max; a max at or below min gives min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        /// <summary>The float overload includes max.</summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    /// <summary>Kept in memory; the host may load and save them in a file, one "key=int" a line.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }

        public static void LoadFile(string path)
        {
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                int eq = line.LastIndexOf('=');
                int v;
                if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v)) prefs[line.Substring(0, eq)] = v;
            }
        }
        public static void SaveFile(string path)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in prefs) if (p.Value is int) lines.Add(p.Key + "=" + p.Value);
            File.WriteAllLines(path, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Unity logs this as a warning; here it prints as a plain log line, and LogError only adds
        /// an "Error: " prefix.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Log("Error: " + message); }
        /// <summary>
        /// Unity shows this line in the scene view for one frame; here it is only added to
        /// Gizmos.lines, beside the lines that Gizmos draws.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { Gizmos.lines.Add(new Gizmos.Line { from = start, to = end, color = color }); }
    }

    /// <summary>Records what is drawn, for the host.</summary>
    public static class Gizmos
    {
        public struct Line { public Vector3 from, to; public Color color; }
        public static readonly List<Line> lines = new List<Line>();
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new Line { from = from, to = to, color = color }); }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing: position and style are ignored, and only the text is added to
        /// Engine.guiLabels.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Engine.guiLabels.Add(text); }
        public static void Label(Rect position, string text) { Engine.guiLabels.Add(text); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed fields the code may set, while in Unity they are read-only properties of
        /// the real display.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public static class Application
    {
        /// <summary>
        /// Only logs the address, where Unity would open it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { Debug.Log("Application.Quit"); Engine.quitRequested = true; }
    }

    public enum KeyCode { None, Escape, Space, Return, A, D, O, S, T, W }

    /// <summary>Keys fed by the host: a key pressed before a frame is down in it and up in the next.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>(), pending = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static void PressKey(KeyCode key) { down.Add(key); pending.Add(key); }
        internal static void EndFrame()
        {
            up.Clear();
            foreach (KeyCode k in down) if (pending.Contains(k)) up.Add(k);
            down.Clear(); pending.Clear();
        }
        internal static void Reset() { down.Clear(); up.Clear(); pending.Clear(); }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public bool applyRootMotion;
        /// <summary>The last state given to Play.</summary>
        public string playedState;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        /// <summary>
        /// The trigger stays true until it is set again, while Unity resets a trigger once a
        /// transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = true; }
        public void Play(string stateName) { playedState = stateName; }
    }

    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        /// <summary>The clips played, in order, for the host.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        float playingUntil = -1;

        public bool isPlaying { get { return Time.unscaledTime < playingUntil; } }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1); }
        /// <summary>
        /// volumeScale is ignored, where Unity scales the clip's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale)
        {
            if (c == null) return;
            played.Add(c);
            playingUntil = Math.Max(playingUntil, Time.unscaledTime + c.length);
        }
        public void Play() { if (clip != null) { played.Add(clip); playingUntil = loop ? float.MaxValue : Time.unscaledTime + clip.length; } }
        public void Stop() { playingUntil = -1; }
    }

    public class Sprite : Object { }

    public class Camera : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class HideInInspector : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        /// <summary>
        /// Prints the call instead of invoking the Java method, as Unity would.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
        /// <summary>
        /// Builds a T from a name string instead of reading the Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return (T)Activator.CreateInstance(typeof(T), className + "." + fieldName);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace AOT
{
    /// <summary>Stands in for Unity's AOT namespace, which `using AOT;` needs.</summary>
    public static class Placeholder { }
}
