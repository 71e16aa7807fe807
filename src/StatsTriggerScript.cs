/*
 * Turns the character passing through tagged level spots into stats entries. The trigger's own tag
 * picks which StatsManager action is registered. All instances share one CharacterScript, found by
 * name in the first Awake that runs.
 */
using UnityEngine;

public class StatsTriggerScript : MonoBehaviour {
	
	private static CharacterScript s_charScript = null;
	
	void Awake()
	{
		if(s_charScript == null)
			s_charScript = GameObject.Find("Character").GetComponent<CharacterScript>();
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	
	void OnTriggerEnter(Collider other)
	{
		// Only the character's trigger collider counts, and nothing is registered while a rewind
		// runs.
		if((other.tag == "CharacterTrigger") && (s_charScript.m_rewindStarted == false))
		{
			// A tag outside this list registers nothing.
			if(gameObject.tag == "StoneHole")
			{
				s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eSlideUnderStone);
			}
			else if(gameObject.tag == "BridgeHole")
			{
				s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eSlideUnderBridge);
			}
			else if(gameObject.tag == "BetweenPalms")
			{
				s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eJumpBetweenPalms);
			}
			else if(gameObject.tag == "OverBridge")
			{
				s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eJumpOverBridge);
			}
			else if(gameObject.tag == "OverBoat")
			{
				s_charScript.m_statsManager.RegisterAction(StatsManager.EStatsAction.eJumpOverBoat);
			}
		}
	}

}
