using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's part for playing turns to the end of a game: the game screen's displays, the
/// map's banner toggle, the yes/no prompt and the end screen. Each list is set only where the scene holds none yet.
/// </summary>
public static partial class Scene
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static partial void ForTurns()
    {
        // The region banners' show/hide toggle (the banners themselves: Scene.LocalGame.cs).
        Fill(Get<MapGenerator>(), "toggle", 1);

        // The turn-action screen and its displays.
        var ism = Get<InteractionScreenManager>();
        Fill(ism, "interaction169", 1, typeof(CanvasGroup)); Fill(ism, "interaction43", 1, typeof(CanvasGroup));
        Fill(ism, "storageTweener", 1);
        var storage = Field<zfUGUITweener>(ism, "storageTweener");
        if (storage.transform.childCount == 0) Child(storage.gameObject, storage.name + ".Storage");
        Fill(ism, "tileStorages", 3);
        foreach (var name in new[] { "interaction169", "interaction43" })
        {
            var screen = Field<InteractionScreen>(ism, name);
            if (screen == null) continue;
            Fill(screen, "confimButton", 1); Fill(screen, "bonusImage", 8, typeof(TileInfoButton));
            Need<Button>(Field<Image>(screen, "buyDepotImage").gameObject); Fill(screen, "diceImage", 2, typeof(Button));
            Fill(screen, "sellGoodsDisplay", 1); Fill(screen, "takeTileDisplay", 1); Fill(screen, "takeGoodsDisplay", 1); Fill(screen, "buyTileDisplay", 1);
            Set(screen, "is169", name == "interaction169");
            var sell = Field<SellGoodsDisplay>(screen, "sellGoodsDisplay");
            Fill(sell, "tradeGoods", 3); Fill(sell, "tradeGoodsAmounts", 3);
            var take = Field<TakeTilesDisplay>(screen, "takeTileDisplay");
            Fill(take, "slots", 4, typeof(Image)); Fill(take, "tiles", 4, typeof(Button), typeof(TileInfoButton)); Fill(take, "navigation", 2);
            var goods = Field<TakeGoodsDisplay>(screen, "takeGoodsDisplay");
            Fill(goods, "depotGoods", 6); Fill(goods, "depotGoodCount", 6); Fill(goods, "depotBlock", 6); Fill(goods, "depotAdd", 6);
            Fill(goods, "ownedGoods", 3); Fill(goods, "ownedGoodsAmounts", 3); Fill(goods, "navigation", 2);
            var buy = Field<BuyTileDisplay>(screen, "buyTileDisplay");
            Fill(buy, "slots", 8); Fill(buy, "blacktiles", 8, typeof(TileInfoButton));
        }

        // The four 3D actions start their screens when clicked; black-market tiles and own goods too.
        foreach (var state in new[] { InteractionState.TakeWorker, InteractionState.SellGoods, InteractionState.TakeTile, InteractionState.PlaceTile })
        {
            var action = Field<Transform>(ism, state + "Highlight").gameObject;
            if (action.GetComponent<ActionTriggerComponent3D>() == null)
                Set(action.AddComponent<ActionTriggerComponent3D>(), "interactionType", state);
        }

        // The depots, the round's goods, the black market, the players' boards and markers.
        var depots = Get<DepotsManager>();
        Fill(depots, "depots", 6);
        var all = Field<DepotComponent[]>(depots, "depots");
        for (int i = 0; i < all.Length; i++)
        {
            Set(all[i], "Index", i);
            Fill(all[i], "Slots", 4, typeof(Image)); Fill(all[i], "Tiles", 4, typeof(Button)); Fill(all[i], "AnimTiles", 4, typeof(CanvasGroup));
            Fill(all[i], "TradeGoods", 6); Fill(all[i], "TradeGoodCount", 6);
            // Each good's count sits on its icon and goes with it.
            for (int g = 0; g < 6; g++) Field<Text[]>(all[i], "TradeGoodCount")[g].transform.SetParent(Field<Image[]>(all[i], "TradeGoods")[g].transform, false);
        }
        var round = Get<RoundInfoManager>();
        Fill(round, "tradeGoods", 5); Fill(round, "tradeGoodShadows", 5);
        var black = Get<BlackTilesManager>();
        Fill(black, "blackTileSpriteRenderers", 8, typeof(TileInfoButton)); Fill(black, "animSpriteRenderers", 8);
        var blackTiles = Field<SpriteRenderer[]>(black, "blackTileSpriteRenderers");
        for (int i = 0; i < blackTiles.Length; i++)
        {
            if (blackTiles[i].transform.childCount == 0) Child(blackTiles[i].gameObject, blackTiles[i].name + ".Marker");
            if (blackTiles[i].GetComponent<BlackMarketTrigger>() == null) Set(blackTiles[i].gameObject.AddComponent<BlackMarketTrigger>(), "Index", i);
        }
        var market = Get<PlayerMarketManager>();
        Fill(market, "tradegoodSprites", 3, typeof(BlackMarketTrigger));
        var ownGoods = Field<SpriteRenderer[]>(market, "tradegoodSprites");
        for (int i = 0; i < ownGoods.Length; i++)
        {
            var trigger = ownGoods[i].GetComponent<BlackMarketTrigger>();
            if (trigger != null) { Set(trigger, "isTradeGood", true); Set(trigger, "Index", i); }
        }
        Fill(market, "animSprites", 3); Fill(market, "soldMarkers", 6); Fill(market, "tradegoodTexts", 4);
        var space = Get<Player3DSpaceDataManager>();
        Fill(space, "DiceAnimation", 2); Fill(space, "Dice", 2); Fill(space, "DiceMaterial", 2); Fill(space, "DiceRotations", 7); Fill(space, "Effect", 2);
        var order = Get<PlayerOrderMarkersManager>();
        Fill(order, "positions", 7); Fill(order, "markers", 4); Fill(order, "shadows", 4);
        var info = Get<PlayerInfoController>();
        Fill(info, "playerBackground", 4); Fill(info, "playerInfo", 3, typeof(zfUGUITweener), typeof(TileInfoButton)); Fill(info, "playerColor", 4); Fill(info, "localPlayerInfo", 1, typeof(zfUGUITweener), typeof(TileInfoButton));
        foreach (var p in Field<PlayerInfo[]>(info, "playerInfo").Append(Field<PlayerInfo>(info, "localPlayerInfo"))) PlayerInfoParts(p);
        Fill(Get<PlayerTileStorageManager>(), "tileImages", 3, typeof(CanvasGroup));
        foreach (var img in Field<Image[]>(Get<PlayerTileStorageManager>(), "tileImages")) Need<TileInfoButton>(img.transform.parent.gameObject);
        Fill(Get<PlayerKnowledgeManager>(), "knowledgeSpriteRenderers", 6, typeof(TileInfoButton));

        // The yes/no question (surrender, leaving, quitting, deleting a profile) slides in and blocks what lies under it.
        Need<zfUGUITweener>(Get<YesNoActionPanelManager>().gameObject); Need<Image>(Get<YesNoActionPanelManager>().gameObject);

        // Tweeners and the end screen.
        var main = FindComponent("MainGameScreenManager");
        Fill(main, "MenuTweener", 1); Fill(main, "ChatTweener", 1);
        // The chat button (shown on narrow screens) opens and closes the game's chat.
        Get<GameChatManager>().ChatButton.onClick.AddListener(() => main.SendMessage("ChatClicked"));
        Fill(Get<TurnAllertController>(), "tween", 1); Fill(Get<TurnAllertController>(), "playerColors", 4);
        Fill(Get<MapSelectionController>(), "selectionTween", 1); Fill(Get<MapSelectionController>(), "colorVariants", 4);
        var confirmCastle = Field<GameObject>(Get<MapSelectionController>(), "confimButton");
        if (confirmCastle.GetComponent<zfUGUITweener>() == null) confirmCastle.AddComponent<zfUGUITweener>();
        var end = Get<EndGameScreenController>();
        Fill(end, "playerColors", 4); Fill(end, "playerColors_banner", 4);
        bool newRows = Field<EndGamePlayer[]>(end, "players").Length == 0;
        Fill(end, "players", 4);
        foreach (var t in new[] { "topMenuTween", "menuTween", "titleTween", "buttonTween" }) Fill(end, t, 1);
        // The button that leads back from a player's board to the score.
        Need<Button>(Field<RectTransform>(end, "showButton").gameObject).onClick.AddListener(end.ShowScore);
        // Each row sits in the score window, hidden until the game is over; its map button shows that player's final board.
        foreach (var p in Field<EndGamePlayer[]>(end, "players"))
        {
            Fill(p, "Awards", 6); Fill(p, "AwardText", 6);
            if (newRows) p.transform.SetParent(Field<CanvasGroup>(end, "mainWindow").transform, false);
            if (newRows) Field<Button>(p, "ShowMapButton").onClick.AddListener(() => p.ShowPlayerMap());
        }
    }

    static void PlayerInfoParts(PlayerInfo p)
    {
        Fill(p, "Dice", 2); Fill(p, "Map", PlayerMap.Width * PlayerMap.Width); Fill(p, "SmallInfoTween", 1); Fill(p, "TradeGoods", 3); Fill(p, "TradeGoodAmounts", 3); Fill(p, "TileStorages", 3);
    }

    /// <summary>Sets a field of the object, also one that a base type declares privately.</summary>
    static void Set(object owner, string name, object value)
    {
        for (var t = owner.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(owner, value); return; }
        }
        throw new ArgumentException("no field " + name + " on " + owner.GetType().Name);
    }

    static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, Fields).GetValue(owner);
    }

    /// <summary>
    /// Sets a scene field that is null or empty: a component or GameObject gets a child of the owner
    /// named Owner.field (an array: n of them, Owner.field.i) with that component and the extra ones;
    /// sprites and materials get blank assets, values their defaults.
    /// </summary>
    static void Fill(Component owner, string field, int n, params Type[] extra)
    {
        if (owner == null)
            return;
        var f = owner.GetType().GetField(field, Fields);
        for (var t = owner.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
        var current = f.GetValue(owner);
        bool isArray = f.FieldType.IsArray;
        if (current != null && !(current is Array a && a.Length == 0)) return;
        var type = isArray ? f.FieldType.GetElementType() : f.FieldType;
        string baseName = owner.GetType().Name + "." + field;
        Func<int, object> one = i =>
        {
            string name = isArray ? baseName + "." + i : baseName;
            if (type == typeof(Color) || type == typeof(Vector3)) return Activator.CreateInstance(type);
            if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
            {
                var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            foreach (var e in extra) go.AddComponent(e);
            return Pick(go, type);
        };
        if (isArray)
        {
            var arr = Array.CreateInstance(type, n);
            for (int i = 0; i < n; i++) arr.SetValue(one(i), i);
            f.SetValue(owner, arr);
        }
        else
            f.SetValue(owner, one(0));
    }

    static object Pick(GameObject go, Type type)
    {
        if (type == typeof(GameObject)) return go;
        if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
        return go.GetComponent(type) ?? go.AddComponent(type);
    }
}
