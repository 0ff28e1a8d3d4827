// Stand-in of the host (Rhino), not the host: the document's views (one here).
using Rhino.Display;

namespace Rhino.DocObjects.Tables
{
    public class ViewTable
    {
        internal ViewTable(RhinoDoc doc)
        {
            ActiveView = new RhinoView();
        }

        public RhinoView ActiveView { get; }

        public void Redraw()
        {
            ActiveView.Redraw();
        }
    }
}
