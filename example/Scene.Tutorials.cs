using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The scene's part for tutorials, saved games and replays: the menu's tutorial entries, the start
/// overlay's player names and pictures, the entry of the profile's replay list and the replay controls.
/// </summary>
public static partial class Scene
{
    static partial void ForTutorials()
    {
        // The tutorial tab's entries: tutorials 1, 2 and 3 (indices 0, 1 and 2).
        var menu = Get<MenuManager>();
        for (int i = 0; i < 3; i++)
        {
            int index = i;
            Child<Button>(menu.TutorialPanel.transform, "Tutorial" + (i + 1)).onClick.AddListener(() => MessageManager.Instance.DisplayStartTutorial(index));
        }

        // Prefabs: active objects under an inactive holder, so their clones are active.
        var templates = new GameObject("Prefabs.Tutorials");
        templates.SetActive(false);
        Many(Get<GameOverlaysManager>(), "StartPlayerNameTexts", 4); Many(Get<GameOverlaysManager>(), "StartPlayerImages", 4);

        // An entry of the profile's replays (with one child, as the scene's asset holds it), and the replay controls.
        var entry = Child(templates, "Replay");
        Child(entry, "Replay.child");
        entry.AddComponent<Replay>();
        Get<ProfileManager>().ReplayPrefab = entry;
        var replay = Get<ReplayManager>();
        replay.PauseButton.onClick.AddListener(replay.Pause);
        replay.PlayButton.onClick.AddListener(replay.Play);
        replay.StepButton.onClick.AddListener(replay.Step);
    }

    /// <summary>
    /// Fills an empty serialized array of a scene component with n elements: blank art, or child
    /// objects (each with one child of its own) holding the element's component and the given ones.
    /// </summary>
    static void Many(Component owner, string field, int n, params Type[] with)
    {
        var f = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var old = (Array)f.GetValue(owner);
        if (old != null && old.Length > 0) return;
        var et = f.FieldType.GetElementType();
        var array = Array.CreateInstance(et, n);
        for (int i = 0; i < n && typeof(Object).IsAssignableFrom(et); i++)
        {
            string name = owner.GetType().Name + "." + field + i;
            Object value;
            if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et))
            {
                var go = new GameObject(name);
                go.transform.SetParent(owner.transform, false);
                new GameObject(name + ".child").transform.SetParent(go.transform, false);
                value = et == typeof(GameObject) ? go : go.AddComponent(et);
                foreach (var t in with) go.AddComponent(t);
            }
            else { value = (Object)Activator.CreateInstance(et, true); value.name = name; }
            array.SetValue(value, i);
        }
        f.SetValue(owner, array);
    }
}
