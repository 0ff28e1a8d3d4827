// Stand-in of the host (Rhino), not the host: the base of all geometry, curves and surfaces.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public abstract class GeometryBase
    {
        public virtual bool IsValid => true;

        public bool Translate(Vector3d translationVector) => Transform(Rhino.Geometry.Transform.Translation(translationVector));

        public abstract bool Transform(Transform xform);

        /// <summary>The box around the geometry (accurate or not, the stand-in computes the same box).</summary>
        public abstract BoundingBox GetBoundingBox(bool accurate);

        public virtual GeometryBase Duplicate() => (GeometryBase)MemberwiseClone();
    }

    public abstract class Curve : GeometryBase
    {
    }

    /// <summary>The stand-in's only concrete curve: a polyline through its points.</summary>
    internal class PointListCurve : Curve
    {
        internal PointListCurve(IEnumerable<Point3d> points)
        {
            Points = points.ToList();
        }

        internal List<Point3d> Points { get; private set; }

        public override bool IsValid => Points.Count > 1;

        public override bool Transform(Transform xform)
        {
            Points = Points.Select(xform.Apply).ToList();
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(Points);

        public override GeometryBase Duplicate() => new PointListCurve(Points);
    }

    /// <summary>
    /// A surface evaluated over a rectangular domain. Project code may derive its own surfaces by
    /// giving Domain and PointAt.
    /// </summary>
    public abstract class Surface : GeometryBase
    {
        /// <summary>The parameter interval in direction 0 (u) or 1 (v).</summary>
        public abstract Interval Domain(int direction);

        public abstract Point3d PointAt(double u, double v);

        /// <summary>A surface that cannot move itself says false; a Brep then carries the transformation for it.</summary>
        public override bool Transform(Transform xform) => false;

        public override BoundingBox GetBoundingBox(bool accurate)
        {
            const int n = 16;
            Interval du = Domain(0), dv = Domain(1);
            var points = new List<Point3d>();
            for (int i = 0; i <= n; i++)
                for (int j = 0; j <= n; j++)
                    points.Add(PointAt(du.ParameterAt((double)i / n), dv.ParameterAt((double)j / n)));
            return new BoundingBox(points);
        }
    }

    /// <summary>A surface of another surface moved by a transformation (what a Brep keeps after Transform).</summary>
    internal class TransformedSurface : Surface
    {
        private readonly Surface inner;
        private Transform xform;

        internal TransformedSurface(Surface inner, Transform xform)
        {
            this.inner = inner;
            this.xform = xform;
        }

        public override Interval Domain(int direction) => inner.Domain(direction);

        public override Point3d PointAt(double u, double v) => xform.Apply(inner.PointAt(u, v));

        public override bool Transform(Transform xform)
        {
            this.xform = xform * this.xform;
            return true;
        }
    }

    public class PlaneSurface : Surface
    {
        private Point3d origin;
        private Vector3d xDirection;
        private Vector3d yDirection;
        private readonly Interval xExtents;
        private readonly Interval yExtents;

        /// <summary>The rectangle of plane spanning xExtents along its X axis and yExtents along its Y axis.</summary>
        public PlaneSurface(Plane plane, Interval xExtents, Interval yExtents)
        {
            origin = plane.Origin;
            xDirection = plane.XAxis;
            yDirection = plane.YAxis;
            this.xExtents = xExtents;
            this.yExtents = yExtents;
        }

        public override bool IsValid => xExtents.Length != 0 && yExtents.Length != 0;

        public override Interval Domain(int direction) => direction == 0 ? xExtents : yExtents;

        public override Point3d PointAt(double u, double v) => origin + xDirection * u + yDirection * v;

        public override bool Transform(Transform xform)
        {
            Point3d o = xform.Apply(origin);
            xDirection = xform.Apply(origin + xDirection) - o;
            yDirection = xform.Apply(origin + yDirection) - o;
            origin = o;
            return true;
        }
    }

    /// <summary>A face of a Brep: evaluates the Brep's surface it lies on.</summary>
    public class BrepFace : Surface
    {
        internal BrepFace(Surface surface)
        {
            UnderlyingSurface = surface;
        }

        internal Surface UnderlyingSurface { get; }

        public override bool IsValid => UnderlyingSurface.IsValid;

        public override Interval Domain(int direction) => UnderlyingSurface.Domain(direction);

        public override Point3d PointAt(double u, double v) => UnderlyingSurface.PointAt(u, v);
    }
}
