using UnityEngine;

/// <summary>
/// Represents an abstract triangulator object
/// </summary>
public interface ITriangulator {
	/// <summary>
	/// Fill the specified cut reults with triangles and edges.
	/// </summary>
	/// <param name="newEdges">New edges.</param>
	/// <param name="newTriangles">New triangles.</param>
	/// <param name="newTriangleEdges">New triangle edges.</param>
	void Fill(
		out int[] newEdges,
		out int[] newTriangles,
		out int[] newTriangleEdges
	);
}
