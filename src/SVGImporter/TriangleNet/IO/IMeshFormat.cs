namespace SVGImporter.TriangleNet.IO
{
	using SVGImporter.TriangleNet.Geometry;

	#region IMeshFormat interface

	/// <summary>
	/// Base interface for mesh file formats.
	/// </summary>
	public interface IMeshFormat
	{
		/// <summary>
		/// Import and Write both take a file name string.
		/// </summary>
		Mesh Import(string filename);

		void Write(Mesh mesh, string filename);
	}

	#endregion
}
