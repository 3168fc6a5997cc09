/*
 * Partial Chart members covering drill-up through data analysis views, static license setup and
 * checks, a lazily created action bar, lookups of series and X axes by binding ID, teardown of
 * owned resources, and wiring of the command collection to its controller. The command methods
 * share the commands field and analysisHandler. ConfigureCommands creates the collection on first
 * use and hands it to any toolbars already built. SetupAnalysisHandler creates the controller on
 * first use and subscribes it. The license methods read and write the static
 * RuntimeLicenseProvider.CurrentLicense rather than any per-chart state.
 */
namespace DravoTec.WinForms
{
	using System;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Runtime.Serialization;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Security.Permissions;
	using System.ComponentModel.Design;
	using System.Resources;

    using SysaVo.WinForms;
    using SysaVo.WinForms.Data;
	using DravoTec.WinForms.Internal;
	using DravoTec.WinForms.Adornments;

	/// <summary>
	/// Encapsulates the general appearance of the chart and its data, as well as the scaling methods employed in rendering
	/// both 2D and 3D graphs.
	/// </summary>
	public partial class Chart : System.Windows.Forms.Control, SysaVo.WinForms.Internal.IPropertyManagerContainer, IFrameClient, DravoTec.WinForms.Adornments.Internal.IAdornmentHost, IContainerX, IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, SysaVo.WinForms.Internal.IStringAmbient, SysaVo.WinForms.Internal.ILinkHost, SysaVo.WinForms.Internal.IPaintDCHost, SysaVo.WinForms.Internal.IPersistable, SysaVo.WinForms.Internal.IItemSelectionProvider, SysaVo.WinForms.Internal.IToolTipSelectionProvider, IListSource, SysaVo.WinForms.Data.Internal.IDataFieldContainer, SysaVo.WinForms.Internal.IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
	{
		#region Online documentation and automation methods

		/// <summary>
		/// Resets the current data analysis view, such that the chart will be redisplayed at its base level.
		/// </summary>
		public void PerformDrillUp()
		{
			// Returns without raising DrillDown when DrillUpCommandVisible is false.
			if (!DrillUpCommandVisible)
				return;

			DrillDownEventArgs e = new DrillDownEventArgs(null, DrillDownDirection.Up);
			// Handlers can cancel the step: if one sets Handled, the current view, command
			// visibility and undo history all stay as they were.
			OnDrillDown(e);
			if (e.Handled)
				return;
			DataAnalysisViews.Current = DataAnalysisViews.Current.Parent;
			// Command 29546 stays visible only while the new current view still has a parent.
			Commands[29546].Visible = DataAnalysisViews.Current.Parent != null;
			this.Repaint(RepaintFlags.Invalidate);
			UndoRedo.ClearHistory();
		}

		#endregion Online documentation and automation methods

		#region Licensing

		/// <summary>
		/// Sets the license key.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public static void SetLicenseString(string licenseString)
		{
			SysaVo.WinForms.Internal.ChartLicense lic;
			EnsureResourcesLoaded();

			// A null string clears the stored license and returns, which is the only path here
			// that removes one.
			if (licenseString == null)
			{
				SysaVo.WinForms.Internal.RuntimeLicenseProvider.CurrentLicense = null;
				return;
			}

			// When a license is already stored, the new string is ignored, so replacing it needs a
			// call with null first.
			lic = SysaVo.WinForms.Internal.RuntimeLicenseProvider.CurrentLicense;
			if (lic != null)
				return;

			// Otherwise a new license for the Chart type is given the string and stored without
			// being checked here.
			lic = new SysaVo.WinForms.Internal.ChartLicense(typeof(Chart));
			lic.SetValue(licenseString);
			SysaVo.WinForms.Internal.RuntimeLicenseProvider.CurrentLicense = lic;
		}

