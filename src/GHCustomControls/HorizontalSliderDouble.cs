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
    /// A number between min and max, to two decimals, set by clicking or dragging along the rail.
    /// </summary>
    public class HorizontalSliderDouble : GHParameter
    {
        private readonly float _min;
        private readonly float _max;

        public HorizontalSliderDouble(string name, string description, double value, float min, float max) : base(name, description, value)
        {
            _min = min;
            _max = max;
        }

        /// <summary>
        /// The value as a double; the base CurrentValue holds it boxed as a double.
        /// </summary>
        public new double CurrentValue
        {
            get => (double)base.CurrentValue;
            set => base.CurrentValue = value;
        }

        public override int Offset => 4;

        public override GH_Types DataType => GH_Types.gh_double;

        public override GH_ParamAccess Access => GH_ParamAccess.item;

        public override RectangleF ActiveZone => SliderDrawing.Zone(Bounds);

        private string ValueText => CurrentValue.ToString("0.00");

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
            double value = Math.Round(_min + SliderDrawing.FractionAt(Bounds, x) * (_max - _min), 2);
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
