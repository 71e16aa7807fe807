/*
 * Plays a flipbook on a shared material: every 0.05 s, about 20 frames per second, the next
 * texture of m_targetTextures goes onto m_targetMaterial, wrapping to the first after the last;
 * OnDestroy stops the cycle and puts frame 0 back.
 */
using UnityEngine;

public class CoinAnimatorScript : MonoBehaviour
{
	public Material m_targetMaterial;

	public Texture[] m_targetTextures;

	private int m_currentIndex;

	private void Start()
	{
		base.CancelInvoke("UpdateTextures");
		this.m_currentIndex = 0;
		base.InvokeRepeating("UpdateTextures", 0.05f, 0.05f);
	}

	private void OnDestroy()
	{
		base.CancelInvoke("UpdateTextures");
		this.m_currentIndex = 0;
		this.m_targetMaterial.mainTexture = this.m_targetTextures[this.m_currentIndex];
	}

	private void UpdateTextures()
	{
		this.m_currentIndex++;
		if (this.m_currentIndex >= this.m_targetTextures.Length)
		{
			this.m_currentIndex = 0;
		}
		this.m_targetMaterial.mainTexture = this.m_targetTextures[this.m_currentIndex];
	}
}
