// Stand-in of the host (Rhino), not the host: the plain ear-clipping triangulation behind Mesh.CreateFromTessellation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    /// <summary>Triangulates a counter-clockwise outline with clockwise holes given as vertex indices into 2D points.</summary>
    internal class EarClipper
    {
        private readonly List<(double X, double Y)> uv;
        private readonly double epsilon;

        internal EarClipper(List<(double X, double Y)> uv)
        {
            this.uv = uv;
            double size = 0;
            if (uv.Count > 0)
                size = Math.Max(uv.Max(p => p.X) - uv.Min(p => p.X), uv.Max(p => p.Y) - uv.Min(p => p.Y));
            epsilon = 1e-12 * Math.Max(1e-12, size * size);
        }

        // Twice the signed area of o, a, b: above 0 when o -> a -> b turns left.
        private double Cross(int o, int a, int b) =>
            (uv[a].X - uv[o].X) * (uv[b].Y - uv[o].Y) - (uv[a].Y - uv[o].Y) * (uv[b].X - uv[o].X);

        private bool SamePlace(int a, int b) => a == b || (uv[a].X == uv[b].X && uv[a].Y == uv[b].Y);

        /// <summary>Joins each hole to the outline by a bridge to its nearest visible vertex, giving one polygon.</summary>
        internal List<int> MergeHoles(List<int> outer, List<List<int>> holes)
        {
            var polygon = new List<int>(outer);
            var pending = holes.OrderByDescending(h => h.Max(i => uv[i].X)).ToList();
            while (pending.Count > 0)
            {
                var hole = pending[0];
                pending.RemoveAt(0);
                int mAt = 0;
                for (int i = 1; i < hole.Count; i++)
                    if (uv[hole[i]].X > uv[hole[mAt]].X) mAt = i;
                int m = hole[mAt];

                int bestAt = -1;
                double bestDistance = double.MaxValue;
                for (int k = 0; k < polygon.Count; k++)
                {
                    int p = polygon[k];
                    double dx = uv[p].X - uv[m].X, dy = uv[p].Y - uv[m].Y;
                    double distance = dx * dx + dy * dy;
                    if (distance >= bestDistance) continue;
                    if (!LocallyInside(polygon, k, m)) continue;
                    if (Crosses(m, p, polygon) || Crosses(m, p, hole) || pending.Any(h => Crosses(m, p, h))) continue;
                    bestAt = k;
                    bestDistance = distance;
                }
                if (bestAt < 0) bestAt = 0;

                var bridge = new List<int>();
                for (int i = 0; i <= hole.Count; i++) bridge.Add(hole[(mAt + i) % hole.Count]);
                bridge.Add(polygon[bestAt]);
                polygon.InsertRange(bestAt + 1, bridge);
            }
            return polygon;
        }

        // Whether the direction from polygon[k] towards m starts inside the polygon.
        private bool LocallyInside(List<int> polygon, int k, int m)
        {
            int prev = polygon[(k + polygon.Count - 1) % polygon.Count];
            int at = polygon[k];
            int next = polygon[(k + 1) % polygon.Count];
            bool leftOfNext = Cross(at, next, m) > 0;
            bool leftOfPrev = Cross(prev, at, m) > 0;
            return Cross(prev, at, next) > 0 ? leftOfNext && leftOfPrev : leftOfNext || leftOfPrev;
        }

        // Whether segment a-b properly crosses an edge of the ring that does not touch a or b.
        private bool Crosses(int a, int b, List<int> ring)
        {
            for (int i = 0; i < ring.Count; i++)
            {
                int c = ring[i], d = ring[(i + 1) % ring.Count];
                if (SamePlace(c, a) || SamePlace(c, b) || SamePlace(d, a) || SamePlace(d, b)) continue;
                double d1 = Cross(a, b, c), d2 = Cross(a, b, d), d3 = Cross(c, d, a), d4 = Cross(c, d, b);
                if (((d1 > epsilon && d2 < -epsilon) || (d1 < -epsilon && d2 > epsilon)) &&
                    ((d3 > epsilon && d4 < -epsilon) || (d3 < -epsilon && d4 > epsilon)))
                    return true;
            }
            return false;
        }

        /// <summary>Clips ears off the counter-clockwise polygon until one triangle is left.</summary>
        internal List<(int, int, int)> Triangulate(List<int> polygon)
        {
            var v = new List<int>(polygon);
            var triangles = new List<(int, int, int)>();
            while (v.Count > 3)
            {
                int n = v.Count;
                int ear = -1;
                for (int i = 0; i < n && ear < 0; i++)
                {
                    int a = v[(i + n - 1) % n], b = v[i], c = v[(i + 1) % n];
                    if (Cross(a, b, c) <= epsilon) continue;
                    bool empty = true;
                    for (int j = 0; j < n && empty; j++)
                    {
                        int q = v[j];
                        if (SamePlace(q, a) || SamePlace(q, b) || SamePlace(q, c)) continue;
                        if (Cross(a, b, q) >= -epsilon && Cross(b, c, q) >= -epsilon && Cross(c, a, q) >= -epsilon)
                            empty = false;
                    }
                    if (empty) ear = i;
                }

                if (ear < 0)
                {
                    // No clean ear (rounding or a bad outline): drop a flat corner, else clip the most convex one.
                    int flat = -1, best = 0;
                    double bestCross = double.MinValue;
                    for (int i = 0; i < n; i++)
                    {
                        double cross = Cross(v[(i + n - 1) % n], v[i], v[(i + 1) % n]);
                        if (Math.Abs(cross) <= epsilon && flat < 0) flat = i;
                        if (cross > bestCross)
                        {
                            bestCross = cross;
                            best = i;
                        }
                    }
                    if (flat >= 0)
                    {
                        v.RemoveAt(flat);
                        continue;
                    }
                    ear = best;
                }

                triangles.Add((v[(ear + n - 1) % n], v[ear], v[(ear + 1) % n]));
                v.RemoveAt(ear);
            }
            if (v.Count == 3 && Math.Abs(Cross(v[0], v[1], v[2])) > epsilon)
                triangles.Add((v[0], v[1], v[2]));
            return triangles;
        }
    }
}
