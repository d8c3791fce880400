using System.Collections.Generic;
using Assets._DDNetLibs.Net;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using ddNet.BaseLogic.ddNetMessaging.Signals.Social;
using ddNet.BaseLogic.Profile;
using ddNet.Logic.Base.ddNetMessaging;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A friend request in the messages pane, with buttons to accept or reject it. Answering removes
/// the notice.
/// </summary>
public class FriendNotification : MonoBehaviour
{
	public Text MessageText;
	public Button AcceptButton;
	public Button RejectButton;

	private NotifyFriendRequest request;
	private FriendInfo friend;

	private void Awake()
	{
		AcceptButton.onClick.AddListener(AcceptClicked);
		RejectButton.onClick.AddListener(RejectClicked);
	}

	/// <summary>
	/// False when the notice is no friend request, or the request is no longer open (the sender
	/// is not among the friends, or the friendship is already accepted on this side).
	/// </summary>
	public bool Init(ChatThreadMessage message, List<FriendInfo> friends)
	{
		request = message.Notification as NotifyFriendRequest;
		if (request == null)
		{
			return false;
		}
		friend = friends.Find(f => f.ddNetAccountID == request.SenderId);
		if (friend == null || friend.AcceptedSelf || !friend.AcceptedOther)
		{
			return false;
		}
		MessageText.text = string.Format(ScriptLocalization.Get("{0} wants to be your friend"), request.SenderName ?? friend.DisplayName);
		return true;
	}

	public void AcceptClicked()
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
		friend.AcceptedSelf = true;
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.AddFriend(friend);
		Answer(true);
	}

	public void RejectClicked()
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
		zfMonoBehaviourSingleton<ProfileRepo>.Instance.RemoveFriend(friend.ddNetAccountID);
		Answer(false);
	}

	private void Answer(bool accept)
	{
		Net.Social.AnswerFriendRequest(new AnswerFriendRequestSignal(accept, false, request.SenderId));
		Net.Social.RemovePersistedNotification(new RemovePersistedNotificationSignal(request.MessageID));
		TrashMan.despawn(gameObject);
	}
}
