using UnityEngine;

/// <summary>
/// A curve waypoint; its left and right control points are its child BezierControlPoints.
/// </summary>
public class BezierWaypoint : MonoBehaviour, IBezierWaypoint
{
	public IBezierControlPoint LeftPoint
	{
		get { return FindPoint(BezierControlPointSide.Left); }
	}

	public IBezierControlPoint RightPoint
	{
		get { return FindPoint(BezierControlPointSide.Right); }
	}

	public Vector3 CurrentPosition
	{
		get { return transform.position; }
	}

	IBezierControlPoint FindPoint(BezierControlPointSide side)
	{
		foreach (BezierControlPoint point in GetComponentsInChildren<BezierControlPoint>(true))
		{
			if (point.Side == side)
				return point;
		}
		return null;
	}
}
