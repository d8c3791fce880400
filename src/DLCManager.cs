using Assets.Scripts.Logic_Extensions;
using GalleLix.Util;
using ddNet.BaseLogic.Net;
using ddNet.BaseLogic.ReferenceBook;
using ddNet.Logic.BVB.Model;
using Assets.Scripts.Connection;
using UnityEngine.SceneManagement;

public class DLC : DLCBase {
    /// <summary>
    /// Turning on the DLC starts the DLC manager.
    /// </summary>
    protected override void ActivateAction() { DLCManager._.Init(); }
}

public class DLCManager : DLCManagerBase<Game, Player, Statistics> {}
