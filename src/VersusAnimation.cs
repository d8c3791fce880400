using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner that puts the names of the current game's players against each other when a game
/// starts. It shows for DisplayTime seconds; the banner is this object.
/// </summary>
public class VersusAnimation : zfMonoBehaviourSingleton<VersusAnimation>
{
	public Text PlayersText;
	public float DisplayTime = 2f;

	public bool Playing { get; private set; }

	private int playCount;

	protected override void Awake()
	{
		base.Awake();
		if (!Playing)
		{
			gameObject.SetActive(false);
		}
	}

	public void Init()
	{
		playCount++;
		Playing = false;
		gameObject.SetActive(false);
	}

	public void Play()
	{
		int count = ++playCount;
		var names = new List<string>();
		var gameData = zfMonoBehaviourSingleton<GameHolderBase<Game, Player, Statistics>>.Instance.GetCurrentGameData();
		if (gameData != null && gameData.Data != null && gameData.Data.PlayerGuidsSorted != null)
		{
			foreach (var id in gameData.Data.PlayerGuidsSorted)
			{
				names.Add(gameData.Data.Players[id].Name);
			}
		}
		PlayersText.text = string.Join(" vs ", names);
		Playing = true;
		gameObject.SetActive(true);
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("BannerVersus");
		Run.After(DisplayTime, () =>
		{
			if (count == playCount)
			{
				Playing = false;
				gameObject.SetActive(false);
			}
		});
	}
}
