using System;
using System.Collections;
using _DDNetLibs;
using ddNet.BaseLogic.BaseModel;
using UnityEngine;

/// <summary>
/// The splash shown when the app starts. It runs for IntroDuration seconds (or until continue is
/// clicked or everything is skipped), then gives way to the menu.
/// </summary>
public class IntroManagerBase<TGame, TPlayer, TStatistics> : zfMonoBehaviourSingleton<IntroManagerBase<TGame, TPlayer, TStatistics>>
    where TGame : IBaseGame<TGame, TPlayer, TStatistics>
    where TPlayer : IBasePlayer<TPlayer, TStatistics>
    where TStatistics : IGameStatistics
{
    public GameObject IntroScreen;

    public float IntroDuration = 3f;

    /// <summary>
    /// True once the intro is over and the menu can be used.
    /// </summary>
    [HideInInspector]
    public bool acceptcontinue;

    /// <summary>
    /// Runs once, right after the intro has handed over to the menu.
    /// </summary>
    public Action AfterStartAction;

    private bool continued;
    private Coroutine intro;

    protected virtual void Start()
    {
        intro = StartCoroutine(PlayIntro());
    }

    private IEnumerator PlayIntro()
    {
        IntroScreen.SetActive(true);
        Db.Log("Intro started");
        yield return new WaitForSeconds(IntroDuration);
        intro = null;
        ContinueClicked();
    }

    /// <summary>
    /// Ends the intro at once.
    /// </summary>
    public void SkipAll()
    {
        if (intro != null)
        {
            StopCoroutine(intro);
            intro = null;
        }
        ContinueClicked();
    }

    public void ContinueClicked()
    {
        if (continued)
            return;
        continued = true;
        IntroScreen.SetActive(false);
        Db.Log("Intro finished");
        MenuScreenManagerBase<TGame, TPlayer, TStatistics>.Instance.FullyLoaded(true);
        StartCoroutine(AfterStart());
    }

    /// <summary>
    /// One frame later, so that an AfterStartAction set right after SkipAll still runs.
    /// </summary>
    private IEnumerator AfterStart()
    {
        yield return null;
        acceptcontinue = true;
        var action = AfterStartAction;
        AfterStartAction = null;
        if (action != null)
            action();
    }
}
