/*
 * Edits one chart data field from a series field menu entry: its display name, aggregation method,
 * usage, related field, and a copy command. LoadState finds the menu item and its source field,
 * fills every control with handlers detached, then attaches them again. Each handler writes one
 * change back to the field or to its extended chart settings. Usage and related-field changes
 * remove and rebind the affected series. Copy adds a unique duplicate to the chart's data fields,
 * binds it, and inserts a matching menu item.
 */
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;
namespace DravoTec.WinForms.Internal.UI
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using SysaVo.WinForms.Data;
	using SysaVo.WinForms.Data.Internal;
	using SysaVo.WinForms.Internal.UI;

	internal partial class YAxisFieldsForm : DropDownMenuForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel m_panelDisplayName;
		private System.Windows.Forms.Label m_labelDisplayName;
		private System.Windows.Forms.Panel m_panelAggregationMethod;
		private System.Windows.Forms.Label m_labelAggregationMethod;
		private SysaVo.WinForms.Internal.UI.DropDownImageButton m_dropDownAggregationMethod;
		private System.Windows.Forms.Panel m_panelUsage;
		private System.Windows.Forms.Label m_labelUsage;
		private SysaVo.WinForms.Internal.UI.DropDownImageButton m_dropDownUsage;
		private System.Windows.Forms.Panel m_panelRelatedField;
		private System.Windows.Forms.Label m_labelRelatedField;
		private SysaVo.WinForms.Internal.UI.DropDownImageButton m_dropDownRelatedField;
		private System.Windows.Forms.Panel m_panelCopy;
		private System.Windows.Forms.Button m_buttonCopy;
		private System.Windows.Forms.TextBox m_textBoxDisplayName;
		/// <summary>
		/// Field being edited; set in LoadState before AttachEvents, and read by every handler and
		/// fill method.
		/// </summary>
		private SysaVo.WinForms.Data.DataField m_dataField;

		/// <summary>
		/// Controls are created in InitializeForm rather than here, so the control fields stay null
		/// until that override runs.
		/// </summary>
		public YAxisFieldsForm()
		{
		}

		public override void InitializeForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// LoadState pairs this with DetachEvents, so calling LoadState again never subscribes a
		/// handler twice.
		/// </summary>
		private void AttachEvents()
		{
			m_buttonCopy.Click += new EventHandler(OnCopyClick);
			m_textBoxDisplayName.TextChanged += new EventHandler(OnDisplayNameChanged);
			m_dropDownUsage.SelectedValueChanged += new EventHandler(OnUsageChanged);
			m_dropDownRelatedField.SelectedValueChanged += new EventHandler(OnRelatedFieldChanged);
			m_dropDownAggregationMethod.SelectedValueChanged += new EventHandler(OnAggregationMethodChanged);
		}

		/// <summary>
		/// Removing a new EventHandler instance works because delegates compare equal by target and
		/// method.
		/// </summary>
		private void DetachEvents()
		{
			m_buttonCopy.Click -= new EventHandler(OnCopyClick);
			m_textBoxDisplayName.TextChanged -= new EventHandler(OnDisplayNameChanged);
			m_dropDownUsage.SelectedValueChanged -= new EventHandler(OnUsageChanged);
			m_dropDownRelatedField.SelectedValueChanged -= new EventHandler(OnRelatedFieldChanged);
			m_dropDownAggregationMethod.SelectedValueChanged -= new EventHandler(OnAggregationMethodChanged);
		}

		/// <summary>
		/// Places the new item just before the first item marked AfterSeparator, or at the end if
		/// there is none; e.g. [A, B, C*] becomes [A, B, new, C*]. The index passed is
		/// DataFields.Count - 1, which is the copy's position only because OnCopyClick adds it
		/// before calling here.
		/// </summary>
		private void InsertFieldMenuItem(SysaVo.WinForms.Data.DataField field)
		{
			List<SysaVo.WinForms.Internal.IContextMenuItem> menuItems;
			SysaVo.WinForms.Internal.IContextMenuItem item;
			int index;

			menuItems = m_fieldItem.GetContainer().MenuItems;
			item = new SeriesFieldItem(field, m_fieldItem.GetChart().DataSourceSettings.DataFields.Count - 1, m_fieldItem.GetPaintHolder());
			item.Menu = m_fieldItem.GetContainer();
			// There is no loop condition; each pass ends either at the list end or at the first
			// separated item, both of which break.
			for (index = 0; ; index++)
			{
				if (index >= menuItems.Count)
				{
					menuItems.Add(item);
					break;
				}

				if (menuItems[index].AfterSeparator)
				{
					menuItems.Insert(index, item);
					break;
				}
			}

			// Items after the insertion point have moved, so locations are recomputed.
			m_fieldItem.GetContainer().RecalcItemLocation();
		}

		/// <summary>
		/// Lists the container's other visible fields and preselects the one whose ID equals
		/// RelatedFieldId; with no match the selection stays null.
		/// </summary>
		private void FillRelatedFields()
		{
			System.Collections.Generic.IEnumerator<SysaVo.WinForms.Data.DataField> enumerator;
			SysaVo.WinForms.Data.DataField field;
			ExtendedDataFieldChartSettings settings;
			IDataFieldContainer container;

			m_dropDownRelatedField.Items.Clear();
			m_dropDownRelatedField.SelectedValue = null;

			settings = DataFieldChartExtensions.GetChartExtendedSettings(m_dataField);

			// Reads the usage panel's visibility as left by FillUsages, so LoadFieldValues must
			// run FillUsages first. Only the FromValue usage needs a related field.
			m_panelRelatedField.Visible = m_panelUsage.Visible && settings.Usage == DataFieldUsage.FromValue;
			if (!m_panelRelatedField.Visible)
				return;

			container = ((IDataFieldEx) m_dataField).Container;
			enumerator = container.DataFields.GetEnumerator();

			try
			{
				while (enumerator.MoveNext())
				{
					field = enumerator.Current;

					// A field is never offered as its own related field.
					if (field.Equals(m_dataField))
						continue;

					if (!field.Visible)
						continue;

					m_dropDownRelatedField.Items.Add(new DropDownButtonOption
						{
							Value = field,
							Text = field.DisplayName
						});

					if (field.ID.Equals(settings.RelatedFieldId))
						m_dropDownRelatedField.SelectedValue = field;
				}
			}
			finally
			{
				if (enumerator != null)
					enumerator.Dispose();
			}
		}

		/// <summary>
		/// When the current gallery lacks the UseIniValues flag, the usage panel is hidden and
		/// nothing is listed; otherwise it offers YValue and FromValue, labelled with their enum
		/// names.
		/// </summary>
		private void FillUsages()
		{
			ExtendedDataFieldChartSettings settings;
			DataFieldUsage[] usages;
			IGalleryType galleryType;
			GalleryProp galleryProperties;

			m_dropDownUsage.Items.Clear();
			m_dropDownUsage.SelectedValue = null;

			galleryType = (IGalleryType) m_fieldItem.GetChart().GalleryAttributes;
			galleryProperties = galleryType.GetProperties((int) m_fieldItem.GetChart().Gallery);

			if ((galleryProperties & GalleryProp.UseIniValues) == 0)
			{
				m_panelUsage.Visible = false;
				return;
			}

			settings = DataFieldChartExtensions.GetChartExtendedSettings(m_dataField);
			usages = new DataFieldUsage[2] { DataFieldUsage.YValue, DataFieldUsage.FromValue };

			foreach (DataFieldUsage usage in usages)
			{
				m_dropDownUsage.Items.Add(new DropDownButtonOption
				{
					Value = usage,
					Text = usage.ToString()
				});

				if (usage.Equals(settings.Usage))
					m_dropDownUsage.SelectedValue = usage;
			}
		}

		/// <summary>
		/// Null entries are skipped. The current method is matched by Key rather than by reference,
		/// and with no break the last match wins.
		/// </summary>
		private void FillAggregationMethods()
		{
			IEnumerator<SysaVo.WinForms.Data.DataField.IAggregationMethod> enumerator;
			SysaVo.WinForms.Data.DataField.IAggregationMethod method;

			m_dropDownAggregationMethod.Items.Clear();
			m_dropDownAggregationMethod.SelectedValue = null;

			enumerator = m_dataField.AggregationMethodList.GetEnumerator();

			try
			{
				while (enumerator.MoveNext())
				{
					method = enumerator.Current;

					if (method == null)
						continue;

					m_dropDownAggregationMethod.Items.Add(new DropDownButtonOption
					{
						Value = method,
						Text = method.DisplayName
					});

					if (!method.Key.Equals(m_dataField.AggregationMethod.Key))
						continue;

					m_dropDownAggregationMethod.SelectedValue = method;
				}
			}
			finally
			{
				if (enumerator != null)
					enumerator.Dispose();
			}
		}

		/// <summary>
		/// First, a series bound to the related field is dropped and the related field is bound
		/// again. Then the edited field's own series is dropped; if that series used this field as
		/// YFrom together with a Y field, that Y field is rebound on its own. Finally the edited
		/// field is bound under the new settings. Each index is read from SeriesAttributes before
		/// RemoveSeries is called.
		/// </summary>
		private void RebindSeries(ExtendedDataFieldChartSettings settings)
		{
			SeriesAttributes series;
			IDataFieldContainer container;
			SysaVo.WinForms.Data.DataField relatedField;

			series = Chart.FindSeriesByYFieldId(settings.RelatedFieldId);

			if (series != null)
			{
				Chart.Data.RemoveSeries(Chart.SeriesAttributes.IndexOf(series));

				container = ((IDataFieldEx) m_dataField).Container;
				relatedField = container.DataFields[settings.RelatedFieldId];

				DataFieldChartExtensions.BindDataFieldToChart(relatedField, Chart);
			}

			series = Chart.FindSeriesByYFieldId(m_dataField.ID);

			if (series != null)
			{
				Chart.Data.RemoveSeries(Chart.SeriesAttributes.IndexOf(series));

				if (series.Bindings.YFrom == m_dataField && series.Bindings.Y != null)
					DataFieldChartExtensions.BindDataFieldToChart(series.Bindings.Y, Chart);
			}

			DataFieldChartExtensions.BindDataFieldToChart(m_dataField, Chart);
		}

		private void OnCopyClick(object sender, EventArgs e)
		{
			try
			{
				// The copy is made unique against the chart's field collection before it is added
				// to it.
				SysaVo.WinForms.Data.DataField copy = DataFieldChartExtensions.CreateUniqueCopy(m_dataField, m_fieldItem.GetChart().DataSourceSettings.DataFields);

				m_fieldItem.GetChart().DataSourceSettings.DataFields.Add(copy);

				DataFieldChartExtensions.BindDataFieldToChart(copy, m_fieldItem.GetChart());

				InsertFieldMenuItem(copy);
			}
			catch (Exception ex)
			{
				// Any failure is shown through the chart's message box, titled with the ErrRead
				// string and showing the exception text.
				m_fieldItem.GetChart().ShowMessage(((IStringAmbient) m_fieldItem.GetChart()).GetStringFromTable("ErrRead"), ex.Message);
			}
		}

		private void OnDisplayNameChanged(object sender, EventArgs e)
		{
			// An empty box or an unchanged name leaves the field alone, so clearing the text never
			// blanks the name.
			if (m_textBoxDisplayName.Text == m_dataField.DisplayName || string.IsNullOrEmpty(m_textBoxDisplayName.Text))
				return;

			m_dataField.DisplayName = m_textBoxDisplayName.Text;
		}

		private void OnUsageChanged(object sender, EventArgs e)
		{
			ExtendedDataFieldChartSettings settings;

			// The fill methods set SelectedValue to null while clearing, so a null selection is
			// ignored.
			if (m_dropDownUsage.SelectedValue == null)
				return;

			settings = DataFieldChartExtensions.GetChartExtendedSettings(m_dataField);

			settings.Usage = (DataFieldUsage) m_dropDownUsage.SelectedValue;

			// The list is refilled first so the related panel shows or hides for the new usage
			// before series are rebound.
			FillRelatedFields();
			RebindSeries(settings);
		}

		private void OnRelatedFieldChanged(object sender, EventArgs e)
		{
			ExtendedDataFieldChartSettings settings;

			if (m_dropDownRelatedField.SelectedValue == null)
				return;

			settings = DataFieldChartExtensions.GetChartExtendedSettings(m_dataField);

			settings.RelatedFieldId = ((SysaVo.WinForms.Data.DataField) m_dropDownRelatedField.SelectedValue).ID;

			RebindSeries(settings);
		}

		private void OnAggregationMethodChanged(object sender, EventArgs e)
		{
			if (m_dropDownAggregationMethod.SelectedValue == null)
				return;

			// The value is assigned only when the selection is a different instance.
			if (m_dataField.AggregationMethod != (SysaVo.WinForms.Data.DataField.IAggregationMethod) m_dropDownAggregationMethod.SelectedValue)
				m_dataField.AggregationMethod = (SysaVo.WinForms.Data.DataField.IAggregationMethod) m_dropDownAggregationMethod.SelectedValue;
		}

		public override Size GetDefaultSize()
		{
			// Matches the size set in InitializeComponent.
			return new Size(273, 171);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_panelDisplayName = new System.Windows.Forms.Panel();
			this.m_textBoxDisplayName = new System.Windows.Forms.TextBox();
			this.m_labelDisplayName = new System.Windows.Forms.Label();
			this.m_panelAggregationMethod = new System.Windows.Forms.Panel();
			this.m_labelAggregationMethod = new System.Windows.Forms.Label();
			this.m_dropDownAggregationMethod = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
			this.m_panelUsage = new System.Windows.Forms.Panel();
			this.m_labelUsage = new System.Windows.Forms.Label();
			this.m_dropDownUsage = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
			this.m_panelRelatedField = new System.Windows.Forms.Panel();
			this.m_labelRelatedField = new System.Windows.Forms.Label();
			this.m_dropDownRelatedField = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
			this.m_panelCopy = new System.Windows.Forms.Panel();
			this.m_buttonCopy = new System.Windows.Forms.Button();
			this.m_panelDisplayName.SuspendLayout();
			this.m_panelAggregationMethod.SuspendLayout();
			this.m_panelUsage.SuspendLayout();
			this.m_panelRelatedField.SuspendLayout();
			this.m_panelCopy.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.m_panelDisplayName.Controls.Add(this.m_textBoxDisplayName);
			this.m_panelDisplayName.Controls.Add(this.m_labelDisplayName);
			this.m_panelDisplayName.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelDisplayName.Location = new System.Drawing.Point(0, 0);
			this.m_panelDisplayName.Name = "panel1";
			this.m_panelDisplayName.Size = new System.Drawing.Size(273, 34);
			this.m_panelDisplayName.TabIndex = 27;
			// 
			// m_textBoxDisplayName
			// 
			this.m_textBoxDisplayName.Location = new System.Drawing.Point(119, 10);
			this.m_textBoxDisplayName.Name = "m_textBoxDisplayName";
			this.m_textBoxDisplayName.Size = new System.Drawing.Size(146, 20);
			this.m_textBoxDisplayName.TabIndex = 23;
			// 
			// label4
			// 
			this.m_labelDisplayName.AutoSize = true;
			this.m_labelDisplayName.Location = new System.Drawing.Point(9, 13);
			this.m_labelDisplayName.Name = "label4";
			this.m_labelDisplayName.Size = new System.Drawing.Size(75, 13);
			this.m_labelDisplayName.TabIndex = 22;
			// 
			// panel2
			// 
			this.m_panelAggregationMethod.Controls.Add(this.m_labelAggregationMethod);
			this.m_panelAggregationMethod.Controls.Add(this.m_dropDownAggregationMethod);
			this.m_panelAggregationMethod.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelAggregationMethod.Location = new System.Drawing.Point(0, 34);
			this.m_panelAggregationMethod.Name = "panel2";
			this.m_panelAggregationMethod.Size = new System.Drawing.Size(273, 34);
			this.m_panelAggregationMethod.TabIndex = 28;
			// 
			// label1
			// 
			this.m_labelAggregationMethod.AutoSize = true;
			this.m_labelAggregationMethod.Location = new System.Drawing.Point(9, 13);
			this.m_labelAggregationMethod.Name = "label1";
			this.m_labelAggregationMethod.Size = new System.Drawing.Size(106, 13);
			this.m_labelAggregationMethod.TabIndex = 22;
			// 
			// m_dropDownAggregationMethod
			// 
			this.m_dropDownAggregationMethod.AlwaysPaintBorderAndArrow = true;
			this.m_dropDownAggregationMethod.BackColor = System.Drawing.SystemColors.Control;
			this.m_dropDownAggregationMethod.ButtonImage = null;
			this.m_dropDownAggregationMethod.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_dropDownAggregationMethod.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_dropDownAggregationMethod.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_dropDownAggregationMethod.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_dropDownAggregationMethod.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_dropDownAggregationMethod.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_dropDownAggregationMethod.ItemsPerRow = 1;
			this.m_dropDownAggregationMethod.Location = new System.Drawing.Point(119, 8);
			this.m_dropDownAggregationMethod.Name = "m_dropDownAggregationMethod";
			this.m_dropDownAggregationMethod.RespectImageSize = false;
			this.m_dropDownAggregationMethod.SelectedIndex = -1;
			this.m_dropDownAggregationMethod.SelectedValue = null;
			this.m_dropDownAggregationMethod.Size = new System.Drawing.Size(146, 23);
			this.m_dropDownAggregationMethod.TabIndex = 23;
			this.m_dropDownAggregationMethod.UseVisualStyleBackColor = false;
			// 
			// panel3
			// 
			this.m_panelUsage.Controls.Add(this.m_labelUsage);
			this.m_panelUsage.Controls.Add(this.m_dropDownUsage);
			this.m_panelUsage.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelUsage.Location = new System.Drawing.Point(0, 68);
			this.m_panelUsage.Name = "panel3";
			this.m_panelUsage.Size = new System.Drawing.Size(273, 34);
			this.m_panelUsage.TabIndex = 29;
			// 
			// label2
			// 
			this.m_labelUsage.AutoSize = true;
			this.m_labelUsage.Location = new System.Drawing.Point(9, 13);
			this.m_labelUsage.Name = "label2";
			this.m_labelUsage.Size = new System.Drawing.Size(41, 13);
			this.m_labelUsage.TabIndex = 22;
			// 
			// m_dropDownUsage
			// 
			this.m_dropDownUsage.AlwaysPaintBorderAndArrow = true;
			this.m_dropDownUsage.BackColor = System.Drawing.SystemColors.Control;
			this.m_dropDownUsage.ButtonImage = null;
			this.m_dropDownUsage.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_dropDownUsage.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_dropDownUsage.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_dropDownUsage.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_dropDownUsage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_dropDownUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_dropDownUsage.ItemsPerRow = 1;
			this.m_dropDownUsage.Location = new System.Drawing.Point(119, 8);
			this.m_dropDownUsage.Name = "m_dropDownUsage";
			this.m_dropDownUsage.RespectImageSize = false;
			this.m_dropDownUsage.SelectedIndex = -1;
			this.m_dropDownUsage.SelectedValue = null;
			this.m_dropDownUsage.Size = new System.Drawing.Size(146, 23);
			this.m_dropDownUsage.TabIndex = 23;
			this.m_dropDownUsage.UseVisualStyleBackColor = false;
			// 
			// m_panelRelatedField
			// 
			this.m_panelRelatedField.Controls.Add(this.m_labelRelatedField);
			this.m_panelRelatedField.Controls.Add(this.m_dropDownRelatedField);
			this.m_panelRelatedField.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelRelatedField.Location = new System.Drawing.Point(0, 102);
			this.m_panelRelatedField.Name = "m_panelRelatedField";
			this.m_panelRelatedField.Size = new System.Drawing.Size(273, 34);
			this.m_panelRelatedField.TabIndex = 30;
			// 
			// label3
			// 
			this.m_labelRelatedField.AutoSize = true;
			this.m_labelRelatedField.Location = new System.Drawing.Point(9, 13);
			this.m_labelRelatedField.Name = "label3";
			this.m_labelRelatedField.Size = new System.Drawing.Size(98, 13);
			this.m_labelRelatedField.TabIndex = 22;
			// 
			// m_dropDownRelatedField
			// 
			this.m_dropDownRelatedField.AlwaysPaintBorderAndArrow = true;
			this.m_dropDownRelatedField.BackColor = System.Drawing.SystemColors.Control;
			this.m_dropDownRelatedField.ButtonImage = null;
			this.m_dropDownRelatedField.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_dropDownRelatedField.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_dropDownRelatedField.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
			this.m_dropDownRelatedField.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_dropDownRelatedField.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_dropDownRelatedField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_dropDownRelatedField.ItemsPerRow = 1;
			this.m_dropDownRelatedField.Location = new System.Drawing.Point(119, 8);
			this.m_dropDownRelatedField.Name = "m_dropDownRelatedField";
			this.m_dropDownRelatedField.RespectImageSize = false;
			this.m_dropDownRelatedField.SelectedIndex = -1;
			this.m_dropDownRelatedField.SelectedValue = null;
			this.m_dropDownRelatedField.Size = new System.Drawing.Size(146, 23);
			this.m_dropDownRelatedField.TabIndex = 23;
			this.m_dropDownRelatedField.UseVisualStyleBackColor = false;
			// 
			// panel5
			// 
			this.m_panelCopy.Controls.Add(this.m_buttonCopy);
			this.m_panelCopy.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_panelCopy.Location = new System.Drawing.Point(0, 136);
			this.m_panelCopy.Name = "panel5";
			this.m_panelCopy.Size = new System.Drawing.Size(273, 34);
			this.m_panelCopy.TabIndex = 31;
			// 
			// m_buttonCopy
			// 
			this.m_buttonCopy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_buttonCopy.Location = new System.Drawing.Point(119, 6);
			this.m_buttonCopy.Name = "m_buttonCopy";
			this.m_buttonCopy.Size = new System.Drawing.Size(146, 23);
			this.m_buttonCopy.TabIndex = 24;
			this.m_buttonCopy.UseVisualStyleBackColor = true;
			// 
			// YAxisFieldsForm
			// 
			this.Controls.Add(this.m_panelCopy);
			this.Controls.Add(this.m_panelRelatedField);
			this.Controls.Add(this.m_panelUsage);
			this.Controls.Add(this.m_panelAggregationMethod);
			this.Controls.Add(this.m_panelDisplayName);
			this.Name = "YAxisFieldsForm";
			this.Size = new System.Drawing.Size(273, 171);
			this.Controls.SetChildIndex(this.m_panelDisplayName, 0);
			this.Controls.SetChildIndex(this.m_panelAggregationMethod, 0);
			this.Controls.SetChildIndex(this.m_panelUsage, 0);
			this.Controls.SetChildIndex(this.m_panelRelatedField, 0);
			this.Controls.SetChildIndex(this.m_panelCopy, 0);
			this.m_panelDisplayName.ResumeLayout(false);
			this.m_panelDisplayName.PerformLayout();
			this.m_panelAggregationMethod.ResumeLayout(false);
			this.m_panelAggregationMethod.PerformLayout();
			this.m_panelUsage.ResumeLayout(false);
			this.m_panelUsage.PerformLayout();
			this.m_panelRelatedField.ResumeLayout(false);
			this.m_panelRelatedField.PerformLayout();
			this.m_panelCopy.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void LoadFieldValues()
		{
			// This runs while handlers are detached, so setting the text does not write back
			// through OnDisplayNameChanged.
			m_textBoxDisplayName.Text = m_dataField.DisplayName;

			FillAggregationMethods();
			FillUsages();
			FillRelatedFields();
		}

		/// <summary>
		/// Label and button texts are looked up in the ambient string table by key.
		/// </summary>
		protected override void LoadStrings(IAmbient ambient)
		{
			m_buttonCopy.Text = ambient.GetStringFromTable("CreateACopy");
			m_labelAggregationMethod.Text = ambient.GetStringFromTable("AggregationMethod");
			m_labelUsage.Text = ambient.GetStringFromTable("Usage");
			m_labelRelatedField.Text = ambient.GetStringFromTable("RelatedDataField");
			m_labelDisplayName.Text = ambient.GetStringFromTable("DisplayName");
		}

		public override void LoadState(object state)
		{
			object axisState;

			// Accepts an AxisY directly, or an AxisScale whose Axis is passed to the base instead.
			if (state is DravoTec.WinForms.AxisY)
				axisState = state;
			else
				axisState = ((AxisScale) state).Axis;

			base.LoadState(axisState);

			// The container's menu item is cast to SeriesFieldItem, which throws if it is another
			// kind of item.
			m_fieldItem = (SeriesFieldItem) ItemContainer.MenuItem;
			m_dataField = m_fieldItem.GetSourceField();

			DetachEvents();
			LoadFieldValues();
			AttachEvents();
		}
	}
}
