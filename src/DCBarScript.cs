/*
 * Scales its GUITexture inset once by the screen-height factor and hides itself m_destroyTime
 * seconds after each enable.
 */
using UnityEngine;

public class DCBarScript : MonoBehaviour
{
	public float m_destroyTime;

	private void Start()
	{
		Rect pixelInset = base.GetComponent<GUITexture>().pixelInset;
		pixelInset.x *= DeviceManager.guiScale();
		pixelInset.y *= DeviceManager.guiScale();
		pixelInset.width *= DeviceManager.guiScale();
		pixelInset.height *= DeviceManager.guiScale();
		base.GetComponent<GUITexture>().pixelInset = pixelInset;
	}

	private void OnEnable()
	{
		// Cancelling first means re-enabling restarts the timer instead of stacking a second hide.
		base.CancelInvoke("Deactivate");
		base.Invoke("Deactivate", this.m_destroyTime);
	}

	private void Deactivate()
	{
		base.gameObject.SetActive(false);
	}
}
