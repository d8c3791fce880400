/*
 * Runs the player's action panel: it tracks which action mode is active, which die, depot, tile,
 * storage slot and field are picked, and whether the current pick may be confirmed. Select*,
 * ChangeDepot and ChangeDice handle input. They check tutorial and permission flags on
 * MainGameScreenManager, then call one of the Show* methods. Each Show* method calls
 * SetupInteraction to switch mode, highlights and call-to-action text, clears old displays through
 * HideDisplays, and then renders on the InteractionScreen chosen by aspect ratio, keeping the
 * result in confirm. Confirm turns the mode and stored indices into at most one MessageManager
 * request and then resets everything through Hide. A bonus set by SetupBonusAction blocks some
 * Show* methods and changes which request Confirm sends.
 */
using System.Collections.Generic;
using UnityEngine;
using _DDNetLibs;
using ddNet.Logic.BVB;
using ddNet.Logic.BVB.Controller;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.Model.Actions;

/// <summary>
/// Singleton MonoBehaviour; other code reaches the live instance through the static `_` member, as
/// ChangeDepot does for AllowedColors.
/// </summary>
public class InteractionScreenManager : zfMonoBehaviourSingleton<InteractionScreenManager>
{
    /// <summary>
    /// Bonus mode that narrows the panel. None is a normal turn. Castle lets worker, tile and
    /// placement displays open without free dice, and makes Confirm send die index -1. Each other
    /// value blocks the Show* methods of the modes it excludes; ShowBuyTile runs only under None.
    /// </summary>
    public enum BonusAction
    {
         None,   Castle, SellGoods, TakeTile, PlaceTile, TakeGoods
    };
    /// <summary>
    /// Changed in this class only by SetupBonusAction; Hide and Confirm leave it as it is.
    /// </summary>
    public BonusAction bonusInteraction = BonusAction.None;
    /// <summary>
    /// Set once a Show* method has rendered and cleared by Hide; Show(true) re-renders only while
    /// this is set and a bonus is active.
    /// </summary>
    private bool showInteraction = false;

    [SerializeField]
    InteractionScreen interaction169;
    [SerializeField]
    InteractionScreen interaction43;
    [SerializeField]
    Transform TakeWorkerHighlight;
    [SerializeField]
    Transform SellGoodsHighlight;
    [SerializeField]
    Transform TakeTileHighlight;
    [SerializeField]
    Transform PlaceTileHighlight;
    [SerializeField]
    zfUGUITweener storageTweener;

    /// <summary>
    /// Gate for Confirm: set from the display's answer in most Show* methods, from the worker check
    /// in ShowPlaceTile, and cleared by HideDisplays so a stale pick can never be sent.
    /// </summary>
    private bool confirm;

    public InteractionState interactionState = InteractionState.Default;

    [SerializeField]
    GameObject[] tileStorages;
    [SerializeField]
    GameObject tileStorageSelector;
    /// <summary>
    /// -1 means no slot is picked, and the slot-choosing Show* methods then pick the first empty
    /// one.
    /// </summary>
    private int selectedPlayerTileStorageIndex = 0;
    /// <summary>
    /// -1 means no field; ShowPlaceTile resets it to -1 whenever the asked-for field is not valid
    /// for the chosen tile.
    /// </summary>
    private int selectedFieldIndex;

    [SerializeField]
    Transform GlossarButton;

    /// <summary>
    /// The only Active* index written in this class: ChangeDice sets it, and Confirm sets it to -1
    /// for a Castle bonus.
    /// </summary>
    public int ActiveDiceIndex { get; set; }

    /// <summary>
    /// This class never assigns this or the next two indices; it reads them to rebuild the current
    /// display and to fill the requests in Confirm.
    /// </summary>
    public int ActiveGoodIndex { get; set; }

    public int ActiveDepotIndex { get; set; }

    public int ActiveTileIndex { get; set; }

    /// <summary>
    /// Sent unchanged to the server by IgnoreGoods.
    /// </summary>
    public List<int> GoodsToIgnore { get; set; }
    /// <summary>
    /// Set only through SetupBonusAction and null when that call gives no colours; ChangeDepot
    /// reads it to skip depots without a matching tile colour.
    /// </summary>
    public List<FieldColor> AllowedColors { get; private set; }

    /// <summary>
    /// -1 means no limit; otherwise ChangeDepot offers only the two ring neighbours of this depot,
    /// e.g. 0 allows 1 and 5, 5 allows 0 and 4, and 3 allows 2 and 4.
    /// </summary>
    public int LimitedDepot { get; set; }

    /// <summary>
    /// When set in take-tile mode, Confirm sends RequestBuyTile for the depot tile instead of
    /// RequestTakeTile, and the call-to-action text switches to buying.
    /// </summary>
    public bool BuyFromDepot { get; set; }

    private InteractionScreen InteractionDisplay
    {
        // Portrait-like ratios below 0.7 use the 16:9 layout unless the wide-screen controller
        // says otherwise, e.g. 1080/1920 = 0.5625 picks interaction169, while 1536/2048 = 0.75
        // picks interaction43. It is read on each call, so a resize can switch layouts between two
        // calls.
        get { return (float)Screen.height / (float)Screen.width < 0.7f && !WideScreenScaleController._.IsWideScreen ? interaction169 : interaction43; }
    }

    /// <summary>
    /// Clears the field pick so that a later re-render of placement shows no chosen field.
    /// </summary>
    public void BlockMapSelection()
    {
        selectedFieldIndex = -1;
    }

