using System;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// Owns the tool-tip pop-up that shows a text next to the item under the mouse.
	internal class PopupOwner : IDisposable
	{
		private readonly FrameStyle border = new FrameStyle();
		private Control plugin;
		private ContentPopup popup;
		private Label label;
		private Point clientPoint;
		private bool animationEnabled;

		public PopupOwner()
		{
			this.border.BorderWidth = 1;
			this.border.BorderColor = SystemColors.InfoText;
		}

		public FrameStyle Border
		{
			get { return this.border; }
		}

		// The control the pop-up belongs to.
		public Control Plugin
		{
			get { return this.plugin; }
			set { this.plugin = value; }
		}

		public bool AnimationEnabled
		{
			get { return this.animationEnabled; }
			set { this.animationEnabled = value; }
		}

		// The screen point the pop-up shows at.
		public Point ClientPoint
		{
			get { return this.clientPoint; }
			set { this.clientPoint = value; }
		}

		public Control GetPlugin()
		{
			return this.plugin;
		}

		public void SetPlugin(Control owner)
		{
			this.plugin = owner;
		}

		// Shows the text at a screen point.
		public void ShowAtPoint(string text, Control control, Point screenPoint)
		{
			if (this.plugin == null)
				this.plugin = control;
			Show(text, new Point(screenPoint.X, screenPoint.Y + Cursor.Current.Size.Height / 2 + 4));
		}

		// Shows the text under an item of the control (bounds in the control's client coordinates),
		// its macros expanded by the resolver if one is given.
		public void ShowUnderItem(Control control, string text, FormatStringExpander.MacroExpanderDelegate resolver, Rectangle bounds)
		{
			if (this.plugin == null)
				this.plugin = control;
			if (resolver != null)
			{
				FormatStringExpander expander = new FormatStringExpander(text);
				expander.MacroExpander = resolver;
				text = expander.Expand();
			}
			Point screen = control.PointToScreen(new Point(bounds.Left, bounds.Bottom + 2));
			Show(text, screen);
		}

		// Whether the pop-up shows now.
		public bool IsShowing()
		{
			return this.popup != null && this.popup.IsReady;
		}

		// Hides the pop-up.
		public void Hide()
		{
			if (this.popup != null && this.popup.IsReady)
				this.popup.ApplyVisibility(false);
		}

		// Hides the pop-up and forgets its text.
		public void HideAndClear()
		{
			Hide();
			if (this.label != null)
				this.label.Text = string.Empty;
		}

		private void Show(string text, Point screenPoint)
		{
			if (string.IsNullOrEmpty(text))
			{
				Hide();
				return;
			}
			if (this.popup == null)
			{
				this.label = new Label();
				this.label.AutoSize = true;
				this.label.BackColor = SystemColors.Info;
				this.label.ForeColor = SystemColors.InfoText;
				this.label.Padding = new Padding(2);
				this.popup = new ContentPopup(this);
			}
			this.label.Text = text;
			this.clientPoint = screenPoint;
			this.popup.Content = this.label;
			if (!this.popup.IsReady)
				this.popup.ApplyVisibility(true);
			this.popup.Invalidate();
		}

		public void Dispose()
		{
			if (this.popup != null)
			{
				this.popup.Dispose();
				this.popup = null;
			}
		}
	}
}
