/*
 * Builds an endless track of island segments under m_parentObj, placing each one at the
 * NextPosition child of the segment before it. Awake maps obstacle prefabs and frozen materials by
 * name and fills a pool of unpicked template indices for each level. It then spawns the first two
 * segments: tutorial ones when the "TipsState" preference is 1, otherwise level-1 picks. It also
 * seeds a queue of upcoming picks. Each run of the CreateIsland coroutine takes the front pick,
 * copies its template, moves the rear sea side forward, and fills in coins and obstacle prefabs
 * over later frames. The static s_allowCreateWind is cleared whenever a queued pick's name
 * contains "_90".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandsManager : MonoBehaviour
{
	private enum ECurvedType
	{
		eCurvedLeft,
		eCurvedRight
	}

	private const int m_maxVisibleObjs = 2;

	public GameObject m_parentObj;

	public GameObject m_lastCreated;

	/// <summary>
	/// Pose read from the NextPosition child of the newest segment; the next segment is placed
	/// here, and the pose is read again after each build.
	/// </summary>
	public Vector3 m_nextPos;

	public Quaternion m_nextRot;

	/// <summary>
	/// Grandparent of this object; it carries FollowCurve, and CreateIsland orders segment names by
	/// distance to it.
	/// </summary>
	private GameObject m_movementParent;

	public GameObject[] m_level1Obs;

	/// <summary>
	/// Number of level-1 segments built before moving on to level 2; outside the tutorial, Awake
	/// raises it to at least 2 because Awake builds two itself.
	/// </summary>
	public int m_level1Count;

	/// <summary>
	/// Indices into m_level1Obs not yet picked; each pick removes one, and CreateIsland refills the
	/// list once it is empty, so templates repeat only after all have been used.
	/// </summary>
	public List<int> m_lvl1Indices;

	public GameObject[] m_level2Obs;

	public int m_level2Count;

	public List<int> m_lvl2Indices;

	public GameObject[] m_level3Obs;

	public int m_level3Count;

	public List<int> m_lvl3Indices;

	public GameObject[] m_level4Obs;

	public int m_level4Count;

	public List<int> m_lvl4Indices;

	public GameObject[] m_level5Obs;

	public int m_level5Count;

	public List<int> m_lvl5Indices;

	public GameObject[] m_tutorialObs;

	/// <summary>
	/// Number of tutorial segments CreateIsland builds before it switches tips off.
	/// </summary>
	public int m_tutorialCount;

	private ECurvedType m_currObjType;

	private int m_tutorialCreated;

	/// <summary>
	/// Created counts the segments built per level; Added counts the picks queued per level.
	/// Because of the queue, Added runs ahead of Created by the queue depth.
	/// </summary>
	private int m_level1Created;

	private int m_level1Added;

	private int m_level2Created;

	private int m_level2Added;

	private int m_level3Created;

	private int m_level3Added;

	private int m_level4Created;

	private int m_level4Added;

	private int m_level5Created;

	private int m_level5Added;

	public CharacterScript m_charScript;

	/// <summary>
	/// Queue of template indices, kept in step with m_randomsGoArr, which holds the array each
	/// index refers to; the two lists are always added to and removed from together.
	/// </summary>
	private List<int> m_randomsArray;

	private List<GameObject[]> m_randomsGoArr;

	public GameObject[] m_seaSides;

	public GameObject m_coinPrefab;

	/// <summary>
	/// Index i pairs with m_frozenMaterials[i] in Awake, so m_frozenMaterials needs at least as
	/// many entries; a null material keeps the prefab's own material.
	/// </summary>
	public List<GameObject> m_prefabs;

	private Dictionary<string, GameObject> m_prefabsDict;

	private bool m_isFrozenWorld;

	public Material[] m_frozenMaterials;

	private Dictionary<string, Material> m_materialsDict;

	private int[] m_iStartInds = new int[9] { 62, 61, 60, 50, 49, 48, 47, 27, 28 };

	private int[] m_iEndInds = new int[9] { 682, 679, 680, 707, 705, 709, 706, 710, 683 };

	/// <summary>
	/// Static, so it is shared by every instance and outlives the scene; Awake resets it to true.
	/// </summary>
	public static bool s_allowCreateWind = true;

	private void Awake()
	{
		// The world counts as frozen when the loaded scene's name contains "Frozen"; this only
		// affects the turn applied to Prefab18.
		m_isFrozenWorld = Application.loadedLevelName.Contains("Frozen");
		m_prefabsDict = new Dictionary<string, GameObject>(m_prefabs.Count);
		m_materialsDict = new Dictionary<string, Material>(m_prefabs.Count);
		for (int i = 0; i < m_prefabs.Count; i++)
		{
			m_prefabsDict[m_prefabs[i].name] = m_prefabs[i];
			// A repeated prefab name overwrites the earlier entry in both dictionaries, so the
			// last entry with that name wins.
			m_materialsDict[m_prefabs[i].name] = m_frozenMaterials[i];
		}
		m_randomsArray = new List<int>();
		m_randomsGoArr = new List<GameObject[]>();
		m_tutorialCreated = 0;
		m_level1Created = 0;
		m_level1Added = 0;
		m_level2Created = 0;
		m_level2Added = 0;
		m_level3Created = 0;
		m_level3Added = 0;
		m_level4Created = 0;
		m_level4Added = 0;
		m_level5Created = 0;
		m_level5Added = 0;
		// Requires this object to have a grandparent; the FollowCurve on it is later pointed at
		// the first segment's RoadCurve.
		m_movementParent = base.transform.parent.parent.gameObject;
		FollowCurve followCurve = m_movementParent.GetComponent<FollowCurve>();
		s_allowCreateWind = true;
		m_lvl1Indices = new List<int>();
		m_lvl2Indices = new List<int>();
		m_lvl3Indices = new List<int>();
		m_lvl4Indices = new List<int>();
		m_lvl5Indices = new List<int>();
		for (int j = 0; j < m_level1Obs.Length; j++)
		{
			m_lvl1Indices.Add(j);
		}
		for (int k = 0; k < m_level2Obs.Length; k++)
		{
			m_lvl2Indices.Add(k);
		}
		for (int l = 0; l < m_level3Obs.Length; l++)
		{
			m_lvl3Indices.Add(l);
		}
		for (int m = 0; m < m_level4Obs.Length; m++)
		{
			m_lvl4Indices.Add(m);
		}
		for (int n = 0; n < m_level5Obs.Length; n++)
		{
			m_lvl5Indices.Add(n);
		}
		// The preference defaults to 1, so a first run plays the tutorial; CreateIsland writes 0
		// once the tutorial is done.
		int tipsState = PlayerPrefs.GetInt("TipsState", 1);
		if (tipsState == 1)
		{
			GameManager.s_TutorialPlaying = true;
			// The first segment sits at z = 250, and sea side 0 is moved there to match.
			GameObject firstTutorialSegment = (GameObject)UnityEngine.Object.Instantiate(m_tutorialObs[0], new Vector3(0f, 0f, 250f), Quaternion.identity);
			firstTutorialSegment.transform.parent = m_parentObj.transform;
			firstTutorialSegment.name = "Obstacle1";
			Transform tutorialNextPosition = firstTutorialSegment.transform.FindChild("NextPosition");
			m_nextPos = tutorialNextPosition.position;
			m_nextRot = tutorialNextPosition.rotation;
			m_seaSides[0].transform.localPosition = new Vector3(0f, 0f, 250f);
			// Tutorial segments get their obstacle prefabs rebuilt but get no coins.
			InstantiatePrefabs(firstTutorialSegment);
			m_lastCreated = (GameObject)UnityEngine.Object.Instantiate(m_tutorialObs[1], m_nextPos, Quaternion.identity);
			m_lastCreated.transform.parent = m_parentObj.transform;
			m_lastCreated.transform.localRotation = m_nextRot;
			m_seaSides[1].transform.localPosition = m_nextPos;
			m_lastCreated.name = "Obstacle2";
			InstantiatePrefabs(m_lastCreated);
			followCurve.m_currentBezier = firstTutorialSegment.transform.FindChild("RoadCurve").GetComponent<BezierCurveManager>();
			followCurve.enabled = true;
			tutorialNextPosition = m_lastCreated.transform.FindChild("NextPosition");
			m_nextPos = tutorialNextPosition.position;
			m_nextRot = tutorialNextPosition.rotation;
			// Tutorial templates 0 and 1 are already built, so 2, 3 and 4 are queued. Queued names
			// are read without wrapping, so m_tutorialObs needs at least five entries.
			m_randomsArray.Add(2);
			m_randomsGoArr.Add(m_tutorialObs);
			m_randomsArray.Add(3);
			m_randomsGoArr.Add(m_tutorialObs);
			m_randomsArray.Add(4);
			m_randomsGoArr.Add(m_tutorialObs);
			m_tutorialCreated = 2;
			return;
		}
		GameManager.s_TutorialPlaying = false;
		// Two level-1 segments are built below, so the count must cover them.
		if (m_level1Count < 2)
		{
			m_level1Count = 2;
		}
		// Each pick is removed from the pool, so the two starting segments differ; m_level1Obs
		// needs at least two templates.
		int index = UnityEngine.Random.Range(0, m_lvl1Indices.Count);
		GameObject firstSegment = (GameObject)UnityEngine.Object.Instantiate(m_level1Obs[m_lvl1Indices[index]], new Vector3(0f, 0f, 250f), Quaternion.identity);
		m_lvl1Indices.RemoveAt(index);
		firstSegment.transform.parent = m_parentObj.transform;
		firstSegment.transform.localPosition = new Vector3(0f, 0f, 250f);
		firstSegment.transform.localRotation = Quaternion.identity;
		m_seaSides[0].transform.localPosition = new Vector3(0f, 0f, 250f);
		firstSegment.name = "Obstacle1";
		Transform nextPosition = firstSegment.transform.FindChild("NextPosition");
		m_nextPos = nextPosition.position;
		m_nextRot = nextPosition.rotation;
		InstantiateCoins(firstSegment);
		InstantiatePrefabs(firstSegment);
		// Queues three distinct level-2 picks, so m_level2Obs needs at least three templates; any
		// pick named "_90" turns wind creation off.
		int level2Index = UnityEngine.Random.Range(0, m_lvl2Indices.Count);
		m_randomsArray.Add(m_lvl2Indices[level2Index]);
		m_lvl2Indices.RemoveAt(level2Index);
		m_randomsGoArr.Add(m_level2Obs);
		if (m_level2Obs[m_randomsArray[0]].name.Contains("_90"))
		{
			s_allowCreateWind = false;
		}
		level2Index = UnityEngine.Random.Range(0, m_lvl2Indices.Count);
		m_randomsArray.Add(m_lvl2Indices[level2Index]);
		m_lvl2Indices.RemoveAt(level2Index);
		m_randomsGoArr.Add(m_level2Obs);
		if (m_level2Obs[m_randomsArray[1]].name.Contains("_90"))
		{
			s_allowCreateWind = false;
		}
		level2Index = UnityEngine.Random.Range(0, m_lvl2Indices.Count);
		m_randomsArray.Add(m_lvl2Indices[level2Index]);
		m_lvl2Indices.RemoveAt(level2Index);
		m_randomsGoArr.Add(m_level2Obs);
		if (m_level2Obs[m_randomsArray[2]].name.Contains("_90"))
		{
			s_allowCreateWind = false;
		}
		int secondIndex = UnityEngine.Random.Range(0, m_lvl1Indices.Count);
		m_lastCreated = (GameObject)UnityEngine.Object.Instantiate(m_level1Obs[m_lvl1Indices[secondIndex]], m_nextPos, Quaternion.identity);
		m_lvl1Indices.RemoveAt(secondIndex);
		m_lastCreated.transform.parent = m_parentObj.transform;
		m_lastCreated.transform.localPosition = m_nextPos;
		m_lastCreated.transform.localRotation = m_nextRot;
		m_seaSides[1].transform.localPosition = m_nextPos;
		m_lastCreated.name = "Obstacle2";
		InstantiateCoins(m_lastCreated);
		InstantiatePrefabs(m_lastCreated);
		// The mover starts on the first segment's RoadCurve child and is enabled only after both
		// segments exist.
		followCurve.m_currentBezier = firstSegment.transform.FindChild("RoadCurve").GetComponent<BezierCurveManager>();
		followCurve.enabled = true;
		nextPosition = m_lastCreated.transform.FindChild("NextPosition");
		m_nextPos = nextPosition.position;
		m_nextRot = nextPosition.rotation;
		// Two level-1 segments are built and queued, and three level-2 picks are queued but not
		// yet built.
		m_level1Created = 2;
		m_level1Added = 2;
		m_level2Added = 3;
	}

	/// <summary>
	/// Puts one coin under each child of "BonucesParent", or under each grandchild when a child has
	/// children; every coin takes the coin prefab's local pose. A segment without BonucesParent
	/// gets no coins.
	/// </summary>
	private void InstantiateCoins(GameObject obstacle)
	{
		Transform bonusesParent = obstacle.transform.FindChild("BonucesParent");
		if (bonusesParent == null)
		{
			return;
		}
		for (int i = 0; i < bonusesParent.childCount; i++)
		{
			Transform child = bonusesParent.GetChild(i);
			if (child.childCount > 0)
			{
				for (int j = 0; j < child.childCount; j++)
				{
					Transform subChild = child.GetChild(j);
					GameObject subCoinInst = UnityEngine.Object.Instantiate(m_coinPrefab);
					subCoinInst.transform.parent = subChild;
					subCoinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
					subCoinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
					subCoinInst.transform.localScale = m_coinPrefab.transform.localScale;
				}
			}
			else
			{
				GameObject coinInst = UnityEngine.Object.Instantiate(m_coinPrefab);
				coinInst.transform.parent = child;
				coinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
				coinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
				coinInst.transform.localScale = m_coinPrefab.transform.localScale;
			}
		}
	}

	/// <summary>
	/// Rebuilds the "Obstacles" child. A leaf whose name is a key in m_prefabsDict becomes that
	/// prefab at the leaf's local pose; any other leaf is cloned. A group is cloned, its copied
	/// children are removed, and it is refilled the same way. Afterwards the old container is
	/// destroyed.
	/// </summary>
	private void InstantiatePrefabs(GameObject obstacle)
	{
		Transform obsPar = obstacle.transform.FindChild("Obstacles");
		if (obsPar == null)
		{
			return;
		}
		GameObject newObsPar = new GameObject("Obstacles");
		newObsPar.transform.parent = obstacle.transform;
		newObsPar.transform.localPosition = obsPar.localPosition;
		newObsPar.transform.localRotation = obsPar.localRotation;
		newObsPar.transform.localScale = obsPar.localScale;
		// Detaching takes the old container out of the segment, so the segment holds only the
		// rebuilt copy while the old one is read and then destroyed.
		obsPar.parent = null;
		for (int i = 0; i < obsPar.childCount; i++)
		{
			Transform child = obsPar.GetChild(i);
			if (child.childCount > 0)
			{
				GameObject parObj = UnityEngine.Object.Instantiate(child.gameObject);
				parObj.transform.parent = newObsPar.transform;
				parObj.transform.localPosition = child.transform.localPosition;
				parObj.transform.localRotation = child.transform.localRotation;
				parObj.transform.localScale = child.transform.localScale;
				for (int j = 0; j < child.childCount; j++)
				{
					// Destroy is deferred until the end of the frame, so the child indices stay
					// valid while this loop runs.
					UnityEngine.Object.Destroy(parObj.transform.GetChild(j).gameObject);
				}
				for (int k = 0; k < child.childCount; k++)
				{
					Transform subChild = child.GetChild(k);
					if (!m_prefabsDict.ContainsKey(subChild.name))
					{
						GameObject noPrefSubObj = UnityEngine.Object.Instantiate(subChild.gameObject);
						noPrefSubObj.transform.parent = parObj.transform;
						noPrefSubObj.transform.localPosition = subChild.localPosition;
						noPrefSubObj.transform.localRotation = subChild.localRotation;
						noPrefSubObj.transform.localScale = subChild.localScale;
						continue;
					}
					GameObject subPrefInst = UnityEngine.Object.Instantiate(m_prefabsDict[subChild.name]);
					subPrefInst.transform.parent = parObj.transform;
					subPrefInst.transform.localPosition = subChild.localPosition;
					subPrefInst.transform.localRotation = subChild.localRotation;
					subPrefInst.transform.localScale = subChild.localScale;
					// In a frozen world Prefab18 is turned half a turn about its local y axis, for
					// example a y angle of 30 becomes 210.
					if (m_isFrozenWorld && subChild.name.Equals("Prefab18"))
					{
						Quaternion localRotation = subPrefInst.transform.localRotation;
						Vector3 eulerAngles = localRotation.eulerAngles;
						eulerAngles.y += 180f;
						localRotation.eulerAngles = eulerAngles;
						subPrefInst.transform.localRotation = localRotation;
					}
					// The key is present because both dictionaries share the same keys; the
					// material is applied whether or not the world is frozen.
					if (m_materialsDict[subChild.name] != null)
					{
						subPrefInst.GetComponent<Renderer>().sharedMaterial = m_materialsDict[subChild.name];
					}
				}
			}
			else if (!m_prefabsDict.ContainsKey(child.name))
			{
				GameObject noPrefObj = UnityEngine.Object.Instantiate(child.gameObject);
				noPrefObj.transform.parent = newObsPar.transform;
				noPrefObj.transform.localPosition = child.localPosition;
				noPrefObj.transform.localRotation = child.localRotation;
				noPrefObj.transform.localScale = child.localScale;
			}
			else
			{
				GameObject prefInst = UnityEngine.Object.Instantiate(m_prefabsDict[child.name]);
				prefInst.transform.parent = newObsPar.transform;
				prefInst.transform.localPosition = child.localPosition;
				prefInst.transform.localRotation = child.localRotation;
				prefInst.transform.localScale = child.localScale;
				if (m_isFrozenWorld && child.name == "Prefab18")
				{
					Quaternion localRotation = prefInst.transform.localRotation;
					Vector3 eulerAngles = localRotation.eulerAngles;
					eulerAngles.y += 180f;
					localRotation.eulerAngles = eulerAngles;
					prefInst.transform.localRotation = localRotation;
				}
				if (m_materialsDict[child.name] != null)
				{
					prefInst.GetComponent<Renderer>().sharedMaterial = m_materialsDict[child.name];
				}
			}
		}
		UnityEngine.Object.Destroy(obsPar.gameObject);
	}

	/// <summary>
	/// Does the same work as InstantiateCoins, but starts a frame later and waits 0.1 s after each
	/// coin, so 12 coins are spread over about 1.2 s.
	/// </summary>
	private IEnumerator InstantiateCoinsCoroutine(GameObject obstacle)
	{
		Transform bonPar = obstacle.transform.FindChild("BonucesParent");
		if (bonPar == null)
		{
			yield break;
		}
		yield return null;
		int i = 0;
		while (i < bonPar.childCount)
		{
			Transform child = bonPar.GetChild(i);
			if (child.childCount > 0)
			{
				int j = 0;
				while (j < child.childCount)
				{
					Transform subChild = child.GetChild(j);
					GameObject subCoinInst = UnityEngine.Object.Instantiate(m_coinPrefab);
					subCoinInst.transform.parent = subChild;
					subCoinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
					subCoinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
					subCoinInst.transform.localScale = m_coinPrefab.transform.localScale;
					yield return new WaitForSeconds(0.1f);
					j++;
				}
			}
			else
			{
				GameObject coinInst = UnityEngine.Object.Instantiate(m_coinPrefab);
				coinInst.transform.parent = child;
				coinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
				coinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
				coinInst.transform.localScale = m_coinPrefab.transform.localScale;
				yield return new WaitForSeconds(0.1f);
			}
			i++;
		}
	}

	/// <summary>
	/// Does the same work as InstantiatePrefabs, spread over time: it waits a frame after
	/// detaching, then 0.2 s after each top-level piece and each unregistered piece inside a group.
	/// Registered pieces inside a group are placed without a wait. The old container is destroyed
	/// only after the loop ends.
	/// </summary>
	private IEnumerator InstantiatePrefabsCoroutine(GameObject obstacle)
	{
		Transform obsPar = obstacle.transform.FindChild("Obstacles");
		if (obsPar == null)
		{
			yield break;
		}
		GameObject newObsPar = new GameObject("Obstacles");
		newObsPar.transform.parent = obstacle.transform;
		newObsPar.transform.localPosition = obsPar.localPosition;
		newObsPar.transform.localRotation = obsPar.localRotation;
		newObsPar.transform.localScale = obsPar.localScale;
		obsPar.parent = null;
		yield return null;
		int i = 0;
		while (i < obsPar.childCount)
		{
			Transform child = obsPar.GetChild(i);
			if (child.childCount > 0)
			{
				GameObject parObj = UnityEngine.Object.Instantiate(child.gameObject);
				parObj.transform.parent = newObsPar.transform;
				parObj.transform.localPosition = child.transform.localPosition;
				parObj.transform.localRotation = child.transform.localRotation;
				parObj.transform.localScale = child.transform.localScale;
				int j = 0;
				while (j < child.childCount)
				{
					UnityEngine.Object.Destroy(parObj.transform.GetChild(j).gameObject);
					j++;
				}
				j = 0;
				while (j < child.childCount)
				{
					Transform subChild = child.GetChild(j);
					if (!m_prefabsDict.ContainsKey(subChild.name))
					{
						GameObject noPrefSubObj = UnityEngine.Object.Instantiate(subChild.gameObject);
						noPrefSubObj.transform.parent = parObj.transform;
						noPrefSubObj.transform.localPosition = subChild.localPosition;
						noPrefSubObj.transform.localRotation = subChild.localRotation;
						noPrefSubObj.transform.localScale = subChild.localScale;
						yield return new WaitForSeconds(0.2f);
					}
					else
					{
						GameObject subPrefInst = UnityEngine.Object.Instantiate(m_prefabsDict[subChild.name]);
						subPrefInst.transform.parent = parObj.transform;
						subPrefInst.transform.localPosition = subChild.localPosition;
						subPrefInst.transform.localRotation = subChild.localRotation;
						subPrefInst.transform.localScale = subChild.localScale;
						if (m_isFrozenWorld && subChild.name == "Prefab18")
						{
							Quaternion localRotation = subPrefInst.transform.localRotation;
							Vector3 eulerAngles = localRotation.eulerAngles;
							eulerAngles.y += 180f;
							localRotation.eulerAngles = eulerAngles;
							subPrefInst.transform.localRotation = localRotation;
						}
						if (m_materialsDict[subChild.name] != null)
						{
							subPrefInst.GetComponent<Renderer>().sharedMaterial = m_materialsDict[subChild.name];
						}
					}
					j++;
				}
			}
			else if (!m_prefabsDict.ContainsKey(child.name))
			{
				GameObject noPrefObj = UnityEngine.Object.Instantiate(child.gameObject);
				noPrefObj.transform.parent = newObsPar.transform;
				noPrefObj.transform.localPosition = child.localPosition;
				noPrefObj.transform.localRotation = child.localRotation;
				noPrefObj.transform.localScale = child.localScale;
				yield return new WaitForSeconds(0.2f);
			}
			else
			{
				GameObject prefInst = UnityEngine.Object.Instantiate(m_prefabsDict[child.name]);
				prefInst.transform.parent = newObsPar.transform;
				prefInst.transform.localPosition = child.localPosition;
				prefInst.transform.localRotation = child.localRotation;
				prefInst.transform.localScale = child.localScale;
				if (m_isFrozenWorld && child.name == "Prefab18")
				{
					Quaternion oldLocRot = prefInst.transform.localRotation;
					Vector3 oldAngles = oldLocRot.eulerAngles;
					oldAngles.y += 180f;
					oldLocRot.eulerAngles = oldAngles;
					prefInst.transform.localRotation = oldLocRot;
				}
				if (m_materialsDict[child.name] != null)
				{
					prefInst.GetComponent<Renderer>().sharedMaterial = m_materialsDict[child.name];
				}
				yield return new WaitForSeconds(0.2f);
			}
			i++;
		}
		UnityEngine.Object.Destroy(obsPar.gameObject);
	}

	/// <summary>
	/// Picks the level array from the first Created counter still below its count, takes the front
	/// queued pick, queues one new pick, renames the segments and builds the new one. Once every
	/// count is used up, dstArray stays null and nothing is built.
	/// </summary>
	public IEnumerator CreateIsland()
	{
		GameObject[] dstArray = null;
		int tipsOn = PlayerPrefs.GetInt("TipsState", 1);
		if (tipsOn == 1)
		{
			if (m_tutorialCreated < m_tutorialCount)
			{
				dstArray = m_tutorialObs;
				m_tutorialCreated++;
			}
			else
			{
				// Turning tips off persists across sessions; the coroutine then restarts by name,
				// so this call falls through to the level branches.
				PlayerPrefs.SetInt("TipsState", 0);
				StartCoroutine("CreateIsland");
				yield break;
			}
		}
		else if (m_level1Created < m_level1Count)
		{
			dstArray = m_level1Obs;
			m_level1Created++;
		}
		else if (m_level2Created < m_level2Count)
		{
			dstArray = m_level2Obs;
			m_level2Created++;
		}
		else if (m_level3Created < m_level3Count)
		{
			dstArray = m_level3Obs;
			m_level3Created++;
		}
		else if (m_level4Created < m_level4Count)
		{
			dstArray = m_level4Obs;
			m_level4Created++;
		}
		else if (m_level5Created < m_level5Count)
		{
			dstArray = m_level5Obs;
			m_level5Created++;
		}
		// Each call to CreateIsland takes the oldest queued pick from m_randomsArray /
		// m_randomsGoArr, queues one new pick while the Added counters allow, and builds the
		// taken pick, so the queue stays about three deep. If the
		// queue is empty when dstArray is set, m_randomsArray[0] throws, so Awake must always seed
		// it first.
		if (dstArray != null)
		{
			// Wind is allowed again unless the pick being taken, or either of the next two queued
			// picks, has "_90" in its name.
			s_allowCreateWind = true;
			string name = m_randomsGoArr[0][m_randomsArray[0]].name;
			if (name.Contains("_90"))
			{
				s_allowCreateWind = false;
			}
			if (m_randomsArray.Count > 1)
			{
				name = m_randomsGoArr[1][m_randomsArray[1]].name;
				if (name.Contains("_90"))
				{
					s_allowCreateWind = false;
				}
			}
			if (m_randomsArray.Count > 2)
			{
				name = m_randomsGoArr[2][m_randomsArray[2]].name;
				if (name.Contains("_90"))
				{
					s_allowCreateWind = false;
				}
			}
			int currentIndex = m_randomsArray[0];
			m_randomsArray.RemoveAt(0);
			m_randomsGoArr.RemoveAt(0);
			GameObject[] nextDstArr = null;
			List<int> nextDstList = null;
			// Example: with level-1 count 2 and level-2 count 5, Awake leaves level-2 Added at 3.
			// The next two builds raise it to 4 and then 5, and the third build queues the first
			// level-3 pick.
			if (m_level1Added < m_level1Count)
			{
				nextDstArr = m_level1Obs;
				nextDstList = m_lvl1Indices;
				m_level1Added++;
			}
			else if (m_level2Added < m_level2Count)
			{
				nextDstArr = m_level2Obs;
				nextDstList = m_lvl2Indices;
				m_level2Added++;
			}
			else if (m_level3Added < m_level3Count)
			{
				nextDstArr = m_level3Obs;
				nextDstList = m_lvl3Indices;
				m_level3Added++;
			}
			else if (m_level4Added < m_level4Count)
			{
				nextDstArr = m_level4Obs;
				nextDstList = m_lvl4Indices;
				m_level4Added++;
			}
			else if (m_level5Added < m_level5Count)
			{
				nextDstArr = m_level5Obs;
				nextDstList = m_lvl5Indices;
				m_level5Added++;
			}
			// The pool is refilled right after it empties, so it is empty here only when its
			// template array is empty.
			if (nextDstArr != null && nextDstList != null && nextDstList.Count != 0)
			{
				int dstRndIndex = UnityEngine.Random.Range(0, nextDstList.Count);
				m_randomsArray.Add(nextDstList[dstRndIndex]);
				nextDstList.RemoveAt(dstRndIndex);
				if (nextDstList.Count == 0)
				{
					for (int i = 0; i < nextDstArr.Length; i++)
					{
						nextDstList.Add(i);
					}
				}
				m_randomsGoArr.Add(nextDstArr);
			}
			// Flips between the two curve types on each build.
			m_currObjType = (ECurvedType)(((int)(m_currObjType + 1)) % 2);
			// Renames the segments "Obstacle1", "Obstacle2" and so on, nearest to the mover first,
			// skipping any named "Destroyed"; for example, with distances of 5 and 80 the nearer
			// one becomes Obstacle1.
			List<KeyValuePair<int, float>> childsList = new List<KeyValuePair<int, float>>();
			for (int i = 0; i < m_parentObj.transform.childCount; i++)
			{
				if (!(m_parentObj.transform.GetChild(i).gameObject.name == "Destroyed"))
				{
					childsList.Add(new KeyValuePair<int, float>(i, Vector3.Distance(m_parentObj.transform.GetChild(i).position, m_movementParent.transform.position)));
				}
			}
			childsList.Sort((KeyValuePair<int, float> firstPair, KeyValuePair<int, float> nextPair) => firstPair.Value.CompareTo(nextPair.Value));
			for (int i = 0; i < childsList.Count; i++)
			{
				m_parentObj.transform.GetChild(childsList[i].Key).name = "Obstacle" + (i + 1);
			}
			// Wraps the pick into dstArray, which need not be the array it was drawn from; for
			// example, index 7 with 5 templates gives 2.
			currentIndex %= dstArray.Length;
			// Unity's bool conversion is false for a missing or destroyed template, in which case
			// nothing is built.
			if ((bool)dstArray[currentIndex])
			{
				// The segment is an empty object filled with copies of the template's direct
				// children, not an instance of the template.
				m_lastCreated = new GameObject(dstArray[currentIndex].name);
				m_lastCreated.transform.parent = m_parentObj.transform;
				m_lastCreated.transform.localPosition = m_nextPos;
				m_lastCreated.transform.localRotation = m_nextRot;
				m_lastCreated.name = "Obstacle2";
				yield return null;
				for (int j = 0; j < dstArray[currentIndex].transform.childCount; j++)
				{
					GameObject ch = dstArray[currentIndex].transform.GetChild(j).gameObject;
					// On weak devices, any child whose name contains "plane" in any letter case is
					// left out.
					if (ch.name.ToLower().Contains("plane") && DeviceManager.isWeakDevice())
					{
						continue;
					}
					GameObject childCopy = UnityEngine.Object.Instantiate(ch, Vector3.zero, Quaternion.identity) as GameObject;
					childCopy.transform.parent = m_lastCreated.transform;
					childCopy.transform.localPosition = ch.transform.localPosition;
					childCopy.transform.localRotation = ch.transform.localRotation;
					childCopy.transform.localScale = ch.transform.localScale;
					childCopy.transform.name = ch.name;
				}
				m_lastCreated.SetActive(true);
				// The sea side with the smaller local z is the one behind, so it jumps ahead to
				// the new segment and the two sides leapfrog.
				int rearSideIndex = ((m_seaSides[0].transform.localPosition.z < m_seaSides[1].transform.localPosition.z) ? 0 : 1);
				m_seaSides[rearSideIndex].transform.localPosition = m_nextPos;
				// Started by name, these run alongside this coroutine, and StopCreateCoroutine
				// does not stop them.
				StartCoroutine("InstantiateCoinsCoroutine", m_lastCreated);
				StartCoroutine("InstantiatePrefabsCoroutine", m_lastCreated);
				// The template needs a direct child named NextPosition; it is read at once to
				// place the next segment.
				Transform nextPosition = m_lastCreated.transform.FindChild("NextPosition");
				m_nextPos = nextPosition.position;
				m_nextRot = nextPosition.rotation;
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	/// <summary>
	/// Starting by name is what lets StopCreateCoroutine stop it; a stop after the first yield can
	/// leave the new segment without its copied children.
	/// </summary>
	public void StartCreateCoroutine()
	{
		StartCoroutine("CreateIsland");
	}

	public void StopCreateCoroutine()
	{
		StopCoroutine("CreateIsland");
	}

	/// <summary>
	/// Counts the segments under m_parentObj whose own active flag is set, whatever the state of
	/// their parents.
	/// </summary>
	private int ActiveChildCount()
	{
		int activeCount = 0;
		for (int i = 0; i < m_parentObj.transform.childCount; i++)
		{
			if (m_parentObj.transform.GetChild(i).gameObject.activeSelf)
			{
				activeCount++;
			}
		}
		return activeCount;
	}
}
