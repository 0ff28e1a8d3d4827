using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System;
using System.Drawing;
using Zalbedex;

namespace GHCustomControls
{
    /// <summary>
    /// What the two horizontal sliders share: the label row with the name on the left and the value
    /// on the right, and under it a rail with a knob at the value, set by clicking or dragging along
    /// the rail.
    /// </summary>
    public abstract class HorizontalSlider : GHParameter
    {
        private const int SliderHeight = 30;
        private const int MinWidth = 140;
        private const int LabelHeight = 14;

        protected HorizontalSlider(string name, string description, object value) : base(name, description, value)
        {
        }

        protected abstract string ValueText { get; }

        /// <summary>
        /// Where the value lies between min and max, 0..1.
        /// </summary>
        protected abstract double Fraction { get; }

        /// <summary>
        /// Sets the value at this fraction (0..1) of the range; false when the value stays the same.
        /// </summary>
        protected abstract bool SetFraction(double fraction);

        public override int Offset => 4;

        public override GH_ParamAccess Access => GH_ParamAccess.item;

        /// <summary>
        /// The part under the label row: a click or drag there sets the value.
        /// </summary>
        public override RectangleF ActiveZone => new RectangleF(Bounds.X, Bounds.Y + LabelHeight, Bounds.Width, Bounds.Height - LabelHeight);

        private RectangleF Rail => new RectangleF(Bounds.X + 6, Bounds.Y + 19, Bounds.Width - 12, 4);

        internal override int GetHeight() => SliderHeight;

        internal override int GetWidth()
        {
            return Math.Max(MinWidth, 24 + GH_FontServer.StringWidth(Name, SmallFont) + GH_FontServer.StringWidth(ValueText, SmallFont));
        }

        /// <summary>
        /// Where value lies between min and max, clamped to 0..1.
        /// </summary>
        protected static double FractionOf(double value, double min, double max)
        {
            if (max <= min) return 0;
            return Math.Max(0, Math.Min(1, (value - min) / (max - min)));
        }

        /// <summary>
        /// A click on the rail sets the value there and holds the mouse, so dragging goes on setting it.
        /// </summary>
        internal override void MouseLeftClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            if (!Enabled || !ActiveZone.Contains(e.CanvasLocation)) return;
            if (Attributes != null) Attributes.Captured = this;
            SetAt(e.CanvasLocation.X, ref result);
            result |= GHMouseEventResult.Handled;
        }

        internal override void MouseRightClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
        }

        public override void MouseOver(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            base.MouseOver(sender, customComponent, e, ref result);
            if (Attributes != null && Attributes.Captured == this)
                SetAt(e.CanvasLocation.X, ref result);
        }

        /// <summary>
        /// Where x lies along the rail, 0 at its left end and 1 at its right end, clamped, sets the value.
        /// </summary>
        private void SetAt(float x, ref GHMouseEventResult result)
        {
            RectangleF rail = Rail;
            double fraction = rail.Width <= 0 ? 0 : Math.Max(0, Math.Min(1, (x - rail.X) / rail.Width));
            if (SetFraction(fraction))
                result |= GHMouseEventResult.UpdateSolution;
        }

        internal override void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden)
        {
            bool active = ActiveZone.Contains(cursorCanvasPosition) || (Attributes != null && Attributes.Captured == this);
            Brush text = Enabled && !locked ? Brushes.Black : Brushes.Gray;
            RectangleF label = new RectangleF(Bounds.X + 4, Bounds.Y + 2, Bounds.Width - 8, LabelHeight);
            using (StringFormat near = new StringFormat() { Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter })
                graphics.DrawString(Name, SmallFont, text, label, near);
            using (StringFormat far = new StringFormat() { Alignment = StringAlignment.Far })
                graphics.DrawString(ValueText, SmallFont, text, label, far);

            RectangleF rail = Rail;
            float knobX = rail.X + (float)(rail.Width * Fraction);
            graphics.FillRectangle(Brushes.White, rail);
            graphics.FillRectangle(Enabled && !locked ? Brushes.DimGray : Brushes.Gray, rail.X, rail.Y, knobX - rail.X, rail.Height);
            graphics.DrawRectangle(Pens.DimGray, rail.X, rail.Y, rail.Width, rail.Height);

            RectangleF knob = new RectangleF(knobX - 5, rail.Y + rail.Height / 2 - 5, 10, 10);
            graphics.FillEllipse(active ? Brushes.Black : Brushes.White, knob);
            graphics.DrawEllipse(Pens.Black, knob);
        }
    }
}
