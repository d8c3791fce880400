using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short notice at the edge of the screen for a few seconds. Clicking it hides it and
/// runs its action; a newer notice replaces the one shown. The notice is this object.
/// </summary>
public class NotificationsManager : zfMonoBehaviourSingleton<NotificationsManager>
{
	public Text Text;
	public Button Button;
	public float ShowDuration = 4f;

	private Action clickAction;
	private int shownCount;

	protected override void Awake()
	{
		base.Awake();
		Button.onClick.AddListener(NotificationClicked);
		if (shownCount == 0)
		{
			gameObject.SetActive(false);
		}
	}

	public void NewNotification(string text, Action action)
	{
		int count = ++shownCount;
		clickAction = action;
		Text.text = text;
		gameObject.SetActive(true);
		Run.After(ShowDuration, () =>
		{
			if (count == shownCount)
			{
				Hide();
			}
		});
	}

	public void NotificationClicked()
	{
		var action = clickAction;
		Hide();
		if (action != null)
		{
			action();
		}
	}

	private void Hide()
	{
		clickAction = null;
		gameObject.SetActive(false);
	}
}
