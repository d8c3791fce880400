/*
 * Shows the central depot tiles and can mark one of them for purchase. Show turns the panel on and
 * reads the current game data. If the active local player can still spend silverlings, it places
 * the selector over the chosen tile. It then updates every depot slot's sprite and info button,
 * and returns whether buying is possible. Hide only turns the panel off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ddNet.Logic.BVB.Shared;
using Model = ddNet.Logic.BVB.Model;

public class BuyTileDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject buyTileSelector;
    [SerializeField]
    private GameObject[] slots;
    [SerializeField]
    private Image[] blacktiles;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public bool Show(int tileindex, int playerstorageindex)
    {
        gameObject.SetActive(true);
        Model.Game game = zfMonoBehaviourSingleton<GameHolderBase<Model.Game, Model.Player, Model.Statistics>>._.GetCurrentGameData().Data;
        bool canbuy = false;

        // Buying needs a tile index other than -1, at least two silverlings, and UsedSilverlings
        // still false.
        if (tileindex != -1 && MainGameScreenManager._.ActiveLocalPlayer.Silverlings > 1 && !MainGameScreenManager._.ActiveLocalPlayer.UsedSilverlings)
        {
            buyTileSelector.SetActive(true);
            // Parenting to the tile and zeroing anchoredPosition moves the selector onto it.
            // SetParent keeps world position by default, so it stays there after returning to this
            // panel, and being last sibling draws it on top.
            buyTileSelector.transform.SetParent(blacktiles[tileindex].transform);
            buyTileSelector.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            buyTileSelector.transform.SetParent(transform);
            buyTileSelector.transform.SetAsLastSibling();
            canbuy = true;
        }
        else
            buyTileSelector.SetActive(false);

        for (int i = 0; i < GameSize.CentralDepotSlots; i++)
        {
            // Only the first Players.Count * 2 slots are in play. With 3 players, slots 0–5 are in
            // play and the rest are hidden with no tile info.
            if (i >= game.Players.Count * 2)
            {
                slots[i].SetActive(false);
                blacktiles[i].sprite = Prefabholder._.DepletedTiles2D[7];
                blacktiles[i].GetComponent<TileInfoButton>().Setup(-1);
            }
            else if (game.CentralDepot.TileIDs[i] == -1)
            {
                // A tile ID of -1 marks a slot that is in play but empty.
                slots[i].SetActive(true);
                blacktiles[i].sprite = Prefabholder._.DepletedTiles2D[6];
                blacktiles[i].GetComponent<TileInfoButton>().Setup(-1);
            }
            else
            {
                slots[i].SetActive(true);
                blacktiles[i].sprite = Prefabholder._.Tiles2D[game.CentralDepot.TileIDs[i]];
                blacktiles[i].GetComponent<TileInfoButton>().Setup(game.CentralDepot.TileIDs[i]);
            }
        }

        if(MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 18)
        {
            TutorialManager._.StopPulse();
            // The selector may already sit on index 3; slot 3 only pulses when it doesn't.
            if(tileindex != 3)
                TutorialManager._.Pulse(new List<Transform>() { slots[3].transform }, 1f, 1.2f);
        }

        return canbuy;
    }
}
