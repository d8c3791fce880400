/*
 * Runs the in-game screen of a turn-based board game as a scene-wide singleton. It reads the
 * current game from the game holder, chooses which player's board the screen shows, and rebuilds
 * or refreshes every HUD manager from that data. It also gates player input through the
 * BlockInteraction, EndTurn and MyTurn flags, runs three scripted tutorials step by step, and
 * handles menu, chat, surrender, end of game, saving and reverting. InitGameScreen is expected
 * first: it sets the fallback player and the active local player before UpdateHUDInfos(true) reads
 * ActivePlayer. StartInteraction then opens input each turn, and the Init* button handlers check
 * the Allow* properties before opening an interaction panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ddNet.Logic.BVB.Model;
using Promises;
using ddNet.Logic.BVB.AI;
using ddNet.BaseLogic.Signals;
using Assets._DDNetLibs.Net;
using _DDNetLibs;
using ddNet.BaseLogic.Messaging;
using ddNet.Logic.BVB.Messaging;
using ddNet.Logic.BVB.Messaging.Responses;
using ddNet.BaseLogic;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.Profile;
using ddNet.Logic.BVB.Shared;
using I2.Loc;
using ddNet.BaseLogic.Messaging.ddNetMessaging;
using ddNet.BaseLogic.Messaging.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using Assets.Scripts.AIBehaveRuntime;
using ddNet.BaseLogic.Shared;
using UnityEngine.UI;

class MainGameScreenManager : zfMonoBehaviourSingleton<MainGameScreenManager>
{
    /// <summary>
    /// Set from InitGameScreen's argument. While true, SaveLocalGame writes nothing, SetupScene
    /// always reveals the map, and SurrenderClicked just leaves to the main menu.
    /// </summary>
    public bool Reloading { get; set; }
    public bool SkipAnimations { get; set; }
    public bool InTutorial { get; set; }
    /// <summary>
    /// Game snapshot that SaveLocalGame serializes and RevertToLastStadium rebuilds the game from;
    /// while it is null, quitting and SaveLocalGame save nothing.
    /// </summary>
    public Game LastStadium { get; set; }
    /// <summary>
    /// Selects the script in AdvanceTutorial (0, 1 or 2). The Init* handlers treat -1 as no
    /// tutorial, and SurrenderClicked treats any value of 0 or more as a tutorial.
    /// </summary>
    public int Tutorial { get; set; }
    /// <summary>
    /// Index of the next step AdvanceTutorial will show; it is incremented after every call, so
    /// while a step's bubble is visible the value is already one higher.
    /// </summary>
    public int TutorialStep { get; set; }
    private GamePhase lastGamePhase;
    public zfUGUITweener MenuTweener;
    /// <summary>
    /// ToMenuView and ChatClicked keep menuShown and chatShown from both being true: opening either
    /// one closes the other.
    /// </summary>
    public bool menuShown = false;
    public bool chatShown = false;
    public zfUGUITweener ChatTweener;
    public string End_Reason;
	public Toggle GameFxToggle = null;
	public Toggle GameMusicToggle = null;
	/// <summary>
	/// While true, AllowGameAction, AllowBuyAction and AllowAnimation are all false. InitGameScreen
	/// and several tutorial steps set it, and StartInteraction clears it.
	/// </summary>
	public bool BlockInteraction;
	public bool EndTurn = false;
	public bool MyTurn = false;
	/// <summary>
	/// All four conditions must hold: input not blocked, the turn not yet ended, the shown player's
	/// turn, and the info panel not viewing another player. Each flag is read through the singleton
	/// accessor, not through this.
	/// </summary>
	public bool AllowGameAction {get{
			return zfMonoBehaviourSingleton<MainGameScreenManager>._.BlockInteraction == false &&
				zfMonoBehaviourSingleton<MainGameScreenManager>._.EndTurn == false &&
				zfMonoBehaviourSingleton<MainGameScreenManager>._.MyTurn == true &&
				zfMonoBehaviourSingleton<PlayerInfoController>._.ViewOtherPlayer == false;
		}}
	/// <summary>
	/// Owning collected knowledge 6 switches depot actions to the looser AllowBuyAction check,
	/// which ignores EndTurn. That player can still take from a depot after EndTurn has been set.
	/// </summary>
	public bool AllowDepotAction {get{
			if(MainGameScreenManager._.ActivePlayer.CollectedKnowledge.Contains(6)) {
				return AllowBuyAction;
			} else {
				return AllowGameAction;
			}
		}}
	/// <summary>
	/// Same as AllowGameAction without the EndTurn check; InitBuyTile and RevertToLastStadium use
	/// it.
	/// </summary>
	public bool AllowBuyAction {
		get{
			return zfMonoBehaviourSingleton<MainGameScreenManager>._.BlockInteraction == false &&
				zfMonoBehaviourSingleton<MainGameScreenManager>._.MyTurn == true &&
				zfMonoBehaviourSingleton<PlayerInfoController>._.ViewOtherPlayer == false;
		}
	}
	/// <summary>
	/// True only when no iris animation and no map rotation is running and input is not blocked.
	/// </summary>
	public bool AllowAnimation {get{
			return zfMonoBehaviourSingleton<IrisController>._.Animating == false &&
				zfMonoBehaviourSingleton<RotateMapController>._.Rotating == false &&
				zfMonoBehaviourSingleton<MainGameScreenManager>._.BlockInteraction == false;
		}}
	public Transform helpOverlayButton;

	/// <summary>
	/// Set only through SetActiveLocalPlayer; it becomes null when the game has no local players.
	/// </summary>
	public Player ActiveLocalPlayer = null;
	/// <summary>
	/// Falls back to backUpPlayer, so once InitGameScreen has run it yields a player even when no
	/// local player is set.
	/// </summary>
	public Player ActivePlayer { get
		{
			if (ActiveLocalPlayer != null) {
				return ActiveLocalPlayer;
			}
			return backUpPlayer;
		}
	}
	/// <summary>
	/// First player in PlayerGuidsSorted order, assigned at the start of InitGameScreen.
	/// </summary>
	private Player backUpPlayer;

	/// <summary>
	/// The returned promise is resolved before the method returns. The chat-history request started
	/// here finishes later, after callers have already continued.
	/// </summary>
	public Promise InitGameScreen(bool Reloading, bool tutorial, Guid gameId)
	{
		Deferred Resolved = new Deferred ();

		// Hides the wide-screen menu overlay while in a game; ToRunningGamesClicked and
		// ToMainMenuClicked show it again.
		if (zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
		{
			zfMonoBehaviourSingleton<WideScreenScaleController>._.ShowMenuOverlay (false);
		}

		this.Reloading = Reloading;

		GameData<Game, Player, Statistics> game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
		InTutorial = tutorial;

		// Assigned before SetActiveLocalPlayer so ActivePlayer has a value when ActiveLocalPlayer
		// ends up null.
		backUpPlayer = game.Data.Players[game.Data.PlayerGuidsSorted[0]];
		
		//Set first player as active local player
		if (game.LocalPlayers.Count > 1 && game.LocalPlayers.Contains(game.Data.CurrentPlayer)) {
			// With several local players on one device, the one whose turn it is comes first.
			// Otherwise the first local player is used, and with none the first sorted player is
			// passed. In that last case SetActiveLocalPlayer stores null, so ActivePlayer returns
			// backUpPlayer, which is that same player. animate is false, so each call returns an
			// already resolved promise.
			SetActiveLocalPlayer(game.Data.Players[game.Data.CurrentPlayer], false, false);
		}
		else if(game.LocalPlayers.Count > 0) {
			SetActiveLocalPlayer (game.Data.Players[game.LocalPlayers[0]], false, false);
		} else {
			SetActiveLocalPlayer(game.Data.Players[game.Data.PlayerGuidsSorted[0]], false, false);
		}
			
		zfMonoBehaviourSingleton<EndTurnButton>._.Deactivate();
		zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide();

		zfMonoBehaviourSingleton<OptionsManager>._.SetSpeed(-1);
		

		//chat and profiles
		if (!game.IsLocal) {
			// Online game: refresh the profile strip and set up chat for the first local player,
			// if there is one.
			zfMonoBehaviourSingleton<AllSmallProfilesManager>._.UpdateData (); 

			if (game.LocalPlayers.Count > 0) {
				// The sender's seat index in PlayerGuidsSorted is what the chat manager receives
				// with each line, both here and for replayed messages below.
				int index = game.Data.PlayerGuidsSorted.IndexOf (game.LocalPlayers [0]);
				zfMonoBehaviourSingleton<GameChatManager>.Instance.Setup (game.Data.Players [game.LocalPlayers [0]].Name, game.Data.Id, index, true, game.LocalPlayers[0]);
			}

			// Emptied before the server history arrives, so the window holds only this game's
			// thread once the callback below refills it.
			zfMonoBehaviourSingleton<GameChatManager>.Instance.Clear ();

			// Each stored message is resolved to its sender's Player and seat index, then added
			// with the final argument false.
			MessageManager.GameHub.RequestChatThreadForGame (new GuidSignal(game.Data.Id)).Done(delegate(ChatThreadSignal signal) {
				foreach(ChatThreadMessage message in signal.ChatThread.ChatMessages) {
					Player player = game.Data.Players [message.Sender];
					int index = game.Data.PlayerGuidsSorted.IndexOf(player.Id);
					zfMonoBehaviourSingleton<GameChatManager>.Instance.AddChat (message.Message, index, player.Name, false);
				}
			});
		}  else { 
			// Local game: profiles are still refreshed, but chat is hidden because there is no
			// server thread.
			zfMonoBehaviourSingleton<AllSmallProfilesManager>._.UpdateData ();
			zfMonoBehaviourSingleton<GameChatManager>._.Hide ();
		}

		// Runs the full Init pass on every HUD manager; it depends on ActivePlayer having been set
		// above.
		UpdateHUDInfos (true);

		// Input stays blocked until StartInteraction is called for a turn.
		BlockInteraction = true;

		zfMonoBehaviourSingleton<GoToNextGameManager>.Instance.UpdateData ();

		// The top panel runs the turn timer while a game is on screen; it goes back to the menu
		// state by itself once the game is left.
		zfMonoBehaviourSingleton<TopPanelManager>._.ChangeState (GameState.InGame);

		Resolved.Resolve ();

		return Resolved.Promise ();
	}

	/// <summary>
	/// Walks players in seat order. The active player gets the map generated and, when load is
	/// false, their silverlings, workers and trade goods animated; every other player is shown in
	/// the info panel. Each call receives animationTime by ref and may extend it, and the promise
	/// resolves after whatever total they leave.
	/// </summary>
	public Promise SetupScene (bool load = true)
	{
		Deferred def = new Deferred ();

		Db.LogWarning ("--- SETUP SCENE");

		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

		// Animation duration counter
		float animationTime = 0.0f;

		for (int i = 0; i < game.PlayerGuidsSorted.Count; i++)
		{
			if (game.PlayerGuidsSorted [i] == ActivePlayer.Id) 
			{
				zfMonoBehaviourSingleton<MapGenerator>._.Generate (ActivePlayer);

				// The map is revealed at once for the Simple setup rule, when reloading, or when
				// the device has no local players. Otherwise this call does not reveal it.
				if (game.SetupRule == SetupRule.Simple || Reloading || zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData ().LocalPlayers.Count == 0) {
					zfMonoBehaviourSingleton<IrisController>._.ShowMap (ref animationTime);
				}

				// When load is true, the resource and trade-good animations for the active player
				// are skipped.
				if (!load) {
					zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeSilverlings (ActivePlayer.Silverlings, ref animationTime);
					zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.ChangeWorkers (ActivePlayer.Workers, ref animationTime);

					zfMonoBehaviourSingleton<PlayerMarketManager>._.ShowTradeGoods (ActivePlayer, ref animationTime);
				}
			}
			else 
			{
				zfMonoBehaviourSingleton<PlayerInfoController>._.ShowPlayer (game.Players[game.PlayerGuidsSorted[i]], game, ref animationTime);
			}
		}

		// Runs after the loop, so it starts from the time all player animations have added.
		zfMonoBehaviourSingleton<PlayerOrderMarkersManager>._.ShowPlayerOrder(game, ref animationTime);

		Run.After (animationTime, () => def.Resolve());

		return def.Promise ();
	}

	/// <summary>
	/// A null current game resolves immediately and touches nothing. init true calls Init on each
	/// HUD manager, and otherwise UpdateData refreshes them from the game and ActivePlayer. Both
	/// paths then rebuild the map, tile storage and knowledge for ActivePlayer and play the
	/// PlayStart transition. The promise is resolved before returning.
	/// </summary>
	public Promise UpdateHUDInfos(bool init = false) 
	{
		Deferred def = new Deferred ();

		if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData() == null){
			def.Resolve ();
			return def.Promise ();
		}

		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

		if (init == true)
		{
			// Player data goes to the info controller before its Init(game) call further down.
			zfMonoBehaviourSingleton<PlayerInfoController>._.UpdatePlayers(game.Players);

			Db.LogWarning("--- INIT INFOS");
			zfMonoBehaviourSingleton<DepotsManager>._.Init();
			zfMonoBehaviourSingleton<RoundInfoManager>._.Init();
			zfMonoBehaviourSingleton<BlackTilesManager>._.Init();
			zfMonoBehaviourSingleton<PlayerMarketManager>._.Init();
			zfMonoBehaviourSingleton<AwardManager>._.Init();
			zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.Init();
			zfMonoBehaviourSingleton<PlayerOrderMarkersManager>._.Init();


			zfMonoBehaviourSingleton<PlayerInfoController>._.Init(game);
			zfMonoBehaviourSingleton<VersusAnimation>._.Init();
			zfMonoBehaviourSingleton<IrisController>._.Init();
			zfMonoBehaviourSingleton<EndGameScreenController>._.Init();
			// The call-to-action text is reset to empty on a full init.
			zfMonoBehaviourSingleton<CallToActionController>._.SetCallToAction(string.Empty);
			zfMonoBehaviourSingleton<MapSelectionController>._.Init();
			zfMonoBehaviourSingleton<TileInfoController>._.Init();
			zfMonoBehaviourSingleton<TutorialManager>._.Init();
			zfMonoBehaviourSingleton<HelpOverlay>._.Init();
			zfMonoBehaviourSingleton<TurnAllertController>._.Init();
		} else {
			Db.LogWarning("--- UPDATE INFOS");
			zfMonoBehaviourSingleton<DepotsManager>._.UpdateData(game);
	        zfMonoBehaviourSingleton<RoundInfoManager>._.UpdateData(game);
	        zfMonoBehaviourSingleton<BlackTilesManager>._.UpdateData(game);
            zfMonoBehaviourSingleton<PlayerOrderMarkersManager>._.UpdateData(game);

            // Silverlings + Workers Update
            zfMonoBehaviourSingleton<PlayerInfoController>._.UpdateData(game);

            // TradeGoods + Buildings + KnowledgeCards Update
            zfMonoBehaviourSingleton<PlayerMarketManager>._.UpdateData(ActivePlayer);

            // Awards Update
            zfMonoBehaviourSingleton<AwardManager>._.UpdateData(ActivePlayer, game);

            zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.UpdateData(ActivePlayer, game);
        }
		// Runs for both init and update, so the shown map always matches ActivePlayer after this
		// call.
		zfMonoBehaviourSingleton<MapGenerator>._.Generate (ActivePlayer);
        zfMonoBehaviourSingleton<PlayerTileStorageManager>._.UpdateData(ActivePlayer);
        zfMonoBehaviourSingleton<PlayerKnowledgeManager>._.UpdateData(ActivePlayer);

		// Played on every call, including the full re-init inside EndGame's loading-screen
		// callback.
		zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play ("PlayStart");

		def.Resolve ();

		return def.Promise ();
	}

	/// <summary>
	/// Changing local players. Mainly changes the visibility and availability of some aspects of the game like view into a players 3D-Space or Knowledge cards.
	/// </summary>
	/// <param name="player">data of the player that will get local control</param>
	/// <param name="animate">whether the change of players will get animated or directly updated instead</param>
	/// <param name="setDice">whether their dice result will be entered again</param>
	public Promise SetActiveLocalPlayer(Player player, bool animate = true, bool setDice = false) 
	{
		// Four outcomes. Passing the already active player only plays the turn sound. A different
		// local player becomes active, plays the sound and, if animate, returns SwitchToPlayer's
		// promise. With no local players at all, ActiveLocalPlayer becomes null and the view may
		// switch, with no sound. A non-local player while local players exist changes nothing.
		if (ActiveLocalPlayer != player) 
		{
			GameData<Game, Player, Statistics> game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
			if (game.LocalPlayers.Contains(player.Id)) {
				ActiveLocalPlayer = player;
				zfMonoBehaviourSingleton<SoundManager>.Instance.Play ("PlayersTurn");

				Db.LogWarning ("Switch Local Player to " + player.Id);
				
				if(animate)	{
					return zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer (player.Id, game.Data, setDice);
				}
			} else if (game.LocalPlayers.Count == 0) {
				ActiveLocalPlayer = null;

				if(animate)	{
					return zfMonoBehaviourSingleton<PlayerInfoController>._.SwitchToPlayer (player.Id, game.Data, setDice);
				}
			}
		}
		else 
		{
			zfMonoBehaviourSingleton<SoundManager>.Instance.Play ("PlayersTurn");
		}

		// Reached by every path that does not animate; the caller gets a promise that is already
		// resolved.
		Deferred def = new Deferred ();
		def.Resolve ();
		return def.Promise ();
	}

	/// <summary>
	/// Writes LastStadium as JSON to /games/&lt;game id&gt;.gam through UnifiedIO. Any exception is
	/// logged here and not passed to the caller.
	/// </summary>
	public void SaveLocalGame()
	{
		try {
			// Nothing is saved without a snapshot or a current game, for online games, in a
			// tutorial, or while reloading.
			if(LastStadium == null || 
				zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() == null ||
				zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().IsLocal == false ||
				InTutorial || 
				Reloading) {
				return;
			}

			// Clears the flag on the snapshot object itself before serializing, so the stored file
			// has Copy set to false.
			LastStadium.Copy = false;
			string JSONString = JsonHelper.Serialize (LastStadium);
			string directory = "/games";

			UnifiedIO.Directory.Create (directory);
			UnifiedIO.File.WriteText (directory + "/" + LastStadium.Id + ".gam", JSONString);
		} catch (System.Exception ex) {
			Db.LogException ("Saving failed: ", ex);
		}
	}

	/// <summary>
	/// If the current game is local it is saved first. Pieces under the movement layer are then
	/// destroyed, and the remaining cleanup runs once the loading-screen transition has played.
	/// toRunning picks where the menu lands: false goes to the main menu, true goes to the
	/// running-games list.
	/// </summary>
	public void EndGame(bool toRunning)
	{
		if(zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData() != null) {
			if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data != null) {
				Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData().Data;
				if (game != null) {
					if (zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.Games[game.Id].IsLocal)
					{
						SaveLocalGame();
					}
			    }
		    }
		}

		zfMonoBehaviourSingleton<YesNoActionPanelManager>._.Hide ();

		// Children are gathered into a list and destroyed in a second loop. Object.Destroy takes
		// effect at the end of the frame, not at once.
		List<GameObject> toDestroy = new List<GameObject> ();
		foreach(Transform t in zfMonoBehaviourSingleton<MovementLayerManager>._.transform) {
			toDestroy.Add (t.gameObject);
		}

		foreach(GameObject g in toDestroy) {
			UnityEngine.Object.Destroy (g);
		}

		// Inside the callback, the HUD is re-initialised before CurrentGameGuid is cleared.
		// Sounds, AI instances and message queues are emptied, and queued achievements are
		// unlocked.
		zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", delegate {
			UpdateHUDInfos(true);
			zfMonoBehaviourSingleton<SoundManager>.Instance.StopAllSounds();
			zfMonoBehaviourSingleton<AIHolderBase<IAIObject<IBVBAI, Game>, IBVBAI, Game>>._.ClearAIInstances();
			zfMonoBehaviourSingleton<AchievementsManager>.Instance.UnlockQueuedAchievements(true, true);
			zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.CurrentGameGuid = Guid.Empty;
			zfMonoBehaviourSingleton<MessageManager>._.EmptyQueues();

			// Both branches stop game music and show the menu backgrounds; they differ only in
			// what runs after the ExitSideBars transition.
			if(toRunning == false) {
				zfMonoBehaviourSingleton<SoundManager>.Instance.StopPlayingGameMusic();
				((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance).AdditionalBackgrounds.SetActive(true);
				zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play ("ExitSideBars", delegate {
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(true);
				});
			} else { 
				zfMonoBehaviourSingleton<SoundManager>.Instance.StopPlayingGameMusic();
				((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance).AdditionalBackgrounds.SetActive(true);
				zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play ("ExitSideBars", delegate {
					// FullyLoaded(false) is followed by RunningClicked, which lands on the
					// running-games view instead of the main menu.
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.FullyLoaded(false);
					zfMonoBehaviourSingleton<MenuScreenManagerBase<Game, Player, Statistics>>.Instance.RunningClicked();
				});
			}
		});
	}

	/// <summary>
	/// Closes the menu, pauses any replay and asks the message manager to go back with true. Unlike
	/// ToMainMenuClicked, it does not set BlockInteraction.
	/// </summary>
	public void ToRunningGamesClicked()
	{
		menuShown = false;
		MenuTweener.StartTransition("Exit");
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play ("Click");

		zfMonoBehaviourSingleton<ReplayManager>.Instance.Pause();
		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(true);

		if (zfMonoBehaviourSingleton<WideScreenScaleController>.Instance != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
		{
			zfMonoBehaviourSingleton<WideScreenScaleController>._.ShowMenuOverlay (true);
		}
	}

	/// <summary>
	/// Blocks input first so no game action can start while the exit request is handled.
	/// </summary>
	public void ToMainMenuClicked()
	{
		BlockInteraction = true;
		menuShown = false;
		MenuTweener.StartTransition("Exit");
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play ("Click");

		zfMonoBehaviourSingleton<MessageManager>.Instance.RequestBackToMenu(false);

		if (zfMonoBehaviourSingleton<WideScreenScaleController>.Instance != null && zfMonoBehaviourSingleton<WideScreenScaleController>._.IsWideScreen)
		{
			zfMonoBehaviourSingleton<WideScreenScaleController>._.ShowMenuOverlay (true);
		}
	}

	/// <summary>
	/// Toggles the in-game menu; opening it also slides the chat out and marks the chat manager as
	/// not shown.
	/// </summary>
	public void ToMenuView()
	{
		if (menuShown == false) {
			zfMonoBehaviourSingleton<SoundManager>.Instance.Play ("SlideOpenPlayerUI");
			MenuTweener.StartTransition ("Enter");
			menuShown = true;
			if (ChatTweener != null) {
				ChatTweener.StartTransition ("Exit");
			}
            chatShown = false;
			if(zfMonoBehaviourSingleton<GameChatManager>._ != null) {
				zfMonoBehaviourSingleton<GameChatManager>._.Shown = false;
			}
		} else {
			menuShown = false;
			MenuTweener.StartTransition ("Exit");
		}
	}

	/// <summary>
	/// Reloading or any tutorial (Tutorial 0 or more) skips the confirmation and leaves for the
	/// main menu. Otherwise a localized Yes/No popup is shown, and only Yes sends a surrender
	/// request; the No delegate does nothing.
	/// </summary>
	public void SurrenderClicked()
	{
        if(Reloading || Tutorial >= 0) {
            ToMainMenuClicked();
            return;
        }

		zfMonoBehaviourSingleton<YesNoActionPanelManager>.Instance.Init(ScriptLocalization.Get("Surrender Popup"), delegate {
            Guid id = Guid.Empty;
			GameData<Game, Player, Statistics> game = zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData();
			if (game.IsLocal) {
                // Local game with no AI (all seats on one device): the first player awaiting input
                // surrenders. For example, if the game awaits input from seat B only, B
                // surrenders, not the first local player.
                if (game.AiPlayers.Count == 0)
                {
                    id = game.Data.AwaitingInputFromPlayers[0];
                }
                else
                {
					id = game.LocalPlayers[0];
				}
			} else if (game.LocalPlayers.Count > 0) {
				id = game.LocalPlayers[0];
			} else {
				// Online with no local player, such as spectating, nobody can surrender, so the
				// request is not sent.
				Db.Log ("Dont know who is surrendering");
				return;
			}	

			menuShown = false;
			MenuTweener.StartTransition("Exit");    
            // The menu closes before the request, which uses CurrentGameGuid from the game holder.
            zfMonoBehaviourSingleton<MessageManager>.Instance.RequestSurrenderAction(id, zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid);
		}, delegate {});
	}

	/// <summary>
	/// Shows the bubble and highlights for the current TutorialStep of the tutorial selected by
	/// Tutorial, then increments TutorialStep. Steps with no case, and Tutorial values other than
	/// 0, 1 or 2, only advance the counter.
	/// </summary>
	public void AdvanceTutorial()
	{
		GameData<Game, Player, Statistics> game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData();
        if (Tutorial == 0)
        {
            switch (TutorialStep)
            {
                case 0:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_000", true, false, true, false, 1);
                    // A second bubble follows after 3.5 times GUIMovementDuration, so step 0 shows
                    // two bubbles from one call.
                    Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 3.5f, delegate
                    {
                        zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_001", false, false, true, true, 1);
                    });
                    break;
                case 1:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_002", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.PulseDice();
                    break;
                case 2:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_003", false, true, true, false, 1);
                    zfMonoBehaviourSingleton<RoundInfoManager>._.PulseTradeGoods();
                    break;
                case 3:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_004", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<RoundInfoManager>._.PulsePhaseInfo();
                    break;
                case 4:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_005", false, false, true, true, 1);
                    break;
                case 5:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_006", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseAction(InteractionState.Default);
                    break;
                case 6:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_007", false, true, true, false, 1);
                    zfMonoBehaviourSingleton<PlayerTileStorageManager>._.PulseStorageAndDepots();
                    break;
                case 7:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_008", false, true, false, false, 1);

                    zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseAction(InteractionState.TakeTile);
                    // Setting BlockInteraction here and in later steps makes every Allow* check
                    // fail until StartInteraction clears it.
                    BlockInteraction = true;
                    break;
                case 8:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_009", true, true, true);
                    break;
                case 9:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_010", false, true, true, false, 1);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.PulseWorker();
                    break;
                case 10:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_011", true, true, false);
                    zfMonoBehaviourSingleton<InteractionScreenManager>._.GetTakeTiles().Pulse();
                    break;
                case 11:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_012", true, true, true, false, 1);
                    break;
                case 12:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_013", false, true, false, false, 1);
                    BlockInteraction = true;

                    zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseAction(InteractionState.PlaceTile);
                    break;
                case 13:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_014", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(17);
                    break;
                case 14:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_015", true, true, false);
                    break;
                case 15:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_016", false, true, true, false, 1);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.PulseSilver();
                    break;
                case 16:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotLeft, "Tutorial_017", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<BlackTilesManager>.Instance.Pulse();
                    break;
                case 17:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_018", false, true, false, false, 1);
                    zfMonoBehaviourSingleton<BlackTilesManager>.Instance.Pulse();
                    break;
                case 18:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_019", true, true);
                    // Uses ActiveLocalPlayer directly, so a local player must be active when this
                    // step runs.
                    zfMonoBehaviourSingleton<EndTurnButton>._.Activate(ActiveLocalPlayer.Id);
                    break;
                case 19:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_020", true, true);
                    // The bubble hides itself after 5 seconds without another advance.
                    Run.After(5, delegate {
                        zfMonoBehaviourSingleton<TutorialManager>._.Hide();
                    });
                    break;
                case 20:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_021", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<PlayerMarketManager>._.PulseTradeGoods();
                    break;
                case 21:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_022", false, true, false, false, 1);
                    zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseAction(InteractionState.SellGoods);
                    break;
                case 22:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_023", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<PlayerMarketManager>._.PulseSellInfo();
                    break;
                case 23:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_024", false, true, true, false, 1);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.PulseScore();
                    break;
                case 24:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_025", true, true, false, false, 1);
                    zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseAction(InteractionState.TakeWorker);
                    break;
                case 25:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_026", true, true);
                    zfMonoBehaviourSingleton<EndTurnButton>._.Activate(ActiveLocalPlayer.Id);
                    break;
                case 26:
                    // Last step of tutorial 0.
                    zfMonoBehaviourSingleton<TutorialManager>._.EndOfTutorial();
                    break;
            }
        }
        else if (Tutorial == 1) {
            switch (TutorialStep)
            {
                case 0:
                zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_100", true, false, true, true, 1);
                break;
                case 1:
                BlockInteraction = true;
                zfMonoBehaviourSingleton<TutorialManager>._.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_101", true, true, true, false, 1);
                // Tutorial 1 moves tiles without server messages. It empties the depot slot in the
                // game data, then animates the take and puts the tile into storage slot 0. The
                // arguments follow the data write: TileDepots[4].TileIDs[0] is cleared, and
                // TakeTileFromDepot(4, 4, 0) uses depot 4 and slot 0 with tile 4.
                game.Data.TileDepots[4].TileIDs[0] = -1;
                zfMonoBehaviourSingleton<DepotsManager>._.TakeTileFromDepot(4, 4, 0).Done(() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.AddTile(0, 4));
                zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(16);
                break;
                case 2:
                zfMonoBehaviourSingleton<MapGenerator>._.HideMapMarker();
                // Storage removal, placement on field 16, and the write of tile 4 into Fields[16]
                // run in that order through nested promises. The next bubble and the next depot
                // take start only after the placement finishes.
                zfMonoBehaviourSingleton<PlayerTileStorageManager>._.RemoveTile(0).Done(() => {
                zfMonoBehaviourSingleton<MapGenerator>._.PlaceTile(16, ActiveLocalPlayer, 4).Done(() => {
                    ActiveLocalPlayer.Map.Fields[16].TileId = 4;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotLeft, "Tutorial_102", false, true, true, false, 1); 
                    zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(17);
                    game.Data.TileDepots[3].TileIDs[1] = -1;
                    zfMonoBehaviourSingleton<DepotsManager>._.TakeTileFromDepot(3, 12, 1).Done(() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.AddTile(0, 12));
                });
                }); 
                break;
                case 3:
                zfMonoBehaviourSingleton<TutorialManager>._.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_103", false, true, false, false, 1);
                zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseGlossar();
                break;
                case 4:
                zfMonoBehaviourSingleton<MapGenerator>._.HideMapMarker();
                zfMonoBehaviourSingleton<PlayerTileStorageManager>._.RemoveTile(0).Done(() => {
                zfMonoBehaviourSingleton<MapGenerator>._.PlaceTile(17, ActiveLocalPlayer, 12).Done(() => {
                    ActiveLocalPlayer.Map.Fields[17].TileId = 12;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_104", true, true, false, false, 1); 
                    game.Data.TileDepots[0].TileIDs[2] = -1;
                    zfMonoBehaviourSingleton<DepotsManager>._.TakeTileFromDepot(0, 34, 2).Done(() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.AddTile(0, 34));
                    zfMonoBehaviourSingleton<InteractionScreenManager>._.PulseGlossar();
                    zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(32);
                });
                }); 
                break;
                case 5:
                zfMonoBehaviourSingleton<MapGenerator>._.HideMapMarker();
                // The knowledge is written into the player data at once, while its visual
                // AddKnowledge runs only after the tile placement completes.
                ActiveLocalPlayer.CollectedKnowledge.Add(13); // Long Shot
                zfMonoBehaviourSingleton<PlayerTileStorageManager>._.RemoveTile(0).Done(() => {
                zfMonoBehaviourSingleton<MapGenerator>._.PlaceTile(32, ActiveLocalPlayer, 34).Done(() => {
                    ActiveLocalPlayer.Map.Fields[32].TileId = 34;
                    zfMonoBehaviourSingleton<PlayerKnowledgeManager>._.AddKnowledge(34, ActiveLocalPlayer).Done(() => { 
                        zfMonoBehaviourSingleton<TutorialManager>._.ShowTutorial(TutorialManager.Corner.BotLeft, "Tutorial_105", false, true, true, false, 1); 
                        game.Data.TileDepots[1].TileIDs[0] = -1;
                        zfMonoBehaviourSingleton<DepotsManager>._.TakeTileFromDepot(1, 0, 0).Done(() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.AddTile(0, 0));
                        zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(39);
                    });
                });
                });
                break;
                case 6:
                zfMonoBehaviourSingleton<MapGenerator>._.HideMapMarker();
                zfMonoBehaviourSingleton<PlayerTileStorageManager>._.RemoveTile(0).Done(() => {
                zfMonoBehaviourSingleton<MapGenerator>._.PlaceTile(39, ActiveLocalPlayer, 0).Done(() => {
                    ActiveLocalPlayer.Map.Fields[39].TileId = 0;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_106", true, true, true, false, 1); 

                    game.Data.TileDepots[5].TileIDs[1] = -1;
                    zfMonoBehaviourSingleton<DepotsManager>._.TakeTileFromDepot(5, 52, 1).Done(() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.AddTile(0, 52));
                    zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(38);
                });
                }); 
                break;
                case 7:
                zfMonoBehaviourSingleton<TutorialManager>._.ShowTutorial(TutorialManager.Corner.BotLeft, "Tutorial_107", false, true, true, false, 1);
                break;
                case 8:
                zfMonoBehaviourSingleton<MapGenerator>._.HideMapMarker();
                zfMonoBehaviourSingleton<PlayerTileStorageManager>._.RemoveTile(0).Done(() => {
                zfMonoBehaviourSingleton<MapGenerator>._.PlaceTile(38, ActiveLocalPlayer, 52).Done(() => {
                    ActiveLocalPlayer.Map.Fields[38].TileId = 52;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_108", true, true, true, false, 1); 

                    game.Data.TileDepots[2].TileIDs[2] = -1;
                    zfMonoBehaviourSingleton<DepotsManager>._.TakeTileFromDepot(2, 2, 2).Done(() => zfMonoBehaviourSingleton<PlayerTileStorageManager>._.AddTile(0, 2));
                    // This step also writes storage slot 0 in the player data, alongside the
                    // animated AddTile.
                    ActiveLocalPlayer.TileIDsStorage[0] = 2;
                    // Highlights the transform of depot 1.
                    zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){zfMonoBehaviourSingleton<DepotsManager>._.GetDepot(1).transform}, 1, 1.2f);
                    zfMonoBehaviourSingleton<MapGenerator>._.ShowMapmarker(25);
                });
                }); 
                break;
                case 9:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_109", true, true, true, false, 1);
                    // Highlights the first child of the player-order markers.
                    zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){zfMonoBehaviourSingleton<PlayerOrderMarkersManager>._.transform.GetChild(0)}, 1, 1.25f);
                break;
                case 10:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_110", true, true);
                break;
                case 11:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_111", false, true);
                break;
                case 12:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_112", true, true, true, false, 1);
                break;
                case 13:
                    zfMonoBehaviourSingleton<TutorialManager>._.EndOfTutorial();
                break;
            }
        }
        else if (Tutorial == 2) {
            switch (TutorialStep)
            {
                case 0:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_200", true, false, true, true, 1);
                break;
                case 1:
                    BlockInteraction = true;
                    zfMonoBehaviourSingleton<TutorialManager>._.ShowTutorial(TutorialManager.Corner.BotLeft, "Tutorial_201", false, true);
                    zfMonoBehaviourSingleton<MapGenerator>._.PulseBannerInfo();
                break;
                case 2:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_202", true, true, true, false, 1);
                    zfMonoBehaviourSingleton<RoundInfoManager>._.PulsePhaseInfo();
                break;
                case 3:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_203", false, true, true, false, 1);
                break;
                case 4:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_204", true, true, true, false, 1);
                break;
                case 5:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_205", false, true);
                break;
                case 6:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_206", true, true);
                break;
                case 7:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_207", false, true, true);
                break;
                case 8:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_208", true, true, true);
                break;
                case 9:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_209", false, true);
                    zfMonoBehaviourSingleton<Player3DSpaceDataManager>._.PulseScore();
                break;
                case 10:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_210", true, true, true);
                break;
                case 11:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_211", false, true);
                break;
                case 12:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_212", true, true, true);
                break;
                case 13:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.BotRight, "Tutorial_213", false, true, true, false, 1);
                    // Highlights the third child of the map-rotation controller's transform.
                    zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){zfMonoBehaviourSingleton<RotateMapController>._.transform.GetChild(2)}, 9f, 11f);
                break;
                case 14:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_214", true, true, true, false, 1);
                    // Highlights helpOverlayButton, which must be assigned on this component for
                    // the step to work.
                    zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){helpOverlayButton}, 1, 1.2f);
                break;
                case 15:
                    zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopRight, "Tutorial_215", false, false, true);
                    // Like step 0 of tutorial 0, a second bubble follows after 3.5 times
                    // GUIMovementDuration.
                    Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 3.5f, delegate {
                        zfMonoBehaviourSingleton<TutorialManager>.Instance.ShowTutorial(TutorialManager.Corner.TopLeft, "Tutorial_216", true, true, true, false, 1);
                    });
                break;
                case 16:
                zfMonoBehaviourSingleton<TutorialManager>.Instance.EndOfTutorial();
                break;
            }
        }
		// Runs after every branch, including the end-of-tutorial steps.
		TutorialStep++;
	}

	/// <summary>
	/// Scores each player, ranks them from highest to lowest, and passes the ordered ids to the
	/// end-game screen.
	/// </summary>
	public void DisplayEndGame()
	{
		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

		Dictionary<Guid, float> scores = new Dictionary<Guid, float>();

		foreach (Player player in game.Players.Values)
		{
			if (player.DroppedOut) {
				// A dropped-out player gets -1, which ranks below any score of zero or more.
				scores[player.Id] = -1f;
			} else {
				scores[player.Id] = player.ScorePlayer(game);
			}
		}

		List<KeyValuePair<Guid, float>> sortedScores = scores.ToList();
		// Descending comparison. For example, A=42, B=57 and C dropped out gives B, A, C.
		// List.Sort is not stable, so players with equal scores may come out in either order.
		sortedScores.Sort(delegate(KeyValuePair<Guid, float> pair1, KeyValuePair<Guid, float> pair2)
			{
				return pair2.Value.CompareTo(pair1.Value);
			});

		var sortedResult = new List<Guid>();
		foreach (var pair in sortedScores)
		{
			sortedResult.Add (pair.Key);
		}

		zfMonoBehaviourSingleton<EndGameScreenController>._.GameOver (sortedResult);
	}

	/// <summary>
	/// The attribute also lets this method be run from the component's context menu in the Unity
	/// editor.
	/// </summary>
	[ContextMenu("RevertToLastStadium")] 
	public void RevertToLastStadium()
	{
		// Only allowed while input is open on the shown player's turn; EndTurn is not checked.
		if(!AllowBuyAction)
			return;

		Game game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;

		zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("ToLoadingScreen", delegate {
			// Under the loading screen, queued server messages are dropped before a fresh Game is
			// built from LastStadium. That Game replaces the stored one and becomes the current
			// game.
			zfMonoBehaviourSingleton<MessageManager>._.QueuedServerMessages.Clear();
			Game newGame = new Game(LastStadium);
			newGame.Copy = false;
			zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.Games[newGame.Id].Data = newGame;
			zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.CurrentGameGuid = newGame.Id;
			// If map selection is still open, the HUD is fully re-initialised and castle placement
			// is requested again. Otherwise only a new turn interaction is requested for the
			// restored current player.
			if(zfMonoBehaviourSingleton<MapSelectionController>._.Active) {
				UpdateHUDInfos (true).Done (delegate {
					zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionChooseMapPlaceCastle (
						newGame.CurrentPlayer, 
						zfMonoBehaviourSingleton<MapSelectionController>._.OptionalBoardId);
					zfMonoBehaviourSingleton<zfTransitionQueueManager>._.Play("PlayStart");
				});
			} else {
				zfMonoBehaviourSingleton<MessageManager>.Instance.InteractionPlayerTurn (newGame.CurrentPlayer);
			}
		});
	}

	/// <summary>
	/// Unity calls this on quit; SaveLocalGame still applies its own checks.
	/// </summary>
	private void OnApplicationQuit() 
	{
		if (LastStadium != null) {
			SaveLocalGame();
		}
	}

	/// <summary>
	/// Called with false when the application loses focus. A save is attempted only while a game is
	/// current.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus) 
	{
		Db.Log("Focus changed. Focusstatus: " + focusStatus);
		if (!focusStatus && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance != null && zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.CurrentGameGuid != Guid.Empty){
			SaveLocalGame();
		}
	}

	/// <summary>
	/// playerindex is a seat index into PlayerGuidsSorted. For games that are not local, the local
	/// account's friends list is fetched before the profile opens, to decide which friend buttons
	/// to show.
	/// </summary>
	public void ShowSmallProfile(int playerindex)
	{
		GameData<Game, Player, Statistics> game = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();

		Guid playerid = game.Data.PlayerGuidsSorted [playerindex];
		Player player = game.Data.Players [playerid];

		bool isown = game.LocalPlayers.Contains (playerid);

		if (game.Data.MetaGameInfos.GameType != GameType.LocalGame) {
			Guid profileId = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id;
			zfMonoBehaviourSingleton<ProfileRepo>.Instance.Friends (profileId).Done (delegate(Dictionary<Guid, FriendInfo> infos) {
				FriendInfo playerReq;
				infos.TryGetValue (player.Id, out playerReq);

				// Add-friend appears only with no friend entry and when the profile is not your
				// own. Accept/reject appears when an entry exists that you have not yet accepted.
				// With no entry for another player: showfriendbutton true, showAcceptRejectFriend
				// false.
				bool showfriendbutton = (playerReq == null && player.Id != zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.myID);
				bool showAcceptRejectFriend = !showfriendbutton && (playerReq != null && playerReq.AcceptedSelf == false);

				zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile", delegate {
					zfMonoBehaviourSingleton<SmallProfileManager>.Instance.Init(false, false, player.Id, player.Name, player.ImageUrl, isown, showfriendbutton, showAcceptRejectFriend);
				});
			});
		} else {
			zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterSmallProfile", delegate {
				// Local games pass whether the seat is AI, true for the second flag and
				// own-profile, and no friend buttons.
				zfMonoBehaviourSingleton<SmallProfileManager>.Instance.Init(game.AiPlayers.Contains(playerid), true, player.Id, player.Name, player.ImageUrl, true, false, false);
			});
		}
	}

	/// <summary>
	/// Does nothing when there is no current game or the game is local. Otherwise it toggles the
	/// chat, and opening it closes the menu and calls HideAnims on the chat manager.
	/// </summary>
	public void ChatClicked()
	{
		if(zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData() == null || 
			zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData().IsLocal) {
			return;
		}

		zfMonoBehaviourSingleton<SoundManager>.Instance.Play ("Click");

		if (chatShown == false) {
			ChatTweener.StartTransition("Enter");
			MenuTweener.StartTransition("Exit");
			menuShown = false;
			chatShown = true;
			zfMonoBehaviourSingleton<GameChatManager>._.HideAnims();
			zfMonoBehaviourSingleton<GameChatManager>._.Shown = true;
		} else {
			ChatTweener.StartTransition("Exit");
			chatShown = false;
			zfMonoBehaviourSingleton<GameChatManager>._.Shown = false;
		}
	}

	/// <summary>
	/// Hides the interaction panel and resolves once one GUIMovementDuration has passed, which lets
	/// the hide movement finish first.
	/// </summary>
	public Promise ResetInteraction (Guid playerId)
	{
		Deferred def = new Deferred ();

		zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide ();
		Run.After (zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, () => def.Resolve());

		return def.Promise ();
	}

	/// <summary>
	/// Opens input for a new interaction. MyTurn is true only when the shown player is the one the
	/// interaction is for.
	/// </summary>
	public void StartInteraction (Guid playerId)
	{
		BlockInteraction = false;
		EndTurn = false;
		MyTurn = ActivePlayer.Id == playerId;
	}

	/// <summary>
	/// Tutorial 0 at step 25, which is reached after step 24 has highlighted the take-worker
	/// action, skips the AllowGameAction check.
	/// </summary>
	public void InitTakeWorker()
	{
		if (Tutorial == 0 && TutorialStep == 25) {
			// let tutorial advance
		} else if(!AllowGameAction){
			return;
		}

		// Pressing again while the panel is open closes it only outside a tutorial (Tutorial ==
		// -1); in a tutorial it stays open.
		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.interactionState == InteractionState.TakeWorker) {
			if(zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == -1) {
				zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide ();
			}
		}
		else {
			zfMonoBehaviourSingleton<InteractionScreenManager>._.ShowTakeWorker169 ();
		}
	}

	public void InitSellGoods(int selectedgood = -1)
	{
		// Tutorial 0 at step 22, reached after step 21 has highlighted selling, skips the
		// AllowGameAction check.
		if (Tutorial == 0 && TutorialStep == 22) {
		} else if(!AllowGameAction){
			return;
		}

		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.interactionState == InteractionState.SellGoods) {
			if(zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == -1) {
				zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide ();
			}
		}
		else {
            // selectedgood defaults to -1 and is passed straight to the panel with true.
            zfMonoBehaviourSingleton<InteractionScreenManager>._.ShowSellGoods (selectedgood, true);
		}
	}

	public void InitTakeTile(int depotindex = 0)
	{
		// At tutorial 0 step 8, reached after step 7 has highlighted taking a tile, the tutorial
		// manager is advanced and the depot check is skipped.
		if (Tutorial == 0 && TutorialStep == 8) {
			zfMonoBehaviourSingleton<TutorialManager>._.AdvanceTutorial(false);
		} else if(!AllowDepotAction){
			return;
		}

		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.interactionState == InteractionState.TakeTile) {
			if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == -1) {
				zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide();
			}
		} else {
			zfMonoBehaviourSingleton<InteractionScreenManager>._.ShowTakeTile (depotindex, -1, true);
		}
	}

	/// <summary>
	/// Opens the take-goods panel with no input gate.
	/// </summary>
	public void InitTakeGoods(int depotindex = 0)
	{
		zfMonoBehaviourSingleton<InteractionScreenManager>._.ShowTakeGoods (depotindex);
	}

	/// <summary>
	/// Unlike the other Init* toggles, a second press closes the panel even during a tutorial.
	/// </summary>
	public void InitPlaceTile()
	{
		if(!AllowGameAction){
			return;
		}

		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.interactionState == InteractionState.PlaceTile) {
			zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide ();
		}
		else {
			zfMonoBehaviourSingleton<InteractionScreenManager>._.ShowPlaceTile (-1, -1, true);
		}
	}

	/// <summary>
	/// Checked against AllowBuyAction, so buying still works after EndTurn has been set.
	/// </summary>
	public void InitBuyTile()
	{
		if(!AllowBuyAction){
			return;
		}

		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.interactionState == InteractionState.BuyTile) {
			zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide ();
		}
		else {
			zfMonoBehaviourSingleton<InteractionScreenManager>._.ShowBuyTile (-1, -1);
		}
	}
}
