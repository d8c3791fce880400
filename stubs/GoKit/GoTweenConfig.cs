// Stand-in for GoKit's GoTweenConfig: the properties, ease and completion callback of a tween, set by chained calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
    internal readonly List<GoTweenProperty> properties = new List<GoTweenProperty>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig floatProp(string propertyName, float endValue, bool isRelative = false)
    {
        return add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig vector2Prop(string propertyName, Vector2 endValue, bool isRelative = false)
    {
        return add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        return add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig scale(float endValue, bool isRelative = false)
    {
        return add("localScale", new Vector3(endValue, endValue, endValue), isRelative);
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return add("localScale", endValue, isRelative);
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return add("localPosition", endValue, isRelative);
    }

    public GoTweenConfig position(Vector3 endValue, bool isRelative = false)
    {
        return add("position", endValue, isRelative);
    }

    public GoTweenConfig localEulerAngles(Vector3 endValue, bool isRelative = false)
    {
        return add("localEulerAngles", endValue, isRelative);
    }

    public GoTweenConfig setEaseType(GoEaseType easeType)
    {
        this.easeType = easeType;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> onComplete)
    {
        onCompleteHandler = onComplete;
        return this;
    }

    GoTweenConfig add(string propertyName, object endValue, bool isRelative)
    {
        properties.Add(new GoTweenProperty(propertyName, endValue, isRelative));
        return this;
    }
}
