/*
 * Ties a toolbar item to a command. It accepts a command ID before any host exists and resolves it
 * into a command-collection index and command object once a host can look it up. The CommandId
 * setter does the lookup, and ResolveCommandFromIndex reruns it lazily on each read and when a
 * host is assigned. The IPersistable methods read and write the ID, while the PropertyManager
 * tracks set and dirty state for the binary state methods.
 */
namespace DravoTec.WinForms
{
	using System.Drawing;
	using System.IO;
	using SysaVo.WinForms.Internal;
	
	public sealed class ToolBarItem : IPersistable, IPropertyManagerContainer
	{
		private DravoTec.WinForms.IToolBarItemHost _toolBar;
		private SysaVo.WinForms.Internal.ICommand _command;
		/// <summary>
		/// Holds a pending command ID while _command is null and the collection index once
		/// resolved; -1 means no command.
		/// </summary>
		private int _commandIndex;
		internal Rectangle bounds;

		private static readonly string[] propertyNames = new string[1] {
			"CommandId"
		};

		/// <summary>
		/// A single PropertyManager slot, index 0, covering CommandId.
		/// </summary>
		private PropertyManager manager = new PropertyManager(propertyNames, new int[1]);

		public ToolBarItem()
		{
		}

		public ToolBarItem(int commandId)
		{
			_commandIndex = commandId;
		}

		public ToolBarItem(CommandId commandId)
			: this((int)commandId)
		{
		}

		internal ToolBarItem(DravoTec.WinForms.IToolBarItemHost parent)
		{
			_toolBar = parent;
		}

		internal ToolBarItem(DravoTec.WinForms.IToolBarItemHost parent, int commandId)
			: this(parent)
		{
			CommandId = commandId;
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			manager.Save(writer);
			writer.Write("CommandId", CommandId);
		}

		void IPersistable.Load(IPersistReader reader)
		{
			manager.Load(reader);
			// e is true unless the reader uses the optimized style.
			bool e = ((reader.Style & PersistStyle.Optimized) == 0);
			bool a = false;
			if (manager.ShouldSerialize(reader, 0))
			{
				int commandId = 0;
				a = reader.Read("CommandId", ref commandId);
				if (a)
					CommandId = commandId;
			}

			// In the non-optimized style a missing value resets the ID to 0, while optimized
			// readers keep the current value.
			if (e && !a)
				CommandId = 0;
		}

		private void ResolveCommandFromIndex()
		{
			// A null _command means _commandIndex still holds an ID, so it is handed back to the
			// setter as one. After resolution this branch is skipped, so the stored index is never
			// reread as an ID.
			if (_command == null && _commandIndex != -1)
			{
				CommandId = _commandIndex;
			}
		}

        //
        // Summary:
        //     Gets or sets the identifier of the command of this toolbar item.
        //
        // Value:
        //     An integer value representing the command identifier of this toolbar item, or -1 if there is none.
        public int CommandId
        {
            get
            {
                // Yields -1 while the ID is still pending, for example before a host is attached.
                ResolveCommandFromIndex();
                if (_command != null)
                {
                    return _command.ID;
                }

                return -1;
            }
            set
            {
                if (value == -1)
                {
                    _commandIndex = -1;
                    _command = null;
                    return;
                }

                // With no host the ID stays pending until ToolBar is set.
                if (_toolBar == null)
                {
                    _commandIndex = value;
                    return;
                }

                ICommandCollection commands = ((IToolBar)_toolBar).Commands;
                // Example: if ID 42 sits at index 3, _commandIndex becomes 3, _command becomes
                // that command, and the getter returns 42.
                int commandIndex = commands.GetCommandIndexFromID(value);
                if (commandIndex != -1)
                {
                    _commandIndex = commandIndex;
                    _command = commands.GetCommandFromIndex(_commandIndex);
                    _toolBar.GetLayoutToolBar().UpdateItemLayout();
                }
                else
                {
                    // An ID not found in the collection stays pending and is retried on the next
                    // read.
                    _commandIndex = value;
                }
            }
        }

		internal int CommandIndex
		{
			get
			{
				ResolveCommandFromIndex();
				return _commandIndex;
			}
		}

		internal DravoTec.WinForms.IToolBarItemHost ToolBar
		{
			get
			{
				return _toolBar;
			}

			set
			{
				_toolBar = value;
				// Assigning a host resolves any pending ID right away.
				ResolveCommandFromIndex();
			}
		}

		internal ICommand Command
		{
		    get
			{
				ResolveCommandFromIndex();
				return _command;
			}
		}

		PropertyManager.ContainerCollection NestedPropertyManagers
		{
			get
			{
				return null;
			}
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter writer, int propertyAreaId, int version, bool prefetchPhase, out bool anyApplicableProperties, out bool anyApplicableAndDirtyProperties)
		{
			manager.SaveState(writer, propertyAreaId, version);
			// Reports whether any property is set, and whether any changed since the last
			// ResetDirty.
			anyApplicableProperties = manager.IsAnySet;
			anyApplicableAndDirtyProperties = manager.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader reader, int propertyAreaId, int version, bool prefetchPhase)
		{
			manager.RestoreFromState(reader, propertyAreaId, version);
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			manager.ResetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			manager.MakeSetDirty();
		}
	}
}
