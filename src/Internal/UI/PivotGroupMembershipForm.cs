/*
 * Drop-down menu form that lets the user pick a group membership for the pivot field item it
 * belongs to, plus static helpers that move data fields between the chart's grouping and pivoting
 * lists. LoadState reads the source field and active fields from the menu item, and fills the
 * controls only when that field is active. Changing the selection writes the membership back to
 * the field, swaps the hosted input controls and repaints the chart with a data rebind. The static
 * helpers keep a grouped field's parent chain ahead of it and, on removal, drop its X axis and its
 * grouped child fields.
 */
using System;
using System.ComponentModel;

using DravoTec.WinForms;
using DravoTec.WinForms.Data;
using DravoTec.WinForms.L10N;
using DravoTec.WinForms.Themes;

using SysaVo;
using SysaVo.WinForms;
using SysaVo.WinForms.Core;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Drawing;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;
using SysaVo.WinForms.UI;
using System.Windows.Forms;
using System.Drawing;
using DravoTec.WinForms.Internal.UI;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Annotations;
using System.Collections.Generic;
using SysaVo.WinForms.Data.Internal;

namespace DravoTec.WinForms.Internal.UI {
	internal class PivotGroupMembershipForm:DropDownMenuForm {
		private object state;
		private DataField selectedField;
		private DataFieldCollection activeFields;
		private IContainer components;
		private Label labelGroupData;
		private DropDownImageButton dropDownGroupMembership;
		private Panel panelGroupMembership;
		private Panel contentPanel;

		protected override void LoadStrings(IAmbient ambient) {
		labelGroupData.Text = ((IStringAmbient)ambient).GetStringFromTable("GroupBy");
	}

		public override void LoadState(object state) {
			base.LoadState(state);
			this.state = state;
			// The menu item is cast to PivotFieldItem; the field and the active set come from it,
			// while the state argument is only stored.
			selectedField = ((PivotFieldItem)this.ItemContainer.MenuItem).GetSourceField();
			activeFields = ((PivotFieldItem)this.ItemContainer.MenuItem).ActiveFields;
			// The content panel is shown only for a field in the active set, and only then is the
			// drop-down rebuilt.
			this.contentPanel.Visible = activeFields.Contains(selectedField);
			if (this.contentPanel.Visible) {
				this.UpdateControls();
			}
		}

		internal static void MoveToGrouping(Chart chart,DataField field) {
		int i;
		if(!chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains(field)){
		chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Remove(field);
		chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Add(field);
		}
		// Each missing ancestor is inserted at its child's index, so it lands directly before it.
		// Example: empty grouping, C's parent B, B's parent A gives [C], then [B,C], then [A,B,C].
		while(field.ParentField!=null){
		i=chart.DataSourceSettings.DataAnalysisTransformer.Grouping.IndexOf(field);
		if(!chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains(field.ParentField)){
		chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Remove(field.ParentField);
		chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Insert(i,field.ParentField);
		}
		field=field.ParentField;
		}
		}

		internal static void MoveToPivoting(Chart chart,DataField field) {
		// A field already in pivoting is left where it is; otherwise it leaves grouping and is
		// appended to pivoting.
		if(chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Contains(field)){
		return;
		}
		chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Remove(field);
		chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Add(field);
		}

		internal static void RemoveGroupingField(Chart chart,DataField field) {
		AxisX i;
		int j;
		if(!chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Contains(field)){
		return;
		}
		chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Remove(field);
		// The field's axis is removed only while more than one X axis exists.
		if(chart.AxesX.Count>1){
		i=FindAxisForField(chart,field);
		if(i!=null){
		RemoveAxis(chart,i);
		}
		}
		j=0;
		// Grouped fields whose parent is the removed field are removed recursively; j steps back
		// after each removal so the field shifted into slot j is examined too.
		while(j<chart.DataSourceSettings.DataAnalysisTransformer.Grouping.Count){
		DataField k;
		k=chart.DataSourceSettings.DataAnalysisTransformer.Grouping[j];
		if(k.ParentField==field){
		RemoveGroupingField(chart,k);
		j--;
		}
		j++;
		}
		}

		internal static void RemoveFromPivoting(Chart chart,DataField field) {
		if(chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Contains(field)){
		chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Remove(field);
		}
		}

		/// <summary>
		/// Returns the first X axis whose label or key label binding is the field, or null if none
		/// matches.
		/// </summary>
		private static AxisX FindAxisForField(Chart chart,DataField field) {
		foreach(AxisX i in chart.AxesX){
		if(i.Bindings.Label==field){
		return i;
		}
		if(i.Bindings.KeyLabel==field){
		return i;
		}
		}
		return null;
		}

		private static void RemoveAxis(Chart chart,AxisX axis) {
		int i;
		i=chart.AxesX.IndexOf(axis);
		// An axis that is not first is simply removed.
		if(i>0){
		chart.AxesX.Remove(axis);
		return;
		}
		// For the first axis, the next axis is moved into slot 0, and the all-series default and
		// each series bound to the removed axis are rebound to it. This needs a second axis, which
		// RemoveGroupingField checks before calling.
		AxisX j;
		j=chart.AxesX[i+1];
		chart.AxesX.Remove(j);
		chart.AxesX.Insert(i,j);
		chart.AxesX.Remove(axis);
		if(axis==chart.AllSeries.Attributes.axisX){
		chart.AllSeries.Attributes.axisX=j;
		}
		foreach(SeriesAttributes k in chart.SeriesAttributes){
		if(axis==k.AxisX){
		k.AxisX=j;
		}
		}
		}
		public PivotGroupMembershipForm() {
		}

