using UnityEngine;

public class SpringboardScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void OnCollisionEnter(Collision other)
	{
		// The character's trigger object hands the message to the character above it.
		if (other.gameObject.tag == "CharacterTrigger")
		{
			other.transform.parent.SendMessage("DisableWaterParticle");
		}
	}
}
