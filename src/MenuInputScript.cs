/*
 * Runs the main menu scene. Awake scales the loading and mission GUI to the device and shows the
 * saved character and board. Update turns a finished touch into a raycast, and the tag of the
 * object it hits picks the action. Most actions turn off menu input, and often the camera, while a
 * named GUI object takes over. ResumeRenderer, EnableInput and EnableAudio let those screens hand
 * control back, and SelectWorld shows the loading screen and loads a level.
 */
using UnityEngine;

public class MenuInputScript : MonoBehaviour 
{	
	/// <summary>
	/// Upper bound for the play animation speed in ProcessLoading.
	/// </summary>
	private const float c_maxAnimSpeed = 7.5f;
	/// <summary>
	/// Gates touch handling in Update. Every menu action except the one for tag MenuMore clears it,
	/// and only Start and EnableInput set it again.
	/// </summary>
	private bool m_inputEnabled;
	private AsyncOperation m_asyncOp;
	public Transform m_playObject;
	public Camera m_mainCamera;
	static bool s_secondLevelLoaded;
	public AudioClip m_playClickSound;
	
	public GameObject m_characterSelector;
	public GameObject m_waterEffect;
	public GameObject m_menuBoard;
	
	Vector3 m_boardPos = new Vector3 (-0.7427105f, 2.275557f, -1.063501f);
	
	public Transform[] m_charTransforms;
	public SkinnedMeshRenderer[] m_boardMeshes;
	public Texture[] m_boardTextures;
	
	public GameObject m_loadingScreen;
	
	public GUITexture m_missionsBg;
	public GUITexture m_loadingTitle;
	
	public GUIText[] m_missionsTexts;
	
	/// <summary>
	/// Static, so it keeps counting across reloads of this scene; Start uses it to open the
	/// analytics session just once.
	/// </summary>
	static int s_launchCount;
	
	static public string s_chartboostAppId = "YOUR_CHARTBOOST_APP_ID";
	static public string s_chartboostSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";
	
	void Awake( )
	{
		// Each inset is multiplied through by guiScale: with a scale of 2, an inset of (10, 10,
		// 100, 50) becomes (20, 20, 200, 100).
		Rect loadingScalableRect = m_loadingScreen.GetComponent<GUITexture>().pixelInset;
		loadingScalableRect.x *= DeviceManager.guiScale();
		loadingScalableRect.y *= DeviceManager.guiScale();
		loadingScalableRect.width *= DeviceManager.guiScale();
		loadingScalableRect.height *= DeviceManager.guiScale();
		m_loadingScreen.GetComponent<GUITexture>().pixelInset = loadingScalableRect;
		
		loadingScalableRect = m_missionsBg.pixelInset;
		loadingScalableRect.x *= DeviceManager.guiScale();
		loadingScalableRect.y *= DeviceManager.guiScale();
		loadingScalableRect.width *= DeviceManager.guiScale();
		loadingScalableRect.height *= DeviceManager.guiScale();
		m_missionsBg.pixelInset = loadingScalableRect;
		
		loadingScalableRect = m_loadingTitle.pixelInset;
		loadingScalableRect.x *= DeviceManager.guiScale();
		loadingScalableRect.y *= DeviceManager.guiScale();
		loadingScalableRect.width *= DeviceManager.guiScale();
		loadingScalableRect.height *= DeviceManager.guiScale();
		m_loadingTitle.pixelInset = loadingScalableRect;
		
		for( int i = 0; i < m_missionsTexts.Length; i++ )
		{
			Vector2 textOffset = m_missionsTexts[i].pixelOffset;
			textOffset.x *= DeviceManager.guiScale();
			textOffset.y *= DeviceManager.guiScale();
			
			// The scaled size is truncated to an int, so a 15-point font at scale 1.5 becomes 22.
			m_missionsTexts[i].fontSize = (int)(m_missionsTexts[i].fontSize *  DeviceManager.guiScale());
			m_missionsTexts[i].pixelOffset = textOffset;
		}
		
		UpdateSelections();
	}
		
	// Use this for initialization
	void Start () 
	{
		m_loadingScreen.SetActive( false );
		Application.backgroundLoadingPriority = ThreadPriority.High;
		m_inputEnabled = true;
		
		// Only the first Start since launch opens a session, but every Start logs the screen.
		if( s_launchCount == 0 )
		{
			GoogleAnalyticsV4.instance.StartSession();
		}
		
		GoogleAnalyticsV4.instance.LogScreen("Main Menu");
		s_launchCount++;
	}
	
