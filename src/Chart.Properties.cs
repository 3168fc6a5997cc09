using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Security.Permissions;

using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
#region class Chart

	/// <summary>
	/// Represents a Chart control which can be used to display charts.
	/// </summary>
	public partial class Chart : Control, IPropertyManagerContainer, IFrameClient, IAdornmentHost, IContainerX, IDualData, 
        IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IStringAmbient, ILinkHost, IPaintDCHost, IPersistable, IItemSelectionProvider, 
        IToolTipSelectionProvider, IListSource, SysaVo.WinForms.Data.Internal.IDataFieldContainer, IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
	{
		#region Properties

		/// <summary>
		/// Gets or sets to disable user changes of the <see cref="Chart"/>once loaded.
		/// </summary>
		/// <value>One value of <see cref="AllowChanges"/> denoting which user-triggered modifications are allowed.</value>
		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), DefaultValue(AllowChanges.Default)]
		public AllowChanges AllowChanges {
			get { return allowChanges; }
			set { 
				// The property manager stores the value under slot 5 and returns what is kept, so
				// the field holds that result rather than the raw argument.
				allowChanges = propertyManager.Set<AllowChanges>(value, 5);
				// The check uses the incoming value. If any bit of AllowChanges.All is set, the
				// field becomes int.MaxValue, so every flag tests as allowed, including ones
				// outside All.
				if( (value & AllowChanges.All) != 0 ) {
					allowChanges = (AllowChanges)int.MaxValue;
				}
				// A change in allowed modifications repaints the command areas as well as the
				// layout, applied to all.
				Repaint( RepaintFlags.SizeChanged | RepaintFlags.Invalidate | RepaintFlags.CommandsOther | RepaintFlags.CommandsGallery | RepaintFlags.Commands3D | RepaintFlags.CommandsAxis | RepaintFlags.ApplyToAll );
			}
		}

		/// <summary>
		/// Gets the <see cref="Attributes3D"/> instance for this <see cref="Chart"/>.
		/// </summary>
		/// <value>For more information, see Attributes3D.</value>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.Attributes3D")]
		[Category( "Attributes" )]
		public Attributes3D View3D {
			get { 
				return this.attributes3D;
			}
		}

		/// <summary>
		/// Gets the Margins associated with the Plot area of this <see cref="Chart"/>.
		/// </summary>
		/// <value>A <see cref="Margins"/> instance.</value>
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.PlotAreaMargin")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[Category( "Layout" )]
		public Margins PlotAreaMargin {
			get {
				return margins;
			}
		}

		/// <summary>
		/// Gets or sets the color for control background.
		/// </summary>
		/// <value>The <see cref="Color"/> for this <see cref="Chart"/> control.</value>
		[Browsable(false)]
		public override Color BackColor {
			// The getter resolves through AmbientUtils with slot 18 and backColorElement, so the
			// color read back can differ from the one set. Slot 18 must match the setter.
			get { return AmbientUtils.GetColor( propertyManager, this, backColor, 18, backColorElement ); }
			set {
				// The base Control receives the value first, so its own BackColor stays in step
				// with the stored field.
				base.BackColor = value;
				backColor = propertyManager.Set<Color>(value, 18);
				Repaint( RepaintFlags.Invalidate | RepaintFlags.ToolBar | RepaintFlags.MenuBar | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll );
			}
		}

		/// <summary>
		/// Gets or sets the text color to be used by the <see cref="Chart"/>.
		/// </summary> 
		/// <value>The <see cref="Color"/> to be used as foreground for the control.</value>
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.ForeColor")]
		[Category( "Appearance" )]
		public override Color ForeColor {
			// The getter resolves through slot 20 and falls back to the ElementColor.TitlesFore
			// element. The slot must match the setter.
			get { return AmbientUtils.GetColor( propertyManager, this, foreColor, 20, ElementColor.TitlesFore ); }
			set {
				base.ForeColor = value;
				foreColor = propertyManager.Set<Color>(value, 20);
				Repaint( RepaintFlags.Invalidate | RepaintFlags.ToolBar | RepaintFlags.MenuBar | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll );
			}
		}

		/// <summary>
		/// Gets or sets the color of the background behind the plot area.
		/// </summary>
		/// <value>The <see cref="Color"/> of the background used behind the plot area.</value>
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.PlotAreaColor")]
		[Category( "Appearance" )]
		public Color PlotAreaColor {
			get { 
				// The field borderColor backs this property under slot 19. The fallback element
				// depends on the Show3D flag: BackDataArea when it is set, DataArea otherwise.
				return AmbientUtils.GetColor( propertyManager, this, borderColor, 19, ( globalAttributes.Attributes.IsFlag( AttributesFlags.Show3D ) ) ? ElementColor.BackDataArea : ElementColor.DataArea );
			}
			set {
				borderColor = propertyManager.Set<Color>(value, 19);
				Repaint( RepaintFlags.Invalidate );
			}
		}

		/// <summary>
		/// Gets or sets the name of the palette to be used in this <see cref="Chart"/>.
		/// </summary>
		/// <value>The name of a palette, available for this <see cref="Chart"/> control through the Gallery Commands area.</value>
		[Editor("DravoTec.Designer.ExternalEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(UITypeEditor))]
		[DefaultValue("Default")]
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.Palette")]
		[Category( "Appearance" )]
		public string Palette {
			get { return palette.Name; }
			set {
				// Each assignment builds a new Palette from the name, and the getter returns only
				// that name.
				palette = propertyManager.Set<Palette>(new Palette(value), 35);
				Repaint( RepaintFlags.Invalidate | RepaintFlags.ToolBar | RepaintFlags.MenuBar | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll );
				// The frame may not exist yet. Only an existing frame is told to refresh its
				// colors.
				if( frame != null )
					frame.SendBarEvent( BarEvent.ChangeColors, null );
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Chart"/> instance's data have changed since the last save.
		/// </summary>
		/// <value><b>true</b> if the <see cref="Chart"/> instance's data have changed since the last save, otherwise <b>false</b>.</value>
		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public bool Dirty {
			get { return ( internalFlags & ChartFlags.Dirty ) != 0; }
			set {
				// Setting true only raises the flag.
				if( value ) {
					internalFlags |= ChartFlags.Dirty;
				} else {
					// Clearing the flag also calls ResetDirty, so false does more than true
					// undoes.
					internalFlags &= ~ChartFlags.Dirty;
					ResetDirty();
				}
			}
		}

		/// <summary>
		/// Gets or sets what to include in any saved flavour of the <see cref="Chart"/>.
		/// </summary>
		/// <value>One value of <see cref="FileContents"/> denoting what to include in any saved flavour of the <see cref="Chart"/>.</value>
		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public FileContents FileContents {
			get { return fileContents; }
			// This is stored directly, without the property manager, unlike TemplateContents,
			// which goes through slot 1.
			set { fileContents = value; }
		}

		/// <summary>
		/// Gets or sets what will be saved in a template of the <see cref="Chart"/>.
		/// </summary>
		/// <value>One value of <see cref="FileContents"/> denoting what will be saved in the template (for user use).</value>
		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), DefaultValue(FileContents.Template)]
		public FileContents TemplateContents {
			get { return binaryFileContents; }
			set { binaryFileContents = propertyManager.Set<FileContents>(value, 1); }
		}

		/// <summary>
		/// Gets the <see cref="DataSourceSettings"/> instance bound to this <see cref="Chart"/>.
		/// </summary>
		/// <value>The <see cref="DataSourceSettings"/> instance.</value>
		[Browsable(false), DesignerSerializationVisibility( DesignerSerializationVisibility.Content), NotifyParentProperty(true), TypeConverter(typeof(ExpandableObjectConverter))]
		public DataSourceSettings DataSourceSettings {
			get {
				// The settings object is created on first access and bound to this chart. Later
				// calls return the same instance.
				if( dataSourceOptions == null )
					dataSourceOptions = new DataSourceSettings( this );
				return dataSourceOptions;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataAnalysisViewCollection"/> instance defining Data Analysis views bound to this <see cref="Chart"/>.
		/// </summary>
		/// <value>The <see cref="DataAnalysisViewCollection"/> instance.</value>
		public DataAnalysisViewCollection DataAnalysisViews {
			get {
				// The collection is created lazily on first access and bound to this chart.
				if( dataAnalysisViewList == null )
					dataAnalysisViewList = new DataAnalysisViewCollection( this );
				return dataAnalysisViewList;
			}
		}

		/// <summary>
		/// Gets or sets to enable drill-down support of <see cref="Chart"/> series.
		/// </summary>
		/// <value>One value of <see cref="DrillDownType"/>.</value>
		[DefaultValue(DrillDownType.None)]
		public DrillDownType DrillDownType {
			get { return drillDownMode; }
			set {
				// Equal values are ignored, so the property manager is not called for a no-op
				// assignment.
				if( value != drillDownMode ) {
					drillDownMode = propertyManager.Set<DrillDownType>(value, 45);
				}
			}
		}

		/// <summary>
		/// Gets or sets the data source to be used in this <see cref="Chart"/>.
		/// </summary>
		/// <value>One of the supported <see cref="Chart"/> DataSource type (see <see cref="DataSourceSettings"/> help topic).</value>
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.DataSource")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category( "Data" )]
		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null)]
		[TypeConverter("System.Windows.Forms.Design.DataSourceConverter")]
		public object DataSource {
			// Reading does not create the settings object. It returns null until
			// DataSourceSettings has been touched.
			get { return ( dataSourceOptions != null ) ? dataSourceOptions.DataSource : null; }
			set {
				// Writing goes through the DataSourceSettings getter, which creates the settings
				// object if needed.
				DataSourceSettings.DataSource = value;
			}
		}

		/// <summary>
		/// Gets the <b>RandomData</b> object.
		/// </summary>
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.RandomData")]
		[Category( "Data" )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RandomData RandomData {
			get { 
				// RandomData is created once over dataValues and keeps that instance.
				if( randomData == null )
					randomData = new RandomData( dataValues );
				return randomData;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataValues"/> instance.
		/// </summary>
		/// <value>The <see cref="DataValues"/> instance.</value>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[Browsable(false)]
		public DataValues Data {
			get { return dataValues; }
		}

		/// <summary>
		/// Gets the <see cref="GlobalAttributes"/> instance.
		/// </summary>
		/// <value>The <see cref="GlobalAttributes"/> instance.</value>
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.AllSeries")]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[Category( "Attributes" )]
		public GlobalAttributes AllSeries {
			get {
				return globalAttributes;
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="SeriesAttributes"/> measuring <see cref="Chart"/> data.
		/// </summary>
		/// <value>A collection of <see cref="SeriesAttributes"/> instances.</value>
		[Editor("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(UITypeEditor))]
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.Series")]
		[TypeConverter(typeof(SysaVo.WinForms.Internal.CollectionTypeConverter))]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[Category( "Attributes" )]
		public Collection<SeriesAttributes> Series {
			get {
				// Every read of Series loads the series data first, so the collection reflects the
				// current data.
				this.LoadSeriesData();
				return this.SeriesAttributes;
			}
		}

		/// <summary>
		/// Gets the <see cref="PointAttributesCollection"/> instance associated with this <see cref="Chart"/>.
		/// </summary>
		/// <value>A <see cref="PointAttributesCollection"/> instance.</value>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public PointAttributesCollection Points {
			get {
				// The point collection is created on first access and bound to this chart.
				if( this.PointAttributes == null ) {
					this.PointAttributes = new PointAttributesCollection( this );
				}
				return this.PointAttributes;
			}
		}

		/// <summary>
		/// Gets the <see cref="Collection"/> of <see cref="TitleDockable"/> instances that resides in this <see cref="Chart"/> instance.
		/// </summary>
		/// <value>A <see cref="Collection"/> of <see cref="TitleDockable"/> objects.</value>
		[Editor("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(UITypeEditor))]
		[SysaVo.WinForms.Internal.LocalizedDescription("Chart.Titles")]
		[TypeConverter(typeof(SysaVo.WinForms.Internal.CollectionTypeConverter))]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Content )]
		[Category("Axes And Titles")]
		public Collection<TitleDockable> Titles {
			get {
				if( this.TitleCollection == null ) {
					this.TitleCollection = new TitleCollection();
					// A new title collection gets this chart as its ambient before it is returned,
					// so titles added later resolve ambient values through the chart.
					AmbientUtils.SetAmbient( this.TitleCollection, this );
				}
				return this.TitleCollection;
			}
		}
		#endregion Properties
	}

#endregion class Chart


}
