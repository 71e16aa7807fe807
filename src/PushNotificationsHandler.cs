using UnityEngine;

/// <summary>
/// Has no behaviour; present only as a component.
/// </summary>
public class PushNotificationsHandler : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
