// Stands in for Unity's scene files: a scene is its controller on a root built inactive, every public
// object field filled with a new object (prefab fields with a template outside the scene), then activated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Object = UnityEngine.Object;

// How one field ("Type.field") is filled; unset members keep the generic behaviour.
public class Rule
{
    public int Count;                       // length of an array field (default 0)
    public Type[] Add = Type.EmptyTypes;    // more components on the field's object
    public (string name, Type type)[] Kids = { };   // child objects with one component each
    public string Name;                     // object name (default: the field's name)
    public string Under;                    // parent: the object of this other field of the same component
    public string On;                       // "" = the component's own object, else the object at this path under the root
    public bool Prefab, Skip, Off;          // template / left unset / built inactive
    public Vector3 Pos, Step;               // local position (array element i: Pos + i * Step)
    public Action<GameObject> Then;         // last touches
}

public class Scene
{
    public Type Controller;
    public Type[] OnRoot = Type.EmptyTypes;
    public string MainCamera = "Camera";    // path of the camera tagged MainCamera
    public readonly List<(string path, Type[] types, bool root)> Objects = new List<(string, Type[], bool)>();
    public Action<GameObject> Then;
    public Scene Obj(string path, params Type[] types) { Objects.Add((path, types, false)); return this; }
    // A root of its own (for scripts that call DontDestroyOnLoad on their object).
    public Scene Loose(string name, params Type[] types) { Objects.Add((name, types, true)); return this; }
}

public static partial class Scenes
{
    public static readonly Dictionary<string, Scene> All = new Dictionary<string, Scene>();
    public static readonly Dictionary<string, Rule> Rules = new Dictionary<string, Rule>();
    // Components that come with a component wherever the builder puts it (GetComponent lookups).
    public static readonly Dictionary<Type, Type[]> With = new Dictionary<Type, Type[]>();
    static readonly Assembly scripts = typeof(JsonDataRead).Assembly;
    static readonly Regex prefabName = new Regex("Prefab|Org");
    // Shared by the tables: a radial progress bar; a waiting bar's spinner and percent label.
    static readonly Type[] Radial = T(typeof(ProgressBar.ProgressRadialBehaviour));
    static readonly (string, Type)[] Spinner = { ("circle", typeof(UITexture)), ("percent", typeof(UILabel)) };

    static Scenes()
    {
        With[typeof(UIScrollView)] = T(typeof(UIPanel), typeof(UICenterOnChild));
        With[typeof(TouchModel)] = With[typeof(TouchModelH)] = With[typeof(TouchObject)] = T(typeof(TouchController));
        With[typeof(ProgressBar.ProgressRadialBehaviour)] = T(typeof(UITexture));
        StartScenes(); VRScenes(); MoreScenes(); ARScenes();
    }
    static partial void StartScenes();
    static partial void VRScenes();
    static partial void MoreScenes();
    static partial void ARScenes();

    public static Scene Add(string name, Type controller, params Type[] onRoot) =>
        All[name] = new Scene { Controller = controller, OnRoot = onRoot };
    public static void R(string typeField, Rule rule) => Rules[typeField] = rule;
    public static Type[] T(params Type[] types) => types;

    // Host.SceneBuilder: builds the named scene (an unknown name gives an empty scene with a camera).
    public static void Build(string name)
    {
        All.TryGetValue(name, out var scene);
        new Builder().Run(scene ?? new Scene());
    }

    class Builder
    {
        readonly GameObject prefabs = Inactive("Prefabs");   // templates: never active, so out of the scene
        readonly List<GameObject> roots = new List<GameObject>();
        readonly List<Component> scene = new List<Component>();
        readonly Queue<(Component c, List<Component> scope)> todo = new Queue<(Component, List<Component>)>();
        GameObject root;

        static GameObject Inactive(string name) { var g = new GameObject(name); g.SetActive(false); return g; }

