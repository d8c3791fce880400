using UnityEngine;

/// <summary>
/// Plays the game's sounds by name. There is no audio output here: it keeps the sound and music
/// switches that the options toggles set (saved under "Sound" and "Music").
/// </summary>
public class SoundManager : zfMonoBehaviourSingleton<SoundManager>
{
	public bool SoundOn = true;
	public bool MusicOn = true;

	protected override void Awake()
	{
		base.Awake();
		SoundOn = PPrefs.GetInt("Sound", 1) == 1;
		MusicOn = PPrefs.GetInt("Music", 1) == 1;
	}

	public void Play(string sound)
	{
	}

	public void StopAllSounds()
	{
	}

	public void StopPlayingGameMusic()
	{
	}

	public void ToggleSound(bool on)
	{
		SoundOn = on;
		PPrefs.SetInt("Sound", on ? 1 : 0);
	}

	public void ToggleMusic(bool on)
	{
		MusicOn = on;
		PPrefs.SetInt("Music", on ? 1 : 0);
	}
}
