using UnityEngine;

/// <summary>
/// Menu sounds, music and ambience, each on its own AudioSource; clips are indexed by the enums.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum eSoundClip2D { GUI_Button_01, GUI_Button_02, GUI_PopUp, GUI_Mission_Complete_01, GUI_Menu_Mission_Complete_01, GUI_Progress_01 }
	public enum eAmbientType { Desert, Tropical_Storm }

	public static SoundManager Instance;

	public AudioSource uiSource;
	public AudioSource musicSource;
	public AudioSource ambientSource;

	[Space(10)]
	public AudioClip[] clips2D;
	public AudioClip menuMusic;
	public AudioClip raceMusic;
	public AudioClip[] ambientClips;

	void Awake()
	{
		Instance = this;
	}

	public void Play2D(eSoundClip2D clip)
	{
		uiSource.PlayOneShot(clips2D[(int)clip]);
	}

	public void Play2D(eSoundClip2D clip, int priority)
	{
		uiSource.priority = priority;
		Play2D(clip);
	}

	public void PlayMusic(bool menu)
	{
		Loop(musicSource, menu ? menuMusic : raceMusic);
	}

	public void PlayAmbient(eAmbientType type)
	{
		Loop(ambientSource, ambientClips[(int)type]);
	}

	void Loop(AudioSource source, AudioClip clip)
	{
		// A track already looping goes on instead of starting over.
		if (source.clip == clip && source.isPlaying)
			return;
		source.clip = clip;
		source.loop = true;
		source.Play();
	}
}
