/*
 * Turns the first touch into one swipe action per gesture on the character, can add accelerometer
 * steering, and handles pause, resume, restart, revive and a character selector. Modes load from
 * PlayerPrefs in Awake, and UpdateInputCamera re-reads two of them. Update ignores input while
 * time is frozen, the game is over or the main camera is off, so toggling any of those also turns
 * input off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InputManager : MonoBehaviour {

	public enum ELineMode { eInLine, eFree};
	public enum ECameraMode { eFirstPerson, eThirdPerson}
	public enum EInputMode { eAccelerometer, eSwipe }

	public EInputMode m_inputMode = EInputMode.eSwipe;
	public ECameraMode m_cameraMode = ECameraMode.eThirdPerson;

	public Transform 	m_characterHead;
	public Transform 	m_cameraTarget;
	public Transform	m_kiteTarget;
	public Transform	m_kiteParent;
	public GameObject 	m_character;
	private CharacterScript m_charScript;
	public Camera 		m_mainCamera;

	public GameObject 	m_characterSelector;
	public GameObject 	m_waterEffect;

	private Vector2 	m_startPoint;
	public 	float 		minSwipeDist = 0.05f;
	private bool		m_didTouch;

	//display
	public 	GameObject 	m_pauseTimerTxt;

	public ELineMode 	m_lineMode;

	void Awake()
	{
		m_lineMode 		= (ELineMode)PlayerPrefs.GetInt(Storage.LineModePrefName, (int)ELineMode.eInLine);
		m_inputMode 	= (EInputMode)PlayerPrefs.GetInt(Storage.InputModePrefName, (int)EInputMode.eSwipe);
		m_cameraMode 	= (ECameraMode)PlayerPrefs.GetInt(Storage.CameraModePrefName, (int)ECameraMode.eThirdPerson);
	}

	void Start ()
	{
		m_charScript = m_character.GetComponent<CharacterScript>();
		// Holds one slot per clip; ShowCharsSelector fills it and DeactivateSelector reads it back
		// in the same enumeration order.
		m_animSpeeds = new float[m_charScript.m_playerObject.GetComponent<Animation>().GetClipCount()];
		m_startPoint = Vector2.zero;
	}
	
	float startTime;
	Vector2 startPos;
	private bool couldBeSwipe;
	private TouchPhase m_oldPhase;
	public 	float lastSwipeTime;


	void Update () 
	{
		if (GameManager.s_GameOver || Time.timeScale == 0 || !m_mainCamera.enabled)
			return;
		
		if (m_inputMode == EInputMode.eAccelerometer)
		{
			m_charScript.FreeMove(Input.acceleration.x);
		}

		if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began)
			{
				m_didTouch = false;
				m_startPoint = touch.position;
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				if (m_didTouch)
					return;
				// Positive horiz means the finger moved left and positive vert means it moved
				// down. For example, a start of (100,200) and a current point of (85,203) give 15
				// and -3, so MoveLeft fires.
				float horiz = m_startPoint.x - touch.position.x;
				float vert = m_startPoint.y - touch.position.y;
				// The larger axis wins, and ties count as horizontal; a move must exceed 10
				// pixels, and m_didTouch then blocks further actions until a new touch begins.
				if (Mathf.Abs(horiz) >= Mathf.Abs(vert))
				{
					if (horiz > 10)
					{
						m_didTouch = true;
						m_charScript.SendMessage("MoveLeft");
					}
					else if (horiz < -10)
					{
						m_didTouch = true;
						m_charScript.SendMessage("MoveRight");
					}
				}
				else
				{
					if (vert > 10)
					{
						m_didTouch = true;
						m_charScript.SendMessage("Dodge");
					}
					else if (vert < -10)
					{
						m_didTouch = true;
						m_charScript.SendMessage("Jump");
					}
				}


			}
		}
	}

	void PauseGame()
	{
		if( m_charScript.GetComponent<Rigidbody>().isKinematic && GameManager.s_GameOver == true )
			return;
		if( m_charScript.gameObject.transform.FindChild( "Player" ).FindChild("Surfer1") != null )
			m_charScript.gameObject.transform.FindChild( "Player" ).FindChild("Surfer1").GetComponent<Renderer>().enabled = true;
		
		Time.timeScale = 0;
		m_pauseTimerTxt.SetActive(false);

		// Stops only the loops that are running: wind in air mode, the magnet loop while the
		// magnet is active, and the slide loop while the water fountain renders.
		if (m_charScript.m_isAirMode)
		{
			m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eWindLoop].Stop();
		}
		if (CharacterScript.s_isMagnetActive)
		{
			m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eMagnetLoop].Stop();
		}
		if (m_charScript.m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled)
		{
			m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eSlideLoop].Stop();
		}

		m_mainCamera.gameObject.GetComponent<FollowCharacter>().enabled = false;
	}

	void ResumeGame()
	{
		// A living character only gets the pause timer text, and time stays frozen; after death,
		// time resumes at once and the modes are re-read.
		if (!m_charScript.m_characterDied)
		{
			m_pauseTimerTxt.SetActive(true);
		}
		else
		{
			Time.timeScale = 1;

			UpdateInputCamera();
		}
	}

	void ShowCharsSelector()
	{
		DeactivateCamera();

		// Kinematic stops physics on the character while time runs again below; speed 0 freezes
		// the animations, and the disabled camera blocks input.
		m_charScript.GetComponent<Rigidbody>().isKinematic = true;

		int i=0;
		foreach (AnimationState animState in m_charScript.m_playerObject.GetComponent<Animation>())
		{
			if (animState == null)
				continue;
			m_animSpeeds[i] = animState.speed;
			animState.speed = 0;
			i++;
		}
		Time.timeScale 	= 1;

		if (!DeviceManager.isWeakDevice())
		{
			m_waterEffect.GetComponent<Renderer>().enabled = false;
		}

		m_characterSelector.SetActive( true );
	}

	void EnableAudio()
	{
		AudioListener.pause = false;
	}
	

	void DeactivateCamera()
	{
		m_mainCamera.enabled = false;
	}


	void DeactivateSelector()
	{
		ActivateCamera();

		m_charScript.GetComponent<Rigidbody>().isKinematic = false;

		int i=0;
		foreach (AnimationState animState in m_charScript.m_playerObject.GetComponent<Animation>())
		{
			if (animState == null)
				continue;

			animState.speed = m_animSpeeds[i];
			i++;
		}

		if (!DeviceManager.isWeakDevice())
		{
			m_waterEffect.GetComponent<Renderer>().enabled = true;
		}
		
		m_characterSelector.SetActive(false);
		Time.timeScale 	= 0;
	}

	void ActivateCamera()
	{
		m_mainCamera.enabled = true;
		m_mainCamera.Render();
	}

	private float[] m_animSpeeds;

	void RestartGame()
	{
		// Coins are banked before the reload; the static flags and Time.timeScale survive a scene
		// load, so they are reset here.
		m_charScript.CollectCoins();
		SceneManager.LoadScene( SceneManager.GetActiveScene().name );
		GameManager.s_GameOver 	= false;
		Time.timeScale 			= 1;
	}
	void GotoMenu ()
	{
		m_charScript.CollectCoins();
		SceneManager.LoadScene( "MenuScene" );
		Time.timeScale 			= 1;	
	}

	void StopRenderer()
	{
		m_pauseTimerTxt.SetActive(false);
		Time.timeScale 			= 0;
	}

	void ResumeRenderer()
	{
		Time.timeScale 			= 1;
	}

	public void ReviveCharacter()
	{
		// Raises the stored count by one, for example from 3 to 4, and ResetRewindCount lowers it
		// back after half a second, never below zero.
		PlayerPrefs.SetInt("RewindCount", PlayerPrefs.GetInt("RewindCount", 0) + 1);

		m_charScript.StartRewind();
		// Invoke uses scaled time, so with Time.timeScale at 0 the reset waits until time runs
		// again.
		Invoke("ResetRewindCount", 0.5f);
	}

	private void ResetRewindCount()
	{
		if (PlayerPrefs.GetInt("RewindCount", 0) != 0)
		PlayerPrefs.SetInt("RewindCount", PlayerPrefs.GetInt("RewindCount", 0) - 1);
	}

	public void UpdateInputCamera()
	{
		m_inputMode 	= (EInputMode)PlayerPrefs.GetInt(Storage.InputModePrefName, (int)EInputMode.eSwipe);
		m_cameraMode 	= (ECameraMode)PlayerPrefs.GetInt(Storage.CameraModePrefName, (int)ECameraMode.eThirdPerson);

		// Turns the follow camera back on after PauseGame disabled it; line mode is not re-read.
		Camera.main.GetComponent<FollowCharacter>().enabled = true;


		if( m_charScript.m_helmetActive )
		{
			// First person hides the helmet mesh and other camera modes show it; without an active
			// helmet nothing changes.
			if( m_cameraMode == ECameraMode.eFirstPerson )
				m_charScript.m_helmetObj.GetComponent<Renderer>().enabled = false;
			else
				m_charScript.m_helmetObj.GetComponent<Renderer>().enabled = true;
		}
	}
}
