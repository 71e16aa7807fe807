using UnityEngine;

/// <summary>
/// Copies the target's local x each frame without smoothing; both should share a parent space.
/// </summary>
public class FollowXAxis : MonoBehaviour 
{
	public Transform m_targetObj;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 currPos = transform.localPosition;
		currPos.x = m_targetObj.localPosition.x;
		transform.localPosition = currPos;
	}
}
