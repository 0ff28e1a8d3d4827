using System;
using System.Drawing;
using System.Linq;

namespace GHCustomControls
{
    public static class IGHPanelExtensions
    {
        private const ContentAlignment Near = ContentAlignment.TopLeft | ContentAlignment.MiddleLeft | ContentAlignment.BottomLeft;
        private const ContentAlignment Far = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
        private const ContentAlignment Top = ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight;
        private const ContentAlignment Bottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;

        /// <summary>
        /// Gives the panel's visible children their Bounds, one after another along its Orientation.
        /// Vertically each child is its GetHeight() tall and the run of children ends offsetY below
        /// the panel's top, so what lies above the run is left to the panel's own header (a title, a
        /// selector bar). Across the run the children share the widest child's width, at most the
        /// panel's width less offsetX on each side, and the alignment's Left, Center or Right puts
        /// that column. A horizontal panel does the same with the axes swapped.
        /// </summary>
        /// <example>A panel at y 0 whose two children are 16 tall, with offsetY 52: they get y 20 and 36.</example>
        public static void SetChildrenBounds(this IGHPanel panel, int offsetX, int offsetY, ContentAlignment alignment = ContentAlignment.MiddleCenter)
        {
            GHControl[] children = panel.Items?.Where(item => item.IsVisible).ToArray();
            if (children == null || children.Length == 0)
                return;

            RectangleF bounds = panel.Bounds;
            if (panel.Orientation == Orientation.Vecrtical)
            {
                float space = bounds.Width - 2 * offsetX;
                float width = Math.Min(space, children.Max(child => child.GetWidth()));
                float x = bounds.X + offsetX + Share(alignment, Near, Far) * (space - width);
                float y = bounds.Y + offsetY - children.Sum(child => child.GetHeight());
                foreach (GHControl child in children)
                {
                    child.Bounds = new RectangleF(x, y, width, child.GetHeight());
                    y += child.GetHeight();
                }
            }
            else
            {
                float space = bounds.Height - 2 * offsetY;
                float height = Math.Min(space, children.Max(child => child.GetHeight()));
                float y = bounds.Y + offsetY + Share(alignment, Top, Bottom) * (space - height);
                float x = bounds.X + offsetX - children.Sum(child => child.GetWidth());
                foreach (GHControl child in children)
                {
                    child.Bounds = new RectangleF(x, y, child.GetWidth(), height);
                    x += child.GetWidth();
                }
            }
        }

        // 0 for the near side, 1 for the far side, a half for the centre.
        private static float Share(ContentAlignment alignment, ContentAlignment near, ContentAlignment far)
        {
            if ((alignment & near) != 0) return 0f;
            if ((alignment & far) != 0) return 1f;
            return 0.5f;
        }
    }
}
