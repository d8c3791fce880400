/*
 * Drives the on-screen view of one tile depot from the game state: up to four tile slots, one per
 * player, and a row of up to six trade-good icons with counts. Init and UpdateData lay the view
 * out without animation. ClearDepot, FillDepot, TakeTile, AddTradeGood and RemoveTradeGoods
 * animate changes with Go tweens and return a Promise that Run.After resolves once the timed
 * animation should be over, so callers can chain steps. FillDepot or UpdateData must run before
 * TakeTile, because they fill the stored depot copy and the view lists that TakeTile reads. After
 * UpdateData regroups them, Slots and Tiles are indexed by view position while depot data uses
 * logical slot numbers, and ViewToSlot links the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

using Promises;
using ddNet.Logic.BVB.Model;

public class DepotComponent : MonoBehaviour
{
    /// <summary>
    /// One RectTransform per player slot, and loops address entries 0 to 3. The Image on each slot
    /// is its background, enabled only while the slot shows a real tile.
    /// </summary>
    [SerializeField]
    RectTransform TileContainer;
    [SerializeField]
    RectTransform[] Slots;
    /// <summary>
    /// Tiles holds the resting sprite of each slot. AnimTiles is an overlay used during animations
    /// and kept at alpha 0 otherwise, so the resting sprite can be swapped underneath it.
    /// </summary>
    [SerializeField]
    Image[] Tiles;
    [SerializeField]
    Image[] AnimTiles;
    /// <summary>
    /// Indexed by trade-good type 0 to 5, matching the tradeGoods counts; a count of 1 shows no
    /// number.
    /// </summary>
    [SerializeField]
    Image[] TradeGoods;
    [SerializeField]
    Text[] TradeGoodCount;

    /// <summary>
    /// Position of this depot in game.TileDepots, also used to pick depleted sprites and to gate
    /// tutorial clicks.
    /// </summary>
    [SerializeField]
    int Index;

    /// <summary>
    /// Shown by setting alpha to 1 or 0; SetHighlight keeps the two from being on together.
    /// </summary>
    [SerializeField]
    CanvasGroup Highlight;
    [SerializeField]
    CanvasGroup GoodHighlight;

    /// <summary>
    /// View-order lists built by FillDepot and UpdateData. TileIds holds the tile shown at each
    /// view position, or -1 when depleted, and ViewToSlot holds the logical depot slot behind it.
    /// TakeTile matches a taken tile on both values.
    /// </summary>
    List<int> TileIds;
    List<int> ViewToSlot;

    /// <summary>
    /// Copy of this depot's TileIDs from the last fill or update, indexed by logical slot; TakeTile
    /// reads it to find depleted slots.
    /// </summary>
    int[] storedDepot;
    /// <summary>
    /// Units of each of the six trade-good types shown beside the depot; UpdateData may make it
    /// share the caller's array.
    /// </summary>
    int[] tradeGoods;

    /// <summary>
    /// Resets the view to one depleted, empty slot per player, laid out for that player count, with
    /// no trade goods and the container at its origin. Because tradeGoods restarts at zero, the
    /// next AddTradeGood treats every type as new.
    /// </summary>
    public void Init()
    {
        SetHighlight(false);
        SetBonusHighlight(false);

        Game game = GameHolder.Instance.GetCurrentGameData().Data;
        List<Vector3> tileSlotSizes = GetTileSlotSize(game.Players.Count);
        // Four slots at most; slots past the player count are hidden rather than laid out.
        for (int i = 0; i < 4; i++)
        {
            if (i >= game.Players.Count)
            {
                Slots[i].gameObject.SetActive(false);
            }
            else
            {
                Slots[i].gameObject.SetActive(true);
                AnimTiles[i].GetComponent<CanvasGroup>().alpha = 0;

                Tiles[i].sprite = GetDepletedSprite(game, Index, i);
                Slots[i].anchoredPosition = new Vector2(tileSlotSizes[i].x, tileSlotSizes[i].y);
                Slots[i].localScale = Vector3.one * tileSlotSizes[i].z;

                Slots[i].GetComponent<Image>().enabled = false;
            }
        }

        for (int i = 0; i < TradeGoods.Length; i++)
        {
            TradeGoods[i].gameObject.SetActive(false);
        }

        TileContainer.anchoredPosition = Vector2.zero;
        tradeGoods = new int[6];
    }

    /// <summary>
    /// Each slot still showing a non-depleted sprite hands it to its overlay and switches to the
    /// depleted sprite at once, while the overlay grows to double size and fades out. The promise
    /// resolves after half GUIMovementDuration, the length of those tweens, whether or not any slot
    /// animated.
    /// </summary>
    public Promise ClearDepot()
    {
        Deferred def = new Deferred();

        Game game = GameHolder.Instance.GetCurrentGameData().Data;

        List<Vector3> tileSlotSizes = GetTileSlotSize(game.Players.Count);
        float animDuration = ParameterHolder.Instance.GUIMovementDuration * 0.5f;

        for (int i = 0; i < 4; i++)
        {
            if (i >= game.Players.Count)
            {
                Slots[i].gameObject.SetActive(false);
            }
            else
            {
                Slots[i].gameObject.SetActive(true);
                // Sprites are compared by reference, so a slot already showing its depleted sprite
                // plays no animation.
                if (Tiles[i].sprite == GetDepletedSprite(game, Index, i))
                    continue;
                
                // The completion callback runs after the loop has moved on, so it needs its own
                // copy of the shared loop variable.
                int slotId = i;
                AnimTiles[i].sprite = Tiles[i].sprite;
                AnimTiles[i].GetComponent<CanvasGroup>().alpha = 1;
                AnimTiles[i].transform.localScale = Vector3.one;
                Tiles[i].sprite = GetDepletedSprite(game, Index, i);

                Go.to(AnimTiles[slotId].transform, animDuration, new GoTweenConfig().scale(2f).setEaseType(GoEaseType.CubicInOut));
                Go.to(AnimTiles[slotId].GetComponent<CanvasGroup>(), animDuration, new GoTweenConfig().floatProp("alpha", 0.00f).setEaseType(GoEaseType.CubicInOut)
                    .onComplete(a => { Slots[slotId].GetComponent<Image>().enabled = false; }));
            }
        }

        Run.After(animDuration, () => { def.Resolve(); });

        return def.Promise();
    }

    /// <summary>
    /// Copies the depot's tile ids, rebuilds the view lists in plain slot order and schedules one
    /// drop-in animation per non-empty slot, one after another. Each tile waits for the running
    /// delay, which grows by 0.6 of GUIMovementDuration per tile, so the caller gets back the time
    /// the last tile lands. Example: with a duration of 1, a start delay of 0 and tiles 5, -1, 7
    /// for three players, slot 0 starts at 0, slot 2 at 0.6, and the promise resolves at 1.2.
    /// </summary>
    public Promise FillDepot(ref float delay)
    {
        Deferred def = new Deferred();

        Game game = GameHolder.Instance.GetCurrentGameData().Data;
        TileIds = new List<int>();
        ViewToSlot = new List<int>();

        // An element copy, so later changes to the model's array do not alter what TakeTile
        // compares against.
        storedDepot = new int[game.TileDepots[Index].TileIDs.Length];
        for (int i = 0; i < game.TileDepots[Index].TileIDs.Length; i++)
        {
            storedDepot[i] = game.TileDepots[Index].TileIDs[i];
        }

        TileDepot tileDepot = game.TileDepots[Index];

        for (int i = 0; i < 4; i++)
        {
            if (i >= game.Players.Count)
                continue;

            int slotId = i;
            float animDuration = ParameterHolder.Instance.GUIMovementDuration * 0.6f;

            TileIds.Add(tileDepot.TileIDs[i]);
            ViewToSlot.Add(i);

            if (tileDepot.TileIDs[i] != -1)
            {
                // The delay is read now, while scheduling, but the tile id is read from tileDepot
                // only when the callback runs.
                Run.After(delay, () =>
                {
                    AnimTiles[slotId].sprite = Prefabholder.Instance.Tiles2D[tileDepot.TileIDs[slotId]];
                    AnimTiles[slotId].transform.localScale = Vector3.one * 2;
                    AnimTiles[slotId].GetComponent<CanvasGroup>().alpha = 0;

                    SoundManager.Instance.Play("TilePlace");
                    Go.to(AnimTiles[slotId].transform, animDuration, new GoTweenConfig().scale(1f).setEaseType(GoEaseType.CubicInOut));
                    Go.to(AnimTiles[slotId].GetComponent<CanvasGroup>(), animDuration, new GoTweenConfig().floatProp("alpha", 1.00f).setEaseType(GoEaseType.CubicInOut)
                        .onComplete(a =>
                        {
                            //On Complete
                            Tiles[slotId].sprite = Prefabholder.Instance.Tiles2D[tileDepot.TileIDs[slotId]];
                            // The real tile now holds the sprite, so the overlay is hidden again
                            // and free for the next animation.
                            AnimTiles[slotId].GetComponent<CanvasGroup>().alpha = 0;
                            Slots[slotId].GetComponent<Image>().enabled = true;
                        }));
                });

                // Only non-empty slots add time, so empty slots neither animate nor delay the next
                // tile.
                delay += animDuration;
            }
        }

        Run.After(delay, () => { def.Resolve(); });

        return def.Promise();
    }

    /// <summary>
    /// Animates tile TileId leaving logical slot SlotId, then regroups the slots with depleted ones
    /// first, as UpdateData lays them out. It reads storedDepot and the view lists but changes
    /// neither. The promise resolves once the removal tweens, the optional slide and the regroup
    /// tween have all had time to finish.
    /// </summary>
    public Promise TakeTile(int TileId, int SlotId)
    {
        Deferred def = new Deferred();

        SetHighlight(false);

        Game game = GameHolder.Instance.GetCurrentGameData().Data;

        List<int> depletedIds = new List<int>();
        List<int> activeIds = new List<int>();

        List<int> depleteSlots = new List<int>();

        int taken = 0;
        bool animate = false;

        // counter numbers, in slot order, the slots that are depleted once this take is done.
        // depleteSlots gathers the positions of slots that were already depleted, and slot holds
        // the position of the taken one.
        int counter = 0;
        int slot = 0;
        for (int i = 0; i < 4; i++)
        {
            if (i >= game.Players.Count)
                continue;

            if (storedDepot[i] == TileId && SlotId == i)
            {
                taken = i;
                slot = counter;
                counter++;
            }
            else if (storedDepot[i] == -1)
            {
                depleteSlots.Add(counter);
                counter++;
            }

            // The taken view entry joins the depleted group. animate is set when an active tile
            // comes before it in view order, which makes the slot drop before the regroup.
            if (TileIds[i] == TileId && ViewToSlot[i] == SlotId)
            {
                animate = activeIds.Count != 0;
                depletedIds.Add(i);
            }
            else
            {
                if (TileIds[i] != -1)
                    activeIds.Add(i);
                else
                    depletedIds.Add(i);
            }
        }

        // The taken slot's position is appended after those of already depleted slots; the regroup
        // loop pairs depletedIds and depleteSlots by index.
        depleteSlots.Add(slot);

        float totalDuration = 0;
        float animDuration = ParameterHolder.Instance.GUIMovementDuration * 0.5f;

        for (int i = 0; i < TileIds.Count; i++)
        {
            if (TileIds[i] == TileId && ViewToSlot[i] == SlotId)
            {
                AnimTiles[i].sprite = Prefabholder.Instance.Tiles2D[TileId];
                AnimTiles[i].GetComponent<CanvasGroup>().alpha = 1;
                AnimTiles[i].transform.localScale = Vector3.one;
                // The depleted sprite is chosen for the logical slot that held the tile, while the
                // image written sits at view position i.
                Tiles[i].sprite = GetDepletedSprite(game, Index, taken);

                RectTransform slotRef = Slots[i];
                Go.to(AnimTiles[i].transform, animDuration, new GoTweenConfig().scale(2f).setEaseType(GoEaseType.CubicInOut));
                Go.to(AnimTiles[i].GetComponent<CanvasGroup>(), animDuration, new GoTweenConfig().floatProp("alpha", 0.00f).setEaseType(GoEaseType.CubicInOut)
                    .onComplete(a =>
                    {
                        slotRef.GetComponent<Image>().enabled = false;
                        if (animate)
                        {
                            // Drops the emptied slot 60 units below where it stands before the
                            // regroup tween moves it to its new place.
                            Go.to(slotRef, animDuration, new GoTweenConfig().vector2Prop("anchoredPosition", slotRef.anchoredPosition + Vector2.up * -60).setEaseType(GoEaseType.CubicInOut));
                        }
                    }));

                // Example: when the taken tile follows an active one, the wait is two
                // half-durations, and the resolve comes one half-duration later, when the regroup
                // tweens end.
                totalDuration += animDuration;
                if (animate) totalDuration += animDuration;
            }
        }

        // Sized for every player slot, since the two lists together hold each view entry once.
        List<Vector3> slotPos = GetTileSlotSize(activeIds.Count + depletedIds.Count);
        // Depleted views move to their recorded positions and active views take the positions
        // after them, with sibling order set to match. Example: three players showing tiles 4, 7,
        // 9 in plain order, with tile 7 taken from slot 1, give depleteSlots [0], depletedIds [1]
        // and activeIds [0, 2]. Slot 1 moves to position 0, and slots 0 and 2 move to positions 1
        // and 2.
        Run.After(totalDuration, () =>
        {
            int position = 0;

            if (depletedIds.Count > 0)
            {
                for (int i = 0; i < depletedIds.Count; i++)
                {
                    Slots[depletedIds[i]].SetSiblingIndex(depleteSlots[position]);
                    Go.to(Slots[depletedIds[i]], ParameterHolder.Instance.GUIMovementDuration * 0.5f,
                        new GoTweenConfig().vector2Prop("anchoredPosition", new Vector2(slotPos[depleteSlots[position]].x, slotPos[depleteSlots[position]].y)));

                    position++;
                }
            }

            if (activeIds.Count > 0)
            {
                for (int i = 0; i < activeIds.Count; i++)
                {
                    Slots[activeIds[i]].SetSiblingIndex(position);
                    Go.to(Slots[activeIds[i]], ParameterHolder.Instance.GUIMovementDuration * 0.5f,
                        new GoTweenConfig().vector2Prop("anchoredPosition", new Vector2(slotPos[position].x, slotPos[position].y)));

                    position++;
                }
            }
        });
        // The resolve waits one more half-duration, the length of the regroup tweens.
        totalDuration += animDuration;

        Run.After(totalDuration, () => { def.Resolve(); });

        return def.Promise();
    }

    /// <summary>
    /// Adds one good of type goodType and animates the icon row. The row is first laid out for the
    /// counts before the addition, with a new type placed at scale 0. Then, if the type is new,
    /// every present good tweens to the layout for the new set of types; otherwise only that icon
    /// punches and its count text rises. Example: counts [0,1,0,0,0,0] plus type 3 first put type 1
    /// at (-45, 0) at scale 1, then move it to (-50, -8) while type 3 grows from 0 to 0.88 at (-40,
    /// 8).
    /// </summary>
    public Promise AddTradeGood(int goodType)
    {
        Deferred def = new Deferred();

        List<Vector3> tilePos = GetTradeGoodSize(tradeGoods);

        int counter = 0;
        int count = 0;
        bool lastAdded = false;

        for (int i = 0; i < 6; i++)
        {
            if (tradeGoods[i] > 0)
            {
                TradeGoods[i].gameObject.SetActive(true);
                TradeGoods[i].sprite = Prefabholder.Instance.TradeGoods2D[i];
                TradeGoods[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(tilePos[counter].x, tilePos[counter].y);
                TradeGoods[i].GetComponent<RectTransform>().localScale = Vector3.one * tilePos[counter].z;
                TradeGoodCount[i].text = (tradeGoods[i] == 1) ? string.Empty : tradeGoods[i].ToString();

                count += tradeGoods[i];
                counter++;
            }
            else if(i == goodType)
            {
                lastAdded = true;
                TradeGoods[i].gameObject.SetActive(true);
                TradeGoods[i].sprite = Prefabholder.Instance.TradeGoods2D[i];
                TradeGoods[i].GetComponent<RectTransform>().localScale = Vector3.zero;
                TradeGoodCount[i].text = string.Empty;
            }
            else
            {
                TradeGoods[i].gameObject.SetActive(false);
            }
        }

        // With no goods shown before, the tile container slides 20 units right, the same offset
        // UpdateData uses whenever any goods exist.
        if (count == 0)
        {
            Go.to(TileContainer, ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("anchoredPosition", Vector2.right * 20));
        }

        tradeGoods[goodType]++;

        SoundManager.Instance.Play("TilePlace");

        if (lastAdded)
        {
            List<Vector3> relocateTilePos = GetTradeGoodSize(tradeGoods);

            counter = 0;
            for (int i = 0; i < 6; i++)
            {
                if (tradeGoods[i] > 0)
                {
                    if (i == goodType)
                    {
                        // The new icon is set straight to its target spot, so its tween only grows
                        // it from scale 0 instead of also moving it.
                        TradeGoods[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(relocateTilePos[counter].x, relocateTilePos[counter].y);
                    }

                    Go.to(TradeGoods[i].GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration * 0.5f,
                        new GoTweenConfig()
                        .vector2Prop("anchoredPosition", new Vector2(relocateTilePos[counter].x, relocateTilePos[counter].y))
                        .scale(relocateTilePos[counter].z)
                        .setEaseType(GoEaseType.BounceOut));



                    counter++;
                }
            }
        }
        else
        {
            Go.to(TradeGoods[goodType].GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1.2f).setEaseType(GoEaseType.Punch));
            // The type already had at least one unit, so the text now shows 2 or more.
            TradeGoodCount[goodType].text = tradeGoods[goodType].ToString();
        }

        Run.After(ParameterHolder.Instance.GUIMovementDuration * 0.5f, () =>
        {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Zeroes each type listed in addedGoods and shrinks its icon to scale 0. Remaining types are
    /// then re-laid for their new number, or, if nothing remains, the tile container slides back to
    /// its origin. Removed icons stay active at scale 0, with their old count text, until a later
    /// layout hides or resets them. The promise resolves after a full GUIMovementDuration, twice
    /// the tween length.
    /// </summary>
    public Promise RemoveTradeGoods(List<int> addedGoods)
    {
        Deferred def = new Deferred();

        int count = 0;

        for (int i = 0; i < 6; i++)
        {
            if (!addedGoods.Contains(i))
            {
                // count sums the units left, so any remaining good keeps the row and the container
                // offset.
                count += tradeGoods[i];
            }
            else
            {
                tradeGoods[i] = 0;
                Go.to(TradeGoods[i].GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration * 0.5f,
                    new GoTweenConfig()
                    .scale(0)
                    .setEaseType(GoEaseType.CubicOut));
            }
        }

        if(count > 0)
        {
            List<Vector3> tilePos = GetTradeGoodSize(tradeGoods);

            int counter = 0;
            for (int i = 0; i < 6; i++)
            {
                if (tradeGoods[i] > 0)
                {
                    Go.to(TradeGoods[i].GetComponent<RectTransform>(), ParameterHolder.Instance.GUIMovementDuration * 0.5f,
                        new GoTweenConfig()
                        .vector2Prop("anchoredPosition", new Vector2(tilePos[counter].x, tilePos[counter].y))
                        .scale(tilePos[counter].z)
                        .setEaseType(GoEaseType.BounceOut));

                    counter++;
                }
            }
        }
        else
        {
            Go.to(TileContainer, ParameterHolder.Instance.GUIMovementDuration * 0.5f, 
                        new GoTweenConfig()
                        .vector2Prop("anchoredPosition", Vector2.zero));
        }

        Run.After(ParameterHolder.Instance.GUIMovementDuration, () => { def.Resolve(); });

        return def.Promise();
    }

    /// <summary>
    /// Redraws the whole depot from game data without animation. When update is true, storedDepot
    /// is refreshed from depot depotId, and tradeGoods takes the goods array itself rather than a
    /// copy, so later AddTradeGood calls also change the caller's array. When update is false, the
    /// stored tiles stay as they were and goods is only drawn. Slots are regrouped with depleted
    /// ones first and active ones after, each in slot order, and the view lists record that order.
    /// </summary>
    public void UpdateData(Game game, int depotId, int[] goods, bool update = true)
    {
        TileIds = new List<int>();
        ViewToSlot = new List<int>();

        SetHighlight(false);
        SetBonusHighlight(false);

        if (update)
        {
            storedDepot = new int[game.TileDepots[depotId].TileIDs.Length];
            for (int i = 0; i < game.TileDepots[depotId].TileIDs.Length; i++)
            {
                storedDepot[i] = game.TileDepots[depotId].TileIDs[i];
            }

            tradeGoods = goods;
        }

        List<Vector3> tilePosGoods = GetTradeGoodSize(goods);
        // An empty layout list means no goods, so the tile container sits at its origin; otherwise
        // it shifts 20 units right.
        TileContainer.anchoredPosition = (tilePosGoods.Count == 0) ? Vector2.zero : Vector2.right * 20;

        int counter = 0;
        for (int i = 0; i < 6; i++)
        {
            if (goods[i] > 0)
            {
                TradeGoods[i].gameObject.SetActive(true);
                TradeGoods[i].sprite = Prefabholder.Instance.TradeGoods2D[i];
                TradeGoods[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(tilePosGoods[counter].x, tilePosGoods[counter].y);
                TradeGoods[i].GetComponent<RectTransform>().localScale = Vector3.one * tilePosGoods[counter].z;
                TradeGoodCount[i].text = (goods[i] == 1) ? string.Empty : goods[i].ToString();

                counter++;
            }
            else
            {
                TradeGoods[i].gameObject.SetActive(false);
            }
        }

        List<int> slotDepleted = new List<int>();
        List<int> slotActive = new List<int>();
        for (int i = 0; i < 4; i++)
        {
            if (i >= game.Players.Count)
            {
                Slots[i].gameObject.SetActive(false);
            }
            else if (storedDepot[i] != -1)
            {
                Slots[i].gameObject.SetActive(true);
                slotActive.Add(i);
            }
            else
            {
                Slots[i].gameObject.SetActive(true);
                slotDepleted.Add(i);
            }
        }

        // Example: three players with only slot 1 depleted give view order 1, 0, 2, so TileIds
        // becomes [-1, id0, id2] and ViewToSlot becomes [1, 0, 2].
        List<Vector3> tileSlotSizes = GetTileSlotSize(slotActive.Count + slotDepleted.Count);
        int count = 0;

        if (slotDepleted.Count > 0)
        {
            for (int i = 0; i < slotDepleted.Count; i++)
            {
                // Slots and Tiles are indexed by view position count, while the depleted sprite is
                // picked for the logical slot that entry stands for.
                Tiles[count].sprite = GetDepletedSprite(game, depotId, slotDepleted[i]);
                Slots[count].anchoredPosition = new Vector2(tileSlotSizes[count].x, tileSlotSizes[count].y);
                Slots[count].localScale = Vector3.one * tileSlotSizes[count].z;

                Slots[count].GetComponent<Image>().enabled = false;

                // Moving each slot to last place in turn leaves the sibling order equal to the
                // view order.
                Slots[count].SetAsLastSibling();
                count++;

                TileIds.Add(-1);
                ViewToSlot.Add(slotDepleted[i]);
            }
        }

        if (slotActive.Count > 0)
        {
            for (int i = 0; i < slotActive.Count; i++)
            {
                Tiles[count].sprite = Prefabholder.Instance.Tiles2D[storedDepot[slotActive[i]]];
                Slots[count].anchoredPosition = new Vector2(tileSlotSizes[count].x, tileSlotSizes[count].y);
                Slots[count].localScale = Vector3.one * tileSlotSizes[count].z;

                Slots[count].GetComponent<Image>().enabled = true;

                Slots[count].SetAsLastSibling();

                TileIds.Add(storedDepot[slotActive[i]]);
                ViewToSlot.Add(slotActive[i]);

                count++;
            }
        }
    }

    //0 = top-left, 1 = top-right, 2 = bot-left, 3 = bot-right
    Sprite GetDepletedSprite(Game game, int depotId, int i)
    {
        // Picks the depleted background for a logical slot of depot depotId from a fixed table
        // over depots 0 to 5 and slots 0 to 3; any other pair falls through to null. ClearDepot
        // compares slot sprites against this result by reference.
        switch (depotId)
        {
            case 0: // Top-Left
                {
                    switch (i)
                    {
                        case 0: return Prefabholder.Instance.DepletedTiles2D[1];
                        case 1: return Prefabholder.Instance.DepletedTiles2D[3];
                        case 2: return Prefabholder.Instance.DepletedTiles2D[4];
                        case 3: return Prefabholder.Instance.DepletedTiles2D[5];
                    }
                }
                break;
            case 1: // Top-Right
                {
                    switch (i)
                    {
                        case 0: return Prefabholder.Instance.DepletedTiles2D[0];
                        case 1: return Prefabholder.Instance.DepletedTiles2D[4];
                        case 2: return Prefabholder.Instance.DepletedTiles2D[3];
                        case 3: return Prefabholder.Instance.DepletedTiles2D[3];
                    }
                }
                break;
            case 2: // Bottom-Left
                {
                    switch (i)
                    {
                        case 0: return Prefabholder.Instance.DepletedTiles2D[5];
                        case 1: return Prefabholder.Instance.DepletedTiles2D[3];
                        case 2: return Prefabholder.Instance.DepletedTiles2D[1];
                        case 3: return Prefabholder.Instance.DepletedTiles2D[4];
                    }
                }
                break;
            case 3: // Bottom-Right
                {
                    switch (i)
                    {
                        case 0: return Prefabholder.Instance.DepletedTiles2D[1];
                        case 1: return Prefabholder.Instance.DepletedTiles2D[3];
                        case 2: return Prefabholder.Instance.DepletedTiles2D[5];
                        case 3: return Prefabholder.Instance.DepletedTiles2D[2];
                    }
                }
                break;
            case 4: // Outer-Left
                {
                    switch (i)
                    {
                        case 0: return Prefabholder.Instance.DepletedTiles2D[2];
                        case 1: return Prefabholder.Instance.DepletedTiles2D[4];
                        case 2: return Prefabholder.Instance.DepletedTiles2D[3];
                        case 3: return Prefabholder.Instance.DepletedTiles2D[3];
                    }
                }
                break;
            case 5: // Outer-Right
                {
                    switch (i)
                    {
                        case 0: return Prefabholder.Instance.DepletedTiles2D[3];
                        case 1: return Prefabholder.Instance.DepletedTiles2D[5];
                        case 2:
                            {
                                // Only this entry depends on game state: with three players in
                                // phase 0 or 2 it returns a different sprite.
                                if (game.Players.Count == 3 && (game.CurrentPhaseIndex == 0 || game.CurrentPhaseIndex == 2)) return Prefabholder.Instance.DepletedTiles2D[2];
                                else return Prefabholder.Instance.DepletedTiles2D[0];
                            }
                        case 3: return Prefabholder.Instance.DepletedTiles2D[1];
                    }
                }
                break;
        }

        return null;
    }

    /// <summary>
    /// Returns one entry per slot for 1 to 4 slots, with x and y as the anchored position and z as
    /// a uniform scale; any other count gives an empty list. Example: two slots sit at (-12, 8) and
    /// (12, -8), each scaled to 0.78.
    /// </summary>
    public List<Vector3> GetTileSlotSize(int count)
    {
        List<Vector3> size = new List<Vector3>();

        switch (count)
        {
            case 1: size.Add(new Vector3(9, 0, 0.85f)); break;

            case 2:
                {
                    size.Add(new Vector3(-12, 8, 0.78f));
                    size.Add(new Vector3(12, -8, 0.78f));
                }
                break;
            case 3:
                {
                    size.Add(new Vector3(-13, 10, 0.71f));
                    size.Add(new Vector3(0, -10, 0.71f));
                    size.Add(new Vector3(13, 10, 0.71f));
                }
                break;
            case 4:
                {
                    size.Add(new Vector3(-13, 10, 0.71f));
                    size.Add(new Vector3(-5, -10, 0.71f));
                    size.Add(new Vector3(13, 10, 0.71f));
                    size.Add(new Vector3(21, -10, 0.71f));
                }
                break;
        }

        return size;
    }

    /// <summary>
    /// Layout depends on how many types have a positive count, not on total units, so counts
    /// [2,0,3,0,0,0] get the two-entry layout. With no such types the list is empty, and callers
    /// hand entries out in type order to present types only.
    /// </summary>
    public List<Vector3> GetTradeGoodSize(int[] goods)
    {
        int count = 0;
        for (int i = 0; i < goods.Length; i++)
        {
            if (goods[i] > 0) count++;
        }

        List<Vector3> size = new List<Vector3>();
        switch (count)
        {
            //x/y = position, z = scale
            case 1:
                {
                    size.Add(new Vector3(-45, 0, 1f));
                }
                break;

            case 2:
                {
                    size.Add(new Vector3(-50, -8, 0.88f));
                    size.Add(new Vector3(-40, 8, 0.88f));
                }
                break;
            case 3:
                {
                    size.Add(new Vector3(-55, -15, 0.77f));
                    size.Add(new Vector3(-45, 0, 0.77f));
                    size.Add(new Vector3(-35, 15, 0.77f));
                }
                break;
            case 4:
                {
                    size.Add(new Vector3(-57, -13, 0.64f));
                    size.Add(new Vector3(-33, -13, 0.64f));
                    size.Add(new Vector3(-57, 13, 0.64f));
                    size.Add(new Vector3(-33, 13, 0.64f));
                }
                break;
            case 5:
                {
                    size.Add(new Vector3(-57, 0, 0.64f));
                    size.Add(new Vector3(-33, 0, 0.64f));
                    size.Add(new Vector3(-57, 18, 0.64f));
                    size.Add(new Vector3(-33, 18, 0.64f));
                    size.Add(new Vector3(-57, -18, 0.64f));
                }
                break;
            case 6:
                {
                    size.Add(new Vector3(-57, 0, 0.64f));
                    size.Add(new Vector3(-33, 0, 0.64f));
                    size.Add(new Vector3(-57, 18, 0.64f));
                    size.Add(new Vector3(-33, 18, 0.64f));
                    size.Add(new Vector3(-57, -18, 0.64f));
                    size.Add(new Vector3(-33, -18, 0.64f));
                }
                break;
        }

        return size;
    }

    /// <summary>
    /// Turning the main highlight on always turns the bonus highlight off; turning it off leaves
    /// the bonus highlight as it is.
    /// </summary>
    public void SetHighlight(bool highlight)
    {
        Highlight.alpha = (highlight) ? 1 : 0;

        if(highlight)
        {
            SetBonusHighlight(false);
        }
    }

    public void SetBonusHighlight(bool highlight)
    {
        GoodHighlight.alpha = (highlight) ? 1 : 0;
    }

    /// <summary>
    /// Forwards a click as a selection of this depot. In tutorial 0, step 8 on depot 0 advances the
    /// tutorial and then selects, and step 11 on depot 1 selects even when depot actions are off;
    /// every other click needs AllowDepotAction.
    /// </summary>
    public void Clicked()
    {
        if (MainGameScreenManager.Instance.Tutorial == 0 && MainGameScreenManager.Instance.TutorialStep == 8 && Index == 0)
        {
            TutorialManager.Instance.AdvanceTutorial(false);
        }
        else if (MainGameScreenManager.Instance.Tutorial == 0 && MainGameScreenManager.Instance.TutorialStep == 11 && Index == 1)
        {
            // no return
        }
        else if (!MainGameScreenManager.Instance.AllowDepotAction)
            return;

        InteractionScreenManager.Instance.SelectDepot(Index);
    }
}
