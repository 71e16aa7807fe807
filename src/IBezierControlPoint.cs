/*
 * Describes a Bezier control point by its side and its settable position.
 */
using UnityEngine;

public interface IBezierControlPoint
{
    BezierControlPointSide Side { get; }
    Vector3 CurrentPosition { get; set; }
}

public enum BezierControlPointSide
{
    None,
    Left,
    Right
}
