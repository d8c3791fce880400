/*
 * Drives one player's HUD panel. It copies a live player model, or a history snapshot for a chosen
 * round, into the avatar, dice, counters, minimap, trade good and tile storage widgets. The
 * silverling, worker and score fields hold the last values written by UpdateData or
 * UpdateDataFromHistory, and the Change methods count up or down from them. RollDice and the
 * Change methods return promises that resolve once their timed callbacks have run. ClickPlayer
 * hides the shared 3D views, runs an iris transition and rebuilds those views for this panel's
 * player.
 */
using System;
using System.Collections.Generic;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using ddNet.Logic.BVB;
using ddNet.Logic.BVB.Model;

public class PlayerInfo : MonoBehaviour {
	[SerializeField]
	private RawImage Avatar;
	[SerializeField]
	private Image Background;
	[SerializeField]
	private Image[] Dice;
	[SerializeField]
	private Text PlayerName;
	[SerializeField]
	private Text SilverLabel;
	[SerializeField]
	private Text WorkerLabel;
	[SerializeField]
	private Text ScoreLabel;
	[SerializeField]
	private Image[] Map;
	[SerializeField]
	private zfUGUITweener SmallInfoTween;
	[SerializeField]
	private Image[] TradeGoods;
	[SerializeField]
	private Text[] TradeGoodAmounts;
	[SerializeField]
	private Image[] TileStorages;
	[SerializeField]
	private Image CurrentPlayerMarker;

	/// <summary>
	/// These mirror the numbers on the three labels. The Change methods count from them and only
	/// store the new total after the last animated step.
	/// </summary>
	private float silverlings = 0f;
	private float workers = 0f;
	private float score = 0f;

	private bool showInfo = false;

	private ddNet.Logic.BVB.Model.Player playerData;
	/// <summary>
	/// Returns Guid.Empty until UpdateData or UpdateDataFromHistory has stored a player, so the
	/// current player check gets no match before then.
	/// </summary>
	public Guid PlayerId {
		get {
			if(playerData != null)
				return playerData.Id;
			else
				return Guid.Empty;
		}
	}

	/// <summary>
	/// Resets showInfo as well, so the next ToggleSmallinfo call opens the small info again.
	/// </summary>
	public void Hide() {
		GetComponent<zfUGUITweener>().StartTransition("Exit", null);
		SmallInfoTween.StartTransition("Exit", null);
		showInfo = false;
	}
	public void Show() {
		GetComponent<zfUGUITweener>().StartTransition("Enter", null);
	}

	/// <summary>
	/// delay is a ref start time that is pushed forward by the shuffle time, so the caller can
	/// schedule the next thing after it. Ten shuffle frames are added at gaps of 0.015, 0.03 and so
	/// on up to 0.15, which is 0.825s in all. The promise resolves when the second die's shrink
	/// tween finishes.
	/// </summary>
	public Promise RollDice(List<int> results, ref float delay) {
		Deferred def = new Deferred();
		Dice[0].color = Color.white;
		Dice[1].color = Color.white;
		Go.to(Dice[0].transform, 0.5f, new GoTweenConfig().scale(1.4f));
		Go.to(Dice[1].transform, 0.5f, new GoTweenConfig().scale(1.4f));

		SoundManager.Instance.Play("DiceShake");

		for(int i=0; i<10; i++) {
			Run.After(delay, () => {
				Dice[0].sprite = Prefabholder._.Dice2D[(int)(UnityEngine.Random.value*6)];
				Dice[1].sprite = Prefabholder._.Dice2D[(int)(UnityEngine.Random.value*6)];
			});
			// The gap grows with each frame, so the shuffle slows down before the result shows.
			delay += 0.015f*(i+1);
		}
		Run.After(delay, () => {
			SoundManager.Instance.Play("Click");

			// results[0] and results[1] index Dice2D directly, the same array the shuffle faces
			// come from.
			Dice[0].sprite = Prefabholder._.Dice2D[results[0]];
			Dice[1].sprite = Prefabholder._.Dice2D[results[1]];

			Go.to(Dice[0].transform, 0.125f, new GoTweenConfig().scale(1f));
			Go.to(Dice[1].transform, 0.125f, new GoTweenConfig().scale(1f).onComplete(tween => def.Resolve()));
		});

		return def.Promise();
	}

