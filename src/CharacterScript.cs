/*
 * Controls the player character: Awake builds the chosen character, kite and board, and the other
 * methods move it across three lanes or freely by tilt, jump, dodge, turn by 90 degrees, run timed
 * bonuses and die as a ragdoll. ProcessRewind carries a rewind feature: while m_rewindStarted is
 * false each call pushes one snapshot into capped parallel lists, and while it is true each call
 * pops and applies the newest one. StartRewind and StopRewind switch between the two modes, and
 * StopRewind may defer until the character is back in play. Per-run state kept in public static
 * fields is reset in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterScript : MonoBehaviour
{
    /// <summary>
    /// The integer values are compared directly with SwipeTriggerHandler.Orientation values in
    /// MoveToRoad, so a swipe only counts as a turn when its number equals the turn's orientation
    /// number; the two enums must stay aligned.
    /// </summary>
    public enum SwipeDirection
    {
        eSwipeRight = 1,
        eSwipeLeft = 2
    }
        
    /// <summary>
    /// Each value indexes both m_fxSources and m_fxSounds, so this order must match the order of
    /// those two inspector arrays; inserting a value shifts every later index.
    /// </summary>
    public enum EFXSounds
    {
        eBonusEnd = 0,			// 0
        eBonusPickup,			// 1
        eCoin1,					// 2
        eCoin2,					// 3
        eCoin3,					// 4
        eCoin4,					// 5
        eCoin5,					// 6
        eCoin6,					// 7
        eCoin7,					// 8
        eCoin8,					// 9
        eCoin9,					// 10
        eCoin10,				// 11
        eCoin11,				// 12
        eCoin12,				// 13
        eCoin13,				// 14
        eCoin14,				// 15
        eCoin15,				// 16
        eCoin16,				// 17
        eCoin17,				// 18
        eCoin18,				// 19
        eCoin19,				// 20
        eCoin20,				// 21
        eCoin21,				// 22
        eCoin22,				// 23
        eCoin23,				// 24
        eCoin24,				// 25
        eCoin25,				// 26
        eCoin26,				// 27
        eCoin27,				// 28
        eCoin28,				// 29
        eDropInWater,			// 30
		eHelmetDestroy,			// 31
        eJump,					// 32
		eJumpDown,				// 33
		eLowObsDeath,			// 34
		eMagnetLoop,			// 35
		eMedObsDeath,			// 36
		eMoveLeft,				// 37
		eMoveRight,				// 38
		eTurn90Angle,			// 39
		eWindLoop,				// 40
		eRewind,				// 41
		eDodge,					// 42
		eJumpDown2,				// 43
		eSlideLoop				// 44
    }
    
	/// <summary>
	/// The order is clockwise as MoveToRoad uses it: a right turn adds one and a left turn
	/// subtracts one modulo 4, so right turns go North, East, South, West and back to North.
	/// </summary>
	public enum MoveDirection
    {
		eNorth = 0,
		eEast,
		eSouth,
		eWest
	}
    
    private const float c_swipeRotSpeed = 400.0f;
    private const float c_sideJumpHeight = 700.0f;
    /// <summary>
    /// Shortest rewind, in seconds, that StopRewind accepts; an earlier stop request is deferred
    /// through StopRewindAfterRevive instead.
    /// </summary>
    private const float c_minRewindTime = 0.5f;
    /// <summary>
    /// Forward speed written to m_curveFollower.m_moveSpeed when the air mode or the headstart
    /// bonus begins.
    /// </summary>
    private const float c_headStartSpeed = 65.0f;
    
    private Vector3 m_accDir;
    private float c_inputDist;
    /// <summary>
    /// Scale for FreeMove: a tilt of magnitude 1 moves the lateral target by at most 40 units per
    /// second.
    /// </summary>
    private float m_accSpeed = 40.0f;
    /// <summary>
    /// Half-width of the lateral range. FreeMove and MoveToRoad both clamp m_swipeDstPos to plus or
    /// minus this value, which equals one lane offset, so roads -1, 0 and 1 map to -5.6, 0 and 5.6.
    /// </summary>
    private float m_wallPos = 5.6f;
    
    /// <summary>
    /// Direction of the last turn as the SwipeDirection integer; set in MoveToRoad and reset to 0
    /// in Start.
    /// </summary>
    private int m_swipeDir;
    
    public GameObject m_retryBtn;
    public GameObject m_rotatorParent;
    public static bool s_isInSwipeTrigger = false;			// if set to true, then character is in the swipe window and can perform a swipe
    public static bool s_isInDodgeTrigger = false;			// if set to true, then character is in the dodge window and can perform a dodge
    public static SwipeTriggerHandler.Orientation s_currTurnDir = 
		SwipeTriggerHandler.Orientation.eLeft;			// direction of the turn
    public static Vector3 s_turnCurvePosition = Vector3.zero;	// if set, is used to calculate the turn rotation
    
    private Material m_waterMat;
    public GameObject m_waterObject;
    public GameObject m_playerObject;
    public GameObject m_playerHeadAcc;
    public GameObject m_helmetObj;
    /// <summary>
    /// Base jump force factor. Awake multiplies it by the same factor as gravity, so on board 9 it
    /// becomes 800 × 1.7 = 1360.
    /// </summary>
    private float c_jumpHeight = 800.0f;
	private float m_swipeLength = 5.6f;	// moving distance between each lane
    private float m_swipeAnimSpeed = 2.0f;					// concent how fast the character should train the lane switch animation
    private float m_inAirJumpTime = 5.0f;					// time needed to interpolate the character's position from bonus height to normal height
    public bool m_charCanDie = true;						// if this variable is true then on each collision the character dies
    public bool m_helmetActive;								// if this variable is true then the helmet of the endless surfer character is visibe
    
    private bool m_isJumping;								// variable which saves the state if the character is jumping
	/// <summary>
	/// Set when a lane change or turn starts and cleared in Update once x is within 2 units of
	/// m_swipeDstPos; while it is set, further turns are refused.
	/// </summary>
	public bool m_isSwiping;
    private bool m_isDodging;								// variable which saves the state if the character is dodging
	private float m_swipeDstPos;							// desired position of the character
	
    public string[] m_creatorNames;
    public string[] m_roadNames;
	private float m_startGameTime = 0.0f;
    
	public GameObject m_pointsLabel;
    public GameObject m_coinLabel;
    public GameObject m_multiLabel;
    /// <summary>
    /// Score multiplier: 2 while the 2x bonus runs and 1 otherwise; rewind recomputes it from
    /// s_is2xApplied instead of storing it.
    /// </summary>
    public static int s_localMultiplier = 1;
    
    public GameObject m_kiteObject;
    public Rigidbody[] m_charBones;
    public Transform[] m_charBiped;										// list of character's game objects which should be interpolated during rew
    public bool m_characterDied = false;								// variable which saves if the character is in the water
    public Vector3 m_waterCollidePosition = Vector3.zero;
    public GameObject m_waterFountain;
    public int m_currRoad = 0;											// index of the road the player is on;
																		// if -1, then its on the left road
																		// if 1, then its on the right road
																		// if 0, then its on the primary road
    public float m_swipeLerpTime;										// interpolation time from character's position to m_swipeDstPosition
    public bool m_isAirMode = false;									// if set to true, player is flying
    public Transform m_inAirObj;										// "target" position of the character in fly mode
    public bool m_needsCameraFollow = false;							// if set to true, camera is going to follow the character
    public Transform m_coinsPosObj;										// position of the bounding box used for collecting coins
	public FollowCurve m_curveFollower;
	public StatsManager m_statsManager;
	
    public static bool s_is2xApplied = false;
    public static bool s_isMagnetActive = false;
	
	private bool m_stoppedFromRevive = false;
	private float m_rewindStartTime;
    public GUITexture m_dcBarTxt;
	public Texture[] m_dcBarTextures;
	public GUITexture m_dcComplTxt;
    public InputManager m_inpManager;
    public GameObject[] m_bonusHud;
    public bool m_headStartActive = false;
    
    /// <summary>
    /// Set when Jump is called mid-jump or before a turn has ended. EnableWaterParticle and
    /// PlayTurnEndAnimation consume it by clearing it and then calling Jump; while it is set, Jump
    /// returns at its first check.
    /// </summary>
    private bool m_repeatJump = false;
    /// <summary>
    /// Set when Dodge is called mid-dodge or before a turn has ended. RepeatDodge clears it and
    /// runs the delayed dodge; while it is set, Dodge returns at its first check.
    /// </summary>
    private bool m_repeatDodge = false;

	/// <summary>
	/// Obstacle passed to DestroyHelmet; rewind reactivates it once a restored snapshot has the
	/// helmet active, then forgets it.
	/// </summary>
	private GameObject m_destroyedObject = null;
	
    public GameObject[] m_ropeConnectors;
    public Vector2 m_singlePos;
    public Vector2[] m_doublePos;
    public Vector2[] m_triplePos;
    public Vector2[] m_quadPos; 
    
    public string[] m_jumpAnimations;
    public float[] m_jumpAnimSpeeds;
    public string[] m_dodgeAnimations;
    public string[] m_deathAnimations;
    public string[] m_jumpDownAnimations;
    public string m_turnEndAnim = string.Empty;
	
	/// <summary>
	/// Whatever this holds is recorded in m_destroyedTransList with the next snapshot and then
	/// cleared, so each object is stored once and reactivated when that snapshot is popped.
	/// </summary>
	public Transform m_destroyedObj;
	
    /// <summary>
    /// Animation history: each played clip name is appended, Start seeds it with Idle, and Update
    /// drops the oldest entry past Storage.RewindArrayCount. The last entry is read throughout as
    /// the current clip, so reading it needs the list to hold at least one name.
    /// </summary>
    private List<string> m_plAnimList;
    /// <summary>
    /// From here on, rewind histories: ProcessRewind appends one entry to each list per recorded
    /// snapshot and pops the newest entry from each when restoring.
    /// </summary>
    private List<int> m_currRoadList;
    private List<float> m_plAnimTimes;
    private List<float> m_chPosXList;
    private List<float> m_chPosYList;
    private List<Vector3> m_kitePosList;
    private List<bool> m_airModeList;
    private List<bool> m_isKinList;
    private List<float> m_airPosList;
    private List<float> m_coinPosList;
    private List<bool> m_swipeTrigList;
    private List<bool> m_dodgeTrigList;
    private List<int> m_currDirList;
    private List<int> m_currTurnList;
    private List<bool> m_dieStateList;
    private List<bool> m_wfStateList;
    private List<int> m_currCoinsList;
    private List<float> m_pointsList;
    
    /// <summary>
    /// Bonus timer histories, filled by Update with one entry per frame while the bonus runs
    /// outside rewind, and popped by Update during rewind.
    /// </summary>
    private List<float> m_flyTimeList;
    private List<bool> m_windHudList;
    private List<float> m_magTimeList;
    private List<bool> m_magHudList;
    private List<bool> m_magActiveList;
    private List<float> m_2xTimeList;
    private List<bool> m_2xHudList;
    private List<bool> m_2xActiveList;
    private List<float> m_helmTimeList;
    private List<bool> m_helmHudList;
    private List<bool> m_helmActiveList;
    
    public Mesh[] m_charMeshes;
    public string[] m_charSkinStrs;
    public string[] m_playerPrefStrs;
    /// <summary>
    /// Next free slot in m_charBiped while IterateBiped fills it.
    /// </summary>
    private int m_bipedIndex = 0;
    /// <summary>
    /// Renderer object Skeleton_Spine of character 8, null for every other character; hidden on
    /// death and shown again when a rewind undoes the death.
    /// </summary>
    private GameObject m_spinRenderer;
    public GameObject[] m_kitesMeshes;
    public string[] m_kiteMaterialStrs;
    public SkinnedMeshRenderer[] m_boardMeshes;
    public string[] m_boardTextureStrs;
    /// <summary>
    /// Elapsed seconds per bonus, indexed 0 = 2x, 1 = magnet, 2 = air mode, 3 = helmet, 4 =
    /// headstart, the same indices used for m_bonusHud and ProcessBonusUpdate.
    /// </summary>
    private float[] m_bonusRunTime = new float[5];						// custom time values for every bonus

    /// <summary>
    /// One list per m_charBiped entry, so Start sizes both arrays from m_charBiped.Length.
    /// </summary>
    private List<Vector3>[] m_bonesPosList;											// save character's current position so the state can be restored
    private List<Quaternion>[] m_bonesRotList;										// save character's current rotation so the state can be restored
    private List<bool> m_gameOverList;												// bool to save the game over state
    private List<bool> m_followCamList;												// bool to save the follow cam state
    private List<bool> m_magnetSoundList;											// variable to save the state of the magnet sound
    private List<bool> m_windSoundList;												// variable to save the state of the fly sound
    private List<string> m_turnEndList;												// reference to the turn end animation switch
    /// <summary>
    /// Playback time of the current clip, sampled at the end of each Update and pushed onto
    /// m_plAnimTimes when a lane change or turn starts.
    /// </summary>
    private float m_currAnimTime;
    private float m_revAnimTime;
    
    private List<Transform> m_pickedCoinsList;										// save character's collected coin so the state can be restored
    private List<Transform> m_destroyedTransList;
    private float m_hudBaseWidth = 148.0f;											// bonus hud bar base width
    
    private Color m_hudBaseColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);				// bonus hud bas color
    /// <summary>
    /// Time.time when the last turn began; PlayTurnEndAnimation records the turn's duration from
    /// it.
    /// </summary>
    private float m_swipeStartTime;
	
    /// <summary>
    /// WaveSpeed shader vectors, one per heading. MoveToRoad and StopRewind pick one from
    /// s_currMoveDir, and PauseWorld replaces it with a slow vector.
    /// </summary>
    private Vector4 c_northWater = new Vector4(50, 500, -50, 0);
    private Vector4 c_eastWater = new Vector4(50, -50, 500, 0);
    private Vector4 c_southWater = new Vector4(-50, -500, 50, 0);
    private Vector4 c_westWater = new Vector4(-50, 50, -500, 0);
	
	/// <summary>
	/// Current heading as a MoveDirection value from 0 to 3; changed by turns and restored by
	/// rewind.
	/// </summary>
	public static int s_currMoveDir;
    /// <summary>
    /// Starts one below zero so the UpdateCoinsLabel(null) call in Start, which adds 1, lands on 0;
    /// with DoubleCoins Start sets -2 and the call adds 2, again landing on 0.
    /// </summary>
    private int m_currCoinCount = -1;
    
    public AudioClip[] m_fxSounds;
    public AudioSource[] m_fxSources;
	public GameObject m_wateDropTrigger;
	public GameObject m_coinBlink;
    /// <summary>
    /// While true, Update steps bonus timers backwards and skips movement, ProcessRewind restores
    /// instead of recording, and most action methods return early.
    /// </summary>
    public bool m_rewindStarted;
    
    /// <summary>
    /// Runs before Start: instantiates the selected character prefab, collects its ragdoll bones
    /// and animated transforms, applies the chosen kite and board, sets gravity, and updates the DC
    /// day flags in PlayerPrefs.
    /// </summary>
    void Awake()
    {
        int characterIndex = PlayerPrefs.GetInt("SelectedCharacter", 0);
        // Characters 0 to 3 share prefab 0 and differ by mesh and skin below; from 4 on the prefab
        // index is characterIndex - 3, so character 5 loads m_playerPrefStrs[2] and character 8
        // loads m_playerPrefStrs[5].
        int prefabIndex = 0;
        if(characterIndex >= 4){
        	prefabIndex = characterIndex - 3;
        }
		GameObject player = Resources.Load("Assets/PlayerPrefabs/" + m_playerPrefStrs[prefabIndex]) as GameObject;
		m_playerObject = (GameObject)Instantiate(player, Vector3.zero, Quaternion.identity);   
		m_playerObject.name = "Player";
		
		// The instance sits under this object with a zeroed local transform, so the lane and
		// height offsets that Update applies to this transform move the whole character.
		m_playerObject.transform.parent = transform;
		m_playerObject.transform.localPosition = Vector3.zero;
		m_playerObject.transform.localRotation = Quaternion.identity;
		
		Transform accInHead = m_playerObject.transform.FindChild("HeadAcc");
        if (accInHead != null)
        {
			m_playerHeadAcc = accInHead.gameObject;
		}
        // GameObject.Find searches the whole scene by name. For hips and spine the first name is
        // used when its object has a Rigidbody, otherwise the second name is used.
        m_charBones[0] = GameObject.Find("Hips").GetComponent<Rigidbody>() != null ? GameObject.Find("Hips").GetComponent<Rigidbody>() : GameObject.Find("HipsTranslation").GetComponent<Rigidbody>();
        m_charBones[1] = GameObject.Find("Spine1").GetComponent<Rigidbody>() != null ? GameObject.Find("Spine1").GetComponent<Rigidbody>() : GameObject.Find("Spine").GetComponent<Rigidbody>();
        m_charBones[2] = GameObject.Find("LeftUpLeg").GetComponent<Rigidbody>();
        m_charBones[3] = GameObject.Find("LeftLeg").GetComponent<Rigidbody>();
        m_charBones[4] = GameObject.Find("RightUpLeg").GetComponent<Rigidbody>();
        m_charBones[5] = GameObject.Find("RightLeg").GetComponent<Rigidbody>();
        m_charBones[6] = GameObject.Find("LeftArm").GetComponent<Rigidbody>();
        m_charBones[7] = GameObject.Find("RightArm").GetComponent<Rigidbody>();
        m_charBones[8] = GameObject.Find("LeftForeArm").GetComponent<Rigidbody>();
        m_charBones[9] = GameObject.Find("RightForeArm").GetComponent<Rigidbody>();
        m_charBones[10] = GameObject.Find("Head").GetComponent<Rigidbody>();
        // Board and stick must stay the last two entries: CharacterDie pushes index Length-2 with
        // the board force and Length-1 with the character force.
        m_charBones[11] = m_playerObject.transform.FindChild("Board_JNT_Base").GetComponent<Rigidbody>();
        m_charBones[12] = m_playerObject.transform.FindChild("Stick_JNT_Base").GetComponent<Rigidbody>();
        
		// IterateBiped writes slots in sequence from m_bipedIndex, so the counter is reset before
		// the hips, board and stick subtrees are walked.
		m_bipedIndex = 0;
        IterateBiped(GameObject.Find("HipsTranslation").transform);
        IterateBiped(m_playerObject.transform.FindChild("Board_JNT_Base"));
        IterateBiped(m_playerObject.transform.FindChild("Stick_JNT_Base"));
        
        // The rope end points are parented to the kite hang bones of the new instance, with zeroed
        // offsets, so they move with those bones.
        m_ropeConnectors[0].transform.parent = GameObject.Find("KiteHangLeft").transform;
        m_ropeConnectors[0].transform.localPosition = Vector3.zero;
        m_ropeConnectors[0].transform.localRotation = Quaternion.identity;
        
        m_ropeConnectors[1].transform.parent = GameObject.Find("KiteHangRight").transform;
        m_ropeConnectors[1].transform.localPosition = Vector3.zero;
        m_ropeConnectors[1].transform.localRotation = Quaternion.identity;

        // The kite parent follows the prefab's KitePos point; CharacterDie disables that
        // FollowPoint so the kite can fly off.
        transform.parent.FindChild("KiteParent").GetComponent<FollowPoint>().m_targetObj = m_playerObject.transform.FindChild("KitePos");
        
        m_waterFountain = GameObject.Find("WaterFountain");
        m_helmetObj = GameObject.Find("Helmet");
        
        // The camera tracks the Head bone found above.
        Camera.main.GetComponent<FollowCharacter>().m_characterHead = m_charBones[10].transform;

		// Character 8 keeps its prefab mesh and exposes Skeleton_Spine so it can be hidden on
		// death; characters 0 to 3 swap mesh and skin on the shared Surfer1 renderer; other
		// characters use their prefab unchanged.
		if(characterIndex != 8){
	        if(characterIndex < 4){
		        SkinnedMeshRenderer rend = m_playerObject.transform.FindChild("Surfer1").GetComponent<SkinnedMeshRenderer>();
        		rend.sharedMesh = m_charMeshes[characterIndex];
				
				Texture skin = Resources.Load("Assets/3D Models/Character/Textures/" + m_charSkinStrs[characterIndex]) as Texture;
				// Renderer.material gives this renderer its own material instance in Unity, so the
				// skin change leaves the shared material asset untouched.
				rend.material.mainTexture = skin;
			}
			m_spinRenderer = null;
		}
		else
		{
			m_spinRenderer = m_playerObject.transform.FindChild("Skeleton_Spine").gameObject;
		}
		
		// All ragdoll bodies start kinematic, so animation rather than physics drives the bones.
		SwitchRagdoll(false);
		
		int kiteIndex = PlayerPrefs.GetInt("SelectedKite", 0);
		MeshFilter kiteFilter = m_kiteObject.GetComponent<MeshFilter>();
		kiteFilter.sharedMesh = m_kitesMeshes[kiteIndex].GetComponent<MeshFilter>().sharedMesh;
		
		Material kiteMaterial = Resources.Load("Assets/3D Models/Kites/Materials/" + m_kiteMaterialStrs[kiteIndex]) as Material;
		m_kiteObject.GetComponent<Renderer>().sharedMaterial = kiteMaterial;
		
		// When the kite template has hang points, the one with positive x goes to kite child 1.
		// Example: if template child 0 has x = 2, order is 1, so kite child 0 receives template
		// child 1 and kite child 1 receives template child 0.
		if(m_kitesMeshes[kiteIndex].transform.childCount != 0){
			int order = m_kitesMeshes[kiteIndex].transform.GetChild(0).localPosition.x > 0 ? 1 : 0;
			m_kiteObject.transform.GetChild(0).localPosition = m_kitesMeshes[kiteIndex].transform.GetChild(order).localPosition;
			m_kiteObject.transform.GetChild(1).localPosition = m_kitesMeshes[kiteIndex].transform.GetChild(1 - order).localPosition;
		}
		
		int boardIndex = PlayerPrefs.GetInt("SelectedBoard", 0);
		
		GameObject boardObject = m_playerObject.transform.FindChild("BoardMesh").gameObject;
		SkinnedMeshRenderer boardRend = boardObject.GetComponent<SkinnedMeshRenderer>();
		boardRend.sharedMesh = m_boardMeshes[boardIndex].sharedMesh;
		boardRend.localBounds = m_boardMeshes[boardIndex].localBounds;
		
		Texture boardTexture = Resources.Load("Assets/3D Models/Boards/" + m_boardTextureStrs[boardIndex]) as Texture;
		// Renderer.material again gives a per-renderer instance, so the board texture applies to
		// this board only.
		boardRend.material.mainTexture = boardTexture;
		
		// Board 9 multiplies gravity by 1.7, giving -127.5, and scales jump height by the same
		// factor; every other board uses -75 and 800. Physics.gravity is global, so it applies to
		// every rigidbody in the scene.
		float gravMult = 1.0f;
		if(boardIndex == 9){
			gravMult = 1.7f;
		}
		
		Physics.gravity = new Vector3(0, -75.0f * gravMult, 0);
		c_jumpHeight = 800.0f * gravMult;
		
		// Board 11 gets a different box collider on the board's root bone; only x and z of centre
		// and size change, y is kept.
		if(boardIndex == 11){
			BoxCollider jointCol = boardRend.rootBone.GetComponent<Collider>() as BoxCollider;
			jointCol.center = new Vector3(-0.5f, jointCol.center.y, 0.6f);
			jointCol.size = new Vector3(4.7f, jointCol.size.y, 1.6f);
		}
		
        // Reset here because static fields keep their values across scene loads.
        BonusManager.s_dcBonusCreated = false;
        
		int currYear = System.DateTime.Now.Year;
        int currDay = System.DateTime.Now.DayOfYear;
		
		int dcYear = PlayerPrefs.GetInt("LastDCCompletedYear", -1);
        int dcDay = PlayerPrefs.GetInt("LastDCCompletedDay", -1);
        
        int dcPlYear = PlayerPrefs.GetInt("LastDCPlayedYear", -1);
        int dcPlDay = PlayerPrefs.GetInt("LastDCPlayedDay", -1);
		
		// Written to DayChanged below: 1 when the saved completion day is before today, else 0.
		int dayChanged = 0;
		// A new day is set when no completion date is saved, or when the year is later, or the year
		// is the same and the day of the year is later.
		if(dcDay == -1 && dcYear == -1 || currYear > dcYear || (currYear == dcYear && currDay > dcDay)){
			dayChanged = 1;
		}
		
		// A later day than the last played one restarts the sequence by setting NextDCIndex and
		// DCCompleted to 0. With nothing saved, -1 is below any real year, so this branch runs on
		// first play.
		if(currYear > dcPlYear || (currYear == dcPlYear && currDay > dcPlDay)){
			PlayerPrefs.SetInt("NextDCIndex", 0);
			PlayerPrefs.SetInt("DCCompleted", 0);
		}
		
		PlayerPrefs.SetInt("DayChanged", dayChanged);
    }

    /// <summary>
    /// Resets per-run state and allocates the rewind histories. Static fields in particular still
    /// hold values from the previous run, because they survive scene reloads, so each is set
    /// explicitly here.
    /// </summary>
    void Start()
    {
		m_accDir = Vector3.zero;
        // The rotator is the direct parent, the same object Awake searches for KiteParent.
        m_rotatorParent = transform.parent.gameObject;
        // Renderer.material gives this water renderer its own instance, so the WaveSpeed changes
        // made later affect only it.
        m_waterMat = m_waterObject.GetComponent<Renderer>().material;
        m_waterMat.SetVector("WaveSpeed", c_northWater);
		
        s_isInSwipeTrigger = false;
        s_isInDodgeTrigger = false;
        m_swipeDir = 0;
		s_currMoveDir = (int)MoveDirection.eNorth;
        m_isSwiping = false;
        m_isDodging = false;
        m_swipeDstPos = 0;
        s_localMultiplier = 1;
        m_startGameTime = 0;
		s_is2xApplied = false;
        s_isMagnetActive = false;
        m_characterDied = false;
        m_needsCameraFollow = false;
		m_stoppedFromRevive = false;
        m_waterFountain.GetComponent<Renderer>().enabled = false;
        m_currRoad = 0;
        m_headStartActive = false;
        
        m_plAnimList = new List<string>();
        // Seeded with Idle so reads of the last animation entry have a name before any clip has
        // been played.
        m_plAnimList.Add("Idle");
        m_plAnimTimes = new List<float>();
        m_currRoadList = new List<int>();
        
        m_chPosXList = new List<float>();
        m_chPosYList = new List<float>();
        m_airModeList = new List<bool>();
        m_isKinList = new List<bool>();
        m_airPosList = new List<float>();
        m_coinPosList = new List<float>();
        
        m_swipeTrigList = new List<bool>();
        m_dodgeTrigList = new List<bool>();
        m_currDirList = new List<int>();
        m_currTurnList = new List<int>();
        m_kitePosList = new List<Vector3>();
        m_dieStateList = new List<bool>();
        m_wfStateList = new List<bool>();
        m_currCoinsList = new List<int>();
        m_pointsList = new List<float>();
        
        m_flyTimeList = new List<float>();
        m_windHudList = new List<bool>();
        m_magTimeList = new List<float>();
        m_magHudList = new List<bool>();
        m_magActiveList = new List<bool>();
        m_2xTimeList = new List<float>();
        m_2xHudList = new List<bool>();
        m_2xActiveList = new List<bool>();
        m_helmTimeList = new List<float>();
        m_helmHudList = new List<bool>();
        m_helmActiveList = new List<bool>();
        
        // One history per biped transform; m_charBiped was already filled in Awake.
        m_bonesPosList = new List<Vector3>[m_charBiped.Length];
        for(int i = 0; i < m_bonesPosList.Length; i++){
            m_bonesPosList[i] = new List<Vector3>();
        }
        m_bonesRotList = new List<Quaternion>[m_charBiped.Length];
        for(int i = 0; i < m_bonesRotList.Length; i++){
            m_bonesRotList[i] = new List<Quaternion>();
        }
        m_gameOverList = new List<bool>();
        m_followCamList = new List<bool>();
        m_magnetSoundList = new List<bool>();
        m_windSoundList = new List<bool>();
        m_turnEndList = new List<string>();
        
        m_pickedCoinsList = new List<Transform>();
        m_destroyedTransList = new List<Transform>();
        
		m_helmetActive = false;
        // Scales HUD sizes; it also multiplies m_hudBaseWidth, so ProcessBonusUpdate works with
        // the scaled width.
        ApplyGuiScale();
        
        m_currCoinCount = -1;
		if(PlayerPrefs.GetInt("DoubleCoins", 0) == 1){
			m_currCoinCount = -2;
		}
		
        // With the starting value of -1 or -2 this brings the count to 0 and shows it; a null coin
        // records nothing for rewind.
        UpdateCoinsLabel(null);
        
        m_waterCollidePosition = Vector3.zero;
        
		m_destroyedObject = null;
		
		Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eSlideLoop], m_fxSounds[(int)EFXSounds.eSlideLoop]);
		// After 3 seconds the HUD receives DeactivateHeadstart through SendMessage.
		Invoke("ProcessHSDisable", 3.0f);
		
		PlayerPrefs.SetInt("NewGameStarted", 1);
    }
	
	void ProcessHSDisable()
	{
		m_curveFollower.m_ingameHUD.SendMessage("DeactivateHeadstart");
	}

    /// <summary>
    /// Depth-first walk that stores each visited transform in m_charBiped, parents before children,
    /// until the array is full. Subtrees named WaterFountain, KiteHangRight, KiteHangLeft and
    /// Cloth_JNT_Base1 are skipped entirely; Head and the listed finger joints are stored but their
    /// children are not, so rewind snapshots never include those children.
    /// </summary>
    void IterateBiped(Transform obj)
    {
		// fill the bones array needed for animation interpolation/reversing
        if(m_bipedIndex >= m_charBiped.Length 
		   || obj.name == "WaterFountain" 
		   || obj.name == "KiteHangRight" 
		   || obj.name == "KiteHangLeft" 
		   || obj.name == "Cloth_JNT_Base1")
            return;
        m_charBiped[m_bipedIndex] = obj;
        m_bipedIndex++;
        if(obj.name == "Head" 
		   || obj.name == "LeftHandMiddle1" 
		   || obj.name == "LeftHandMiddle2" 
		   || obj.name == "LeftHandThumb1" 
		   || obj.name == "RightHandThumb1" 
		   || obj.name == "RightHandMiddle1" 
		   || obj.name == "RightHandMiddle2")
            return;
		
        for(int i = 0; i < obj.childCount; i++){
            IterateBiped(obj.GetChild(i));
        }
    }
    
    /// <summary>
    /// Per-frame work: advance or step back the active bonus timers, then, only outside rewind,
    /// ease toward the lane and flight targets and start an idle clip when nothing is playing.
    /// </summary>
    void Update()
    {
        // Nothing runs while game over is set, while timeScale is 0, or while InputManager's main
        // camera is disabled.
        if(GameManager.s_GameOver || Time.timeScale == 0.0f || !m_inpManager.m_mainCamera.enabled)
            return;
	
		// Only one oldest entry is dropped per frame, so the cap holds only while no more than one
		// name is added per frame.
		if(m_plAnimList.Count > Storage.RewindArrayCount){
			m_plAnimList.RemoveAt(0);
		}
		if(m_plAnimTimes.Count > Storage.RewindArrayCount){
			m_plAnimTimes.RemoveAt(0);
		}

		// update active bonus time
		if(m_isAirMode){
			if(!m_rewindStarted){
				m_flyTimeList.Add(m_bonusRunTime[2]);
				m_bonusRunTime[2] += Time.deltaTime;
				if(m_flyTimeList.Count > Storage.RewindArrayCount){
					m_flyTimeList.RemoveAt(0);
				}
			}
			else{
				if(m_flyTimeList.Count > 0){
					m_bonusRunTime[2] = m_flyTimeList[m_flyTimeList.Count - 1];
					m_flyTimeList.RemoveAt(m_flyTimeList.Count - 1);
				}
			}
			// Runs in both modes, so the HUD bar grows back while the timer is stepped backwards.
			ProcessBonusUpdate(2);
		}
		if(s_isMagnetActive){
			if(!m_rewindStarted){
				m_magTimeList.Add(m_bonusRunTime[1]);
				m_bonusRunTime[1] += Time.deltaTime;
				if(m_magTimeList.Count > Storage.RewindArrayCount){
					m_magTimeList.RemoveAt(0);
				}
			}
			else{
				if(m_magTimeList.Count > 0){
					m_bonusRunTime[1] = m_magTimeList[m_magTimeList.Count - 1];
					m_magTimeList.RemoveAt(m_magTimeList.Count - 1);
				}
			}
			ProcessBonusUpdate(1);
		}
		if(s_is2xApplied){
			if(!m_rewindStarted){
				m_2xTimeList.Add(m_bonusRunTime[0]);
				m_bonusRunTime[0] += Time.deltaTime;
				if(m_2xTimeList.Count > Storage.RewindArrayCount){
					m_2xTimeList.RemoveAt(0);
				}
			}
			else{
				if(m_2xTimeList.Count > 0){
					m_bonusRunTime[0] = m_2xTimeList[m_2xTimeList.Count - 1];
					m_2xTimeList.RemoveAt(m_2xTimeList.Count - 1);
				}
			}
			ProcessBonusUpdate(0);
		}
		if(m_helmetActive){
			if(!m_rewindStarted){
				m_helmTimeList.Add(m_bonusRunTime[3]);
				m_bonusRunTime[3] += Time.deltaTime;
				if(m_helmTimeList.Count > Storage.RewindArrayCount){
					m_helmTimeList.RemoveAt(0);
				}
			}
			else{
				if(m_helmTimeList.Count > 0){
					m_bonusRunTime[3] = m_helmTimeList[m_helmTimeList.Count - 1];
					m_helmTimeList.RemoveAt(m_helmTimeList.Count - 1);
				}
			}
			ProcessBonusUpdate(3);
		}
		// The headstart timer has no history and keeps counting during rewind; StartRewind refuses
		// to begin while headstart is active.
		if(m_headStartActive){
			m_bonusRunTime[4] += Time.deltaTime;
			ProcessBonusUpdate(4);
		}
		
		// During rewind ProcessRewind sets position and state, so the movement below must not run.
		if(m_rewindStarted){
			return;
		}
        
        // character CONT movement routines
        Vector3 finalPos = transform.localPosition;
        // Exponential easing toward the lane target: each frame closes the fraction deltaTime ×
        // m_swipeLerpTime of the gap. With deltaTime 0.02 and m_swipeLerpTime 5, a gap of 5.6
        // becomes 5.04, then about 4.54, and so on.
        finalPos.x = Mathf.Lerp(finalPos.x, m_swipeDstPos, Time.deltaTime * m_swipeLerpTime);
        // Height is eased only in air mode, where the Rigidbody is kinematic; on water, physics
        // controls y.
        if(m_isAirMode){
            finalPos.y = Mathf.Lerp(finalPos.y, m_inAirObj.localPosition.y, Time.deltaTime * m_inAirJumpTime);
        }
        transform.localPosition = finalPos;

        Vector3 kiteFinalPos = m_kiteObject.transform.localPosition;
        // The kite follows the same target at half the rate, so it trails behind the character.
        kiteFinalPos.x = Mathf.Lerp(kiteFinalPos.x, m_swipeDstPos, Time.deltaTime * m_swipeLerpTime / 2);
        m_kiteObject.transform.localPosition = kiteFinalPos;
		
		// Within 2 units counts as arrived, well before the easing reaches the target, so a turn
		// is accepted again sooner.
		if(Mathf.Abs(transform.localPosition.x - m_swipeDstPos) <= 2.0f){
			m_isSwiping = false;
		}
        
        // No clip playing means the last action has finished: jump and dodge flags are cleared
        // unless the last recorded clip is Idle, and an idle clip starts unless a turn end is
        // pending.
        if(!m_playerObject.GetComponent<Animation>().isPlaying)
        {
            if(m_plAnimList.Count == 0 || m_plAnimList[m_plAnimList.Count - 1] != "Idle"){
                m_isJumping = false;
                m_isDodging = false;
            }
            
			// A pending turn-end clip must play first, so idle waits until PlayTurnEndAnimation
			// clears m_turnEndAnim.
			if(m_turnEndAnim == string.Empty){
				string animName = m_isAirMode ? "BonusIdle" : "Idle";
				float animTime = m_playerObject.GetComponent<Animation>()[animName].length;
				
				// The length of the clip that just finished is recorded, not that of the idle clip
				// about to start.
				if(m_plAnimList.Count > 0){
					animTime = m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].length;
				}
				m_plAnimTimes.Add(animTime);
				
	            // Forces a forward playing speed before playing.
	            m_playerObject.GetComponent<Animation>()[animName].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()[animName].speed);
	            m_playerObject.GetComponent<Animation>().Play(animName);
	            m_plAnimList.Add(animName);
			}
        }
        
        // The kite parent loops KiteShake whenever its other clip, such as a kite turn, has ended.
        if(!m_kiteObject.transform.parent.GetComponent<Animation>().isPlaying){
            m_kiteObject.transform.parent.GetComponent<Animation>().Play("KiteShake");
        }
        
        // Sampled last so MoveToRoad can push the time reached in the clip it interrupts.
        if(m_plAnimList.Count > 0){
            m_currAnimTime = m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].time;
		}
    }
    
    /// <summary>
    /// Records or replays one snapshot per call, depending on m_rewindStarted; the stats manager is
    /// told first in both modes. Recording drops the oldest entry of a list once it passes
    /// Storage.RewindArrayCount, so the history covers a bounded number of calls; replay pops
    /// newest first, so state moves backwards one call at a time.
    /// </summary>
    public void ProcessRewind()
    {
		m_statsManager.ProcessRewind();
        if(!m_rewindStarted){
            // save current state in arrays
            if(m_waterCollidePosition != Vector3.zero)
                return;
            
            // Nothing is recorded during the first 0.3 seconds after the level loads.
            if(Time.timeSinceLevelLoad < 0.3f){
                return;
            }
            for(int i = 0; i < m_charBiped.Length; i++){
                m_bonesPosList[i].Add(m_charBiped[i].transform.localPosition);
                m_bonesRotList[i].Add(m_charBiped[i].transform.localRotation);
                if(m_bonesPosList[i].Count > Storage.RewindArrayCount){
                    m_bonesPosList[i].RemoveAt(0);
                }
                if(m_bonesRotList[i].Count > Storage.RewindArrayCount){
                    m_bonesRotList[i].RemoveAt(0);
                }
            }
            
            m_gameOverList.Add(GameManager.s_GameOver);
            m_followCamList.Add(m_needsCameraFollow);
            
			m_currRoadList.Add(m_currRoad);
            m_chPosXList.Add(transform.localPosition.x);
            m_chPosYList.Add(transform.localPosition.y);
            m_airModeList.Add(m_isAirMode);
            m_swipeTrigList.Add(s_isInSwipeTrigger);
            m_dodgeTrigList.Add(s_isInDodgeTrigger);
            m_currDirList.Add(s_currMoveDir);
            m_currTurnList.Add((int) s_currTurnDir);
            m_isKinList.Add(GetComponent<Rigidbody>().isKinematic);
            m_airPosList.Add(m_inAirObj.localPosition.y);
            m_coinPosList.Add(m_coinsPosObj.localPosition.y);
            m_kitePosList.Add(m_kiteObject.transform.localPosition);
            m_dieStateList.Add(m_charCanDie);
            m_wfStateList.Add(m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled);
            m_currCoinsList.Add( m_currCoinCount );
            
            m_windHudList.Add(m_bonusHud[2].transform.parent.gameObject.activeSelf);
            m_magHudList.Add(m_bonusHud[1].transform.parent.gameObject.activeSelf);
            m_magActiveList.Add(s_isMagnetActive);
            m_2xHudList.Add(m_bonusHud[0].transform.parent.gameObject.activeSelf);
            m_2xActiveList.Add(s_is2xApplied);
            m_helmHudList.Add(m_bonusHud[3].transform.parent.gameObject.activeSelf);
            m_helmActiveList.Add(m_helmetActive);
            
            m_magnetSoundList.Add(m_fxSources[(int)EFXSounds.eMagnetLoop].isPlaying);
            m_windSoundList.Add(m_fxSources[(int)EFXSounds.eWindLoop].isPlaying);
            m_turnEndList.Add(m_turnEndAnim);
            
            // A null fills this snapshot's slot in the coin history; UpdateCoinsLabel adds real
            // coin transforms between these nulls.
            m_pickedCoinsList.Add(null);
            
			// The field is cleared right after, so each destroyed object sits in exactly one
			// snapshot.
			m_destroyedTransList.Add(m_destroyedObj);
			if(m_destroyedObj != null){
				m_destroyedObj = null;
			}
			
            if(m_gameOverList.Count > Storage.RewindArrayCount){
                m_gameOverList.RemoveAt(0);
            }
            if(m_followCamList.Count > Storage.RewindArrayCount){
                m_followCamList.RemoveAt(0);
            }
            if(m_chPosXList.Count > Storage.RewindArrayCount){
                m_chPosXList.RemoveAt(0);
            }
            if(m_chPosYList.Count > Storage.RewindArrayCount){
                m_chPosYList.RemoveAt(0);
            }
            if(m_airModeList.Count > Storage.RewindArrayCount){
                m_airModeList.RemoveAt(0);
            }
            if(m_swipeTrigList.Count > Storage.RewindArrayCount){
                m_swipeTrigList.RemoveAt(0);
            }
            if(m_dodgeTrigList.Count > Storage.RewindArrayCount){
                m_dodgeTrigList.RemoveAt(0);
            }
            if(m_currDirList.Count > Storage.RewindArrayCount){
                m_currDirList.RemoveAt(0);
            }
            if(m_currTurnList.Count > Storage.RewindArrayCount){
                m_currTurnList.RemoveAt(0);
            }
            if(m_isKinList.Count > Storage.RewindArrayCount){
                m_isKinList.RemoveAt(0);
            }
            if(m_airPosList.Count > Storage.RewindArrayCount){
                m_airPosList.RemoveAt(0);
            }
            if(m_coinPosList.Count > Storage.RewindArrayCount){
                m_coinPosList.RemoveAt(0);
            }
            if(m_kitePosList.Count > Storage.RewindArrayCount){
                m_kitePosList.RemoveAt(0);
            }
            if(m_dieStateList.Count > Storage.RewindArrayCount){
                m_dieStateList.RemoveAt(0);
            }
            if(m_wfStateList.Count > Storage.RewindArrayCount){
                m_wfStateList.RemoveAt(0);
            }
            if(m_currCoinsList.Count > Storage.RewindArrayCount){
                m_currCoinsList.RemoveAt(0);
            }

            if(m_windHudList.Count > Storage.RewindArrayCount){
                m_windHudList.RemoveAt(0);
            }
            if(m_magHudList.Count > Storage.RewindArrayCount){
                m_magHudList.RemoveAt(0);
            }
            if(m_magActiveList.Count > Storage.RewindArrayCount){
                m_magActiveList.RemoveAt(0);
            }
            if(m_2xHudList.Count > Storage.RewindArrayCount){
                m_2xHudList.RemoveAt(0);
            }
            if(m_2xActiveList.Count > Storage.RewindArrayCount){
                m_2xActiveList.RemoveAt(0);
            }
            if(m_helmHudList.Count > Storage.RewindArrayCount){
                m_helmHudList.RemoveAt(0);
            }
            if(m_helmActiveList.Count > Storage.RewindArrayCount){
                m_helmActiveList.RemoveAt(0);
            }
            if(m_magnetSoundList.Count > Storage.RewindArrayCount){
                m_magnetSoundList.RemoveAt(0);
            }
            if(m_windSoundList.Count > Storage.RewindArrayCount){
                m_windSoundList.RemoveAt(0);
            }
            if(m_turnEndList.Count > Storage.RewindArrayCount){
                m_turnEndList.RemoveAt(0);
            }
            if(m_pickedCoinsList.Count > Storage.RewindArrayCount){
                m_pickedCoinsList.RemoveAt(0);
            }
			if(m_destroyedTransList.Count > Storage.RewindArrayCount){
				m_destroyedTransList.RemoveAt(0);
			}
        }
        else{
            // move character to the last state in array
            // first, the character and rigidbodies
            for(int i = 0; i < m_charBiped.Length; i++){
                // When a bone history runs out, the oldest stored moment has been reached and
                // rewind is asked to stop; StopRewind may still defer.
                if(m_bonesPosList[i].Count == 0 || m_bonesRotList[i].Count == 0){
                    StopRewind();
                    return;
                }
                
                m_charBiped[i].transform.localPosition = m_bonesPosList[i][m_bonesPosList[i].Count - 1];
                m_charBiped[i].transform.localRotation = m_bonesRotList[i][m_bonesRotList[i].Count - 1];

                m_bonesPosList[i].RemoveAt(m_bonesPosList[i].Count - 1);
                m_bonesRotList[i].RemoveAt(m_bonesRotList[i].Count - 1);
            }
            
            // movement routines
            if(m_currRoadList.Count == 0 || m_chPosXList.Count == 0 || m_chPosYList.Count == 0){
                StopRewind();
                return;
            }

            // The lane target is rebuilt from the road index, e.g. road -1 gives -5.6, so Update
            // keeps moving toward the restored lane once rewind ends.
            m_currRoad = m_currRoadList[m_currRoadList.Count - 1];
            m_swipeDstPos = m_currRoad * m_swipeLength;
            
            transform.localPosition = new Vector3(m_chPosXList[m_chPosXList.Count - 1],
                                                  m_chPosYList[m_chPosYList.Count - 1],
                                                  transform.localPosition.z);
            m_isAirMode = m_airModeList[m_airModeList.Count - 1];
            s_isInSwipeTrigger = m_swipeTrigList[m_swipeTrigList.Count - 1];
            s_isInDodgeTrigger = m_dodgeTrigList[m_dodgeTrigList.Count - 1];
            s_currMoveDir = m_currDirList[m_currDirList.Count - 1];
            s_currTurnDir = (SwipeTriggerHandler.Orientation) m_currTurnList[m_currTurnList.Count - 1];
            GetComponent<Rigidbody>().isKinematic = m_isKinList[m_isKinList.Count - 1];
            m_kiteObject.transform.localPosition = m_kitePosList[m_kitePosList.Count - 1];
            m_inAirObj.localPosition = new Vector3(0.0f, m_airPosList[m_airPosList.Count - 1], 0.0f);
            m_coinsPosObj.localPosition = new Vector3(0.0f, m_coinPosList[m_coinPosList.Count - 1], 0.0f);
            m_charCanDie = m_dieStateList[m_dieStateList.Count - 1];
            m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = m_wfStateList[m_wfStateList.Count - 1];
            // Restoring a moment with the fountain visible restarts the slide loop sound as well.
            if(m_wfStateList[m_wfStateList.Count - 1])
                m_fxSources[(int)EFXSounds.eSlideLoop].Play();
            
            // One coin-history entry is popped per call; a non-null entry is a coin picked at that
            // point, which is made visible and has its flags reset so it can be picked again.
            int prevCoins = m_currCoinsList[m_currCoinsList.Count - 1];
            if(m_pickedCoinsList.Count > 0){
                if(m_pickedCoinsList[m_pickedCoinsList.Count - 1] != null){
                    m_pickedCoinsList[m_pickedCoinsList.Count - 1].GetComponent<Renderer>().enabled = true;
                    BonusItemScript script = m_pickedCoinsList[m_pickedCoinsList.Count - 1].gameObject.GetComponent<BonusItemScript>();
                    script.m_destroyed = false;
                    script.m_missed = false;
                        
                }
                m_pickedCoinsList.RemoveAt(m_pickedCoinsList.Count - 1);
            }
			if(m_destroyedTransList.Count > 0 && m_destroyedTransList[m_destroyedTransList.Count - 1] != null){
				m_destroyedTransList[m_destroyedTransList.Count - 1].gameObject.SetActive(true);
			}
			
			// The count jumps straight to the snapshot value; during rewind UpdateCoinsLabel adds
			// nothing and only writes the count to the HUD.
			m_currCoinCount = prevCoins;
			UpdateCoinsLabel(null);
			
            m_bonusHud[3].transform.parent.gameObject.SetActive(m_helmHudList[m_helmHudList.Count - 1]);
            m_bonusHud[2].transform.parent.gameObject.SetActive(m_windHudList[m_windHudList.Count - 1]);
            m_bonusHud[1].transform.parent.gameObject.SetActive(m_magHudList[m_magHudList.Count - 1]);
            m_bonusHud[0].transform.parent.gameObject.SetActive(m_2xHudList[m_2xHudList.Count - 1]);
            s_isMagnetActive = m_magActiveList[m_magActiveList.Count - 1];
            s_is2xApplied = m_2xActiveList[m_2xActiveList.Count - 1];
            // Derived rather than stored: 2 when the 2x bonus was active in the restored snapshot.
            s_localMultiplier = s_is2xApplied ? 2 : 1;
            m_helmetActive = m_helmActiveList[m_helmActiveList.Count - 1];
			// An obstacle broken by the helmet returns only once the rewind reaches a moment when
			// the helmet was still active.
			if(m_helmetActive && m_destroyedObject != null){
				m_destroyedObject.SetActive(true);
				m_destroyedObject = null;
			}
            
            // HUD bars may have appeared or vanished, so the layout is recomputed.
            UpdateBonusPositions();

            // The helmet model is shown only in third-person camera mode.
            if(m_inpManager.m_cameraMode == InputManager.ECameraMode.eThirdPerson){
                m_helmetObj.GetComponent<Renderer>().enabled = m_helmetActive;
            }
            
            m_turnEndAnim = m_turnEndList[m_turnEndList.Count - 1];
            m_needsCameraFollow = m_followCamList[m_followCamList.Count - 1];
            bool wasMagnetPlaying = m_magnetSoundList[m_magnetSoundList.Count - 1];
            // A loop restarts only if it was playing in the snapshot and is silent now, and it is
            // stopped whenever the restored bonus is off.
            if(wasMagnetPlaying && !m_fxSources[(int)EFXSounds.eMagnetLoop].isPlaying){
                Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eMagnetLoop], m_fxSounds[(int)EFXSounds.eMagnetLoop]);
            }
            if(!s_isMagnetActive){
                m_fxSources[(int)EFXSounds.eMagnetLoop].Stop();
            }
            bool wasWindPlaying = m_windSoundList[m_windSoundList.Count - 1];
            if(wasWindPlaying && !m_fxSources[(int)EFXSounds.eWindLoop].isPlaying){
                Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eWindLoop], m_fxSounds[(int)EFXSounds.eWindLoop]);
            }
            if(!m_isAirMode){
                m_fxSources[(int)EFXSounds.eWindLoop].Stop();
            }
            
            // Game-over state is popped only while entries remain; a false value undoes the death
            // effects below.
            if(m_gameOverList.Count > 0){
                GameManager.s_GameOver = m_gameOverList[m_gameOverList.Count - 1];
                m_gameOverList.RemoveAt(m_gameOverList.Count - 1);
            }
            // Rewinding past a death: the kite follows again, the ragdoll goes kinematic, the
            // water drop trigger is hidden and m_characterDied clears, which lets StopRewind
            // proceed.
            if(!GameManager.s_GameOver){
                m_kiteObject.GetComponent<Rigidbody>().isKinematic = true;
                m_kiteObject.transform.parent.parent.GetComponent<FollowPoint>().enabled = true;
                m_wateDropTrigger.SetActive(false);
                SwitchRagdoll(false);
                m_characterDied = false;
                m_revAnimTime = 0.0f;
 				if(m_spinRenderer != null){
					m_spinRenderer.GetComponent<Renderer>().enabled = true;
  				}
                
                if(m_inpManager.m_cameraMode == InputManager.ECameraMode.eFirstPerson && m_playerHeadAcc != null){
                    m_playerHeadAcc.GetComponent<Renderer>().enabled = false;
                }
            }
			
            // Each of these histories loses its newest entry, so the next call restores the moment
            // before.
            m_currRoadList.RemoveAt(m_currRoadList.Count - 1);
            m_chPosXList.RemoveAt(m_chPosXList.Count - 1);
            m_chPosYList.RemoveAt(m_chPosYList.Count - 1);
            m_airModeList.RemoveAt(m_airModeList.Count - 1);
            m_swipeTrigList.RemoveAt(m_swipeTrigList.Count - 1);
            m_dodgeTrigList.RemoveAt(m_dodgeTrigList.Count - 1);
            m_currDirList.RemoveAt(m_currDirList.Count - 1);
            m_currTurnList.RemoveAt(m_currTurnList.Count - 1);
            m_isKinList.RemoveAt(m_isKinList.Count - 1);
            m_airPosList.RemoveAt(m_airPosList.Count - 1);
            m_coinPosList.RemoveAt(m_coinPosList.Count - 1);
            m_kitePosList.RemoveAt(m_kitePosList.Count - 1);
            m_dieStateList.RemoveAt(m_dieStateList.Count - 1);
            m_wfStateList.RemoveAt(m_wfStateList.Count - 1);
            m_currCoinsList.RemoveAt(m_currCoinsList.Count - 1);

            m_windHudList.RemoveAt(m_windHudList.Count - 1);
            m_magHudList.RemoveAt(m_magHudList.Count - 1);
            m_magActiveList.RemoveAt(m_magActiveList.Count - 1);
            m_2xHudList.RemoveAt(m_2xHudList.Count - 1);
            m_2xActiveList.RemoveAt(m_2xActiveList.Count - 1);
            m_helmHudList.RemoveAt(m_helmHudList.Count - 1);
            m_helmActiveList.RemoveAt(m_helmActiveList.Count - 1);
            m_followCamList.RemoveAt(m_followCamList.Count - 1);
            m_magnetSoundList.RemoveAt(m_magnetSoundList.Count - 1);
            m_windSoundList.RemoveAt(m_windSoundList.Count - 1);
            m_turnEndList.RemoveAt(m_turnEndList.Count - 1);
            m_destroyedTransList.RemoveAt(m_destroyedTransList.Count - 1);
        }
    }

    /// <summary>
    /// Scheduled by Dodge while a dodge or turn end was still playing; stops the current clip so
    /// the new dodge starts fresh.
    /// </summary>
    void RepeatDodge()
    {
        if(m_repeatDodge){
            m_repeatDodge = false;
            m_isDodging = false;
            m_playerObject.GetComponent<Animation>().Stop();
            Dodge();
        }
    }
    
    /// <summary>
    /// Starts the air bonus: the body turns kinematic so Update eases its height toward m_inAirObj
    /// at 13, the coin collector rises to the same height, the character cannot die, and the camera
    /// follows. Ignored after death, while already flying, or during rewind.
    /// </summary>
    public void GotoAirMode()
    {
        if(m_characterDied || m_isAirMode || m_rewindStarted)
            return;
		
		m_statsManager.WindActive = true;
		// Air mode uses the same forward speed as headstart.
		m_curveFollower.m_moveSpeed = c_headStartSpeed;
		
		Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eWindLoop], m_fxSounds[(int)EFXSounds.eWindLoop]);
		
        s_isInSwipeTrigger = false;
        m_inAirJumpTime = 5.0f;
        m_inAirObj.localPosition = new Vector3(0.0f, 13.0f, 0.0f);
        m_coinsPosObj.localPosition = new Vector3(0.0f, 13.0f, 0.0f);
        DisableWaterParticle();
        
        // The time reached in the clip being left is pushed, then the new clip's name.
        m_plAnimTimes.Add(m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].time);
        m_playerObject.GetComponent<Animation>()["BonusUp"].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()["BonusUp"].speed);
        m_playerObject.GetComponent<Animation>().Play("BonusUp");
        m_plAnimList.Add("BonusUp");
        GetComponent<Rigidbody>().isKinematic = true;
        m_isAirMode = true;
        m_charCanDie = false;
        m_needsCameraFollow = true;
        RestoreBonusState(2);
    }

    /// <summary>
    /// Ends air mode: the body is no longer kinematic, so gravity brings it down, the coin
    /// collector returns to ground level, and a 3-second window starts in which the character
    /// cannot die and blinks.
    /// </summary>
    public void GoDownFromAir()
    {
		if(m_rewindStarted || !m_isAirMode)
		{
			return;
		}
        s_isInSwipeTrigger = false;
		m_statsManager.WindActive = false;
		m_fxSources[(int)EFXSounds.eWindLoop].Stop();
        m_inAirJumpTime = 5.0f;
        m_inAirObj.localPosition = new Vector3(0.0f, 13.0f, 0.0f);
        m_coinsPosObj.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        
		string animName = "BonusDown";
        m_playerObject.GetComponent<Animation>()[animName].speed = 2.0f;
        m_plAnimTimes.Add(m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].time);
        m_playerObject.GetComponent<Animation>().Play("BonusDown");
        m_plAnimList.Add("BonusDown");
        GetComponent<Rigidbody>().isKinematic = false;
        m_isAirMode = false;
        // UpdateDieState allows death again after 3 seconds unless air mode has restarted;
        // ShakeCharRender toggles visibility every 0.08 seconds until then.
        Invoke("UpdateDieState", 3.0f);
        InvokeRepeating("ShakeCharRender", 0.08f, 0.08f);
        // Surfer1 is hidden now; the first ShakeCharRender tick toggles it back on.
        if(m_playerObject.transform.FindChild("Surfer1") != null){
            m_playerObject.transform.FindChild("Surfer1").GetComponent<Renderer>().enabled = false;
        }
    }
    
    /// <summary>
    /// Starts the helmet bonus; the model is shown only in third person, and RestoreBonusState
    /// shows its HUD bar and zeros its timer.
    /// </summary>
    public void ActivateHelmet()
    {
        m_helmetActive = true;
        if(m_inpManager.m_cameraMode == InputManager.ECameraMode.eThirdPerson)
            m_helmetObj.GetComponent<Renderer>().enabled = true;
        RestoreBonusState(3);
    }
    
    /// <summary>
    /// Starts the headstart bonus with its timer at zero, the headstart forward speed and a pickup
    /// sound. Motion blur is turned on except on weak devices.
    /// </summary>
    public void ActivateHeadstart()
    {
		m_bonusRunTime[4] = 0.0f;
        m_headStartActive = true;
        m_curveFollower.m_moveSpeed = c_headStartSpeed;
        RestoreBonusState(4);
		
		Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eBonusPickup].GetComponent<AudioSource>(), m_fxSounds[(int)EFXSounds.eBonusPickup]);
        if(!DeviceManager.isWeakDevice() && Camera.main != null){
            Camera.main.GetComponent<MotionBlur>().enabled = true;
        }
    }
	
	/// <summary>
	/// Plays the helmet break sound and emits from the particle emitter on the helmet's first
	/// child.
	/// </summary>
	public void EmitDestroyParticle()
	{
		Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eHelmetDestroy], m_fxSounds[(int)EFXSounds.eHelmetDestroy]);
        m_helmetObj.transform.GetChild(0).GetComponent<ParticleEmitter>().Emit();
	}
	
	/// <summary>
	/// Ends the helmet bonus early when it absorbs a hit, hides its HUD bar and keeps the struck
	/// object so rewind can bring it back.
	/// </summary>
	public void DestroyHelmet(GameObject destroyed)
	{
        m_helmetActive = false;
        m_helmetObj.GetComponent<Renderer>().enabled = false;
		EmitDestroyParticle();
        
        m_bonusHud[3].transform.parent.gameObject.SetActive(false);
        m_bonusRunTime[3] = 0.0f;
        UpdateBonusPositions();
		
		m_destroyedObject = destroyed;
	}
    
    /// <summary>
    /// Invoked after leaving air mode and after a rewind ends; does nothing if air mode has begun
    /// again.
    /// </summary>
    void UpdateDieState()
    {
        if(!m_isAirMode){
            m_charCanDie = true;
        }
    }
    
    /// <summary>
    /// Runs every 0.08 seconds, toggling Surfer1's renderer to make it blink; once the character
    /// can die again or is flying, it shows the renderer and cancels itself.
    /// </summary>
    void ShakeCharRender()
    {
        if(m_playerObject.transform.FindChild("Surfer1") == null)
            return;
        
        Renderer currRend = m_playerObject.transform.FindChild("Surfer1").GetComponent<Renderer>();
        if(m_charCanDie || m_isAirMode){
            currRend.enabled = true;
            CancelInvoke("ShakeCharRender");
        }
        else{
            currRend.enabled = !currRend.enabled;
        }
    }
    
    /// <summary>
    /// Ground jump: random clip, velocity reset, then an upward impulse of c_jumpHeight × 3, which
    /// is 2400 by default and 4080 on board 9. In air mode it only raises the flight target to
    /// 18.5. Blocked while paused, rewinding, dead or with a repeat already queued.
    /// </summary>
    public void Jump()
    {
        if(Time.timeScale == 0.0f || !m_inpManager.m_mainCamera.enabled || m_rewindStarted || m_repeatJump || m_characterDied)
            return;
        if(m_isAirMode){
            m_inAirJumpTime = 5.0f;
            m_inAirObj.localPosition = new Vector3(0.0f, 18.5f, 0.0f);
            return;
        }
        
        // Mid-jump or before a turn has finished, the request is queued instead of dropped.
        if(m_isJumping || m_turnEndAnim != string.Empty){
            m_repeatJump = true;
            return;
        }

		m_statsManager.RegisterAction(StatsManager.EStatsAction.eJump);
		
        Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eJump], m_fxSounds[(int)EFXSounds.eJump]);
        m_isJumping = true;
        m_isDodging = false;
        int boardIndex = PlayerPrefs.GetInt("SelectedBoard", 0);
        // Integer Random.Range excludes its upper bound, so board 11 picks from 1 to Length-1 and
        // never uses m_jumpAnimations[0]; other boards pick from 0 to Length-1.
        int index = boardIndex == 11 ? Random.Range(1, m_jumpAnimations.Length) : Random.Range(0, m_jumpAnimations.Length);
        string animName = m_jumpAnimations[index];
				
        m_playerObject.GetComponent<Animation>().Stop();
        m_playerObject.GetComponent<Animation>()[animName].speed = m_jumpAnimSpeeds[index];
        m_plAnimTimes.Add(m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].time);
        m_playerObject.GetComponent<Animation>().Play(animName);
        m_plAnimList.Add(animName);
        
        Vector3 jumpDir = Vector3.up * c_jumpHeight * 3.0f;
        // Velocity is cleared first so the impulse gives the same jump whether the body was rising
        // or falling.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        GetComponent<Rigidbody>().AddForce(jumpDir, ForceMode.Impulse);
        // Leaving the water hides the spray and stops the slide sound; EnableWaterParticle turns
        // them back on.
        DisableWaterParticle();
    }
    
    /// <summary>
    /// Slide or dodge. In air mode it lowers the flight target back to 13 with a slower ease rate
    /// of 3; on water it plays a dodge clip and, mid-jump, also pushes the body down. Blocked while
    /// paused, rewinding, dead or with a repeat already queued.
    /// </summary>
    public void Dodge()
    {
        if(Time.timeScale == 0.0f || !m_inpManager.m_mainCamera.enabled || m_rewindStarted || m_repeatDodge || m_characterDied)
            return;
        if(m_isAirMode){
            m_inAirJumpTime = 3.0f;
            m_inAirObj.localPosition = new Vector3(0.0f, 13.0f, 0.0f);
            return;
        }
        
        // While a dodge or turn end plays, the repeat is timed to begin 0.15 seconds before the
        // current clip ends, in real seconds: with length 1.0, time 0.35 and speed 1.5 the wait is
        // (1.0 - 0.15 - 0.35) / 1.5, about 0.33 seconds.
        if(m_isDodging || m_turnEndAnim != string.Empty){
            m_repeatDodge = true;
            AnimationState state = m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]];
            float timeToWait = state.length - 0.15f - state.time;
            Invoke("RepeatDodge", timeToWait / state.speed);
            return;
        }
		
		float animSpeed = 1.5f;
        // Mid-jump, a downward impulse of c_jumpHeight × 2, 1600 by default, cuts the jump short.
        if(m_isJumping){
            string animName = "Dodge_2_hang";
            // Dodge_2 is used inside a dodge trigger and Dodge_2_hang otherwise; boards 4 and 11
            // always use Dodge_1.
            if(s_isInDodgeTrigger){
                animName = "Dodge_2";
            }
            if(PlayerPrefs.GetInt("SelectedBoard", 0) == 4 || PlayerPrefs.GetInt("SelectedBoard", 0) == 11){
                animName = "Dodge_1";
				animSpeed = 1.0f;
            }
            m_plAnimTimes.Add(m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].time);
            m_playerObject.GetComponent<Animation>()[animName].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()[animName].speed);
            m_playerObject.GetComponent<Animation>().Play(animName);
            m_plAnimList.Add(animName);
            GetComponent<Rigidbody>().AddForce(Vector3.down * c_jumpHeight * 2.0f, ForceMode.Impulse);
			
			m_statsManager.RegisterAction(StatsManager.EStatsAction.eJumpSlide);
        }
        else{
            string animName = "Dodge_2_hang";
            if(s_isInDodgeTrigger){
                animName = "Dodge_2";
            }
            
            if(PlayerPrefs.GetInt("SelectedBoard", 0) == 4 || PlayerPrefs.GetInt("SelectedBoard", 0) == 11){
                animName = "Dodge_1";
				animSpeed = 1.0f;
			}
	
            Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eDodge], m_fxSounds[(int)EFXSounds.eDodge]);
            m_playerObject.GetComponent<Animation>()[animName].speed = animSpeed;
            m_plAnimTimes.Add(m_playerObject.GetComponent<Animation>()[m_plAnimList[m_plAnimList.Count - 1]].time);
            m_playerObject.GetComponent<Animation>()[animName].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()[animName].speed);
            m_playerObject.GetComponent<Animation>().Play(animName);
            m_plAnimList.Add(animName);
			
			m_statsManager.RegisterAction(StatsManager.EStatsAction.eSlide);
        }
        m_isDodging = true;
        // The trigger is consumed, so a second dodge in the same window uses the hang clip.
        s_isInDodgeTrigger = false;
    }
    
    /// <summary>
    /// Tilt steering: the input is clamped to magnitude 1, scaled by deltaTime and m_accSpeed,
    /// added to the lateral target and kept within plus or minus m_wallPos. Example: accelDelta 0.5
    /// and deltaTime 0.02 add 0.5 × 0.02 × 40 = 0.4 units; Update then eases x toward it.
    /// </summary>
    public void FreeMove(float accelDelta)
    {
        if(m_rewindStarted)
            return;
        
        m_accDir = new Vector3(accelDelta, 0.0f, 0.0f);
        if(m_accDir.sqrMagnitude > 1.0f)
        {	
            m_accDir.Normalize();
        }
        
        m_accDir *= Time.deltaTime;		
        m_swipeDstPos += m_accDir.x * m_accSpeed;
        
        if(m_swipeDstPos >= m_wallPos)
        {	
            m_swipeDstPos = m_wallPos;
        }
        if(m_swipeDstPos <= -m_wallPos)
        {	
            m_swipeDstPos = -m_wallPos;
        }
    }
    
    /// <summary>
    /// Passing true lets physics drive every ragdoll body; false makes them all kinematic again.
    /// </summary>
    void SwitchRagdoll(bool isRagdoll)
    {
        for(int i = 0; i < m_charBones.Length; i++){
            m_charBones[i].isKinematic = !isRagdoll;
        }
    }
    
    /// <summary>
    /// Entry point for a left swipe with the same guards as Update.
    /// </summary>
    void MoveLeft()
    {
        if(GameManager.s_GameOver || Time.timeScale == 0.0f || !m_inpManager.m_mainCamera.enabled)
            return;

        MoveToRoad(SwipeDirection.eSwipeLeft);
    }
    
    /// <summary>
    /// Entry point for a right swipe with the same guards as Update.
    /// </summary>
    void MoveRight()
    {   
        if(GameManager.s_GameOver || Time.timeScale == 0.0f || !m_inpManager.m_mainCamera.enabled)
            return;
        
        MoveToRoad(SwipeDirection.eSwipeRight);
    }
    
    /// <summary>
    /// Handles a swipe in one of two ways. Inside a swipe trigger with a matching direction and not
    /// flying, it performs a 90-degree turn: back to road 0, new heading, new water vector and turn
    /// clips. Otherwise it changes lane by one within roads -1 to 1, unless tilt input is active.
    /// </summary>
    public void MoveToRoad(SwipeDirection direction)
    {   
        if(m_rewindStarted)
            return;
        
		string animName = direction == SwipeDirection.eSwipeRight ? "KiteRotateRight" : "KiteRotateLeft";

        if(s_isInSwipeTrigger && (int)direction == (int)s_currTurnDir && !m_isAirMode)
        {
			// A turn is refused while a lane change or the previous turn's end clip is still
			// pending.
			if(m_isSwiping || m_turnEndAnim != string.Empty){
				return;
			}
			
			m_currRoad = 0;
			m_swipeDstPos = m_currRoad * m_swipeLength;
			
			m_swipeStartTime = Time.time;
            // C# % keeps the sign, so a left turn from North gives (0 - 1) % 4 = -1, which the
            // next lines correct to 3, West.
            s_currMoveDir = (s_currMoveDir + 
                             (direction == SwipeDirection.eSwipeRight ? 1 : -1)) % 4;
            if(s_currMoveDir < 0){
                s_currMoveDir += 4;
            }
			
			switch(s_currMoveDir){
				case (int)MoveDirection.eNorth:
					m_waterMat.SetVector("WaveSpeed", c_northWater);
					break;
				case (int)MoveDirection.eEast:
					m_waterMat.SetVector("WaveSpeed", c_eastWater);
					break;
				case (int)MoveDirection.eSouth:
					m_waterMat.SetVector("WaveSpeed", c_southWater);
					break;
				case (int)MoveDirection.eWest:
					m_waterMat.SetVector("WaveSpeed", c_westWater);
					break;
			}
            
			m_statsManager.RegisterAction(StatsManager.EStatsAction.eTurn);
			
			Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eTurn90Angle], m_fxSounds[(int)EFXSounds.eTurn90Angle]);
            m_swipeDir = (int) direction;
            // Turn clip names are mirrored to the swipe: a left swipe plays TurnRightStart now and
            // TurnRightEnd later.
            string animStart = direction == SwipeDirection.eSwipeLeft ? "TurnRightStart" : "TurnLeftStart";
			m_turnEndAnim = direction == SwipeDirection.eSwipeLeft ? "TurnRightEnd" : "TurnLeftEnd";
			m_plAnimTimes.Add(m_currAnimTime);

            m_playerObject.GetComponent<Animation>()[animStart].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()[animStart].speed);
			// With the camera mode pref at 0 the clip is not played, but its name is still
			// recorded.
			if(PlayerPrefs.GetInt(Storage.CameraModePrefName, 1) != 0){
            	m_playerObject.GetComponent<Animation>().Play(animStart);
			}
			m_plAnimList.Add(animStart);
			
			m_isSwiping = true;
			
			animName = direction == SwipeDirection.eSwipeRight ? "KiteTurnRight" : "KiteTurnLeft";
			m_kiteObject.transform.parent.GetComponent<Animation>().Play(animName);
            
            return;
        }
		
		// With tilt input, lanes are unused and FreeMove sets the lateral target instead.
		if(m_inpManager.m_inputMode == InputManager.EInputMode.eAccelerometer){
			return;
		}
        
        // Roads stop at -1 and 1: a right swipe on road 1 or a left swipe on road -1 is ignored.
        if(m_currRoad > 0 && direction == SwipeDirection.eSwipeRight || 
           m_currRoad < 0 && direction == SwipeDirection.eSwipeLeft)
            return;

        if(direction == SwipeDirection.eSwipeLeft){
            Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eMoveLeft], m_fxSounds[(int)EFXSounds.eMoveLeft]);
        }
        else{
            Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eMoveRight], m_fxSounds[(int)EFXSounds.eMoveRight]);
        }
		m_isSwiping = true;
        m_currRoad += direction == SwipeDirection.eSwipeLeft ? -1 : 1;

        // Move clip names are mirrored like the turn clips; air mode uses the Bonus clips.
        string moveAnimName = direction == SwipeDirection.eSwipeLeft ? "MoveRight" : "MoveLeft";
        if(m_isAirMode){
            moveAnimName = direction == SwipeDirection.eSwipeLeft ? "BonusRight" : "BonusLeft";
        }
        // The move clip only replaces an idle clip, so a jump or dodge keeps playing while the
        // lane still changes.
        if(m_playerObject.GetComponent<Animation>().IsPlaying("Idle") || m_playerObject.GetComponent<Animation>().IsPlaying("BonusIdle")){
            if(!m_isAirMode){
                m_playerObject.GetComponent<Animation>()[moveAnimName].speed = m_swipeAnimSpeed;
            }
            m_plAnimTimes.Add(m_currAnimTime);
            m_playerObject.GetComponent<Animation>()[moveAnimName].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()[moveAnimName].speed);
        	m_playerObject.GetComponent<Animation>().Play(moveAnimName);
	        m_plAnimList.Add(moveAnimName);
        }
        	
        // Example: from road 0 a left swipe sets road -1 and target -5.6; the clamps only take
        // effect if m_swipeLength exceeds m_wallPos.
        m_swipeDstPos = m_currRoad * m_swipeLength;
        if(m_swipeDstPos <= -m_wallPos){
            m_swipeDstPos = -m_wallPos;
        }
        if(m_swipeDstPos >= m_wallPos){
            m_swipeDstPos = m_wallPos;
        }

        // animName still holds KiteRotateRight or KiteRotateLeft, chosen at the top of the method.
        m_kiteObject.GetComponent<Animation>()[animName].speed = 1;
		m_kiteObject.GetComponent<Animation>().Play(animName);
    }
	
	/// <summary>
	/// Completes a turn begun in MoveToRoad: plays the pending end clip, records how long the turn
	/// took, clears m_turnEndAnim, which frees idle playback, jumps and dodges, then runs a queued
	/// jump.
	/// </summary>
	public void PlayTurnEndAnimation()
	{
		if(m_rewindStarted || m_turnEndAnim == string.Empty)
		{
			return;
		}

		m_fxSources[(int)EFXSounds.eTurn90Angle].Stop();
        m_playerObject.GetComponent<Animation>()[m_turnEndAnim].speed = Mathf.Abs(m_playerObject.GetComponent<Animation>()[m_turnEndAnim].speed);
		float lastSwipeTime = Time.time - m_swipeStartTime;
		m_plAnimTimes.Add(lastSwipeTime);
		if(PlayerPrefs.GetInt(Storage.CameraModePrefName, 1) != 0){
        	m_playerObject.GetComponent<Animation>().Play(m_turnEndAnim);
		}
		m_plAnimList.Add(m_turnEndAnim);
		
		m_turnEndAnim = string.Empty;
		
        if(m_repeatJump){
            m_repeatJump = false;
            Jump();
        }
	}
    
    /// <summary>
    /// Coroutine started by name from CharacterDie; waits the given seconds and then pauses the
    /// world.
    /// </summary>
    IEnumerator ProcessGameover(float time)
    {
        yield return new WaitForSeconds(time);
        PauseWorld();
    }
    
    /// <summary>
    /// Adds 1 per call, or 2 with DoubleCoins, and remembers the picked coin for rewind; during
    /// rewind nothing is added and the current count is only sent to the HUD.
    /// </summary>
    public void UpdateCoinsLabel(Transform pickedCoin)
    {
        int multi = 1;
        if(PlayerPrefs.GetInt("DoubleCoins", 0) == 1){
            multi = 2;
        }
        if(!m_rewindStarted){
            m_currCoinCount += multi;
	        
	        if(pickedCoin != null){
	            m_pickedCoinsList.Add(pickedCoin);
	            if(m_pickedCoinsList.Count > Storage.RewindArrayCount){
	                m_pickedCoinsList.RemoveAt(0);
	            }
	        }
        }
        
        m_curveFollower.m_ingameHUD.m_currCoins = m_currCoinCount;
    }
    
    /// <summary>
    /// Death: switches to ragdoll, throws the bones, board and kite, stops loops and spray, shows
    /// the head accessory, then pauses the world at once or after delay. Ignored during rewind.
    /// </summary>
    public void CharacterDie(bool charForward, bool boardForward, float delay)
    {
        if(m_rewindStarted)
            return;
        
        int characterIndex = PlayerPrefs.GetInt("SelectedCharacter", 0);
        
        m_characterDied = true;
        m_playerObject.GetComponent<Animation>().Stop();
        
        // Character 8 gets a smaller impulse, 300 instead of 450.
        float forceMultiplier = characterIndex == 8 ? 300.0f : 450.0f;
        
        SwitchRagdoll(true);
        Vector3 charForce = charForward ? (Vector3.forward + Vector3.up) : (Vector3.back);
        Vector3 boardForce = boardForward ? (Vector3.forward + Vector3.up) : (Vector3.back + Vector3.up);
        // Forces are rotated by the character's yaw so forward means the current running
        // direction: at yaw 90, forward plus up becomes (1, 1, 0).
        charForce = Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) * charForce;
        boardForce = Quaternion.AngleAxis(transform.rotation.eulerAngles.y, Vector3.up) * boardForce;
        
		// Character 8 falling forward pushes every bone except board and stick with the character
		// force.
		if(characterIndex == 8 && charForward){
			// jump into the water
			for(int i = 0; i < m_charBones.Length - 2; i++){
				m_charBones[i].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
			}
		}
		else{
			// Otherwise, with the 13 bones Awake fills, indices 8, 9 and 10 (forearms and head),
			// the spine and the hips take the character force; the board takes the board force and
			// the stick the character force.
			m_charBones[m_charBones.Length - 5].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
	        m_charBones[m_charBones.Length - 4].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
	        m_charBones[m_charBones.Length - 3].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
	        m_charBones[1].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
	        m_charBones[0].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
			
	        m_charBones[m_charBones.Length - 2].GetComponent<Rigidbody>().AddForce(boardForce * forceMultiplier, ForceMode.Impulse);
	        m_charBones[m_charBones.Length - 1].GetComponent<Rigidbody>().AddForce(charForce * forceMultiplier, ForceMode.Impulse);
		}
		
		if(characterIndex == 8 && m_spinRenderer != null)
		{
			m_spinRenderer.GetComponent<Renderer>().enabled = false;
		}

        // The kite is released from its follow point and thrown forward as a physics body.
        m_kiteObject.GetComponent<Rigidbody>().isKinematic = false;
        m_kiteObject.transform.parent.parent.GetComponent<FollowPoint>().enabled = false;
        m_kiteObject.GetComponent<Rigidbody>().AddForce(Vector3.forward * forceMultiplier, ForceMode.Impulse);
        
        m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = false;
        
		m_fxSources[(int)EFXSounds.eSlideLoop].Stop();
		m_fxSources[(int)EFXSounds.eMagnetLoop].Stop();
		m_fxSources[(int)EFXSounds.eWindLoop].Stop();

        DisableWaterParticle();

        if(m_playerHeadAcc != null){
            m_playerHeadAcc.GetComponent<Renderer>().enabled = true;
        }
        
		// A delay of 0 pauses at once; otherwise ProcessGameover waits first.
		if(delay == 0.0f){
		    PauseWorld();
		}
		else
		{
	        StartCoroutine("ProcessGameover", delay);
	    }
    }
    
    /// <summary>
    /// Adds the run's coins to the saved total and zeroes the count, so a second call adds nothing.
    /// </summary>
    public void CollectCoins()
    {
        PlayerPrefs.SetInt("CoinsCount", PlayerPrefs.GetInt("CoinsCount", 0) + m_currCoinCount);
        m_currCoinCount = 0;
    }
    
    /// <summary>
    /// Final game-over view, run only when game over is set and no rewind is active. It banks
    /// coins, saves the score, moves the character to the water impact point with a water idle
    /// clip, hides kite, board and stick, disables this component, and shows either the DC
    /// completion text or the game-over GUI.
    /// </summary>
    public void ActivateGameOver()
    {
        if(!m_inpManager.m_mainCamera.enabled || Time.timeScale == 0.0f)
		{
            return;
		}
        
        if(!m_rewindStarted && GameManager.s_GameOver){
	        bool wasDCCompleted = PlayerPrefs.GetInt("DCCompleted", 0) == 1;
			// When DCCompleted was 1, m_dcComplTxt is shown instead of the game-over GUI and the
			// flag is cleared so it shows only once.
			if(wasDCCompleted){
				m_dcComplTxt.gameObject.SetActive(true);
				PlayerPrefs.SetInt("DCCompleted", 0);
			}
	        CollectCoins();
            m_kiteObject.GetComponent<Renderer>().enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
            SwitchRagdoll(false);
            // Only the last bone, the stick, stays physics-driven.
            m_charBones[m_charBones.Length - 1].isKinematic = false;
            m_playerObject.transform.FindChild("BoardMesh").GetComponent<Renderer>().enabled = false;
            m_playerObject.transform.FindChild("Stick").GetComponent<Renderer>().enabled = false;
            
            // Only x and z of the impact point are kept; y is fixed at 1.6 and the hips go to
            // local (0, -8, 0).
            transform.position = new Vector3(m_waterCollidePosition.x,
                                             1.6f,
                                             m_waterCollidePosition.z);
            m_charBones[0].transform.localPosition = new Vector3(0.0f, -8.0f, 0.0f);
            m_charBones[0].transform.localRotation = Quaternion.identity;
            m_playerObject.GetComponent<Animation>().Play("WaterIdle");
            
            // Disabling the component stops Update from running.
            gameObject.GetComponent<CharacterScript>().enabled = false;
            
            PlayerPrefs.SetInt("Score", (int)m_curveFollower.m_currPoints);
            
            GameObject.Find("IngameHUD").GetComponent<IngameHUD>().enabled = false;

			if(!wasDCCompleted){
				GameObject.Find("GameoverGUI").GetComponent<GameoverGUI>().enabled = true;
			}

			// disable renderers
			GameObject g1 = GameObject.Find("TubeRenderer_JointParentLeft");
			if(g1 != null) g1.SetActive(false);
			GameObject g2 = GameObject.Find("TubeRenderer_JointParentRight");
			if(g2 != null) g2.SetActive(false);
        }
    }
    
    /// <summary>
    /// Sets game over, slows the water waves, shows the pause timer and skip button outside the
    /// tutorial, and enables the water drop trigger.
    /// </summary>
    void PauseWorld()
    {
        m_waterMat.SetVector("WaveSpeed", new Vector4(5, 5, -5, 5));
		if(!GameManager.s_TutorialPlaying){
			m_inpManager.m_pauseTimerTxt.gameObject.SetActive(true);
			GameObject.Find("IngameHUD").GetComponent<IngameHUD>().ShowSkip = true;
		}

        GameManager.s_GameOver = true;
		m_wateDropTrigger.SetActive(true);
    }
    
    /// <summary>
    /// Back on the water: plays a landing sound unless one is already playing, ends the jump and
    /// camera follow, runs a queued jump instead of landing, otherwise shows the spray and restarts
    /// the slide loop. Does nothing in air mode or with the main camera disabled.
    /// </summary>
    void EnableWaterParticle()
    {
        if(m_isAirMode || !m_inpManager.m_mainCamera.enabled)
			return;
		
		if(!m_fxSources[(int)EFXSounds.eJumpDown2].isPlaying && !m_fxSources[(int)EFXSounds.eJumpDown].isPlaying){
	        if(m_isDodging){
	            Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eJumpDown2], m_fxSounds[(int)EFXSounds.eJumpDown2]);
	        }
	        else{
	            Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eJumpDown], m_fxSounds[(int)EFXSounds.eJumpDown]);
	        }
		}

        m_isJumping = false;
        m_needsCameraFollow = false;
        if(m_repeatJump){
            m_repeatJump = false;
            Jump();
            return;
        }
        
        if(!m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled){
            m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = true;
            // Glass distortion turns on only when the fountain reappears during a dodge on a
            // device that is not weak.
            if(m_isDodging && !DeviceManager.isWeakDevice()){
                Camera.main.GetComponent<GlassDistortionEffect>().enabled = true;
            }
        }
        m_fxSources[(int)EFXSounds.eSlideLoop].Play();
    }
    
    void DisableWaterParticle()
    {
        m_waterFountain.GetComponent<ParticleSystem>().GetComponent<Renderer>().enabled = false;
        m_fxSources[(int)EFXSounds.eSlideLoop].Stop();
    }
    
    /// <summary>
    /// Starts or restarts a bonus: shows its HUD bar, zeros its timer and lays the HUD out again;
    /// the magnet, index 1, also starts its loop sound and tells the stats manager. Ignored during
    /// rewind.
    /// </summary>
    public void RestoreBonusState(int index)
    {        
        if(m_rewindStarted)
            return;

		if(index == 1){
			m_statsManager.MagnetActive = true;
	        Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eMagnetLoop], m_fxSounds[(int)EFXSounds.eMagnetLoop]);
		}

        m_bonusHud[index].transform.parent.gameObject.SetActive(true);
        m_bonusRunTime[index] = 0.0f;
        
        UpdateBonusPositions();
    }
    
    /// <summary>
    /// Places each visible bonus bar from the position table for the number visible, in HUD index
    /// order: with 2x and helmet showing, 2x gets m_doublePos[0] and helmet m_doublePos[1]. A count
    /// of zero or above four matches no case and moves nothing.
    /// </summary>
    void UpdateBonusPositions()
    {
        int activeCount = 0;
        for(int i = 0; i < m_bonusHud.Length; i++){
            if(m_bonusHud[i].transform.parent.gameObject.activeSelf){
                activeCount++;
            }
        }

        int index = 0;
        for(int i = 0; i < m_bonusHud.Length; i++){
            if(m_bonusHud[i].transform.parent.gameObject.activeSelf){
                switch(activeCount){
                    case 1:
                        m_bonusHud[i].transform.parent.position = new Vector3(m_singlePos.x,
                                                                              m_singlePos.y,
                                                                              0);
                        break;
                    case 2:
                        m_bonusHud[i].transform.parent.position = new Vector3(m_doublePos[index].x,
                                                              m_doublePos[index].y,
                                                              0);
                        index++;
                        break;
                    case 3:
                        m_bonusHud[i].transform.parent.position = new Vector3(m_triplePos[index].x,
                                                              m_triplePos[index].y,
                                                              0);
                        index++;
                        break;
                    case 4:
                        m_bonusHud[i].transform.parent.position = new Vector3(m_quadPos[index].x,
                                                              m_quadPos[index].y,
                                                              0);
                        index++;
                        break;
                }
            }
        }
    }
    
    /// <summary>
    /// Ends a bonus once its timer reaches 5 seconds plus 3 per upgrade level, or 1.5 per level for
    /// air mode; MagnetLevel 2 gives 11 seconds and FlyLevel 2 gives 8. Until then it shrinks the
    /// HUD bar linearly and fades its green and blue.
    /// </summary>
    void ProcessBonusUpdate(int index)
    {
        // Default for index 0, the 2x bonus; the switch overrides it for the others.
        float maxRunTime = 5.0f + PlayerPrefs.GetInt("2XLevel", 0) * 3;
        switch(index){
            case 1:
                maxRunTime = 5.0f + PlayerPrefs.GetInt("MagnetLevel", 0) * 3;
                break;
            case 2:
                maxRunTime = 5.0f + PlayerPrefs.GetInt("FlyLevel", 0) * 1.5f;
                break;
            case 3:
                maxRunTime = 5.0f + PlayerPrefs.GetInt("HelmetLevel", 0) * 3;
                break;
            case 4:
                maxRunTime = 5.0f + PlayerPrefs.GetInt("HeadstartLevel", 0) * 3;
                break;
        }
        if(m_bonusRunTime[index] >= maxRunTime){
            Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eBonusEnd], m_fxSounds[(int)EFXSounds.eBonusEnd]);
            
            m_bonusRunTime[index] = 0.0f;
            if(index == 0){
                s_localMultiplier = 1;
                s_is2xApplied = false;
            }
            else if(index == 1){
                s_isMagnetActive = false;
                m_fxSources[(int)EFXSounds.eMagnetLoop].Stop();
				m_statsManager.MagnetActive = false;
            }
            else if(index == 2){
                // Air mode ends through GoDownFromAir, which also starts the blinking window.
                GoDownFromAir();
            }
            else if(index == 3){
                m_helmetActive = false;
                m_helmetObj.GetComponent<Renderer>().enabled = false;
            }
            else{
                m_headStartActive = false;
                if(!DeviceManager.isWeakDevice() && Camera.main != null){
                    Camera.main.GetComponent<MotionBlur>().enabled = false;
                }
            }
            // The bar is hidden and reset to full width and base colour for its next use.
            m_bonusHud[index].transform.parent.gameObject.SetActive(false);
            Rect currRect = m_bonusHud[index].GetComponent<GUITexture>().pixelInset;
            currRect.width = m_hudBaseWidth;
            m_bonusHud[index].GetComponent<GUITexture>().pixelInset = currRect;
            m_bonusHud[index].GetComponent<GUITexture>().border = new RectOffset(0, 0, 0, 0);
            m_bonusHud[index].GetComponent<GUITexture>().color = m_hudBaseColor;
            UpdateBonusPositions();
        }
        else{
            Rect currRect = m_bonusHud[index].GetComponent<GUITexture>().pixelInset;
            // Width falls linearly: with a base of 148 at half the run time it is 74, and the
            // border splits it 37 and 37.
            currRect.width = (int)(m_hudBaseWidth - ((m_bonusRunTime[index] / maxRunTime) * m_hudBaseWidth));
            m_bonusHud[index].GetComponent<GUITexture>().pixelInset = currRect;
            int border = (int)(currRect.width / 2.0f);
            m_bonusHud[index].GetComponent<GUITexture>().border = new RectOffset(border, (int)currRect.width - border, 0, 0);
            
            Color newColor = m_hudBaseColor;
            // Green and blue fade to 0 while red and alpha stay at 0.5: at half time g = b = 0.25.
            newColor.g = m_hudBaseColor.g - m_hudBaseColor.g * m_bonusRunTime[index] / maxRunTime; 
            newColor.b = m_hudBaseColor.b - m_hudBaseColor.b * m_bonusRunTime[index] / maxRunTime; 
            m_bonusHud[index].GetComponent<GUITexture>().color = newColor;
        }
    }
    
    /// <summary>
    /// Enters rewind mode. Refused during headstart, when already rewinding, paused or with the
    /// camera off, and outside the tutorial when the saved rewind count is 0. It cancels the
    /// blinking window, clears the water impact point so recording can resume later, and lowers the
    /// pitch of the sounds.
    /// </summary>
    public void StartRewind()
    {
        if(m_headStartActive)
            return;

        if(m_rewindStarted || !m_inpManager.m_mainCamera.enabled || Time.timeScale == 0.0f)
            return;
        
		if(!GameManager.s_TutorialPlaying){
	        int rewindCount = PlayerPrefs.GetInt(Storage.RewindUserPref, 0);
	        if(rewindCount == 0)
	            return;
		}        
        
		// Rewinding from a death hides the skip button and pause timer that PauseWorld showed.
		if(m_characterDied){
			GameObject.Find("IngameHUD").GetComponent<IngameHUD>().ShowSkip = false;
			m_inpManager.m_pauseTimerTxt.SetActive(false);
		}
		
		m_rewindStartTime = Time.time;
		
        m_waterCollidePosition = Vector3.zero;
		m_stoppedFromRevive = false;
		
        CancelInvoke("UpdateDieState");
        CancelInvoke("ShakeCharRender");
        
        if(m_playerObject.transform.FindChild("Surfer1") != null){
            m_playerObject.transform.FindChild("Surfer1").GetComponent<Renderer>().enabled = true;
        }
        if(!m_isAirMode){
            m_charCanDie = true;
        }
        
        Camera.main.GetComponent<SoundsManager>().PlaySound(m_fxSources[(int)EFXSounds.eRewind], m_fxSounds[(int)EFXSounds.eRewind]);
		m_statsManager.RegisterAction(StatsManager.EStatsAction.eUseRewind);
		
        m_rewindStarted = true;
        m_playerObject.GetComponent<Animation>().Stop();
        if(!DeviceManager.isWeakDevice() && Camera.main != null){
            Camera.main.GetComponent<MotionBlur>().enabled = true;
        }
        Camera.main.GetComponent<AudioSource>().pitch = 0.0f;
        m_fxSources[(int)EFXSounds.eMagnetLoop].pitch = 0.4f;
        m_fxSources[(int)EFXSounds.eWindLoop].pitch = 0.4f;
		
		// A pending turn end is dropped so it does not block jumps, dodges and idle playback after
		// the rewind.
		m_turnEndAnim = string.Empty;
    }
    
	/// <summary>
	/// Waits frame by frame until the water collider is enabled and the character is no longer
	/// dead, then sets m_stoppedFromRevive.
	/// </summary>
	IEnumerator StopRewindAfterRevive()
	{
		while(!m_waterObject.GetComponent<Collider>().enabled || m_characterDied){
			yield return null;
		}
		
		m_stoppedFromRevive = true;
	}
    
    /// <summary>
    /// Shows the DC bar with the texture for the picked index.
    /// </summary>
    public void UpdateDCBar(int pickedIndex)
    {
        m_dcBarTxt.texture = m_dcBarTextures[pickedIndex];
        m_dcBarTxt.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Leaves rewind mode unless the water collider is off, the character is still dead, or less
    /// than c_minRewindTime has passed; in those cases it starts StopRewindAfterRevive and stays in
    /// rewind. Otherwise it restores pitch, starts a 2-second window in which the character cannot
    /// die and blinks, and schedules ActivateGameOver after 3 seconds or ActivateRewind after 5.
    /// </summary>
    public void StopRewind()
    {
        if(!m_rewindStarted)
		{
            return;
		}
		
		float timeSinceRewind = Time.time - m_rewindStartTime;

        if(!m_waterObject.GetComponent<Collider>().enabled || m_characterDied || timeSinceRewind <= c_minRewindTime){
            StartCoroutine("StopRewindAfterRevive");
            return;
        }
		
        m_fxSources[(int)EFXSounds.eRewind].Stop();
        if(!m_isAirMode){
            Camera.main.GetComponent<MotionBlur>().enabled = false;
        }
        Camera.main.GetComponent<AudioSource>().pitch = 1.0f;
        m_fxSources[(int)EFXSounds.eMagnetLoop].pitch = 1.0f;
        m_fxSources[(int)EFXSounds.eWindLoop].pitch = 1.0f;
        
        if(!m_isAirMode){
            m_charCanDie = true;
        }
        // Earlier timers are cancelled so the new 2-second window is the only one running.
        CancelInvoke("UpdateDieState");
        CancelInvoke("ShakeCharRender");
        m_charCanDie = false;
        Invoke("UpdateDieState", 2.0f);
        InvokeRepeating("ShakeCharRender", 0.08f, 0.08f);
        
        if(m_playerObject.transform.FindChild("Surfer1") != null){
            m_playerObject.transform.FindChild("Surfer1").GetComponent<Renderer>().enabled = false;
        }
        m_rewindStarted = false;
        
        if(GameManager.s_GameOver){
            Invoke("ActivateGameOver", 3.0f);
        }
        else{
            Invoke("ActivateRewind", 5.0f);
			// refresh material
			switch(s_currMoveDir){
				case (int)MoveDirection.eNorth:
					m_waterMat.SetVector("WaveSpeed", c_northWater);
					break;
				case (int)MoveDirection.eEast:
					m_waterMat.SetVector("WaveSpeed", c_eastWater);
					break;
				case (int)MoveDirection.eSouth:
					m_waterMat.SetVector("WaveSpeed", c_southWater);
					break;
				case (int)MoveDirection.eWest:
					m_waterMat.SetVector("WaveSpeed", c_westWater);
					break;
			}
        }
    }
	
	/// <summary>
	/// Hides the pause timer and shows the game-over view at once.
	/// </summary>
	void SkipDeathTimer()
	{
		m_inpManager.m_pauseTimerTxt.SetActive(false);
		ActivateGameOver();
	}
	
	/// <summary>
	/// Hides the pause timer and shows the game-over view after 3 seconds.
	/// </summary>
	void ProcessGameOverAfterDelay()
	{
		m_inpManager.m_pauseTimerTxt.SetActive(false);
        Invoke("ActivateGameOver", 3.0f);
	}
    
    /// <summary>
    /// Sends ActivateRewind to the HUD through SendMessage, except in the tutorial.
    /// </summary>
    void ActivateRewind()
    {
		if(!GameManager.s_TutorialPlaying){
	        m_curveFollower.m_ingameHUD.SendMessage("ActivateRewind");
		}
    }
    
    /// <summary>
    /// Multiplies pixel insets, left and top borders and font sizes of the bonus, coin, points and
    /// multiplier HUD by DeviceManager.guiScale(), along with m_hudBaseWidth. Each call scales
    /// again, so it must run once per run; Start calls it once.
    /// </summary>
    void ApplyGuiScale()
    {
        m_hudBaseWidth *= DeviceManager.guiScale();
        GUITexture bonusGui = null;
        Rect r;
        RectOffset rof;
        for(int i = 0; i < m_bonusHud.Length; i++){
            bonusGui = m_bonusHud[i].transform.parent.GetComponent<GUITexture>();
            r = bonusGui.pixelInset;
            r.x *= DeviceManager.guiScale();
            r.y *= DeviceManager.guiScale();
            r.width *= DeviceManager.guiScale();
            r.height *= DeviceManager.guiScale();
            bonusGui.pixelInset = r;
            rof = bonusGui.border;
            rof.left = (int)(rof.left * DeviceManager.guiScale());
            rof.top = (int)(rof.top * DeviceManager.guiScale());
            bonusGui.border = rof;
            
            // Children without a GUITexture are skipped.
            for(int k = 0; k < m_bonusHud[i].transform.parent.childCount; k++){
                GUITexture child = m_bonusHud[i].transform.parent.GetChild(k).GetComponent<GUITexture>();
                if(child == null)
                    continue;
                r = child.pixelInset;
                r.x *= DeviceManager.guiScale();
                r.y *= DeviceManager.guiScale();
                r.width *= DeviceManager.guiScale();
                r.height *= DeviceManager.guiScale();
                child.pixelInset = r;
                rof = child.border;
                rof.left = (int)(rof.left * DeviceManager.guiScale());
                rof.top = (int)(rof.top * DeviceManager.guiScale());
                child.border = rof;
            }
        }
        
        m_coinLabel.GetComponent<GUIText>().fontSize = (int)(m_coinLabel.GetComponent<GUIText>().fontSize * DeviceManager.guiScale());
        bonusGui = m_coinLabel.transform.parent.GetComponent<GUITexture>();
        r = bonusGui.pixelInset;
        r.x *= DeviceManager.guiScale();
        r.y *= DeviceManager.guiScale();
        r.width *= DeviceManager.guiScale();
        r.height *= DeviceManager.guiScale();
        bonusGui.pixelInset = r;
        rof = bonusGui.border;
        rof.left = (int)(rof.left * DeviceManager.guiScale());
        rof.top = (int)(rof.top * DeviceManager.guiScale());
        bonusGui.border = rof;
        
        bonusGui = m_coinLabel.transform.parent.FindChild("CoinIcon").GetComponent<GUITexture>();
        r = bonusGui.pixelInset;
        r.x *= DeviceManager.guiScale();
        r.y *= DeviceManager.guiScale();
        r.width *= DeviceManager.guiScale();
        r.height *= DeviceManager.guiScale();
        bonusGui.pixelInset = r;
        
        m_pointsLabel.GetComponent<GUIText>().fontSize = (int)(m_pointsLabel.GetComponent<GUIText>().fontSize * DeviceManager.guiScale());
        bonusGui = m_pointsLabel.transform.parent.GetComponent<GUITexture>();
        r = bonusGui.pixelInset;
        r.x *= DeviceManager.guiScale();
        r.y *= DeviceManager.guiScale();
        r.width *= DeviceManager.guiScale();
        r.height *= DeviceManager.guiScale();
        bonusGui.pixelInset = r;
        rof = bonusGui.border;
        rof.left = (int)(rof.left * DeviceManager.guiScale());
        rof.top = (int)(rof.top * DeviceManager.guiScale());
        bonusGui.border = rof;
        
        m_multiLabel.GetComponent<GUIText>().fontSize = (int)(m_multiLabel.GetComponent<GUIText>().fontSize * DeviceManager.guiScale());
        bonusGui = m_multiLabel.transform.parent.GetComponent<GUITexture>();
        r = bonusGui.pixelInset;
        r.x *= DeviceManager.guiScale();
        r.y *= DeviceManager.guiScale();
        r.width *= DeviceManager.guiScale();
        r.height *= DeviceManager.guiScale();
        bonusGui.pixelInset = r;
        rof = bonusGui.border;
        rof.left = (int)(rof.left * DeviceManager.guiScale());
        rof.top = (int)(rof.top * DeviceManager.guiScale());
        bonusGui.border = rof;
    }
}