		/// <summary>
		/// Checks a license of the component.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public static bool IsLicensed()
		{
			EnsureResourcesLoaded();
			SysaVo.WinForms.Internal.ChartLicense lic = SysaVo.WinForms.Internal.RuntimeLicenseProvider.CurrentLicense;
			if (lic == null)
				lic = SysaVo.WinForms.Internal.LicenseHelper.CreateLicense(null, typeof(Chart), null, false, new SysaVo.WinForms.Internal.RuntimeLicenseProvider());
			if (lic == null)
				return false;
			// Licensed means GetFailures reports zero; a null license from both sources counts as
			// unlicensed.
			return lic.GetFailures() == 0;
		}

		/// <summary>
		/// Sets product name and flags, then goes on only if the license validates and
		/// ChartLicense.IsRuntime holds: an evaluation license leads to SetEvaluation(false), any
		/// other license to Activate.
		/// </summary>
		private static void ActivateLicense(SysaVo.WinForms.Internal.ChartLicense license, string productName, SysaVo.WinForms.Internal.OptionFlags productFlags)
		{
			license.SetValue(productName);
			license.SetFlags(productFlags);
			if (!license.IsValidated())
				return;
			if (!SysaVo.WinForms.Internal.ChartLicense.IsRuntime())
				return;
			if (license.IsEvaluation())
				SysaVo.WinForms.Internal.ChartLicense.SetEvaluation(false);
			else
				license.Activate();
		}

		internal SysaVo.WinForms.Internal.ChartLicense License
		{
			get
			{
				return this.errorCodeProvider;
			}
		}

		#endregion Licensing

		#region Internal properties

		internal IFrame Frame { get { return frame; } }

		/// <summary>
		/// Created on first read, registered with propertyManager under 48 and attached to this
		/// chart as its frame ambient; later reads return the same instance.
		/// </summary>
		internal FieldChooserForm ActionBar
		{
			get
			{
				if (actionBarInstance == null)
				{
					actionBarInstance = propertyManager.Set(new FieldChooserForm(), 48);
					actionBarInstance.AttachFrame((IFrameAmbient)this);
				}
				return actionBarInstance;
			}
		}

		internal int ToolTipSelectedSeries => toolTipSeriesIndex;

		internal int ToolTipSelectedPoint => toolTipPointIndex;

		#endregion Internal properties

		#region Internal methods

		/// <summary>
		/// Loads only when the list exists, is non-empty, has a current view and that view is not
		/// yet loaded, so repeated calls do nothing.
		/// </summary>
		internal void LoadCurrentAnalysisView()
		{
			if (dataAnalysisViewList == null)
				return;
			if (dataAnalysisViewList.Count == 0)
				return;
			if (dataAnalysisViewList.Current == null || dataAnalysisViewList.Current.IsLoaded)
				return;
			dataAnalysisViewList.Current.Load(this);
		}

		internal void ApplyFont(Font A_0)
		{
			propertyManager.Set(A_0, 22);
			// The old captionFont is dropped only when a different object arrives; the flag
			// argument is true only while UserFont is clear.
			if ((object)A_0 != (object)captionFont)
				AlphaColors.DisposeObject(ref captionFont, (internalFlags & ChartFlags.UserFont) == 0);

			// A non-null font becomes captionFont and sets UserFont; null clears both.
			if (A_0 != null)
			{
				captionFont = A_0;
				internalFlags |= ChartFlags.UserFont;
			}
			else
			{
				captionFont = null;
				internalFlags &= ~ChartFlags.UserFont;
			}
			this.Repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.ApplyToAll);
		}

