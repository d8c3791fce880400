/*
 * Opens the store from the menu, with stored billing receipts cleared first. It then checks the
 * rows the store lists, a purchase the billing service refuses, and restoring a product the
 * account bought.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : Play
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts without receipts and after
    /// the intro's wait.
    /// </summary>
    public StoreTests()
    {
        Billing.Store.ClearReceipts();
        Scene.Wait(5);
    }

    /// <summary>
    /// Opens the store panel and returns its rows in display order.
    /// </summary>
    static List<DLC> OpenStore()
    {
        Do("call MenuManager.DLCClicked");
        Scene.Wait(1);
        return Rows();
    }

    /// <summary>The rows the store shows.</summary>
    static List<DLC> Rows()
    {
        return Scene.Find("DLCManager.Content").transform.Cast<Transform>().Select(t => t.GetComponent<DLC>()).ToList();
    }

    /// <summary>
    /// Text of the child named DLC plus the part under one row.
    /// </summary>
    static string Shows(DLC row, string part)
    {
        return row.transform.Find("DLC." + part).GetComponent<Text>().text;
    }

    [Fact]
    public void TheStoreOpensFromTheMenuAndListsFreeAndAllProductsWithPreviewsAsNotOwned()
    {
        var rows = OpenStore();
        Assert.True(Shown("MenuManager.DLCPanel"));
        Assert.Equal(new[] { "Bonus Maps ", "Map Pack ", "Tile Set " }, rows.Select(r => Shows(r, "Name")));
        Assert.Equal(new[] { "Free", "$1.99", "$2.99" }, rows.Select(r => Shows(r, "Price")));
        Assert.All(rows, r => Assert.Equal(ScriptLocalization.Get("Buy"), Shows(r, "ButtonText")));
        // Every preview texture is 64 pixels wide.
        Assert.All(rows, r => Assert.Equal(64, r.transform.Find("DLC.Image").GetComponent<RawImage>().texture.width));
        Assert.False(LoadingBlockerManager.Instance.Shown);
    }

    [Fact]
    public void BuyIsRefusedByTheBillingService()
    {
        OpenStore();
        var log = new StringWriter();
        var stdout = Console.Out;
        // The refusal is visible only in the console log, so output is captured around the click
        // and restored in finally.
        Console.SetOut(log);
        try
        {
            Do("click DLC.ActionButton#2");
        }
        finally
        {
            Console.SetOut(stdout);
        }
        Assert.Contains("Not purchased: bvb.mappack", log.ToString());
    }

    [Fact]
    public void RestoreShowsAProductThisAccountBoughtAsActive()
    {
        Billing.Store.GiveReceipt("bvb.mappack");
        // A receipt alone changes nothing: the row still offers Buy until restore is clicked.
        Assert.Equal(ScriptLocalization.Get("Buy"), Shows(OpenStore()[1], "ButtonText"));

        Do("click DLCManager.restoreButton");
        Scene.Wait(1);
        var rows = Rows();
        // Restoring keeps the three rows in place.
        Assert.Equal(3, rows.Count);
        Assert.Equal(ScriptLocalization.Get("Active"), Shows(rows[1], "ButtonText"));
        Assert.Equal(string.Empty, Shows(rows[1], "Price"));
        // The restored product shows Active with no price and a disabled button, while the other
        // paid product still offers Buy.
        Assert.False(rows[1].transform.Find("DLC.ActionButton").GetComponent<Button>().interactable);
        Assert.Equal(ScriptLocalization.Get("Buy"), Shows(rows[2], "ButtonText"));
    }
}
