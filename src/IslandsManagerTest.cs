/*
 * Builds a chain of track segments under m_parentObj, each new one placed at the NextPosition
 * child of the previous one. Awake spawns the opening segments: the tutorial pair when the
 * TipsState preference is 1, otherwise one level-1 segment. It also fills a queue of three pending
 * prefab indices, held in m_randomsArray with their source arrays in m_randomsGoArr. Each
 * CreateIsland run takes the queue head, queues a new index from a per-level pool, spawns the
 * segment, then swaps prefabs into its children through InstantiatePrefabs and adds coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IslandsManagerTest : MonoBehaviour
{
    #region Enums
    private enum ECurvedType
    {
        eCurvedLeft,
        eCurvedRight
    }
    #endregion

    #region Public Fields
    /// <summary>
    /// Container for every segment; CreateIsland ranks and renames its children by distance.
    /// </summary>
    public GameObject   m_parentObj;
    /// <summary>
    /// Most recently spawned segment, named Obstacle2 when created.
    /// </summary>
    public GameObject   m_lastCreated;
    /// <summary>
    /// World position and rotation of the last segment's NextPosition child, where the next segment
    /// goes.
    /// </summary>
    public Vector3      m_nextPos;
    public Quaternion   m_nextRot;
    /// <summary>
    /// Each level has a prefab array, a quota (Count) bounding how many segments come from it, and
    /// an index pool (lvlNIndices) drawn without replacement.
    /// </summary>
    public GameObject[] m_level1Obs;
    public int          m_level1Count;
    public List<int>    m_lvl1Indices;
    public GameObject[] m_level2Obs;
    public int          m_level2Count;
    public List<int>    m_lvl2Indices;
    public GameObject[] m_level3Obs;
    public int          m_level3Count;
    public List<int>    m_lvl3Indices;
    public GameObject[] m_level4Obs;
    public int          m_level4Count;
    public List<int>    m_lvl4Indices;
    public GameObject[] m_level5Obs;
    public int          m_level5Count;
    public List<int>    m_lvl5Indices;
    /// <summary>
    /// Caps the tutorial segments spawned by CreateIsland; Awake already counts two of them.
    /// </summary>
    public GameObject[] m_tutorialObs;
    public int          m_tutorialCount;
    #endregion

    #region Private Fields
    private const int m_maxVisibleObjs = 2;
    private GameObject m_movementParent;
    /// <summary>
    /// Toggled between its two values by each CreateIsland call.
    /// </summary>
    private ECurvedType         m_currObjType;
    /// <summary>
    /// Created counters track segments spawned per level in CreateIsland, Added counters track
    /// indices queued per level, and both are compared with that level's Count.
    /// </summary>
    private int m_tutorialCreated;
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
    /// Queue of pending prefab indices, head first; m_randomsGoArr holds, at the same position, the
    /// array each index belongs to. Awake adds three entries, and each CreateIsland run removes one
    /// and, unless the pool or quotas run out, adds one.
    /// </summary>
    private List<int> m_randomsArray;
    private List<GameObject[]> m_randomsGoArr;

    private int[] m_iStartInds = { 62, 61, 60, 50, 49, 48, 47, 27, 28 };
    private int[] m_iEndInds = { 682, 679, 680, 707, 705, 709, 706, 710, 683 };
    #endregion

    #region VR Fields
    /// <summary>
    /// Replacement prefabs, matched by GameObject name against segment children in
    /// InstantiatePrefabs.
    /// </summary>
    public List<GameObject> m_prefabs;
    #endregion

    #region VR Private
    private Dictionary<string, GameObject> m_prefabsDict;
    #endregion

    #region Bonus
    /// <summary>
    /// Two sea-side objects leapfrog forward: CreateIsland moves the one with the smaller local z
    /// to the new segment.
    /// </summary>
    public GameObject[] m_seaSides;
    public GameObject m_coinPrefab;
    #endregion

    /// <summary>
    /// Static, so one value is shared by all instances; reset to true in Awake and at each
    /// CreateIsland run.
    /// </summary>
    public static bool s_allowCreateWind = true;

    #region MonoBehaviour Implementation
    void Awake()
    {
        // Keyed by prefab name; a duplicate name keeps the later prefab in the list.
        m_prefabsDict   = new Dictionary<string, GameObject>(m_prefabs.Count);
        for (int i = 0; i < m_prefabs.Count; ++i)
            m_prefabsDict[m_prefabs[i].name] = m_prefabs[i];
        m_randomsArray  = new List<int>();
        m_randomsGoArr  = new List<GameObject[]>();
        m_tutorialCreated   = 0;
        m_level1Created     = 0;
        m_level1Added       = 0;
        m_level2Created     = 0;
        m_level2Added       = 0;
        m_level3Created     = 0;
        m_level3Added       = 0;
        m_level4Created     = 0;
        m_level4Added       = 0;
        m_level5Created     = 0;
        m_level5Added       = 0;
        // Requires a parent and grandparent; the grandparent is the moving object whose distance
        // ranks segments.
        m_movementParent    = transform.parent.parent.gameObject;
        FollowCurve f = m_movementParent.GetComponent<FollowCurve>();
        s_allowCreateWind   = true;

        m_lvl1Indices   = new List<int>();
        m_lvl2Indices   = new List<int>();
        m_lvl3Indices   = new List<int>();
        m_lvl4Indices   = new List<int>();
        m_lvl5Indices   = new List<int>();

        // Pools start as every index of their array; draws remove indices, so a prefab repeats
        // only after its pool is refilled in CreateIsland.
        for (int i = 0; i < m_level1Obs.Length; ++i)
            m_lvl1Indices.Add(i);

        for (int i = 0; i < m_level2Obs.Length; ++i)
            m_lvl2Indices.Add(i);

        for (int i = 0; i < m_level3Obs.Length; ++i)
            m_lvl3Indices.Add(i);

        for (int i = 0; i < m_level4Obs.Length; ++i)
            m_lvl4Indices.Add(i);

        for (int i = 0; i < m_level5Obs.Length; ++i)
            m_lvl5Indices.Add(i);

        // Defaults to 1, so the tutorial runs unless the preference is 0, which CreateIsland sets
        // once the tutorial quota is spent.
        int tipsOn = PlayerPrefs.GetInt("TipsState", 1);
        if (tipsOn == 1)
        {
            GameManager.s_TutorialPlaying = true;
            var newObj = Instantiate(m_tutorialObs[0], new Vector3(0f, 0f, 250f), Quaternion.identity) as GameObject;
            newObj.transform.parent = m_parentObj.transform;
            newObj.name = "Obstacle1";
            
            // Every segment prefab needs a NextPosition child marking where the following segment
            // starts.
            Transform posChild  = newObj.transform.FindChild("NextPosition");
            m_nextPos           = posChild.position;
            m_nextRot           = posChild.rotation;
            m_seaSides[0].transform.localPosition = new Vector3(0f, 0f, 250f);
            InstantiatePrefabs(newObj);
            m_lastCreated       = Instantiate(m_tutorialObs[1], m_nextPos, Quaternion.identity) as GameObject;
            m_lastCreated.transform.parent = m_parentObj.transform;
            m_lastCreated.transform.localRotation = m_nextRot;
            m_seaSides[1].transform.localPosition = m_nextPos;
            m_lastCreated.name  = "Obstacle2";
            InstantiatePrefabs(m_lastCreated);
            // Only the tutorial path hands FollowCurve the first segment's RoadCurve and enables
            // it here.
            f.m_currentBezier = newObj.transform.FindChild("RoadCurve").GetComponent<BezierCurveManager>();
            f.enabled = true;
            posChild = m_lastCreated.transform.FindChild("NextPosition");
            m_nextPos = posChild.position;
            m_nextRot = posChild.rotation;
            // The tutorial queue holds indices 2, 3 and 4 of m_tutorialObs, following the two
            // segments spawned here.
            m_randomsArray.Add(2);
            m_randomsGoArr.Add(m_tutorialObs);
            m_randomsArray.Add(3);
            m_randomsGoArr.Add(m_tutorialObs);
            m_randomsArray.Add(4);
            m_randomsGoArr.Add(m_tutorialObs);

            // Two tutorial segments already exist, so CreateIsland spawns m_tutorialCount minus 2
            // more.
            m_tutorialCreated   = 2;
            return;
        }
        GameManager.s_TutorialPlaying = false;
        #region Old Code
        // Forces a level-1 quota of at least two.
        if (m_level1Count < 2)
            m_level1Count   = 2;

        // Picks and removes a random pool entry; e.g. pool [0,1,2] with rndIdx 1 spawns element 1
        // and leaves [0,2].
        int rndIdx  = Random.Range(0, m_lvl1Indices.Count);
        var newObj1 = Instantiate(m_level1Obs[m_lvl1Indices[rndIdx]], new Vector3(0f, 0f, 250f), Quaternion.identity) as GameObject;
        m_lvl1Indices.RemoveAt(rndIdx);
        newObj1.transform.parent        = m_parentObj.transform;
        newObj1.transform.localPosition = new Vector3(0f, 0f, 250f);
        newObj1.transform.localRotation = Quaternion.identity;
        m_seaSides[0].transform.localPosition = new Vector3(0f, 0f, 250f);
        newObj1.name                    = "Obstacle1";

        Transform nextPosChild  = newObj1.transform.FindChild("NextPosition");
        m_nextPos           = nextPosChild.position;
        m_nextRot           = nextPosChild.rotation;

        // Coins are added at once here, unlike the delayed coroutine used for later segments.
        InstantiateCoins(newObj1);
        InstantiatePrefabs(newObj1);

        // Queues three distinct level-2 indices; if any of them has "_90" in its name, wind is
        // disabled from the start.
        rndIdx = Random.Range(0, m_lvl2Indices.Count);
        m_randomsArray.Add(m_lvl2Indices[rndIdx]);
        m_lvl2Indices.RemoveAt(rndIdx);
        m_randomsGoArr.Add(m_level2Obs);
        if (m_level2Obs[m_randomsArray[0]].name.Contains("_90"))
            s_allowCreateWind    = false;

        rndIdx = Random.Range(0, m_lvl2Indices.Count);
        m_randomsArray.Add(m_lvl2Indices[rndIdx]);
        m_lvl2Indices.RemoveAt(rndIdx);
        m_randomsGoArr.Add(m_level2Obs);
        if (m_level2Obs[m_randomsArray[1]].name.Contains("_90"))
            s_allowCreateWind   = false;

        rndIdx = Random.Range(0, m_lvl2Indices.Count);
        m_randomsArray.Add(m_lvl2Indices[rndIdx]);
        m_lvl2Indices.RemoveAt(rndIdx);
        m_randomsGoArr.Add(m_level2Obs);
        if (m_level2Obs[m_randomsArray[2]].name.Contains("_90"))
            s_allowCreateWind   = false;
        #endregion
    }
    #endregion
    /// <summary>
    /// For each child of BonucesParent, a child with children of its own gets a coin under each of
    /// them, and a leaf child gets one itself. Each coin copies the coin prefab's local position,
    /// rotation and scale under its new parent. A segment without BonucesParent gets no coins.
    /// </summary>
    private void InstantiateCoins(GameObject obstacle)
    {
        Transform bonusParent = obstacle.transform.FindChild("BonucesParent");
        if (bonusParent == null)
            return;
        for (int i = 0; i < bonusParent.childCount; i++)
        {
            Transform childObj = bonusParent.GetChild(i);
            if (childObj.childCount > 0)
            {
                for (int j = 0; j < childObj.childCount; j++)
                {
                    Transform subChild          = childObj.GetChild(j);
                    GameObject subCoinInst      = GameObject.Instantiate(m_coinPrefab) as GameObject;
                    subCoinInst.transform.parent = subChild;
                    subCoinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
                    subCoinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
                    subCoinInst.transform.localScale    = m_coinPrefab.transform.localScale;
                }
            }
            else
            {
                GameObject coinInst  = GameObject.Instantiate(m_coinPrefab) as GameObject;
                coinInst.transform.parent = childObj;
                coinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
                coinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
                coinInst.transform.localScale    = m_coinPrefab.transform.localScale;
            }
        }
    }

    #region VR Methods
    /// <summary>
    /// Rebuilds the segment's Obstacles child. A new empty Obstacles with the same local transform
    /// receives copies of the old one's children, and any child whose name is a key of
    /// m_prefabsDict is replaced by that prefab. Only direct children and their children are
    /// inspected. Copies take the source's local position, rotation and scale, overriding the
    /// prefab's own. A segment without an Obstacles child is left unchanged.
    /// </summary>
    private void InstantiatePrefabs(GameObject obstacle)
    {
        Transform child     = obstacle.transform.FindChild("Obstacles");
        if (child == null)
            return;
        GameObject obsClone = new GameObject("Obstacles");
        obsClone.transform.parent           = obstacle.transform;
        obsClone.transform.localPosition    = child.localPosition;
        obsClone.transform.localRotation    = child.localRotation;
        obsClone.transform.localScale       = child.localScale;
        // After detaching, the new container is the segment's only Obstacles child; the old one is
        // destroyed at the end.
        child.parent = null;

        for (int j = 0; j < child.childCount; ++j)
        {
            Transform childTrans = child.GetChild(j);
            if (childTrans.childCount > 0)
            {
                // A group is cloned to keep its own components; its copied children are then
                // removed and rebuilt one by one below.
                GameObject newGo    = GameObject.Instantiate(childTrans.gameObject) as GameObject;
                newGo.transform.parent              = obsClone.transform;
                newGo.transform.localPosition       = childTrans.transform.localPosition;
                newGo.transform.localRotation       = childTrans.transform.localRotation;
                newGo.transform.localScale          = childTrans.transform.localScale;
                for (int k = 0; k < childTrans.childCount; k++)
                {
                    // Destroy takes effect after the current frame's update, so GetChild(k) still
                    // reaches each copied child during this loop.
                    GameObject.Destroy(newGo.transform.GetChild(k).gameObject);
                }
                for (int k = 0; k < childTrans.childCount; ++k)
                {
                    Transform cloneChild  = childTrans.GetChild(k);
                    if (m_prefabsDict.ContainsKey(cloneChild.name))
                    {
                        GameObject newGo2       = GameObject.Instantiate(m_prefabsDict[cloneChild.name]) as GameObject;
                        newGo2.transform.parent             = newGo.transform;
                        newGo2.transform.localPosition      = cloneChild.localPosition;
                        newGo2.transform.localRotation      = cloneChild.localRotation;
                        newGo2.transform.localScale         = cloneChild.localScale;
                    }
                    else
                    {
                        GameObject newGo2       = GameObject.Instantiate(cloneChild.gameObject) as GameObject;
                        newGo2.transform.parent = newGo.transform;
                        newGo2.transform.localPosition      = cloneChild.localPosition;
                        newGo2.transform.localRotation      = cloneChild.localRotation;
                        newGo2.transform.localScale         = cloneChild.localScale;
                    }
                }
            }
            else if (!m_prefabsDict.ContainsKey(childTrans.name))
            {
                GameObject newGo    = GameObject.Instantiate(childTrans.gameObject) as GameObject;
                newGo.transform.parent              = obsClone.transform;
                newGo.transform.localPosition       = childTrans.localPosition;
                newGo.transform.localRotation       = childTrans.localRotation;
                newGo.transform.localScale          = childTrans.localScale;
            }
            else
            {
                GameObject newGo    = GameObject.Instantiate(m_prefabsDict[childTrans.name]) as GameObject;
                newGo.transform.parent              = obsClone.transform;
                newGo.transform.localPosition       = childTrans.localPosition;
                newGo.transform.localRotation       = childTrans.localRotation;
                newGo.transform.localScale          = childTrans.localScale;
            }
        }
        // Removes the detached original along with its children.
        GameObject.Destroy(child.gameObject);
    }

    #endregion
    #region Private Methods
    /// <summary>
    /// Places coins the same way as InstantiateCoins but waits 0.1 seconds after each one, so a
    /// segment with five coin spots finishes about 0.5 seconds after it starts.
    /// </summary>
    IEnumerator InstantiateCoinsCoroutine(GameObject obstacle)
    {
        Transform bonPar = obstacle.transform.FindChild("BonucesParent");
        if (bonPar == null)
            yield break;
        for (int i = 0; i < bonPar.childCount; i++)
        {
            Transform child = bonPar.GetChild(i);
            if (child.childCount > 0)
            {
                for (int j = 0; j < child.childCount; j++)
                {
                    Transform subChild          = child.GetChild(j);
                    GameObject subCoinInst      = GameObject.Instantiate(m_coinPrefab) as GameObject;
                    subCoinInst.transform.parent = subChild;
                    subCoinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
                    subCoinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
                    subCoinInst.transform.localScale    = m_coinPrefab.transform.localScale;
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                GameObject coinInst  = GameObject.Instantiate(m_coinPrefab) as GameObject;
                coinInst.transform.parent = child;
                coinInst.transform.localPosition = m_coinPrefab.transform.localPosition;
                coinInst.transform.localRotation = m_coinPrefab.transform.localRotation;
                coinInst.transform.localScale = m_coinPrefab.transform.localScale;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Spawns one segment per run, in this order: choose the source array by the Created quotas,
    /// set wind permission from the queue, pop the queue head, push a new index by the Added
    /// quotas, rename the existing segments, then spawn and place the new one. An early yield break
    /// leaves every later step undone.
    /// </summary>
    public IEnumerator CreateIsland()
    {
        GameObject[] dstArray;
        #region First Obstacle
        int tipsOn = PlayerPrefs.GetInt("TipsState", 1);
        if (tipsOn == 1)
        {
            // Tutorial segments continue until m_tutorialCreated reaches m_tutorialCount.
            if (m_tutorialCreated < m_tutorialCount)
            {
                dstArray    = m_tutorialObs;
                m_tutorialCreated++;
            }
            else
            {
                // With the tutorial finished, tips are switched off in the saved preferences and
                // the routine restarts, running up to its first yield within this call and taking
                // the level branches.
                PlayerPrefs.SetInt("TipsState", 0);
                StartCoroutine("CreateIsland");
                yield break;
            }
        }
        else if (m_level1Created < m_level1Count)
        {
            // Level branches run in order, each supplying its Count of segments before the next
            // starts.
            dstArray            = m_level1Obs;
            m_level1Created++;
        }
        else if (m_level2Created < m_level2Count)
        {
            dstArray            = m_level2Obs;
            m_level2Created++;
        }
        else if (m_level3Created < m_level3Count)
        {
            dstArray            = m_level3Obs;
            m_level3Created++;
        }
        else if (m_level4Created < m_level4Count)
        {
            dstArray            = m_level4Obs;
            m_level4Created++;
        }
        else if (m_level5Created < m_level5Count)
        {
            dstArray            = m_level5Obs;
            m_level5Created++;
        }
        else
        {
            // All quotas are spent, so nothing spawns and the queue is left as it is.
            yield break;
        }
        #endregion
        // Wind is disallowed while any of the up to three queued prefabs, including the one about
        // to spawn, has "_90" in its name.
        s_allowCreateWind = true;
        // Requires a non-empty queue; indexing an empty list throws.
        string rndName = m_randomsGoArr[0][m_randomsArray[0]].name;
        if (rndName.Contains("_90"))
            s_allowCreateWind = false;
        if (m_randomsArray.Count > 1)
        {
            rndName = m_randomsGoArr[1][m_randomsArray[1]].name;
            if (rndName.Contains("_90"))
                s_allowCreateWind = false;
        }
        if (m_randomsArray.Count > 2)
        {
            rndName = m_randomsGoArr[2][m_randomsArray[2]].name;
            if (rndName.Contains("_90"))
                s_allowCreateWind = false;
        }

        // The head index is removed together with its array entry, so both lists stay aligned.
        int rndIdx = m_randomsArray[0];
        m_randomsArray.RemoveAt(0);
        m_randomsGoArr.RemoveAt(0);
        #region Next Obstacle
        GameObject[] nextDstArr             = null;
        List<int> nextDstList               = null;
        // The queue is refilled by the Added counters, which are kept apart from the Created
        // counters that choose the spawned level.
        if (m_level1Added < m_level1Count)
        {
            nextDstArr          = m_level1Obs;
            nextDstList         = m_lvl1Indices;
            m_level1Added++;
        }
        else if (m_level2Added < m_level2Count)
        {
            nextDstArr          = m_level2Obs;
            nextDstList         = m_lvl2Indices;
            m_level2Added++;
        }
        else if (m_level3Added < m_level3Count)
        {
            nextDstArr          = m_level3Obs;
            nextDstList         = m_lvl3Indices;
            m_level3Added++;
        }
        else if (m_level4Added < m_level4Count)
        {
            nextDstArr          = m_level4Obs;
            nextDstList         = m_lvl4Indices;
            m_level4Added++;
        }
        else if (m_level5Added < m_level5Count)
        {
            nextDstArr          = m_level5Obs;
            nextDstList         = m_lvl5Indices;
            m_level5Added++;
        }
        else
        {
            yield break;
        }
        // An empty pool ends the run after the head has already been popped, leaving the queue one
        // entry shorter.
        if (nextDstList == null || nextDstList.Count == 0)
            yield break;
        // Example: pool [3,5] with dstRndIndex 0 queues 3 and leaves [5]; drawing 5 next empties
        // the pool, which then refills with every index of the array.
        int dstRndIndex     = Random.Range(0, nextDstList.Count);
        m_randomsArray.Add(nextDstList[dstRndIndex]);
        nextDstList.RemoveAt(dstRndIndex);
        if (nextDstList.Count == 0)
        {
            for (int i = 0; i < nextDstArr.Length; ++i)
                nextDstList.Add(i);
        }
        m_randomsGoArr.Add(nextDstArr);
        #endregion
        #region Getting Obstacle
        // Flips 0 to 1 and 1 to 0 on each run.
        m_currObjType   = (ECurvedType)(((int)m_currObjType + 1) % 2);
        List<KeyValuePair<int, float>> childsList   = new List<KeyValuePair<int,float>>();
        int childCount  = m_parentObj.transform.childCount;
        // Children named Destroyed are skipped; the rest are ranked by distance to
        // m_movementParent.
        for (int i = 0; i < childCount; ++i)
        {
            if (m_parentObj.transform.GetChild(i).gameObject.name == "Destroyed")
                continue;
            childsList.Add(new KeyValuePair<int, float>(i, Vector3.Distance(m_parentObj.transform.GetChild(i).position, m_movementParent.transform.position)));
        }
        childsList.Sort((firstPair, nextPair) =>
        {
            return firstPair.Value.CompareTo(nextPair.Value);
        }
        );

        // The nearest segment becomes Obstacle1, the next Obstacle2, and so on.
        for (int i = 0; i < childsList.Count; i++)
        {
            m_parentObj.transform.GetChild(childsList[i].Key).name  = "Obstacle" + (i + 1);
        }

        // The queued index may come from a different array than dstArray, so it is wrapped into
        // range; e.g. index 7 with 5 prefabs gives 2.
        rndIdx      %= dstArray.Length;

        // A missing prefab slot ends the run without spawning.
        if (dstArray[rndIdx] == null)
            yield break;
        m_lastCreated           = Instantiate(dstArray[rndIdx], Vector3.zero, Quaternion.identity) as GameObject;
        m_lastCreated.transform.parent        = m_parentObj.transform;
        // The NextPosition world position and rotation are applied as local values under
        // m_parentObj.
        m_lastCreated.transform.localPosition = m_nextPos;
        m_lastCreated.transform.localRotation = m_nextRot;
        m_lastCreated.name      = "Obstacle2";
        m_lastCreated.SetActive(true);
        // Coins appear gradually through the delayed coroutine, started by name with the new
        // segment as its argument.
        StartCoroutine("InstantiateCoinsCoroutine", m_lastCreated);

        // Picks the sea side with the smaller local z, the one further back, and moves it to the
        // new segment.
        int index4Move = m_seaSides[0].transform.localPosition.z < m_seaSides[1].transform.localPosition.z ? 0 : 1;
        m_seaSides[index4Move].transform.localPosition = m_nextPos;
        InstantiatePrefabs(m_lastCreated);
        // Stores the new segment's NextPosition for the next run.
        Transform posChild = m_lastCreated.transform.FindChild("NextPosition");
        m_nextPos       = posChild.position;
        m_nextRot       = posChild.rotation;
        #endregion
        // The routine ends 0.1 seconds after spawning; nothing runs after the wait.
        yield return new WaitForSeconds(0.1f);
    }
    #endregion

    #region Public Methods
    public void StartCreateCoroutine()
    {
        // Starting by name lets StopCreateCoroutine stop it, since stopping by string only affects
        // coroutines that were started by string.
        StartCoroutine("CreateIsland");
    }

    public void StopCreateCoroutine()
    {
        StopCoroutine("CreateIsland");
    }

    /// <summary>
    /// Counts the children of m_parentObj whose own active flag is set, regardless of their
    /// parents' state.
    /// </summary>
    private int ActiveChildCount()
    {
        int actCount    = 0;
        for (int i = 0; i < m_parentObj.transform.childCount; i++)
        {
            if (m_parentObj.transform.GetChild(i).gameObject.activeSelf == true)
                actCount++;
        }
        return actCount;
    }
    #endregion
}