	/// <summary>
	/// With init set, both dice show a gray placeholder and the panel plays its Enter transition.
	/// Otherwise each die comes from the model and is grayed when it is not available.
	/// </summary>
	public void UpdateData(ddNet.Logic.BVB.Model.Player player, Sprite backgroundImage, bool init = false) {
		playerData = player;

		// The avatar loads asynchronously, so its texture may be set after the rest of the panel.
		ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl).Done(tuple => {
			Avatar.texture = tuple.Item2;
		});

		Background.sprite = backgroundImage;

		for(int i=0; i<2; i++) {
			if(init) {
				Dice[i].sprite = Prefabholder._.Dice2D[0];
				Dice[i].color = Color.gray;
			}
			else {
				Dice[i].sprite = Prefabholder._.Dice2D[player.Dice[i]];
				Dice[i].color = player.DiceAvailable[i] ? Color.white : Color.gray;
			}
		}

		PlayerName.text = player.Name;

		SilverLabel.text = player.Silverlings.ToString();
		silverlings = player.Silverlings;
		WorkerLabel.text = player.Workers.ToString();
		workers = player.Workers;
		ScoreLabel.text = player.Score.ToString();
		score = player.Score;

		// fieldIndex counts only non-null fields. Map widgets are therefore filled in order, and
		// null fields take no slot.
		int fieldIndex = 0;
		if(player.Map != null) {
			for(int i=0; i<player.Map.Fields.Length; i++) {
				if(player.Map.Fields[i] == null) continue;
				// An empty field (TileId -1) gets the smaller 8.5x9.5 sprite and a filled one gets
				// 10.5x11.5. In both cases the sprite is picked by FieldColor.
				if(player.Map.Fields[i].TileId == -1) {
					Map[fieldIndex].GetComponent<RectTransform>().sizeDelta = new Vector2(8.5f, 9.5f);
					Map[fieldIndex].sprite = Prefabholder._.MiniMapEmpty[(int)player.Map.Fields[i].FieldColor];
				}
				else {
					Map[fieldIndex].GetComponent<RectTransform>().sizeDelta = new Vector2(10.5f, 11.5f);
					Map[fieldIndex].sprite = Prefabholder._.MiniMapFull[(int)player.Map.Fields[i].FieldColor];
				}
				fieldIndex++;
			}
		}

		// Three slots each for trade goods and tile storage. A slot with an amount of zero or less
		// hides its count and shows the fixed TradeGoods2D[6] sprite.
		for(int i=0; i<3; i++) {
			if(player.TradegoodsAmounts[i] <= 0) {
				TradeGoodAmounts[i].gameObject.SetActive(false);
				TradeGoods[i].sprite = Prefabholder._.TradeGoods2D[6];
			}
			else {
				TradeGoodAmounts[i].gameObject.SetActive(true);
				TradeGoodAmounts[i].text = player.TradegoodsAmounts[i].ToString();
				TradeGoods[i].sprite = Prefabholder._.TradeGoods2D[player.TradegoodsTypes[i]];
			}

			// For an empty storage slot the image is disabled and the parent TileInfoButton is
			// still set up with -1.
			if(player.TileIDsStorage[i] == -1) {
				TileStorages[i].enabled = false;
				TileStorages[i].transform.parent.GetComponent<TileInfoButton>().Setup(-1);
			}
			else {
				TileStorages[i].enabled = true;
				TileStorages[i].sprite = Prefabholder._.Tiles2D[player.TileIDsStorage[i]];
				TileStorages[i].transform.parent.GetComponent<TileInfoButton>().Setup(player.TileIDsStorage[i]);
			}
		}

