/*
 * Shows a player's three tile storage slots, where an empty slot is one whose tile id is -1. Each
 * slot image fades through its CanvasGroup alpha and scales, and the TileInfoButton on its parent
 * is given the same tile id. UpdateData sets the slots at once. HideStorage, ShowStorage, AddTile
 * and RemoveTile animate a fade, with a scale between 1 and 2, over half a movement duration.
 */
using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTileStorageManager : zfMonoBehaviourSingleton<PlayerTileStorageManager>
{

    [SerializeField] private Image[] tileImages;


    /// <summary>
    /// Empty slots get alpha 0 and Setup(-1); filled ones get alpha 1, the tile's sprite and its
    /// id. Scale is reset to 1 either way, undoing the 2 left by HideStorage or RemoveTile.
    /// </summary>
    public void UpdateData(Player player)
    {
        for (int i = 0; i < 3; i++)
        {
            tileImages[i].transform.localScale = Vector3.one;

            if (player.TileIDsStorage[i] == -1)
            {
                tileImages[i].GetComponent<CanvasGroup>().alpha = 0;
                tileImages[i].transform.parent.GetComponent<TileInfoButton>().Setup(-1);
            }
            else
            {
                tileImages[i].GetComponent<CanvasGroup>().alpha = 1f;
                tileImages[i].sprite = Prefabholder._.Tiles2D[player.TileIDsStorage[i]];
                tileImages[i].transform.parent.GetComponent<TileInfoButton>().Setup(player.TileIDsStorage[i]);
            }
        }
    }



    /// <summary>
    /// Fades all three slots out while growing them to twice their size, with no promise to wait
    /// on.
    /// </summary>
    public void HideStorage()
    {
        for (int i = 0; i < 3; i++)
        {
            tileImages[i].transform.localScale = Vector3.one;

            Go.to(tileImages[i].GetComponent<CanvasGroup>(), ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", 0f));
            Go.to(tileImages[i].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(2f));
        }
    }


    /// <summary>
    /// Reverses HideStorage for filled slots only: each starts at twice its size and shrinks to 1
    /// while fading in. Empty slots are not touched, so they keep whatever state HideStorage left.
    /// Resolves after half a movement duration.
    /// </summary>
    public Promise ShowStorage(Player player)
    {
        var def = new Deferred();

        for (int i = 0; i < 3; i++)
        {
            if (player.TileIDsStorage[i] != -1)
            {
                tileImages[i].transform.localScale = Vector3.one*2;
                Go.to(tileImages[i].GetComponent<CanvasGroup>(), ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", 1f));
                Go.to(tileImages[i].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1f));
                tileImages[i].sprite = Prefabholder._.Tiles2D[player.TileIDsStorage[i]];
                tileImages[i].transform.parent.GetComponent<TileInfoButton>().Setup(player.TileIDsStorage[i]);
            }
        }

        Run.After(ParameterHolder._.GUIMovementDuration * 0.5f, () => {
            def.Resolve();
        });

        return def.Promise();
    }



    /// <summary>
    /// Puts tileId into slotIndex, starting invisible at twice its size. The tweens take half a
    /// movement duration, but the promise waits a full one.
    /// </summary>
    public Promise AddTile(int slotIndex, int tileId)
    {
        var def = new Deferred();

        tileImages[slotIndex].GetComponent<CanvasGroup>().alpha = 0f;
        tileImages[slotIndex].transform.localScale = Vector3.one * 2;

        tileImages[slotIndex].sprite = Prefabholder._.Tiles2D[tileId];

        tileImages[slotIndex].transform.parent.GetComponent<TileInfoButton>().Setup(tileId);

        SoundManager.Instance.Play("TilePlace");

        Go.to(tileImages[slotIndex].GetComponent<CanvasGroup>(), ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", 1f));

        Go.to(tileImages[slotIndex].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1f));

        Run.After(ParameterHolder._.GUIMovementDuration, () => {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Starts from fully visible at normal size, whatever the slot showed before, then fades and
    /// grows it over half a movement duration.
    /// </summary>
    public Promise RemoveTile(int slotIndex)
    {

        var def = new Deferred();


        tileImages[slotIndex].GetComponent<CanvasGroup>().alpha = 1;
        tileImages[slotIndex].transform.localScale = Vector3.one;


        Go.to(tileImages[slotIndex].GetComponent<CanvasGroup>(), ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().floatProp("alpha", 0f));

        Go.to(tileImages[slotIndex].transform, ParameterHolder._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(2f));

        Run.After(ParameterHolder._.GUIMovementDuration * 0.5f, () => {
            def.Resolve();
        });


        return def.Promise();
    }


    /// <summary>
    /// Pulses this storage and the depots together, with the values 1 and 1.05.
    /// </summary>
    public void PulseStorageAndDepots()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>() { transform, DepotsManager._.transform }, 1f, 1.05f);
    }



}
