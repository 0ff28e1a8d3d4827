using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using GH_IO.Serialization;
using GHCustomControls;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.UI;
using Xunit;
using Zalbedex.Components.Obsolete;
using Zalbedex.Components._6_Dashboard;
using Zalbedex.Dashboards;
using Zalbedex.Helpers.Basic;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace Zalbedex.Tests
{
    /// <summary>The plug-in's components and its item parameter, placed on the document as a user places them.</summary>
    public class ComponentTests : HostTest
    {
        /// <summary>
        /// A single-face mesh with three vertices. Tests use it as associated geometry, and the
        /// cast test counts on exactly these 3 vertices.
        /// </summary>
        private static Mesh Triangle()
        {
            var mesh = new Mesh();
            mesh.Vertices.AddVertices(new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(0, 1, 0) });
            mesh.Faces.AddFace(0, 1, 2);
            return mesh;
        }

        /// <summary>
        /// A 2 by 2 planar Brep on world XY. The cast test meshes it to learn how many vertices it
        /// adds.
        /// </summary>
        private static Brep Square() => Brep.CreateFromSurface(new PlaneSurface(Plane.WorldXY, new Interval(0, 2), new Interval(0, 2)));

        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) gives each call its own file. The
        /// name is kept as a suffix so that its extension still selects the export format.
        /// </summary>
        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), $"zalbedex-{Guid.NewGuid():N}-{name}");

        /// <summary>
        /// Name and Value are set on every item built here, because an item component that lacks
        /// them only warns and outputs nothing (see the nameless case below).
        /// </summary>
        private GH_Dashboard_ConstructItem Item(string name, double value)
        {
            var item = Add(new GH_Dashboard_ConstructItem());
            Set(item, "Name", name);
            Set(item, "Value", value);
            return item;
        }

        /// <summary>
        /// Builds House (value 20, "Total", m2), with Room (value 5) as its one sub item and a
        /// target of 8. The room is handed back so that callers can wire it into other components
        /// too.
        /// </summary>
        private GH_Dashboard_ConstructItem HouseWithRoomAndTarget(out GH_Dashboard_ConstructItem room)
        {
            room = Item("Room", 5);
            var target = Add(new GH_Dashboard_ConstructTarget());
            Set(target, "Target", 8.0);
            var house = Item("House", 20);
            Set(house, "_Description", "Total"); Set(house, "_units", "m2");
            Wire(room, house, "_Sub items"); Wire(target, house, "_Targets");
            return house;
        }

        [Fact]
        public void PluginLoadRegistersCategoryAndEveryObjectInstantiates()
        {
            var info = new ValsaViaInfo();
            Assert.Equal(("ValsaVia", new Guid("2D70452A-2529-4B22-8234-6419F48EB34A"), "Northbay Digital"), (info.Name, info.Id, info.AuthorName));
            Assert.StartsWith("Dashboards for your grasshopper definitions", info.Description);
            Assert.NotNull(info.Icon);

            Assert.Equal(GH_LoadingInstruction.Proceed, new PufferfishCategoryIcon().PriorityLoad());
            Assert.NotNull(Instances.ComponentServer.GetCategoryIcon("LINK Dashboards"));
            Assert.Equal('L', Instances.ComponentServer.GetCategorySymbolName("LINK Dashboards"));

            // Reflection collects every public, non-abstract document object type in the plug-in
            // assembly and creates it through its parameterless constructor. Activator throws for
            // a type that has none, so the test also checks that each type can be created that
            // way.
            var objects = typeof(ValsaViaInfo).Assembly.GetTypes()
                .Where(t => t.IsPublic && !t.IsAbstract && typeof(IGH_DocumentObject).IsAssignableFrom(t))
                .Select(t => (GH_DocumentObject)Activator.CreateInstance(t)).ToList();
            Assert.Equal(20, objects.Count); // 11 components, 8 obsolete ones and the item parameter
            // Every object must sit in the plug-in's category and have an icon. Only components,
            // not the parameter, must carry the "LINK " name prefix.
            foreach (var obj in objects)
            {
                Assert.Equal("LINK Dashboards", obj.Category);
                Assert.NotNull(obj.Icon_24x24);
                if (obj is IGH_Component) Assert.StartsWith("LINK ", obj.Name);
            }
            // Duplicate component GUIDs would make two types indistinguishable to the component
            // server.
            Assert.Equal(objects.Count, objects.Select(o => o.ComponentGuid).Distinct().Count());
        }

        [Fact]
        public void ItemComponentBuildsOneNestedItemPerIteration()
        {
            // Records the first colour that the helper's sequence gives, then resets the sequence,
            // so that the components created next draw from the same starting point. The child's
            // colour is compared with this value.
            ColorHelper.ResetColorIndex();
            var defaultColor = ColorHelper.GetNextColor();
            ColorHelper.ResetColorIndex();
            var c = HouseWithRoomAndTarget(out _);
            Set(c, "Value", 42.123); Set(c, "_MinValue", 10.0); Set(c, "_MaxValue", 50.0); Set(c, "_TextColor", Color.Red);
            Set(c, "_Show sub", false); Set(c, "_preUnits", "area"); Set(c, "_decimals", 2); Set(c, "_showValues", true);
            Set(c, "_Show Child Geometries", 2); Set(c, "_pinPreview", true);
            var refId = Guid.NewGuid();
            Set(c, "_Associated Geo", new GH_Mesh(Triangle()) { ReferenceID = refId });
            // The house gets every optional input set here, along with a referenced mesh whose
            // ReferenceID must come through as the item's RhinoGuids.
            Solve();

            var item = Assert.Single(Out<DashboardItem>(c));
            Assert.Equal(("House", "Total", 42.123, 10.0, 50.0, Color.Red.ToArgb()), (item.Name, item.Description, item.Value, item.MinValue, item.MaxValue, item.TextColor.ToArgb()));
            // With 2 decimals, 42.123 is formatted as "42.12", and the message below reuses that
            // string together with the units.
            Assert.Equal(("m2", "area", 2, "42.12", true), (item.Units, item.PreUnits, item.Digits, item.ValueFormatted, item.ShowValueInName));
            Assert.Equal((false, 2, true), (item.ShowChildren, item.PreviewNestedGeometriesDepth, item.PinnedPreview));
            Assert.Equal(new[] { refId }, item.RhinoGuids);
            Assert.IsType<GH_Mesh>(Assert.Single(item.AssociatedGeometry));
            Assert.Equal(8.0, Assert.Single(item.Targets).Value);
            var child = Assert.Single(item.Children);
            Assert.Equal(("Room", defaultColor), (child.Name, child.Color)); // no colour input: the component's default colour
            Assert.Same(item, child.Parent);
            Assert.Equal("House: 42.12 m2", c.Message);

            // Three names against the single value yield three items, one per iteration. The
            // message then switches from the item text to a count.
            Set(c, "Name", "A", "B", "C");
            Solve();
            Assert.Equal(new[] { "A", "B", "C" }, Out<DashboardItem>(c).Select(i => i.Name));
            Assert.Equal("3 items", c.Message);
        }

        [Fact]
        public void ItemWithoutNameOrInheritedItemWarnsAndGivesNothing_SameItemTwiceWarns()
        {
            // Has no inputs, so both required inputs warn and no item is produced.
            var nameless = Add(new GH_Dashboard_ConstructItem());
            var sub = Item("Room", 1);
            var parent = Item("House", 2);
            // The same source is wired twice into Sub items. Only the parent warns about the
            // duplicate; the sub item itself stays silent.
            Wire(sub, parent, "_Sub items");
            Wire(sub, parent, "_Sub items");
            Solve();

            Assert.Empty(Out(nameless));
            Assert.Equal(new[] { "Input Parameter Name failed to collect data", "Input Parameter Value failed to collect data" },
                nameless.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.Contains("It seems that you added the same item twice", Assert.Single(parent.RuntimeMessages(GH_RuntimeMessageLevel.Warning)));
            Assert.Empty(sub.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void InheritedItemGivesDefaultsThatInputsOverrule_RangeWidensToValue()
        {
            var baseItem = Item("Base", 150);
            Set(baseItem, "_Description", "from simulation"); Set(baseItem, "_units", "m2"); Set(baseItem, "_decimals", 0);
            var c = Add(new GH_Dashboard_ConstructItem());
            Wire(baseItem, c, "_Inherit Item");
            // With no inputs of its own, the component takes name, description, value, units and
            // decimals from the inherited item.
            Solve();
            var item = Assert.Single(Out<DashboardItem>(c));
            Assert.Equal(("Base", "from simulation", 150.0, "m2", 0), (item.Name, item.Description, item.Value, item.Units, item.Digits));
            Assert.Equal((0.0, 150.0), (item.MinValue, item.MaxValue)); // 0..100 widened to hold 150
            // The item refers back to the component that built it, not to the one it inherited
            // from.
            Assert.Same(c, item.Component);

            // Own inputs win over inherited ones. The range is then widened for the new value: -5
            // lowers the minimum to -5, while the maximum goes back to the default 100 instead of
            // keeping the inherited 150.
            Set(c, "Name", "Override"); Set(c, "Value", -5.0);
            Solve();
            item = Assert.Single(Out<DashboardItem>(c));
            Assert.Equal(("Override", -5.0, -5.0, 100.0), (item.Name, item.Value, item.MinValue, item.MaxValue));
        }

        [Fact]
        public void MeshTransparencySetsVertexAlphas()
        {
            var mesh = Triangle();
            // Starts from opaque blue vertices, so only the alpha channel can change.
            for (int i = 0; i < 3; i++) mesh.VertexColors.SetColor(i, Color.Blue);
            var c = Item("Glass", 1);
            // A transparency of 0.6 gives alpha 255 × (1 − 0.6) = 102, and the blue channel stays
            // 255.
            Set(c, "_Associated Geo", mesh); Set(c, "_Mesh Transparency", 0.6);
            Solve();
            var item = Assert.Single(Out<DashboardItem>(c));
            Assert.Equal(0.6, item.MeshTransparencyOverride);
            Assert.All(((GH_Mesh)Assert.Single(item.AssociatedGeometry)).Value.VertexColors, col => Assert.Equal((102, 255), (col.A, col.B)));

            // The mesh is set again before solving with -1, which marks no override:
            // MeshTransparencyOverride is null and the alphas stay 255.
            Set(c, "_Associated Geo", mesh); Set(c, "_Mesh Transparency", -1.0); // "no override": the mesh keeps its alphas
            Solve();
            item = Assert.Single(Out<DashboardItem>(c));
            Assert.Null(item.MeshTransparencyOverride);
            Assert.All(((GH_Mesh)item.AssociatedGeometry[0]).Value.VertexColors, col => Assert.Equal(255, col.A));
        }

        /// <summary>
        /// Negative decimals round to the left of the point: with -2, 1234 becomes 1200. With 3
        /// decimals, 3.14159 becomes "3.142".
        /// </summary>
        [Theory]
        [InlineData(1234.0, -2, "1200")]
        [InlineData(3.14159, 3, "3.142")]
        public void DecimalsFormatTheValue_NegativeRoundToTens(double value, int decimals, string formatted)
        {
            var c = Item("X", value);
            Set(c, "_decimals", decimals);
            Solve();
            Assert.Equal(formatted, Assert.Single(Out<DashboardItem>(c)).ValueFormatted);
            // The message ends with a space because the item has no units.
            Assert.Equal($"X: {formatted} ", c.Message);
        }

        [Fact]
        public void TargetComponentBuildsTarget()
        {
            var c = Add(new GH_Dashboard_ConstructTarget());
            Set(c, "Name", "Limit"); Set(c, "Description", "legal max"); Set(c, "Target", 80.0);
            Solve();
            var target = Assert.Single(Out<DashboardTarget>(c));
            // With no units, the target's message also ends with a space after the value.
            Assert.Equal(("Limit", "legal max", 80.0, "Limit: 80 "), (target.Name, target.Description, target.Value, c.Message));

            // Two target values give two targets, and the message no longer names a single one.
            Set(c, "Target", 1.0, 2.0);
            Solve();
            Assert.Equal((2, "Multiple items..."), (Out(c).Count, c.Message));
        }

        /// <summary>
        /// Reads the non-public CustomControls property declared on the template base class. It
        /// flattens the items of each Group and returns the first control with that name; First
        /// throws if there is none.
        /// </summary>
        private static GHControl Control(GH_Dashboard_ConstructProperties component, string name) =>
            ((IEnumerable<GHControl>)typeof(Grasshopper_ZalbedexTemplateCustomComponent)
                .GetProperty("CustomControls", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component))
            .OfType<Group>().SelectMany(g => g.Items).First(control => control.Name == name);

        [Fact]
        public void PropertiesFaceControlsRenderFollowTheMouseAndAreSavedWithTheComponent()
        {
            var c = Add(new GH_Dashboard_ConstructProperties());
            Set(c, "_Name", "Main"); Set(c, "_BarFont", "Consolas");
            Solve();
            var canvas = Instances.ActiveCanvas;
            // The first refresh lays out and paints the component, so the control bounds read
            // below are set.
            canvas.Refresh();
            var width = Control(c, "Width").Bounds;
            // The click points are taken from the Width control's bounds, so they follow the
            // layout rather than fixed canvas coordinates.
            float railX = width.X + 6, railWidth = width.Width - 12, railY = width.Y + 21;
            // Pressing at the middle of the rail already sets Width to 300, before any release or
            // new solve.
            canvas.MouseDown(new PointF(railX + railWidth / 2, railY), MouseButtons.Left);
            Assert.Equal(300, Out<DashboardProperties>(c)[0].Width);
            // Dragging to three quarters and releasing leaves Width at 400. The later move near
            // the rail start, made with no button held, must not change it (asserted below).
            canvas.MouseMove(new PointF(railX + railWidth * 0.75f, railY), MouseButtons.Left); // dragging the knob
            canvas.MouseUp(new PointF(railX + railWidth * 0.75f, railY), MouseButtons.Left);
            canvas.MouseMove(new PointF(railX + 2, railY), MouseButtons.None); // released: no longer follows
            var toggle = Control(c, "All viewports").Bounds;
            // A full click in the middle of the toggle turns ShowAllViewPorts on.
            canvas.MouseDown(new PointF(toggle.X + toggle.Width / 2, toggle.Y + toggle.Height / 2), MouseButtons.Left);
            canvas.MouseUp(new PointF(toggle.X + toggle.Width / 2, toggle.Y + toggle.Height / 2), MouseButtons.Left);

            var p = Assert.Single(Out<DashboardProperties>(c));
            // FontDescription stays null because only the bar font was given.
            Assert.Equal(("Main", "Consolas", null, 400, true), (p.Name, p.FontBar, p.FontDescription, p.Width, p.ShowAllViewPorts));
            Assert.Equal((1.0, 3, 15, 12, 0.4, 3.5), (p.Scale, p.Padding, p.HorizontalOffset, p.FontSize, p.BackgroundOpacity, p.ExtraPaddingAfterNested));

            canvas.Refresh(); // the rail is filled up to the knob, at three quarters
            // Sampled at 0.6 of the rail width, before the knob, the pixel is the fill colour. At
            // 0.9, past the knob, it is the unfilled white.
            Assert.Equal(Color.DimGray.ToArgb(), canvas.Bitmap.GetPixel((int)(railX + railWidth * 0.6f), (int)railY).ToArgb());
            Assert.Equal(Color.White.ToArgb(), canvas.Bitmap.GetPixel((int)(railX + railWidth * 0.9f), (int)railY).ToArgb());

            // The slider and toggle values are not inputs. Writing the component to a chunk and
            // reading it into a fresh instance shows that they are stored with it.
            var chunk = new GH_MemoryChunk();
            c.Write(chunk);
            var copy = new GH_Dashboard_ConstructProperties();
            copy.Read(chunk);
            Add(copy);
            Solve();
            p = Assert.Single(Out<DashboardProperties>(copy));
            Assert.Equal((400, true, 1.0, 0.4), (p.Width, p.ShowAllViewPorts, p.Scale, p.BackgroundOpacity));
        }

        [Fact]
        public void PropertiesNotSetMarkersKeepTheDefaults()
        {
            var c = Add(new GH_Dashboard_ConstructProperties_3x_OBSOLETE());
            // The negative width and scale do not replace the defaults 200 and 1.2. The asserted
            // padding and frame values come out as 0.
            Set(c, "_Width", -5); Set(c, "_Scale", -0.5); Set(c, "_Padding", 0); Set(c, "_Frame", -3);
            Solve();
            var p = Assert.Single(Out<DashboardProperties>(c));
            Assert.Equal((200, 1.2, 0, 0, 15, 0, 12), (p.Width, p.Scale, p.Padding, p.Frame, p.HorizontalOffset, p.TextVerticalOffset, p.FontSize));

            Set(c, "_HorizontalOffset", -40); Set(c, "_TextVerticalOffset", -3); // only -1 and 0 are their markers
            Solve();
            p = Assert.Single(Out<DashboardProperties>(c));
            Assert.Equal((-40, -3), (p.HorizontalOffset, p.TextVerticalOffset));
        }

        [Fact]
        public void SetValueChangesOnlyConnectedFieldsOfTheIncomingItemInPlace()
        {
            // The source's own output is inspected after the solve. The setter changes that same
            // item object in place, not a copy.
            var source = Item("Load", 10);
            Set(source, "_Color", Color.Green);
            var set = Add(new GH_Dashboard_SetItemValue());
            Wire(source, set, "DashboardItem");
            Set(set, "Value", 99.0);
            Solve();
            var item = Assert.Single(Out<DashboardItem>(source));
            // Only Value is connected at first, so the colour stays green and the pin stays off.
            Assert.Equal((99.0, Color.Green.ToArgb(), false), (item.Value, item.Color.ToArgb(), item.PinnedPreview));

            // Once Color and Pin are set, they change as well, while the value 99 from before is
            // kept.
            Set(set, "Color", Color.Orange); Set(set, "Pin", true);
            Solve();
            item = Assert.Single(Out<DashboardItem>(source));
            Assert.Equal((99.0, Color.Orange.ToArgb(), true), (item.Value, item.Color.ToArgb(), item.PinnedPreview));
        }

        [Fact]
        public void DeconstructGivesTheItemsFieldsOnItsOutputs()
        {
            var c = HouseWithRoomAndTarget(out var room);
            Set(c, "_Color", Color.Blue); Set(c, "_Associated Geo", Triangle());
            var d = Add(new GH_DashboardDeconstructItem());
            // One deconstructor reads the house and another reads the room, so the parent output
            // can be checked on both.
            Wire(c, d, "DashboardItem");
            var childD = Add(new GH_DashboardDeconstructItem());
            Wire(room, childD, "DashboardItem");
            Solve();

            var item = Assert.Single(Out<DashboardItem>(c));
            // The value 20 is formatted as "20.0" because the default of 1 decimal applies, as
            // output 13 shows. Minimum 0 and maximum 100 are the defaults.
            Assert.Equal(new object[] { "House", "Total", 20.0, "20.0", 0.0, 100.0, true }, Enumerable.Range(0, 7).Select(i => Assert.Single(Out(d, i))));
            Assert.Equal(Color.Blue.ToArgb(), ((Color)Assert.Single(Out(d, 7))).ToArgb());
            // Output 9 gives the child item object itself, and output 11 gives the target.
            Assert.Same(item.Children[0], Assert.Single(Out(d, 9)));
            Assert.Equal(8.0, ((DashboardTarget)Assert.Single(Out(d, 11))).Value);
            Assert.Equal(new object[] { true, "m2", 1 }, new[] { 10, 12, 13 }.Select(i => Assert.Single(Out(d, i))));
            // The associated mesh comes out at output 15 as a plain Mesh, not wrapped in goo.
            Assert.IsType<Mesh>(Assert.Single(Out(d, 15)));
            // Output 17 is empty for the top item and gives the house for the room, so it holds
            // the item's parent.
            Assert.Empty(Out(d, 17));
            Assert.Same(item, Assert.Single(Out(childD, 17)));
        }

        [Fact]
        public void EventListenerAddsMenuEntriesAndFollowsTheClicksPerItem()
        {
            var a = new DashboardItem { Name = "A" };
            var b = new DashboardItem { Name = "B" };
            var items = Add(new GH_DashboardItemParam());
            // The two items are placed on separate paths, {1} and {2}; the listener's output must
            // keep these paths.
            items.AddVolatileData(new GH_Path(1), 0, a);
            items.AddVolatileData(new GH_Path(2), 0, b);
            var listener = Add(new GH_Dashboard_EventListener());
            Input(listener, "DashboardItem").AddSource(items);
            Set(listener, "Title", "Heat");
            Solve();
            Assert.Equal(new[] { false, false }, Out<bool>(listener));
            // The listener adds an ON and an OFF entry, named from the title with "_ON" and
            // "_OFF", to each item's right-click menu.
            Assert.Equal(new[] { "Heat_ON", "Heat_OFF" }, a.RightClickMenuItems.Keys);

            // as the dashboard's right-click menu invokes them
            void Click(DashboardItem item, string key) => item.RightClickMenuItems[key].Invoke(item.RightClickMenuItems[key], new DashboardItem.DashboardItemEventArgs(item));
            // No Solve follows the click: the listener's output already reflects it.
            Click(a, "Heat_ON");
            Assert.Equal(new[] { true, false }, Out<bool>(listener));
            var output = listener.Params.Output[0].VolatileData;
            Assert.Equal(new[] { new GH_Path(1), new GH_Path(2) }, new[] { output.get_Path(0), output.get_Path(1) });
            // Each item keeps its own state, so turning b on and then a off gives false for a and
            // true for b.
            Click(b, "Heat_ON"); Click(a, "Heat_OFF");
            Assert.Equal(new[] { false, true }, Out<bool>(listener));

            // Clear list resets every state to false.
            ClickMenu(listener, "Clear list");
            Assert.Equal(new[] { false, false }, Out<bool>(listener));
            Solve();
            // Re-solving reuses the menu entries already added instead of adding a second pair.
            Assert.Equal(2, a.RightClickMenuItems.Count); // a new solution adds no second pair
        }

        [Fact]
        public void ExportWritesJsonAndCsvThroughTheSaveDialog()
        {
            var c = HouseWithRoomAndTarget(out var room);
            // The room's description holds a comma and quotes, so the CSV line must quote the
            // field and double the inner quotes.
            Set(room, "_Description", "North, \"small\""); Set(room, "Value", 5.5);
            var export = Add(new GH_Dashboard_Export());
            Wire(c, export, "Dashboard item");
            Set(export, "Export...", true);
            string json = TempFile("out.json"), csv = TempFile("out.csv"), suggested = null;
            // The hook records the name the dialog suggests and answers with the temp path.
            SaveFileDialog.Answer = dialog => { suggested = dialog.FileName; return json; };
            // The Export input is true, so solving opens the dialog and writes the file whose
            // extension was chosen.
            Solve();

            // The suggested file name is the item's name with a .json extension.
            Assert.Equal("House.json", suggested);
            var root = JsonDocument.Parse(File.ReadAllText(json)).RootElement;
            Assert.Equal(JsonValueKind.Object, root.ValueKind); // one item: a bare object
            Assert.Equal(("House", 20.0, "Room", 8.0), (root.GetProperty("Name").GetString(), root.GetProperty("Value").GetDouble(),
                root.GetProperty("Children")[0].GetProperty("Name").GetString(), root.GetProperty("Targets")[0].GetProperty("Value").GetDouble()));
            Assert.Equal(255, root.GetProperty("Color").GetProperty("A").GetInt32()); // a colour stays an object with its channels

            SaveFileDialog.Answer = _ => csv;
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Under German formatting, 5.5 would otherwise be written as 5,5. The expected line
            // keeps the point, so the CSV numbers do not follow the current culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a decimal comma
            // The culture is restored in finally, so that a throw here cannot leave it set for
            // later tests.
            try { ClickMenu(c, "Export Data..."); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            // Each item, its child included, takes one row. The room has no target or units, so
            // its row ends in two empty fields.
            Assert.Equal(new[] { "Name,Description,Value,Target,Units", "House,Total,20,8,m2", "Room,\"North, \"\"small\"\"\",5.5,," }, File.ReadAllLines(csv));
            File.Delete(json); File.Delete(csv);
        }

        [Fact]
        public void ExportOfSeveralItemsIsAJsonArray_UnsupportedExtensionWarns()
        {
            var export = Add(new GH_Dashboard_Export());
            // Two items wired into one input make the JSON a top-level array in input order.
            Wire(Item("A", 1), export, "Dashboard item");
            Wire(Item("B", 2), export, "Dashboard item");
            Set(export, "Export...", true);
            string json = TempFile("all.json"), upper = TempFile("all.CSV"), txt = TempFile("all.txt");
            SaveFileDialog.Answer = _ => json;
            Solve();
            var root = JsonDocument.Parse(File.ReadAllText(json)).RootElement;
            Assert.Equal(new[] { "A", "B" }, root.EnumerateArray().Select(e => e.GetProperty("Name").GetString()));

            // An upper-case .CSV extension still selects the CSV writer.
            SaveFileDialog.Answer = _ => upper;
            Solve();
            Assert.StartsWith("Name,", File.ReadAllText(upper));

            // An extension other than .json and .csv gives one warning and writes no file.
            SaveFileDialog.Answer = _ => txt;
            Solve();
            Assert.Equal(new[] { ".txt is not supported." }, export.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            Assert.False(File.Exists(txt));

            // After the cancelled dialog, the previous solve's warning is gone.
            SaveFileDialog.Answer = null; // cancelled: nothing written, no warning
            Solve();
            Assert.Empty(export.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
            File.Delete(json); File.Delete(upper);
        }

        [Fact]
        public void ItemParamPreviewsBakesAndExportsItsItemsGeometry()
        {
            var c = Item("Slab", 3);
            Set(c, "_Color", Color.Teal);
            // Two geometries, a mesh and a Brep, so both the mesh and the Brep drawing paths run.
            Set(c, "_Associated Geo", Triangle(), Square());
            var param = Add(new GH_DashboardItemParam());
            param.AddSource(c.Params.Output[0]);
            Solve();

            var view = RhinoDoc.ActiveDoc.Views.ActiveView;
            view.Redraw();
            var calls = view.LastPipeline.Calls;
            var shaded = calls.Where(x => x.Name == "DrawMeshShaded" || x.Name == "DrawBrepShaded").ToList();
            Assert.Equal(new[] { "DrawMeshShaded", "DrawBrepShaded" }, shaded.Select(x => x.Name));
            // Both shaded calls use a material whose diffuse is the item's colour. The wires are
            // drawn black.
            Assert.All(shaded, x => Assert.Equal(Color.Teal.ToArgb(), ((DisplayMaterial)x.Args[1]).Diffuse.ToArgb()));
            Assert.Contains(calls, x => x.Name == "DrawMeshWires" && ((Color)x.Args[1]).ToArgb() == Color.Black.ToArgb());
            Assert.Contains(calls, x => x.Name == "DrawBrepWires");

            ((IGH_BakeAwareObject)param).BakeGeometry(RhinoDoc.ActiveDoc, new List<Guid>());
            // Baking adds the item's geometry in order, followed by a text dot carrying the item's
            // name.
            var baked = RhinoDoc.ActiveDoc.Objects.Select(o => o.Geometry).ToList();
            Assert.Equal(new[] { typeof(Mesh), typeof(Brep), typeof(TextDot) }, baked.Select(g => g.GetType()));
            Assert.Equal("Slab", ((TextDot)baked[2]).Text);

            var csv = TempFile("param.csv");
            SaveFileDialog.Answer = _ => csv;
            ClickMenu(param, "Export Data...");
            Assert.StartsWith("Slab,", File.ReadAllLines(csv)[1]);
            File.Delete(csv);
        }

        [Fact]
        public void InternalisedItemsAreWrittenAndReadBackWithChildrenAndTargets()
        {
            var root = new DashboardItem { Name = "Root", Description = "All", Color = Color.Olive };
            root.Children.Add(new DashboardItem { Name = "Kid", Value = 4, Color = Color.Teal, Targets = new List<DashboardTarget> { new DashboardTarget("T", 9) } });
            var param = new GH_DashboardItemParam();
            // Internalised data holds a nested child with a target, plus a second top-level item,
            // so both nesting and order are checked after reading.
            param.SetPersistentData(root, new DashboardItem { Name = "Second" });
            var chunk = new GH_MemoryChunk();
            param.Write(chunk);

            var read = Add(new GH_DashboardItemParam());
            // Reading the chunk into a fresh parameter on the document, then solving, brings the
            // persistent data back as volatile data.
            read.Read(chunk);
            Solve();
            var items = read.VolatileData.AllData(true).Cast<DashboardItem>().ToList();
            Assert.Equal(new[] { "Root", "Second" }, items.Select(i => i.Name));
            Assert.Equal(("All", Color.Olive.ToArgb()), (items[0].Description, items[0].Color.ToArgb()));
            var kid = Assert.Single(items[0].Children);
            var target = Assert.Single(kid.Targets);
            Assert.Equal(("Kid", 4.0, Color.Teal.ToArgb(), "T", 9.0), (kid.Name, kid.Value, kid.Color.ToArgb(), target.Name, target.Value));

            var copy = (DashboardItem)((IGH_Goo)items[0].WithGeometry(new List<IGH_GeometricGoo> { null })).Duplicate(); // as the host copies data
            // In the duplicate, the child's Parent is the copy itself, not the original root.
            Assert.Same(copy, Assert.Single(copy.Children).Parent);
        }

        [Fact]
        public void ItemCastToMeshMergesItsMeshesAndBreps()
        {
            var brep = Square();
            // The Brep's share of the vertex count is computed with the same fast render meshing,
            // rather than hard-coded.
            var brepVertices = Mesh.CreateFromBrep(brep, MeshingParameters.FastRenderMesh).Sum(m => m.Vertices.Count);
            IGH_Goo item = new DashboardItem().WithGeometry(new List<IGH_GeometricGoo> { new GH_Mesh(Triangle()), new GH_Brep(brep), new GH_Point(new Point3d(5, 5, 5)) });
            Assert.True(item.CastTo(out GH_Mesh mesh));
            // The merge holds the triangle's 3 vertices plus the Brep's mesh vertices. The point
            // contributes nothing.
            Assert.Equal(3 + brepVertices, mesh.Value.Vertices.Count);
            // An item holding only a point has nothing to merge, so the cast to mesh fails. A cast
            // to Brep is refused even with a Brep present.
            Assert.False(((IGH_Goo)new DashboardItem().WithGeometry(new GH_Point(Point3d.Origin))).CastTo(out GH_Mesh _));
            Assert.False(item.CastTo(out GH_Brep _));
        }

        [Fact]
        public void ObsoleteComponentsSolveLikeTheirCurrentCounterparts()
        {
            string ItemOf(GH_Component c) // inheriting an item whose units, geometry and targets its own inputs overrule
            {
                var inherited = Item("Solar", 1);
                // The inherited item brings kWh units and a referenced mesh. The component's own
                // units and geometry must replace both.
                Set(inherited, "_units", "kWh"); Set(inherited, "_Associated Geo", new GH_Mesh(Triangle()) { ReferenceID = Guid.NewGuid() });
                var target = Add(new GH_Dashboard_ConstructTarget());
                Set(target, "Target", 9.0);
                Wire(inherited, c, "_Inherit Item"); Wire(target, c, "_Targets");
                var geo = Guid.NewGuid();
                Set(c, "Name", "A"); Set(c, "Value", 5.0); Set(c, "_units", "m"); Set(c, "_Description", "d");
                Set(c, "_Associated Geo", new GH_Mesh(Triangle()) { ReferenceID = geo });
                Solve();
                var i = Assert.Single(Out<DashboardItem>(c));
                // Only the component's own geometry reference remains; the inherited one is
                // dropped.
                Assert.Equal(new[] { geo }, i.RhinoGuids);
                return $"{i.Name} {i.Description} {i.ValueFormatted} {i.Units} {i.MaxValue} {Assert.Single(i.Targets).Value} | {c.Message}";
            }
            var item = ItemOf(Add(new GH_Dashboard_ConstructItem()));
            // The value 5 shows as "5.0" with the default decimal. The maximum stays at the
            // default 100, and the target 9 comes from the wired target component. The message has
            // no trailing space because units are present.
            Assert.Equal("A d 5.0 m 100 9 | A: 5.0 m", item);
            // Each obsolete item component must produce exactly the same summary string as the
            // current one.
            Assert.Equal(item, ItemOf(Add(new GH_Dashboard_ConstructItem_OBSOLETE())));
            Assert.Equal(item, ItemOf(Add(new GH_Dashboard_ConstructItem2())));
            foreach (var c in new GH_Component[] { new GH_Dashboard_ConstructItem(), new GH_Dashboard_ConstructItem_OBSOLETE(), new GH_Dashboard_ConstructItem2() })
            {
                Add(c); // null sub items and geometry are passed over
                // Null entries in Sub items and Associated Geo are skipped rather than failing the
                // solve. No children result.
                Set(c, "Name", "N"); Set(c, "_Sub items", null, null); Set(c, "_Associated Geo", new GH_Mesh(Triangle()), null);
                Solve();
                Assert.Empty(Assert.Single(Out<DashboardItem>(c)).Children);
            }

            string PropertiesOf(GH_Component c)
            {
                Set(c, "_Name", "P");
                Solve();
                var p = Assert.Single(Out<DashboardProperties>(c));
                // FontBar comes last in the summary; it is empty by default, which leaves the
                // trailing space in the expected string.
                return $"{p.Name} {p.Width} {p.FontSize} {p.LineHeight} {p.HorizontalOffset} {p.TextVerticalOffset} {p.ShowAllViewPorts} {p.ShowTargets} {p.FontBar}";
            }
            var properties = PropertiesOf(Add(new GH_Dashboard_ConstructProperties()));
            Assert.Equal("P 200 12 17 15 0 False True ", properties);
            // Every obsolete properties component must give the same defaults as the current one.
            foreach (var old in new GH_Component[] { new GH_Dashboard_ConstructProperties_OBSOLETE(), new GH_Dashboard_ConstructProperties_ALSO_OBSOLETE(),
                         new GH_Dashboard_ConstructProperties_2_OBSOLETE(), new GH_Dashboard_ConstructProperties_3x_OBSOLETE() })
                Assert.Equal(properties, PropertiesOf(Add(old)));

            foreach (var setter in new GH_Component[] { new GH_Dashboard_SetItemValue(), new GH_Dashboard_SetItemValueOBSOLETE() })
            {
                var target = new DashboardItem { Name = "T", Value = 1 };
                Add(setter);
                // The item is given directly as input, and the setter must change that same
                // object, not a copy.
                Set(setter, "DashboardItem", target); Set(setter, "Value", 7.0); Set(setter, "Color", Color.Pink);
                Solve();
                Assert.Equal((7.0, Color.Pink.ToArgb()), (target.Value, target.Color.ToArgb()));
            }

            // The current and the obsolete show component each draw their item's name as 2D text
            // on redraw.
            Set(Add(new GH_Dashboard_Show()), "Items", new DashboardItem { Name = "Current", Value = 1, MaxValue = 2 });
            Set(Add(new GH_Dashboard_Show_OBSOLETE()), "Items", new DashboardItem { Name = "Old", Value = 1, MaxValue = 2 });
            Solve();
            RhinoDoc.ActiveDoc.Views.ActiveView.Redraw();
            var texts = RhinoDoc.ActiveDoc.Views.ActiveView.LastPipeline.Calls.Where(x => x.Name == "Draw2dText").Select(x => (string)x.Args[0]);
            // The recorded texts must include both names; any other texts drawn are ignored.
            Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "Current", "Old" });
        }

        [Fact]
        public void LinkEpComponentsRenderWithTheirOwnPaletteAndRestoreTheSkin()
        {
            var link = Add(new GH_Dashboard_ConstructTarget());
            var standard = Add(new GH_Dashboard_EventListener());
            var skin = GH_Skin.palette_normal_standard;
            var canvas = Instances.ActiveCanvas;
            // Samples the canvas 6 pixels inside the top-left corner of the object's bounds, where
            // the body fill is painted.
            Color Fill(IGH_DocumentObject o) => canvas.Bitmap.GetPixel((int)o.Attributes.Bounds.X + 6, (int)o.Attributes.Bounds.Y + 6);

            canvas.Refresh();
            Assert.Equal(Color.FromArgb(189, 173, 117).ToArgb(), Fill(link).ToArgb()); // dark khaki, shifted
            // A component outside the custom palette keeps the skin's standard fill.
            Assert.Equal(skin.Fill.ToArgb(), Fill(standard).ToArgb());
            link.Attributes.Selected = true;
            canvas.Refresh();
            Assert.Equal(Color.FromArgb(134, 130, 107).ToArgb(), Fill(link).ToArgb()); // olive
            // After painting, the skin still holds the same palette object, and the standard
            // selected fill is unchanged. Painting the custom colours leaves nothing behind in the
            // shared skin.
            Assert.Same(skin, GH_Skin.palette_normal_standard);
            Assert.Equal(Color.FromArgb(140, 200, 40).ToArgb(), GH_Skin.palette_normal_selected.Fill.ToArgb());
        }
    }
}
