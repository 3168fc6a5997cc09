/*
 * A drop-down form that edits one X axis of a chart: which data field labels it, whether that
 * field is grouped, which group membership the field uses with its input controls, and where the
 * field sits among the chart's X axes. LoadState resolves the target to an AxisX and calls
 * DataColumnChanged, which refreshes the arrow images and passes the axis's label field to
 * DataColumnSelected. DataColumnSelected refills every control with its handlers detached. The
 * handlers then change the chart's shared DataAnalysisTransformer.Grouping list, the axis label
 * bindings and, through PenultimeGroup, the AxesX collection itself. In several of those paths
 * they also close the context menu. m_axisX is the state that ties these steps together.
 */
namespace DravoTec.WinForms.Internal.UI
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using SysaVo.WinForms.Data;
	using SysaVo.WinForms.Data.Internal;
	using DravoTec.WinForms.Properties;
	using SysaVo.WinForms.Internal.UI;
	using SysaVo.WinForms.Internal;

	class GroupingDropDown : DropDownMenuForm
	{
		/// <summary>
		/// The axis being edited. The move handlers replace it with the neighbouring axis that
		/// received its field, so the selection follows the field.
		/// </summary>
		private AxisX m_axisX;
		private System.ComponentModel.IContainer m_eElements;
		private DataFieldDropDownButton m_dropDownDataFields;
		private System.Windows.Forms.CheckBox m_checkBoxGroupData;
		private System.Windows.Forms.Label m_labelDataColumn;
		private DropDownImageButton m_dropDownGroupMembership;
		private PictureBox m_pictureBoxMoveUp;
		private PictureBox m_pictureBoxMoveDown;
		private System.Windows.Forms.Panel m_panelGroupMembership;

		protected override void LoadStrings(IAmbient PEAmbient)
		{
			m_checkBoxGroupData.Text = PEAmbient.GetStringFromTable("GroupBy");
			m_labelDataColumn.Text = PEAmbient.GetStringFromTable("DataColumn");
		}

		public override void LoadState(object target)
		{
			base.LoadState (target);
			// A target that is not an AxisX is cast to AxisScale, and its Axis is then cast to
			// AxisX; any other target type throws.
			m_axisX = target as AxisX ?? (AxisX)((AxisScale)target).Axis;
			DataColumnChanged ();
		}
		
		/// <summary>
		/// Keeps only visible fields that can be grouped. With several X axes, it also drops fields
		/// that are the label of another axis, so the list does not offer a field that another axis
		/// already shows.
		/// </summary>
		private DataFieldCollection GetDataFields(DataFieldCollection groupable)
		{
			DataFieldCollection PBGroupable = new DataFieldCollection ();
	
			foreach (DataField field in groupable)
			{
				if (field.Visible && field.CanGroupBy)
					PBGroupable.Add(field);
			}
			if (this.Chart.AxesX.Count > 1)
			{
				foreach (AxisX axis in this.Chart.AxesX)
				{
					if (m_axisX != axis)
						PBGroupable.Remove(axis.Bindings.Label);
				}
			}
			return PBGroupable;
		}

		/// <summary>
		/// Moves the field from Pivoting into Grouping if it is not grouped yet, then walks up its
		/// parents and inserts each missing parent just before its child. Example: C has parent B,
		/// and B has parent A, with Grouping empty. C is added to give [C]; B is inserted at C's
		/// index 0 to give [B, C]; A is inserted at B's index 0 to give [A, B, C].
		/// </summary>
		private static void GroupingChanged(Chart PEChart, DataField PEField)
		{
			int nIndex;

			if (PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains(PEField) == false)
			{
				PEChart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Remove(PEField);
				PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Add(PEField);
			}

			// The parent fields are grouped ahead of their children
			while (PEField.ParentField != null)
			{
				nIndex = PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.IndexOf(PEField);
				if (PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains(PEField.ParentField) == false)
				{
					PEChart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Remove(PEField.ParentField);
					PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Insert(nIndex, PEField.ParentField);
				}
				PEField = PEField.ParentField;
			}
		}

		/// <summary>
		/// Does nothing for a field that is not grouped. With several X axes, it also drops the
		/// axis bound to the field, then recursively ungroups every field whose ParentField is this
		/// one.
		/// </summary>
		private static void RemoveGrouping(Chart PEChart, DataField PEField)
		{
			AxisX PTAxisX;
			DataField PTDataField;
			int nIndex;

			if (PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains(PEField) == false)
				return;

			PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Remove(PEField);

			if (PEChart.AxesX.Count > 1)
			{
				PTAxisX = FindAxisXByBinding(PEChart, PEField);
				if (PTAxisX != null)
					PenultimeGroup(PEChart, PTAxisX);
			}

			// The children of an ungrouped field are ungrouped too
			for (nIndex = 0; nIndex < PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Count; nIndex++)
			{
				PTDataField = PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping[nIndex];
				if (PTDataField.ParentField == PEField)
				{
					RemoveGrouping(PEChart, PTDataField);
					// The list just shrank at nIndex, so stepping back makes the loop re-read that
					// position.
					nIndex--;
				}
			}
		}

		//Find AxisX with matching binding
		private static AxisX FindAxisXByBinding(Chart PEChart, DataField PEField)
		{
			AxisX PTAxisX;

			// Either the Label or the KeyLabel binding counts as a match. The first axis in AxesX
			// order wins, and null means no axis uses the field.
			foreach (AxisX PTAxis in PEChart.AxesX)
			{
				if (PTAxis.Bindings.Label == PEField || PTAxis.Bindings.KeyLabel == PEField)
				{
					PTAxisX = PTAxis;
					return PTAxisX;
				}
			}

			return null;
		}
			
		/// <summary>
		/// Removes an axis that is not first. When removing the first axis, it first moves the
		/// second axis to the front and reassigns every series on the removed axis to that axis.
		/// Example: [A0, A1, A2] becomes [A1, A0, A2], then [A1, A2], and series on A0 now use A1.
		/// </summary>
		private static void PenultimeGroup(Chart PEChart, AxisX PEAxisX)
		{
			int nIndex;
			AxisX PTXAxis;

			nIndex = PEChart.AxesX.IndexOf(PEAxisX);
			
			if (nIndex > 0)
			{
				PEChart.AxesX.Remove(PEAxisX);
				return;
			}

			// Needs a second axis to exist; both callers check AxesX.Count > 1 before calling.
			PTXAxis = PEChart.AxesX[nIndex + 1];
			PEChart.AxesX.Remove(PTXAxis);
			
			PEChart.AxesX.Insert(nIndex, PTXAxis);
			PEChart.AxesX.Remove(PEAxisX);

			// Move the series attached to the removed axis
			if (PEAxisX == PEChart.AllSeries.Attributes.axisX)
			{
				PEChart.AllSeries.Attributes.axisX = PTXAxis;
			}

			foreach(SeriesAttributes PTAttrs in PEChart.SeriesAttributes)
			{
				if (PEAxisX == PTAttrs.AxisX)
				{
					PTAttrs.AxisX = PTXAxis;
				}
			}
		}

		/// <summary>
		/// Swaps label fields with the previous axis and moves this field in Grouping to just
		/// before the other field. Example: axes [P(F2), E(F1)] with Grouping [F2, F1]. The index
		/// of F2 is 0, F1 is removed and reinserted at 0 to give [F1, F2], and E binds F2 while P
		/// binds F1. It returns P, the axis that now holds F1. The first axis is returned
		/// unchanged.
		/// </summary>
		private static AxisX MoveUpGroup(Chart PEChart, AxisX PEAxisX)
		{
			AxisX PTAxisX;
			int nIndex, nGIndex;

			nIndex = PEChart.AxesX.IndexOf(PEAxisX);
			if (nIndex == 0)
				return PEAxisX;

			PTAxisX = PEChart.AxesX[nIndex - 1];
			DataField PTDataField1 = PEAxisX.Bindings.Label;
			DataField PTDataField2 = PTAxisX.Bindings.Label;
			nGIndex = PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.IndexOf(PTDataField2);
			PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Remove(PTDataField1);
			if (nGIndex >= 0)
				PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Insert(nGIndex, PTDataField1);

			PEAxisX.Bindings.BindLabel(PTDataField2);
			PTAxisX.Bindings.BindLabel(PTDataField1);
			return PTAxisX;
		}

		/// <summary>
		/// Mirror of MoveUpGroup. The next axis's field is removed from Grouping and reinserted at
		/// this field's index, so [F1, F2] becomes [F2, F1], and the labels swap. The last axis is
		/// returned unchanged.
		/// </summary>
		private static AxisX MoveDownGroup(Chart PEChart, AxisX PEAxisX)
		{
			AxisX PTAxisX;
			int nLastIndex, nIndex, nGIndex;

			nLastIndex = PEChart.AxesX.Count - 1;
			nIndex = PEChart.AxesX.IndexOf(PEAxisX);
			if (nLastIndex == nIndex)
				return PEAxisX;

			PTAxisX = PEChart.AxesX[nIndex + 1];
			DataField PTDataField1 = PEAxisX.Bindings.Label;
			DataField PTDataField2 = PTAxisX.Bindings.Label;
			nGIndex = PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.IndexOf(PTDataField1);
			PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Remove(PTDataField2);
			if (nGIndex >= 0)
				PEChart.DataSourceSettings.DataAnalysisTransformer.Grouping.Insert(nGIndex, PTDataField2);

			PEAxisX.Bindings.BindLabel(PTDataField2);
			PTAxisX.Bindings.BindLabel(PTDataField1);
			return PTAxisX;
		}

		public GroupingDropDown()
		{
		}

		/// <summary>
		/// Reports true while the base reports dependent windows, or while the macro editor
		/// drop-down of the membership input control is open. That control is read only when it is
		/// the panel's first child.
		/// </summary>
		public override bool HasDependantWindows
		{
			get
			{
				GroupMembershipUserControl PTGroupMembershipUserControl;

				if (m_panelGroupMembership.Controls.Count > 0)
				{
					PTGroupMembershipUserControl = m_panelGroupMembership.Controls[0] as GroupMembershipUserControl;
				}
				else
				{
					PTGroupMembershipUserControl = null;
				}

				if (base.HasDependantWindows)
				{
					return true;
				}

				if (PTGroupMembershipUserControl == null)
				{
					return false;
				}

				return PTGroupMembershipUserControl.MacroEdit.IsDropDownVisible;
			}

			set
			{
				base.HasDependantWindows = value;
			}
		}

		/// <summary>
		/// Cuts the updownarrows strip into 16×16 images. Images 2 and 3 replace 0 and 1 when the
		/// axis is first or last in AxesX.
		/// </summary>
		private void DataColumnChanged()
		{
			int Index;
			int X;

			ImageList oImageList = new ImageList();
			oImageList.ColorDepth = ColorDepth.Depth32Bit;
			oImageList.ImageSize = new Size(16, 16);
			oImageList.Images.AddStrip((Image)Resources.updownarrows);

			X = Chart.AxesX.Count - 1;
			Index = Chart.AxesX.IndexOf(m_axisX);
			m_pictureBoxMoveUp.Image = oImageList.Images[Index == 0 ? 2 : 0];
			m_pictureBoxMoveDown.Image = oImageList.Images[Index == X ? 3 : 1];

			DataField PTDataField = m_axisX.Bindings.Label;

			// With no label field, the dialog is refreshed with grouping disabled.
			if (PTDataField == null)
			{
				DataColumnSelected(null, false);
				return;
			}

			DataColumnSelected(PTDataField, PTDataField.CanGroupBy);
		}

		/// <summary>
		/// Handlers are detached while the controls are filled, so setting SelectedValue and
		/// Checked does not re-enter the change handlers. InitializeComponent attaches each handler
		/// once, and every Unbind/Bind pair here keeps that single subscription.
		/// </summary>
		private void DataColumnSelected(DataField PEField, bool PEGrouping)
		{
			DataFieldCollection PBDataFields;

			m_checkBoxGroupData.Enabled = PEGrouping;
			m_dropDownGroupMembership.Enabled= PEGrouping;

			UnbindEvents();
			PBDataFields = GetDataFields(Chart.DataSourceSettings.DataFields);
			m_dropDownDataFields.DataFields = PBDataFields;
			m_dropDownDataFields.SelectedValue = PEField;

			m_checkBoxGroupData.Checked = Chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains (PEField);

			m_dropDownGroupMembership.Items.Clear();

			if (PEField != null)
			{
				foreach (DataField.IGroupMembership PTIGroupMembership in PEField.GroupMembershipList)
				{
					m_dropDownGroupMembership.Items.Add(new DropDownButtonOption()
					{
						Value = PTIGroupMembership,
						Text = PTIGroupMembership.Name
					});

					if (PTIGroupMembership != null)
					{
						if (PTIGroupMembership.Equals(PEField.GroupMembership))
						{
							m_dropDownGroupMembership.SelectedValue = PTIGroupMembership;
						}
					}
				}
			}

			m_panelGroupMembership.Controls.Clear();

			// Membership input controls are shown only when the field can be grouped, so PEField
			// is non-null here.
			if (PEGrouping)
			{
				m_panelGroupMembership.Controls.Add(((IGroupMembershipEx)(PEField.GroupMembership)).GetInputControls ());
			}

			//Apply styles after modifying the drop down options.
			ControlStyleUtils.ApplyStandardControlStyles(this, true);
			BindEvents();
		}

		private void BindEvents()
		{
			m_dropDownDataFields.SelectedValueChanged += new EventHandler(DataField_DropDownOnSelectedValueChanged);
			m_checkBoxGroupData.CheckedChanged += new EventHandler(Grouping_CheckboxOnCheckedChanged);
			m_dropDownGroupMembership.SelectedValueChanged += new EventHandler(GroupMembership_DropDownOnSelectedValueChanged);
		}

		private void UnbindEvents()
		{
			m_dropDownDataFields.SelectedValueChanged -= new EventHandler(DataField_DropDownOnSelectedValueChanged);
			m_checkBoxGroupData.CheckedChanged -= new EventHandler(Grouping_CheckboxOnCheckedChanged);
			m_dropDownGroupMembership.SelectedValueChanged -= new EventHandler(GroupMembership_DropDownOnSelectedValueChanged);
		}

		/// <summary>
		/// Click handler of the move-down picture box.
		/// </summary>
		private void SelectUpDown(object sender, EventArgs e)
		{
			m_axisX = MoveDownGroup(Chart, m_axisX);
			DataColumnChanged();
		}

		/// <summary>
		/// Click handler of the move-up picture box.
		/// </summary>
		private void InternalFieldMgr_FieldFieldButton_OnClick(object sender, EventArgs e)
		{
			m_axisX = MoveUpGroup (Chart, m_axisX);
			DataColumnChanged ();
		}

		private void DataField_DropDownOnSelectedValueChanged(object sender, EventArgs e)
		{
			bool PTHasElements;
			DataField PTDataField = (DataField)m_dropDownDataFields.SelectedValue;
			ExtendedDataFieldChartSettings DataField_ChartExtendedInfo = DataFieldChartExtensions.GetChartExtendedSettings(PTDataField);
			bool PTCanGroupBy = PTDataField.CanGroupBy;

			if (PTCanGroupBy)
			{
				// The axis count is read before RemoveGrouping, because that call may delete axes,
				// including this one.
				PTHasElements = (this.Chart.AxesX.Count > 1);
				RemoveGrouping(Chart, m_axisX.Bindings.Label);
				// Only fields whose X-axis preference is Grouping are regrouped. For other fields
				// the old grouping stays removed, and the menu closes when several axes existed.
				if (DataField_ChartExtendedInfo.XAxisPreference == XAxisPreference.Grouping)
				{
					GroupingChanged(Chart, PTDataField);
				}
				else if (PTHasElements)
				{
					ItemContainer.ContextMenu.Close();
				}
			}
			else
			{ 
				// A field that cannot be grouped cannot label one of several axes, so this axis is
				// removed.
				if (this.Chart.AxesX.Count > 1)
				{
					PenultimeGroup(Chart, m_axisX);
					ItemContainer.ContextMenu.Close();
				}
			}
			// The new field is bound even when its axis was just removed, and the controls are
			// then rebuilt for it.
			m_axisX.Bindings.BindLabel(PTDataField);
			DataColumnSelected(PTDataField, PTCanGroupBy);
		}

		/// <summary>
		/// Applies the chosen membership to the axis's label field, swaps in that membership's
		/// input controls, and repaints the chart with a data rebind.
		/// </summary>
		private void GroupMembership_DropDownOnSelectedValueChanged(object sender, EventArgs e)
		{
			DataField PTDataField = m_axisX.Bindings.Label;
			
			PTDataField.GroupMembership = (DataField.IGroupMembership)m_dropDownGroupMembership.SelectedValue;
			m_panelGroupMembership.Controls.Clear();
			m_panelGroupMembership.Controls.Add(((IGroupMembershipEx)(PTDataField.GroupMembership)).GetInputControls ());
			
			//Apply styles after modifying the drop down options.
			ControlStyleUtils.ApplyStandardControlStyles(this, true);
			Chart.Repaint (RepaintFlags.Invalidate|RepaintFlags.DataBind);
		}

		private void Grouping_CheckboxOnCheckedChanged (object sender, EventArgs e)
		{
			bool PTHasElements;
			DataField PTDataField = m_axisX.Bindings.Label;

			if (m_checkBoxGroupData.Checked)
			{
				GroupingChanged (Chart, PTDataField);
			}
			else
			{
				// The count is read before RemoveGrouping so the menu still closes when that call
				// removes axes.
				PTHasElements = this.Chart.AxesX.Count > 1;
				RemoveGrouping (Chart, PTDataField);
				if (PTHasElements)
					ItemContainer.ContextMenu.Close();
			}
		}

		/// <summary>
		/// Shows a single border on the hovered arrow picture box.
		/// </summary>
		private void MouseEnter (object sender, System.EventArgs e)
		{
			PictureBox PTPb = (PictureBox)sender;
			PTPb.BorderStyle = BorderStyle.FixedSingle;
			Invalidate (PTPb.ClientRectangle);
		}

		private void MouseLeave (object sender, System.EventArgs e)
		{
			PictureBox PTPb = (PictureBox)sender;
			PTPb.BorderStyle = BorderStyle.None;
			Invalidate (PTPb.ClientRectangle);
		}

		/// <summary>
		/// Clears both arrow borders whenever the pointer moves over the form itself.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			m_pictureBoxMoveUp.BorderStyle = BorderStyle.None;
			m_pictureBoxMoveDown.BorderStyle = BorderStyle.None;
		}

		/// <summary>
		/// Fixed at the same 273×246 set in InitializeComponent.
		/// </summary>
		public override Size Size
		{
			get
			{
				return new Size (273, 246);
			}
		}

		public override void InitializeForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_eElements != null)
			{
				m_eElements.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds and lays out the controls and attaches the change, click and hover handlers.
		/// InitializeForm calls it.
		/// </summary>
		private void InitializeComponent()
		{
			m_dropDownDataFields = new DataFieldDropDownButton();
			m_checkBoxGroupData = new System.Windows.Forms.CheckBox();
			m_labelDataColumn = new System.Windows.Forms.Label();
			m_dropDownGroupMembership = new DropDownImageButton();
			m_pictureBoxMoveUp = new PictureBox();
			m_pictureBoxMoveDown = new PictureBox();
			m_panelGroupMembership = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)m_pictureBoxMoveUp).BeginInit();
			((System.ComponentModel.ISupportInitialize)m_pictureBoxMoveDown).BeginInit();
			this.SuspendLayout();
			// 
			// m_dropDownDataFields
			// 
			m_dropDownDataFields.BackColor = SystemColors.Control;
			m_dropDownDataFields.ButtonImage = null;
			m_dropDownDataFields.DataFields = null;
			m_dropDownDataFields.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
			m_dropDownDataFields.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
			m_dropDownDataFields.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
			m_dropDownDataFields.FlatAppearance.MouseOverBackColor = SystemColors.Control;
			m_dropDownDataFields.FlatStyle = FlatStyle.Flat;
			m_dropDownDataFields.Font = new Font("Microsoft Sans Serif", 8.25F);
			m_dropDownDataFields.ItemsPerRow = 1;
			m_dropDownDataFields.Location = new Point(106, 7);
			m_dropDownDataFields.Name = "m_dataFieldButton";
			m_dropDownDataFields.RespectImageSize = true;
			m_dropDownDataFields.SelectedIndex = -1;
			m_dropDownDataFields.SelectedValue = null;
			m_dropDownDataFields.Size = new Size(113, 23);
			m_dropDownDataFields.TabIndex = 2;
			m_dropDownDataFields.UseVisualStyleBackColor = true;
			m_dropDownDataFields.SelectedValueChanged += new EventHandler(DataField_DropDownOnSelectedValueChanged);
			// 
			// m_checkBoxGroupData
			// 
			m_checkBoxGroupData.AutoSize = true;
			m_checkBoxGroupData.Location = new Point(7, 40);
			m_checkBoxGroupData.Name = "m_checkBoxGroupData";
			m_checkBoxGroupData.Size = new Size(93, 17);
			m_checkBoxGroupData.TabIndex = 17;
			m_checkBoxGroupData.UseVisualStyleBackColor = true;
			m_checkBoxGroupData.CheckedChanged += new EventHandler(Grouping_CheckboxOnCheckedChanged);
			// 
			// m_labelDataColumn
			// 
			m_labelDataColumn.AutoSize = true;
			m_labelDataColumn.Location = new Point(4, 12);
			m_labelDataColumn.Name = "m_labelDataColumn";
			m_labelDataColumn.Size = new Size(68, 13);
			m_labelDataColumn.TabIndex = 18;
			// 
			// m_dropDownGroupMembership
			// 
			m_dropDownGroupMembership.BackColor = SystemColors.Control;
			m_dropDownGroupMembership.ButtonImage = null;
			m_dropDownGroupMembership.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
			m_dropDownGroupMembership.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
			m_dropDownGroupMembership.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
			m_dropDownGroupMembership.FlatAppearance.MouseOverBackColor = SystemColors.Control;
			m_dropDownGroupMembership.FlatStyle = FlatStyle.Flat;
			m_dropDownGroupMembership.Font = new Font("Microsoft Sans Serif", 8.25F);
			m_dropDownGroupMembership.ItemsPerRow = 1;
			m_dropDownGroupMembership.Location = new Point(106, 36);
			m_dropDownGroupMembership.Name = "m_dropDownGroupMembership";
			m_dropDownGroupMembership.RespectImageSize = false;
			m_dropDownGroupMembership.SelectedIndex = -1;
			m_dropDownGroupMembership.SelectedValue = null;
			m_dropDownGroupMembership.Size = new Size(161, 23);
			m_dropDownGroupMembership.TabIndex = 19;
			m_dropDownGroupMembership.UseVisualStyleBackColor = false;
			m_dropDownGroupMembership.SelectedValueChanged += new EventHandler(GroupMembership_DropDownOnSelectedValueChanged);
			// 
			// m_pictureBoxMoveUp
			// 
			m_pictureBoxMoveUp.InitialImage = null;
			m_pictureBoxMoveUp.Location = new Point(249, 10);
			m_pictureBoxMoveUp.Name = "m_pictureBoxMoveUp";
			m_pictureBoxMoveUp.Size = new Size(18, 18);
			m_pictureBoxMoveUp.TabIndex = 20;
			m_pictureBoxMoveUp.TabStop = false;
			m_pictureBoxMoveUp.Click += new EventHandler(InternalFieldMgr_FieldFieldButton_OnClick);
			m_pictureBoxMoveUp.MouseEnter += new EventHandler(this.MouseEnter);
			m_pictureBoxMoveUp.MouseLeave += new EventHandler(this.MouseLeave);
			// 
			// m_pictureBoxMoveDown
			// 
			m_pictureBoxMoveDown.Location = new Point(225, 10);
			m_pictureBoxMoveDown.Name = "m_pictureBoxMoveDown";
			m_pictureBoxMoveDown.Size = new Size(18, 18);
			m_pictureBoxMoveDown.TabIndex = 21;
			m_pictureBoxMoveDown.TabStop = false;
			m_pictureBoxMoveDown.Click += new EventHandler(SelectUpDown);
			m_pictureBoxMoveDown.MouseEnter += new EventHandler(this.MouseEnter);
			m_pictureBoxMoveDown.MouseLeave += new EventHandler(this.MouseLeave);
			// 
			// m_panelGroupMembership
			// 
			m_panelGroupMembership.Location = new Point(0, 63);
			m_panelGroupMembership.Name = "m_panelGroupMembership";
			m_panelGroupMembership.Size = new Size(273, 183);
			m_panelGroupMembership.TabIndex = 22;
			// 
			// GroupingDropDown
			// 
			this.Controls.Add(m_panelGroupMembership);
			this.Controls.Add(m_pictureBoxMoveDown);
			this.Controls.Add(m_pictureBoxMoveUp);
			this.Controls.Add(m_dropDownGroupMembership);
			this.Controls.Add(m_labelDataColumn);
			this.Controls.Add(m_checkBoxGroupData);
			this.Controls.Add(m_dropDownDataFields);
			this.Name = "Grouping";
			((Control)this).Size = new Size(273, 246);
			this.Controls.SetChildIndex(m_dropDownDataFields, 0);
			this.Controls.SetChildIndex(m_checkBoxGroupData, 0);
			this.Controls.SetChildIndex(m_labelDataColumn, 0);
			this.Controls.SetChildIndex(m_dropDownGroupMembership, 0);
			this.Controls.SetChildIndex(m_pictureBoxMoveUp, 0);
			this.Controls.SetChildIndex(m_pictureBoxMoveDown, 0);
			this.Controls.SetChildIndex(m_panelGroupMembership, 0);
			((System.ComponentModel.ISupportInitialize)m_pictureBoxMoveUp).EndInit();
			((System.ComponentModel.ISupportInitialize)m_pictureBoxMoveDown).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