    /// <summary>
    /// Show(true) replays the current mode with the stored indices, and only while a bonus panel
    /// was open. Show(false) folds highlights and the storage strip away and hides the display, but
    /// unlike Hide it keeps the mode, indices and bonus, so a later Show(true) can restore the same
    /// view.
    /// </summary>
    public void Show(bool show)
    {
        if (show)
        {
            // The replays pass setDice false so the die the player already picked is kept.
            if(showInteraction && bonusInteraction != BonusAction.None)
            {
                switch (interactionState)
                {
                    case InteractionState.BuyTile:
                        ShowBuyTile(ActiveTileIndex, selectedPlayerTileStorageIndex);
                        break;
                    case InteractionState.PlaceTile:
                        ShowPlaceTile(selectedPlayerTileStorageIndex, selectedFieldIndex, false);
                        break;
                    case InteractionState.SellGoods:
                        ShowSellGoods(ActiveGoodIndex, false);
                        break;
                    case InteractionState.TakeGoods:
                        // The replay drops any good that was being ignored by passing -1.
                        ShowTakeGoods(ActiveDepotIndex, -1);
                        break;
                    case InteractionState.TakeTile:
                        ShowTakeTile(ActiveDepotIndex, ActiveTileIndex, false, selectedPlayerTileStorageIndex);
                        break;
                    case InteractionState.TakeWorker:
                        ShowTakeWorker169();
                        break;
                }
            }
        }
        else
        {      
            // 359 is the same resting angle SetupInteraction gives to inactive highlights.
            Go.to(TakeTileHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(Vector3.right * 359.0f));
            Go.to(PlaceTileHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(Vector3.right * 359.0f));
            Go.to(TakeWorkerHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(Vector3.right * 359.0f));
            Go.to(SellGoodsHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(Vector3.right * 359.0f));

            storageTweener.StartTransition("Enter");
            tileStorageSelector.SetActive(false);

            DepotsManager._.HighlightDepot(-1);
            InteractionDisplay.Hide();
        }
    }

    /// <summary>
    /// Full reset after a confirmed action or a cancel. SetupInteraction(Default) runs first so the
    /// highlights fold and the default call-to-action is shown. Clearing the slot to -1 makes the
    /// next slot-choosing Show* method pick the first empty slot again. LimitedDepot and
    /// BuyFromDepot are cleared, but bonusInteraction is kept.
    /// </summary>
    public void Hide()
    {
        DepotsManager._.HighlightDepot(-1);
        SetupInteraction(InteractionState.Default);
        HideDisplays();
        selectedFieldIndex = -1;
        selectedPlayerTileStorageIndex = -1;
        LimitedDepot = -1;
        BuyFromDepot = false;
        confirm = false;
        InteractionDisplay.Hide();
        storageTweener.StartTransition("Enter");
        showInteraction = false;
    }

    /// <summary>
    /// Shared clean-up before every new render: an empty list with field -1 deactivates all map
    /// fields, and confirm drops to false until the new display answers.
    /// </summary>
    private void HideDisplays()
    {
        InteractionDisplay.HideDisplays();

        tileStorageSelector.SetActive(false);
        MapGenerator._.ActivateFields(new List<int>(), -1);
        confirm = false;
    }

    //Displays
    public void ShowTakeWorker169()
    {
        if (bonusInteraction != BonusAction.None && bonusInteraction != BonusAction.Castle)
        {
            return;
        }

        SetupInteraction(InteractionState.TakeWorker);
        HideDisplays();
        storageTweener.StartTransition("Enter");

        showInteraction = true;

        confirm = InteractionDisplay.ShowTakeWorker();
    }

    /// <summary>
    /// Blocked under tile bonuses and while in take-goods mode; once in take-goods mode, only Hide
    /// (via the Default mode) lifts this block.
    /// </summary>
    public void ShowSellGoods(int selectedgood, bool setDice)
    {
        if(bonusInteraction == BonusAction.TakeTile || bonusInteraction == BonusAction.PlaceTile || interactionState == InteractionState.TakeGoods)
        {
            return;
        }

        SetupInteraction(InteractionState.SellGoods);
        HideDisplays();
        storageTweener.StartTransition("Enter");

        showInteraction = true;
        
        confirm = InteractionDisplay.ShowSellGoods(selectedgood, setDice);
    }

    /// <summary>
    /// The empty first branch lets one tutorial step through even when AllowGameAction is false;
    /// every other call needs AllowGameAction.
    /// </summary>
    public void SelectGood(int index)
    {
        if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 22 && index == 0)
        {
        }
        else if (!MainGameScreenManager._.AllowGameAction)
        {
            return;
        }

