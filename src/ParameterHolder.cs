using UnityEngine;

/// <summary>
/// Settings of this game that the scripts share: the game's prefix, the base duration of GUI
/// movements (OptionsManager changes it with the speed option), the computer players offered in
/// a new local game (names and difficulty terms, paired by index), badge colours and the parental lock.
/// </summary>
public class ParameterHolder : zfMonoBehaviourSingleton<ParameterHolder>
{
	public string Prefix = "bvb";
	public float GUIMovementDuration = 0.4f;
	public string[] AINames = { "Computer", "Computer" };
	public string[] AIDifficulties = { "Easy", "Normal" };
	public Color BadgeActiveColor = Color.white;
	public Color BadgeInactiveColor = new Color(0.35f, 0.35f, 0.35f, 1f);
	public bool UseParentalLock = false;
	public bool ParentalLockOn = false;
}
