/*
 * Shows a player's awards in six slots, one per FieldColor value 0 to 5, packed from the left. A
 * colour the player holds as a big award shows its big sprite with "1"; a small award shows its
 * small sprite with "2". A colour the player lacks shows as still available while
 * CompletionBonuses has fewer than two entries for it. UpdateData sets the slots at once,
 * ShowAwards grows them in, HideAwards shrinks them, and AddAward inserts one after a pop-up.
 * bigBonuses and smallBonuses hold the player's awards for AddAward's slot position, so UpdateData
 * or ShowAwards should run first.
 */
using System;
using System.Collections.Generic;
using ddNet.Logic.BVB.Model;
using Promises;
using TMPro;
using UnityEngine;

public class AwardManager : zfMonoBehaviourSingleton<AwardManager>
{
    [SerializeField]
    private SpriteRenderer[] awardSlots;
    [SerializeField]
    private SpriteRenderer[] awardShadows;
    [SerializeField]
    private Sprite bigShadow;
    [SerializeField]
    private Sprite smallShadow;
    [SerializeField]
    private TextMeshPro[] awardTexts;

    [SerializeField]
    public Sprite[] bigAwardSprites;
    [SerializeField]
    public Sprite[] smallAwardSprites;

    [SerializeField]
    private AwardInfo info;

    private List<FieldColor> bigBonuses;
    private List<FieldColor> smallBonuses;

    public void Init()
    {
        // The slot, shadow and text arrays need at least six entries.
        for (int i = 0; i < 6; i++)
            awardSlots[i].gameObject.SetActive(false);

        // With empty lists, AddAward counts only the colours that are still open.
        this.bigBonuses = new List<FieldColor>();
        this.smallBonuses = new List<FieldColor>();

        info.Setup();
    }

    public void UpdateData(Player player, ddNet.Logic.BVB.Model.Game game)
    {
        int index = 0;

        bigBonuses = new List<FieldColor>();
        smallBonuses = new List<FieldColor>();

        for (int i = 0; i < 6; i++)
        {
            // Restores the resting scales, which HideAwards or ShowAwards may have left at zero or
            // mid-tween.
            awardSlots[index].transform.localScale = Vector3.one * 2.5f;
            awardTexts[index].transform.localScale = Vector3.one * 0.27f;

            awardShadows[i].transform.localScale = Vector3.one;

            // Big is checked first, so a colour in both lists shows as big.
            if (player.BigBonuses.Contains((FieldColor)i))
            {
                awardSlots[index].gameObject.SetActive(true);
                awardSlots[index].sprite = bigAwardSprites[i];
                awardShadows[index].sprite = bigShadow;
                awardTexts[index].text = "1";
                bigBonuses.Add((FieldColor)i);
                index++;
            }
            else if (player.SmallBonuses.Contains((FieldColor)i))
            {
                awardSlots[index].gameObject.SetActive(true);
                awardSlots[index].sprite = smallAwardSprites[i];
                awardShadows[index].sprite = smallShadow;
                awardTexts[index].text = "2";
                smallBonuses.Add((FieldColor)i);
                index++;
            }
            else
            {
                // For an unheld colour, a count of 0 shows the big sprite and 1 shows the small
                // sprite. At 2 or more the slot is hidden and index does not move, so the next
                // colour reuses it. Example: colour 0 held big, colour 1 with count 2, colour 2
                // held small puts colour 0 in slot 0 and colour 2 in slot 1.
                awardSlots[index].gameObject.SetActive(game.CompletionBonuses[i].Count < 2);
                awardSlots[index].sprite = game.CompletionBonuses[i].Count == 0 ? bigAwardSprites[i] : smallAwardSprites[i];
                awardShadows[index].sprite = game.CompletionBonuses[i].Count == 0 ? bigShadow : smallShadow;
                awardTexts[index].text = string.Empty;

                if (game.CompletionBonuses[i].Count < 2)
                    index++;
            }           
        }

        for (int i = index; i < 6; i++)
            awardSlots[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// Each slot is restored to full scale and shrunk to zero over half a duration. The promise
    /// resolves at once, without waiting for the tweens.
    /// </summary>
    public Promise HideAwards()
    {
        Deferred def = new Deferred();

        for (int i = 0; i < 6; i++)
        {
            var slot = awardSlots[i];

            awardSlots[i].transform.localScale = Vector3.one * 2.5f;
            awardTexts[i].transform.localScale = Vector3.one * 0.27f;

            awardShadows[i].transform.localScale = Vector3.one;

            Go.to(slot.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0).onComplete(tween =>
                {
                    // The tween ends exactly at zero.
                    slot.transform.localScale = Vector3.zero;
                }));
        }

        def.Resolve();
        return def.Promise();
    }

    /// <summary>
    /// Uses the same packing as UpdateData. Each visible slot starts at zero and grows to 2.5, and
    /// the promise resolves after the half duration the growth takes.
    /// </summary>
    public Promise ShowAwards(Player player, ddNet.Logic.BVB.Model.Game game)
    {
        Deferred def = new Deferred();

        int index = 0;

        bigBonuses = new List<FieldColor>();
        smallBonuses = new List<FieldColor>();

        for (int i = 0; i < 6; i++)
        {
            bool spriteActive = false;

            if (player.BigBonuses.Contains((FieldColor)i))
            {
                awardSlots[index].gameObject.SetActive(true);
                awardSlots[index].sprite = bigAwardSprites[i];
                awardShadows[index].sprite = bigShadow;
                awardTexts[index].text = "1";
                bigBonuses.Add((FieldColor)i);
                spriteActive = true;
            }
            else if (player.SmallBonuses.Contains((FieldColor)i))
            {
                awardSlots[index].gameObject.SetActive(true);
                awardSlots[index].sprite = smallAwardSprites[i];
                awardShadows[index].sprite = smallShadow;
                awardTexts[index].text = "2";
                smallBonuses.Add((FieldColor)i);
                spriteActive = true;
            }
            else
            {
                awardSlots[index].gameObject.SetActive(game.CompletionBonuses[i].Count < 2);
                awardSlots[index].sprite = game.CompletionBonuses[i].Count == 0 ? bigAwardSprites[i] : smallAwardSprites[i];
                awardShadows[index].sprite = game.CompletionBonuses[i].Count == 0 ? bigShadow : smallShadow;
                awardTexts[index].text = string.Empty;

                if (game.CompletionBonuses[i].Count < 2)
                    spriteActive = true;
            }

            if (spriteActive)
            {
                awardSlots[index].transform.localScale = Vector3.zero;
                awardTexts[index].transform.localScale = Vector3.one * 0.27f;

                awardShadows[index].transform.localScale = Vector3.one;

                Go.to(awardSlots[index].transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(2.5f));

                index++;
            }
        }

        for (int i = index; i < 6; i++)
        {
            awardSlots[i].gameObject.SetActive(false);
        }

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, () => {
            def.Resolve();
        });

        return def.Promise();
    }

