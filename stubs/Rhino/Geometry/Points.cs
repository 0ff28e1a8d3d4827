// Stand-in of the host (Rhino), not the host: points and vectors with plain arithmetic.
using System;

namespace Rhino.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }

        public static Point2d operator +(Point2d a, Point2d b) => new Point2d(a.X + b.X, a.Y + b.Y);
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public static Point3d Origin => new Point3d(0, 0, 0);

        // The host's "unset" marker; a box with unset corners is not valid.
        internal const double UnsetValue = -1.23432101234321e+308;
        internal static Point3d Unset => new Point3d(UnsetValue, UnsetValue, UnsetValue);
        internal bool IsUnset => X == UnsetValue || Y == UnsetValue || Z == UnsetValue;

        public double DistanceTo(Point3d other) => (this - other).Length;

        public void Transform(Transform xform)
        {
            this = xform.Apply(this);
        }

        public static Point3d operator +(Point3d a, Point3d b) => new Point3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator /(Point3d p, double t) => new Point3d(p.X / t, p.Y / t, p.Z / t);

        public static implicit operator Point3d(Point3f p) => new Point3d(p.X, p.Y, p.Z);
    }

    public struct Point3f
    {
        public Point3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Vector3f
    {
        public Vector3f(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public struct Vector3d
    {
        // The host's default angle tolerance (1 degree), used by IsParallelTo.
        private const double DefaultAngleTolerance = Math.PI / 180.0;

        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        internal static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);

        /// <summary>
        /// Squaring each component directly lets very large components overflow to infinity in this
        /// stub, where RhinoCommon scales by the largest component first to avoid that.
        /// </summary>
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>True when the angle between the vectors is within angleTolerance (radians) of 90 degrees.</summary>
        public bool IsPerpendicularTo(Vector3d other, double angleTolerance)
        {
            double lengths = Length * other.Length;
            if (lengths <= 0) return false;
            return Math.Abs(Dot(this, other)) / lengths <= Math.Sin(angleTolerance);
        }

        /// <summary>+1 when parallel, -1 when antiparallel (within 1 degree), 0 otherwise or for a zero vector.</summary>
        public int IsParallelTo(Vector3d other)
        {
            double lengths = Length * other.Length;
            if (lengths <= 0) return 0;
            double cos = Dot(this, other) / lengths;
            double limit = Math.Cos(DefaultAngleTolerance);
            if (cos >= limit) return 1;
            if (cos <= -limit) return -1;
            return 0;
        }

        /// <summary>The angle between the vectors in radians (0 to pi); NaN when either is zero.</summary>
        public static double VectorAngle(Vector3d a, Vector3d b)
        {
            double lengths = a.Length * b.Length;
            // A zero vector gives NaN in this stub, where RhinoCommon returns
            // RhinoMath.UnsetValue, so callers that test for the unset value never see it here.
            if (lengths <= 0) return double.NaN;
            double cos = Dot(a, b) / lengths;
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos)));
        }

        internal static double Dot(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        internal static Vector3d Cross(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        internal Vector3d Unitized()
        {
            double length = Length;
            return length > 0 ? this / length : this;
        }

        public static Vector3d operator *(Vector3d v, double t) => new Vector3d(v.X * t, v.Y * t, v.Z * t);
        public static Vector3d operator /(Vector3d v, double t) => new Vector3d(v.X / t, v.Y / t, v.Z / t);

        public static implicit operator Vector3d(Vector3f v) => new Vector3d(v.X, v.Y, v.Z);
    }
}
