/*
 * Lets an adornment take over a chart frame's background painting and later give it back. Attach
 * saves the frame's current background and puts this object in its place; Detach returns the saved
 * one through the chart. Subclasses hook into both steps through the OnAttaching, OnAttached and
 * OnDetaching callbacks, and they supply the painting and the cleanup.
 */
namespace DravoTec.WinForms {
	using DravoTec.WinForms.Adornments.Internal;
	using DravoTec.WinForms.Internal;
	using SysaVo.WinForms.Internal;
	using System;
	using System.Drawing;
	using System.Threading;

	abstract class AdornmentBase : IAdornment, IDisposable {
		protected Chart chart;
		protected IAmbient ambient;
		protected IAdornmentHost host;
		protected IAdornment previousBackground;
		protected static Mutex sharedMutex = new Mutex();
		protected DockableFrame frame;

		/// <summary>
		/// Attach dereferences the frame, so it needs the owner's Frame to be a DockableFrame.
		/// </summary>
		public AdornmentBase(Chart owner) {
			chart = owner;
			ambient = owner;
			frame = chart.Frame as DockableFrame;
			host = owner;
		}

		/// <summary>
		/// The old background must be read before this object replaces it, or Detach would have
		/// nothing to restore.
		/// </summary>
		internal void Attach() {
			OnAttaching();
			previousBackground = frame.Background;
			frame.Background = this;
			OnAttached(frame);
		}

		protected virtual void OnAttaching() { }

		/// <summary>
		/// Runs OnDetaching first, while this adornment is still the frame's background.
		/// </summary>
		internal virtual void Detach() {
			OnDetaching();
			chart.SetFrameBackground(previousBackground);
		}

		protected virtual void OnAttached(DockableFrame dockableFrame) { }

		protected virtual void OnDetaching() { }

		protected abstract AdornmentFlags PaintAdornment(AdornmentItem item, IGraphicsEx graphics, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo);

		protected abstract void ReleaseResources();

		#region IAdornment interface functions

		/// <summary>
		/// Layout, offsets, flags and color are fixed no-ops here.
		/// </summary>
		void IAdornment.RecalcLayout(AdornmentItem item, ref Rectangle bounds, ref Rectangle clientBounds, int flags) { }

		void IAdornment.GetInternalOffset(IAdornment adornment, DockArea dockArea, out int offsetX, out int offsetY) {
			offsetX = 0;
			offsetY = 0;
		}

		AdornmentFlags IAdornment.Flags { get { return default(AdornmentFlags); } }

		IAdornmentHost IAdornment.Host {
			get {
				return host;
			}
			set {
				host = value;
			}
		}

		Color IAdornment.Color { get { return Color.Empty; } set { } }

		void IAdornment.Draw(IGraphicsEx graphics, Rectangle bounds, Color color) {}

		/// <summary>
		/// All painting goes to the subclass through PaintAdornment, with bounds and info passed by
		/// reference.
		/// </summary>
		AdornmentFlags IAdornment.Draw(AdornmentItem item, IGraphicsEx graphics, ref Rectangle bounds, ref AdornmentInfo info, ref PaintInfo paintInfo) {
			return PaintAdornment(item, graphics, ref bounds, ref info, ref paintInfo);
		}
		#endregion

		/// <summary>
		/// Dispose releases only what the subclass frees in ReleaseResources.
		/// </summary>
		void IDisposable.Dispose() {
			ReleaseResources();
		}
	}
}
