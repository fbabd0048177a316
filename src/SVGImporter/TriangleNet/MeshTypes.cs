namespace SVGImporter.TriangleNet
{
    using System.Collections.Generic;
    using SVGImporter.TriangleNet.Data;

    /// <summary>
    /// A triangulation: its vertices and triangles, as ITriangulator and IMeshFormat name it.
    /// </summary>
    public class Mesh
    {
        public readonly List<Vertex> vertices = new List<Vertex>();
        public readonly List<ITriangle> triangles = new List<ITriangle>();
    }
}

namespace SVGImporter.TriangleNet.Data
{
    public class Vertex
    {
        public double x, y;
    }

    public interface ITriangle
    {
        Vertex GetVertex(int index);
    }
}

namespace SVGImporter.TriangleNet.Geometry
{
    using System.Collections.Generic;
    using SVGImporter.TriangleNet.Data;

    /// <summary>
    /// The points and segments to triangulate, as IGeometryFormat reads them.
    /// </summary>
    public class InputGeometry
    {
        public readonly List<Vertex> points = new List<Vertex>();
        public readonly List<ISegment> segments = new List<ISegment>();
    }
}

namespace SVGImporter.TriangleNet.Topology
{
}

namespace SVGImporter.TriangleNet.Log
{
    public enum LogLevel
    {
        Info,
        Warning,
        Error
    }
}
