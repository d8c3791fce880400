/*
 * Loads profile pictures by name and caches them. GetProfilePic falls back to the game prefix plus
 * "_STD" for an empty name, and GetAvailableProfilePics covers the game's listed names. Both
 * resolve before they return, because loading is synchronous.
 */
using System.Collections.Generic;
using GalleLix.Util;
using _DDNetLibs.Net.Social;
using Promises;
using UnityEngine;

/// <summary>
/// Profile pictures by name: from Resources (ProfilePics/name or name), else a blank texture of that
/// name. Loaded pictures are kept.
/// </summary>
public class ProfilePicsRepo : zfMonoBehaviourSingleton<ProfilePicsRepo>
{
    private readonly Dictionary<string, Texture2D> pictures = new Dictionary<string, Texture2D>();

    public Promise<zfTuple<string, Texture2D>> GetProfilePic(string name)
    {
        var def = new Deferred<zfTuple<string, Texture2D>>();
        // A null or empty name becomes the game prefix followed by "_STD", so the cache never gets
        // an empty key.
        if (string.IsNullOrEmpty(name)) name = zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.GamePrefix + "_STD";
        def.Resolve(new zfTuple<string, Texture2D>(name, Load(name)));
        return def.Promise();
    }

    public Promise<List<zfTuple<string, Texture2D>>> GetAvailableProfilePics()
    {
        var def = new Deferred<List<zfTuple<string, Texture2D>>>();
        var list = new List<zfTuple<string, Texture2D>>();
        // The names come from ProfilePicNames.ForGame for the current game prefix, and each is
        // loaded, or taken from the cache, in turn.
        foreach (var name in ProfilePicNames.ForGame(zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.GamePrefix))
            list.Add(new zfTuple<string, Texture2D>(name, Load(name)));
        def.Resolve(list);
        return def.Promise();
    }

    private Texture2D Load(string name)
    {
        Texture2D texture;
        if (pictures.TryGetValue(name, out texture)) return texture;
        // The ProfilePics folder is tried first and the bare name second; the first texture found
        // wins.
        texture = Resources.Load<Texture2D>("ProfilePics/" + name) ?? Resources.Load<Texture2D>(name);
        // A missing picture becomes a 2×2 texture named after the request, so callers still get a
        // name paired with a texture.
        if (texture == null) texture = new Texture2D(2, 2) { name = name };
        // Placeholders are cached too, so a missing name is looked up in Resources only once.
        pictures[name] = texture;
        return texture;
    }
}
