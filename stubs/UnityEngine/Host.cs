// Stand-in for Unity's player loop: Host is what the player and the tests drive;
// Engine keeps the live objects, runs the frame, the messages, the coroutines and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        public static Action<string> SceneBuilder;
        public static string SceneName;
        public static string DeviceFolder = "device";
        public static string DeviceId = "device-0001";
        public static bool QuitRequested;
        public static Action<string> Log = Console.WriteLine;
        public static int Exceptions;   // exceptions thrown by scripts (logged, and the frame goes on, as in Unity)

        public static void LoadScene(string name) => Engine.LoadNow(name);
        public static void Frame() => Engine.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Wait(float seconds)
        {
            float end = Time.time + seconds - 0.0001f;
            while (Time.time < end)
            {
                var sw = Stopwatch.StartNew();
                while (Engine.IoPending() && sw.ElapsedMilliseconds < 16) Thread.Sleep(1);
                Frame();
            }
        }
        public static IEnumerable<GameObject> Roots() => Engine.objects.Where(g => g.transform.parent == null).ToArray();
        public static void Reset() => Engine.Reset();
        // OnApplicationQuit to every live behaviour, as when the app ends.
        public static void Quit() => Engine.SendAll("OnApplicationQuit");

        public static void PressKey(KeyCode key) => Input.keys.Add(key);
        public static void SetTouches(params Touch[] touches) => Input.SetTouches(touches);
        public static void SetMouse(Vector3 position, bool button0Down) { Input.mousePosition = position; Input.mouseDown = button0Down; Input.mouseHeld = button0Down; }
        public static void SetOrientation(DeviceOrientation o) { Input.deviceOrientation = o; Screen.orientation = Screen.FromDevice(o); }
        public static void SetGyro(Quaternion attitude) => Input.gyro.attitude = attitude;
    }

    static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<object> waits = new List<object>();
        static readonly Dictionary<(Type, string, int, bool), MethodInfo> methods = new Dictionary<(Type, string, int, bool), MethodInfo>();
        internal static string pendingLoad;
        internal static AsyncOperation pendingOp;

        internal static void Frame()
        {
            Time.Advance();
            RunStarts();
            // FixedUpdate runs exactly once per frame here. Unity runs it on its own fixed
            // timestep, zero or more times per frame.
            Send("FixedUpdate");
            Send("Update");
            RunCoroutines(false);
            Send("LateUpdate");
            // Input is cleared before OnGUI, so OnGUI sees none of this frame's keys, touches or
            // mouse presses. In Unity, Input state holds for the whole frame.
            Input.EndFrame();
            Send("OnGUI");
            RunCoroutines(true);
            foreach (var d in doomed.ToArray())
                if (d.at <= Time.time + 0.0001f) { doomed.Remove(d); DestroyNow(d.obj); }
            if (pendingLoad != null) { var n = pendingLoad; pendingLoad = null; LoadNow(n); }
        }

        internal static void LoadNow(string name)
        {
            foreach (var g in objects.ToArray())
                if (g.transform.parent == null && !g.keep) DestroyNow(g);
            doomed.RemoveAll(d => d.obj.destroyed);
            Host.SceneName = name;
            Host.SceneBuilder?.Invoke(name);
            var op = pendingOp;
            pendingOp = null;
            if (op != null) op.isDone = true;
        }

        internal static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform.parent == null) DestroyNow(g);
            objects.Clear(); doomed.Clear(); coroutines.Clear(); waits.Clear();
            pendingLoad = null; pendingOp = null;
            Host.SceneName = null; Host.QuitRequested = false; Host.Exceptions = 0;
            Time.Reset(); Input.Reset(); Screen.Reset();
        }

        static MonoBehaviour[] Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static void Send(string msg)
        {
            foreach (var b in Behaviours()) if (b.live && b.started) Call(b, msg);
        }
        internal static void SendAll(string msg)
        {
            foreach (var b in Behaviours()) if (b.live) Call(b, msg);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var list = Behaviours().Where(b => b.live && !b.started).ToArray();
                if (list.Length == 0) return;
                foreach (var b in list)
                {
                    if (b.started || !b.live) continue;
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
            }
        }

        // Awake (once, when first active in the hierarchy), then OnEnable/OnDisable as a behaviour
        // goes live or not; coroutines stop when the object goes inactive.
        internal static void Refresh(GameObject go, bool deep = true)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (go.activeInHierarchy && !c.awoken) { c.awoken = true; if (c is MonoBehaviour m) Call(m, "Awake"); }
                if (c is Behaviour b)
                {
                    bool on = go.activeInHierarchy && b.enabled && b.awoken && !b.destroyed;
                    if (on != b.live) { b.live = on; if (b is MonoBehaviour mb) Call(mb, on ? "OnEnable" : "OnDisable"); }
                }
                if (!go.activeInHierarchy && c is MonoBehaviour s) StopCoroutines(s);
            }
            if (deep) foreach (var ch in go.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        internal static void ScheduleDestroy(Object o, float at) => doomed.Add((o, at));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var tree = g.Tree().ToList();
                foreach (var x in tree)
                    foreach (var b in x.components.OfType<Behaviour>().Where(b => b.live).ToArray())
                        Disable(b);
                foreach (var x in tree)
                {
                    foreach (var c in x.components.ToArray()) Kill(c);
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.Detach();
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is Behaviour b && b.live) Disable(b);
                Kill(c);
                c.go?.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void Disable(Behaviour b)
        {
            b.live = false;
            if (b is MonoBehaviour m) Call(m, "OnDisable");
        }
        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m);
                if (c.awoken) Call(m, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static IEnumerable<Object> Find(Type type) =>
            type == typeof(GameObject) ? objects.Where(g => g.activeInHierarchy).ToArray()
            : objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();

        // Messages: a method of that name, private too, declared in the script's classes; with the
        // asked number of parameters (0 or 1), or, unless exact, the other one.
        internal static MethodInfo Method(Type type, string name, int args, bool exact = false)
        {
            if (methods.TryGetValue((type, name, args, exact), out var m)) return m;
            MethodInfo other = null;
            for (var t = type; t != null && t != typeof(Object) && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (x.Name != name || x.IsGenericMethodDefinition) continue;
                    int n = x.GetParameters().Length;
                    if (n == args) { m = x; break; }
                    if (n <= 1 && !exact) other ??= x;
                }
            return methods[(type, name, args, exact)] = m ?? other;
        }
        static object Call(MonoBehaviour b, string name) => Method(b.GetType(), name, 0, true) is MethodInfo m ? Invoke(b, m, null) : null;
        internal static object Invoke(object target, MethodInfo m, object value)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null); }
            catch (Exception e) { Host.Exceptions++; Host.Log(e.ToString()); return null; }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.routines.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested. A WWW is waited on
        // and resumes in a later frame even when it is done already.
        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            c.waitOn = null;
            while (!c.done)
            {
                if (c.routines.Count == 0) { End(c); return; }
                var e = c.routines.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Host.Exceptions++; Host.Log(ex.ToString()); End(c); return; }
                if (!more) { c.routines.Pop(); continue; }
                if (e.Current is IEnumerator nested && !(nested is CustomYieldInstruction)) { c.routines.Push(nested); continue; }
                c.waitOn = e.Current;
                if (c.waitOn is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }
        internal static void End(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static bool Ready(Coroutine c)
        {
            switch (c.waitOn)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt - 0.0001f && c.frame < Time.frameCount;
                case AsyncOperation a: return a.isDone;
                case Coroutine o: return o.done;
                case CustomYieldInstruction y: return c.frame < Time.frameCount && !((IEnumerator)y).MoveNext();
                default: return c.frame < Time.frameCount;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && (c.waitOn is WaitForEndOfFrame) == endOfFrame && (endOfFrame || Ready(c))) Step(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.ToArray()) if (c.owner == (object)owner) End(c);
        }

        internal static void Track(object wait) => waits.Add(wait);
        // A download or load that is not done yet (the host lets real time pass for it).
        internal static bool IoPending()
        {
            waits.RemoveAll(w => w is AsyncOperation a ? a.isDone : !((CustomYieldInstruction)w).keepWaiting);
            return waits.Count > 0;
        }
    }
}
