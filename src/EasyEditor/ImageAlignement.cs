namespace EasyEditor
{
	/// <summary>
	/// Distinct from IxlaZo.EasyEditor.ImageAlignement, so values need an explicit cast
	/// between them.
	/// </summary>
	public enum ImageAlignement
	{
		Left,
		Center,
		Right
	}
}
