/*
 * Drives a profile screen that shows one account at a time, either the signed-in user's own
 * profile or another user's. Init takes the account, clears the screen, and starts asynchronous
 * loads for friends, ranking, picture, achievements and subclass statistics. Replies are written
 * back only if they still match the shown ID. Friend, name, picture, replay and account actions
 * call the server through Net.Social, then reload the shown profile, usually the user's own. With
 * controller input, the code rewires ControllerSelectable navigation and focus every time list
 * entries are created or removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using Promises;
using UnityEngine;
using UnityEngine.UI;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.ddNetMessaging.Signals.Statistics;
using ddNet.BaseLogic.BaseModel;
using Assets._DDNetLibs.Net;
using Assets._DDNetSharedScripts.UI.MenuScreen;
using Assets.Scripts.UIScripts;

/// <summary>
/// Subclasses supply LoadStatistics. The rest of the screen is handled here and reached through the
/// singleton base.
/// </summary>
public abstract class ProfileManagerBase : zfMonoBehaviourSingleton<ProfileManagerBase>
{
    public ProfileSmallButton ProfileSmallButtonPrefab;
    public Transform FriendsContent;
    public Transform NewFriendsContent;
    public Transform ReplaysContent;


    public RawImage ProfileImage;

    private bool listenersInitialized = true;

    public Button AddButton;
    public Button RemoveButton;
    public Button AcceptButton;
    public Button RejectButton;
    public Button SearchButton;
    public Selectable SearchInputFieldPanel;
    public InputField SearchInputField;
    public InputField NameInputField;
    /// <summary>
    /// Holds the ddNetId of the profile on screen. Async replies compare their captured id with
    /// this to decide whether they still apply, and comparing it with myID tells whether the own
    /// profile is shown.
    /// </summary>
    [HideInInspector]
    public System.Guid ID;


    public Text GamesPlayedText;
    public Text ELOText;
    public Text GamesWonText;
    public Text GamesLostText;

    public Text FriendlyGamesPlayedText;
    public Text FriendlyGamesWonText;
    public Text FriendlyGamesLostText;
    public Text LastOnlineData;
    public Button LogOutButton;
    public Button DeleteProfileButton;
    public Button ChangeProfilePicButton;
    public Image EditNameImage;

    public zfUGUITweener ProfilePickerTweener;

    /// <summary>
    /// Indexed by rank number: LoadRanking shows only the image whose index equals the parsed rank.
    /// </summary>
    public Image[] RankImages;
    public GameObject InfoFriends;
    public GameObject InfoSearch;
    public GameObject ReplayPrefab;
    /// <summary>
    /// Holds the last display name the server accepted, or the one from Init. A failed rename puts
    /// it back into the name field.
    /// </summary>
    private string oldname = string.Empty;
    /// <summary>
    /// Static, so it is shared by every caller of GetProfileImage. It keeps whichever URL was
    /// requested last, and NameChanged sends that URL along with the new name.
    /// </summary>
    private static string _profileImageURL;

    /// <summary>
    /// Holds the account passed to the last valid Init. Friend actions read ProfilePicUrl and
    /// GamesInfo from it.
    /// </summary>
    private ddNetAccountInfo profile;

    /// <summary>
    /// Raised on logout, on a cancelled profile load and on a failed login. LogoutClicked on
    /// Android quits the app instead of raising it.
    /// </summary>
    public System.Action OnLogout;

    /// <summary>
    /// Fills the statistics texts for the shown profile. It is called from Init and again each time
    /// the statistics tab is opened.
    /// </summary>
    protected abstract void LoadStatistics();

    /// <summary>
    /// Each entry pairs a game prefix with an image. Init colours the image active or inactive
    /// depending on whether the shown profile has that prefix.
    /// </summary>
    public BadgeTuple[] Badges;

    public Selectable ProfilePanel;
    public Selectable FriendsPanel;
    public Selectable AchievementsPanel;
    public Selectable RankingPanel;
    public Selectable ReplayPanel;
    public Button FriendsTab;
    public Button AchievementsTab;
    public Button StatisticsTab;
    public Button RankingTab;
    public Button ReplayTab;

    /// <summary>
    /// Reads the signed-in account id fresh on each access. When Init runs with isOwn, it sets that
    /// id first.
    /// </summary>
    public Guid myID
    {
        get { return AccountInformationHolder.Instance.Id; }
    }

    /// <summary>
    /// Wires input handlers and server notifications once, when Unity starts the component. Init
    /// then fills the screen each time a profile is shown.
    /// </summary>
    public void Start()
    {

        // Assigning a new SubmitEvent drops any listeners already on the field, so ending an edit
        // runs only the search.
        SearchInputField.onEndEdit = new InputField.SubmitEvent();
        SearchInputField.onEndEdit.AddListener(SearchFriendsListener);

        // NameChanged runs whenever editing ends, including when the text was left unchanged.
        NameInputField.onEndEdit = new InputField.SubmitEvent();
        NameInputField.onEndEdit.AddListener(NameChanged);

        RegisterListeners();
        // With controller input, the logout button loses its second navigation slot.
        if(LogOutButton && LogOutButton.GetComponent<ControllerSelectable>())
            LogOutButton.GetComponent<ControllerSelectable>().RemoveNavigation(false, true, false, false);
    }

    private void SearchFriendsListener(string arg0)
    {
        SearchFriendsClicked();
    }

    /// <summary>
    /// Both server notifications lead to the same refresh: clear the friends list and rebuild it
    /// from the repo's friend map.
    /// </summary>
    private void RegisterListeners()
    {
        LPManager.Instance.AddListener(typeof(ddNet.Logic.Base.ddNetMessaging.NotifyFriendRequestAnswer), (sender, args) =>
        {
#pragma warning disable 0618
            // The refresh runs only while the own profile is shown, because another user's friends
            // are not what changed.
            if (ID == myID)
            {
                // The repo is read 0.1 seconds after the notification, not at once.
                Run.After(0.1f, () =>
                {
                    ProfileRepo.Instance.MyFriends.Done(infos =>
                    {
                        ClearFriends();
                        UpdateFriends(infos.Values.ToList());
                    });
                });
            }
        });

        LPManager.Instance.AddListener(typeof(ddNet.Logic.Base.ddNetMessaging.NotifyRemovedFromFriendList), (sender, args) =>
        {
#pragma warning disable 0618
            if (ID == myID)
            {
                Run.After(0.1f, () =>
                {
                    ProfileRepo.Instance.MyFriends.Done(infos =>
                    {
                        ClearFriends();
                        UpdateFriends(infos.Values.ToList());
                    });
                });
            }
        });
    }


    /// <summary>
    /// Fills the screen for one account. isOwn marks the signed-in user. canAddFriend and
    /// acceptrejectfriend choose the buttons. Example: Init(p, false, false, false) is a current
    /// friend, so only Remove is shown, while Init(p, false, false, true) is a pending request
    /// showing Accept and Reject.
    /// </summary>
    public void Init(ddNetAccountInfo profile, bool isOwn, bool canAddFriend = true, bool acceptrejectfriend = false)
    {
        // An account that is null or has an empty id is not shown at all. The user is logged out
        // instead.
        if (profile == null || profile.ddNetId == Guid.Empty)
        {
            LogoutClicked();
            return;
        }

        Resources.UnloadUnusedAssets();
        this.profile = profile;
        // Clear resets texts, lists and the picture, and takes away edit rights. Everything below
        // sets them again for the new account.
        Clear();
        oldname = profile.DisplayName;
        ID = profile.ddNetId;
        // Only the own profile updates the stored account id and the saved name and picture.
        if (isOwn)
        {
            AccountInformationHolder.Instance.Id = ID;
            PPrefs.SetString("ProfileName", profile.DisplayName);
            PPrefs.SetString("ProfileImage", profile.ProfilePicUrl);
        }

        // Friends arrive asynchronously. A reply for a profile that is no longer shown, because
        // Init ran again before it arrived, is dropped.
        ProfileRepo.Instance.Friends(ID).Done(friends =>
        {
            if (profile.ddNetId == ID)
                UpdateFriends(friends.Values.ToList());
        });

        // Statistics and ranking start loading here. Their replies fill the screen later.
        LoadStatistics();
        LoadRanking();

        NameInputField.text = profile.DisplayName;
        NameInputField.interactable = isOwn;

        GetProfileImage(profile.ProfilePicUrl).Done(texture =>
        {
            if (profile.ddNetId == ID)
                ProfileImage.texture = texture;
        });

        // The search field and button become usable again here, after Clear turned them off.
        AddButton.gameObject.SetActive(!isOwn && canAddFriend);
        SearchInputField.interactable = true;
        SearchButton.interactable = true;

        LogOutButton.gameObject.SetActive(isOwn);
        ChangeProfilePicButton.gameObject.SetActive(isOwn);
        EditNameImage.gameObject.SetActive(isOwn);

        AcceptButton.gameObject.SetActive(acceptrejectfriend);
        RejectButton.gameObject.SetActive(acceptrejectfriend);
        // Remove appears only for another user who cannot be added and is not awaiting an answer,
        // that is, an existing friend.
        RemoveButton.gameObject.SetActive(!isOwn && !canAddFriend && !acceptrejectfriend);
        var howlongago = ServerTimeHolder.Instance.Time - profile.GamesInfo.LastOnlineGlobalUTC;
        // Under 2 minutes, or the own profile, counts as online. Example: 90 minutes falls past
        // the minutes branch, so TotalHours is 1.5, which Math.Round turns into "2 hours ago".
        // Math.Round rounds halves to even, so 2.5 shows as 2. Offline times show in grey.
        LastOnlineData.color = new Color(0.5294118f, 0.5294118f, 0.5294118f);
        if (howlongago.TotalMinutes < 2 || isOwn)
        {
            LastOnlineData.color = new Color(0.9647059f, 0.65882355f, 0.105882354f);
            LastOnlineData.text = I2.Loc.ScriptLocalization.Get("Online now");
        }
        else if (howlongago.TotalMinutes < 60)
        {
            LastOnlineData.text = String.Format(I2.Loc.ScriptLocalization.Get("% minutes ago"), Math.Round(howlongago.TotalMinutes));
        }
        else if (howlongago.TotalHours < 24)
        {
            LastOnlineData.text = String.Format(I2.Loc.ScriptLocalization.Get("% hours ago"), Math.Round(howlongago.TotalHours));
        }
        else if (howlongago.TotalDays < 100000)
        {
            LastOnlineData.text = String.Format(I2.Loc.ScriptLocalization.Get("% days ago"), Math.Round(howlongago.TotalDays));
        }
        else
        {
            // A gap of 100000 days or more leaves the text empty.
            LastOnlineData.text = string.Empty;
        }


        // The profile's game prefixes are collected again for each badge. A badge is active
        // exactly when its Prefix is among them.
        foreach (var badge in Badges)
        {
            if (profile.GetAllAvailableGamePrefixes().Contains(badge.Prefix))
            {
                badge.Image.color = ParameterHolder.Instance.BadgeActiveColor;
            }
            else
            {
                badge.Image.color = ParameterHolder.Instance.BadgeInactiveColor;
            }
        }
        // The achievements request carries no profile id, so the icons come from what the request
        // itself returns for the current game prefix.
        LoadAchievements();
        // With a controller, pressing A on the profile panel moves focus to one button, in this
        // order of priority: change picture for the own profile, then Accept, Remove and Add. If
        // none of these apply, the A listeners from the previous Init stay in place.
        if (InputTypeHelper.Controller)
        {
            if (isOwn)
            {
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                {
                    ChangeProfilePicButton.GetComponent<ControllerSelectable>().RequestFocus();
                });
            }
            else if (AcceptButton.gameObject.activeSelf)
            {
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                {
                    AcceptButton.GetComponent<ControllerSelectable>().RequestFocus();
                });
            }
            else if (RemoveButton.gameObject.activeSelf)
            {
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                {
                    RemoveButton.GetComponent<ControllerSelectable>().RequestFocus();
                });

            }
            else if (AddButton.gameObject.activeSelf)
            {
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                ProfilePanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                {
                    AddButton.GetComponent<ControllerSelectable>().RequestFocus();
                });
            }
            // Focus is taken from everything under this screen before the profile panel asks for
            // it.
            FocusManager.Instance.RevokeAllFocus(gameObject);
            ProfilePanel.GetComponent<ControllerSelectable>().RequestFocus();
        }

    }

    /// <summary>
    /// Sets one icon per entry in the display list from a single reply.
    /// </summary>
    protected void LoadAchievements()
    {
        Net.Achievements.MyAchievementsForGame(new EmptySignal())
                          .Done(signal =>
                          {
                              foreach (var achievement in AchievementsDisplayManager.Instance.AchievementIconsList)
                              {
                                  // The && short-circuit checks the game prefix before indexing by
                                  // it, so a reply without that prefix leaves every icon off
                                  // instead of failing on a missing key.
                                  AchievementsDisplayManager.Instance.SetAchievementIcon((signal.AchievementInfo.TriggeredAchievements.
                                                                                          ContainsKey(ddNetIdentityManager.Instance.GamePrefix)) &&
                                                                                         signal.AchievementInfo.
                                                                                             TriggeredAchievements[ddNetIdentityManager.Instance.GamePrefix].ContainsKey(achievement.Name), achievement.Name);
                              }
                          });
    }

    /// <summary>
    /// Asks the server for the shown profile's rank, the top 10 and the segment around the player,
    /// then fills the rank images and the ranking list.
    /// </summary>
    protected void LoadRanking()
    {
        RankingManager.Instance.Clear();
        // The id is captured so a reply can be checked against whatever profile is shown when it
        // arrives.
        var id = ID;
        MessageManager.GameHub.Ranking(new GuidSignal(ID))
            .Done(signal =>
            {
                // A reply for a profile that is no longer shown is dropped.
                if (id != ID)
                    return;
                // The rank number is read from the fifth character of MyRankName onward. Example:
                // "abcd7" gives 7.
                var myRank = Convert.ToInt32(signal.RankingInfo.MyRankName.Substring(4));
                // Only the image at the rank's index stays active. A rank at or past
                // RankImages.Length leaves all of them hidden.
                for (var i = 0; i < RankImages.Length; i++)
                {
                    RankImages[i].gameObject.SetActive(i == myRank);
                }
                RankingManager.Instance.Init(signal.RankingInfo.Top10, signal.RankingInfo.MySegment, ID);
            }).Fail(signal =>
            {
                // On failure a blocking message appears, and Ok returns to the profile view
                // through ProfileClicked.
                const string message = "An error occured";
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(message, I2.Loc.ScriptLocalization.Get("Ok"), () =>
                {
                    zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                    ProfileClicked();
                }, 0);
            });


    }

    /// <summary>
    /// Rebuilds the replay list for the shown profile and the current game prefix.
    /// </summary>
    protected void LoadReplays()
    {
        ClearReplays();
        // The reply is not checked against ID, so every replay it returns is added.
        Net.Social.Replays(new GuidAndPrefixSignal(ID, ddNetIdentityManager.Instance.GamePrefix)).Done(signal =>
        {
            foreach (var replay in signal.Replays)
            {
                var gameObject = Instantiate(ReplayPrefab);
                gameObject.GetComponent<Replay>().Init(replay);
                // Each new entry is linked to the current last child before it is parented, so the
                // two become neighbours in the second and first navigation slots.
                if (InputTypeHelper.Controller && ReplaysContent.childCount > 0)
                {
                    var lastOne = ReplaysContent.GetChild(ReplaysContent.childCount - 1);
                    lastOne.GetComponent<ControllerSelectable>().ReplaceNavigation(null, gameObject.GetComponent<ControllerSelectable>(), null, null);
                    gameObject.GetComponent<ControllerSelectable>().ReplaceNavigation(lastOne.GetComponent<ControllerSelectable>(), null, null, null);
                }
                gameObject.transform.SetParent(ReplaysContent, false);
            }
            // Pressing A on the replay panel focuses the first replay. With no replays, A does
            // nothing.
            if (InputTypeHelper.Controller)
            {
                if (ReplaysContent.childCount > 0)
                {
                    var firstreplay = ReplaysContent.GetChild(0);
                    ReplayPanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                    ReplayPanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                    {
                        firstreplay.GetComponent<ControllerSelectable>().RequestFocus();
                    });
                }
                else
                {
                    ReplayPanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                }
            }
        });
    }

    /// <summary>
    /// Relinks the replay entries in child order. For n entries there are n-1 links: entry i-1's
    /// second slot points to entry i, and entry i's first slot back. With three entries, that is
    /// links 0–1 and 1–2.
    /// </summary>
    public void LinkReplays()
    {
        for (int i = 1; i < ReplaysContent.childCount; i++)
        {
            var entry = ReplaysContent.GetChild(i);
            var prevEntry = ReplaysContent.GetChild(i - 1);
            prevEntry.GetComponent<ControllerSelectable>().ReplaceNavigation(null, entry.GetComponent<ControllerSelectable>(), null, null);
            entry.GetComponent<ControllerSelectable>().ReplaceNavigation(prevEntry.GetComponent<ControllerSelectable>(), null, null, null);
        }
        // The panel's A action is reset first, so an empty list leaves it with no listener.
        ReplayPanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
        if (ReplaysContent.childCount > 0)
        {
            var firstreplay = ReplaysContent.GetChild(0);
            ReplayPanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
            {
                firstreplay.GetComponent<ControllerSelectable>().RequestFocus();
            });
        }
    }

    /// <summary>
    /// Resolves with the texture that ProfilePicsRepo returns for the URL. The static
    /// _profileImageURL is updated as a side effect.
    /// </summary>
    public static Promise<Texture> GetProfileImage(string profilePicUrl)
    {
        var def = new Deferred<Texture>();
        if (profilePicUrl == null)
            profilePicUrl = ddNetIdentityManager._.GamePrefix + "_STD";
        _profileImageURL = profilePicUrl;
        // The promise resolves only when the repo's promise is done. The returned promise takes
        // Item2 of the repo tuple as its texture.
        ProfilePicsRepo.Instance.GetProfilePic(profilePicUrl).Done(tuple =>
        {
            def.Resolve(tuple.Item2);
        });
        return def.Promise();
    }

    /// <summary>
    /// Called with the picked image key. Sending the change to the server and showing the new
    /// texture happen side by side.
    /// </summary>
    public void ImageChosen(string chosenImage)
    {

        // The texture swap and the picker closing below do not wait for this server reply.
        ProfileImageChanged(chosenImage);

        ProfilePicsRepo.Instance.GetProfilePic(chosenImage).Done(tuple =>
        {
            ProfileImage.texture = tuple.Item2;

            HideProfilePicPicker();
        });
    }

    /// <summary>
    /// Opens the picture picker: mark it shown, move controller focus to its cancel button,
    /// initialise it, then play the "Enter" transition.
    /// </summary>
    public void ShowProfilePicPicker()
    {
        ProfilePicChooserManager.Instance.Shown = true;
        SoundManager.Instance.Play("Click");
        if (InputTypeHelper.Controller)
        {
            FocusManager.Instance.RequestFocus(ProfilePicChooserManager.Instance.CancelButton.gameObject);
        }

        ProfilePicChooserManager.Instance.Init();
        ProfilePickerTweener.StartTransition("Enter", null);
    }

    /// <summary>
    /// Closes the picker the same way in reverse. With controller input, focus is revoked from
    /// everything inside the picker.
    /// </summary>
    public void HideProfilePicPicker()
    {
        ProfilePicChooserManager.Instance.Shown = false;
        SoundManager.Instance.Play("Click");
        ProfilePickerTweener.StartTransition("Exit", null);
        if (InputTypeHelper.Controller)
        {
            FocusManager.Instance.RevokeAllFocus(ProfilePicChooserManager.Instance.gameObject);
        }

    }


    /// <summary>
    /// Appends one button per friend to FriendsContent. Callers clear the list first:
    /// RegisterListeners calls ClearFriends, and Init goes through Clear.
    /// </summary>
    public void UpdateFriends(List<FriendInfo> friends)
    {
        // The "no friends" info is hidden only when there is at least one friend. ClearFriends
        // turns it back on.
        if (friends.Count > 0)
            InfoFriends.SetActive(false);
        var instances = new List<GameObject>();
        foreach (var friendInfo in friends)
        {
            // Buttons come from the TrashMan pool and go back to it in ClearFriends.
            var instance = TrashMan.spawn(ProfileSmallButtonPrefab.gameObject);
            instance.GetComponent<ProfileSmallButton>().Init(friendInfo, true);
            if (InputTypeHelper.Controller)
            {
                // The previous button is taken as FriendsContent's last child. That holds because
                // each instance is parented at the end of its loop pass.
                if (instances.Count > 0)
                {
                    var lastOne = FriendsContent.GetChild(FriendsContent.childCount - 1);
                    lastOne.GetComponent<ControllerSelectable>().ReplaceNavigation(null, instance.GetComponent<ControllerSelectable>(), null, null);
                    instance.GetComponent<ControllerSelectable>().ReplaceNavigation(lastOne.GetComponent<ControllerSelectable>(), null, null, null);
                }
                // Every friend's fourth slot leads to the search panel. A on a friend sends focus
                // back to the profile panel.
                instance.GetComponent<ControllerSelectable>().ReplaceNavigation(null, null, null, SearchInputFieldPanel.GetComponent<ControllerSelectable>());
                instance.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                instance.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                {
                    FocusManager.Instance.RevokeAllFocus(gameObject);
                    ProfilePanel.GetComponent<ControllerSelectable>().RequestFocus();
                });
            }
            instances.Add(instance);
            instance.transform.SetParent(FriendsContent);
            instance.transform.localScale = new Vector3(1, 1, 1);
            instance.transform.localPosition = new Vector3();
        }
        // With friends, A on the friends panel focuses the first friend, and the search panel and
        // every search result point to it through their third slot. Without friends, A goes to the
        // search panel and those third-slot links are removed.
        if (InputTypeHelper.Controller)
        {
            if (instances.Count > 0)
            {
                var firstfriend = instances[0];
                FriendsPanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                FriendsPanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                {
                    firstfriend.GetComponent<ControllerSelectable>().RequestFocus();
                });
                SearchInputFieldPanel.GetComponent<ControllerSelectable>().ReplaceNavigation(null, null, firstfriend.GetComponent<ControllerSelectable>(), null);

                foreach (Transform newfriend in NewFriendsContent)
                {
                    newfriend.gameObject.GetComponent<ControllerSelectable>().ReplaceNavigation(null, null, firstfriend.GetComponent<ControllerSelectable>(), null);
                }
            }
            else
            {
                FriendsPanel.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                FriendsPanel.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                { SearchInputFieldPanel.GetComponent<ControllerSelectable>().RequestFocus(); });
                SearchInputFieldPanel.GetComponent<ControllerSelectable>().RemoveNavigation(false, false, true, false);
                foreach (Transform newfriend in NewFriendsContent)
                {
                    newfriend.gameObject.GetComponent<ControllerSelectable>().RemoveNavigation(false, false, true, false);
                }
            }
        }
    }

    /// <summary>
    /// Resets the screen to a blank, non-editable state. Init runs this before it fills in a new
    /// profile.
    /// </summary>
    public void Clear()
    {
        ClearFriends();
        ClearNewFriends();
        // Each field is first set to a space and then emptied, so its text always changes during
        // the reset.
        NameInputField.text = " ";
        NameInputField.text = string.Empty;
        SearchInputField.text = " ";
        SearchInputField.text = string.Empty;
        GamesWonText.text = string.Empty;
        GamesLostText.text = string.Empty;
        GamesPlayedText.text = string.Empty;
        FriendlyGamesLostText.text = string.Empty;
        FriendlyGamesPlayedText.text = string.Empty;
        FriendlyGamesWonText.text = string.Empty;
        ELOText.text = string.Empty;
        AddButton.gameObject.SetActive(false);
        // The default picture's reply is not checked against ID. A later Init sets the real
        // picture through its own request.
        GetProfileImage(ddNetIdentityManager._.GamePrefix + "_STD").Done(texture =>
        {
            ProfileImage.texture = texture;
        });
        NameInputField.interactable = false;
        SearchInputField.interactable = false;
        // All rank images are hidden until LoadRanking picks one.
        foreach (var rankImage in RankImages)
        {
            rankImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Children are copied to a list before they are despawned, so the transform's child list is
    /// not changed while it is being walked. The same pattern is used in ClearFriends and
    /// ClearReplays.
    /// </summary>
    private void ClearNewFriends()
    {
        var toDestory = new List<GameObject>();
        foreach (Transform item in NewFriendsContent)
        {
            toDestory.Add(item.gameObject);
        }
        foreach (var item in toDestory)
        {
            TrashMan.despawn(item);
        }
        InfoSearch.SetActive(true);
    }

    private void ClearFriends()
    {
        var toDestory = new List<GameObject>();
        foreach (Transform item in FriendsContent)
        {
            toDestory.Add(item.gameObject);
        }
        foreach (var item in toDestory)
        {
            TrashMan.despawn(item);
        }
        // Turns the "no friends" info back on. UpdateFriends hides it again if any friends arrive.
        InfoFriends.SetActive(true);
    }

    protected void ClearReplays()
    {
        var toDestory = new List<GameObject>();
        foreach (Transform item in ReplaysContent)
        {
            toDestory.Add(item.gameObject);
        }
        foreach (var item in toDestory)
        {
            TrashMan.despawn(item);
        }
    }

    /// <summary>
    /// Logs out of the identity manager and overwrites the stored user key with the text "null". On
    /// Android the app then quits, and elsewhere OnLogout runs.
    /// </summary>
    public void LogoutClicked()
    {
        SoundManager.Instance.Play("Click");
        ddNetIdentityManager.Instance.Logout();
        PPrefs.SetString("GalterixUser", "null");
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.Quit();
            return;
        }
        OnLogout.Invoke();
    }

    /// <summary>
    /// Searches users by display name and lists the results under NewFriendsContent. They are
    /// linked for controller navigation next to the friends list and the search field.
    /// </summary>
    public void SearchFriendsClicked()
    {
        SoundManager.Instance.Play("Click");
        ClearNewFriends();
        // Text shorter than 3 characters is not sent: "ab" shows the search error, while "abc" is
        // searched.
        if (SearchInputField.text.Length < 3)
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Search error"), I2.Loc.ScriptLocalization.Get("Ok"), () =>
            {
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
            });
            return;
        }
        Net.Social.SearchForUsersWithDisplayName(new StringSignal(SearchInputField.text))
            .Done(signal =>
            {
                // The list is cleared again when the reply arrives, because the earlier clear came
                // before the request was sent.
                ClearNewFriends();
                if (signal.Users.Count > 0)
                    InfoSearch.SetActive(false);
                ControllerSelectable lastInstance = null;
                // With a controller, each result's third slot points to the first friend, or to
                // nothing if there are no friends.
                if (InputTypeHelper.Controller && FriendsContent.childCount > 0)
                {
                    lastInstance = FriendsContent.GetChild(0).GetComponent<ControllerSelectable>();
                }
                foreach (var friend in signal.Users)
                {
                    var instance = TrashMan.spawn(ProfileSmallButtonPrefab.gameObject);
                    if (InputTypeHelper.Controller)
                    {
                        // Each new result is linked to the previous last child before it is
                        // parented, so up leads from each result to the next one and down back.
                        if (NewFriendsContent.childCount > 0)
                        {
                            var lastOne = NewFriendsContent.GetChild(NewFriendsContent.childCount - 1);
                            lastOne.GetComponent<ControllerSelectable>().ReplaceNavigation(instance.GetComponent<ControllerSelectable>(), null, null, null);
                            instance.GetComponent<ControllerSelectable>().ReplaceNavigation(null, lastOne.GetComponent<ControllerSelectable>(), null, null);
                        }
                        // Each result's fourth slot leads to the search panel. A on a result
                        // returns focus to the profile panel.
                        instance.GetComponent<ControllerSelectable>().ReplaceNavigation(null, null, lastInstance ? lastInstance : null, SearchInputFieldPanel.GetComponent<ControllerSelectable>());
                        instance.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                        instance.GetComponent<ControllerSelectable>().OnA.AddListener(() =>
                        {
                            FocusManager.Instance.RevokeAllFocus(gameObject);
                            ProfilePanel.GetComponent<ControllerSelectable>().RequestFocus();
                        });
                    }
                    instance.transform.SetParent(NewFriendsContent);
                    instance.transform.localScale = new Vector3(1, 1, 1);
                    instance.GetComponent<ProfileSmallButton>().Init(friend, false);
                    instance.transform.localPosition = new Vector3();
                }
                // With results, the search panel and search button point to the first result
                // through their first slot, and focus moves there. Without results, that slot is
                // removed from both.
                if (InputTypeHelper.Controller)
                {
                    if (NewFriendsContent.childCount > 0)
                    {
                        var fistnewfriend = NewFriendsContent.GetChild(0);
                        SearchInputFieldPanel.GetComponent<ControllerSelectable>().ReplaceNavigation(fistnewfriend.GetComponent<ControllerSelectable>(), null, null, null);
                        SearchButton.GetComponent<ControllerSelectable>().ReplaceNavigation(fistnewfriend.GetComponent<ControllerSelectable>(), null, null, null);
                        FocusManager.Instance.RequestFocus(fistnewfriend.gameObject);
                    }
                    else
                    {
                        SearchInputFieldPanel.GetComponent<ControllerSelectable>().RemoveNavigation(true, false, false, false);
                        SearchButton.GetComponent<ControllerSelectable>().RemoveNavigation(true, false, false, false);
                    }
                }
                // After 0.1 seconds the enclosing ScrollRect is set to normalized position (1, 1),
                // which is the top of its vertical range.
                Run.After(0.1f, () => { NewFriendsContent.transform.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(1, 1); });
            });
    }

    /// <summary>
    /// Sends a friend request for the shown profile, using the name currently in the field and the
    /// shown picture URL.
    /// </summary>
    public void AddFriendClicked()
    {
        SoundManager.Instance.Play("Click");
        // The friend is added to the local repo at once. It is removed again if the server answers
        // false or cannot be reached.
        var fi = new FriendInfo
        {
            ddNetAccountID = ID,
            DisplayName = NameInputField.text,
            ProfilePicUrl = this.profile.ProfilePicUrl,
            AcceptedSelf = true
        };
        ProfileRepo.Instance.AddFriend(fi);
        Net.Social.PublishFriendRequest(new FriendInfoSignal(fi)).Done(ret =>
        {
            if (ret.Value)
            {
                ProfileRepo.Instance.MyProfile.Done(info =>
                {
                    // On success the screen switches to the user's own profile, with add enabled
                    // and no accept or reject buttons.
                    Init(info, info.ddNetId == AccountInformationHolder.Instance.Id, true, false);
                });

            }
            else
            {
                ProfileRepo.Instance.RemoveFriend(fi.ddNetAccountID);
            }
        }).Fail(() => ProfileRepo.Instance.RemoveFriend(fi.ddNetAccountID));
    }

    /// <summary>
    /// Removes the shown user from the local repo first, then asks the server. When the server
    /// replies, the screen switches to the own profile.
    /// </summary>
    public void RemoveFriendClicked()
    {
        SoundManager.Instance.Play("Click");
        ProfileRepo.Instance.RemoveFriend(ID);
        Net.Social.RemoveFriend(new GuidSignal(ID)).Done(_ =>
        {
            ProfileRepo.Instance.MyProfile.Done(info =>
            {
                Init(info, info.ddNetId == AccountInformationHolder.Instance.Id, true, false);
            });
        });
    }

    /// <summary>
    /// Each tab handler plays the click sound, queues a named transition, loads what the tab needs
    /// and, with a controller, points the profile panel's first two slots at that tab and its
    /// panel.
    /// </summary>
    public void RankingClicked()
    {
        SoundManager.Instance.Play("Click");
        zfTransitionQueueManager.Instance.Play("ProfileToRanking");
        LoadRanking();

        if (InputTypeHelper.Controller)
        {
            ProfilePanel.GetComponent<ControllerSelectable>().ReplaceNavigation(RankingTab.GetComponent<ControllerSelectable>(), RankingPanel.GetComponent<ControllerSelectable>(), null, null);
        }
    }

    /// <summary>
    /// The statistics tab only gets a first-slot link, and the panel's second slot is removed.
    /// </summary>
    public void StatisticsClicked()
    {
        SoundManager.Instance.Play("Click");
        zfTransitionQueueManager.Instance.Play("ProfileToStatistics");
        LoadStatistics();
        if (InputTypeHelper.Controller)
        {
            ProfilePanel.GetComponent<ControllerSelectable>().ReplaceNavigation(StatisticsTab.GetComponent<ControllerSelectable>(), null, null, null);
            ProfilePanel.GetComponent<ControllerSelectable>().RemoveNavigation(false, true, false, false);
        }
    }

    public void ReplayClicked()
    {
        SoundManager.Instance.Play("Click");
        zfTransitionQueueManager.Instance.Play("ProfileToReplay");
        LoadReplays();
        if (InputTypeHelper.Controller)
        {
            ProfilePanel.GetComponent<ControllerSelectable>().ReplaceNavigation(ReplayTab.GetComponent<ControllerSelectable>(), ReplayPanel.GetComponent<ControllerSelectable>(), null, null);
        }
    }

    /// <summary>
    /// Achievements are not reloaded here. Init has already loaded them.
    /// </summary>
    public void AchievementsClicked()
    {
        SoundManager.Instance.Play("Click");
        zfTransitionQueueManager.Instance.Play("ProfileToAchievements");
        if (InputTypeHelper.Controller)
        {
            ProfilePanel.GetComponent<ControllerSelectable>().ReplaceNavigation(AchievementsTab.GetComponent<ControllerSelectable>(), AchievementsPanel.GetComponent<ControllerSelectable>(), null, null);
        }
    }

    public void ProfileClicked()
    {
        SoundManager.Instance.Play("Click");
        MenuToProfile();
    }

    /// <summary>
    /// The optional action is passed to the transition queue together with the "MenuToProfile"
    /// transition.
    /// </summary>
    public void MenuToProfile(System.Action action = null)
    {
        zfTransitionQueueManager.Instance.Play("MenuToProfile", action);
        if (InputTypeHelper.Controller)
        {
            ProfilePanel.GetComponent<ControllerSelectable>().ReplaceNavigation(FriendsTab.GetComponent<ControllerSelectable>(), FriendsPanel.GetComponent<ControllerSelectable>(), null, null);
        }
    }

    /// <summary>
    /// Sends the new display name together with the last requested picture URL, behind a blocking
    /// message. Success updates the saved name and oldname. Failure puts oldname back in the field.
    /// </summary>
    public void NameChanged(string newname)
    {
        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Changing Name"));
        Net.Social.SetDisplayName(new SetProfileNameAndImageSignal(newname, _profileImageURL)).Done(signal =>
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
            // Done means the server accepted the request. The stored name is saved even when it
            // differs from the requested one.
            if (signal.Done)
            {
                PPrefs.SetString("ProfileName", signal.DisplayName);
                // The server may store a different name than the one asked for. The field then
                // shows the stored name, and the saved name and oldname follow it.
                if (signal.NameChanged)
                {
                    zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("NameChangeTakenChanged"), I2.Loc.ScriptLocalization.Get("Ok"), () =>
                    {
                        LoadingBlockerManager.Instance.HideBlock();
                    });
                    NameInputField.text = signal.DisplayName;
                }
                oldname = signal.DisplayName;
            }
            else
            {
                // A rejected name is undone in the field first, then the user sees an error. The
                // error code "taken" selects its own message, and any other code gets the general
                // one.
                NameInputField.text = oldname;
                string message = I2.Loc.ScriptLocalization.Get("NameChangeError");
                if (signal.ErrorCode == "taken")
                    message = I2.Loc.ScriptLocalization.Get("NameChangeErrorTaken");
                SoundManager.Instance.Play("Error");
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(message, I2.Loc.ScriptLocalization.Get("Ok"), () =>
                {
                    LoadingBlockerManager.Instance.HideBlock();
                });
            }
        }).Fail(signal =>
        {
            // If the request fails outright, the reply's error text is shown, or a fixed message
            // if it is empty. Ok returns to the profile view.
            string text = string.IsNullOrEmpty(signal.Error) ? "An error occured." : signal.Error;
            SoundManager.Instance.Play("Error");
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(text, I2.Loc.ScriptLocalization.Get("Ok"), () =>
            {
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                ProfileClicked();
            });
        });
    }

    /// <summary>
    /// Sends the new picture key together with the name currently in the field. The key is saved
    /// locally only after the server call succeeds.
    /// </summary>
    public void ProfileImageChanged(string newimage)
    {
        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Changing Image"));
        Net.Social.SetProfileImage(new SetProfileNameAndImageSignal(NameInputField.text, newimage)).Done(signal =>
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
            PPrefs.SetString("ProfileImage", newimage);
        }).Fail(signal =>
        {
            string text = string.IsNullOrEmpty(signal.Error) ? "An error occured." : signal.Error;
            SoundManager.Instance.Play("Error");
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(text, I2.Loc.ScriptLocalization.Get("Ok"), () =>
            {
                zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                ProfileClicked();
            });
        });
    }

    /// <summary>
    /// Adds the shown user locally as a friend with both sides accepted. It then answers the
    /// request as accepted and reloads the own profile once the server replies.
    /// </summary>
    public void AcceptFriendship()
    {
        SoundManager.Instance.Play("Click");
        ProfileRepo.Instance.AddFriend(new FriendInfo
        {
            ddNetAccountID = ID,
            DisplayName = NameInputField.text,
            ProfilePicUrl = this.profile.ProfilePicUrl,
            AcceptedOther = true,
            AcceptedSelf = true,
            GamesInfo = profile.GamesInfo
        });
        // The first flag selects accept (true) or reject (false). RejectFriendship sends false
        // after removing the user from the repo.
        Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(true, false, ID))
            .Done(_ =>
            {
                LoadOwnProfile();
            });
    }

    public void RejectFriendship()
    {
        SoundManager.Instance.Play("Click");
        ProfileRepo.Instance.RemoveFriend(ID);
        Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(false, false, ID))
            .Done(_ =>
            {
                LoadOwnProfile();
            });
    }

    /// <summary>
    /// Logs in, shows the signed-in user's profile, and resolves once Init has run. The chain is
    /// RegisterOrLogin, then LPManager.Login, then ProfileRepo.MyProfile.
    /// </summary>
    public Promise LoadOwnProfile()
    {
        var def = new Deferred();
        ddNetIdentityManager.Instance.RegisterOrLogin().Done(_ =>
        {
            // While the profile loads, a blocking message offers Cancel, which logs out and raises
            // OnLogout.
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(I2.Loc.ScriptLocalization.Get("Loading Profile"), I2.Loc.ScriptLocalization.Get("Cancel"), () =>
            {
                ddNetIdentityManager.Instance.Logout();
                OnLogout.Invoke();
            }, 7f);
            LPManager.Instance.Login().Done(s =>
            {
                ProfileRepo.Instance.MyProfile.Done(info =>
                {
                    zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                    // The block is hidden just before the own profile is shown through Init with
                    // isOwn set.
                    Init(info, true);
                    def.Resolve();
                })
                    .Fail(err =>
                    {
                        def.Reject(err);
                    });
            }).Fail(s =>
            {
                def.Reject();
            });
        }).Fail(err =>
        {
            // Only a failure of RegisterOrLogin raises OnLogout. Later failures just reject the
            // returned promise.
            OnLogout.Invoke();
            def.Reject(err);
        });
        return def.Promise();
    }


    /// <summary>
    /// Despawns every replay entry with the given id. With a controller, the rest are relinked and
    /// one of them gets focus.
    /// </summary>
    public void RemoveReplay(Guid replayId)
    {
        int index = 0;
        var toDestory = new List<GameObject>();
        // Matching entries are collected first and despawned afterwards, so the child list is not
        // changed while it is being walked.
        foreach (Transform item in ReplaysContent)
        {
            if (item.GetComponent<Replay>().ReplayId == replayId)
            {
                toDestory.Add(item.gameObject);
            }
        }
        foreach (var item in toDestory)
        {
            TrashMan.despawn(item);
        }
        if (InputTypeHelper.Controller)
        {
            // Relinking and refocusing run after a 0.01 second delay, not at once.
            Run.After(0.01f, () =>
            {
                LinkReplays();
                // With index at 0, Math.Min picks child 0, so focus goes to the first remaining
                // replay. If none remain, focus is not moved.
                if (ReplaysContent.childCount > 0)
                    FocusManager.Instance.RequestFocus(ReplaysContent.GetChild(Math.Min(index, ReplaysContent.childCount - 1)).gameObject);
            });
        }
    }

    /// <summary>
    /// Asks for confirmation twice. Only a yes to both sends the delete request, and its success
    /// logs the user out. A no at either step just hides the panel.
    /// </summary>
    public void DeleteProfile()
    {
        YesNoActionPanelManager.Instance.Init(I2.Loc.ScriptLocalization.Get("DeleteAccount1"), () =>
        {
            YesNoActionPanelManager.Instance.Init(I2.Loc.ScriptLocalization.Get("DeleteAccount2"), () =>
            {
                Net.Social.DeleteAccount(new EmptySignal()).Done(() =>
                {
                    LogoutClicked();
                });

            }, () =>
            {
                YesNoActionPanelManager.Instance.Hide();
            });
        }, () =>
        {
            YesNoActionPanelManager.Instance.Hide();
        });
    }
}
