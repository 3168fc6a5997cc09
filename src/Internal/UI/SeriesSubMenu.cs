/*
 * A drop-down form shows a caption and a pane layout panel, and SeriesPaneCtrl hosts it through
 * MenuContainer. Once state loads, the panel receives the chart and the series taken from the
 * edited element, then repaints.
 */
namespace DravoTec.WinForms.Internal.UI
{
	using System.Drawing;
	using System.Windows.Forms;
	using SysaVo.WinForms.Internal;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.Internal;
	using DravoTec.WinForms;

	internal class SeriesPaneCtrl : MenuContainer<MoveSeriesForm>
	{
		public SeriesPaneCtrl()
		{
		}
	}

	internal class MoveSeriesForm : DropDownMenuForm
	{
		private System.ComponentModel.IContainer components = null;
		private PaneLayoutPanel m_paneDisplayControl;
		private System.Windows.Forms.Label label6;

		private void InitializeComponent()
		{
			this.m_paneDisplayControl = new DravoTec.WinForms.Internal.UI.PaneLayoutPanel();
			this.label6 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// m_paneDisplayControl
			// 
			this.m_paneDisplayControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_paneDisplayControl.Location = new System.Drawing.Point(16, 30);
			this.m_paneDisplayControl.Name = "m_paneDisplayControl";
			this.m_paneDisplayControl.Size = new System.Drawing.Size(246, 257);
			this.m_paneDisplayControl.TabIndex = 0;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(7, 7);
			this.label6.Name = "label1";
			this.label6.Size = new System.Drawing.Size(79, 13);
			this.label6.TabIndex = 2;
			// 
			// Controls
			// 
            this.Controls.Add(this.label6);
			this.Controls.Add(this.m_paneDisplayControl);
			// 
			// SeriesPaneOption
			// 
            this.Name = "SeriesPaneOption";
			this.Size = new System.Drawing.Size(276,300);
			this.Controls.SetChildIndex(this.m_paneDisplayControl, 0);
			this.Controls.SetChildIndex(this.label6, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		

		public MoveSeriesForm()
		{
		}

		/// <summary>
		/// The constructor builds no controls. This call creates label6 and the panel, so it must
		/// run before LoadStrings or LoadState use them.
		/// </summary>
		public override void InitializeForm()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null)
					components.Dispose();
			base.Dispose(disposing);
		}

		public override System.Drawing.Size DefaultSize
		{
			get
			{
				return new System.Drawing.Size(276, 300);
			}
		}

		protected override void LoadStrings(IAmbient A_0)
		{
			this.label6.Text = ((IStringAmbient)A_0).GetStringFromTable("MoveSeriesTo");
		}

		public override void LoadState(object A_0)
		{
			base.LoadState(A_0);
			this.m_paneDisplayControl.ActiveChart = this.Chart;
			this.m_paneDisplayControl.ActiveSeries = this.SelectedSeries;
			this.m_paneDisplayControl.Invalidate();
		}

		/// <summary>
		/// A point-attributes object indexes Chart.Series directly. A hit-test context is
		/// range-checked first, so index 5 with three series yields null rather than throwing.
		/// </summary>
		private SeriesAttributes SelectedSeries
		{
			get
			{
				SeriesPointIndex A_0_2;
				PointAttributesUIObject local;
				if ((local = this.editedElement as PointAttributesUIObject) != null)
				{
					return this.Chart.Series[local.Series];
				}
				else if (this.editedElement is IHitTestElement && (A_0_2 = ((IHitTestElement)this.editedElement).Context as SeriesPointIndex) != null)
				{
					return (A_0_2.series < this.Chart.Series.Count && A_0_2.series >= 0) ? this.Chart.Series[A_0_2.series] : null;
				}
				return null;
			}
		}
	}
}
