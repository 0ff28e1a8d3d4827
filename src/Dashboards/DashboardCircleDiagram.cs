using System;
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace Zalbedex.Dashboards
{
    /// <summary>
    /// A ring chart: one sector of the ring per value, its angle in proportion to the value's share
    /// of the total. The sectors follow each other clockwise from the top (the plane's Y axis).
    /// </summary>
    public class DashboardCircleDiagram
    {
        private readonly double outerRadius;
        private readonly double thickness;
        private readonly Plane plane;
        /// <summary>
        /// Start and end angle of each sector in radians, counted clockwise from the plane's Y axis.
        /// </summary>
        private readonly List<(double start, double end)> sectors = new List<(double start, double end)>();

        public DashboardCircleDiagram(double outerRadius, double thickness, Plane plane, List<double> values)
        {
            this.outerRadius = outerRadius;
            this.thickness = thickness;
            this.plane = plane;
            // When all values are 0 every sector is empty rather than undefined.
            double total = values.Sum();
            double start = 0;
            foreach (var value in values)
            {
                double end = start + (total == 0 ? 0 : value / total * 2 * Math.PI);
                sectors.Add((start, end));
                start = end;
            }
        }

        /// <summary>
        /// One single-face Brep per value, in the order of the values: the ruled surface between the
        /// sector's inner and outer arcs.
        /// </summary>
        public List<Brep> GetDiagram()
        {
            return sectors.Select(s =>
            {
                // The arcs turn from the sector's start towards the next clockwise direction.
                var sectorPlane = new Plane(plane.Origin,
                    PointAtAngle(plane, 1, s.start) - plane.Origin,
                    PointAtAngle(plane, 1, s.start + Math.PI / 2) - plane.Origin);
                var inner = new ArcCurve(new Arc(sectorPlane, outerRadius - thickness, s.end - s.start));
                var outer = new ArcCurve(new Arc(sectorPlane, outerRadius, s.end - s.start));
                return Brep.CreateFromSurface(NurbsSurface.CreateRuledSurface(inner, outer));
            }).ToList();
        }

        /// <summary>
        /// One label point per value: at the middle angle of its sector, one ring thickness outside
        /// the outer edge.
        /// </summary>
        public List<Point3d> GetTextPoints()
        {
            return sectors
                .Select(s => PointAtAngle(plane, outerRadius + thickness, (s.start + s.end) / 2))
                .ToList();
        }

        private static Point3d PointAtAngle(Plane plane, double radius, double clockwiseFromY)
        {
            return plane.PointAt(radius * Math.Sin(clockwiseFromY), radius * Math.Cos(clockwiseFromY));
        }
    }
}
