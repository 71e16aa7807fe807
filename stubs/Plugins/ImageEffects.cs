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
				m_material = new Material(shader);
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
public class MotionBlur : ImageEffectBase { }