		/// <summary>
		/// Returns the first series whose Y or YFrom binding ID equals A_0, checking Y before YFrom
		/// within each series; a null A_0 or collection gives null.
		/// </summary>
		internal SeriesAttributes FindSeriesByBinding(string A_0)
		{
			if (this.SeriesAttributes == null)
				return null;
			if (A_0 != null)
			{
				foreach (var ct in this.SeriesAttributes)
				{
					if (ct.Bindings.Y != null && ct.Bindings.Y.ID == A_0)
						return ct;
					if (ct.Bindings.YFrom != null && ct.Bindings.YFrom.ID == A_0)
						return ct;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first X axis whose Label binding ID equals A_0, or null.
		/// </summary>
		internal AxisX FindAxisByLabel(string A_0)
		{
			if (this.AxisXCollection == null)
				return null;

			if (A_0 != null)
			{
				foreach (var ct in AxisXCollection)
				{
					if (ct.Bindings.Label != null && ct.Bindings.Label.ID == A_0)
						return ct;
				}
			}
			return null;
		}
		#region Dispose methods

		private void ReleaseResources()
		{
			// Disposing and Disposed are set before any member is torn down.
			internalFlags |= (ChartFlags.Disposing | ChartFlags.Disposed);
			if (resourceSet != null)
			{
				resourceSet.Dispose();
				resourceSet = null;
			}
			// UserFont is still read here, before ResetCollections runs.
			AlphaColors.DisposeObject(ref captionFont, (internalFlags & ChartFlags.UserFont) == 0);
			if (globalAttributes != null)
			{
				((IDisposable)globalAttributes).Dispose();
			}
			if (frame != null)
			{
				frame.Dispose();
			}
			if (adornment != null)
			{
				((IDisposable)adornment).Dispose();
				adornment = null;
			}
			ResetCollections(ChartDefaults.Disposed);
			if (chartScale.m_engine3D != null)
			{
				(chartScale.m_engine3D as IDisposable)?.Dispose();
			}
			((IDisposable)this.AxisXCollection).Dispose();
			((IDisposable)PaneCollection).Dispose();
			AlphaColors.DisposeObject(primaryToolBar);
			AlphaColors.DisposeObject(bottomToolBar);
			AlphaColors.DisposeObject(legendBox);
			AlphaColors.DisposeObject(actionBarInstance);
			AlphaColors.DisposeObject(dataEditor);
			AlphaColors.DisposeObject(highlightAttributes);
			AlphaColors.DisposeObject(printer);
		}

		#endregion // Dispose methods

		internal void SetupAnalysisHandler(bool A_0)
		{
			// A newly created controller is always subscribed; an existing one only when A_0 is
			// true, so passing false just ensures it exists.
			if (analysisHandler == null)
			{
				analysisHandler = new ChartCommandController();
				A_0 = true;
			}
			if (!A_0)
				return;
			analysisHandler.SubscribeCommands(this);
		}

		internal void ConfigureCommands(bool A_0, bool A_1, bool A_2)
		{
			// On first call the collection is created, A_0 and A_1 are forced true, and any
			// toolbars or action bar already built are pointed at it.
			if (commands == null)
			{
				commands = new SysaVo.WinForms.CommandCollection();
				A_0 = true;
				A_1 = true;

				if (primaryToolBar != null)
					primaryToolBar.InnerToolBar.Commands = commands;

				if (bottomToolBar != null)
					bottomToolBar.InnerToolBar.Commands = commands;

				if (actionBarInstance != null)
					actionBarInstance.GetToolBar().Commands = commands;
			}

			if (!A_0)
				return;
			// InitializeCommands runs only when A_0 is true or the collection was just created.
			ChartCommandController.InitializeCommands(this, A_1, A_2);
		}

		internal void RequestRepaint(RepaintFlags A_0)
		{
			// Only forwards the flags to the command controller, if one exists; nothing is
			// repainted here.
			if (analysisHandler != null)
				analysisHandler.UpdateCommandStates(A_0);
		}

		internal void HandleCommandsChanged(object A_0, SysaVo.WinForms.Internal.CommandsEventArgs A_1)
		{
			// Ensures analysisHandler exists, so it is not null on the next line.
			SetupAnalysisHandler(false);
			analysisHandler.OnCommandEvent2(A_0, A_1);
		}
		#endregion
	}
}
