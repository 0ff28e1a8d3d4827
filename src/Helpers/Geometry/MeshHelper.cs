/*
 * Converts and analyses Rhino meshes for Grasshopper. ParseToJoinedMesh turns each input through
 * ConvertToMesh, either in parallel or in a loop. It appends the results in input order and
 * finishes with CleanMesh. CreateMeshWithHoles and CurveCurveIntersection share one routine. That
 * routine flattens polyline points, tags each point with its polyline and index windows of
 * non-adjacent points, tessellates, and tests every face against those windows. Other methods
 * split faces by orientation, explode faces into separate meshes, and measure face slope or
 * triangle area.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using Plane = Rhino.Geometry.Plane;

namespace Zalbedex.Helpers.Geometry
{
    public static class MeshHelper
    {
        /// <summary>
        /// boundingBox is set on every path, so callers can read it even when null is returned.
        /// </summary>
        public static Mesh ParseToJoinedMesh(List<IGH_GeometricGoo> geometricGoos, out BoundingBox boundingBox, bool parallel = true, MeshingParameters meshingParameters = null)
        {
            boundingBox = new BoundingBox();
            // With no input the method returns null, and boundingBox keeps the default value set
            // just above.
            if (geometricGoos.Count == 0) return null;

            Mesh[] meshes = new Mesh[geometricGoos.Count];
            Mesh mesh = new Mesh();

            // The default is filled in here, so ConvertToMesh never falls back to its own
            // density-0 parameters when called from this method.
            meshingParameters = meshingParameters ?? MeshingParameters.Default;


            if (parallel)
            {
                // Each iteration writes only its own slot of meshes, so the parallel writes need
                // no lock and the input order is kept.
                Parallel.For(0, geometricGoos.Count, i =>
                {
                    meshes[i] = ConvertToMesh(geometricGoos[i], meshingParameters);
                });
            }
            else
            {
                for (int i = 0; i < geometricGoos.Count; i++)
                {
                    meshes[i] = ConvertToMesh(geometricGoos[i], meshingParameters);
                }
            }

            // Inputs that ConvertToMesh could not handle are null and are skipped.
            foreach (var m in meshes)
            {
                if (m != null) mesh.Append(m);
            }

            CleanMesh(mesh);

            // The accurate box is taken after cleaning, so it reflects the welded and culled
            // result.
            boundingBox = mesh.GetBoundingBox(true);

            return mesh;

        }

        /// <summary>
        /// Converts any Grasshopper intersectable geometry into a mesh.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static Mesh ConvertToMesh(IGH_GeometricGoo shape, MeshingParameters mp = null)
        {
            // If the input is already a mesh, return it. Otherwise, convert it into a mesh.
            if (shape is Mesh || shape is GH_Mesh)
            {
                // GH_Convert extracts the wrapped geometry, and the as-cast gives null if it is
                // not a mesh.
                return GH_Convert.ToGeometryBase(shape) as Mesh;
            }
            else if (shape is Brep || shape is GH_Brep)
            {
                var brep = GH_Convert.ToGeometryBase(shape) as Brep;
                // With no parameters given, a brep is meshed at density 0.
                mp = mp ?? new MeshingParameters(0);
                var meshes = Mesh.CreateFromBrep(brep, mp);
                // A brep that cannot be meshed gives null, as other unmeshable input does.
                if (meshes == null || meshes.Length == 0) return null;
                // The first returned mesh serves as the accumulator, and the remaining ones are
                // appended onto it.
                var mesh = meshes[0];
                for (int i = 1; i < meshes.Length; i++)
                {
                    mesh.Append(meshes[i]);
                }
                return mesh;
            }

            // Geometry that is neither mesh nor brep yields null. ParseToJoinedMesh skips such
            // results.
            return null;

        }

        /// <summary>
        /// Modifies the mesh in place, and the order of steps matters. Welding with an angle
        /// tolerance of 0.4π (72°) merges vertices across edges that meet at less than that angle.
        /// Degenerate faces are then culled. Normals are rebuilt for the changed topology. Compact
        /// comes last to drop vertices that no face uses any more.
        /// </summary>
        public static void CleanMesh(Mesh joinedMesh)
        {
            joinedMesh.Weld(0.4 * Math.PI);
            joinedMesh.Faces.CullDegenerateFaces();
            joinedMesh.RebuildNormals();
            joinedMesh.Compact();
        }


        /// <summary>
        /// Heron's formula from the three side lengths. Example: sides 3, 4, 5 give s = 6 and area
        /// sqrt(6*3*2*1) = 6.
        /// </summary>
        public static double TriangleArea(in Point3d a, in Point3d b, in Point3d c)
        {
            double bc = b.DistanceTo(c);
            double ac = a.DistanceTo(c);
            double ab = a.DistanceTo(b);
            double s = (ab + ac + bc) / 2;
            // Rounding on a nearly collinear triangle can make the product slightly negative; it is
            // taken as 0, so the area is 0 rather than NaN.
            return Math.Sqrt(Math.Max(0, s * (s - ab) * (s - ac) * (s - bc)));
        }

        /// <summary>
        /// Function for creating a mesh from a curve with holes. Faster than Brep.CreatePlaneSurface
        /// </summary>
        /// <param name="polylines"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static Mesh CreateMeshWithHoles(Polyline[] polylines, out string msg)
        {

            // Some warning templates
            object crossingLinesLock = new object();
            // Set from parallel face checks under crossingLinesLock. When true, msg reports
            // possibly crossing curves.
            bool crossingLines = false;

            // Collect all points from all polylines
            // Keep track of polylines
            int len = polylines.Length;
            // pointsRanges[k] is the point count of polyline k. Summed in order, these counts give
            // each polyline's starting offset in the flattened points array.
            int[] pointsRanges = new int[len];
            Point3d[][] pts = new Point3d[len][];
            Parallel.For(0, len, i =>
            {
                // Each parallel iteration fills only its own slot.
                pts[i] = polylines[i].ToArray();
                pointsRanges[i] = pts[i].Length;
            });

            // Python equiv points = sum(pts, [])
            Point3d[] points = pts.SelectMany(x => x).ToArray();


            // Points with relations, important so that the tessellation
            // function does not create points in between points in the polylines.
            int count = points.Length;
            // One entry per flattened point. cis is the owning polyline. The pairs (AA,BB) and
            // (CC,DD) are exclusive index ranges covering the points of the same polyline that are
            // not next to it. For a 5-point polyline starting at 0, point 2 gets -1,1,3,5. That
            // covers points 0 and 4, while neighbours 1 and 3 fall outside.
            int[] cis = new int[count], AA = new int[count], BB = new int[count], CC = new int[count], DD = new int[count];

            int start = 0;
            // start is read inside the lambda. This works because Parallel.For returns before
            // start is advanced for the next polyline.
            for (int k = 0; k < len; k++)
            {
                Parallel.For(0, pointsRanges[k], i =>
                {
                    int index = start + i;
                    cis[index] = k; // CONTROLLED COLISION INDEX >:)
                    // With fewer than four points, the windows cover every other point of the
                    // polyline, because nothing is excluded as a neighbour.
                    if (pointsRanges[k] < 4)
                    {
                        AA[index] = start - 1;
                        BB[index] = index;
                        CC[index] = index;
                        DD[index] = start + pointsRanges[k];

                    }
                    else
                    {
                        // The first two points and the last two get special windows. i=0 excludes
                        // point 1 and the last point. i=1 covers only points from index+2 onward.
                        // i=n-2 covers the start up to index-2. i=n-1 covers points 1 to n-3,
                        // leaving out point 0 and point n-2.
                        if (i == 0)
                        {
                            AA[index] = index;
                            BB[index] = index;
                            CC[index] = index + 1;
                            DD[index] = start + pointsRanges[k] - 1;
                        }
                        else if (i == 1)
                        {
                            AA[index] = index;
                            BB[index] = index;
                            CC[index] = index + 1;
                            DD[index] = start + pointsRanges[k];
                        }
                        else if (i == pointsRanges[k] - 2)
                        {
                            AA[index] = start - 1;
                            BB[index] = index - 1;
                            CC[index] = index;
                            DD[index] = index;
                        }
                        else if (i == pointsRanges[k] - 1)
                        {
                            AA[index] = start;
                            BB[index] = index - 1;
                            CC[index] = index;
                            DD[index] = index;
                        }
                        else
                        {
                            AA[index] = start - 1;
                            BB[index] = index - 1;
                            CC[index] = index + 1;
                            DD[index] = start + pointsRanges[k];
                        }
                    }
                });

                start += pointsRanges[k];
            }


            // Tessellates all flattened points in the world XY plane, with the polylines passed as
            // edges. Vertex indices below count map straight back to points and to the tag arrays.
            Mesh mesh = Mesh.CreateFromTessellation(points, polylines, Plane.WorldXY, false);
            var deadIndices = new ConcurrentBag<int>();
            var collidingFaces = new ConcurrentBag<MeshFace>();

            Parallel.For(0, mesh.Faces.Count, i =>
            {
                int A = mesh.Faces[i].A;
                int B = mesh.Faces[i].B;
                int C = mesh.Faces[i].C;
                // A vertex index at or beyond the point count is not one of the input points. Such
                // a face is collected as colliding, and the curves are flagged as possibly
                // crossing.
                if (A >= AA.Length || A >= BB.Length || A >= CC.Length || A >= DD.Length ||
                    B >= AA.Length || B >= BB.Length || B >= CC.Length || B >= DD.Length)
                {
                    collidingFaces.Add(mesh.Faces[i]);

                    lock (crossingLinesLock)
                    {
                        crossingLines = true;
                    }

                    return; // Mesh is already borked, do nothing.

                }

                // The face has an edge from A, or from B to C, that joins two non-adjacent points
                // of the same polyline. Such a face may lie across the inside of that polyline.
                if ((B > AA[A] && B < BB[A]) ||
                    (B > CC[A] && B < DD[A]) ||
                    (C > AA[A] && C < BB[A]) ||
                    (C > CC[A] && C < DD[A]) ||
                    (C > AA[B] && C < BB[B]) ||
                    (C > CC[B] && C < DD[B])
                    )
                {
                    // If 2-negative polyline, then no more work than...
                    // Figure out if we are inside the inner polyline;
                    if (cis[A] > 0 && points.Length > C &&
                        CurveHelper.PointInPolygon((points[A] + points[B] + points[C]) / 3,
                            polylines[cis[A]].ToArray()))
                    {
                        deadIndices.Add(i);
                    }
                }

            });


            // If any face was colliding, the mesh is reduced to just those faces. Otherwise only
            // the hole faces are removed.
            if (collidingFaces.Count > 0)
            {
                mesh.Faces.Clear();
                mesh.Faces.AddFaces(collidingFaces);
            }
            else
            {
                mesh.Faces.DeleteFaces(deadIndices);
            }

            if (crossingLines) msg = "Some curves might cross.";
            else msg = string.Empty;

            return mesh;
        }

        /// <summary>
        /// Builds the same tagged tessellation as CreateMeshWithHoles. Instead of a mesh it returns
        /// an n-by-n matrix marking which polylines own vertices of faces that reference indices
        /// beyond the input points.
        /// </summary>
        public static bool[,] CurveCurveIntersection(Polyline[] polylines)
        {
            bool[,] results = new bool[polylines.Length, polylines.Length];
            // Collect all points from all polylines
            // Keep track of polylines
            int len = polylines.Length;
            int[] pointsRanges = new int[len];
            Point3d[][] pts = new Point3d[len][];
            Parallel.For(0, len, i =>
            {
                pts[i] = polylines[i].ToArray();
                pointsRanges[i] = pts[i].Length;
            });

            // Python equiv points = sum(pts, [])
            Point3d[] points = pts.SelectMany(x => x).ToArray();


            // Points with relations, important so that the tessellation
            // function does not create points in between points in the polylines.
            int count = points.Length;
            // The same per-point polyline and window tags as in CreateMeshWithHoles. They are
            // built the same way, with start advanced only after each Parallel.For finishes.
            int[] cis = new int[count], AA = new int[count], BB = new int[count], CC = new int[count], DD = new int[count];

            int start = 0;
            for (int k = 0; k < len; k++)
            {
                Parallel.For(0, pointsRanges[k], i =>
                {
                    int index = start + i;
                    cis[index] = k; // CONTROLLED COLISION INDEX >:)
                    if (pointsRanges[k] < 4)
                    {
                        AA[index] = start - 1;
                        BB[index] = index;
                        CC[index] = index;
                        DD[index] = start + pointsRanges[k];

                    }
                    else
                    {
                        if (i == 0)
                        {
                            AA[index] = index;
                            BB[index] = index;
                            CC[index] = index + 1;
                            DD[index] = start + pointsRanges[k] - 1;
                        }
                        else if (i == 1)
                        {
                            AA[index] = index;
                            BB[index] = index;
                            CC[index] = index + 1;
                            DD[index] = start + pointsRanges[k];
                        }
                        else if (i == pointsRanges[k] - 2)
                        {
                            AA[index] = start - 1;
                            BB[index] = index - 1;
                            CC[index] = index;
                            DD[index] = index;
                        }
                        else if (i == pointsRanges[k] - 1)
                        {
                            AA[index] = start;
                            BB[index] = index - 1;
                            CC[index] = index;
                            DD[index] = index;
                        }
                        else
                        {
                            AA[index] = start - 1;
                            BB[index] = index - 1;
                            CC[index] = index + 1;
                            DD[index] = start + pointsRanges[k];
                        }
                    }
                });

                start += pointsRanges[k];
            }


            Mesh mesh = Mesh.CreateFromTessellation(points, polylines, Plane.WorldXY, false);
            var deadIndices = new ConcurrentBag<int>();
            var collidingFaces = new ConcurrentBag<MeshFace>();

            Parallel.For(0, mesh.Faces.Count, i =>
            {
                int A = mesh.Faces[i].A;
                int B = mesh.Faces[i].B;
                int C = mesh.Faces[i].C;
                if (A >= AA.Length || A >= BB.Length || A >= CC.Length || A >= DD.Length ||
                    B >= AA.Length || B >= BB.Length || B >= CC.Length || B >= DD.Length)
                {
                    collidingFaces.Add(mesh.Faces[i]);

                    // The polylines that own the face's original vertices are flagged as crossing
                    // each other.
                    var owners = new[] { A, B, C }.Where(v => v < cis.Length).Select(v => cis[v]).ToList();
                    // Every ordered pair is set, the diagonal included. A face touching polylines
                    // 0 and 2 sets [0,0], [0,2], [2,0] and [2,2]. Vertices beyond the input points
                    // are filtered out before the lookup into cis.
                    foreach (int p in owners)
                        foreach (int q in owners)
                            results[p, q] = true;

                    return; // Mesh is already borked, do nothing.

                }

                if ((B > AA[A] && B < BB[A]) ||
                    (B > CC[A] && B < DD[A]) ||
                    (C > AA[A] && C < BB[A]) ||
                    (C > CC[A] && C < DD[A]) ||
                    (C > AA[B] && C < BB[B]) ||
                    (C > CC[B] && C < DD[B])
                    )
                {
                    // If 2-negative polyline, then no more work than...
                    // Figure out if we are inside the inner polyline;
                    if (cis[A] > 0 && points.Length > C &&
                        CurveHelper.PointInPolygon((points[A] + points[B] + points[C]) / 3,
                            polylines[cis[A]].ToArray()))
                    {
                        deadIndices.Add(i);
                    }
                }

            });


            if (collidingFaces.Count > 0)
            {
                mesh.Faces.Clear();
                mesh.Faces.AddFaces(collidingFaces);
            }
            else
            {
                mesh.Faces.DeleteFaces(deadIndices);
            }

            return results;
        }

        /// <summary>
        /// Works on a copy, so the caller's mesh is not changed. ExtractFaces removes the chosen
        /// faces from the copy, and the vertical faces are removed before the horizontal ones are
        /// picked. Whatever remains becomes otherMesh, but only if the copy is still valid.
        /// Otherwise otherMesh stays an empty mesh.
        /// </summary>
        public static void SortFaces(Mesh mesh, out Mesh verticalMesh, out Mesh horizontalMesh, out Mesh otherMesh)
        {
            mesh = mesh.DuplicateMesh();
            verticalMesh = new Mesh();
            horizontalMesh = new Mesh();
            otherMesh = new Mesh();

            List<int> toVertical = new List<int>();
            List<int> toHorizontal = new List<int>();

            double toleranceAngle = RhinoMath.ToRadians(5);

            MeshFaceList faceList = mesh.Faces;
            MeshFaceNormalList normalList = mesh.FaceNormals;
            // Face normals are computed only when the mesh has none, so normals already stored on
            // the mesh are used as they are.
            if (normalList.Count == 0) normalList.ComputeFaceNormals();

            for (int i = 0; i < faceList.Count; i++)
            {
                Vector3d normal = (Vector3d)normalList[i];

                // Vertical means the face normal lies within 5 degrees of perpendicular to the Z
                // axis.
                if (normal.IsPerpendicularTo(Vector3d.ZAxis, toleranceAngle))
                {
                    toVertical.Add(i);
                }
            }
            verticalMesh.Append(mesh.Faces.ExtractFaces(toVertical));
            // The face list shrank after the extraction, so the normals are recomputed to line up
            // with the remaining face indices. faceList is a live view of the same faces, so its
            // Count also drops.
            normalList.ComputeFaceNormals();

            for (int i = 0; i < faceList.Count; i++)
            {
                // IsParallelTo returns 1 or -1 for same or opposite direction, so both upward- and
                // downward-facing faces count as horizontal. It uses its default angle tolerance,
                // not the 5 degrees above.
                if (((Vector3d)normalList[i]).IsParallelTo(Vector3d.ZAxis) != 0) toHorizontal.Add(i);
            }
            horizontalMesh.Append(mesh.Faces.ExtractFaces(toHorizontal));

            if (mesh.IsValid) otherMesh = mesh;
        }

        /// <summary>
        /// Meshes each brep face separately with the same parameters and appends all of them into
        /// one mesh. Shared edges between faces are not welded here.
        /// </summary>
        public static Mesh CreateMeshFromBrepFaceList(List<BrepFace> brepFaceList, MeshingParameters mp)
        {
            Mesh assembledMesh = new Mesh();

            for (int i = 0; i < brepFaceList.Count; i++)
            {
                // Create a mesh for each Brep face using the provided meshing parameters; the face
                // is meshed as a brep of its own, so its trims are kept
                Mesh[] faceMeshes = Mesh.CreateFromBrep(brepFaceList[i].DuplicateFace(false), mp);

                // Add the mesh for this face to the assembled mesh
                assembledMesh.Append(faceMeshes);
            }
            return assembledMesh;
        }

        /// <summary>
        /// Returns one mesh per face, each with its own copied vertices, in face order. When the
        /// source has one colour per vertex, all corners of a new face get the colour of the source
        /// face's A vertex.
        /// </summary>
        public static List<Mesh> ExplodeMeshToFaces(Mesh iMesh)
        {
            var mReturn = new List<Mesh>(iMesh.Faces.Count);
            for (int i = 0; i < iMesh.Faces.Count; i++)
            {
                Mesh tempMesh = new Mesh();
                Color? tempColor;
                var pts = MeshFacePoints(iMesh, i, out tempColor);
                tempMesh.Vertices.AddVertices(pts);
                if (pts.Count > 3)
                {
                    tempMesh.Faces.AddFace(0, 1, 2, 3);
                    if (tempColor.HasValue)
                    {
                        for (int f = 0; f < 4; f++)
                        {
                            tempMesh.VertexColors.SetColor(f, tempColor.Value);
                        }
                    }
                }
                else
                {
                    tempMesh.Faces.AddFace(0, 1, 2);
                    if (tempColor.HasValue)
                    {
                        for (int f = 0; f < 3; f++)
                        {
                            tempMesh.VertexColors.SetColor(f, tempColor.Value);
                        }
                    }

                }

                mReturn.Add(tempMesh);
            }

            return mReturn;

        }

        public static List<Point3d> MeshFacePoints(Mesh iMesh, int iIndex, out Color? oColor)
        {
            var mReturn = new List<Point3d>();
            // Colours are read only when there is exactly one colour per vertex. Otherwise oColor
            // is null.
            if (iMesh.VertexColors.Count == iMesh.Vertices.Count)
            {
                oColor = iMesh.VertexColors[iMesh.Faces[iIndex].A];
            }
            else
            {
                oColor = null;
            }

            // Quad is tested first because a triangle stores C equal to D. Testing triangle first
            // could misread a quad's layout.
            if (iMesh.Faces[iIndex].IsQuad)
            {
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].A]);
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].B]);
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].C]);
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].D]);
            }
            else if (iMesh.Faces[iIndex].IsTriangle)
            {
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].A]);
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].B]);
                mReturn.Add(iMesh.Vertices[iMesh.Faces[iIndex].C]);
            }
            return mReturn;
        }

/// <summary>
/// Overwrites the mesh's face normals, then returns one angle per face in radians between the Z
/// axis and the face normal. The result is 0 for an upward-facing flat face, π/2 for a vertical
/// face and π for a downward-facing one.
/// </summary>
public static List<double> GetSlope(Mesh simMesh)
        {
            //construct face normals

            simMesh.FaceNormals.ComputeFaceNormals();
            List<double> vertSlope = new List<double>();

            for (int i = 0; i < simMesh.Faces.Count; i++)
            {
                double angle = Vector3d.VectorAngle(Vector3d.ZAxis, (Vector3d)simMesh.FaceNormals[i]);
                vertSlope.Add(angle);
            }

            return vertSlope;
        }

    }
}
