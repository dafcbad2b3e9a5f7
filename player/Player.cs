// Stands in for the phone (the host): runs the game's frames and turns a user's commands (taps,
// swipes, keys, turning the phone, messages from the Java side) into what Unity and NGUI would send.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The player keeps one growing output buffer: Run returns only its own slice of it, and Echo gets
/// each line as it is printed.
/// </summary>
public class Player
{
    public const string DefaultApi = "http://127.0.0.1:8800/app/";
    /// <summary>
    /// The fixed screen point that swipes, drags and pinches start from or move around.
    /// </summary>
    static readonly Vector2 Centre = new Vector2(320, 568);
    readonly StringBuilder output = new StringBuilder();
    public Action<string> Echo;      // each printed line as it comes (the console program prints them)
    /// <summary>
    /// Goes true after the quit command, or when the host reports a quit request; the console loop
    /// stops on it.
    /// </summary>
    public bool Done => quit || Host.QuitRequested;
    public string Output => output.ToString();   // everything printed so far
    bool quit;

    // Starts the game: sets the content server's address before JsonDataRead is made, loads FirstScene
    // and runs a few frames.
    public Player(string api = DefaultApi, string deviceDir = "device", string deviceId = "device-0001")
    {
        JsonDataRead.BasePath = api.EndsWith("/") ? api : api + "/";
        // Host log lines go through Print, so they land in Output and reach Echo like command
        // results.
        Host.Log = Print;
        Host.Reset();
        Host.DeviceFolder = deviceDir;
        Host.DeviceId = deviceId;
        Host.SceneBuilder = Scenes.Build;
        Host.LoadScene("FirstScene");
        // Two frames run before the first command.
        Host.Frames(2);
    }

    void Print(string line) { output.AppendLine(line); Echo?.Invoke(line); }

    // Runs one command line; returns what was printed during it.
    public string Run(string line)
    {
        // The buffer length before the command marks where this command's text starts, so the
        // return value holds only what it printed.
        int start = output.Length;
        // The scene name from before the command, so a scene change caused by the command is
        // reported as "scene: NAME".
        string scene = Host.SceneName;
        // Words are split on spaces with empty entries dropped; a null or blank line does nothing
        // and returns "".
        var a = (line ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length > 0)
        {
            // Do gets the lower-cased command, its words, and the raw text after the first word
            // with inner spacing kept. Refused prints its message alone; other failures print
            // "error: ", and for a method invoked by reflection the inner exception's message.
            try { Print(Do(a[0].ToLowerInvariant(), a.Skip(1).ToArray(), Rest(line, 1))); }
            catch (Refused e) { Print(e.Message); }
            catch (Exception e) { Print("error: " + (e is TargetInvocationException t ? t.InnerException : e).Message); }
            if (Host.SceneName != scene) Print("scene: " + Host.SceneName);
        }
        return output.ToString(start, output.Length - start);
    }

    static string Rest(string line, int skip)
    {
        var s = line.Trim();
        // Drops the first skip words, e.g. Rest("type  box  hi there", 1) gives "box  hi there"
        // and skip 2 gives "hi there"; with too few words it gives "".
        for (int i = 0; i < skip; i++) { int sp = s.IndexOf(' '); s = sp < 0 ? "" : s.Substring(sp + 1).TrimStart(); }
        return s;
    }

