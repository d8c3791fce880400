/*
 * Animated pop-up that announces an award. The main group fades in, and a banner in the player's
 * colour widens, then settles. The big or small award image then fades in with a scale overshoot
 * and a particle burst. After twice GUIMovementDuration the whole group fades out. ShowInfo calls
 * Setup itself, so a new pop-up can interrupt an earlier one.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardInfo : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup main;
    [SerializeField]
    private CanvasGroup big;
    [SerializeField]
    private Image bigImage;
    [SerializeField]
    private CanvasGroup small;
    [SerializeField]
    private Image smallImage;
    [SerializeField]
    private ParticleSystem fx;
    [SerializeField]
    private Color[] playerColors;
    [SerializeField]
    private Image banner;

    // Counts the pop-ups, so the delayed steps of an earlier one do nothing once a new one starts.
    private int shown;

    /// <summary>
    /// Resets to the invisible start state and stops the earlier pop-up's tweens and delayed steps,
    /// so ShowInfo can be called again while an earlier pop-up is still visible.
    /// </summary>
    public void Setup()
    {
        shown++;
        Go.killAllTweensWithTarget(main);
        Go.killAllTweensWithTarget(big);
        Go.killAllTweensWithTarget(big.transform);
        Go.killAllTweensWithTarget(small);
        Go.killAllTweensWithTarget(small.transform);
        Go.killAllTweensWithTarget(banner.GetComponent<RectTransform>());
        main.alpha = 0f;
        big.alpha = 0f;
        big.transform.localScale = Vector3.zero;
        small.alpha = 0f;
        small.transform.localScale = Vector3.zero;

        banner.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 80);
    }

    public void ShowInfo(Sprite setSprite, bool isBig, int playerIndex)
    {
        Setup();
        // Snapshot of the counter; the delayed steps compare against it.
        int current = shown;

        // playerIndex must be a valid index into playerColors, or this line throws.
        banner.color = playerColors[playerIndex];

        // Only the chosen image gets the new sprite. The other group stays invisible at scale zero
        // from Setup.
        if (isBig)
        {
            bigImage.sprite = setSprite;
        }
        else {
            smallImage.sprite = setSprite;
        }

        Go.to(main, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.125f, new GoTweenConfig().floatProp("alpha", 1));

        // With a duration of 1, the banner widens from 100 to 380 by 0.25 seconds, then narrows to
        // 250 by 0.75 seconds.
        Go.to(banner.GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.25f, new GoTweenConfig().vector2Prop("sizeDelta", new Vector2(380, 80)).setEaseType(GoEaseType.CubicInOut).onComplete(c => {
            Go.to(banner.GetComponent<RectTransform>(), zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().vector2Prop("sizeDelta", new Vector2(250, 80)).setEaseType(GoEaseType.CubicInOut));
        }));

        // The image starts once the main group has faded in. With a duration of 1, it appears at
        // 0.125 seconds, reaches scale 1.5 at 0.375 and settles at 1 at 0.875. The particles play
        // when the fade-in ends.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.125f, () =>
        {
            if (current != shown)
                return;
            Go.to(isBig ? big : small, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.25f, new GoTweenConfig().floatProp("alpha", 1).setEaseType(GoEaseType.CubicInOut).onComplete(a => {
                fx.Play();
            }));
            Go.to(isBig ? big.transform : small.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.25f, new GoTweenConfig().scale(1.5f).setEaseType(GoEaseType.CubicInOut).onComplete(a => {
                Go.to(isBig ? big.transform : small.transform, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 0.5f, new GoTweenConfig().scale(1).setEaseType(GoEaseType.CubicInOut));
            }));
        });

        // The fade-out starts at twice the duration and lasts one duration, so the pop-up is gone
        // after three durations.
        Run.After(zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration * 2f, () =>
        {
            if (current != shown)
                return;
            Go.to(main, zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration, new GoTweenConfig().floatProp("alpha", 0));
        });
    }
}
