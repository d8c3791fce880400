/*
 * Fills a small profile card from either a FriendInfo or a ddNetAccountInfo. Both overloads load
 * the picture asynchronously, set the name, and can show a last-online label measured against
 * server time. The friend overload also colours game badges and adds a pending or reply-needed
 * note to the name, while the account overload moves the card to the start or end of its siblings.
 * Both store the ID and, once the friends list resolves, decide which buttons the profile view
 * should offer; Clicked passes those flags on with the fetched profile.
 */
using System;
using Assets._DDNetSharedScripts.UI.MenuScreen;
using ddNet.BaseLogic.Profile;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ProfileSmallButton : MonoBehaviour
{
    public RawImage Image;
    public Text Name;
    public Text LastOnline;
    public Text LastOnlineLabel;

    /// <summary>
    /// Each entry's Prefix is matched against the friend's Games collection.
    /// </summary>
    public BadgeTuple[] Badges;

    private Guid ID;
    /// <summary>
    /// Both flags are set inside asynchronous callbacks, so a Clicked before the friends list
    /// resolves passes their earlier values.
    /// </summary>
    private bool showfriendbutton = false;
    private bool showAcceptRejectFriend = false;
    
    public void Init(FriendInfo friend, bool displaylastonline)
    {
        ProfileManagerBase.GetProfileImage(friend.ProfilePicUrl).Done(d => Image.texture = d);
        Name.text = friend.DisplayName;

        if (displaylastonline)
        {
            LastOnline.gameObject.SetActive(true);
            LastOnlineLabel.gameObject.SetActive(true);
            // Elapsed time since last online decides the label: under 5 minutes shows "Online
            // now", then minutes under 60, hours under 24, days under 100000, and otherwise empty.
            var timespan = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time - friend.GamesInfo.LastOnlineGlobalUTC;
            if (timespan.TotalMinutes < 5)
            {
                LastOnline.color = new Color(246.0f/255.0f, 168.0f/255.0f, 27.0f/255.0f);
                LastOnline.text = ScriptLocalization.Get("Online now");//I2EXPORT
            }
            else
            {
                LastOnline.color = new Color(135.0f/255.0f, 135.0f/255.0f, 135.0f/255.0f);
                if (timespan.TotalMinutes < 60)
                {
                    LastOnline.text = string.Format(ScriptLocalization.Get("% minutes ago"), Math.Round(timespan.TotalMinutes));//I2EXPORT
                }
                else if(timespan.TotalHours < 24)
                {
                    // Math.Round rounds halves to even by default, so 150 minutes (2.5 hours)
                    // shows as 2.
                    LastOnline.text = string.Format(ScriptLocalization.Get("% hours ago"), Math.Round(timespan.TotalHours));//I2EXPORT
                }
                else if(timespan.TotalDays < 100000)
                {
                    // A last-online time that is far in the past, such as a default DateTime,
                    // exceeds 100000 days and leaves the text empty.
                    LastOnline.text = string.Format(ScriptLocalization.Get("% days ago"), Math.Round(timespan.TotalDays));//I2EXPORT
                }
                else
                {
                    LastOnline.text = string.Empty;
                }
            }

            foreach (var badgeTuple in Badges)
            {
                badgeTuple.Image.gameObject.SetActive(true);
                if (friend.GamesInfo.Games.Contains(badgeTuple.Prefix))
                {
                    badgeTuple.Image.color = zfMonoBehaviourSingleton<ParameterHolder>.Instance.BadgeActiveColor;
                }
                else
                {
                    badgeTuple.Image.color = zfMonoBehaviourSingleton<ParameterHolder>.Instance.BadgeInactiveColor;
                }
            }
        }
        else
        {
            foreach (var badgeTuple in Badges)
            {
                badgeTuple.Image.gameObject.SetActive(false);
            }
            LastOnline.gameObject.SetActive(false);
            LastOnlineLabel.gameObject.SetActive(false);
        }

        // This runs after both branches, so a friend with no games has every badge hidden even
        // when last-online is displayed.
        if(friend.GamesInfo.Games.Count == 0)
        {
            foreach (var badgeTuple in Badges)
            {
                badgeTuple.Image.gameObject.SetActive(false);
            }
        }

        // AcceptedOther is checked first, so when neither side has accepted, only "(Pending
        // Reply)" is added.
        if (!friend.AcceptedOther)
            Name.text += " (Pending Reply)";
        else if(!friend.AcceptedSelf)
            Name.text += " (Reply needed)";

        ID = friend.ddNetAccountID;
        zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyFriends.Done(infos =>
        {
            // The add-friend button is offered only for an account that is neither in the friends
            // list nor the user's own.
            showfriendbutton = !infos.ContainsKey(ID) && ID != zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.myID;
            // Accept and reject are offered only to an existing contact whom the user has not yet
            // accepted.
            showAcceptRejectFriend = !showfriendbutton && !friend.AcceptedSelf;
        });
    }

    public void Init(ddNet.BaseLogic.Profile.ddNetAccountInfo user, bool displaylastonline)
    {
        ProfileManagerBase.GetProfileImage(user.ProfilePicUrl).Done(d => Image.texture = d);
        Name.text = user.DisplayName;

        if (displaylastonline)
        {
            LastOnline.gameObject.SetActive(true);
            LastOnlineLabel.gameObject.SetActive(true);
            //use UTC here, encoded LastOnline is DateTime.UtcNow from the server.
            var timespan = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time - user.GamesInfo.LastOnlineGlobalUTC.ToUniversalTime();
                
            // This overload treats under 2 minutes as online, and only this branch sets the
            // colour; the other branches leave the colour as it was.
            if (timespan.TotalMinutes < 2)
            {
                LastOnline.color = new Color(246.0f/255.0f, 168.0f/255.0f, 27.0f/255.0f);
                LastOnline.text = ScriptLocalization.Get("Online now");//I2EXPORT
            }
            else if (timespan.TotalMinutes < 60)
            {
                LastOnline.text = string.Format(ScriptLocalization.Get("% minutes ago"), Math.Round(timespan.TotalMinutes));//I2EXPORT
            }
            else if(timespan.TotalHours < 24)
            {
                LastOnline.text = string.Format(ScriptLocalization.Get("% hours ago"), Math.Round(timespan.TotalHours));//I2EXPORT
            }
            else if(timespan.TotalDays < 100000)
            {
                LastOnline.text = string.Format(ScriptLocalization.Get("% days ago"), Math.Round(timespan.TotalDays));//I2EXPORT
            }
            else
            {
                LastOnline.text = string.Empty;
            }
        }
        else
        {
            LastOnline.gameObject.SetActive(false);
            LastOnlineLabel.gameObject.SetActive(false);
        }
        

        // showAcceptRejectFriend is never set in this overload, so it keeps its earlier value
        // (false on a new card).
        ID = user.ddNetId;
        zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyFriends.Done(infos =>
        {
            showfriendbutton = !infos.ContainsKey(ID) && ID != zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.myID;
            // Cards for people who can be added move to the top, and friends or the user's own
            // card move to the bottom.
            if (!showfriendbutton)
            {
                transform.SetAsLastSibling();
            }
            else
            {
                transform.SetAsFirstSibling();
            }
        });
    }

    public void Clicked()
    {
        // The third and fourth arguments are the flags computed in Init; the second is true when
        // the card is the user's own.
        zfMonoBehaviourSingleton<ProfileRepo>.Instance.Profile(ID).Done(info =>
        {
            zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.Init(info,zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.myID == ID,showfriendbutton, showAcceptRejectFriend);
        });
    }
}