    string Do(string cmd, string[] a, string rest)
    {
        switch (cmd)
        {
            case "wait": case "frames":
                // wait takes seconds, frames takes a count with the fraction cut off ("frames 2.7"
                // runs 2); both report the game time to two decimals.
                if (cmd == "wait") Host.Wait(F(a, 0)); else Host.Frames((int)F(a, 0));
                return "time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture);
            case "show": return Show().TrimEnd();
            case "click":
                {
                    // The whole rest is the object name, so names with spaces work; Tap refuses
                    // while input is off, and a blank touch is set before OnClick.
                    var go = Tap(Need(rest));
                    Touching(Vector2.zero);
                    go.SendMessage("OnClick", null, SendMessageOptions.RequireReceiver);
                    Host.Frame();
                    return "clicked " + Path(go);
                }
            case "call": return Call(a);
            case "send":
                {
                    // Looked up with GameObject.Find, not Tap, so this goes through even while
                    // input is off; the message gets the text from the third word on.
                    var go = GameObject.Find(a[0]) ?? throw new Exception("no object " + a[0]);
                    go.SendMessage(a[1], Rest(rest, 2), SendMessageOptions.RequireReceiver);
                    Host.Frame();
                    return "sent " + a[1] + " to " + a[0];
                }
            case "swipe":
                {
                    // swipe NAME DX [DY], DY defaulting to 0: press, one frame, move, release, one
                    // frame.
                    var go = Tap(a[0]);
                    var d = new Vector2(F(a, 1), a.Length > 2 ? F(a, 2) : 0);
                    Host.SetMouse(Centre, true);
                    Touching(Vector2.zero);
                    go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                    Host.Frame();
                    Drag(go, d);
                    go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                    Host.Frame();
                    return "swiped " + Path(go) + " by " + d;
                }
            case "drag":
                {
                    // drag NAME DX DY needs both numbers and moves once with no press or release.
                    var go = Tap(a[0]);
                    var d = new Vector2(F(a, 1), F(a, 2));
                    Drag(go, d);
                    Host.Frame();
                    return "dragged " + Path(go) + " by " + d;
                }
            case "tap":
                // Screen coordinates straight to the touch input, with no object lookup and no
                // input-off check.
                Host.SetTouches(new Touch { position = new Vector2(F(a, 0), F(a, 1)), phase = TouchPhase.Began });
                Host.Frame();
                return "tapped " + a[0] + "," + a[1];
            case "type":
                {
                    // The value is everything after the object name, spaces included.
                    var input = Tap(a[0]).GetComponent<UIInput>() ?? throw new Exception(a[0] + " has no UIInput");
                    input.value = Rest(rest, 1);
                    Host.Frame();
                    return "typed \"" + input.value + "\"";
                }
            case "select":
                {
                    var list = Tap(a[0]).GetComponent<UIPopupList>() ?? throw new Exception(a[0] + " has no UIPopupList");
                    list.value = Rest(rest, 1);
                    Host.Frame();
                    return "selected \"" + list.value + "\"";
                }
            case "key":
                // "escape" and "back" both press Escape; anything else fails.
                if (a.Length == 0 || (a[0] != "escape" && a[0] != "back")) throw new Exception("keys: escape");
                Host.PressKey(KeyCode.Escape);
                Host.Frame();
                return "key escape";
            case "pinch": Pinch(F(a, 0), F(a, 1)); return "pinched " + a[0] + " -> " + a[1];
            case "orient":
                // An unknown orientation throws from inside the expression, so no orientation is
                // set.
                Host.SetOrientation(a[0] == "landscape" ? DeviceOrientation.LandscapeLeft : a[0] == "portrait" ? DeviceOrientation.Portrait
                    : throw new Exception("orient portrait|landscape"));
                Host.Frame();
                return "orientation " + a[0];
            case "gyro":
                // Needs four numbers, taken as x y z w.
                Host.SetGyro(new Quaternion(F(a, 0), F(a, 1), F(a, 2), F(a, 3)));
                Host.Frame();
                return "gyro " + string.Join(" ", a);
            case "recognize":
                {
                    // Metadata is the text after the target name, or null when there is none; a
                    // count of 0 means no listener got the recognition.
                    int n = Vuforia.CloudRecognition.Recognize(a[0], a.Length > 1 ? Rest(rest, 1) : null);
                    Host.Frame();
                    return n > 0 ? "recognized " + a[0] : "no cloud recognition is listening";
                }
            case "lose": { int n = Vuforia.CloudRecognition.Lose(); Host.Frame(); return "lost " + n + " target(s)"; }
            case "pause": case "resume":   // the app goes to the background / comes back: OnApplicationPause to the active objects
                // Only active objects are visited; the list is taken in full before any handler
                // runs. pause sends true, resume false; the reply is "paused" or "resumed".
                foreach (var t in Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).ToList())
                    t.gameObject.SendMessage("OnApplicationPause", cmd == "pause", SendMessageOptions.DontRequireReceiver);
                Host.Frame();
                return cmd + "d";
            // The whole rest is the scene name.
            case "load": Host.LoadScene(Need(rest)); Host.Frame(); return "loaded " + rest;
            case "quit": Host.Quit(); quit = true; return "bye";
            default: throw new Exception("unknown command " + cmd);
        }
    }

    static string Need(string s) => s.Length > 0 ? s : throw new Exception("missing argument");
    /// <summary>
    /// Parsed with the invariant culture, so "1.5" works and "1,5" fails; an index past the words
    /// gives "missing number".
    /// </summary>
    static float F(string[] a, int i) =>
        i < a.Length ? float.Parse(a[i], CultureInfo.InvariantCulture) : throw new Exception("missing number");

    // NGUI passes no taps while every UI camera has its input off (CameraFade during a fade).
    static void Allowed()
    {
        // Object commands and call check this first, so while a fade has input off they are
        // refused without touching anything.
        if (!UICamera.TapsAllowed) throw new Refused();
    }
    /// <summary>
    /// A type of its own so Run prints the message without the "error: " prefix.
    /// </summary>
    class Refused : Exception { public Refused() : base("refused: input is off (a fade is running)") { } }

    static GameObject Tap(string name) { Allowed(); return Find(name) ?? throw new Exception("no active object " + name); }

    /// <summary>
    /// Handlers that read UICamera.currentTouch see a fresh touch carrying this delta.
    /// </summary>
    static void Touching(Vector2 delta) => UICamera.currentTouch = new UICamera.MouseOrTouch { delta = delta };

    // One finger moved by d over go: the touch, then OnDrag.
    static void Drag(GameObject go, Vector2 d)
    {
        // One moved touch at Centre + d with delta d, then OnDrag; no frame runs here, callers run
        // it.
        Host.SetTouches(new Touch { position = Centre + d, deltaPosition = d, phase = TouchPhase.Moved });
        Touching(d);
        go.SendMessage("OnDrag", d, SendMessageOptions.DontRequireReceiver);
    }

    // An active object by path (a/b/c from a root, or ending a path), else by name, breadth-first;
    // NAME#i is the i-th (from 0) of the objects that NAME matches.
    public static GameObject Find(string name)
    {
        // "Button#1" gives name "Button" and index 1; a '#' at the start or a non-number after it
        // leaves the name whole.
        int hash = name.LastIndexOf('#');
        int index = hash > 0 && int.TryParse(name.Substring(hash + 1), out var i) ? i : -1;
        if (index >= 0) name = name.Substring(0, hash);
        var exact = new List<GameObject>(); var byName = new List<GameObject>(); var bySuffix = new List<GameObject>();
        // Roots are checked for activeInHierarchy, children only for activeSelf, which is enough
        // because only active parents are walked.
        var queue = new Queue<GameObject>(Host.Roots().Where(g => g.activeInHierarchy));
        while (queue.Count > 0)
        {
            var g = queue.Dequeue();
            var p = Path(g);
            // Each object falls into the first class it fits: whole path equal, else its own name,
            // else a path ending in "/NAME" (so "Panel/OK" finds "Root/Panel/OK").
            if (p == name) exact.Add(g);
            else if (g.name == name) byName.Add(g);
            else if (p.EndsWith("/" + name)) bySuffix.Add(g);
            foreach (Transform c in g.transform) if (c.gameObject.activeSelf) queue.Enqueue(c.gameObject);
        }
        // Exact paths come before name matches and name matches before suffix matches, each in
        // breadth-first order; an index past the end gives null.
        var all = exact.Concat(byName).Concat(bySuffix).ToList();
        return index < 0 ? all.FirstOrDefault() : index < all.Count ? all[index] : null;
    }

    /// <summary>
    /// Root first, joined with '/', e.g. "Root/Panel/OK".
    /// </summary>
    public static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    // The live component of a type (by class name), optionally on a named object: [NAME:]Type.
    public static Component Live(string type)
    {
        int colon = type.IndexOf(':');
        // "Menu:UIManager" looks on the object Menu; with no colon, Substring(colon + 1) is the
        // whole text and the first live component of the type anywhere is used.
        var go = colon < 0 ? null : Find(type.Substring(0, colon)) ?? throw new Exception("no active object " + type.Substring(0, colon));
        var t = TypeOf(type.Substring(colon + 1));
        var c = go != null ? go.GetComponent(t) : Object.FindObjectOfType(t) as Component;
        return c ?? throw new Exception("no live " + type);
    }

    /// <summary>
    /// Each assembly is tried first by full name, then by simple name among Component types; the
    /// first assembly that gives a type wins.
    /// </summary>
    static Type TypeOf(string name) =>
        AppDomain.CurrentDomain.GetAssemblies().Select(s => s.GetType(name) ?? s.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t)))
            .FirstOrDefault(t => t != null) ?? throw new Exception("no type " + name);

    // call [NAME:]Type.Method ARGS: a button whose onClick calls that public method.
    string Call(string[] a)
    {
        Allowed();
        // The last dot splits the target from the method: "Menu:Ctrl.Open" gives component
        // "Menu:Ctrl" and method "Open".
        int dot = a[0].LastIndexOf('.');
        var c = Live(a[0].Substring(0, dot));
        string name = a[0].Substring(dot + 1);
        var args = a.Skip(1).ToArray();
        // Among public methods of that name, the one whose parameter count is closest to the
        // number of words is taken; ties keep GetMethods order.
        var m = c.GetType().GetMethods().Where(x => x.Name == name)
            .OrderBy(x => Math.Abs(x.GetParameters().Length - args.Length)).FirstOrDefault()
            ?? throw new Exception("no public method " + a[0]);
        var ps = m.GetParameters();
        // A single string parameter takes all the words joined by spaces, so "call Ctrl.Say hi
        // there" passes "hi there".
        if (ps.Length == 1 && ps[0].ParameterType == typeof(string)) args = new[] { string.Join(" ", args) };
        if (ps.Length != args.Length) throw new Exception(a[0] + " takes " + ps.Length + " argument(s)");
        // Each word is converted to its parameter type with the invariant culture, e.g. "3" to int
        // 3 and "true" to bool.
        var values = ps.Select((p, i) => Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        var r = m.Invoke(c, values);
        // A method returning IEnumerator is run as a coroutine on the component; the frame after
        // it lets the coroutine take its first step.
        if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
        Host.Frame();
        return "called " + a[0] + (r == null || r is IEnumerator ? "" : " -> " + r);
    }

    // Two fingers on a horizontal line through the centre, from FROM px apart to TO px apart.
    static void Pinch(float from, float to)
    {
        const int steps = 5;
        // Finger 0 sits left of Centre and finger 1 right, each half the distance away, with a
        // delta of half the change.
        Touch T(int id, float dist, float prev, TouchPhase ph)
        {
            float s = id == 0 ? -0.5f : 0.5f;
            return new Touch { position = Centre + new Vector2(s * dist, 0), deltaPosition = new Vector2(s * (dist - prev), 0), phase = ph };
        }
        // Pinching 100 to 200: both fingers begin 50 px either side of Centre; at step 1 the
        // distance is 120, so each sits 60 px out with a 10 px delta. Six frames run in all and no
        // touch ends.
        Host.SetTouches(T(0, from, from, TouchPhase.Began), T(1, from, from, TouchPhase.Began));
        Host.Frame();
        for (int i = 1; i <= steps; i++)
        {
            float d = from + (to - from) * i / steps, p = from + (to - from) * (i - 1) / steps;
            Host.SetTouches(T(0, d, p, TouchPhase.Moved), T(1, d, p, TouchPhase.Moved));
            Host.Frame();
        }
    }

    // The screen as text: the scene, then the active objects as a tree.
    public string Show()
    {
        // The header notes "(input off)" while taps are refused.
        var sb = new StringBuilder("scene: " + Host.SceneName + (UICamera.TapsAllowed ? "" : " (input off)") + "\n");
        foreach (var g in Host.Roots().Where(g => g.activeInHierarchy)) Tree(sb, g, 0);
        return sb.ToString();
    }

    static void Tree(StringBuilder sb, GameObject g, int depth)
    {
        // Two spaces of indent for each level.
        sb.Append(' ', depth * 2).Append(g.name).Append(Describe(g)).Append('\n');
        foreach (Transform c in g.transform) if (c.gameObject.activeSelf) Tree(sb, c.gameObject, depth + 1);
    }

    static string Describe(GameObject g)
    {
        var s = new StringBuilder();
        var t = g.transform;
        // Position shows only when x or y rounds to nonzero; z is left out.
        if (N(t.localPosition.x) != "0" || N(t.localPosition.y) != "0") s.Append(" @(" + N(t.localPosition.x) + "," + N(t.localPosition.y) + ")");
        var sc = t.localScale;
        // A non-uniform scale prints as a vector; a uniform one only when it isn't 1.
        if (sc.x != sc.y || sc.y != sc.z) s.Append(" x" + N(sc));
        else if (sc.x != 1) s.Append(" x" + N(sc.x));
        var e = t.localEulerAngles;
        // turns about x/y (spinners turn about z, left out)
        if (N(e.x) != "0" || N(e.y) != "0") s.Append(" rot" + N(e));
        // Each component is described by the first case it matches, so order counts; scripts from
        // the game's assembly are searched for Cubemap fields and the faces set on them are
        // listed.
        foreach (var c in g.GetComponents<Component>())
            switch (c)
            {
                case UILabel l: s.Append(" \"" + Short(l.text) + "\""); break;
                case UITexture x:
                    s.Append(x.mainTexture ? " tex " + x.mainTexture.width + "x" + x.mainTexture.height : " tex none");
                    if (x.mainTexture && (x.width != x.mainTexture.width || x.height != x.mainTexture.height)) s.Append(" size " + x.width + "x" + x.height);
                    break;
                case UISprite p: if (!string.IsNullOrEmpty(p.spriteName)) s.Append(" sprite " + p.spriteName); break;
                case AudioSource au: if (au.isPlaying) s.Append(" playing " + au.clip.name + (au.mute ? " (muted)" : "")); break;
                case UIInput i: s.Append(" input \"" + i.value + "\""); break;
                case MediaPlayerCtrl v: s.Append(" video " + v.GetCurrentState()); break;
                case WebViewObject wv: s.Append(" web " + wv.Url + (wv.Visible ? " (visible)" : " (hidden)")); break;
                // The field of view shows only when it differs from 60.
                case Camera cam: if (cam.fieldOfView != 60) s.Append(" fov " + N(cam.fieldOfView)); break;
                case UIProgressBar pb: s.Append(" value " + N(pb.value)); break;
                case Renderer r when r.sharedMaterial != null && r.sharedMaterial.mainTexture: s.Append(" tex " + r.sharedMaterial.mainTexture.width + "x" + r.sharedMaterial.mainTexture.height); break;
                case UIPopupList pl: s.Append(" choice \"" + pl.value + "\""); break;
                case MonoBehaviour m when m.GetType().Assembly == typeof(JsonDataRead).Assembly:
                    foreach (var f in m.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                        if (f.GetValue(m) is Cubemap cm)
                            s.Append(" cubemap " + (cm.FacesSet.Any() ? string.Join(",", cm.FacesSet.Select(Face)) : "empty"));
                    break;
            }
        // A widget's alpha is added after the components when it is below 1.
        if (g.GetComponent<UIWidget>() is UIWidget w && w.alpha < 1) s.Append(" alpha " + N(w.alpha));
        return s.ToString();
    }

    /// <summary>
    /// CubemapFace names such as PositiveX and NegativeZ become "+X" and "-Z".
    /// </summary>
    static string Face(CubemapFace f) => (f.ToString().StartsWith("Pos") ? "+" : "-") + f.ToString().Substring(8);
    static string N(Vector3 v) => "(" + N(v.x) + "," + N(v.y) + "," + N(v.z) + ")";
    /// <summary>
    /// One decimal, invariant culture, e.g. 12.34 gives "12.3"; adding 0.0 turns a rounded -0 into
    /// 0 so "-0" never prints.
    /// </summary>
    static string N(float f) => (Math.Round(f, 1) + 0.0).ToString(CultureInfo.InvariantCulture);
    static string Short(string s)
    {
        // Newlines show as \n; text over 60 characters is cut to 57 plus "...", 60 in all.
        s = (s ?? "").Replace("\n", "\\n");
        return s.Length > 60 ? s.Substring(0, 57) + "..." : s;
    }
}
