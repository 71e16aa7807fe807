using UnityEngine;

public class BoatStatsScript : MonoBehaviour {

//Члены класса

	static CharacterScript s_charScript;
//END Члены класса
	
	void Awake()
	{
		//Входим в статику
		if (s_charScript == null){
			// The character lookup is cached in a static field, so only the first instance pays
			// for the scene search.
			s_charScript = GameObject.Find ("Character").GetComponent<CharacterScript>();
		}
		//END Входим в статику
	}
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Both collision handlers check the tag but currently do nothing on a match.
	/// </summary>
	void OnCollisionEnter (Collision other)
	{
		if (other.gameObject.tag == "CharacterTrigger") {
		}
	}
	
	void OnCollisionExit ( Collision other )
	{
		if (other.gameObject.tag == "CharacterTrigger") {
		}
	}	
}
