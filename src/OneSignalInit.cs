/*
 * Registers a OneSignal callback at start-up and routes a tapped notification to the matching
 * screen. The payload's "Id" value picks the target: Guid.Empty means the running-games list, any
 * other Guid means that game. IntroManager.acceptcontinue decides the timing. While it is false
 * the intro is skipped and the game is fetched later through AfterStartAction; once it is true,
 * navigation is requested at once. The static cancel flag links the loading blocker's Cancel
 * button to the fetch reply.
 */
using Assets.Scripts.BVBHubs;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Games;
using ddNet.BaseLogic.Profile;
using ddNet.Logic.BVB.Model;
using I2.Loc;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters;
using UnityEngine;

public class OneSignalInit : MonoBehaviour
{
    static OneSignal.NotificationOpened handler = HandleNotificationOpened;

    /// <summary>
    /// InFocusDisplaying None stops OneSignal from showing its own alert for notifications that
    /// arrive while the app is in the foreground.
    /// </summary>
    private void Start()
    {   OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID").InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None).HandleNotificationOpened(handler).EndInit();
    }

    static bool cancel = false;
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        Dictionary<string, object> data = payload.additionalData;

        // Reset for each opened notification, so a Cancel pressed on an earlier load does not
        // suppress this one.
        cancel = false;

        // The payload must contain an "Id" string in Guid format; a missing key or malformed value
        // throws here and nothing below runs.
        Guid gameid = new Guid((string)data["Id"]);


        if (gameid == Guid.Empty)
        {
            if (!IntroManager.Instance.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll");
                IntroManager.Instance.SkipAll();
            }
            else
            {
                // With no game open, the running-games menu is opened; from inside a game, a
                // return to the menu is requested instead.
                if (GameHolder.Instance.CurrentGameGuid == Guid.Empty)
                {
                    Debug.Log("OneSignal RunningClicked");
                    MenuManager.Instance.RunningClicked();
                }
                else
                {
                    Debug.Log("OneSignal RequestBacktoMenu");
                    MessageManager.Instance.RequestBackToMenu();
                }
            }
        }
        else
        {
            if (!IntroManager.Instance.acceptcontinue)
            {
                Debug.Log("OneSignal SkipAll and load game");
                IntroManager.Instance.SkipAll();
                // Fetching the game is deferred into this action, so it runs after the intro
                // rather than while it is still being skipped.
                IntroManager.Instance.AfterStartAction = delegate 
                {
                    MenuManager.Instance.PlayClicked();
                    // Cancel only sets the flag and hides the blocker; the server request keeps
                    // running, and its reply is ignored at the check below.
                    LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"), ScriptLocalization.Get("Cancel"), delegate { cancel = true; LoadingBlockerManager.Instance.HideBlock(); });

                    MessageManager.GameHub.Game(
                            new GameSignal()
                            {
                                GameId = gameid
                            }
                        )
                        .Done(
                            delegate(GameReplySignal<Game> signal)
                            {
                                if (cancel) return;
                                LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"));
                                // A fresh GameData replaces any entry already stored under this id
                                // before the fetched game is assigned.
                                GameHolder.Instance.Games[gameid] = new GameData<Game, Player, Statistics>();
                                GameHolder.Instance.Games[gameid].Data = signal.Game;
                                LoadingBlockerManager.Instance.ShowBlock(ScriptLocalization.Get("Loading"));
                                MenuManager.Instance.ReloadGame(GameHolder.Instance.Games[gameid].Data);
                            }
                        );
                };
            }
            else
            {
                // If this game is already the current one, nothing happens.
                if (GameHolder.Instance.CurrentGameGuid != gameid)
                {
                    Debug.Log("OneSignal load game");
                    MessageManager.Instance.RequestChangeGame(gameid);
                }
            }
        }
    }
}
