/*
 * Tessellation options: the winding rule that marks inside, the output shape produced, and contour
 * orientation.
 */
namespace SVGImporter.LibTessDotNet
{
	public enum WindingRule
	{
		EvenOdd,
		NonZero,
		Positive,
		Negative,
		AbsGeqTwo
	}

	public enum ElementType
	{
		Polygons,
		ConnectedPolygons,
		BoundaryContours
	}

	public enum ContourOrientation
	{
		Original,
		Clockwise,
		CounterClockwise
	}
}
