/*
 * A drop-down options panel that edits either an axis section (a from/to range) or a custom grid
 * line (a single value), each set either to fixed numbers or to calculations tied to a chart
 * series. LoadState fills the controls from the edited object through UpdateOptions. After that,
 * every control change runs options_changed, which syncs the enabled state of the controls and
 * writes the inputs straight back to the object through ApplyFromInputs. Event handlers are
 * detached while the code itself changes control values, so that those changes do not loop back
 * into the object.
 */
using System;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// Summary description for SectionGridLineDataOptionForm.
	/// </summary>
	internal class SectionGridLineDataOptionForm : DropDownMenuForm
	{
		/// <summary>
		/// Creates a new instance of the SectionGridLineDataOptionForm class.
		/// </summary>
		public SectionGridLineDataOptionForm()
		{
		}

		#region Code

		/// <summary>
		/// Resolves the object being edited from Value. An AxisSection or CustomGridLine is
		/// returned as is, an IHitTestElement yields its Context, and anything else yields null.
		/// </summary>
		object AdornmentValue
		{
			get
			{
				if (this.Value is AxisSection || this.Value is CustomGridLine)
					return this.Value;

				IHitTestElement el = this.Value as IHitTestElement;

				if (el != null)
					return el.Context;
				else
					return null;
			}
		}

		/// <summary>
		/// Each caption is looked up by key, so the ambient must also implement IStringAmbient or
		/// the cast throws. Only the Series label gets a trailing colon.
		/// </summary>
		protected override void LoadStrings(IAmbient TheAmbient)
		{
			m_fromLabel.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("From");
			m_toLabel.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("To");
			label3.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("Series") + ":";
			label4.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("From");
			label5.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("To");
			m_seriesLinkRadio.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("SeriesDependent");
			m_useValueRadio.Text = ((IStringAmbient)TheAmbient).GetStringFromTable("Fixed");
		}

		/// <summary>
		/// Shows the "to" controls only for axis sections, refills both dropdowns, and then shows
		/// either the series-linked settings or the fixed numbers, depending on the object's
		/// current calculations.
		/// </summary>
		void UpdateOptions()
		{
			bool useSeriesLink;

			bool isAxisSection = AdornmentValue is AxisSection;
			this.m_toIntervalValueTextBox.Visible = isAxisSection;
			this.m_toIntervalCalculationDropdown.Visible = isAxisSection;
			this.m_toLabel.Visible = isAxisSection;
			this.label5.Visible = isAxisSection;

			if (isAxisSection)
			{
				// Add the description for the custom grid line and axis section.
				this.SetCalculationList(typeof(AxisSectionCalculation));
				this.SetSeriesComboBox(this.Chart);
				AxisSection sec = AdornmentValue as AxisSection;

				// An axis section counts as series-linked only when both ends have a calculation
				// other than None. If just one end is None, the fixed-value mode is shown.
				useSeriesLink = (sec.From.Calculation != AxisSectionCalculation.None) && (sec.To.Calculation != AxisSectionCalculation.None);
				m_fromIntervalCalculationDropdown.Enabled = m_toIntervalCalculationDropdown.Enabled = useSeriesLink;
				m_seriesDropdown.Enabled = useSeriesLink;
				m_seriesLinkRadio.Checked = useSeriesLink;
				m_fromIntervalValueTextBox.Enabled = m_toIntervalValueTextBox.Enabled = !useSeriesLink;
				m_useValueRadio.Checked = !useSeriesLink;
				m_fromIntervalCalculationDropdown.SelectedIndex = 0;
				m_toIntervalCalculationDropdown.SelectedIndex = 0;
				if (m_seriesDropdown.Items.Count > 0)
					m_seriesDropdown.SelectedIndex = 0;

				// Set the control values.
				if (useSeriesLink)
				{
					m_seriesDropdown.SelectedIndex = this.GetSeriesIndex(Chart, sec.Series);
					// Subtracting 1 matches SetCalculationList, which leaves out the first enum
					// value. For example, a calculation whose integer value is 3 selects dropdown
					// index 2.
					m_fromIntervalCalculationDropdown.SelectedIndex = (int)sec.From.Calculation - 1;
					m_toIntervalCalculationDropdown.SelectedIndex = (int)sec.To.Calculation - 1;
				}
				else
				{
					m_fromIntervalValueTextBox.Text = sec.FromNumeric.ToString();
					m_toIntervalValueTextBox.Text = sec.ToNumeric.ToString();
				}
			}
			else
			{
				this.SetCalculationList(typeof(CustomGridLineCalculation));
				this.SetSeriesComboBox(this.Chart);
				m_fromIntervalCalculationDropdown.SelectedIndex = 0;
				if (m_seriesDropdown.Items.Count > 0)
					m_seriesDropdown.SelectedIndex = 0;
				// Set the control values.
				CustomGridLine gridLn = AdornmentValue as CustomGridLine;
				// A grid line has a single Value, so only the "from" calculation dropdown and text
				// box are used.
				useSeriesLink = gridLn.Value.Calculation != CustomGridLineCalculation.None;
				m_fromIntervalCalculationDropdown.Enabled = useSeriesLink;
				m_seriesDropdown.Enabled = useSeriesLink;
				m_seriesLinkRadio.Checked = useSeriesLink;
				m_fromIntervalValueTextBox.Enabled = !useSeriesLink;
				m_useValueRadio.Checked = !useSeriesLink;

				if (useSeriesLink)
				{
					m_seriesDropdown.SelectedIndex = this.GetSeriesIndex(Chart, gridLn.Series);
					m_fromIntervalCalculationDropdown.SelectedIndex = (int)gridLn.Value.Calculation - 1;
				}
				else
					m_fromIntervalValueTextBox.Text = gridLn.NumericValue.ToString();
			}
		}

		/// <summary>
		/// A null reference maps to -1, meaning no series entry. For a bound series, the first
		/// series whose X or Y binding equals the DataField wins. Otherwise the stored SeriesIndex
		/// is returned unchecked.
		/// </summary>
		int GetSeriesIndex(Chart chart, SeriesReference seriesReference)
		{
			if (seriesReference == null)
				return -1; // chart Axis

			if (seriesReference.DataField != null)
			{
				// Bound series
				foreach (SeriesAttributes series in chart.Series)
				{
					if (series.Bindings.X == seriesReference.DataField || series.Bindings.Y == seriesReference.DataField)
						return chart.Series.IndexOf(series);
				}
			}

			return seriesReference.SeriesIndex;
		}

		/// <summary>
		/// Rebuilds the series list in chart order, so a dropdown index equals the position in
		/// chart.Series.
		/// </summary>
		void SetSeriesComboBox(Chart chart)
		{
			this.m_seriesDropdown.Items.Clear();
			foreach (SeriesAttributes series in chart.Series)
			{
				string formatted = series.ToString();

				this.m_seriesDropdown.Items.Add(formatted);
			}

			// Set to default value.
			if (m_seriesDropdown.Items.Count > 0)
				m_seriesDropdown.SelectedIndex = 0;
		}

		/// <summary>
		/// Adds enum names to the calculation dropdowns. The "to" dropdown is filled only for
		/// AxisSectionCalculation. Non-enum types are ignored.
		/// </summary>
		void SetCalculationList(Type enumType)
		{
			// Add the description for the custom grid line and axis section.
			if (enumType.IsEnum)
			{
				Array arrayEnums = Enum.GetValues(enumType);

				// Starts at 1 to leave out the first value in GetValues order, which sorts by
				// underlying value. The -1 offset in UpdateOptions depends on this.
				for (int i = 1; i < arrayEnums.Length; i++)
				{
					this.m_fromIntervalCalculationDropdown.Items.Add(arrayEnums.GetValue(i).ToString());
					if (enumType == typeof(AxisSectionCalculation))
						this.m_toIntervalCalculationDropdown.Items.Add(arrayEnums.GetValue(i).ToString());
				}

				this.m_fromIntervalCalculationDropdown.SelectedIndex = 0; 
				if (enumType == typeof(AxisSectionCalculation)) 
					this.m_toIntervalCalculationDropdown.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// A DockableBarElement is first replaced by its command context. For an axis section the
		/// pair is ordered so that From gets the smaller value: val 5 and val2 2 give From 2 and To
		/// 5. For a grid line val2 is ignored.
		/// </summary>
		static void AdornmentSetValues(object adnmt, double val, double val2, bool isAxisSection)
		{
			if (adnmt is DockableBarElement)
				adnmt = ((DockableBarElement)adnmt).GetCommandContext();
			
			if (isAxisSection)
			{
				AxisSection axisSec = (AxisSection)adnmt;
				axisSec.From = val > val2 ? val2 : val;
				axisSec.To = val2 < val ? val : val2;
			}
			else
			{
				CustomGridLine gridLn = (CustomGridLine)adnmt;
				gridLn.Value = val;
			}
		}

		/// <summary>
		/// useValueLink false means the series link radio is checked: the dropdown texts are parsed
		/// as calculation names and the series index is stored. Otherwise the text boxes are parsed
		/// as doubles.
		/// </summary>
		internal static void ApplyFromInputs(object AdornmentValue, Chart chart, bool useValueLink, string fromVal, string toVal, int seriesIndex, string fromCalcVal, string toCalcVal, bool isAxisSection)
		{
			if (useValueLink == false)
			{
				if (isAxisSection)
				{
					AxisSection axisSec = (AxisSection)AdornmentValue;

					// A seriesIndex of -1, meaning the dropdown has no selection, leaves the
					// stored series index unchanged.
					if (seriesIndex >= 0)
						axisSec.Series.SeriesIndex = seriesIndex;
					// Enum.Parse throws if the text is not a member name, for example when a
					// dropdown has no selection.
					AxisSectionCalculation fromIntervalCalculation = (AxisSectionCalculation)Enum.Parse(typeof(AxisSectionCalculation), fromCalcVal);
					AxisSectionCalculation toIntervalCalculation = (AxisSectionCalculation)Enum.Parse(typeof(AxisSectionCalculation), toCalcVal);

					axisSec.From = fromIntervalCalculation;
					axisSec.To = toIntervalCalculation;
				}
				else
				{
					CustomGridLine gridLn = (CustomGridLine)AdornmentValue;
					CustomGridLineCalculation gridLnCalc = (CustomGridLineCalculation)Enum.Parse(typeof(CustomGridLineCalculation), fromCalcVal);

					gridLn.Value = gridLnCalc;

					if (seriesIndex >= 0)
						gridLn.Series.SeriesIndex = seriesIndex;
				}
			}
			else
			{
				double val1;
				double val2;
				
				// AxisSection -> [double min], [double max]
				// GridLine -> [double val]
				if (isAxisSection)
				{
					// Both bounds must parse, or the section is left unchanged. This can happen
					// while the user is midway through typing a number. Parsing uses the current
					// thread culture.
					if ( double.TryParse(fromVal, out val1) && double.TryParse(toVal, out val2) )
						AdornmentSetValues(AdornmentValue, val1, val2, true);
				}
				else if (double.TryParse(fromVal, out val1))
					AdornmentSetValues(AdornmentValue, val1, double.NaN, false);
			}
		}
		#endregion

		#region Event Handlers Attachment
		/// <summary>
		/// Routes every input control to options_changed, so each edit is applied to the object
		/// right away.
		/// </summary>
		void AttachEvents()
		{
			this.m_useValueRadio.CheckedChanged += new System.EventHandler(this.options_changed);
			this.m_seriesLinkRadio.CheckedChanged += new System.EventHandler(this.options_changed);
			this.m_fromIntervalValueTextBox.TextChanged += new System.EventHandler(this.options_changed);
			this.m_toIntervalValueTextBox.TextChanged += new System.EventHandler(this.options_changed);
			this.m_fromIntervalCalculationDropdown.SelectedIndexChanged += new System.EventHandler(this.options_changed);
			this.m_toIntervalCalculationDropdown.SelectedIndexChanged += new System.EventHandler(this.options_changed);
			this.m_seriesDropdown.SelectedIndexChanged += new System.EventHandler(this.options_changed);
		}

		/// <summary>
		/// Must remove exactly the handlers added by AttachEvents. Calls are paired around every
		/// programmatic update of the controls.
		/// </summary>
		void DetachEvents()
		{
			this.m_useValueRadio.CheckedChanged -= new System.EventHandler(this.options_changed);
			this.m_seriesLinkRadio.CheckedChanged -= new System.EventHandler(this.options_changed);
			this.m_fromIntervalValueTextBox.TextChanged -= new System.EventHandler(this.options_changed);
			this.m_toIntervalValueTextBox.TextChanged -= new System.EventHandler(this.options_changed);
			this.m_fromIntervalCalculationDropdown.SelectedIndexChanged -= new System.EventHandler(this.options_changed);
			this.m_toIntervalCalculationDropdown.SelectedIndexChanged -= new System.EventHandler(this.options_changed);
			this.m_seriesDropdown.SelectedIndexChanged -= new System.EventHandler(this.options_changed);
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// Keeps the two radios mutually exclusive and enables only the inputs of the chosen mode.
		/// The "to" controls are also toggled for grid lines, where they are hidden.
		/// </summary>
		void use_checkedChanged(bool seriesLinkSelected)
		{
			this.m_seriesLinkRadio.Checked = seriesLinkSelected;
			this.m_useValueRadio.Checked = !seriesLinkSelected;

			this.m_toIntervalValueTextBox.Enabled = !seriesLinkSelected;
			this.m_fromIntervalValueTextBox.Enabled = !seriesLinkSelected;
			
			this.m_fromIntervalCalculationDropdown.Enabled = seriesLinkSelected;
			this.m_toIntervalCalculationDropdown.Enabled = seriesLinkSelected;
			this.m_seriesDropdown.Enabled = seriesLinkSelected;
		}

		void options_changed(object sender, System.EventArgs e)
		{
			// Detaching is needed because use_checkedChanged sets Checked and would otherwise
			// raise this handler again recursively.
			DetachEvents();

			bool isChecked = m_seriesLinkRadio.Checked;
			this.use_checkedChanged(isChecked);

			bool isAxisSection = (AdornmentValue is AxisSection);

			// The radio state is passed inverted, so useValueLink is true when fixed values are
			// chosen.
			SectionGridLineDataOptionForm.ApplyFromInputs(AdornmentValue, Chart, !isChecked, m_fromIntervalValueTextBox.Text, m_toIntervalValueTextBox.Text, m_seriesDropdown.SelectedIndex, m_fromIntervalCalculationDropdown.Text, m_toIntervalCalculationDropdown.Text, isAxisSection);

			AttachEvents();
		}

		// This only checks for double values.
		void m_fromIntervalValueTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Shared by both value text boxes. Digits and control keys always pass. Once the text
			// contains a decimal or group separator, any further decimal or group separator is
			// dropped by setting KeyChar to '\0'. A second negative sign is dropped the same way.
			// All separators come from Chart.Culture.
			TextBox txtBox = sender as TextBox;
			char charKey = e.KeyChar;
			string str = charKey.ToString();

			// Equivalent to an OR of the two Contains checks.
			bool bContains = txtBox.Text.Contains(this.Chart.Culture.NumberFormat.CurrencyDecimalSeparator) ? true : txtBox.Text.Contains(this.Chart.Culture.NumberFormat.CurrencyGroupSeparator);
			bool bContainsNegative = txtBox.Text.Contains(this.Chart.Culture.NumberFormat.NegativeSign);

			if (char.IsNumber(e.KeyChar) || char.IsControl(e.KeyChar))
				return;

			if (bContains && str == this.Chart.Culture.NumberFormat.CurrencyGroupSeparator)
				e.KeyChar = '\0';
			else if (bContains && str == this.Chart.Culture.NumberFormat.CurrencyDecimalSeparator)
				e.KeyChar = '\0';
			else if (bContainsNegative && str == this.Chart.Culture.NumberFormat.NegativeSign)
				e.KeyChar = '\0';
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Events are detached while the base class stores the state and the controls are filled,
		/// so that loading does not write the values back into the object.
		/// </summary>
		public override void LoadState(object AdornmentValue)
		{
			DetachEvents();
			base.LoadState(AdornmentValue);

			UpdateOptions();

			AttachEvents();
		}

		public override System.Drawing.Size DefaultSize
		{
			// Fixed size of 210 by 208 pixels for the drop-down.
			get { return new System.Drawing.Size(210, 208); }
		}

		/// <summary>
		/// Builds the child controls. It must run before LoadStrings or LoadState touch them.
		/// </summary>
		public override void InitializeForm()
		{
			InitializeComponent();
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only on explicit disposal, then always lets the base
			// class clean up.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SectionGridLineDataOptionForm));
			this.m_useValueRadio = new System.Windows.Forms.RadioButton();
			this.m_fromLabel = new System.Windows.Forms.Label();
			this.m_toLabel = new System.Windows.Forms.Label();
			this.m_seriesLinkRadio = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.m_seriesDropdown = new System.Windows.Forms.ComboBox();
			this.m_fromIntervalCalculationDropdown = new System.Windows.Forms.ComboBox();
			this.m_toIntervalCalculationDropdown = new System.Windows.Forms.ComboBox();
			this.m_fromIntervalValueTextBox = new System.Windows.Forms.TextBox();
			this.m_toIntervalValueTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_useValueRadio
			// 
			resources.ApplyResources(this.m_useValueRadio, "m_useValueRadio");
			this.m_useValueRadio.Name = "m_useValueRadio";
			this.m_useValueRadio.TabStop = true;
			this.m_useValueRadio.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.m_fromLabel, "label1");
			this.m_fromLabel.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.m_toLabel, "label2");
			this.m_toLabel.Name = "label2";
			// 
			// m_seriesLinkRadio
			// 
			resources.ApplyResources(this.m_seriesLinkRadio, "m_seriesLinkRadio");
			this.m_seriesLinkRadio.Name = "m_seriesLinkRadio";
			this.m_seriesLinkRadio.TabStop = true;
			this.m_seriesLinkRadio.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// m_seriesDropdown
			// 
			this.m_seriesDropdown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_seriesDropdown.FormattingEnabled = true;
			resources.ApplyResources(this.m_seriesDropdown, "m_seriesDropdown");
			this.m_seriesDropdown.Name = "m_seriesDropdown";
			// 
			// m_fromIntervalCalculationDropdown
			// 
			this.m_fromIntervalCalculationDropdown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_fromIntervalCalculationDropdown.FormattingEnabled = true;
			resources.ApplyResources(this.m_fromIntervalCalculationDropdown, "m_fromCalculationDropdown");
			this.m_fromIntervalCalculationDropdown.Name = "m_fromCalculationDropdown";
			// 
			// m_toIntervalCalculationDropdown
			// 
			this.m_toIntervalCalculationDropdown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_toIntervalCalculationDropdown.FormattingEnabled = true;
			resources.ApplyResources(this.m_toIntervalCalculationDropdown, "m_toCalculationDropdown");
			this.m_toIntervalCalculationDropdown.Name = "m_toCalculationDropdown";
			// 
			// m_fromIntervalValueTextBox
			// 
			resources.ApplyResources(this.m_fromIntervalValueTextBox, "m_fromValueTextBox");
			this.m_fromIntervalValueTextBox.Name = "m_fromValueTextBox";
			this.m_fromIntervalValueTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_fromIntervalValueTextBox_KeyPress);
			// 
			// m_toIntervalValueTextBox
			// 
			resources.ApplyResources(this.m_toIntervalValueTextBox, "m_toValueTextBox");
			this.m_toIntervalValueTextBox.Name = "m_toValueTextBox";
			this.m_toIntervalValueTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_fromIntervalValueTextBox_KeyPress);
			// 
			// SectionGridLineDataOptionForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.m_toIntervalValueTextBox);
			this.Controls.Add(this.m_fromIntervalValueTextBox);
			this.Controls.Add(this.m_toIntervalCalculationDropdown);
			this.Controls.Add(this.m_fromIntervalCalculationDropdown);
			this.Controls.Add(this.m_seriesDropdown);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_seriesLinkRadio);
			this.Controls.Add(this.m_toLabel);
			this.Controls.Add(this.m_fromLabel);
			this.Controls.Add(this.m_useValueRadio);
			this.Name = "SectionGridLineDataOption";
			this.Controls.SetChildIndex(this.m_useValueRadio, 0);
			this.Controls.SetChildIndex(this.m_fromLabel, 0);
			this.Controls.SetChildIndex(this.m_toLabel, 0);
			this.Controls.SetChildIndex(this.m_seriesLinkRadio, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.label4, 0);
			this.Controls.SetChildIndex(this.label5, 0);
			this.Controls.SetChildIndex(this.m_seriesDropdown, 0);
			this.Controls.SetChildIndex(this.m_fromIntervalCalculationDropdown, 0);
			this.Controls.SetChildIndex(this.m_toIntervalCalculationDropdown, 0);
			this.Controls.SetChildIndex(this.m_fromIntervalValueTextBox, 0);
			this.Controls.SetChildIndex(this.m_toIntervalValueTextBox, 0);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		// Misc variables
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// The "to" text box, "to" dropdown, m_toLabel and label5 are visible only for axis
		/// sections.
		/// </summary>
		private System.Windows.Forms.RadioButton m_useValueRadio;
		private System.Windows.Forms.Label m_fromLabel;
		private System.Windows.Forms.Label m_toLabel;
		private System.Windows.Forms.RadioButton m_seriesLinkRadio;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox m_seriesDropdown;
		private System.Windows.Forms.ComboBox m_fromIntervalCalculationDropdown;
		private System.Windows.Forms.ComboBox m_toIntervalCalculationDropdown;
		private System.Windows.Forms.TextBox m_fromIntervalValueTextBox;
		private System.Windows.Forms.TextBox m_toIntervalValueTextBox;
		#endregion
	}
}
