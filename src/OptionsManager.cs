using UnityEngine;

/// <summary>
/// The options screen: the animation speed (kept in the preferences under "Speed") and the links
/// to the legal texts.
/// </summary>
public class OptionsManager : zfMonoBehaviourSingleton<OptionsManager>
{
	public float NormalMovementDuration = 0.4f;
	public float FastMovementDuration = 0.1f;
	public string EulaUrl;
	public string PrivacyUrl;
	public string TermsOfUseUrl;

	/// <summary>
	/// 0 is normal speed, 1 is fast; -1 applies the saved choice again.
	/// </summary>
	public void SetSpeed(int speed)
	{
		if (speed < 0)
		{
			speed = PPrefs.GetInt("Speed", 0);
		}
		else
		{
			PPrefs.SetInt("Speed", speed);
		}
		zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration = speed == 1 ? FastMovementDuration : NormalMovementDuration;
	}

	public void EulaButtonClicked()
	{
		OpenLink(EulaUrl);
	}

	public void PrivacyButtonClicked()
	{
		OpenLink(PrivacyUrl);
	}

	public void TermsOfUseButtonClicked()
	{
		OpenLink(TermsOfUseUrl);
	}

	private void OpenLink(string url)
	{
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Click");
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}
}
