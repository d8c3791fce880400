// Stand-in for GoKit's GoTween: moves the configured properties of one target from their values at its first step to the end values.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
    public object target { get; private set; }
    readonly List<GoTweenProperty> properties;
    bool started;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        properties = new List<GoTweenProperty>(config.properties);
        easeType = config.easeType;
        onCompleteHandler = config.onCompleteHandler;
    }

    public override void update(float deltaTime)
    {
        if (state != GoTweenState.Running) return;
        var unityObject = target as UnityEngine.Object;
        if (target == null || (unityObject is object && unityObject == null))
        {
            UnityEngine.Debug.LogWarning("GoTween: target is gone, tween dropped without onComplete");
            destroy();
            return;
        }
        if (!started)
        {
            started = true;
            foreach (var property in properties) property.prepare(target);
        }
        elapsed = deltaTime >= duration - elapsed ? duration : elapsed + deltaTime;
        var t = duration <= 0f ? 1f : elapsed / duration;
        var eased = t >= 1f && easeType != GoEaseType.Punch ? 1f : ease(easeType, t);
        foreach (var property in properties) property.apply(target, eased);
        if (t >= 1f) finish();
    }
}
