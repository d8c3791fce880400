/*
 * Intro manager specialised for this game's Game, Player and Statistics types, with all behaviour
 * coming from IntroManagerBase.
 */
using Assets.Scripts;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;

public class IntroManager : IntroManagerBase<Game, Player, Statistics>
{
    
}
