// The example: plays Grasshopper and Rhino on the host stand-in (stubs/) with the LINK Dashboards plug-in.
// It loads the plug-in, builds and solves a small dashboard definition, draws and hovers the dashboard in
// the Rhino view, renders the canvas and exports the dashboard to JSON and CSV, printing what it sees.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using Zalbedex.Components._6_Dashboard;
using Zalbedex.Dashboards;

namespace DashboardExample
{
    internal static class Program
    {
        private const string Category = "LINK Dashboards";

        private static int Main(string[] args)
        {
            // Exactly one argument, the output folder, is accepted; anything else prints the usage
            // and exits with code 1.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: DashboardExample.exe <output folder>");
                return 1;
            }
            // CreateDirectory also succeeds when the folder exists, and FullName makes every saved
            // path printed later absolute.
            string outDir = Directory.CreateDirectory(args[0]).FullName;

            // The steps run in this order because each needs the one before: drawing reads the
            // solved output of the energy item, and export uses the solved Show component.
            LoadPlugin(typeof(GH_Dashboard_Show).Assembly);
            var (energy, show) = BuildDefinition(Instances.ActiveCanvas.Document);
            DrawAndHover(outDir, energy, show);
            Export(outDir, show);
            return 0;
        }

        // 1. What Grasshopper does with a plug-in assembly: read its info, run its priority load, list its objects.
        private static void LoadPlugin(Assembly plugin)
        {
            Console.WriteLine($"== 1. Loading {plugin.GetName().Name}.dll");
            // Only concrete exported types with a parameterless constructor are kept, since
            // Activator.CreateInstance below needs one.
            var types = plugin.GetExportedTypes().Where(t => !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null).ToList();
            foreach (var info in types.Where(typeof(GH_AssemblyInfo).IsAssignableFrom).Select(t => (GH_AssemblyInfo)Activator.CreateInstance(t)))
                Console.WriteLine($"Assembly info: name \"{info.Name}\", author \"{info.AuthorName}\", id {info.Id}");
            // Each priority type is created and its PriorityLoad result is printed, as the host
            // would do on loading.
            foreach (var type in types.Where(typeof(GH_AssemblyPriority).IsAssignableFrom))
                Console.WriteLine($"{type.Name}.PriorityLoad() -> {((GH_AssemblyPriority)Activator.CreateInstance(type)).PriorityLoad()}");
            var icon = Instances.ComponentServer.GetCategoryIcon(Category);
            Console.WriteLine($"Category \"{Category}\": icon {(icon == null ? "none" : $"{icon.Width}x{icon.Height}")}, " +
                              $"symbol '{Instances.ComponentServer.GetCategorySymbolName(Category)}'");
            // Every concrete document object type is instantiated only to read its name, category
            // and exposure; the object is not added to any document.
            foreach (var type in types.Where(typeof(IGH_DocumentObject).IsAssignableFrom))
            {
                var obj = (GH_DocumentObject)Activator.CreateInstance(type);
                Console.WriteLine($"  {(obj is IGH_Param ? "parameter" : "component"),-9}  {obj.Name,-40} {obj.Category,-16} {obj.Exposure}");
            }
        }

        // 2. A small definition, wired as a user would on the canvas, then solved.
        private static (GH_Component energy, GH_Dashboard_Show show) BuildDefinition(GH_Document doc)
        {
            Console.WriteLine("== 2. Definition");
            // Adds the component to the document and returns it unchanged, so creation and wiring
            // can be written in one expression.
            T Add<T>(T component) where T : GH_Component
            {
                doc.AddObject(component, false);
                return component;
            }
            // Builds one dashboard item with all its inputs set as persistent data, showing its
            // value, and returns it for wiring.
            GH_Component Item(string name, string description, double value, string units)
            {
                var item = Add(new GH_Dashboard_ConstructItem());
                Set(item, "Name", name);
                Set(item, "_Description", description);
                Set(item, "Value", value);
                Set(item, "_units", units);
                Set(item, "_showValues", true);
                return item;
            }

            // Two targets, Budget at 80 and Limit at 95, both feed the energy item, whose value of
            // 72 lies below each.
            var budget = Add(new GH_Dashboard_ConstructTarget());
            Set(budget, "Name", "Budget");
            Set(budget, "Target", 80.0);
            var limit = Add(new GH_Dashboard_ConstructTarget());
            Set(limit, "Name", "Limit");
            Set(limit, "Target", 95.0);

            var energy = Item("Energy", "Yearly energy use of the building", 72, "kWh/m2");
            In(energy, "_Targets").AddSource(Out(budget));
            In(energy, "_Targets").AddSource(Out(limit));
            var daylight = Item("Daylight", "Share of floor area with enough daylight", 55, "%");
            var comfort = Item("Comfort", "Hours within the comfort band", 40, "%");
            // The comfort item carries a 20 by 20 square from (10, -10) to (30, 10) as its
            // associated geometry.
            Set(comfort, "_Associated Geo", Square(10, -10, 20));
            // Daylight and comfort become sub items of energy, so the Show component receives only
            // energy as a top-level item and the other two arrive nested inside it.
            In(energy, "_Sub items").AddSource(Out(daylight));
            In(energy, "_Sub items").AddSource(Out(comfort));

            var properties = Add(new GH_Dashboard_ConstructProperties());
            Set(properties, "_Name", "Example dashboard");
            var show = Add(new GH_Dashboard_Show());
            In(show, "Items").AddSource(Out(energy));
            In(show, "_Properties").AddSource(Out(properties));

            // Solves every object; the loop then prints each component's message and its runtime
            // messages at every level.
            doc.NewSolution(false);
            foreach (var component in doc.Objects.OfType<GH_Component>())
            {
                Console.WriteLine($"{component.Name,-20} message: {component.Message}");
                foreach (GH_RuntimeMessageLevel level in Enum.GetValues(typeof(GH_RuntimeMessageLevel)))
                    foreach (var text in component.RuntimeMessages(level))
                        Console.WriteLine($"{"",-20} {level}: {text}");
            }
            return (energy, show);
        }

