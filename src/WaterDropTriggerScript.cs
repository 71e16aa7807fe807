/*
 * Plays the splash when the character's body enters water. During the tutorial it starts a rewind
 * instead. Otherwise it stores the impact point on CharacterScript, plays the drop sound and moves
 * the particle system to that point.
 */
using UnityEngine;

public class WaterDropTriggerScript : MonoBehaviour {

	public CharacterScript m_charScript;
	public ParticleSystem m_waterDropParticle;
	private int m_currChar = 0;

	void Start()
	{
		m_currChar = PlayerPrefs.GetInt("SelectedCharacter", 0);
	}
	
	void OnTriggerEnter(Collider other)
	{
		int chosenIndex = PlayerPrefs.GetInt("SelectedCharacter", 0);
		
		// A drop sound that is still playing blocks repeat splashes, and a kinematic body or a
		// running rewind is ignored.
		if((other.tag == "Character") && (m_charScript.m_rewindStarted == false) && (m_charScript.GetComponent<Rigidbody>().isKinematic == false) &&
			(m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eDropInWater].GetComponent<AudioSource>().isPlaying == false))	
		{
			if(GameManager.s_TutorialPlaying)
			{
				m_charScript.StartRewind ();
				return;
			}
			
			// The impact point is the spot on this collider's bounds nearest the entering object's
			// position.
			Vector3 waterCollidePosition = GetComponent<Collider>().ClosestPointOnBounds(other.transform.position);
			
			m_charScript.m_waterCollidePosition = waterCollidePosition;
			
			Camera.main.GetComponent<SoundsManager>().PlaySound(m_charScript.m_fxSources[(int)CharacterScript.EFXSounds.eDropInWater].GetComponent<AudioSource>(), m_charScript.m_fxSounds[(int)CharacterScript.EFXSounds.eDropInWater]);
			
			m_waterDropParticle.transform.position = waterCollidePosition;
			
			m_waterDropParticle.Play();
		}
	}
	
}
