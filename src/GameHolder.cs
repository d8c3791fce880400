using Assets.Scripts.Logic_Extensions;
using garvoVo.BaseLogic.garvoVoMessaging;
using garvoVo.Logic.BVB.Model;

/// <summary>
/// Binds the shared holder to this game's types.
/// </summary>
public class GameHolder : GameHolderBase<Game, Player, Statistics>
{
    
}
