using UnityEngine;

/// <summary>
/// A control point of a curve waypoint; it is a child of its waypoint.
/// </summary>
public class BezierControlPoint : MonoBehaviour, IBezierControlPoint
{
	public BezierControlPointSide m_side;

	public BezierControlPointSide Side
	{
		get { return m_side; }
	}

	public Vector3 CurrentPosition
	{
		get { return transform.position; }
		set { transform.position = value; }
	}
}
