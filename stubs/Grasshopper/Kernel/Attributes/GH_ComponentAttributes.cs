// Stand-in of the host (Grasshopper), not the host: how components (and loose parameters) look and answer the mouse on the canvas.
using System;
using System.Drawing;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;

namespace Grasshopper.Kernel.Attributes
{
    public class GH_ComponentAttributes : IGH_Attributes
    {
        internal const int Width = 120;
        internal const int RowHeight = 20;

        public GH_ComponentAttributes(IGH_Component component)
        {
            Owner = component;
        }

        public IGH_Component Owner { get; }
        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public bool Selected { get; set; }

        /// <summary>Nothing to mark: the canvas lays every object out again on each Refresh.</summary>
        public void ExpireLayout() { }

        public void PerformLayout() => Layout();

        /// <summary>A box at the pivot, Width wide and RowHeight per row of the longer parameter side (at least one row).</summary>
        protected virtual void Layout()
        {
            int rows = Math.Max(1, Math.Max(Owner.Params.Input.Count, Owner.Params.Output.Count));
            Bounds = nameBox = new RectangleF(Pivot.X, Pivot.Y, Width, rows * RowHeight);
        }

        /// <summary>The box of the base layout, where the name goes even when an override grows Bounds.</summary>
        private RectangleF nameBox;

        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel) => Render(canvas, canvas.Graphics, channel);

        /// <summary>Fills Bounds with the skin palette of the state (normal or hidden, standard or selected) and writes the name.</summary>
        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            if (channel == GH_CanvasChannel.Objects)
                RenderBox(graphics, Bounds, nameBox.IsEmpty ? Bounds : nameBox, Owner.Name, Selected, Owner.Locked, Owner.Hidden);
        }

        internal static void RenderBox(Graphics graphics, RectangleF bounds, RectangleF textBox, string name, bool selected, bool locked, bool hidden)
        {
            var style = GH_Skin.For(selected, hidden);
            using (var capsule = GH_Capsule.CreateCapsule(bounds, GH_Palette.Normal, 3, 0))
                capsule.Render(graphics, locked ? new GH_PaletteStyle(Color.FromArgb(style.Fill.A / 2, style.Fill), style.Edge) : style);
            using (var text = new SolidBrush(style.Text))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                graphics.DrawString(name ?? "", GH_FontServer.Standard, text, textBox, format);
        }

        public virtual GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;

        public virtual GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;

        public virtual GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;

    }

    /// <summary>A loose parameter on the canvas: one row with its name.</summary>
    internal class GH_ParamAttributes : IGH_Attributes
    {
        private readonly GH_ActiveObject owner;

        public GH_ParamAttributes(GH_ActiveObject owner)
        {
            this.owner = owner;
        }

        public RectangleF Bounds { get; set; }
        public PointF Pivot { get; set; }
        public bool Selected { get; set; }

        public void ExpireLayout() { }

        public void PerformLayout() => Bounds = new RectangleF(Pivot.X, Pivot.Y, 100, GH_ComponentAttributes.RowHeight);

        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel) =>
            GH_ComponentAttributes.RenderBox(canvas.Graphics, Bounds, Bounds, owner.NickName, Selected, owner.Locked, (owner as IGH_PreviewObject)?.Hidden == true);

        public GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
        public GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e) => GH_ObjectResponse.Ignore;
    }
}
