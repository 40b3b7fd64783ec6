using UnityEngine;

/// <summary>
/// An interface for objects we can slice.
/// </summary>
public interface ISliceable {
	/// <summary>
	/// Slice the specified plane.
	/// </summary>
	/// <param name="positionInWorldSpace">Position in world space.</param>
	/// <param name="normalInWorldSpace">Normal in world space.</param>
	GameObject[] Slice(Vector3 positionInWorldSpace, Vector3 normalInWorldSpace);
}
