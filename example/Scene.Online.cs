using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The online part of the scene: the login and register panels' and the privacy signer's
/// tweeners, and the entry of the running games list.
/// </summary>
public static partial class Scene
{
    static partial void ForOnline()
    {
        Get<LoginPanel>().gameObject.AddComponent<zfUGUITweener>();
        Get<RegisterPanel>().gameObject.AddComponent<zfUGUITweener>();
        var signer = Get<PrivacySignerManager>();
        SetField(signer, "Tweener", signer.gameObject.AddComponent<zfUGUITweener>());
    }

    /// <summary>Sets a serialized field as the scene would.</summary>
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
