using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>The account part of the scene: the panels, lists and prefabs that the profile, friends, chat, ranking and password-reset screens index.</summary>
public static partial class Scene
{
    static partial void ForAccount()
    {
        accountPrefabs = null;
        // The reset panel moves in and out with its own tweener; step two is a panel of its own.
        var reset = Get<ResetPasswordManager>();
        Need<zfUGUITweener>(reset.gameObject);
        var step2 = Child<zfUGUITweener>(reset, "ResetPasswordManager.Step2Tweener");
        Set(reset, "Step2Tweener", step2);
        // The login panel's "forgot password" button opens it; cancelling it goes back to the login panel.
        var forgot = Child<Button>(Get<LoginPanel>(), "LoginPanel.ForgotPasswordButton");
        forgot.onClick.AddListener(Get<LoginPanel>().ForgotPasswordClicked);

        // Profile: a friend or search result entry (prefab), the rank images, the picker panel, and
        // the search results inside a scroll view.
        var profile = Get<ProfileManager>();
        var entry = Template<ProfileSmallButton>("ProfileSmallButton");
        entry.Badges = new Assets._DDNetSharedScripts.UI.MenuScreen.BadgeTuple[0];
        Clicks(entry.gameObject, "Clicked");
        profile.ProfileSmallButtonPrefab = entry;
        // In a controller build the profile and friends panels take focus and link the entries.
        foreach (var part in new Component[] { entry, profile.ProfilePanel, profile.ChangeProfilePicButton, profile.FriendsPanel, profile.SearchInputFieldPanel })
            part.gameObject.AddComponent<ControllerSelectable>();
        profile.RankImages = new Image[10];
        for (int i = 0; i < profile.RankImages.Length; i++) profile.RankImages[i] = Child<Image>(profile, "ProfileManager.RankImages" + i);
        profile.ProfilePickerTweener = Child<zfUGUITweener>(profile, "ProfileManager.ProfilePickerTweener");
        var scroll = Child<ScrollRect>(profile, "ProfileManager.NewFriendsScroll");
        profile.NewFriendsContent.SetParent(scroll.transform, false);
        scroll.content = (RectTransform)profile.NewFriendsContent;

        // The small profile card of a player in a game: its rank images, and the add button's icon.
        var small = Get<BVBSmallProfileManager>();
        small.RankImages = new Image[10];
        for (int i = 0; i < small.RankImages.Length; i++) small.RankImages[i] = Child<Image>(small, "BVBSmallProfileManager.RankImages" + i);
        Child<Image>(small.AddButton, "BVBSmallProfileManager.AddButtonIcon");

        // The row of player cards in a game.
        var cards = Get<AllSmallProfilesManager>();
        cards.SmallProfiles = new SmallProfileIndependent[4];
        for (int c = 0; c < cards.SmallProfiles.Length; c++)
        {
            var card = cards.SmallProfiles[c] = Child<SmallProfileIndependent>(cards, "AllSmallProfilesManager.SmallProfiles" + c);
            card.RankImages = new Image[10];
            for (int i = 0; i < card.RankImages.Length; i++) card.RankImages[i] = Child<Image>(card, "SmallProfileIndependent.RankImages" + i);
            Child<Image>(card.AddButton, "SmallProfileIndependent.AddButtonIcon");
            card.gameObject.SetActive(false);
        }

        // The picture chooser builds its grid from rows of four pictures.
        var row = Template<RectTransform>("PicRow").gameObject;
        for (int i = 0; i < 4; i++)
        {
            var cell = new GameObject("Pic" + i);
            cell.transform.SetParent(row.transform, false);
            cell.AddComponent<RawImage>();
            cell.AddComponent<Button>();
            cell.AddComponent<ControllerSelectable>();
        }
        Get<ProfilePicChooserManager>().PicRowPrefab = row;

        // Chat threads: a thread row (clicked to open it), a chat line and a friend request notice.
        var chat = Get<ChatThreadsManager>();
        var thread = Template<ChatThreadInfoObject>("ChatThreadInfoObject");
        thread.gameObject.AddComponent<Image>();
        thread.gameObject.AddComponent<ControllerSelectable>();
        thread.gameObject.AddComponent<SubmitClicks>();
        chat.ChatThreadPrefab = thread;
        chat.ChatElementPrefab = Template<ChatElement>("ChatElement");
        chat.FriendNotificationPrefab = Template<FriendNotification>("FriendNotification");

        // The privacy signer: its panel's tweener; each toggle re-checks the accept button, which accepts.
        var privacy = Get<PrivacySignerManager>();
        Set(privacy, "Tweener", Need<zfUGUITweener>(privacy.gameObject));
        foreach (var toggle in new[] { "EulaToggle", "PrivacyToggle", "TermsOfUseToggle" })
            Field<Toggle>(privacy, toggle).onValueChanged.AddListener(on => privacy.ToggleChange());
        Field<Button>(privacy, "AcceptButton").onClick.AddListener(privacy.AcceptClicked);
        // In a controller build the stick goes down the toggles (A ticks one) to the accept button.
        Linked(false, Field<Toggle>(privacy, "EulaToggle"), Field<Toggle>(privacy, "PrivacyToggle"), Field<Toggle>(privacy, "TermsOfUseToggle"), Field<Button>(privacy, "AcceptButton"));

        // In-game chat: one line prefab per seat.
        var gameChat = Get<GameChatManager>();
        gameChat.Player1ChatElement = Template<GameChatElement>("GameChatElement1");
        gameChat.Player2ChatElement = Template<GameChatElement>("GameChatElement2");
        gameChat.Player3ChatElement = Template<GameChatElement>("GameChatElement3");
        gameChat.Player4ChatElement = Template<GameChatElement>("GameChatElement4");
        gameChat.Player5ChatElement = Template<GameChatElement>("GameChatElement5");

        // Awards in a game: six slots with shadows and counts, a big and a small sprite per colour,
        // and the pop-up in player colours.
        var awards = Get<AwardManager>();
        var slots = new SpriteRenderer[6];
        var shadows = new SpriteRenderer[6];
        var counts = new TMPro.TextMeshPro[6];
        for (int i = 0; i < 6; i++)
        {
            slots[i] = Child<SpriteRenderer>(awards, "AwardManager.awardSlots" + i);
            shadows[i] = Child<SpriteRenderer>(awards, "AwardManager.awardShadows" + i);
            counts[i] = Child<TMPro.TextMeshPro>(slots[i], "AwardManager.awardTexts" + i);
        }
        awards.bigAwardSprites = Sprites("AwardBig", 6);
        awards.smallAwardSprites = Sprites("AwardSmall", 6);
        Set(awards, "awardSlots", slots);
        Set(awards, "awardShadows", shadows);
        Set(awards, "awardTexts", counts);
        var info = Child<AwardInfo>(awards, "AwardManager.info");
        Set(info, "playerColors", new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.white });
        Set(awards, "info", info);

