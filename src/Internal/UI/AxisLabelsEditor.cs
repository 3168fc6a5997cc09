/*
 * A drop-down editor that shows the label font, color and rotation angle of the axis behind the
 * selected AxisScale and writes user changes back to that axis. InitializeForm must run before
 * LoadStrings or LoadState, since it creates the controls they touch. LoadState binds the object,
 * copies the axis values into the controls, and only then attaches the change handlers. Any change
 * re-reads all three controls and passes them to ApplyAxisSettings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// Axis labels UI assistant.
	/// </summary>
	internal class AxisLabelsEditor : DropDownMenuForm
	{
		System.ComponentModel.IContainer components = null;
		System.Windows.Forms.Label m_fontAlignmentLabel;
		DravoTec.WinForms.Internal.UI.TextOrientationButton m_fontAlignmentButton;
		DravoTec.WinForms.Internal.UI.FontPicker m_labelsFontPicker;
#region Construction
    public AxisLabelsEditor()
		{
		}
    #endregion
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
			this.m_fontAlignmentLabel = new System.Windows.Forms.Label();
			this.m_fontAlignmentButton = new DravoTec.WinForms.Internal.UI.TextOrientationButton();
			this.m_labelsFontPicker = new DravoTec.WinForms.Internal.UI.FontPicker();
			this.SuspendLayout();
			// 
			// label3
			// 
			this.m_fontAlignmentLabel.AutoSize = true;
			this.m_fontAlignmentLabel.Location = new System.Drawing.Point(9, 107);
			this.m_fontAlignmentLabel.Name = "label3";
			this.m_fontAlignmentLabel.Size = new System.Drawing.Size(50, 13);
			this.m_fontAlignmentLabel.TabIndex = 8;
			// 
			// m_fontAlignmentButton
			// 
			this.m_fontAlignmentButton.BackColor = System.Drawing.SystemColors.Control;
			this.m_fontAlignmentButton.ButtonImage = null;
			this.m_fontAlignmentButton.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
			this.m_fontAlignmentButton.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_fontAlignmentButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_fontAlignmentButton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_fontAlignmentButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_fontAlignmentButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_fontAlignmentButton.ItemsPerRow = 2;
			this.m_fontAlignmentButton.Location = new System.Drawing.Point(56, 102);
			this.m_fontAlignmentButton.Name = "m_fontAlignmentButton";
			this.m_fontAlignmentButton.RespectImageSize = true;
			this.m_fontAlignmentButton.SelectedIndex = -1;
			this.m_fontAlignmentButton.SelectedValue = null;
			this.m_fontAlignmentButton.Size = new System.Drawing.Size(35, 23);
			this.m_fontAlignmentButton.TabIndex = 17;
			this.m_fontAlignmentButton.UseVisualStyleBackColor = true;
			// 
			// m_labelsFontPicker
			// 
			this.m_labelsFontPicker.BackColor = System.Drawing.Color.Transparent;
			this.m_labelsFontPicker.DisplayCompact = true;
			this.m_labelsFontPicker.Location = new System.Drawing.Point(9, 13);
			this.m_labelsFontPicker.Name = "m_labelsFontPicker";
			this.m_labelsFontPicker.ShowGradientBackground = false;
			this.m_labelsFontPicker.Size = new System.Drawing.Size(192, 80);
			this.m_labelsFontPicker.TabIndex = 18;
			// 
			// AxisLabels
			// 
			this.Controls.Add(this.m_labelsFontPicker);
			this.Controls.Add(this.m_fontAlignmentButton);
			this.Controls.Add(this.m_fontAlignmentLabel);
			this.Name = "AxisLabels";
			this.Size = new System.Drawing.Size(204, 231);
			this.Controls.SetChildIndex(this.m_fontAlignmentLabel, 0);
			this.Controls.SetChildIndex(this.m_fontAlignmentButton, 0);
			this.Controls.SetChildIndex(this.m_labelsFontPicker, 0);
			this.ResumeLayout(false);
			this.PerformLayout();
    }

    #endregion
    override public void InitializeForm()
    {
      InitializeComponent();
    }

    #region Axis alignment UI
    /// <summary>
    /// Assumes SelectedObject is an AxisScale; the cast throws InvalidCastException for any other
    /// object.
    /// </summary>
    private Axis CurrentlyBoundAxis
    {
      get
      {
        return ((AxisScale)SelectedObject).Axis;
      }
    }

    private void RefreshAxisAlignmentUI()
    {
      Font dummy = this.CurrentlyBoundAxis.Font;
      // The font picker stays visible but is disabled when the chart does not allow font changes.
      m_labelsFontPicker.Enabled = this.Chart.CanChange(AllowChanges.Fonts);
      m_labelsFontPicker.SelectedFont = this.CurrentlyBoundAxis.Font;
      m_labelsFontPicker.SelectedColor = this.CurrentlyBoundAxis.TextColor;
      m_fontAlignmentButton.SelectedValue = CurrentlyBoundAxis.LabelAngle;
    }
    #endregion
		override protected void LoadStrings(IAmbient ambient)
		{
			m_fontAlignmentLabel.Text = ((IStringAmbient)ambient).GetStringFromTable("Rotation");
		}

    #region Axis alignment UI modification
    /// <summary>
    /// Each property is assigned only when it differs from the axis's current value, so a change to
    /// one control does not re-set the other two.
    /// </summary>
    internal static void ApplyAxisSettings(Axis axis, Font font, Color color, 
    short alignment)
    {
      if (!font.Equals(axis.Font))
      {
        axis.Font = font;
      }

      if (axis.TextColor != color)
      {
        axis.TextColor = color;
      }

      if (axis.LabelAngle != alignment)
      {
        axis.LabelAngle = alignment;
      }
    }
    #endregion
    #region Service methods
    public override void LoadState(object state)
    {
      base.LoadState(state);
      RefreshAxisAlignmentUI();
      // Handlers are attached after the refresh, so filling the controls from the axis does not
      // immediately write those same values back.
      SubscribeEvents();
    }
    
    protected void SubscribeEvents()
    {
      m_labelsFontPicker.SelectedColorChanged += new EventHandler(AxisLabelsChanged);
      m_labelsFontPicker.SelectedFontChanged += new EventHandler(AxisLabelsChanged);
      m_fontAlignmentButton.SelectedValueChanged += new EventHandler(AxisLabelsChanged);
    }

    protected void UnsubscribeEvents()
    {
      m_labelsFontPicker.SelectedColorChanged -= new EventHandler(AxisLabelsChanged);
      m_labelsFontPicker.SelectedFontChanged -= new EventHandler(AxisLabelsChanged);
      m_fontAlignmentButton.SelectedValueChanged -= new EventHandler(AxisLabelsChanged);
    }
    #endregion
    #region Layout
    override public System.Drawing.Size DefaultSize
    {
      get
      {
        return new System.Drawing.Size(204, 231);
      }
    }
    #endregion
    #region Control event handlers
    /// <summary>
    /// All three values are applied together, whichever control raised the event.
    /// </summary>
    private void AxisLabelsChanged(object sender, System.EventArgs e)
    {
      short angle;

      // With no selection, as after the designer's SelectedIndex of -1, the axis keeps its current
      // angle. The cast below unboxes, so it needs a boxed short.
      if (m_fontAlignmentButton.SelectedValue != null)
      {
        angle = (short)m_fontAlignmentButton.SelectedValue;
      }
      else
      {
        angle = CurrentlyBoundAxis.LabelAngle;
      }

      ApplyAxisSettings(CurrentlyBoundAxis, m_labelsFontPicker.SelectedFont,
        m_labelsFontPicker.SelectedColor, angle);
    }
    #endregion    
		/// <summary>
		/// Disposes the designer container before letting the base form release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
				if (components != null) 
				{
					components.Dispose();
				}
      }
			
			base.Dispose( disposing );
    }
	}
}
