/*
 * Runs the screen where players are picked for a match: a row of seats (DropHandlers) and a pool
 * of candidate cards under PlayerContainer. InitLocalGame or InitCustomGame clears the screen,
 * seats the own profile in seat 0 and fills the pool: guest and AI entries for a local game,
 * mutually accepted friends for an online one. PlayerClicked moves cards between pool and seats
 * with a tween, and SetPlayer records each seat in menuPlayers and decides whether PlayButton is
 * interactable. PlayClicked hands the seated players to StartLocalPlayAction or
 * StartCustomGameAction, chosen by mode. With a controller, LinkPlayers rebuilds the navigation
 * between pool cards after each change.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Scripts.AIBehaveRuntime;
using ddNet.Logic.BVB.Model;
using ddNet.Logic.BVB.AI;
using System.Linq;
using System;
using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using Assets._DDNetLibs.Net;
using Promises;
using UnityEngine.EventSystems;

public class NewGameManager : zfMonoBehaviourSingleton<NewGameManager>
{
    /// <summary>
    /// When false, SetPlayer keeps Play disabled if every seated player is AI or no local player is
    /// seated.
    /// </summary>
    public bool AcceptAIvsAI = true;
    public Button PlayButton;

    /// <summary>
    /// ResetSlot looks seats up here by index, and the parent of entry 0 is the object that gets
    /// focus when the screen opens or a local game starts.
    /// </summary>
    public List<Transform> PlayerSlots = new List<Transform>();
    /// <summary>
    /// Seat i of this array matches key i in menuPlayers, so its Length is the number of seats.
    /// </summary>
    public PlayerDropHandler[] DropHandlers;

    /// <summary>
    /// Cards from this prefab move into a seat themselves, so each can be seated only once.
    /// </summary>
    public GameObject MenuPlayerDragPrefab;
    /// <summary>
    /// Cards from this prefab stay in the pool; clicking one seats a clone, so the same entry
    /// (guest, an AI) can fill several seats.
    /// </summary>
    public GameObject MenuPlayerCopyDragPrefab;
    public Transform PlayerContainer;

    public GameObject EnterRankedGameButton;
    public GameObject ExitRankedGameButton;

    public Button CasualGame;

    /// <summary>
    /// Set by the Init methods; PlayClicked uses it to pick which start action to call.
    /// </summary>
    protected GameManagerMode mode;

    /// <summary>
    /// Invoked without a null check, so it must be assigned before Play can be pressed.
    /// </summary>
    public System.Action<MenuPlayer[]> StartLocalPlayAction;
    public System.Action<MenuPlayer[]> StartCustomGameAction;
    

    public Text PlayerInfo;
    public Toggle SuffleToggle;

    /// <summary>
    /// Keys 0 to DropHandlers.Length-1 are created by Clear. SetPlayer and PlayerClicked read them
    /// with the indexer, which throws on a missing key, so Clear must run before either of them. A
    /// null value means the seat is empty.
    /// </summary>
    protected Dictionary<int,MenuPlayer> menuPlayers = new Dictionary<int, MenuPlayer>();

    /// <summary>
    /// With a controller, if focus sits on a ranked button that has just been hidden while the
    /// other one is shown, focus moves to the visible one so it does not stay on an inactive
    /// object.
    /// </summary>
    private void Update()
    {
        if (InputTypeHelper.Controller)
        {
            if (zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject() == EnterRankedGameButton.gameObject
                && !EnterRankedGameButton.gameObject.activeSelf && ExitRankedGameButton.gameObject.activeSelf)
            {
                zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(ExitRankedGameButton.gameObject);
            }
            else if (zfMonoBehaviourSingleton<InputTypeHelper>.Instance.GetCurrentSelectedGameObject() == ExitRankedGameButton.gameObject
                && !ExitRankedGameButton.gameObject.activeSelf && EnterRankedGameButton.gameObject.activeSelf)
            {
                zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(EnterRankedGameButton.gameObject);
            }
        }
    }

    /// <summary>
    /// Swaps which ranked button is visible and turns the matchmaker image on. If CasualGame is
    /// assigned, its controller navigation is re-pointed to the now-visible exit button.
    /// </summary>
    public void EnterRankedClicked()
    {
        EnterRankedGameButton.SetActive(false);
        ExitRankedGameButton.SetActive(true);
        zfMonoBehaviourSingleton<TopPanelManager>.Instance.UpdateMatchmakerImage(true);
        if (InputTypeHelper.Controller && CasualGame)
        {
            NavigationHelper.Set(CasualGame, ExitRankedGameButton.GetComponent<Selectable>());
        }
    }

    /// <summary>
    /// Mirror of EnterRankedClicked: the enter button comes back, the matchmaker image goes off and
    /// CasualGame navigation targets the enter button.
    /// </summary>
    public void ExitRankedClicked()
    {
        ExitRankedGameButton.SetActive(false);
        EnterRankedGameButton.SetActive(true);
        zfMonoBehaviourSingleton<TopPanelManager>.Instance.UpdateMatchmakerImage(false);
        if (InputTypeHelper.Controller && CasualGame)
        {
            NavigationHelper.Set(CasualGame, EnterRankedGameButton.GetComponent<Selectable>());
        }
    }

    /// <summary>
    /// Empties every seat, disables Play and removes all pool cards. It re-shows the hint text,
    /// which the Init methods hide again when there is something to pick.
    /// </summary>
    protected void Clear()
    {
        for (int i = 0; i < DropHandlers.Length; i++)
        {
            menuPlayers[i] = null;
        }
        foreach (var item in DropHandlers)
        {
            item.Clear();
        }
        PlayButton.interactable = false;
        // Children are gathered into a list first so the transform's child set is not changed
        // while it is being enumerated.
        List<GameObject> todestroy = new List<GameObject>();
        foreach (Transform item in PlayerContainer)
        {
            todestroy.Add(item.gameObject);
        }
        foreach (var item in todestroy)
        {
            GameObject.Destroy(item);
        }
        PlayerInfo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stores the seat (null empties it), then recounts all seats. Example with three seats: seat 0
    /// local and seat 1 AI gives numPlayers 2, numAIplayers 1 and a local player, so Play is
    /// enabled. Fewer than two seated players always disables it.
    /// </summary>
    public void SetPlayer(MenuPlayer player, int index)
    {
        menuPlayers[index] = player;
        int numAIplayers = 0;
        bool localPlayerPresent = false;

        int numPlayers =0;
        for (int i = 0; i < DropHandlers.Length; i++)
        {
            if (menuPlayers[i] == null) continue;
            numPlayers++;
            if (menuPlayers[i].AI) numAIplayers += 1;
            // A player without FriendInfo counts as local. In a local game the guest and AI cards
            // also have no FriendInfo, so there the AcceptAIvsAI check comes down to "all seated
            // are AI".
            if (menuPlayers[i].FriendInfo == null || menuPlayers[i].FriendInfo.ddNetAccountID == AccountInformationHolder.Instance.Id) localPlayerPresent = true;
        }
        if (numPlayers < 2)
        {
            PlayButton.interactable = false;
        }
        else if (!AcceptAIvsAI && (numAIplayers == numPlayers || !localPlayerPresent))
        {
            PlayButton.interactable = false;
        }
        else
        {
            PlayButton.interactable = true;
        }
        
    }

    /// <summary>
    /// Builds the local-game screen: clears it, restores the shuffle toggle, seats the saved
    /// profile in seat 0, then adds one guest card and the AI entries to the pool.
    /// </summary>
    public virtual void InitLocalGame()
    {
        MenuManager.Instance.Tab = MenuManager.MenuTab.NewGame3;
        Clear();

        // "Shuffle" holds 1 for on. ToggleShuffle writes this key.
        SuffleToggle.isOn = PPrefs.GetInt("Shuffle", 0) == 1;

        PlayerInfo.gameObject.SetActive(false);
        string profileName = PPrefs.GetString("ProfileName");
        // An empty saved name falls back to the localized "Local Player". PlayerClicked also
        // matches that text to recognize the local profile.
        if (profileName == string.Empty)
            profileName = I2.Loc.ScriptLocalization.Get("Local Player");

        mode = GameManagerMode.Local;
        var playerone = GameObject.Instantiate(MenuPlayerDragPrefab);
        playerone.GetComponent<MenuPlayer>().Init(true, false, 0, profileName, null, PPrefs.GetString("ProfileImage", ddNetIdentityManager._.GamePrefix + "_STD"));
        playerone.transform.SetParent(DropHandlers[0].transform);
        playerone.GetComponent<Button>().onClick.AddListener(() => PlayerClicked(playerone));
        // Seat 0 gets the local profile. SetPlayer with one seated player leaves Play disabled.
        DropHandlers[0].GetComponent<PlayerDropHandler>().Content = playerone;
        DropHandlers[0].GetComponent<PlayerDropHandler>().CheckContent();
        SetPlayer(playerone.GetComponent<MenuPlayer>(), 0);

		// SetParent keeps the world position, so the local transform is reset to center the card
		// in its new parent at normal scale.
		playerone.transform.localPosition = Vector3.zero;
		playerone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		playerone.transform.localRotation = Quaternion.identity;

		// The prefab can carry either drag handler, so the drag direction is set on whichever one
		// is present.
		if (playerone.GetComponent<PlayerDragHandler>() != null)
		{
			playerone.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
		}
		else
		{
			playerone.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
		}

		// The guest entry comes from the copy prefab and stays in the pool, so several guests can
		// be seated.
		GameObject player = GameObject.Instantiate(MenuPlayerCopyDragPrefab);
        player.GetComponent<MenuPlayer>().Init(true, false, 0, I2.Loc.ScriptLocalization.Get("Guest"), null, ddNetIdentityManager._.GamePrefix + "_STD");
        player.transform.SetParent(PlayerContainer);

		player.transform.localPosition = Vector3.zero;
		player.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		player.transform.localRotation = Quaternion.identity;

		player.GetComponent<Button>().onClick.AddListener(() => PlayerClicked(player));


        // The loop stops at the shorter of AINames and AIDifficulties. With four names and three
        // difficulties, three AI entries are created. Entry i gets level i+1 and image key "AI_" +
        // i.
        for (int i = 0; i < ParameterHolder._.AINames.Length; i++)
        {
            if (ParameterHolder._.AIDifficulties.Length <= i)
                break;
            GameObject aiplayer = GameObject.Instantiate(MenuPlayerCopyDragPrefab);
            aiplayer.GetComponent<MenuPlayer>().Init(true, true, i + 1, ParameterHolder._.AINames[i] + " " + I2.Loc.ScriptLocalization.Get(ParameterHolder._.AIDifficulties[i]), null, "AI_" + i);
            aiplayer.transform.SetParent(PlayerContainer);
			aiplayer.transform.localPosition = Vector3.zero;
			aiplayer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			aiplayer.transform.localRotation = Quaternion.identity;

			if (aiplayer.GetComponent<PlayerDragHandler>() != null) {
				aiplayer.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
			} else {
				aiplayer.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
			}

			// Entry i can be clicked only if AIPrefabs has an index i+1. With AIPrefabs.Length 3,
			// entries 0 and 1 are clickable. Entry 2 loses its drag handler and gets no click
			// listener, so it is shown but can be seated neither by click nor by drag.
			if (i + 1 < AIHolderBase<IAIObject<IBVBAI, Game>, IBVBAI, Game>._.AIPrefabs.Length)
                aiplayer.GetComponent<Button>().onClick.AddListener(() => PlayerClicked(aiplayer));
            else
            {
                if (aiplayer.GetComponent<PlayerDragHandler>() != null)
                    Destroy(aiplayer.GetComponent<PlayerDragHandler>());
                else
                    Destroy(aiplayer.GetComponent<PlayerCopyDragHandler>());
            }
        }
        if (InputTypeHelper.Controller)
        {
            LinkPlayers();
        }
    }

    /// <summary>
    /// Builds the online-game screen. Clear runs at once, but the own card and friend cards appear
    /// only after login, profile fetch and friend list have all completed in sequence, each step
    /// nested in the previous promise's Done.
    /// </summary>
    public virtual void InitCustomGame()
    {
        MenuManager.Instance.Tab = MenuManager.MenuTab.NewGame3;
        Clear();
        SuffleToggle.isOn = PPrefs.GetInt("Shuffle", 0) == 1;
        mode = GameManagerMode.Online;

        ddNetIdentityManager.Instance.RegisterOrLogin().Done(() =>
        {
        LPManager.Instance.Login().Done(s =>
        {
        ProfileRepo.Instance.MyProfile.Done(info =>
        {

        Net.Social.Friends(new GuidSignal(info.ddNetId))
        .Done(signal =>
        {

        GameObject playerone = GameObject.Instantiate(MenuPlayerDragPrefab);
        // The own card carries FriendInfo with the own account id. That lets SetPlayer count it as
        // local and keeps the full-seat branch of PlayerClicked from replacing it.
        playerone.GetComponent<MenuPlayer>().Init(true, false, 0, info.DisplayName, new FriendInfo { ddNetAccountID = info.ddNetId, DisplayName = info.DisplayName }, info.ProfilePicUrl);
        playerone.transform.SetParent(DropHandlers[0].transform);
        DropHandlers[0].GetComponent<PlayerDropHandler>().Content = playerone;
        DropHandlers[0].GetComponent<PlayerDropHandler>().CheckContent();
        SetPlayer(playerone.GetComponent<MenuPlayer>(), 0);

		playerone.transform.localPosition = Vector3.zero;
		playerone.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		playerone.transform.localRotation = Quaternion.identity;

		if (playerone.GetComponent<PlayerDragHandler>() != null)
		{
			playerone.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
		}
		else
		{
			playerone.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
		}

        // The hint stays visible when the friend list is empty.
        if (signal.Friends.Count > 0)
        {
            PlayerInfo.gameObject.SetActive(false);
        }

        // Keeps only friends whose games list contains this game's prefix. The loop then skips any
        // friendship not accepted on both sides.
        var acceptedFriends = signal.Friends.Where(friendInfo => friendInfo.GamesInfo.Games.Contains(ddNetIdentityManager.Instance.GamePrefix));
        foreach (var friend in acceptedFriends)
        {
            if (!friend.AcceptedOther || !friend.AcceptedSelf)
            {
                continue;
            }


                // Friends use the moving prefab, so each friend can occupy one seat at most.
                GameObject player = GameObject.Instantiate(MenuPlayerDragPrefab);

                player.GetComponent<MenuPlayer>().Init(false, false, 0, friend.DisplayName, friend, friend.ProfilePicUrl);
                player.transform.SetParent(PlayerContainer);

				player.transform.localPosition = Vector3.zero;
				player.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				player.transform.localRotation = Quaternion.identity;

				player.GetComponent<Button>().onClick.AddListener(() => PlayerClicked(player));
        }
        if (InputTypeHelper.Controller)
        {
            LinkPlayers();
        }
        });
        });
        });
        });
    }

    /// <summary>
    /// Links the pool cards into a navigation chain in child order. Each card's selections are
    /// cleared, each card is paired with its previous neighbour in both directions, and pressing A
    /// on the container focuses the first card. With no children, the old A listeners are removed
    /// and none is added. The work runs only after the 0.01 s delay, so it sees the children
    /// present at that time.
    /// </summary>
    public void LinkPlayers()
    {
        Run.After(0.01f, () =>
        {
            for (int i = 0; i < PlayerContainer.childCount; i++)
            {
                var cur = PlayerContainer.GetChild(i).GetComponent<ControllerSelectable>();
                cur.selections.Clear();
                if (i > 0)
                {
                    var prev = PlayerContainer.GetChild(i - 1).GetComponent<ControllerSelectable>();
                    prev.ReplaceNavigation(null, cur, null, null);
                    cur.ReplaceNavigation(prev, null, null, null);
                }
            }
            PlayerContainer.GetComponentInParent<ControllerSelectable>().OnA.RemoveAllListeners();
            if (PlayerContainer.childCount > 0)
            {
                var firstplayer = PlayerContainer.GetChild(0).GetComponent<ControllerSelectable>();
                PlayerContainer.GetComponentInParent<ControllerSelectable>().OnA.AddListener(() => zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(firstplayer.gameObject));
            }
        });
    }

    /// <summary>
    /// Seat indexes at or past PlayerSlots.Count, and empty seats, are ignored. Otherwise the
    /// seated card's click is invoked, which takes PlayerClicked's seated branch and empties the
    /// seat.
    /// </summary>
    public void ResetSlot(int index)
    {
        if (index < PlayerSlots.Count)
        {
            if (PlayerSlots[index].GetComponentInChildren<MenuPlayer>())
            {
                PlayerSlots[index].GetComponentInChildren<MenuPlayer>().GetComponent<Button>().onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// The interactable check also stops calls that do not come from the button itself, such as
    /// controller input.
    /// </summary>
    public virtual void PlayClicked()
    {
        if (!PlayButton.interactable)
            return;

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");

        if (mode == GameManagerMode.Local)
        {
            // The game takes over from this screen, whose objects stay active: the screen lets go of the focus.
            if (InputTypeHelper.Controller)
            {
                zfMonoBehaviourSingleton<FocusManager>.Instance.RevokeAllFocus(PlayerSlots[0].parent.gameObject);
            }
            // Empty seats are dropped: seats holding A, null, B pass the array of A and B.
            StartLocalPlayAction(menuPlayers.Values.Where(player => player != null).ToArray());
        }
        else if (mode == GameManagerMode.Online)
        {
            StartCustomGameAction(menuPlayers.Values.Where(player => player != null).ToArray());
        }
    }

    /// <summary>
    /// Builds the local screen before starting the transition into it. With a controller, focus
    /// goes to the seat row.
    /// </summary>
    public virtual void LocalClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        InitLocalGame();

        zfTransitionQueueManager.Instance.Play("MenuToLocal");
        if (InputTypeHelper.Controller)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(PlayerSlots[0].parent.gameObject);
        }
    }

    /// <summary>
    /// When the parental lock is both on and in use, building the online screen and the transition
    /// wait until ParentalLockManager invokes the callback. The focus request below runs at once in
    /// both cases.
    /// </summary>
    public virtual void CustomClicked()
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
        Action onParentalPasssed = () =>
        {
            InitCustomGame();
            zfTransitionQueueManager.Instance.Play("MenuToLocal");
        };

        if (ParameterHolder.Instance.ParentalLockOn && ParameterHolder.Instance.UseParentalLock)
            ParentalLockManager.Instance.Init(onParentalPasssed);
        else
        {
            onParentalPasssed();
        }

        if (InputTypeHelper.Controller)
        {
            zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(PlayerSlots[0].parent.gameObject);
        }
    }

    /// <summary>
    /// True while a card is tweening into a seat. The seat is recorded in menuPlayers only when the
    /// tween ends, so PlayerClicked ignores clicks until then. Otherwise two cards could be sent to
    /// the same empty seat.
    /// </summary>
    bool moving = false;

    /// <summary>
    /// A card whose parent is a PlayerDropHandler is seated and gets unseated. Any other card is in
    /// the pool and gets seated in the first empty seat or, if all seats are full, may replace a
    /// non-local player.
    /// </summary>
    public void PlayerClicked(GameObject container)
    {
        if (moving)
            return;

        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Drop");
        PlayerDropHandler dropHandler = container.transform.parent.GetComponent<PlayerDropHandler>();
        if (dropHandler != null)
        {
            // The seat is emptied at once. A moving card tweens back to the pool; a clone is
            // destroyed because its source card is still in the pool.
            dropHandler.Content = null;
            dropHandler.CheckContent();
            SetPlayer(null, dropHandler.SlotIndex);
            if (container.GetComponent<PlayerDragHandler>() != null)
            {
                Go.to(container.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().position(PlayerContainer.position).onComplete(tween =>
                {
                    container.transform.SetParent(PlayerContainer);
                    container.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
                    if (InputTypeHelper.Controller)
                    {
                        LinkPlayers();
                    }
                }));
            }
            else
            {
                GameObject.Destroy(container.gameObject);
            }
        }
        else
        {
            // Seats are tried in index order: with seats 0 and 2 filled, the card goes to seat 1.
            for (int i = 0; i < DropHandlers.Length; i++)
            {
                // The tween callback captures index, a copy for this pass; C# keeps the for
                // variable i as one variable shared by all passes.
                int index = i;

                if (menuPlayers[i] == null)
                {
                    if (container.GetComponent<PlayerDragHandler>() != null)
                    {
                        // During the tween the card sits on the movement layer. SwitchContent
                        // claims the seat before the card arrives.
                        container.transform.parent = MovementLayerManager.Instance.transform;
                        DropHandlers[index].SwitchContent(container);
                        moving = true;
                        Go.to(container.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().position(DropHandlers[i].transform.position).onComplete(tween =>
                        {
                            moving = false;
                            container.transform.SetParent(DropHandlers[index].transform);
                            container.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Both;
                            SetPlayer(container.GetComponent<MenuPlayer>(), index);
                        }));
                        if (InputTypeHelper.Controller)
                        {
                            LinkPlayers();
                        }

                    }
                    else
                    {
                        // The clone copies the source's values, screen position and size and
                        // starts on the movement layer. Listeners added with AddListener are not
                        // carried over by Instantiate, so the clone gets its own click listener
                        // when it arrives.
                        GameObject containercopy = GameObject.Instantiate(container);
                        container.GetComponent<MenuPlayer>().ValueCopy(containercopy.GetComponent<MenuPlayer>());
                        containercopy.transform.position = container.transform.position;
                        containercopy.GetComponent<RectTransform>().sizeDelta = container.GetComponent<RectTransform>().sizeDelta;
                        containercopy.transform.SetParent(MovementLayerManager.Instance.transform);
                        containercopy.transform.localScale = Vector3.one;

                        DropHandlers[index].SwitchContent(containercopy);
                        moving = true;

                        Go.to(containercopy.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().position(DropHandlers[i].transform.position).onComplete(tween =>
                        {
                            moving = false;
                            containercopy.transform.SetParent(DropHandlers[index].transform);
                            containercopy.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Both;
                            containercopy.GetComponent<Button>().onClick.AddListener(() => PlayerClicked(containercopy));
                            SetPlayer(containercopy.GetComponent<MenuPlayer>(), index);
                        }));
                    }
                    // Only the first empty seat is used.
                    return;
                }
            }
            // Every seat is full. Only drag-handler players (not copy-sourced ones such as the
            // guest or AI entries) may replace a seated player, and never the local profile, which
            // is matched by its saved profile name, the localized "Local Player" fallback or, in an
            // online game, the own account's id.
            if (container.GetComponent<PlayerDragHandler>() != null)
            {
                // The first seat whose occupant is not the local profile gets the card.
                for (int i = 0; i < DropHandlers.Length; i++)
                {
                    int index = i;
                    // find slot without local player
                    if (menuPlayers[i] == null ||
                        (menuPlayers[i].Name != PPrefs.GetString("ProfileName", string.Empty)
                        && menuPlayers[i].Name != I2.Loc.ScriptLocalization.Get("Local Player")
                        && (menuPlayers[i].FriendInfo == null || menuPlayers[i].FriendInfo.ddNetAccountID != AccountInformationHolder.Instance.Id)))
                    {
                        container.transform.parent = MovementLayerManager.Instance.transform;
                        DropHandlers[index].SwitchContent(container);
                        moving = true;
                        Go.to(container.transform, ParameterHolder._.GUIMovementDuration, new GoTweenConfig().position(DropHandlers[i].transform.position).onComplete(tween =>
                        {
                            moving = false;
                            container.transform.SetParent(DropHandlers[index].transform);

                            if (container.GetComponent<PlayerDragHandler>() != null)
                            {
                                container.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Both;
                            }
                            else
                            {
                                container.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Both;
                            }

                            SetPlayer(container.GetComponent<MenuPlayer>(), index);
                            if (InputTypeHelper.Controller)
                            {
                                LinkPlayers();
                            }
                        }));
                        // Navigation is relinked right away for the card that left the pool, and
                        // again once the tween completes.
                        if (InputTypeHelper.Controller)
                        {
                            LinkPlayers();
                        }
                        break;
                    }
                }
            }
        }
    }



    /// <summary>
    /// With a controller, FocusManager focuses whichever ranked button is visible. Otherwise, if
    /// any joystick name is reported, the EventSystem selects that button instead.
    /// </summary>
    public void SetFocus()
    {
        if (InputTypeHelper.Controller)
        {
            if (EnterRankedGameButton.activeSelf)
            {
                zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(EnterRankedGameButton);
            }
            else
            {
                zfMonoBehaviourSingleton<FocusManager>.Instance.RequestFocus(ExitRankedGameButton);
            }
        }
        else if (Input.GetJoystickNames().Length > 0)
        {
            if (EnterRankedGameButton.activeSelf)
            {
                EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(EnterRankedGameButton);
            }
            else
            {
                EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(ExitRankedGameButton);
            }
        }
    }

    /// <summary>
    /// Only saves the choice as 1 or 0 under "Shuffle", which both Init methods read back. Nothing
    /// here shuffles the players.
    /// </summary>
    public void ToggleShuffle(bool value)
    {
        zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");

        if (value)
            PPrefs.SetInt("Shuffle", 1);
        else
            PPrefs.SetInt("Shuffle", 0);
    }

}
