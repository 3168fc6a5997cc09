/*
 * A double-buffered control that keeps the chart, the menu container and the edited element for
 * subclasses; most accessors only return one of these fields. Attach runs the one-time setup on
 * its first call, and later calls only rebind the container and chart. A suspension counter lets
 * subclasses ignore their own control events while they fill controls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SysaVo.WinForms.Data;

namespace DravoTec.WinForms.Internal.UI
{
	// The base of the option forms that open as drop-downs from the menus and toolbar.
	// A form is attached to its container and chart, initialized once, then loaded with
	// the element it edits (LoadState); its controls apply the changes to the chart.
	internal class DropDownMenuForm : UserControl
	{
		protected object editedElement;
		private Chart chart;
		private MenuContainer itemContainer;
		private bool hasDependantWindows;
		private bool drawTopDottedLine;
		private bool initialized;
		/// <summary>
		/// Nesting count: each SuspendEvents needs a matching ResumeEvents, and EventsSuspended
		/// stays true while the count is above zero.
		/// </summary>
		private int eventsSuspended;

		public DropDownMenuForm()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			this.BackColor = SystemColors.Window;
		}

		public Chart Chart
		{
			get { return this.chart; }
			set { this.chart = value; }
		}

		public IAmbient Ambient
		{
			// Chart is used as the ambient; this is null until Attach supplies a chart.
			get { return this.chart; }
		}

		public IDataAnalysisTransformer ChartAnalysisTransformer
		{
			// Needs a non-null chart, because it dereferences the field directly.
			get { return this.chart.DataSourceSettings.DataAnalysisTransformer; }
		}

		public MenuContainer ItemContainer
		{
			get { return this.itemContainer; }
		}

		// The element being edited, as LoadState received it.
		protected object element
		{
			get { return this.editedElement; }
		}

		/// <summary>
		/// This and the next five properties all return the same edited element that LoadState
		/// stored.
		/// </summary>
		public object Value
		{
			get { return this.editedElement; }
		}

		public object SourceObject
		{
			get { return this.editedElement; }
		}

		public object SelectedObject
		{
			get { return this.editedElement; }
		}

		public object DataContext
		{
			get { return this.editedElement; }
		}

		public object CurrentHitTest
		{
			get { return this.editedElement; }
		}

		public object DockableObject
		{
			get { return this.editedElement; }
		}

		public virtual bool HasDependantWindows
		{
			get { return this.hasDependantWindows; }
			set { this.hasDependantWindows = value; }
		}

		public bool DrawTopDottedLine
		{
			get { return this.drawTopDottedLine; }
			set
			{
				this.drawTopDottedLine = value;
				// Repaints so the line appears or disappears at once.
				Invalidate();
			}
		}

		/// <summary>
		/// Hides Control.Size so subclasses can override it; callers holding a plain Control
		/// reference bypass the override.
		/// </summary>
		public new virtual Size Size
		{
			get { return base.Size; }
			set { base.Size = value; }
		}

		public new virtual Size DefaultSize
		{
			get { return base.DefaultSize; }
		}

		protected bool EventsSuspended
		{
			get { return this.eventsSuspended > 0; }
		}

		public virtual Size GetDefaultSize()
		{
			// Falls back to the hiding DefaultSize, which is the base default unless a subclass
			// overrides it.
			return this.DefaultSize;
		}

		public virtual void InitializeForm()
		{
		}

		protected virtual void LoadStrings(IAmbient ambient)
		{
		}

		// Loads the element to edit; the controls show its current settings.
		public virtual void LoadState(object state)
		{
			this.editedElement = state;
		}

		public virtual void OnClosed(EventArgs e)
		{
		}

		public void SuspendEvents()
		{
			this.eventsSuspended++;
		}

		public void ResumeEvents()
		{
			// An extra ResumeEvents is ignored, so the count never goes negative.
			if (this.eventsSuspended > 0)
				this.eventsSuspended--;
		}

		internal void Attach(MenuContainer container, Chart chart)
		{
			this.itemContainer = container;
			this.chart = chart;
			// A repeat Attach stops here after rebinding, so InitializeForm and LoadStrings run at
			// most once per form.
			if (this.initialized)
				return;
			// Set before InitializeForm, so an Attach made from inside it returns early.
			this.initialized = true;
			InitializeForm();
			Size preferred = GetDefaultSize();
			// Resizes only when a subclass reports a size other than the base default; otherwise
			// the current size stays.
			if (preferred != base.DefaultSize)
				this.Size = preferred;
			// With a null chart on the first Attach, strings are never loaded, because later calls
			// return early.
			if (chart != null)
				LoadStrings(chart);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (!this.drawTopDottedLine)
				return;
			using (Pen pen = new Pen(SystemColors.ControlDark))
			{
				pen.DashStyle = DashStyle.Dot;
				// Leaves a 2-pixel inset at each end: for Width 100 the dots run from x = 2 to x =
				// 97 along the top row.
				e.Graphics.DrawLine(pen, 2, 0, this.Width - 3, 0);
			}
		}
	}
}
