/*
 * Builds labeled controls that can sit inside a WinForms tool strip such as a Grasshopper context
 * menu. Each host class wraps its control in a CombinedControlAndLabelControl panel and sets it
 * up. When the user acts (Enter in the text box, a new combo box selection), it passes the value
 * to a callback supplied by the caller and then hides the containing strip.
 */
using Grasshopper.GUI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Grasshopper.Kernel;

namespace Zalbedex.Helpers {
    public class ContextMenuHelper {

        /// <summary>
        /// Hosts a labeled text box whose callback receives the typed text only when Enter is
        /// pressed, not on every keystroke.
        /// </summary>
        public class ToolStripTextBoxWithLabel : ToolStripControlHost {
            private Action<string> MethodOnSubmit;
            public ToolStripTextBoxWithLabel(string labelText = "", object toStringObject = null, Action<string> methodOnSubmit = null)
                : base(new CombinedControlAndLabelControl<TextBox>(new TextBox(), labelText)) {

                MethodOnSubmit = methodOnSubmit;

                // A null toStringObject yields null here, which leaves the box empty.
                TextBoxControl.Control.Text = toStringObject?.ToString();
                TextBoxControl.Control.KeyDown -= ToolStripTextBox_Enter;
                TextBoxControl.Control.KeyDown += ToolStripTextBox_Enter;
                TextBoxControl.Control.TextAlign = HorizontalAlignment.Left;
            }

            private void ToolStripTextBox_Enter(object sender, KeyEventArgs e) {
                if (e.KeyCode == Keys.Return) {
                    MethodOnSubmit?.Invoke(TextBoxControl.Control.Text);
                    this.Parent?.Hide();
                }
            }
            public CombinedControlAndLabelControl<TextBox> TextBoxControl => (CombinedControlAndLabelControl<TextBox>)Control;
        }
        public class ToolStripComboBoxWithLabel : ToolStripControlHost {
            private Action<int> MethodOnChange;
            /// <summary>
            /// Titles are added in order, so the index passed to methodOnChange is the title's
            /// position in comboboxTitles; selected must be -1 or a valid index into that list.
            /// </summary>
            public ToolStripComboBoxWithLabel(string labelText = "", IEnumerable<string> comboboxTitles = null, Action<int> methodOnChange = null, int selected = 0)
               : base(new CombinedControlAndLabelControl<ComboBox>(new ComboBox(), labelText)) {
                foreach (string item in comboboxTitles) {
                    ComboboxControl.Control.Items.Add(item);
                }
                // The selection is set before the handler is attached, so the starting value does
                // not trigger methodOnChange.
                ComboboxControl.Control.SelectedIndex = selected;

                MethodOnChange = methodOnChange;

                ComboboxControl.Control.SelectedIndexChanged -= ToolstripComboBoxChanged;
                ComboboxControl.Control.SelectedIndexChanged += ToolstripComboBoxChanged;
                // The fixed x of 70 replaces the position the panel derived from the label width,
                // and the width keeps a 15 pixel right margin, e.g. a 210 pixel panel gives 210 -
                // 70 - 15 = 125.
                ComboboxControl.Control.Left = 70;
                ComboboxControl.Control.Width = ComboboxControl.Width - ComboboxControl.Control.Left - 15;
                ComboboxControl.Control.DropDownStyle = ComboBoxStyle.DropDownList;
                ComboboxControl.Control.Enabled = true;
                ComboboxControl.Control.BackColor = System.Drawing.Color.White;
            }

            private void ToolstripComboBoxChanged(object sender, EventArgs e) {

                MethodOnChange?.Invoke(ComboboxControl.Control.SelectedIndex);
                this.Parent?.Hide();
            }

            public CombinedControlAndLabelControl<ComboBox> ComboboxControl => (CombinedControlAndLabelControl<ComboBox>)Control;
        }

        /// <summary>
        /// Panel 20 pixels high with the label at its left and the wrapped control filling the rest
        /// of the row.
        /// </summary>
        public class CombinedControlAndLabelControl<T> : Panel where T : Control {
            public T Control { get; set; }

            public Label Label { get; set; } = new Label();

            public CombinedControlAndLabelControl(T control, string labelText) {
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
