/*
 * Opens the tile info panel for one tile in response to pointer input. With leftClick set, any
 * click opens it and presses are ignored; otherwise a right click, a second click within 0.5 s of
 * the first, or a press held for over 1 s opens it. Update advances both timers each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Promises;
using ddNet.Logic.BVB.Model;


public class TileInfoButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public bool leftClick;
    public int tileID;

    bool pressing;
    float pressTimer;

    bool doubleClick;
    float doubleClickTimer;

    public void Setup(int tileID)
    {
        this.tileID = tileID;
    }

    void Update()
    {
        if (pressing)
        {
            pressTimer += Time.deltaTime;
            // Opens the panel once per hold: pressing is cleared when it fires.
            if (pressTimer > 1f)
            {
                TileInfoController._.ShowTileInfo(tileID);
                pressing = false;
                pressTimer = 0;
            }
        }
        if (doubleClick)
        {
            doubleClickTimer += Time.deltaTime;
            // The window is measured from the first click, so any further click within 0.5 s of it
            // also opens the panel.
            if (doubleClickTimer > 0.5f)
            {
                doubleClick = false;
                doubleClickTimer = 0;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (leftClick)
        {
            TileInfoController._.ShowTileInfo(tileID);
            return;
        }

        if (eventData.button == PointerEventData.InputButton.Right || doubleClick == true)
        {
            TileInfoController._.ShowTileInfo(tileID);
            return;
        }

        doubleClick = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (leftClick) { return; }

        pressing = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (leftClick) { return; }

        pressing = false;
        // Releasing before 1 s cancels the hold.
        pressTimer = 0;
    }
}
