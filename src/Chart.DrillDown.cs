/*
 * Drives drill-down for the chart and supplies shared helpers for it. PerformDrillDown resolves a
 * clicked point to a data object and raises the drill-down event. If no handler takes over, it
 * makes sure a default view exists, may create a child view from the current grouping, filters and
 * parameterizes that view with the object's values, and then makes it the current view.
 * ProcessCommand calls EnsureDefaultView for data-analysis commands. Resources and the default
 * palette are each created once, under double-checked locking on SyncRoot.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Globalization;
using System.Data;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Adornments;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Expressions;


namespace DravoTec.WinForms
{
	/// <summary>
	/// Represents a chart control.
	/// </summary>
	public partial class Chart : System.Windows.Forms.Control, IPropertyManagerContainer, IFrameClient, IAdornmentHost,
		IContainerX, IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IStringAmbient,
		ILinkHost, IPaintDCHost, IPersistable, IItemSelectionProvider, IToolTipSelectionProvider,
		IListSource, IDataFieldContainer, IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
	{
		/// <summary>
		/// True when at least one field is a visible measure. If the collection is empty it is
		/// first filled from the schema, so reading this property can populate DataFields.
		/// </summary>
		internal bool YAxisFieldsCommandVisible
		{
			get
			{
				if (this.DataSourceSettings.DataFields.Count == 0)
					this.DataSourceSettings.FillFromSchema();

				foreach (DataField dataField in this.DataSourceSettings.DataFields)
				{
					if (dataField.IsMeasure && dataField.Visible)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// True when any visible field is not an ImageDataField. Like the Y-axis check, it fills
		/// DataFields from the schema first when the collection is empty.
		/// </summary>
		internal bool XAxisFieldsCommandVisible
		{
			get
			{
				if (this.DataSourceSettings.DataFields.Count == 0)
					this.DataSourceSettings.FillFromSchema();

				foreach (DataField dataField in this.DataSourceSettings.DataFields)
				{
					if (dataField.Visible && !(dataField is ImageDataField))
						return true;
				}
				return false;
			}
		}

		#region Constructor/destructor

		/// <summary>
		/// Initializes constructor variables, 3D properties, and chart defaults.
		/// </summary>
		private void InitializeDefaults()
		{
			// The order here matters: globalAttributes is created before ResetDefaults runs on it,
			// and chartScale.LoadData is called only after chartData and dataValues hold the same
			// DataValues instance.
			this.internalFlags = ChartFlags.Initial;
			this.margins = new Margins((IAmbient)this);
			this.frame = CreateFrame(this);
			this.attributes3D = new Attributes3D(this);
			this.chartScale = new ChartScale(this);
			this.fileContents = FileContents.Default;
			this.binaryFileContents = FileContents.Template;
			this.PaneCollection = new PaneCollection((IAmbient)this);
			this.AxisXCollection = new AxisXCollection(this);
			this.globalAttributes = new GlobalAttributes(this);
			this.globalAttributes.ResetDefaults();
			this.palette = DefaultPalette;
			this.allowChanges = AllowChanges.Default;
			// One assignment sets both the chart's style and the scale's style mask, so the two
			// start out equal.
			this.chartStyles = (this.chartScale.m_chartStyleMask = (ChartStyles)10372098);
			this.smoothFlags = (SmoothFlags)35;
			this.chartData = this.dataValues = new DataValues(this);
			this.chartScale.LoadData();
			this.axesLayout = AxesStyle.XAxisOnly;
			this.captionFont = null;
			this.highlightAttributes = new HighlightAttributes(this);
			this.personalizeAttributes = new PersonalizeAttributes(this);
			this.selectionAttributes = new SelectionAttributes(this);
			this.undoRedo = new UndoRedo(this);
			this.backColor = System.Drawing.Color.Empty;
			this.backColorElement = ElementColor.Background;
			this.borderColor = System.Drawing.Color.Empty;
			this.foreColor = System.Drawing.Color.Empty;
			this.pageColor = this.DefaultPageColor;
			// initializes helpers
			this.InitHelpers();
			// initializes properties
			this.ResetBorder();
			this.ResetBackground();
			this.LegendBox.ResetVisible();
			// Marks the values set by the resets above as not dirty.
			this.propertyManager.ResetDirty();
			this.internalFlags &= ~ChartFlags.OwnDPI;
		}

		#endregion
		#region Drill Down

		/// <summary>
		/// Performs drill down action
		/// </summary>
		public void PerformDrillDown(int series, int point)
		{
			// The default DrillDownType value turns drill-down off.
			if (this.DrillDownType == default(DrillDownType))
				return;

			object userState = this.GetDataObject(series, point);
			// If the point resolves to no data object, the method returns before any event is
			// raised or any view changes.
			userState = this.Selection.ResolveDataObject(userState, this.DataSourceSettings.DataProvider, this.extensions);
			if (userState == null)
				return;

			DrillDownEventArgs args = new DrillDownEventArgs(userState, DrillDownDirection.Down);

			this.OnDrillDown(args);

			// A handler that sets Handled skips the view switch and also skips clearing the undo
			// history.
			if (args.Handled)
				return;

			Chart.EnsureDefaultView(this);

			// When grouping is active and the current view has no drill-down target, a child is
			// created. It takes its ID from its parent, so a parent "Sales" gives "Sales > Child",
			// and it copies the parent's EnableUI setting.
			if (this.DataSourceSettings.DataAnalysisTransformer.Grouping.Count > 0 &&
				this.DataAnalysisViews.Current.DrillDownView == null)
			{
				DataAnalysisView child = new DataAnalysisView();
				child.FromGroup = true;
				child.Name = child.ID = this.DataAnalysisViews.Current.ID + " > Child";

				child.Transformer.EnableUI = this.DataAnalysisViews.Current.Transformer.EnableUI;
				this.DataAnalysisViews.Current.DrillDownView = child;
			}

			// Only a child built from a group, or one without its own data source, is filtered by
			// the clicked item's group values. A view with its own source receives parameter
			// values only.
			if (this.DataAnalysisViews.Current.DrillDownView != null &&
				(this.DataAnalysisViews.Current.DrillDownView.FromGroup ||
				!this.DataAnalysisViews.Current.DrillDownView.HasOwnDataSource))
			{
				this.DataAnalysisViews.Current.DrillDownView.BindDataFields(this.DataSourceSettings.DataFields);

				this.ApplyItemsFilter(this.DataSourceSettings.DataAnalysisTransformer.ItemsFilter,
					this.DataAnalysisViews.Current.DrillDownView.Transformer,
					this.DataSourceSettings.DataAnalysisTransformer.Grouping,
					userState);
			}

			if (this.DataAnalysisViews.Current.DrillDownView != null)
			{
				this.DataAnalysisViews.Current.BindDataFields(this.DataSourceSettings.DataFields);

				this.ApplyParameterValues(this.DataAnalysisViews.Current.DrillDownView, userState);

				// Current changes only after the parameters are set from the clicked object, and
				// the DrillUp command is then shown.
				this.DataAnalysisViews.Current = this.DataAnalysisViews.Current.DrillDownView;

				this.Commands[(int)CommandId.DrillUp].Visible = true;
				this.Repaint(RepaintFlags.Invalidate);
			}

			// This runs whenever no handler took over, even when no view was switched.
			this.UndoRedo.ClearHistory();
		}

		internal void ProcessCommand(ICommand command)
		{
			// A repaint is requested for Axis commands even when there is no data-analysis
			// transformer.
			if (command != null && command.ID == (int)CommandId.Axis)
				this.RequestRepaint(RepaintFlags.CommandsAxis);
			if (!this.DataSourceSettings.HasDataAnalysisTransformer || command == null)
				return;

			switch ((CommandId)command.ID)
			{
				case CommandId.Pivoting:
				case CommandId.Sorting:
				case CommandId.Grouping:
				case CommandId.ItemFiltering:
				case CommandId.GroupFiltering:
				case CommandId.Axis:
				case CommandId.AxisX:
				case CommandId.DataAnalysisViews:
					Chart.EnsureDefaultView(this);
					break;
			}
		}

		/// <summary>
		/// A new "Default View" is given the chart's own DataSource, DataFields and transformer,
		/// and is added only when no view is current.
		/// </summary>
		private static void EnsureDefaultView(Chart chart)
		{
			if (chart.DataAnalysisViews.Current == null)
			{
				DataAnalysisView child = new DataAnalysisView();
				child.Name = child.ID = "Default View";

				child.DataSource = chart.DataSourceSettings.DataSource;
				child.DataFields = chart.DataSourceSettings.DataFields;

				child.Transformer = chart.DataSourceSettings.DataAnalysisTransformer;

				chart.DataAnalysisViews.Add(child);
			}
		}

		private void ApplyItemsFilter(IFilteringCondition itemsFilter, IDataAnalysisTransformer transformer, DataFieldCollection groupFields, Object item)
		{
			TreeFilteringCondition tFilteringCondition = new TreeFilteringCondition();

			// The loop builds a chain of And nodes. For grouping fields A and B and an existing
			// tree filter T, the result is And(And(T, A), B). An existing filter that is not a
			// tree filter is left out, and with no grouping fields the Tree stays null.
			foreach (DataField dataField in groupFields)
			{
				IOperand<Boolean> condition = ((IGroupMembershipEx)dataField.GroupMembership).CreateFilterCondition(((IDataFieldEx)dataField).CreateLeafOperand(),
					((IDataFieldEx)dataField).CreateLeafOperand(dataField.GetValue(item)));

				if (tFilteringCondition.Tree == null)
				{
					ITreeFilteringCondition existing = itemsFilter as ITreeFilteringCondition;
					if (existing != null)
						tFilteringCondition.Tree = new SysaVo.WinForms.Data.Expressions.And(existing.Tree, condition);
					else
						tFilteringCondition.Tree = condition;
				}
				else
					tFilteringCondition.Tree = new SysaVo.WinForms.Data.Expressions.And(tFilteringCondition.Tree, condition);
			}

			// The transformer's previous items filter is replaced rather than merged.
			transformer.ItemsFilter = tFilteringCondition;
		}

		private void ApplyParameterValues(DataAnalysisView view, Object item)
		{
			// Each parameter takes the value of its own data field read from the clicked object.
			foreach (DataAnalysisViewParameter parameter in view.Parameters)
				parameter.Value = parameter.DataField.GetValue(item);
		}
		#endregion

		#region Helper methods

		internal static object GetResourceObject(string name, bool flag)
		{
			EnsureResourcesLoaded();
			return AlphaColors.GetResourceObject(resourceSetCache, name, flag);
		}

		internal static void EnsureResourcesLoaded()
		{
			// Double-checked locking is used here. resourceManagerCache is assigned last because
			// its non-null value is what ends the check for later callers.
			if (resourceManagerCache == null)
			{
				lock (SyncRoot)
				{
					if (resourceManagerCache == null)
					{
						string resNamespace = typeof(Chart).Namespace;
						// The base name is "Res." followed by the namespace, for example
						// "Res.DravoTec.WinForms".
						ResourceManager tempManager = Chart.CreateResourceManager("Res." + resNamespace, null);
						// Loads the invariant-culture set, creating it if needed and trying parent
						// cultures.
						ResourceSet res = tempManager.GetResourceSet(System.Globalization.CultureInfo.InvariantCulture, true, true);
						LicenseHelper.SetResourceSet(res);
						resourceSetCache = res;
						resourceManagerCache = tempManager;
					}
				}
			}
		}

		/// <summary>
		/// Accessory property.
		/// </summary>
		private static DravoTec.WinForms.Internal.Palette DefaultPalette
		{
			get
			{
				// A single palette named "Default" is shared by every chart that uses the default.
				if (Chart.defaultPaletteInstance == null)
				{
					lock (Chart.SyncRoot)
					{
						if (Chart.defaultPaletteInstance == null)
							Chart.defaultPaletteInstance = new DravoTec.WinForms.Internal.Palette("Default");
					}
				}
				return Chart.defaultPaletteInstance;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static DravoTec.WinForms.Internal.IFrame CreateFrame(DravoTec.WinForms.Internal.IFrameClient client)
		{
			// Each call returns a new DockableFrame bound to the given client.
			return new DravoTec.WinForms.Internal.DockableFrame(client);
		}
		#endregion
	}
}
