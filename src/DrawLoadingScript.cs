/*
 * Draws its texture over the whole screen in every GUI pass, scaled to cover the screen and
 * cropped.
 */
using UnityEngine;

public class DrawLoadingScript : MonoBehaviour
{
	public Texture m_loadingTexture;

	private void OnGUI()
	{
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), this.m_loadingTexture, ScaleMode.ScaleAndCrop);
	}
}
