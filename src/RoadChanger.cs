/*
 * Sways the curve's first control point along x at 2 units per second, between the two bounds.
 */
using UnityEngine;

public class RoadChanger : MonoBehaviour 
{
	const float c_minPos = -90.0f;
	const float c_maxPos = 90.0f;
	BezierCurveManager m_curveManager;
	float m_changeOffset;
	// Use this for initialization
	void Start () 
	{
		m_curveManager = GetComponent<BezierCurveManager>();
		m_changeOffset = -2.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 pos = m_curveManager.transform.GetChild(0).position;
		pos.x += m_changeOffset * Time.deltaTime;
		// Past either bound the direction flips and x snaps to that bound, so -90.03 becomes -90.
		if( pos.x < c_minPos || pos.x > c_maxPos )
		{
			m_changeOffset *= -1.0f;
			pos.x = pos.x < 0.0f ? c_minPos : c_maxPos;  
		}
		m_curveManager.transform.GetChild(0).position = pos;
	}
}
