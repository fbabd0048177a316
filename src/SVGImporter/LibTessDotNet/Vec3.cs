#if FLOAT
using REAL = System.Single;
#else
using REAL = System.Double;
#endif

namespace SVGImporter.LibTessDotNet
{
    /// <summary>
    /// A point of a contour, named by ContourVertex and CombineCallback.
    /// </summary>
    public struct Vec3
    {
        public REAL X, Y, Z;
    }
}
