using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's part for the board views, the options and the controller navigation: the
/// options panel's toggles and buttons with the events a scene wires to them.
/// </summary>
public static partial class Scene
{
    static partial void ForBoard()
    {
        BoardOptions();
        BoardNavigation();
        BoardHistory();
        BoardViews();
        BoardTileInfo();
    }

    /// <summary>
    /// The round history: a panel per seat (made like the game screen's player panels), the round
    /// slider that picks the round shown, the close button.
    /// </summary>
    static void BoardHistory()
    {
        var history = Get<HistoryManager>();
        const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        Need<zfUGUITweener>(history.gameObject);
        var panel = (PlayerInfo)typeof(PlayerInfoController).GetField("localPlayerInfo", own).GetValue(Get<PlayerInfoController>());
        var seats = new PlayerInfo[4];
        for (int i = 0; i < seats.Length; i++)
        {
            seats[i] = UnityEngine.Object.Instantiate(panel, history.transform);
            seats[i].name = "HistoryManager.playerInfos." + i;
        }
        typeof(HistoryManager).GetField("playerInfos", own).SetValue(history, seats);
        history.roundSlider.wholeNumbers = true;
        history.roundSlider.onValueChanged.AddListener(value => history.OnRoundSliderChanged());
        Child(history.gameObject, "HistoryManager.Close").AddComponent<Button>().onClick.AddListener(history.Hide);
    }

    /// <summary>
    /// The tile information panel: its copies-left counters each in their own frame, the glossary
    /// of tiles, the animal pools, its close button; the help overlay and the help/history buttons.
    /// </summary>
    static void BoardTileInfo()
    {
        var tileInfo = Get<TileInfoController>();
        const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        foreach (var counter in new[] { "ressourceText", "blackRessourceText" })
        {
            var text = (Text)typeof(TileInfoController).GetField(counter, own).GetValue(tileInfo);
            text.transform.SetParent(Child(tileInfo.gameObject, "TileInfoController." + counter + ".Frame").transform, false);
        }
        var content = (RectTransform)typeof(TileInfoController).GetField("GlossarContent", own).GetValue(tileInfo);
        var glossary = new TileInfoButton[ddNet.Logic.BVB.BaseData.BoardData.Tiles.Length];
        for (int i = 0; i < glossary.Length; i++)
        {
            glossary[i] = Child(content.gameObject, "TileInfoButton.Glossary." + i).AddComponent<TileInfoButton>();
            glossary[i].leftClick = true;
            glossary[i].Setup(i);
        }
        typeof(TileInfoController).GetField("glossar", own).SetValue(tileInfo, glossary);
        var animals = (CanvasGroup)typeof(TileInfoController).GetField("animalInfo", own).GetValue(tileInfo);
        var pools = new AnimalPool[4];
        for (int i = 0; i < pools.Length; i++)
        {
            var animal = (ddNet.Logic.BVB.Model.AnimalType)(i + 1);
            pools[i] = Child(animals.gameObject, "AnimalPool." + animal).AddComponent<AnimalPool>();
            typeof(AnimalPool).GetField("type", own).SetValue(pools[i], animal);
            foreach (Transform counter in pools[i].transform) counter.name = counter.name.Replace("AnimalPool.", "AnimalPool." + animal + ".");
        }
        typeof(TileInfoController).GetField("animalPools", own).SetValue(tileInfo, pools);
        Child(tileInfo.gameObject, "TileInfoController.Close").AddComponent<Button>().onClick.AddListener(tileInfo.Hide);

        // A click beside the turn actions puts the action screen away.
        Child(Get<InteractionScreenManager>().gameObject, "HideInteractionButton").AddComponent<HideInteractionButton>();

        var help = Get<HelpOverlay>();
        Need<Button>(Find("MainGameScreenManager.helpOverlayButton")).onClick.AddListener(help.Show);
        Child(help.gameObject, "HelpOverlay.Close").AddComponent<Button>().onClick.AddListener(help.Hide);
        foreach (var kind in new[] { MetaButtonTrigger.ButtonType.Help, MetaButtonTrigger.ButtonType.History, MetaButtonTrigger.ButtonType.Undo })
        {
            var trigger = Child(Find("MainGameScreenManager"), "MetaButtonTrigger." + kind).AddComponent<MetaButtonTrigger>();
            typeof(MetaButtonTrigger).GetField("type", own).SetValue(trigger, kind);
        }
    }

