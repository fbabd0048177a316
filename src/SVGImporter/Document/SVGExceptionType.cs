namespace SVGImporter.Document
{
	/// <summary>
	/// SVG exception type.
	/// </summary>
	public enum SVGExceptionType
	{
		/// <summary>
		/// The data/value has different type.
		/// </summary>
		WrongType,
		/// <summary>
		/// The data/value is not valid (for example varying beetween min and max.
		/// </summary>
		InvalidValue,

		/// <summary>
		/// Not an invertable matrix.
		/// </summary>
		MatrixNotInvertable,
	}
}
