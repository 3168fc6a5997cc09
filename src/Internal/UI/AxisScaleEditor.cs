/*
 * A drop-down editor for one axis scale of a chart, with fixed or automatic range and steps, a
 * logarithmic toggle and a display-unit choice. LoadState fills the controls from the edited
 * scale. Every later edit goes through OnScaleValueChanged, which reads all the inputs back,
 * passes them to ApplyScaleSettings and stores the scale it returns, since that scale may be a new
 * object. RefreshControls then redraws the controls with the change handlers detached, so that
 * setting values in code does not feed back into another edit.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
    internal class AxisScaleEditor : DropDownMenuForm
    {
        private System.ComponentModel.IContainer components;
        private Label maxLabel;
        private Label minLabel;
        private Label majorLabel;
        private Label minorLabel;
        private RadioButton autoScaleRadio;
        private RadioButton fixedScaleRadio;
        private CheckBox useLogCheck;
        private Label displayUnitsLabel;
        private RadioButton stepFixedRadio;
        private RadioButton stepAutoRadio;
        private TextBox minFixedText;
        private TextBox maxFixedText;
        private TextBox majorFixedText;
        private TextBox minorFixedText;
        private Panel scalePanel;
        private Panel stepPanel;
        private Panel unitsPanel;
        private DropDownImageButton displayUnitDropdown;
        /// <summary>
        /// editedElement is set by the base form and is replaced in OnScaleValueChanged whenever
        /// ApplyScaleSettings swaps in a new scale object, so read this property fresh each time
        /// rather than caching it.
        /// </summary>
        private AxisScale CurrentScale
        {
            get
            {
                return (AxisScale)this.editedElement;
            }
        }
        /// <summary>
        /// Passing updateText as false keeps the text boxes as the user typed them; re-formatting
        /// them in the middle of an edit would rewrite what is being typed.
        /// </summary>
        void UpdateControls(bool updateText)
        {
            Axis axis = this.CurrentScale.Axis;
            AxisScale scale = this.CurrentScale;
            // The scale counts as automatic only when neither bound would be serialized, meaning
            // neither From nor To has been set explicitly.
            bool autoScale = !scale.ShouldSerializeFrom() && !scale.ShouldSerializeTo();
            this.autoScaleRadio.Checked = autoScale;
            this.fixedScaleRadio.Checked = !autoScale;
            this.maxFixedText.Enabled = !autoScale;
            this.minFixedText.Enabled = !autoScale;
            // With AxisStyles.DoNotReset set, both "auto" radios are disabled, so the user cannot
            // switch the range or steps back to automatic.
            this.autoScaleRadio.Enabled = (axis.Style & AxisStyles.DoNotReset) == 0;
            this.stepAutoRadio.Enabled = (axis.Style & AxisStyles.DoNotReset) == 0;
            bool autoStep = scale.IsAutoStep;
            this.stepAutoRadio.Checked = autoStep;
            this.stepFixedRadio.Checked = !autoStep;
            this.minorFixedText.Enabled = !autoStep;
            this.majorFixedText.Enabled = !autoStep;
            if (updateText)
            {
                this.maxFixedText.Text = scale.To.ToString();
                this.minFixedText.Text = scale.From.ToString();
                // Steps are shown as absolute values, so a negative step reads as positive here.
                this.minorFixedText.Text = Math.Abs(scale.MinorStep).ToString();
                this.majorFixedText.Text = Math.Abs(scale.Step).ToString();
            }
            string format = axis.LabelsFormat.Format.ToString();
            bool isDateFormat = format.Contains("Date") || format.Contains("Time");
            bool hasData = axis.IsY || this.Chart.Data.X.HasData;
            // For date/time formats, or an X axis whose data is empty, the whole units panel, the
            // parent of the checkbox, is hidden. The early return leaves the dropdown items and
            // the checkbox state as they were.
            if (isDateFormat || !hasData)
            {
                this.useLogCheck.Parent.Visible = false;
                return;
            }
            bool isLogarithmic = false;
            if (axis.LabelsFormat.IsDate || axis.LabelsFormat.IsDateTime || axis.LabelsFormat.IsTime)
            {
                this.displayUnitDropdown.Enabled = false;
            }
            else
            {
                this.displayUnitDropdown.Enabled = true;
                isLogarithmic = scale is LogarithmicAxisScale;
                this.FillDisplayUnits();
            }
            this.useLogCheck.Checked = isLogarithmic;
        }
        /// <summary>
        /// Rebuilds the unit list as "1" followed by 10^1 through 10^12, stopping at the first
        /// power larger than the range. For example, From 0 and To 2500 give 1, 10, 100 and 1000,
        /// because 2500 / 10000 = 0.25 &lt; 1 ends the loop. A zero or negative range leaves only
        /// "1".
        /// </summary>
        void FillDisplayUnits()
        {
            this.displayUnitDropdown.Items.Clear();
            this.displayUnitDropdown.Items.Add(new DropDownButtonOption
            {
                Text = "1",
                Value = 1
            });
            for (int index = 1; index < 13; ++index)
            {
                double unit = Math.Pow(10.0, index);
                if ((this.CurrentScale.To - this.CurrentScale.From) / unit < 1.0)
                    return;
                this.displayUnitDropdown.Items.Add(new DropDownButtonOption
                {
                    Text = unit.ToString("N0"),
                    Value = unit
                });
                // The list holds "1" at position 0 and 10^index at position index, so the loop
                // counter is also the item's position in the list.
                if (this.CurrentScale.ScaleUnit == unit)
                    this.displayUnitDropdown.SelectedIndex = index;
            }
        }
        /// <summary>
        /// Applies the editor's values to a scale and returns the scale that is now in use. Callers
        /// must keep the return value, because a logarithmic change replaces the scale object.
        /// Steps are handled after the range, so with autoScale true and autoStep false the steps
        /// are first reset and then set to the fixed values.
        /// </summary>
        internal static AxisScale ApplyScaleSettings(AxisScale scale, Chart chart, bool autoScale, double min, double max, bool autoStep, double step, double minorStep, double scaleUnit, bool? logarithmic)
        {
            Axis axis = scale.Axis;
            // A null value leaves the scale type unchanged. True or false builds a fresh log (base
            // 10) or linear scale and puts it where the old one was; inserting before removing
            // keeps the old position. The new scale starts with its own default From, To and steps
            // until the lines below set them.
            if (logarithmic != null)
            {
                if (logarithmic.Value)
                {
                    LogarithmicAxisScale logScale = new LogarithmicAxisScale(chart);
                    logScale.Base = 10.0;
                    axis.Scales.Insert(axis.Scales.IndexOf(scale), logScale);
                    axis.Scales.Remove(scale);
                    scale = logScale;
                }
                else
                {
                    LinearAxisScale linearScale = new LinearAxisScale();
                    axis.Scales.Insert(axis.Scales.IndexOf(scale), linearScale);
                    axis.Scales.Remove(scale);
                    scale = linearScale;
                }
            }
            if (autoScale)
            {
                scale.ResetStep();
                scale.ResetMinorStep();
                scale.ResetFrom();
                scale.ResetTo();
                ((IAmbient)chart).Repaint(RepaintFlags.RecalcScale);
            }
            else
            {
                scale.From = min;
                scale.To = max;
            }
            if (!autoStep)
            {
                scale.Step = step;
                scale.MinorStep = minorStep;
            }
            else
            {
                scale.ResetStep();
                scale.ResetMinorStep();
                // Bounds are recalculated before the repaint so the reset steps can be derived
                // again from current data.
                chart.RecalculateBounds();
                ((IAmbient)chart).Repaint(RepaintFlags.RecalcScale);
            }
            scale.ScaleUnit = scaleUnit;
            chart.Invalidate();
            return scale;
        }
        protected override void LoadStrings(IAmbient ambient)
        {
            IStringAmbient strings = (IStringAmbient)ambient;
            this.maxLabel.Text = strings.GetStringFromTable("Max");
            this.minLabel.Text = strings.GetStringFromTable("Min");
            this.majorLabel.Text = strings.GetStringFromTable("Major");
            this.minorLabel.Text = strings.GetStringFromTable("Minor");
            this.autoScaleRadio.Text = strings.GetStringFromTable("AutomaticallyCalculateScale");
            this.fixedScaleRadio.Text = strings.GetStringFromTable("UseFixedScale");
            this.useLogCheck.Text = strings.GetStringFromTable("LogarithmicScale");
            this.displayUnitsLabel.Text = strings.GetStringFromTable("DisplayUnits");
            this.stepFixedRadio.Text = strings.GetStringFromTable("UseFixedSteps");
            this.stepAutoRadio.Text = strings.GetStringFromTable("UseAutoSteps");
        }
        public AxisScaleEditor()
        {
        }
        public override void InitializeForm()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The base call runs first, because the refresh reads the edited scale through
        /// CurrentScale.
        /// </summary>
        public override void LoadState(object state)
        {
            base.LoadState(state);
            this.RefreshControls(true);
        }
        /// <summary>
        /// Handlers are detached while the controls are updated. Otherwise each Checked or Text
        /// assignment would raise OnScaleValueChanged and apply a half-updated state back to the
        /// scale.
        /// </summary>
        void RefreshControls(bool updateText)
        {
            this.UnsubscribeHandlers();
            this.UpdateControls(updateText);
            this.SubscribeHandlers();
        }
        /// <summary>
        /// Shared handler for every input. Text that does not parse becomes 0, so an empty or
        /// partly typed box applies 0 as its bound or step.
        /// </summary>
        internal void OnScaleValueChanged(object sender, EventArgs args)
        {
            double min;
            if (!double.TryParse(this.minFixedText.Text, out min))
                min = 0.0;
            double max;
            if (!double.TryParse(this.maxFixedText.Text, out max))
                max = 0.0;
            double step;
            if (!double.TryParse(this.majorFixedText.Text, out step))
                step = 0.0;
            double minorStep;
            if (!double.TryParse(this.minorFixedText.Text, out minorStep))
                minorStep = 0.0;
            // With nothing selected in the dropdown, the unit defaults to 1.
            object unitValue = (this.displayUnitDropdown.SelectedValue != null ? this.displayUnitDropdown.SelectedValue : 1);
            double scaleUnit = double.Parse(unitValue.ToString());
            bool? logarithmic;
            // The scale type is rebuilt only when the checkbox itself raised the event; any other
            // edit passes null and keeps the current scale object.
            if (sender != this.useLogCheck)
            {
                logarithmic = null;
            }
            else
            {
                logarithmic = this.useLogCheck.Checked;
            }
            this.editedElement = ApplyScaleSettings(this.CurrentScale, this.Chart, this.autoScaleRadio.Checked, min, max, this.stepAutoRadio.Checked, step, minorStep, scaleUnit, logarithmic);
            this.RefreshControls(false);
        }
        /// <summary>
        /// Digits, the axis culture's decimal separators and negative sign, '/' and control
        /// characters such as Backspace are let through. Any other key is replaced with the null
        /// character instead of being typed.
        /// </summary>
        void OnNumberKeyPress(object sender, KeyPressEventArgs args)
        {
            if (char.IsNumber(args.KeyChar))
                return;
            Axis axis = this.CurrentScale.Axis;
            if (axis.LabelsFormat.Culture.NumberFormat.CurrencyDecimalSeparator.Contains(args.KeyChar.ToString()))
                return;
            if (axis.LabelsFormat.Culture.NumberFormat.NegativeSign.Contains(args.KeyChar.ToString()))
                return;
            if (axis.LabelsFormat.Culture.NumberFormat.NumberDecimalSeparator.Contains(args.KeyChar.ToString()))
                return;
            if (args.KeyChar == '/')
                return;
            if (char.IsControl(args.KeyChar))
                return;
            args.KeyChar = '\0';
        }
        /// <summary>
        /// Must attach exactly the handlers that UnsubscribeHandlers removes; a handler missing
        /// from either list would fire during a refresh or stay attached twice.
        /// </summary>
        protected void SubscribeHandlers()
        {
            this.autoScaleRadio.CheckedChanged += this.OnScaleValueChanged;
            this.fixedScaleRadio.CheckedChanged += this.OnScaleValueChanged;
            this.stepAutoRadio.CheckedChanged += this.OnScaleValueChanged;
            this.stepFixedRadio.CheckedChanged += this.OnScaleValueChanged;
            this.minFixedText.TextChanged += this.OnScaleValueChanged;
            this.maxFixedText.TextChanged += this.OnScaleValueChanged;
            this.minorFixedText.TextChanged += this.OnScaleValueChanged;
            this.majorFixedText.TextChanged += this.OnScaleValueChanged;
            this.displayUnitDropdown.SelectedValueChanged += this.OnScaleValueChanged;
            this.useLogCheck.CheckedChanged += this.OnScaleValueChanged;
        }
        protected void UnsubscribeHandlers()
        {
            this.autoScaleRadio.CheckedChanged -= this.OnScaleValueChanged;
            this.fixedScaleRadio.CheckedChanged -= this.OnScaleValueChanged;
            this.stepAutoRadio.CheckedChanged -= this.OnScaleValueChanged;
            this.stepFixedRadio.CheckedChanged -= this.OnScaleValueChanged;
            this.minFixedText.TextChanged -= this.OnScaleValueChanged;
            this.maxFixedText.TextChanged -= this.OnScaleValueChanged;
            this.minorFixedText.TextChanged -= this.OnScaleValueChanged;
            this.majorFixedText.TextChanged -= this.OnScaleValueChanged;
            this.displayUnitDropdown.SelectedValueChanged -= this.OnScaleValueChanged;
            this.useLogCheck.CheckedChanged -= this.OnScaleValueChanged;
        }
        public override Size DefaultSize
        {
            get
            {
                // Matches the three stacked panels: 87 + 78 + 58 = 223 pixels high, 244 wide.
                return new Size(244, 223);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
        /// <summary>
        /// The three panels dock to the top at Y positions 0, 87 and 165. The text boxes get the
        /// key filter here, once, while the value-change handlers are attached separately through
        /// SubscribeHandlers.
        /// </summary>
        void InitializeComponent()
        {
            this.maxLabel = new Label();
            this.minLabel = new Label();
            this.majorLabel = new Label();
            this.minorLabel = new Label();
            this.autoScaleRadio = new RadioButton();
            this.fixedScaleRadio = new RadioButton();
            this.useLogCheck = new CheckBox();
            this.displayUnitsLabel = new Label();
            this.stepFixedRadio = new RadioButton();
            this.stepAutoRadio = new RadioButton();
            this.minFixedText = new TextBox();
            this.maxFixedText = new TextBox();
            this.majorFixedText = new TextBox();
            this.minorFixedText = new TextBox();
            this.scalePanel = new Panel();
            this.stepPanel = new Panel();
            this.unitsPanel = new Panel();
            this.displayUnitDropdown = new DropDownImageButton();
            this.scalePanel.SuspendLayout();
            this.stepPanel.SuspendLayout();
            this.unitsPanel.SuspendLayout();
            this.SuspendLayout();
            this.maxLabel.AutoSize = true;
            this.maxLabel.Location = new Point(132, 62);
            this.maxLabel.Name = "label1";
            this.maxLabel.Size = new Size(30, 13);
            this.maxLabel.TabIndex = 3;
            this.minLabel.AutoSize = true;
            this.minLabel.Location = new Point(23, 62);
            this.minLabel.Name = "label2";
            this.minLabel.Size = new Size(27, 13);
            this.minLabel.TabIndex = 5;
            this.majorLabel.AutoSize = true;
            this.majorLabel.Location = new Point(23, 52);
            this.majorLabel.Name = "label3";
            this.majorLabel.Size = new Size(36, 13);
            this.majorLabel.TabIndex = 6;
            this.minorLabel.AutoSize = true;
            this.minorLabel.Location = new Point(130, 52);
            this.minorLabel.Name = "label4";
            this.minorLabel.Size = new Size(36, 13);
            this.minorLabel.TabIndex = 7;
            this.autoScaleRadio.AutoSize = true;
            this.autoScaleRadio.Location = new Point(9, 13);
            this.autoScaleRadio.Name = "m_autoScaleRadio";
            this.autoScaleRadio.Size = new Size(164, 17);
            this.autoScaleRadio.TabIndex = 11;
            this.autoScaleRadio.TabStop = true;
            this.autoScaleRadio.UseVisualStyleBackColor = true;
            this.fixedScaleRadio.AutoSize = true;
            this.fixedScaleRadio.Location = new Point(9, 36);
            this.fixedScaleRadio.Name = "m_fixedScaleRadio";
            this.fixedScaleRadio.Size = new Size(109, 17);
            this.fixedScaleRadio.TabIndex = 15;
            this.fixedScaleRadio.TabStop = true;
            this.fixedScaleRadio.UseVisualStyleBackColor = true;
            this.useLogCheck.AutoSize = true;
            this.useLogCheck.Location = new Point(9, 37);
            this.useLogCheck.Name = "m_useLogCheck";
            this.useLogCheck.Size = new Size(110, 17);
            this.useLogCheck.TabIndex = 19;
            this.useLogCheck.UseVisualStyleBackColor = true;
            this.displayUnitsLabel.AutoSize = true;
            this.displayUnitsLabel.Location = new Point(6, 13);
            this.displayUnitsLabel.Name = "label6";
            this.displayUnitsLabel.Size = new Size(69, 13);
            this.displayUnitsLabel.TabIndex = 22;
            this.stepFixedRadio.AutoSize = true;
            this.stepFixedRadio.Location = new Point(9, 26);
            this.stepFixedRadio.Name = "m_stepFixedRadio";
            this.stepFixedRadio.Size = new Size(100, 17);
            this.stepFixedRadio.TabIndex = 15;
            this.stepFixedRadio.TabStop = true;
            this.stepFixedRadio.UseVisualStyleBackColor = true;
            this.stepAutoRadio.AutoSize = true;
            this.stepAutoRadio.Location = new Point(9, 3);
            this.stepAutoRadio.Name = "m_stepAutoRadio";
            this.stepAutoRadio.Size = new Size(99, 17);
            this.stepAutoRadio.TabIndex = 11;
            this.stepAutoRadio.TabStop = true;
            this.stepAutoRadio.UseVisualStyleBackColor = true;
            this.minFixedText.Location = new Point(65, 59);
            this.minFixedText.Name = "m_minFixedText";
            this.minFixedText.Size = new Size(62, 20);
            this.minFixedText.TabIndex = 28;
            this.minFixedText.KeyPress += new KeyPressEventHandler(this.OnNumberKeyPress);
            this.maxFixedText.Location = new Point(172, 59);
            this.maxFixedText.Name = "m_maxFixedText";
            this.maxFixedText.Size = new Size(62, 20);
            this.maxFixedText.TabIndex = 29;
            this.maxFixedText.KeyPress += new KeyPressEventHandler(this.OnNumberKeyPress);
            this.majorFixedText.Location = new Point(65, 49);
            this.majorFixedText.Name = "m_majorFixedText";
            this.majorFixedText.Size = new Size(62, 20);
            this.majorFixedText.TabIndex = 30;
            this.majorFixedText.KeyPress += new KeyPressEventHandler(this.OnNumberKeyPress);
            this.minorFixedText.Location = new Point(172, 49);
            this.minorFixedText.Name = "m_minorFixedText";
            this.minorFixedText.Size = new Size(62, 20);
            this.minorFixedText.TabIndex = 31;
            this.minorFixedText.KeyPress += new KeyPressEventHandler(this.OnNumberKeyPress);
            this.scalePanel.Controls.Add(autoScaleRadio);
            this.scalePanel.Controls.Add(maxLabel);
            this.scalePanel.Controls.Add(fixedScaleRadio);
            this.scalePanel.Controls.Add(minLabel);
            this.scalePanel.Controls.Add(minFixedText);
            this.scalePanel.Controls.Add(maxFixedText);
            this.scalePanel.Dock = DockStyle.Top;
            this.scalePanel.Location = new Point(0, 0);
            this.scalePanel.Name = "panel1";
            this.scalePanel.Size = new Size(244, 87);
            this.scalePanel.TabIndex = 32;
            this.stepPanel.Controls.Add(stepFixedRadio);
            this.stepPanel.Controls.Add(majorLabel);
            this.stepPanel.Controls.Add(minorLabel);
            this.stepPanel.Controls.Add(stepAutoRadio);
            this.stepPanel.Controls.Add(majorFixedText);
            this.stepPanel.Controls.Add(minorFixedText);
            this.stepPanel.Dock = DockStyle.Top;
            this.stepPanel.Location = new Point(0, 87);
            this.stepPanel.Name = "panel2";
            this.stepPanel.Size = new Size(244, 78);
            this.stepPanel.TabIndex = 33;
            this.unitsPanel.Controls.Add(displayUnitDropdown);
            this.unitsPanel.Controls.Add(useLogCheck);
            this.unitsPanel.Controls.Add(displayUnitsLabel);
            this.unitsPanel.Dock = DockStyle.Top;
            this.unitsPanel.Location = new Point(0, 165);
            this.unitsPanel.Name = "panel3";
            this.unitsPanel.Size = new Size(244, 58);
            this.unitsPanel.TabIndex = 34;
            this.displayUnitDropdown.BackColor = SystemColors.Control;
            this.displayUnitDropdown.ButtonImage = null;
            this.displayUnitDropdown.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
            this.displayUnitDropdown.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
            this.displayUnitDropdown.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
            this.displayUnitDropdown.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.displayUnitDropdown.FlatStyle = FlatStyle.Flat;
            this.displayUnitDropdown.Font = new Font("Microsoft Sans Serif", 8.25f);
            this.displayUnitDropdown.ItemsPerRow = 1;
            this.displayUnitDropdown.Location = new Point(83, 8);
            this.displayUnitDropdown.Name = "m_displayUnitDropdown";
            this.displayUnitDropdown.RespectImageSize = false;
            this.displayUnitDropdown.SelectedIndex = -1;
            this.displayUnitDropdown.SelectedValue = null;
            this.displayUnitDropdown.Size = new Size(79, 23);
            this.displayUnitDropdown.TabIndex = 23;
            this.displayUnitDropdown.UseVisualStyleBackColor = false;
            this.AutoSize = true;
            this.Controls.Add(unitsPanel);
            this.Controls.Add(stepPanel);
            this.Controls.Add(scalePanel);
            this.Name = "AxisScalePage";
            this.Size = new Size(244, 223);
            this.Controls.SetChildIndex(scalePanel, 0);
            this.Controls.SetChildIndex(stepPanel, 0);
            this.Controls.SetChildIndex(unitsPanel, 0);
            this.scalePanel.ResumeLayout(false);
            this.scalePanel.PerformLayout();
            this.stepPanel.ResumeLayout(false);
            this.stepPanel.PerformLayout();
            this.unitsPanel.ResumeLayout(false);
            this.unitsPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
