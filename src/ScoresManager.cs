using System.Linq;
using ddNet.Logic.BVB.Model;
using UnityEngine.UI;

/// <summary>
/// The final scores of a finished game, best first, one line per player.
/// </summary>
public class ScoresManager : zfMonoBehaviourSingleton<ScoresManager>
{
	public Text ScoresText;

	public void Init(Game game)
	{
		ScoresText.text = string.Join("\n", game.Players.Values
			.OrderByDescending(player => player.Score)
			.Select(player => player.Name + ": " + player.Score));
	}
}
