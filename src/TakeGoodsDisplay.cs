/*
 * Renders one goods depot's six good types next to the player's three owned slots, and tracks
 * which depot goods the player will take or leave. Reset clears the selection state and must run
 * before the first Show. Show rebuilds that state whenever the depot index changes and otherwise
 * keeps it, so repeated calls with a toIgnore index toggle picks. Each call returns the good types
 * that stay behind and reports through showConfirm whether the current picks can be confirmed.
 * GetTradeGoodSize supplies layout positions for the depot's non-empty types.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Logic = ddNet.Logic.BVB.Model;

public class TakeGoodsDisplay : MonoBehaviour {
	[SerializeField]
	private bool is169;

	[SerializeField]
	private Image[] depotGoods;

	[SerializeField]
	private Text[] depotGoodCount;

	[SerializeField]
	private GameObject[] depotBlock;

	[SerializeField]
	private GameObject[] depotAdd;

	[SerializeField]
	private Image[] ownedGoods;

	[SerializeField]
	private Text[] ownedGoodsAmounts;

	[SerializeField]
	private Sprite enabledNav;

	[SerializeField]
	private Sprite disabledNav;
	[SerializeField]
	private Image[] navigation;

	/// <summary>
	/// goodsInQuestion holds depot types the player does not hold yet, goodsToTake the ones picked
	/// among them, and goodsToIgnore those blocked because no owned slot is free.
	/// </summary>
	private List<int> goodsInQuestion;
	private List<int> goodsToIgnore;
	private List<int> goodsToTake;
	private int lastDepot;
 
	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Reset() {
		goodsInQuestion = new List<int>();
		goodsToIgnore = new List<int>();
		goodsToTake = new List<int>();
		// -1 matches no depot, so the next Show starts with fresh lists.
		lastDepot = -1;
	}

	public List<int> Show(int depotindex, int toIgnore, out bool showConfirm) {
		gameObject.SetActive(true);

		var game = zfMonoBehaviourSingleton<GameHolderBase<Logic.Game, Logic.Player, Logic.Statistics>>._.GetCurrentGameData().Data;
		int takenAmount = 0;

		// Picks persist only while the same depot is shown; switching depots drops them.
		if(depotindex != lastDepot) {
			lastDepot = depotindex;
			goodsToIgnore = new List<int>();
			goodsInQuestion = new List<int>();
			goodsToTake = new List<int>();
		} 

		for(int navSelection = 0; navSelection < navigation.Length; navSelection++) {
			if(depotindex == navSelection) {
				navigation[navSelection].sprite = enabledNav;
			} else {
				navigation[navSelection].sprite = disabledNav;
			}
		}

		// takenAmount ends up as the number of owned slots whose amount is 0 or less, that is the
		// free slots, from 0 to 3.
		for(int i = 0; i < 3; i++) {
			if(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsAmounts[i] <= 0) {
				ownedGoodsAmounts[i].gameObject.SetActive(false);
				ownedGoods[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.TradeGoods2D[6];
				takenAmount += 1;
			} else {
				ownedGoodsAmounts[i].gameObject.SetActive(true);
				ownedGoodsAmounts[i].text = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsAmounts[i].ToString();
				ownedGoods[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.TradeGoods2D[zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsTypes[i]];
			}
		}

		int[] currentGoods = new int[6];
		for(int i = 0; i < 6; i++) {
			currentGoods[i] = game.GoodsDepots[depotindex, i];
		}

		List<Vector3> sizes = GetTradeGoodSize(currentGoods);

		int scale = 0;
		int foundGoods = 0;

		// foundGoods sums the units of every type; a type goes into goodsInQuestion only if none
		// of the three owned type slots matches it, and the list never shrinks for the same depot.
		for(int i = 0; i < 6; i++) {
			if(currentGoods[i] > 0) {
				foundGoods += currentGoods[i];

				bool found = false;

				for(int k = 0; k < 3; k++) {
					if(zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.TradegoodsTypes[k] == i) {
						found = true;
					}
				}

				if(!found) {
					if(!goodsInQuestion.Contains(i)) {
						goodsInQuestion.Add(i);
					}
				}
			}
		}

		for(int i = 0; i < 6; i++) {
			if(currentGoods[i] > 0) {

				bool alreadyHeld = !goodsInQuestion.Contains(i);

				// The add marker shows for held types, or for new ones when every new type fits
				// into the free slots.
				depotAdd[i].SetActive(alreadyHeld || takenAmount >= goodsInQuestion.Count);

				// With some free slots but fewer than new types, the type passed as toIgnore is
				// toggled in goodsToTake; with no free slot each new type is blocked instead.
				// Example: one free slot and new types 2 and 4, Show(d, 4, ...) adds 4 to
				// goodsToTake and a second Show(d, 4, ...) removes it again.
				if(!alreadyHeld) {
					if(takenAmount > 0) {
						if(takenAmount < goodsInQuestion.Count && i == toIgnore) {
							if(!goodsToTake.Contains(i)) {
								goodsToTake.Add(i);
							} else {
								goodsToTake.Remove(i);
							}
						}
					} else {
						if(!goodsToIgnore.Contains(i)) {
							goodsToIgnore.Add(i);
						}
					}
				}

				depotBlock[i].SetActive(goodsToIgnore.Contains(i));

				if(goodsToTake.Contains(i)) {
					depotAdd[i].SetActive(true);
				}

				depotGoods[i].gameObject.SetActive(true);
				depotGoods[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.TradeGoods2D[i];
				// scale counts only present types, so the n-th present type gets the n-th layout
				// entry.
				depotGoods[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(sizes[scale].x, sizes[scale].y);
				depotGoods[i].GetComponent<RectTransform>().localScale = Vector3.one * sizes[scale].z;
				depotGoodCount[i].text = currentGoods[i] == 0 ? "" : currentGoods[i].ToString();
				scale += 1;


			} else {
				depotGoods[i].gameObject.SetActive(false);
			}
		}

		// The result starts as the new types not picked; in the example above with 4 picked it is
		// [2].
		List<int> toIgnoreReal = new List<int>();

		toIgnoreReal.AddRange(goodsInQuestion);

		for(int i = 0; i < goodsToTake.Count; i++) {
			if(toIgnoreReal.Contains(goodsToTake[i])) {
				toIgnoreReal.Remove(goodsToTake[i]);
			}
		}

		// Confirm needs goods in the depot and either exactly as many picks as free slots, or room
		// for all unpicked new types and all picks; in the example, one pick against one free slot
		// confirms.
		showConfirm = foundGoods > 0 && (goodsToTake.Count == takenAmount || (takenAmount >= toIgnoreReal.Count && takenAmount >= goodsToTake.Count));

		// Blocked types are appended without duplicates, so the result lists every type left
		// behind.
		for(int i = 0; i < goodsToIgnore.Count; i++) {
			if(!toIgnoreReal.Contains(goodsToIgnore[i]))
				toIgnoreReal.Add(goodsToIgnore[i]);
		}

		return toIgnoreReal;
	
	}

	/// <summary>
	/// Counts the types with a positive amount and returns one (x, y, scale) entry per type, laid
	/// out by is169; a count of 0 or above 6 yields an empty list. For example, three types with
	/// is169 false give x of -80, 0 and 80 at scale 1.
	/// </summary>
	public List<Vector3> GetTradeGoodSize(int[] goods) {
		int count = 0;
		for(int i = 0; i < goods.Length; i++) {
			if(goods[i] > 0) {
				count += 1;
			}
		}

		List<Vector3> result = new List<Vector3>();

		switch(count) {
		case 1:
			if(is169) {
				result.Add(new Vector3(0f, 0f, 1f));
			} else {
				result.Add(new Vector3(0f, 0f, 1f));
			}
			break;
		case 2:
			if(is169) {
				result.Add(new Vector3(-40f, 0f, .88f));
				result.Add(new Vector3(40f, 0f, .88f));
			} else {
				result.Add(new Vector3(-40f, 0f, 1f));
				result.Add(new Vector3(40f, 0f, 1f));
			}
			break;
		case 3:
			if(is169) {
				result.Add(new Vector3(-40f, 45f, .82f));
				result.Add(new Vector3(0f, -30f, .82f));
				result.Add(new Vector3(40f, 45f, .82f));
			} else {
				result.Add(new Vector3(-80f, 0f, 1f));
				result.Add(new Vector3(0f, 0f, 1f));
				result.Add(new Vector3(80f, 0f, 1f));
			}
			break;
		case 4:
			if(is169) {
				result.Add(new Vector3(-40f, -30f, .82f));
				result.Add(new Vector3(40f, -30f, .82f));
				result.Add(new Vector3(-40f, 45f, .82f));
				result.Add(new Vector3(40f, 45f, .82f));
			} else {
				result.Add(new Vector3(-120f, 0f, 1f));
				result.Add(new Vector3(-40f, 0f, 1f));
				result.Add(new Vector3(40f, 0f, 1f));
				result.Add(new Vector3(120f, 0f, 1f));
			}
			break;
		case 5:
			if(is169) {
				result.Add(new Vector3(-55f, -27f, .59f));
				result.Add(new Vector3(55f, -27f, .59f));
				result.Add(new Vector3(-55f, 27f, .59f));
				result.Add(new Vector3(0f, 27f, .59f));
				result.Add(new Vector3(55f, 27f, .59f));
			} else {
				result.Add(new Vector3(-160f, 0f, 1f));
				result.Add(new Vector3(-80f, 0f, 1f));
				result.Add(new Vector3(0f, 0f, 1f));
				result.Add(new Vector3(80f, 0f, 1f));
				result.Add(new Vector3(160f, 0f, 1f));
			}
			
			break;
		case 6:
			if(is169) {
				result.Add(new Vector3(-55f, -27f, .59f));
				result.Add(new Vector3(0, -27f, .59f));
				result.Add(new Vector3(55f, -27f, .59f));
				result.Add(new Vector3(-55f, 27f, .59f));
				result.Add(new Vector3(0f, 27f, .59f));
				result.Add(new Vector3(55f, 27f, .59f));
			} else {
				result.Add(new Vector3(-200f, 0f, 1f));
				result.Add(new Vector3(-120f, 0f, 1f));
				result.Add(new Vector3(-40f, 0f, 1f));
				result.Add(new Vector3(40f, 0f, 1f));
				result.Add(new Vector3(120f, 0f, 1f));
				result.Add(new Vector3(200f, 0f, 1f));
			}

			break;
		}

		return result;
	}
}
