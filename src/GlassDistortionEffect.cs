/*
 * Plays a short animated glass distortion on the camera image. Enabling starts a 0.04 s timer that
 * steps through m_normalMaps, and each frame blits through the material with the current normal
 * map. After the last map the component disables itself.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/GlassDistortion")]
[ExecuteInEditMode]
public class GlassDistortionEffect : ImageEffectBase	
{
	public Texture m_mainMap;
	public Texture m_normalMap;
	public float m_distortion;

	int m_currIndex;
	public Texture[] m_normalMaps;

	void OnEnable()
	{
		// Cancelling first stops a re-enable from stacking a second timer.
		CancelInvoke("ChangeFrames");

		m_currIndex = 0;
		InvokeRepeating("ChangeFrames", 0.04f, 0.04f);
	}

	void ChangeFrames()
	{
		++m_currIndex;
		// With 3 maps, indices 1 and 2 are shown, then the third tick disables the effect.
		if(m_currIndex >= m_normalMaps.Length )
		{
			m_currIndex = 0;
			CancelInvoke("ChangeFrames");
			enabled = false;
		}
		else
		{
			m_normalMap = m_normalMaps[m_currIndex];
		}
	}

	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetFloat("_BumpAmt", m_distortion);
		material.SetTexture("_MainTex", m_mainMap);
		material.SetTexture("_GrabTexture", source);
		material.SetTexture("_BumpMap", m_normalMap);
        Graphics.Blit(source, destination, material);	
	}
}
