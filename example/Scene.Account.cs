using System;
using System.Reflection;
using UnityEngine;

/// <summary>The account part of the scene: the panels, lists and prefabs that the profile, friends, chat, ranking and password-reset screens index.</summary>
public static partial class Scene
{
    static partial void ForAccount()
    {
        // The reset panel moves in and out with its own tweener; step two is a panel of its own.
        var reset = Get<ResetPasswordManager>();
        reset.gameObject.AddComponent<zfUGUITweener>();
        SetField(reset, "Step2Tweener", Child<zfUGUITweener>(reset, "ResetPasswordManager.Step2Tweener"));
    }

    /// <summary>A child of the component's object carrying a new component of that type.</summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static void SetField(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new ArgumentException("no field " + field + " on " + target.GetType().Name);
    }
}
