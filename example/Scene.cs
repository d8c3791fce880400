using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part of the first scene: one GameObject for each of the scene's managers,
/// named after its main component, and the references between them that a scene would hold.
/// </summary>
public static partial class Scene
{
    static readonly Assembly game = typeof(MenuManager).Assembly;

    /// <summary>The components that sit on their own GameObject in the scene besides the singletons.</summary>
    static readonly Type[] extra = { typeof(OneSignalInit), typeof(DelayAnimation) };

    public static List<GameObject> Roots = new List<GameObject>();

    /// <summary>Builds the scene: every singleton manager of the game and the extra components, then wakes them.</summary>
    public static void Build()
    {
        Roots.Clear();
        var camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Roots.Add(camera);
        var types = game.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters && IsSingleton(t))
            .Concat(extra).Distinct().OrderBy(t => t.Name).ToList();
        var made = new Dictionary<Type, Component>();
        foreach (var t in types)
        {
            var go = new GameObject(t.Name);
            go.SetActive(false);
            if (t == typeof(DelayAnimation)) go.AddComponent<Animator>();
            made[t] = go.AddComponent(t);
            Roots.Add(go);
        }
        foreach (var c in made.Values) Wire(c, made);
        Get<InputTypeHelper>().Axes = new[] { "Horizontal", "Vertical" };
        ForTurns(); ForLocalGame(); ForBoard(); ForTutorials(); ForOnline(); ForAccount(); ForStore();
        foreach (var go in Roots) go.SetActive(true);
    }

    // What each part of the scene adds: lists, prefabs and links that its scripts index (Scene.*.cs).
    static partial void ForLocalGame();
    static partial void ForTurns();
    static partial void ForBoard();
    static partial void ForTutorials();
    static partial void ForOnline();
    static partial void ForAccount();
    static partial void ForStore();

    /// <summary>The scene's component of that type.</summary>
    public static T Get<T>() where T : Component
    {
        return (T)FindComponent(typeof(T).Name);
    }

    /// <summary>Runs the loop for that much loop time, letting each frame's server replies land first.</summary>
    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += EngineLoop.FrameTime)
        {
            ddNet.BaseLogic.Net.ServerConnection.WaitForPending(2000);
            BestHTTP.HTTPRequest.WaitForPending(2000);
            EngineLoop.Step();
        }
    }

    static bool IsSingleton(Type t)
    {
        for (var b = t.BaseType; b != null; b = b.BaseType)
            if (b.IsGenericType && b.GetGenericTypeDefinition().Name.StartsWith("zfMonoBehaviourSingleton")) return true;
        return false;
    }

    /// <summary>Sets each empty field of a scene component's type to the scene's component of that type.</summary>
    static void Wire(Component c, Dictionary<Type, Component> made)
    {
        for (var t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                // A scene holds serialized arrays, lists and strings empty, never null.
                if (f.FieldType == typeof(string)) { f.SetValue(c, ""); continue; }
                if (f.FieldType.IsArray) { f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0)); continue; }
                if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) { f.SetValue(c, Activator.CreateInstance(f.FieldType)); continue; }
                var match = made.Values.FirstOrDefault(m => f.FieldType.IsInstanceOfType(m));
                if (match != null) f.SetValue(c, match);
            }
    }

    /// <summary>The live object of that name, active ones first; NAME#n is the n-th of them (from 1).</summary>
    public static GameObject Find(string name)
    {
        // "NAME/N": the Nth child of that object (entries made from one prefab share a name).
        int slash = name.LastIndexOf('/'), n;
        if (slash > 0 && int.TryParse(name.Substring(slash + 1), out n))
        {
            var parent = Find(name.Substring(0, slash));
            return parent != null && n < parent.transform.childCount ? parent.transform.GetChild(n).gameObject : null;
        }
        int hash = name.LastIndexOf('#');
        int skip = hash > 0 && int.TryParse(name.Substring(hash + 1), out n) && n > 0 ? n - 1 : -1;
        var all = EngineLoop.FindAll(skip >= 0 ? name.Substring(0, hash) : name, true);
        return all.Where(g => g.activeInHierarchy).Concat(all.Where(g => !g.activeInHierarchy)).Skip(skip).FirstOrDefault();
    }

    /// <summary>The live instance of the component type of that name, active ones first.</summary>
    public static Component FindComponent(string typeName)
    {
        var type = game.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
        if (type == null) return null;
        return UnityEngine.Object.FindObjectsOfType(type, true).Cast<Component>().OrderBy(c => !c.gameObject.activeInHierarchy).FirstOrDefault();
    }

    /// <summary>Calls a public method of a live component with arguments parsed to its parameters' types.</summary>
    public static object Call(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        var c = FindComponent(target.Substring(0, dot));
        if (c == null) throw new ArgumentException("no live component " + target.Substring(0, dot));
        var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null) throw new ArgumentException("no method " + target);
        var ps = m.GetParameters();
        var values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        return m.Invoke(c, values);
    }

    static object Parse(string s, Type t)
    {
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(Guid)) return Guid.Parse(s);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(t);
            foreach (var part in s.Split(',', StringSplitOptions.RemoveEmptyEntries)) list.Add(Parse(part, t.GetGenericArguments()[0]));
            return list;
        }
        return Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>What is shown under that object: active or not, texts, sprite names (hidden: a switched-off sprite or image), a panel's alpha, the sound playing, interactable.</summary>
    public static string Show(GameObject go, int depth = 0)
    {
        var sb = new System.Text.StringBuilder();
        string pad = new string(' ', depth * 2);
        sb.Append(pad).Append(go.name).Append(go.activeSelf ? " [active]" : " [inactive]");
        foreach (var t in go.GetComponents<Text>()) sb.Append(" text=\"").Append(t.text).Append('"');
        foreach (var t in go.GetComponents<TMPro.TMP_Text>()) sb.Append(" text=\"").Append(t.text).Append('"');
        foreach (var i in go.GetComponents<Image>()) sb.Append(!i.enabled ? " hidden" : i.sprite != null ? " sprite=" + i.sprite.name : "");
        foreach (var r in go.GetComponents<SpriteRenderer>()) sb.Append(!r.enabled ? " hidden" : r.sprite != null ? " sprite=" + r.sprite.name : "");
        foreach (var g in go.GetComponents<CanvasGroup>()) sb.Append(" alpha=").Append(g.alpha);
        foreach (var a in go.GetComponents<AudioSource>()) sb.Append(" playing=").Append(a.isPlaying ? a.clip.name : "none");
        foreach (var r in go.GetComponents<RawImage>()) if (r.texture != null) sb.Append(" texture=").Append(r.texture.name).Append(' ').Append(r.texture.width).Append('x').Append(r.texture.height);
        foreach (var f in go.GetComponents<InputField>()) sb.Append(" input=\"").Append(f.text).Append('"');
        foreach (var s in go.GetComponents<Selectable>()) sb.Append(" interactable=").Append(s.interactable);
        foreach (var t in go.GetComponents<Toggle>()) sb.Append(" isOn=").Append(t.isOn);
        // How the board and the cameras are turned, moved and framed.
        if (go.transform.localEulerAngles != Vector3.zero) sb.Append(" rotation=").Append(go.transform.localEulerAngles);
        if (go.GetComponent<Collider>() != null) sb.Append(" position=").Append(go.transform.localPosition);
        foreach (var c in go.GetComponents<Camera>()) sb.Append(c.orthographic ? " size=" + c.orthographicSize : " position=" + go.transform.localPosition);
        sb.Append('\n');
        if (go.activeSelf || depth == 0)
            foreach (Transform child in go.transform) sb.Append(Show(child.gameObject, depth + 1));
        return sb.ToString();
    }
}
