// Stand-ins for the outside libraries that src/ calls: ControlFreak2 (touch buttons), CnControls
// (the on-screen joystick), and the UnityScript and Boo runtimes that DebugSkeleton was compiled with.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
    /// <summary>Touch buttons, pressed and released by the host; down and up are true in the one frame
    /// after the change.</summary>
    public static class CF2Input
    {
        static readonly Dictionary<string, int> downFrame = new Dictionary<string, int>(), upFrame = new Dictionary<string, int>();
        internal static void Reset() { downFrame.Clear(); upFrame.Clear(); }
        public static void Press(string name) { downFrame[name] = Time.frameCount + 1; }
        public static void Release(string name) { upFrame[name] = Time.frameCount + 1; }
        public static bool GetButtonDown(string name) { int f; return downFrame.TryGetValue(name, out f) && f == Time.frameCount; }
        public static bool GetButtonUp(string name) { int f; return upFrame.TryGetValue(name, out f) && f == Time.frameCount; }
    }
}

namespace CnControls
{
    /// <summary>The on-screen stick: the host moves its two axes, the game reads them.</summary>
    public class SimpleJoystick : MonoBehaviour
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        public bool isActive = true;

        public void Move(float x, float y)
        {
            CnInputManager.axes[HorizontalAxisName] = isActive ? Mathf.Clamp(x, -1, 1) : 0;
            CnInputManager.axes[VerticalAxisName] = isActive ? Mathf.Clamp(y, -1, 1) : 0;
        }
        public void ResetJoystick() { Move(0, 0); isActive = false; }
        public void ActivateJoystick() { isActive = true; }
    }

    public static class CnInputManager
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
    }
}

namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(Array a) { return a.Length; }
    }

    public static class UnityRuntimeServices
    {
        public static IEnumerator GetEnumerator(object obj)
        {
            IEnumerable e = obj as IEnumerable;
            return e != null ? e.GetEnumerator() : new object[] { obj }.GetEnumerator();
        }
        /// <summary>Writes back a changed value type; transforms are references, so nothing to do.</summary>
        public static void Update(IEnumerator e, object newValue) { }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        public static object Coerce(object value, Type toType)
        {
            return toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
        }
    }
}
