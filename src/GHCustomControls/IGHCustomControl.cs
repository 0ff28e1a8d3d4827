/*
 * Describes a custom control drawn on a component: name, description, bounds, enabled state, a
 * tooltip bitmap and a refresh hook.
 */
using Rhino.Geometry;
using System.Drawing;

namespace GHCustomControls
{
    public interface IGHCustomControl
    {

        string Name { get; set; }
        string Description { get; set; }
        RectangleF Bounds { get; set; }
        int Offset { get; }
        bool Enabled { get; set; }
        Bitmap ToolTipDiagram { get; set; }
        /// <summary>
        /// Refreshes the button to the solution. 
        /// </summary>
        void Refresh();

    }
}
