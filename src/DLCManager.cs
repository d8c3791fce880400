using GalleLix.Util;
using ddNet.BaseLogic.Net;
using ddNet.Logic.BVB.Model;
using UnityEngine.SceneManagement;

public class DLC : DLCBase {
    /// <summary>
    /// Turning on the DLC starts the DLC manager.
    /// </summary>
    protected override void ActivateAction() { DLCManager._.Init(); }
}

public class DLCManager : DLCManagerBase<Game, Player, Statistics> {}
