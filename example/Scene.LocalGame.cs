using System;
using System.Linq;
using ddNet.Logic.BVB.BaseData;
using ddNet.Logic.BVB.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's part for a local game: the new-game screen's seats and player entries, the AI
/// prefabs, the board's prefabs and art, the iris and the next-game holder.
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
            var seat = Child(newGame.gameObject, "BVBNewGameManager.DropHandlers" + i, typeof(PlayerDropHandler));
            newGame.DropHandlers[i] = seat.GetComponent<PlayerDropHandler>();
            newGame.PlayerSlots.Add(seat.transform);
        }
        // Prefabs replace the blank placeholders of their fields.
        UnityEngine.Object.DestroyImmediate(newGame.MenuPlayerDragPrefab);
        UnityEngine.Object.DestroyImmediate(newGame.MenuPlayerCopyDragPrefab);
        newGame.MenuPlayerDragPrefab = LocalPrefab("MenuPlayerDrag", typeof(MenuPlayer), typeof(Button), typeof(PlayerDragHandler), typeof(ControllerSelectable));
        newGame.MenuPlayerCopyDragPrefab = LocalPrefab("MenuPlayerCopyDrag", typeof(MenuPlayer), typeof(Button), typeof(PlayerCopyDragHandler), typeof(ControllerSelectable));
        // In a controller build the screen (the seats' and the roster's parent) takes focus, and A moves it to the roster's first entry.
        newGame.gameObject.AddComponent<ControllerSelectable>();
        // Play, the shuffle toggle and the map dropdown call the screen's handlers.
        newGame.PlayButton.onClick.AddListener(newGame.PlayClicked);
        // Play starts off: it is usable once a set-up screen has seated two players.
        newGame.PlayButton.interactable = false;
        newGame.SuffleToggle.onValueChanged.AddListener(newGame.ToggleShuffle);
        newGame.CustomMapDropdown.onValueChanged.AddListener(newGame.SetCustomMap);

        // The play tab's buttons: enter or leave the ranked queue (one shown at a time), the casual
        // (custom) game below them and the local game below that. In a controller build the stick
        // moves between them and A presses them.
        var play = Get<MenuManager>().NewGame1Panel;
        var enter = Need<Button>(newGame.EnterRankedGameButton);
        var exit = Need<Button>(newGame.ExitRankedGameButton);
        enter.onClick.AddListener(Get<MatchmakingManager>().JoinMatchMakingQueue);
        enter.onClick.AddListener(newGame.EnterRankedClicked);
        // Leaving asks the server to take the account out of the queue (its FastQueue false); its queue-cancelled message syncs the buttons.
        exit.onClick.AddListener(() => MessageManager.GameHub.FastQueue(new ddNet.BaseLogic.ddNetMessaging.Signals.BoolSignal(false)));
        exit.onClick.AddListener(newGame.ExitRankedClicked);
        newGame.CasualGame.onClick.AddListener(newGame.CustomClicked);
        foreach (var button in new[] { enter, exit, newGame.CasualGame })
            button.transform.SetParent(play.transform, false);
        var local = Child(play, "LocalGameButton").AddComponent<Button>();
        local.onClick.AddListener(newGame.LocalClicked);
        foreach (var button in new[] { enter, exit, newGame.CasualGame, local })
            Need<ControllerSelectable>(button.gameObject);
        exit.gameObject.SetActive(false);
        var casual = newGame.CasualGame.GetComponent<ControllerSelectable>();
        enter.GetComponent<ControllerSelectable>().SetNavigation(down: casual);
        exit.GetComponent<ControllerSelectable>().SetNavigation(down: casual);
        casual.SetNavigation(up: enter.GetComponent<ControllerSelectable>(), down: local.GetComponent<ControllerSelectable>());
        local.GetComponent<ControllerSelectable>().SetNavigation(up: casual);
        // The ranked buttons re-point the casual game's up link (NavigationHelper.Set) at the one shown.
        newGame.CasualGame.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = enter, selectOnDown = local };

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
            Child(die, "Die" + d + ".selectionMarker");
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
        Set(map, "playerColors", Array.ConvertAll(Enumerable.Range(0, 4).ToArray(), i => LocalBlank<Material>("PlayerColor" + i)));
        Set(map, "regionBannerBg", Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), c => LocalBlank<Sprite>("Banner " + (FieldColor)c)));
        // A banner: its second child shows the colour, its third the region's value.
        UnityEngine.Object.DestroyImmediate(map.bannerPrefab);
        map.bannerPrefab = LocalPrefab("Banner");
        Child(map.bannerPrefab, "Banner.Pole");
        Child(map.bannerPrefab, "Banner.Background", typeof(SpriteRenderer));
        Child(map.bannerPrefab, "Banner.Value", typeof(TextMeshPro));
        map.bannerPrefab.AddComponent<BannerBillboard>();

        // The iris that opens over the board: its six blades.
        var iris = Get<IrisController>();
        Set(iris, "blades", Array.ConvertAll(Enumerable.Range(0, 6).ToArray(), i => Child(iris.gameObject, "IrisController.blades" + i).transform));

        // The parental lock before a custom game: the question's input field gives the answer.
        // Setting: GAME_PARENTAL_LOCK=1 makes a build with the lock on.
        var parameters = Get<ParameterHolder>();
        parameters.UseParentalLock = parameters.ParentalLockOn = Environment.GetEnvironmentVariable("GAME_PARENTAL_LOCK") == "1";
        Child<InputField>(Get<ParentalLockManager>(), "ParentalLockManager.AnswerField").onEndEdit.AddListener(Get<ParentalLockManager>().AnswerEntered);

        // The next-game button sits in a holder that it shows when another game awaits this player
        // and hides when offline or when none does; a click opens that game.
        var next = Get<GoToNextGameManager>().gameObject;
        var holder = new GameObject("GoToNextGameManager.Holder");
        holder.SetActive(false);
        next.transform.SetParent(holder.transform, false);
        next.SetActive(true);
        next.AddComponent<Button>().onClick.AddListener(Get<GoToNextGameManager>().Clicked);
        Roots.Remove(next);
    }

    static T LocalBlank<T>(string name) where T : UnityEngine.Object
    {
        var blank = (T)Activator.CreateInstance(typeof(T), true);
        blank.name = name;
        return blank;
    }

    /// <summary>A new child object of parent, of that name, with these components.</summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static GameObject LocalPrefab(string name, params Type[] components)
    {
        return Child(localPrefabs, name, components);
    }
}
