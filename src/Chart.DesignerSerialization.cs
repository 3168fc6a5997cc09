/*
 * Implements the designer-serialization hooks for the chart's properties. Windows Forms finds the
 * ShouldSerializeX and ResetX methods by name, and the designer and the PropertyGrid use them to
 * decide whether to persist a property and how to restore it. Each pair shares one integer slot in
 * propertyManager. IsSet on that slot answers ShouldSerialize. In the matching Reset, the method
 * passes its default to Reset<T> and writes the result back into the backing field, property or
 * frame member. Two internal collection properties at the end expose the axis and series-attribute
 * collections, and only the class itself can replace them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace DravoTec.WinForms 
{
	public partial class Chart : Control, SysaVo.WinForms.Internal.IPropertyManagerContainer, DravoTec.WinForms.Internal.IFrameClient, DravoTec.WinForms.Adornments.Internal.IAdornmentHost, DravoTec.WinForms.Internal.IContainerX, DravoTec.WinForms.Internal.IDualData, DravoTec.WinForms.Internal.IDataAmbient, DravoTec.WinForms.Internal.IAmbient, DravoTec.WinForms.Internal.IFrameAmbient, DravoTec.WinForms.Internal.IDisplayAmbient, SysaVo.WinForms.Internal.IStringAmbient, SysaVo.WinForms.Internal.ILinkHost, SysaVo.WinForms.Internal.IPaintDCHost, SysaVo.WinForms.Internal.IPersistable, SysaVo.WinForms.Internal.IItemSelectionProvider, SysaVo.WinForms.Internal.IToolTipSelectionProvider, IListSource, SysaVo.WinForms.Data.Internal.IDataFieldContainer, SysaVo.WinForms.Internal.IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent 
	{
		private bool ShouldSerializeAntialiasing() {
			return propertyManager.IsSet(0);
		}

		/// <summary>
		/// Assigns through the Antialiasing property rather than a field, so any logic in that
		/// property's setter also runs on reset.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAntialiasing() {
			Antialiasing = propertyManager.Reset<bool>(0, true);
		}

		private bool ShouldSerializeTemplateContents() {
			return propertyManager.IsSet(1);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTemplateContents() {
			// The TemplateContents slot stores its value in binaryFileContents, and the default
			// handed over is FileContents.Template.
			binaryFileContents = propertyManager.Reset<FileContents>(1, DravoTec.WinForms.FileContents.Template);
		}

		private bool ShouldSerializeAxesStyle() {
			return propertyManager.IsSet(4);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAxesStyle() {
			axesLayout = propertyManager.Reset<AxesStyle>(4, DravoTec.WinForms.AxesStyle.XAxisOnly);
		}
		
		private bool ShouldSerializeAllowChanges() {
			return propertyManager.IsSet(5);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAllowChanges() {
			allowChanges = propertyManager.Reset<AllowChanges>(5, DravoTec.WinForms.AllowChanges.Default);
		}
		
		private bool ShouldSerializeExtraStyle() {
			return propertyManager.IsSet(6);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetExtraStyle() {
			chartStyles = propertyManager.Reset<ChartStyles>(6, ChartStyles.Default);
		}
		
		private bool ShouldSerializeAllowDrag() {
			return propertyManager.IsSet(7);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAllowDrag() {
			// The default is derived from the current flags rather than being a constant. For
			// example, if allowChanges holds AllowDrag plus two other flags, the candidate keeps
			// those two and clears only AllowDrag. This slot writes the same field as slot 5.
			allowChanges = propertyManager.Reset<AllowChanges>(7, allowChanges & ~DravoTec.WinForms.AllowChanges.AllowDrag);
		}
		
		private bool ShouldSerializeContextMenus() {
			return propertyManager.IsSet(8);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetContextMenus() {
			// ORs MenusOnDemand into the current chartStyles, so every other style flag survives
			// the reset and only that flag is forced on.
			chartStyles = propertyManager.Reset<ChartStyles>(8, chartStyles | ChartStyles.MenusOnDemand);
		}
		
		private bool ShouldSerializeCrosshairs() {
			return propertyManager.IsSet(9);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCrosshairs() {
			// Clears only the Crosshairs bit of chartStyles and leaves the remaining styles as
			// they are, in the same pattern as ResetMonochrome.
			chartStyles = propertyManager.Reset<ChartStyles>(9, chartStyles & ~ChartStyles.Crosshairs);
		}
		
		private bool ShouldSerializeToolTips() {
			return propertyManager.IsSet(10);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetToolTips() {
			// Forces the ToolTips flag on while keeping the other chartStyles bits, mirroring
			// ResetContextMenus.
			chartStyles = propertyManager.Reset<ChartStyles>(10, chartStyles | ChartStyles.ToolTips);
		}
		
		private bool ShouldSerializeMonochrome() {
			return propertyManager.IsSet(11);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetMonochrome() {
			chartStyles = propertyManager.Reset<ChartStyles>(11, chartStyles & ~ChartStyles.Monochrome);
		}
		
		private bool ShouldSerializeToolTipFormat() {
			return propertyManager.IsSet(12);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetToolTipFormat() {
			// Null is the default handed over here, so after a reset the field can hold null
			// rather than a format string.
			toolTipFormatValue = propertyManager.Reset<string>(12, null);
		}
		
		private bool ShouldSerializeCulture() {
			return propertyManager.IsSet(15);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCulture() {
			// Null is passed as the default culture, so code reading cultureValue must handle a
			// null reference.
			cultureValue = propertyManager.Reset<CultureInfo>(15, null);
		}

		/// <summary>
		/// Unlike most of the ShouldSerialize methods here, this one is public, and it is hidden
		/// from IntelliSense by EditorBrowsable.Never.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), SysaVo.WinForms.Internal.HiddenAPIAttribute]
		public bool ShouldSerializeBackColor() {
			return propertyManager.IsSet(18);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetBackColor() {
			backColor = propertyManager.Reset<Color>(18, Color.Empty);
		}

		private bool ShouldSerializePlotAreaColor() {
			return propertyManager.IsSet(19);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPlotAreaColor() {
			borderColor = propertyManager.Reset<Color>(19, Color.Empty);
		}

		private bool ShouldSerializeForeColor() {
			return propertyManager.IsSet(20);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetForeColor() {
			foreColor = propertyManager.Reset<Color>(20, Color.Empty);
		}

		private bool ShouldSerializePageColor() {
			return propertyManager.IsSet(21);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPageColor() {
			pageColor = propertyManager.Reset<Color>(21, Color.Empty);
		}

		private bool ShouldSerializeZoom() {
			return propertyManager.IsSet(26);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetZoom() {
			// The default passed is false, so a reset leaves zoomEnabled off.
			zoomEnabled = propertyManager.Reset<bool>(26, false);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[SysaVo.WinForms.Internal.HiddenAPIAttribute] 
		public bool ShouldSerializePalette() {
			return propertyManager.IsSet(35);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetPalette() {
			// DefaultPalette is read at each call and passed as the default for slot 35.
			palette = propertyManager.Reset<DravoTec.WinForms.Internal.Palette>(35, DefaultPalette);
		}

        private bool ShouldSerializeBorder() {
            return propertyManager.IsSet(42);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetBorder() {
            // The argument is evaluated before Reset<T> runs, so CreateVectorBorder builds a new
            // adornment on every call, whatever Reset returns.
            frame.Border = propertyManager.Reset<DravoTec.WinForms.Adornments.Internal.IAdornment>(42, this.CreateVectorBorder());
        }

		[SysaVo.WinForms.Internal.HiddenAPIAttribute]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeBackground() {
			return propertyManager.IsSet(43);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ResetBackground() {
            // As with ResetBorder, a new empty adornment is created on every call and the result
            // is assigned to frame.Background.
            frame.Background = propertyManager.Reset<DravoTec.WinForms.Adornments.Internal.IAdornment>(43, this.CreateEmptyAdornment());
        }

		private bool ShouldSerializeDrillDownType() {
			return propertyManager.IsSet(45);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetDrillDownType() {
			drillDownMode = propertyManager.Reset<DrillDownType>(45, DravoTec.WinForms.DrillDownType.None);
		}

		private bool ShouldSerializeExportImageSize() {
			return propertyManager.IsSet(47);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetExportImageSize() {
			// default(Size) is 0 by 0, which is what this reset passes as the export size.
			exportImageSize = propertyManager.Reset<Size>(47, default(Size));
		}

		/// <summary>
		/// The private setter means only code inside Chart can swap the whole collection. Other
		/// internal code can only read the current instance.
		/// </summary>
		internal AxisXCollection AxisXCollection {
			get {
				return axisXCollectionValue;
			}
			private set {
				axisXCollectionValue = value;
			}
		}

		/// <summary>
		/// Like AxisXCollection, this can be read internally but only Chart itself can replace the
		/// backing seriesAttributesValue.
		/// </summary>
		internal SeriesAttributesCollection SeriesAttributes {
			get {
				return seriesAttributesValue;
			}
			private set {
				seriesAttributesValue = value;
			}
		}
	}
}
