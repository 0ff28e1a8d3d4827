/*
 * Draws a collapsible list control inside a Grasshopper component: a selector bar shows the chosen
 * item's name and an arrow, and opening it reveals the item rows. A left click on the bar flips
 * Closed, which changes GetHeight and so the space the control takes. A click on an item sets
 * SelectedItem, which copies that item's Object into CurrentValue and requests a solution update.
 * The Selector rectangle is rebuilt on every Render, so hit-testing uses the geometry from the
 * last draw.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GHCustomControls;
using GH_IO.Types;
using System;
using System.Drawing;
using System.Linq;

namespace Zalbedex.GHCustomControl.Controls
{
    public class DropDown : GHParameter, IGHPanel
    {
        private RectangleF _bounds;

        /// <summary>
        /// Set only in Render; before the first draw it is empty, so clicks cannot hit the bar.
        /// </summary>
        private RectangleF Selector;
        private RectangleF DropdownRect;

        private const int fontHeight = 24;

        /// <summary>
        /// Cached item count, refreshed only by the constructors and Add, so assigning Items
        /// directly leaves it stale.
        /// </summary>
        int Count;
        private int _height;
        private int _width;
        private int _selectedItem;

        public GHControl[] Items { get; set; }

        public bool Closed { get; set; } = true;

        public GH_Types outType { get; set; } = GH_Types.gh_string;

        public Orientation Orientation { get; set; } = Orientation.Vecrtical;

        public override int Offset => 4;

        public override GH_Types DataType => outType;

        public override GH_ParamAccess Access => GH_ParamAccess.item;

        public override RectangleF Bounds
        {
            get => _bounds;
            set
            {
                _bounds = value;
                // Each assignment lays out the child items again through the panel helper, passing
                // the current GetHeight.
                IGHPanelExtensions.SetChildrenBounds(this, 0, GetHeight(), ContentAlignment.MiddleCenter);
            }
        }

        /// <summary>
        /// defaultValue serves both as the base default and as the starting selection; an index
        /// past the end of the items throws in the SelectedItem setter.
        /// </summary>
        public DropDown(string name, string description, int defaultValue, Bitmap toolTipDiagram, params DropDownItem[] items) : base(name, description, defaultValue, toolTipDiagram)
        {
            Items = items;
            Count = Items.Length;
            SelectedItem = defaultValue;
        }

        public DropDown(string name, string description, int defaultValue, params DropDownItem[] items) : base(name, description, defaultValue)
        {
            Items = items;
            Count = Items.Length;
            SelectedItem = defaultValue;
        }

        public int SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Negative indices are ignored and leave the selection unchanged; an index at or
                // beyond Items.Length throws, and an item that is not a DropDownItem fails the
                // cast.
                if (value > -1)
                {
                    DropDownItem item = (DropDownItem)Items[value];
                    _selectedItem = value;
                    CurrentValue = item.Object;
                }
            }
        }

        internal override int GetHeight()
        {

            // The open height stacks one 16-unit row per item plus one for the bar, then adds
            // Offset: with 3 items that is 16 × 4 + 4 = 68, against 24 when closed.
            if (Closed)
                return fontHeight;
            else
                return (fontHeight - Offset * 2) * (Count + 1) + Offset;
        }

        internal override int GetWidth()
        {
            // The width fits the longer of the selected item's name and the widest item, plus 16
            // units.
            int widthBar = 16 + GH_FontServer.StringWidth(Items[SelectedItem].Name, SmallFont);
            int widthItems = 16 + Items.Max(item => item.GetWidth());

            return Math.Max(widthBar, widthItems);
        }
        public void Add(params GHControl[] items)
        {
            for (int i = 0; i < items.Length; i++)
            {
                // Each added control must be a DropDownItem; it takes this dropdown's Attributes
                // and receives its position in Items as its Index.
                DropDownItem t = (DropDownItem)items[i];
                t.Attributes = Attributes;
                t.Index = Items.Length;
                // Items is rebuilt as a new array for each added item.
                Items = Items.Concat(new DropDownItem[] { t }).ToArray();
            }
            // Keeps Count in step so that GetHeight and the click loop include the new items.
            Count = Items.Length;
        }

        public override RectangleF ActiveZone => Selector;

        internal override void MouseLeftClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            if (!Enabled) return;

            // The order matters: the bar is tested first, then the rest of the bounds, and finally
            // a click anywhere else closes an open list.
            if (Selector.Contains(e.CanvasLocation))
            {
                Closed = !Closed;
                result |= GHMouseEventResult.Invalidated | GHMouseEventResult.Handled;
                Attributes?.Redraw();
                return;
            }
            else if(Bounds.Contains(e.CanvasLocation))
            {
                // A click inside the bounds that hits no item leaves the list open and the result
                // unchanged.
                for(int i = 0; i < Count; i++)
                {
                    if(Items[i].Bounds.Contains(e.CanvasLocation))
                    {
                        SelectedItem = i;
                        // Selecting an item requests a new solution rather than a redraw, and the
                        // list closes in the same step.
                        result |= GHMouseEventResult.UpdateSolution | GHMouseEventResult.Handled;
                        Closed = true;
                        return;
                    }
                }

                return;
            }

            // Reached only for clicks outside Bounds; a closed list ignores them.
            if (!Closed)
            {
                Closed = true;
                result |= GHMouseEventResult.Invalidated | GHMouseEventResult.Handled;
                Attributes?.Redraw();
                return;
            }
        }

        public override void MouseOver(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            base.MouseOver(sender, customComponent, e, ref result);
        }

        internal override void MouseRightClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
        }

        internal override void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden)
        {
            bool containsCursor = Selector.Contains(cursorCanvasPosition);

            GH_Capsule shape = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Transparent, 5, 3);
            shape.Render(graphics, selected, !Enabled, hidden);

            // The bar sits Offset inside the capsule's top-left corner and spans its width; its
            // height is one font row minus the padding, 24 − 8 = 16 units.
            Selector = new RectangleF(shape.Box.Left + Offset, shape.Box.Top + Offset, shape.Box.Width - 2 * Offset, fontHeight - 2 * Offset);

            // The fill is gray when locked, black under the cursor and white otherwise; the text
            // brushes below invert so the text stays readable.
            graphics.FillRectangle((locked) ? Brushes.Gray : (containsCursor) ? Brushes.Black : Brushes.White, Selector);

            using (StringFormat stringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Near,
                LineAlignment = StringAlignment.Near,
                Trimming = StringTrimming.None
            })
                graphics.DrawString(Items[SelectedItem].Name, GH_FontServer.Standard, containsCursor ? Brushes.White : Brushes.Black,
                    Selector, stringFormat);

            using (StringFormat stringFormat = new StringFormat()
            {
                Alignment = StringAlignment.Far,
                LineAlignment = StringAlignment.Far,
                Trimming = StringTrimming.None
            })
                graphics.DrawString(Closed ? "▼" : "▲", GH_FontServer.Standard, containsCursor ? Brushes.White : Brushes.Black,
                    Selector, stringFormat);

            // Items are drawn only while the list is open, and only those marked visible.
            if (!Closed)
                foreach (GHControl item in Items)
                {
                    if (item.IsVisible)
                        item.Render(graphics, cursorCanvasPosition, selected, locked, hidden);
                }

            shape.Dispose();
        }
    }
}
