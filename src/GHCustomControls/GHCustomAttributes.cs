using Grasshopper;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalbedex;

namespace GHCustomControls
{
    /// <summary>
    /// Attributes of a Grasshopper_ZalbedexTemplateCustomComponent: the component is drawn as
    /// usual, its controls are stacked under its params, and the canvas' mouse events go to them.
    /// </summary>
    public class GHCustomAttributes : Grasshopper_ZalbedexAttributes
    {
        private const int Spacing = 4;

        private readonly Grasshopper_ZalbedexTemplateCustomComponent _owner;

        // NaN hits no rectangle, so nothing shows hovered before the pointer has moved.
        private PointF _cursor = new PointF(float.NaN, float.NaN);

        public GHCustomAttributes(Grasshopper_ZalbedexTemplateCustomComponent owner) : base(owner)
        {
            _owner = owner;
            foreach (GHControl control in owner.CustomControls)
                Attach(control, this);
        }

        /// <summary>
        /// The control that holds the mouse between a button press on it and the release (a
        /// dragged slider); it alone gets the moves meanwhile.
        /// </summary>
        internal GHControl Captured { get; set; }

        private GHControl[] Controls => _owner.CustomControls.Where(control => control.IsVisible).ToArray();

        /// <summary>
        /// Gives the control and, in a panel, every control inside it these attributes.
        /// </summary>
        internal static void Attach(GHControl control, GHCustomAttributes attributes)
        {
            control.Attributes = attributes;
            if (control is IGHPanel panel && panel.Items != null)
                foreach (GHControl item in panel.Items)
                    Attach(item, attributes);
        }

        /// <summary>
        /// Lays the component out again and repaints the canvas.
        /// </summary>
        public void Redraw()
        {
            Layout();
            Instances.ActiveCanvas?.Refresh();
        }

        /// <summary>
        /// The controls go one under another below the component and its params, centred, as
        /// wide as the component or the widest control; Bounds grows to hold them.
        /// </summary>
        protected override void Layout()
        {
            base.Layout();
            GHControl[] controls = Controls;
            if (controls.Length == 0) return;

            RectangleF box = Bounds;
            float width = Math.Max(box.Width, controls.Max(control => control.GetWidth()) + 2 * Spacing);
            float x = box.X + (box.Width - width) / 2;
            float y = box.Bottom + Spacing;
            foreach (GHControl control in controls)
            {
                control.Bounds = new RectangleF(x + Spacing, y, width - 2 * Spacing, control.GetHeight());
                y += control.GetHeight() + Spacing;
            }
            Bounds = RectangleF.Union(box, new RectangleF(x, box.Y, width, y - box.Y));
        }

        protected override void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            base.Render(canvas, graphics, channel);
            if (channel != GH_CanvasChannel.Objects) return;

            foreach (GHControl control in Controls)
                control.Render(graphics, _cursor, Selected, _owner.Locked, _owner.Hidden);
        }

        /// <summary>
        /// The press goes to the controls in turn until one handles it; a control that captured
        /// the mouse keeps it until the release.
        /// </summary>
        public override GH_ObjectResponse RespondToMouseDown(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            GHMouseEventResult result = GHMouseEventResult.None;
            foreach (GHControl control in Controls)
            {
                if (e.Button == MouseButtons.Right)
                    control.MouseRightClick(sender, _owner, e, ref result);
                else
                    control.MouseLeftClick(sender, _owner, e, ref result);
                if ((result & GHMouseEventResult.Handled) != 0) break;
            }

            if ((result & GHMouseEventResult.Handled) == 0)
                return base.RespondToMouseDown(sender, e);

            Apply(result);
            return Captured != null ? GH_ObjectResponse.Capture : GH_ObjectResponse.Handled;
        }

        public override GH_ObjectResponse RespondToMouseMove(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            _cursor = e.CanvasLocation;
            GHMouseEventResult result = GHMouseEventResult.None;
            if (Captured != null)
            {
                Captured.MouseOver(sender, _owner, e, ref result);
                Apply(result);
                return GH_ObjectResponse.Handled;
            }

            foreach (GHControl control in Controls)
                control.MouseOver(sender, _owner, e, ref result);
            Apply(result);
            return base.RespondToMouseMove(sender, e);
        }

        public override GH_ObjectResponse RespondToMouseUp(GH_Canvas sender, GH_CanvasMouseEvent e)
        {
            if (Captured == null)
                return base.RespondToMouseUp(sender, e);

            Captured = null;
            Redraw();
            return GH_ObjectResponse.Release;
        }

        // A changed value re-solves the component; a changed look is redrawn.
        private void Apply(GHMouseEventResult result)
        {
            if ((result & GHMouseEventResult.UpdateSolution) != 0)
                _owner.ExpireSolution(true);
            if ((result & (GHMouseEventResult.UpdateSolution | GHMouseEventResult.Invalidated)) != 0)
                Redraw();
        }
    }
}
