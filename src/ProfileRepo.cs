/*
 * Wraps the social hub's profile and friends calls in promises of plain values. It also keeps a
 * cached copy of the signed-in account's friends, keyed by account id. A successful Friends call
 * for the own id replaces that copy, and AddFriend and RemoveFriend edit it locally. When the
 * server call fails for the own id, Friends resolves with a copy of the cache instead of
 * rejecting.
 */
using System;
using System.Collections.Generic;
using Assets._DDNetLibs.Net.Net;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.Profile;
using Promises;

/// <summary>
/// Profiles and friend lists from the server. The own friend list is also kept here: AddFriend and
/// RemoveFriend change it at once, and it is what MyFriends answers when the server cannot be
/// reached.
/// </summary>
public class ProfileRepo : zfMonoBehaviourSingleton<ProfileRepo>
{
    private readonly Dictionary<Guid, FriendInfo> myFriends = new Dictionary<Guid, FriendInfo>();

    /// <summary>
    /// The id is read from the identity manager on every access, so the value follows the current
    /// sign-in.
    /// </summary>
    private Guid MyId
    {
        get { return zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId; }
    }

    public Promise<ddNetAccountInfo> MyProfile
    {
        get { return Profile(MyId); }
    }

    public Promise<Dictionary<Guid, FriendInfo>> MyFriends
    {
        get { return Friends(MyId); }
    }

    public Promise<ddNetAccountInfo> Profile(Guid id)
    {
        var def = new Deferred<ddNetAccountInfo>();
        Social.Profile(new GuidSignal(id))
            .Done(reply => def.Resolve(reply.Profile))
            .Fail(() => def.Reject());
        return def.Promise();
    }

    public Promise<Dictionary<Guid, FriendInfo>> Friends(Guid id)
    {
        var def = new Deferred<Dictionary<Guid, FriendInfo>>();
        // This is decided before the request, so the result is cached under the account that was
        // signed in when the call was made.
        bool mine = id == MyId;
        Social.Friends(new GuidSignal(id)).Done(reply =>
        {
            var friends = new Dictionary<Guid, FriendInfo>();
            // Keys by account id, so a friend listed twice keeps the last entry.
            foreach (var friend in reply.Friends) friends[friend.ddNetAccountID] = friend;
            if (mine)
            {
                // The cache is replaced wholesale, so friends the server no longer lists disappear
                // from it.
                myFriends.Clear();
                foreach (var pair in friends) myFriends[pair.Key] = pair.Value;
            }
            def.Resolve(friends);
        }).Fail(() =>
        {
            // Returns a copy of the cache, so changes the caller makes leave the cache untouched.
            // Failures for other accounts are rejected.
            if (mine) def.Resolve(new Dictionary<Guid, FriendInfo>(myFriends));
            else def.Reject();
        });
        return def.Promise();
    }

    public void AddFriend(FriendInfo friend)
    {
        // Adding the same id again overwrites the stored info. This changes the cache only; the
        // server is not told.
        myFriends[friend.ddNetAccountID] = friend;
    }

    public void RemoveFriend(Guid id)
    {
        // Removing an id that is not present does nothing.
        myFriends.Remove(id);
    }
}
