/*
 * Plays sound through audio sources added to its own object: one for each eSoundClip2D member,
 * loaded by that member's name, plus one looping source each for music and ambience. Instance
 * refers to the live manager between Awake and OnDestroy. User's sound and music switches are read
 * only when playback starts.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public enum eSoundClip2D
	{
		GUI_Button_01,
		GUI_Button_02,
		GUI_Mission_Complete_01,
		GUI_Pursuit_Level_01,
		Game_Crash_01,
		Game_Nearmiss_01,
		Game_whoosh,
		fx_horn1,
		fx_horn2,
		siren
	}

	public enum eAmbientType
	{
		WildWest,
		TropicalStorm,
		Rainstorm,
		EngineLoop
	}

	public static SoundManager Instance;

	private AudioSource[] sources2D;
	private AudioSource music;
	private AudioSource ambient;

	void Awake()
	{
		Instance = this;

		// Clips load from Sounds/ plus the member name, and sources2D is indexed by the member's
		// integer value.
		string[] names = System.Enum.GetNames(typeof(eSoundClip2D));
		sources2D = new AudioSource[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			sources2D[i] = CreateSource(false);
			sources2D[i].clip = Resources.Load<AudioClip>("Sounds/" + names[i]);
		}
		// Only the siren loops; every other clip plays once.
		sources2D[(int)eSoundClip2D.siren].loop = true;

		music = CreateSource(true);
		ambient = CreateSource(true);
	}

	void Start()
	{
		// Scene 1 gets the menu track and every other scene gets the game track.
		PlayMusic(Application.loadedLevel == 1);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	AudioSource CreateSource(bool loop)
	{
		AudioSource s = gameObject.AddComponent<AudioSource>();
		s.loop = loop;
		return s;
	}

	public void Play2D(eSoundClip2D clip)
	{
		Play2D(clip, 1);
	}

	public void Play2D(eSoundClip2D clip, float volume)
	{
		if (!User.SoundEnabled)
			return;

		sources2D[(int)clip].volume = volume;
		// Each clip has one source, so replaying it restarts the clip instead of layering a second
		// copy.
		sources2D[(int)clip].Play();
	}

	public void PlayRandom2D(eSoundClip2D first, int count, float volume)
	{
		// Int Random.Range excludes its maximum, so fx_horn1 with count 2 plays fx_horn1 or
		// fx_horn2.
		Play2D(first + Random.Range(0, count), volume);
	}

	public void Stop2D(eSoundClip2D clip)
	{
		sources2D[(int)clip].Stop();
	}

	public void PlayMusic(bool menu)
	{
		music.Stop();
		music.clip = Resources.Load<AudioClip>(menu ? "Sounds/Music_Menu" : "Sounds/Music_Game");

		// The clip is swapped even when music stays silent.
		if (User.MusicEnabled && !User.IsIpodMusicPlaying)
			music.Play();
	}

	public void StopMusic()
	{
		music.Stop();
	}

	public void PlayAmbient(eAmbientType type)
	{
		ambient.Stop();
		// Loads, for example, Sounds/Ambient_Rainstorm.
		ambient.clip = Resources.Load<AudioClip>("Sounds/Ambient_" + type);

		if (User.SoundEnabled)
			ambient.Play();
	}
}
