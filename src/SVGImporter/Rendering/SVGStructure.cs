using System;

namespace SVGImporter.Rendering
{
	/// <summary>
	/// Spread defines how to specify repeat behavior.
	/// </summary>
	public enum SVGSpreadMethod : ushort {
		/// <summary>
		/// Unknown.
		/// </summary>
		Unknown,
		/// <summary>
		/// No repeat.
		/// </summary>
		Pad,
		/// <summary>
		/// Alternating reflect.
		/// </summary>
		Reflect,
		/// <summary>
		/// Alternating repeat.
		/// </summary>
		Repeat
	}

	/// <summary>
	/// Units define how to specify gradientes.
	/// </summary>
	public enum SVGGradientUnit : ushort {
		/// <summary>
		/// User space.
		/// </summary>
		UserSpaceOnUse,
		/// <summary>
		/// Object bounding box.
		/// </summary>
		ObjectBoundingBox
	}

	/// <summary>
	/// GetPath and GetClipPath return nested lists: an outer list of Vector2 point lists.
	/// </summary>
	public interface ISVGElement
	{
		System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector2>> GetPath();

		System.Collections.Generic.List<System.Collections.Generic.List<UnityEngine.Vector2>> GetClipPath();

		SVGImporter.Document.AttributeList attrList { get; }

		SVGPaintable paintable { get; }

		/// <summary>
		/// Get-only, so implementers expose the matrix and callers cannot replace it.
		/// </summary>
		SVGMatrix transformMatrix
		{
			get;
		}
	}

	/// <summary>
	/// NonZero is zero here, but in WindingRule EvenOdd is zero, so convert by name, not number.
	/// </summary>
	public enum SVGFillRule {
		/// <summary>
		/// A line drawn from any point in the interior to infinity crosses lines in the path a nonzero difference of the number of left-to-right minus right-to-left crossings.
		/// </summary>
		NonZero,
		/// <summary>
		/// A line drawn from any point in the interior to infinity crosses set of lines an odd number of times.
		/// </summary>
		EvenOdd
	}

	/// <summary>
	/// Same members and order as SVGGradientUnit, but int-backed rather than ushort.
	/// </summary>
	public enum SVGClipPathUnits {
		UserSpaceOnUse,
		ObjectBoundingBox
	}
}

namespace SVGImporter
{
	public interface ISVGShape
	{
		SVGPath[] shape { get; }
	}
}
