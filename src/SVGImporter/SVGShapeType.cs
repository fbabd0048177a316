namespace SVGImporter
{
	using System.IO;

	using Rendering;
	using Document;
	using TriangleNet.Geometry;

	/// <summary>
	/// Shape, Path, Stroke
	/// </summary>
	public enum SVGShapeType {
		/// <summary>
		/// NONE is zero, so a default shape type is NONE.
		/// </summary>
		NONE,
		FILL,
		STROKE,
		ANTIALIASING
	}
}
