/*
 * Drop-down panel that edits a chart's 3D view through three check boxes and a rotary dial.
 * LoadState copies the chart's angles into the dial and syncs the controls while `m_activated` is
 * cleared. User edits flow back to the chart through SetViewOptions or SetAngles.
 * UpdateAvailableControls then re-derives each control's checked and enabled state from the chart
 * and the gallery's properties.
 */
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Data;
using DravoTec.WinForms.Serialization;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.UI;
using SysaVo.WinForms.Internal.UI;
using System;
using SysaVo.WinForms.UI;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DravoTec.WinForms;
using DravoTec.WinForms.Internal.UI;
using DravoTec.WinForms.Internal;
namespace DravoTec.WinForms.Internal.UI
{
	internal class ThreeDOptionsForm : DropDownMenuForm
	{
		/// <summary>
		/// When false, the CheckedChanged handlers return at once and leave the chart untouched.
		/// </summary>
		private bool m_activated = true;
		private System.ComponentModel.IContainer components = null;
		private RotaryDial m_rotateControl;
		private System.Windows.Forms.CheckBox m_checkBox3DEnabled;
		private System.Windows.Forms.CheckBox m_checkBoxRotate;
		private System.Windows.Forms.CheckBox m_checkBoxCluster;
		private System.Windows.Forms.FlowLayoutPanel m_contentPanel;
		public ThreeDOptionsForm()
		{
		}
		
		public override void InitializeForm()
		{
			InitializeComponent();
			
		}
		
		public override System.Drawing.Size DefaultSize
		{
			get
			{
				return new Size(150, 190);
			}
		}
		
		private void InitializeComponent()
		{
			m_rotateControl = new RotaryDial();
			m_checkBoxCluster = new System.Windows.Forms.CheckBox();
			m_checkBox3DEnabled = new System.Windows.Forms.CheckBox();
			m_checkBoxRotate = new System.Windows.Forms.CheckBox();
			this.m_contentPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_contentPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_rotateControl
			// 
			this.m_rotateControl.BackColor = System.Drawing.Color.Transparent;
			this.m_rotateControl.BackgroundImage = global::DravoTec.WinForms.Properties.Resources.RotateControlBackgroundImage;
			this.m_rotateControl.Active = false;
			this.m_contentPanel.SetFlowBreak(this.m_rotateControl, true);
			this.m_rotateControl.Location = new System.Drawing.Point(3, 33);
			this.m_rotateControl.Name = "m_rotateControl";
			this.m_rotateControl.Size = new System.Drawing.Size(140, 130);
			this.m_rotateControl.TabIndex = 0;
			this.m_rotateControl.AddRotated(new System.EventHandler(this.rotateControl_Rotated));
			// 
			// m_checkBoxCluster
			// 
			this.m_checkBoxCluster.AutoSize = true;
			this.m_checkBoxCluster.BackColor = System.Drawing.Color.Transparent;
			this.m_checkBoxCluster.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_contentPanel.SetFlowBreak(this.m_checkBoxCluster, true);
			this.m_checkBoxCluster.Location = new System.Drawing.Point(60, 3);
			this.m_checkBoxCluster.Name = "m_checkBoxCluster";
			this.m_checkBoxCluster.Size = new System.Drawing.Size(80, 24);
			this.m_checkBoxCluster.TabIndex = 2;
			this.m_checkBoxCluster.UseVisualStyleBackColor = false;
			this.m_checkBoxCluster.CheckedChanged += new System.EventHandler(this.m_checkBoxCluster_CheckedChanged);
			// 
			// m_checkBox3DEnabled
			// 
			this.m_checkBox3DEnabled.AutoSize = true;
			this.m_checkBox3DEnabled.BackColor = System.Drawing.Color.Transparent;
			this.m_checkBox3DEnabled.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_checkBox3DEnabled.Location = new System.Drawing.Point(3, 3);
			this.m_checkBox3DEnabled.Name = "m_checkBox3DEnabled";
			this.m_checkBox3DEnabled.Size = new System.Drawing.Size(51, 24);
			this.m_checkBox3DEnabled.TabIndex = 1;
			this.m_checkBox3DEnabled.UseVisualStyleBackColor = false;
			this.m_checkBox3DEnabled.CheckedChanged += new System.EventHandler(this.checkBox3DEnabled_CheckedChanged);
			// 
			// m_checkBoxRotate
			// 
			this.m_checkBoxRotate.AutoSize = true;
			this.m_checkBoxRotate.BackColor = System.Drawing.Color.Transparent;
			this.m_checkBoxRotate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_checkBoxRotate.Location = new System.Drawing.Point(3, 169);
			this.m_checkBoxRotate.Name = "m_checkBoxRotate";
			this.m_checkBoxRotate.Size = new System.Drawing.Size(79, 24);
			this.m_checkBoxRotate.TabIndex = 3;
			this.m_checkBoxRotate.UseVisualStyleBackColor = false;
			this.m_checkBoxRotate.CheckedChanged += new System.EventHandler(this.checkBox3DEnabled_CheckedChanged);
			// 
			// m_contentPanel
			// 
			this.m_contentPanel.AutoSize = true;
			this.m_contentPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_contentPanel.Controls.Add(this.m_checkBox3DEnabled);
			this.m_contentPanel.Controls.Add(this.m_checkBoxCluster);
			this.m_contentPanel.Controls.Add(this.m_rotateControl);
			this.m_contentPanel.Location = new System.Drawing.Point(0, 0);
			this.m_contentPanel.Name = "m_contentPanel";
			this.m_contentPanel.Size = new System.Drawing.Size(146, 166);
			this.m_contentPanel.TabIndex = 4;
			// 
			// DropDown3DOptionsForm
			// 
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.m_contentPanel);
			this.Controls.Add(this.m_checkBoxRotate);
			this.DrawTopDottedLine = true;
			this.Name = "DropDown3DOptionsForm";
			this.Size = new System.Drawing.Size(149, 196);
			this.Controls.SetChildIndex(this.m_checkBoxRotate, 0);
			this.Controls.SetChildIndex(this.m_contentPanel, 0);
			this.m_contentPanel.ResumeLayout(false);
			this.m_contentPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		protected override void LoadStrings(IAmbient ambient)
		{
			// The ambient must implement IStringAmbient; any other ambient makes the cast throw
			// InvalidCastException.
			m_checkBoxCluster.Text = ((IStringAmbient) ambient).GetStringFromTable("Cluster");
			m_checkBox3DEnabled.Text = ((IStringAmbient) ambient).GetStringFromTable("3D");
			m_checkBoxRotate.Text = ((IStringAmbient) ambient).GetStringFromTable("Rotate");
		}
		
