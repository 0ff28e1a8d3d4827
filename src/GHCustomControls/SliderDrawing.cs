using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace GHCustomControls
{
    /// <summary>
    /// What the two horizontal sliders share: the label row with the name on the left and the value
    /// on the right, and under it a rail with a knob at the value.
    /// </summary>
    internal static class SliderDrawing
    {
        internal const int Height = 30;
        private const int MinWidth = 140;
        private const int LabelHeight = 14;

        private static RectangleF Rail(RectangleF bounds) => new RectangleF(bounds.X + 6, bounds.Y + 19, bounds.Width - 12, 4);

        /// <summary>
        /// The part under the label row: a click or drag there sets the value.
        /// </summary>
        internal static RectangleF Zone(RectangleF bounds) => new RectangleF(bounds.X, bounds.Y + LabelHeight, bounds.Width, bounds.Height - LabelHeight);

        internal static int Width(string name, string valueText)
        {
            return Math.Max(MinWidth, 24 + GH_FontServer.StringWidth(name, GHControl.SmallFont) + GH_FontServer.StringWidth(valueText, GHControl.SmallFont));
        }

        /// <summary>
        /// Where x lies along the rail: 0 at its left end, 1 at its right end, clamped.
        /// </summary>
        internal static double FractionAt(RectangleF bounds, float x)
        {
            RectangleF rail = Rail(bounds);
            if (rail.Width <= 0) return 0;
            return Math.Max(0, Math.Min(1, (x - rail.X) / rail.Width));
        }

        /// <summary>
        /// Where value lies between min and max, clamped to 0..1.
        /// </summary>
        internal static double Fraction(double value, double min, double max)
        {
            if (max <= min) return 0;
            return Math.Max(0, Math.Min(1, (value - min) / (max - min)));
        }

        internal static void Render(Graphics graphics, RectangleF bounds, string name, string valueText, double fraction, bool active, bool enabled, bool locked)
        {
            Brush text = enabled && !locked ? Brushes.Black : Brushes.Gray;
            RectangleF label = new RectangleF(bounds.X + 4, bounds.Y + 2, bounds.Width - 8, LabelHeight);
            using (StringFormat near = new StringFormat() { Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter })
                graphics.DrawString(name, GHControl.SmallFont, text, label, near);
            using (StringFormat far = new StringFormat() { Alignment = StringAlignment.Far })
                graphics.DrawString(valueText, GHControl.SmallFont, text, label, far);

            RectangleF rail = Rail(bounds);
            float knobX = rail.X + (float)(rail.Width * fraction);
            graphics.FillRectangle(Brushes.White, rail);
            graphics.FillRectangle(enabled && !locked ? Brushes.DimGray : Brushes.Gray, rail.X, rail.Y, knobX - rail.X, rail.Height);
            graphics.DrawRectangle(Pens.DimGray, rail.X, rail.Y, rail.Width, rail.Height);

            RectangleF knob = new RectangleF(knobX - 5, rail.Y + rail.Height / 2 - 5, 10, 10);
            graphics.FillEllipse(active ? Brushes.Black : Brushes.White, knob);
            graphics.DrawEllipse(Pens.Black, knob);
        }
    }
}
