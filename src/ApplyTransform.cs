using UnityEngine;

public class ApplyTransform : MonoBehaviour
{
    public Transform m_targetObject;
    public Vector3 m_localOffset;
    public bool m_useLocalTransform;

    // Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // Once the game is over the follower stops tracking and keeps its last pose.
	    if (GameManager.s_GameOver)
            return;

        // The offset is added in world space, not rotated by the target, despite the flag's name.
        transform.position = m_targetObject.position + (m_useLocalTransform ? m_localOffset : Vector3.zero);
        transform.rotation = m_targetObject.rotation;
	}
}
