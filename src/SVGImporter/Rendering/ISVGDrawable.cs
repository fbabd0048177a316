namespace SVGImporter.Rendering
{
	using UnityEngine;

	/// <summary>
	/// Drawable element
	/// </summary>
	public interface ISVGDrawable
	{
		/// <summary>
		/// BeforeRender receives the transform list, and Render itself takes no arguments.
		/// </summary>
		void BeforeRender (SVGTransformList transformList);
		void Render ();
	}
}
