/*
 * Command that first switches the player-info display to the active player. Once that switch's
 * promise completes, it requests the end of turn for PlayerId through GameLogicController and
 * resolves. The returned promise therefore finishes only after both steps, and PlayerId need not
 * be the player shown. MessageAsString yields an empty string.
 */
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Controller;
using Assets.Scripts.Commands;
using System;
using Promises;

public class DisplayEndTurnCommand : ICommand
{
	public Guid PlayerId
	{
		get;
		set;
	}

	public DisplayEndTurnCommand (Guid playerid)
	{ 
		PlayerId = playerid;
	}

	public Promise<Exception> Execute ()
	{
		var handler = new Deferred<Exception>();

		zfMonoBehaviourSingleton<PlayerInfoController>.Instance.SwitchToPlayer (zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.ActivePlayer.Id, 
																				zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData().Data, 
																				false)
														.Done(() =>
			{
				GameLogicController.RequestEndTurn(zfMonoBehaviourSingleton<GameHolderBase<Game,Player,Statistics>>.Instance.GetCurrentGameData().Data,
													PlayerId,
													zfMonoBehaviourSingleton<MessageManager>.Instance);

				handler.Resolve();

			});

		return handler;
	}

	public string MessageAsString ()
	{
		return string.Empty;
	}
}
