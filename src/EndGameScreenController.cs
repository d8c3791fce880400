/*
 * Runs the end-of-game results screen. Init hides the results window and leaves the in-game menus
 * shown. GameOver fills up to four result rows in score order, swaps the menus out and fades the
 * window in, resolving once the fade ends. ShowPlayer and ShowScore switch between the results and
 * a player's map, and the animating flag drops requests while a switch is running. QuitClicked
 * returns to the main menu and discards the finished game according to its type.
 */
using UnityEngine;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.IO;
using Assets._DDNetLibs.Net.Net;
using ddNet.BaseLogic.ddNetMessaging.Signals;

public class EndGameScreenController : zfMonoBehaviourSingleton<EndGameScreenController>
{
	[SerializeField]
	private Sprite[] playerColors;

	[SerializeField]
	private Sprite[] playerColors_banner;

	[SerializeField]
	private EndGamePlayer[] players;

	[SerializeField]
	private Toggle ReplayToggle;

	[SerializeField]
	private Button RateButton;

	[SerializeField]
	private zfUGUITweener topMenuTween;

	[SerializeField]
	private zfUGUITweener menuTween;

	[SerializeField]
	private zfUGUITweener titleTween;

	[SerializeField]
	private zfUGUITweener buttonTween;

	[SerializeField]
	private CanvasGroup mainWindow;

	[SerializeField]
	private RectTransform showButton;

	[SerializeField]
	public Sprite emptyAward;

	private bool animating = false;

	public void Init()
	{
		mainWindow.alpha = 0;
		mainWindow.interactable = false;
		mainWindow.blocksRaycasts = false;

		titleTween.StartTransition ("Exit");
		buttonTween.StartTransition ("Exit");

		topMenuTween.StartTransition("Enter");
		menuTween.StartTransition ("Enter");

		showButton.anchoredPosition = new Vector2(0, -80);
	}

	

	public Promise GameOver(List<Guid> scoreorder)
	{
		var endGameHandler = new Deferred();

		var game = zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData().Data;
		if (!zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData().IsLocal)
		{
			zfMonoBehaviourSingleton<AchievementsManager>.Instance.QueueEarnedAchievements();
		}

		// The players array must hold four rows; rows beyond the ranked count are hidden, and
		// entries in scoreorder past the fourth are not shown.
		for(int i=0; i<4; i++)
		{
			if(i < scoreorder.Count)
			{
				// Rows step down 135 units from 180, or from 45 when two players are ranked; with
				// two players the rows sit at y 45 and -90.
				players[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(172, (scoreorder.Count == 2 ? 45 : 180) + i * -135);
				players[i].gameObject.SetActive(true);

				var player = game.Players[scoreorder[i]];

				// The colour comes from the player's index in PlayerGuidsSorted, not from the
				// rank.
				players[i].Setup(player, playerColors[game.PlayerGuidsSorted.IndexOf (scoreorder[i])]);
				
				// A tie means equal score and equal open-field count with the row above, and the
				// marker goes on that upper row. A three-way tie marks the top two rows.
				if(i != 0 && players[i].PlayerScore == players[i-1].PlayerScore &&
				   players[i].OpenFieldCount == players[i-1].OpenFieldCount)
				{
					players[i-1].ShowShipTie();
				}
			}
			else
			{
				players[i].gameObject.SetActive(false);
			}
		}

		topMenuTween.StartTransition ("Exit");

		// Title, buttons and fade-in begin only after the menu finishes exiting, and input is
		// enabled before the fade starts.
		menuTween.StartTransition("Exit", () => {
				titleTween.StartTransition("Enter");
				buttonTween.StartTransition("Enter");

				mainWindow.blocksRaycasts = true;
				mainWindow.interactable = true;

				Go.to(mainWindow, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig()
					.floatProp("alpha", 1, false)
					.onComplete((tween) => {
								endGameHandler.Resolve();
				}));
		});

		return endGameHandler.Promise();
	}
	
	public void RateUsClicked()
	{
		UniRate.Instance.RateIfNetworkAvailable ();
		PlayerPrefs.SetInt ("ShowRate", 3);
		RateButton.gameObject.SetActive(false);
	}
	
	public void QuitClicked()
	{
		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.End_Reason = "match_completed";

		var data = zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData();

		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ToMainMenuClicked();

		// Online games are archived on the hub and dropped from the local list; hotseat games are
		// dropped and their saved .gam file deleted.
		if(data.Data.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.ServersideMultiplayer ||
		   data.Data.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.RealtimeMultiplayer)
		{
			MessageManager.GameHub.ArchiveGame(new ddNet.BaseLogic.ddNetMessaging.Signals.GuidSignal(data.Data.Id));

			zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.Games.Remove(data.Data.Id);
		}

		if(data.Data.MetaGameInfos.GameType == ddNet.BaseLogic.BaseModel.GameType.HotseatMultiplayer)
		{
			zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.Games.Remove(data.Data.Id);

			var path = Application.persistentDataPath + "/" + "games" + "/";
			File.Delete(path + data.Data.Id + ".gam");
		}

		// The replay is removed only when the toggle is shown and left off.
		if(ReplayToggle.gameObject.activeSelf && ReplayToggle.isOn == false)
		{
			Social.RemoveReplayFromAccount (new RemoveReplayFromAccountSignal("player_one", data.Data.Id));
		}
	}

	public void ShowPlayer(Guid playerId)
	{
		if(animating)
			return;

		animating = true;
		// Fades the results out, then disables input, slides the score button into view and
		// switches the player display; animating clears only after that switch completes.
		Go.to(mainWindow, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig()
			.floatProp("alpha", 0, false)
			.onComplete((tween) => {
				mainWindow.blocksRaycasts = false;
				mainWindow.interactable = false;
				Go.to(showButton, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig()
					.vector2Prop("anchoredPosition", new Vector2(0,0)));
			
				zfMonoBehaviourSingleton<PlayerInfoController>.Instance.SwitchToPlayer (
					playerId, zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData().Data, false)
						.Done(() => {animating = false;});
			}));
	}

	public void ShowScore()
	{
		if(animating)
			return;
		
		animating = true;
		mainWindow.blocksRaycasts = true;
		mainWindow.interactable = true;
		// Reverse of ShowPlayer: input returns before the fade-in, and animating clears once the
		// button slides back to y -80.
		Go.to(mainWindow, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration, new GoTweenConfig()
			.floatProp("alpha", 1, false)
			.onComplete((tween) => {
				Go.to(showButton, zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig()
					.vector2Prop("anchoredPosition", new Vector2(0,-80))
					.onComplete((tween2) => {animating = false;}));
			}));
	}
}
