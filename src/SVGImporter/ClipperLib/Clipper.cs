/*
 * Options for polygon clipping: the operation, subject or clip role, fill rule, offset joins and
 * path ends, plus an internal edge direction.
 */
namespace SVGImporter.ClipperLib
{
	public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };
	public enum PolyType { ptSubject, ptClip };
	public enum PolyFillType { pftEvenOdd, pftNonZero, pftPositive, pftNegative };
	public enum JoinType { jtSquare, jtRound, jtMiter };
	public enum EndType { etClosedPolygon, etClosedLine, etOpenButt, etOpenSquare, etOpenRound };

	//used internally ...
	internal enum Direction { dRightToLeft, dLeftToRight };
}
