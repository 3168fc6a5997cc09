/*
 * Keeps a chart's commands in one list and runs them by raising CommandEvent. Init rebuilds the
 * list: ids firstId to lastId are read from a resource table in order, so the command with id n
 * sits at index n - firstId, and commands outside that range are appended after them.
 * GetCommandIndexFromID relies on that layout for a direct lookup and falls back to a linear scan
 * otherwise. A dirty flag records changes made through Add or a command's state setters unless
 * IgnoreDirty is set, and Init clears it. Only commands outside the table range are persisted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace SysaVo.WinForms
{
	// The chart's commands. The built-in ones come from the "Tools.Commands" table: one string
	// a command, keyed by its id, "text|tooltip|image index|style|group|sub-command ids|editor type".
	public class CommandCollection : ICommandCollection, IPersistable, IEnumerable<Command>, IDisposable
	{
		/// <summary>
		/// Static, so one value is shared by every collection.
		/// </summary>
		private static CommandUI cmdUI;

		private readonly List<Command> commands = new List<Command>();
		private int firstId;
		private int lastId;
		private int rootId;
		private bool ignoreDirty;
		private bool dirty;
		private CommandEventHandler commandEvent;

		public CommandCollection()
		{
		}

		public static CommandUI CmdUI
		{
			get { return cmdUI; }
			set { cmdUI = value; }
		}

		public event CommandEventHandler CommandEvent
		{
			add { this.commandEvent += value; }
			remove { this.commandEvent -= value; }
		}

		public int Count
		{
			get { return this.commands.Count; }
		}

		public bool IgnoreDirty
		{
			get { return this.ignoreDirty; }
			set { this.ignoreDirty = value; }
		}

		public bool Dirty
		{
			get { return this.dirty; }
		}

		public int RootId
		{
			get { return this.rootId; }
		}

		// The command with this id, null if there is none.
		public Command this[int id]
		{
			get
			{
				int index = GetCommandIndexFromID(id);
				return (index < 0) ? null : this.commands[index];
			}
		}

		/// <summary>
		/// Returns the command already present for the id, so Add never puts an id in twice; only a
		/// new command marks the collection dirty.
		/// </summary>
		public Command Add(int id)
		{
			Command command = this[id];
			if (command != null)
				return command;
			command = new Command(id, this);
			this.commands.Add(command);
			SetDirty();
			return command;
		}

		public ICommand GetCommandFromIndex(int index)
		{
			return this.commands[index];
		}

		public int GetCommandIndexFromID(int id)
		{
			// Direct lookup when Init has set a range and the id is in it, e.g. firstId 100 and id
			// 105 give index 5; the count check keeps the index inside the list, and with lastId 0
			// the scan below is used.
			if (this.lastId > 0 && id >= this.firstId && id <= this.lastId && id - this.firstId < this.commands.Count)
				return id - this.firstId;
			// The scan finds ids outside the range, such as user commands appended after the table
			// ones.
			for (int i = 0; i < this.commands.Count; i++)
			{
				if (this.commands[i].ID == id)
					return i;
			}
			return -1;
		}

		public void Init(ResourceSet resources, int groupSize, int firstId, int lastId, int rootId)
		{
			// Splits the current commands before the range fields are overwritten, so IsBuiltIn
			// here still judges by the previous firstId and lastId.
			List<Command> userCommands = new List<Command>();
			Dictionary<int, Command> builtInCommands = new Dictionary<int, Command>();
			foreach (Command command in this.commands)
			{
				if (!IsBuiltIn(command.ID))
					userCommands.Add(command);
				else
					builtInCommands[command.ID] = command;
			}

			this.firstId = firstId;
			this.lastId = lastId;
			this.rootId = rootId;
			this.commands.Clear();

			// a command read again from the table stays the object the toolbars and the menu fillers hold
			for (int id = firstId; id <= lastId; id++)
			{
				Command command;
				if (builtInCommands.TryGetValue(id, out command))
				{
					// A reused command gets its default state and an empty sub-command list back
					// before its row is parsed again.
					command.State = CommandStates.Enabled | CommandStates.Visible;
					command.SubCommands.Clear();
				}
				else
					command = new Command(id, this);
				// Rows are keyed by the id in invariant digits, e.g. "105"; with no resource set
				// or no row the command still takes its slot, hidden, so the index layout holds.
				string row = (resources != null) ? resources.GetString(id.ToString(CultureInfo.InvariantCulture)) : null;
				if (row != null)
					ParseRow(command, row);
				else
					command.Visible = false;
				this.commands.Add(command);
			}

			// User commands follow the table ones and are re-owned by this collection.
			foreach (Command command in userCommands)
			{
				command.SetOwner(this);
				this.commands.Add(command);
			}
			// Clears the dirty mark that hiding and parsing above set, so a fresh Init counts as
			// unchanged.
			this.dirty = false;
		}

		private static void ParseRow(Command command, string row)
		{
			// Missing trailing parts read as empty through Part: an image index that does not
			// parse gives -1, an empty style gives None and a group that does not parse gives 0;
			// style names match ignoring case and sub-command ids are a comma list, e.g. "3,4".
			string[] parts = row.Split('|');
			command.Text = Part(parts, 0);
			command.ToolTip = Part(parts, 1);
			int number;
			command.ImageIndex = int.TryParse(Part(parts, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : -1;
			string style = Part(parts, 3);
			command.Style = string.IsNullOrEmpty(style) ? CommandStyle.None : (CommandStyle)Enum.Parse(typeof(CommandStyle), style, true);
			command.Group = int.TryParse(Part(parts, 4), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : 0;
			string subs = Part(parts, 5);
			if (!string.IsNullOrEmpty(subs))
			{
				foreach (string sub in subs.Split(','))
					command.SubCommands.Add(int.Parse(sub, CultureInfo.InvariantCulture));
			}
			string controlType = Part(parts, 6);
			if (!string.IsNullOrEmpty(controlType))
				command.ControlTypeName = controlType;
		}

		private static string Part(string[] parts, int index)
		{
			// Trims each part and gives an empty string for an index past the end, e.g. a row with
			// three parts gives empty for part 5.
			return (index < parts.Length) ? parts[index].Trim() : string.Empty;
		}

		/// <summary>
		/// Yields every command whose Group equals the value, the asking command included; the
		/// iterator walks the live list as it is read.
		/// </summary>
		internal IEnumerable<Command> GetGroup(int group)
		{
			foreach (Command command in this.commands)
			{
				if (command.Group == group)
					yield return command;
			}
		}

		internal void SetDirty()
		{
			if (!this.ignoreDirty)
				this.dirty = true;
		}

		// Runs a command, sent by the menu that ran it if any: a member of a radio group reports the group's first id and its offset.
		public bool FireCommand(int id, int subId, ICommandContext context, object sender = null)
		{
			// An unknown id still raises the event with the given ids; only a known but disabled
			// command is refused with false.
			Command command = this[id];
			if (command != null && !command.Enabled)
				return false;
			// E.g. command 23 in group 20 is sent as id 20 with subId 3; the group's first
			// command, whose Group equals its id, keeps its own id and the given subId.
			if (command != null && command.Group != 0 && command.Group != id)
			{
				subId = id - command.Group;
				id = command.Group;
			}
			CommandsEventArgs e = new CommandsEventArgs(id, subId, context, CommandEventNotify.Execute);
			// The collection itself is the sender when none is given.
			OnCommandEvent(sender ?? this, e);
			return true;
		}

		public void OnCommandEvent(object sender, CommandsEventArgs e)
		{
			if (this.commandEvent != null)
				this.commandEvent(sender, e);
		}

		private bool IsBuiltIn(int id)
		{
			// False for every id while lastId is 0, that is before Init sets a range.
			return this.lastId != 0 && id >= this.firstId && id <= this.lastId;
		}

		// Saves the commands added by the user ("id|text|tooltip"); the built-in ones come from the table.
		void IPersistable.Save(IPersistWriter writer)
		{
			// Keys are numbered over the saved commands only, e.g. Command0, Command1, and Count
			// is written only when nonzero; Load reads Count first, so without it nothing loads.
			int count = 0;
			foreach (Command command in this.commands)
			{
				if (IsBuiltIn(command.ID))
					continue;
				writer.Write("Command" + count.ToString(CultureInfo.InvariantCulture),
					command.ID.ToString(CultureInfo.InvariantCulture) + "|" + command.Text + "|" + command.ToolTip);
				count++;
			}
			if (count > 0)
				writer.Write("Count", count);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			int count = 0;
			reader.Read("Count", ref count);
			for (int i = 0; i < count; i++)
			{
				string row = null;
				// A missing row or one whose id does not parse is skipped; Add reuses a command
				// already present with that id, so loading twice adds no duplicate.
				if (!reader.Read("Command" + i.ToString(CultureInfo.InvariantCulture), ref row) || row == null)
					continue;
				string[] parts = row.Split('|');
				int id;
				if (!int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
					continue;
				Command command = Add(id);
				command.Text = Part(parts, 1);
				command.ToolTip = Part(parts, 2);
			}
		}

		// Drops the handlers and the fill delegates that tie the commands to a chart.
		public void Dispose()
		{
			// Afterwards the collection is empty and no handler is left to call.
			this.commandEvent = null;
			foreach (Command command in this.commands)
				command.FillMenuSubItemsDelegate = null;
			this.commands.Clear();
		}

		public IEnumerator<Command> GetEnumerator()
		{
			return this.commands.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.commands.GetEnumerator();
		}
	}
}
