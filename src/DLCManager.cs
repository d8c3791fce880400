using System;
using GalleLix.Util;
using ddNet.BaseLogic.Net;
using ddNet.Logic.BVB.Model;
using I2.Loc;
using UnityEngine.SceneManagement;

public class DLC : DLCBase {
    /// <summary>
    /// Turning on the DLC starts the DLC manager.
    /// </summary>
    protected override void ActivateAction() { DLCManager._.Init(); }
}

public class DLCManager : DLCManagerBase<Game, Player, Statistics>
{
    /// <summary>
    /// Asks the store for the products listed beside the previews and shows them in place of the old
    /// rows.
    /// </summary>
    public override void GetOnlineDLC()
    {
        var blocker = zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance;
        blocker.ShowBlock(ScriptLocalization.Get("Loading"));
        var catalog = new Uri(WebServiceHelper.Instance.BaseUrlContent + ddNetIdentityManager.Instance.GamePrefix + "-iap/products.json");
        Billing.Store.GetProducts(catalog).Done(products =>
        {
            ClearContent();
            ShowDLC(products);
        }).Fail(products =>
        {
            _DDNetLibs.Db.LogWarning(products.Error);
            blocker.HideBlock();
        });
    }
}
