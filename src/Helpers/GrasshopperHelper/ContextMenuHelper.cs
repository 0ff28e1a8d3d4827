/*
 * Provides the same labeled tool strip controls: a text box that reports its text on Enter and a
 * combo box that reports the new index when the selection changes. Both are laid out in a shared
 * label-plus-control panel and hide the parent strip after calling back.
 */
using Grasshopper.GUI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Zalbedex.Helpers.GrasshopperHelper
{
    /// <summary>
    /// Same layout as Zalbedex.Helpers.ContextMenuHelper, placed in its own namespace so both names
    /// can coexist.
    /// </summary>
    public class ContextMenuHelper
    {

        /// <summary>
        /// The callback fires only on Enter, so partial edits never reach the caller.
        /// </summary>
        public class ToolStripTextBoxWithLabel : ToolStripControlHost
        {
            private Action<string> MethodOnSubmit;
            public ToolStripTextBoxWithLabel(string labelText = "", object toStringObject = null, Action<string> methodOnSubmit = null)
                : base(new CombinedControlAndLabelControl<TextBox>(new TextBox(), labelText))
            {

                MethodOnSubmit = methodOnSubmit;

                // Null input gives an empty box.
                TextBoxControl.Control.Text = toStringObject?.ToString();
                // Delegate instances compare equal by target and method, so this removal would
                // detach an earlier identical subscription; on this new control nothing is
                // removed.
                TextBoxControl.Control.KeyDown -= new KeyEventHandler(ToolStripTextBox_Enter);
                TextBoxControl.Control.KeyDown += new KeyEventHandler(ToolStripTextBox_Enter);
                TextBoxControl.Control.TextAlign = HorizontalAlignment.Left;
            }

            private void ToolStripTextBox_Enter(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Return)
                {
                    MethodOnSubmit?.Invoke(TextBoxControl.Control.Text);
                    Parent?.Hide();
                }
            }
            public CombinedControlAndLabelControl<TextBox> TextBoxControl => (CombinedControlAndLabelControl<TextBox>)Control;
        }
        public class ToolStripComboBoxWithLabel : ToolStripControlHost
        {
            private Action<int> MethodOnChange;
            public ToolStripComboBoxWithLabel(string labelText = "", IEnumerable<string> comboboxTitles = null, Action<int> methodOnChange = null, int selected = 0)
               : base(new CombinedControlAndLabelControl<ComboBox>(new ComboBox(), labelText))
            {
                // comboboxTitles must be non-null, and its order fixes which index each title
                // reports.
                foreach (string item in comboboxTitles)
                {
                    ComboboxControl.Control.Items.Add(item);
                }
                // This is assigned before MethodOnChange and before the handler is attached, so
                // the starting selection does not call back; the value must be -1 or within the
                // item count.
                ComboboxControl.Control.SelectedIndex = selected;

                MethodOnChange = methodOnChange;

                ComboboxControl.Control.SelectedIndexChanged -= new EventHandler(ToolstripComboBoxChanged);
                ComboboxControl.Control.SelectedIndexChanged += new EventHandler(ToolstripComboBoxChanged);
                // Replaces the label-based x position with 70 and sets the width so that 15 pixels
                // remain at the panel's right.
                ComboboxControl.Control.Left = 70;
                ComboboxControl.Control.Width = ComboboxControl.Width - ComboboxControl.Control.Left - 15;
                ComboboxControl.Control.DropDownStyle = ComboBoxStyle.DropDownList;
                ComboboxControl.Control.Enabled = true;
                ComboboxControl.Control.BackColor = System.Drawing.Color.White;
            }

            /// <summary>
            /// SelectedIndexChanged also fires for changes made in code after construction, and
            /// those also call back and hide the strip.
            /// </summary>
            private void ToolstripComboBoxChanged(object sender, EventArgs e)
            {
                MethodOnChange?.Invoke(ComboboxControl.Control.SelectedIndex);
                Parent?.Hide();
            }


            public CombinedControlAndLabelControl<ComboBox> ComboboxControl => (CombinedControlAndLabelControl<ComboBox>)Control;
        }

        public class CombinedControlAndLabelControl<T> : Panel where T : Control
        {
            public T Control { get; set; }

            public Label Label { get; set; } = new Label();

            /// <summary>
            /// The label sits at the left, and the control starts 7 pixels right of the label's
            /// right edge and stretches to 5 pixels from the panel's right side after the panel is
            /// widened by 10, e.g. a label ending at 40 puts the control at 47.
            /// </summary>
            public CombinedControlAndLabelControl(T control, string labelText)
            {
                Control = control;

                Height = 20;
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                Label.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                Label.Text = labelText;
                Label.AutoSize = true;
                Label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                Label.Height = Height - 5;
                Label.Location = new System.Drawing.Point(0, 3);
                Label.Parent = this;
                // Top = 2 overrides the y of 3 set by Location just above.
                Label.Top = 2;

                Width += 10;

                Control.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                Control.Location = new System.Drawing.Point(Label.Right + 7, 0);
                Control.Width = Width - Control.Left - 5;
                Control.Top = 3;
                Control.Parent = this;
            }
        }
    }





}
