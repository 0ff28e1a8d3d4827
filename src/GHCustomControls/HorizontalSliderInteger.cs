using GH_IO.Types;
using System;

namespace GHCustomControls
{
    /// <summary>
    /// A whole number between min and max, set by clicking or dragging along the rail, and shown
    /// with its suffix (e.g. "%").
    /// </summary>
    public class HorizontalSliderInteger : HorizontalSlider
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

        public override GH_Types DataType => GH_Types.gh_int32;

        protected override string ValueText => CurrentValue + _suffix;

        protected override double Fraction => FractionOf(CurrentValue, _min, _max);

        protected override bool SetFraction(double fraction)
        {
            int value = (int)Math.Round(_min + fraction * (_max - _min));
            if (value == CurrentValue) return false;
            CurrentValue = value;
            return true;
        }
    }
}
