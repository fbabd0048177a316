/*
 * Output formats for an imported SVG asset, including a uGUI variant.
 */
namespace SVGImporter
{
	public enum SVGAssetFormat
	{
		Opaque,
		Transparent,
		uGUI,		
	}
}
