// Stand-in of the host (Rhino), not the host: a plane (origin and three unit axes).
using System;

namespace Rhino.Geometry
{
    public struct Plane
    {
        /// <summary>A plane through origin with the given normal; for a normal along Z the X axis is world X.</summary>
        public Plane(Point3d origin, Vector3d normal)
        {
            Vector3d z = normal.Unitized();
            Vector3d x = Math.Abs(z.X) < 1e-12 && Math.Abs(z.Y) < 1e-12
                ? Vector3d.XAxis
                : new Vector3d(-z.Y, z.X, 0).Unitized();
            Origin = origin;
            XAxis = x;
            YAxis = Vector3d.Cross(z, x).Unitized();
            ZAxis = z;
        }

        /// <summary>A plane through origin spanned by xDirection and (the part of) yDirection (perpendicular to it).</summary>
        public Plane(Point3d origin, Vector3d xDirection, Vector3d yDirection)
        {
            Vector3d x = xDirection.Unitized();
            Vector3d z = Vector3d.Cross(x, yDirection).Unitized();
            Origin = origin;
            XAxis = x;
            YAxis = Vector3d.Cross(z, x);
            ZAxis = z;
        }

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; set; }
        public Vector3d YAxis { get; set; }
        public Vector3d ZAxis { get; set; }

        public static Plane WorldXY => new Plane(Point3d.Origin, Vector3d.ZAxis);

        public Point3d PointAt(double u, double v) => Origin + XAxis * u + YAxis * v;

        /// <summary>Moves the plane's origin and axes by the transformation.</summary>
        public bool Transform(Transform xform)
        {
            Point3d origin = xform.Apply(Origin);
            this = new Plane(origin, xform.Apply(Origin + XAxis) - origin, xform.Apply(Origin + YAxis) - origin);
            return true;
        }
    }

    public struct Interval
    {
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        public double T0 { get; set; }
        public double T1 { get; set; }

        public double Length => T1 - T0;

        /// <summary>The parameter at a normalised position (0 gives T0, 1 gives T1).</summary>
        public double ParameterAt(double normalizedParameter) => T0 + (T1 - T0) * normalizedParameter;
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to)
        {
            From = from;
            To = to;
        }

        public Point3d From { get; set; }
        public Point3d To { get; set; }

        public double Length => From.DistanceTo(To);

        /// <summary>The point at t along the line (0 gives From, 1 gives To).</summary>
        public Point3d PointAt(double t) => From + (To - From) * t;
    }

    public struct Arc
    {
        /// <summary>An arc of the circle of radius about the plane's origin, from its X axis turning angleRadians towards its Y axis.</summary>
        public Arc(Plane plane, double radius, double angleRadians)
        {
            Plane = plane;
            Radius = radius;
            Angle = angleRadians;
        }

        internal Plane Plane { get; }
        internal double Radius { get; }
        internal double Angle { get; }

        internal Point3d PointAt(double t) => Plane.PointAt(Radius * Math.Cos(t), Radius * Math.Sin(t));
    }
}
