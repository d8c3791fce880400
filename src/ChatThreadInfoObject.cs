/*
 * Shows one chat thread in the list and opens it on click. Init takes the name, picture and unread
 * state from the thread info; the picture arrives later through ProfilePicsRepo. The unread mark
 * can be switched on from outside and is cleared by a click before the thread is handed to
 * ChatThreadsManager.
 */
using System;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A row of the chat thread list: the friend's name and picture and a mark for unread messages.
/// Clicking it opens the thread in the messages pane.
/// </summary>
public class ChatThreadInfoObject : MonoBehaviour, IPointerClickHandler
{
	public Text NameText;
	public RawImage Image;
	public GameObject NewMessagesIndicator;

	public Guid ID { get; private set; }

	private ChatThreadWithFriendInfo info;
	private bool newMessages;

	public void Init(ChatThreadWithFriendInfo threadWithFriendInfo)
	{
		info = threadWithFriendInfo;
		// A thread without friend info gets Guid.Empty and an empty name, and loads no picture.
		ID = info.FriendInfo != null ? info.FriendInfo.ddNetAccountID : Guid.Empty;
		NameText.text = info.FriendInfo != null ? info.FriendInfo.DisplayName : string.Empty;
		if (info.FriendInfo != null)
		{
			// The texture is set when the promise resolves; the tuple's second item is the
			// picture.
			zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetProfilePic(info.FriendInfo.ProfilePicUrl).Done(tuple => Image.texture = tuple.Item2);
		}
		// A thread counts as unread when MessageCount is greater than ReadCount: for example, 5
		// against 3 gives true, and 5 against 5 gives false. With no marker, it is never unread.
		newMessages = info.Marker != null && info.Marker.MessageCount > info.Marker.ReadCount;
		NewMessagesIndicator.SetActive(newMessages);
	}

	public bool HasNewMessages()
	{
		return newMessages;
	}

	public void ShowNewMessagesIndicator()
	{
		newMessages = true;
		NewMessagesIndicator.SetActive(true);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
		// If the info has no ChatThread, one is built from the marker's thread id and a copy of
		// its user list.
		var thread = info.ChatThread ?? new ChatThread { ChatThreadId = info.Marker.ChatThreadId, Users = new System.Collections.Generic.List<Guid>(info.Marker.Users) };
		// The mark is cleared before SetChat, so the row shows as read once its thread is open.
		newMessages = false;
		NewMessagesIndicator.SetActive(false);
		zfMonoBehaviourSingleton<ChatThreadsManager>.Instance.SetChat(thread, this);
	}
}
