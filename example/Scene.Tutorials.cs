using System;
using System.Linq;
using System.Reflection;
using ddNet.Logic.BVB.Shared;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The scene's part for tutorials, saved games and replays: the menu's tutorial entries, the AI
// seat prefab, the game-screen objects (slots, prefabs, blank art) that a tutorial's or a
// reloaded game reaches, the new-game seats, the entries of the running games and replay lists
// and the replay controls. Each part is only set where no other part of the scene has set it.
public static partial class Scene
{
    static GameObject templates;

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
        templates = new GameObject("Prefabs.Tutorials");
        templates.SetActive(false);
        var ai = Get<AIHolder>();
        if (ai.AIPrefabs.Length == 0) ai.AIPrefabs = new[] { TutorialPrefab("EasyAI", typeof(EasyAI)) };

        var prefabs = Get<Prefabholder>();
        Many(prefabs, "Tiles2D", 68); Many(prefabs, "DepletedTiles2D", 8); Many(prefabs, "Dice2D", 7);
        Many(prefabs, "TradeGoods2D", 7); Many(prefabs, "MiniMapFull", 6); Many(prefabs, "MiniMapEmpty", 6);
        Many(prefabs, "Fields", 6, i => TutorialPrefab("Field" + i, typeof(FieldComponent)));
        Many(prefabs, "DiceSpritePrefabs", 7, i => TutorialPrefab("Die" + i, typeof(SpriteRenderer), typeof(EmptyFieldSelector)));
        Many(prefabs, "Tiles3D", 68, i => TutorialPrefab("Tile" + i));
        Many(prefabs, "KnowledgeTiles", 6, i => TutorialPrefab("Knowledge" + i));
        Many(prefabs, "KnowledgeBlackTiles", 6, i => TutorialPrefab("KnowledgeBlack" + i));

        var map = Get<MapGenerator>();
        if (map.bannerPrefab == null || map.bannerPrefab.name == "MapGenerator.bannerPrefab")
        {
            // A region banner: its pole, its background and its value.
            map.bannerPrefab = TutorialPrefab("Banner");
            Child<SpriteRenderer>(map.bannerPrefab.transform, "Background");
            Child<TMPro.TextMeshPro>(map.bannerPrefab.transform, "Value");
        }
        Many(map, "playerColors", 4); Many(map, "regionBannerBg", 6);
        Many(Get<DepotsManager>(), "depots", 6);
        Many(Get<RoundInfoManager>(), "tradeGoods", 5); Many(Get<RoundInfoManager>(), "tradeGoodShadows", 5);
        Many(Get<BlackTilesManager>(), "blackTileSpriteRenderers", 8, typeof(TileInfoButton)); Many(Get<BlackTilesManager>(), "animSpriteRenderers", 8);
        var market = Get<PlayerMarketManager>();
        Many(market, "tradegoodSprites", 3); Many(market, "animSprites", 3); Many(market, "soldMarkers", 6); Many(market, "tradegoodTexts", 4);
        var space = Get<Player3DSpaceDataManager>();
        Many(space, "DiceAnimation", 2); Many(space, "Dice", 2); Many(space, "DiceMaterial", 2); Many(space, "DiceRotations", 7); Many(space, "Effect", 2);
        var order = Get<PlayerOrderMarkersManager>();
        Many(order, "positions", GameSize.ShipTrackLevels); Many(order, "markers", 4); Many(order, "shadows", 4);
        var infos = Get<PlayerInfoController>();
        Many(infos, "playerBackground", 4); Many(infos, "playerInfo", 4); Many(infos, "playerColor", 4);
        Many(Get<GameOverlaysManager>(), "StartPlayerNameTexts", 4); Many(Get<GameOverlaysManager>(), "StartPlayerImages", 4);
        Many(Get<IrisController>(), "blades", 6);
        var end = Get<EndGameScreenController>();
        Many(end, "playerColors", 4); Many(end, "playerColors_banner", 4); Many(end, "players", 4);
        Many(Get<MapSelectionController>(), "colorVariants", 4);
        Many(Get<TurnAllertController>(), "playerColors", 4);
        Many(Get<PlayerTileStorageManager>(), "tileImages", 3, typeof(CanvasGroup));
        Holders(Get<PlayerTileStorageManager>(), "tileImages", typeof(TileInfoButton));
        Many(Get<PlayerKnowledgeManager>(), "knowledgeSpriteRenderers", 6, typeof(TileInfoButton));

