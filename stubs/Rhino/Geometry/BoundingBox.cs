// Stand-in of the host (Rhino), not the host: an axis-aligned box.
using System;
using System.Collections.Generic;

namespace Rhino.Geometry
{
    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max)
        {
            Min = min;
            Max = max;
        }

        internal BoundingBox(IEnumerable<Point3d> points)
        {
            Min = new Point3d(1, 0, 0);
            Max = new Point3d(-1, 0, 0);
            foreach (var p in points)
                Union(new BoundingBox(p, p));
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }

        /// <summary>An invalid box (Min above Max) that any valid box replaces in a union.</summary>
        public static BoundingBox Empty => new BoundingBox(new Point3d(1, 0, 0), new Point3d(-1, 0, 0));

        /// <summary>A box whose corners are unset; not valid.</summary>
        public static BoundingBox Unset => new BoundingBox(Point3d.Unset, Point3d.Unset);

        public bool IsValid => !Min.IsUnset && !Max.IsUnset && Min.X <= Max.X && Min.Y <= Max.Y && Min.Z <= Max.Z;

        public Point3d Center => (Min + Max) / 2;

        /// <summary>Grows this box to hold other; an invalid box on either side is ignored.</summary>
        public void Union(BoundingBox other)
        {
            this = Union(this, other);
        }

        public static BoundingBox Union(BoundingBox a, BoundingBox b)
        {
            if (!b.IsValid) return a;
            if (!a.IsValid) return b;
            return new BoundingBox(
                new Point3d(Math.Min(a.Min.X, b.Min.X), Math.Min(a.Min.Y, b.Min.Y), Math.Min(a.Min.Z, b.Min.Z)),
                new Point3d(Math.Max(a.Max.X, b.Max.X), Math.Max(a.Max.Y, b.Max.Y), Math.Max(a.Max.Z, b.Max.Z)));
        }
    }
}
