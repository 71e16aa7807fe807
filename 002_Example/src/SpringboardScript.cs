using UnityEngine;

public class SpringboardScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void OnCollisionEnter(Collision other)
	{
		// Only the character's trigger object receives the message.
		if (other.gameObject.tag == "CharacterTrigger")
		{
			other.gameObject.SendMessage("DisableWaterParticle");
		}
	}
}
