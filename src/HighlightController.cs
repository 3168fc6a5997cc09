/*
 * Shows a hover popup for items of a control, with the item and its text supplied by a provider.
 * OnMouseMove refreshes a popup that is already showing at once, or starts a timer whose tick
 * calls UpdateHighlight. UpdateHighlight asks the provider what is under the cursor and shows the
 * popup under that item, or resets when there is no text. currentText and currentTarget hold what
 * is shown, so the same item is not shown again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTec.WinForms
{
	using DravoTec.WinForms.Adornments;
	using SysaVo.WinForms.Internal;

	internal sealed class HighlightController : IDisposable
	{
		// Fields
		private PopupOwner popup;
		private Control control;
		private string currentText;
		private IHighlightProvider provider;
		private object currentTarget;
		private Timer timer;
		private Point lastPoint;
		private HighlightSpeed highlightSpeed;

		// Methods
		public HighlightController(Control control, IHighlightProvider provider)
		{
			this.control = control;
			this.provider = provider;
			this.popup = new PopupOwner();
			this.HighlightSpeed = HighlightSpeed.Fastest;
			this.timer = new Timer();
			this.timer.Tick += new EventHandler(this.OnTimerTick);
			// The interval is computed once from the speed set above; later assignments to
			// HighlightSpeed leave the timer unchanged.
			this.timer.Interval = ((int)this.HighlightSpeed) * SystemInformation.MouseHoverTime;
		}

		public Control OwnerControl
		{
			get
			{
				return this.popup.GetPlugin();
			}
			set
			{
				this.popup.SetPlugin(value);
			}
		}

		public void Dispose()
		{
			this.popup.Dispose();
			this.timer.Dispose();
		}

		public void OnMacroChanged(string text)
		{
			// Only a changed text reshows the popup, placed at the mouse's screen position.
			if (this.currentText != text)
			{
				this.currentText = text;
				this.popup.ShowAtPoint(text, this.control, Control.MousePosition);
			}
		}

		public void Reset()
		{
			// Errors from hiding are swallowed so that the state below is still cleared and the
			// timer stopped.
			try
			{
				this.popup.HideAndClear();
			}
			catch
			{
			}
			this.currentTarget = null;
			this.currentText = null;
			this.timer.Stop();
		}

		private void UpdateHighlight()
		{
			// MousePosition is in screen coordinates, so it is converted to the control's client
			// coordinates for the provider.
			Point point = this.control.PointToClient(Control.MousePosition);
			FormatStringExpander.MacroExpanderDelegate resolver = null;
			object target = null;
			string infoText = this.provider.GetToolTipText(point, out resolver, out target);
			this.provider.ClearHighlight();
			if (string.IsNullOrEmpty(infoText))
			{
				this.Reset();
				return;
			}
			// The same text and the same target leave the popup as it is; object.Equals treats two
			// nulls as equal.
			if ((this.currentText == infoText) && object.Equals(this.currentTarget, target))
			{
				return;
			}
			this.currentTarget = target;
			this.currentText = infoText;
			this.popup.ShowUnderItem(this.control, infoText, resolver, this.provider.GetItemBounds(target));
		}

		// Properties
		public HighlightSpeed HighlightSpeed
		{
			get
			{
				return this.highlightSpeed;
			}
			set
			{
				this.highlightSpeed = value;
			}
		}

		public void OnMouseMove(Point point)
		{
			// A repeated event at the same point does not restart the hover delay.
			if (this.lastPoint == point)
			{
				return;
			}
			this.lastPoint = point;
			this.timer.Stop();
			if (!this.provider.IsHighlightEnabled())
			{
				this.popup.Hide();
				return;
			}
			// A visible popup follows the cursor with no delay, while a first popup waits for the
			// timer.
			if (this.popup.IsShowing())
			{
				this.UpdateHighlight();
			}
			else
			{
				this.timer.Start();
			}
		}

		private void OnTimerTick(object sender, EventArgs e)
		{
			this.timer.Stop();
			this.UpdateHighlight();
		}

		public void Attach(Control control, object provider)
		{
			this.control = control;
			// An object that is not an IHighlightProvider leaves provider null.
			this.provider = provider as IHighlightProvider;
		}

		public void Detach()
		{
			this.Reset();
			this.timer.Stop();
		}
	}
}
