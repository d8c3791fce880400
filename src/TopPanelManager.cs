/*
 * Drives the top bar. Each frame it checks the current game and, for realtime or server-side
 * multiplayer games, shows the time left on the earliest pending turn and offers a victory button
 * once another player is out of time. ChangeState switches between menu, game, ended, calculation
 * and skip modes and shows or hides the timer, victory and skip buttons to match. Escape opens a
 * confirm dialog whose action depends on State. The public setters update the connectivity,
 * message and matchmaker indicators, and connectivity changes stop once the application is
 * quitting.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using I2.Loc;
using ddNet.Logic.BVB;
using ddNet.Logic.BVB.Model;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging.Signals;
public class TopPanelManager : zfMonoBehaviourSingleton<TopPanelManager> {

    [SerializeField]
    protected Text timer;
    [SerializeField]
    private Image messageImage;
    [SerializeField]
    public Image fastQueueIndicator;
    [SerializeField]
    public Image fastQueueIndicator2;
    [SerializeField]
    private Image matchmakerImage;
    [SerializeField]
    private Image connectivityImage;
    [SerializeField]
    private Animator connectivityAnimator;
    [SerializeField]
    private Image connectivityImage2;
    [SerializeField]
    private Animator connectivityAnimator2;
    [SerializeField]
    public GameObject VictoryButton;
    [SerializeField]
    public GameObject SkipButton;
    protected bool inMatchmaking;
    public GameState State = GameState.InMenu;
    /// <summary>
    /// Records whether the victory button was last sent in or out, so SetVictoryState starts a
    /// transition only on a change.
    /// </summary>
    private bool VictoryShowing;
    private bool isShuttingDown;

    /// <summary>
    /// While true, UpdateData will not show the victory button; VictoryClicked sets it for 120
    /// seconds.
    /// </summary>
    public bool HideVictory;

    void Update() {
        UpdateData();
        if(Input.GetKeyDown(KeyCode.Escape)) {
            BackPressed();
        }
    }

    /// <summary>
    /// A state without a case here leaves Escape with no effect.
    /// </summary>
    protected void BackPressed() {
        switch(State) {
            case GameState.InGame:
            case GameState.GameEnded:
            case GameState.Calculation:
            case GameState.Skip:
                zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(
                    ScriptLocalization.Get("Really Menu"),
                    () => { zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(); },
                    () => {}
                );

                break;

            case GameState.InMenu:
                zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(
                    ScriptLocalization.Get("Really quit"),
                    Application.Quit,
                    () => {}
                );

                break;
        }
    }

    protected void UpdateData() {
        // Only InGame does anything here; in every other state the timer and buttons stay as
        // ChangeState set them.
        if(State == GameState.InGame) {
            if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid == Guid.Empty) {
                // An empty game id means no game is current, so the bar falls back to menu mode.
                ChangeState(GameState.InMenu);
                return;
            } else if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.ContainsKey(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid) &&
                      (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid].Data.MetaGameInfos.GameType == GameType.RealtimeMultiplayer ||
                             zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid].Data.MetaGameInfos.GameType == GameType.ServersideMultiplayer)) {
                // While reloading, a multiplayer game skips the countdown and drops to the final
                // check, which blanks the timer.
                if(!zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Reloading) {
                    var data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid];
                    Guid? closestAwaitedPlayer;
                    // If the local player owes input, the countdown follows the local player's due
                    // time; otherwise it follows the awaited player whose due time is earliest.
                    if (data.Data.AwaitingInputFromPlayers.Contains(zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId)) {
                        closestAwaitedPlayer = zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId;
                    } else {
                        DateTime awaitedTime = DateTime.MaxValue;
                        if (data.Data.AwaitingInputFromPlayers.Count == 0) {
                            // client error game needs reloading
                            SetVictoryState(false);
                            timer.text = string.Empty;
                            return;
                        }
                        // Starting from the first awaited player covers the case where every due
                        // time equals DateTime.MaxValue. Example: player A due at 10:00 and player
                        // B due at 09:00 picks B.
                        closestAwaitedPlayer = data.Data.AwaitingInputFromPlayers[0];
                        foreach (var awaitedPlayer in data.Data.AwaitingInputFromPlayers) {
                            if (data.Data.MetaGameInfos.PlayerDueTimes[awaitedPlayer] < awaitedTime) {
                                closestAwaitedPlayer = awaitedPlayer;
                                awaitedTime = data.Data.MetaGameInfos.PlayerDueTimes[awaitedPlayer];
                            }
                        }
                    }
                    // The due time is converted to UTC before server time is subtracted; a
                    // negative span means the chosen player is past due.
                    var remainingTime = data.Data.MetaGameInfos.PlayerDueTimes[closestAwaitedPlayer.Value].ToUniversalTime() - zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time;
                    // Yellow means the local player must act; green means the game waits on
                    // someone else.
                    if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data.AwaitingInputFromPlayers.Contains(zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId)) {
                        timer.color = Color.yellow;
                    } else {
                        timer.color = Color.green;
                    }

                    if (remainingTime.TotalMilliseconds < 0) {
                        timer.text = ScriptLocalization.Get("Out of Time");
                        var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid];
                        // The victory button appears only when the late player is someone else and
                        // the game is not reloading, not ended and not held back by HideVictory.
                        if(!gameData.Data.AwaitingInputFromPlayers.Contains(zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId) &&
                           !zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.Reloading && !gameData.Data.MetaGameInfos.GameEnded && !HideVictory) {
                            SetVictoryState(true);
                        }
                    } else if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid].Data.MetaGameInfos.NextTurnDueTime == DateTime.MaxValue) {
                        SetVictoryState(false);
                        timer.text = string.Empty;
                    } else {
                        // Hours come from TotalHours, so spans over a day keep counting: 26 h 5
                        // min 3 s shows "26:05:03".
                        timer.text = ((int)remainingTime.TotalHours).ToString("00") + ":" + remainingTime.Minutes.ToString("00") + ":" +
                                     remainingTime.Seconds.ToString("00");
                        SetVictoryState(false);
                    }
                    return;
                }
            }
            // Reached for non-multiplayer games and for reloading ones. Only games against AI keep
            // their timer text, so text such as that set by SetTutorialState is left untouched for
            // them.
            if(!zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games.ContainsKey(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid) || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid].Data.MetaGameInfos.GameType != GameType.AgainstAi) {
                timer.text = string.Empty;
                SetVictoryState(false);
            }
        }
    }

    protected void SetVictoryState(bool show) {
        // UpdateData calls this every frame, and the guard keeps the transition from restarting.
        if(VictoryShowing == show) {
            return;
        }
        VictoryShowing = show;
        if(show) {
            VictoryButton.GetComponent<zfUGUITweener>().StartTransition("Enter");
        } else {
            VictoryButton.GetComponent<zfUGUITweener>().StartTransition("Exit");
        }
    }

    private void SetSkipState(bool show) {
        // Unlike SetVictoryState there is no guard, so each call starts a transition; only
        // ChangeState and its delayed callback call it.
        if(show) {
            SkipButton.GetComponent<zfUGUITweener>().StartTransition("Enter");
        } else {
            SkipButton.GetComponent<zfUGUITweener>().StartTransition("Exit");
        }
    }

    public void SetTutorialState(string state) {
        timer.text = state;
    }

    public void ChangeState(GameState newState) {
        var oldState = State;
        // State is assigned before the switch, so the early return for Calculation still leaves
        // State as Calculation.
        State = newState;
        switch(State) {
            case GameState.InGame:
                timer.gameObject.SetActive(true);
                SetSkipState(false);
                break;

            case GameState.InMenu:
                timer.gameObject.SetActive(false);
                SetVictoryState(false);
                SetSkipState(false);
                break;

            case GameState.GameEnded:
            case GameState.Skip:
                timer.gameObject.SetActive(false);
                SetVictoryState(false);
                SetSkipState(false);
                break;

            case GameState.Calculation:
                // Re-entering Calculation from Skip or Calculation changes nothing visible and
                // schedules no second skip button, so a skipped calculation keeps the skip button
                // hidden.
                if(oldState == GameState.Skip || oldState == GameState.Calculation) {
                    return;
                }
                timer.gameObject.SetActive(false);
                SetVictoryState(false);
                // The skip button appears two seconds into a calculation, if it is still running.
                ddNet.BaseLogic.Framework.Run.After(2f, () => {
                    if(State == GameState.Calculation) SetSkipState(true);
                });
                break;
        }
    }

    public void SetConnectivity(Color color) {
        // connectivityImage2 and connectivityAnimator2 are optional and are skipped when
        // unassigned.
        if(!isShuttingDown) {
            connectivityImage.color = color;
            if (connectivityImage2 != null)
            {
                connectivityImage2.color = color;
            }
        }
    }

    public void UpdateMessageImage(bool newmessage) {
        messageImage.color = newmessage ? Color.green : Color.white;
    }

    public void UpdateMatchmakerImage(bool matchmaking) {
        inMatchmaking = matchmaking;
        matchmakerImage.color = matchmaking ? Color.green : Color.white;
    }

    public void MatchMakerClicked() {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        MatchmakingSelectManager._.Init(false);
    }

    public void SetConnectivityAnimator(bool active) {
        if(!isShuttingDown) {
            connectivityAnimator.SetBool("animating", active);
            if (connectivityAnimator2 != null)
            {
                connectivityAnimator2.SetBool("animating", active);
            }
        }
    }

    public void VictoryClicked() {
        var gamedata = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData();
        // Without current game data nothing is sent, and the button stays as it is.
        if (gamedata == null) {
            return;
        }
        //request Endgame
        MessageManager.GameHub.EndGameBecauseOfDueTime(new GuidSignal(GameHolderBase<Game, Player, Statistics>._.CurrentGameGuid));
        // For the next 120 seconds UpdateData cannot bring the victory button back, even while the
        // game stays out of time.
        HideVictory = true;
        ddNet.BaseLogic.Framework.Run.After( 120f, () => {
            HideVictory = false;
        } );
        SetVictoryState(false);
    }
    public void SkipClicked() {
        // Skip hides the timer, the victory button and the skip button through ChangeState.
        ChangeState(GameState.Skip);
    }

    private void OnApplicationQuit() {
        // Unity sends this before quitting; after it, SetConnectivity and SetConnectivityAnimator
        // do nothing.
        isShuttingDown = true;
    }
}
