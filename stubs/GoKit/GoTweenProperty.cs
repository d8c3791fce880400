// Stand-in for GoKit's tween properties: one named property or field of the target, read and written by reflection.
using System;
using System.Reflection;
using UnityEngine;

public class GoTweenProperty
{
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

    public string propertyName { get; private set; }
    readonly object endValue;
    readonly bool isRelative;
    object startValue, targetValue;
    PropertyInfo propertyInfo;
    FieldInfo fieldInfo;

    public GoTweenProperty(string propertyName, object endValue, bool isRelative)
    {
        this.propertyName = propertyName;
        this.endValue = endValue;
        this.isRelative = isRelative;
    }

    public void prepare(object target)
    {
        var type = target.GetType();
        propertyInfo = type.GetProperty(propertyName, Flags);
        if (propertyInfo == null) fieldInfo = type.GetField(propertyName, Flags);
        if (propertyInfo == null && fieldInfo == null)
            throw new ArgumentException("GoTween: " + type.Name + " has no property or field " + propertyName);
        startValue = propertyInfo != null ? propertyInfo.GetValue(target, null) : fieldInfo.GetValue(target);
        targetValue = isRelative ? lerp(startValue, endValue, 1f, true) : endValue;
    }

    public void apply(object target, float t)
    {
        var value = lerp(startValue, targetValue, t, false);
        if (propertyInfo != null) propertyInfo.SetValue(target, value, null);
        else fieldInfo.SetValue(target, value);
    }

    /// <summary>
    /// Only float, Vector2, Vector3 and Color values can be tweened in this stub, and any other
    /// type or a null start value throws, while GoKit also has tween properties for int and Vector4
    /// values.
    /// </summary>
    static object lerp(object a, object b, float t, bool add)
    {
        if (a is float)
        {
            float fa = (float)a, fb = Convert.ToSingle(b);
            return add ? fa + fb : fa + (fb - fa) * t;
        }
        if (a is Vector2)
        {
            Vector2 va = (Vector2)a, vb = (Vector2)b;
            return add ? new Vector2(va.x + vb.x, va.y + vb.y) : new Vector2(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t);
        }
        if (a is Vector3)
        {
            Vector3 va = (Vector3)a, vb = (Vector3)b;
            return add ? new Vector3(va.x + vb.x, va.y + vb.y, va.z + vb.z)
                : new Vector3(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t, va.z + (vb.z - va.z) * t);
        }
        if (a is Color)
        {
            Color ca = (Color)a, cb = (Color)b;
            return add ? new Color(ca.r + cb.r, ca.g + cb.g, ca.b + cb.b, ca.a + cb.a)
                : new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
        }
        throw new ArgumentException("GoTween: cannot tween a value of type " + (a == null ? "null" : a.GetType().Name));
    }
}
