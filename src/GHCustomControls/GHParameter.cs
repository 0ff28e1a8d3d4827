using Grasshopper.Kernel;
using GH_IO.Types;
using System.Drawing;

namespace GHCustomControls
{
    /// <summary>
    /// A control that holds a value. The component reads CurrentValue when it solves, and writes
    /// and reads it with the document as DataType says.
    /// </summary>
    public abstract class GHParameter : GHControl
    {
        protected GHParameter(string name, string description, object defaultValue) : base(name, description)
        {
            CurrentValue = defaultValue;
        }

        protected GHParameter(string name, string description, object defaultValue, Bitmap toolTipDiagram) : base(name, description, toolTipDiagram)
        {
            CurrentValue = defaultValue;
        }

        /// <summary>
        /// How CurrentValue is stored with the document: gh_double, gh_int32, gh_bool, or else as text.
        /// </summary>
        public abstract GH_Types DataType { get; }

        public abstract GH_ParamAccess Access { get; }

        public object CurrentValue { get; set; }
    }
}
