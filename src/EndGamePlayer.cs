/*
 * Fills one row of the end-game results with a player's colour, avatar, name, awards, open-field
 * count and score. It exposes the score and open count so the screen controller can detect ties.
 * The avatar loads asynchronously, so it can appear after the rest. ShowPlayerMap passes the
 * stored player id back to the controller.
 */
using UnityEngine;
using UnityEngine.UI;
using ddNet.Logic.BVB.Model;
using GalleLix.Util;
using System;

public class EndGamePlayer : MonoBehaviour
{

	[SerializeField]
	private Image PlayerColor;

	[SerializeField]
	private RawImage Avatar;

	[SerializeField]
	private Text PlayerName;

	[SerializeField]
	private Image[] Awards;

	[SerializeField]
	private Text[] AwardText;

	[SerializeField]
	private Text OpenFields;

	[SerializeField]
	private Image ShipTie;

	[SerializeField]
	private Text Score;

	[SerializeField]
	private Button ShowMapButton;

	private Guid playerID;

	public int PlayerScore;

	public int OpenFieldCount;

	public void Setup(Player player, Sprite playerColor)
	{
		playerID = player.Id;
		PlayerColor.sprite = playerColor;

		zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(player.ImageUrl)
				.Done(delegate(zfTuple<string, Texture2D> tuple) {
					Avatar.texture = tuple.Item2;
				});
		
		PlayerName.text = player.Name;

		// Six award slots are indexed by FieldColor value, and a big bonus takes precedence over a
		// small one of the same colour. Awards and AwardText must hold at least six entries.
		for(int i=0; i<6; i++)
		{
			if(player.BigBonuses.Contains((FieldColor) i))
			{
				Awards[i].sprite = zfMonoBehaviourSingleton<AwardManager>.Instance.bigAwardSprites[i];
				AwardText[i].text = "1";
			}
			else if(player.SmallBonuses.Contains((FieldColor) i))
			{
				Awards[i].sprite = zfMonoBehaviourSingleton<AwardManager>.Instance.smallAwardSprites[i];
				AwardText[i].text = "2";
			}
			else
			{
				Awards[i].sprite = zfMonoBehaviourSingleton<EndGameScreenController>.Instance.emptyAward;
				AwardText[i].text = string.Empty;
			}
		}

		OpenFieldCount = 0;
		if(player.Map != null)
		{
			foreach(var region in player.Map.Regions)
			{
				// Each region adds its size minus its completed count; for example, a region of 5
				// with 3 completed adds 2.
				OpenFieldCount += region.Value.RegionSize - region.Value.NumberCompleted;
			}
		}

		OpenFields.text = OpenFieldCount.ToString();

		// The tie marker stays hidden until the controller calls ShowShipTie.
		ShipTie.enabled = false;

		Score.text = player.Score.ToString();
		PlayerScore = (int) player.Score;

	}

	public void ShowShipTie()
	{
		ShipTie.enabled = true;
	}
	
	public void ShowPlayerMap()
	{
		zfMonoBehaviourSingleton<EndGameScreenController>.Instance.ShowPlayer(playerID);
	}
}
