using UnityEngine;

/// <summary>
/// Eases this object's height toward the target each frame, leaving x and z unchanged.
/// </summary>
public class FollowPoint : MonoBehaviour 
{
	private const float m_followLerpTime = 4f;
	public Transform m_targetObj;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 currPos = transform.position;
		currPos.y = Mathf.Lerp(currPos.y, m_targetObj.position.y, Time.deltaTime * m_followLerpTime);
		transform.position = currPos;
	}
}
