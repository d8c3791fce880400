/*
 * Runs the end-turn button. Activate enables it for a player and starts a scale pulse, and
 * Deactivate disables it. EndTurn works only while the button is active: it plays the confirm
 * sound, hides the interaction screen and disables the button, then asks to end the local player's
 * turn once map selection completes. Tutorial steps 19 and 26 are advanced from here.
 */
using System;
using System.Collections;
using ddNet.Logic.BVB.Model;
using UnityEngine;
using UnityEngine.UI;

public class EndTurnButton : zfMonoBehaviourSingleton<EndTurnButton>
{
    [SerializeField]
    private Button button;

    private Guid currentPlayer;
    private Coroutine pulse;

    public bool Active { get; set; }

    public AnimationCurve curve;

    public void Activate(Guid playerId)
    {
        Active = true;

        this.button.interactable = true;

        this.currentPlayer = playerId;
        // A new pulse starts on every activation, in place of one still running; it stops when
        // Active turns false.
        if (pulse != null) { StopCoroutine(pulse); }
        pulse = StartCoroutine(Pulse());
    }

    public void Deactivate()
    {
        Active = false;
        this.button.interactable = false;
    }

    public void EndTurn()
    {
        // The call is ignored while inactive, so clicks after Deactivate do nothing.
        if (!Active) { return; }

        var tutorialStepAdvanced = false;

        // #forceStepProofingTutorial
        if (zfMonoBehaviourSingleton<MainGameScreenManager>._.Tutorial == 0) {
            // The tutorial advances only when Tutorial is 0 and the step is 19 or 26, and doing so
            // also skips the AllowAnimation check below.
            if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 19 || zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 26) {
                zfMonoBehaviourSingleton<TutorialManager>._.AdvanceTutorial();

                // TutorialStep is read again after advancing. If it now equals 26, the button
                // closes without sending an end-turn request.
                if (zfMonoBehaviourSingleton<MainGameScreenManager>._.TutorialStep == 26) {
                    zfMonoBehaviourSingleton<SoundManager>.Instance.Play("ConfirmTurn");
                    zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide();
                    Deactivate();
                    return;
                }

                tutorialStepAdvanced = true;
            }
        }

        if (!tutorialStepAdvanced && !zfMonoBehaviourSingleton<MainGameScreenManager>._.AllowAnimation) { return; }

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("ConfirmTurn");
        zfMonoBehaviourSingleton<InteractionScreenManager>._.Hide();
        Deactivate();

        var        gameData = GameHolder.Instance.GetCurrentGameData();
        // The id is read before waiting, so the request uses the local player active at click time
        // even if that changes before map selection completes.
        var        playerID = zfMonoBehaviourSingleton<MainGameScreenManager>._.ActiveLocalPlayer.Id;

        zfMonoBehaviourSingleton<MapSelectionController>._.Complete().Done(() => { 
                                                                              MessageManager._.RequestEndTurn(playerID);
                                                                          });
    }

    private IEnumerator Pulse() {
        var timer     = 0f;
        var direction = 1;
        var speed     = 1.5f;
        var targetScale = 1.2f;
        // While Active, timer moves between 0 and 1 at 1.5 per second and turns around at each
        // end, and the curve maps it onto a scale between 1 and 1.2. Example: at 60 frames per
        // second, a half cycle takes about 40 frames.
        while (Active) {
            timer               += Time.deltaTime * direction * speed;
            transform.localScale =  Vector3.Lerp(Vector3.one, Vector3.one * targetScale, curve.Evaluate(timer));
            if ((timer <= 0 && direction == -1) || (timer >= 1 && direction == 1)) { direction *= -1; }

            yield return 0;
        }

        // After Deactivate, timer runs back down at 1 per second so the button eases back toward
        // normal size before the coroutine ends.
        while (timer > 0) {
            timer               -= Time.deltaTime;
            transform.localScale =  Vector3.Lerp(Vector3.one, Vector3.one * targetScale, curve.Evaluate(timer));

            yield return 0;
        }
    }
}
