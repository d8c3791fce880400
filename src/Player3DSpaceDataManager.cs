/*
 * Drives a 3D player panel that shows three resource counters (score, workers, silverlings) and
 * two dice, animating every change. Init resets the panel, UpdateData copies a player model onto
 * it, and RollDice, ShowDice and HideDice play the dice in and out. UseDice and ChangeDie animate
 * spending a die, and ChangeDie also pays workers through ChangeWorkers. The Change methods
 * schedule timed steps with Run.After, offset from a shared ref delay that they push forward, and
 * return a promise resolved after the last step. The numeric fields mirror the counters and are
 * written back to PlayerInfoController's record for playerId; Init must run first because it
 * creates dieNumbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using _DDNetLibs;
using ddNet.Logic.BVB.Model;
using Promises;
using TMPro;
using UnityEngine;

public class Player3DSpaceDataManager : zfMonoBehaviourSingleton<Player3DSpaceDataManager>
{
    [SerializeField]
    private TextMeshPro Score;
    [SerializeField]
    private Transform ScoreAnim;
    [SerializeField]
    private TextMeshPro ScoreBonus;
    [SerializeField]
    private Transform ScoreBonusAnim;
        
    [SerializeField]
    private TextMeshPro Workers;
    [SerializeField]
    private Transform WorkersAnim;
    [SerializeField]
    private TextMeshPro WorkersBonus;
    [SerializeField]
    private Transform WorkersBonusAnim;
        
    [SerializeField]
    private TextMeshPro Silverling;
    [SerializeField]
    private Transform SilverlingAnim;
    [SerializeField]
    private TextMeshPro SilverlingBonus;
    [SerializeField]
    private Transform SilverlingBonusAnim;
     
    /// <summary>
    /// The methods below address elements 0 and 1 of DiceAnimation, Dice, DiceMaterial and Effect,
    /// so each array needs at least two entries.
    /// </summary>
    [SerializeField]   
    private Animator[] DiceAnimation;
    [SerializeField]
    private GameObject[] Dice;
    [SerializeField]
    private Material[] DiceMaterial;
    /// <summary>
    /// Indexed by die value, so it must hold an entry for every value that RollDice, UpdateData or
    /// ChangeDie can pass in.
    /// </summary>
    [SerializeField]
    private Vector3[] DiceRotations;

    [SerializeField]
    private ParticleSystem[] Effect;

    /// <summary>
    /// The counter values behind the labels. Change methods update them only at their mid-animation
    /// step, so reading one while an animation runs gives the old value.
    /// </summary>
    private float silverlings; 
    private float workers; 
    private float score; 
    
    /// <summary>
    /// Player whose PlayerInfoController record the Change methods write back to. It is set by Init
    /// and UpdateData; RollDice's parameter of the same name does not change it.
    /// </summary>
    private Guid playerId;

    /// <summary>
    /// Resets counters, hides bonus badges, dice and effects, and takes playerId from the currently
    /// active player.
    /// </summary>
    public void Init()
    {
        Score.text = "0";
        score = 0;
        
        Workers.text = "0";
        workers = 0;
            
        Silverling.text = "0";
        silverlings = 0;
        
        // Allocated only here; RollDice, UpdateData and ChangeDie index into it, so calling them
        // before Init throws.
        dieNumbers = new int[2];
        
        ScoreBonusAnim.localScale = Vector3.zero;
        SilverlingBonusAnim.localScale = Vector3.zero;
        WorkersBonusAnim.localScale = Vector3.zero;
        
        Dice[0].SetActive(false);
        Dice[1].SetActive(false);
        
        DiceAnimation[0].Play("Dice0_OUT");
        DiceAnimation[1].Play("Dice1_OUT");
        // Same offset that RollDice, ShowDice and UpdateData compute for the first player in turn
        // order (index 0).
        DiceMaterial[0].SetTextureOffset("_MainTex", new Vector2(0, -0.048f));
        DiceMaterial[1].SetTextureOffset("_MainTex", new Vector2(0, -0.048f));
        
        DiceMaterial[0].SetFloat("_BurnValue", 6);
        DiceMaterial[1].SetFloat("_BurnValue", 6);

        Effect[0].gameObject.SetActive(false);
        Effect[1].gameObject.SetActive(false);
        
        playerId = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActivePlayer.Id;
    }

    /// <summary>
    /// ints supplies the two die values and must hold at least two valid DiceRotations indices. The
    /// returned promise resolves about 2.4 seconds later: 1.2 for the out animation, then 1.2 after
    /// the dice come back in.
    /// </summary>
    public Promise RollDice(List<int> ints, Guid playerId)
    {
        var def = new Deferred();
        
        
        Db.LogWarning("ROLL DICE");
        var game = zfMonoBehaviourSingleton<GameHolderBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>._.GetCurrentGameData().Data;
        // Picks the texture row from the player's position in PlayerGuidsSorted: index 2 gives
        // -0.048 + (-0.047 × 2) = -0.142. If the id is not in the list, the offset stays as it
        // was.
        for (var index = 0; index < game.PlayerGuidsSorted.Count; index++)
        {
            var player = game.PlayerGuidsSorted[index];
            if (player == playerId)
            {
                DiceMaterial[0].SetTextureOffset("_MainTex", new Vector2(0, -0.048f + (-0.047f * index)));
                DiceMaterial[1].SetTextureOffset("_MainTex", new Vector2(0, -0.048f + (-0.047f * index)));
            }

        }

        DiceAnimation[0].Play("Dice0_OUT");
        DiceAnimation[1].Play("Dice1_OUT");
        SoundManager.Instance.Play("DiceShake");
        
        // The dice are shown and rotated only after the out animation has had time to play, so the
        // new face is not seen before the dice re-enter.
        Run.After(1.2f, () =>
        {
            DiceMaterial[0].SetFloat("_BurnValue", 12);
            DiceMaterial[1].SetFloat("_BurnValue", 12);
            Dice[0].SetActive(true);
            Dice[1].SetActive(true);
            
            
            Dice[0].transform.localEulerAngles = DiceRotations[ints[0]];
            Dice[1].transform.localEulerAngles = DiceRotations[ints[1]];
            
            // Recorded so that ChangeDie can compare the current face with its target.
            dieNumbers[0] = ints[0];
            dieNumbers[1] = ints[1];

            SoundManager.Instance.Play("DiceRoll");
            DiceAnimation[0].Play("Dice0_IN");
            DiceAnimation[1].Play("Dice1_IN");
            
            
            // Resolves after the in animation has had time to play, so callers chain their next
            // step onto a settled roll.
            Run.After(1.2f, () =>
            {
                def.Resolve();
            });
        });
        
        

        return def.Promise();
    }

    /// <summary>
    /// Only plays the out animation; the dice GameObjects remain active.
    /// </summary>
    public void HideDice()
    {
        DiceAnimation[0].Play("Dice0_OUT");
        DiceAnimation[1].Play("Dice1_OUT");
    }

    /// <summary>
    /// Shows the given player's dice without rolling. The faces keep their current rotation, and
    /// only colour row and burn value follow the player model.
    /// </summary>
    public void ShowDice(ddNet.Logic.BVB.Model.Player player)
    {
        var game = zfMonoBehaviourSingleton<GameHolderBase<ddNet.Logic.BVB.Model.Game, ddNet.Logic.BVB.Model.Player, ddNet.Logic.BVB.Model.Statistics>>._.GetCurrentGameData().Data; 
        
        for (var index = 0; index < game.PlayerGuidsSorted.Count; index++)
        {
            var p = game.PlayerGuidsSorted[index];
            if (p == player.Id)
            {
                DiceMaterial[0].SetTextureOffset("_MainTex", new Vector2(0, -0.048f + (-0.047f * index)));
                DiceMaterial[1].SetTextureOffset("_MainTex", new Vector2(0, -0.048f + (-0.047f * index)));
            }
        }
        DiceMaterial[0].SetFloat("_BurnValue", player.DiceAvailable[0] ? 12 : -2);
        DiceMaterial[1].SetFloat("_BurnValue", player.DiceAvailable[1] ? 12 : -2);

        SoundManager.Instance.Play("DiceRoll");
        DiceAnimation[0].Play("Dice0_IN");
        DiceAnimation[1].Play("Dice1_IN");
    }

    /// <summary>
    /// Copies the player's counters and dice onto the panel instantly, with no animation, and makes
    /// this player the write-back target for later Change calls.
    /// </summary>
    public void UpdateData(ddNet.Logic.BVB.Model.Player player, ddNet.Logic.BVB.Model.Game game)
    {
        
        playerId = player.Id;
        Dice[0].SetActive(true);
        Dice[1].SetActive(true);
        for (var index = 0; index < game.PlayerGuidsSorted.Count; index++)
        {
            var p = game.PlayerGuidsSorted[index];
            if (p == player.Id)
            {
                DiceMaterial[0].SetTextureOffset("_MainTex", new Vector2(0, -0.048f + (-0.047f * index)));
                DiceMaterial[1].SetTextureOffset("_MainTex", new Vector2(0, -0.048f + (-0.047f * index)));
            }
        }
        DiceMaterial[0].SetFloat("_BurnValue", player.DiceAvailable[0] ? 12 : -2);
        DiceMaterial[1].SetFloat("_BurnValue", player.DiceAvailable[1] ? 12 : -2);
        
        Score.text = player.Score.ToString();
        score = player.Score;
            
        Workers.text = player.Workers.ToString();
        workers = player.Workers;
        
        Silverling.text = player.Silverlings.ToString();
        silverlings = player.Silverlings;
        
        ScoreBonusAnim.localScale = Vector3.zero;
        SilverlingBonusAnim.localScale = Vector3.zero;
        WorkersBonusAnim.localScale = Vector3.zero;
        
        // Both dieNumbers and the die rotations are taken from player.Dice, so the next ChangeDie
        // starts from these faces.
        for (var i = 0; i < 2; i++)
        {
            dieNumbers[i] = player.Dice[i];
            Dice[i].transform.localEulerAngles = DiceRotations[player.Dice[i]];
        }
    }

    /// <summary>
    /// Passing -1 resolves at once with no effect. Any other value must be a valid index into
    /// Effect and DiceMaterial.
    /// </summary>
    public Promise UseDice(int diceIndex)
    {
        var def = new Deferred();
        
        if (diceIndex == -1)
        {
            def.Resolve();
        }
        else
        {
            // The -1 second argument is the same slot where ChangeDie passes its target value.
            zfMonoBehaviourSingleton<PlayerInfoController>._.UseDice(diceIndex, -1);

            StartCoroutine(UseDiceRoutine(diceIndex, def));
        }

        

        return def.Promise();
    }

    /// <summary>
    /// Two phases run one frame per iteration. Growth lasts about a third of a second because time
    /// is tripled. A one-second sweep then moves the effect from 1.25 to -4 while the die's burn
    /// value follows the same range. Lerp clamps t, so overshooting 1 on the last frame is
    /// harmless.
    /// </summary>
    private IEnumerator UseDiceRoutine(int diceIndex, Deferred def)
    {
        Effect[diceIndex].transform.localPosition = Vector3.up * 1.25f;
        Effect[diceIndex].transform.localScale = Vector3.zero;
        Effect[diceIndex].gameObject.SetActive(true);
        Effect[diceIndex].Play();

        var timer = 0f;
        SoundManager.Instance.Play("ChangeDice");
        while (timer < 1)
        {
            timer += Time.deltaTime * 3f;
            Effect[diceIndex].transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer);
            yield return 0;
        }
        
        timer = 0f;

        while (timer < 1)
        {
            timer += Time.deltaTime;
            Effect[diceIndex].transform.localPosition = Vector3.Lerp(Vector3.up * 1.25f, Vector3.up * -4, timer);
            DiceMaterial[diceIndex].SetFloat("_BurnValue", Mathf.Lerp(1.25f, -4, timer)); 
            yield return 0;
        }
        
        Effect[diceIndex].gameObject.SetActive(false);
        
        
        
        // Resolved only after the effect is hidden, so chained steps never overlap the burn.
        def.Resolve();
    }

    /// <summary>
    /// Lifts the die, pays reqWorker workers, then turns it to the target face and sets it back
    /// down. With GUIMovementDuration D = 1 and reqWorker nonzero, the payment starts at 0.3 s and
    /// pushes the local delay to 1.5. The turn and the lowering then start at 1.8 s, and the
    /// promise resolves when the lowering ends at about 2.8 s.
    /// </summary>
    public Promise ChangeDie(int dieIndex, int reqWorker,int target)
    {
        var def = new Deferred();
        
        zfMonoBehaviourSingleton<PlayerInfoController>._.UseDice(dieIndex, target);

        // Captured before the lift tween, so the lowering returns to the exact starting position.
        var diceStartPosition = DiceAnimation[dieIndex].transform.localPosition;
        Go.to(DiceAnimation[dieIndex].transform,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration ,new GoTweenConfig().localPosition(diceStartPosition + Vector3.up * 1f));
        
        var clockwise = (dieNumbers[dieIndex] < target && target - dieNumbers[dieIndex] <= 3) || (dieNumbers[dieIndex] > target && dieNumbers[dieIndex] - target > 3);

        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.3f, () => 
        {
            // Starts at 0, so the timings below are measured from this callback and not from the
            // ChangeDie call.
            var delay = 0f;
            // The negated count makes ChangeWorkers subtract. When reqWorker is 0 it returns
            // without touching delay, so the die turns immediately.
            ChangeWorkers(reqWorker * -1, ref delay);

            Run.After(delay, () =>
            {
                SoundManager.Instance.Play("Drop");
                Go.to(Dice[dieIndex].transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().localEulerAngles(DiceRotations[target]));
            });

            Run.After(delay, () =>
            {
                Go.to(DiceAnimation[dieIndex].transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration ,new GoTweenConfig().localPosition(diceStartPosition).onComplete(_ =>
                {
                    
                    def.Resolve();
                }));
            });
        });
        
        return def.Promise();
    }
    
    
    /// <summary>
    /// The float total is truncated to int before negating, so the subtraction is exactly that
    /// integer part.
    /// </summary>
    public Promise ClearSilverlings(ref float delay)
    {
        return ChangeSilverlings((int)silverlings * -1, ref delay);
    }
    
    /// <summary>
    /// Timeline from the incoming delay d, with D = GUIMovementDuration: badge and slide-out at d,
    /// value update and badge shrink at d + 0.75D, slide-back at d + D, resolve at d + 1.5D. The
    /// caller's delay ends 1.5D later, so consecutive Change calls play in sequence.
    /// </summary>
    public Promise ChangeSilverlings(int count, ref float delay)
    {
        var def = new Deferred();

        // A zero count resolves at once and leaves delay unchanged, so no time slot is used.
        if (count == 0)
        {
            def.Resolve();
            return def.Promise();
        }
            
        // count is made positive so the badge shows a sign plus a magnitude, and the update step
        // can add or subtract it.
        var adding = count >= 0;

        if (!adding)
        {
            count *= -1;
        }

        Run.After(delay, () => { SilverlingBonus.text = (adding ? "+" : "-") + Mathf.Abs(count); });
        Run.After(delay, () => { SoundManager.Instance.Play("SlideRessourcesOut"); });
        Run.After(delay, () =>
        {
            Go.to(SilverlingAnim, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().localPosition(Vector3.forward * -3).setEaseType(GoEaseType.CubicInOut));
        });
        Run.After(delay, () =>
        {
            Go.to(SilverlingBonusAnim,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0.3f).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.75f;
        Run.After(delay, () =>
        {
            // The lambda captures count after it has been made positive. With a -3 request,
            // silverlings drops by 3 and the badge shows "-3".
            silverlings = adding ? silverlings + count : silverlings - count;
            Silverling.text = silverlings.ToString();

            // The record is updated only if PlayerInfoController knows playerId; otherwise only
            // this panel changes.
            if (zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayer(playerId) != null)
            {
                zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayer(playerId).Silverlings = (int)silverlings;
            }
        });
        Run.After(delay, () =>
        {
            Go.to(SilverlingBonusAnim,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.3f, new GoTweenConfig().scale(0).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration*0.25f;
        Run.After(delay, () =>
        {
            Go.to(SilverlingAnim, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration*0.5f;

        Run.After(delay, () =>
        {
            def.Resolve();
        });
        
        return def.Promise();
    }
    
    /// <summary>
    /// The float total is truncated to int before negating, as in ClearSilverlings.
    /// </summary>
    public Promise ClearWorkers(ref float delay)
    {
        return ChangeWorkers((int)workers * -1, ref delay);
    }
    
    /// <summary>
    /// Same timeline and delay contract as ChangeSilverlings, applied to the workers counter and
    /// the Workers field of the player record.
    /// </summary>
    public Promise ChangeWorkers(int count, ref float delay)
    {
        var def = new Deferred();

        if (count == 0)
        {
            def.Resolve();
            return def.Promise();
        }
            
        var adding = count >= 0;

        if (!adding)
        {
            count *= -1;
        }

        Run.After(delay, () => { WorkersBonus.text = (adding ? "+" : "-") + Mathf.Abs(count); });
        Run.After(delay, () => { SoundManager.Instance.Play("SlideRessourcesOut"); });
        Run.After(delay, () =>
        {
            Go.to(WorkersAnim, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().localPosition(Vector3.forward * -3).setEaseType(GoEaseType.CubicInOut));
        });
        Run.After(delay, () =>
        {
            Go.to(WorkersBonusAnim,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0.3f).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.75f;
        Run.After(delay, () =>
        {
            workers = adding ? workers + count : workers - count;
            Workers.text = workers.ToString();

            if (zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayer(playerId) != null)
            {
                zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayer(playerId).Workers = (int)workers;
            }
        });
        Run.After(delay, () =>
        {
            Go.to(WorkersBonusAnim,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration*0.25f;
        Run.After(delay, () =>
        {
            Go.to(WorkersAnim, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration*0.5f;

        Run.After(delay, () =>
        {
            def.Resolve();
        });
        
        return def.Promise();
    }

    /// <summary>
    /// Same timeline as the other Change methods, applied to the score counter and the player
    /// record's Score.
    /// </summary>
    public Promise ChangeScore(int count, ref float delay)
    {
        var def = new Deferred();

        // Unlike the other counters, a zero count still waits until the current delay before
        // resolving. delay itself is not advanced.
        if (count == 0)
        {
            Run.After(delay, () =>
            {
                def.Resolve();
            });
            
            return def.Promise();
        }
            
        var adding = count >= 0;

        if (!adding)
        {
            count *= -1;
        }

        Run.After(delay, () => { ScoreBonus.text = (adding ? "+" : "-") + Mathf.Abs(count); });
        Run.After(delay, () => { SoundManager.Instance.Play("SlideRessourcesOut"); });
        Run.After(delay, () =>
        {
            Go.to(ScoreAnim, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().localPosition(Vector3.forward * -3).setEaseType(GoEaseType.CubicInOut));
        });
        Run.After(delay, () =>
        {
            Go.to(ScoreBonusAnim,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0.3f).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.75f;
        Run.After(delay, () =>
        {
            score = adding ? score + count : score - count;
            Score.text = score.ToString();

            if (zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayer(playerId) != null)
            {
                zfMonoBehaviourSingleton<PlayerInfoController>._.GetPlayer(playerId).Score = score;
            }
        });
        Run.After(delay, () =>
        {
            Go.to(ScoreBonusAnim,zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(0).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration*0.25f;
        Run.After(delay, () =>
        {
            Go.to(ScoreAnim, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.CubicInOut));
        });

        delay += zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration*0.5f;

        Run.After(delay, () =>
        {
            def.Resolve();
        });
        
        return def.Promise();
    }

    private int[] dieNumbers;
    private bool pulsing;
    
    /// <summary>
    /// Passes both dice transforms to the tutorial pulse with a scale of 1.4, larger than the 1.2
    /// used for the single counters below.
    /// </summary>
    public void PulseDice()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){DiceAnimation[0].transform, DiceAnimation[1].transform}, 1f, 1.4f);
    }
    
    public void PulseWorker()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){WorkersAnim}, 1f, 1.2f);
    }
    
    public void PulseSilver()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){SilverlingAnim}, 1f, 1.2f);
    }
    
    public void PulseScore()
    {
        zfMonoBehaviourSingleton<TutorialManager>._.Pulse(new List<Transform>(){ScoreAnim}, 1f, 1.2f);
    }
}
