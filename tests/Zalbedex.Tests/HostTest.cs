using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using Zalbedex.Helpers.Geometry;

namespace Zalbedex.Tests
{
    /// <summary>
    /// Plays the host's part for a test, as Grasshopper and Rhino join the plug-in: a fresh Rhino document and a canvas with
    /// a new Grasshopper document; components are placed, wired by input name, given persistent data and solved.
    /// </summary>
    public abstract class HostTest
    {
        protected readonly GH_Document Doc;

        protected HostTest()
        {
            RhinoDoc.ResetForTests();
            Instances.ActiveCanvas = new GH_Canvas();
            Doc = Instances.ActiveCanvas.Document;
        }

        protected T Add<T>(T obj) where T : IGH_DocumentObject
        {
            Doc.AddObject(obj, false);
            return obj;
        }

        protected static IGH_Param Input(IGH_Component component, string name) =>
            component.Params.Input.First(p => p.Name == name);

        protected static void Set(IGH_Component component, string input, params object[] values) =>
            Input(component, input).SetPersistentData(values);

        protected static void Wire(IGH_Component from, IGH_Component to, string input, int output = 0) =>
            Input(to, input).AddSource(from.Params.Output[output]);

        protected void Solve() => Doc.NewSolution(true);

        /// <summary>The values on an output, unwrapped from their goo.</summary>
        protected static List<object> Out(IGH_Component component, int output = 0) =>
            component.Params.Output[output].VolatileData.AllData(true).Select(g => g.ScriptVariable()).ToList();

        protected static List<T> Out<T>(IGH_Component component, int output = 0) => Out(component, output).Cast<T>().ToList();

        protected static double Area(Mesh m) => Enumerable.Range(0, m.Faces.Count).Sum(i =>
        {
            var f = m.Faces[i];
            Point3d a = m.Vertices[f.A], b = m.Vertices[f.B], c = m.Vertices[f.C], d = m.Vertices[f.D];
            return MeshHelper.TriangleArea(a, b, c) + (f.IsQuad ? MeshHelper.TriangleArea(a, c, d) : 0);
        });

        /// <summary>Clicks the entry with this text in the object's context menu, as a user does.</summary>
        protected static void ClickMenu(GH_ActiveObject obj, string text) =>
            obj.BuildContextMenu().Items.OfType<ToolStripItem>().First(i => i.Text == text).PerformClick();
    }
}
