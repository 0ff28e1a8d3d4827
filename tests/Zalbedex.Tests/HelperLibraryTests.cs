/*
 * Exercises the helper library on a fresh host built by HostTest. The tests drive a face drop-down
 * with simulated canvas clicks and round-trip it through a memory chunk, check canvas zoom and
 * runtime messages, tie unit conversions to the Rhino document's model units, and cover
 * interpolation and matrix slices, value formatting and slopes, colour ramps and palettes,
 * labelled menu entries, and mesh joining, sorting and exploding. Each test makes its own objects,
 * adds them with Add and, where an output matters, calls Solve before reading it back with Out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Geometry;
using Xunit;
using Zalbedex.Constants;
using Zalbedex.Extensions;
using Zalbedex.GHCustomControl.Controls;
using Zalbedex.Helpers;
using Zalbedex.Helpers.Basic;
using Zalbedex.Helpers.Geometry;
using Plane = Rhino.Geometry.Plane;

namespace Zalbedex.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test starts from the reset Rhino document
    /// and new canvas that the HostTest constructor makes.
    /// </summary>
    public class HelperLibraryTests : HostTest
    {
        /// <summary>A component with a drop-down of three items on its face; its output is the drop-down's value.</summary>
        private class PickComponent : Grasshopper_ZalbedexTemplateCustomComponent
        {
            /// <summary>
            /// The first two items carry the objects 1.0 and 2.0, and the third carries none.
            /// Before any click the solved output is 1.0, which fits item 0 being the starting
            /// choice.
            /// </summary>
            public readonly DropDown Drop = new DropDown("Mode", "pick one", 0,
                new DropDownItem("Low", "", 0, null, 1.0), new DropDownItem("Mid", "", 1, null, 2.0), new DropDownItem("High", "", 2));

            /// <summary>
            /// The control is attached in the constructor, so every instance has its drop-down
            /// before anything is written or read, including the fresh one built to read the chunk
            /// back.
            /// </summary>
            public PickComponent() : base("Pick", "Pick", "test") => AddCustomControl(Drop);
            public override Guid ComponentGuid => new Guid("5d7c0c55-7a55-4c8e-9a3e-0c0de0000019");
            protected override void RegisterInputParams(GH_InputParamManager pManager) { }
            protected override void RegisterOutputParams(GH_OutputParamManager pManager) =>
                pManager.AddGenericParameter("Value", "V", "", GH_ParamAccess.item);
            /// <summary>
            /// The output is whatever CurrentValue holds. The test shows this is the item's object
            /// when it has one and the item's name when it does not.
            /// </summary>
            protected override void SolveInstance(IGH_DataAccess DA) => DA.SetData(0, Drop.CurrentValue);
        }

        /// <summary>
        /// Has a zero member on purpose: the GetFlags test expects None in the result for Left |
        /// Top, alongside the two set bits.
        /// </summary>
        [Flags] private enum Sides { None = 0, Left = 1, Right = 2, Top = 4 }

        /// <summary>
        /// Adds one quad per run of four corners, in the order given, and shares no vertices
        /// between faces. Two quads that meet at an edge therefore still have eight vertices. The
        /// corner count is expected to be a multiple of four.
        /// </summary>
        private static Mesh Quads(params Point3d[] corners)
        {
            var mesh = new Mesh();
            mesh.Vertices.AddVertices(corners);
            // With twelve corners the faces use vertices 0-3, 4-7 and 8-11.
            for (int i = 0; i < corners.Length; i += 4) mesh.Faces.AddFace(i, i + 1, i + 2, i + 3);
            return mesh;
        }

        private static Point3d P(double x, double y, double z = 0) => new Point3d(x, y, z);

        [Fact]
        public void DropDownLaysOutItsItemsAndSelectsTheClickedOne()
        {
            // Solve runs before the first read so the output already holds the default value. The
            // canvas is refreshed here and before each reopen, so the clicks land on laid-out
            // rectangles.
            var c = Add(new PickComponent());
            Solve();
            var canvas = Instances.ActiveCanvas;
            canvas.Refresh();
            var drop = c.Drop;
            Assert.Equal(24, drop.Bounds.Height);
            Assert.Equal(1.0, Assert.Single(Out(c)));   // the default item's object

            canvas.MouseDown(Center(drop.ActiveZone), MouseButtons.Left);   // the selector bar opens the list
            Assert.False(drop.Closed);
            // The open height is 16 * 4 + 4 = 68. This equals the first item's 20 px offset plus
            // three rows of 16, so the last item ends at the control's bottom edge and every item
            // rectangle fits inside the control.
            Assert.Equal(16 * 4 + 4, drop.Bounds.Height);
            for (int i = 0; i < 3; i++)
            {
                // Item i starts 20 + 16i below the control's top: 20, 36 and 52 for the three
                // items.
                Assert.Equal(drop.Bounds.Y + 20 + 16 * i, drop.Items[i].Bounds.Y);
                Assert.Equal(16, drop.Items[i].Bounds.Height);
                Assert.True(drop.Bounds.Contains(drop.Items[i].Bounds));
            }

            // One click on item 1 selects it, closes the list and triggers a new solution. The
            // output, read without calling Solve, already shows 2.0.
            canvas.MouseDown(Center(drop.Items[1].Bounds), MouseButtons.Left);
            Assert.Equal(1, drop.SelectedItem);
            Assert.True(drop.Closed);
            Assert.Equal(2.0, Assert.Single(Out(c)));   // the new value reached the solution

            canvas.Refresh();
            canvas.MouseDown(Center(drop.ActiveZone), MouseButtons.Left);
            canvas.MouseDown(Center(drop.Items[2].Bounds), MouseButtons.Left);
            Assert.Equal("High", Assert.Single(Out(c)));   // an item without an object gives its name

            canvas.Refresh();
            canvas.MouseDown(Center(drop.ActiveZone), MouseButtons.Left);
            // The click is 5 px above the control's top edge. It closes the list, and the
            // selection stays at item 2.
            canvas.MouseDown(new PointF(drop.Bounds.X + 1, drop.Bounds.Y - 5), MouseButtons.Left);   // on the component, off the list
            Assert.True(drop.Closed);
            Assert.Equal(2, drop.SelectedItem);

            // Write serialises the selection. Read restores it into a new instance, which is then
            // added and solved so its output can be compared.
            var chunk = new GH_IO.Serialization.GH_MemoryChunk();
            c.Write(chunk);
            var read = new PickComponent();
            read.Read(chunk);
            Add(read);
            Solve();
            Assert.Equal((2, "High"), (read.Drop.SelectedItem, Assert.Single(Out(read))));   // read back with its selection
        }

        /// <summary>
        /// Centre of a rectangle in canvas coordinates, used as the click point.
        /// </summary>
        private static PointF Center(RectangleF r) => new PointF(r.X + r.Width / 2, r.Y + r.Height / 2);

        [Fact]
        public void ZoomToComponentsSelectsOnlyThemAndCentresTheViewportOnThem()
        {
            var a = Add(new PickComponent());
            var b = Add(new PickComponent());
            a.Attributes.Selected = true;
            var viewport = Instances.ActiveCanvas.Viewport;

            // An object that was never added to the document leaves the viewport as it was: zoom 1
            // and no X translation.
            GH_Canvas_Helper.ZoomToComponents(new IGH_ActiveObject[] { new PickComponent() });   // not in the document
            Assert.Equal(1f, viewport.Zoom);
            Assert.Equal(0f, viewport.Tx);

            GH_Canvas_Helper.ZoomToComponents(new IGH_ActiveObject[] { b });
            // Zooming to b also clears the earlier selection of a.
            Assert.False(a.Attributes.Selected);
            Assert.True(b.Attributes.Selected);
            var box = b.Attributes.Bounds;
            // Fits the box into 1200 x 800, divides by 1.5 and clamps to 0.2..10. A 100 x 50 box
            // gives min(12, 16) = 12, then 12 / 1.5 = 8, which is inside the range, so the zoom is
            // 8.
            float zoom = Math.Min(10f, Math.Max(0.2f, Math.Min(1200 / box.Width, 800 / box.Height) / 1.5f));
            Assert.Equal(zoom, viewport.Zoom, 4);
            // The box centre, mapped through zoom and translation, must land on x 600, half of
            // 1200. The tolerance equals the zoom, which is one canvas unit on screen.
            Assert.Equal(600, (box.X + box.Width / 2) * viewport.Zoom + viewport.Tx, zoom);
            Assert.Equal(400, (box.Y + box.Height / 2) * viewport.Zoom + viewport.Ty, zoom);

            b.NickName = "Target";
            // The messages go to the object whose nickname matches the last argument, so b is
            // renamed first and a gets no warnings.
            GH_Canvas_Helper.DisplayRunTimeMsgs(new List<string> { "one", "two" }, GH_RuntimeMessageLevel.Warning, "Target");
            Assert.Equal(new[] { "one", "two" }, b.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Empty(a.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Theory]
        [InlineData(UnitSystem.Millimeters, 0.001)]
        [InlineData(UnitSystem.Centimeters, 0.01)]
        [InlineData(UnitSystem.Meters, 1.0)]
        [InlineData(UnitSystem.Feet, 0.3048)]
        public void UnitConversionFollowsTheModelUnits(UnitSystem units, double metresPerUnit)
        {
            // The same call 1.0.ToMeter() gives a different result for each case, so the
            // conversions follow the active document's model units, set here before the call.
            RhinoDoc.ActiveDoc.ModelUnitSystem = units;
            // For millimetres: ToMeter 0.001, FromMeter 1000, ToM2 0.000001 and FromM2 1,000,000.
            // The last check asks for only six decimals because its value is large.
            Assert.Equal(metresPerUnit, 1.0.ToMeter(), 9);
            Assert.Equal(1 / metresPerUnit, 1.0.FromMeter(), 9);
            Assert.Equal(metresPerUnit * metresPerUnit, 1.0.ToM2(), 12);
            Assert.Equal(1 / (metresPerUnit * metresPerUnit), 1.0.FromM2(), 6);
        }

        [Fact]
        public void IntegerConversionsTruncateAndUnlistedUnitsThrow()
        {
            RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Millimeters;
            // Integer overloads truncate: 1999 mm is 1.999 m, which becomes 1, and 2,000,000 mm²
            // is 2 m².
            Assert.Equal(1, 1999.ToMeter());
            Assert.Equal(2000, 2.FromMeter());
            Assert.Equal(2, 2_000_000.ToM2());
            RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Inches;
            // Inches are not among the units the conversions handle, so any exception type passes
            // the check.
            Assert.ThrowsAny<Exception>(() => 1.0.ToMeter());
        }

        [Theory]
        [InlineData(2.5, 125)]
        [InlineData(10, 200)]
        [InlineData(-5, 100)]   // clamps at the first key
        [InlineData(99, 0)]     // clamps at the last key
        public void InterpolatedLookupIsLinearBetweenKeysAndClampsAtTheEnds(double value, double expected)
        {
            // Linear between keys: 2.5 sits a quarter of the way from 0 to 10, giving 100 + 0.25 *
            // 100 = 125. Outside the keys the end values hold: -5 gives 100 and 99 gives 0. Both
            // argument orders must agree.
            var keys = new List<double> { 0, 10, 20 };
            var values = new List<double> { 100, 200, 0 };
            Assert.Equal(expected, value.InterpolatedLookup(keys, values), 9);
            Assert.Equal(expected, values.InterpolatedLookup(keys, value), 9);
        }

        [Fact]
        public void TableLookupIsBilinearAndClampsAndMismatchedListsThrow()
        {
            // The expected values fit a layout where the first row holds column keys 0 and 10, the
            // first column holds row keys 0 and 10, and the second argument picks the row. (5, 5)
            // averages 0, 100, 100 and 200 to 100. Row 20 clamps to the last row {100, 200},
            // giving 150. Row -5 clamps to the first row {0, 100}, giving 50.
            var table = new double[,] { { 0, 0, 10 }, { 0, 0, 100 }, { 10, 100, 200 } };
            Assert.Equal(100, table.InterpolatedLookup(5, 5), 9);
            Assert.Equal(150, table.InterpolatedLookup(5, 20), 9);    // past the last row
            Assert.Equal(50, table.InterpolatedLookup(5, -5), 9);     // before the first row
            Assert.Equal(200, table.InterpolatedLookup(99, 99), 9);
            // Key and value lists of different lengths must throw some ArgumentException.
            Assert.ThrowsAny<ArgumentException>(() => 1.0.InterpolatedLookup(new[] { 0.0, 1 }, new[] { 0.0 }));
        }

        [Fact]
        public void MatrixRowsColumnsAndTablesAreExtracted()
        {
            var m = new[,] { { 1, 2, 3 }, { 4, 5, 6 } };
            Assert.Equal(new[] { 4, 5, 6 }, m.GetRow(1));
            Assert.Equal(new[] { 3, 6 }, m.GetCol(2));
            // Indices one past the last row or column must throw.
            Assert.ThrowsAny<Exception>(() => m.GetRow(2));
            Assert.ThrowsAny<Exception>(() => m.GetCol(3));
            var cube = new int[2, 2, 3];
            cube[1, 1, 2] = 7;
            // GetTable(1) takes the 2 x 3 slice at first index 1, so cube[1, 1, 2] appears at
            // table[1, 2].
            var table = cube.GetTable(1);
            Assert.Equal(new[] { 2, 3 }, new[] { table.GetLength(0), table.GetLength(1) });
            Assert.Equal(7, table[1, 2]);
        }

        [Fact]
        public void SelectManyRecursiveYieldsDescendantsLevelByLevelAndGetFlagsTheSetFlags()
        {
            var tree = new Dictionary<string, string[]> { ["r"] = new[] { "a", "b" }, ["a"] = new[] { "a1" }, ["b"] = new[] { "b1" }, ["a1"] = new[] { "a2" } };
            // The result is level by level: every child of the start nodes, then their children.
            // The start node r itself is not yielded.
            var all = new[] { "r" }.SelectManyRecursive(n => tree.TryGetValue(n, out var kids) ? kids : new string[0]);
            Assert.Equal(new[] { "a", "b", "a1", "b1", "a2" }, all);
            // For Left | Top the result holds None as well as the two set members.
            Assert.Equal(new Enum[] { Sides.None, Sides.Left, Sides.Top }, EnumerableExtension.GetFlags(Sides.Left | Sides.Top));
        }

        [Fact]
        public void ValuesFormatAndSlopesComputeAsDocumented()
        {
            // A negative digit count rounds to the left of the point: -2 rounds 1234.5 to
            // hundreds, giving 1200. A positive count matches the "F2" format in the current
            // culture.
            Assert.Equal("1200", Misc.Misc.GetFormattedValue(1234.5, -2));
            Assert.Equal(3.14159.ToString("F2"), Misc.Misc.GetFormattedValue(3.14159, 2));
            // Each string gets the index of its first place in the sorted list a, a, b, c: a is 0,
            // b is 2 and c is 3.
            Assert.Equal(new[] { 2, 0, 3, 0 }, new StringHelper().SortStringList(new List<string> { "b", "a", "c", "a" }));

            Assert.Equal(Math.PI / 4, SlopeHelper.SlopeAngle(1, 1), 12);
            // Both SlopeGrade versions divide the second argument by the first and scale to
            // percent: 1/4 and 2/8 both give 25.
            Assert.Equal(25, SlopeHelper.SlopeGrade(4, 1), 12);
            Assert.Equal(Math.PI / 4, Misc.Misc.SlopeAngle(2, 2), 12);
            Assert.Equal(25, Misc.Misc.SlopeGrade(8, 2), 12);
        }

        [Fact]
        public void RainbowAndInterpolationGiveOpaqueColoursWithinRange()
        {
            // The ramp runs over 0..100 and starts at red, with yellow at the midpoint. Any input
            // above 100 throws.
            Assert.Equal(Color.FromArgb(255, 0, 0), ColorHelper.GetStandardRainbow(0));
            Assert.Equal(Color.FromArgb(255, 255, 0), ColorHelper.GetStandardRainbow(50));
            // The interpolated colour is opaque even when both inputs have alpha 0. Halfway
            // between (10, 20, 30) and (30, 40, 50) is (20, 30, 40).
            Assert.Equal(255, ColorHelper.Interpolate(Color.FromArgb(0, 10, 20, 30), Color.FromArgb(0, 30, 40, 50), 0.5).A);
            Assert.Equal(Color.FromArgb(20, 30, 40), ColorHelper.Interpolate(Color.FromArgb(10, 20, 30), Color.FromArgb(30, 40, 50), 0.5));
            Assert.Throws<ArgumentOutOfRangeException>(() => ColorHelper.GetStandardRainbow(101));
            Assert.Throws<ArgumentOutOfRangeException>(() => ColorHelper.Interpolate(Color.Red, Color.Blue, -0.1));
        }

        [Fact]
        public void PalettesGiveCuratedGroupsAndCycle()
        {
            // Both palette classes must satisfy the same expectations.
            CheckPalette(ColorHelper.GetColors, ColorHelper.GetNextColor, ColorHelper.ResetColorIndex);
            CheckPalette(ColorList.GetColors, ColorList.GetNextColor, ColorList.ResetColorIndex);
        }

        private static void CheckPalette(Func<int, List<Color>> getColors, Func<Color> next, Action<int> reset)
        {
            // A request for three colours returns a set group that differs from the start of the
            // full list. A request for twenty is capped at fourteen.
            Color first = Color.FromArgb(153, 128, 119), last = Color.FromArgb(128, 106, 109);
            Assert.Empty(getColors(0));
            Assert.Equal(new[] { Color.FromArgb(173, 183, 167), Color.FromArgb(194, 207, 179), Color.FromArgb(187, 167, 137) }, getColors(3));
            var many = getColors(20);
            Assert.Equal(14, many.Count);
            Assert.Equal(new[] { first, last }, new[] { many[0], many[13] });
            // The colour index is static and shared, so a reset to 13 makes the next two calls
            // return the last colour and then wrap to the first.
            reset(13);
            Assert.Equal(new[] { last, first }, new[] { next(), next() });
            // Restores the shared index so that calls made later in the run start from the first
            // colour.
            reset(0);
        }

        [Fact]
        public void LabelledMenuEntriesHandOnTheirValues()
        {
            string text = null;
            var picked = new List<int>();
            // The two labelled-entry implementations, in different namespaces, are checked against
            // the same expectations.
            CheckLabelled(new ContextMenuHelper.ToolStripTextBoxWithLabel("Name", 12, s => text = s),
                new ContextMenuHelper.ToolStripComboBoxWithLabel("Mode", new[] { "a", "b", "c" }, picked.Add, 2), () => text, picked);
            text = null;
            picked.Clear();
            CheckLabelled(new Helpers.GrasshopperHelper.ContextMenuHelper.ToolStripTextBoxWithLabel("Name", 12, s => text = s),
                new Helpers.GrasshopperHelper.ContextMenuHelper.ToolStripComboBoxWithLabel("Mode", new[] { "a", "b", "c" }, picked.Add, 2), () => text, picked);
        }

        private static void CheckLabelled(ToolStripControlHost textEntry, ToolStripControlHost comboEntry, Func<string> submitted, List<int> picked)
        {
            var box = textEntry.Control.Controls.OfType<TextBox>().Single();
            var label = textEntry.Control.Controls.OfType<Label>().Single();
            Assert.Equal("Name", label.Text);
            // The text box sits 7 px to the right of its label.
            Assert.Equal(label.Right + 7, box.Left);
            Assert.Equal("12", box.Text);
            box.Text = "new";
            // OnKeyDown is protected, so it is called by reflection to imitate a key press. Only
            // Return hands the text on; the letter key leaves the callback uncalled.
            var keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic);
            keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.A) });
            Assert.Null(submitted());
            keyDown.Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
            Assert.Equal("new", submitted());

            var combo = comboEntry.Control.Controls.OfType<ComboBox>().Single();
            Assert.Equal(2, combo.SelectedIndex);
            Assert.Empty(picked);   // the starting selection calls nothing
            // The combo box starts at x 70 inside its host.
            Assert.Equal(70, combo.Left);
            combo.SelectedIndex = 0;
            Assert.Equal(new[] { 0 }, picked);
        }

        [Fact]
        public void ParseToJoinedMeshWeldsMeshAndBrepInputs()
        {
            var square = Quads(P(0, 0), P(1, 0), P(1, 1), P(0, 1));
            var brep = Brep.CreateFromSurface(new PlaneSurface(new Plane(P(1, 0), P(1, 0) - P(0, 0), P(0, 1) - P(0, 0)), new Interval(0, 1), new Interval(0, 1)));
            // The mesh square spans x 0..1 and the brep face spans x 1..2. They share the edge at
            // x 1, so welding leaves 8 - 2 = 6 vertices, and the combined box ends at (2, 1).
            var joined = MeshHelper.ParseToJoinedMesh(new List<IGH_GeometricGoo> { new GH_Mesh(square), new GH_Brep(brep) }, out var box, false);
            Assert.Equal(2, joined.Faces.Count);
            Assert.Equal(6, joined.Vertices.Count);   // the shared edge is welded
            Assert.Equal(2, Area(joined), 9);
            Assert.Equal(P(2, 1), box.Max);
            Assert.Equal(1, Area(MeshHelper.CreateMeshFromBrepFaceList(brep.Faces.ToList(), new MeshingParameters())), 9);
            // An empty goo list gives null rather than an empty mesh.
            Assert.Null(MeshHelper.ParseToJoinedMesh(new List<IGH_GeometricGoo>(), out _));
            // A 3-4-5 right triangle has area 3 * 4 / 2 = 6.
            Assert.Equal(6, MeshHelper.TriangleArea(P(0, 0), P(3, 0), P(0, 4)), 12);
        }

        [Fact]
        public void MeshWithHolesCoversTheOutlineLessTheHole()
        {
            var outlines = new[] { new Polyline(new[] { P(0, 0), P(10, 0), P(10, 10), P(0, 10) }), new Polyline(new[] { P(4, 4), P(6, 4), P(6, 6), P(4, 6) }) };
            var mesh = MeshHelper.CreateMeshWithHoles(outlines, out string msg);
            Assert.Equal("", msg);
            // A 10 x 10 outline less a 2 x 2 hole gives 100 - 4 = 96. An empty message marks
            // success.
            Assert.Equal(96, Area(mesh), 6);
            // The two outlines do not cross, so every intersection flag is false.
            Assert.All(MeshHelper.CurveCurveIntersection(outlines).Cast<bool>(), Assert.False);
        }

        [Fact]
        public void FacesAreSortedSlopedExplodedAndColoured()
        {
            var mesh = Quads(P(0, 0), P(1, 0), P(1, 1), P(0, 1),                 // flat
                             P(0, 0), P(1, 0), P(1, 0, 1), P(0, 0, 1),           // upright
                             P(0, 0), P(1, 0), P(1, 1, 1), P(0, 1, 1));          // 45 degrees
            // Slopes are in radians, one per face: flat 0, upright π/2 and the 45° face π/4,
            // rounded to six places.
            Assert.Equal(new[] { 0, 1.570796, 0.785398 }, MeshHelper.GetSlope(mesh).Select(a => Math.Round(a, 6)));

            // The three output meshes get one face each, while the source mesh keeps all three.
            MeshHelper.SortFaces(mesh, out var vertical, out var horizontal, out var other);
            Assert.Equal(new[] { 1, 1, 1, 3 }, new[] { vertical.Faces.Count, horizontal.Faces.Count, other.Faces.Count, mesh.Faces.Count });
            // The flat face spans y 0..1. The upright face lies in the XZ plane, so its Y never
            // leaves 0.
            Assert.Equal(1, horizontal.GetBoundingBox(true).Max.Y);
            Assert.Equal(0, vertical.GetBoundingBox(true).Max.Y);

            // A quad yields four corner points, and the colour stays null until vertex colours
            // exist.
            Assert.Equal(4, MeshHelper.MeshFacePoints(mesh, 0, out Color? none).Count);
            Assert.Null(none);   // no vertex colours yet
            // Face 0 uses vertices 0-3 and becomes red, and the others become blue. Each exploded
            // part keeps the colours of its own face.
            for (int i = 0; i < 12; i++) mesh.VertexColors.SetColor(i, i < 4 ? Color.Red : Color.Blue);
            var parts = MeshHelper.ExplodeMeshToFaces(mesh);
            Assert.Equal(3, parts.Count);
            Assert.Equal(Enumerable.Repeat(Color.Blue, 4), parts[1].VertexColors);
            Assert.Equal(Enumerable.Repeat(Color.Red, 4), parts[0].VertexColors);
            // The 45° face is 1 wide and √2 long, so its area is √2.
            Assert.Equal(Math.Sqrt(2), Area(parts[2]), 9);
        }
    }
}
