/*
 * Sets CharacterScript's static dodge flag while a collider tagged CharacterTrigger is inside this
 * trigger, and clears it when that collider leaves.
 */
using UnityEngine;

public class DodgeTriggerScript : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "CharacterTrigger")
		{
			CharacterScript.s_isInDodgeTrigger = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "CharacterTrigger")
		{
			CharacterScript.s_isInDodgeTrigger = false;
		}
	}
}