        With(Get<YesNoActionPanelManager>(), typeof(zfUGUITweener));
        // The map rotation control: its two turn buttons and the handle between them.
        var rotate = Get<RotateMapController>().transform;
        while (rotate.childCount < 3) new GameObject("RotateMapController.part" + rotate.childCount).transform.SetParent(rotate, false);

        // The new-game screen's seats and player entries, where a local game to be saved starts.
        var newGame = Get<NewGameManager>();
        Many(newGame, "DropHandlers", 4);
        if (newGame.MenuPlayerDragPrefab.GetComponent<MenuPlayer>() == null)
            newGame.MenuPlayerDragPrefab = TutorialPrefab("MenuPlayerDrag", typeof(MenuPlayer), typeof(Button), typeof(PlayerDragHandler));
        if (newGame.MenuPlayerCopyDragPrefab.GetComponent<MenuPlayer>() == null)
            newGame.MenuPlayerCopyDragPrefab = TutorialPrefab("MenuPlayerCopyDrag", typeof(MenuPlayer), typeof(Button), typeof(PlayerCopyDragHandler));

        // An entry of the running games list.
        var online = Get<OnlinePlayManager>();
        if (online.RunningGamePrefab.GetComponent<RunningGame>() == null) online.RunningGamePrefab = TutorialPrefab("RunningGame", typeof(RunningGame));

        // An entry of the profile's replays, and the replay controls.
        var profile = Get<ProfileManager>();
        if (profile.ReplayPrefab.GetComponent<Replay>() == null) profile.ReplayPrefab = TutorialPrefab("Replay", typeof(Replay));
        var replay = Get<ReplayManager>();
        replay.PauseButton.onClick.AddListener(replay.Pause);
        replay.PlayButton.onClick.AddListener(replay.Play);
        replay.StepButton.onClick.AddListener(replay.Step);

