/*
 * Each time the object is enabled, counts down c_pauseTimeCount seconds, swapping textures and
 * playing a tick once per whole second. It then deactivates itself, sets Time.timeScale back to 1,
 * and either triggers game over or restores input and loop sounds.
 */
using UnityEngine;

public class PauseTimerScript : MonoBehaviour 
{
	const int c_pauseTimeCount = 3;

	public CharacterScript m_charScript;
	public AudioSource m_audioSource;
	public AudioClip m_audioClip;
	public Texture[] m_timerTextures;

	float m_enableTime = c_pauseTimeCount;

	// Use this for initialization
	void Start () 
	{
		Rect scaledRect = GetComponent<GUITexture>().pixelInset;
		scaledRect.x *= DeviceManager.guiScale();
		scaledRect.y *= DeviceManager.guiScale();
		scaledRect.width *= DeviceManager.guiScale();
		scaledRect.height *= DeviceManager.guiScale();
		GetComponent<GUITexture>().pixelInset = scaledRect;
	}
	
	int m_oldTime = -1;
		
	void OnEnable () 
	{
		// Real time is used because it keeps running while the time scale is 0.
		m_enableTime = Time.realtimeSinceStartup;
		m_oldTime = -1;

		// A dead character puts the timer higher on screen.
		if( m_charScript.m_characterDied )
			transform.localPosition = new Vector3( 0.5f, 0.6f, 0.0f );
		else
			transform.localPosition = new Vector3( 0.5f, 0.5f, 0.0f );
	}
	
	void Update () 
	{
		float time = Time.realtimeSinceStartup - m_enableTime;
		// Counts down through the textures: with four of them, elapsed seconds 0, 1 and 2 pick
		// indices 3, 2 and 1.
		int texIndex = Mathf.Abs(c_pauseTimeCount - (int)time) % m_timerTextures.Length;
		GetComponent<GUITexture>().texture = m_timerTextures[texIndex];
		
		int currndTime = (int)time;
		
		if( time >= c_pauseTimeCount )
		{
			gameObject.SetActive(false);
			Time.timeScale = 1.0f;
			if( GameManager.s_GameOver )
			{
				GameObject.Find("IngameHUD").GetComponent<IngameHUD>().ShowSkip = false;
				m_charScript.ActivateGameOver();
			}
			else
			{
				m_charScript.m_inpManager.UpdateInputCamera();
				// During the tutorial the loop sounds are not restarted.
				if (GameManager.s_TutorialPlaying)
					return;
					
				if (m_charScript.m_isAirMode)
					m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eWindLoop].Play();
				if (CharacterScript.s_isMagnetActive)
					m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eMagnetLoop].Play();
				if ( m_charScript.m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled )
					m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eSlideLoop].Play();
			}
		}
		else
		{		
			// m_oldTime starts at -1, so the tick also plays in second 0.
			if( currndTime != m_oldTime )
			{
				Camera.main.GetComponent<SoundsManager>().PlaySoundOverrideTime( m_audioSource, m_audioClip );
				m_oldTime = currndTime;
			}
		}
	}
}
