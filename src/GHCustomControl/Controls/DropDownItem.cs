/*
 * Represents one row of the dropdown, carrying a display name, an optional image, a payload object
 * and its index, and it measures and draws itself when the parent list is open. It handles no
 * clicks itself; DropDown hit-tests the item's Bounds and reads Object when the row is chosen.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using GHCustomControls;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Zalbedex.GHCustomControl.Controls
{
    public class DropDownItem : GHControl
    {
        public int Index;
        readonly Image _image;
        /// <summary>
        /// Value handed to the parent's CurrentValue on selection; it falls back to the name when
        /// no object is passed, so a plain item yields its label string.
        /// </summary>
        public readonly object Object;
        public bool IsSelected;
        private RectangleF _bounds;

        public override RectangleF Bounds
        {
            get => _bounds;
            set => _bounds = value;
        }

        public override int Offset => 6;

        public DropDownItem(string name, string description, int index = 0, Image image = null, object obj = null) : base (name, description)
        {
            Index = index;
            _image = image;
            if (obj != null)
            {
                Object = obj;
            }
            else 
            {
                Object = name;
            }
            Name = name;
        }

        internal override int GetWidth()
        {
            // An empty name adds no text width; with an image the width is Offset + image width +
            // text width, for example 6 + 16 + 40 = 62.
            int stringOffset = Name.Length > 0 ? GH_FontServer.StringWidth(Name, SmallFont) : 0;
            if (_image != null)
            {
                return Offset + _image.Width + stringOffset;
            }
            else
            {
                return Offset + stringOffset;
            }
        }

        internal override int GetHeight()
        {
            // Without an image the height is a fixed 16 units, matching the open dropdown's
            // 16-unit row pitch; with an image, 4 units are added to the image height.
            if (_image != null)
            {
                return 4 + _image.Height;
            }
            else
            {
                return 16;
            }
        }

        /// <summary>
        /// Left empty because the parent DropDown does the hit-testing and selection for its items.
        /// </summary>
        internal override void MouseLeftClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {

        }

        internal override void MouseRightClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {

        }

        public override void MouseOver(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            base.MouseOver(sender, customComponent, e, ref result);
        }

        internal override void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden)
        {
            bool containsCursor = Bounds.Contains(cursorCanvasPosition);

            GH_Capsule shape = GH_Capsule.CreateCapsule(Bounds, GH_Palette.Transparent, 0, 0);

            // The fill is transparent when both disabled and locked, black under the cursor and
            // white otherwise; the edge is always slate gray.
            shape.Render(graphics, !Enabled & locked ? new GH_PaletteStyle(Color.Transparent, Color.SlateGray) : containsCursor ? new GH_PaletteStyle(Color.Black, Color.SlateGray) : new GH_PaletteStyle(Color.White, Color.SlateGray));


            // The capsule is needed only for the fill, so it is released before the text is drawn
            // over it.
            shape.Dispose();

            if (_image != null)
            {
                // Offset / 3f gives a 2-unit inset; with an image, the name starts 2 units to the
                // right of the image.
                graphics.DrawImage(_image, Bounds.X + Offset / 3f, Bounds.Y + Offset / 3f);
                graphics.DrawString(Name, SmallFont, containsCursor ? Brushes.White : Brushes.Black,
                                                                        _image.Width + Bounds.X + 2 + Offset / 3f, Bounds.Y + Offset / 3f);
            }
            else
            {
                graphics.DrawString(Name, SmallFont, containsCursor ? Brushes.White : Brushes.Black,
                                                                    Bounds.X + 2 * Offset / 3f, Bounds.Y + Offset / 3f);
            }

        }
    }
}
