using UnityEngine;

/// <summary>
/// The account registration panel of the menu; Shown tells whether it is on screen.
/// </summary>
public class RegisterPanel : zfMonoBehaviourSingleton<RegisterPanel>
{
	public bool Shown = false;

	/// <summary>
	/// Leaves the registration: the panel goes off screen.
	/// </summary>
	public void Cancel()
	{
		Shown = false;
		var tweener = GetComponent<zfUGUITweener>();
		if (tweener != null)
		{
			tweener.StartTransition("Exit");
		}
	}
}
