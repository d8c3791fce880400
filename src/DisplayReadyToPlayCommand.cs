/*
 * Game-specific hooks for the ready-to-play command base: the start animation, an extra setup step
 * and the actual game start, each returning a promise where needed. StartGame passes the stored
 * game's data to the controller bridge, sets the next turn deadline and refreshes the HUD. It
 * resolves at once rather than waiting for the HUD update.
 */
using System;
using Assets.Scripts.Commands;
using ddNet.BaseLogic;
using ddNet.Logic.BVB.Model;
using Promises;

public class DisplayReadyToPlayCommand : DisplayReadyToPlayCommandBase
{
	public DisplayReadyToPlayCommand (Guid gameid) : base(gameid)
	{
	}

	protected override Promise StartGameAnimation ()
	{
		var handler = new Deferred();

		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateHUDInfos(true)
			.Done(() =>
				{
					handler.Resolve();
				});

		// The versus animation starts alongside the HUD update; the returned promise tracks only
		// the HUD update.
		zfMonoBehaviourSingleton<VersusAnimation>.Instance.Play();

		return handler.Promise();
	}

	protected override void AdditionalSetup ()
	{
		// The extra backgrounds are hidden only when the menu manager has them assigned.
		if(((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game,Player,Statistics>>.Instance).AdditionalBackgrounds != null)
			((MenuManager)zfMonoBehaviourSingleton<MenuScreenManagerBase<Game,Player,Statistics>>.Instance).AdditionalBackgrounds.SetActive(false);
	}

	protected override Promise StartGame ()
	{
		var handler = new Deferred();

		Assets.Scripts.Bridges.GameControllerBridge.StartGame(zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.Games[gameId].Data, zfMonoBehaviourSingleton<MessageManager>.Instance);

		// The deadline is the current server time plus the game's per-turn allowance.
		zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.Games[gameId].Data.MetaGameInfos.NextTurnDueTime = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time + 
		zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.Games[gameId].Data.MetaGameInfos.TimeForTurn;

		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateHUDInfos(true);

		handler.Resolve();

		return handler.Promise();
	}
}
