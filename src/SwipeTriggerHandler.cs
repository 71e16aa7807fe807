/*
 * Arms a pending turn when the character crosses this trigger. It copies the turn side and the
 * control point's local position into CharacterScript statics and sets s_isInSwipeTrigger, which
 * makes later triggers skip this while it stays set.
 */
using UnityEngine;

public class SwipeTriggerHandler : MonoBehaviour {
	
	public bool m_checkDirection = false;
	
	public CharacterScript.MoveDirection m_dstDirection;
	public enum Orientation
	{
		eRight = 1,
		eLeft = 2,
	}
	
	public Orientation m_orientation = Orientation.eLeft;
	
	private static CharacterScript s_charScript = null;
	
	public Transform m_controlPoint;
	
	// Use this for initialization
	void Start () 
	{
		if(s_charScript == null)
			s_charScript = GameObject.Find("Character").GetComponent<CharacterScript>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (s_charScript.m_headStartActive == true) return;
		
		// This branch runs before the tag check, so any collider entering during air mode brings
		// the character down and hides the parent of the third bonus HUD entry.
		if (s_charScript.m_isAirMode == true) {
			
			s_charScript.GoDownFromAir ();
			
			s_charScript.m_bonusHud [2].transform.parent.gameObject.SetActive (false);
			
			return;
		}

		if(	(CharacterScript.s_isInSwipeTrigger == false) && 
			(other.tag == "CharacterTrigger"))
		{
			// With m_checkDirection on, no turn is armed if the character already moves in
			// m_dstDirection.
			if(m_checkDirection && (CharacterScript.s_currMoveDir == ((int)m_dstDirection)))
				return;
			
			CharacterScript.s_currTurnDir = m_orientation;
			CharacterScript.s_turnCurvePosition = m_controlPoint.localPosition;
			CharacterScript.s_isInSwipeTrigger = true;
		}
		
	}
}