        public void Run(Scene s)
        {
            root = Inactive(s.Controller?.Name ?? "Scene");
            roots.Add(root);
            if (s.Controller != null) AddTo(root, s.Controller, scene);
            AddTo(root, typeof(UIPanel), scene);
            foreach (var t in s.OnRoot) AddTo(root, t, scene);
            New("Camera", root.transform, scene, typeof(Camera), typeof(UICamera));
            foreach (var (path, types, loose) in s.Objects)
            {
                int cut = path.LastIndexOf('/');
                var parent = loose ? null : cut < 0 ? root.transform : root.transform.Find(path.Substring(0, cut));
                var go = New(path.Substring(cut + 1), parent, scene, types);
                if (loose) roots.Add(go);
            }
            var main = root.transform.Find(s.MainCamera);
            if (main != null) main.gameObject.tag = "MainCamera";
            while (todo.Count > 0) { var (c, scope) = todo.Dequeue(); Fill(c, scope); }
            s.Then?.Invoke(root);
            foreach (var r in roots) r.SetActive(true);
        }

        GameObject New(string name, Transform parent, List<Component> scope, params Type[] types)
        {
            var go = parent == null ? Inactive(name) : new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (var t in types) AddTo(go, t, scope);
            return go;
        }

        void AddTo(GameObject go, Type type, List<Component> scope)
        {
            if (type == typeof(GameObject) || type == typeof(Transform)) return;
            Component c;
            try { c = go.AddComponent(type); }
            catch (Exception e)
            {
                Host.Log("builder: no " + type.Name + " on " + go.name + ": " + (e.InnerException ?? e).Message);
                return;
            }
            scope.Add(c);
            if (type.Assembly == scripts) todo.Enqueue((c, scope));
            if (With.TryGetValue(type, out var with))
                foreach (var w in with) if (go.GetComponent(w) == null) AddTo(go, w, scope);
        }

        static Rule RuleFor(Type type, string field)
        {
            for (var t = type; t != null; t = t.BaseType)
                if (Rules.TryGetValue(t.Name + "." + field, out var r)) return r;
            return null;
        }

        void Fill(Component c, List<Component> scope)
        {
            for (var t = c.GetType(); t != null && t.Assembly == scripts; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) FillField(c, f, scope);
        }

        void FillField(Component c, FieldInfo f, List<Component> scope)
        {
            if (f.GetValue(c) is Object o && o) return;
            var rule = RuleFor(c.GetType(), f.Name) ?? new Rule();
            if (rule.Skip) return;
            var type = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (type == typeof(Cubemap)) { f.SetValue(c, new Cubemap(512, TextureFormat.RGBA32, false) { name = f.Name }); return; }
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return;
            if (!f.FieldType.IsArray) { f.SetValue(c, Make(c, f.Name, type, rule, scope, 0)); return; }
            var arr = Array.CreateInstance(type, rule.Count);
            for (int i = 0; i < rule.Count; i++) arr.SetValue(Make(c, f.Name + i, type, rule, scope, i), i);
            f.SetValue(c, arr);
        }

        Object Make(Component c, string name, Type type, Rule rule, List<Component> scope, int index)
        {
            bool prefab = rule.Prefab || prefabName.IsMatch(name);
            GameObject go = null;
            if (!prefab && rule.On != null)
                go = rule.On == "" ? c.gameObject : root.transform.Find(rule.On)?.gameObject;
            else if (!prefab && (type.Assembly == scripts || type.Namespace == "Vuforia") && scope.FirstOrDefault(type.IsInstanceOfType) is Component shared)
                return shared;   // the app's own components are shared within the scene
            if (go != null)
            {
                if (go.GetComponent(type) == null) AddTo(go, type, scope);
            }
            else
            {
                var parent = prefab ? prefabs.transform : rule.Under != null ? ObjectOf(c, rule.Under, scope).transform : c.transform;
                if (prefab) scope = new List<Component>();
                go = New(rule.Name ?? name, parent, scope, type);
                go.transform.localPosition = rule.Pos + rule.Step * index;
                foreach (var (kid, t) in rule.Kids) New(kid, go.transform, scope, t);
                if (rule.Off) go.SetActive(false);
            }
            foreach (var t in rule.Add) AddTo(go, t, scope);
            rule.Then?.Invoke(go);
            return type == typeof(GameObject) ? go : go.GetComponent(type);
        }

        GameObject ObjectOf(Component c, string field, List<Component> scope)
        {
            var f = c.GetType().GetField(field);
            FillField(c, f, scope);
            var v = f.GetValue(c);
            return v as GameObject ?? ((Component)v).gameObject;
        }
    }
}
