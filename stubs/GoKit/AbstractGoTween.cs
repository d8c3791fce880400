// Stand-in for GoKit's AbstractGoTween: timing, state and the completion callback of a tween.
using System;

public abstract class AbstractGoTween
{
    public float duration { get; protected set; }
    public float elapsed { get; protected set; }
    public GoTweenState state { get; protected set; }
    public GoEaseType easeType { get; protected set; }
    protected Action<AbstractGoTween> onCompleteHandler;

    public void destroy()
    {
        state = GoTweenState.Destroyed;
        Go.removeTween(this);
    }

    public abstract void update(float deltaTime);

    protected void finish()
    {
        state = GoTweenState.Complete;
        Go.removeTween(this);
        if (onCompleteHandler != null) onCompleteHandler(this);
    }

    public static float ease(GoEaseType type, float t)
    {
        switch (type)
        {
            case GoEaseType.CubicInOut:
                return t < 0.5f ? 4f * t * t * t : 1f + 4f * (t - 1f) * (t - 1f) * (t - 1f);
            case GoEaseType.CubicOut:
                return 1f + (t - 1f) * (t - 1f) * (t - 1f);
            case GoEaseType.CircIn:
                return 1f - (float)Math.Sqrt(1f - t * t);
            case GoEaseType.CircOut:
                return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
            case GoEaseType.BounceOut:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            case GoEaseType.Punch:
                // Out to the end value and back to the start, swinging less each time.
                return t >= 1f ? 0f : (float)(Math.Sin(t * Math.PI * 6) * (1f - t));
            default:
                return t;
        }
    }
}
