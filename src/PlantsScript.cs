using UnityEngine;

/// <summary>
/// Hides decorative plants on weak devices.
/// </summary>
public class PlantsScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		if( DeviceManager.isWeakDevice() )
		{
			gameObject.SetActive( false );
		}
	}
}
