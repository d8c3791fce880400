using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen block with a message while something loads, optionally with one button (shown
/// at once or after a delay). Pressing the button takes the block away and runs its action.
/// The block is this object: it is switched off while nothing is blocked.
/// </summary>
public class LoadingBlockerManager : zfMonoBehaviourSingleton<LoadingBlockerManager>
{
	public Text MessageText;
	public Button Button;
	public Text ButtonText;

	public bool Shown { get; private set; }

	private Action buttonAction;
	private int shownCount;

	protected override void Awake()
	{
		base.Awake();
		Button.onClick.AddListener(ButtonClicked);
		if (!Shown)
		{
			gameObject.SetActive(false);
		}
	}

	public void ShowBlock(string message, string buttonText = null, Action action = null, float buttonDelay = 0f)
	{
		int count = ++shownCount;
		Shown = true;
		buttonAction = action;
		gameObject.SetActive(true);
		MessageText.text = message;
		ButtonText.text = buttonText ?? string.Empty;
		bool hasButton = !string.IsNullOrEmpty(buttonText) || action != null;
		Button.gameObject.SetActive(hasButton && buttonDelay <= 0f);
		// In a controller build the button takes the focus over the screens' requests (a higher priority; a delayed
		// button has it once it shows), so A presses it; HideBlock gives the focus back to where it was.
		if (hasButton && InputTypeHelper.Controller)
		{
			FocusManager.Instance.RequestFocus(Button.gameObject, 1);
		}
		if (hasButton && buttonDelay > 0f)
		{
			Run.After(buttonDelay, () =>
			{
				if (Shown && count == shownCount)
				{
					Button.gameObject.SetActive(true);
				}
			});
		}
	}

	public void HideBlock()
	{
		Shown = false;
		buttonAction = null;
		gameObject.SetActive(false);
		Button.gameObject.SetActive(false);
		if (InputTypeHelper.Controller)
		{
			FocusManager.Instance.RevokeAllFocus(gameObject);
		}
	}

	public void ButtonClicked()
	{
		var action = buttonAction;
		HideBlock();
		if (action != null)
		{
			action();
		}
	}
}
