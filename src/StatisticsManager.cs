/*
 * Shows one game's statistics record on four text labels. Init stores the record and writes each
 * count with ToString, and Clear resets the record to the type's default and blanks every label.
 */
using ddNet.BaseLogic.BaseModel;
using UnityEngine.UI;

/// <summary>
/// The statistics page of the profile: the player's match record for this game.
/// </summary>
public class StatisticsManager<T> : zfMonoBehaviourSingleton<StatisticsManager<T>> where T : IGameStatistics
{
	public Text HighestELOText;
	public Text PlayedMatchesText;
	public Text WonMatchesText;
	public Text LostMatchesText;

	public T Statistics { get; private set; }

	public void Clear()
	{
		Statistics = default(T);
		HighestELOText.text = string.Empty;
		PlayedMatchesText.text = string.Empty;
		WonMatchesText.text = string.Empty;
		LostMatchesText.text = string.Empty;
	}

	/// <summary>
	/// The record's members are read directly, so a null record throws when T is a reference type.
	/// </summary>
	public void Init(T statistics)
	{
		Statistics = statistics;
		HighestELOText.text = statistics.CurrentELOScore.ToString();
		PlayedMatchesText.text = statistics.PlayedMatches.ToString();
		WonMatchesText.text = statistics.WonMatches.ToString();
		LostMatchesText.text = statistics.LostMatches.ToString();
	}
}
