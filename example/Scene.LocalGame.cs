using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's part for a local game: the new-game screen's seats and player entries, the AI
/// prefabs, and the board that the game screen builds.
/// </summary>
public static partial class Scene
{
    /// <summary>Holds the prefabs of this part: inactive, so the templates never wake.</summary>
    static GameObject localPrefabs;

    static partial void ForLocalGame()
    {
        localPrefabs = new GameObject("LocalGame.Prefabs");
        localPrefabs.SetActive(false);

        // The scene holds one new-game screen, this game's.
        var plain = Roots.Find(g => g.name == "NewGameManager");
        if (plain != null) { Roots.Remove(plain); UnityEngine.Object.DestroyImmediate(plain); }
        var newGame = Get<BVBNewGameManager>();
        newGame.DropHandlers = new PlayerDropHandler[4];
        for (int i = 0; i < newGame.DropHandlers.Length; i++)
        {
            var seat = LocalChild(newGame.gameObject, "BVBNewGameManager.DropHandlers" + i, typeof(PlayerDropHandler));
            newGame.DropHandlers[i] = seat.GetComponent<PlayerDropHandler>();
            newGame.PlayerSlots.Add(seat.transform);
        }
        // Prefabs replace the blank placeholders of their fields.
        UnityEngine.Object.DestroyImmediate(newGame.MenuPlayerDragPrefab);
        UnityEngine.Object.DestroyImmediate(newGame.MenuPlayerCopyDragPrefab);
        newGame.MenuPlayerDragPrefab = LocalPrefab("MenuPlayerDrag", typeof(MenuPlayer), typeof(Button), typeof(PlayerDragHandler));
        newGame.MenuPlayerCopyDragPrefab = LocalPrefab("MenuPlayerCopyDrag", typeof(MenuPlayer), typeof(Button), typeof(PlayerCopyDragHandler));

        // AIHolder: prefab 0 plays at random (tutorials), 1 and 2 are the new-game screen's levels.
        var ai = Get<AIHolder>();
        ai.AIPrefabs = new[] { LocalPrefab("RandomAI", typeof(RandomAI)), LocalPrefab("EasyAI", typeof(EasyAI)), LocalPrefab("NormalAI", typeof(EasyAI)) };
        ai.AIPrefabs[1].GetComponent<EasyAI>().DifficultyLevel = ddNet.Logic.BVB.AI.TreeSearchAI.DIFFICULTY_LEVEL.EASY;
        ai.AIPrefabs[2].GetComponent<EasyAI>().DifficultyLevel = ddNet.Logic.BVB.AI.TreeSearchAI.DIFFICULTY_LEVEL.MEDIUM;

        // The board: a prefab per field colour, die and tile; blank sprites and materials for their art.
        var prefabs = Get<Prefabholder>();
        prefabs.Fields = Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), c => LocalPrefab("Field " + (FieldColor)c, typeof(FieldComponent)));
        prefabs.DiceSpritePrefabs = Array.ConvertAll(Enumerable.Range(1, 6).ToArray(), d =>
        {
            var die = LocalPrefab("Die" + d, typeof(SpriteRenderer), typeof(EmptyFieldSelector));
            LocalChild(die, "Die" + d + ".selectionMarker");
            return die;
        });
        prefabs.Tiles3D = Array.ConvertAll(BoardData.Tiles, t => LocalPrefab("Tile" + t.Id + " " + t.Color));
        prefabs.KnowledgeTiles = Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), k => LocalPrefab("KnowledgeTile" + k));
        prefabs.KnowledgeBlackTiles = Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), k => LocalPrefab("KnowledgeBlackTile" + k));
        prefabs.Tiles2D = Array.ConvertAll(BoardData.Tiles, t => LocalBlank<Sprite>("Tile" + t.Id));
        prefabs.DepletedTiles2D = Array.ConvertAll(BoardData.Tiles, t => LocalBlank<Sprite>("DepletedTile" + t.Id));
        prefabs.Dice2D = Array.ConvertAll(Enumerable.Range(1, 6).ToArray(), d => LocalBlank<Sprite>("Die" + d));
        prefabs.TradeGoods2D = Array.ConvertAll(Enumerable.Range(0, 7).ToArray(), g => LocalBlank<Sprite>(g < 6 ? "Good" + g : "NoGood"));
        prefabs.MiniMapFull = Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), c => LocalBlank<Sprite>("MiniMapFull " + (FieldColor)c));
        prefabs.MiniMapEmpty = Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), c => LocalBlank<Sprite>("MiniMapEmpty " + (FieldColor)c));

        var map = Get<MapGenerator>();
        LocalSet(map, "playerColors", Array.ConvertAll(Enumerable.Range(0, 4).ToArray(), i => LocalBlank<Material>("PlayerColor" + i)));
        LocalSet(map, "regionBannerBg", Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), c => LocalBlank<Sprite>("Banner " + (FieldColor)c)));
        // A banner: its second child shows the colour, its third the region's value.
        UnityEngine.Object.DestroyImmediate(map.bannerPrefab);
        map.bannerPrefab = LocalPrefab("Banner");
        LocalChild(map.bannerPrefab, "Banner.Pole");
        LocalChild(map.bannerPrefab, "Banner.Background", typeof(SpriteRenderer));
        LocalChild(map.bannerPrefab, "Banner.Value", typeof(TextMeshPro));
        map.bannerPrefab.AddComponent<BannerBillboard>();

        // The game screen's parts: the action panel (both layouts), depots, market, dice (awards: Scene.Account.cs), ...
        foreach (var manager in new Component[] { Get<InteractionScreenManager>(), Get<DepotsManager>(), Get<PlayerMarketManager>(), Get<Player3DSpaceDataManager>(), Get<PlayerOrderMarkersManager>(),
            Get<RoundInfoManager>(), Get<BlackTilesManager>(), Get<PlayerInfoController>(), Get<PlayerKnowledgeManager>(), Get<PlayerTileStorageManager>(), Get<IrisController>(),
            Get<EndGameScreenController>(), Get<MapSelectionController>(), Get<TurnAllertController>(), Get<TileInfoController>() })
            LocalBuild(manager);
        // The next-game button sits in a holder that it hides when offline.
        var next = Get<GoToNextGameManager>().gameObject;
        var holder = new GameObject("GoToNextGameManager.Holder");
        holder.SetActive(false);
        next.transform.SetParent(holder.transform, false);
        Roots[Roots.IndexOf(next)] = holder;
        // The map choice's confirm button moves in and out.
        ((GameObject)LocalGet(Get<MapSelectionController>(), "confimButton")).AddComponent<zfUGUITweener>();
        // Each depot knows its index; each black-market tile has a mark as its first child.
        var depots = (DepotComponent[])LocalGet(Get<DepotsManager>(), "depots");
        for (int i = 0; i < depots.Length; i++) LocalSet(depots[i], "Index", i);
        foreach (var r in (SpriteRenderer[])LocalGet(Get<BlackTilesManager>(), "blackTileSpriteRenderers")) LocalChild(r.gameObject, r.name + ".Mark");
    }

    /// <summary>How many elements the board's scripts index in each serialized array (Component.field).</summary>
    static readonly Dictionary<string, int> localSizes = new Dictionary<string, int>
    {
        { "DepotsManager.depots", 6 }, { "DepotComponent.Slots", 4 }, { "DepotComponent.Tiles", 4 }, { "DepotComponent.AnimTiles", 4 },
        { "DepotComponent.TradeGoods", 6 }, { "DepotComponent.TradeGoodCount", 6 },
        { "PlayerMarketManager.tradegoodSprites", 3 }, { "PlayerMarketManager.animSprites", 3 }, { "PlayerMarketManager.soldMarkers", 6 }, { "PlayerMarketManager.tradegoodTexts", 4 },
        { "AwardInfo.playerColors", 4 },
        { "Player3DSpaceDataManager.DiceAnimation", 2 }, { "Player3DSpaceDataManager.Dice", 2 }, { "Player3DSpaceDataManager.DiceMaterial", 2 }, { "Player3DSpaceDataManager.DiceRotations", 6 }, { "Player3DSpaceDataManager.Effect", 2 },
        { "PlayerOrderMarkersManager.positions", 7 }, { "PlayerOrderMarkersManager.markers", 4 }, { "PlayerOrderMarkersManager.shadows", 4 },
        { "RoundInfoManager.tradeGoods", 5 }, { "RoundInfoManager.tradeGoodShadows", 5 },
        { "BlackTilesManager.blackTileSpriteRenderers", 8 }, { "BlackTilesManager.animSpriteRenderers", 8 },
        { "PlayerInfoController.playerBackground", 4 }, { "PlayerInfoController.playerInfo", 3 }, { "PlayerInfoController.playerColor", 4 },
        { "PlayerInfo.Dice", 2 }, { "PlayerInfo.Map", 37 }, { "PlayerInfo.TradeGoods", 3 }, { "PlayerInfo.TradeGoodAmounts", 3 }, { "PlayerInfo.TileStorages", 3 },
        { "PlayerKnowledgeManager.knowledgeSpriteRenderers", 8 }, { "PlayerTileStorageManager.tileImages", 3 },
        { "IrisController.blades", 6 }, { "InteractionScreen.diceImage", 2 }, { "MapSelectionController.colorVariants", 4 }, { "TurnAllertController.playerColors", 4 },
        { "EndGameScreenController.playerColors", 4 }, { "EndGameScreenController.playerColors_banner", 4 }, { "EndGameScreenController.players", 4 },
    };

    /// <summary>Components that the scripts GetComponent on beside the one a field names (Type or Component.field).</summary>
    static readonly Dictionary<string, Type[]> localExtras = new Dictionary<string, Type[]>
    {
        { "InteractionScreen", new[] { typeof(CanvasGroup) } }, { "PlayerInfo", new[] { typeof(zfUGUITweener) } },
        { "DepotComponent.Slots", new[] { typeof(Image) } }, { "DepotComponent.AnimTiles", new[] { typeof(CanvasGroup) } },
        { "PlayerTileStorageManager.tileImages", new[] { typeof(CanvasGroup) } },
        { "BlackTilesManager.blackTileSpriteRenderers", new[] { typeof(TileInfoButton) } }, { "PlayerKnowledgeManager.knowledgeSpriteRenderers", new[] { typeof(TileInfoButton) } },
    };

    /// <summary>Stored tiles' images: each sits on a slot that carries the tile's info button.</summary>
    static readonly string[] localOnSlots = { "PlayerInfo.TileStorages", "PlayerTileStorageManager.tileImages" };

    /// <summary>
    /// The scene's objects behind a component's empty serialized fields: for a game-script type a
    /// child `Component.field` with that component, for a listed array that many elements (children
    /// `Component.fieldI`, blanks for art, defaults for values); each built the same way.
    /// </summary>
    static void LocalBuild(Component c)
    {
        for (var t = c.GetType(); t != null && t.Assembly == game; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                string key = c.GetType().Name + "." + f.Name;
                int n;
                var value = f.GetValue(c);
                if (f.FieldType.IsArray && localSizes.TryGetValue(key, out n) && (value == null || ((Array)value).Length == 0))
                {
                    var items = Array.CreateInstance(f.FieldType.GetElementType(), n);
                    for (int i = 0; i < n; i++) items.SetValue(LocalPart(c, key, key + i, f.FieldType.GetElementType()), i);
                    f.SetValue(c, items);
                }
                else if (value != null) continue;
                else if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
                else if (!f.FieldType.IsAbstract && f.FieldType.Assembly == game && typeof(MonoBehaviour).IsAssignableFrom(f.FieldType))
                    f.SetValue(c, LocalPart(c, key, key, f.FieldType));
            }
    }

    static object LocalPart(Component owner, string key, string name, Type type)
    {
        if (type == typeof(Color)) return Color.white;
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) return Activator.CreateInstance(type);
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            var blank = (UnityEngine.Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
        var go = Array.IndexOf(localOnSlots, key) >= 0 ? LocalChild(LocalChild(owner.gameObject, name + "Slot", typeof(TileInfoButton)), name) : LocalChild(owner.gameObject, name);
        if (type == typeof(GameObject)) return go;
        var part = go.GetComponent(type) ?? go.AddComponent(type);
        Type[] extra;
        if (localExtras.TryGetValue(key, out extra) || localExtras.TryGetValue(type.Name, out extra))
            foreach (var e in extra) if (go.GetComponent(e) == null) go.AddComponent(e);
        if (type.Assembly == game) LocalBuild(part);
        return part;
    }

    static object LocalGet(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    static void LocalSet(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static T LocalBlank<T>(string name) where T : UnityEngine.Object
    {
        var blank = (T)Activator.CreateInstance(typeof(T), true);
        blank.name = name;
        return blank;
    }

    static GameObject LocalChild(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static GameObject LocalPrefab(string name, params Type[] components)
    {
        return LocalChild(localPrefabs, name, components);
    }
}
