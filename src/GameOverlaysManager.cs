/*
 * Plays full-screen announcements for game start, a new turn, a new round, a phase and game end.
 * Each method fills its texts and plays an Enter transition, then waits DisplayTime and plays the
 * matching Exit transition. It resolves the returned promise only when the Exit transition calls
 * back, so callers can chain announcements on it.
 */
using _DDNetLibs;
using ddNetAccountServices;
using ddNet.BaseLogic.BaseModel;
using I2.Loc;
using Promises;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class GameOverlaysManager : zfMonoBehaviourSingleton<GameOverlaysManager>
{
    public Text[] StartPlayerNameTexts;
    public RawImage[] StartPlayerImages;

    public Text TurnPlayerNameText;
    public RawImage TurnPlayerImage;

    public Text RoundNameText;
    public Text PhaseNameText;

    /// <summary>
    /// The delay passed to Run.After between the end of the Enter transition and the start of the
    /// Exit one. The whole announcement lasts Enter plus this plus Exit.
    /// </summary>
    public float DisplayTime = 1.0f;

    public virtual Promise DoStartAnimation(List<IBasePlayerBase> players)
    {
        var def = new Deferred();

        // players.Count must not exceed the length of StartPlayerNameTexts or StartPlayerImages.
        for(int i = 0; i < players.Count;i++)
        {
            this.StartPlayerNameTexts[i].text = players[i].Name;

            // Each callback gets its own copy of the index. Otherwise every callback would share
            // the loop variable and write to the wrong slot.
            var curindex = i;
            // Pictures load asynchronously and are not awaited, so the promise can resolve before
            // they arrive. Item2 of the result is used as the texture.
            zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(players[i].ImageUrl).Done(result => this.StartPlayerImages[curindex].texture = result.Item2);
        }


        // The transition name carries the player count. For example, 3 players play
        // "EnterStartGame3".
        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play(string.Format("EnterStartGame{0}", players.Count), () =>
        {
            Run.After(DisplayTime, () =>
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitStartGame", () =>
                {
                    // If either transition never calls back, this promise never resolves.
                    def.Resolve();
                });
            });
        });

                                                                                  

        return def.Promise();
    }

    public virtual Promise DoTurnAnimation(string playername, Texture playerimage)
    {
        var def = new Deferred();



        this.TurnPlayerNameText.text = playername;
        this.TurnPlayerImage.texture = playerimage;

        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterNewTurn", () =>
        {
            Run.After(DisplayTime, () =>
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitNewTurn", () =>
                {
                    def.Resolve();
                });
            });
        });


        return def.Promise();
    }

    public virtual Promise DoRoundAnimation(string roundname)
    {
        var def = new Deferred();

        // The localized template receives the round name as its {0} argument.
        this.RoundNameText.text = string.Format(ScriptLocalization.Get("% of 12"), roundname);

        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterNewRound", () =>
        {
            Run.After(DisplayTime, () =>
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitNewRound", () =>
                {
                    def.Resolve();
                });
            });
        });

        return def.Promise();
    }

    /// <summary>
    /// The end-game announcement sets no text and only runs the transition pair.
    /// </summary>
    public virtual Promise DoEndGameAnimation()
    {
        var def = new Deferred();

        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterEndgame", () =>
        {
            Run.After(DisplayTime, () =>
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitEndgame", () =>
               {
                   def.Resolve();
               });
            });
        });




        return def.Promise();
    }

    public virtual Promise DoPhaseAnimation(string phasename)
    {
        var def = new Deferred();

       
        this.PhaseNameText.text = phasename;

        zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("EnterPhase", () =>
        {
            Run.After(DisplayTime, () =>
            {
                zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ExitPhase", () =>
                {
                    def.Resolve();
                });
            });
        });


        return def.Promise();
    }
}
