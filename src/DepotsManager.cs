/*
 * Singleton that passes each call on to the serialized array of depot components, indexed by depot
 * number. ClearDepots and FillDepots trigger every depot's animation and return a promise resolved
 * after a timed wait, not on each depot's own completion. The single-depot operations forward that
 * depot's promise unchanged. UpdateData copies the game's two-dimensional depot-goods table into
 * each component one row at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Shared;
using ddNet.BaseLogic;
using Promises;

public class DepotsManager : zfMonoBehaviourSingleton<DepotsManager>
{
	[SerializeField]
	private DepotComponent[] depots;

	public void Init()
	{
		for(int i=0; i<depots.Length; i++)
		{
			depots[i].Init();
		}	
	}

	public Promise ClearDepots()
	{
		var def = new Deferred();

		for(int i=0; i<depots.Length; i++)
		{
			depots[i].ClearDepot();
		}

		// Resolves after half the GUI movement duration, a fixed wait whatever the number of
		// depots cleared.
		Run.After(zfMonoBehaviourSingleton<ParameterHolder>.Instance.GUIMovementDuration*0.5f, () =>
			{
				def.Resolve();
			});

		return def.Promise();
	}

	public Promise FillDepots()
	{
		var def = new Deferred();

		float animTime = 0;
		for(int i=0; i<depots.Length; i++)
		{
			// Each depot receives animTime by ref and can change it, so the promise below resolves
			// after whatever value it holds once all depots have run.
			depots[i].FillDepot(ref animTime);
		}

		Run.After(animTime, () =>
			{
				def.Resolve();
			});

		return def.Promise();
	}

	public void UpdateData(Game game)
	{
		// Loops over GameSize.Depots, not depots.Length, so the serialized array must hold at
		// least that many entries.
		for(int i=0; i<GameSize.Depots; i++)
		{
			var goods = new int[GameSize.GoodsTypes];
			for(int j=0; j<GameSize.GoodsTypes; j++)
			{
				goods[j] = game.GoodsDepots[i,j];
			}
			depots[i].UpdateData(game, i, goods, true);
		}
	}

	public void HighlightDepot(int index)
	{
		for(int i=0; i<depots.Length; i++)
		{
			// Exactly one depot is highlighted; an index outside the array clears every highlight.
			depots[i].SetHighlight(i == index);
		}
	}

	public void HighlightBonus(List<int> index)
	{
		for(int i=0; i<depots.Length; i++)
		{
			depots[i].SetBonusHighlight(index.Contains(i));
		}
	}

	public Promise TakeGoodsFromDepot(int depotIndex, List<int> addedGoods)
	{
		return depots[depotIndex].RemoveTradeGoods(addedGoods);
	}

	public Promise AddGoodToDepot(int depotIndex, int goodType)
	{
		return depots[depotIndex].AddTradeGood(goodType);
	}

	public Promise TakeTileFromDepot(int depotIndex, int tileId, int slotId)
	{
		return depots[depotIndex].TakeTile(tileId, slotId);

	}

	public DepotComponent GetDepot(int index)
	{
		return depots[index];
	}
}