        // The achievements list: one locked and one unlocked icon for each achievement the server awards, locked at first.
        var achievements = FindComponent("AchievementsDisplayManager");
        var icons = new[] { "PlayOnlineGame", "WinOnlineGame" };
        var holders = new Assets.Scripts.UIScripts.AchievementHolder[icons.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            holders[i] = new Assets.Scripts.UIScripts.AchievementHolder { Name = icons[i] };
            holders[i].LockedImage = Child<Image>(achievements, "Achievement." + icons[i] + ".Locked").gameObject;
            holders[i].UnlockedImage = Child<Image>(achievements, "Achievement." + icons[i] + ".Unlocked").gameObject;
            holders[i].UnlockedImage.SetActive(false);
        }
        Set(achievements, "AchievementIconsList", holders);

        // The leaderboard: ten top rows and five rows around the player, each a button.
        var ranking = Get<RankingManager>();
        ranking.Top10Ranks = Rows(ranking, "RankingManager.Top10Ranks", 10);
        ranking.CloseRanks = Rows(ranking, "RankingManager.CloseRanks", 5);

        AccountNavigation(profile, forgot, step2);
    }

    /// <summary>
    /// The controller build's account screens (GAME_CONTROLLER=1): what their code asks focus for holds a
    /// ControllerSelectable, a panel's buttons and lists sit inside the panel (in front of it), and the
    /// stick, A and B lead from one to the next.
    /// </summary>
    static void AccountNavigation(ProfileManager profile, Button forgot, zfUGUITweener step2)
    {
        // The profile panel's buttons: A on the panel asks focus for one of them, a click or A does its job, B goes back.
        var panel = profile.ProfilePanel.GetComponent<ControllerSelectable>();
        var own = new (Button button, UnityAction click)[] { (profile.ChangeProfilePicButton, profile.ShowProfilePicPicker),
            (profile.AddButton, profile.AddFriendClicked), (profile.AcceptButton, profile.AcceptFriendship),
            (profile.RejectButton, profile.RejectFriendship), (profile.RemoveButton, profile.RemoveFriendClicked) };
        foreach (var (button, click) in own)
        {
            button.transform.SetParent(panel.transform, false);
            button.onClick.AddListener(click);
            var selectable = Need<ControllerSelectable>(button.gameObject);
            selectable.OnB.AddListener(selectable.RevokeFocus);
        }

        // The picture chooser: its cancel button (a click, A or B) closes it.
        var cancel = Get<ProfilePicChooserManager>().CancelButton;
        cancel.onClick.AddListener(profile.HideProfilePicPicker);
        cancel.gameObject.AddComponent<ControllerSelectable>().OnB.AddListener(profile.HideProfilePicPicker);

        // The profile's sub-tabs side by side above the panel: a click or A shows that part (the friends are the
        // profile's first part, and the panel starts linked to them as the friends tab links it).
        var tabs = Linked(true, profile.FriendsTab, profile.AchievementsTab, profile.StatisticsTab, profile.RankingTab, profile.ReplayTab);
        var parts = new UnityAction[] { profile.ProfileClicked, profile.AchievementsClicked, profile.StatisticsClicked, profile.RankingClicked, profile.ReplayClicked };
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].GetComponent<Button>().onClick.AddListener(parts[i]);
            tabs[i].AddNavigation(down: panel);
        }
        // Each part's panel leads back up to the profile panel; the replays are listed in theirs.
        foreach (var part in new[] { profile.FriendsPanel, profile.AchievementsPanel, profile.RankingPanel, profile.ReplayPanel })
            Need<ControllerSelectable>(part.gameObject).AddNavigation(up: panel);
        profile.ReplaysContent.SetParent(profile.ReplayPanel.transform, false);
        profile.ReplayPrefab.AddComponent<ControllerSelectable>();

        // Friends: the list and the search sit in the friends panel; A on the search hands focus to its field, the
        // search button is beside it.
        var friends = profile.FriendsPanel.GetComponent<ControllerSelectable>();
        profile.FriendsContent.SetParent(friends.transform, false);
        var search = profile.SearchInputFieldPanel.GetComponent<ControllerSelectable>();
        search.transform.SetParent(friends.transform, false);
        profile.SearchInputField.transform.SetParent(search.transform, false);
        profile.SearchButton.transform.SetParent(search.transform, false);
        search.OnA.AddListener(() => FocusManager.Instance.RequestFocus(profile.SearchInputField.gameObject));
        profile.SearchButton.onClick.AddListener(profile.SearchFriendsClicked);
        var searchButton = profile.SearchButton.gameObject.AddComponent<ControllerSelectable>();
        search.AddNavigation(right: searchButton);
        searchButton.AddNavigation(left: search);

        // The login and register panels open from two buttons beside the profile panel.
        var login = Get<LoginPanel>();
        var signIn = Child<Button>(login, "LoginPanel.LoginButton");
        signIn.onClick.AddListener(login.LoginClicked);
        var toLogin = Opener(profile.ProfilePanel, "ProfileManager.LoginButton", login.Show, login.Cancel, login.EmailField, login.PasswordField, signIn, forgot);
        var register = Get<RegisterPanel>();
        var done = Child<Button>(register, "RegisterPanel.RegisterButton");
        done.onClick.AddListener(register.RegisterClicked);
        var toRegister = Opener(profile.ProfilePanel, "ProfileManager.RegisterButton", register.Show, register.Cancel, register.EmailField, register.PasswordField, register.RepeatField, done);
        panel.SetNavigation(tabs[0], friends, toLogin, toRegister);
        toLogin.AddNavigation(right: panel);
        toRegister.AddNavigation(left: panel);

        // Messages: the messages pane (its lines inside its scroll view), and the input field in its container (A
        // hands focus to the field).
        var chat = Get<ChatThreadsManager>();
        chat.MessagesContent.SetParent(chat.MessagesScrollRect.transform, false);
        chat.MessagesScrollRect.content = (RectTransform)chat.MessagesContent;
        chat.MessagesContainer = chat.MessagesScrollRect.gameObject.AddComponent<ControllerSelectable>();
        var input = Child(chat.gameObject, "ChatThreadsManager.InputFieldContainer");
        chat.MessageInputField.transform.SetParent(input.transform, false);
        chat.MessageInputButton.transform.SetParent(input.transform, false);
        chat.InputFieldContainer = input.AddComponent<ControllerSelectable>();
        chat.InputFieldContainer.OnA.AddListener(() => FocusManager.Instance.RequestFocus(chat.MessageInputField.gameObject));

        // The password reset: step one's address fields sit in a row (which takes focus first; A hands it to the
        // first field), step two's in its own panel; each ends in its button, and B leaves the reset.
        var reset = Get<ResetPasswordManager>();
        var row = Child(reset.gameObject, "ResetPasswordManager.EmailRow").AddComponent<ControllerSelectable>();
        var send = Child<Button>(row, "ResetPasswordManager.RequestCodeButton");
        send.onClick.AddListener(reset.RequestCode);
        var resetButton = Child<Button>(step2, "ResetPasswordManager.ResetButton");
        resetButton.onClick.AddListener(reset.ResetPassword);
        var steps = new[] { Linked(true, Field<InputField>(reset, "EmailTextField1"), Field<InputField>(reset, "EmailTextField2"), Field<InputField>(reset, "EmailTextField3"), send),
            Linked(false, Field<InputField>(reset, "CodeTextField"), Field<InputField>(reset, "PasswordTextField"), Field<InputField>(reset, "RepeatTextField"), resetButton) };
        row.OnA.AddListener(() => row.MoveFocus(steps[0][0].gameObject));
        row.OnB.AddListener(reset.Cancel);
        for (int s = 0; s < steps.Length; s++)
            foreach (var item in steps[s])
            {
                item.transform.SetParent(s == 0 ? row.transform : step2.transform, false);
                item.OnB.AddListener(reset.Cancel);
            }
    }

    /// <summary>
    /// A button in the profile panel that opens another panel: a click or A shows it, and A hands focus on to
    /// the panel's first part; the stick goes down its parts, and B on them closes it and comes back.
    /// </summary>
    static ControllerSelectable Opener(Component panel, string name, UnityAction show, UnityAction cancel, params Component[] parts)
    {
        var button = Child<Button>(panel, name);
        button.onClick.AddListener(show);
        var opener = button.gameObject.AddComponent<ControllerSelectable>();
        var items = Linked(false, parts);
        opener.OnA.AddListener(() => opener.MoveFocus(items[0].gameObject));
        foreach (var item in items)
            item.OnB.AddListener(() => { cancel(); item.MoveFocus(opener.gameObject); });
        return opener;
    }

    /// <summary>The parts' ControllerSelectables, each linked to the next by the stick: across (left, right) or down (up, down).</summary>
    static ControllerSelectable[] Linked(bool across, params Component[] parts)
    {
        var items = Array.ConvertAll(parts, part => Need<ControllerSelectable>(part.gameObject));
        for (int i = 1; i < items.Length; i++)
        {
            if (across)
            {
                items[i - 1].AddNavigation(right: items[i]);
                items[i].AddNavigation(left: items[i - 1]);
            }
            else
            {
                items[i - 1].AddNavigation(down: items[i]);
                items[i].AddNavigation(up: items[i - 1]);
            }
        }
        return items;
    }

    /// <summary>Blank sprites named name0, name1 ... (missing art).</summary>
    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Sprite.Create(new Texture2D(2, 2) { name = name + i }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        return sprites;
    }

    static RankData[] Rows(Component parent, string name, int count)
    {
        var rows = new RankData[count];
        for (int i = 0; i < count; i++)
        {
            var button = Child<Button>(parent, name + i);
            rows[i] = button.gameObject.AddComponent<RankData>();
        }
        return rows;
    }

    /// <summary>A child of the component's object carrying a new component of that type.</summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        return Child(parent.gameObject, name).AddComponent<T>();
    }

    static GameObject accountPrefabs;

    /// <summary>A template (a prefab) carrying a new component of that type: active itself, so that its copies are, but kept in an inactive holder.</summary>
    static T Template<T>(string name) where T : Component
    {
        if (accountPrefabs == null)
        {
            accountPrefabs = new GameObject("AccountPrefabs");
            accountPrefabs.SetActive(false);
        }
        return Child<T>(accountPrefabs.transform, name);
    }

    /// <summary>The object's component of that type, added when it has none.</summary>
    static T Need<T>(GameObject go) where T : Component
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>A button on the object whose click calls that method of the object's scripts, as a scene's wiring does (kept by copies).</summary>
    static void Clicks(GameObject go, string method)
    {
        Need<Button>(go);
        go.AddComponent<AccountClick>().Method = method;
    }

    class AccountClick : MonoBehaviour
    {
        public string Method;

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => SendMessage(Method));
        }
    }

    /// <summary>A (submit) on an object that a click opens, such as a chat thread's row, clicks it.</summary>
    class SubmitClicks : MonoBehaviour, ISubmitHandler
    {
        public void OnSubmit(BaseEventData eventData)
        {
            ExecuteEvents.Execute(gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }
    }
}
