using GH_IO.Types;
using System;

namespace GHCustomControls
{
    /// <summary>
    /// A number between min and max, to two decimals, set by clicking or dragging along the rail.
    /// </summary>
    public class HorizontalSliderDouble : HorizontalSlider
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

        public override GH_Types DataType => GH_Types.gh_double;

        protected override string ValueText => CurrentValue.ToString("0.00");

        protected override double Fraction => FractionOf(CurrentValue, _min, _max);

        protected override bool SetFraction(double fraction)
        {
            double value = Math.Round(_min + fraction * (_max - _min), 2);
            if (value == CurrentValue) return false;
            CurrentValue = value;
            return true;
        }
    }
}