		// The marker shows only while the game holder reports this player as the current player.
		CurrentPlayerMarker.enabled = PlayerId == zfMonoBehaviourSingleton<GameHolderBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>._.GetCurrentGameData().Data.CurrentPlayer;

		if(init) {
			GetComponent<zfUGUITweener>().StartTransition("Enter", null);
		}
	}

	/// <summary>
	/// Works like UpdateData but takes dice, counters, goods and storage from the history snapshot.
	/// Dice are always white. Background, marker and transition are left untouched.
	/// </summary>
	public void UpdateDataFromHistory(ddNet.Logic.BVB.Model.Player player, History history, int roundIndex) {
		playerData = player;

		ProfilePicsRepo.Instance.GetProfilePic(player.ImageUrl).Done(tuple => {
			Avatar.texture = tuple.Item2;
		});

		for(int i=0; i<2; i++) {
			Dice[i].sprite = Prefabholder._.Dice2D[history.Dice[i]];
			Dice[i].color = Color.white;
		}

		PlayerName.text = player.Name;

		SilverLabel.text = history.Silverlings.ToString();
		silverlings = history.Silverlings;
		WorkerLabel.text = history.Workers.ToString();
		workers = history.Workers;
		ScoreLabel.text = history.Score.ToString();
		score = history.Score;

		int fieldIndex = 0;
		if(player.Map != null) {
			for(int i=0; i<player.Map.Fields.Length; i++) {
				if(player.Map.Fields[i] == null) continue;
				// A tile placed after roundIndex shows as empty. For example, a field placed in
				// round 5 looks empty when roundIndex is 4.
				if(player.Map.Fields[i].TileId == -1 || player.Map.Fields[i].PlacedRoundIndex > roundIndex) {
					Map[fieldIndex].GetComponent<RectTransform>().sizeDelta = new Vector2(8.5f, 9.5f);
					Map[fieldIndex].sprite = Prefabholder._.MiniMapEmpty[(int)player.Map.Fields[i].FieldColor];
				}
				else {
					Map[fieldIndex].GetComponent<RectTransform>().sizeDelta = new Vector2(10.5f, 11.5f);
					Map[fieldIndex].sprite = Prefabholder._.MiniMapFull[(int)player.Map.Fields[i].FieldColor];
				}
				fieldIndex++;
			}
		}

		for(int i=0; i<3; i++) {
			if(history.TradegoodsAmounts[i] <= 0) {
				TradeGoodAmounts[i].gameObject.SetActive(false);
				TradeGoods[i].sprite = Prefabholder._.TradeGoods2D[6];
			}
			else {
				TradeGoodAmounts[i].gameObject.SetActive(true);
				TradeGoodAmounts[i].text = history.TradegoodsAmounts[i].ToString();
				TradeGoods[i].sprite = Prefabholder._.TradeGoods2D[history.TradegoodsTypes[i]];
			}

			if(history.TileIDsStorage[i] == -1) {
				TileStorages[i].enabled = false;
				TileStorages[i].transform.parent.GetComponent<TileInfoButton>().Setup(-1);
			}
			else {
				TileStorages[i].enabled = true;
				TileStorages[i].sprite = Prefabholder._.Tiles2D[history.TileIDsStorage[i]];
				TileStorages[i].transform.parent.GetComponent<TileInfoButton>().Setup(history.TileIDsStorage[i]);
			}
		}
	}

	public void AnimIn() {
		GetComponent<zfUGUITweener>().StartTransition("Enter", null);
	}

	/// <summary>
	/// The sign of count picks the direction and its size gives the number of steps, spread
	/// GUIMovementDuration/count apart. Each step punches the label and then sets its scale back to
	/// 0.14. Example: silverlings 3, count -2, duration 1 shows 2 at 0s and 1 at 0.5s, then stores
	/// 1 and resolves at 1s. With count 0 no step runs and the promise resolves without a change.
	/// </summary>
	public Promise ChangeSilverlings(int count) {
		Deferred def = new Deferred();

		float delay = 0f;
		var increase = count >= 0;
		if(!increase) count *= -1;
		var pause = ParameterHolder._.GUIMovementDuration/count;
		for(int i=0; i<count; i++) {
			// Each value is worked out inside the loop, so every closure captures its own number
			// instead of a shared loop variable.
			var newSilverlings = increase ? silverlings+(i+1) : silverlings-(i+1);
			Run.After(delay, () => {
				Go.to(SilverLabel.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().scale(0.5f).setEaseType(GoEaseType.Punch).onComplete(tween => SilverLabel.transform.localScale = Vector3.one*0.14f));
				SilverLabel.text = ((int)newSilverlings).ToString();
			});
			delay += pause;
		}
		Run.After(delay, () => {
			// The field changes only here. Change calls that overlap each start from the same old
			// value.
			silverlings = increase ? silverlings+count : silverlings-count;
			def.Resolve();
		});

		return def.Promise();
	}
	/// <summary>
	/// Same stepping as ChangeSilverlings, applied to the worker label and field.
	/// </summary>
	public Promise ChangeWorkers(int count) {
		Deferred def = new Deferred();

		var increase = count >= 0;
		if(!increase) count *= -1;
		float delay = 0f;
		var pause = ParameterHolder._.GUIMovementDuration/count;
		for(int i=0; i<count; i++) {
			var newWorkers = increase ? workers+(i+1) : workers-(i+1);
			Run.After(delay, () => {
				Go.to(WorkerLabel.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().scale(0.5f).setEaseType(GoEaseType.Punch).onComplete(tween => WorkerLabel.transform.localScale = Vector3.one*0.14f));
				WorkerLabel.text = ((int)newWorkers).ToString();
			});
			delay += pause;
		}
		Run.After(delay, () => {
			workers = increase ? workers+count : workers-count;
			def.Resolve();
		});

		return def.Promise();
	}
	/// <summary>
	/// Same stepping as ChangeSilverlings, applied to the score label and field.
	/// </summary>
	public Promise ChangeScore(int count) {
		Deferred def = new Deferred();

		float delay = 0f;
		var increase = count >= 0;
		if(!increase) count *= -1;
		var pause = ParameterHolder._.GUIMovementDuration/count;
		for(int i=0; i<count; i++) {
			var newScore = increase ? score+(i+1) : score-(i+1);
			Run.After(delay, () => {
				Go.to(ScoreLabel.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().scale(0.5f).setEaseType(GoEaseType.Punch).onComplete(tween => ScoreLabel.transform.localScale = Vector3.one*0.14f));
				ScoreLabel.text = ((int)newScore).ToString();
			});
			delay += pause;
		}
		Run.After(delay, () => {
			score = increase ? score+count : score-count;
			def.Resolve();
		});

		return def.Promise();
	}

	/// <summary>
	/// In tutorial 2, step 6, a closed panel opens even while AllowAnimation is false. At step 7, a
	/// closed panel of the active local player also hides the tutorial overlay first. In every
	/// other case nothing happens while AllowAnimation is false.
	/// </summary>
	public void ToggleSmallinfo() {
		if(MainGameScreenManager._.Tutorial == 2 && MainGameScreenManager._.TutorialStep == 6 && !showInfo) {
			// do nothing
		}
		else if(MainGameScreenManager._.Tutorial == 2 && MainGameScreenManager._.TutorialStep == 7 && (playerData.Id == MainGameScreenManager._.ActiveLocalPlayer.Id) && !showInfo) {
			TutorialManager._.Hide();
		}
		else if(!MainGameScreenManager._.AllowAnimation) {
			return;
		}

		showInfo = !showInfo;
		PlayerInfoController._.HideSmallInfos(PlayerId);
		SmallInfoTween.StartTransition(showInfo ? "Enter" : "Exit", null);
	}
	/// <summary>
	/// Exit only plays when the small info is open, so a closed panel gets no extra transition.
	/// </summary>
	public void HideSmallInfo() {
		if(showInfo) {
			showInfo = false;
			SmallInfoTween.StartTransition("Exit", null);
		}
	}

	/// <summary>
	/// Uses the same tutorial gating as ToggleSmallinfo. If this is the active player, the view
	/// player is shown again inside the iris. Otherwise this panel is hidden and the local player
	/// view opens at its position.
	/// </summary>
	public void ClickPlayer() {
		if(MainGameScreenManager._.Tutorial == 2 && MainGameScreenManager._.TutorialStep == 6) {
			TutorialManager._.Hide();
		}
		else if(MainGameScreenManager._.Tutorial == 2 && MainGameScreenManager._.TutorialStep == 7 && (playerData.Id == MainGameScreenManager._.ActiveLocalPlayer.Id)) {
			TutorialManager._.Hide();
		}
		else if(!MainGameScreenManager._.AllowAnimation) {
			return;
		}

		SmallInfoTween.StartTransition("Exit", null);

		var showVP = false;
		// Read before Hide starts its exit transition, then handed to ShowLocalPlayer inside the
		// iris callback.
		var vectorPos = GetComponent<RectTransform>().anchoredPosition;

		PlayerInfoController._.HideLocalPlayer();

		if(PlayerId == MainGameScreenManager._.ActivePlayer.Id) {
			showVP = true;
		}
		else {
			Hide();
			PlayerInfoController._.ShowViewPlayer(false);
		}

		var game = zfMonoBehaviourSingleton<GameHolderBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>._.GetCurrentGameData().Data;

		// The 3D views are hidden before the iris runs and rebuilt for playerData inside its
		// callback.
		Player3DSpaceDataManager._.HideDice();
		PlayerMarketManager._.HideTradeGoods();
		PlayerTileStorageManager._.HideStorage();
		PlayerKnowledgeManager._.HideKnowledge();
		AwardManager._.HideAwards();
		InteractionScreenManager._.Show(false);

		// Passed by ref so ShowTradeGoods can move the start time forward.
		float delay = 0f;
		IrisController._.Activate(() => {
			if(showVP) {
				PlayerInfoController._.ShowViewPlayer(true);
				InteractionScreenManager._.Show(true);
			}
			else {				
				PlayerInfoController._.ShowLocalPlayer(vectorPos, PlayerId);
			}
			Player3DSpaceDataManager._.UpdateData(playerData, game);
			MapGenerator._.Generate(playerData, null);

			PlayerKnowledgeManager._.ShowKnowledge(playerData).Done(() => {
				PlayerKnowledgeManager._.UpdateData(playerData);
			});
			PlayerTileStorageManager._.ShowStorage(playerData).Done(() => {
				PlayerTileStorageManager._.UpdateData(playerData);
			});
			PlayerMarketManager._.ShowTradeGoods(playerData, ref delay).Done(() => {
				PlayerMarketManager._.UpdateData(playerData);
			});
			AwardManager._.ShowAwards(playerData, game).Done(() => {
				AwardManager._.UpdateData(playerData, game);
			});

			Player3DSpaceDataManager._.ShowDice(playerData);

			// On the active player's own panel, the prompt key depends on whether it is their
			// turn. For another player, their name is shown.
			if(MainGameScreenManager._.ActivePlayer.Id == PlayerId) {
				CallToActionController._.SetCallToAction(game.CurrentPlayer == PlayerId ? "C2A_Choose" : "C2A_Wait");
			}
			else
				CallToActionController._.SetCallToAction(playerData.Name);
		}).Done(() => {
			if(MainGameScreenManager._.Tutorial == 2) {
				MainGameScreenManager._.AdvanceTutorial();
			}
		});
	}
}
