// Stand-in of the host (Rhino), not the host: a polygon mesh of triangles and quads.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry.Collections;

namespace Rhino.Geometry
{
    /// <summary>
    /// A mesh held in four internal lists (vertex points, faces, colours, face normals) that the
    /// Vertices, Faces, FaceNormals and VertexColors wrappers read and change directly, so each
    /// wrapper shows the live mesh. Face normals stay empty until computed; once they exist, face
    /// changes and Transform recompute them through FacesChanged. Weld and Compact both end in
    /// Renumber, which keeps the listed vertices, carries colours along when there is one per
    /// vertex, and remaps face corners, giving -1 to a vertex that was dropped.
    /// </summary>
    public class Mesh : GeometryBase
    {
        internal readonly List<Point3d> VertexPoints = new List<Point3d>();
        internal readonly List<MeshFace> FaceItems = new List<MeshFace>();
        internal readonly List<Color> ColorItems = new List<Color>();
        internal readonly List<Vector3f> FaceNormalItems = new List<Vector3f>();

        public Mesh()
        {
            Vertices = new MeshVertexList(this);
            Faces = new MeshFaceList(this);
            FaceNormals = new MeshFaceNormalList(this);
            VertexColors = new MeshVertexColorList(this);
        }

        public MeshVertexList Vertices { get; }
        public MeshFaceList Faces { get; }
        public MeshFaceNormalList FaceNormals { get; }
        public MeshVertexColorList VertexColors { get; }

        internal bool HasVertexColors => ColorItems.Count > 0 && ColorItems.Count == VertexPoints.Count;

        // Face normals, once computed, follow the faces.
        internal void FacesChanged()
        {
            if (FaceNormalItems.Count > 0) FaceNormals.ComputeFaceNormals();
        }

        internal Vector3d FaceNormal(MeshFace f)
        {
            int n = VertexPoints.Count;
            if (f.A >= n || f.B >= n || f.C >= n || f.D >= n || f.A < 0 || f.B < 0 || f.C < 0 || f.D < 0)
                return new Vector3d(0, 0, 0);
            Point3d a = VertexPoints[f.A], b = VertexPoints[f.B], c = VertexPoints[f.C], d = VertexPoints[f.D];
            Vector3d normal = f.IsQuad ? Vector3d.Cross(c - a, d - b) : Vector3d.Cross(b - a, c - a);
            return normal.Unitized();
        }

        /// <summary>True when the mesh has vertices and faces and every face index names a vertex.</summary>
        public override bool IsValid
        {
            get
            {
                int n = VertexPoints.Count;
                return n > 0 && FaceItems.Count > 0 &&
                       FaceItems.All(f => f.A >= 0 && f.B >= 0 && f.C >= 0 && f.D >= 0 && f.A < n && f.B < n && f.C < n && f.D < n);
            }
        }

        public Mesh DuplicateMesh()
        {
            var copy = new Mesh();
            copy.VertexPoints.AddRange(VertexPoints);
            copy.FaceItems.AddRange(FaceItems);
            copy.ColorItems.AddRange(ColorItems);
            copy.FaceNormalItems.AddRange(FaceNormalItems);
            return copy;
        }

        public override GeometryBase Duplicate() => DuplicateMesh();

        public override bool Transform(Transform xform)
        {
            for (int i = 0; i < VertexPoints.Count; i++)
                VertexPoints[i] = xform.Apply(VertexPoints[i]);
            FacesChanged();
            return true;
        }

        public override BoundingBox GetBoundingBox(bool accurate) => new BoundingBox(VertexPoints);

        /// <summary>
        /// Adds the other mesh's vertices and faces. Vertex colours are kept when either part has
        /// them (the part without gets white).
        /// </summary>
        public void Append(Mesh other)
        {
            if (other == null) return;
            int offset = VertexPoints.Count;
            bool thisColours = HasVertexColors, otherColours = other.HasVertexColors;
            bool hadNormals = FaceNormalItems.Count > 0 || other.FaceNormalItems.Count > 0;

            if (thisColours || otherColours)
            {
                if (!thisColours)
                {
                    ColorItems.Clear();
                    ColorItems.AddRange(Enumerable.Repeat(Color.White, offset));
                }
                ColorItems.AddRange(otherColours ? other.ColorItems : Enumerable.Repeat(Color.White, other.VertexPoints.Count));
            }
            else ColorItems.Clear();

            VertexPoints.AddRange(other.VertexPoints);
            foreach (var f in other.FaceItems.ToList())
                FaceItems.Add(new MeshFace(f.A + offset, f.B + offset, f.C + offset, f.D + offset));
            if (hadNormals) FaceNormals.ComputeFaceNormals();
        }

