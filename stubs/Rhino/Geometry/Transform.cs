// Stand-in of the host (Rhino), not the host: a 4x4 transformation matrix acting on column vectors.
namespace Rhino.Geometry
{
    public struct Transform
    {
        private double[] m;

        private double[] Cells => m ?? (m = new double[16]);

        /// <summary>The matrix entry at row, column (0 to 3 each).</summary>
        public double this[int row, int column]
        {
            get => m == null ? 0 : m[row * 4 + column];
            set
            {
                // Copy on write so copies of this struct never share cells.
                double[] cells = (double[])Cells.Clone();
                cells[row * 4 + column] = value;
                m = cells;
            }
        }

        public static Transform Identity
        {
            get
            {
                var t = new Transform { m = new double[16] };
                t.m[0] = t.m[5] = t.m[10] = t.m[15] = 1;
                return t;
            }
        }

        internal static Transform Translation(Vector3d motion)
        {
            var t = Identity;
            t.m[3] = motion.X;
            t.m[7] = motion.Y;
            t.m[11] = motion.Z;
            return t;
        }

        /// <summary>Uniform scale by factor about anchor.</summary>
        public static Transform Scale(Point3d anchor, double factor)
        {
            var t = Identity;
            t.m[0] = t.m[5] = t.m[10] = factor;
            t.m[3] = anchor.X * (1 - factor);
            t.m[7] = anchor.Y * (1 - factor);
            t.m[11] = anchor.Z * (1 - factor);
            return t;
        }

        /// <summary>
        /// Change of basis: a point whose coordinates relative to plane0 are (a, b, c), that is
        /// plane0.Origin + a X0 + b Y0 + c Z0, gets its coordinates relative to plane1. So
        /// ChangeBasis(plane, Plane.WorldXY) places geometry drawn on world XY onto plane.
        /// </summary>
        public static Transform ChangeBasis(Plane plane0, Plane plane1)
        {
            // plane0 local -> world: columns X0, Y0, Z0, O0.
            var toWorld = Identity;
            SetColumn(ref toWorld, 0, plane0.XAxis);
            SetColumn(ref toWorld, 1, plane0.YAxis);
            SetColumn(ref toWorld, 2, plane0.ZAxis);
            SetColumn(ref toWorld, 3, new Vector3d(plane0.Origin.X, plane0.Origin.Y, plane0.Origin.Z));

            // world -> plane1 local: rows X1, Y1, Z1 (unit, orthogonal axes), minus the origin.
            var toLocal = Identity;
            Vector3d o1 = new Vector3d(plane1.Origin.X, plane1.Origin.Y, plane1.Origin.Z);
            Vector3d[] axes = { plane1.XAxis, plane1.YAxis, plane1.ZAxis };
            for (int r = 0; r < 3; r++)
            {
                toLocal.m[r * 4 + 0] = axes[r].X;
                toLocal.m[r * 4 + 1] = axes[r].Y;
                toLocal.m[r * 4 + 2] = axes[r].Z;
                toLocal.m[r * 4 + 3] = -Vector3d.Dot(axes[r], o1);
            }
            return toLocal * toWorld;
        }

        private static void SetColumn(ref Transform t, int column, Vector3d v)
        {
            t.m[column] = v.X;
            t.m[4 + column] = v.Y;
            t.m[8 + column] = v.Z;
        }

        /// <summary>a * b applies b first, then a.</summary>
        public static Transform operator *(Transform a, Transform b)
        {
            var t = new Transform { m = new double[16] };
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++)
                        sum += a[r, k] * b[k, c];
                    t.m[r * 4 + c] = sum;
                }
            return t;
        }

        internal Point3d Apply(Point3d p)
        {
            double[] c = Cells;
            double x = c[0] * p.X + c[1] * p.Y + c[2] * p.Z + c[3];
            double y = c[4] * p.X + c[5] * p.Y + c[6] * p.Z + c[7];
            double z = c[8] * p.X + c[9] * p.Y + c[10] * p.Z + c[11];
            double w = c[12] * p.X + c[13] * p.Y + c[14] * p.Z + c[15];
            if (w != 0 && w != 1)
            {
                x /= w;
                y /= w;
                z /= w;
            }
            return new Point3d(x, y, z);
        }

        /// <summary>The linear part applied to a direction (no translation).</summary>
        internal Vector3d ApplyToVector(Vector3d v)
        {
            double[] c = Cells;
            return new Vector3d(
                c[0] * v.X + c[1] * v.Y + c[2] * v.Z,
                c[4] * v.X + c[5] * v.Y + c[6] * v.Z,
                c[8] * v.X + c[9] * v.Y + c[10] * v.Z);
        }
    }

    /// <summary>A deformation of space; named by the goo base class only.</summary>
    public abstract class SpaceMorph
    {
    }
}
