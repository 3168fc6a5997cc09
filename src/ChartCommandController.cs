/*
 * Connects a chart to its command collection. The static setup loads the command resources and
 * initialises the collection. It also installs menu-fill delegates that rebuild the sort, filter,
 * series-field, axis-label, pivot, group and view sub-menus from the current data fields each time
 * one is filled. After SubscribeCommands, each CommandEvent goes through HandleCommandUI, then to
 * the event's context or to ExecuteCommand, and is then committed or cancelled as a reversible
 * operation. UpdateCommandStates copies chart state into command flags for the groups named by its
 * RepaintFlags, and the Move methods reorder the transformer's pivoting and grouping collections.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Resources;
using System.Security;
using System.Windows.Forms;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Expressions;
using SysaVo.WinForms.Data.Internal;
using DravoTec.WinForms.Internal.UI;

namespace DravoTec.WinForms {

	/// <summary>
	/// Static members work from a Chart argument alone. Instance members dereference chart and
	/// ambient, so SubscribeCommands must run before any of them, or they fail on a null chart.
	/// </summary>
	internal class ChartCommandController {

		internal const CommandId ToolsMenuId = (CommandId)29951;
		internal const CommandId ToolsRootCommandId = (CommandId)29952;
		internal const string ToolsCommandsKey = "Tools.Commands";
		internal const int CommandGroupSize = 16;
		private const int RotationStep = 15;
		/// <summary>
		/// Lowest internal command id. Code turns an id into a zero-based collection index by
		/// subtracting this value, so 29440 maps to index 0 and LastInternalCommandId (30207) maps
		/// to index 767.
		/// </summary>
		private const int FirstCommandId = 29440;
		private const int LastInternalCommandId = 30207;

		private Chart chart;
		private IAmbient ambient;
		/// <summary>
		/// When set, the next command event first calls chart.EndUpdate(false) and clears the flag,
		/// so an update left open is closed before the command runs.
		/// </summary>
		internal bool DeferredUpdate;
		/// <summary>
		/// Compaction intervals in days, indexed by the sub-item number of the compact command,
		/// where entry 0 means no compaction. Both ExecuteCommand and UpdateCommandStates scale an
		/// entry by 86,400,000, the number of milliseconds in a day, before using it.
		/// </summary>
		private double[] compactDays = new double[] { 0d, 1d, 7d, 30d, 90d, 365d };

		internal ChartCommandController() {
		}

		/// <summary>
		/// The same object is stored as both Chart and IAmbient, because ambient-level attributes
		/// such as typeProp, fillMode and ScaleInfo are read through the interface. The handler
		/// stays attached to the collection, and nothing here detaches it.
		/// </summary>
		internal void SubscribeCommands(Chart chart) {
			this.chart = chart;
			this.ambient = chart;
			ICommandCollection commands = this.chart.Commands;
			commands.CommandEvent += new CommandEventHandler(OnCommandEvent2);
		}

		#region EnsureCommandUI()

		/// <summary>
		/// Creates the shared static CommandUI only on the first call; later calls return at once
		/// and keep the existing instance.
		/// </summary>
		internal static void EnsureCommandUI() {
			if (CommandCollection.CmdUI != null) return;
			CommandCollection.CmdUI = new CommandUI();
		}

		#endregion

		#region InitializeCommands()

		/// <summary>
		/// CmdUI must exist before Init runs, so EnsureCommandUI comes first. The literal arguments
		/// to Init equal ToolsCommandsKey, CommandGroupSize, FirstCommandId, LastInternalCommandId
		/// and ToolsRootCommandId.
		/// </summary>
		internal static void InitializeCommands(Chart chart, bool setupAnalysis, bool reserved) {
			EnsureCommandUI();

			ResourceSet resourceSet = chart.LoadResourceSet("Tools.Commands", null);
			chart.SetupAnalysisHandler(setupAnalysis);
			ICommandCollection commands = chart.Commands;
			commands.Init(resourceSet, 16, 29440, 30207, 29952);

			// Each Fill helper below skips its command when a fill delegate is already set.
			// Calling this method again therefore keeps the first delegates and does not stack new
			// ones.
			chart.RequestRepaint(RepaintFlags.CommandsAll);
			SortFill(chart);
			FilterFill(chart, CommandId.ItemFiltering, false);
			FilterFill(chart, CommandId.GroupFiltering, true);
			FieldFill(chart);
			LabelFill(chart);
			PivotFill(chart);
			ViewSelectFill(chart);
		}

		#endregion

		/// <summary>
		/// Maps an id to its zero-based index by subtracting FirstCommandId;
		/// CommandId.DataAnalysisViews and the other ids used below must lie in the internal range
		/// for this to land inside the collection.
		/// </summary>
		private ICommand GetCommand(CommandId id)
		{
			return ((ICommandCollection)chart.Commands).GetCommandFromIndex((int) id - FirstCommandId);
		}

		/// <summary>
		/// One helper serves both item filtering and group filtering. forGroups selects which
		/// transformer filter is read and written back, and it also decides whether CountDataField
		/// fields are offered.
		/// </summary>
		private static void FilterFill(Chart chart, CommandId id, bool forGroups) {
			Command command = chart.Commands[(int)id];
			if (command.FillMenuSubItemsDelegate != null)
				return;

			command.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
				DataFieldCollection fields = chart.DataSourceSettings.DataFields;
				IDataAnalysisTransformer transformer = chart.DataSourceSettings.DataAnalysisTransformer;

				// Create may return the transformer's own filter or a different collection built
				// from it. The code below tells these apart by reference.
				FilterConditionCollection filtering = FilterConditionCollection.Create(forGroups ? transformer.GroupsFilter : transformer.ItemsFilter, fields);

				// Only a collection that differs from the current filter needs a handler: on
				// ConditionsChanged it is assigned back to the transformer and the chart is
				// rebound and repainted. A new handler is attached on every menu fill.
				if (filtering != (forGroups ? transformer.GroupsFilter : transformer.ItemsFilter)) {
					EventHandler onConditionsChanged = delegate (object s, EventArgs e) {
						if (forGroups) {
							transformer.GroupsFilter = (IFilteringCondition)filtering;
						} else {
							transformer.ItemsFilter = (IFilteringCondition)filtering;
						}

						chart.Repaint(RepaintFlags.Invalidate | RepaintFlags.DataBind | RepaintFlags.ApplyToAll);
					};
					filtering.ConditionsChanged += onConditionsChanged;
				}

				// A single holder is shared by every item of this menu, so each item works on the
				// same filtering collection.
				FilterItem.FilterConditionHolder holder = new FilterItem.FilterConditionHolder(chart, filtering, forGroups);

				List<FilterItem> list = new List<FilterItem>();
				List<FilterItem> items = new List<FilterItem>();

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					// Fields that cannot be filtered or are hidden are left out. Count fields are
					// offered only when filtering groups.
					if (!field.CanFilterBy || !field.Visible ||
						(!forGroups && field is CountDataField))
						continue;

					FilterItem item = new FilterItem(field, fieldIndex, holder);

					FieldFiltering condition = filtering[field];

					// A field counts as active only if its filter is enabled or on and it has at
					// least one condition. Active fields go under the FilteringBy label, and the
					// rest follow the FilterAlsoBy or FilterBy label.
					if ((condition.Enabled || condition.FilterOn) && condition.Conditions.Count > 0) {
						list.Add(item);
					} else {
						items.Add(item);
					}
				}

				// Example: if 2 of 5 fields have active conditions, the menu is the FilteringBy
				// item, those 2 fields, FilterAlsoBy, then the other 3. If none are active, it is
				// FilterBy followed by all 5.
				if (list.Count > 0) {
					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("FilteringBy"), false,
						-2, holder));

					foreach (FilterItem item in list) {
						args.MenuItems.Add(item);
					}

					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("FilterAlsoBy"), true,
						-3, holder));
				} else {
					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("FilterBy"), true,
						-4, holder));
				}

				foreach (FilterItem item in items) {
					args.MenuItems.Add(item);
				}
			};
		}

		/// <summary>
		/// Fills the analysis-view menu with the command's own sub-commands, then one entry per
		/// saved view.
		/// </summary>
		private static void ViewSelectFill(Chart chart) {
			Command command = chart.Commands[29547];

			if (command.FillMenuSubItemsDelegate != null)
				return;

			command.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
				// These two visibilities must be set before GetItems so that the generated list
				// already reflects whether a current view exists and whether any views exist.
				chart.Commands[29604].Visible = (chart.DataAnalysisViews.Current == null) ? false : true;
				chart.Commands[29568].Visible = (chart.DataAnalysisViews.Count > 0) ? true : false;

				CommandMenuItem.GetItems(chart.Commands, command, args.MenuItems, (CommandEventHandler)null, false, (CommandEventHandler)null, (ICommandContext)null);

				// ForceList is set only on the items GetItems produced; the view entries added
				// below keep their default.
				foreach (IContextMenuItem menuItem in args.MenuItems) {
					menuItem.ForceList = true;
				}

				// With no views, the menu holds only the standard sub-commands, without the
				// AvailableViews label.
				if (chart.DataAnalysisViews.Count == 0)
					return;

				ContextMenuItemBase.ChartPaintHolder holder = new ContextMenuItemBase.ChartPaintHolder(chart);

				args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("AvailableViews"), true, -2, holder));

				for (int viewIndex = 0; viewIndex < chart.DataAnalysisViews.Count; viewIndex++) {
					DataAnalysisView view = chart.DataAnalysisViews[viewIndex];

					args.MenuItems.Add(new DataAnalysisViewMenuItem(view, viewIndex, holder));
				}
			};
		}

		/// <summary>
		/// Lists measure fields in two passes. Visible measures already bound to a series come
		/// first, followed by visible measures that have no series and are not used for pivoting.
		/// </summary>
		private static void FieldFill(Chart chart) {
			Command command = chart.Commands[29601];

			if (command.FillMenuSubItemsDelegate != null)
				return;

			command.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
				ContextMenuItemBase.ChartPaintHolder holder = new ContextMenuItemBase.ChartPaintHolder(chart);
				DataFieldCollection fields = chart.DataSourceSettings.DataFields;

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					if (chart.FindSeriesByBinding(field.ID) == null || !field.IsMeasure || !field.Visible)
						continue;

					args.MenuItems.Add(new SeriesFieldItem(field, fieldIndex, holder));
				}

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					if (chart.FindSeriesByBinding(field.ID) != null || !field.IsMeasure || !field.Visible)
						continue;

					// Pivoting is checked only when a transformer exists, because the pivoting
					// collection is reached through the transformer.
					if (chart.DataSourceSettings.HasDataAnalysisTransformer &&
						chart.DataSourceSettings.DataAnalysisTransformer.Pivoting.Contains(field))
						continue;

					args.MenuItems.Add(new SeriesFieldItem(field, fieldIndex, holder));
				}

				// Fields can be removed between fills, so a remembered selection past the last
				// field index is reset to -1. For example, with 4 fields an index of 4 is cleared,
				// while 3 is kept.
				if (command.SelectedItemIndex > fields.Count - 1)
					command.SelectedItemIndex = -1;
			};
		}

		/// <summary>
		/// Lists label fields for the axis the menu was opened on: fields already labelling that
		/// axis come first, then unused fields whose usage makes them labels.
		/// </summary>
		private static void LabelFill(Chart chart) {
			Command command = chart.Commands[29602];

			if (command.FillMenuSubItemsDelegate != null)
				return;

			command.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
				ContextMenuItemBase.ChartPaintHolder holder = new ContextMenuItemBase.ChartPaintHolder(chart);

				AxisX axis;
				// The context must be either an AxisScale, in which case its Axis is used, or the
				// AxisX itself. Any other context makes the cast throw.
				if (args.Context is AxisScale)
					axis = (AxisX)((AxisScale)args.Context).Axis;
				else
					axis = (AxisX)args.Context;

				DataFieldCollection fields = chart.DataSourceSettings.DataFields;

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					if (!field.Visible || field is ImageDataField || chart.FindAxisByLabel(field.ID) != axis)
						continue;

					args.MenuItems.Add(new Internal.UI.XAxisField(field, fieldIndex, holder));
				}

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					// When no usage is set explicitly (the enum's default value), it is derived
					// from the field with dates treated as labels. A date field with no explicit
					// usage can therefore appear here as a label candidate.
					DataFieldUsage usage = DataFieldChartExtensions.GetChartExtendedSettings(field).Usage;
					if (usage == default(DataFieldUsage))
						usage = DataFieldMappingCollection.FieldUsageFromType(field, DataSourceStyles.DatesAsLabels);

					if (!field.Visible || field is ImageDataField || chart.FindAxisByLabel(field.ID) != null)
						continue;

					if (usage == DataFieldUsage.Label || usage == DataFieldUsage.KeyLabel)
						args.MenuItems.Add(new Internal.UI.XAxisField(field, fieldIndex, holder));
				}

				if (command.SelectedItemIndex > fields.Count - 1)
					command.SelectedItemIndex = -1;
			};
		}

		/// <summary>
		/// Installs two delegates, one for the pivot menu and one for the group menu. Each is
		/// guarded on its own, so one can be installed while the other is already set.
		/// </summary>
		private static void PivotFill(Chart chart) {
			Command pivotCommand = chart.Commands[29543];

			if (pivotCommand.FillMenuSubItemsDelegate == null) {
				pivotCommand.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
					// Both menus stay empty when there is no transformer, because pivoting and
					// grouping live on it.
					if (!chart.DataSourceSettings.HasDataAnalysisTransformer)
						return;

					DataFieldCollection fields = chart.DataSourceSettings.DataFields;
					DataFieldCollection pivoting = chart.DataSourceSettings.DataAnalysisTransformer.Pivoting;
					DataFieldCollection grouping = chart.DataSourceSettings.DataAnalysisTransformer.Grouping;
					ContextMenuItemBase.ChartPaintHolder holder = new ContextMenuItemBase.ChartPaintHolder(chart);

					for (int pivotIndex = 0; pivotIndex < pivoting.Count; pivotIndex++) {
						DataField field = pivoting[pivotIndex];

						// Fields that are also grouped or are bound to a series are not shown as
						// current pivots.
						if (!field.Visible || grouping.Contains(field) || chart.FindSeriesByBinding(field.ID) != null)
							continue;

						// The PivotingBy label is added just before the first current pivot, so it
						// appears only when at least one pivot passes the filter above.
						if (args.MenuItems.Count == 0) {
							args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("PivotingBy"), false,
								-2, holder));
						}

						int fieldIndex = fields.IndexOf(field);
						args.MenuItems.Add(new PivotFieldItem(field, fieldIndex, holder, true));
					}

					// The next label depends on whether a current pivot was listed. A non-empty
					// menu gets PivotAlsoBy and an empty one gets PivotBy, and candidate fields
					// follow either way.
					if (args.MenuItems.Count != 0) {
						args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("PivotAlsoBy"), true,
							-4, holder));
					} else {
						args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("PivotBy"), true,
							-3, holder));
					}

					for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
						DataField field = fields[fieldIndex];

						// A candidate must allow pivoting, be visible, be in neither collection
						// and have no series binding.
						if (!field.CanPivotBy || !field.Visible || pivoting.Contains(field) ||
							grouping.Contains(field) || chart.FindSeriesByBinding(field.ID) != null)
							continue;

						args.MenuItems.Add(new PivotFieldItem(field, fieldIndex, holder, true));
					}

					if (pivotCommand.SelectedItemIndex > fields.Count - 1)
						pivotCommand.SelectedItemIndex = -1;
				};
			}

			Command groupCommand = chart.Commands[29544];

			if (groupCommand.FillMenuSubItemsDelegate != null)
				return;

			groupCommand.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
				if (!chart.DataSourceSettings.HasDataAnalysisTransformer)
					return;

				DataFieldCollection fields = chart.DataSourceSettings.DataFields;
				DataFieldCollection pivoting = chart.DataSourceSettings.DataAnalysisTransformer.Pivoting;
				DataFieldCollection grouping = chart.DataSourceSettings.DataAnalysisTransformer.Grouping;
				ContextMenuItemBase.ChartPaintHolder holder = new ContextMenuItemBase.ChartPaintHolder(chart);

				for (int groupIndex = 0; groupIndex < grouping.Count; groupIndex++) {
					DataField field = grouping[groupIndex];

					// Grouped fields that are also pivoted are not listed here; the pivot menu
					// skips the same fields, so such a field shows in neither menu as current.
					if (!field.Visible || pivoting.Contains(field))
						continue;

					if (args.MenuItems.Count == 0) {
						args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("GroupingBy"), false,
							-2, holder));
					}

					int fieldIndex = fields.IndexOf(field);
					args.MenuItems.Add(new PivotFieldItem(field, fieldIndex, holder, false));
				}

				if (args.MenuItems.Count != 0) {
					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("GroupAlsoBy"), true,
						-4, holder));
				} else {
					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("GroupBy"), true,
						-3, holder));
				}

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					// The candidate rule mirrors the pivot menu but uses CanGroupBy and does not
					// check series bindings.
					if (!field.CanGroupBy || !field.Visible || grouping.Contains(field) || pivoting.Contains(field))
						continue;

					args.MenuItems.Add(new PivotFieldItem(field, fieldIndex, holder, false));
				}

				if (groupCommand.SelectedItemIndex > fields.Count - 1)
					groupCommand.SelectedItemIndex = -1;
			};
		}

		/// <summary>
		/// Lists current sort fields in sorting order, then every remaining sortable, visible
		/// field.
		/// </summary>
		private static void SortFill(Chart chart) {
			Command command = chart.Commands[29585];

			if (command.FillMenuSubItemsDelegate != null)
				return;

			command.FillMenuSubItemsDelegate = delegate (FillCommandMenuSubItemsArgs args) {
				if (!chart.DataSourceSettings.HasDataAnalysisTransformer)
					return;

				ContextMenuItemBase.ChartPaintHolder holder = new ContextMenuItemBase.ChartPaintHolder(chart);
				DataFieldCollection fields = chart.DataSourceSettings.DataFields;
				DataFieldCollection sorting = chart.DataSourceSettings.DataAnalysisTransformer.Sorting;

				// The SortingBy label depends only on sorting.Count, so it is added even when
				// every sorted field is hidden and skipped.
				if (sorting.Count > 0) {
					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("SortingBy"), false,
						-2, holder));

					for (int sortIndex = 0; sortIndex < sorting.Count; sortIndex++) {
						DataField field = sorting[sortIndex];

						if (!field.Visible)
							continue;

						int fieldIndex = fields.IndexOf(field);
						args.MenuItems.Add(new SortingMenuItem(field, fieldIndex, holder));
					}

					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("SortAlsoBy"), true,
						-3, holder));
				} else {
					args.MenuItems.Add(new ContextMenuItem(Chart.GetStringResource("SortBy"), true,
						-4, holder));
				}

				for (int fieldIndex = 0; fieldIndex < fields.Count; fieldIndex++) {
					DataField field = fields[fieldIndex];

					if (!field.CanSortBy || !field.Visible || sorting.Contains(field))
						continue;

					args.MenuItems.Add(new SortingMenuItem(field, fieldIndex, holder));
				}

				if (command.SelectedItemIndex > fields.Count - 1)
					command.SelectedItemIndex = -1;
			};
		}


		/// <summary>
		/// Updates the six per-axis commands whose ids run consecutively from AxisGrid (Y) or
		/// AxisXGrid (X). In order they reflect major grid visible, interlaced, axis visible,
		/// labels shown, non-zero label angle and two-level labels.
		/// </summary>
		internal void UpdateAxisCommands(ICommandCollection commands, bool forAxisY)
		{
			Axis axis;
			CommandId id;
			if (forAxisY)
			{
				axis = chart.AxisY;
				id = CommandId.AxisGrid;
			} else {
				axis = chart.AxisX;
				id = CommandId.AxisXGrid;
			}

			// All six are enabled only when the ambient gallery type has the Axis property.
			bool enable = (this.ambient.GlobalAttributes.typeProp & GalleryProp.Axis) == 0 ? false : true;

			ICommand cmd = commands.GetCommandFromIndex((int) id - FirstCommandId);
			cmd.Checked = axis.Grids.Major.Visible;
			cmd.Enabled = enable;
			id = (CommandId)((int)id + 1);

			cmd = commands.GetCommandFromIndex((int) id - FirstCommandId);
			cmd.Checked = axis.Grids.Interlaced;
			cmd.Enabled = enable;
			id = (CommandId)((int)id + 1);

			cmd = commands.GetCommandFromIndex((int) id - FirstCommandId);
			cmd.Checked = axis.Visible;
			cmd.Enabled = enable;
			id = (CommandId)((int)id + 1);

			cmd = commands.GetCommandFromIndex((int) id - FirstCommandId);
			// Checked means the HideText style bit is clear, that is, labels are shown.
			cmd.Checked = (axis.Style & AxisStyles.HideText) == 0;
			cmd.Enabled = enable;
			id = (CommandId)((int)id + 1);

			cmd = commands.GetCommandFromIndex((int) id - FirstCommandId);
			cmd.Checked = axis.LabelAngle != 0;
			cmd.Enabled = enable;
			id = (CommandId)((int)id + 1);

			cmd = commands.GetCommandFromIndex((int) id - FirstCommandId);
			cmd.Checked = (axis.Style & AxisStyles.Show2Levels) != 0;
			cmd.Enabled = enable;
			id = (CommandId)((int)id + 1);

			// This fixed index is set by both calls, once for each axis. It is visible only when
			// the chart allows changing both the axis step and the logarithmic scale.
			cmd = commands.GetCommandFromIndex(132);
			cmd.Visible = chart.CanChange(AllowChanges.AxisStep)
				&& chart.CanChange(AllowChanges.LogarithmicScale);
		}

		/// <summary>
		/// Checks the bar's command when the bar is visible and returns the same value to the
		/// caller.
		/// </summary>
		internal static bool UpdateBarCommand(ICommandCollection commands, IDockableBar bar, CommandId id) {
			ICommand command = commands.GetCommandFromIndex((int)id - FirstCommandId);
			bool visible = ToolBarHelper.IsBarVisible(bar);
			command.Checked = visible;
			return visible;
		}

		/// <summary>
		/// Nothing is updated unless the chart serialises its commands. Each flag-gated block runs
		/// only for its flag, while everything from the drill commands down runs on every call.
		/// </summary>
		internal void UpdateCommandStates(RepaintFlags flags)
		{
			if (!chart.ShouldSerializeCommands())
				return;

			ICommand command;
			ICommandCollection commands = chart.Commands;

			// XY means the gallery type has axes; some commands below and the zoom command depend
			// on it.
			bool isXY = (this.ambient.GlobalAttributes.typeProp & GalleryProp.Axis) == 0 ? false : true;

			if ((flags & RepaintFlags.CommandsOther) != 0) {

				command = commands.GetCommandFromIndex(25);
				command.Enabled = chart.CanChange(AllowChanges.Fonts);

				bool allowClipboard = chart.CanChange(AllowChanges.Clipboard);
				command = commands.GetCommandFromIndex(17);
				command.Enabled = allowClipboard;

				bool allowPrint = chart.CanChange(AllowChanges.Print);

				command = commands.GetCommandFromIndex(2);
				command.Enabled = allowPrint;

				command = commands.GetCommandFromIndex(3);
				command.Enabled = allowPrint;

				command = commands.GetCommandFromIndex(81);
				command.Enabled = allowPrint;

				command = commands.GetCommandFromIndex(4);
				command.Enabled = allowPrint;

				// AxesStyle and fillMode are used as offsets from 41 and 45, so the command
				// matching the current value is checked. ExecuteCommand maps the sub-item number n
				// back to these enums the same way. Only Checked = true is set here.
				command = commands.GetCommandFromIndex(41 + (int) chart.AxesStyle);
				command.Checked = true;

				command = commands.GetCommandFromIndex(45 + (int) this.ambient.GlobalAttributes.fillMode);
				command.Checked = true;

				command = commands.GetCommandFromIndex(54);
				command.Checked = chart.Antialiasing;

				command = commands.GetCommandFromIndex(59);
				command.Enabled = isXY;

				command = commands.GetCommandFromIndex(72);
				command.Enabled = isXY;

				command = commands.GetCommandFromIndex(26);
				command.Checked = this.ambient.GlobalAttributes.pointLabels.visible;

				bool visible = chart.CanChange(AllowChanges.Titles);
				command = commands.GetCommandFromIndex(158);
				command.Visible = visible;

				command = commands.GetCommandFromIndex(75);
				command.Visible = visible;

				command = commands.GetCommandFromIndex(74);
				command.Visible = visible;

				command = commands.GetCommandFromIndex(135);
				command.Visible = visible;

				command = commands.GetCommandFromIndex(36);
				command.Visible = visible;

				command = commands.GetCommandFromIndex(10);
				command.Visible = visible;

				// When the chart does not serialise a bar, null is passed in place of the bar.
				UpdateBarCommand(commands, chart.ShouldSerializeToolBar() ? chart.ToolBar : null, CommandId.ToolBar);
				UpdateBarCommand(commands, chart.ShouldSerializeMenuBar() ? chart.MenuBar : null, CommandId.MenuBar);
				UpdateBarCommand(commands, chart.ShouldSerializeDataGrid() ? chart.DataGrid : null, CommandId.DataGrid);
				UpdateBarCommand(commands, chart.ShouldSerializeLegendBox() ? chart.LegendBox : null, CommandId.LegendBox);

				command = commands.GetCommandFromIndex(53);
				command.Enabled = chart.Personalize.CanRestore;

				command = commands.GetCommandFromIndex(52);
				command.Enabled = chart.Personalize.Enabled;

				command = commands.GetCommandFromIndex(51);
				command.Enabled = chart.Personalize.Enabled;

				// Index 10 was made visible above. It is enabled only when titles may change and
				// either there are no titles or the first title is not rich text.
				command = commands.GetCommandFromIndex(10);
				command.Enabled = chart.CanChange(AllowChanges.Titles)
					&& (chart.Titles.Count == 0 || !chart.Titles[0].RichText);

				command = commands.GetCommandFromIndex(74);
				command.State = CommandStates.Enabled | CommandStates.Repeat;

				command = commands.GetCommandFromIndex(75);
				command.State = CommandStates.Enabled | CommandStates.Repeat;

				command = commands.GetCommandFromIndex(141);
				command.Enabled = chart.UndoRedo.CanUndo;

				command = commands.GetCommandFromIndex(142);
				command.Enabled = chart.UndoRedo.CanRedo;

				command = commands.GetCommandFromIndex(88);
				command.Text = string.Empty;

				command = commands.GetCommandFromIndex(89);
				command.Text = string.Empty;
			}

			if ((flags & RepaintFlags.CommandsAxis) != 0)
			{
				this.UpdateAxisCommands(commands, true);
				this.UpdateAxisCommands(commands, false);

				// Compaction is reflected only when X-axis labels are dates.
				if (chart.AxisX.LabelsFormat.IsDate)
				{
					double dataCompactTicks = (double) chart.Data.CompactedBy;
					int n = 0;

					// Picks the first interval that covers the data's compaction. For example,
					// CompactedBy = 604,800,000 fails at 0 and at 86,400,000 but passes at 7 days,
					// so n = 2 and index 98 is checked. If no entry covers it, n stays 0.
					for (int i = 0; i < this.compactDays.Length; i++)
					{
						if (this.compactDays[i] * 86400000.0 >= dataCompactTicks)
						{
							n = i;
							break;
						}
					}

					commands.GetCommandFromIndex(96 + n).Checked = true;

					commands.GetCommandFromIndex(95).Checked = true;
				}
			}

			if ((flags & RepaintFlags.Commands3D) != 0)
			{
				bool is3D = chart.View3D.Enabled;

				command = commands.GetCommandFromIndex(5);
				command.Checked = is3D;

				command.Enabled = ((this.ambient.GlobalAttributes.typeProp & GalleryProp.No3D) == 0 && chart.CanChange(AllowChanges.View3D));

				// Rotation commands need 3D on, permission to rotate, and a gallery type without
				// No3D or No3DView. The two commands read after that also require the view to be
				// rotated.
				bool enable = is3D && chart.CanChange(AllowChanges.Rotate)
					&& (this.ambient.GlobalAttributes.typeProp & (GalleryProp.No3D | GalleryProp.No3DView)) == 0;

				command = commands.GetCommandFromIndex(58);
				command.Enabled = enable;

				command.Checked = chart.View3D.Rotated;
				enable = chart.View3D.Rotated && enable;

				command = commands.GetCommandFromIndex(57);
				command.Enabled = enable;

				command = commands.GetCommandFromIndex(56);
				command.Enabled = enable;

				command = commands.GetCommandFromIndex(7);
				command.Checked = chart.View3D.Cluster;
				// Cluster is enabled only in 3D and only for types that neither require nor forbid
				// clustering.
				command.Enabled = is3D && ((this.ambient.GlobalAttributes.typeProp &
					(GalleryProp.MustCluster | GalleryProp.NoCluster)) == 0);
			}

			// Zoom depends on both the XY test and the 3D rotation, so it is refreshed when either
			// group is requested. It is enabled for XY charts or types that force zoom, but not
			// while rotated.
			if ((flags & (RepaintFlags.CommandsOther | RepaintFlags.Commands3D)) != 0)
			{
				command = commands.GetCommandFromIndex(8);
				command.Enabled = ((isXY || (this.ambient.GlobalAttributes.typeProp & GalleryProp.ForcesZoom) != 0)
					&& !chart.View3D.Rotated);
				command.Checked = chart.Zoom;
			}

			command = this.GetCommand(CommandId.DrillUp);
			command.Visible = chart.DrillUpCommandVisible;

			command = this.GetCommand(CommandId.DrillDown);
			command.Visible = chart.DrillDownCommandVisible;

			command = this.GetCommand(CommandId.GroupFiltering);
			command.Visible = chart.GroupFilterCommandVisible;
			command.FixedMenuSize = 7;

			command = this.GetCommand(CommandId.ItemFiltering);
			command.Visible = chart.ItemFilterCommandVisible;
			command.FixedMenuSize = 7;

			command = this.GetCommand(CommandId.Sorting);
			command.Visible = chart.SortingCommandVisible;
			command.FixedMenuSize = 7;

			command = this.GetCommand(CommandId.Grouping);
			command.Visible = chart.GroupingCommandVisible;
			command.FixedMenuSize = 7;

			command = this.GetCommand(CommandId.Pivoting);
			command.Visible = chart.PivotingCommandVisible;
			command.FixedMenuSize = 7;

			// The gallery command is touched only when the series attributes exist; otherwise it
			// keeps its previous state.
			if (chart.SeriesAttributes != null)
			{
				command = this.GetCommand(CommandId.Gallery);
				command.Enabled = (chart.SeriesAttributes.Count > 0) && chart.CanChange(AllowChanges.GlobalGallery);
			}

			if ((flags & RepaintFlags.CommandsGallery) != 0)
			{
				// The gallery command is shown only when a container type exists for the current
				// attributes; its control type name is set only in that case.
				Type controlType = GalleryMenuContainer.GetContainerType(this.ambient.GlobalAttributes);
				command = this.GetCommand(CommandId.AllSeriesGallery);
				if (controlType != null)
					command.ControlTypeName = controlType.AssemblyQualifiedName;
				command.Visible = (controlType != null) && chart.CanChange(AllowChanges.GlobalGallery);
			}

			command = this.GetCommand(CommandId.Options3D);

			GalleryProp properties = chart.AllSeries.TypeProp;

			command.Enabled = ((properties & GalleryProp.No3D) == 0 &&
				(chart.CanChange(AllowChanges.View3D) || chart.CanChange(AllowChanges.Rotate)));

			command = this.GetCommand(CommandId.YAxisFields);
			command.Visible = chart.YAxisFieldsCommandVisible;
			command.FixedMenuSize = 7;

			command = this.GetCommand(CommandId.XAxisFields);
			command.Visible = chart.XAxisFieldsCommandVisible;
			command.FixedMenuSize = 7;

			command = this.GetCommand(CommandId.DataAnalysisViews);
			command.Visible = chart.DataSourceSettings.HasDataSource || chart.DataAnalysisViews.Count > 0;
			command.FixedMenuSize = 7;

			// The action bar is reinitialised after every state update, whatever flags were
			// passed.
			chart.ActionBar.InitializeToolBar();
		}

		/// <summary>
		/// Returns true when the event is fully handled and routing should stop. proceed reports
		/// whether the resulting change should be committed as an operation.
		/// </summary>
		internal bool HandleCommandUI(CommandsEventArgs e, out bool proceed)
		{
			proceed = true;

			// Notification events return false with proceed cleared. OnCommandEvent2 still routes
			// them to the context or ExecuteCommand, but their operation is cancelled at the end.
			if (e.nNotify != default(CommandEventNotify))
			{
				proceed = false;
				return false;
			}

			if (this.DeferredUpdate)
			{
				this.chart.EndUpdate(false);
				this.DeferredUpdate = false;
			}

			Command command = chart.Commands[e.nID];
			// A restore is begun only for commands without sub-items; commands that open a menu
			// skip it.
			if ((command.Style & CommandStyle.HasSubItems) == 0)
			{
				this.chart.BeginRestore();
			}

			// Ids above the internal range are not raised as chart events. Returning false sends
			// them on to the context or ExecuteCommand.
			if (e.nID > LastInternalCommandId)
				return false;

			CommandUIEventArgs args = new CommandUIEventArgs(
				e.nID, e.nID2, e.context as IHitTestElement);

			// Ids below FirstCommandId are user commands: the chart raises its user-command event,
			// and the command counts as handled regardless of what the handler does.
			if (e.nID < FirstCommandId)
			{
				this.chart.OnUserCommand(args);
				return true;
			}

			// For internal ids, routing continues unless a handler set Handled.
			this.chart.OnInternalCommand(args);
			return args.Handled;
		}

		/// <summary>
		/// Handler subscribed to CommandEvent. Commands with no context or with the chart area as
		/// context run here directly. Any other context gets the event first and decides, through
		/// bContinue, whether default execution follows.
		/// </summary>
		internal void OnCommandEvent2(object sender, CommandsEventArgs e)
		{
			bool proceed;
			if (this.HandleCommandUI(e, out proceed))
				return;

			ICommandContext context = e.context;
			if (context == null || (object) context == this.chart.ChartArea)
			{
				this.ExecuteCommand(sender, e, ref proceed);
			} else {
				// bContinue is reset so that ExecuteCommand runs only if the context sets it
				// again.
				e.bContinue = false;
				context.OnCommandEvent(sender, e, ref proceed);

				if (e.bContinue)
				{
					this.ExecuteCommand(sender, e, ref proceed);
				}
			}

			IReversibleOperationProvider provider = this.chart;
			// The operation is recorded under the command's text only when proceed is still true
			// and the command left an Invalidate pending. Otherwise it is cancelled, as it is for
			// every path that cleared proceed.
			if (proceed && (this.ambient.ScaleInfo.m_pendingUpdates & RepaintFlags.Invalidate) != 0)
			{
				provider.EndOperation(this.chart.Commands[e.nID].Text);
			} else {
				provider.CancelOperation();
			}
		}

		/// <summary>
		/// Applies a command, mostly by toggling a chart property. n (nID2) is the sub-item number
		/// for commands that offer choices. Cases that clear proceed keep their change out of the
		/// operation record.
		/// </summary>
		internal void ExecuteCommand(object sender, CommandsEventArgs e, ref bool proceed)
		{
			CommandId id = (CommandId) e.nID;
			int n = e.nID2;

			switch (id)
			{
				case CommandId.Show3D:
				{
					this.chart.View3D.Enabled = !this.chart.View3D.Enabled;
					break;
				}
				case CommandId.Cluster:
				{
					this.chart.View3D.Cluster = !this.chart.View3D.Cluster;
					break;
				}
				case CommandId.Zoom:
				{
					this.chart.Zoom = !this.chart.Zoom;
					break;
				}
				case CommandId.DataGrid:
				{
					this.chart.DataGrid.Visible = !this.chart.DataGrid.Visible;
					break;
				}
				case CommandId.ToolBar:
				{
					this.chart.ToolBar.Visible = !this.chart.ToolBar.Visible;
					this.chart.UndoRedo.CancelOperation();
					break;
				}
				case CommandId.MenuBar:
				{
					this.chart.MenuBar.Visible = !this.chart.MenuBar.Visible;
					break;
				}
				case CommandId.LegendBox:
				{
					this.chart.LegendBox.Visible = !this.chart.LegendBox.Visible;
					break;
				}
				case CommandId.PointLabels:
				{
					this.chart.AllSeries.PointLabels.Visible = !this.chart.AllSeries.PointLabels.Visible;
					break;
				}
				case CommandId.Color:
				{
					// Notification events also reach here after HandleCommandUI, so the background
					// colour is changed only for a plain command event. n selects the palette
					// entry.
					if (e.nNotify == default(CommandEventNotify))
					{
						this.chart.BackColor = this.ambient.GetPaletteColor(n);
					}
					break;
				}
				case CommandId.AxesNone:
				{
					this.chart.AxesStyle = (AxesStyle) n;
					break;
				}
				case CommandId.FillModeSolid:
				{
					this.chart.AllSeries.FillMode = (FillMode) n;
					break;
				}
				case CommandId.LoadPersonalized:
				{
					// The current state is kept as the default before the personalised settings
					// are loaded, then the current analysis view is reloaded to match.
					this.chart.Personalize.EnsureDefaultKept(true);
					this.chart.Personalize.Load();
					this.chart.LoadCurrentAnalysisView();
					proceed = false;
					break;
				}
				case CommandId.SavePersonalized:
				{
					this.chart.Personalize.Save();
					proceed = false;
					break;
				}
				case CommandId.RestoreDefaults:
				{
					this.chart.Personalize.RestoreDefault();
					this.chart.LoadCurrentAnalysisView();
					proceed = false;
					break;
				}
				case CommandId.Antialiasing:
				{
					this.chart.Antialiasing = !this.chart.Antialiasing;
					break;
				}
				case CommandId.RotateY:
				{
					int angleY = this.chart.View3D.AngleY;
					// With Shift held the angle is decreased instead of increased; no range is
					// enforced here.
					if (this.IsShiftPressed)
						angleY -= RotationStep;
					else
						angleY += RotationStep;
					this.chart.View3D.AngleY = angleY;
					break;
				}
				case CommandId.RotateX:
				{
					int angleX = this.chart.View3D.AngleX;
					// X rotation skips the span between 90 and 270. For example, going up, 75
					// becomes 90 and then 270 and then 285; with Shift, 270 drops straight to 90.
					if (this.IsShiftPressed)
					{
						if (angleX == 270)
							angleX = 90;
						else
							angleX -= RotationStep;
					} else {
						if (angleX == 90)
							angleX = 270;
						else
							angleX += RotationStep;
					}
					this.chart.View3D.AngleX = angleX;
					break;
				}
				case CommandId.View3D:
				{
					this.chart.View3D.Rotated = !this.chart.View3D.Rotated;
					break;
				}
				case CommandId.AxisGrid:
				case CommandId.AxisInterlaced:
				case CommandId.AxisVisible:
				case CommandId.AxisShowLabels:
				case CommandId.AxisVertical:
				case CommandId.Axis2Levels:
				{
					((ICommandContext) this.chart.AxisY).OnCommandEvent(sender, e, ref proceed);
					break;
				}
				case CommandId.AxisXGrid:
				case CommandId.AxisXInterlaced:
				case CommandId.AxisXVisible:
				case CommandId.AxisXShowLabels:
				case CommandId.AxisXVertical:
				case CommandId.AxisX2Levels:
				{
					// The id is shifted down by 6 before the event is handed to AxisX. The
					// caller's event args carry the changed id afterwards, including when
					// OnCommandEvent2 reads the text for EndOperation.
					e.nID = (int) id - 29506 + 29500;
					((ICommandContext) this.chart.AxisX).OnCommandEvent(sender, e, ref proceed);
					break;
				}
				case CommandId.Zoom100:
				{
					this.chart.Zoom = false;
					break;
				}
				case CommandId.Zoom150:
				{
					this.chart.ZoomToPercentage(150);
					break;
				}
				case CommandId.Zoom200:
				{
					this.chart.ZoomToPercentage(200);
					break;
				}
				case CommandId.Zoom400:
				{
					this.chart.ZoomToPercentage(400);
					break;
				}
				case CommandId.CompactNone:
				{
					// n selects a compactDays entry. 0 undoes compaction, 1 to 5 compact by that
					// many days in milliseconds, and a larger n indexes past the six-entry array
					// and throws.
					if (n == 0)
					{
						this.chart.Data.UndoCompact();
					} else {
						this.chart.Data.Compact((DataUnit) (this.compactDays[n] * 86400000.0));
					}
					break;
				}
				case CommandId.DrillDown:
				{
					if (e.context != null)
					{
						e.context.OnCommandEvent(sender, e, ref proceed);
					}
					break;
				}
				case CommandId.DrillUp:
				{
					proceed = false;
					this.chart.PerformDrillUp();
					break;
				}
				case CommandId.Undo:
				{
					this.chart.UndoRedo.Undo();
					proceed = false;
					break;
				}
				case CommandId.Redo:
				{
					this.chart.UndoRedo.Redo();
					proceed = false;
					break;
				}
				case CommandId.Sorting:
				{
					break;
				}
				case CommandId.AddTitle:
				{
					((Chart) this.ambient).Titles.Add(new TitleDockable(Chart.GetStringResource("NewTitle")));
					break;
				}
				default:
				{
					// Everything else goes through the standard commands with proceed already
					// false. That switch never sets it back to true, so every standard command
					// ends in CancelOperation.
					proceed = false;
					this.ExecuteStandardCommand(e, ref proceed);
					break;
				}
			}
		}

		/// <summary>
		/// Runs file, print, title and export commands; ids it does not list are ignored.
		/// Permission and printer exceptions are turned into messages instead of propagating.
		/// </summary>
		private void ExecuteStandardCommand(CommandsEventArgs e, ref bool proceed)
		{
			CommandId id = (CommandId) e.nID;

			switch (id)
			{
				case CommandId.FirstPredefined:
				{
					this.ImportFile();
					break;
				}
				case CommandId.ExportFile:
				{
					proceed = false;
					this.ExportFile();
					break;
				}
				case CommandId.Print:
				{
					proceed = false;
					try
					{
						this.chart.Printer.Print();
					} catch (SecurityException ex) {
						// A security failure shows the generic NoPermission text, while a printer
						// failure shows the exception's own message.
						this.ShowNoPermission(ex);
					} catch (InvalidPrinterException ex) {
						this.chart.ShowMessage(ex.Message, null);
					}
					break;
				}
				case CommandId.PrintDialog:
				{
					proceed = false;
					try
					{
						this.chart.Printer.PrintDialog();
					} catch (SecurityException ex) {
						this.ShowNoPermission(ex);
					}
					break;
				}
				// Only printer errors are caught here, so a SecurityException from page setup
				// propagates.
				case CommandId.PageSetup:
				{
					try
					{
						this.chart.Printer.PageSetup();
					} catch (InvalidPrinterException ex) {
						this.chart.ShowMessage(ex.Message, null);
					}
					break;
				}
				case CommandId.EditTitle:
				{
					proceed = false;
					// A blank title is created first when none exists, so Edit always has a first
					// title to open.
					if (this.chart.Titles.Count == 0)
					{
						this.chart.Titles.Add(new TitleDockable());
					}
					this.chart.Titles[0].Edit();
					break;
				}
				case CommandId.ExportBitmap:
				{
					proceed = false;
					try
					{
						this.chart.Export(FileFormat.Bitmap);
					} catch (SecurityException ex) {
						this.ShowNoPermission(ex);
					}
					break;
				}
				case CommandId.ExportMetafile:
				{
					proceed = false;
					// If writing a metafile is refused, the export is retried as a bitmap. Only a
					// refusal of that retry is reported.
					try
					{
						this.chart.Export(FileFormat.Metafile);
					} catch (SecurityException) {
						try
						{
							this.chart.Export(FileFormat.Bitmap);
						} catch (SecurityException ex) {
							this.ShowNoPermission(ex);
						}
					}
					break;
				}
				case CommandId.ExportData:
				{
					proceed = false;
					try
					{
						this.chart.Export(FileFormat.Text);
					} catch (SecurityException ex) {
						this.ShowNoPermission(ex);
					}
					break;
				}
				case CommandId.PrintPreview:
				{
					proceed = false;
					try
					{
						this.chart.Printer.PrintPreview();
					} catch (InvalidPrinterException ex) {
						this.chart.ShowMessage(ex.Message, null);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Only the NoPermission string is shown; the exception's details are not used.
		/// </summary>
		internal void ShowNoPermission(Exception exception)
		{
			this.chart.ShowMessage(((IStringAmbient) this.ambient).GetStringFromTable("NoPermission"), null);
		}

		/// <summary>
		/// Imports the file the user picks; cancelling the dialog does nothing.
		/// </summary>
		internal void ImportFile()
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = ((IStringAmbient) this.ambient).GetStringFromTable("ImportFilter");
			if (dialog.ShowDialog(this.chart) != DialogResult.OK)
				return;

			// FilterIndex is 1-based, so filter 1 maps to the enum's default value, 2 to Text and
			// 3 to Xml. The ImportFilter string therefore needs exactly this order of at least
			// three filters, or the lookup goes out of range.
			FileFormat[] formats = new FileFormat[] { default(FileFormat), FileFormat.Text, FileFormat.Xml };
			Stream stream = dialog.OpenFile();
			try
			{
				// Any read failure is shown as the ErrRead text with the exception message. The
				// stream is closed afterwards either way, since the catch swallows the error.
				this.chart.Import(formats[dialog.FilterIndex - 1], stream);
			} catch (Exception ex) {
				this.chart.ShowMessage(((IStringAmbient) this.ambient).GetStringFromTable("ErrRead"), ex.Message);
			}
			stream.Close();
		}

		internal void ExportFile()
		{
			SaveFileDialog dialog = new SaveFileDialog();
			dialog.Filter = ((IStringAmbient) this.ambient).GetStringFromTable("ExportFilter");
			if (dialog.ShowDialog(this.chart) != DialogResult.OK)
				return;

			// Same 1-based mapping as import, extended with Bitmap at 4 and Metafile at 5; the
			// ExportFilter string must list its filters in this order.
			FileFormat[] formats = new FileFormat[] { default(FileFormat), FileFormat.Text, FileFormat.Xml, FileFormat.Bitmap, FileFormat.Metafile };
			Stream stream = dialog.OpenFile();
			try
			{
				this.chart.Export(formats[dialog.FilterIndex - 1], stream);
			} catch (Exception ex) {
				this.chart.ShowMessage(((IStringAmbient) this.ambient).GetStringFromTable("ErrWrite"), ex.Message);
			}
			stream.Close();
		}

		/// <summary>
		/// Makes field a pivot, optionally replacing previous. A field that was grouped is first
		/// ungrouped, and the extra X axis labelled by it is removed, before it is added to
		/// pivoting.
		/// </summary>
		internal void MoveDataField(DataField previous, DataField field)
		{
			IDataAnalysisTransformer dataAnalysisTransformer = this.chart.DataSourceSettings.DataAnalysisTransformer;

			if (previous != null) {
				dataAnalysisTransformer.Pivoting.Remove(previous);
			}

			if (dataAnalysisTransformer.Grouping.Contains(field)) {
				dataAnalysisTransformer.Grouping.Remove(field);

				AxisX previousAxisX = null;
				// Only the first X axis whose label binding is the field is removed.
				foreach (AxisX axisX in this.chart.AxesX) {
					if (axisX.Bindings.Label == field) {
						previousAxisX = axisX;
						break;
					}
				}

				this.chart.AxesX.Remove(previousAxisX);

				AxisX mainAxisX = this.chart.AxisX;
				// AllSeries and each series that used the removed axis are moved to the main X
				// axis, so no series keeps a reference to the dropped axis.
				if (previousAxisX == this.chart.AllSeries.Attributes.axisX) {
					this.chart.AllSeries.Attributes.axisX = mainAxisX;
				}

				foreach (SeriesAttributes attr in this.chart.SeriesAttributes) {
					if (attr.AxisX == previousAxisX) {
						attr.AxisX = mainAxisX;
					}
				}
			}

			dataAnalysisTransformer.Pivoting.Add(field);
		}

		/// <summary>
		/// Adds field to grouping at target's position, replacing target, or appends it when there
		/// is no target. It returns false when field was already grouped, when target was replaced,
		/// or when field ended up in grouping.
		/// </summary>
		internal bool MoveFieldToGroup(DataField target, DataField field)
		{
			IDataAnalysisTransformer dataAnalysisTransformer = this.chart.DataSourceSettings.DataAnalysisTransformer;

			if (dataAnalysisTransformer.Grouping.Contains(field)) {
				return false;
			}

			bool result = true;
			int groupIndex = dataAnalysisTransformer.Grouping.IndexOf(target);

			if (target == null || groupIndex == -1) {
				groupIndex = dataAnalysisTransformer.Grouping.Count;
			} else {
				dataAnalysisTransformer.Grouping.Remove(target);
				result = false;
			}

			// The pivot-layout axis is relabelled with the field before deciding where the field
			// goes, so this happens in both branches below.
			AxisX axisX = (AxisX) this.chart.ActionBar.GetPivotLayout();
			axisX.Bindings.BindLabel(field);

			// A groupable field goes into grouping when grouping is non-empty or the field prefers
			// grouping for the X axis; otherwise all pivots are cleared instead.
			if (field.CanGroupBy &&
				(dataAnalysisTransformer.Grouping.Count > 0 ||
				DataFieldChartExtensions.GetChartExtendedSettings(field).XAxisPreference == XAxisPreference.Grouping)) {
				dataAnalysisTransformer.Pivoting.Remove(field);
				dataAnalysisTransformer.Grouping.Insert(groupIndex, field);
				result = false;
			} else {
				dataAnalysisTransformer.Pivoting.Clear();
			}

			// Example: grouping [A, B], target B, groupable C. B sits at index 1 and is removed,
			// leaving [A]; the count is 1, so C is inserted at 1 to give [A, C], and the result is
			// false.
			return result;
		}


		/// <summary>
		/// Read at the moment a rotate command runs; it reflects the keyboard state then, not when
		/// the command was issued.
		/// </summary>
		private bool IsShiftPressed
		{
			get
			{
				return (Control.ModifierKeys & Keys.Shift) != 0;
			}
		}
	}
}
