/*
 * A small panel with a label and a text box that edits one setting of a group membership: the
 * numeric Step of a ByRange membership, or the Format text of any other kind. The box is filled
 * from the membership when the panel is built, and every text change writes back to it at once.
 * Double-clicking the box offers a fixed list of macros, and choosing one replaces the whole text,
 * which in turn writes to the membership.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using SysaVo.WinForms.Data;

namespace SysaVo.WinForms.Internal
{
	// Edits the parameter of a group membership: the label format, or the step of a range.
	public class GroupMembershipUserControl : UserControl
	{
		/// <summary>
		/// The membership object is edited in place, with no copy and no undo.
		/// </summary>
		private readonly GroupMemberships.Base membership;
		private readonly Label caption;
		private readonly MacroEditBox macroEdit;

		public GroupMembershipUserControl(GroupMemberships.Base membership)
		{
			this.membership = membership;
			this.caption = new Label();
			this.macroEdit = new MacroEditBox();
			this.SuspendLayout();
			this.caption.AutoSize = true;
			this.caption.Location = new Point(9, 10);
			this.caption.Text = membership is GroupMemberships.ByRange ? "Step" : "Format";
			this.macroEdit.Location = new Point(106, 7);
			this.macroEdit.Size = new Size(161, 20);
			// Filled before the TextChanged handler is attached, so the initial value is not
			// written back.
			this.macroEdit.Text = this.GetParameter();
			this.macroEdit.TextChanged += new EventHandler(this.OnMacroTextChanged);
			this.Controls.Add(this.caption);
			this.Controls.Add(this.macroEdit);
			this.Size = new Size(273, 34);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public MacroEditBox MacroEdit
		{
			get { return this.macroEdit; }
		}

		private string GetParameter()
		{
			GroupMemberships.ByRange range = this.membership as GroupMemberships.ByRange;
			if (range != null)
				return range.Step.ToString(CultureInfo.CurrentCulture);
			// A null Format shows as an empty box.
			return this.membership.Format ?? string.Empty;
		}

		private void OnMacroTextChanged(object sender, EventArgs e)
		{
			GroupMemberships.ByRange range = this.membership as GroupMemberships.ByRange;
			if (range != null)
			{
				double step;
				// Text that does not parse, or a step of zero or less, is ignored and the previous
				// Step stays. NumberStyles.Any also accepts currency symbols and group separators
				// of the current culture.
				if (double.TryParse(this.macroEdit.Text, NumberStyles.Any, CultureInfo.CurrentCulture, out step) && step > 0)
					range.Step = step;
			}
			else
			{
				// An empty box stores null, the reverse of GetParameter.
				this.membership.Format = this.macroEdit.Text.Length == 0 ? null : this.macroEdit.Text;
			}
		}

		// A text box with a drop-down list of format macros.
		public class MacroEditBox : TextBox
		{
			private static readonly string[] Macros = { "yyyy", "MMM yyyy", "MM/yyyy", "d", "N0", "N2" };
			private ContextMenuStrip dropDown;

			public bool IsDropDownVisible
			{
				get { return this.dropDown != null && this.dropDown.Visible; }
			}

			protected override void OnMouseDoubleClick(MouseEventArgs e)
			{
				base.OnMouseDoubleClick(e);
				// The menu is built on the first double-click and reused after that; Dispose frees
				// it.
				if (this.dropDown == null)
				{
					this.dropDown = new ContextMenuStrip();
					foreach (string macro in Macros)
						this.dropDown.Items.Add(macro, null, new EventHandler(this.OnMacroClick));
				}
				// Opens just under the box's bottom-left corner.
				this.dropDown.Show(this, new Point(0, this.Height));
			}

			private void OnMacroClick(object sender, EventArgs e)
			{
				// Replaces the whole text, not just the caret position; the resulting TextChanged
				// writes the macro into the membership.
				this.Text = ((ToolStripItem)sender).Text;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && this.dropDown != null)
					this.dropDown.Dispose();
				base.Dispose(disposing);
			}
		}
	}
}
