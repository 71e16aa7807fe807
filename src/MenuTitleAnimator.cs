/*
 * Replays this object's animation every m_playDelay seconds, starting after one delay.
 */
using UnityEngine;

public class MenuTitleAnimator : MonoBehaviour 
{
	public float m_playDelay;
	// Use this for initialization
	void Start () 
	{
		InvokeRepeating("playAnim", m_playDelay, m_playDelay);
	}
	
	void playAnim()
	{
		GetComponent<Animation>().Play();
	}
}
