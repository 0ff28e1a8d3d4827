using GHCustomControls;
using GH_IO.Serialization;
using GH_IO.Types;
using System;
using System.Collections.Generic;
using Zalbedex.GHCustomControl.Controls;

namespace Zalbedex
{
    /// <summary>
    /// A Grasshopper_ZalbedexTemplate that also shows controls (sliders, toggles, groups) on its
    /// face, under its params. The controls' values are written and read with the document.
    /// </summary>
    public abstract class Grasshopper_ZalbedexTemplateCustomComponent : Grasshopper_ZalbedexTemplate
    {
        private const string ControlsChunk = "CustomControls";

        /// <summary>
        /// The controls in the order they are drawn. A field initialiser, so it exists before the
        /// base constructor registers the params (where the controls are usually added).
        /// </summary>
        internal List<GHControl> CustomControls { get; } = new List<GHControl>();

        public Grasshopper_ZalbedexTemplateCustomComponent(string name, string nickname, string description, string subcategory = "Misc", ColorScheme colorScheme = ColorScheme.standard, LinkPhase phase = LinkPhase.Release, string copyright = "") :
                    base(name, nickname, description, subcategory, colorScheme, phase, copyright)
        {
        }

        /// <summary>
        /// Adds a control (or a group of them) under the ones added before.
        /// </summary>
        public void AddCustomControl(GHControl control)
        {
            CustomControls.Add(control);
            if (m_attributes is GHCustomAttributes attributes)
                GHCustomAttributes.Attach(control, attributes);
        }

        public override void CreateAttributes()
        {
            m_attributes = new GHCustomAttributes(this);
        }

        /// <summary>
        /// Each value control's CurrentValue goes into the "CustomControls" chunk under the control's
        /// Name, as its DataType says.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            GH_IWriter chunk = writer.CreateChunk(ControlsChunk);
            foreach (GHParameter parameter in Parameters(CustomControls))
            {
                // A DropDown stores its selected index, which restores both the shown item and
                // the value.
                if (parameter is DropDown dropDown)
                {
                    chunk.SetInt32(parameter.Name, dropDown.SelectedItem);
                    continue;
                }
                switch (parameter.DataType)
                {
                    case GH_Types.gh_double:
                        chunk.SetDouble(parameter.Name, Convert.ToDouble(parameter.CurrentValue));
                        break;
                    case GH_Types.gh_int32:
                        chunk.SetInt32(parameter.Name, Convert.ToInt32(parameter.CurrentValue));
                        break;
                    case GH_Types.gh_bool:
                        chunk.SetBoolean(parameter.Name, Convert.ToBoolean(parameter.CurrentValue));
                        break;
                    default:
                        chunk.SetString(parameter.Name, Convert.ToString(parameter.CurrentValue));
                        break;
                }
            }
            return base.Write(writer);
        }

        /// <summary>
        /// Values found in the chunk replace the controls' defaults; a control without a stored
        /// value keeps its default.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            GH_IReader chunk = reader.FindChunk(ControlsChunk);
            if (chunk != null)
            {
                foreach (GHParameter parameter in Parameters(CustomControls))
                {
                    if (parameter is DropDown dropDown)
                    {
                        int index = 0;
                        if (chunk.TryGetInt32(parameter.Name, ref index)) dropDown.SelectedItem = index;
                        continue;
                    }
                    switch (parameter.DataType)
                    {
                        case GH_Types.gh_double:
                            double number = 0;
                            if (chunk.TryGetDouble(parameter.Name, ref number)) parameter.CurrentValue = number;
                            break;
                        case GH_Types.gh_int32:
                            int integer = 0;
                            if (chunk.TryGetInt32(parameter.Name, ref integer)) parameter.CurrentValue = integer;
                            break;
                        case GH_Types.gh_bool:
                            bool boolean = false;
                            if (chunk.TryGetBoolean(parameter.Name, ref boolean)) parameter.CurrentValue = boolean;
                            break;
                        default:
                            string text = null;
                            if (chunk.TryGetString(parameter.Name, ref text)) parameter.CurrentValue = text;
                            break;
                    }
                }
            }
            return base.Read(reader);
        }

        // The value controls among the controls and inside their panels.
        private static IEnumerable<GHParameter> Parameters(IEnumerable<GHControl> controls)
        {
            foreach (GHControl control in controls)
            {
                if (control is GHParameter parameter)
                    yield return parameter;
                if (control is IGHPanel panel && panel.Items != null)
                    foreach (GHParameter inner in Parameters(panel.Items))
                        yield return inner;
            }
        }
    }
}
