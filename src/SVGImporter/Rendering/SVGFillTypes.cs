/*
 * Byte-sized enums for fill blending, fill kind and gradient shape, so each value takes one byte.
 */
namespace SVGImporter.Rendering
{
	public enum FILL_BLEND : byte {
		OPAQUE,
		ALPHA_BLENDED,
		ADDITIVE,
		MULTIPLY
	}

	public enum FILL_TYPE : byte {
		SOLID,
		GRADIENT,
		TEXTURE
	}

	public enum GRADIENT_TYPE : byte {
		LINEAR,
		RADIAL,
		CONICAL
	}
}
