// Stand-in for the GoKit tween library: starts tweens and advances them on the engine loop's clock.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
    static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
    static GoKitDriver driver;

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config);
        addTween(tween);
        return tween;
    }

    static void addTween(AbstractGoTween tween)
    {
        if (driver == null)
        {
            var go = new GameObject("GoKit");
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<GoKitDriver>();
        }
        tweens.Add(tween);
    }

    public static void killAllTweensWithTarget(object target)
    {
        foreach (var tween in tweens.ToArray())
        {
            var goTween = tween as GoTween;
            if (goTween != null && Equals(goTween.target, target)) tween.destroy();
        }
    }

    internal static void removeTween(AbstractGoTween tween)
    {
        tweens.Remove(tween);
    }

    internal static void update(float deltaTime)
    {
        foreach (var tween in tweens.ToArray())
        {
            if (tweens.Contains(tween)) tween.update(deltaTime);
        }
    }

    internal static void driverDestroyed(GoKitDriver destroyed)
    {
        if (driver != destroyed) return;
        driver = null;
        tweens.Clear();
    }
}
