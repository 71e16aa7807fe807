/*
 * Describes a waypoint with left and right control points and a read-only position.
 */
using UnityEngine;

public interface IBezierWaypoint
{
    IBezierControlPoint LeftPoint { get; }
    IBezierControlPoint RightPoint { get; }
    Vector3 CurrentPosition { get; }
}
