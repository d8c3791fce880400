/*
 * Shows each player's history for one round picked with a slider. Show opens the panel at the
 * latest round index and makes that the slider's maximum. OnRoundSliderChanged reads the slider
 * value and refills the rows from the current game data. In tutorial 2, Show at step 10 and Hide
 * at step 12 advance the tutorial and skip the animation check.
 */
using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;

public class HistoryManager : zfMonoBehaviourSingleton<HistoryManager>
{
	[SerializeField]
	private PlayerInfo[] playerInfos;

	[SerializeField]
	public Slider roundSlider;

	[SerializeField]
	private Text roundText;

	public bool Shown;

	public void UpdateData(Game game, int round)
	{
		for (int i = 0; i < this.playerInfos.Length; i++)
		{
			// Rows past the player count are hidden. The rest are filled in PlayerGuidsSorted
			// order, and round indexes each player's HistoryList.
			this.playerInfos[i].gameObject.SetActive(i < game.Players.Count);
			if (i < game.Players.Count)
			{
				ddNet.Logic.BVB.Model.Player player = game.Players[game.PlayerGuidsSorted[i]];
				this.playerInfos[i].UpdateDataFromHistory(player, player.HistoryList[round], round);
			}
		}
		this.roundText.text = (round + 1).ToString();
	}

	public void OnRoundSliderChanged()
	{
		var currentGameData = zfMonoBehaviourSingleton<GameHolderBase<Game, ddNet.Logic.BVB.Model.Player, Statistics>>.Instance.GetCurrentGameData();
		this.UpdateData(currentGameData.Data, (int)this.roundSlider.value);
	}

	public void Show()
	{
		if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 2 && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 10)
		{
			zfMonoBehaviourSingleton<TutorialManager>._.AdvanceTutorial(false);
		}
		else if (!zfMonoBehaviourSingleton<MainGameScreenManager>._.AllowAnimation)
		{
			return;
		}
		this.Shown = true;
		GetComponent<zfUGUITweener>().StartTransition("Enter", null);
		Game data = zfMonoBehaviourSingleton<GameHolderBase<Game, ddNet.Logic.BVB.Model.Player, Statistics>>.Instance.GetCurrentGameData().Data;
		// There are five rounds per phase: phase 1, round 2 gives 1*5+2-1 = 6, the round just
		// before the current one.
		int lastRound = data.CurrentPhaseIndex * 5 + data.CurrentRoundIndex - 1;
		this.roundSlider.maxValue = lastRound;
		this.roundSlider.value = lastRound;
		this.UpdateData(data, lastRound);
	}

	public void Hide()
	{
		if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 2 && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 12)
		{
			zfMonoBehaviourSingleton<TutorialManager>._.AdvanceTutorial(false);
		}
		else if (!zfMonoBehaviourSingleton<MainGameScreenManager>._.AllowAnimation)
		{
			return;
		}
		this.Shown = false;
		GetComponent<zfUGUITweener>().StartTransition("Exit", null);
	}
}
