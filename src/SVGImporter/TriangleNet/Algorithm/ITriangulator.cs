namespace SVGImporter.TriangleNet.Algorithm
{
	using SVGImporter.TriangleNet.Data;
	using SVGImporter.TriangleNet.Geometry;
	using SVGImporter.TriangleNet.Topology;

	/// <summary>
	/// Defines the interface for triangulation algorithm classes.
	/// </summary>
	public interface ITriangulator
	{
		/// <summary>
		/// Returns an int whose meaning the implementing algorithm defines.
		/// </summary>
		int Triangulate(Mesh mesh);
	}
}
