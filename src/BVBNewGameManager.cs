/*
 * Adds a map-mode choice to the new-game menu, stored in PPrefs under "MapMode" as "std", "random"
 * or "choice" and shown in the dropdown as indices 0, 1 and 2. InitLocalGame and InitCustomGame
 * both rebuild the dropdown from the stored mode and set its value at once and again 0.1 s later.
 * SetCustomMap writes the user's pick back. InitCustomGame also switches to online mode and runs a
 * chain of promises: register or log in, log in to LPManager, fetch the profile, fetch friends. At
 * the end of that chain it places the local player in the first drop slot and lists friends and an
 * AI entry as players to choose.
 */
using System.Linq;

using Assets._DDNetLibs.Net;

using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;

using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

using Promises;

public class BVBNewGameManager : NewGameManager
{
    /// <summary>
    /// Holds the three map-mode options; their order must match the index switches in this class
    /// and in SetCustomMap.
    /// </summary>
    public Dropdown CustomMapDropdown;
    public override void InitLocalGame()
    {
        base.InitLocalGame();
        // With no stored mode the default is "std", shown as option 0.
        string curmode = PPrefs.GetString("MapMode", "std");
        SetupDropDown(curmode);
        // After 0.1 s the dropdown value is set again, as SetupDropDown chose it: std maps to 0,
        // random to 1 and choice to 2, the same indices SetCustomMap reads.
        Run.After(0.1f, () =>
        {
            switch (curmode)
            {
                case "std":
                    CustomMapDropdown.value = 0;
                    break;
                case "random":
                    CustomMapDropdown.value = 1;
                    break;
                case "choice":
                    CustomMapDropdown.value = 2;
                    break;
                default:
                    break;
            }            
        });
    }
    /// <summary>
    /// Unlike InitLocalGame this does not call the base method; it sets its own tab, clears the
    /// menu and sets online mode itself.
    /// </summary>
    public override void InitCustomGame()
    {
        MenuManager.Instance.Tab = MenuManager.MenuTab.NewGame3;
        Clear();
        // The stored "Shuffle" flag counts as on only when it is exactly 1; a missing key reads as
        // 0, so off.
        SuffleToggle.isOn = 1 == PlayerPrefs.GetInt("Shuffle", 0);
        mode = GameManagerMode.Online;

        // create player
        zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.RegisterOrLogin().Done(() =>
        {
            zfMonoBehaviourSingleton<LPManager>.Instance.Login().Done(s =>
            {
                zfMonoBehaviourSingleton<ProfileRepo>.Instance.MyProfile.Done(info =>
                {
                    // add friends
                    Assets._DDNetLibs.Net.Net.Social.Friends(new GuidSignal(info.ddNetId)).Done(signal =>
                    {
                        // add the player
                        GameObject player = Instantiate(MenuPlayerDragPrefab);
                        // The local entry gets a FriendInfo built from its own profile id and
                        // display name, the same shape the friend entries receive.
                        player.GetComponent<MenuPlayer>().Init(true, false, 0, info.DisplayName, friendInfo: new FriendInfo() { ddNetAccountID = info.ddNetId, DisplayName = info.DisplayName },logoPath: info.ProfilePicUrl);
                        // The player goes under the first drop slot, is registered as that slot's
                        // content, and is then assigned player index 0.
                        player.transform.SetParent(DropHandlers[0].transform);
                        DropHandlers[0].GetComponent<PlayerDropHandler>().Content = player;
                        DropHandlers[0].GetComponent<PlayerDropHandler>().CheckContent();
                        SetPlayer(player.GetComponent<MenuPlayer>(), 0);
                        // Position, scale and rotation are reset after reparenting so the entry
                        // sits at the slot's origin whatever the prefab's own transform.
                        player.transform.localPosition = Vector3.zero;
                        player.transform.localScale = new Vector3(1, 1, 1);
                        player.transform.localRotation = Quaternion.identity;
                        
                        // The prefab may carry either drag handler type; whichever is present gets
                        // horizontal dragging.
                        if (player.GetComponent<PlayerDragHandler>() != null)
                            player.GetComponent<PlayerDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
                        else
                            player.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Horizontal;
                        if (signal.Friends.Count > 0)
                        {
                            this.PlayerInfo.gameObject.SetActive(false);
                        }

                        // Keeps only friends whose game list contains this app's GamePrefix.
                        var friends = signal.Friends.Where(friendInfo => friendInfo.GamesInfo.Games.Contains(zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.GamePrefix));

                        foreach (var friend in friends)
                        {
                            // A friend is listed only when both sides have accepted; one-sided
                            // requests are skipped.
                            if (!friend.AcceptedOther || !friend.AcceptedSelf)
                            {
                                continue;
                            }
                            GameObject p = Instantiate(MenuPlayerDragPrefab);
                            p.GetComponent<MenuPlayer>().Init(false, false, 0, friend.DisplayName, friend, friend.ProfilePicUrl);
                            p.transform.SetParent(PlayerContainer);
                            p.transform.localPosition = Vector3.zero;
                            p.transform.localScale = new Vector3(1, 1, 1);
                            p.transform.localRotation = Quaternion.identity;
                            // p is declared inside the loop body, so each listener reports its own
                            // entry.
                            p.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                PlayerClicked(p);
                            });
                        }

                        // This checks the total friend count, not the filtered list. The AI entry
                        // therefore appears even when no friend plays this game, and it is missing
                        // when the account has no friends at all.
                        if (signal.Friends.Count > 0)
                        {
                            GameObject AIPlayer = Instantiate(MenuPlayerCopyDragPrefab);
                            AIPlayer.GetComponent<MenuPlayer>().Init(false, true, 0, "AI", new FriendInfo() { DisplayName = "AI", IsAI = true, ProfilePicUrl = "AI_2" }, "AI_2");
                            AIPlayer.transform.SetParent(PlayerContainer);
                            AIPlayer.transform.localPosition = Vector3.zero;
                            AIPlayer.transform.localScale = new Vector3(1, 1, 1);
                            AIPlayer.transform.localRotation = Quaternion.identity;
                            AIPlayer.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                PlayerClicked(AIPlayer);
                            });
                        }

                        // With controller input, LinkPlayers runs only after all entries exist.
                        if (InputTypeHelper.Controller)
                        {
                            LinkPlayers();
                        }
                    });
                });
            });
        });

        
        // This runs right away, outside the login chain, so the dropdown is set before the player
        // list arrives.
        string curmode = PPrefs.GetString("MapMode", "std");
        SetupDropDown(curmode);

        Run.After(0.1f, () =>
        {
            switch (curmode)
            {
                case "std":
                    CustomMapDropdown.value = 0;
                    break;
                case "random":
                    CustomMapDropdown.value = 1;
                    break;
                case "choice":
                    CustomMapDropdown.value = 2;
                    break;
                default:
                    break;
            }
        });
    }

    /// <summary>
    /// Dropdown callback that plays a click and stores the mode string for the chosen index; any
    /// other index leaves the stored mode unchanged.
    /// </summary>
    public void SetCustomMap(int value)
    {
        SoundManager.Instance.Play("Click");
        switch (value)
        {
            case 0:
                PPrefs.SetString("MapMode", "std");
                break;
            case 1:
                PPrefs.SetString("MapMode", "random");
                break;
            case 2:
                PPrefs.SetString("MapMode", "choice");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Replaces all options with three localized entries in the fixed order standard, random,
    /// choice, then selects the index for curmode; an unknown mode leaves the value as it was.
    /// </summary>
    private void SetupDropDown(string curmode)
    {
        CustomMapDropdown.ClearOptions();

        var std = new Dropdown.OptionData();
        std.text = ScriptLocalization.Get("MapModeStandard");
        CustomMapDropdown.options.Add(std);

        var random = new Dropdown.OptionData();
        random.text = ScriptLocalization.Get("MapModeRandom");
        CustomMapDropdown.options.Add(random);

        var choice = new Dropdown.OptionData();
        choice.text = ScriptLocalization.Get("MapModeChoice");
        CustomMapDropdown.options.Add(choice);

        switch (curmode)
        {
            case "std":
                CustomMapDropdown.value = 0;
                break;
            case "random":
                CustomMapDropdown.value = 1;
                break;
            case "choice":
                CustomMapDropdown.value = 2;
                break;
            default:
                break;
        }
    }
}
