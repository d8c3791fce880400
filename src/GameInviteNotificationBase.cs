/*
 * Shows one invitation to a two-player custom game, built from a chat thread message, and lets the
 * player accept or decline it. Init must run first: it stores the message, casts its Notification
 * to the custom-game notification and fills the texts from it. Accept and Reject both send a reply
 * for the invited game id. Once the reply completes, each removes the persisted notification and
 * destroys this object after that removal finishes. Accept also plays the loading and menu-start
 * transitions in turn, then opens the game in the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using ddNet.BaseLogic.Profile;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using I2.Loc;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.BaseModel;
using ddNet.Logic.Base;
using Assets._DDNetLibs;

public class GameInviteNotificationBase<TGame,TPlayer,TStatistics> : MonoBehaviour where TGame : IBaseGame<TGame,TPlayer,TStatistics> where TPlayer : IBasePlayer<TPlayer,TStatistics> where TStatistics : IGameStatistics
{
    public Text ContentText;


    public Text DateTimeText;

    [SerializeField]
    public Button AcceptButton;
    [SerializeField]
    public Button RejectButton;

    /// <summary>
    /// Spezialisiert die GameInviteNotification.
    /// </summary>
    [System.NonSerialized]
    private NotifyCustomTwoPlayerGameCreated customgamemessage;

    private ChatThreadMessage message;

    public void Init(ChatThreadMessage m,bool showbuttons)
    {
        // Both buttons follow one flag, so they are shown or hidden together.
        AcceptButton.gameObject.SetActive(showbuttons);
        RejectButton.gameObject.SetActive(showbuttons);
        this.message = m;
        this.DateTimeText.text = message.TimeUTC.ToLongDateString();

        // This assumes the notification is a NotifyCustomTwoPlayerGameCreated. Any other type
        // gives null from the as cast, and the Format call below then throws.
        customgamemessage = message.Notification as NotifyCustomTwoPlayerGameCreated;


        // The localized template receives the creator's name as {0} and the localized game prefix
        // as {1}.
        ContentText.text = string.Format(ScriptLocalization.Get("GameInviteNotification"),customgamemessage.CreatorName,ScriptLocalization.Get(customgamemessage.GamePrefix));
    }

    public void Accept()
    {
        MessageManager.GameHub.CustomGameReply(new CustomGameReplySignal(true, customgamemessage.GameId))
            .Done(signal =>
              {
                  // The notification removal and the transition chain below start side by side
                  // once the reply completes. Neither waits for the other.
                  Net.Net.Social.RemovePersistedNotification(new RemovePersistedNotificationSignal(customgamemessage.MessageID, customgamemessage.CreatorID))
                    .Done(_ =>
                    {
                        Destroy(this.gameObject);
                    });
                  // The transitions are chained: the loading screen plays first, then the menu
                  // start, then the invited game is opened through RunningClicked.
                  zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("ToLoadingScreen", () =>
                  {
                      zfMonoBehaviourSingleton<zfTransitionQueueManager>.Instance.Play("MenuStart", () =>
                      {
                          zfMonoBehaviourSingleton<MenuScreenManagerBase<TGame,TPlayer,TStatistics>>.Instance.RunningClicked(customgamemessage.GameId);
                      });
                  });
              });
    }



    public void Reject()
    {

        MessageManager.GameHub.CustomGameReply(new CustomGameReplySignal(false, customgamemessage.GameId))
                         .Done(signal =>
                         {
                             Net.Net.Social.RemovePersistedNotification(new RemovePersistedNotificationSignal(customgamemessage.MessageID, customgamemessage.CreatorID))
                                          .Done(_ =>
                                          {
                                              // The invite stays visible until the notification
                                              // has been removed.
                                              Destroy(this.gameObject);
                                          });
                         });
    }

}
