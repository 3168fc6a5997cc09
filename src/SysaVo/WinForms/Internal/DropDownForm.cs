/*
 * A base pop-up window that is topmost and shown without taking activation; while it is visible it
 * sits in a static list of open drop-downs. It hides on Escape, on its own deactivation unless a
 * subclass declines, and on Move or Deactivate of its owner, which it subscribes to when
 * ShowDropDown(true) shows it. Hiding also hides InnerForm. Dispose takes the form out of the list
 * and unsubscribes from the owner.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace SysaVo.WinForms.Internal
{
	// A borderless pop-up window that shows next to a control without taking the focus,
	// and hides itself when its owner window moves or loses the focus.
	public class DropDownForm : Form
	{
		/// <summary>
		/// Shared by every instance in the process; OnVisibleChanged keeps it up to date and
		/// IsThereAnyDropDown reads it.
		/// </summary>
		private static readonly List<DropDownForm> shown = new List<DropDownForm>();

		private Form innerForm;
		private Form hookedOwner;

		public DropDownForm()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.TopMost = true;
			this.KeyPreview = true;
		}

		// The pop-up this one opened (a menu), closed with it.
		public Form InnerForm
		{
			get { return this.innerForm; }
			set { this.innerForm = value; }
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		// Whether any drop-down window is open now.
		public bool IsThereAnyDropDown()
		{
			return shown.Count > 0;
		}

		/// <summary>
		/// A subclass returns false to stay open when another window takes the focus; ContextMenu
		/// does this and closes itself.
		/// </summary>
		protected virtual bool CanCloseOnDeactivate()
		{
			return true;
		}

		/// <summary>
		/// Runs on each Move or Deactivate of the hooked owner; by default it hides the pop-up.
		/// </summary>
		protected virtual void OnFormEvent(EventArgs e)
		{
			ShowDropDown(false);
		}

		public void ShowDropDown(bool show)
		{
			if (show)
			{
				if (!this.Visible)
				{
					// Hooking before the show means any later move or deactivation of the owner
					// hides this window.
					HookOwner();
					if (this.Owner != null)
						Show(this.Owner);
					else
						Show();
				}
				return;
			}
			if (this.innerForm != null && this.innerForm.Visible)
				this.innerForm.Hide();
			if (this.Visible)
				Hide();
		}

		private void HookOwner()
		{
			// Handlers are swapped only when Owner has changed since the last hook, so repeated
			// shows never subscribe twice.
			if (this.hookedOwner == this.Owner)
				return;
			if (this.hookedOwner != null)
			{
				this.hookedOwner.Move -= OnOwnerEvent;
				this.hookedOwner.Deactivate -= OnOwnerEvent;
			}
			this.hookedOwner = this.Owner;
			if (this.hookedOwner != null)
			{
				this.hookedOwner.Move += OnOwnerEvent;
				this.hookedOwner.Deactivate += OnOwnerEvent;
			}
		}

		private void OnOwnerEvent(object sender, EventArgs e)
		{
			OnFormEvent(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (this.Visible)
			{
				// The check keeps each form in the list at most once, even if it becomes visible
				// again.
				if (!shown.Contains(this))
					shown.Add(this);
			}
			else
			{
				shown.Remove(this);
			}
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (CanCloseOnDeactivate())
				ShowDropDown(false);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.Escape)
				ShowDropDown(false);
		}

		protected override void Dispose(bool disposing)
		{
			// The form leaves the list even when disposing is false, so a finalized form is not
			// counted as open.
			shown.Remove(this);
			if (disposing && this.hookedOwner != null)
			{
				this.hookedOwner.Move -= OnOwnerEvent;
				this.hookedOwner.Deactivate -= OnOwnerEvent;
				this.hookedOwner = null;
			}
			base.Dispose(disposing);
		}
	}
}
