/*
 * Each instance eases its world y toward the y of the scene object named CoinsPos, which is found
 * once and shared through a static field; with a factor of deltaTime times 4, a 60 fps frame
 * closes about 7% of the gap.
 */
using UnityEngine;

public class CoinsTransporter : MonoBehaviour
{
	private const float m_followLerpTime = 4f;

	private static Transform s_movementParent = null;

	private void Awake()
	{
		if (CoinsTransporter.s_movementParent == null)
		{
			CoinsTransporter.s_movementParent = GameObject.Find("CoinsPos").transform;
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
		Vector3 position = base.transform.position;
		position.y = Mathf.Lerp(position.y, CoinsTransporter.s_movementParent.position.y, Time.deltaTime * CoinsTransporter.m_followLerpTime);
		base.transform.position = position;
	}
}
