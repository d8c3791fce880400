/*
 * Drives one row in a list of running two-player games and can turn that row into an invitation
 * with accept and reject buttons. Subclasses supply the Init for an existing game and the hooks
 * for game-specific elements. Accepting or rejecting replies to the game hub, removes the
 * persisted notification and destroys the row, then has the online play manager select the same
 * game by index. DoA, DoB, DoX and DoY map controller actions onto the buttons or the manager.
 */
using Assets._DDNetLibs.Net;
using ddNet.BaseLogic.BaseModel;
using ddNet.BaseLogic.ddNetMessaging;
using ddNet.BaseLogic.ddNetMessaging.Signals;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Matchmaking;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public abstract class RunningGameBase<T,Q,R> : MonoBehaviour where T: IBaseGame<T,Q,R> where Q: IBasePlayer<Q,R> where R:IGameStatistics
{
	public Text Gametype;
	public RawImage OpponentRawImage;
	public GameObject Focus;
	public Text OppenentName;
	public Text ActionPending;
	public Text Turn;
	public Text TimeLeft;
	public Button SurrenderButton;
	public Button VictoryButton;
	public Button AcceptButton; 
	public Button RejectButton;
	[HideInInspector]	                
	public T game;
	
	protected Q opponent;
	protected bool updatetime;
	/// <summary>
	/// Set by the invite Init; the accept and reject handlers read its game, message and creator
	/// IDs.
	/// </summary>
	public NotifyCustomTwoPlayerGameCreated notification; 
	private bool invite;
	public abstract void Init(T g, bool infocus);

	protected abstract void AddAdditionalInfo(IAdditionalGameData additionalGameData);
	protected abstract void SetVisibilityAdditionalElements(bool visible);
	protected abstract void RemoveNotes();
    
	/// <summary>
	/// Shows only the accept and reject buttons and hides the time, turn, surrender, victory and
	/// focus elements; OppenentName and Turn are optional and skipped when unassigned.
	/// </summary>
	public virtual void Init(NotifyCustomTwoPlayerGameCreated invitenotification)
	{
		AcceptButton.gameObject.SetActive(true);
		RejectButton.gameObject.SetActive(true);
		VictoryButton.gameObject.SetActive(false);
		SurrenderButton.gameObject.SetActive(false);

		notification = invitenotification;
		Gametype.text = LocalizationManager.GetTermTranslation(GameType.SimpleCustom.ToString());
		ActionPending.text = ScriptLocalization.Get("Invited");
		ActionPending.color = Color.yellow;
		Focus.SetActive(false);
		if (OppenentName != null)
		{
			OppenentName.text = invitenotification.CreatorName;
		}

		if (Turn != null)
		{
			Turn.gameObject.SetActive(false);
		}

		TimeLeft.gameObject.SetActive(false);
		SurrenderButton.gameObject.SetActive(false);
		VictoryButton.gameObject.SetActive(false);

		SetVisibilityAdditionalElements(false);
		AddAdditionalInfo(invitenotification.AdditionalGameData);
		
		var url = invitenotification.CreatorPicture;
		ProfileManagerBase.GetProfileImage(url).Done(d => {
			OpponentRawImage.texture = d;
		});
	}

	public void AcceptInvite()
	{
		// The reply and every step after it run inside the callback of the loading transition.
		zfTransitionQueueManager.Instance.Play("ToLoadingScreen",()=>
		{
			MessageManager.GameHub.CustomGameReply(new CustomGameReplySignal(true, notification.GameId)).Done(
				signal => {
					Net.Social.RemovePersistedNotification(new RemovePersistedNotificationSignal(notification.MessageID, notification.CreatorID)).Done( _ => {
						// The index is read before the row is destroyed, so the same game can be
						// reselected afterwards.
						var index = zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>.Instance.GetIndex(notification.GameId);
						
						// Unity's overloaded null check is false for a destroyed object, so
						// Destroy is skipped for a row that is already gone.
						if (gameObject!=null)
						{
							Destroy(gameObject);
						}
						// Destroy takes effect at the end of the frame, so the delayed selection
						// runs once the row is gone.
						Run.After(0.01f,()=>{zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>.Instance.SelectGame(index, true, true);});
					});
					
					// Runs as soon as the reply arrives, alongside the notification removal rather
					// than after it.
					_DDNetSharedScripts.Helpers.NetHelpers.CheckForOpenGamesWhereItIsMyTurn();

					zfTransitionQueueManager.Instance.Play("MenuStart", () => {
						zfMonoBehaviourSingleton<MenuScreenManagerBase<T,Q,R>>.Instance.RunningClicked(notification.GameId);
					});
				});
		});
	}

	public void RejectInvite()
	{
		MessageManager.GameHub.CustomGameReply(new CustomGameReplySignal(false, notification.GameId)).Done(
			signal => {
				Net.Social.RemovePersistedNotification(new RemovePersistedNotificationSignal(notification.MessageID, notification.CreatorID)).Done( _ => {
					var index = zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>.Instance.GetIndex(notification.GameId);
					
					Destroy(gameObject);
					Run.After(0.01f,()=>{zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>.Instance.SelectGame(index, true, true);});
				});
			});
	}

	public virtual void DoA()
	{
		if (AcceptButton.gameObject.activeSelf)
		{
			AcceptButton.onClick.Invoke();
		}
	}

	/// <summary>
	/// Tries Reject, then Victory, and otherwise invokes Surrender without checking whether it is
	/// active.
	/// </summary>
	public virtual void DoB()
	{
		if (RejectButton.gameObject.activeSelf)
		{
			RejectButton.onClick.Invoke();
		}
		else if (VictoryButton.gameObject.activeSelf)
		{
			VictoryButton.onClick.Invoke();
		}
		else
		{
			SurrenderButton.onClick.Invoke();
		}
	}

	public virtual void DoX()
	{
		zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>.Instance.ToggleReplayToggle();
	}

	public virtual void DoY()
	{
		zfMonoBehaviourSingleton<OnlinePlayManagerBase<T, Q, R>>.Instance.ReloadOnlineGamesButton.onClick.Invoke();
	}
}
