/*
 * Renders the four tile slots of one tile depot from the current game data, highlights that
 * depot's navigation entry and places a selector over the chosen tile. Slots below the player
 * count show either their tile, wired to its TileInfoButton, or an empty slot drawn with a
 * per-depot sprite. Slots at or above the player count are hidden. The visible slots are then
 * positioned by GetTileSlotSize according to how many there are. When
 * MainGameScreenManager.Tutorial is 0, Show and Pulse also ask TutorialManager to pulse transforms
 * chosen by tutorial step and depot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Logic = ddNet.Logic.BVB.Model;

public class TakeTilesDisplay : MonoBehaviour {


	[SerializeField]
	private bool is169;

	[SerializeField]
	private GameObject takeTileSelector;

	[SerializeField]
	private RectTransform[] slots;

	[SerializeField]
	private Image[] tiles;

	[SerializeField]
	private Sprite enabledNav;

	[SerializeField]
	private Sprite disabledNav;

	[SerializeField]
	private Image[] navigation;

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void Show(int depotindex, int tileindex, int playerstorageindex, bool legalMove) {
		gameObject.SetActive(true);

		var game = zfMonoBehaviourSingleton<GameHolderBase<Logic.Game, Logic.Player, Logic.Statistics>>._.GetCurrentGameData().Data;

		var currentDepot = game.TileDepots[depotindex];

		// takenSlots collects every visible slot, filled or empty, so its count equals the player
		// count capped at four.
		List<int> takenSlots = new List<int>();

		for(int navSelection = 0; navSelection < navigation.Length; navSelection++) {
			if(depotindex == navSelection) {
				navigation[navSelection].sprite = enabledNav;
			} else {
				navigation[navSelection].sprite = disabledNav;
			}
		}

		for(int i = 0; i < 4; i++) {
			// Slots past the player count are hidden and their info button is set up with -1.
			if(i >= game.Players.Count) {
				slots[i].gameObject.SetActive(false);
				tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[7];
				tiles[i].GetComponent<TileInfoButton>().Setup(-1);
			} else if(currentDepot.TileIDs[i] != -1) {
				slots[i].gameObject.SetActive(true);
				slots[i].GetComponent<Image>().enabled = true;
				tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.Tiles2D[currentDepot.TileIDs[i]];
				tiles[i].GetComponent<TileInfoButton>().Setup(currentDepot.TileIDs[i]);
				takenSlots.Add(i);
				tiles[i].GetComponent<Button>().interactable = true;
				// During a TakeTile bonus action only tiles whose color is in AllowedColors stay
				// clickable; otherwise every present tile is.
				if(zfMonoBehaviourSingleton<InteractionScreenManager>._.bonusInteraction == InteractionScreenManager.BonusAction.TakeTile) {
					tiles[i].GetComponent<Button>().interactable = zfMonoBehaviourSingleton<InteractionScreenManager>._.AllowedColors.Contains(game.AllTiles[currentDepot.TileIDs[i]].Color);
				}
			} else {
				// An empty slot keeps its place in the layout but disables its own Image. Its tile
				// shows a DepletedTiles2D sprite chosen per depot and slot; a depot index outside
				// 0 to 5 leaves the previous sprite in place.
				slots[i].gameObject.SetActive(true);
				slots[i].GetComponent<Image>().enabled = false;
				tiles[i].GetComponent<TileInfoButton>().Setup(-1);
				takenSlots.Add(i);

				switch(depotindex) {
				case 0:
					switch(i) {
						case 0: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[1]; break;
						case 1: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
						case 2: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[4]; break;
						case 3: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[5]; break;
					}
					break;
				case 1:
					switch(i) {
						case 0: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[0]; break;
						case 1: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[4]; break;
						case 2: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
						case 3: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
					}
					break;
				case 2:
					switch(i) {
						case 0: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[5]; break;
						case 1: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
						case 2: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[1]; break;
						case 3: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[4]; break;
					}
					break;
				case 3:
					switch(i) {
						case 0: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[1]; break;
						case 1: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
						case 2: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[5]; break;
						case 3: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[2]; break;
					}
					break;
				case 4:
					switch(i) {
						case 0: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[2]; break;
						case 1: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[4]; break;
						case 2: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
						case 3: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
					}
					break;
				case 5:
					switch(i) {
						case 0: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[3]; break;
						case 1: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[5]; break;
						// Depot 5 slot 2 differs only with three players, where CurrentPhaseIndex
						// 0 or 2 picks entry 2 instead of entry 0.
						case 2: tiles[i].sprite = game.Players.Count == 3 ? (game.CurrentPhaseIndex == 0 || game.CurrentPhaseIndex == 2) ? zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[2] : zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[0] : zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[0]; break;
						case 3: tiles[i].sprite = zfMonoBehaviourSingleton<Prefabholder>._.DepletedTiles2D[1]; break;
					}
					break;
				}
			}
		}

		// With three players, three entries come back and the k-th visible slot takes the k-th
		// one; for example, the layout with is169 false puts them at x -80, 0 and 80.
		List<Vector3> sizes = GetTileSlotSize(takenSlots.Count);

		for(int i = 0; i < takenSlots.Count; i++) {
			slots[takenSlots[i]].GetComponent<RectTransform>().anchoredPosition = new Vector2(sizes[i].x, sizes[i].y);
			slots[takenSlots[i]].transform.localScale = Vector3.one * sizes[i].z;
		}

		if(tileindex != -1 && legalMove) {
			takeTileSelector.SetActive(true);
			// The selector is parented to the tile to take its center and unit scale, then moved
			// under the slot's parent. SetParent keeps the world position by default, so it stays
			// over the tile, and SetAsLastSibling draws it above the slots.
			takeTileSelector.transform.SetParent(tiles[tileindex].transform);
			takeTileSelector.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			takeTileSelector.transform.localScale = Vector3.one;
			takeTileSelector.transform.SetParent(slots[tileindex].transform.parent);
			takeTileSelector.transform.SetAsLastSibling();
		} else {
			takeTileSelector.SetActive(false);
		}

		// Any running pulse is stopped first, so pulses from an earlier state do not linger.
		if(zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 0) {
			zfMonoBehaviourSingleton<TutorialManager>._.StopPulse();
			if(depotindex == 0) {
				if(zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 8) {
					zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() {
						navigation[0].transform.parent,
						zfMonoBehaviourSingleton<InteractionScreenManager>._.GetDiceSelector()
					}, 1f, 1.2f);
				} else if(zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 11) {
					zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() {
						navigation[0].transform.parent.GetChild(6),
						zfMonoBehaviourSingleton<DepotsManager>._.GetDepot(1).transform
					}, 1f, 1.2f);
				}
			} else if(depotindex == 1) {
				// On depot 1, slot 2 pulses until tile 2 is the selected index.
				if(tileindex != 2) {
					zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() {
						slots[2]
					}, 1f, 1.2f);
				}
			}
		}
	}

	/// <summary>
	/// Gives step 10 the same pulse targets that step 11 uses on depot 0.
	/// </summary>
	public void Pulse() {
		if(zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 0 && zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 10) {
			zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() {
				navigation[0].transform.parent.GetChild(6),
						zfMonoBehaviourSingleton<DepotsManager>._.GetDepot(1).transform
			}, 1f, 1.2f);
		}
	}

	/// <summary>
	/// Maps a slot count of 2, 3 or 4 to (x, y, scale) entries in slot order, laid out by is169;
	/// any other count gives an empty list.
	/// </summary>
	public List<Vector3> GetTileSlotSize(int count) {
		List<Vector3> result = new List<Vector3>();

		switch(count) {
		case 2:
			if(is169) {
				result.Add(new Vector3(-33f, 32f, 1.2f));
				result.Add(new Vector3(34f, -36f, 1.2f));	
			} else {
				result.Add(new Vector3(-40f, 19f, 1f));
				result.Add(new Vector3(40f, 19f, 1f));
			}
			break;
		case 3:
			if(is169) {
				result.Add(new Vector3(-41f, 30f, 1.1f));
				result.Add(new Vector3(42f, 30f, 1.1f));
				result.Add(new Vector3(1f, -36f, 1.1f));
			} else {
				result.Add(new Vector3(-80f, 19f, 1f));
				result.Add(new Vector3(0f, 19f, 1f));
				result.Add(new Vector3(80f, 19f, 1f));
			}
			break;
		case 4:
			if(is169) {
				result.Add(new Vector3(1f, 56f, 1f));
				result.Add(new Vector3(-46f, 0f, 1f));
				result.Add(new Vector3(47f, 0f, 1f));
				result.Add(new Vector3(1f, -56f, 1f));
			} else {


				result.Add(new Vector3(-120f, 19f, 1f));
				result.Add(new Vector3(-40f, 19f, 1f));
				result.Add(new Vector3(40f, 19f, 1f));
				result.Add(new Vector3(120f, 19f, 1f));
			}
			break;
		}

		return result;
	}

}
