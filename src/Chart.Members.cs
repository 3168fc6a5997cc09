/*
 * Holds Chart's state and the small helpers its other parts call. The constructor validates the
 * licence, creates the property manager, turns on double-buffered user painting, then sets
 * defaults and the size. Every repaint variant funnels into Repaint. Repaint drops calls while
 * disposing or before chartScale exists, lets ProcessRepaint adjust the flags, requests command
 * updates, and invalidates only when no BeginUpdate is open. Property setters store values through
 * propertyManager.Set with a property index, keep the value it returns, then ask for a repaint.
 * updateCount and the frame's IgnoreLayout are always raised and lowered together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// The fields, the constructor and the members that the other parts of Chart use and declare nowhere.
	public partial class Chart
	{
		#region Fields

		private static readonly string[] PropertyNames;
		private static readonly object SyncRoot;
		private static new readonly Size DefaultSize;
		private static string[] subPaletteNames;
		private static Palette defaultPaletteInstance;
		private static ResourceManager resourceManagerCache;
		private static ResourceSet resourceSetCache;

		private PropertyManager propertyManager;
		private ChartLicense errorCodeProvider;
		private GlobalAttributes globalAttributes;
		private IFrame frame;
		private Size frameSize;
		private Rectangle frameInside;
		private bool viewsSaved;
		private ChartScale chartScale;
		private ChartPainter painter;
		private ChartFlags internalFlags;
		private ChartStyles chartStyles;
		private SmoothFlags smoothFlags;
		private ExtensionCollection extensions;
		private DataValues dataValues;
		private DataValues chartData;
		private ChartCache seriesStore;
		private CommandCollection commands;
		private CommandCollection previousCommands;
		private ChartCommandController analysisHandler;
		private UndoRedo undoRedo;
		private HighlightAttributes highlightAttributes;
		private SelectionAttributes selectionAttributes;
		private PersonalizeAttributes personalizeAttributes;
		private Attributes3D attributes3D;
		private Margins margins;
		private Palette palette;
		private string[] loadedSubPalettes;
		private AllowChanges allowChanges;
		private AxesStyle axesLayout;
		private FileContents fileContents;
		private FileContents binaryFileContents;
		private DataSourceSettings dataSourceOptions;
		private DataAnalysisViewCollection dataAnalysisViewList;
		private RandomData randomData;
		private DockableToolBar primaryToolBar;
		private DockableToolBar bottomToolBar;
		private LegendBox legendBox;
		private DataGrid dataEditor;
		private FieldChooserForm actionBarInstance;
		private Printer printer;
		private IAdornment adornment;
		private Color backColor;
		private ElementColor backColorElement;
		private Color borderColor;
		private Color foreColor;
		private Color pageColor;
		private Font captionFont;
		private CultureInfo cultureValue;
		private string toolTipFormatValue;
		private bool zoomEnabled;
		private DrillDownType drillDownMode;
		private Size exportImageSize;
		private AxisXCollection axisXCollectionValue;
		private SeriesAttributesCollection seriesAttributesValue;
		private PointAttributesCollection pointAttributesStore;
		private TitleCollection titleStore;
		private PaneCollection paneStore;
		private Dictionary<string, string> stringTableStore;
		private ConditionalAttributesCollection conditionalAttributesStore;
		private ILegendItemCollection[] legendItems;
		private List<IOverlayItem> overlayItems;
		private ResourceSet resourceSet;
		private ResourceSet vectorTemplateResources;
		private MemoryStream memoryStream;
		private bool layoutPending;
		private Control trackedParent;
		private EventHandler parentBackColorChanged;
		private int toolTipSeriesIndex = -1;
		private int toolTipPointIndex = -1;

		private EventHandler attributesChangedHandler;
		private EventHandler userZoomHandler;
		private EventHandler dataChangedHandler;
		private UserZoomingEventHandler userZoomingHandler;
		private DrillDownEventHandler drillDownHandler;
		private CustomPaintEventHandler prePaintHandler;
		private CustomPaintEventHandler postPaintHandler;
		private AxisLabelEventHandler axisLabelHandler;
		private PointLabelEventHandler getPointLabelHandler;
		private PaintMarkerEventHandler prePaintMarkerHandler;
		private PaintMarkerEventHandler paintMarkerHandler;
		private ConditionalAttributesEventHandler conditionalAttributesHandler;
		private CommandUIEventHandler internalCommandHandler;
		private CommandUIEventHandler userCommandHandler;
		private ChangedByUserEventHandler changedByUserHandler;
		private AxisEventHandler userScrollHandler;
		private HitTestEventHandler mouseClickHandler;
		private HitTestEventHandler mouseDoubleClickHandler;
		private HitTestEventHandler mouseDownHandler;
		private HitTestEventHandler mouseUpHandler;
		private HitTestEventHandler mouseMoveHandler;
		private GetTipEventHandler getTipHandler;
		private PointLabelEventHandler dataChangedByUserHandler;
		private ProcessUrlEventHandler processUrlHandler;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="Chart"/> class.
		/// </summary>
		public Chart()
		{
			// LicenseManager.Validate throws a LicenseException when no valid licence is found, so
			// construction stops before any state is built.
			this.errorCodeProvider = (ChartLicense)LicenseManager.Validate(typeof(Chart), this);
			this.propertyManager = new PropertyManager(PropertyNames, new int[0]);
			// All painting happens in OnPaint into an off-screen buffer with no separate
			// background erase, and ResizeRedraw repaints the whole control on every resize.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			this.InitializeDefaults();
			this.Size = DefaultSize;
		}

		private void InitHelpers()
		{
			// Needs frame to exist already. Registering the element as the frame's client mouse is
			// what sends plot-area mouse messages to ChartAreaElement.
			this.chartArea = new ChartAreaElement(this);
			this.frame.SetClientMouse(this.chartArea);
			this.AddDockableBar((IDockableBar)this.LegendBox);
			this.ConfigureCommands(false, false, false);
		}

		#endregion

		#region The chart scale under the names the parts use

		/// <summary>
		/// Exposes chartScale under the ScaleInfoBase name the other parts use.
		/// </summary>
		private ScaleInfoBase m_cScaleInfo => this.chartScale;

		#endregion

		#region Public properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Printer Printer
		{
			get
			{
				// The printer is created on first read and reused afterwards.
				if (this.printer == null)
					this.printer = new Printer(this);
				return this.printer;
			}
		}

		[DefaultValue(false)]
		public bool Zoom
		{
			get { return this.zoomEnabled; }
			set
			{
				// When zoom is turned off, every axis, X axes included, leaves its zoom. The
				// layout and command states are recalculated whether zoom is turned on or off.
				this.zoomEnabled = this.propertyManager.Set<bool>(value, 26);
				if (!value)
				{
					foreach (Axis axis in this.GetAllAxes(true))
						axis.ZoomOff();
				}
				this.Repaint(RepaintFlags.RecalcLayout | RepaintFlags.CommandsOther);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UndoRedo UndoRedo
		{
			get { return this.undoRedo; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SelectionAttributes Selection
		{
			get { return this.selectionAttributes; }
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAdornment Border
		{
			get { return this.frame.Border; }
			set
			{
				// The border and background live in the frame; indexes 42 and 43 record them as
				// set in the property manager.
				this.SetFrameBorder(this.propertyManager.Set<IAdornment>(value, 42));
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAdornment Background
		{
			get { return this.frame.Background; }
			set
			{
				this.SetFrameBackground(this.propertyManager.Set<IAdornment>(value, 43));
			}
		}

		[DefaultValue(null)]
		public CultureInfo Culture
		{
			// A null culture falls back to CurrentCulture for formatting, while CultureResource
			// falls back to the UI culture for resources; setting null restores both fallbacks.
			get { return this.cultureValue ?? CultureInfo.CurrentCulture; }
			set
			{
				this.cultureValue = this.propertyManager.Set<CultureInfo>(value, 15);
				this.Repaint(RepaintFlags.RecalcLayout);
			}
		}

		internal CultureInfo CultureResource
		{
			get { return this.cultureValue ?? System.Threading.Thread.CurrentThread.CurrentUICulture; }
		}

		public Color PageColor
		{
			get { return AmbientUtils.GetColor(this.propertyManager, this, this.pageColor, 21, ElementColor.Background); }
			set
			{
				this.pageColor = this.propertyManager.Set<Color>(value, 21);
				this.Repaint(RepaintFlags.Invalidate | RepaintFlags.InvalidateFrame);
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RealTimeSettings RealTime
		{
			get { return this.dataValues.RealTime; }
		}

		internal string ClientID
		{
			get { return this.Name; }
		}

		internal object BindingSource
		{
			get { return this.DataSourceSettings.Binding; }
		}

		internal Rectangle ChartAreaRectangle
		{
			get { return this.chartScale.m_chartAreaBounds; }
		}

		// The plot area colour, once set, fills the panes that have no background of their own.
		internal object PlotAreaBackground
		{
			// A new SolidBackground is made on every read while the plot area colour is set;
			// otherwise null, and panes keep their own background.
			get { return this.ShouldSerializePlotAreaColor() ? new SolidBackground(this.PlotAreaColor) : null; }
		}

		#endregion

		#region State

		internal bool AllowEvents
		{
			// OnAttributesChanged, OnDataChanged and OnDrillDown raise nothing while the chart is
			// serializing.
			get { return !this.IsSerializing; }
		}

		internal bool IsDesignMode
		{
			get { return this.DesignMode; }
		}

		private bool initializing;

		internal bool IsInitializingFromDesignerOutput
		{
			get { return this.initializing; }
		}

		void ISupportInitialize.BeginInit()
		{
			// A flag rather than a counter, so nested BeginInit calls end at the first EndInit;
			// EndInit asks for one layout recalculation.
			this.initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			this.initializing = false;
			this.Repaint(RepaintFlags.RecalcLayout);
		}

		internal bool IsRichClient
		{
			get { return true; }
		}

		internal bool DesignToolTipMode { get; set; }

		private Color DefaultPageColor
		{
			get { return SystemColors.Window; }
		}

		#endregion

		#region Repaint

		internal void Repaint(RepaintFlags flags)
		{
			// ProcessRepaint may change the flags by ref. Command bits then go to RequestRepaint,
			// and Invalidate or InvalidateFrame causes an invalidation only when no update is
			// open.
			if ((this.internalFlags & ChartFlags.Disposing) != 0 || this.chartScale == null)
				return;
			this.ProcessRepaint(ref flags);
			if ((flags & RepaintFlags.CommandsAll) != 0)
				this.RequestRepaint(flags);
			if ((flags & (RepaintFlags.Invalidate | RepaintFlags.InvalidateFrame)) != 0 && this.updateCount == 0)
				this.Invalidate();
		}

		internal void MyInvalidate(RepaintFlags flags)
		{
			this.Repaint(flags);
		}

		internal void InvalidateLayout(RepaintFlags flags)
		{
			this.Repaint(flags);
		}

		internal void InvalidateMinimum(RepaintFlags flags)
		{
			this.Repaint(flags);
		}

		internal void ApplyRepaint(RepaintFlags flags)
		{
			this.Repaint(flags);
		}

		private void ScheduleRepaint(RepaintFlags flags)
		{
			// Only processes the flags: it neither requests command updates nor invalidates.
			this.ProcessRepaint(ref flags);
		}

		private int updateCount;

		public void BeginUpdate()
		{
			// Each BeginUpdate must be matched by EndUpdate or CancelUpdate. With two open, the
			// first EndUpdate leaves a count of 1 and nothing is invalidated; the second brings it
			// to 0 and invalidates.
			this.updateCount++;
			this.frame.IgnoreLayout++;
		}

		public void EndUpdate(RepaintFlags flags)
		{
			// The count never drops below 0, yet a repaint with RecalcLayout and Invalidate is
			// still requested.
			if (this.updateCount > 0)
			{
				this.updateCount--;
				this.frame.IgnoreLayout--;
			}
			this.Repaint(flags | RepaintFlags.RecalcLayout | RepaintFlags.Invalidate);
		}

		internal void CancelUpdate()
		{
			// Closes one update like EndUpdate but requests no repaint.
			if (this.updateCount > 0)
			{
				this.updateCount--;
				this.frame.IgnoreLayout--;
			}
		}

		private void RefreshFrameLayout()
		{
			this.Repaint(RepaintFlags.RecalcLayout);
		}

		private void RequestUpdate3D()
		{
			this.Repaint(RepaintFlags.Update3D | RepaintFlags.CommandsOther);
		}

		private void InitializeScale(IGraphicsEx gfx, bool fDrawAll)
		{
			// Clears a pending RecalcLayout once the scale is initialised; gfx and fDrawAll are
			// not used.
			this.chartScale.Initialize();
			this.chartScale.m_pendingUpdates &= ~RepaintFlags.RecalcLayout;
		}

		// the chart's rectangle inside the border and the bars as the frame laid it out, grown or shrunk as the control since
		private Rectangle GetFrameInsideRectangle()
		{
			// Example: laid out with frameSize 400x300 and inside at 10,10 size 380x280, a control
			// grown to 500x320 gives 480x300 at 10,10. Before the first layout, or with an empty
			// client, the whole client rectangle is used.
			return this.frameSize.IsEmpty || this.ClientSize.IsEmpty ? this.ClientRectangle : new Rectangle(this.frameInside.Location, this.frameInside.Size + this.ClientSize - this.frameSize);
		}

		private void ResetBackColorElementIfEmpty(Color color)
		{
			// An empty colour resets the element to Background; any other colour keeps the current
			// element.
			this.backColorElement = color.IsEmpty ? ElementColor.Background : this.backColorElement;
		}

		private void OnAttributesChanged(EventArgs e)
		{
			if (this.attributesChangedHandler != null && this.AllowEvents)
				this.attributesChangedHandler(this, e);
		}

		protected internal virtual void OnDataChanged(EventArgs e)
		{
			if (this.dataChangedHandler != null && this.AllowEvents)
				this.dataChangedHandler(this, e);
		}

		protected internal virtual void OnDrillDown(DrillDownEventArgs e)
		{
			if (this.drillDownHandler != null && this.AllowEvents)
				this.drillDownHandler(this, e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The crosshairs are painted after the chart, so they lie on top of it.
			this.Paint(e.Graphics, this.ClientRectangle, PaintStyles.None);
			this.chartArea.PaintCrosshairs(e.Graphics);
		}

		#endregion

		#region Measuring and images

		private IGraphicsEx Measure()
		{
			return GraphicsEx.CreateMeasuringGraphics();
		}

		private Size GetDisplaySize()
		{
			// Uses the export image size when one is set, otherwise the control's client size.
			return this.exportImageSize.IsEmpty ? this.ClientSize : this.exportImageSize;
		}

		internal Bitmap CreateBitmap(Stream stream)
		{
			Size size = this.GetDisplaySize();
			// Kept to at least 1x1, because Bitmap rejects a zero size, so a collapsed control
			// still yields a picture.
			Bitmap bitmap = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				this.Paint(g, new Rectangle(Point.Empty, bitmap.Size), PaintStyles.None);
			}
			// Saved as PNG only when a stream is given. The caller owns the returned bitmap;
			// Export_GetBitmap disposes it straight away.
			if (stream != null)
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			return bitmap;
		}

		private void Export_GetBitmap(Stream stream)
		{
			this.CreateBitmap(stream).Dispose();
		}

		#endregion

		#region Axes, series and data items

		internal Axis[] GetAxes(bool includeAxisX)
		{
			return this.GetAllAxes(includeAxisX);
		}

		internal SeriesAttributes FindSeriesByYFieldId(string fieldId)
		{
			// Returns the first series whose Y binding ID equals fieldId under ordinal string
			// comparison, or null when none does or a series has no Y binding.
			foreach (SeriesAttributes series in this.Series)
			{
				if (series.Bindings.Y != null && series.Bindings.Y.ID == fieldId)
					return series;
			}
			return null;
		}

		internal void EndUpdate(bool update)
		{
			// true adds DataBind to the flags EndUpdate always requests.
			this.EndUpdate(update ? RepaintFlags.DataBind : RepaintFlags.None);
		}

		private object GetDataItem(int series, int point)
		{
			return this.GetDataObject(series, point);
		}

		private object GetDataItem(int index)
		{
			return this.DataSourceSettings.GetDataItem(index);
		}

		internal int GetDataRowIndex(int series, int point)
		{
			return this.DataSourceSettings.GetDataRowIndex(series, point);
		}

		private object GetDataObject(int series, int point)
		{
			// The series and point are first mapped to a data-source row, then that row's item is
			// fetched.
			return this.DataSourceSettings.GetDataItem(this.GetDataRowIndex(series, point));
		}

		// Status messages (no data, licence) are shown on screen, not in printed or exported pictures.
		internal bool CanShowStatusText(IGraphicsEx g)
		{
			// The graphics argument is not used; only printing hides status text.
			return !this.chartScale.IsPrinting;
		}

		internal string GetHotSpotTitle(SeriesAttributes series, HitType hitType)
		{
			// Returns the series text whatever the hit type, or null without a series.
			return series == null ? null : series.Text;
		}

		// A chart read from a stream has attributes for each data series; it keeps the ones read beyond its data
		// (a template applied before the data comes), which the data's series take when they come.
		private void SynchronizeSeries()
		{
			if (this.SeriesAttributes != null)
				this.SeriesAttributes.AddMissingSeries(this.chartData);
		}

		private void SynchronizePoints()
		{
			if (this.PointAttributes != null)
				this.PointAttributes.SyncWithData(this.chartData);
		}

		#endregion

		#region Components

		internal bool ShouldSerializeLegendBox()
		{
			// The legend, data grid and both tool bars are written only when they exist and are
			// visible.
			return this.legendBox != null && this.legendBox.Visible;
		}

		internal bool ShouldSerializeDataGrid()
		{
			return this.dataEditor != null && this.dataEditor.Visible;
		}

		internal bool ShouldSerializeToolBar()
		{
			return this.primaryToolBar != null && this.primaryToolBar.Visible;
		}

		internal bool ShouldSerializeMenuBar()
		{
			return this.bottomToolBar != null && this.bottomToolBar.Visible;
		}

		internal bool ShouldSerializeTitles()
		{
			return this.titleStore != null && this.titleStore.Count > 0;
		}

		internal bool ShouldSerializePanes()
		{
			// Panes are written once their property is set, or when there is more than the single
			// default pane.
			return this.propertyManager.IsSet(27) || (this.paneStore != null && this.paneStore.Count > 1);
		}

		internal bool ShouldSerializeExtensions()
		{
			return this.extensions != null && this.extensions.Count > 0;
		}

		// The command states follow the chart once its commands exist, but not while Reset has taken its X axes away.
		internal bool ShouldSerializeCommands()
		{
			return this.commands != null && this.AxisXCollection.Count != 0;
		}

		internal bool ShouldSerializePoint()
		{
			return this.pointAttributesStore != null && this.pointAttributesStore.Count > 0;
		}

		private void RegisterDockableBar(IDockableBar bar)
		{
			if (bar != null)
				this.AddDockableBar(bar);
		}

		#endregion

		#region Text contents

		// The text contents of a chart file: its string table.
		private void SaveTextContents(IPersistWriter writer)
		{
			// A missing table is written as two empty arrays. Keys and values are written as
			// parallel arrays; a Dictionary enumerates Keys and Values in the same order, so entry
			// i of each array forms one pair.
			Dictionary<string, string> table = this.stringTableStore ?? new Dictionary<string, string>();
			string[] keys = new string[table.Count];
			string[] values = new string[table.Count];
			table.Keys.CopyTo(keys, 0);
			table.Values.CopyTo(values, 0);
			writer.WriteArray("StringTableKeys", keys, typeof(string[]), typeof(string));
			writer.WriteArray("StringTableValues", values, typeof(string[]), typeof(string));
		}

		private void ReadTextContents(IPersistReader reader)
		{
			bool foundKeys, foundValues;
			string[] keys = (string[])reader.ReadArray("StringTableKeys", null, typeof(string[]), typeof(string), out foundKeys);
			string[] values = (string[])reader.ReadArray("StringTableValues", null, typeof(string[]), typeof(string), out foundValues);
			// If either array is missing or null, the current table is kept.
			if (!foundKeys || !foundValues || keys == null || values == null)
				return;
			Dictionary<string, string> table = new Dictionary<string, string>();
			// Pairs are read up to the shorter array's length, and a repeated key keeps its last
			// value.
			for (int i = 0; i < keys.Length && i < values.Length; i++)
				table[keys[i]] = values[i];
			this.stringTableStore = this.propertyManager.Set<Dictionary<string, string>>(table, 14);
		}

		#endregion

		#region Messages

		internal string GetMessageText(string name)
		{
			return ((IStringAmbient)this).GetStringFromTable(name);
		}

		internal void ShowMessage(string text, string detail)
		{
			// The detail, when given, follows the text on a new line; the control's Name is used
			// as the caption.
			MessageBox.Show(this, detail == null ? text : text + "\n" + detail, this.Name);
		}

		#endregion
	}
}