		public override void LoadState(object state)
		{
			// Cleared first because UpdateAvailableControls sets Checked on the boxes, which
			// raises CheckedChanged; without this, loading would write the half-synced box values
			// back into the chart.
			Deactivate();
			base.LoadState(state);
			
			// set angles
			m_rotateControl.Elevation = Chart.View3D.AngleX;
			m_rotateControl.Azimuth = Chart.View3D.AngleY;
			UpdateAvailableControls();
			Activate();
		}
		
		private void Activate()
		{
			m_activated = true;
		}
		
		private void Deactivate()
		{
			m_activated = false;
		}
		
		private void rotateControl_Rotated(object sender, System.EventArgs e)
		{
			// set chart angles
			SetAngles(Chart, m_rotateControl.Elevation, m_rotateControl.Azimuth);
			UpdateAvailableControls();
		}
		
		private void UpdateAvailableControls()
		{
			m_checkBox3DEnabled.Checked = Chart.View3D.Enabled;
			GalleryProp properties = Chart.AllSeries.GalleryType.GetProperties((int) Chart.AllSeries.Gallery);
			// Editable only when the gallery neither forces nor forbids clustering and 3D is on;
			// e.g. a gallery flagged NoCluster keeps this box disabled even with 3D enabled.
			m_checkBoxCluster.Enabled = (properties & (GalleryProp.MustCluster | GalleryProp.NoCluster)) == 0 && Chart.View3D.Enabled;
			m_checkBoxCluster.Checked = Chart.View3D.Cluster;
			m_checkBoxRotate.Checked = Chart.View3D.Rotated;
			m_checkBoxRotate.Enabled = Chart.View3D.Enabled && (properties & GalleryProp.No3DView) == 0;
			// The dial is active only if 3D is on, Rotated is set, and the gallery allows a 3D
			// view.
			m_rotateControl.Active = Chart.View3D.Enabled && Chart.View3D.Rotated && (properties & GalleryProp.No3DView) == 0;
		}
		
		private void checkBox3DEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!m_activated)
			{
				return;
			}
			// The Rotate box shares this handler, so all three boxes are read together and every
			// control is refreshed.
			SetViewOptions(Chart, m_checkBox3DEnabled.Checked, m_checkBoxRotate.Checked, m_checkBoxCluster.Checked);
			UpdateAvailableControls();
			Invalidate();
		}
		
		private void m_checkBoxCluster_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!m_activated)
			{
				return;
			}
			SetViewOptions(Chart, m_checkBox3DEnabled.Checked, m_checkBoxRotate.Checked, m_checkBoxCluster.Checked);
		}
		
		internal static void SetAngles(Chart chart, int angleX, int angleY)
		{
			chart.View3D.AngleX = angleX;
			chart.View3D.AngleY = angleY;
		}
		
		internal static void SetViewOptions(Chart chart, bool enabled, bool rotated, bool cluster)
		{
			// Cluster and Rotated are forced false when 3D is off; e.g. enabled=false and
			// rotated=true stores Rotated=false.
			chart.View3D.Cluster = (enabled) && (cluster);
			chart.View3D.Rotated = (enabled) && (rotated);
			if (chart.View3D.Enabled != enabled)
			{
				chart.View3D.Enabled = enabled;
			}
			chart.InvalidateMinimum(RepaintFlags.RecalcLayoutFull);
		}
	}
}
