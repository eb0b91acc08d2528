// The host-facing frame loop of the engine stand-in (not a Unity name). The host builds scenes in code,
// then calls Frame to run one frame: Start, Update, due Invokes, coroutines, rigidbody and agent motion,
// trigger enter and exit, OnGUI, then pending destroys. Messages are found by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        static readonly HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int building;
        static int pendingScene = -1;

        /// <summary>Every line that Debug, print, the ad host and OpenURL wrote.</summary>
        public static readonly List<string> log = new List<string>();
        public static TextWriter output = Console.Out;
        /// <summary>The GUI labels of the last frame.</summary>
        public static readonly List<string> guiLabels = new List<string>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        class Invocation { public MonoBehaviour target; public string method; public double due; }

        internal static void Write(string line)
        {
            log.Add(line);
            if (output != null) output.WriteLine(line);
        }

        // ---- registry ----
        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.transform.root.gameObject.isAsset) yield return go;
        }

        /// <summary>Marks a GameObject as an asset (a prefab): outside the scene, never awoken or updated.</summary>
        public static GameObject Asset(GameObject go) { go.isAsset = true; return go; }

        /// <summary>Every scene object with that name, active or not.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in SceneObjects()) if (go.name == name) return go;
            return null;
        }

        static bool Live(GameObject go) { return !go.destroyed && go.activeInHierarchy && !go.transform.root.gameObject.isAsset; }

        // ---- scenes ----
        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }
        public static int loadedScene = -1;

        internal static void RequestScene(int index) { pendingScene = index; }

        /// <summary>Destroys all that DontDestroyOnLoad doesn't keep, then builds the scene.</summary>
        public static void LoadScene(int index)
        {
            pendingScene = -1;
            foreach (GameObject go in objects.ToArray())
                if (!go.transform.root.gameObject.keepOnLoad && !go.transform.root.gameObject.isAsset) DestroyNow(go);
            touching.Clear();
            loadedScene = index;
            Build(scenes[index]);
        }

        /// <summary>Runs a builder with Awake held back until it returns, as a scene file is loaded whole.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
                foreach (GameObject go in objects.ToArray()) AwakeAll(go);
        }

        /// <summary>Forgets every object, scene and state: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear(); touching.Clear(); scenes.Clear();
            log.Clear(); guiLabels.Clear(); Gizmos.lines.Clear();
            pendingScene = -1; loadedScene = -1; quitRequested = false; building = 0;
            Time.Reset(); PlayerPrefs.DeleteAll(); Input.Reset(); Physics.queriesHitTriggers = true;
            ControlFreak2.CF2Input.Reset(); CnControls.CnInputManager.axes.Clear();
        }

        // ---- lifecycle ----
        internal static void Added(Component c)
        {
            if (building == 0 && Live(c.gameObject)) Awake(c);
        }

        static void Awake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Send(mb, "Awake", null);
        }

        static void AwakeAll(GameObject go)
        {
            if (!Live(go)) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
        }

        internal static void Activated(GameObject go)
        {
            if (building > 0) return;
            foreach (GameObject g in Tree(go)) AwakeAll(g);
        }

        internal static void Deactivated(GameObject go)
        {
            // As in Unity, an object's coroutines end when it is deactivated.
            foreach (GameObject g in Tree(go))
                foreach (Coroutine co in coroutines) if (co.owner.gameObject == g) co.done = true;
        }

        static List<GameObject> Tree(GameObject go)
        {
            List<GameObject> all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform t in all[i].transform.children) all.Add(t.gameObject);
            return all;
        }

        /// <summary>Calls a method by name, with no argument or with one; true when one was found.</summary>
        public static bool Send(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return false;
            object result;
            // An exception thrown by a message leaves Send and the whole Frame call here, whereas
            // Unity logs it and goes on calling the other scripts.
            try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            if (result is IEnumerator && c is MonoBehaviour) StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = type.FullName + "." + name + "/" + (arg == null ? "" : arg.GetType().Name);
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            MethodInfo none = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 0 && none == null) none = m;
                    if (p.Length == 1 && arg != null && p[0].ParameterType.IsInstanceOfType(arg)) { found = m; break; }
                }
            if (found == null) found = none;
            methods[key] = found;
            return found;
        }

        /// <summary>Sends a message to every live MonoBehaviour (OnApplicationFocus, OnDrawGizmos).</summary>
        public static void Broadcast(string name, object arg)
        {
            foreach (MonoBehaviour mb in Behaviours()) Send(mb, name, arg);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && !c.destroyed) all.Add((MonoBehaviour)c);
            return all;
        }

        public static void SetFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }

        // ---- the frame ----
        /// <summary>Runs frames of step seconds for that long.</summary>
        public static void Run(float seconds, float step = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f && !quitRequested; t += step) Frame(step);
        }

        public static void Frame(float seconds)
        {
            Time.BeginFrame(seconds);
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour mb in live)
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; Send(mb, "Start", null); }
            foreach (MonoBehaviour mb in live)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update", null);
            RunInvokes();
            RunCoroutines();
            Move();
            Triggers();
            guiLabels.Clear();
            // OnGUI runs once per frame here, after triggers; Unity calls it once per GUI event,
            // which is usually more than once a frame.
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started) Send(mb, "OnGUI", null);
            RunDestroys();
            Input.EndFrame();
            if (pendingScene >= 0) LoadScene(pendingScene);
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(new Invocation { target = mb, method = method, due = Time.time + delay });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.target == (Object)mb && i.method == method);
        }
        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Exists(i => i.target == (Object)mb && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.target && i.target.gameObject.activeInHierarchy)
                    if (!Send(i.target, i.method, null)) Debug.LogError("Trying to Invoke method: " + i.method + " couldn't be called.");
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            Coroutine co = new Coroutine(mb, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !co.owner) continue;
                if (co.wakeFrame > Time.frameCount || co.wakeScaled > Time.time || co.wakeReal > Time.unscaledTime) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done || !c.owner);
        }

        static void Step(Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                co.wakeScaled = co.wakeReal = double.MinValue;
                co.wakeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds) co.wakeScaled = Time.time + ((WaitForSeconds)y).seconds;
                else if (y is WaitForSecondsRealtime) co.wakeReal = Time.unscaledTime + ((WaitForSecondsRealtime)y).seconds;
                else if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                return;
            }
            co.done = true;
        }

        // ---- motion and triggers ----
        static void Move()
        {
            float dt = Time.deltaTime;
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                // A non-kinematic body here only moves by velocity times the frame's deltaTime.
                // There is no gravity and no collision response, both of which Unity's physics
                // applies in fixed steps.
                if (rb != null && !rb.isKinematic) go.transform.position += rb.velocity * dt;
                NavMeshAgent agent = go.GetComponent<NavMeshAgent>();
                if (agent != null && agent.enabled) agent.Step(dt);
            }
        }

        static void Triggers()
        {
            List<Collider> all = new List<Collider>();
            foreach (Collider c in Physics.AllColliders(false)) all.Add(c);
            HashSet<long> now = new HashSet<long>();
            List<Collider[]> entered = new List<Collider[]>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // A pair counts as soon as either collider is a trigger, with no Rigidbody
                    // needed, whereas Unity sends trigger messages only when one of the two has a
                    // Rigidbody. No OnTriggerStay is sent here.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || !a.Overlaps(b)) continue;
                    long key = Pair(a, b);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add(new[] { a, b });
                }
            List<Collider[]> exited = new List<Collider[]>();
            foreach (long key in touching)
                if (!now.Contains(key) && pairs.ContainsKey(key)) exited.Add(pairs[key]);
            touching.Clear();
            touching.UnionWith(now);
            foreach (Collider[] p in entered) { Notify(p[0], p[1], "OnTriggerEnter"); Notify(p[1], p[0], "OnTriggerEnter"); }
            foreach (Collider[] p in exited) { Notify(p[0], p[1], "OnTriggerExit"); Notify(p[1], p[0], "OnTriggerExit"); }
        }

        static readonly Dictionary<long, Collider[]> pairs = new Dictionary<long, Collider[]>();
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Collider, object> ids = new System.Runtime.CompilerServices.ConditionalWeakTable<Collider, object>();
        static int nextId;
        static long Pair(Collider a, Collider b)
        {
            long ia = (int)ids.GetValue(a, _ => ++nextId), ib = (int)ids.GetValue(b, _ => ++nextId);
            long key = Math.Min(ia, ib) << 32 | Math.Max(ia, ib);
            pairs[key] = new[] { a, b };
            return key;
        }

        /// <summary>The message goes to the collider's object and, if different, its rigidbody's.</summary>
        static void Notify(Collider self, Collider other, string message)
        {
            if (!self || !other) return;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            // Only active and enabled behaviours get the message here; Unity also sends trigger
            // messages to disabled MonoBehaviours.
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled && !c.destroyed) Send(c, message, other);
        }

        // ---- instantiate and destroy ----
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(new Same());
            building++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, null, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { building--; }
            if (building == 0) foreach (GameObject g in Tree(copy)) AwakeAll(g);
            return map[original];
        }

        class Same : IEqualityComparer<Object>
        {
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            map[source] = copy;
            copy.tag = source.tag; copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) copy.transform.SetParent(parent, false);
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(copy);
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToArray()) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Every instance field is copied, private and unserialized ones too, whereas Unity's
            // Instantiate copies only serialized fields. References outside arrays and generic
            // lists, a Dictionary for instance, end up shared by the original and the copy.
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name == "awoken" || f.Name == "started") continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : value; }
            if (value is Array)
            {
                Array a = (Array)((Array)value).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
                return a;
            }
            if (value is IList && value.GetType().IsGenericType)
            {
                IList l = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in (IList)value) l.Add(Remap(e, map));
                return l;
            }
            return value;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add(new KeyValuePair<Object, double>(obj, Time.time + delay));
        }

        static void RunDestroys()
        {
            foreach (KeyValuePair<Object, double> d in destroys.ToArray())
                if (d.Value <= Time.time) { destroys.Remove(d); DestroyNow(d.Key); }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Ended((Component)obj);
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            foreach (GameObject g in Tree(go))
            {
                foreach (Component c in g.components.ToArray()) Ended(c);
                g.destroyed = true;
                objects.Remove(g);
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        /// <summary>OnDestroy goes to a behaviour that was awoken.</summary>
        static void Ended(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken) Send(c, "OnDestroy", null);
            c.destroyed = true;
        }
    }
}