    /// <summary>
    /// The game screen's views: a click on a player's panel views that player's board (their own
    /// panel brings the view back), the back-to-my-map button, the map's rotate and reset buttons,
    /// the help/history buttons, the cameras.
    /// </summary>
    static void BoardViews()
    {
        var info = Get<PlayerInfoController>();
        foreach (var panel in info.GetComponentsInChildren<PlayerInfo>(true))
            Need<Button>(panel.gameObject).onClick.AddListener(panel.ClickPlayer);
        Child(info.gameObject, "BackToMyMapButton").AddComponent<BackToMyMapButton>();

        var rotate = Get<RotateMapController>();
        foreach (var kind in new[] { "CW", "CCW", "Reset" })
        {
            var button = Child(rotate.gameObject, "RotateMapButton." + kind).AddComponent<RotateMapButton>();
            typeof(RotateMapButton).GetField(kind == "Reset" ? "Reset" : "CW", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(button, kind != "CCW");
        }

        // The board that MapGenerator lays out is the map that the rotate buttons turn.
        var board = Get<MapGenerator>().gameObject;
        board.transform.SetParent(Find("RotateMapController.mapTransform").transform, false);
        // The pointer drags the board on its plane: a box over its fields (seven a row, six rows).
        var grip = board.AddComponent<BoxCollider>();
        grip.center = new Vector3(1.5f, 0, -2.625f);
        grip.size = new Vector3(60, 1, 34);
        board.AddComponent<Multimodal.MapDragController>();

        // The main camera frames the board for the screen's aspect; the map camera zooms.
        var camera = Camera.main != null ? Camera.main.gameObject : null;
        if (camera != null && camera.GetComponent<CameraController>() == null)
        {
            var framing = camera.AddComponent<CameraController>();
            framing.wideScreen = Get<WideScreenScaleController>();
            framing.CamPos169 = new Vector3(41, 112, -122);
            framing.CamPos43 = new Vector3(56, 157, -170);
        }
        var mapCamera = Child(rotate.gameObject, "OrthographicCameraController");
        mapCamera.AddComponent<Camera>().orthographic = true;
        mapCamera.AddComponent<OrthographicCameraController>();

        // The game screen's layers follow the screen's aspect; the label over the board follows the board.
        var wide = Get<WideScreenScaleController>();
        var ui = Child(wide.gameObject, "FullScreenUI");
        ((RectTransform)ui.transform).sizeDelta = new Vector2(1920, 1080);
        ui.AddComponent<FullScreenUI>().wideScreen = wide;
        var layer = Child(ui, "FullScreenUILayer");
        layer.transform.localPosition = new Vector3(0, 0, 100);
        layer.AddComponent<FullScreenUILayer>().wideScreen = wide;
        Child(ui, "ScaleAxisHelper").AddComponent<ScaleAxisHelper>().wideScreen = wide;
        var label = Child(ui, "Follow3dObject");
        Child(label, "Follow3dObject.Label");
        var follow = label.AddComponent<Follow3dObject>();
        UnityEngine.Object.DestroyImmediate(follow.ObjectToFollow.gameObject);
        UnityEngine.Object.DestroyImmediate(follow.ObjectCanvas.gameObject);
        follow.ObjectToFollow = Find("RotateMapController.mapTransform").transform;
        follow.ObjectCanvas = ui.AddComponent<Canvas>();
    }

    /// <summary>Options: language toggles, animation speed, sound and music switches, the quit button.</summary>
    static void BoardOptions()
    {
        var options = Get<MenuManager>().OptionsPanel;

        var languages = Child(options, "Languages").AddComponent<ToggleGroup>();
        foreach (var language in new[] { "English", "German" })
        {
            var go = Child(languages.gameObject, "SetLanguage." + language);
            var toggle = go.AddComponent<Toggle>();
            toggle.group = languages;
            var setLanguage = go.AddComponent<SetLanguage>();
            setLanguage.Language = language;
            toggle.onValueChanged.AddListener(setLanguage.ApplyLanguage);
            setLanguage.Init();
        }

        var speeds = Child(options, "Speed").AddComponent<ToggleGroup>();
        foreach (var speed in new[] { 0, 1 })
        {
            var toggle = Child(speeds.gameObject, speed == 0 ? "SpeedNormal" : "SpeedFast").AddComponent<Toggle>();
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

        var exit = Child(options, "ExitGameButton");
        exit.AddComponent<Button>().onClick.AddListener(exit.AddComponent<ExitGameButton>().OnClick);
    }

    /// <summary>
    /// Gamepad and keyboard navigation in the menu: the button hints, the options' focus chain, the
    /// options tab button that hands focus into its panel, Tab between the options.
    /// Setting: GAME_CONTROLLER=1 makes this a controller build (InputTypeHelper.EnableControllerInput).
    /// </summary>
    static void BoardNavigation()
    {
        var input = Get<InputTypeHelper>();
        input.EnableControllerInput = Environment.GetEnvironmentVariable("GAME_CONTROLLER") == "1";
        // The pointer rests mid-screen, as a desktop's does when the game starts; stick input takes over from it.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

        var hint = Child(input.canvas.gameObject, "ControllerTooltip");
        hint.AddComponent<UnityEngine.UI.Extensions.TextPic>().text = "[LB] [RB] Switch tab  [A] Select  [B] Back";
        var tooltip = hint.AddComponent<ControllerTooltip>();
        tooltip.XboxIcons = new[] { BoardIcon("[LB]"), BoardIcon("[RB]"), BoardIcon("[A]"), BoardIcon("[B]") };
        tooltip.SwitchIcons = new[] { BoardIcon("[L]"), BoardIcon("[R]"), BoardIcon("[B]"), BoardIcon("[A]") };
        var pointerHint = Child(input.canvas.gameObject, "HideWithController");
        pointerHint.AddComponent<HideWithController>();
        pointerHint.AddComponent<Text>().text = "Click to select";

        var menu = Get<MenuManager>();
        var options = menu.OptionsPanel;
        options.AddComponent<TabSelect>();
        string[] names = { "SetLanguage.English", "SetLanguage.German", "SpeedNormal", "SpeedFast" };
        var items = new ControllerSelectable[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            var go = Find(names[i]);
            items[i] = go.AddComponent<ControllerSelectable>();
            // The focus frame: its placeholder child, shown while the toggle has focus.
            var focus = go.AddComponent<ActivateOnFocus>();
            focus.Focus.name = names[i] + ".Focus";
            focus.Focus.SetActive(false);
            items[i].Focus = focus;
            // B leaves the options for the play tab, focus on its ranked button.
            go.AddComponent<ActionOnCancel>().Action = () =>
            {
                FocusManager._.RevokeAllFocusInChildren(options);
                menu.PlayClicked();
                NewGameManager._.SetFocus();
            };
        }
        // A two by two grid: languages above, speeds below.
        var grid = items[0].gameObject.AddComponent<ExplicitAngularSelection>();
        grid.selectables = new[] { null, items[1], items[2], null };
        items[1].SetNavigation(down: items[3], left: items[0]);
        items[2].SetNavigation(up: items[0], right: items[3]);
        items[3].SetNavigation(up: items[1], left: items[2]);
        // The keyboard's Tab follows the toggles' own navigation.
        var toggles = Array.ConvertAll(items, x => x.GetComponent<Selectable>());
        for (int i = 0; i < toggles.Length; i++)
        {
            toggles[i].navigation = new Navigation { mode = Navigation.Mode.Explicit };
            NavigationHelper.Set(toggles[i], right: i % 2 == 0 ? toggles[i + 1] : null, down: i < 2 ? toggles[i + 2] : null,
                left: i % 2 == 1 ? toggles[i - 1] : null, up: i >= 2 ? toggles[i - 2] : null);
        }

        // The options tab of the menu's tab bar (behind the panels): a click or A opens the options and hands focus to the first toggle.
        var tab = Child(menu.gameObject, "OptionsTab");
        tab.transform.SetAsFirstSibling();
        tab.AddComponent<Button>().onClick.AddListener(menu.OptionsClicked);
        tab.AddComponent<ControllerSelectable>();
        var handOn = tab.AddComponent<SelectOnSubmit>();
        UnityEngine.Object.DestroyImmediate(handOn.Selectable.gameObject);
        handOn.Selectable = toggles[0];
        // The yes/no prompt takes focus in a controller build: A answers yes, B no.
        var prompt = Get<YesNoActionPanelManager>();
        var answer = Need<ControllerSelectable>(prompt.gameObject);
        answer.OnA.AddListener(prompt.DoAction1);
        answer.OnB.AddListener(prompt.DoAction2);

        // The credits scroll by themselves and the stick scrolls them (the credits' scroll view).
        var credits = Get<AutoScroll>();
        credits.CycleTime = 10f;
        var scroll = credits.GetComponent<ScrollRect>();
        scroll.content = (RectTransform)Child(credits.gameObject, "AutoScroll.Content").transform;
        var stick = credits.gameObject.AddComponent<ControllerScrollSelectable>();
        UnityEngine.Object.DestroyImmediate(stick.ScrollRect.gameObject);
        stick.ScrollRect = scroll;
        var creditsTab = Child(menu.gameObject, "CreditsTab");
        creditsTab.transform.SetAsFirstSibling();
        creditsTab.AddComponent<Button>().onClick.AddListener(() => { menu.CreditsClicked(); credits.StartScrolling(); stick.RequestFocus(); });
    }

    static UnityEngine.UI.Extensions.TextPic.IconName BoardIcon(string name)
    {
        return new UnityEngine.UI.Extensions.TextPic.IconName { name = name, scale = Vector2.one };
    }
}
