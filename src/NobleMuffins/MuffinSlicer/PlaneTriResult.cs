namespace NobleMuffins.MuffinSlicer {
	/// <summary>
	/// An enum describing the results of attempting to slice a
	/// triangle against a plane.
	/// </summary>
	public enum PlaneTriResult {
		PTR_FRONT,
		PTR_BACK,
		/// <summary>
		/// PTR_SPLIT means the triangle lies on both sides of the plane.
		/// </summary>
		PTR_SPLIT
	}
}
