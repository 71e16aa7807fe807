/*
 * Scrolls the renderer material's main texture sideways by m_speed texture units per second,
 * advanced in fixed-update steps.
 */
using UnityEngine;

public class CloudAnimatorScript : MonoBehaviour
{
	public float m_speed = 1f;

	private void Start()
	{
	}

	private void FixedUpdate()
	{
		Vector2 mainTextureOffset = base.GetComponent<Renderer>().material.mainTextureOffset;
		mainTextureOffset.x += Time.fixedDeltaTime * this.m_speed;
		base.GetComponent<Renderer>().material.mainTextureOffset = mainTextureOffset;
	}
}
