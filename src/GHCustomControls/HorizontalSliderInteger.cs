using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using GH_IO.Types;
using System;
using System.Drawing;
using Zalbedex;

namespace GHCustomControls
{
    /// <summary>
    /// A whole number between min and max, set by clicking or dragging along the rail, and shown
    /// with its suffix (e.g. "%").
    /// </summary>
    public class HorizontalSliderInteger : GHParameter
    {
        private readonly int _min;
        private readonly int _max;
        private readonly string _suffix;

        public HorizontalSliderInteger(string name, string description, int value, int min, int max, string suffix = "") : base(name, description, value)
        {
            _min = min;
            _max = max;
            _suffix = suffix;
        }

        /// <summary>
        /// The value as an int; the base CurrentValue holds it boxed as an int.
        /// </summary>
        public new int CurrentValue
        {
            get => (int)base.CurrentValue;
            set => base.CurrentValue = value;
        }

        public override int Offset => 4;

        public override GH_Types DataType => GH_Types.gh_int32;

        public override GH_ParamAccess Access => GH_ParamAccess.item;

        public override RectangleF ActiveZone => SliderDrawing.Zone(Bounds);

        private string ValueText => CurrentValue + _suffix;

        internal override int GetHeight() => SliderDrawing.Height;

        internal override int GetWidth() => SliderDrawing.Width(Name, ValueText);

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

        private void SetAt(float x, ref GHMouseEventResult result)
        {
            int value = (int)Math.Round(_min + SliderDrawing.FractionAt(Bounds, x) * (_max - _min));
            if (value == CurrentValue) return;
            CurrentValue = value;
            result |= GHMouseEventResult.UpdateSolution;
        }

        internal override void Render(Graphics graphics, PointF cursorCanvasPosition, bool selected, bool locked, bool hidden)
        {
            bool active = ActiveZone.Contains(cursorCanvasPosition) || (Attributes != null && Attributes.Captured == this);
            SliderDrawing.Render(graphics, Bounds, Name, ValueText, SliderDrawing.Fraction(CurrentValue, _min, _max), active, Enabled, locked);
        }
    }
}
