/*
 * Drives the chat screen: a list of conversation buttons and a pane with the messages of the
 * selected conversation. Init rebuilds the list from server data, SetChat fills the pane for one
 * thread, and SendChat and NewChatMessageReceived append single messages to it. currentChatThread
 * is the state these share; Clear and Init set it to null, and the send controls stay hidden until
 * SetChat runs. The chatThreads dictionary maps thread ids to their buttons, and Update reads it
 * each frame to drive the menu's new-message indicator. Server events reach the class through
 * listeners registered in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._DDNetLibs.Net;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.Profile;
using ddNet.Logic.Base.ddNetMessaging;
using I2.Loc;
using Promises;
using UnityEngine;
using UnityEngine.UI;

public class ChatThreadsManager : zfMonoBehaviourSingleton<ChatThreadsManager>
{
    public Transform ThreadsContent;
    public Transform MessagesContent;

    public ChatThreadInfoObject ChatThreadPrefab;
    public ChatElement ChatElementPrefab;
    public FriendNotification FriendNotificationPrefab;
    public GameObject GameInviteNotificationPrefab;
    public GameObject EndGameNotificationPrefab;
    
    public InputField MessageInputField;
    public Button MessageInputButton;
    
    public ScrollRect ThreadsScrollRect;
    public ScrollRect MessagesScrollRect;

    #region controller
    public ControllerSelectable MessagesContainer;
    public ControllerSelectable InputFieldContainer;
    #endregion

    private ChatThread currentChatThread;
    private GameObject currentChatThreadButton;

    /// <summary>
    /// Called for each game-invite notification that SetChat shows, with the spawned object, the
    /// message and whether the invite's game prefix matches this game's. It starts null and is
    /// invoked without a null check, so it must be assigned before such a notification is shown.
    /// </summary>
    public Action<GameObject, ChatThreadMessage, bool> CustomGameClicked = null; 

    /// <summary>
    /// When true, Update stops recomputing the new-message indicator, so an indicator forced on
    /// stays on; Init sets it back to false.
    /// </summary>
    private bool forceActive = false;
   
    private bool listenersInitialized = true;

    // Chatthreads.
    private Dictionary<string, ChatThreadInfoObject> chatThreads = new Dictionary<string, ChatThreadInfoObject>();

    // Use this for initialization
    void Start()
    {
        RegisterListeners();
        // Both ending the edit in the field and clicking the button send the field's current text.
        var submit = new InputField.SubmitEvent();
        submit.AddListener(SendChat);
        MessageInputField.onEndEdit = submit;
        MessageInputButton.onClick.AddListener(() => SendChat(MessageInputField.text));
    }

    void SendChat(string content)
    {
        // Only an empty string is ignored; a whitespace-only string is still sent.
        if (content.Length == 0)
        {
            return;
        }
        
        // The recipient is the first thread member that is not this account. SetChat reduces Users
        // to the clicked button's ID, so this is normally that ID.
        var user = currentChatThread.Users.FirstOrDefault(id => id != zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id);

        var msg = new ChatThreadMessage
        {
            Message = content,
            ChatThreadId = currentChatThread.ChatThreadId,
            Sender = zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id,
            TimeUTC = zfMonoBehaviourSingleton<ServerTimeHolder>.Instance.Time
        };
       
        // The message bubble is added only once the server accepts the message, and it is built
        // from the local msg rather than from the returned one.
        Net.Social.ChatToUser(new ChatToUserSignal(user, msg))
            .Done(retMsg => {
                var chatElement = TrashMan.spawn(ChatElementPrefab.gameObject).GetComponent<ChatElement>();
                chatElement.Init(msg, zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id);
                chatElement.transform.SetParent(MessagesContent);
                chatElement.transform.localScale = new Vector3(1f, 1f, 1f);
                chatElement.transform.localPosition = new Vector3();
                
                // Scrolling is deferred by 0.1 seconds so that it happens after the new element
                // has been placed in the content.
                Run.After(0.1f, SetNormalizedPosition);
            }
            );

        // The field is emptied right after the request is issued, whether or not the request later
        // succeeds.
        MessageInputField.text = " ";
        MessageInputField.text = String.Empty;
    }

    void ClearThreads()
    {
        currentChatThread = null;
        var toDelete = new List<GameObject>();
        // Children are gathered into a list first, so despawning does not change the Transform's
        // child collection while it is being enumerated; ClearMessages uses the same pattern.
        foreach (Transform threads in ThreadsContent)
        {
            toDelete.Add(threads.gameObject);
        }
        foreach (GameObject go in toDelete)
        {
            TrashMan.despawn(go);
        }
    }

    void ClearMessages()
    {
        var toDelete = new List<GameObject>();
        foreach (Transform messages in MessagesContent)
        {
            toDelete.Add(messages.gameObject);
        }
        foreach (GameObject go in toDelete)
        {
            TrashMan.despawn(go);
        }
    }

    public void Init(List<ChatThreadWithFriendInfo> threads)
    {
        // Resetting forceActive lets Update go back to deriving the indicator from the thread
        // buttons.
        forceActive = false;
        Clear();
        var controllerObjects = new List<ControllerSelectable>();
        foreach (var threadWithFriendInfo in threads)
        {
            var chatThreadInfoObject = TrashMan.spawn(ChatThreadPrefab.gameObject).GetComponent<ChatThreadInfoObject>();
            // Entries are keyed by thread id. A repeated id replaces the dictionary entry, but
            // both buttons stay in the list.
            chatThreads[threadWithFriendInfo.Marker.ChatThreadId] = chatThreadInfoObject;
        
            chatThreadInfoObject.Init(threadWithFriendInfo);
            chatThreadInfoObject.transform.SetParent(ThreadsContent);
            chatThreadInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);
            chatThreadInfoObject.transform.localPosition = new Vector3();
            if (InputTypeHelper.Controller)
            {
                controllerObjects.Add(chatThreadInfoObject.GetComponent<ControllerSelectable>());
            }
        }

        // Scrolls the thread list to the top once the new buttons are in place.
        Run.After(0.1f, () =>
        {
            ThreadsScrollRect.verticalNormalizedPosition = 1;
        });

        MenuManager.Instance.NewChatMessageIndicator.SetActive(
            chatThreads.Any(pair => pair.Value.HasNewMessages()));
     
        
        if (InputTypeHelper.Controller)
        {
            // Thread buttons are chained in list order. With three buttons, index 0 has no up link
            // and goes down to 1, index 2 goes up to 1 and has no down link, and every button
            // points left to MessagesContainer.
            for (int i = 0; i < controllerObjects.Count; i++)
            {
                ControllerSelectable current = controllerObjects[i];
                ControllerSelectable up = i > 0 ? controllerObjects[i - 1] : null;
                ControllerSelectable down = i+1 < controllerObjects.Count ? controllerObjects[i + 1] : null;
                ControllerSelectable left = MessagesContainer;
               
                current.SetNavigation(up, down, null, left);
               
            }

            // On the Messages tab, focus goes to the first thread button, or to the message pane
            // when there are no threads.
            if (MenuManager.Instance.Tab == MenuManager.MenuTab.Messages)
            {
                if (controllerObjects.Count > 0)
                {
                    FocusManager.Instance.RequestFocus(controllerObjects[0].gameObject);
                }
                else
                {
                    FocusManager.Instance.RequestFocus(MessagesContainer.gameObject);
                   
                }
            }

            // Clear has just hidden the input field, so here the message pane gets no link to it.
            // SetChat sets the same links again once the field is shown.
            Run.After(0.1f, () =>
            {
                    MessagesContainer.SetNavigation(null, MessageInputField.gameObject.activeSelf ? InputFieldContainer : null,
                        ThreadsContent.childCount > 0 ? ThreadsContent.GetChild(0).GetComponent<ControllerSelectable>() : null,
                        null
                        );

                    InputFieldContainer.SetNavigation(
                        MessagesContent.gameObject.activeSelf ? MessagesContainer : null,
                        null,
                        ThreadsContent.childCount > 0 ? ThreadsContent.GetChild(0).GetComponent<ControllerSelectable>() : null,
                        null
                    );

            });

        }
    }

    void Update()
    {
        // The indicator is recomputed every frame from the thread buttons, unless
        // SetNewChatMessageIndicator has forced it on.
        if (!forceActive)
        {
            MenuManager.Instance.NewChatMessageIndicator.SetActive(
                chatThreads.Any(pair => pair.Value.HasNewMessages()));
        }
    }

    public void SetNewChatMessageIndicator()
    {
        // The indicator stays on until the next Init, because Update no longer overwrites it.
        forceActive = true;
        MenuManager.Instance.NewChatMessageIndicator.SetActive(true);
    }

    public void Clear()
    {
        currentChatThread = null;
        chatThreads.Clear();
        ClearThreads();
        ClearMessages();
        // With the send controls hidden, SendChat cannot be triggered until SetChat selects a
        // thread.
        MessageInputField.gameObject.SetActive(false);
        MessageInputButton.gameObject.SetActive(false);
    }

    public void SetChat(ChatThread chatThread, ChatThreadInfoObject sender)
    {
        // Threads whose id contains the text of Guid.Empty get no input field or send button, so
        // they can only be read.
        if(chatThread.ChatThreadId.Contains(Guid.Empty.ToString()))
        {
            MessageInputField.gameObject.SetActive(false);
            MessageInputButton.gameObject.SetActive(false);
        }
        else
        {
            MessageInputField.gameObject.SetActive(true);
            MessageInputButton.gameObject.SetActive(true);
        }
        
        
        if (currentChatThreadButton != null)
        {
            // The previously selected button goes back to the prefab's own colour before the new
            // one is tinted grey.
            currentChatThreadButton.GetComponent<Image>().color = ChatThreadPrefab.GetComponent<Image>().color;
        }
        currentChatThreadButton = sender.gameObject;
        currentChatThreadButton.GetComponent<Image>().color = new Color(67/255f,67/255f,67/255f);
        
        currentChatThread = chatThread;
        // The passed thread's Users list is overwritten with just the clicked button's ID, which
        // SendChat later uses as the recipient.
        currentChatThread.Users.Clear();
        currentChatThread.Users.Add(sender.ID);

        ClearMessages();
        // Reports the thread as read up to its current message count.
        Net.Social.MarkChatThreadRead(new MarkChatThreadReadSignal(currentChatThread.ChatThreadId, currentChatThread.ChatMessages.Count));

        foreach (var message in chatThread.ChatMessages)
        {
            // Messages without a notification become chat bubbles. Notifications are matched on
            // their full type name.
            if (message.Notification == null)
            {
                var chatElement = TrashMan.spawn(ChatElementPrefab.gameObject).GetComponent<ChatElement>();
                chatElement.Init(message, zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id);
                chatElement.transform.SetParent(MessagesContent);
                chatElement.transform.localScale = new Vector3(1f, 1f, 1f);
                chatElement.transform.localPosition = new Vector3();
            }
            else
            {
                switch (message.Notification.MessageType)
                {
                    case "ddNet.Logic.Base.ddNetMessaging.NotifyFriendRequest":
                        // Friends are fetched asynchronously, so this element is appended when the
                        // request finishes and can end up after messages that the loop adds later.
                        zfMonoBehaviourSingleton<ProfileRepo>.Instance.Friends(zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id)
                            .Done(infos =>
                            {
                                var friendNotification = TrashMan.spawn(FriendNotificationPrefab.gameObject)
                                    .GetComponent<FriendNotification>();

                                // If Init rejects the notification, the object goes back to the
                                // pool and the stored notification is removed on the server.
                                bool success = friendNotification.Init(message, infos.Values.ToList());
                                if (success)
                                {
                                    friendNotification.transform.SetParent(MessagesContent);
                                    friendNotification.transform.localScale = new Vector3(1f, 1f, 1f);
                                    friendNotification.transform.localPosition = new Vector3();
                                }
                                else
                                {
                                    TrashMan.despawn(friendNotification.gameObject);
                                    Net.Social.RemovePersistedNotification(
                                        new RemovePersistedNotificationSignal(
                                            message.Notification.MessageID));
                                }
                            });
                        break;
                    case "ddNet.BaseLogic.ddNetMessaging.NotifyCustomTwoPlayerGameCreated":
                        var notifyCustomTwoPlayerGameCreated = message.Notification as NotifyCustomTwoPlayerGameCreated;
                        // Invites created by this account are not shown to it.
                        if (zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id == notifyCustomTwoPlayerGameCreated.CreatorID)
                        {
                            break;
                        }
                        
                        var gameInviteNotification = TrashMan.spawn(GameInviteNotificationPrefab.gameObject);
                        // How the invite is presented is left to CustomGameClicked; the last
                        // argument tells it whether the invite's game prefix matches this game's.
                        CustomGameClicked.Invoke(gameInviteNotification, message, zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.GamePrefix == notifyCustomTwoPlayerGameCreated.GamePrefix);
                        
                        
                        gameInviteNotification.transform.SetParent(MessagesContent);
                        gameInviteNotification.transform.localScale = new Vector3(1f, 1f, 1f);
                        gameInviteNotification.transform.localPosition = new Vector3();
                        break;
                    default:
                        // Unknown notification types are only logged, and nothing is shown for
                        // them.
                        _DDNetLibs.Db.Log("Notificationtype: " + message.Notification.MessageType + " unknown");
                        break;

                }
            }
        }

        Run.After(0.1f, SetNormalizedPosition);

        if (InputTypeHelper.Controller)
        {
            // Re-links the message pane and the input field now that the field may be visible.
            Run.After(.1f, () =>
            {
                MessagesContainer.SetNavigation(null, MessageInputField.gameObject.activeSelf ? InputFieldContainer : null,
                    ThreadsContent.childCount > 0 ? ThreadsContent.GetChild(0).GetComponent<ControllerSelectable>() : null, null);

                InputFieldContainer.SetNavigation(MessagesContent.gameObject.activeSelf ? MessagesContainer : null, null,
                    ThreadsContent.childCount > 0 ? ThreadsContent.GetChild(0).GetComponent<ControllerSelectable>() : null, null);

            });
        }
    }

    public void NewChatMessageReceived(NotifyNewChatMessage msg)
    {
        // The message is appended directly only when it belongs to the open thread and the account
        // id is not Guid.Empty. Otherwise a notification is raised and the thread's button is
        // marked.
        if (currentChatThread == null ||
            currentChatThread.ChatThreadId != msg.ChatThreadId ||
            zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id == Guid.Empty)
        {
            NotificationsManager.Instance.NewNotification(ScriptLocalization.Get("NotificationNewMessage"), () =>
            {
                // Clicking the notification reloads all threads, but only while LPManager reports
                // Guid.Empty as the current game id.
                if (zfMonoBehaviourSingleton<LPManager>.Instance.CurrentGameID == Guid.Empty)
                {
                    LoadMyMessages();
                }
            });
            
            // Threads not yet in the list get no marker.
            if (chatThreads.ContainsKey(msg.ChatThreadId))
            {
                chatThreads[msg.ChatThreadId].ShowNewMessagesIndicator();
            }
        }
        else
        {
            var chatElement = TrashMan.spawn(ChatElementPrefab.gameObject).GetComponent<ChatElement>();
            chatElement.Init(msg.Msg, zfMonoBehaviourSingleton<AccountInformationHolder>.Instance.Id);
            chatElement.transform.SetParent(MessagesContent);
            chatElement.transform.localScale = new Vector3(1f, 1f, 1f);
            chatElement.transform.localPosition = new Vector3();
            Run.After(0.1f, SetNormalizedPosition);
        }
    }

    void SetNormalizedPosition()
    {
        // The thread list goes to the top and the message pane to the bottom, where new bubbles
        // are appended.
        ThreadsScrollRect.normalizedPosition = new Vector2(1, 1);
        MessagesScrollRect.normalizedPosition = new Vector2(0, 0);
    }

    private void RegisterListeners()
    {
        // An answered friend request refetches all threads and runs Init, which also clears any
        // open conversation.
        zfMonoBehaviourSingleton<LPManager>.Instance.AddListener(typeof (NotifyFriendRequestAnswer), (obj, args) =>
        {
            Net.Social.MyChatThreadInfosWithFriends(new EmptySignal())
                .Done(signal => {
                    Init(signal.ChatThreadWithFriendInfos);
                });
        });
        // New chat messages arrive as the listener's args.Message and are cast before they are
        // handled.
        zfMonoBehaviourSingleton<LPManager>.Instance.AddListener(typeof(NotifyNewChatMessage), (obj, args) => NewChatMessageReceived((NotifyNewChatMessage)args.Message));
    }

    public Promise LoadMyMessages()
    {
        // The returned promise resolves after the threads are loaded. It rejects on cancel, on
        // login failure or on fetch failure.
        var def = new Deferred();
        // Cancelling rejects the promise but leaves the requests running, so a later success still
        // calls Init and Resolve.
        zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(ScriptLocalization.Get("Loading Messages"), ScriptLocalization.Get("Cancel"), () =>
        {
            zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
            def.Reject();
        }, 7);

        zfMonoBehaviourSingleton<LPManager>.Instance.Login()
                         .Done(() => Net.Social.MyChatThreadInfosWithFriends(new EmptySignal())
                             .Done(signal =>
                             {
                                 zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                                 Init(signal.ChatThreadWithFriendInfos);
                                 def.Resolve();
                             })
                             .Fail(signal =>
                             {
                                 // A blank error falls back to a generic text, and the error
                                 // block's Ok button rejects the promise.
                                 string error = string.IsNullOrEmpty(signal.Error) ? "An error occured" : signal.Error;
                                 zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Error");
                                 zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.ShowBlock(error, ScriptLocalization.Get("Ok"), () =>
                                 {
                                     zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                                     def.Reject();
                                 }, 0f);
                             }))
                             .Fail(() =>
                             {
                                 // A login failure hides the blocker and rejects without showing
                                 // an error.
                                 zfMonoBehaviourSingleton<LoadingBlockerManager>.Instance.HideBlock();
                                 def.Reject();
                             });

        return def.Promise();
    }

    public void NewCustomTwoPlayerGameCreaded(NotifyCustomTwoPlayerGameCreated msg)
    {
        // Builds the two-user thread id for the creator and this user, then marks that thread's
        // button if it is listed.
        var threadId = CalculateChatThreadIdForTwoUsers(
            msg.CreatorID, zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.ddNetId);
        if (chatThreads != null && chatThreads.ContainsKey(threadId))
        {
            chatThreads[threadId].ShowNewMessagesIndicator();    
        }
    }

    private static string CalculateChatThreadIdForTwoUsers(Guid sender, Guid rec)
    {
        // The ids are compared as strings, character by character. The string that is greater at
        // the first difference goes first, and equal strings keep the sender first. For sender
        // "b1…" and receiver "a9…", 'b' > 'a' gives sender+receiver, and swapping the roles gives
        // the same id, so both users share one thread id.
        string sGuid = sender.ToString();
        string rGuid = rec.ToString();
        // Guid.ToString() in the default format always gives 36 characters, so two Guids never
        // fail this check.
        if (sGuid.Length != rGuid.Length)
        {
            throw new Exception("Sender and Receiver not same size");
        }
        bool senderFirst = true;
        for (int i = 0; i < sGuid.Length; i++)
        {
            if (sGuid[i] < rGuid[i])
            {
                senderFirst = false;
                break;
            }
            if (sGuid[i] > rGuid[i])
            {
                break;
            }
        }

        return senderFirst ? sGuid + rGuid : rGuid + sGuid;
    }
}
