using UnityEngine;

/// <summary>
/// A curve through its child waypoints, a cubic segment between each two: from a waypoint through
/// its right control point and the next waypoint's left one. Time runs from 0 to SecondsForFullLoop
/// over the whole curve; distances are measured along it from a table of samples.
/// </summary>
public class BezierCurveManager : MonoBehaviour, IBezierCurveManager
{
	public float SecondsForFullLoop = 1.0f;
	public int m_samplesPerSegment = 32;

	float[] m_distances;
	Vector3[] m_sampledPoints;

	public float MaxDistance
	{
		get
		{
			EnsureDistances();
			return m_distances[m_distances.Length - 1];
		}
	}

	IBezierWaypoint GetWaypoint(int i)
	{
		return transform.GetChild(i).GetComponent<BezierWaypoint>();
	}

	public Vector3 GetPositionAtTime(float time)
	{
		int segments = transform.childCount - 1;
		if (segments < 1)
			return segments == 0 ? GetWaypoint(0).CurrentPosition : transform.position;
		float s = Mathf.Clamp01(time / SecondsForFullLoop) * segments;
		int i = Mathf.Min(Mathf.FloorToInt(s), segments - 1);
		float t = s - i;
		IBezierWaypoint from = GetWaypoint(i);
		IBezierWaypoint to = GetWaypoint(i + 1);
		Vector3 p0 = from.CurrentPosition;
		Vector3 p1 = from.RightPoint != null ? from.RightPoint.CurrentPosition : p0;
		Vector3 p3 = to.CurrentPosition;
		Vector3 p2 = to.LeftPoint != null ? to.LeftPoint.CurrentPosition : p3;
		float u = 1.0f - t;
		return u * u * u * p0 + 3.0f * u * u * t * p1 + 3.0f * u * t * t * p2 + t * t * t * p3;
	}

	public Vector3 GetPositionAtDistance(float distance, float time)
	{
		EnsureDistances();
		float target = DistanceAtTime(time) + distance;
		int last = m_distances.Length - 1;
		if (target <= 0.0f)
			return GetPositionAtTime(0.0f);
		if (target >= m_distances[last])
			return GetPositionAtTime(SecondsForFullLoop);
		int lo = 0;
		int hi = last;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (m_distances[mid] <= target)
				lo = mid;
			else
				hi = mid;
		}
		float span = m_distances[hi] - m_distances[lo];
		float f = span > 0.0f ? (target - m_distances[lo]) / span : 0.0f;
		return GetPositionAtTime((lo + f) / last * SecondsForFullLoop);
	}

	float DistanceAtTime(float time)
	{
		int last = m_distances.Length - 1;
		float s = Mathf.Clamp01(time / SecondsForFullLoop) * last;
		int i = Mathf.Min(Mathf.FloorToInt(s), last - 1);
		return Mathf.Lerp(m_distances[i], m_distances[i + 1], s - i);
	}

	/// <summary>
	/// Samples the curve and stores the length along it up to each sample.
	/// </summary>
	public void CalculateDistances()
	{
		int count = Mathf.Max(1, transform.childCount - 1) * m_samplesPerSegment + 1;
		m_distances = new float[count];
		m_sampledPoints = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			m_sampledPoints[i] = GetPositionAtTime((float)i / (count - 1) * SecondsForFullLoop);
			m_distances[i] = i == 0 ? 0.0f : m_distances[i - 1] + Vector3.Distance(m_sampledPoints[i - 1], m_sampledPoints[i]);
		}
	}

	// The table is measured again when a waypoint or control point has moved since.
	void EnsureDistances()
	{
		if (m_distances == null || m_sampledPoints[0] != GetPositionAtTime(0.0f)
			|| m_sampledPoints[m_sampledPoints.Length / 2] != GetPositionAtTime(0.5f * SecondsForFullLoop)
			|| m_sampledPoints[m_sampledPoints.Length - 1] != GetPositionAtTime(SecondsForFullLoop))
			CalculateDistances();
	}
}
