// Stand-in of the host (Rhino), not the host: a boundary representation made of untrimmed surface faces.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    public class Brep : GeometryBase
    {
        private readonly List<Surface> surfaces = new List<Surface>();
        private readonly List<BrepFace> faces = new List<BrepFace>();

        private Brep()
        {
            Surfaces = new BrepSurfaceList(surfaces);
            Faces = new ReadOnlyCollection<BrepFace>(faces);
        }

        /// <summary>A Brep of one face on surface; Surfaces[0] is that surface itself.</summary>
        public static Brep CreateFromSurface(Surface surface)
        {
            if (surface == null) return null;
            var brep = new Brep();
            brep.AddFace(surface);
            return brep;
        }

        private void AddFace(Surface surface)
        {
            surfaces.Add(surface);
            faces.Add(new BrepFace(surface));
        }

        public BrepSurfaceList Surfaces { get; }

        public IList<BrepFace> Faces { get; }

        public override bool IsValid => surfaces.Count > 0 && surfaces.All(s => s.IsValid);

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < surfaces.Count; i++)
            {
                if (!surfaces[i].Transform(xform))
                    surfaces[i] = new TransformedSurface(surfaces[i], xform);
                faces[i] = new BrepFace(surfaces[i]);
            }
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            var box = BoundingBox.Empty;
            foreach (var s in surfaces)
                box.Union(s.GetBoundingBox(accurate));
            return box;
        }

        public override GeometryBase Duplicate()
        {
            var copy = new Brep();
            foreach (var s in surfaces)
                copy.AddFace((Surface)s.Duplicate());
            return copy;
        }

        /// <summary>
        /// The face sides that no other face side shares, as separate polyline curves. Faces have
        /// no holes, so every naked edge is an outer one; inner asks for nothing extra.
        /// </summary>
        public Curve[] DuplicateNakedEdgeCurves(bool nakedOuter, bool nakedInner)
        {
            if (!nakedOuter) return new Curve[0];
            var sides = new List<List<Point3d>>();
            foreach (var s in surfaces)
                sides.AddRange(FaceSides(s));

            // A side of zero length (a collapsed corner, e.g. the centre of a full sector) is no edge.
            var box = GetBoundingBox(true);
            double size = box.IsValid ? box.Min.DistanceTo(box.Max) : 0;
            double tolerance = Math.Max(1e-9, size * 1e-7);
            var result = new List<Curve>();
            for (int i = 0; i < sides.Count; i++)
            {
                if (SideLength(sides[i]) <= tolerance) continue;
                bool shared = false;
                for (int j = 0; j < sides.Count && !shared; j++)
                    shared = j != i && SameSide(sides[i], sides[j], tolerance);
                if (!shared) result.Add(new PointListCurve(sides[i]));
            }
            return result.ToArray();
        }

        private static IEnumerable<List<Point3d>> FaceSides(Surface s)
        {
            Interval du = s.Domain(0), dv = s.Domain(1);
            yield return Side(s, t => (du.ParameterAt(t), dv.T0));
            yield return Side(s, t => (du.T1, dv.ParameterAt(t)));
            yield return Side(s, t => (du.ParameterAt(1 - t), dv.T1));
            yield return Side(s, t => (du.T0, dv.ParameterAt(1 - t)));
        }

        // A straight side keeps its two ends; a curved one is sampled in 32 segments.
        private static List<Point3d> Side(Surface s, Func<double, (double u, double v)> at)
        {
            const int n = 32;
            var points = new List<Point3d>();
            for (int i = 0; i <= n; i++)
            {
                var (u, v) = at((double)i / n);
                points.Add(s.PointAt(u, v));
            }
            var line = new Line(points[0], points[n]);
            double deviation = points.Max(p => DistanceToLine(p, line));
            if (deviation <= 1e-9 * Math.Max(1, line.Length))
                return new List<Point3d> { points[0], points[n] };
            return points;
        }

        private static double DistanceToLine(Point3d p, Line line)
        {
            Vector3d d = line.To - line.From;
            double length = d.Length;
            if (length == 0) return p.DistanceTo(line.From);
            return Vector3d.Cross(p - line.From, d).Length / length;
        }

        private static double SideLength(List<Point3d> side)
        {
            double length = 0;
            for (int i = 1; i < side.Count; i++) length += side[i - 1].DistanceTo(side[i]);
            return length;
        }

        /// <summary>
        /// Rhino tells naked edges from the Brep's topology, as edges used by one face only; faces
        /// here share no edges, so two sides count as one edge when their ends meet within
        /// tolerance, either way round, and their midpoints lie within 100 times it.
        /// </summary>
        private static bool SameSide(List<Point3d> a, List<Point3d> b, double tolerance)
        {
            Point3d aMid = MidPoint(a), bMid = MidPoint(b);
            Point3d a0 = a[0], a1 = a[a.Count - 1], b0 = b[0], b1 = b[b.Count - 1];
            bool ends = (a0.DistanceTo(b0) <= tolerance && a1.DistanceTo(b1) <= tolerance) ||
                        (a0.DistanceTo(b1) <= tolerance && a1.DistanceTo(b0) <= tolerance);
            return ends && aMid.DistanceTo(bMid) <= tolerance * 100;
        }

        // The point halfway along the side's length.
        private static Point3d MidPoint(List<Point3d> side)
        {
            double half = SideLength(side) / 2, walked = 0;
            for (int i = 1; i < side.Count; i++)
            {
                double step = side[i - 1].DistanceTo(side[i]);
                if (walked + step >= half && step > 0)
                    return new Line(side[i - 1], side[i]).PointAt((half - walked) / step);
                walked += step;
            }
            return side[0];
        }
    }
}
