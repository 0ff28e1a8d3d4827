/*
 * A titled panel that lays out its own children and passes mouse events and drawing on to them.
 * Its height is the title strip plus its visible children plus a bottom margin. Its width is
 * enough for its widest visible child or its title. Each time Bounds is assigned, the children are
 * placed in a column under the title. Left and right clicks stop at the first child that reports
 * Handled. Hover events reach every visible child.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using System.Drawing;
using System.Linq;
using Zalbedex;

namespace GHCustomControls
{
    /// <summary>
    /// A titled panel that stacks its controls under its name.
    /// </summary>
    public class Group : GHControl, IGHPanel
    {
        private const int TitleHeight = 16;
        private RectangleF _bounds;

        /// <summary>
        /// An empty array rather than null, so Visible, GetHeight and Add work before anything is
        /// added.
        /// </summary>
        public GHControl[] Items { get; set; } = new GHControl[0];

        public Orientation Orientation { get; set; } = Orientation.Vecrtical;

        public override int Offset => 4;

        public Group(string name, string description) : base(name, description)
        {
        }

        /// <summary>
        /// Every assignment lays the controls out again, under the title.
        /// </summary>
        public override RectangleF Bounds
        {
            get => _bounds;
            set
            {
                _bounds = value;
                // With GetHeight() = 16 + children + 4, offsetY comes to 16 + children, and
                // SetChildrenBounds subtracts the children again. So the run starts just under the
                // title: two 20-tall children get Y+16 and Y+36.
                this.SetChildrenBounds(Offset, GetHeight() - Offset);
            }
        }

        /// <summary>
        /// Added controls share this group's Attributes so their redraws reach the same component.
        /// </summary>
        public void Add(params GHControl[] items)
        {
            // Uses the group's Attributes as they are now; GHCustomAttributes.Attach later walks
            // Items again, so items added before attachment still get them.
            foreach (GHControl item in items)
                item.Attributes = Attributes;
            Items = Items.Concat(items).ToArray();
        }

        /// <summary>
        /// Evaluated on each access, so hiding an item changes size, layout and hit-testing without
        /// further steps.
        /// </summary>
        private GHControl[] Visible => Items.Where(item => item.IsVisible).ToArray();

        internal override int GetHeight()
        {
            return TitleHeight + Visible.Sum(item => item.GetHeight()) + Offset;
        }

        internal override int GetWidth()
        {
            int widest = Visible.Select(item => item.GetWidth()).DefaultIfEmpty(0).Max();
            return 2 * Offset + System.Math.Max(widest, GH_FontServer.StringWidth(Name, SmallFont));
        }

        /// <summary>
        /// The click goes to the controls in turn until one handles it.
        /// </summary>
        internal override void MouseLeftClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            // A disabled group leaves result untouched, so the caller goes on to the next control.
            if (!Enabled) return;
            foreach (GHControl item in Visible)
            {
                item.MouseLeftClick(sender, customComponent, e, ref result);
                if ((result & GHMouseEventResult.Handled) != 0) return;
            }
        }

        internal override void MouseRightClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            if (!Enabled) return;
            foreach (GHControl item in Visible)
            {
                item.MouseRightClick(sender, customComponent, e, ref result);
                if ((result & GHMouseEventResult.Handled) != 0) return;
            }
        }

        public override void MouseOver(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            base.MouseOver(sender, customComponent, e, ref result);
            // No early stop: every child sees each move and ORs its flags into result.
            foreach (GHControl item in Visible)
                item.MouseOver(sender, customComponent, e, ref result);
        }

        internal override void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden)
        {
            // Background goes first so the title and children are drawn over it.
            using (GH_Capsule shape = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Transparent, 3, 0))
                shape.Render(graphics, new GH_PaletteStyle(Color.FromArgb(60, Color.White), Color.DimGray));

            using (StringFormat stringFormat = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                graphics.DrawString(Name, SmallFont, locked ? Brushes.Gray : Brushes.Black,
                    new RectangleF(Bounds.X, Bounds.Y, Bounds.Width, TitleHeight), stringFormat);

            // Children draw after the title so none is covered.
            foreach (GHControl item in Visible)
                item.Render(graphics, cursorCanvasPosition, selected, locked, hidden);
        }
    }
}