        // The next-game button sits in a panel of its own, which it shows and hides.
        var next = Get<GoToNextGameManager>();
        if (next.transform.parent == null)
        {
            var panel = new GameObject("GoToNextGameManager.panel");
            panel.SetActive(false);
            next.transform.SetParent(panel.transform, false);
            Roots.Add(panel);
        }
    }

    /// <summary>What a component of the game screen holds besides its own fields: its other components and its slots.</summary>
    static readonly System.Collections.Generic.Dictionary<Type, Action<Component>> parts = new System.Collections.Generic.Dictionary<Type, Action<Component>>
    {
        { typeof(DepotComponent), c => { Many(c, "Slots", 4, typeof(Image)); Many(c, "Tiles", 4); Many(c, "AnimTiles", 4, typeof(CanvasGroup)); Many(c, "TradeGoods", 6); Many(c, "TradeGoodCount", 6); } },
        { typeof(PlayerInfo), c => { With(c, typeof(zfUGUITweener)); Many(c, "Dice", 2); Many(c, "Map", 49); Many(c, "TradeGoods", 3); Many(c, "TradeGoodAmounts", 3); Many(c, "TileStorages", 3); Holders(c, "TileStorages", typeof(TileInfoButton)); } },
        { typeof(MapSelectionController), c => On(c, "confimButton", typeof(zfUGUITweener)) },
        { typeof(TakeTilesDisplay), c => { Many(c, "slots", 4, typeof(Image)); Many(c, "tiles", 4, typeof(TileInfoButton), typeof(Button)); Many(c, "navigation", 6); } },
        { typeof(InteractionScreenManager), c => Many(c, "tileStorages", 3) },
        { typeof(InteractionScreen), c => { With(c, typeof(CanvasGroup)); Many(c, "bonusImage", 8, typeof(TileInfoButton)); Many(c, "diceImage", 2, typeof(Button)); } },
    };

    static void With(Component c, params Type[] types)
    {
        foreach (var t in types) if (c.GetComponent(t) == null) c.gameObject.AddComponent(t);
    }

    /// <summary>Adds these components to the object of a field.</summary>
    static void On(Component owner, string field, params Type[] types)
    {
        var value = owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
        With(value as Component ?? ((GameObject)value).transform, types);
    }

    /// <summary>Puts each element of an array field in a slot object with these components.</summary>
    static void Holders(Component owner, string field, params Type[] types)
    {
        foreach (Component part in (Array)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner))
            if (part.transform.parent.GetComponent(types[0]) == null) Holder(part, types);
    }

    /// <summary>A new child object of parent, of that name, with a component of that type.</summary>
    static T Child<T>(Transform parent, string name, Type type = null) where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return (T)go.AddComponent(type ?? typeof(T));
    }

    /// <summary>A prefab of that name with these components and one child, as the scene's assets hold it.</summary>
    static GameObject TutorialPrefab(string name, params Type[] types)
    {
        var go = new GameObject(name);
        go.transform.SetParent(templates.transform, false);
        new GameObject(name + ".child").transform.SetParent(go.transform, false);
        foreach (var t in types)
        {
            var c = go.AddComponent(t);
            if (c is MonoBehaviour) Complete(c);
        }
        return go;
    }

    /// <summary>Gives a part a parent object with these components (a slot that holds it).</summary>
    static void Holder(Component part, params Type[] types)
    {
        var parent = part.transform.parent;
        var slot = new GameObject(part.name + ".slot");
        slot.transform.SetParent(parent, false);
        foreach (var t in types) slot.AddComponent(t);
        part.transform.SetParent(slot.transform, false);
    }

    /// <summary>
    /// Fills an empty serialized array of a scene component with n elements: blank art, or child
    /// objects (each with one child of its own) holding the element's component and the given ones.
    /// </summary>
    static void Many(Component owner, string field, int n, params Type[] with)
    {
        Many(owner, field, n, null, with);
    }

    static void Many(Component owner, string field, int n, Func<int, Object> make, params Type[] with)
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
            if (make != null) value = make(i);
            else if (et == typeof(GameObject) || typeof(Component).IsAssignableFrom(et))
            {
                var go = new GameObject(name);
                go.transform.SetParent(owner.transform, false);
                new GameObject(name + ".child").transform.SetParent(go.transform, false);
                value = et == typeof(GameObject) ? go : go.AddComponent(et);
                foreach (var t in with) go.AddComponent(t);
                if (value is MonoBehaviour) Complete((Component)value);
            }
            else { value = (Object)Activator.CreateInstance(et, true); value.name = name; }
            array.SetValue(value, i);
        }
        f.SetValue(owner, array);
    }

    /// <summary>
    /// Gives each empty serialized field of one of the game's component types its own child object
    /// with that component and one child (as the scene's prefab would hold it), and so on for the new component.
    /// </summary>
    static void Complete(Component c)
    {
        for (var t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var ft = f.FieldType;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.GetValue(c) != null
                    || ft.Assembly != game || !typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract) continue;
                var part = Child<Component>(c.transform, c.GetType().Name + "." + f.Name, ft);
                new GameObject(part.name + ".child").transform.SetParent(part.transform, false);
                f.SetValue(c, part);
                Complete(part);
            }
        Action<Component> fill;
        if (parts.TryGetValue(c.GetType(), out fill)) fill(c);
    }
}
