/*
 * Reload command for this Game model: the passed object is cast to Game, so any other type throws.
 * No extra setup is done, and the start animation waits for a HUD refresh.
 */
using Assets.Scripts.Commands;
using ddNet.Logic.BVB.Model;
using Promises;

public class DisplayReloadGameCommand : DisplayReloadGameCommandBase<Game,Player,Statistics>  
{
	public DisplayReloadGameCommand (object game, bool isLocal)
        : base((Game)game, isLocal)
	{
	}

	protected override void AdditonalSetup ()
	{
	}

	protected override Promise AdditionalStartGameAnimations ()
	{
		var def = new Deferred();

		zfMonoBehaviourSingleton<MainGameScreenManager>.Instance.UpdateHUDInfos(false)
			.Done(() =>
			      {
					def.Resolve();
				});

		return def.Promise();
	}
}
