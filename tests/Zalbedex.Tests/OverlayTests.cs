/*
 * Tests the dashboard drawn into the Rhino view. Item, target, properties and show components are
 * wired with the HostTest helpers and solved. Redraw then draws the active view and returns its
 * last pipeline, whose recorded Calls (a name and its arguments) are filtered for filled
 * rectangles, 2D texts, lines and shaded meshes. Mouse events are raised on the view, and their
 * boolean result says whether the press was kept from Rhino. Point picks and the save dialog
 * answer through settable delegates, and bakes are checked by reading back the document's objects,
 * groups, layers and undo records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Input.Custom;
using Rhino.UI;
using Xunit;
using Zalbedex.Components._6_Dashboard;
using Zalbedex.Dashboards;
using ToolStripComboBox = Zalbedex.Helpers.GrasshopperHelper.ContextMenuHelper.ToolStripComboBoxWithLabel;

namespace Zalbedex.Tests
{
    /// <summary>
    /// The dashboard in the Rhino view: Dashboard Show, mouse and menus, pie and split items, 3D text, bakes.
    /// Without properties the layout is: anchor (20, 30), rows 240 x 20 px, 22 px apart, nested rows 15 px in.
    /// </summary>
    public class OverlayTests : HostTest
    {
        /// <summary>
        /// Every draw and mouse event in these tests goes through the active view of the active
        /// document.
        /// </summary>
        private static RhinoView View => RhinoDoc.ActiveDoc.Views.ActiveView;

        /// <summary>
        /// Each sub item component is wired into "_Sub items", so the new item nests them in the
        /// order given.
        /// </summary>
        private GH_Dashboard_ConstructItem Item(string name, double value, params IGH_Component[] subItems)
        {
            var c = Add(new GH_Dashboard_ConstructItem());
            Set(c, "Name", name);
            Set(c, "Value", value);
            foreach (var sub in subItems) Wire(sub, c, "_Sub items");
            return c;
        }

        /// <summary>
        /// The target component is wired into the item's "_Targets". Name and description default
        /// to empty text.
        /// </summary>
        private void Target(IGH_Component item, double value, string name = "", string description = "")
        {
            var target = Add(new GH_Dashboard_ConstructTarget());
            Set(target, "Name", name);
            Set(target, "Description", description);
            Set(target, "Target", value);
            Wire(target, item, "_Targets");
        }

        private GH_Dashboard_Show Show(params IGH_Component[] items)
        {
            var show = Add(new GH_Dashboard_Show());
            foreach (var item in items) Wire(item, show, "Items");
            return show;
        }

        /// <summary>
        /// A right triangle with legs of 2, its right angle at (x + 2, y).
        /// </summary>
        private static Mesh Triangle(double x, double y)
        {
            var mesh = new Mesh();
            mesh.Vertices.AddVertices(new[] { new Point3d(x, y, 0), new Point3d(x + 2, y, 0), new Point3d(x + 2, y + 2, 0) });
            mesh.Faces.AddFace(0, 1, 2);
            return mesh;
        }

        /// <summary>
        /// LastPipeline is read straight after the redraw, so the calls checked are the ones that
        /// redraw recorded.
        /// </summary>
        private static DisplayPipeline Redraw()
        {
            View.Redraw();
            return View.LastPipeline;
        }

        /// <summary>
        /// Integer centre of a screen rectangle, used as the point for mouse events.
        /// </summary>
        private static Point Inside(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

        /// <summary>The rectangles drawn filled with this colour.</summary>
        private static List<Rectangle> Filled(DisplayPipeline p, Color fill) => p.Calls
            .Where(c => c.Name == "Draw2dRectangle" && ((Color)c.Args[3]).ToArgb() == fill.ToArgb()).Select(c => (Rectangle)c.Args[0]).ToList();

        private static List<string> Texts(DisplayPipeline p) => p.Calls.Where(c => c.Name == "Draw2dText").Select(c => (string)c.Args[0]).ToList();

        private static List<string> Entries(ToolStrip menu) => menu.Items.OfType<ToolStripMenuItem>().Select(i => i.Text).ToList();

        private static ToolStripMenuItem Entry(ToolStrip menu, string text) => menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);

        /// <summary>Right-clicks the item's row; returns the menu it showed, closed. Mono's ToolStripManager lists every
        /// tool strip (WinForms has no public list of shown menus); the shown one is visible.</summary>
        private static ContextMenuStrip RightClick(DashboardItem item)
        {
            // The move comes first so the dashboard has a hovered item when the right button goes
            // down. The press is expected to be kept from Rhino.
            var at = Inside(item.Rectangle);
            View.RaiseMouseMove(at);
            Assert.True(View.RaiseMouseDown(at, MouseButton.Right));
            // "toolstrips" is a private static field read by reflection. It holds weak references,
            // so targets are taken from them before filtering.
            var strips = (IEnumerable)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var menu = strips.Cast<WeakReference>().Select(w => w.Target).OfType<ContextMenuStrip>().Single(m => m.Visible);
            // Closed here so the menu is not still visible when a later RightClick looks for the
            // single visible strip.
            menu.Close();
            return menu;
        }

        // Job 5
        [Fact]
        public void ShowDrawsBarsTargetsValuesPinsAndNestedRowsInTheView()
        {
            // Energy holds Daylight as its nested item. Only Daylight has geometry, so only its
            // row gets a pin mark.
            var daylight = Item("Daylight", 55);
            Set(daylight, "_Associated Geo", Triangle(0, 0));
            var energy = Item("Energy", 40, daylight);
            Set(energy, "_Color", Color.FromArgb(200, 50, 50));
            Set(energy, "_units", "kWh");
            Set(energy, "_showValues", true);
            Target(energy, 80);
            Target(energy, 30);
            Wire(Add(new GH_Dashboard_ConstructProperties()), Show(energy), "_Properties"); // scale 1: rows 200 x 17, 20 apart, frame 1
            Solve();

            var p = Redraw();
            // The back bar is the item colour divided by 1.4 (200 / 1.4 gives 142 and 50 / 1.4
            // gives 35), with alpha 102, which is 40 % of 255.
            Assert.Equal(new Rectangle(20, 50, 200, 17), Filled(p, Color.FromArgb(102, 142, 35, 35)).Single()); // colour / 1.4 at 40 %
            // The fill is 40 % of 200 = 80 px, less one frame pixel on each side: 78 wide at x 21.
            // Its height is 17 - 2 = 15, starting at y 51.
            Assert.Equal(new Rectangle(21, 51, 78, 15), Filled(p, Color.FromArgb(200, 50, 50)).Single()); // 40 % filled, inside the frame
            // A target marker's left edge is at 20 + share * 200: 80 gives 180 and 30 gives 80.
            // The marker reaches 1 px above and 2 px below the row.
            Assert.Equal(new Rectangle(180, 49, 5, 20), Filled(p, Color.FromArgb(210, 150, 0, 0)).Single()); // 80 not reached: red
            Assert.Equal(new Rectangle(80, 49, 5, 20), Filled(p, Color.FromArgb(210, 10, 100, 10)).Single()); // 30 reached: green
            // The pin marks sit 3 px right of the bar end at 220, one for each row, 20 px apart.
            Assert.Equal(new[] { new Rectangle(223, 55, 6, 6), new Rectangle(223, 75, 6, 6) }, Filled(p, Color.FromArgb(120, Color.Gray))); // pin marks
            // The nested row is 15 px in, so it is 185 wide and ends at the same x 220 as its
            // parent.
            Assert.Equal(new Rectangle(35, 70, 185, 17), Out<DashboardItem>(daylight).Single().Rectangle); // nested: indented
            var texts = Texts(p);
            // "Daylight" shows only "-" and never its 55, since only Energy has "_showValues" set.
            Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "Energy", " 40.0 kWh", "Daylight", "-" });
            Assert.DoesNotContain(texts, t => t.Contains("55"));
        }

        [Fact]
        public void RowsFillByValueTargetsSitByValueAndRowsWrapIntoColumns()
        {
            var range = Item("Range", 30);
            Set(range, "_MinValue", 10.0);
            Set(range, "_MaxValue", 60.0);
            Set(range, "_Color", Color.FromArgb(1, 2, 3));
            foreach (var value in new[] { 20.0, 30.0, 70.0 }) Target(range, value);
            var zero = Item("Zero", 0);
            Set(zero, "_MaxValue", 0.0);
            Set(zero, "_Color", Color.FromArgb(4, 5, 6));
            var many = Item("Row", 1);
            Set(many, "Name", Enumerable.Range(0, 28).Select(i => (object)("Row " + i)).ToArray());
            Show(range, zero, many);
            Solve();

            var p = Redraw();
            // The fill width comes from the item's own range: (30 - 10) / (60 - 10) = 0.4, and 0.4
            // of 240 is 96.
            Assert.Equal(96, Filled(p, Color.FromArgb(1, 2, 3)).Single().Width); // (30 - 10) / (60 - 10) of 240
            // With min and max both 0, a value of 0 fills the whole 240 px bar.
            Assert.Equal(240, Filled(p, Color.FromArgb(4, 5, 6)).Single().Width); // 0 in 0..0 shows full
            var green = Color.FromArgb(210, 10, 100, 10);
            // Markers sit at 20 + share * 240: 20 gives 20 + 48 = 68, and 30 gives 20 + 96 = 116.
            Assert.Equal(new[] { 68, 116 }, Filled(p, green).Select(r => r.X)); // 20 and 30 reached, at their share
            // 70 is above the maximum of 60, so its marker clamps to the bar end at 20 + 240 =
            // 260.
            Assert.Equal(260, Filled(p, Color.FromArgb(210, 150, 0, 0)).Single().X); // 70 above the range: red, at the bar end
            var rows = Out<DashboardItem>(many);
            // Rows start at y 52 and step 22. Range and Zero take the first two rows, so rows[26]
            // is row 28 overall, at 52 + 28 * 22 = 668.
            Assert.Equal(new Point(20, 668), rows[26].Rectangle.Location); // the last row that starts above the view's bottom margin
            // The next column starts at x 270: 20 + 240 for the bar, plus 10 of spacing, and back
            // at the first row's y 52.
            Assert.Equal(new Point(270, 52), rows[27].Rectangle.Location); // next column: a column and its spacing to the right
        }

        [Fact]
        public void OverlayIsOffWhenDisabledWithoutItemsHiddenOrLocked()
        {
            var energy = Item("Energy", 40);
            var show = Show(energy);
            Solve();
            Assert.Contains("Energy", Texts(Redraw()));

            // With "_Enable" false the solved dashboard records no draw calls at all.
            Set(show, "_Enable", false);
            Solve();
            Assert.Empty(Redraw().Calls);
            // An undo-state change is raised without a solve, and the overlay must still stay off.
            Doc.NotifyUndoStateChanged(); // an undo or redo keeps it off
            Assert.Empty(Redraw().Calls);
            Set(show, "_Enable", true);
            // An empty name makes the item component give no item. With nothing to show, nothing
            // is drawn.
            Set(energy, "Name", ""); // the item component gives no item
            Solve();
            Assert.Empty(Redraw().Calls);
            Set(energy, "Name", "Energy");
            Solve();
            Assert.Contains("Energy", Texts(Redraw()));

            show.Hidden = true; // hidden and locked by undo/redo, without a solve
            Doc.NotifyUndoStateChanged();
            Assert.Empty(Redraw().Calls);
            // A press on the hidden dashboard's row is passed on to Rhino.
            Assert.False(View.RaiseMouseDown(Inside(Out<DashboardItem>(energy).Single().Rectangle), MouseButton.Left));
            show.Hidden = false;
            Doc.NotifyUndoStateChanged();
            Assert.Contains("Energy", Texts(Redraw()));
            show.Locked = true;
            Doc.NotifyUndoStateChanged();
            Assert.Empty(Redraw().Calls);

            show.Locked = false;
            // Removing the last wire and solving leaves the dashboard with no items, and it draws
            // nothing.
            Input(show, "Items").Sources.Clear(); // the last wire removed
            Solve();
            Assert.Empty(Redraw().Calls);
        }

        [Fact]
        public void AnchorComesFromPropertiesThenTheXYInputsThenTheScreenPick()
        {
            var energy = Item("Energy", 40);
            var show = Show(energy);
            Set(show, "_Properties", new DashboardProperties { X = 100, Y = 60 });
            Solve();
            Assert.Equal("Anchor inherited at 100, 60", show.Message);
            Redraw();
            // The row sits one step of 22 below the properties' Y: 60 + 22 = 82.
            Assert.Equal(new Point(100, 82), Out<DashboardItem>(energy).Single().Rectangle.Location);

            // Mirrors the canvas: CanInsertParameter is asked first, then the created parameter is
            // registered at that index, so _X lands before _Y and both sit ahead of _Enable.
            foreach (var index in new[] { 2, 3 }) // _X, then _Y, inserted before _Enable as the canvas does
            {
                Assert.True(show.CanInsertParameter(GH_ParameterSide.Input, index));
                show.Params.RegisterInputParam(show.CreateParameter(GH_ParameterSide.Input, index), index);
            }
            // Once both are present, no further input can be inserted.
            Assert.False(show.CanInsertParameter(GH_ParameterSide.Input, 4));
            Assert.Equal(new[] { "Items", "_Properties", "_X", "_Y", "_Enable" }, show.Params.Input.Select(p => p.Name));
            Solve();
            // With the X and Y inputs present but empty, the anchor reads 20, 40 instead of the
            // properties' 100, 60. The row moves to y 40 + 22 = 62.
            Assert.Equal("Anchor inherited at 20, 40", show.Message);
            Redraw();
            Assert.Equal(new Point(20, 62), Out<DashboardItem>(energy).Single().Rectangle.Location);
            Set(show, "_X", 300);
            Set(show, "_Y", -1); // negative: Y stays at 40, written back into the properties
            Solve();
            Assert.Equal("Anchor inherited at 300, 40", show.Message);

            // The pick answer stands in for the user's click in the view. A null answer acts as a
            // cancelled pick.
            GetPoint.Answer = () => new Point3d(10, 5, 0); // shown at client (600, 300)
            ClickMenu(show, "> Set anchor point on screen");
            Assert.Equal("Anchor saved to 600, 300", show.Message);
            Solve();
            Assert.Equal("Anchor saved to 600, 300", show.Message); // beats the inputs
            GetPoint.Answer = null;
            ClickMenu(show, "> Set anchor point on screen"); // cancelled: kept
            Assert.Equal("Anchor saved to 600, 300", show.Message);
            // Resetting drops the saved anchor so the inputs apply again, and the reset entry
            // leaves the menu.
            ClickMenu(show, "- Reset anchor");
            Assert.Equal("Anchor inherited at 300, 40", show.Message);
            Assert.DoesNotContain(show.BuildContextMenu().Items.OfType<ToolStripItem>(), i => i.Text == "- Reset anchor");
        }

        [Fact]
        public void AnchorLogoAndDrawChannelAreSavedWithTheDocument()
        {
            var energy = Item("Energy", 40);
            var show = Show(energy);
            Solve();
            // Before any choice the channel is Auto, which here uses the overlay channel.
            Assert.True(show.dashboard.UseOverlayChannel); // Auto without coloured meshes
            GetPoint.Answer = () => new Point3d(10, 5, 0);
            ClickMenu(show, "> Set anchor point on screen");
            var channel = show.BuildContextMenu().Items.OfType<ToolStripComboBox>().Single();
            Assert.Equal("Draw Channel:", channel.ComboboxControl.Label.Text);
            // Setting the combo box index fires its handler directly, so the change applies
            // without a menu click.
            channel.ComboboxControl.Control.SelectedIndex = 2; // Foreground
            Assert.False(show.dashboard.UseOverlayChannel);
            show.LogoDisplay = Dashboard.LogoDisplay.Black;

            // The saved anchor, channel and logo must survive a round trip through a memory chunk.
            // The read copy is wired and solved before it is checked.
            var chunk = new GH_MemoryChunk();
            show.Write(chunk);
            var read = new GH_Dashboard_Show();
            read.Read(chunk);
            Add(read);
            Wire(energy, read, "Items");
            Solve();
            Assert.Equal("Anchor saved to 600, 300", read.Message);
            Assert.False(read.dashboard.UseOverlayChannel);
            Assert.Equal(Dashboard.LogoDisplay.Black, read.dashboard.Logo);
        }

        [Fact]
        public void ShowMenuHidesOtherDashboardsAndExportsItsItems()
        {
            var energy = Item("Energy", 40);
            var show = Show(energy);
            // With only one dashboard in the document, the entry to hide the others is not
            // offered.
            Assert.DoesNotContain(show.BuildContextMenu().Items.OfType<ToolStripItem>(), i => i.Text == "Hide all other dashboards");
            var other = Show(Item("Other", 1));
            var locked = Show(energy);
            locked.Locked = true;
            Solve();
            Assert.Contains("Other", Texts(Redraw()));
            ClickMenu(show, "Hide all other dashboards");
            // Only the other unlocked dashboard is hidden. The clicked one and the locked one keep
            // their state.
            Assert.Equal((false, true, false), (show.Hidden, other.Hidden, locked.Hidden));
            var texts = Texts(View.LastPipeline); // the redraw the click made
            Assert.Contains("Energy", texts);
            Assert.DoesNotContain("Other", texts);

            // The save dialog's answer supplies the target path. The file is read back, checked
            // for the quoted item name, then deleted.
            var path = Path.Combine(Path.GetTempPath(), "overlay-show-export.json");
            Rhino.UI.SaveFileDialog.Answer = dialog => path;
            ClickMenu(show, "Export Data...");
            Assert.Contains("\"Energy\"", File.ReadAllText(path));
            File.Delete(path);
        }

        // Job 6
        [Fact]
        public void HoverHighlightsAndPreviewsClickOnPinPinsDoubleClickCollapses()
        {
            var daylight = Item("Daylight", 55);
            Set(daylight, "_Description", "Lit area");
            Set(daylight, "_Color", Color.FromArgb(100, 150, 200));
            Set(daylight, "_Associated Geo", Triangle(0, 0));
            var energy = Item("Energy", 40, daylight);
            Target(energy, 80, "Budget", "Yearly cap");
            var show = Show(energy);
            Solve();
            Redraw();
            var (parent, child) = (Out<DashboardItem>(energy).Single(), Out<DashboardItem>(daylight).Single());

            View.RaiseMouseEnter(Inside(child.Rectangle));
            View.RaiseMouseMove(Inside(child.Rectangle));
            // Hovering the nested row makes its item the highlighted one.
            Assert.Same(child, show.dashboard.HighlightedItem);
            var p = Redraw();
            Assert.Single(Filled(p, Color.FromArgb(230, 140, 190, 240))); // the row lightened
            Assert.Contains("Lit area\n55.0", Texts(p));
            // The hovered item's geometry is previewed, and a leader line runs from the row
            // towards it.
            Assert.Equal(new Point(510, 340), p.Calls.Single(c => c.Name == "Draw2dLine").Args[1]); // leader to the geometry
            Assert.Single(p.Calls, c => c.Name == "DrawMeshShaded");

            // The target at 80 has its marker's left edge at 20 + 0.8 * 240 = 212, and the row
            // spans y 52..72, so (214, 60) lands on it.
            View.RaiseMouseMove(new Point(214, 60)); // the target marker
            Assert.Same(parent.Targets.Single(), show.dashboard.HighlightedTarget);
            p = Redraw();
            Assert.Single(Filled(p, Color.FromArgb(250, 220, 0, 0)));
            Assert.Contains("Budget\nYearly cap\n80.0", Texts(p));

            // The child row spans y 74..94 and its bar ends at x 260, like its parent's. The pin
            // mark sits just right of the bar end, as at x 223 in the scale-1 test.
            var pin = new Point(265, 83);
            View.RaiseMouseMove(pin);
            Assert.True(View.RaiseMouseDown(pin, MouseButton.Left));
            Assert.True(child.PinnedPreview);
            View.RaiseMouseMove(new Point(900, 600));
            Assert.Null(show.dashboard.HighlightedItem);
            // After the pointer leaves, the pinned child's geometry is still drawn.
            Assert.Single(Redraw().Calls, c => c.Name == "DrawMeshShaded"); // pinned: still previewed

            View.RaiseMouseMove(Inside(parent.Rectangle));
            // A double click on the parent's row collapses it, so its child disappears and a "+"
            // is drawn instead.
            Assert.True(View.RaiseMouseDoubleClick(Inside(parent.Rectangle), MouseButton.Left));
            var texts = Texts(Redraw());
            Assert.Contains("+", texts);
            Assert.DoesNotContain("Daylight", texts);
        }

        [Fact]
        public void RightClickMenuOffersWhatTheHoveredItemAllows()
        {
            var roof = Item("Roof", 1);
            Set(roof, "_Associated Geo", Triangle(0, 0));
            var zones = Item("Zones", 2, Item("Zone A", 3));
            var site = Item("Site", 6, roof, zones);
            var show = Show(site);
            Solve();
            Redraw();
            var (siteItem, roofItem, zonesItem) = (Out<DashboardItem>(site).Single(), Out<DashboardItem>(roof).Single(), Out<DashboardItem>(zones).Single());

            var menu = RightClick(roofItem);
            // Roof has geometry, so the zoom, select and bake entries appear. As a leaf it gets a
            // single expand/collapse entry.
            Assert.Equal(new[] { "Hide entire dashboard", "Zoom in viewport", "Select Rhino objects", "Bake", "Expand/Collapse...", "Select in Grasshopper", "Export data to file..." }, Entries(menu));
            Assert.Equal(new[] { "Collapse this and siblings" }, Entries(Entry(menu, "Expand/Collapse...").DropDown));
            // This collapses Roof and its siblings, which is how Zones comes to hide its children.
            Entry(Entry(menu, "Expand/Collapse...").DropDown, "Collapse this and siblings").PerformClick();
            Assert.False(zonesItem.ShowChildren);
            Redraw();

            menu = RightClick(siteItem);
            // Site has nested items, so it offers nested pinning and the full set of
            // expand/collapse entries.
            Assert.Equal(new[] { "Hide entire dashboard", "Turn on all nested pinning", "Expand/Collapse...", "Select in Grasshopper", "Export data to file..." }, Entries(menu));
            Assert.Equal(new[] { "Expand all nested", "Collapse all nested", "Collapse children", "Expand children", "Expand children of siblings" },
                Entries(Entry(menu, "Expand/Collapse...").DropDown));
            Entry(menu, "Turn on all nested pinning").PerformClick();
            // Pinning reaches Roof, which is a nested item of Site.
            Assert.True(roofItem.PinnedPreview);
            Entry(Entry(menu, "Expand/Collapse...").DropDown, "Expand all nested").PerformClick();
            Assert.True(zonesItem.ShowChildren);
            Redraw();

            menu = RightClick(siteItem);
            // Once pinning is on, the entry switches to turning it off.
            Assert.Contains("Turn off all nested pinning", Entries(menu));
            Assert.DoesNotContain("Turn on all nested pinning", Entries(menu));
            Entry(menu, "Hide entire dashboard").PerformClick();
            Assert.True(show.Hidden);
            Assert.Empty(Redraw().Calls);
        }

        [Fact]
        public void ItemMenuEntriesPairOnAndOffIntoOneTrueFalseSubmenu()
        {
            var energy = Item("Energy", 40);
            Show(energy);
            Solve();
            Redraw();
            var item = Out<DashboardItem>(energy).Single();
            var clicked = new List<string>();
            // An "_ON"/"_OFF" pair with the same stem merges into one "Grid" entry. "Solo_OFF" has
            // no partner and stays as it is, and custom entries follow the export entry.
            foreach (var key in new[] { "Grid_ON", "Grid_OFF", "Solo_OFF", "Reset" })
                item.RightClickMenuItems[key] = (sender, e) => clicked.Add(key + " " + e.Item.Name);

            var menu = RightClick(item);
            var entries = Entries(menu);
            Assert.Equal(new[] { "Grid", "Solo_OFF", "Reset" }, entries.Skip(entries.IndexOf("Export data to file...") + 1));
            Assert.Equal(new[] { "True", "False" }, Entries(Entry(menu, "Grid").DropDown));
            Entry(Entry(menu, "Grid").DropDown, "False").PerformClick();
            Entry(menu, "Solo_OFF").PerformClick();
            // Each handler receives the item through e.Item. "False" runs the "_OFF" handler.
            Assert.Equal(new[] { "Grid_OFF Energy", "Solo_OFF Energy" }, clicked);
        }

        [Fact]
        public void OnlyPressesOnTheDashboardsRowsAreKeptFromRhino()
        {
            var energy = Item("Energy", 40);
            var show = Show(energy);
            Solve();
            Redraw();
            var dashboard = show.dashboard;
            // (600, 400) misses every row, so neither the press nor the double click is kept from
            // Rhino.
            Assert.False(View.RaiseMouseDown(new Point(600, 400), MouseButton.Left));
            Assert.False(View.RaiseMouseDoubleClick(new Point(600, 400), MouseButton.Left));
            View.RaiseMouseMove(new Point(100, 40)); // the header row: inside, but no item
            Assert.Null(dashboard.HighlightedItem);
            Assert.False(View.RaiseMouseDown(new Point(100, 40), MouseButton.Right));
            View.RaiseMouseMove(new Point(100, 60));
            // (100, 60) falls in the Energy row, which spans y 52..72, so the press is kept.
            Assert.True(View.RaiseMouseDown(new Point(100, 60), MouseButton.Left));
            Assert.False(Out<DashboardItem>(energy).Single().PinnedPreview); // not on the pin mark
        }

        [Fact]
        public void SiblingsAndExpandCollapseWalkTheItemTree()
        {
            // Items are built directly, without components. SetOwnerOnItems links them to the
            // dashboard, which is what gives the top-level items siblings.
            DashboardItem New(DashboardItem parent = null) => new DashboardItem("", "", 0, 1, 0, parent: parent);
            var (a, b) = (New(), New());
            var (a1, a2) = (New(a), New(a));
            var (a21, b1) = (New(a2), New(b));
            new Dashboard(null) { Items = { a, b } }.SetOwnerOnItems();

            Assert.Equal(new[] { b }, a.GetSiblings()); // top level: the dashboard's other items
            Assert.Equal(new[] { a2 }, a1.GetSiblings());
            // Passing true includes the item itself among its siblings.
            Assert.Equal(new[] { a1, a2 }, a1.GetSiblings(true));
            Assert.Empty(a21.GetSiblings());
            // a2 has a child, so it is left out, and only a1 and a21 remain.
            Assert.Equal(new[] { a1, a21 }, a.GetAll(false)); // leaves only

            a1.CollapseSiblings();
            // Only a1 and a2 are collapsed. Their descendant a21 keeps its state.
            Assert.Equal(new[] { false, false, true }, new[] { a1, a2, a21 }.Select(i => i.ShowChildren));
            a.CollapseAllNested();
            // Every descendant of a is collapsed, while a itself stays expanded.
            Assert.Equal(new[] { true, false, false, false }, new[] { a, a1, a2, a21 }.Select(i => i.ShowChildren));
            a1.ExpandChildrenOfSiblings(); // each sibling's children
            // a1's sibling a2 stays collapsed, while its child a21 is expanded.
            Assert.Equal(new[] { false, true }, new[] { a2, a21 }.Select(i => i.ShowChildren));
            b1.ShowChildren = false;
            a.ExpandChildrenOfSiblings(); // top level: the siblings are the dashboard's items
            Assert.True(b1.ShowChildren);
            a.ExpandChildren();
            Assert.Equal(new[] { true, true }, new[] { a1, a2 }.Select(i => i.ShowChildren));
            a.ShowChildren = false;
            a.CollapseAllNested();
            a.ExpandAllNested();
            Assert.True(new[] { a, a1, a2, a21 }.All(i => i.ShowChildren));
        }

        // Job 7
        [Fact]
        public void PieItemDrawsAColouredSliceAndLabelPerSubItemAndHighlightsOnHover()
        {
            var heating = Item("Heating", 30);
            Set(heating, "_Color", Color.FromArgb(200, 0, 0));
            var cooling = Item("Cooling", 10);
            Set(cooling, "_Color", Color.FromArgb(0, 0, 200));
            var pie = Add(new GH_Dashboard_ConstructItemPie());
            Wire(Item("Total", 40), pie, "_Inherit Item");
            Wire(heating, pie, "_Sub items");
            Wire(cooling, pie, "_Sub items");
            var show = Show(pie);
            Solve();

            var p = Redraw();
            var slices = p.Calls.Where(c => c.Name == "DrawMeshShaded").ToList();
            Assert.Equal(new[] { Color.FromArgb(200, 0, 0).ToArgb(), Color.FromArgb(0, 0, 200).ToArgb() },
                slices.Select(c => ((DisplayMaterial)c.Args[1]).Diffuse.ToArgb()));
            // Slice areas follow the sub item values: 30 against 10 gives a ratio of 3, checked to
            // one decimal.
            Assert.Equal(3, Area((Mesh)slices[0].Args[0]) / Area((Mesh)slices[1].Args[0]), 1); // in proportion to 30 and 10
            Assert.Subset(new HashSet<string>(Texts(p)), new HashSet<string> { "Heating", "Cooling" });

            var pieItem = Out<DashboardItemPie>(pie).Single();
            // HitRectangles follow the sub item order, so index 1 belongs to Cooling.
            Assert.True(pieItem.HitRectangles[1].Y < pieItem.HitRectangles[0].Y); // each label by its slice: Cooling's is the upper left quarter
            View.RaiseMouseMove(Inside(pieItem.HitRectangles[1]));
            Assert.Same(Out<DashboardItem>(cooling).Single(), show.dashboard.HighlightedItem);
            // Hovering a slice label highlights the sub item, while the pie item stays the
            // selected one.
            Assert.Same(pieItem, show.dashboard.SelectedItem);
        }

        // Job 8
        [Fact]
        public void SplitItemDividesItsBarBySubItemValuesAndHighlightsTheHoveredSegment()
        {
            var wall = Item("Wall", 2);
            Set(wall, "_Color", Color.FromArgb(200, 0, 0));
            var glass = Item("Glass", 3);
            Set(glass, "_Color", Color.FromArgb(0, 0, 200));
            var split = Add(new GH_Dashboard_ConstructItemPartitioned());
            Wire(Item("Facade", 5), split, "_Inherit Item");
            Wire(wall, split, "_Sub items");
            Wire(glass, split, "_Sub items");
            var show = Show(split);
            Solve();

            var p = Redraw();
            // Wall is 2 / 5 of 240 = 96 px, drawn 95 wide to leave a 1 px gap before the next
            // segment.
            Assert.Equal(new Rectangle(20, 52, 95, 20), Filled(p, Color.FromArgb(200, 0, 0)).Single()); // 2 / 5 of 240, less a 1 px gap
            var glassSegment = Filled(p, Color.FromArgb(0, 0, 200)).Single();
            // Glass starts after Wall's full 96 px, at 20 + 96 = 116, and is 3 / 5 of 240 = 144
            // wide.
            Assert.Equal(new Rectangle(116, 52, 144, 20), glassSegment); // 3 / 5 of 240
            View.RaiseMouseEnter(Inside(glassSegment));
            View.RaiseMouseMove(Inside(glassSegment));
            Assert.Same(Out<DashboardItem>(glass).Single(), show.dashboard.HighlightedItem);
            // The hover fill covers the same rectangle as the segment.
            Assert.Equal(glassSegment, Filled(Redraw(), Color.FromArgb(230, 225, 225, 225)).Single());

            ((DashboardItemPartitioned)Out<DashboardItem>(split).Single()).NestedItems.Insert(0, null); // a null sub item draws no segment
            Redraw();
            View.RaiseMouseMove(Inside(glassSegment));
            // After the null is inserted at the front, the same point still finds Glass.
            Assert.Same(Out<DashboardItem>(glass).Single(), show.dashboard.HighlightedItem);
        }

        // Job 9
        [Fact]
        public void TextPreviewsWithItsPinnedItemAndBakesAsATextEntity()
        {
            var text = Add(new GH_Dashboard_Construct3dText());
            Set(text, "Text", "Room 1");
            Set(text, "Plane", new Plane(new Point3d(1, 2, 0), Vector3d.ZAxis));
            Set(text, "FontSize", 0.5);
            Set(text, "Color", Color.FromArgb(0, 0, 200));
            var room = Item("Room", 3);
            Wire(text, room, "_Associated Geo");
            Show(room);
            Solve();
            // Unpinned, the text is not previewed even though it is the item's geometry.
            Assert.DoesNotContain(Redraw().Calls, c => c.Name == "Draw3dText");

            Set(room, "_pinPreview", true);
            Solve();
            var drawn = Redraw().Calls.Single(c => c.Name == "Draw3dText");
            // The drawn Text3d carries the input text and font size.
            Assert.Equal(("Room 1", 0.5), (((Text3d)drawn.Args[0]).Text, ((Text3d)drawn.Args[0]).Height));
            Assert.Equal(Color.FromArgb(0, 0, 200).ToArgb(), ((Color)drawn.Args[1]).ToArgb());

            Out<DashboardItem>(room).Single().BakeRhinoGeometries();
            var entity = RhinoDoc.ActiveDoc.Objects.Select(o => o.Geometry).OfType<TextEntity>().Single();
            // The bake gives a TextEntity whose plane origin is the input plane's origin.
            Assert.Equal(("Room 1", 0.5, new Point3d(1, 2, 0)), (entity.PlainText, entity.TextHeight, entity.Plane.Origin));
        }

        // Job 15
        [Fact]
        public void BakingAnItemAddsItsGeometryAndATextDotGroupedUnderItsNameInOneUndo()
        {
            var roof = Item("Roof", 12);
            Set(roof, "_Description", "South side");
            // Two triangles spanning x 0..2 and 4..6 and y 0..2 give a combined box whose centre
            // is (3, 1), where the dot is placed.
            Set(roof, "_Associated Geo", Triangle(0, 0), Triangle(4, 0));
            var empty = Item("Empty", 1);
            Solve();
            Out<DashboardItem>(roof).Single().BakeRhinoGeometries();

            var doc = RhinoDoc.ActiveDoc;
            var baked = doc.Objects.ToList();
            Assert.Equal(new[] { "Roof", "Roof" }, baked.Where(o => o.Geometry is Mesh).Select(o => o.Attributes.Name));
            var dot = (TextDot)baked.Single(o => o.Geometry is TextDot).Geometry;
            Assert.Equal(("Roof", "South side", new Point3d(3, 1, 0)), (dot.Text, dot.SecondaryText, dot.Point)); // at the centre of all
            Assert.Equal("Roof", doc.Groups.GroupName(0));
            Assert.Equal(baked.Select(o => o.Id), doc.Groups.GroupMembers(0));
            // Every baked object is left selected, inside a single undo record that is ended.
            Assert.All(baked, o => Assert.Equal(1, o.IsSelected(false)));
            Assert.True(doc.UndoRecords.Single().Ended);

            Out<DashboardItem>(empty).Single().BakeRhinoGeometries(); // nothing to bake: the undo record is closed all the same
            Set(empty, "_Associated Geo", null, null);
            Solve();
            Out<DashboardItem>(empty).Single().BakeRhinoGeometries(); // only null geometry: the same
            // The two empty bakes add nothing, so the two meshes and the dot remain.
            Assert.Equal(3, doc.Objects.Count);
            Assert.All(doc.UndoRecords, r => Assert.True(r.Ended));
        }

        // Job 16
        [Fact]
        public void BakingALegendAddsBarsAndTextsOnTheLegendLayerAtThePickedPoint()
        {
            var energy = Item("Energy", 40, Item("Daylight", 55));
            var show = Show(energy);
            Solve();
            GetPoint.Answer = () => new Point3d(5, 6, 0);
            Out<DashboardItem>(energy).Single().BakeLegend(PromptForOrigin: true);

            var doc = RhinoDoc.ActiveDoc;
            var baked = doc.Objects.ToList();
            // Two rows, each with a background and a fill surface, make four.
            Assert.Equal(4, baked.Count(o => o.Geometry is PlaneSurface)); // background and fill per row
            Assert.Equal(new[] { "Energy", "", "Daylight", "" }, baked.Select(o => o.Geometry).OfType<TextEntity>().Select(t => t.PlainText));
            // All baked objects go to the Legends sublayer of EP_Model_Outputs and into a single
            // group.
            int layer = doc.Layers.FindByFullPath("EP_Model_Outputs::Legends", -1);
            Assert.All(baked, o => Assert.Equal(layer, o.Attributes.LayerIndex));
            Assert.Equal(baked.Select(o => o.Id), doc.Groups.GroupMembers(0));
            var background = baked[0].Geometry.GetBoundingBox(true); // the first row hangs from the picked point
            // The first background's top-left corner is the picked point, and the rows hang down
            // from it.
            Assert.Equal((5.0, 6.0), (background.Min.X, background.Max.Y));
            // The bake leaves the view dashboard's scale at 1.2.
            Assert.Equal(1.2, show.dashboard.Scale, 9); // the view's dashboard keeps its size
            Assert.True(doc.UndoRecords.Single().Ended);

            GetPoint.Answer = null; // a cancelled pick bakes nothing
            Out<DashboardItem>(energy).Single().BakeLegend(PromptForOrigin: true);
            // A null pick answer adds no objects and leaves no undo record open.
            Assert.Equal(baked.Count, doc.Objects.Count);
            Assert.All(doc.UndoRecords, r => Assert.True(r.Ended));
        }
    }
}
