/*
 * Binds matchmaking to this game's types; inviting a player by id does nothing.
 */
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.BVB.Model;
using UnityEngine;

public class MatchmakingManager : MatchMakingManagerBase<Game, Player, Statistics>
{

	public override void InvitePlayerForGame(string playerid)
	{

	}



}
