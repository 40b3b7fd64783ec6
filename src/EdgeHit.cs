/// <summary>
/// The result of splitting an edge.
/// </summary>
public struct EdgeHit {
	public float scalar;
	/// <summary>
	/// splitA and splitB are the two edges this split produces.
	/// </summary>
	public Edge splitA;
	public Edge splitB;
}
