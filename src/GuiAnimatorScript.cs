/*
 * Plays a flipbook on a GUITexture whenever its object is enabled, showing the next texture every
 * 0.05 seconds, then holds the last frame for m_stickDelay seconds and deactivates the object.
 * Start scales the pixel inset once by the device GUI scale.
 */
using UnityEngine;

public class GuiAnimatorScript : MonoBehaviour {


	public Texture2D[] m_texturesToAnimate;
	private int m_frameIndex;
	public float m_stickDelay = 2.0f;

	// Use this for initialization
	void Start () {
		Rect initialPos = GetComponent<GUITexture>().pixelInset;
		initialPos.x *= DeviceManager.guiScale();
		initialPos.y *= DeviceManager.guiScale();
		initialPos.width *= DeviceManager.guiScale();
		initialPos.height *= DeviceManager.guiScale();
		GetComponent<GUITexture>().pixelInset = initialPos;
	}

	void OnEnable()
	{
		// Drops a pending deactivation so re-enabling during the hold restarts from the first
		// frame.
		CancelInvoke("Deactivate");
		m_frameIndex = 0;
		GetComponent<GUITexture>().texture = m_texturesToAnimate[0];
		InvokeRepeating("ProcessUpdate", 0.05f, 0.05f);
	}

	void ProcessUpdate()
	{
		m_frameIndex++;
		if(m_frameIndex >= m_texturesToAnimate.Length)
		{
			CancelInvoke("ProcessUpdate");
			Invoke("Deactivate", m_stickDelay);
			return;
		}
		GetComponent<GUITexture>().texture =	m_texturesToAnimate[m_frameIndex];
	}

	void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
}
