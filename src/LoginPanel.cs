using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The e-mail login panel of the menu; Shown tells whether it is on screen. A refused login shows
/// the server's answer and keeps the panel open.
/// </summary>
public class LoginPanel : zfMonoBehaviourSingleton<LoginPanel>
{
	public bool Shown = false;

	public InputField EmailField;
	public InputField PasswordField;
	public Text ErrorText;

	private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

	public static bool IsEmail(string text)
	{
		return !string.IsNullOrEmpty(text) && EmailPattern.IsMatch(text.Trim());
	}

	public void Show()
	{
		Shown = true;
		ErrorText.text = string.Empty;
		GetComponent<zfUGUITweener>().StartTransition("Enter");
	}

	public void LoginClicked()
	{
		ErrorText.text = string.Empty;
		if (!IsEmail(EmailField.text))
		{
			ErrorText.text = ScriptLocalization.Get("Invalid e-mail address");
			return;
		}
		zfMonoBehaviourSingleton<ddNetIdentityManager>.Instance.SignIn(EmailField.text.Trim(), PasswordField.text).Done(_ =>
		{
			Cancel();
			// In a controller build the closed panel lets go of the focus, and the profile panel takes it.
			if (InputTypeHelper.Controller)
			{
				FocusManager.Instance.RevokeAllFocus(gameObject);
				zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.ProfilePanel.GetComponent<ControllerSelectable>().RequestFocus();
			}
		}).Fail(error =>
		{
			_DDNetLibs.Db.LogWarning("Login refused: " + error);
			ErrorText.text = error;
		});
	}

	/// <summary>
	/// The "forgot password" button: the login panel makes way for the password reset, which brings
	/// it back when it is done.
	/// </summary>
	public void ForgotPasswordClicked()
	{
		Cancel();
		zfMonoBehaviourSingleton<ResetPasswordManager>.Instance.Init(Show);
	}

	public void Cancel()
	{
		Shown = false;
		GetComponent<zfUGUITweener>().StartTransition("Exit");
	}
}
