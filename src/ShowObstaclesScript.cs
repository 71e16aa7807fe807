/*
 * Turns on the children of the "Obstacles" child one at a time, every half second after a
 * half-second delay. It cancels the repeating call once every child counted at start is active.
 */
using UnityEngine;

public class ShowObstaclesScript : MonoBehaviour
{
	private Transform m_obsParent;

	private int m_childIndex;

	private int m_childCount;

	private void Start()
	{
		m_obsParent = base.transform.FindChild("Obstacles");
		m_childIndex = 0;
		m_childCount = m_obsParent.childCount;
		InvokeRepeating("AppearChild", 0.5f, 0.5f);
	}

	private void AppearChild()
	{
		if (m_childIndex >= m_childCount)
		{
			CancelInvoke();
			return;
		}
		m_obsParent.GetChild(m_childIndex).gameObject.SetActive(true);
		m_childIndex++;
	}
}
