/*
 * Implements a drop-down panel that edits a chart's point-label settings: visibility, font and
 * text color, optional background and border colors, alignment, and collision prevention.
 * LoadState and OnSettingChanged share one pattern: detach the control event handlers, change
 * state, refresh the controls through UpdateControls, then reattach. Without that, the
 * programmatic updates would re-enter OnSettingChanged. Any control change rebuilds the full set
 * of values from every control and writes it through ApplyAttributes. GetPointLabels decides which
 * attribute object is read and written: one series' labels or the labels shared by all series.
 */
using SysaVo.WinForms.Internal;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace DravoTec.WinForms.Internal.UI
{
    internal class PointLabelsForm : DravoTec.WinForms.Internal.UI.DropDownMenuForm
    {
        private IContainer components;
        private Label separator3;
        private Label m_pointLabelText;
        private Label separator4;
        private CheckBox m_preventCollisions;
        private Label m_alignmentText;
        private Label m_labelAlignment;
        private CheckBox m_showBorder;
        private CheckBox m_showBackground;
        private Label separator2;
        private Label separator1;
        private CheckBox m_showPointLabels;
        private FontPicker m_fontPicker;
        private ColorPickerButton m_pointLabelBackgroundColorpicker;
        private ColorPickerButton m_pointLabelBorderColorpicker;
        private AlignmentSelector m_alignmentControl;
         
        /// <summary>
        /// Each property is written only when it differs from the requested value. An empty
        /// background or border color means "none", so it calls the reset method instead of storing
        /// Color.Empty. The font is stored as a clone, so the attributes never share the picker's
        /// Font instance. The collision setting always goes to the chart-wide organizer, whichever
        /// attribute object is passed.
        /// </summary>
        internal static void ApplyAttributes(Chart chart, PointLabelAttributes attributes, bool visible, Font font, Color textColor, Color backColor, Color borderColor, StringAlignment alignment, StringAlignment lineAlignment, bool preventCollisions)
        {
            if (attributes.Visible != visible)
            {
                attributes.Visible = visible;
            }
            if (!(attributes.Font.Equals(font)))
            {
                attributes.Font = (Font)font.Clone();
            }
            if (attributes.TextColor != textColor)
            {
                attributes.TextColor = textColor;
            }
            if (attributes.BackColor != backColor)
            {
                // Resetting, rather than assigning, lets ShouldSerializeBackColor report that no
                // color is set, which is what UpdateControls reads to uncheck the background box.
                if (backColor.IsEmpty)
                {
                    attributes.ResetBackColor();
                }
                else
                {
                    attributes.BackColor = backColor;
                }
            }
            if (attributes.BorderColor != borderColor)
            {
                if (!borderColor.IsEmpty)
                {
                    attributes.BorderColor = borderColor;
                }
                else
                {
                    attributes.ResetBorderColor();
                }
            }
            if (attributes.Alignment != alignment)
            {
                attributes.Alignment = alignment;
            }
            if (attributes.LineAlignment != lineAlignment)
            {
                attributes.LineAlignment = lineAlignment;
            }
            // Enabled and AutoArrange are both driven by the one check box, but UpdateControls
            // reads back only AutoArrange.
            if (chart.AllSeries.PointLabelOrganizer.Enabled != preventCollisions)
            {
                chart.AllSeries.PointLabelOrganizer.Enabled = preventCollisions;
            }
            if (chart.AllSeries.PointLabelOrganizer.AutoArrange != preventCollisions)
            {
                chart.AllSeries.PointLabelOrganizer.AutoArrange = preventCollisions;
            }
        }
         
        /// <summary>
        /// Checks run in order. A PointAttributesUIObject with Series &gt;= 0 selects that series;
        /// this branch has no upper bound check. Next, a hit-test element whose Context is a
        /// SeriesPointIndex selects its series only when it is in [0, Count). Example: series 2
        /// with 3 series gives Series[2], but series 3 or -1 falls through to AllSeries. Anything
        /// else edits AllSeries.PointLabels.
        /// </summary>
        private PointLabelAttributes GetPointLabels()
        {
            PointAttributesUIObject _pauio = editedElement as PointAttributesUIObject;
            if (_pauio != null)
            {
                if (_pauio.Series >= 0)
                {
                    return this.Chart.Series[_pauio.Series].PointLabels;
                }
            }
            SeriesPointIndex _spi = null;
            if (editedElement is IHitTestElement)
            {
                _spi = ((IHitTestElement)editedElement).Context as SeriesPointIndex;
                if (_spi != null)
                {
                    if (_spi.series >= 0 && _spi.series < this.Chart.Series.Count)
                    {
                        return this.Chart.Series[_spi.series].PointLabels;
                    }
                }
            }
            return this.Chart.AllSeries.PointLabels;
        }
         
        /// <summary>
        /// Copies the selected attributes into the controls. GetPointLabels is re-evaluated on
        /// every line, so all values come from the same object only while editedElement stays
        /// unchanged. When labels are hidden, the dependent controls are disabled. The font picker
        /// also needs the chart to allow font changes.
        /// </summary>
        private void UpdateControls()
        {
            this.m_showPointLabels.Checked = this.GetPointLabels().Visible;
            this.m_showBackground.Enabled = this.GetPointLabels().Visible;
            this.m_showBorder.Enabled = this.GetPointLabels().Visible;
            m_preventCollisions.Enabled = this.GetPointLabels().Visible;
            this.m_fontPicker.Enabled = this.GetPointLabels().Visible ? this.Chart.CanChange(AllowChanges.Fonts) : false;
            this.m_alignmentControl.Enabled = this.GetPointLabels().Visible;
            m_alignmentText.Enabled = this.GetPointLabels().Visible;
            this.m_labelAlignment.Enabled = this.GetPointLabels().Visible;
            this.m_fontPicker.DefaultColor = ((IDisplayAmbient)this.Chart).GetElementColor(ElementColor.PointLabels);
            // One chained value both checks the box and enables its color picker, so a picker is
            // usable only while an explicit color is set.
            this.m_showBackground.Checked = this.m_pointLabelBackgroundColorpicker.Enabled = this.GetPointLabels().ShouldSerializeBackColor();
            this.m_showBorder.Checked = this.m_pointLabelBorderColorpicker.Enabled = this.GetPointLabels().ShouldSerializeBorderColor();
            // Reflects the chart-wide organizer, not the series selected by GetPointLabels.
            m_preventCollisions.Checked = this.Chart.AllSeries.PointLabelOrganizer.AutoArrange;
            this.m_pointLabelBackgroundColorpicker.SelectedColor = this.GetPointLabels().BackColor;
            this.m_pointLabelBorderColorpicker.SelectedColor = this.GetPointLabels().BorderColor;
            // The picker gets its own clone, so editing it cannot change the attributes until
            // ApplyAttributes runs.
            this.m_fontPicker.SelectedFont = (Font)this.GetPointLabels().Font.Clone();
            this.m_fontPicker.SelectedColor = this.GetPointLabels().TextColor;
            this.m_alignmentControl.SetHorizontalAlignment(this.GetPointLabels().Alignment);
            this.m_alignmentControl.SetVerticalAlignment(this.GetPointLabels().LineAlignment);
            // Has to follow the two Set calls above so the text describes the alignment just
            // loaded; it also replaces the caption LoadStrings put here.
            m_alignmentText.Text = this.m_alignmentControl.GetAlignmentText();
        }
         
        /// <summary>
        /// Fills captions from the string table by key. The alignment caption gets a trailing
        /// colon; the second alignment label is overwritten later by UpdateControls.
        /// </summary>
        protected override void LoadStrings(DravoTec.WinForms.Internal.IAmbient context)
        {
            m_pointLabelText.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("PointLabelText");
            m_preventCollisions.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("PreventCollisions");
            m_alignmentText.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("Alignment");
            this.m_labelAlignment.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("Alignment") + ":";
            this.m_showBorder.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("PointLabelBorder");
            this.m_showPointLabels.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("ShowPointLabels");
            this.m_showBackground.Text = ((SysaVo.WinForms.Internal.IStringAmbient)context).GetStringFromTable("PointLabelBackground");
            this.m_alignmentControl.LoadAlignmentNames(context);
        }
         
        public PointLabelsForm()
        {
            this.InitializeComponent();
        }
         
        /// <summary>
        /// Handlers are detached first so that setting Checked, colors and fonts in UpdateControls
        /// does not fire OnSettingChanged and write half-loaded values back to the chart.
        /// </summary>
        public override void LoadState(object state)
        {
            this.DetachHandlers();
            base.LoadState(state);
            this.UpdateControls();
            this.AttachHandlers();
        }
         
        /// <summary>
        /// Must stay paired with DetachHandlers, one subscription each; attaching twice would run
        /// OnSettingChanged twice per change.
        /// </summary>
        private void AttachHandlers()
        {
            this.m_showPointLabels.CheckedChanged += new System.EventHandler(this.OnSettingChanged);
            this.m_showBackground.CheckedChanged += new System.EventHandler(this.OnSettingChanged);
            this.m_showBorder.CheckedChanged += new System.EventHandler(this.OnSettingChanged);
            this.m_pointLabelBackgroundColorpicker.SelectedColorChanged += new System.EventHandler(this.OnSettingChanged);
            this.m_pointLabelBorderColorpicker.SelectedColorChanged += new System.EventHandler(this.OnSettingChanged);
            m_preventCollisions.CheckedChanged += new System.EventHandler(this.OnSettingChanged);
            this.m_alignmentControl.AddChangedHandler(new System.EventHandler(this.OnSettingChanged));
            this.m_fontPicker.SelectedColorChanged += new System.EventHandler(this.OnSettingChanged);
            this.m_fontPicker.SelectedFontChanged += new System.EventHandler(this.OnSettingChanged);
        }
         
        /// <summary>
        /// Unsubscribing with a new delegate works because delegates compare equal by target and
        /// method.
        /// </summary>
        private void DetachHandlers()
        {
            this.m_showPointLabels.CheckedChanged -= new System.EventHandler(this.OnSettingChanged);
            this.m_showBackground.CheckedChanged -= new System.EventHandler(this.OnSettingChanged);
            this.m_showBorder.CheckedChanged -= new System.EventHandler(this.OnSettingChanged);
            this.m_pointLabelBackgroundColorpicker.SelectedColorChanged -= new System.EventHandler(this.OnSettingChanged);
            this.m_pointLabelBorderColorpicker.SelectedColorChanged -= new System.EventHandler(this.OnSettingChanged);
            m_preventCollisions.CheckedChanged -= new System.EventHandler(this.OnSettingChanged);
            this.m_alignmentControl.RemoveChangedHandler(new System.EventHandler(this.OnSettingChanged));
            this.m_fontPicker.SelectedColorChanged -= new System.EventHandler(this.OnSettingChanged);
            this.m_fontPicker.SelectedFontChanged -= new System.EventHandler(this.OnSettingChanged);
        }
         
        /// <summary>
        /// Example: unchecking the border box leaves the border color Empty, ApplyAttributes resets
        /// the border color, and the picker is disabled; the picker's SelectedColor is not cleared.
        /// </summary>
        private void OnSettingChanged(object sender, System.EventArgs e)
        {
            this.DetachHandlers();
            Color _color = Color.Empty;
            Color _color2 = Color.Empty;
            if (this.m_showBackground.Checked)
            {
                _color = this.m_pointLabelBackgroundColorpicker.SelectedColor;
            }
            if (this.m_showBorder.Checked)
            {
                _color2 = this.m_pointLabelBorderColorpicker.SelectedColor;
            }
            ((System.Windows.Forms.Control)this.m_pointLabelBackgroundColorpicker).Enabled = this.m_showBackground.Checked;
            ((System.Windows.Forms.Control)this.m_pointLabelBorderColorpicker).Enabled = this.m_showBorder.Checked;
            // Every value is sent, not just the one that changed; ApplyAttributes skips the
            // properties that already match.
            DravoTec.WinForms.Internal.UI.PointLabelsForm.ApplyAttributes(this.Chart, this.GetPointLabels(), this.m_showPointLabels.Checked, this.m_fontPicker.SelectedFont, this.m_fontPicker.SelectedColor, _color, _color2, this.m_alignmentControl.GetHorizontalAlignment(), this.m_alignmentControl.GetVerticalAlignment(), m_preventCollisions.Checked);
            this.UpdateControls();
            this.AttachHandlers();
        }
         
        /// <summary>
        /// Matches the Size assigned in InitializeComponent.
        /// </summary>
        public override System.Drawing.Size GetDefaultSize()
        {
            return new Size(270, 295);
        }
         
        /// <summary>
        /// Disposes the component container only when called from Dispose, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
         
        /// <summary>
        /// Builds and positions the controls. The one-pixel-high labels act as separator lines, and
        /// both color pickers start disabled until UpdateControls enables them. Each
        /// SetChildIndex(…, 0) call moves its control to the front, so the last one, the alignment
        /// selector, ends up topmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.separator3 = new System.Windows.Forms.Label();
            this.m_pointLabelText = new System.Windows.Forms.Label();
            this.separator4 = new System.Windows.Forms.Label();
            this.m_preventCollisions = new System.Windows.Forms.CheckBox();
            this.m_alignmentText = new System.Windows.Forms.Label();
            this.m_labelAlignment = new System.Windows.Forms.Label();
            this.m_showBorder = new System.Windows.Forms.CheckBox();
            this.m_showBackground = new System.Windows.Forms.CheckBox();
            this.separator2 = new System.Windows.Forms.Label();
            this.separator1 = new System.Windows.Forms.Label();
            this.m_showPointLabels = new System.Windows.Forms.CheckBox();
            this.m_pointLabelBorderColorpicker = new ColorPickerButton();
            this.m_pointLabelBackgroundColorpicker = new ColorPickerButton();
            this.m_fontPicker = new FontPicker();
            this.m_alignmentControl = new AlignmentSelector();
            this.SuspendLayout();
            //
            // separator3
            //
            this.separator3.BackColor = System.Drawing.SystemColors.ControlDark;
            this.separator3.Location = new System.Drawing.Point(2, 183);
            this.separator3.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this.separator3.Name = "label2";
            this.separator3.Size = new System.Drawing.Size(266, 1);
            this.separator3.TabIndex = 21;
            //
            // m_pointLabelText
            //
            this.m_pointLabelText.AutoSize = true;
            this.m_pointLabelText.BackColor = System.Drawing.Color.Transparent;
            this.m_pointLabelText.Location = new System.Drawing.Point(5, 38);
            this.m_pointLabelText.Name = "m_commandsColor";
            this.m_pointLabelText.Size = new System.Drawing.Size(84, 13);
            this.m_pointLabelText.TabIndex = 17;
            //
            // separator4
            //
            this.separator4.BackColor = System.Drawing.SystemColors.ControlDark;
            this.separator4.Location = new System.Drawing.Point(2, 125);
            this.separator4.Name = "separator4";
            this.separator4.Size = new System.Drawing.Size(266, 1);
            this.separator4.TabIndex = 18;
            //
            // m_preventCollisions
            //
            this.m_preventCollisions.AutoSize = true;
            this.m_preventCollisions.BackColor = System.Drawing.Color.Transparent;
            this.m_preventCollisions.Location = new System.Drawing.Point(12, 270);
            this.m_preventCollisions.Name = "m_preventCollisions";
            this.m_preventCollisions.Size = new System.Drawing.Size(109, 17);
            this.m_preventCollisions.TabIndex = 25;
            this.m_preventCollisions.UseVisualStyleBackColor = false;
            //
            // m_alignmentText
            //
            this.m_alignmentText.AutoSize = true;
            this.m_alignmentText.BackColor = System.Drawing.Color.Transparent;
            this.m_alignmentText.Location = new System.Drawing.Point(71, 191);
            this.m_alignmentText.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.m_alignmentText.Name = "m_alignmentText";
            this.m_alignmentText.Size = new System.Drawing.Size(52, 13);
            this.m_alignmentText.TabIndex = 23;
            //
            // m_labelAlignment
            //
            this.m_labelAlignment.AutoSize = true;
            this.m_labelAlignment.BackColor = System.Drawing.Color.Transparent;
            this.m_labelAlignment.Location = new System.Drawing.Point(12, 191);
            this.m_labelAlignment.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this.m_labelAlignment.Name = "m_labelAlignment";
            this.m_labelAlignment.Size = new System.Drawing.Size(56, 13);
            this.m_labelAlignment.TabIndex = 22;
            //
            // m_showBorder
            //
            this.m_showBorder.AutoSize = true;
            this.m_showBorder.BackColor = System.Drawing.Color.Transparent;
            this.m_showBorder.Location = new System.Drawing.Point(12, 158);
            this.m_showBorder.Name = "m_showBorder";
            this.m_showBorder.Size = new System.Drawing.Size(113, 17);
            this.m_showBorder.TabIndex = 20;
            this.m_showBorder.UseVisualStyleBackColor = false;
            //
            // m_showBackground
            //
            this.m_showBackground.AutoSize = true;
            this.m_showBackground.BackColor = System.Drawing.Color.Transparent;
            this.m_showBackground.Location = new System.Drawing.Point(12, 134);
            this.m_showBackground.Name = "m_showBackground";
            this.m_showBackground.Size = new System.Drawing.Size(140, 17);
            this.m_showBackground.TabIndex = 19;
            this.m_showBackground.UseVisualStyleBackColor = false;
            //
            // separator2
            //
            this.separator2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.separator2.Location = new System.Drawing.Point(3, 261);
            this.separator2.Name = "separator2";
            this.separator2.Size = new System.Drawing.Size(266, 1);
            this.separator2.TabIndex = 24;
            //
            // separator1
            //
            this.separator1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.separator1.Location = new System.Drawing.Point(2, 30);
            this.separator1.Name = "separator1";
            this.separator1.Size = new System.Drawing.Size(266, 1);
            this.separator1.TabIndex = 16;
            //
            // m_showPointLabels
            //
            this.m_showPointLabels.AutoSize = true;
            this.m_showPointLabels.BackColor = System.Drawing.Color.Transparent;
            this.m_showPointLabels.Location = new System.Drawing.Point(5, 7);
            this.m_showPointLabels.Name = "m_showPointLabels";
            this.m_showPointLabels.Size = new System.Drawing.Size(114, 17);
            this.m_showPointLabels.TabIndex = 15;
            this.m_showPointLabels.UseVisualStyleBackColor = false;
            //
            // m_pointLabelBorderColorpicker
            //
            this.m_pointLabelBorderColorpicker.AlwaysPaintBorderAndArrow = true;
            this.m_pointLabelBorderColorpicker.BackColor = System.Drawing.SystemColors.Control;
            this.m_pointLabelBorderColorpicker.DefaultColor = System.Drawing.Color.Empty;
            this.m_pointLabelBorderColorpicker.Enabled = false;
            this.m_pointLabelBorderColorpicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            this.m_pointLabelBorderColorpicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_pointLabelBorderColorpicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_pointLabelBorderColorpicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.m_pointLabelBorderColorpicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_pointLabelBorderColorpicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_pointLabelBorderColorpicker.Location = new System.Drawing.Point(200, 154);
            this.m_pointLabelBorderColorpicker.Name = "m_pointLabelBorderColorpicker";
            this.m_pointLabelBorderColorpicker.Palette = null;
            this.m_pointLabelBorderColorpicker.SelectedColor = System.Drawing.Color.Empty;
            this.m_pointLabelBorderColorpicker.Size = new System.Drawing.Size(60, 23);
            this.m_pointLabelBorderColorpicker.TabIndex = 28;
            this.m_pointLabelBorderColorpicker.UseVisualStyleBackColor = false;
            //
            // m_pointLabelBackgroundColorpicker
            //
            this.m_pointLabelBackgroundColorpicker.AlwaysPaintBorderAndArrow = true;
            this.m_pointLabelBackgroundColorpicker.BackColor = System.Drawing.SystemColors.Control;
            this.m_pointLabelBackgroundColorpicker.DefaultColor = System.Drawing.Color.Empty;
            this.m_pointLabelBackgroundColorpicker.Enabled = false;
            this.m_pointLabelBackgroundColorpicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
            this.m_pointLabelBackgroundColorpicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_pointLabelBackgroundColorpicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_pointLabelBackgroundColorpicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.m_pointLabelBackgroundColorpicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_pointLabelBackgroundColorpicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_pointLabelBackgroundColorpicker.Location = new System.Drawing.Point(200, 130);
            this.m_pointLabelBackgroundColorpicker.Name = "m_pointLabelBackgroundColorpicker";
            this.m_pointLabelBackgroundColorpicker.Palette = null;
            this.m_pointLabelBackgroundColorpicker.SelectedColor = System.Drawing.Color.Empty;
            this.m_pointLabelBackgroundColorpicker.Size = new System.Drawing.Size(60, 23);
            this.m_pointLabelBackgroundColorpicker.TabIndex = 27;
            this.m_pointLabelBackgroundColorpicker.UseVisualStyleBackColor = false;
            //
            // m_fontPicker
            //
            this.m_fontPicker.BackColor = System.Drawing.Color.Transparent;
            this.m_fontPicker.DisplayCompact = false;
            this.m_fontPicker.Location = new System.Drawing.Point(11, 57);
            this.m_fontPicker.Name = "m_fontPicker";
            this.m_fontPicker.ShowGradientBackground = false;
            this.m_fontPicker.Size = new System.Drawing.Size(252, 56);
            this.m_fontPicker.TabIndex = 26;
            //
            // m_alignmentControl
            //
            this.m_alignmentControl.BackColor = System.Drawing.Color.Transparent;
            this.m_alignmentControl.Location = new System.Drawing.Point(198, 189);
            this.m_alignmentControl.Name = "m_alignmentControl";
            this.m_alignmentControl.Size = new System.Drawing.Size(62, 67);
            this.m_alignmentControl.TabIndex = 29;
            this.m_alignmentControl.Text = "labelAlignSelector1";
            //
            // PointLabelsForm
            //
            this.Controls.Add(this.m_alignmentControl);
            this.Controls.Add(this.m_pointLabelBorderColorpicker);
            this.Controls.Add(this.m_pointLabelBackgroundColorpicker);
            this.Controls.Add(this.m_fontPicker);
            this.Controls.Add(this.separator3);
            this.Controls.Add(this.m_pointLabelText);
            this.Controls.Add(this.separator4);
            this.Controls.Add(this.m_preventCollisions);
            this.Controls.Add(this.m_alignmentText);
            this.Controls.Add(this.m_labelAlignment);
            this.Controls.Add(this.m_showBorder);
            this.Controls.Add(this.m_showBackground);
            this.Controls.Add(this.separator2);
            this.Controls.Add(this.separator1);
            this.Controls.Add(this.m_showPointLabels);
            this.Name = "PointLabelsForm";
            this.Size = new System.Drawing.Size(270, 295);
            this.Controls.SetChildIndex(this.m_showPointLabels, 0);
            this.Controls.SetChildIndex(this.separator1, 0);
            this.Controls.SetChildIndex(this.separator2, 0);
            this.Controls.SetChildIndex(this.m_showBackground, 0);
            this.Controls.SetChildIndex(this.m_showBorder, 0);
            this.Controls.SetChildIndex(this.m_labelAlignment, 0);
            this.Controls.SetChildIndex(this.m_alignmentText, 0);
            this.Controls.SetChildIndex(this.m_preventCollisions, 0);
            this.Controls.SetChildIndex(this.separator4, 0);
            this.Controls.SetChildIndex(this.m_pointLabelText, 0);
            this.Controls.SetChildIndex(this.separator3, 0);
            this.Controls.SetChildIndex(this.m_fontPicker, 0);
            this.Controls.SetChildIndex(this.m_pointLabelBackgroundColorpicker, 0);
            this.Controls.SetChildIndex(this.m_pointLabelBorderColorpicker, 0);
            this.Controls.SetChildIndex(this.m_alignmentControl, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
