// Stand-in of the host (Rhino), not the host: the vertex, face, normal and colour lists of a mesh, and a Brep's surfaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Rhino.Geometry.Collections
{
    public class MeshVertexList
    {
        private readonly Mesh mesh;

        internal MeshVertexList(Mesh mesh)
        {
            this.mesh = mesh;
        }

        public int Count => mesh.VertexPoints.Count;

        public Point3f this[int index]
        {
            get
            {
                Point3d p = mesh.VertexPoints[index];
                return new Point3f((float)p.X, (float)p.Y, (float)p.Z);
            }
        }

        public void AddVertices(IEnumerable<Point3d> vertices)
        {
            mesh.VertexPoints.AddRange(vertices);
        }
    }

    public class MeshFaceList
    {
        private readonly Mesh mesh;

        internal MeshFaceList(Mesh mesh)
        {
            this.mesh = mesh;
        }

        public int Count => mesh.FaceItems.Count;

        public MeshFace this[int index] => mesh.FaceItems[index];

        public int AddFace(int vertex1, int vertex2, int vertex3) => AddFace(new MeshFace(vertex1, vertex2, vertex3));

        public int AddFace(int vertex1, int vertex2, int vertex3, int vertex4) => AddFace(new MeshFace(vertex1, vertex2, vertex3, vertex4));

        internal int AddFace(MeshFace face)
        {
            mesh.FaceItems.Add(face);
            mesh.FacesChanged();
            return mesh.FaceItems.Count - 1;
        }

        /// <summary>Adds the faces and gives their new indices.</summary>
        public int[] AddFaces(IEnumerable<MeshFace> faces)
        {
            int first = mesh.FaceItems.Count;
            mesh.FaceItems.AddRange(faces);
            mesh.FacesChanged();
            return Enumerable.Range(first, mesh.FaceItems.Count - first).ToArray();
        }

        public void Clear()
        {
            mesh.FaceItems.Clear();
            mesh.FaceNormalItems.Clear();
        }

        /// <summary>Removes the faces at the given indices (vertices stay) and gives how many went.</summary>
        public int DeleteFaces(IEnumerable<int> faceIndexes)
        {
            var doomed = new HashSet<int>(faceIndexes.Where(i => i >= 0 && i < mesh.FaceItems.Count));
            if (doomed.Count == 0) return 0;
            var kept = mesh.FaceItems.Where((f, i) => !doomed.Contains(i)).ToList();
            mesh.FaceItems.Clear();
            mesh.FaceItems.AddRange(kept);
            mesh.FacesChanged();
            return doomed.Count;
        }

        /// <summary>
        /// Moves the faces at the given indices into a new mesh (with their vertices and colours)
        /// and removes them from this one.
        /// </summary>
        public Mesh ExtractFaces(IEnumerable<int> faceIndices)
        {
            var indices = faceIndices.Where(i => i >= 0 && i < mesh.FaceItems.Count).Distinct().ToList();
            var extracted = new Mesh();
            bool colours = mesh.HasVertexColors;
            var map = new Dictionary<int, int>();
            int Map(int v)
            {
                if (!map.TryGetValue(v, out int n))
                {
                    n = extracted.VertexPoints.Count;
                    extracted.VertexPoints.Add(mesh.VertexPoints[v]);
                    if (colours) extracted.ColorItems.Add(mesh.ColorItems[v]);
                    map[v] = n;
                }
                return n;
            }
            foreach (int i in indices)
            {
                MeshFace f = mesh.FaceItems[i];
                extracted.FaceItems.Add(f.IsQuad
                    ? new MeshFace(Map(f.A), Map(f.B), Map(f.C), Map(f.D))
                    : new MeshFace(Map(f.A), Map(f.B), Map(f.C)));
            }
            DeleteFaces(indices);
            if (mesh.FaceNormalItems.Count > 0) extracted.FaceNormals.ComputeFaceNormals();
            return extracted;
        }

        /// <summary>
        /// Removes faces with a vertex index out of range or with fewer than three distinct
        /// vertices; a quad with two equal corners becomes a triangle. Gives the number of faces changed or removed.
        /// </summary>
        public int CullDegenerateFaces()
        {
            int changed = 0;
            var kept = new List<MeshFace>();
            int count = mesh.VertexPoints.Count;
            foreach (var f in mesh.FaceItems)
            {
                int[] corners = f.IsQuad ? new[] { f.A, f.B, f.C, f.D } : new[] { f.A, f.B, f.C };
                if (corners.Any(v => v < 0 || v >= count))
                {
                    changed++;
                    continue;
                }
                // Drop a corner equal to the one before it (cyclically).
                var distinct = corners.Where((v, i) => v != corners[(i + corners.Length - 1) % corners.Length]).ToList();
                if (distinct.Count < 3 || distinct.Distinct().Count() != distinct.Count)
                {
                    changed++;
                    continue;
                }
                if (distinct.Count != corners.Length)
                {
                    changed++;
                    kept.Add(new MeshFace(distinct[0], distinct[1], distinct[2]));
                }
                else kept.Add(f);
            }
            if (changed > 0)
            {
                mesh.FaceItems.Clear();
                mesh.FaceItems.AddRange(kept);
                mesh.FacesChanged();
            }
            return changed;
        }
    }

    public class MeshFaceNormalList
    {
        private readonly Mesh mesh;

        internal MeshFaceNormalList(Mesh mesh)
        {
            this.mesh = mesh;
        }

        /// <summary>0 until the normals are computed.</summary>
        public int Count => mesh.FaceNormalItems.Count;

        public Vector3f this[int index] => mesh.FaceNormalItems[index];

        /// <summary>One unit normal per face: (B-A)x(C-A) for triangles, the diagonals' cross product for quads.</summary>
        public bool ComputeFaceNormals()
        {
            mesh.FaceNormalItems.Clear();
            foreach (var f in mesh.FaceItems)
            {
                Vector3d n = mesh.FaceNormal(f);
                mesh.FaceNormalItems.Add(new Vector3f((float)n.X, (float)n.Y, (float)n.Z));
            }
            return true;
        }
    }

    public class MeshVertexColorList : IEnumerable<Color>
    {
        private readonly Mesh mesh;

        internal MeshVertexColorList(Mesh mesh)
        {
            this.mesh = mesh;
        }

        public int Count => mesh.ColorItems.Count;

        public Color this[int index]
        {
            get => mesh.ColorItems[index];
            set => mesh.ColorItems[index] = value;
        }

        /// <summary>Sets the colour of vertex index, growing the list (in black) up to it when needed.</summary>
        public bool SetColor(int index, Color color)
        {
            if (index < 0) return false;
            while (mesh.ColorItems.Count <= index) mesh.ColorItems.Add(Color.Black);
            mesh.ColorItems[index] = color;
            return true;
        }

        public IEnumerator<Color> GetEnumerator() => mesh.ColorItems.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class BrepSurfaceList
    {
        private readonly List<Surface> surfaces;

        internal BrepSurfaceList(List<Surface> surfaces)
        {
            this.surfaces = surfaces;
        }

        public Surface this[int index] => surfaces[index];
    }
}
