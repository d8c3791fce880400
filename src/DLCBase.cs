/*
 * Shows one product as a tile with a name, a price, a preview image and a single action button.
 * Init sets the texts and binds the button either to buying or to the subclass's ActivateAction,
 * depending on whether the product has a receipt. A successful purchase runs Init again so that
 * the tile shows as active.
 */
using System;
using Assets;
using Assets._DDNetLibs;
using Assets._DDNetLibs.Net;
using Assets._DDNetSharedScripts.IAP;
using Assets.Scripts.Network.Social;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using I2.Loc;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public abstract class DLCBase : MonoBehaviour
{

    [SerializeField]
    private RawImage Image;

    [SerializeField]
    private Text Name;

    [SerializeField]
    private Text Price;

    [SerializeField]
    private Text ButtonText;

    [SerializeField]
    private Button ActionButton;

    protected IAPProduct product;

    protected abstract void ActivateAction();

    public void Init(IAPProduct product, string currentIAP)
    {
        _DDNetLibs.Db.Log("Initializing Product: " + product.Sku);
        this.product = product;
        // Listeners are removed first because Init runs again after a purchase and would otherwise
        // stack handlers.
        ActionButton.onClick.RemoveAllListeners();
        // The name is cut before the first '(' ("Pack (Game)" becomes "Pack "). Otherwise it is
        // used as a localization key if it contains "LocalizedName", or it is looked up under Sku
        // + ".LocalizedName".
        if (product.LocalizedName.Contains("("))
        {
            Name.text = product.LocalizedName.Substring(0, product.LocalizedName.IndexOf("("));
        }
        else if(product.LocalizedName.Contains("LocalizedName"))
        {
            Name.text = ScriptLocalization.Get(product.LocalizedName);
        }
        else
        {
            Name.text = ScriptLocalization.Get(product.Sku + ".LocalizedName");
        }
        
        if (product.HasReceipt)
        {
            _DDNetLibs.Db.Log("Product has receipt");
            Price.text = string.Empty;
            // Owned products show as active and disabled when currentIAP is this Sku or the
            // literal "Active".
            if (currentIAP == product.Sku || currentIAP == "Active")
            {
                ButtonText.text = ScriptLocalization.Get("Active");
                ActionButton.interactable = false;
            }
            else
            {
                ButtonText.text = ScriptLocalization.Get("Activate");
                ActionButton.interactable = true;
                ActionButton.onClick.AddListener(ActivateAction);
            }
        }
        else
        {
            _DDNetLibs.Db.Log("Product has no receipt");
            Price.text = product.LocalizedPriceString;
            ButtonText.text = ScriptLocalization.Get("Buy");
            ActionButton.interactable = true;
            ActionButton.onClick.AddListener(BuyAction);
        }

        zfMonoBehaviourSingleton<IAPDownloadManager>.Instance.GetPreview(product.Sku)
            .Done(image => { Image.texture = image; });

        
    }

    private void BuyAction()
    {
        // Passing "Active" makes the re-initialised tile show the bought product as active.
        Billing.Store.Purchase(product).Done(result => Init(result.Product, "Active"))
            .Fail(result => _DDNetLibs.Db.LogWarning(result.Error));
    }

    public void ClickButton()
    {
        // Invokes the bound listener directly. Once a tile shows Active, no listener is bound, so
        // this does nothing.
        ActionButton.onClick.Invoke();
    }
}
