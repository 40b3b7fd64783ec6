using UnityEngine;

/// <summary>
/// A vertex of an Edge.
/// </summary>
public class Point
{
	public Vector3 position;
}
