/*
 * Triangulation enums: internal results for direction finding, vertex insertion and point
 * location, plus public choices of node numbering, algorithm and vertex kind.
 */
namespace SVGImporter.TriangleNet
{
	internal enum FindDirectionResult
	{
		Within,
		Leftcollinear,
		Rightcollinear
	}

	internal enum InsertVertexResult
	{
		Successful,
		Encroaching,
		Violating,
		Duplicate
	}

	internal enum LocateResult
	{
		InTriangle,
		OnEdge,
		OnVertex,
		Outside
	}

	public enum NodeNumbering
	{
		None,
		Linear,
		CuthillMcKee
	}

	public enum TriangulationAlgorithm
	{
		Dwyer,
		Incremental,
		SweepLine
	}

	public enum VertexType
	{
		InputVertex,
		SegmentVertex,
		FreeVertex,
		DeadVertex,
		UndeadVertex
	}
}
