using Assets._DDNetSharedScripts.BaseInterfaces;
using UnityEngine;

/// <summary>
/// The game's managers as code that does not know the game's types reaches them; the game's message
/// manager fills these when it sets up its references.
/// </summary>
public static class BaseManagerHolder
{
    public static IOnlinePlayManagerBase OnlinePlayManager;
    public static MonoBehaviour GameHolder;
}