	void UpdateSelections( )
	{
		// The PlayerPrefs indices default to 0 and must lie within m_charTransforms, m_boardMeshes
		// and m_boardTextures. The chosen character is parented under CharacterParent with a
		// zeroed local pose.
		Transform charParent = transform.FindChild("CharacterParent");
		int charIndex = PlayerPrefs.GetInt("SelectedCharacter", 0);
		m_charTransforms[charIndex].parent = charParent;
		m_charTransforms[charIndex].localPosition = Vector3.zero;
		m_charTransforms[charIndex].localRotation = Quaternion.identity;
		m_charTransforms[charIndex].gameObject.SetActive(true);

		int boardIndex = PlayerPrefs.GetInt("SelectedBoard", 0);
		MeshFilter boardMeshFilter = m_menuBoard.GetComponent<MeshFilter>();
		boardMeshFilter.sharedMesh = m_boardMeshes[boardIndex].sharedMesh;
		m_menuBoard.GetComponent<Renderer>().material.mainTexture = m_boardTextures[boardIndex];
		m_menuBoard.transform.localPosition = m_boardPos;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Menu taps are ignored while another screen has switched this camera off.
		if( m_mainCamera.enabled == false )
			return;
		
		if( m_inputEnabled == false || Input.touchCount == 0 )
			return;
		
		// Only the first touch counts, and only on the frame it ends, so the ray is cast from the
		// release position.
		Touch touch = Input.touches[0];
		
		if( touch.phase == TouchPhase.Ended )
		{
			RaycastHit RayHit = new RaycastHit();
			
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			
			if (Physics.Raycast(ray, out RayHit, 50.0f))
			{
				ProcessMenuTag(RayHit);
			}
		}
	}
	
	void ProcessMenuTag(RaycastHit thit)
	{
		string tag = thit.transform.tag;
		
		// Hits tagged empty or Undefined do nothing. The checks below are separate ifs, but a hit
		// carries only one tag.
		if( tag == string.Empty || tag == "Undefined" )
			return;
		
		// PLAY
		if( tag == "MenuPlay" )
		{
			Camera.main.GetComponent<SoundsManager>().PlaySoundOverrideTime( thit.transform.GetComponent<AudioSource>(), m_playClickSound );
			m_inputEnabled = false;
			GameObject.Find("WorldSelectorUI").GetComponent<WorldSelector>().enabled = true;
		}
		
		// SOCIAL
		if( tag == "MenuSocial" )
		{
			m_inputEnabled = false;
			GameObject.Find("SocialGUI").GetComponent<SocialGUI>().enabled = true;
			m_mainCamera.enabled = false;
		}
			
		// SETTINGS
		if( tag == "MenuSettings" )
		{
			m_inputEnabled = false;
			GameObject.Find("SettingsGUI").GetComponent<SettingsGUI>().enabled = true;
			m_mainCamera.enabled = false;
		}
		
		// MISSIONS
		if( tag == "MenuMissions" )
		{
			m_inputEnabled = false;
			GameObject.Find("MissionsGUI").GetComponent<MissionsGUI>().enabled = true;
			m_mainCamera.enabled = false;
		}
		
		// MORE
		if( tag == "MenuMore" )
		{
			Telrolin.External.NativeCallsController.OpenMoreView();
		}		
			
		// STORE
		if( tag == "MenuStore" )
		{
			// Store also turns on the character selector; ResumeRenderer later hides it and
			// re-reads the selections.
			m_mainCamera.enabled = false;
			m_inputEnabled = false;
			GameObject.Find("StoreGUI").GetComponent<StoreGUI>().enabled = true;
			ShowCharsSelector();
		}
	}
	
	void OpenStore()
	{
	}
	
	void ShowCharsSelector()
	{
		// Restores normal time before the selector is shown, undoing StopRenderer's freeze.
		Time.timeScale = 1.0f;
		m_characterSelector.SetActive( true );
	}
	
	void StopRenderer()
	{
		Time.timeScale = 0.0f;
	}
	
	void DeactivateCamera()
	{
		m_mainCamera.enabled = false;
	}
	
	void ActivateCamera()
	{
		m_mainCamera.enabled = true;
		m_mainCamera.Render();
	}
	
	public void ResumeRenderer()
	{
		// The saved character and board are re-applied to the menu only when the selector was
		// open.
		if (m_characterSelector.activeSelf)
		{
			m_characterSelector.SetActive( false );
			UpdateSelections();
		}
		ActivateCamera();
		Time.timeScale = 1.0f;
	}
	
	void ProcessLoading()
	{
		// Grows the speed by 0.5% per call; starting from the 4.0 set in SelectWorld, it passes
		// 7.5 after 127 calls.
		m_playObject.GetComponent<Animation>()["PlayAnimation"].speed *= 1.005f;
		if (m_playObject.GetComponent<Animation>()["PlayAnimation"].speed > c_maxAnimSpeed)
			CancelInvoke("ProcessLoading");
	}

	public void SelectWorld(string name)
	{
		// Needs at least three mission texts; missing PlayerPrefs keys show as empty strings.
		m_missionsTexts[0].text = PlayerPrefs.GetString( "CurrentMission1", string.Empty );
		m_missionsTexts[1].text = PlayerPrefs.GetString( "CurrentMission2", string.Empty );
		m_missionsTexts[2].text = PlayerPrefs.GetString( "CurrentMission3", string.Empty );
		
		m_playObject.GetComponent<Animation>()["PlayAnimation"].speed = 4.0f;
		m_playObject.GetComponent<Animation>().Play();
		m_loadingScreen.SetActive(true);
		
		// Weak devices load the _Low variant, so world X loads scene X_Low.
		Application.LoadLevel( DeviceManager.isWeakDevice() ? name + "_Low" : name );
	}
	
	public void EnableInput()
	{
		m_inputEnabled = true;
	}
	
	public void EnableAudio()
	{
		AudioListener.pause = false;
	}
}
