/*
 * Builds per-game setup data from the saved map mode preference; the other hooks stay empty.
 */
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.BVB.Model;
using UnityEngine;

public class MenuManager : MenuScreenManagerBase<Game, Player, Statistics>
{
	

	
	
	public GameObject AdditionalBackgrounds;
	
	
	protected override void AdditionalSetup()
	{
		
	}


	protected override IAdditionalGameData CreateAdditionalGameData(bool stripped)
	{
		SetupRule rule = SetupRule.InAppOrder;
		// Values other than random or choice, including the default std, keep InAppOrder.
		switch (PPrefs.GetString("MapMode", "std"))
		{
			case "random":
				rule = SetupRule.Random;
				break;
			case "choice":
				rule = SetupRule.Choice;
				break;				
		}

		// The seed is the current tick count truncated to int.
		return new BVBAdditionalData {SetupRule = rule, RandomSeed = (int)System.DateTime.Now.Ticks};
	}
	
	protected override void LocalOrCustomGameStartedAnalytics(IAdditionalGameData addData, GameType gameType)
	{
		
	}
}
