using System.Reflection;
using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    /// <summary>
    /// The store tab: the add-on manager's rows and its restore and go-online buttons sit on the
    /// menu's DLC panel, and one add-on row (DLC) is its row prefab.
    /// </summary>
    static partial void ForStore()
    {
        var manager = Get<DLCManager>();
        var panel = Get<MenuManager>().DLCPanel.transform;
        foreach (var field in new[] { "Content", "restoreButton", "goOnlineButton" })
        {
            var part = ((Component)StoreField(field).GetValue(manager)).transform;
            part.SetParent(panel, false);
            if (field != "Content") part.gameObject.AddComponent<ControllerSelectable>();
        }
        // Nothing in the scripts shows the go-online button: the restore button is the one below the rows.
        ((Component)StoreField("goOnlineButton").GetValue(manager)).gameObject.SetActive(false);
        ((Button)StoreField("restoreButton").GetValue(manager)).onClick.AddListener(manager.Restore);
        // The prefab stays active under an inactive holder: it never wakes, and its copies come out active.
        var prefabs = new GameObject("DLCManager.Prefabs");
        prefabs.SetActive(false);
        prefabs.transform.SetParent(manager.transform, false);
        var row = new GameObject("DLC");
        row.transform.SetParent(prefabs.transform, false);
        row.AddComponent<ControllerSelectable>();
        StoreField("DLCPrefab").SetValue(manager, row.AddComponent<DLC>());
        row.AddComponent<DLCRowButton>();
    }

    static FieldInfo StoreField(string name)
    {
        return typeof(DLCManagerBase<Game, Player, Statistics>).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
    }
}

/// <summary>The A action that the add-on row prefab holds: A on a row presses the row's button.</summary>
public class DLCRowButton : MonoBehaviour
{
    void Awake()
    {
        GetComponent<ControllerSelectable>().OnA.AddListener(GetComponent<DLC>().ClickButton);
    }
}
