/*
 * Turns the renderer on only while the main camera is within 300 units along z of the object's
 * position minus its bounds depth, and off otherwise; without a Renderer, or on a weak device, the
 * component removes itself in Awake.
 */
using System;
using UnityEngine;

public class FadeInScript : MonoBehaviour
{
	private bool m_objectAppeared;

	private static float s_cullDistance = 300f;

	private void Awake()
	{
		if (DeviceManager.isWeakDevice() || base.GetComponent<Renderer>() == null)
		{
			UnityEngine.Object.Destroy(base.GetComponent<FadeInScript>());
		}
	}

	private void Start()
	{
		this.m_objectAppeared = false;
	}

	private void Update()
	{
		if (Camera.main == null)
		{
			return;
		}
		if (Mathf.Abs(Camera.main.transform.position.z - (base.transform.position.z - base.GetComponent<Renderer>().bounds.size.z)) < FadeInScript.s_cullDistance)
		{
			if (!base.GetComponent<Renderer>().enabled)
			{
				base.GetComponent<Renderer>().enabled = true;
			}
		}
		else if (base.GetComponent<Renderer>().enabled)
		{
			base.GetComponent<Renderer>().enabled = false;
		}
	}
}
