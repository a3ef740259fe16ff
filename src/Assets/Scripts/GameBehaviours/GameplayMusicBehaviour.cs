/*
 * Plays each configured clip as a looping sound at its minimum volume when StartMusic is called.
 * While started, it eases a multiplier toward a target each physics step and maps it onto every
 * clip's volume. StopMusic removes the sounds, and SetDestinedMultiplier only sets the target.
 */
using System.Collections.Generic;
using UnityEngine;

using Utils;

/// <summary>
/// This behaviour is pretty nice, you can define different audio clips for a scene specified by the audio name and 
/// multipliers to grow volume when certain contexts are reached.
/// </summary>
public class GameplayMusicBehaviour : MonoBehaviourSingleton<GameplayMusicBehaviour>
{
	[System.Serializable]
    public class GameplayAudioClip 
    {
        [HideInInspector]
        public AudioManager.Sound generatedSound;

        public string clipName = string.Empty;
        public MinMax volumeMinMax = new MinMax(0, 1);
        public MinMax multiplierAddMinMax = new MinMax(1, 10);
        public MinMax multiplierSubMinMax = new MinMax(11, 20);
    }
	public GameplayAudioClip[] gameplayAudioClips;
	
	private bool m_started;
	private float m_multiplier;
    private float m_destinedMultiplier;
	
	private void Start()
    {
    }

	public void StartMusic()
    {
		foreach (GameplayAudioClip value in gameplayAudioClips) 
           value.generatedSound = AudioManager.Get().PlaySound(value.clipName, new AudioManager.SoundConfig() 
                { baseVolume = value.volumeMinMax.min, loop = true});

        // remove gameplayaudioclips that are not playing
        List<GameplayAudioClip> all = new List<GameplayAudioClip>();
        // Clips whose name AudioManager could not find get a null sound here and are dropped, so
        // later loops over the array only see clips that started playing.
        for (int i = 0; i < gameplayAudioClips.Length; i++)
        {
            if (gameplayAudioClips[i].generatedSound != null && gameplayAudioClips[i].generatedSound.source != null)
                all.Add(gameplayAudioClips[i]);
        }

        gameplayAudioClips = all.ToArray();
        m_started = true;
	}
	
	public void StopMusic()
    {       
        m_started = false;
        foreach (GameplayAudioClip value in gameplayAudioClips)
        {
            AudioManager.Get().RemoveSound(value.generatedSound);
            value.generatedSound = null;
        }		
	}
	
	private void FixedUpdate()
    {
		if (m_started && m_multiplier != m_destinedMultiplier)
        {   
			// Closes half the remaining gap per second, scaled by the step time; for example,
			// going from 0 toward 10 with a 0.02 step adds 0.1. It snaps to the target once within
			// 0.1.
			m_multiplier += (Time.deltaTime * ((m_destinedMultiplier - m_multiplier) / 2));
			if (Mathf.Abs(m_multiplier - m_destinedMultiplier) < 0.1f)
            {
				m_multiplier = m_destinedMultiplier;
			}
			UpdateMultiplier();
		}
	}
	
	public void SetDestinedMultiplier(float multiplier)
    {
		m_destinedMultiplier = multiplier;
	}
	
	private void UpdateMultiplier()
    {       
        foreach (GameplayAudioClip value in gameplayAudioClips)
        { 
            // Clamp keeps the multiplier inside multiplierAddMinMax before MapRange turns it into
            // a volume within volumeMinMax; multiplierSubMinMax is not read here.
            float minM = value.multiplierAddMinMax.Clamp(m_multiplier);

            value.generatedSound.source.volume = minM.MapRange(value.multiplierAddMinMax,
		            value.volumeMinMax);
        }
	}
}
