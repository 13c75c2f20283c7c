// Stand-in for the Unity engine's player loop: the object registry, Awake/OnEnable/Start, the frame
// order, coroutines, deferred destroys and scene loading, run headless and deterministic.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_Frame;
        internal float m_Until = -1;
        internal bool m_EndOfFrame;
        internal Coroutine m_Waiting;
    }

    internal static class Engine
    {
        internal static List<GameObject> s_Objects = new List<GameObject>();
        internal static List<Component> s_Components = new List<Component>();
        internal static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Object> s_Destroys = new List<Object>();
        /// <summary>A service's answers, each run after Update on the frame after it was asked.</summary>
        internal static List<Action> s_Answers = new List<Action>();
        internal static bool s_Building;
        internal static bool s_InFrame;
        internal static bool s_EndOfFramePhase;
        static Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
            s_Objects.Remove(go);
            foreach (Component c in go.m_Components)
            {
                s_Components.Remove(c);
            }
            foreach (Transform child in go.transform)
            {
                MakeAsset(child.gameObject);
            }
        }

        internal static List<T> Find<T>()
        {
            List<T> list = new List<T>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T g)
                {
                    list.Add(g);
                }
                foreach (Component c in go.m_Components)
                {
                    if (c is T t && !c.m_Destroyed)
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }

        /// <summary>Calls a message method by name (no argument or one), as Unity's messages do.</summary>
        internal static object Call(Component c, string method, object arg = null)
        {
            Type type = c.GetType();
            if (!s_Methods.TryGetValue((type, method), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (mi.Name == method && mi.GetParameters().Length <= 1)
                        {
                            m = mi;
                            break;
                        }
                    }
                }
                s_Methods[(type, method)] = m;
            }
            if (m == null)
            {
                return null;
            }
            object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
            if (result is IEnumerator routine && c is MonoBehaviour mb)
            {
                mb.StartCoroutine(routine);
            }
            return result;
        }

        /// <summary>The engine's own reaction, then the script's OnEnable or OnDisable.</summary>
        internal static void Switch(Behaviour b, bool on)
        {
            b.Enabled(on);
            Call(b, on ? "OnEnable" : "OnDisable");
        }

        internal static void Awaken(Component c)
        {
            if (c is Behaviour b && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Call(b, "Awake");
                if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    Switch(b, true);
                }
            }
        }

        /// <summary>The subtree of go became active (on) or inactive.</summary>
        internal static void Activate(GameObject go, bool on)
        {
            if (s_Building || go.m_IsAsset)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is Behaviour b) || b.m_Destroyed)
                {
                    continue;
                }
                if (on && !b.m_Awoken)
                {
                    Awaken(b);
                }
                else if (b.m_Enabled && b.m_Awoken)
                {
                    Switch(b, on);
                }
                if (!on)
                {
                    StopCoroutines(b);
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    Activate(child.gameObject, on);
                }
            }
        }

        internal static void Destroy(Object o)
        {
            if ((object)o != null && !o.m_Destroyed)
            {
                s_Destroys.Add(o);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform)
            {
                Collect(child.gameObject, tree);
            }
        }

        /// <summary>OnDisable, then OnDestroy, on every script while all components still exist.</summary>
        static void DestroyNow(Object o)
        {
            if (o.m_Destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            List<Component> parts = new List<Component>();
            if (o is GameObject go)
            {
                Collect(go, tree);
                tree.ForEach(g => parts.AddRange(g.m_Components));
            }
            else
            {
                parts.Add((Component)o);
            }
            List<Behaviour> live = parts.FindAll(c => c is Behaviour b && b.m_Awoken && !b.m_Destroyed).ConvertAll(c => (Behaviour)c);
            foreach (Behaviour b in live.FindAll(b => b.m_Enabled && b.gameObject.activeInHierarchy))
            {
                Switch(b, false);
            }
            live.ForEach(b => Call(b, "OnDestroy"));
            foreach (Component c in parts)
            {
                c.m_Destroyed = true;
                StopCoroutines(c);
            }
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                s_Objects.Remove(g);
            }
            Component part = o as Component;
            if (part != null)
            {
                part.gameObject.m_Components.Remove(part);
            }
            Transform t = o is GameObject root ? root.transform : null;
            if (t != null && t.parent != null)
            {
                t.parent.m_Children.Remove(t);
            }
        }

        internal static void StopCoroutines(Component owner)
        {
            s_Coroutines.ForEach(co => { if (co.m_Owner == owner) co.m_Done = true; });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            co.m_Until = -1;
            co.m_EndOfFrame = false;
            co.m_Waiting = null;
            co.m_Frame = Time.frameCount + 1;
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                if (!top.MoveNext())
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0)
                    {
                        co.m_Done = true;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    co.m_Until = Time.time + w.m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_EndOfFrame = true;
                    co.m_Frame = s_EndOfFramePhase || !s_InFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else if (y is Coroutine other)
                {
                    co.m_Waiting = other;
                }
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_EndOfFramePhase = endOfFrame;
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner.m_Destroyed || co.m_EndOfFrame != endOfFrame || Time.frameCount < co.m_Frame)
                {
                    continue;
                }
                if ((co.m_Until >= 0 && Time.time < co.m_Until - 1e-4f) || (co.m_Waiting != null && !co.m_Waiting.m_Done))
                {
                    continue;
                }
                Advance(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done || co.m_Owner.m_Destroyed);
            s_EndOfFramePhase = false;
        }

        static void ForEachRunning(string method)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c is MonoBehaviour b && b.m_Started && b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    Call(b, method);
                }
            }
        }

        /// <summary>Start for the behaviours made since the last pass, before their first update.</summary>
        static void RunStarts()
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Started && b.m_Awoken && b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    b.m_Started = true;
                    Call(b, "Start");
                }
            }
        }

        internal static void Frame()
        {
            s_InFrame = true;
            Time.frameCount++;
            Time.time += Time.s_FrameDelta;
            Input.BeginFrame();
            List<Action> answers = s_Answers;
            s_Answers = new List<Action>();
            RunStarts();
            float frameTime = Time.time;
            while (Time.s_FixedTime + Time.fixedDeltaTime <= frameTime + 1e-5f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.time = Time.s_FixedTime;
                Time.s_InFixed = true;
                ForEachRunning("FixedUpdate");
                Physics2D.Step();
                Time.s_InFixed = false;
            }
            Time.time = frameTime;
            RunStarts();
            ForEachRunning("Update");
            RunCoroutines(false);
            answers.ForEach(answer => answer());
            foreach (Component c in s_Components.ToArray())
            {
                if (c is ClipPlayer a && a.isActiveAndEnabled && !a.m_Destroyed)
                {
                    a.Advance(Time.deltaTime);
                }
            }
            ForEachRunning("LateUpdate");
            Gizmos.Cubes.Clear();
            // OnDrawGizmos runs here every frame on each script whose object is active, while
            // Unity calls it only in the editor's scene view.
            foreach (Component c in s_Components.ToArray())
            {
                if (c is MonoBehaviour b && !b.m_Destroyed && b.gameObject.activeInHierarchy)
                {
                    Call(b, "OnDrawGizmos");
                }
            }
            RunCoroutines(true);
            EndOfFrame();
            s_InFrame = false;
        }

        static void EndOfFrame()
        {
            while (s_Destroys.Count > 0)
            {
                List<Object> due = new List<Object>(s_Destroys);
                s_Destroys.Clear();
                due.ForEach(DestroyNow);
            }
            s_Components.RemoveAll(c => c.m_Destroyed);
            if (Application.s_PendingLevel >= 0)
            {
                int level = Application.s_PendingLevel;
                Application.s_PendingLevel = -1;
                Load(level);
            }
        }

        internal static void Load(int index)
        {
            // Every root object is destroyed on a load, with nothing like Unity's
            // DontDestroyOnLoad to keep one alive into the next scene.
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            s_Destroys.Clear();
            s_Coroutines.Clear();
            s_Components.RemoveAll(c => c.m_Destroyed);
            Physics2D.s_Contacts.Clear();
            Application.loadedLevel = index;
            s_Building = true;
            try
            {
                Host.s_Scenes[index].build();
            }
            finally
            {
                s_Building = false;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.activeInHierarchy && !go.m_Destroyed)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        Awaken(c);
                    }
                }
            }
        }

        internal static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Components.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Answers.Clear();
            Physics2D.s_Contacts.Clear();
        }
    }

    /// <summary>
    /// The host's side of the engine: the scene list, loading, running frames, quitting, prefabs.
    /// </summary>
    public static class Host
    {
        internal static List<(string name, Action build)> s_Scenes = new List<(string, Action)>();

        public static Action<string> Log = message => Console.WriteLine("[" + Time.frameCount + "] " + message);

        public static bool Quit { get; internal set; }

        public static int Frame { get { return Time.frameCount; } }

        public static void AddScene(string name, Action build) { s_Scenes.Add((name, build)); }

        public static void LoadScene(string name) { LoadScene(s_Scenes.FindIndex(s => s.name == name)); }

        public static void LoadScene(int index)
        {
            Application.s_PendingLevel = -1;
            Engine.Load(index);
        }

        public static void Step()
        {
            if (Application.s_PendingLevel >= 0)
            {
                Host.LoadScene(Application.s_PendingLevel);
            }
            Engine.Frame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !Quit; i++)
            {
                Step();
            }
        }

        /// <summary>A prefab: an asset object outside the scene, never awake, updated or found.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            Engine.MakeAsset(go);
            return go;
        }

        /// <summary>A fresh process state: no objects, no scenes, time 0, input and prefs cleared.</summary>
        public static void Reset()
        {
            Engine.Reset();
            s_Scenes.Clear();
            Quit = false;
            Time.time = Time.s_FixedTime = 0;
            Time.frameCount = 0;
            Application.s_PendingLevel = -1;
            Application.loadedLevel = 0;
            Input.Clear();
            PlayerPrefs.s_Values.Clear();
            Random.s_Random = new System.Random(Random.Seed);
            Gizmos.Cubes.Clear();
            Screen.width = 1024;
            Screen.height = 768;
        }
    }

    public static class Time
    {
        internal const float s_FrameDelta = 1f / 60f;
        internal static float s_FixedTime;
        internal static bool s_InFixed;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Frame time is a fixed 1/60 second and the fixed step a fixed 0.02 that cannot be set,
        /// while Unity measures each real frame and lets fixedDeltaTime be changed; so 60 frames
        /// always move time by exactly one second and run 50 FixedUpdate steps.
        /// </summary>
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_FrameDelta; } }
        public static float unscaledDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Application
    {
        internal static int s_PendingLevel = -1;
        public static int loadedLevel { get; internal set; }

        public static void LoadLevel(int index) { s_PendingLevel = index; }

        /// <summary>
        /// An unknown name gives index -1, which leaves no level pending and even cancels one
        /// already asked for, so nothing loads and nothing is reported, while Unity reports an
        /// error.
        /// </summary>
        public static void LoadLevel(string name) { s_PendingLevel = Host.s_Scenes.FindIndex(s => s.name == name); }

        /// <summary>
        /// Only sets Host.Quit, which ends Host.Step(int) but not single Step calls, so frames keep
        /// running until the host stops, where a Unity player would close.
        /// </summary>
        public static void Quit() { Host.Quit = true; }

        /// <summary>Writes a blank placeholder file: nothing is rendered here.</summary>
        public static void CaptureScreenshot(string filename) { System.IO.File.WriteAllBytes(filename, new byte[0]); }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
        public static bool fullScreen;

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString()); }
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "")
        {
            return s_Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return s_Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
        /// <summary>
        /// Does nothing: prefs live only in memory and Host.Reset clears them, while Unity writes
        /// them to disk.
        /// </summary>
        public static void Save() { }
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed, restored by Host.Reset, makes every run draw the same numbers, while Unity
        /// seeds its generator differently at each start.
        /// </summary>
        internal const int Seed = 1234;
        internal static System.Random s_Random = new System.Random(Seed);

        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

        /// <summary>
        /// NextDouble stays below 1, so max itself is never returned, unlike Unity's float Range,
        /// which can return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1)
                    {
                        return v;
                    }
                }
            }
        }
    }
}
