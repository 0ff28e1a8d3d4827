// Stand-in of the host (Grasshopper), not the host: palettes, the skin that holds them, and capsule shapes drawn with GDI+.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Grasshopper.GUI.Canvas
{
    public enum GH_Palette { Normal, Transparent }

    public class GH_PaletteStyle
    {
        public GH_PaletteStyle(Color fill) : this(fill, Color.Black) { }

        public GH_PaletteStyle(Color fill, Color edge)
        {
            Fill = fill;
            Edge = edge;
        }

        public Color Fill { get; set; }
        public Color Edge { get; set; }
        public Color Text { get; set; } = Color.Black;
    }

    public static class GH_Skin
    {
        public static GH_PaletteStyle palette_normal_standard = new GH_PaletteStyle(Color.FromArgb(200, 200, 200));
        public static GH_PaletteStyle palette_normal_selected = new GH_PaletteStyle(Color.FromArgb(140, 200, 40));
        public static GH_PaletteStyle palette_hidden_standard = new GH_PaletteStyle(Color.FromArgb(140, 140, 150));
        public static GH_PaletteStyle palette_hidden_selected = new GH_PaletteStyle(Color.FromArgb(100, 150, 30));

        /// <summary>The skin palette for that state (hidden before normal, selected before standard).</summary>
        internal static GH_PaletteStyle For(bool selected, bool hidden) =>
            hidden ? (selected ? palette_hidden_selected : palette_hidden_standard)
                   : (selected ? palette_normal_selected : palette_normal_standard);
    }

    /// <summary>A rounded box filled and outlined with a palette style.</summary>
    public sealed class GH_Capsule : IDisposable
    {
        private GraphicsPath path;

        private GH_Capsule(RectangleF box, GH_Palette palette, int radius)
        {
            Box = box;
            Palette = palette;
            path = new GraphicsPath();
            float r = Math.Min(radius, Math.Min(box.Width, box.Height) / 2f);
            if (r <= 0)
                path.AddRectangle(box);
            else
            {
                path.AddArc(box.Left, box.Top, 2 * r, 2 * r, 180, 90);
                path.AddArc(box.Right - 2 * r, box.Top, 2 * r, 2 * r, 270, 90);
                path.AddArc(box.Right - 2 * r, box.Bottom - 2 * r, 2 * r, 2 * r, 0, 90);
                path.AddArc(box.Left, box.Bottom - 2 * r, 2 * r, 2 * r, 90, 90);
                path.CloseFigure();
            }
        }

        public static GH_Capsule CreateCapsule(RectangleF box, GH_Palette palette, int radius, int highlight) =>
            new GH_Capsule(box, palette, radius);

        public RectangleF Box { get; }
        public GH_Palette Palette { get; }

        public void Render(Graphics graphics, GH_PaletteStyle style)
        {
            using (var fill = new SolidBrush(style.Fill))
                graphics.FillPath(fill, path);
            using (var edge = new Pen(style.Edge))
                graphics.DrawPath(edge, path);
        }

        /// <summary>Renders with the skin palette for the state; a transparent capsule or a locked one is paler.</summary>
        public void Render(Graphics graphics, bool selected, bool locked, bool hidden)
        {
            var style = GH_Skin.For(selected, hidden);
            int alpha = Palette == GH_Palette.Transparent || locked ? style.Fill.A / 2 : style.Fill.A;
            Render(graphics, new GH_PaletteStyle(Color.FromArgb(alpha, style.Fill), style.Edge));
        }

        public void Dispose()
        {
            path?.Dispose();
            path = null;
        }
    }
}
