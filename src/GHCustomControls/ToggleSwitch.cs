/*
 * An on/off control: the name on the left, a pill-shaped switch at the right edge. A left click
 * anywhere in ActiveZone flips the value. The click reports UpdateSolution and Handled, so
 * GHCustomAttributes.Apply re-solves and redraws the component.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using GH_IO.Types;
using System.Drawing;
using Zalbedex;

namespace GHCustomControls
{
    /// <summary>
    /// An on/off value, shown as the name and a switch on the right. A click flips it.
    /// </summary>
    public class ToggleSwitch : GHParameter
    {
        private const int SwitchWidth = 24;
        private const int SwitchHeight = 12;

        public ToggleSwitch(string name, string description, bool value) : base(name, description, value)
        {
        }

        /// <summary>
        /// The value as a bool; the base CurrentValue holds it boxed as a bool.
        /// </summary>
        public new bool CurrentValue
        {
            // The constructor stores a bool and Read stores only bools for gh_bool, so this cast
            // holds.
            get => (bool)base.CurrentValue;
            set => base.CurrentValue = value;
        }

        public override int Offset => 4;

        public override GH_Types DataType => GH_Types.gh_bool;

        public override GH_ParamAccess Access => GH_ParamAccess.item;

        /// <summary>
        /// Vertically centred: with height 20 and switch height 12 the track sits 4 below the top.
        /// </summary>
        private RectangleF Switch => new RectangleF(Bounds.Right - Offset - SwitchWidth, Bounds.Y + (Bounds.Height - SwitchHeight) / 2, SwitchWidth, SwitchHeight);

        internal override int GetHeight() => 20;

        /// <summary>
        /// One Offset left of the name, one between name and switch, one at the right; the label
        /// rectangle in Render leaves the same room.
        /// </summary>
        internal override int GetWidth() => 3 * Offset + GH_FontServer.StringWidth(Name, SmallFont) + SwitchWidth;

        internal override void MouseLeftClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
            if (!Enabled || !ActiveZone.Contains(e.CanvasLocation)) return;
            CurrentValue = !CurrentValue;
            result |= GHMouseEventResult.UpdateSolution | GHMouseEventResult.Handled;
        }

        internal override void MouseRightClick(GH_Canvas sender, Grasshopper_ZalbedexTemplateCustomComponent customComponent, GH_CanvasMouseEvent e, ref GHMouseEventResult result)
        {
        }

        internal override void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden)
        {
            bool active = Enabled && !locked;
            using (StringFormat stringFormat = new StringFormat() { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
                graphics.DrawString(Name, SmallFont, active ? Brushes.Black : Brushes.Gray,
                    new RectangleF(Bounds.X + Offset, Bounds.Y, Bounds.Width - 3 * Offset - SwitchWidth, Bounds.Height), stringFormat);

            RectangleF track = Switch;
            // Grey when disabled or locked, else green for on and silver for off.
            Color fill = !active ? Color.Gray : CurrentValue ? Color.MediumSeaGreen : Color.Silver;
            using (GH_Capsule shape = GH_Capsule.CreateCapsule(track, GH_Palette.Transparent, SwitchHeight / 2, 0))
                shape.Render(graphics, new GH_PaletteStyle(fill, ActiveZone.Contains(cursorCanvasPosition) ? Color.Black : Color.DimGray));

            // The 10-wide knob sits 1 inside the track: at X+1 when off and, for the 24-wide
            // track, X+13 when on.
            float knobX = CurrentValue ? track.Right - SwitchHeight : track.X;
            RectangleF knob = new RectangleF(knobX + 1, track.Y + 1, SwitchHeight - 2, SwitchHeight - 2);
            graphics.FillEllipse(Brushes.White, knob);
            graphics.DrawEllipse(Pens.DimGray, knob);
        }
    }
}
