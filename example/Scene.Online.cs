using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online part of the scene: the login and register panels' tweeners, the running games
/// screen's canvas group, reload button and replay toggle, the template of its entries (with their
/// A, B, X and Y actions), and the top panel's victory and skip buttons.
/// </summary>
public static partial class Scene
{
    static partial void ForOnline()
    {
        Need<zfUGUITweener>(Get<LoginPanel>().gameObject);
        Need<zfUGUITweener>(Get<RegisterPanel>().gameObject);

        var online = Get<OnlinePlayManager>();
        Need<CanvasGroup>(online.gameObject);
        online.ReloadOnlineGamesButton.onClick.AddListener(online.GetOnlineGames);
        online.ReplayToggle.isOn = true;
        online.ReplayToggle.onValueChanged.AddListener(online.ToggleReplay);
        // In a controller build the list links its entries to the toggle and the reload button.
        Need<ControllerSelectable>(online.ReplayToggle.gameObject);
        Need<ControllerSelectable>(online.ReloadOnlineGamesButton.gameObject);
        // The toggle, the reload button and the list (last, in front) sit on the menu's running games panel and hide with it.
        foreach (var part in new Component[] { online.ReplayToggle, online.ReloadOnlineGamesButton, online.RunningGamesContent })
            part.transform.SetParent(Get<MenuManager>().RunningGamesPanel.transform, false);
        // The entry of the running games list: a button that opens its game. Like a prefab asset it
        // is active itself and sleeps under an inactive holder.
        var prefabs = new GameObject("OnlinePrefabs");
        prefabs.SetActive(false);
        var entry = new GameObject("RunningGame");
        entry.transform.SetParent(prefabs.transform, false);
        entry.AddComponent<Button>();
        entry.AddComponent<RunningGame>();
        entry.AddComponent<ControllerSelectable>();
        entry.AddComponent<RunningGameButtons>();
        online.RunningGamePrefab = entry;

        // An invitation to a custom game as a line of a chat thread, with its accept and reject buttons.
        var invite = new GameObject("GameInviteNotification");
        invite.transform.SetParent(prefabs.transform, false);
        invite.AddComponent<GameInviteNotificationBase<Game, Player, Statistics>>();
        invite.AddComponent<InviteButtons>();
        foreach (Transform part in invite.transform)
            part.name = part.name.Replace("GameInviteNotificationBase`3", "GameInviteNotification");
        Get<ChatThreadsManager>().GameInviteNotificationPrefab = invite;

        // The debug buttons of the fast queue in the screen corner.
        var fastQueue = new GameObject("FastQueueMatchMakingManager");
        fastQueue.SetActive(false);
        fastQueue.AddComponent<FastQueueMatchMakingManager>();
        Roots.Add(fastQueue);

        // The top panel's victory (claim the game when the opponent's time is up) and skip
        // buttons slide in and out.
        var top = Get<TopPanelManager>();
        Need<zfUGUITweener>(top.VictoryButton);
        Need<Button>(top.VictoryButton).onClick.AddListener(top.VictoryClicked);
        Need<zfUGUITweener>(top.SkipButton);
        Need<Button>(top.SkipButton).onClick.AddListener(top.SkipClicked);
    }
}

/// <summary>
/// The click events that the entry prefab of the running games list holds: each button calls its
/// method on the entry's own RunningGame, and in a controller build A, B, X and Y call its DoA to DoY.
/// </summary>
public class RunningGameButtons : MonoBehaviour
{
    void Awake()
    {
        var entry = GetComponent<RunningGame>();
        GetComponent<Button>().onClick.AddListener(entry.Clicked);
        var pad = GetComponent<ControllerSelectable>();
        pad.OnA.AddListener(entry.DoA);
        pad.OnB.AddListener(entry.DoB);
        pad.OnX.AddListener(entry.DoX);
        pad.OnY.AddListener(entry.DoY);
        entry.SurrenderButton.onClick.AddListener(entry.SurrenderClicked);
        entry.VictoryButton.onClick.AddListener(entry.VictoryClicked);
        entry.AcceptButton.onClick.AddListener(entry.AcceptInvite);
        entry.RejectButton.onClick.AddListener(entry.RejectInvite);
    }
}

/// <summary>
/// The click events of the invitation line's prefab: accept and reject call the line's own methods.
/// </summary>
public class InviteButtons : MonoBehaviour
{
    void Awake()
    {
        var invite = GetComponent<GameInviteNotificationBase<Game, Player, Statistics>>();
        invite.AcceptButton.onClick.AddListener(invite.Accept);
        invite.RejectButton.onClick.AddListener(invite.Reject);
    }
}
