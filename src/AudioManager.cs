using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{

	public static AudioManager instance;							// Audio manager instance
	
	public Sound[] sounds;											// array of all defined sounds

	private Dictionary<AudioType, AudioSource> soundsDic = new Dictionary<AudioType, AudioSource>();

	private List<AudioType> SFXs = new List<AudioType>();					// List of SFX AudioType;
	private bool willResumeCPR;
	private int CPRpauseCommand;
	private int currentTheme;										// Keep track of current theme audio playing

	// Init method called once at load time of game
	void Awake()
	{
		// A duplicate from a reloaded scene destroys itself, so only the first AudioManager
		// survives. Destroy is deferred to the end of the frame, so the rest of Awake still runs
		// on the duplicate.
		if (instance != null && instance != this) 					// Delete Duplicates
		{
			Destroy(gameObject);
		}
		else 														// Set instance to this if instance null
		{
			instance = this;
		}

		// This still runs on a duplicate that is being destroyed, so it has no lasting effect
		// there. On the survivor it keeps the sources and the sceneLoaded subscription across
		// scene loads.
		DontDestroyOnLoad(gameObject); 								// Prevent gameobject from being unloaded when load new scene

		Application.targetFrameRate = 60;
	}

	// Method called right before first frame update
	private void Start()
	{
		// Loop over all sounds in AudioManager
		foreach (Sound s in sounds)
		{
			// Each Sound gets its own AudioSource on this object, so sounds of different types can
			// overlap freely.
			s.source = gameObject.AddComponent<AudioSource>();			// Create an audioSource for each sound

			s.source.clip = s.clip;										// Attach corresponding clip to each audio source
			s.source.volume = s.volume;									// Atach corresponding volume
			s.source.loop = s.loop;                                     // Attach bool noting if loop or not
			// Dictionary.Add throws on a duplicate key, so every Sound in the array must have a
			// distinct type. A type with no Sound entry is never added, so indexing it in Play,
			// Stop or StopAllSound throws KeyNotFoundException instead of reaching the null check.
			soundsDic.Add(s.type, s.source);							// Add sound into dictionary
		}

		InitSFXList();
		// This runs before the sceneLoaded subscription below, so the scene active at startup is
		// handled here and only later loads go through PlayTheme.
		BeginTheme(); 													// Start Main Theme at beginning of game
		SceneManager.sceneLoaded += PlayTheme;							// Subscribe to event of finish loading scene
	}

	// Unsubscribe event when diabled
	private void OnDisable()
	{
		SceneManager.sceneLoaded -= PlayTheme;
	}

	// Handling of theme music when scene is loaded
	private void PlayTheme(Scene scene, LoadSceneMode loadSceneMode)
	{
		// disable grunting sound
		Stop(AudioType.Grunt);

		// no theme in disclaimer
		if (scene.name == "Disclaimer")
			return;

		// Win stops both themes. Because Win is excluded from the else branch below, nothing
		// restarts a theme there.
		if (scene.name == "Win")
		{
			Stop(AudioType.Theme);
			Stop(AudioType.Theme2);
		}

		// Play theme 1 when in Level1
		if (scene.name == "Level01" || scene.name == "Level02")
		{
			if (currentTheme == 2)
				Stop(AudioType.Theme2);
			Play(AudioType.Theme);
			currentTheme = 1;
		}
		// Play theme 2 when in all other scenes / if currently in theme 2
		else
		{
			// Not Changed if full BGM is played
			if ((currentTheme == 0 || currentTheme == 1) && scene.name != "Win")
			{
				Stop(AudioType.Theme);
				Play(AudioType.Theme2);
				currentTheme = 2;
			}
			else if (currentTheme == 2 && soundsDic[AudioType.Theme2].isPlaying == false && scene.name != "Win")
			{
				Play(AudioType.Theme2);
				currentTheme = 2;
			}
		}
	}

	// Sets current theme playing to Theme1 or Theme2
	public void ChangeTheme(AudioType theme)
	{
		if (theme == AudioType.Theme)
		{
			Stop(AudioType.Theme2);
			Play(AudioType.Theme);
			currentTheme = 1;
		}
		else if (theme == AudioType.Theme2)
		{
			Stop(AudioType.Theme);
			Play(AudioType.Theme2);
			currentTheme = 2;
		}
	}

	public void Play(AudioType type)
	{
		if (soundsDic[type] == null)
		{
			Debug.LogWarning("Sound: " + type.ToString() + " not found!");
			return;
		}
		soundsDic[type].Play();
	}

	public void Stop(AudioType type)
	{
		if (soundsDic[type] == null)
		{
			Debug.LogWarning("Sound: " + type + " not found!");
			return;
		}

		soundsDic[type].Stop();
	}

	// check if pause and stop when grunting
	public void PauseCPRClip()
	{
		// Remembers whether grunting was audible at pause time, so ResumeCPRClip only restarts it
		// if it was playing before.
		if (soundsDic[AudioType.Grunt].isPlaying == true)
		{
			willResumeCPR = true;
			Stop(AudioType.Grunt);
		}
		else
		{
			willResumeCPR = false;
		}
	}

    public void ForceNoCPRclipResume()
    {
        willResumeCPR = false;
    }

	// resume if paused
	public void ResumeCPRClip()
	{
		if (willResumeCPR == true)
		{
			Play(AudioType.Grunt);
			// The flag is cleared after resuming, so a second Resume without a new Pause does
			// nothing.
			willResumeCPR = false;
		}
	}

	// Play theme at beginning of game
	public void BeginTheme()
	{
		String activeScene = SceneManager.GetActiveScene().name;

		// no theme in disclaimer
		if (activeScene == "Disclaimer" || activeScene == "Win")
			return;

		if (activeScene == "Level01" || activeScene == "Level02")
		{
			Play(AudioType.Theme);
			currentTheme = 1;
		}
		else
		{
			Play(AudioType.Theme2);
			currentTheme = 2;
		}
	}

	public void StopAllSound()
	{
		// Every AudioType value must have a Sound defined, otherwise the dictionary lookup throws.
		foreach (AudioType type in Enum.GetValues(typeof(AudioType)))
		{
			soundsDic[type].Stop();
		}
	}

	public void EnableMusic()
	{
		soundsDic[AudioType.Theme].mute = false;
		soundsDic[AudioType.Theme2].mute = false;
	}

	public void DisableMusic()
	{
		soundsDic[AudioType.Theme].mute = true;
		soundsDic[AudioType.Theme2].mute = true;
	}

	public void EnableSFX()
	{
		foreach (AudioType type in SFXs)
		{
			soundsDic[type].mute = false;
		}
	}

	public void DisableSFX()
	{
		foreach (AudioType type in SFXs)
		{
			soundsDic[type].mute = true;
		}
	}

	public void PlayBackSound()
	{
		Play(AudioType.Back);
	}

	private void InitSFXList()
	{
		SFXs.Add(AudioType.Click);
		SFXs.Add(AudioType.CommandClick);
		SFXs.Add(AudioType.Pop);
		SFXs.Add(AudioType.Pop2);
		SFXs.Add(AudioType.Success);
		SFXs.Add(AudioType.Back);
		SFXs.Add(AudioType.Magic1);
		SFXs.Add(AudioType.Error);
		SFXs.Add(AudioType.Excrete);
		SFXs.Add(AudioType.Defib);
        // Grunt is treated as an SFX, so DisableSFX also mutes the CPR grunting.
        SFXs.Add(AudioType.Grunt);
	}
}
