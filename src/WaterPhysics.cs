/*
 * Asks the character to enable its water particles when its trigger collider hits this water,
 * unless a rewind is running; the character is found by name on every enable.
 */
using UnityEngine;

public class WaterPhysics : MonoBehaviour {
		
	private GameObject m_characterObj = null;
	
	void OnEnable()
	{
		m_characterObj = GameObject.Find("Character");	
	}
	
	
	void Update () 
	{
	
	}
	
	void OnCollisionEnter(Collision other)
	{
		if(other.gameObject.tag == "CharacterTrigger")
		{
			if(m_characterObj.GetComponent<CharacterScript>().m_rewindStarted == false)
				m_characterObj.SendMessage("EnableWaterParticle");
		}
	}
}
