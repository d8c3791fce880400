using System;
using ddNet.BaseLogic.ddNetMessaging.Signals.Chat;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chat line of the messages pane: the text and its local time, set apart when the local user
/// wrote it (OwnMarker).
/// </summary>
public class ChatElement : MonoBehaviour
{
	public Text MessageText;
	public Text TimeText;
	public GameObject OwnMarker;

	public void Init(ChatThreadMessage message, Guid myId)
	{
		MessageText.text = message.Message;
		TimeText.text = message.TimeUTC.ToLocalTime().ToString("g");
		OwnMarker.SetActive(message.Sender == myId);
	}
}