		public override bool HasDependantWindows {
		get {
		GroupMembershipUserControl i=null;
		if(this.panelGroupMembership.Controls.Count>0){
		i=this.panelGroupMembership.Controls[0] as GroupMembershipUserControl;
		}
		// Dependant windows are reported when the base reports them or when the hosted control's
		// macro editor has its drop-down open.
		if(base.HasDependantWindows){
		return true;
		}
		if(i==null){
		return false;
		}
		return i.MacroEdit.IsDropDownVisible;
		}
		set {
		base.HasDependantWindows=value;
		}
	}

		private void UpdateControls() {
			this.FillGroupMemberships();
		}

		private void FillGroupMemberships() {
		dropDownGroupMembership.Items.Clear();
		this.panelGroupMembership.Controls.Clear();
		// The handler is detached while items and the selection are set, so filling never writes
		// back to the field or repaints; re-attaching once at the end keeps repeated fills from
		// subscribing it twice.
		dropDownGroupMembership.SelectedValueChanged-=new EventHandler(this.OnGroupMembershipChanged);
		if(selectedField!=null){
		foreach(DataField.IGroupMembership j in selectedField.GroupMembershipList){
		dropDownGroupMembership.Items.Add(new DropDownButtonOption{Value=j,Text=j.Name});
		if(j!=null&&j.Equals((object)selectedField.GroupMembership)){
		dropDownGroupMembership.SelectedValue=j;
		}
		}
		// The panel hosts the input controls of the field's current membership, which is cast to
		// IGroupMembershipEx.
		this.panelGroupMembership.Controls.Add(((IGroupMembershipEx)selectedField.GroupMembership).GetInputControls());
		}
		dropDownGroupMembership.SelectedValueChanged+=new EventHandler(this.OnGroupMembershipChanged);
		ControlStyleUtils.ApplyStandardControlStyles(this,true);
	}

		private void OnGroupMembershipChanged(object sender,EventArgs e) {
		if(dropDownGroupMembership.SelectedValue!=null){
		selectedField.GroupMembership=(DataField.IGroupMembership)dropDownGroupMembership.SelectedValue;
		this.panelGroupMembership.Controls.Clear();
		this.panelGroupMembership.Controls.Add(((IGroupMembershipEx)selectedField.GroupMembership).GetInputControls());
		ControlStyleUtils.ApplyStandardControlStyles(this,true);
		// The repaint requests a data rebind as well as an invalidate so the chart reflects the
		// new membership.
		this.Chart.Repaint(RepaintFlags.Invalidate|RepaintFlags.DataBind);
		}
	}

		public override Size DefaultSize {
		get {
		return new Size(273,219);
		}
	}

		public override void InitializeForm() {
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
				labelGroupData=new Label();
				dropDownGroupMembership=new DropDownImageButton();
				this.panelGroupMembership=new Panel();
				this.contentPanel=new Panel();
				this.SuspendLayout();
				labelGroupData.AutoSize=true;
				labelGroupData.Location=new Point(4,12);
				labelGroupData.Name="m_labelGroupData";
				labelGroupData.Size=new Size(74,13);
				labelGroupData.TabIndex=17;
				dropDownGroupMembership.AlwaysPaintBorderAndArrow=true;
				dropDownGroupMembership.BackColor=SystemColors.Control;
				dropDownGroupMembership.ButtonImage=null;
				dropDownGroupMembership.FlatAppearance.BorderColor=Color.FromArgb(180,180,180);
				dropDownGroupMembership.FlatAppearance.CheckedBackColor=Color.FromArgb(203,217,240);
				dropDownGroupMembership.FlatAppearance.MouseDownBackColor=Color.FromArgb(203,217,240);
				dropDownGroupMembership.FlatAppearance.MouseOverBackColor=SystemColors.Control;
				dropDownGroupMembership.FlatStyle=FlatStyle.Flat;
				dropDownGroupMembership.Font=new Font("Microsoft Sans Serif",8.25f);
				dropDownGroupMembership.ItemsPerRow=1;
				dropDownGroupMembership.Location=new Point(106,7);
				dropDownGroupMembership.Name="m_dropDownGroupMembership";
				dropDownGroupMembership.RespectImageSize=false;
				dropDownGroupMembership.SelectedIndex=-1;
				dropDownGroupMembership.SelectedValue=null;
				dropDownGroupMembership.Size=new Size(161,23);
				dropDownGroupMembership.TabIndex=19;
				dropDownGroupMembership.UseVisualStyleBackColor=false;
				this.panelGroupMembership.Location=new Point(0,35);
				this.panelGroupMembership.Name="m_panelGroupMembership";
				this.panelGroupMembership.Size=new Size(273,183);
				this.panelGroupMembership.TabIndex=22;
				this.contentPanel.AutoSize=true;
				this.contentPanel.AutoSizeMode=AutoSizeMode.GrowAndShrink;
				this.contentPanel.Controls.Add(this.panelGroupMembership);
				this.contentPanel.Controls.Add(dropDownGroupMembership);
				this.contentPanel.Controls.Add(labelGroupData);
				this.contentPanel.Location=new Point(0,6);
				this.contentPanel.Margin=new Padding(0);
				this.contentPanel.Name="m_contentPanel";
				this.contentPanel.Size=new Size(273,219);
				this.contentPanel.TabIndex=7;
				this.Controls.Add(this.contentPanel);
				this.Name="PivotingForm";
				this.Size=new Size(273,219);
				this.Controls.SetChildIndex(this.contentPanel,0);
				this.ResumeLayout(false);
				this.PerformLayout();
		}
	}
}
