using System.Linq;
using UnityEngine;
using Xunit;

public class TurnsTests : Play
{
    static MenuPlayer Seat(bool ai, int level, string name)
    {
        var go = new GameObject(name);
        var p = go.AddComponent<MenuPlayer>();
        p.Init(true, ai, level, name, null, ai ? "AI_" + level : "bvb_STD");
        return p;
    }

    [Fact]
    public void AGameOfAISeatsRunsToItsEnd()
    {
        Scene.Wait(5);
        Do("call OptionsManager.SetSpeed 1");
        MenuManager.Instance.StartLocalGame(new[] { Seat(true, 1, "Ann"), Seat(true, 1, "Bob") });
        var sw = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < 30; i++) { Scene.Wait(50); System.Console.WriteLine("T " + (i * 50) + " " + sw.ElapsedMilliseconds + " " + GameHolder.Instance.GetCurrentGameData()?.Data.CurrentPhaseIndex + "/" + GameHolder.Instance.GetCurrentGameData()?.Data.CurrentRoundIndex + " " + GameHolder.Instance.GetCurrentGameData()?.Data.GamePhase + " " + GameHolder.Instance.CurrentGameGuid + " " + typeof(Assets._DDNetSharedScripts.MessageManagerNamespace.ClientMessageManagerBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics, MessageManager>).GetField("running", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MessageManager.Instance)); }
    }
}
