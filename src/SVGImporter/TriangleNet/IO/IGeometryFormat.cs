namespace SVGImporter.TriangleNet.IO
{
	using System.Linq;
	using SVGImporter.TriangleNet.Geometry;

	#region IGeometryFormat interface

	/// <summary>
	/// Interface for input geometry file formats.
	/// </summary>
	public interface IGeometryFormat
	{
		/// <summary>
		/// Reads input geometry from given file.
		/// </summary>
		InputGeometry Read(string filename);
	}

	#endregion
}
