// Stand-in for SVG Importer's SVGAsset: an imported vector graphic. Art is not shipped here, so an
// asset is a blank placeholder: empty bounds unless the host or a test sets them.
using UnityEngine;

namespace SVGImporter
{
    public class SVGAsset : ScriptableObject
    {
        /// <summary>The graphic's local bounds.</summary>
        public Bounds bounds { get; set; }

        /// <summary>The pivot as a fraction of the bounds (0,0 bottom left, 1,1 top right).</summary>
        public Vector2 pivotPoint { get; set; } = new Vector2(0.5f, 0.5f);
    }
}
