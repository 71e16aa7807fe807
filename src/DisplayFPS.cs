/*
 * Shows an average frame rate on its GUIText, refreshed every m_updateInterval seconds, coloured
 * red below 10, yellow below 30 and green otherwise.
 */
using UnityEngine;

public class DisplayFPS : MonoBehaviour
{
	public float m_updateInterval = 0.5f;

	private float m_accum;

	private int m_frames;

	private float m_timeleft;

	private void Start()
	{
		if (!base.GetComponent<GUIText>())
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			base.enabled = false;
			return;
		}
		this.m_timeleft = this.m_updateInterval;
	}

	private void Update()
	{
		this.m_timeleft -= Time.deltaTime;
		// Sums each frame's own rate, scaled by timeScale, so the shown figure is a mean of
		// per-frame rates; a zero deltaTime adds nothing and also leaves the countdown unchanged,
		// so the display freezes while time is stopped.
		this.m_accum += (Time.deltaTime > 0f) ? (Time.timeScale / Time.deltaTime) : 0f;
		this.m_frames++;
		if (this.m_timeleft <= 0.0)
		{
			float fps = this.m_accum / this.m_frames;
			base.GetComponent<GUIText>().text = string.Format("{0:F2} FPS", fps);
			if (fps < 10f)
			{
				base.GetComponent<GUIText>().material.color = Color.red;
			}
			else if (fps < 30f)
			{
				base.GetComponent<GUIText>().material.color = Color.yellow;
			}
			else
			{
				base.GetComponent<GUIText>().material.color = Color.green;
			}
			this.m_timeleft = this.m_updateInterval;
			this.m_accum = 0f;
			this.m_frames = 0;
		}
	}
}
