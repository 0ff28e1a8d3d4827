using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System.Drawing;
using Zalbedex;

namespace GHCustomControls
{
    /// <summary>
    /// Base of the controls drawn on a Grasshopper_ZalbedexTemplateCustomComponent. The component's
    /// attributes give each control its Bounds, render it and pass it the canvas' mouse events.
    /// </summary>
    public abstract class GHControl : IGHCustomControl
    {
        private bool _mouseOver;

        /// <summary>
        /// The font of the controls' labels, smaller than the canvas' standard font.
        /// </summary>
        public static Font SmallFont { get; } = new Font(GH_FontServer.Standard.FontFamily, 7f);

        protected GHControl(string name, string description, Bitmap toolTipDiagram = null)
        {
            Name = name;
            Description = description;
            ToolTipDiagram = toolTipDiagram;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public virtual RectangleF Bounds { get; set; }
        public abstract int Offset { get; }
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Hidden controls are neither laid out, rendered nor given mouse events.
        /// </summary>
        public bool IsVisible { get; set; } = true;

        public Bitmap ToolTipDiagram { get; set; }

        /// <summary>
        /// The attributes of the component that shows this control. Set when the component's
        /// attributes are made, or by the panel the control is added to.
        /// </summary>
        public GHCustomAttributes Attributes { get; set; }

        /// <summary>
        /// The part of Bounds that reacts to the mouse.
        /// </summary>
        public virtual RectangleF ActiveZone => Bounds;

        /// <summary>
        /// Lays out and redraws the component that shows this control.
        /// </summary>
        public void Refresh()
        {
            Attributes?.Redraw();
        }

        internal abstract int GetHeight();
        internal abstract int GetWidth();

        internal abstract void MouseLeftClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result);
        internal abstract void MouseRightClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result);

        /// <summary>
        /// Adds Highlighted while the pointer is over the enabled ActiveZone, and Invalidated when
        /// the pointer enters or leaves it, so the hover look is redrawn.
        /// </summary>
        public virtual void MouseOver(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            bool over = Enabled && ActiveZone.Contains(e.CanvasLocation);
            if (over != _mouseOver)
            {
                _mouseOver = over;
                result |= GHMouseEventResult.Invalidated;
            }
            if (over)
                result |= GHMouseEventResult.Highlighted;
        }

        internal abstract void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden);
    }
}
