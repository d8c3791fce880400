using UnityEngine;

/// <summary>
/// Plays the game's sounds by name through the AudioSource beside it while the sound switch is on
/// (there are no packed sounds: each is a blank clip of its name), and keeps the sound and music
/// switches that the options toggles set (saved under "Sound" and "Music").
/// </summary>
[RequireComponent(typeof(AudioSource))]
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
		// The saved switch is read here too: the scene's setup may ask for a sound before Awake.
		if (!SoundOn || PPrefs.GetInt("Sound", 1) != 1)
			return;
		var source = GetComponent<AudioSource>();
		source.clip = AudioClip.Create(sound, 1, 1, 44100, false);
		source.Play();
	}

	public void StopAllSounds()
	{
		GetComponent<AudioSource>().Stop();
	}

	public void StopPlayingGameMusic()
	{
		GetComponent<AudioSource>().Stop();
	}

	public void ToggleSound(bool on)
	{
		SoundOn = on;
		PPrefs.SetInt("Sound", on ? 1 : 0);
		if (!on)
			StopAllSounds();
	}

	public void ToggleMusic(bool on)
	{
		MusicOn = on;
		PPrefs.SetInt("Music", on ? 1 : 0);
	}
}
