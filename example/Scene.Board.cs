using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's part for the board views, the options and the controller navigation (issue 5): the
/// options panel's toggles and buttons with the events a scene wires to them.
/// </summary>
public static partial class Scene
{
    static partial void ForBoard()
    {
        BoardOptions();
    }

    /// <summary>Options: language toggles, animation speed, sound and music switches, the quit button.</summary>
    static void BoardOptions()
    {
        var options = Get<MenuManager>().OptionsPanel;

        var languages = BoardChild(options, "Languages").AddComponent<ToggleGroup>();
        foreach (var language in new[] { "English", "German" })
        {
            var go = BoardChild(languages.gameObject, "SetLanguage." + language);
            var toggle = go.AddComponent<Toggle>();
            toggle.group = languages;
            var setLanguage = go.AddComponent<SetLanguage>();
            setLanguage.Language = language;
            toggle.onValueChanged.AddListener(setLanguage.ApplyLanguage);
            setLanguage.Init();
        }

        var speeds = BoardChild(options, "Speed").AddComponent<ToggleGroup>();
        foreach (var speed in new[] { 0, 1 })
        {
            var toggle = BoardChild(speeds.gameObject, speed == 0 ? "SpeedNormal" : "SpeedFast").AddComponent<Toggle>();
            toggle.group = speeds;
            toggle.SetIsOnWithoutNotify(PPrefs.GetInt("Speed", 0) == speed);
            toggle.onValueChanged.AddListener(on => { if (on) OptionsManager._.SetSpeed(speed); });
        }

        // The game menu's switches (MainGameScreenManager.GameFxToggle and GameMusicToggle).
        var fx = Find("MainGameScreenManager.GameFxToggle").GetComponent<Toggle>();
        fx.SetIsOnWithoutNotify(PPrefs.GetInt("Sound", 1) == 1);
        fx.onValueChanged.AddListener(on => SoundManager._.ToggleSound(on));
        var music = Find("MainGameScreenManager.GameMusicToggle").GetComponent<Toggle>();
        music.SetIsOnWithoutNotify(PPrefs.GetInt("Music", 1) == 1);
        music.onValueChanged.AddListener(on => SoundManager._.ToggleMusic(on));

        var exit = BoardChild(options, "ExitGameButton");
        exit.AddComponent<Button>().onClick.AddListener(exit.AddComponent<ExitGameButton>().OnClick);
        // The quit prompt moves in and out and catches clicks while shown.
        BoardNeed<zfUGUITweener>(Get<YesNoActionPanelManager>().gameObject);
        BoardNeed<Image>(Get<YesNoActionPanelManager>().gameObject);
    }

    static GameObject BoardChild(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>The object's component of that type, added when it has none (other parts of the scene may add it too).</summary>
    static T BoardNeed<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
