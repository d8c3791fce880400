using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The e-mail login panel of the menu; Shown tells whether it is on screen.
/// </summary>
public class LoginPanel : zfMonoBehaviourSingleton<LoginPanel>
{
	public bool Shown = false;

	private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

	public static bool IsEmail(string text)
	{
		return !string.IsNullOrEmpty(text) && EmailPattern.IsMatch(text.Trim());
	}
}