        // 3. The dashboard in the Rhino view, before and while the mouse is over its first row; then the canvas.
        private static void DrawAndHover(string outDir, GH_Component energy, GH_Dashboard_Show show)
        {
            Console.WriteLine("== 3. Drawing");
            var view = RhinoDoc.ActiveDoc.Views.ActiveView;
            view.Redraw();
            Save(view.Bitmap, outDir, "1-view.png", view.LastPipeline);

            // The row rectangle is read after the first redraw, because an item's hit rectangle is
            // set while it is drawn.
            var row = ((DashboardItem)Out(energy).VolatileData.AllData(true).First()).Rectangle;
            // Integer centre of the row; for example, X 20 and Width 201 give 20 + 100 = 120.
            var point = new Point(row.X + row.Width / 2, row.Y + row.Height / 2);
            Console.WriteLine($"First row at {row}; mouse to {point}");
            // The enter and move events give the mouse callback the point and the hovered
            // viewport, which the next frame compares with the viewport it draws in before it
            // shows the mouse-over box and the leader line.
            view.RaiseMouseEnter(point);
            view.RaiseMouseMove(point);
            Console.WriteLine($"Highlighted item: {show.dashboard.HighlightedItem?.Name ?? "none"}");
            // A second redraw is needed for the highlight and the mouse-over box to appear in the
            // saved bitmap.
            view.Redraw();
            Save(view.Bitmap, outDir, "2-view-hover.png", view.LastPipeline);

            Instances.ActiveCanvas.Refresh();
            // The canvas has no display pipeline, so null is passed and no draw calls are listed.
            Save(Instances.ActiveCanvas.Bitmap, outDir, "3-canvas.png", null);
        }

        // 4. The Show component's "Export Data..." menu entry, with the save dialog answered for the user.
        private static void Export(string outDir, GH_Dashboard_Show show)
        {
            Console.WriteLine("== 4. Export");
            foreach (var ext in new[] { ".json", ".csv" })
            {
                string path = Path.Combine(outDir, "dashboard" + ext);
                // The answer is set before each click, so the save dialog opened by that menu
                // entry returns this extension's path.
                Rhino.UI.SaveFileDialog.Answer = dialog => path;
                // First throws when the context menu has no entry with exactly this text.
                show.BuildContextMenu().Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Export Data...").PerformClick();
            }
            Console.WriteLine(File.ReadAllText(Path.Combine(outDir, "dashboard.csv")));
        }

        /// <summary>
        /// Unlike a lookup through FindIndex, First throws if no input has this name.
        /// </summary>
        private static IGH_Param In(GH_Component component, string name) => component.Params.Input.First(p => p.Name == name);

        /// <summary>
        /// Every component used here is read through its first output only.
        /// </summary>
        private static IGH_Param Out(GH_Component component) => component.Params.Output[0];

        /// <summary>
        /// Persistent data is the value an input uses when no source is wired to it.
        /// </summary>
        private static void Set(GH_Component component, string input, object value) => In(component, input).SetPersistentData(value);

        // A flat square mesh of two triangles, side by side metres from (x, y).
        private static Mesh Square(double x, double y, double side)
        {
            var mesh = new Mesh();
            // Vertices go counterclockwise, so both faces, split along the 0 to 2 diagonal, face
            // the same way.
            mesh.Vertices.AddVertices(new[]
            {
                new Point3d(x, y, 0), new Point3d(x + side, y, 0), new Point3d(x + side, y + side, 0), new Point3d(x, y + side, 0)
            });
            mesh.Faces.AddFace(0, 1, 2);
            mesh.Faces.AddFace(0, 2, 3);
            return mesh;
        }

        private static void Save(Bitmap bitmap, string outDir, string name, DisplayPipeline pipeline)
        {
            string path = Path.Combine(outDir, name);
            bitmap.Save(path, ImageFormat.Png);
            // Draw calls are counted by name, e.g. "Draw2dText x4"; a null pipeline leaves the
            // suffix off.
            var calls = pipeline?.Calls.GroupBy(c => c.Name).Select(g => $"{g.Key} x{g.Count()}");
            Console.WriteLine($"Saved {path}" + (calls == null ? "" : $" (draw calls: {string.Join(", ", calls)})"));
        }
    }
}
