using UnityEngine;

/// <summary>
/// A spot of BonusManager. On "CreateBonus" it puts one of its bonus items here; once per run, while
/// today's daily challenge is not completed, the challenge's next part takes its place.
/// </summary>
public class BonusSpot : MonoBehaviour
{
	public GameObject[] m_bonusPrefabs;
	public GameObject m_dcPartPrefab;

	void CreateBonus()
	{
		GameObject prefab = m_bonusPrefabs[Random.Range(0, m_bonusPrefabs.Length)];
		// DayChanged is 1 from the day after the last completed challenge until the next completion.
		bool isDCPart = !BonusManager.s_dcBonusCreated && PlayerPrefs.GetInt("DayChanged", 0) == 1;
		if (isDCPart)
		{
			prefab = m_dcPartPrefab;
		}
		else if (prefab.tag == "Wind" && !IslandsManager.s_allowCreateWind)
		{
			// No flight while a turn is queued ahead.
			return;
		}

		GameObject bonus = (GameObject)Instantiate(prefab);
		bonus.transform.parent = transform;
		bonus.transform.localPosition = prefab.transform.localPosition;
		bonus.transform.localRotation = prefab.transform.localRotation;
		if (isDCPart)
		{
			BonusManager.s_dcBonusCreated = true;
			bonus.GetComponent<BonusItemScript>().m_dcBonusIndex = PlayerPrefs.GetInt("NextDCIndex", 0);
		}
	}
}
