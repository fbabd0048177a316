namespace SVGImporter.TriangleNet.Geometry
{
	using SVGImporter.TriangleNet.Data;

	/// <summary>
	/// Interface definition of a mesh segment.
	/// </summary>
	public interface ISegment
	{
		/// <summary>
		/// Gets vertex ID 0.
		/// </summary>
		int P0 { get; }

		/// <summary>
		/// Gets vertex ID 1.
		/// </summary>
		int P1 { get; }

		/// <summary>
		/// Gets the boundary marker.
		/// </summary>
		/// <value></value>
		int Boundary { get; }

		/// <summary>
		/// Gets segment vertex by index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		Vertex GetVertex(int index);

		/// <summary>
		/// Indexed like GetVertex. The valid index range is set by the implementation.
		/// </summary>
		ITriangle GetTriangle(int index);
	}
}
