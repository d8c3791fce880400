using UnityEngine;
using UnityEngine.UI;

/// <summary>The account part of the scene: the panels, lists and prefabs that the profile, friends, chat, ranking and password-reset screens index.</summary>
public static partial class Scene
{
    static partial void ForAccount()
    {
        prefabs = null;
        // The reset panel moves in and out with its own tweener; step two is a panel of its own.
        var reset = Get<ResetPasswordManager>();
        Need<zfUGUITweener>(reset.gameObject);
        Set(reset, "Step2Tweener", Child<zfUGUITweener>(reset, "ResetPasswordManager.Step2Tweener"));
        // The login panel's "forgot password" button opens it; cancelling it goes back to the login panel.
        Child<Button>(Get<LoginPanel>(), "LoginPanel.ForgotPasswordButton").onClick.AddListener(Get<LoginPanel>().ForgotPasswordClicked);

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
        }
        Get<ProfilePicChooserManager>().PicRowPrefab = row;

        // Chat threads: a thread row (clicked to open it), a chat line and a friend request notice.
        var chat = Get<ChatThreadsManager>();
        var thread = Template<ChatThreadInfoObject>("ChatThreadInfoObject");
        thread.gameObject.AddComponent<Image>();
        chat.ChatThreadPrefab = thread;
        chat.ChatElementPrefab = Template<ChatElement>("ChatElement");
        chat.FriendNotificationPrefab = Template<FriendNotification>("FriendNotification");

        // The privacy signer: its panel's tweener; each toggle re-checks the accept button, which accepts.
        var privacy = Get<PrivacySignerManager>();
        Set(privacy, "Tweener", Need<zfUGUITweener>(privacy.gameObject));
        foreach (var toggle in new[] { "EulaToggle", "PrivacyToggle", "TermsOfUseToggle" })
            Field<Toggle>(privacy, toggle).onValueChanged.AddListener(on => privacy.ToggleChange());
        Field<Button>(privacy, "AcceptButton").onClick.AddListener(privacy.AcceptClicked);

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

    static GameObject prefabs;

    /// <summary>A template (a prefab) carrying a new component of that type: active itself, so that its copies are, but kept in an inactive holder.</summary>
    static T Template<T>(string name) where T : Component
    {
        if (prefabs == null)
        {
            prefabs = new GameObject("AccountPrefabs");
            prefabs.SetActive(false);
        }
        return Child<T>(prefabs.transform, name);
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
}
