/*
 * Fades an object in: Start saves the material's _Color, swaps to the transparent shader and sets
 * mid-grey at zero alpha; FixedUpdate then raises alpha until it reaches 1, restores the saved
 * color and switches to the self-illuminated shader.
 */
using UnityEngine;

public class AppearObject : MonoBehaviour
{
	//Члены класса
	Shader m_transShader;
	Shader m_selfIllumShader;
	bool m_finishedAppear;
	Color m_oldColor;
	//END Члены класса
	
	// Use this for initialization
	void Start ()
	{	//Загружаем шейдеры
		m_transShader = Shader.Find (Storage.TransparentShader);
		m_selfIllumShader = Shader.Find (Storage.IlluminShader);
		m_oldColor = GetComponent<Renderer>().material.GetColor("_Color");
		GetComponent<Renderer>().material.shader = m_transShader;
		Color col = GetComponent<Renderer>().material.GetColor("_Color");
		col = new Color (0.5f, 0.5f, 0.5f, 0);
		GetComponent<Renderer>().material.SetColor("_Color", col);		
		m_finishedAppear = false;
	}
	
	void FixedUpdate ()
	{	//Плавно проявляем объект
		if (!m_finishedAppear) {
			Color col = GetComponent<Renderer>().material.GetColor("_Color");
			// Alpha grows 0.8 per second, so the fade takes about 1.25 seconds; at a 0.02 step
			// that is 0.016 per call.
			col.a += Time.fixedDeltaTime * 0.8f;
			if (col.a >= 1) { //Прозрачность достигла 100% - закончили
				col = m_oldColor;
				m_finishedAppear = true;
				GetComponent<Renderer>().material.shader = m_selfIllumShader;
			}
			GetComponent<Renderer>().material.SetColor("_Color", col);
		} //END Плавно проявляем объект
	}
}
