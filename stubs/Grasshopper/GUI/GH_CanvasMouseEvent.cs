// Stand-in of the host (Grasshopper), not the host: a mouse event in canvas coordinates.
using System.Drawing;
using System.Windows.Forms;

namespace Grasshopper.GUI
{
    public class GH_CanvasMouseEvent
    {
        /// <summary>HOST PART: made by the canvas's mouse entry points.</summary>
        public GH_CanvasMouseEvent(PointF canvasLocation, MouseButtons button)
        {
            CanvasLocation = canvasLocation;
            Button = button;
        }

        public PointF CanvasLocation { get; }
        public MouseButtons Button { get; }
    }
}
