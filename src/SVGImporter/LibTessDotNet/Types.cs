using System;
using System.Diagnostics.CodeAnalysis;

#if FLOAT
using REAL = System.Single;
#else
using REAL = System.Double;
#endif

namespace SVGImporter.LibTessDotNet
{
	public struct ContourVertex
	{
		public Vec3 Position;
		public object Data;
	}

	public delegate object CombineCallback(Vec3 position, object[] data, float[] weights);
}
