namespace SVGImporter.Document
{
	public enum SVGNodeName
	{
		/// <summary>
		/// Special text "rect" used for being a "Path"
		/// </summary>
		Rect,
		/// <summary>
		/// Special text "line" used for being a "Path"
		/// </summary>
		Line,
		/// <summary>
		/// Special text "circle" used for being a "Path"
		/// </summary>
		Circle,
		/// <summary>
		/// Special text "ellipse" used for being a "Path"
		/// </summary>
		Ellipse,
		/// <summary>
		/// Special text "polyline" used for being a "Path"
		/// </summary>
		PolyLine,
		/// <summary>
		/// Special text "polygon" used for being a "Path"
		/// </summary>
		Polygon,
		/// <summary>
		/// Special text "path" used for being a "Path" 
		/// </summary>
		Path,

		/// <summary>
		/// Members from here on have no summaries. Values continue in order, so SVG is 7.
		/// </summary>
		SVG,
		G,

		LinearGradient,
		RadialGradient,
		ConicalGradient,

		Defs,
		Title,
		Desc,
		Stop,
		Symbol,
		ClipPath,
		Mask,

		Image,
		Use,

		/// <summary>
		/// Style is the last member, with value 21. Append new names after it to keep values.
		/// </summary>
		Style,
	}
}
