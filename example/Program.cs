// The example host: loads scene 0 and runs frames while it reads a player's commands, one a line,
// until the input ends or the game quits. With a PREFS_FILE argument, PlayerPrefs are loaded from it
// at start and saved to it at the end.
using System;
using System.Globalization;
using System.Linq;
using CnControls;
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public const float FrameLength = 1f / 60f;

    public static int Main(string[] args)
    {
        string prefsFile = args.Length > 0 ? args[0] : null;
        if (prefsFile != null) PlayerPrefs.LoadFile(prefsFile);
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frame(FrameLength);
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            try { Execute(line); }
            catch (Exception e) { Console.WriteLine("Error: " + e.Message); }
        }
        if (prefsFile != null) PlayerPrefs.SaveFile(prefsFile);
        return 0;
    }

    /// <summary>Carries out one command, then runs a frame (wait runs its own).</summary>
    public static void Execute(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture), FrameLength);
                return;
            case "press": CF2Input.Press(words[1]); break;
            case "release": CF2Input.Release(words[1]); break;
            case "joystick":
                SimpleJoystick stick = UnityEngine.Object.FindObjectOfType<SimpleJoystick>();
                if (stick == null) { Console.WriteLine("No joystick is shown."); return; }
                stick.Move(Number(words[1]), Number(words[2]));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Engine.Frame(FrameLength);
                break;
            case "show":
                if (words.Length > 1) Shown(words[1]); else Show();
                return;
            default:
                Send(words[0], words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null);
                break;
        }
        Engine.Frame(FrameLength);
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Sends METHOD to the GameObject named OBJECT, as a UI button's click or an animation
    /// event does. ARG is an int, a float, a bool, the name of a GameObject, else a string.</summary>
    public static void Send(string objectName, string method, string arg)
    {
        GameObject target = Engine.Find(objectName);
        if (target == null) { Console.WriteLine("No object named " + objectName); return; }
        foreach (object value in Arguments(arg))
            foreach (MonoBehaviour c in target.GetComponents<MonoBehaviour>())
                if (Engine.Send(c, method, value)) return;
        Console.WriteLine(objectName + " has no " + method);
    }

    static System.Collections.Generic.IEnumerable<object> Arguments(string arg)
    {
        if (arg == null) { yield return null; yield break; }
        int i; float f; bool b;
        if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) yield return i;
        if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) yield return f;
        if (bool.TryParse(arg, out b)) yield return b;
        GameObject go = Engine.Find(arg);
        if (go != null) yield return go;
        yield return arg;
    }

    /// <summary>The text of each active Text with its object's name, the value of each active Slider,
    /// and the last frame's GUI labels.</summary>
    public static void Show()
    {
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.text.Length > 0) Console.WriteLine(t.name + ": " + t.text);
        foreach (Slider s in UnityEngine.Object.FindObjectsOfType<Slider>())
            Console.WriteLine(s.name + ": " + s.value.ToString(CultureInfo.InvariantCulture));
        foreach (string label in Engine.guiLabels) Console.WriteLine("GUI: " + label);
    }

    /// <summary>Whether the object named NAME is shown (active in the hierarchy).</summary>
    static void Shown(string name)
    {
        GameObject go = Engine.Find(name);
        if (go == null) Console.WriteLine("No object named " + name);
        else Console.WriteLine(name + ": " + (go.activeInHierarchy ? "shown" : "hidden"));
    }
}
