/*
 * Static helpers; guiScale is screen height over 640, so 960 pixels gives 1.5.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour
{
	public void Awake()
	{
	}

	public static bool isWeakDevice()
	{
		return false;
	}

	public static float guiScale()
	{
		return Screen.height / 640f;
	}
}
