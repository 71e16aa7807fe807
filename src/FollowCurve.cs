/*
 * Moves this object along a road Bezier curve, with the distance along it advanced by the current
 * speed in LateUpdate and a speed that ramps from minimum to maximum over time. Update steers the
 * rotator toward the curve's heading, or handles a swipe turn by moving straight along one axis
 * until a target point is passed. While no rewind runs, Update records a snapshot of movement and
 * score state into parallel capped lists; during a rewind it pops them back in reverse and may
 * swap back to the previous island. When the distance nears the curve's end, LateUpdate moves on
 * to the island named "Obstacle2" and renames objects under the obstacles parent. Score grows with
 * distance times multipliers and sets persistent unlock flags at fixed thresholds.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowCurve : MonoBehaviour 
{
	/// <summary>
	/// Point thresholds for the unlock flags, compared in HandleScore against the score truncated
	/// to int.
	/// </summary>
	private const int c_sunsetPointCost = 50000;
	private const int c_frozenPointCost = 100000;
	public BezierCurveManager m_currentBezier;
	public GameObject m_obstaclesParent;
	private Vector3 m_bezierStart;
	private Vector3 m_bezierEnd;
	private CharacterScript m_charScript;
	private Vector3 m_dstCurvePoint;
	private bool m_startedSwipe;
	private int m_currDirection;
	private float m_secsForFullLoop = 1f;
	/// <summary>
	/// Position smoothing factor for Update: reset to 8 each frame and raised to 20 during a swipe.
	/// </summary>
	private float m_transformLerpTime = 8f;
	public Transform m_rotatorParent;
	/// <summary>
	/// The island most recently left behind, kept alive so a rewind can return to it; DestroyIsland
	/// destroys it once another island is passed.
	/// </summary>
	private GameObject m_oldIsland;
	private GameObject m_lastDestroyed;
	private bool m_isInSwipeObstacle;
	private float m_bezierLength;
	public float m_minSpeed;
	public float m_maxSpeed;
	public float m_moveSpeed;
	public float m_lerpTime;
	private float m_timeSinceStart;
	/// <summary>
	/// Distance travelled along the current curve; reset to 0 on each curve switch, which the
	/// rewind code relies on to detect crossing back.
	/// </summary>
	private float m_distance;
	/// <summary>
	/// Target yaw in degrees for the rotator parent.
	/// </summary>
	private float m_dstRotAngle;
	private float m_dstLerpTime;
	public IslandsManager m_islandMgr;
	public float m_currPoints;
	public GUIText m_pointsLabel;
	public GUIText m_multiLabel;
	public Transform[] m_seaSides;
	/// <summary>
	/// This and the other rewind lists are filled in step, one entry per recorded frame; the oldest
	/// entry is dropped from the front, and rewind pops from the end.
	/// </summary>
	private List<float> m_distList;
	private List<Vector2> m_posList;
	private List<float> m_rotList;
	private List<float> m_moveSpeedList;
	private List<float> m_timeStartList;
	private List<int> m_currDirList;
	private List<float> m_currPntsList;
	private List<float> m_dstRotList;
	/// <summary>
	/// Seconds of deltaTime spent in the current rewind.
	/// </summary>
	private float m_rewindTime;
	private bool m_sunsetUnlocked;
	private bool m_frozenUnlocked;
	public IngameHUD m_ingameHUD;
	
	private void Awake() 
	{
		// GameObject.Find returns null if no object has this name, so the scene needs an
		// "IngameHUD" object with an IngameHUD component.
		m_ingameHUD = GameObject.Find("IngameHUD").GetComponent<IngameHUD>();
	}
	
	// Use this for initialization
	void Start () 
	{
		// Curve endpoints are the first and last child of the curve transform.
		m_bezierStart = m_currentBezier.transform.GetChild(0).position;
		m_bezierEnd = m_currentBezier.transform.GetChild(m_currentBezier.transform.childCount - 1).position;
		m_charScript = transform.FindChild("RotatorParent").FindChild("Character").GetComponent<CharacterScript>();
		m_currDirection = CharacterScript.s_currMoveDir;
		m_isInSwipeObstacle = false;
		// Straight-line distance between the endpoints, not the length along the curve.
		m_bezierLength = Vector3.Distance(m_bezierStart, m_bezierEnd);
		m_timeSinceStart = 0f;
		m_moveSpeed = m_minSpeed;
		m_distance = 0f;
		m_dstRotAngle = 0f;
		m_currPoints = 0f;
		m_lastDestroyed = null;
		m_oldIsland = null;
		
		int selKite = PlayerPrefs.GetInt("SelectedKite", 0);
		// With kite 5 the minimum equals the maximum, so the ramp min + (max - min) * t gives the
		// maximum from the start.
		if (selKite == 5)
		{
			m_minSpeed = m_maxSpeed;
		}
		
		m_moveSpeed = m_minSpeed;
		
		m_distList = new List<float>();
		m_moveSpeedList = new List<float>();
		m_timeStartList = new List<float>();
		m_posList = new List<Vector2>();
		m_rotList = new List<float>();
		m_currDirList = new List<int>();
		m_currPntsList = new List<float>();
		m_dstRotList = new List<float>();
		
		// Cached so HandleScore writes each unlock to PlayerPrefs only once.
		m_sunsetUnlocked = (PlayerPrefs.GetInt("SunsetUnlocked", 0) == 1) ? true : false;
		m_frozenUnlocked = (PlayerPrefs.GetInt("FrozenUnlocked", 0) == 1) ? true : false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// if game is paused or enabled then return
		if (!m_charScript.m_inpManager.m_mainCamera.enabled || Time.timeScale == 0f)
		{
			return;
		}
		
		// start rewind 
		m_charScript.ProcessRewind();
		if (!m_charScript.m_rewindStarted)
		{
			// While a water collision position is set, Update does nothing more this frame: no
			// snapshot and no steering.
			if (m_charScript.m_waterCollidePosition != Vector3.zero)
			{
				return;
			}
			
			m_rewindTime = 0f;
			
			// Snapshots start only 0.3 seconds after the level loads.
			if (Time.timeSinceLevelLoad >= 0.30f)
			{
				// Only x and z are stored; on restore y is set to 0.
				m_posList.Add(new Vector2(transform.position.x, transform.position.z));
				// Caps each list at Storage.RewindArrayCount, so only the latest frames are kept;
				// for example, with a cap of 100 the 101st entry pushes out index 0.
				if (m_posList.Count > Storage.RewindArrayCount)
				{
					m_posList.RemoveAt(0);
				}
				m_distList.Add(m_distance);
				if (m_distList.Count > Storage.RewindArrayCount)
				{
					m_distList.RemoveAt(0);
				}
				m_rotList.Add(m_rotatorParent.transform.localRotation.eulerAngles.y);
				if (m_rotList.Count > Storage.RewindArrayCount)
				{
					m_rotList.RemoveAt(0);
				}
				m_currDirList.Add(m_currDirection);
				if (m_currDirList.Count > Storage.RewindArrayCount)
				{
					m_currDirList.RemoveAt(0);
				}
				m_currPntsList.Add(m_currPoints);
				if (m_currPntsList.Count > Storage.RewindArrayCount)
				{
					m_currPntsList.RemoveAt(0);
				}
				m_dstRotList.Add(m_dstRotAngle);
				if (m_dstRotList.Count > Storage.RewindArrayCount)
				{
					m_dstRotList.RemoveAt(0);
				}
				m_moveSpeedList.Add(m_moveSpeed);
				m_timeStartList.Add(m_timeSinceStart);
				if (m_moveSpeedList.Count > Storage.RewindArrayCount)
				{
					m_moveSpeedList.RemoveAt(0);
				}
				if (m_timeStartList.Count > Storage.RewindArrayCount)
				{
					m_timeStartList.RemoveAt(0);
				}
			}
		}
		else
		{
			// A rewind ends after Storage.RewindDuration seconds, or sooner when any list runs
			// empty.
			if (m_rewindTime > Storage.RewindDuration)
			{
				m_rewindTime = 0f;
				m_charScript.StopRewind();
				return;
			}
			
			if (m_distList.Count > 0)
			{
				float lastDist = m_distList[m_distList.Count - 1];
				// A saved distance larger than the current one means the snapshot came from the
				// previous curve, before its distance reset to 0 (for example 250 against 3), so
				// the previous island is restored.
				if (lastDist > m_distance)
				{ 
					// show next island
					GameObject currIsland = m_obstaclesParent.transform.FindChild("Obstacle2").gameObject;
					// Renaming the upcoming island "PreCreated" makes LateUpdate reuse it on the
					// next switch instead of creating a new island.
					currIsland.name = "PreCreated";
					// reset sideplanes
					Transform currSea = (m_seaSides[0].localPosition.z > m_seaSides[1].localPosition.z) ? m_seaSides[0] : m_seaSides[1];
					currSea.transform.localPosition = m_oldIsland.transform.position;
					
					// The island being left becomes the next island again, and IslandsManager's
					// next spawn point is taken from it.
					m_currentBezier.transform.parent.gameObject.name = "Obstacle2";
					m_islandMgr.m_lastCreated = m_currentBezier.transform.parent.gameObject;
					Transform nextPos = m_currentBezier.transform.parent.FindChild("NextPosition");
					m_islandMgr.m_nextPos = nextPos.position;
					m_islandMgr.m_nextRot = nextPos.rotation;
					
					m_currentBezier = m_oldIsland.transform.FindChild("RoadCurve").GetComponent<BezierCurveManager>();
					
					m_bezierStart = m_currentBezier.transform.GetChild(0).position;
					m_bezierEnd = m_currentBezier.transform.GetChild(2).position;
					m_bezierLength = Vector3.Distance(m_bezierStart, m_bezierEnd);
					m_startedSwipe = false;
					m_charScript.m_isSwiping = false;
				}
				m_distance = m_distList[m_distList.Count - 1];
				m_distList.RemoveAt(m_distList.Count - 1);
			}
			else
			{
				m_charScript.StopRewind();
			}
			if (m_posList.Count > 0)
			{
				Vector2 lastPos = m_posList[m_posList.Count - 1];
				// Only yaw is restored; the other rotation axes are set to 0.
				transform.position = new Vector3(lastPos.x, 0f, lastPos.y);
				m_posList.RemoveAt(m_posList.Count - 1);
			}
			else
			{
				m_charScript.StopRewind();
			}
			if (m_rotList.Count > 0)
			{
				float lastRot = m_rotList[m_rotList.Count - 1];
				Quaternion locRot = m_rotatorParent.transform.localRotation;
				locRot.eulerAngles = new Vector3(0f, lastRot, 0f);
				m_rotatorParent.transform.localRotation = locRot;
				m_rotList.RemoveAt(m_rotList.Count - 1);
			}
			else
			{
				m_charScript.StopRewind();
			}
			if (m_currDirList.Count > 0)
			{
				m_currDirection = m_currDirList[m_currDirList.Count - 1];
				m_currDirList.RemoveAt(m_currDirList.Count - 1);
			}
			else
			{
				m_charScript.StopRewind();
			}
			if (m_currPntsList.Count > 0)
			{
				m_currPoints = m_currPntsList[m_currPntsList.Count - 1];
				m_currPntsList.RemoveAt(m_currPntsList.Count - 1);
				// Refreshes the HUD with the restored score; unlock flags already set stay set.
				HandleScore();
			}
			else
			{
				m_charScript.StopRewind();
			}
			if (m_dstRotList.Count > 0)
			{
				m_dstRotAngle = m_dstRotList[m_dstRotList.Count - 1];
				m_dstRotList.RemoveAt(m_dstRotList.Count - 1);
			}
			else
			{
				m_charScript.StopRewind();
			}
			// The speed and time lists are pushed together, so they are checked and popped
			// together.
			if (m_moveSpeedList.Count == 0 || m_timeStartList.Count == 0)
			{
				m_charScript.StopRewind();
				return;
			}
			
			m_moveSpeed = m_moveSpeedList[m_moveSpeedList.Count - 1];
			m_timeSinceStart = m_timeStartList[m_timeStartList.Count - 1];
			m_moveSpeedList.RemoveAt(m_moveSpeedList.Count - 1);
			m_timeStartList.RemoveAt(m_timeStartList.Count - 1);
			// Only frames that restore a snapshot add to the rewind time.
			m_rewindTime += Time.deltaTime;
		}
		
		// A frame that rewound ends here, with no forward movement.
		if (GameManager.s_GameOver || m_charScript.m_rewindStarted)
		{
			return;
		}
		
		// check swipe start position
		if (m_charScript.m_turnEndAnim != string.Empty && !m_startedSwipe)
		{
			// calculate destinatino point of swipe
			m_dstCurvePoint = CharacterScript.s_turnCurvePosition + m_currentBezier.transform.position;
			m_startedSwipe = true;
			// Direction times 90 gives the target yaw, for example direction 1 gives 90.
			m_dstRotAngle = CharacterScript.s_currMoveDir * 90f;
			
			m_dstLerpTime = 50f / Vector3.Distance(m_dstCurvePoint, transform.position);
		}
		
		// calc score
		HandleScore();
		
		// process bezier positions
		float rotSpeed = 6f;
		m_transformLerpTime = 8f;
		if (!CharacterScript.s_isInSwipeTrigger && !m_startedSwipe)
		{
			// Heading is taken from the curve 10 units ahead of the current distance.
			m_dstRotAngle = CalcAngleForDistance(m_currentBezier, m_distance, m_distance + 10f);
		}
		// The checks run in order, so later ones override earlier ones: -45 gives 3, and 0.5 first
		// gives 3 and then 0. Angles outside -91..91 leave the direction unchanged.
		if (m_dstRotAngle >= -91f && m_dstRotAngle < 1f)
		{
			CharacterScript.s_currMoveDir = 3;
		}
		if (m_dstRotAngle >= -1f && m_dstRotAngle <= 1f)
		{
			CharacterScript.s_currMoveDir = 0;
		}
		if (m_dstRotAngle > 1f && m_dstRotAngle <= 91f)
		{
			CharacterScript.s_currMoveDir = 1;
		}
		// During a swipe the direction is frozen and position follows faster.
		if (!CharacterScript.s_isInSwipeTrigger && !m_startedSwipe)
		{
			m_currDirection = CharacterScript.s_currMoveDir;
		}
		else
		{
			m_transformLerpTime = 20f;
		}
		
		Quaternion rot = m_rotatorParent.rotation;
		Quaternion toRot = rot;
		// Only yaw is replaced; the x and z Euler angles are kept.
		toRot.eulerAngles = new Vector3(toRot.eulerAngles.x, m_dstRotAngle, toRot.eulerAngles.z);
		// Lerp by deltaTime * 6 closes a fraction of the remaining angle each frame, not over a
		// fixed time.
		rot = Quaternion.Lerp(rot, toRot, Time.deltaTime * rotSpeed);
		m_rotatorParent.rotation = rot;
		
		Vector3 position = m_currentBezier.GetPositionAtDistance(m_distance, 0f);
		// Target point on the curve with y forced to 0; at 60 fps a factor of 8 moves about 0.13
		// of the gap per frame.
		Vector3 toPos = new Vector3(Mathf.Lerp(transform.position.x, position.x, Time.deltaTime * m_transformLerpTime), 0f, Mathf.Lerp(transform.position.z, position.z, Time.deltaTime * m_transformLerpTime));
		// process direction of movement for swipe
		if (CharacterScript.s_isInSwipeTrigger && !m_charScript.m_isAirMode)
		{
			if (m_currDirection == 0 || m_currDirection == 2)
			{
				toPos.x = transform.position.x;
				toPos.z = transform.position.z + ((m_currDirection == 0) ? m_moveSpeed * Time.deltaTime : -m_moveSpeed * Time.deltaTime);
			}
			else 
			{
				toPos.x = transform.position.x + ((m_currDirection == 1) ? m_moveSpeed * Time.deltaTime : -m_moveSpeed * Time.deltaTime);
				toPos.z = transform.position.z;
			}
		}
		// write to world
		transform.position = toPos;
		
		// check swipe for its end
		if (m_startedSwipe)
		{
			bool endSwipe = false;
			if (m_currDirection == 0 || m_currDirection == 2)
			{
				// Overshooting the destination along the movement axis also ends the swipe.
				endSwipe = (m_currDirection == 0) ? transform.position.z >= m_dstCurvePoint.z : transform.position.z <= m_dstCurvePoint.z;
			}
			else
			{
				endSwipe = (m_currDirection == 3) ? transform.position.x <= m_dstCurvePoint.x : transform.position.x >= m_dstCurvePoint.x;
			}
			
			if (endSwipe)
			{
				m_charScript.PlayTurnEndAnimation();
				m_currDirection = CharacterScript.s_currMoveDir;
				m_charScript.m_isSwiping = false;
				CharacterScript.s_isInSwipeTrigger = false;
				m_startedSwipe = false;
				m_dstRotAngle = 0f;
			}
		}
		
		// Head start and air mode freeze both the speed ramp and its timer.
		if (m_charScript.m_headStartActive || m_charScript.m_isAirMode)
		{
			return;
		}
		
		// process move speed
		m_moveSpeed = m_minSpeed + (m_maxSpeed - m_minSpeed) * (m_timeSinceStart / m_lerpTime);
		if (m_moveSpeed > m_maxSpeed)
		{
			m_moveSpeed = m_maxSpeed;
		}
		
		m_timeSinceStart += Time.deltaTime;
	}
	
	private void LateUpdate()
	{
		// if game is paused/over or enabled then return
		if (GameManager.s_GameOver || m_charScript.m_rewindStarted || !m_charScript.m_inpManager.m_mainCamera.enabled || Time.timeScale == 0f)
		{
			return;
		}
		
		// Runs after Update, so it uses the speed computed this frame.
		float dist = m_moveSpeed * Time.deltaTime;
		m_distance += dist;
		
		if (!GameManager.s_TutorialPlaying)
		{
			// Points are dist / 10 times (global + bonus) times the local multiplier; for example
			// 0.5 * (1 + 0) * 2 / 10 gives 0.1.
			float pointsDist = ((dist / 10f) * (PlayerPrefs.GetInt("GlobalMultiplier", 1) + PlayerPrefs.GetInt("BonusMultiplier", 0)) * CharacterScript.s_localMultiplier);
			m_currPoints += pointsDist;
			
			m_charScript.m_statsManager.UpdateScore(m_currPoints);
		}
		
		// The switch happens 1 unit before the curve's maximum distance.
		if (m_distance >= m_currentBezier.MaxDistance - 1f)
		{
			// "PreCreated" exists only after a rewind; without it the old island is discarded and
			// IslandsManager creates the next one.
			Transform preCreated = m_obstaclesParent.transform.FindChild("PreCreated");
			if (preCreated == null)
			{
				DestroyIsland();
			}
			m_currentBezier = m_obstaclesParent.transform.FindChild("Obstacle2").FindChild("RoadCurve").GetComponent<BezierCurveManager>();
			
			m_bezierStart = m_currentBezier.transform.GetChild(0).position;
			m_bezierEnd = m_currentBezier.transform.GetChild(2).position;
			m_bezierLength = Vector3.Distance(m_bezierStart, m_bezierEnd);
			
			if (preCreated != null)
			{
				// rename current object to 1
				m_currentBezier.transform.parent.gameObject.name = "Obstacle1";
				
				m_islandMgr.m_lastCreated = preCreated.gameObject;
				m_islandMgr.m_nextPos = preCreated.FindChild("NextPosition").position;
				m_islandMgr.m_nextRot = preCreated.FindChild("NextPosition").rotation;
				
				// move sea a
				Transform currSea = (m_seaSides[0].localPosition.z > m_seaSides[1].localPosition.z) ? m_seaSides[1] : m_seaSides[0];
				currSea.transform.localPosition = preCreated.transform.position;
				
				preCreated.gameObject.name = "Obstacle2";
			}
			else
			{
				m_islandMgr.StartCreateCoroutine();
			}
			
			m_startedSwipe = false;
			m_charScript.m_isSwiping = false;
			m_distance = 0f;
		}
	}
	
	private void HandleScore()
	{
		// Truncation means 49999.9 points does not yet unlock.
		if (!m_sunsetUnlocked && ((int)m_currPoints >= c_sunsetPointCost))
		{
			PlayerPrefs.SetInt("SunsetUnlocked", 1);
			m_sunsetUnlocked = true;
		}
		
		if (!m_frozenUnlocked && ((int)m_currPoints >= c_frozenPointCost))
		{
			PlayerPrefs.SetInt("FrozenUnlocked", 1);
			m_frozenUnlocked = true;
		}
		
		m_ingameHUD.m_currScore = (int)m_currPoints;
		// Uses the same multiplier formula as the points gain in LateUpdate.
		m_ingameHUD.m_currMulti = (PlayerPrefs.GetInt("GlobalMultiplier", 1) + PlayerPrefs.GetInt("BonusMultiplier", 0)) * CharacterScript.s_localMultiplier;
	}
	
	private void DestroyIsland()
	{
		// Keeps one previous island: destroys the older one, then marks the current one
		// "Destroyed" and holds it for rewind.
		if (m_oldIsland != null)
		{
			Destroy(m_oldIsland);
		}
		m_oldIsland = m_currentBezier.transform.parent.gameObject;
		m_oldIsland.name = "Destroyed";
	}
	
	private float CalcAngleForDistance(BezierCurveManager bezMgr, float dist, float nextDist)
	{
		// Within 10 units of either end of the curve the heading is 0, so the object faces
		// straight.
		if (nextDist >= (bezMgr.MaxDistance - 10f) || dist >= (bezMgr.MaxDistance - 10f))
		{
			return 0f;
		}
		
		if (dist <= 10f || nextDist <= 10f)
		{
			return 0f;
		}
		
		Vector3 pos1 = bezMgr.GetPositionAtDistance(dist, 0f);
		Vector3 pos2 = bezMgr.GetPositionAtDistance(nextDist, 0f);
		Vector3 move = pos2 - pos1;
		// Atan2(x, z) gives yaw with 0 along +z and 90 along +x; a move of (1, 0, 1) gives 45.
		return Mathf.Atan2(move.x, move.z) * Mathf.Rad2Deg;
	}
}
