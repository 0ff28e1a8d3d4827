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

    /// <summary>A curve along an arc.</summary>
    public class ArcCurve : Curve
    {
        private Arc arc;

        public ArcCurve(Arc arc)
        {
            this.arc = arc;
        }

        /// <summary>The point at a normalised position along the arc (0 gives its start, 1 its end).</summary>
        internal Point3d PointAtNormalized(double t) => arc.PointAt(arc.Angle * t);

        public override bool IsValid => arc.Radius > 0 && arc.Angle != 0;

        public override bool Transform(Transform xform)
        {
            Point3d origin = xform.Apply(arc.Plane.Origin);
            Vector3d x = xform.Apply(arc.Plane.PointAt(arc.Radius, 0)) - origin;
            Vector3d y = xform.Apply(arc.Plane.PointAt(0, arc.Radius)) - origin;
            arc = new Arc(new Plane(origin, x, y), x.Length, arc.Angle);
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) =>
            new BoundingBox(Enumerable.Range(0, 33).Select(i => PointAtNormalized(i / 32.0)));
    }

    /// <summary>
    /// A surface evaluated over a rectangular domain. As in the host, only the host's own surface
    /// types derive from it.
    /// </summary>
    public abstract class Surface : GeometryBase
    {
        internal Surface()
        {
        }

        /// <summary>The parameter interval in direction 0 (u) or 1 (v).</summary>
        public Interval Domain(int direction) => DomainOf(direction);

        public Point3d PointAt(double u, double v) => Evaluate(u, v);

        internal abstract Interval DomainOf(int direction);

        internal abstract Point3d Evaluate(double u, double v);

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

        internal override Interval DomainOf(int direction) => inner.Domain(direction);

        internal override Point3d Evaluate(double u, double v) => xform.Apply(inner.PointAt(u, v));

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

        internal override Interval DomainOf(int direction) => direction == 0 ? xExtents : yExtents;

        internal override Point3d Evaluate(double u, double v) => origin + xDirection * u + yDirection * v;

        public override bool Transform(Transform xform)
        {
            Point3d o = xform.Apply(origin);
            xDirection = xform.Apply(origin + xDirection) - o;
            yDirection = xform.Apply(origin + yDirection) - o;
            origin = o;
            return true;
        }
    }

    /// <summary>The stand-in's NURBS surfaces: ruled surfaces between two arcs, evaluated exactly.</summary>
    public class NurbsSurface : Surface
    {
        private readonly ArcCurve curveA;
        private readonly ArcCurve curveB;

        private NurbsSurface(ArcCurve curveA, ArcCurve curveB)
        {
            this.curveA = curveA;
            this.curveB = curveB;
        }

        /// <summary>
        /// The straight lines from each point of curveA to the point at the same normalised position
        /// on curveB: u runs along the curves, v across from A to B, both over 0 to 1. The stand-in
        /// rules arcs only; other curves give null.
        /// </summary>
        public static NurbsSurface CreateRuledSurface(Curve curveA, Curve curveB) =>
            curveA is ArcCurve a && curveB is ArcCurve b ? new NurbsSurface(a, b) : null;

        public override bool IsValid => curveA.IsValid && curveB.IsValid;

        internal override Interval DomainOf(int direction) => new Interval(0, 1);

        internal override Point3d Evaluate(double u, double v) =>
            new Line(curveA.PointAtNormalized(u), curveB.PointAtNormalized(u)).PointAt(v);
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

        internal override Interval DomainOf(int direction) => UnderlyingSurface.Domain(direction);

        internal override Point3d Evaluate(double u, double v) => UnderlyingSurface.PointAt(u, v);

        /// <summary>A Brep of this face alone (faces here have no trims).</summary>
        public Brep DuplicateFace(bool duplicateMeshes) => Brep.CreateFromSurface((Surface)UnderlyingSurface.Duplicate());
    }
}
