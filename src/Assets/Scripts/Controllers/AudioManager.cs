using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton that has absloute control over the sound system. You can apply every sound effect, 
/// music, etc from here. 
/// </summary>
public class AudioManager : MonoBehaviourSingleton<AudioManager>
{
    ///<summary>
    ///  The configuration used to create a sound.
    ///</summary>
    public class SoundConfig
    {
        public Vector2? where;
        public bool loop;
        public bool destroyDuplicated;
        public bool volumeDownIfDuplicated;
        public bool randomizePitch;

        public float baseVolume = 1;
    }

    /// <summary> 
    /// A weird sound class.. plays the sounds and lets you know when they will stop.
    /// </summary>
    public class Sound
    {
        public AudioSource source;
        public float destroyTime;
    }

    //////////////////////////////////////////////////////////////////////
    public GameObject soundPrefab;

    // pivot from where the sound is heard
    private AudioListener listener;
    private Dictionary<string, AudioClip> audioClips;
    private List<Sound> sounds;
    //////////////////////////////////////////////////////////////////////

    private float pitch = 1;

    /// <summary>
    /// Initialize variables
    /// </summary>
    void Awake()
    {
        listener = Camera.main.GetComponent<AudioListener>();
        if (listener == null)
        {
            Debug.LogError("Audio: where's the listener? set it.");
        }

        audioClips = new Dictionary<string, AudioClip>();
        sounds = new List<Sound>();
    }

    /// <summary>
    /// Load sound resources
    /// </summary>
    void Start()
    {
        AudioClip[] allAudioClips = Resources.LoadAll<AudioClip>("Audio/");
        foreach (AudioClip audioClip in allAudioClips)
        {            
            // Dictionary.Add throws on a repeated key, so two clips with the same name anywhere
            // under Audio/ raise an exception and the clips after it are not registered.
            audioClips.Add(audioClip.name, audioClip);
        }
    }

    /// <summary>
    /// This function will update the time remaining for each sound.
    /// </summary>
    void Update()
    {
        // The index only advances when nothing was removed, because RemoveAt shifts the next sound
        // into slot i.
        int i = 0;
        while (i < sounds.Count)
        {
            Sound sound = sounds[i];
            // Looping sounds get PositiveInfinity here, so they leave this list only through
            // RemoveSound. Real time is used, so Time.timeScale does not stretch the lifetime.
            if (Time.realtimeSinceStartup > sound.destroyTime)
            {
                Destroy(sound.source.gameObject);
                sounds.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    /// <summary>
    /// Sets the global pitch of all sounds.
    /// </summary>
    public float globalPitch
    {
        get
        {
            return pitch;
        }
        set
        {
            pitch = value;
            foreach (Sound sound in sounds)
            {
                if (sound.source != null)
                {
                    sound.source.pitch = pitch;
                }
            }
        }
    }

    /// <summary>
    /// Plays a sound with a particular configurateion option.
    /// </summary>
    public Sound PlaySound(string what, SoundConfig config = null)
	{
        AudioClip clip;
        if (audioClips.TryGetValue(what, out clip))
        {
            // A null config is replaced by defaults: full base volume, no loop, no position, no
            // pitch randomizing.
            return CreateSound(clip, config == null ? new SoundConfig() : config);
        }

        Debug.LogWarning("Audio: " + what + " wasnt found.");
        // Callers get null for an unknown clip name and must check it before using the result.
        return null;
	}

    /// <summary>
    /// Expects a sound returned by PlaySound. Looping sounds stay alive until they are passed here.
    /// </summary>
    public void RemoveSound(Sound sound)
    {
        Destroy(sound.source.gameObject);
        sounds.Remove(sound);
    }

    /// <summary>
    /// Creates a sound gameObject and initializes it for use.
    /// </summary>
	private Sound CreateSound(AudioClip clip, SoundConfig config)
	{
        Vector2 objectPosition = config.where == null ? Vector2.zero : config.where.Value;
        Transform soundGo = (Instantiate(soundPrefab, objectPosition, new Quaternion()) as GameObject).transform;
        soundGo.gameObject.name = "sound " + clip.name;
		soundGo.parent = transform;

        DontDestroyOnLoad(soundGo.gameObject);

		soundGo.audio.clip = clip;
		soundGo.audio.pan = 0;
		
		if (config.volumeDownIfDuplicated)
		{
			// Check how many other sounds have the same clip, if there are more lower the volume of it.
			int numberOfSimilarSounds = 0;
			foreach (Sound otherSound in sounds)
			{
				if (otherSound.source.clip == clip)
				{
					numberOfSimilarSounds++;
				}
			}
			// Counts the sounds already playing this clip, before the new one is added. For
			// example, 0 others gives 1, 1 gives 0.75, 2 gives 0.5, and 3 or more hit the 0.35
			// floor.
			soundGo.audio.volume = Mathf.Max(.35f, 1f - numberOfSimilarSounds * .25f);
		}
			
        // Without volumeDownIfDuplicated, the prefab's own volume is the base that gets scaled.
        soundGo.audio.volume *= config.baseVolume;
        soundGo.audio.pitch = globalPitch;

		if (config.randomizePitch)
		{
			// Replaces globalPitch with a value from 0.7 to 1.3. A later globalPitch set
			// overwrites it on every listed sound.
			soundGo.audio.pitch = .7f + Random.Range(0f, .6f);
		}

		soundGo.audio.loop = config.loop;
		soundGo.audio.Play();
		
		Sound sound = new Sound
		{
			source = soundGo.audio,
			destroyTime = config.loop ? 
                float.PositiveInfinity :
                Time.realtimeSinceStartup + clip.length / soundGo.audio.pitch + 1
		};
		
		sounds.Add(sound);
        return sound;
	}
}
