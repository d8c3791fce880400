/*
 * Game store specialised for this game's Game, Player and Statistics types, with all behaviour
 * coming from GameHolderBase.
 */
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.Logic.BVB.Model;

public class GameHolder : GameHolderBase<Game, Player, Statistics>
{
    
}
