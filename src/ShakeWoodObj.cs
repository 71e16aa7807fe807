/*
 * Starts the chosen shake clip at a random point within its length, so copies placed together
 * begin out of phase.
 */
using UnityEngine;

public class ShakeWoodObj : MonoBehaviour
{
	public bool m_isMenuAnimation;

	private void Start()
	{
		string clipName = ((!m_isMenuAnimation) ? "ShakeWoodObj" : "ShakeWoodObjMenu");
		GetComponent<Animation>()[clipName].time = Random.Range(0f, GetComponent<Animation>()[clipName].length);
		GetComponent<Animation>().Play(clipName);
	}
}
