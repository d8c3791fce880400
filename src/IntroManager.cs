using Assets.Scripts;
using garvoVo.Logic.BVB.Controller;
using garvoVo.Logic.BVB.Model;

/// <summary>
/// Binds the shared intro logic to this game's types.
/// </summary>
public class IntroManager : IntroManagerBase<Game, Player, Statistics>
{
    
}
