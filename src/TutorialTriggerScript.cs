/*
 * Shows tutorial prompts as the character reaches trigger points. Start may swap the avoid prompt
 * for the tilt prompt and disable the sibling swipe triggers. Entering then activates the matching
 * animator child.
 */
using UnityEngine;

public class TutorialTriggerScript : MonoBehaviour {

	public TutorialTriggerScript.ETutorialType m_tutorialType;
	
	public enum ETutorialType
	{
		eSwipeDown = 0,
		eSwipeFingerDown = 1,
		eSwipeFingerLeft = 2,
		eSwipeFingerRight = 3,
		eSwipeFingerUp = 4,
		eSwipeLRAvoid = 5,
		eSwipeLRTurn = 6,
		eSwipeUp = 7,
		eSwipeTilt = 8,
		eTutorialFinished = 9,
		eRewindHint = 10,
	}
	
	private static CharacterScript s_charScript = null;
		
	void Start()
	{
		if(s_charScript == null)
			s_charScript = GameObject.Find("Character").GetComponent<CharacterScript>();

		// The swap happens only when the saved input mode is 0; a missing key reads as 1 and keeps
		// the swipe prompt.
		if((m_tutorialType == ETutorialType.eSwipeLRAvoid) && (PlayerPrefs.GetInt(Storage.InputModePrefName, 1) == 0))
		{
			m_tutorialType = ETutorialType.eSwipeTilt;
			transform.parent.FindChild("SwipeTriggers").gameObject.SetActive(false);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if((other.tag == "CharacterTrigger") && (s_charScript.m_rewindStarted == false))
		{
			Transform tutorialAnimatorsTransfrom = GameObject.Find("TutorialAnimators").transform;
			
			// The enum value is used as a child index, so the children of TutorialAnimators must
			// follow the enum order; for example, eSwipeTilt (8) activates the ninth child.
			tutorialAnimatorsTransfrom.GetChild((int)m_tutorialType).gameObject.SetActive(true);

			// Only the rewind hint and finish triggers destroy themselves, and only the finish
			// trigger clears the tutorial flag.
			if(m_tutorialType == ETutorialType.eRewindHint)
				Destroy(gameObject);
			else if(m_tutorialType == ETutorialType.eTutorialFinished)
			{
				GameManager.s_TutorialPlaying = false;
				Destroy(gameObject);
			}
				
		}
	}
}
