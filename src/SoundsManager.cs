/*
 * Sets this object's music volume from saved preferences and plays clips on given sources at the
 * saved effects volume, with every volume scaled by 0.3.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
	private const float c_maxVolume = 0.3f;

	public AudioSource[] m_audioSources;

	private void Start()
	{
		GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("MusicVolume", 0.5f) * c_maxVolume;
	}

	public void PlaySound(AudioSource source, AudioClip clip)
	{
		// Skips the sound whenever the time scale is not exactly 1, such as 0 while paused;
		// PlaySoundOverrideTime plays regardless.
		if (!(Time.timeScale != 1f))
		{
			float sfxVolume = PlayerPrefs.GetFloat("SfxVolume", 0.5f);
			source.volume = sfxVolume * c_maxVolume;
			source.clip = clip;
			source.Play();
		}
	}

	public void PlaySoundOverrideTime(AudioSource source, AudioClip clip)
	{
		float sfxVolume = PlayerPrefs.GetFloat("SfxVolume", 0.5f);
		source.volume = sfxVolume * c_maxVolume;
		source.clip = clip;
		source.Play();
	}

	private void AdjustMusicVolume(string param)
	{
		float volume = 0f;
		// Text that does not parse leaves 0, which mutes and saves 0. A value above 1 is clamped,
		// so 1.5 gives 0.3.
		float.TryParse(param, out volume);
		volume = Mathf.Clamp(volume, 0f, 1f);
		GetComponent<AudioSource>().volume = volume * c_maxVolume;
		PlayerPrefs.SetFloat("MusicVolume", volume);
		for (int i = 0; i < m_audioSources.Length; i++)
		{
			m_audioSources[i].volume = volume * c_maxVolume;
		}
	}
}
