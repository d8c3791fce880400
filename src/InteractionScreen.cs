/*
 * Drives a sliding in-game action panel for the active local player: each Show method sets up the
 * dice, bonus, worker-cost and per-action sub-displays, then fades the panel in and tweens it on
 * screen. These methods read the player's dice, workers, silverlings and knowledge from
 * MainGameScreenManager and the board from the current Game data. They also read the
 * InteractionScreenManager singleton's bonus action, BuyFromDepot and LimitedDepot settings, and
 * write back the chosen die, good, depot and tile indices. The confirm button enters or exits only
 * in the tween's onComplete, and most Show methods return the same confirm flag they use there.
 * Hide slides the panel away and makes it invisible and click-through only after that tween
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;


public class InteractionScreen : MonoBehaviour
{
	/// <summary>
	/// Selects the alternate layout: it changes the panel's on-screen and off-screen anchored
	/// positions and the vertical offset of the dice and bonus displays in every Show method.
	/// </summary>
	[SerializeField]
	private bool is169;

	/// <summary>
	/// Confirm button, driven only through its "Enter" and "Exit" transitions once a slide tween
	/// completes.
	/// </summary>
	[SerializeField]
	private zfUGUITweener confimButton;

	[SerializeField]
	private GameObject bonusDisplay;

	/// <summary>
	/// Bonus icons indexed by SetupBonusAction: 0 castle, 1 sell goods, 2–4 yellow/gray/blue
	/// take-tile colours, 5 place tile, 6 unrestricted take goods, 7 limited depot.
	/// </summary>
	[SerializeField]
	private Image[] bonusImage;

	[SerializeField]
	private GameObject diceDisplay;

	/// <summary>
	/// The player's two dice; index i matches Player.Dice[i] and Player.DiceAvailable[i].
	/// </summary>
	[SerializeField]
	private Image[] diceImage;

	[SerializeField]
	private Image buyDepotImage;
	
	[SerializeField]
	private Image buyDepotSelector;

	/// <summary>
	/// Highlight frame moved over whichever die image is currently chosen.
	/// </summary>
	[SerializeField]
	private Image diceSlector;

	[SerializeField]
	private GameObject workerCostDisplay;

	[SerializeField]
	private Text workerCost;

	[SerializeField]
	private GameObject takeWorkerDisplay;

	[SerializeField]
	private SellGoodsDisplay sellGoodsDisplay;

	[SerializeField]
	private TakeTilesDisplay takeTileDisplay;

	[SerializeField]
	private TakeGoodsDisplay takeGoodsDisplay;

	[SerializeField]
	private BuyTileDisplay buyTileDisplay;
	

	
	/// <summary>
	/// Tweens over half of GUIMovementDuration. The panel stays visible during the slide; alpha and
	/// raycast blocking are turned off, and the take-goods display reset, only in onComplete.
	/// </summary>
	public void Hide()
	{
		confimButton.StartTransition("Exit", null);
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, -450f) : new Vector2(-70.97f, -220f), false).onComplete(delegate(AbstractGoTween a)
		{
			takeGoodsDisplay.Reset();
			GetComponent<CanvasGroup>().alpha = 0f;
			GetComponent<CanvasGroup>().blocksRaycasts = false;
		}));
	}

	/// <summary>
	/// Hides every sub-display so the next Show call starts from a blank panel. This is the only
	/// place the worker cost display is turned off, because SetWorkerDisplay never deactivates it.
	/// </summary>
	public void HideDisplays()
	{
		takeWorkerDisplay.SetActive(false);
		diceDisplay.SetActive(false);
		bonusDisplay.SetActive(false);
		workerCostDisplay.SetActive(false);
		buyTileDisplay.Hide();
		sellGoodsDisplay.Hide();
		takeTileDisplay.Hide();
		takeGoodsDisplay.Hide();
		// The dice selector is hidden only in buy-from-depot mode; otherwise its current state is
		// left as is.
		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.BuyFromDepot)
		{
			diceSlector.gameObject.SetActive(false);
		}
	}

	public Transform GetDiceSelector()
	{
		return diceSlector.transform;
	}

	public TakeTilesDisplay GetTakeTiles()
	{
		return takeTileDisplay;
	}

	
	/// <summary>
	/// Lays out the dice and the buy-from-depot option. Dice sit at ±62 when that option is shown
	/// and at ±40 when it is not.
	/// </summary>
	private void SetupDice(bool buyFromDepot)
	{
        
        Player player = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer;
        diceImage[0].GetComponent<RectTransform>().anchoredPosition = (buyFromDepot ? new Vector2(-62f, 0f) : new Vector2(-40f, 0f));
		diceImage[1].GetComponent<RectTransform>().anchoredPosition = (buyFromDepot ? new Vector2(62f, 0f) : new Vector2(40f, 0f));

        buyDepotImage.gameObject.SetActive(buyFromDepot);
		// With no dice left, knowledge 6, silverlings not yet used this way and at least 2 of
		// them, buying from the depot is the only option left, so it is forced on. This method
		// never switches it back off.
		if (!player.HasAvailableDice() && player.CollectedKnowledge.Contains(6) && !player.UsedSilverlings && player.Silverlings >= 2)
		{
			zfMonoBehaviourSingleton<InteractionScreenManager>._.BuyFromDepot = true;
		}
		buyDepotSelector.enabled = zfMonoBehaviourSingleton<InteractionScreenManager>._.BuyFromDepot;
		// The buy option's button state is updated only for players holding knowledge 6; otherwise
		// it keeps its previous value.
		if (player.CollectedKnowledge.Contains(6))
		{
			buyDepotImage.GetComponent<Button>().interactable = !player.UsedSilverlings && player.Silverlings >= 2;
		}
	}

	/// <summary>
	/// Only moves the selector over the given die; ActiveDiceIndex is not written here, so callers
	/// must update it themselves.
	/// </summary>
	public void ChangeDice(int index)
	{
		diceSlector.gameObject.SetActive(true);
		diceSlector.GetComponent<RectTransform>().anchoredPosition = diceImage[index].GetComponent<RectTransform>().anchoredPosition;
	}

	/// <summary>
	/// Picks the available die whose face is nearest to selectedValue on a wrapping six-step scale,
	/// stores it in ActiveDiceIndex and moves the selector there. Example: selectedValue 1 with
	/// dice 6 and 3 gives |1−6|=5, folded to 1, and |1−3|=2, so die 0 (showing 6) wins.
	/// </summary>
	public void SetDiceToNextAvailable(int selectedValue)
	{
		// The start value of 4 is above any folded distance, so the first available die always
		// replaces it. Ties keep the lower index because the comparison is strict.
		int closestDistance = 4;
		for (int i = 0; i < 2; i++)
		{
			diceImage[i].GetComponent<Button>().interactable = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.DiceAvailable[i];
			// In buy-from-depot mode no die is chosen, but each button's interactable state is
			// still refreshed.
			if (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.DiceAvailable[i] && !zfMonoBehaviourSingleton<InteractionScreenManager>._.BuyFromDepot)
			{
				int distance = Mathf.Abs(selectedValue - zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Dice[i]);
				if (distance > 3)
				{
					distance = 6 - distance;
				}
				if (distance < closestDistance)
				{
					closestDistance = distance;
					zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveDiceIndex = i;
					diceSlector.gameObject.SetActive(true);
					diceSlector.GetComponent<RectTransform>().anchoredPosition = diceImage[i].GetComponent<RectTransform>().anchoredPosition;
				}
			}
		}
		// The loop may have turned the selector on; this line settles its visibility from dice
		// availability alone.
		diceSlector.gameObject.SetActive(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice());
		// Die face values index the Dice2D sprite array directly.
		diceImage[0].sprite = zfMonoBehaviourSingleton<Prefabholder>._.Dice2D[zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Dice[0]];
		diceImage[1].sprite = zfMonoBehaviourSingleton<Prefabholder>._.Dice2D[zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Dice[1]];
	}

	/// <summary>
	/// Shows the worker cost only for a positive cost during a normal die action. The cost turns
	/// red when it is more than the player's workers, e.g. 3 required with 2 workers.
	/// </summary>
	public void SetWorkerDisplay(int workerreq)
	{
		if (workerreq > 0 && zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.None && !zfMonoBehaviourSingleton<InteractionScreenManager>._.BuyFromDepot)
		{
			workerCostDisplay.SetActive(true);
			workerCost.text = workerreq.ToString();
			workerCost.color = ((workerreq <= zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Workers) ? Color.white : Color.red);
		}
	}

	/// <summary>
	/// Always returns true, but the confirm button enters only if a die is left or the castle bonus
	/// is active.
	/// </summary>
	public bool ShowTakeWorker()
	{
		takeWorkerDisplay.SetActive(true);
		diceDisplay.SetActive(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() && zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.None);
		SetupDice(false);
		bonusDisplay.SetActive(zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle);
		if (is169)
		{
			diceDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 9f);
			bonusDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 9f);
		}
		zfMonoBehaviourSingleton<DepotsManager>._.HighlightDepot(-1);
		// The target face 1 makes SetDiceToNextAvailable preselect the die nearest to 1.
		SetDiceToNextAvailable(1);
		GetComponent<CanvasGroup>().alpha = 1f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, -94f) : new Vector2(-70.97f, 0f), false).onComplete(delegate(AbstractGoTween a)
		{
			if (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle)
			{
				confimButton.StartTransition("Enter", null);
			}
		}));
		return true;
	}

	/// <summary>
	/// selectedgood is an index into the player's trade-good slots, or −1 for none. A confirm is
	/// possible only when a good is selected and at least one of the three slots holds stock.
	/// </summary>
	public bool ShowSellGoods(int selectedgood, bool setDice)
	{
		diceDisplay.SetActive(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() && zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.None);
		SetupDice(false);
		bonusDisplay.SetActive(zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.SellGoods);
		zfMonoBehaviourSingleton<DepotsManager>._.HighlightDepot(-1);
		if (is169)
		{
			diceDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -55f);
			bonusDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -55f);
		}
		// Stored before the dice are chosen. The dice step targets the selected good's type value,
		// or 0 when no good is selected.
		zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveGoodIndex = selectedgood;
		if (setDice)
		{
			if (selectedgood != -1)
			{
				SetDiceToNextAvailable(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsTypes[selectedgood]);
			}
			else
			{
				SetDiceToNextAvailable(0);
			}
		}
		sellGoodsDisplay.Show(selectedgood, zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.SellGoods);
		bool showconfirm = false;
		if (selectedgood != -1)
		{
			// The loop body depends on i only through the stock check, so every stocked slot
			// produces the same result; in effect this tests whether any slot is non-empty.
			for (int i = 0; i < 3; i++)
			{
				if (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsAmounts[i] > 0)
				{
					if (zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.SellGoods)
					{
						SetWorkerDisplay(0);
						showconfirm = true;
					}
					else
					{
						// Uses ActiveDiceIndex, which SetDiceToNextAvailable may have just
						// changed, so the dice step above must run first.
						int goodsWorkersReq = GameComponentController.GetGoodsWorkersReq(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Dice[zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveDiceIndex], zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsTypes[selectedgood], zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer, null);
						SetWorkerDisplay(goodsWorkersReq);
						showconfirm = (goodsWorkersReq <= zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Workers);
					}
				}
			}
		}
		GetComponent<CanvasGroup>().alpha = 1f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, -28f) : new Vector2(-70.97f, 0f), false).onComplete(delegate(AbstractGoTween a)
		{
			if (showconfirm)
			{
				confimButton.StartTransition("Enter", null);
			}
			else
			{
				confimButton.StartTransition("Exit", null);
			}
		}));
		return showconfirm;
	}

	/// <summary>
	/// Sums the goods in each of the six depots, finds the depots the player may take from, and
	/// moves the choice to the nearest one if the requested depot is empty.
	/// </summary>
	public bool ShowTakeGoods(int depotindex, int toIgnore)
	{
		diceDisplay.SetActive(false);
		SetupDice(false);
		bonusDisplay.SetActive(true);
		if (is169)
		{
			bonusDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -88f);
		}
		Game data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		int[] goodsAmountPerDepot = new int[6];
		List<int> list = new List<int>();
		for (int i = 0; i < 6; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				// GoodsDepots is read as 6 depots by 6 goods.
				goodsAmountPerDepot[i] += data.GoodsDepots[i, j];
			}
			if (goodsAmountPerDepot[i] > 0)
			{
				// With a limited depot, only its ring neighbours count: 0 allows 1 and 5, 5 allows
				// 0 and 4, and any other depot allows the depots one index away.
				if (zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot != -1)
				{
					if (zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot == 0 && (i == 1 || i == 5))
					{
						list.Add(i);
					}
					else if (zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot == 5 && (i == 0 || i == 4))
					{
						list.Add(i);
					}
					else if (Mathf.Abs(i - zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot) == 1)
					{
						list.Add(i);
					}
				}
				else
				{
					list.Add(i);
				}
			}
		}
		// The distance here is plain index difference, not ring distance. For depot 0 with
		// candidates {4, 5}, depot 4 is chosen. With no candidate the chosen depot is kept.
		if (goodsAmountPerDepot[depotindex] == 0 && list.Count > 0)
		{
			int closestDepot = list[0];
			int closestDistance = Mathf.Abs(list[0] - depotindex);
			if (list.Count > 1)
			{
				for (int k = 1; k < list.Count; k++)
				{
					if (Mathf.Abs(list[k] - depotindex) < closestDistance)
					{
						closestDepot = list[k];
						closestDistance = Mathf.Abs(list[k] - depotindex);
					}
				}
			}
			depotindex = closestDepot;
		}
		zfMonoBehaviourSingleton<DepotsManager>._.HighlightBonus(list);
		zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveDepotIndex = depotindex;
		bool showconfirm = false;
		// The display returns the goods to ignore and reports through showconfirm whether the
		// selection is takeable.
		zfMonoBehaviourSingleton<InteractionScreenManager>._.GoodsToIgnore = takeGoodsDisplay.Show(depotindex, toIgnore, out showconfirm);
		// A difference of 5 counts as adjacent so that depots 0 and 5 wrap around. Any other
		// non-neighbour of the limited depot blocks the confirm, even when that depot was kept
		// because no candidate existed.
		if (showconfirm && zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot != -1 && Mathf.Abs(depotindex - zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot) != 1 && Mathf.Abs(depotindex - zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot) != 5)
		{
			showconfirm = false;
		}
		zfMonoBehaviourSingleton<DepotsManager>._.HighlightDepot(depotindex);
		GetComponent<CanvasGroup>().alpha = 1f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, 0f) : new Vector2(-70.97f, 0f), false).onComplete(delegate(AbstractGoTween a)
		{
			if (showconfirm)
			{
				confimButton.StartTransition("Enter", null);
			}
			else
			{
				confimButton.StartTransition("Exit", null);
			}
		}));
		return showconfirm;
	}

	/// <summary>
	/// tileindex −1 means no tile is chosen yet: the worker cost may still show, but confirm stays
	/// off.
	/// </summary>
	public bool ShowTakeTile(int depotindex, int tileindex, bool setDice, int playerstorageindex)
	{
		// The dice row also shows for a player who has knowledge 6 and has not used silverlings,
		// so the buy-from-depot option stays reachable without dice.
		diceDisplay.SetActive((zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() || (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.CollectedKnowledge.Contains(6) && !zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.UsedSilverlings)) && zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.None);
		bonusDisplay.SetActive(zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile);
		if (is169)
		{
			diceDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -55f);
			bonusDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -55f);
		}
		SetupDice(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.CollectedKnowledge.Contains(6));
		Game data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		// Under the take-tile bonus, candidates are the depots holding a tile of any allowed
		// colour. The request moves to the nearest one by plain index difference; e.g. candidates
		// {1, 4} from depot 3 give 4.
		if (zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile)
		{
			List<int> list = new List<int>();
			for (int i = 0; i < 6; i++)
			{
				bool colorFound = false;
				for (int j = 0; j < zfMonoBehaviourSingleton<InteractionScreenManager>._.AllowedColors.Count; j++)
				{
					if (data.TileDepots[i].HasColor[(int)zfMonoBehaviourSingleton<InteractionScreenManager>._.AllowedColors[j]])
					{
						colorFound = true;
					}
				}
				if (colorFound)
				{
					list.Add(i);
				}
			}
			if (!list.Contains(depotindex) && list.Count > 0)
			{
				int closestDepot = list[0];
				int closestDistance = Mathf.Abs(list[0] - depotindex);
				if (list.Count > 1)
				{
					for (int k = 1; k < list.Count; k++)
					{
						if (Mathf.Abs(list[k] - depotindex) < closestDistance)
						{
							closestDepot = list[k];
							closestDistance = Mathf.Abs(list[k] - depotindex);
						}
					}
				}
				depotindex = closestDepot;
			}
			zfMonoBehaviourSingleton<DepotsManager>._.HighlightBonus(list);
		}
		zfMonoBehaviourSingleton<DepotsManager>._.HighlightDepot(depotindex);
		zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveDepotIndex = depotindex;
		zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveTileIndex = tileindex;
		if (setDice)
		{
			// The depot index is passed as the target face value for the dice choice.
			SetDiceToNextAvailable(depotindex);
		}
		// Tells the tile display whether any way to pay for a tile exists: a die, a bonus, or the
		// silverling purchase.
		bool hasAvailableDice = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile || (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.CollectedKnowledge.Contains(6) && !zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.UsedSilverlings && zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Silverlings >= 2);
		takeTileDisplay.Show(depotindex, tileindex, playerstorageindex, hasAvailableDice);
		bool showconfirm = false;
		if (tileindex != -1)
		{
			if (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile || (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.CollectedKnowledge.Contains(6) && !zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.UsedSilverlings && zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Silverlings >= 2))
			{
				int tileId = data.TileDepots[depotindex].TileIDs[tileindex];
				// Bonus takes cost nothing. A depot purchase needs 2 silverlings, and a die action
				// needs enough workers for the cost the controller gives for this die and depot.
				if (zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile)
				{
					SetWorkerDisplay(0);
					showconfirm = true;
				}
				else if (zfMonoBehaviourSingleton<InteractionScreenManager>._.BuyFromDepot)
				{
					SetWorkerDisplay(0);
					showconfirm = (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Silverlings >= 2);
				}
				else
				{
					int takeTileWorkersReq = GameComponentController.GetTakeTileWorkersReq(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Dice[zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveDiceIndex], depotindex, zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer, null);
					SetWorkerDisplay(takeTileWorkersReq);
					showconfirm = (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Workers >= takeTileWorkersReq);
				}
				// Under the take-tile bonus this replaces the earlier result, so only the tile's
				// colour decides whether confirm shows.
				if (zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile)
				{
					showconfirm = zfMonoBehaviourSingleton<InteractionScreenManager>._.AllowedColors.Contains(data.AllTiles[tileId].Color);
				}
			}
		}
		else if (zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() && zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.None)
		{
			int takeTileWorkersReq2 = GameComponentController.GetTakeTileWorkersReq(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Dice[zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveDiceIndex], depotindex, zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer, null);
			SetWorkerDisplay(takeTileWorkersReq2);
		}
		GetComponent<CanvasGroup>().alpha = 1f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, 0f) : new Vector2(-70.97f, 0f), false).onComplete(delegate(AbstractGoTween a)
		{
			if (showconfirm)
			{
				confimButton.StartTransition("Enter", null);
			}
			else
			{
				confimButton.StartTransition("Exit", null);
			}
		}));
		return showconfirm;
	}

	/// <summary>
	/// Unlike the other Show methods, the confirm decision comes from the caller. The tween starts
	/// before the displays are configured, which has no effect on the result because confirm is
	/// only applied when the tween completes.
	/// </summary>
	public void ShowPlaceTile(bool showConfirm, int dieIndex, bool setDice)
	{
		GetComponent<CanvasGroup>().alpha = 1f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, -153f) : new Vector2(-70.97f, 0f), false).onComplete(delegate(AbstractGoTween a)
		{
			if (showConfirm)
			{
				confimButton.StartTransition("Enter", null);
			}
			else
			{
				confimButton.StartTransition("Exit", null);
			}
		}));
		diceDisplay.SetActive(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.HasAvailableDice() && zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.None);
		SetupDice(false);
		bonusDisplay.SetActive(zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.Castle || zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.PlaceTile);
		if (is169)
		{
			diceDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 101f);
			bonusDisplay.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 101f);
		}
		if (setDice)
		{
			SetDiceToNextAvailable(dieIndex);
		}
	}

	/// <summary>
	/// If no tile is given, the first occupied slot of the four-slot central depot is chosen and
	/// its sound played. If every slot is empty, −1 is stored and passed on unchanged.
	/// </summary>
	public bool ShowBuyTile(int tileindex, int playerstorageindex)
	{
		zfMonoBehaviourSingleton<DepotsManager>._.HighlightDepot(-1);
		Game data = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>._.GetCurrentGameData().Data;
		if (tileindex == -1)
		{
			for (int i = 0; i < 4; i++)
			{
				if (data.CentralDepot.TileIDs[i] != -1)
				{
					tileindex = i;
					break;
				}
			}
			if (tileindex != -1)
			{
				zfMonoBehaviourSingleton<InteractionScreenManager>._.PlayTileSound(data.CentralDepot.TileIDs[tileindex]);
			}
		}
		zfMonoBehaviourSingleton<InteractionScreenManager>._.ActiveTileIndex = tileindex;
		// The buy display both draws the tile and decides whether it can be confirmed.
		bool showconfirm = buyTileDisplay.Show(tileindex, playerstorageindex);
		GetComponent<CanvasGroup>().alpha = 1f;
		GetComponent<CanvasGroup>().blocksRaycasts = true;
		Go.to(GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", is169 ? new Vector2(99f, -35f) : new Vector2(-70.97f, 0f), false).onComplete(delegate(AbstractGoTween a)
		{
			if (showconfirm)
			{
				confimButton.StartTransition("Enter", null);
			}
			else
			{
				confimButton.StartTransition("Exit", null);
			}
		}));
		return showconfirm;
	}

	/// <summary>
	/// Enables the bonus icon matching the action and gives each icon its info id. Colour icons
	/// appear only for a take-tile action with a non-null colour list, one per allowed colour.
	/// </summary>
	public void SetupBonusAction(InteractionScreenManager.BonusAction action, List<FieldColor> colors)
	{
		bonusImage[0].enabled = (action == InteractionScreenManager.BonusAction.Castle);
		bonusImage[0].GetComponent<TileInfoButton>().Setup(0);
		bonusImage[1].enabled = (action == InteractionScreenManager.BonusAction.SellGoods);
		bonusImage[1].GetComponent<TileInfoButton>().Setup(6);
		if (colors != null && action == InteractionScreenManager.BonusAction.TakeTile)
		{
			bonusImage[2].enabled = colors.Contains(FieldColor.Yellow);
			bonusImage[2].GetComponent<TileInfoButton>().Setup(7);
			bonusImage[3].enabled = colors.Contains(FieldColor.Gray);
			bonusImage[3].GetComponent<TileInfoButton>().Setup(8);
			bonusImage[4].enabled = colors.Contains(FieldColor.Blue);
			bonusImage[4].GetComponent<TileInfoButton>().Setup(9);
		}
		else
		{
			// Only disabled here; their info buttons are set up only in the take-tile branch.
			bonusImage[2].enabled = false;
			bonusImage[3].enabled = false;
			bonusImage[4].enabled = false;
		}
		bonusImage[5].enabled = (action == InteractionScreenManager.BonusAction.PlaceTile);
		bonusImage[5].GetComponent<TileInfoButton>().Setup(12);
		// Icons 6 and 7 split take-goods by restriction. Icon 7 shows whenever a limited depot is
		// set, whatever the action.
		bonusImage[6].enabled = (action == InteractionScreenManager.BonusAction.TakeGoods && zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot == -1);
		bonusImage[6].GetComponent<TileInfoButton>().Setup(2);
		bonusImage[7].enabled = (zfMonoBehaviourSingleton<InteractionScreenManager>._.LimitedDepot != -1);
		bonusImage[7].GetComponent<TileInfoButton>().Setup(26);
	}

}
