/*
 * Holds one command's display and run settings and keeps its state flags in one bit set. Enabled,
 * Visible and Checked each read and write one flag of that set through SetState, which marks the
 * owning CommandCollection dirty only when the flag really changes. Setting Checked to true on a
 * command with a nonzero group clears Checked on every other command of the owner with the same
 * group number. The owner comes from the internal constructor or SetOwner; without a
 * CommandCollection owner, no dirty mark is made and no group is cleared.
 */
using System;
using System.Collections.Generic;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms
{
	// One command of the chart's command table: what the toolbar buttons and menu items show and run.
	public class Command : ICommand
	{
		private readonly int id;
		private ICommandCollection commands;
		private string text;
		private string toolTip;
		private int imageIndex;
		private CommandStyle style;
		private int group;
		/// <summary>
		/// Starts enabled and visible, not checked.
		/// </summary>
		private CommandStates state = CommandStates.Enabled | CommandStates.Visible;
		/// <summary>
		/// Holds ids of sub-commands, not the commands themselves; the list object is fixed and is
		/// filled and cleared in place.
		/// </summary>
		private readonly List<int> subCommands = new List<int>();
		private int fixedMenuSize;
		private string controlTypeName;
		private int selectedItemIndex = -1;
		private Action<FillCommandMenuSubItemsArgs> fillMenuSubItems;

		public Command(int id)
		{
			this.id = id;
		}

		/// <summary>
		/// Ties the new command to its collection, so state changes can mark it dirty and Checked
		/// can reach the command's group.
		/// </summary>
		internal Command(int id, ICommandCollection commands) : this(id)
		{
			this.commands = commands;
		}

		public int ID
		{
			get { return this.id; }
		}

		public string Text
		{
			get { return this.text; }
			set { this.text = value; }
		}

		public string ToolTip
		{
			get { return this.toolTip; }
			set { this.toolTip = value; }
		}

		public int ImageIndex
		{
			get { return this.imageIndex; }
			set { this.imageIndex = value; }
		}

		public CommandStyle Style
		{
			get { return this.style; }
			set { this.style = value; }
		}

		// The first id of the radio group the command belongs to (0: none).
		public int Group
		{
			get { return this.group; }
			set { this.group = value; }
		}

		public CommandStates State
		{
			get { return this.state; }
			set { this.state = value; }
		}

		public bool Enabled
		{
			get { return (this.state & CommandStates.Enabled) != 0; }
			set { SetState(CommandStates.Enabled, value); }
		}

		public bool Visible
		{
			get { return (this.state & CommandStates.Visible) != 0; }
			set { SetState(CommandStates.Visible, value); }
		}

		public bool Checked
		{
			get { return (this.state & CommandStates.Checked) != 0; }
			set
			{
				SetState(CommandStates.Checked, value);
				// a checked radio command unchecks the other members of its group
				CommandCollection owner = this.commands as CommandCollection;
				// Only a set to true with a nonzero group clears the others, each through SetState
				// so the collection is marked dirty; unchecking touches no other command.
				if (value && this.group != 0 && owner != null)
				{
					foreach (Command other in owner.GetGroup(this.group))
					{
						if (other != this)
							other.SetState(CommandStates.Checked, false);
					}
				}
			}
		}

		public List<int> SubCommands
		{
			get { return this.subCommands; }
		}

		public ICommandCollection Commands
		{
			get { return this.commands; }
		}

		public int FixedMenuSize
		{
			get { return this.fixedMenuSize; }
			set { this.fixedMenuSize = value; }
		}

		public string ControlTypeName
		{
			get { return this.controlTypeName; }
			set { this.controlTypeName = value; }
		}

		public int SelectedItemIndex
		{
			get { return this.selectedItemIndex; }
			set { this.selectedItemIndex = value; }
		}

		// Fills the command's drop-down with items built at the time it opens.
		public Action<FillCommandMenuSubItemsArgs> FillMenuSubItemsDelegate
		{
			get { return this.fillMenuSubItems; }
			set { this.fillMenuSubItems = value; }
		}

		/// <summary>
		/// True when the style asks for sub-items or a color picker, when sub-command ids are
		/// listed, or when a fill delegate is set; any one of these is enough.
		/// </summary>
		internal bool HasSubItems
		{
			get
			{
				return (this.style & (CommandStyle.HasSubItems | CommandStyle.ColorPicker)) != 0 || this.subCommands.Count > 0
					|| this.fillMenuSubItems != null;
			}
		}

		/// <summary>
		/// Lets a collection take over a command it did not create, as CommandCollection.Init does
		/// for the user commands it keeps.
		/// </summary>
		internal void SetOwner(ICommandCollection owner)
		{
			this.commands = owner;
		}

		/// <summary>
		/// Comparing with the old state keeps a repeated set from marking the collection dirty,
		/// e.g. setting Enabled to true on an enabled command changes nothing.
		/// </summary>
		private void SetState(CommandStates flag, bool value)
		{
			CommandStates old = this.state;
			if (value)
				this.state |= flag;
			else
				this.state &= ~flag;
			if (old != this.state && this.commands is CommandCollection)
				((CommandCollection)this.commands).SetDirty();
		}

		/// <summary>
		/// Falls back to the id when no text is set, e.g. command 12 without text shows as 12.
		/// </summary>
		public override string ToString()
		{
			return this.text ?? this.id.ToString();
		}
	}
}
