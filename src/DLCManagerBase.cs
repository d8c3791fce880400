/*
 * Base for a store screen that lists DLC products as DLCBase tiles above a restore button and a
 * go-online button, with controller navigation between them. Subclasses supply the loading through
 * GetOnlineDLC, GetOfflineDLC and SetDLCSettings, which are empty here, and ShowDLC builds the
 * tiles from a product list. Init and ShowDLC relink navigation after a short delay, and Restore
 * runs Init again when the restore request ends.
 */
using System.Collections.Generic;
using Assets.Scripts.Network.Social;
using Assets._DDNetLibs;
using Assets._DDNetLibs.Net;
using Assets._DDNetSharedScripts.IAP;
using ddNet.BaseLogic.BaseModel;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public abstract class DLCManagerBase<T, P, S> : zfMonoBehaviourSingleton<DLCManagerBase<T, P, S>> where T : IBaseGame<T, P, S> where P : IBasePlayer<P, S> where S : IGameStatistics
{
    [SerializeField]
    protected Button restoreButton;

    [SerializeField]
    protected Button goOnlineButton;

    [SerializeField]
    protected DLCBase DLCPrefab;

    [SerializeField]
    protected Transform Content;

    public void Init()
    {
        GetOnlineDLC();
        if (InputTypeHelper.Controller)
        {
            // Navigation is set a moment later rather than at once, after content changes have
            // taken effect.
            Run.After(0.01f, () =>
            {
                UpdateNavigation();
            });

            
        }
    }

    public void UpdateNavigation()
    {
        // Tiles are chained up and down in child order; the first tile has no upper link and the
        // last has none below.
        for (int i = 0; i < Content.childCount; i++)
        {
            Content.GetChild(i).GetComponent<ControllerSelectable>().ReplaceNavigation(
                i > 0 ? Content.GetChild(i - 1).GetComponent<ControllerSelectable>() : null, 
                i + 1 < Content.childCount ? Content.GetChild(i + 1).GetComponent<ControllerSelectable>() : null, 
                null, null);
        }
        // The last tile then leads to whichever of go-online or restore is shown, and both buttons
        // lead back to it. With no tiles, all links of both buttons are removed.
        if (Content.childCount > 0)
        {
            if (goOnlineButton.gameObject.activeSelf)
            {
                Content.GetChild(Content.childCount - 1).GetComponent<ControllerSelectable>().ReplaceNavigation(null,
                    goOnlineButton.GetComponent<ControllerSelectable>(), null, null);
            }
            else
            {
                Content.GetChild(Content.childCount - 1).GetComponent<ControllerSelectable>().ReplaceNavigation(null,
                    restoreButton.GetComponent<ControllerSelectable>(), null, null);
            }
            restoreButton.GetComponent<ControllerSelectable>().ReplaceNavigation(Content.GetChild(Content.childCount - 1).GetComponent<ControllerSelectable>(), null, null, null);
            goOnlineButton.GetComponent<ControllerSelectable>().ReplaceNavigation(Content.GetChild(Content.childCount - 1).GetComponent<ControllerSelectable>(), null, null, null);
           
        }
        else
        {
            restoreButton.GetComponent<ControllerSelectable>().RemoveNavigation(true, true, true, true);
            goOnlineButton.GetComponent<ControllerSelectable>().RemoveNavigation(true, true, true, true);
            
        }

        // set controller focus
        if (goOnlineButton.gameObject.activeSelf)
        {
            // Focus goes to the go-online button when it is shown, or else to restore, and the
            // other button loses focus.
            FocusManager.Instance.RevokeFocus(restoreButton.gameObject, 0);
            FocusManager.Instance.RequestFocus(goOnlineButton.gameObject);
        }
        else
        {
            FocusManager.Instance.RevokeFocus(goOnlineButton.gameObject, 0);
            FocusManager.Instance.RequestFocus(restoreButton.gameObject);
        }
    }

    public virtual void GetOnlineDLC()
    {
    }

    public virtual void SetDLCSettings()
    {
    }

    public virtual void GetOfflineDLC()
    {
    }

    protected void ClearContent()
    {
        // Tiles are created with Instantiate in ShowDLC, so they are destroyed here rather than
        // pooled. Children are listed first so the collection is not changed during iteration.
        var toDelete = new List<GameObject>();
        foreach (Transform child in Content)
        {
            toDelete.Add(child.gameObject);
        }
        foreach (GameObject go in toDelete)
        {
            Destroy(go);
        }
    }

    public void Start()
    {
        
        SetDLCSettings();
    }

    public void Restore()
    {
        // The list is rebuilt through Init whether the restore succeeds or fails; failures are
        // only logged.
        Billing.Store.RestorePurchases().Fail(result => _DDNetLibs.Db.LogWarning(result.Error)).Always(Init);
    }

    public virtual void ShowDLC(IAPProductListResult products)
    {
        _DDNetLibs.Db.Log(" void Init()   Done");
        if (products.FreeProducts == null)
        {
            _DDNetLibs.Db.Log("Freeproducts is null!");
        }
        // Free products come first, then all products. Each is initialised with "Active", so any
        // owned product shows as active and disabled, and unowned ones offer Buy.
        foreach (IAPProduct product1 in products.FreeProducts)
        {
            var DLCInstance = Instantiate(DLCPrefab.gameObject);
            DLCInstance.GetComponent<DLCBase>().Init(product1, "Active");

            DLCInstance.transform.SetParent(Content);
            DLCInstance.transform.localPosition = new Vector3();
            DLCInstance.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        foreach (IAPProduct product2 in products.AllProducts)
        {
            var DLCInstance = Instantiate(DLCPrefab.gameObject);
            DLCInstance.GetComponent<DLCBase>().Init(product2, "Active");

            DLCInstance.transform.SetParent(Content);
            DLCInstance.transform.localPosition = new Vector3();
            DLCInstance.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // The loading blocker is hidden once all tiles exist.
        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();

        if (InputTypeHelper.Controller)
        {
            Run.After(0.01f, () =>
            {
                UpdateNavigation();
            });
        }

    }
}
