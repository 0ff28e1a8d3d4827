// Stand-in of the host (Rhino), not the host: a mesh face, meshing settings and a polyline.
using System.Collections.Generic;

namespace Rhino.Geometry
{
    /// <summary>Four vertex indices; a triangle repeats C as D.</summary>
    public struct MeshFace
    {
        public MeshFace(int a, int b, int c)
        {
            A = a;
            B = b;
            C = c;
            D = c;
        }

        public MeshFace(int a, int b, int c, int d)
        {
            A = a;
            B = b;
            C = c;
            D = d;
        }

        public int A { get; set; }
        public int B { get; set; }
        public int C { get; set; }
        public int D { get; set; }

        public bool IsQuad => C != D;
        public bool IsTriangle => C == D;
    }

    /// <summary>
    /// How finely surfaces are meshed. A side that is not straight gets at least 16 segments
    /// (8 to 32 by density); MaximumEdgeLength, when above 0, adds segments so none is longer.
    /// </summary>
    public class MeshingParameters
    {
        public MeshingParameters()
        {
        }

        /// <summary>density from 0 (coarse) to 1 (fine).</summary>
        public MeshingParameters(double density)
        {
            Density = density;
        }

        internal double Density { get; } = 0.5;

        public double MaximumEdgeLength { get; set; }
        public double MinimumEdgeLength { get; set; }

        public static MeshingParameters Default => new MeshingParameters();
        public static MeshingParameters FastRenderMesh => new MeshingParameters(0);
    }

    /// <summary>A list of points; closed when the last point equals the first.</summary>
    public class Polyline : List<Point3d>
    {
        public Polyline()
        {
        }

        public Polyline(IEnumerable<Point3d> points) : base(points)
        {
        }
    }
}