        public void Append(IEnumerable<Mesh> meshes)
        {
            if (meshes == null) return;
            foreach (var m in meshes.ToList())
                Append(m);
        }

        /// <summary>Recomputes the face normals.</summary>
        public void RebuildNormals()
        {
            // Only face normals are rebuilt in this stub; the host's RebuildNormals rebuilds
            // vertex normals as well.
            FaceNormals.ComputeFaceNormals();
        }

        /// <summary>Removes the vertices no face uses (with their colours) and renumbers the faces.</summary>
        public bool Compact()
        {
            var used = new SortedSet<int>();
            foreach (var f in FaceItems)
            {
                used.Add(f.A);
                used.Add(f.B);
                used.Add(f.C);
                used.Add(f.D);
            }
            used.RemoveWhere(i => i < 0 || i >= VertexPoints.Count);
            if (used.Count == VertexPoints.Count) return true;
            Renumber(used.ToList());
            return true;
        }

        /// <summary>
        /// Merges coincident vertices (the first one's colour stays) and renumbers the faces. The
        /// angle (radians) is accepted as the host does; coincident vertices merge whatever it is.
        /// </summary>
        public void Weld(double angleToleranceRadians)
        {
            int n = VertexPoints.Count;
            if (n == 0) return;
            var box = GetBoundingBox(true);
            double tolerance = Math.Max(1e-12, box.Min.DistanceTo(box.Max) * 1e-9);

            var cells = new Dictionary<(long, long, long), List<int>>();
            (long, long, long) Cell(Point3d p) =>
                ((long)Math.Floor(p.X / tolerance), (long)Math.Floor(p.Y / tolerance), (long)Math.Floor(p.Z / tolerance));

            var keep = new List<int>();
            var target = new int[n];
            for (int i = 0; i < n; i++)
            {
                Point3d p = VertexPoints[i];
                var (cx, cy, cz) = Cell(p);
                int found = -1;
                for (long x = cx - 1; x <= cx + 1 && found < 0; x++)
                    for (long y = cy - 1; y <= cy + 1 && found < 0; y++)
                        for (long z = cz - 1; z <= cz + 1 && found < 0; z++)
                            if (cells.TryGetValue((x, y, z), out var list))
                                foreach (int k in list)
                                    if (VertexPoints[keep[k]].DistanceTo(p) <= tolerance)
                                    {
                                        found = k;
                                        break;
                                    }
                if (found < 0)
                {
                    found = keep.Count;
                    keep.Add(i);
                    if (!cells.TryGetValue((cx, cy, cz), out var list)) cells[(cx, cy, cz)] = list = new List<int>();
                    list.Add(found);
                }
                target[i] = keep[found];
            }

            for (int i = 0; i < FaceItems.Count; i++)
            {
                var f = FaceItems[i];
                FaceItems[i] = new MeshFace(Target(f.A), Target(f.B), Target(f.C), Target(f.D));
            }
            int Target(int v) => v >= 0 && v < n ? target[v] : v;
            Renumber(keep);
        }

        // Keeps only the given vertices (ascending old indices) and renumbers the faces.
        private void Renumber(List<int> kept)
        {
            var newIndex = new Dictionary<int, int>();
            for (int i = 0; i < kept.Count; i++) newIndex[kept[i]] = i;
            bool colours = HasVertexColors;
            var points = kept.Select(i => VertexPoints[i]).ToList();
            var colors = colours ? kept.Select(i => ColorItems[i]).ToList() : null;
            VertexPoints.Clear();
            VertexPoints.AddRange(points);
            if (colours)
            {
                ColorItems.Clear();
                ColorItems.AddRange(colors);
            }
            int Map(int v) => newIndex.TryGetValue(v, out int m) ? m : -1;
            for (int i = 0; i < FaceItems.Count; i++)
            {
                var f = FaceItems[i];
                FaceItems[i] = new MeshFace(Map(f.A), Map(f.B), Map(f.C), Map(f.D));
            }
            FacesChanged();
        }