        // In sell mode, goods the player holds none of are ignored; in take-goods mode the clicked
        // good is passed on as the one to ignore for the active depot.
        if (interactionState == InteractionState.SellGoods)
        {
            if (MainGameScreenManager._.ActiveLocalPlayer.TradegoodsAmounts[index] <= 0)
            {
                return;
            }

            ShowSellGoods(index, true);
        }
        else if (interactionState == InteractionState.TakeGoods)
        {
            ShowTakeGoods(ActiveDepotIndex, index);
        }
    }

    /// <summary>
    /// With no pending round action a depot click opens take-tile mode. With a pending TakeGoods
    /// action, or while already in take-goods mode, it opens take-goods for that depot. Any other
    /// pending action falls back to take-tile.
    /// </summary>
    public void SelectDepot(int index)
    {
        if (GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.RoundDescription.ActionToComplete == null)
        {
            ShowTakeTile(index, -1, true, -1);
        }
        else if(interactionState == InteractionState.TakeGoods || GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.RoundDescription.ActionToComplete.Type == ActionType.TakeGoods)
        {
            ShowTakeGoods(index, -1);
        }
        else
        {
            ShowTakeTile(index, -1, true, -1);
        }
    }

    /// <summary>
    /// Index into CentralDepot.TileIDs; the slot is passed as -1 so ShowBuyTile chooses the first
    /// empty storage slot.
    /// </summary>
    public void SelectBuyTile(int index)
    {
        if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 18)
        {
        }
        else if (!MainGameScreenManager._.AllowBuyAction)
        {
            return;
        }

        PlayTileSound(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.CentralDepot.TileIDs[index]);
        ShowBuyTile(index, -1);
    }

    /// <summary>
    /// Each empty tutorial branch lets one step through without AllowBuyAction.
    /// </summary>
    public void SelectTile(int index)
    {
        if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 11 && ActiveDepotIndex == 1 && index == 2)
        {
        }
        else if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 18 && index == 3)
        {
        }
        else if (!MainGameScreenManager._.AllowBuyAction)
        {
            return;
        }

        if (interactionState == InteractionState.TakeTile || bonusInteraction == BonusAction.TakeTile)
        {
           // A -1 tile id marks an empty depot position, which cannot be taken.
           if(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.TileDepots[ActiveDepotIndex].TileIDs[index] == -1)
            {
                return;
            }
        }

        // In buy mode the index refers to the central depot instead of the active depot, so the
        // sound is looked up there.
        if (interactionState == InteractionState.TakeTile || bonusInteraction == BonusAction.TakeTile)
        {
            PlayTileSound(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.TileDepots[ActiveDepotIndex].TileIDs[index]);
            ShowTakeTile(ActiveDepotIndex, index, false, selectedPlayerTileStorageIndex);
        }
        else if (interactionState == InteractionState.BuyTile)
        {
            PlayTileSound(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.CentralDepot.TileIDs[index]);
            ShowBuyTile(index, selectedPlayerTileStorageIndex);
        }
    }

    /// <summary>
    /// A storage slot click. In take or buy mode, an empty slot becomes the target. An occupied
    /// slot switches to placing its tile when any slot is free, and becomes the target when all are
    /// full. In other modes an empty slot opens take-tile at depot 0 (or buy-tile if no die or
    /// bonus applies and 2+ silverlings remain), and an occupied slot opens placement of its tile.
    /// </summary>
    public void SelectPlayerStorageIndex(int index)
    {
        if (MainGameScreenManager._.Tutorial == 0
            && (MainGameScreenManager._.TutorialStep == 8
            || MainGameScreenManager._.TutorialStep == 13) && index == 0)
        {
            // This tutorial branch advances the tutorial and then goes on with the normal handling
            // below.
            TutorialManager._.AdvanceTutorial();
        }
        else if (!MainGameScreenManager._.AllowBuyAction)
        {
            return;
        }

        if (interactionState == InteractionState.TakeTile || interactionState == InteractionState.BuyTile)
        {
            if (MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[index] == -1) //Empty storage
            {
                if (interactionState == InteractionState.TakeTile)
                {
                    ShowTakeTile(ActiveDepotIndex, ActiveTileIndex, false, index);
                }
                else
                {
                    ShowBuyTile(ActiveTileIndex, index);
                }
            }
            else
            {
                //Find empty
                for (int i = 0; i < 3; i++)
                {
                    if (MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[i] == -1)
                    {
                        PlayTileSound(MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[index]);
                        ShowPlaceTile(index, -1, true);
                        return;
                    }
                }

                //if no empty, pick this storage
                PlayTileSound(MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[index]);

                if (interactionState == InteractionState.TakeTile)
                {
                    ShowTakeTile(ActiveDepotIndex, ActiveTileIndex, false, index);
                }
                else
                {
                    ShowBuyTile(ActiveTileIndex, index);
                }
            }
        }
        else
        {
            Db.Log("Select " + index + " " + MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[index]);
            if (MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[index] == -1)
            {
                if (MainGameScreenManager._.ActiveLocalPlayer.HasAvailableDice() || bonusInteraction == BonusAction.Castle || bonusInteraction == BonusAction.TakeTile)
                {
                    // Depot 0 and tile -1 open take-tile with nothing picked yet in the depot, but
                    // with the clicked slot as target.
                    ShowTakeTile(0, -1, true, index);
                }
                else if(MainGameScreenManager._.ActiveLocalPlayer.Silverlings >= 2)
                {
                    // Tile index -1 opens the buy panel with no central tile picked.
                    ShowBuyTile(-1, index);
                }
            }
            else
            {
                PlayTileSound(MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[index]);
                ShowPlaceTile(index, selectedFieldIndex, true);
            }
        }
    }

    /// <summary>
    /// A map field click; fields outside ReachableFieldIds are ignored. When the picked slot holds
    /// a tile of the field's colour that passes the building rule, placement opens for that tile on
    /// this field. Otherwise the slot pick is dropped and placement opens for the field alone.
    /// </summary>
    public void SelectEmptyField(int fieldIndex)
    {
        if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 15 && fieldIndex == 17)
        {
        }
        else if (MainGameScreenManager._.Tutorial == 1 && MainGameScreenManager._.TutorialStep == 11 && fieldIndex == 25)
        {
            // This tutorial step forces slot 0 so the scripted tile is used.
            selectedPlayerTileStorageIndex = 0;
        }
        else if(!MainGameScreenManager._.AllowGameAction)
        {
            return;
        }

        List<int> reachable = MainGameScreenManager._.ActiveLocalPlayer.Map.ReachableFieldIds;

        if (reachable.Contains(fieldIndex))
        {
            Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
            int regionid = MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[fieldIndex].RegionId;
            Region region = MainGameScreenManager._.ActiveLocalPlayer.Map.Regions[regionid];

            bool placementShown = false;

            if (selectedPlayerTileStorageIndex != -1 && MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[selectedPlayerTileStorageIndex] != -1)
            {
                int tileid = MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[selectedPlayerTileStorageIndex];
                FieldColor tileColor = game.AllTiles[tileid].Color;
                if (tileColor == MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[fieldIndex].FieldColor)
                {
                    // Building rule, applied unless CollectedKnowledge contains 1: the region must
                    // hold neither this tile id nor its paired id, found by adding 8 below 14 and
                    // subtracting 8 otherwise, e.g. tile 3 pairs with 11 and tile 17 with 9.
                    if (tileColor == FieldColor.Building && !MainGameScreenManager._.ActiveLocalPlayer.CollectedKnowledge.Contains(1))
                    {
                        bool buildingAllowed = true;
                        for (int i = 0; i < region.FieldIds.Count; i++)
                        {
                            if (MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[region.FieldIds[i]].TileId == tileid
                                || MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[region.FieldIds[i]].TileId == (tileid < 14 ? tileid + 8 : tileid - 8))
                            {
                                buildingAllowed = false;
                            }
                        }
                        if(buildingAllowed)
                        {
                            PlayTileSound(MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[selectedPlayerTileStorageIndex]);
                            ShowPlaceTile(selectedPlayerTileStorageIndex, fieldIndex, true);
                            placementShown = true;
                        }
                    }
                    else
                    {
                        PlayTileSound(MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[selectedPlayerTileStorageIndex]);
                        ShowPlaceTile(selectedPlayerTileStorageIndex, fieldIndex, true);
                        placementShown = true;
                    }
                }
            }

            if(!placementShown)
            {
                // Cleared before the call because ShowPlaceTile keeps the old slot pick when given
                // -1.
                selectedPlayerTileStorageIndex = -1;
                ShowPlaceTile(-1, fieldIndex, true);
            }
        }
    }

    /// <summary>
    /// Steps the active depot around a ring of six, e.g. next from 5 gives 0 and previous from 0
    /// gives 5. In take-tile mode under a TakeTile bonus, depots without an allowed colour are
    /// skipped. In take-goods mode, empty depots are skipped. Any other mode shows nothing.
    /// </summary>
    public void ChangeDepot(bool next)
    {
        // This tutorial branch lets one forward step through without AllowDepotAction.
        if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 11 && next && ActiveDepotIndex == 0)
        {
        }
        else if (!MainGameScreenManager._.AllowDepotAction)
        {
            return;
        }

        int new_index = ActiveDepotIndex;

        if (next)
        {
            new_index++;
            if (new_index == 6)
            {
                new_index = 0;
            }
        }
        else
        {
            new_index--;

            if (new_index < 0)
            {
                new_index = 5;
            }
        }

        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

        if (interactionState == InteractionState.TakeTile)
        {
            if (bonusInteraction == BonusAction.TakeTile)
            {
                // A depot counts as available when its HasColor flag is set for any colour in
                // AllowedColors.
                List<int> availableDepots = new List<int>();

                for (int i = 0; i < 6; i++)
                {
                    bool colorFound = false;
                    for(int j = 0; j < InteractionScreenManager._.AllowedColors.Count; j++)
                    {
                        if(game.TileDepots[i].HasColor[(int)InteractionScreenManager._.AllowedColors[j]])
                        {
                            colorFound = true;
                        }
                    }

                    if(colorFound)
                    {
                        availableDepots.Add(i);
                    }
                }

                // The search goes on in the same direction and wraps, e.g. going next from 2 to 3
                // with only depot 0 available tries 4, 5, then 6-6=0 and stops there; if nothing
                // is found, the unmodified index is shown.
                if (!availableDepots.Contains(new_index))
                {
                    for (int i = 1; i < 6; i++)
                    {
                        int index = next ? new_index + i : new_index - i;

                        if (index > 5)
                        {
                            index -= 6;
                        }

                        if (index < 0)
                        {
                            index += 6;
                        }

                        if (availableDepots.Contains(index))
                        {
                            new_index = index;
                            break;
                        }
                    }
                }
            }
            ShowTakeTile(new_index, -1, false, selectedPlayerTileStorageIndex);
        }
        else if(interactionState == InteractionState.TakeGoods)
        {
            // Per-depot totals over the six columns of GoodsDepots; a depot is offered when its
            // total is above zero and, with LimitedDepot set, it is next to that depot on the
            // ring.
            int[] goodsAmountPerDepot = new int[6];

            List<int> availableDepots = new List<int>();

            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    goodsAmountPerDepot[i] += game.GoodsDepots[i, j];
                }

                if (goodsAmountPerDepot[i] > 0)
                {
                    if (LimitedDepot != -1)
                    {
                        if (LimitedDepot == 0)
                        {
                            if (i == 1 || i == 5)
                            {
                                availableDepots.Add(i);
                            }
                        }
                        else if (LimitedDepot == 5)
                        {
                            if (i == 0 || i == 4)
                            {
                                availableDepots.Add(i);
                            }
                        }
                        else if(Mathf.Abs(i - LimitedDepot) == 1)
                        {
                            availableDepots.Add(i);
                        }
                    }
                    else
                    {
                        availableDepots.Add(i);
                    }
                }
            }

            // The search runs only when the candidate depot holds no goods, and then takes the
            // next entry of availableDepots in the stepping direction.
            if (goodsAmountPerDepot[new_index] == 0)
            {
                for (int i = 1; i < 6; i++)
                {
                    int index = next ? new_index + i : new_index - i;

                    if (index > 5)
                    {
                        index -= 6;
                    }

                    if (index < 0)
                    {
                        index += 6;
                    }

                    if (availableDepots.Contains(index))
                    {
                        new_index = index;
                        break;
                    }
                }
            }
            ShowTakeGoods(new_index, -1);
        }
    }

    /// <summary>
    /// Re-renders take-tile with setDice true; SetupInteraction keeps the new flag because the mode
    /// stays TakeTile.
    /// </summary>
    public void ToggleBuyFromDepot()
    {
        BuyFromDepot = !BuyFromDepot;
        ShowTakeTile(ActiveDepotIndex, ActiveTileIndex, true, selectedPlayerTileStorageIndex);
    }


    /// <summary>
    /// Unlike the other Show* methods this one has no bonus or mode guard.
    /// </summary>
    public void ShowTakeGoods(int depotindex, int toIgnore = -1)
    {
        SetupInteraction(InteractionState.TakeGoods);
        HideDisplays();
        storageTweener.StartTransition("Enter");

        showInteraction = true;
        
        confirm = InteractionDisplay.ShowTakeGoods(depotindex, toIgnore);
    }

    /// <summary>
    /// Blocked under SellGoods and PlaceTile bonuses and in take-goods mode. A storage slot is
    /// picked and the strip enlarged only if the player has a free die, a Castle or TakeTile bonus,
    /// or CollectedKnowledge contains 6 with unused silverlings and at least 2 of them. Otherwise
    /// the strip folds and the slot pick stays as it was.
    /// </summary>
    public void ShowTakeTile(int depotindex, int tileindex, bool setDice, int playerstorageindex = -1)
    {
        if(bonusInteraction == BonusAction.SellGoods || bonusInteraction == BonusAction.PlaceTile || interactionState == InteractionState.TakeGoods)
        {
            return;
        }

        SetupInteraction(InteractionState.TakeTile);
        HideDisplays();

        if (MainGameScreenManager._.ActiveLocalPlayer.HasAvailableDice() || 
            bonusInteraction == BonusAction.Castle || 
            bonusInteraction == BonusAction.TakeTile || 
            (MainGameScreenManager._.ActiveLocalPlayer.CollectedKnowledge.Contains(6)
            && !MainGameScreenManager._.ActiveLocalPlayer.UsedSilverlings
            && MainGameScreenManager._.ActiveLocalPlayer.Silverlings >= 2))
        {
            // With no slot given, the first empty slot wins, e.g. [4,-1,-1] gives 1; when all are
            // full, as in [4,5,6], slot 0 is used.
            if (playerstorageindex == -1)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[i] == -1)
                    {
                        playerstorageindex = i;
                        break;
                    }
                }

                if (playerstorageindex == -1)
                {
                    playerstorageindex = 0;
                }
            }

            selectedPlayerTileStorageIndex = playerstorageindex;
            tileStorageSelector.SetActive(true);
            tileStorageSelector.transform.SetParent(tileStorages[selectedPlayerTileStorageIndex].transform);
            tileStorageSelector.transform.localPosition = new Vector3();

            storageTweener.StartTransition("Enlarge");
        }
        else
        {
            storageTweener.StartTransition("Enter");
        }

        showInteraction = true;

        confirm = InteractionDisplay.ShowTakeTile(depotindex, tileindex, setDice, playerstorageindex);
    }

    /// <summary>
    /// Dice that are not available are ignored. A picked die clears BuyFromDepot, so Confirm sends
    /// a take request that uses the die. The current mode is then re-rendered with setDice false so
    /// the choice stays; the worker, buy, take-goods and default modes are not re-rendered.
    /// </summary>
    public void ChangeDice(int index)
    {
        if (!MainGameScreenManager._.AllowDepotAction)
        {
            return;
        }

        if (!MainGameScreenManager._.ActiveLocalPlayer.DiceAvailable[index])
        {
            return;
        }
        else
        {
            ActiveDiceIndex = index;

            BuyFromDepot = false;

            InteractionDisplay.ChangeDice(index);
 
            switch (interactionState)
            {
                case InteractionState.TakeWorker:
                    break;
                case InteractionState.SellGoods:
                    ShowSellGoods(ActiveGoodIndex, false);   
                    break;
                case InteractionState.TakeTile:
                    ShowTakeTile(ActiveDepotIndex, ActiveTileIndex, false, selectedPlayerTileStorageIndex);
                    break;
                case InteractionState.PlaceTile:
                    ShowPlaceTile(selectedPlayerTileStorageIndex, selectedFieldIndex, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Each tutorial branch hides the tutorial and skips the AllowBuyAction check. After that,
    /// nothing is sent unless the last render set confirm. BlockInteraction is raised before the
    /// request goes out and is lowered again only on the early return for a missing field.
    /// </summary>
    public void Confirm()
    {
        if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 11 && ActiveDepotIndex == 1 && ActiveTileIndex == 2)
        {
            TutorialManager._.Hide();
        }
        else if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 15 && selectedFieldIndex == 17)
        {
            TutorialManager._.Hide();
        }
        else if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 18 && ActiveTileIndex == 3)
        {
            TutorialManager._.Hide();
        }
        else if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 22 && ActiveGoodIndex == 0)
        {
            TutorialManager._.Hide();
        }
        else if (MainGameScreenManager._.Tutorial == 0 && MainGameScreenManager._.TutorialStep == 25)
        {
            TutorialManager._.Hide();
        }
        else if (MainGameScreenManager._.Tutorial == 1 && (MainGameScreenManager._.TutorialStep == 11 || MainGameScreenManager._.TutorialStep == 12))
        {
            TutorialManager._.Hide();
        }
        else if(!MainGameScreenManager._.AllowBuyAction)
        {
            return;
        }

        if (!confirm)
        {
            return;
        }

        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        MainGameScreenManager._.BlockInteraction = true;

        if (bonusInteraction == BonusAction.Castle)
        {
            // Under a Castle bonus the request carries die index -1.
            ActiveDiceIndex = -1;
        }

        switch (interactionState)
        {
            case InteractionState.TakeWorker:
                MessageManager._.RequestTakeWorker(MainGameScreenManager._.ActiveLocalPlayer.Id, ActiveDiceIndex);
                break;
            case InteractionState.SellGoods:

                if (bonusInteraction == BonusAction.SellGoods)
                {
                    MessageManager._.RequestCompleteInteger(MainGameScreenManager._.ActiveLocalPlayer.Id, ActiveGoodIndex);
                }
                else
                {
                    MessageManager._.RequestSellGoods(MainGameScreenManager._.ActiveLocalPlayer.Id, ActiveDiceIndex, ActiveGoodIndex);
                }
                break;
            case InteractionState.TakeTile:
                if (bonusInteraction == BonusAction.TakeTile)
                {
                    // List order is depot index, tile id, storage slot, tile position in the
                    // depot.
                    MessageManager._.RequestCompleteIntegerList(MainGameScreenManager._.ActiveLocalPlayer.Id, new List<int>() { ActiveDepotIndex, game.TileDepots[ActiveDepotIndex].TileIDs[ActiveTileIndex], selectedPlayerTileStorageIndex, ActiveTileIndex});
                }
                else if (BuyFromDepot)
                {
                    MessageManager._.RequestBuyTile(MainGameScreenManager._.ActiveLocalPlayer.Id, game.TileDepots[ActiveDepotIndex].TileIDs[ActiveTileIndex], selectedPlayerTileStorageIndex, ActiveDepotIndex, ActiveTileIndex);
                }
                else
                {
                    MessageManager._.RequestTakeTile(MainGameScreenManager._.ActiveLocalPlayer.Id, ActiveDiceIndex, ActiveDepotIndex, game.TileDepots[ActiveDepotIndex].TileIDs[ActiveTileIndex], selectedPlayerTileStorageIndex, ActiveTileIndex);
                }
                break;
            case InteractionState.BuyTile:
                MessageManager._.RequestBuyTile(MainGameScreenManager._.ActiveLocalPlayer.Id, game.CentralDepot.TileIDs[ActiveTileIndex], selectedPlayerTileStorageIndex, -1, ActiveTileIndex);
                break;
            case InteractionState.PlaceTile:
                // Placement without a field leaves the panel open and returns without Hide.
                if (selectedFieldIndex == -1)
                {
                    Db.LogWarning("FIELD WAS -1");
                    MainGameScreenManager._.BlockInteraction = false;
                    return;
                }
                if (bonusInteraction == BonusAction.PlaceTile)
                {
                    Db.LogWarning("Place Tile Bonus:  Storage (" + selectedPlayerTileStorageIndex + "), Field (" + selectedFieldIndex + ")");
                    MessageManager._.RequestCompleteIntegerList(MainGameScreenManager._.ActiveLocalPlayer.Id, new List<int>() { selectedPlayerTileStorageIndex, selectedFieldIndex });
                }
                else
                {
                    Db.LogWarning("Place Tile: Dice (" + ActiveDiceIndex + "), Storage (" + selectedPlayerTileStorageIndex + "), Field (" + selectedFieldIndex + ")");
                    MessageManager._.RequestPlaceTile(MainGameScreenManager._.ActiveLocalPlayer.Id, ActiveDiceIndex, selectedPlayerTileStorageIndex, selectedFieldIndex);
                }
                break;
            case InteractionState.TakeGoods:
                MessageManager._.RequestCompleteInteger(MainGameScreenManager._.ActiveLocalPlayer.Id, ActiveDepotIndex);
                break;
        }

        // Common tail for every sent request: sound, clear bonus depot highlights, full reset
        // through Hide, hide the map marker.
        SoundManager.Instance.Play("SendAction");

        DepotsManager._.HighlightBonus(new List<int>());
        Hide();

        MapGenerator._.HideMapMarker();
    }

    public void IgnoreGoods(int amountToIgnore)
    {
        // Sends the list as it stands in GoodsToIgnore.
        MessageManager._.RequestCompleteIntegerList(MainGameScreenManager._.ActiveLocalPlayer.Id, GoodsToIgnore);
    }

    /// <summary>
    /// Builds the set of fields the tile may go on. With no slot it is every reachable field. With
    /// a slot, only reachable fields of the tile's colour count, and under the building rule each
    /// region is checked once and cached in validRegiond or invalidRegions. confirm is true only
    /// when a slot and a valid field are chosen and the worker cost is met.
    /// </summary>
    public void ShowPlaceTile(int playerstorageindex, int fieldIndex, bool setDice)
    {
        // Blocked under TakeTile and SellGoods bonuses and in take-goods mode; without a free die
        // or a Castle or PlaceTile bonus, the call only folds the strip and clears confirm.
        if(bonusInteraction == BonusAction.TakeTile || bonusInteraction == BonusAction.SellGoods || interactionState == InteractionState.TakeGoods)
        {
            return;
        }

        SetupInteraction(InteractionState.PlaceTile);
        HideDisplays();
        DepotsManager._.HighlightDepot(-1);
        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;

        if (MainGameScreenManager._.ActiveLocalPlayer.HasAvailableDice() || bonusInteraction == BonusAction.Castle || bonusInteraction == BonusAction.PlaceTile)
        {
            List<int> reachable = MainGameScreenManager._.ActiveLocalPlayer.Map.ReachableFieldIds;
            List<int> validFields = new List<int>();

            if (playerstorageindex == -1)
            {
                // With -1 the stored slot pick is not touched, so a previous pick still counts in
                // the check below.
                validFields.AddRange(reachable);
            }
            else
            {
                int tileid = MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[playerstorageindex];
                FieldColor tileColor = game.AllTiles[tileid].Color;

                List<int> validRegiond = new List<int>();
                List<int> invalidRegions = new List<int>();
                for (int i = 0; i < reachable.Count; i++)
                {
                    if (MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[reachable[i]].FieldColor == tileColor)
                    {
                        if (tileColor == FieldColor.Building && !MainGameScreenManager._.ActiveLocalPlayer.CollectedKnowledge.Contains(1))
                        {
                            int regionid = MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[reachable[i]].RegionId;

                            if (validRegiond.Contains(regionid))
                            {
                                validFields.Add(reachable[i]);
                            }
                            else if (invalidRegions.Contains(regionid))
                            {
                                continue;
                            }
                            else
                            {
                                Region region = MainGameScreenManager._.ActiveLocalPlayer.Map.Regions[regionid];

                                bool buildingAllowed = true;
                                for (int j = 0; j < region.FieldIds.Count; j++)
                                {
                                    if (MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[region.FieldIds[j]].TileId == tileid
                                        || MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[region.FieldIds[j]].TileId == (tileid < 14 ? tileid + 8 : tileid - 8))
                                    {
                                        buildingAllowed = false;
                                    }
                                }

                                if (buildingAllowed)
                                {
                                    validFields.Add(reachable[i]);
                                    validRegiond.Add(regionid);
                                }
                                else
                                {
                                    invalidRegions.Add(regionid);
                                }
                            }
                        }
                        else
                        {
                            validFields.Add(reachable[i]);
                        }
                    }
                }

                selectedPlayerTileStorageIndex = playerstorageindex;
                tileStorageSelector.SetActive(true);
                tileStorageSelector.transform.SetParent(tileStorages[selectedPlayerTileStorageIndex].transform);
                tileStorageSelector.transform.localPosition = new Vector3();
            }

            // A field the tile may not go on is dropped to -1, so the map shows valid fields with
            // none chosen.
            if (!validFields.Contains(fieldIndex))
            {
                fieldIndex = -1;
            }

            selectedFieldIndex = fieldIndex;

            //show worker req and shit
            bool enoughWorkers = false;

            int dieNumber = -1;

            if (selectedPlayerTileStorageIndex != -1 && selectedFieldIndex != -1 && validFields.Contains(selectedFieldIndex))
            {
                if (MainGameScreenManager._.ActiveLocalPlayer.HasAvailableDice() || bonusInteraction == BonusAction.Castle || bonusInteraction == BonusAction.PlaceTile)
                {
                    Field field = MainGameScreenManager._.ActiveLocalPlayer.Map.Fields[selectedFieldIndex];

                    MapGenerator._.ActivateFields(validFields, fieldIndex);

                    dieNumber = field.DieNumber;

                    // setDice moves the die selection to the next available die matching the
                    // field's die number.
                    if (setDice)
                    {
                        InteractionDisplay.SetDiceToNextAvailable(field.DieNumber);
                    }

                    // Bonus placements cost no workers; otherwise the cost comes from the active
                    // die, the field's die number and colour, and the player, and confirm needs at
                    // least that many workers.
                    if (bonusInteraction == BonusAction.Castle || bonusInteraction == BonusAction.PlaceTile)
                    {
                        InteractionDisplay.SetWorkerDisplay(0);
                        enoughWorkers = true;
                    }
                    else
                    {
                        int workerreq = GameComponentController.GetPlaceWorkerTileReq(MainGameScreenManager._.ActiveLocalPlayer.Dice[ActiveDiceIndex], field.DieNumber, field.FieldColor, MainGameScreenManager._.ActiveLocalPlayer);

                        InteractionDisplay.SetWorkerDisplay(workerreq);
                        enoughWorkers = MainGameScreenManager._.ActiveLocalPlayer.Workers >= workerreq;
                    }
                }
                else
                {
                    MapGenerator._.ActivateFields(validFields, fieldIndex);
                }
            }
            else
            {
                MapGenerator._.ActivateFields(validFields, fieldIndex);
            }

            showInteraction = true;

            confirm = enoughWorkers;

            InteractionDisplay.ShowPlaceTile(enoughWorkers, dieNumber, setDice);

            storageTweener.StartTransition("Enlarge");
        }
        else
        {
            confirm = false;

            storageTweener.StartTransition("Enter");
        }
    }

    /// <summary>
    /// Only in a normal turn and while silverlings are unused. More than one silverling (2 or more)
    /// enables slot picking with the same first-empty, then slot 0, rule as ShowTakeTile; otherwise
    /// the strip folds.
    /// </summary>
    public void ShowBuyTile(int tileindex, int playerstorageindex)
    {
        if(bonusInteraction != BonusAction.None || MainGameScreenManager._.ActiveLocalPlayer.UsedSilverlings)
        {
            return;
        }

        SetupInteraction(InteractionState.BuyTile);
        HideDisplays();

        if (MainGameScreenManager._.ActiveLocalPlayer.Silverlings > 1 && !MainGameScreenManager._.ActiveLocalPlayer.UsedSilverlings)
        {
            if (playerstorageindex == -1)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (MainGameScreenManager._.ActiveLocalPlayer.TileIDsStorage[i] == -1)
                    {
                        playerstorageindex = i;
                        break;
                    }
                }

                if (playerstorageindex == -1)
                {
                    playerstorageindex = 0;
                }
            }

            selectedPlayerTileStorageIndex = playerstorageindex;
            tileStorageSelector.SetActive(true);
            tileStorageSelector.transform.SetParent(tileStorages[selectedPlayerTileStorageIndex].transform);
            tileStorageSelector.transform.localPosition = new Vector3();

            storageTweener.StartTransition("Enlarge");
        }
        else
        {
            storageTweener.StartTransition("Enter");
        }

        showInteraction = true;

        confirm = InteractionDisplay.ShowBuyTile(tileindex, playerstorageindex);
    }

    /// <summary>
    /// True when the pending round action is IncreaseWorkers; used only to choose the "C2A_Free"
    /// default text.
    /// </summary>
    private bool IsCastleAction()
    {
        if(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.RoundDescription.ActionToComplete == null)
        {
            return false;
        }

        return GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.RoundDescription.ActionToComplete.Type == ActionType.IncreaseWorkers;
    }

    /// <summary>
    /// The slide sound plays only on a real mode change. BuyFromDepot survives only in take-tile
    /// mode. Each highlight tweens to 335 when it matches the new mode and to 359 otherwise. The
    /// map banner shows only for placement.
    /// </summary>
    private void SetupInteraction(InteractionState state)
    {
        if(interactionState != state)
        {
            SoundManager.Instance.Play("SlideOpenPlayerUI");
        }

        interactionState = state;

        if (state != InteractionState.TakeTile)
        {
            BuyFromDepot = false;
        }

        Go.to(TakeTileHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(state == InteractionState.TakeTile ? Vector3.right * 335.0f : Vector3.right * 359.0f));
        Go.to(PlaceTileHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(state == InteractionState.PlaceTile ? Vector3.right * 335.0f : Vector3.right * 359.0f));
        Go.to(TakeWorkerHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(state == InteractionState.TakeWorker ? Vector3.right * 335.0f : Vector3.right * 359.0f));
        Go.to(SellGoodsHighlight, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().localEulerAngles(state == InteractionState.SellGoods ? Vector3.right * 335.0f : Vector3.right * 359.0f));

        MapGenerator._.ShowBanner(state == InteractionState.PlaceTile);

        switch (state)
        {
            case InteractionState.BuyTile:
                CallToActionController._.SetCallToAction("C2A_BuyTile");
                break;
            case InteractionState.Default:
                // In default mode the text depends on turn: "C2A_Wait" when the current player is
                // not the local active one, else "C2A_Free" for a pending IncreaseWorkers action
                // and "C2A_Choose" otherwise.
                CallToActionController._.SetCallToAction(GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data.CurrentPlayer == MainGameScreenManager._.ActivePlayer.Id ? (IsCastleAction() ? "C2A_Free" : "C2A_Choose") : "C2A_Wait");
                break;
            case InteractionState.PlaceTile:
                CallToActionController._.SetCallToAction("C2A_PlaceTile");
                break;
            case InteractionState.SellGoods:
                CallToActionController._.SetCallToAction("C2A_SellGoods");
                break;
            case InteractionState.TakeGoods:
                CallToActionController._.SetCallToAction("C2A_TakeGoods");
                break;
            case InteractionState.TakeTile:
                CallToActionController._.SetCallToAction(BuyFromDepot ? "C2A_BuyTile" : "C2A_TakeTile");
                break;
            case InteractionState.TakeWorker:
                CallToActionController._.SetCallToAction("C2A_TakeWorker");
                break;
        }
    }

    /// <summary>
    /// Stores the bonus and colours, clears buying from a depot, and passes both on to the current
    /// layout; the mode is not changed here.
    /// </summary>
    public void SetupBonusAction(BonusAction action, List<FieldColor> colors = null)
    {
        bonusInteraction = action;
        AllowedColors = colors;
        BuyFromDepot = false;
        InteractionDisplay.SetupBonusAction(action, colors);
    }

    /// <summary>
    /// Picks a click sound by tile colour, and by building or animal type for those colours; a
    /// colour or type not listed plays nothing.
    /// </summary>
    public void PlayTileSound(int tileId)
    {
        Game game = GameHolderBase<Game, Player, Statistics>._.GetCurrentGameData().Data;
        Tile tile = game.AllTiles[tileId];

        switch(tile.Color)
        {
            case FieldColor.Castle:
                SoundManager.Instance.Play("TileCastleClick");
                break;
            case FieldColor.Building:
                switch(tile.BuildingType)
                {
                    case BuildingType.Bank:
                        SoundManager.Instance.Play("TileBankClick");
                        break;
                    case BuildingType.BoardingHouse:
                        SoundManager.Instance.Play("TileBoardingHouseClick");
                        break;
                    case BuildingType.Carpenter:
                        SoundManager.Instance.Play("TileCarpenterClick");
                        break;
                    case BuildingType.Church:
                        SoundManager.Instance.Play("TileChurchClick");
                        break;
                    case BuildingType.CityHall:
                        SoundManager.Instance.Play("TileCityHallClick");
                        break;
                    case BuildingType.Market:
                        SoundManager.Instance.Play("TileMarketClick");
                        break;
                    case BuildingType.Warehouse:
                        SoundManager.Instance.Play("TileWarehouseClick");
                        break;
                    case BuildingType.Tower:
                        SoundManager.Instance.Play("TileTowerClick");
                        break;
                }
                break;
            case FieldColor.Knowledge:
                SoundManager.Instance.Play("TileKnowledgeClick");
                break;
            case FieldColor.Mine:
                SoundManager.Instance.Play("TileMineClick");
                break;
            case FieldColor.Pasture:
                switch(tile.AnimalType)
                {
                    case AnimalType.Chicken:
                        SoundManager.Instance.Play("TileAnimalChickenClick");
                        break;
                    case AnimalType.Cow:
                        SoundManager.Instance.Play("TileAnimalCowClick");
                        break;
                    case AnimalType.Pig:
                        SoundManager.Instance.Play("TileAnimalPigClick");
                        break;
                    case AnimalType.Sheep:
                        SoundManager.Instance.Play("TileAnimalSheepClick");
                        break;
                }
                break;
            case FieldColor.Ship:
                SoundManager.Instance.Play("TileShipClick");
                break;
        }
    }

    /// <summary>
    /// Both getters delegate to whichever layout InteractionDisplay picks at call time.
    /// </summary>
    public Transform GetDiceSelector()
    {
        return InteractionDisplay.GetDiceSelector();
    }

    public TakeTilesDisplay GetTakeTiles()
    {
        return InteractionDisplay.GetTakeTiles();
    }

    /// <summary>
    /// Pulses the highlight for a mode together with the parts the player must touch for it;
    /// BuyTile and TakeGoods have no pulse.
    /// </summary>
    public void PulseAction(InteractionState action)
    {
        switch(action)
        {
            case InteractionState.PlaceTile:
                TutorialManager._.Pulse(new List<Transform>() { PlaceTileHighlight, storageTweener.transform.GetChild(0) });
                break;
            case InteractionState.SellGoods:
                TutorialManager._.Pulse(new List<Transform>() { SellGoodsHighlight, PlayerMarketManager._.transform.GetChild(0) });
                break;
            case InteractionState.TakeTile:
                TutorialManager._.Pulse(new List<Transform>() { TakeTileHighlight, DepotsManager._.GetDepot(0).transform, storageTweener.transform.GetChild(0) });
                break;
            case InteractionState.TakeWorker:
                TutorialManager._.Pulse(new List<Transform>() { TakeWorkerHighlight });
                break;
            case InteractionState.Default:
                TutorialManager._.Pulse(new List<Transform>() { PlaceTileHighlight, SellGoodsHighlight, TakeTileHighlight, TakeWorkerHighlight });
                break;
        }
    }

    /// <summary>
    /// Pulses the glossary button together with the first child of the storage strip.
    /// </summary>
    public void PulseGlossar()
    {
        TutorialManager._.Pulse(new List<Transform>() { GlossarButton, storageTweener.transform.GetChild(0) }); 
    }
}
