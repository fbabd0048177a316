namespace SVGImporter.Rendering
{
    using System.Collections.Generic;

    /// <summary>
    /// An affine transform matrix(a b c d e f).
    /// </summary>
    public struct SVGMatrix
    {
        public float a, b, c, d, e, f;
    }

    public class SVGTransformList : List<SVGMatrix>
    {
    }

    /// <summary>
    /// How an element is painted, as ISVGElement names it.
    /// </summary>
    public class SVGPaintable
    {
        public SVGPaintMethod paintMethod;
        public SVGFillRule fillRule;
    }
}

namespace SVGImporter
{
    /// <summary>
    /// One outline of a shape, as ISVGShape names it.
    /// </summary>
    public class SVGPath
    {
        public UnityEngine.Vector2[] points;
    }
}
