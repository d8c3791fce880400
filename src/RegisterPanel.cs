using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The account registration panel of the menu; Shown tells whether it is on screen. A new account
/// is made for the e-mail address, then the privacy policy is asked for (rejecting it cancels the
/// registration and logs out).
/// </summary>
public class RegisterPanel : zfMonoBehaviourSingleton<RegisterPanel>
{
	public bool Shown = false;

	public InputField EmailField;
	public InputField PasswordField;
	public InputField RepeatField;
	public Text ErrorText;

	public void Show()
	{
		Shown = true;
		ErrorText.text = string.Empty;
		GetComponent<zfUGUITweener>().StartTransition("Enter");
	}

	public void RegisterClicked()
	{
		ErrorText.text = string.Empty;
		if (!LoginPanel.IsEmail(EmailField.text))
		{
			ErrorText.text = ScriptLocalization.Get("Invalid e-mail address");
			return;
		}
		if (string.IsNullOrEmpty(PasswordField.text) || PasswordField.text != RepeatField.text)
		{
			ErrorText.text = ScriptLocalization.Get("Passwords do not match");
			return;
		}
		zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.SignIn(EmailField.text.Trim(), PasswordField.text, true).Done(_ =>
		{
			Cancel();
			zfMonoBehaviourSingleton<PrivacySignerManager>.Instance.Init(true, true, true);
		}).Fail(error =>
		{
			ErrorText.text = error;
		});
	}

	/// <summary>
	/// Leaves the registration: the panel goes off screen, and in a controller build lets go of the focus held in it
	/// (so that the privacy prompt that follows a registration takes it).
	/// </summary>
	public void Cancel()
	{
		Shown = false;
		GetComponent<zfUGUITweener>().StartTransition("Exit");
		if (InputTypeHelper.Controller)
		{
			zfMonoBehaviourSingleton<FocusManager>.Instance.RevokeAllFocus(gameObject);
		}
	}
}
