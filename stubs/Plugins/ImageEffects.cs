// Stand-in for the Unity standard-asset image effects (ImageEffectBase, MotionBlur): a camera
// effect with a shader and a material made from it; nothing is rendered here.
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]
public class ImageEffectBase : MonoBehaviour
{
	public Shader shader;
	Material m_material;

	/// <summary>The effect turns itself off without a usable shader.</summary>
	protected virtual void Start()
	{
		if (shader == null || !shader.isSupported)
		{
			Debug.Log("ImageEffect " + GetType().Name + ": no supported shader, disabled");
			enabled = false;
		}
	}

	protected Material material
	{
		get
		{
			if (m_material == null)
				m_material = new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
			return m_material;
		}
	}

	protected virtual void OnDisable()
	{
		if (m_material != null) DestroyImmediate(m_material);
		m_material = null;
	}
}

[AddComponentMenu("Image Effects/Motion Blur")]
public class MotionBlur : ImageEffectBase
{
	public float blurAmount = 0.8f;
	public bool extraBlur = false;
	RenderTexture m_accumulation;

	protected override void OnDisable()
	{
		base.OnDisable();
		m_accumulation = null;
	}

	/// <summary>Blends each frame into an accumulation texture kept between frames.</summary>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if (m_accumulation == null || m_accumulation.width != source.width || m_accumulation.height != source.height)
		{
			m_accumulation = new RenderTexture(source.width, source.height, 0);
			Graphics.Blit(source, m_accumulation);
		}
		if (extraBlur)
		{
			RenderTexture small = RenderTexture.GetTemporary(source.width / 4, source.height / 4);
			Graphics.Blit(m_accumulation, small);
			Graphics.Blit(small, m_accumulation);
			RenderTexture.ReleaseTemporary(small);
		}
		blurAmount = Mathf.Clamp(blurAmount, 0f, 0.92f);
		material.SetTexture("_MainTex", m_accumulation);
		material.SetFloat("_AccumOrig", 1f - blurAmount);
		Graphics.Blit(source, m_accumulation, material);
		Graphics.Blit(m_accumulation, destination);
	}
}