    /// <summary>
    /// Shows the pop-up in the player's colour, chosen by the player's position in
    /// PlayerGuidsSorted. After one duration, the new award goes into its packed slot.
    /// </summary>
    public Promise AddAward(FieldColor color, ddNet.Logic.BVB.Model.Game game, bool isBig, Guid playerId)
    {
        Deferred def = new Deferred();

        int slotIndex = 0;
        info.ShowInfo(isBig ? bigAwardSprites[(int)color] : smallAwardSprites[(int)color], isBig, game.PlayerGuidsSorted.IndexOf(playerId));

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, () =>
        {
            // The slot position is the number of earlier colours that occupy a slot: held big or
            // small, or claimed fewer than two times. Example: for colour 3, if colours 0 and 2
            // occupy slots and colour 1 does not, slotIndex is 2. The loop runs on to count later
            // colours for the hiding step.
            for (int i = 0; i < 6; i++)
            {
                if (i == (int)color)
                {
                    var slot = awardSlots[slotIndex];
                    slot.gameObject.SetActive(true);
                    slot.transform.localScale = Vector3.one * 2.5f;
                    slot.sprite = isBig ? bigAwardSprites[i] : smallAwardSprites[i];
                    awardShadows[slotIndex].sprite = isBig ? bigShadow : smallShadow;
                    // The text starts at scale 0 and grows to the 0.27 resting scale.
                    awardTexts[slotIndex].text = isBig ? "1" : "2";
                    // The text starts at scale 0 and grows to the 0.27 used in UpdateData.
                    awardTexts[slotIndex].transform.localScale = Vector3.zero;

                    SoundManager.Instance.Play("TilePlace");
                    Go.to(awardTexts[slotIndex].transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0.27f));

                    slotIndex++;
                }
                else if (bigBonuses.Contains((FieldColor)i) || smallBonuses.Contains((FieldColor)i) || game.CompletionBonuses[i].Count < 2)
                    slotIndex++;
            }

            for (int i = slotIndex; i < 6; i++)
                awardSlots[i].gameObject.SetActive(false);
            // The promise resolves two durations after the call.
            Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, () =>
            {
                def.Resolve();
            });
        });
        return def.Promise();
    }
}