        /// <summary>
        /// The edges used by one face only, chained into polylines (a closed one ends on its first
        /// point); null when there is none.
        /// </summary>
        public Polyline[] GetNakedEdges()
        {
            var edgeUse = new Dictionary<(int, int), int>();
            var order = new List<(int, int)>();
            foreach (var f in FaceItems)
            {
                int[] corners = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                for (int i = 0; i < corners.Length; i++)
                {
                    int a = corners[i], b = corners[(i + 1) % corners.Length];
                    if (a == b) continue;
                    var key = a < b ? (a, b) : (b, a);
                    if (edgeUse.TryGetValue(key, out int count)) edgeUse[key] = count + 1;
                    else
                    {
                        edgeUse[key] = 1;
                        order.Add(key);
                    }
                }
            }

            var naked = order.Where(e => edgeUse[e] == 1).ToList();
            if (naked.Count == 0) return null;

            var neighbours = new Dictionary<int, List<(int, int)>>();
            foreach (var e in naked)
            {
                foreach (int v in new[] { e.Item1, e.Item2 })
                {
                    if (!neighbours.TryGetValue(v, out var list)) neighbours[v] = list = new List<(int, int)>();
                    list.Add(e);
                }
            }

            var used = new HashSet<(int, int)>();
            var result = new List<Polyline>();
            // Open chains start at their ends (vertices with an odd number of naked edges), the rest are loops.
            var starts = naked.SelectMany(e => new[] { e.Item1, e.Item2 }).Where(v => neighbours[v].Count % 2 == 1).ToList();
            starts.AddRange(naked.Select(e => e.Item1));
            foreach (int start in starts)
            {
                while (true)
                {
                    var free = neighbours[start].Where(e => !used.Contains(e)).Take(1).ToList();
                    if (free.Count == 0) break;
                    var chain = new Polyline { VertexPoints[start] };
                    int current = start;
                    var edge = free[0];
                    while (true)
                    {
                        used.Add(edge);
                        current = edge.Item1 == current ? edge.Item2 : edge.Item1;
                        chain.Add(VertexPoints[current]);
                        if (current == start) break;
                        var next = neighbours[current].Where(e => !used.Contains(e)).Take(1).ToList();
                        if (next.Count == 0) break;
                        edge = next[0];
                    }
                    result.Add(chain);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Samples the surface over its domain into a grid of quads (a quad with two coincident
        /// corners becomes a triangle). A straight direction gets one segment, a curved one 8 to 32
        /// by density; MaximumEdgeLength adds segments (at most 64 per direction).
        /// </summary>
        public static Mesh CreateFromSurface(Surface surface, MeshingParameters parameters)
        {
            if (surface == null) return null;
            parameters = parameters ?? MeshingParameters.Default;
            Interval du = surface.Domain(0), dv = surface.Domain(1);
            int nu = Divisions(surface, parameters, true);
            int nv = Divisions(surface, parameters, false);

            var mesh = new Mesh();
            for (int j = 0; j <= nv; j++)
                for (int i = 0; i <= nu; i++)
                    mesh.VertexPoints.Add(surface.PointAt(du.ParameterAt((double)i / nu), dv.ParameterAt((double)j / nv)));

            var box = mesh.GetBoundingBox(true);
            double tolerance = Math.Max(1e-12, box.Min.DistanceTo(box.Max) * 1e-9);
            for (int j = 0; j < nv; j++)
                for (int i = 0; i < nu; i++)
                {
                    int a = j * (nu + 1) + i;
                    int[] corners = { a, a + 1, a + nu + 2, a + nu + 1 };
                    var distinct = corners.Where((v, k) =>
                        mesh.VertexPoints[v].DistanceTo(mesh.VertexPoints[corners[(k + 3) % 4]]) > tolerance).ToList();
                    if (distinct.Count == 4) mesh.FaceItems.Add(new MeshFace(corners[0], corners[1], corners[2], corners[3]));
                    else if (distinct.Count == 3) mesh.FaceItems.Add(new MeshFace(distinct[0], distinct[1], distinct[2]));
                }
            mesh.FaceNormals.ComputeFaceNormals();
            return mesh;
        }

        private static int Divisions(Surface surface, MeshingParameters parameters, bool alongU)
        {
            const int samples = 32;
            Interval du = surface.Domain(0), dv = surface.Domain(1);
            double longest = 0;
            bool straight = true;
            foreach (double across in new[] { 0.0, 0.5, 1.0 })
            {
                var points = new List<Point3d>();
                for (int k = 0; k <= samples; k++)
                {
                    double t = (double)k / samples;
                    points.Add(alongU
                        ? surface.PointAt(du.ParameterAt(t), dv.ParameterAt(across))
                        : surface.PointAt(du.ParameterAt(across), dv.ParameterAt(t)));
                }
                double length = 0;
                for (int k = 1; k < points.Count; k++) length += points[k - 1].DistanceTo(points[k]);
                longest = Math.Max(longest, length);
                double chord = points[0].DistanceTo(points[samples]);
                if (length - chord > 1e-9 * Math.Max(1, length)) straight = false;
            }
            int n = straight ? 1 : (int)Math.Round(8 + 24 * Math.Max(0, Math.Min(1, parameters.Density)));
            if (parameters.MaximumEdgeLength > 0)
                n = Math.Max(n, (int)Math.Ceiling(longest / parameters.MaximumEdgeLength));
            return Math.Max(1, Math.Min(64, n));
        }

        /// <summary>One mesh per face of the Brep.</summary>
        public static Mesh[] CreateFromBrep(Brep brep, MeshingParameters meshingParameters)
        {
            if (brep == null) return null;
            return brep.Faces.Select(f => CreateFromSurface(f, meshingParameters)).ToArray();
        }

        /// <summary>
        /// Triangulates, within plane, the region bounded by the edge polylines: the one of largest
        /// area is the outline, the others are holes (with no edges the points in order form the
        /// outline). Vertices are the given points in their order; an edge point that is not among
        /// them is added after them. Triangles wind counter-clockwise seen from the plane's Z axis.
        /// </summary>
        public static Mesh CreateFromTessellation(IEnumerable<Point3d> points, IEnumerable<IEnumerable<Point3d>> edges, Plane plane, bool allowNewVertices)
        {
            // allowNewVertices is never read in this stub, so an edge point missing from points is
            // added whatever the flag says; the host allows extra vertices only when it is true.
            var mesh = new Mesh();
            var lookup = new Dictionary<(double, double, double), int>();
            int IndexOf(Point3d p)
            {
                var key = (p.X, p.Y, p.Z);
                if (!lookup.TryGetValue(key, out int index))
                {
                    index = mesh.VertexPoints.Count;
                    mesh.VertexPoints.Add(p);
                    lookup[key] = index;
                }
                return index;
            }
            foreach (var p in points ?? Enumerable.Empty<Point3d>())
            {
                var key = (p.X, p.Y, p.Z);
                if (!lookup.ContainsKey(key)) lookup[key] = mesh.VertexPoints.Count;
                mesh.VertexPoints.Add(p);
            }
            int pointCount = mesh.VertexPoints.Count;

            var rings = new List<List<int>>();
            foreach (var edge in edges ?? Enumerable.Empty<IEnumerable<Point3d>>())
            {
                if (edge == null) continue;
                rings.Add(Ring(edge.Select(IndexOf)));
            }
            if (rings.Count == 0) rings.Add(Ring(Enumerable.Range(0, pointCount).Select(i => IndexOf(mesh.VertexPoints[i]))));
            rings.RemoveAll(r => r.Count < 3);
            if (rings.Count == 0) return mesh;

            var uv = mesh.VertexPoints.Select(p =>
            {
                Vector3d d = p - plane.Origin;
                return (X: Vector3d.Dot(d, plane.XAxis), Y: Vector3d.Dot(d, plane.YAxis));
            }).ToList();
            double Area(List<int> ring)
            {
                double sum = 0;
                for (int i = 0; i < ring.Count; i++)
                {
                    var a = uv[ring[i]];
                    var b = uv[ring[(i + 1) % ring.Count]];
                    sum += a.X * b.Y - b.X * a.Y;
                }
                return sum / 2;
            }

            var outer = rings.OrderByDescending(r => Math.Abs(Area(r))).First();
            var holes = rings.Where(r => r != outer).ToList();
            if (Area(outer) < 0) outer.Reverse();
            foreach (var h in holes)
                if (Area(h) > 0) h.Reverse();

            var triangulator = new EarClipper(uv);
            var polygon = triangulator.MergeHoles(outer, holes);
            foreach (var (a, b, c) in triangulator.Triangulate(polygon))
                mesh.FaceItems.Add(new MeshFace(a, b, c));
            return mesh;
        }

        // Vertex indices of one outline, without repeats in a row and without the closing repeat.
        private static List<int> Ring(IEnumerable<int> indices)
        {
            var ring = new List<int>();
            foreach (int i in indices)
                if (ring.Count == 0 || ring[ring.Count - 1] != i) ring.Add(i);
            while (ring.Count > 1 && ring[0] == ring[ring.Count - 1]) ring.RemoveAt(ring.Count - 1);
            return ring;
        }
    }
}
