/*
 * Provides a drop-down options form for editing the marker, border or line, and fill attributes of
 * one chart series, or of the chart's all-series attributes when no single series is targeted.
 * LoadState and every control change run the same cycle: detach the change handlers, rebuild the
 * dropdown items and preview images from the selected attributes, load the control values, then
 * reattach the handlers. HandleAttributesChanged reads every control at once and passes the values
 * to ApplySeriesAttributes, which writes only the properties that differ. The static helpers build
 * the marker-icon and hatch-pattern image strips that the dropdowns split into items.
 */
namespace DravoTec.WinForms.Internal.UI
{
	#region Using directives
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using FillMode = DravoTec.WinForms.Internal.FillMode;
	using System.Windows.Forms;

	using DravoTec.WinForms;
	using DravoTec.WinForms.Galleries;
	using DravoTec.WinForms.Properties;
	using SysaVo.WinForms.Internal;
	using SysaVo.WinForms.Internal.UI;
	#endregion

	/// <summary>
	/// Every control shares the single handler HandleAttributesChanged, so any edit re-applies the
	/// full set of control values, not just the one that changed.
	/// </summary>
	class SeriesColorAndStyleOption : DropDownMenuForm
	{
		#region Private interface

		/// <summary>
		/// Half the width of one marker cell: each shape gets a cell 2 * 8 = 16 pixels wide and 12
		/// pixels high in the icon strip.
		/// </summary>
		private const int imageWidth = 8;
		/// <summary>
		/// Width of one hatch swatch in the pattern strip; it also sets the item image width of the
		/// pattern dropdown.
		/// </summary>
		private const int patternWidth = 32;
		/// <summary>
		/// Sets the 16-pixel width of a marker cell in the shape image list, the height of a hatch
		/// swatch, and the size of the region read from the picture icon.
		/// </summary>
		private const int imageInterval = 16;

		/// <summary>
		/// Recomputed from CurrentHitTest on every read, so each call during a refresh resolves the
		/// target again. An IHitTestElement whose Context is a SeriesPointIndex with a valid index
		/// yields that series. Any other IHitTestElement yields Chart.AllSeries. A
		/// PointAttributesUIObject indexes Chart.Series directly. Anything else yields AllSeries.
		/// </summary>
		SeriesAttributes SelectedAttribute
		{
			get
			{
				SeriesPointIndex point = null;
				PointAttributesUIObject pointUIObject = null;

				if (CurrentHitTest is IHitTestElement)
				{
					point = ((IHitTestElement)CurrentHitTest).Context as SeriesPointIndex;
					if (point != null)
					{
						// An out-of-range index falls back to AllSeries; for example, index 5 on a
						// chart with 3 series edits all series.
						if (point.series < Chart.Series.Count && point.series >= 0)
							return Chart.Series[point.series];
					}

					return Chart.AllSeries;
				}

				pointUIObject = CurrentHitTest as PointAttributesUIObject;
				if (pointUIObject != null)
					return Chart.Series[pointUIObject.Series];

				return Chart.AllSeries;
			}
		}

		#endregion

		#region Private static interface

		/// <summary>
		/// The order here fixes item indexes: the 11 fixed shapes come first, then Template, then
		/// Picture. The result has 11, 12 or 13 entries, and DrawMarkerIcons draws its cells in
		/// this same order.
		/// </summary>
		internal static MarkerShape[] GetMarkerShapes(bool useImage, bool useTemplate)
		{
			List<MarkerShape> shapes = new List<MarkerShape>();

			shapes.AddRange(new MarkerShape[] { MarkerShape.None, MarkerShape.Rect, MarkerShape.Triangle, MarkerShape.VerticalLine, MarkerShape.X,
				MarkerShape.Circle, MarkerShape.Cross, MarkerShape.Diamond, MarkerShape.HorizontalLine, MarkerShape.InvertedTriangle,
				MarkerShape.Marble });

			if (useTemplate)
				shapes.Add(MarkerShape.Template);

			if (useImage)
				shapes.Add(MarkerShape.Picture);

			return shapes.ToArray();
		}

		internal static Bitmap DrawMarkerIcons(Color markerColor, BorderEffect borderEffect, Color borderColor, MarkerShape[] shapes, Image icon, string templateIconPath)
		{
			int shapesCount;
			int leadingIcons;
			Bitmap bmp;
			Graphics grap;
			Brush markerBrsh;
			Pen markerPn;
			GraphicsEx gfx;
			int x;
			int i;

			shapesCount = shapes.Length;
			// The picture icon replaces the final shape's cell only when the list is longer than
			// the 11 fixed shapes and an icon is supplied. GetMarkerShapes puts Picture last, so
			// that final cell is the Picture cell.
			leadingIcons = (shapesCount > 11 && icon != null ? 1 : 0);
        
			// Worked example with 13 shapes and an icon: the width is 8 * (13 + 1) * 2 = 224. The
			// count then drops to 12, so the loop draws cells 0 to 11 and the icon fills cell 12
			// at x = 12 * 16 + 3 = 195.
			bmp = new Bitmap((imageWidth * (shapesCount + leadingIcons) * 2), 12);
			shapesCount -= leadingIcons;
			grap = Graphics.FromImage(bmp);
			grap.Clear(Color.Transparent);
			markerBrsh = new SolidBrush(markerColor);
			markerPn = GetMarkerPen(1, DashStyle.Solid, markerColor, borderEffect, borderColor);
			grap.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			gfx = new GraphicsEx(grap);

			for (i = 0; i < shapesCount; i++)
			{
				x = i * (imageWidth * 2);
        
				if (shapes[i] != MarkerShape.Template)
				{
					// Each marker is centred in its cell, 8 pixels from the left and 6 pixels
					// down, with a size of 4.
					ChartPainter.PaintMarkerShape(gfx, x + 8, 6, 4, shapes[i], markerBrsh, markerPn, markerPn, false, null, null, markerColor);
				}
				else
				{
					// Template shapes are drawn from the template path rather than as a built-in
					// marker shape.
					ChartPainter.PaintBoundTemplate(gfx, x + 8, 6, 4, markerBrsh, markerPn, markerPn, false, templateIconPath);
				}
			}

			if (leadingIcons != 0)
			{
				// Copies a 16x16 source region starting at x = 16 * 6 of the icon and scales it to
				// 12x12, placed 3 pixels into the final cell.
				gfx.DrawImage(icon, new Rectangle(((shapesCount) * (imageWidth * 2)) + 3, 0, 12, 12), imageInterval * 6, 0, imageInterval, imageInterval, GraphicsUnit.Pixel, null);
			}

			// The caller owns the returned bitmap; InitializeControl hands it straight to
			// ImageList.AddStrip.
			grap.Dispose();
			markerPn.Dispose();

			return bmp;
		}

		/// <summary>
		/// An empty color falls back to black, but that fallback only matters when an effect is
		/// set. With BorderEffect.None the pen uses borderColor as given; otherwise
		/// ChartPainter.GetBorderColor derives the pen color from the marker color.
		/// </summary>
		private static Pen GetMarkerPen(int width, DashStyle style, Color color, BorderEffect borderEffect, Color borderColor)
		{
			Color penColor;
			Pen pen;

			penColor = color;

			if (penColor.IsEmpty)
				penColor = Color.Black;

			if (borderEffect == BorderEffect.None)
				penColor = borderColor;
			else
				penColor = ChartPainter.GetBorderColor(borderEffect, penColor);

			pen = new Pen(penColor, (float)width);
			pen.DashStyle = style;
			return pen;
		}

		/// <summary>
		/// Draws one 32x16 swatch for each HatchStyle value from 0 through 52, each outlined in a
		/// dark system pen. Swatch i sits at x = i * 32, so the strip is 1696 pixels wide, and
		/// InitializeControl maps image i back to (HatchStyle)i.
		/// </summary>
		internal static Bitmap CreateHatchBitmap(Color foreColor, Color backColor)
		{
			Bitmap bmp;
			Graphics grap;
			Brush hatchBrsh;
			Rectangle rect;
			int i;

			bmp = new Bitmap(patternWidth * 53, imageInterval);
			grap = Graphics.FromImage(bmp);

			for (i = 0; i < 53; i++)
			{
				hatchBrsh = new HatchBrush((HatchStyle)i, foreColor, backColor);
				rect = new Rectangle(i * patternWidth, 0, patternWidth, imageInterval);
				grap.FillRectangle(hatchBrsh, rect);
				grap.DrawRectangle(SystemPens.ControlDarkDark, rect);
				hatchBrsh.Dispose();
			}

			grap.Dispose();

			return bmp;
		}

		/// <summary>
		/// Each property is compared first and assigned only when it differs. borderStyle,
		/// borderWidth and fillMode are read through .Value, so a null in any of them throws
		/// InvalidOperationException. A null borderEffect is treated as BorderEffect.None, and a
		/// null pattern leaves the existing pattern unchanged.
		/// </summary>
		internal static void ApplySeriesAttributes(Chart attachedChart, SeriesAttributes seriesAttr, MarkerShape markerShape, bool doShowBorder, short markerSize, BorderEffect? borderEffect, Color borderColor, DashStyle? borderStyle, short? borderWidth, FillMode? fillMode, Color fillColor, Color altColor, HatchStyle? pattern)
		{
			BorderEffect effect;
			Color color;
			Color alternateColor;

			if (markerShape != seriesAttr.MarkerShape)
			{
				seriesAttr.MarkerShape = markerShape;
			}

			if (markerSize != seriesAttr.MarkerSize)
			{
				seriesAttr.MarkerSize = markerSize;
			}

			effect = (borderEffect.HasValue ? borderEffect.Value : BorderEffect.None);

			if (seriesAttr.Border.Effect != effect)
			{
				seriesAttr.Border.Effect = effect;
			}

			if (borderStyle.Value != seriesAttr.Border.Style)
			{
				seriesAttr.Border.Style = borderStyle.Value;
			}

			if (borderWidth.Value != seriesAttr.Border.Width)
			{
				seriesAttr.Border.Width = borderWidth.Value;
			}

			if (fillMode.Value != seriesAttr.FillMode)
			{
				seriesAttr.FillMode = fillMode.Value;
			}

			// A pattern is applied only in Monochrome or Pattern mode. Applying one resets the
			// border color, which the block below then overwrites with borderColor when the target
			// is a single series.
			if (pattern.HasValue && (fillMode.Value == FillMode.Monochrome || fillMode.Value == FillMode.Pattern) && pattern.Value != seriesAttr.Pattern)
			{
				seriesAttr.Pattern = pattern.Value;
				seriesAttr.Border.ResetColor();
			}

			// The all-series attributes keep their own colors; only individual series receive
			// border, fill and alternate colors.
			if (!(seriesAttr is GlobalAttributes))
			{
				if (borderColor != seriesAttr.Border.Color)
				{
					seriesAttr.Border.Color = borderColor;
				}

				// Monochrome forces a black fill and, below, a white alternate color, whatever the
				// pickers hold.
				color = (fillMode.Value == FillMode.Monochrome ? Color.Black : fillColor);

				if (color != seriesAttr.Color)
				{
					seriesAttr.Color = color;
				}

				alternateColor = (fillMode.Value == FillMode.Monochrome ? Color.White : altColor);

				// In Solid mode the alternate color is left untouched.
				if (fillMode.Value != FillMode.Solid && alternateColor != seriesAttr.AlternateColor)
				{
					seriesAttr.AlternateColor = alternateColor;
				}
			}

			// For Bar galleries the checkbox controls only border visibility. A MarkerShape of
			// None clears the stored MarkerShape attribute, and on the all-series attributes the
			// shape choice also switches Bar.ShowMarkers.
			if (seriesAttr.Gallery == Gallery.Bar)
			{
				if (doShowBorder != seriesAttr.Border.Visible)
					seriesAttr.Border.Visible = doShowBorder;

				if (markerShape == MarkerShape.None)
				{
					seriesAttr.SetAttribute(AttributeCode.MarkerShape, null);
				}

				if (seriesAttr is GlobalAttributes)
					((Bar)seriesAttr.GalleryType).ShowMarkers = markerShape != MarkerShape.None;
			}
			else
			{
				// For the other galleries the one checkbox drives both UseForLines and Visible.
				if (doShowBorder != seriesAttr.Border.UseForLines)
					seriesAttr.Border.UseForLines = doShowBorder;

				if (doShowBorder != seriesAttr.Border.Visible)
					seriesAttr.Border.Visible = doShowBorder;
			}

			// When the gallery draws with a pen, or the border is used for lines, the line style
			// and width mirror the border values just applied.
			if ((seriesAttr.TypeProp & GalleryProp.NeedPen) != 0 || seriesAttr.Border.UseForLines)
			{
				if (borderStyle.Value != seriesAttr.Line.Style)
				{
					seriesAttr.Line.Style = borderStyle.Value;
				}

				if (borderWidth.Value != seriesAttr.Line.Width)
				{
					seriesAttr.Line.Width = borderWidth.Value;
				}
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Handlers are detached before RefreshControl sets control values, so the load does not
		/// write back to the chart. On the first load none are attached yet, and removing an absent
		/// delegate does nothing.
		/// </summary>
		public override void LoadState(object state)
		{
			base.LoadState(state);

			RemoveEvents();
			RefreshControl();
			InitializeEvents();
		}

		/// <summary>
		/// InitializeControl rebuilds the item lists before InitValues selects values in them. The
		/// three pickers share the chart palette and the default color of the selected series.
		/// </summary>
		private void RefreshControl()
		{
			InitializeControl();

			m_fillColorpicker.Palette = Chart.Palette;
			m_lineColorpicker.Palette = Chart.Palette;
			m_fillAlternateColorpicker.Palette = Chart.Palette;

			m_fillColorpicker.DefaultColor = ((IAmbient)Chart).GetDefaultSeriesColor(SelectedAttribute.Series);
			m_lineColorpicker.DefaultColor = ((IAmbient)Chart).GetDefaultSeriesColor(SelectedAttribute.Series);
			m_fillAlternateColorpicker.DefaultColor = ((IAmbient)Chart).GetDefaultSeriesColor(SelectedAttribute.Series);

			InitValues();
		}

		private void InitializeControl()
		{
			Palette palette;
			Color markerColor, borderColor, alternateColor;
			MarkerShape[] shapes;

			/* Marker */
			m_shapeDropdown.Items.Clear();
			m_shapeDropdown.RespectImageSize = true;
			m_shapeDropdown.ImageList = new ImageList();
			// Each image is 16x12, matching one DrawMarkerIcons cell, so AddStrip splits the strip
			// into one image per cell.
			m_shapeDropdown.ImageList.ImageSize = new Size(imageInterval, 12);

			// Works on a copy of the chart palette; the all-series preview uses series color 0,
			// with a half-alpha version for the border and alternate colors.
			palette = new Palette(Chart.Palette);

			markerColor = ((SelectedAttribute is GlobalAttributes) ? palette.GetSeriesColor(0) : (SelectedAttribute.Color));
			borderColor = ((SelectedAttribute is GlobalAttributes) ? AlphaColors.SetAlpha(palette.GetSeriesColor(0), 0.5f) : SelectedAttribute.Border.Color);
			alternateColor = ((SelectedAttribute is GlobalAttributes) ? AlphaColors.SetAlpha(palette.GetSeriesColor(0), 0.5f) : SelectedAttribute.AlternateColor);

			shapes = GetMarkerShapes((SelectedAttribute.Picture != null), !String.IsNullOrEmpty(SelectedAttribute.MarkerTemplate));

			m_shapeDropdown.ImageList.Images.AddStrip(SeriesColorAndStyleOption.DrawMarkerIcons(markerColor, SelectedAttribute.Border.Effect, borderColor,
				shapes, (SelectedAttribute.Picture != null ? global::DravoTec.WinForms.Properties.Resources.DataFieldType : null),
				(!String.IsNullOrEmpty(SelectedAttribute.MarkerTemplate) ? Chart.GetVectorTemplate("MarkerIcon") : null)));

			for (int i = 0; i < shapes.Length; i++)
			{
				m_shapeDropdown.Items.Add(new DropDownButtonOption() { Image = m_shapeDropdown.ImageList.Images[i], Value = shapes[i] });
			}


			/* Fill */
			m_fillPatternDropdown.Items.Clear();
			m_fillPatternDropdown.RespectImageSize = true;
			m_fillPatternDropdown.ImageList = new ImageList();
			m_fillPatternDropdown.ImageList.ImageSize = new Size(patternWidth, imageInterval);
			// In Monochrome mode the swatches show white on black; otherwise they show the
			// alternate color over the marker color.
			m_fillPatternDropdown.ImageList.Images.AddStrip(SeriesColorAndStyleOption.CreateHatchBitmap(SelectedAttribute.FillMode == FillMode.Monochrome ? Color.White : alternateColor, SelectedAttribute.FillMode == FillMode.Monochrome ? Color.Black : markerColor));
			for (int i = 0; i < 53; i++)
			{
				m_fillPatternDropdown.Items.Add(new DropDownButtonOption(){Image = m_fillPatternDropdown.ImageList.Images[i], Value = (HatchStyle)i});
			}

			/* Border */
			m_lineEffectDropdown.Items.Clear();

			// Both enum dropdowns list every enum value, with captions looked up in the string
			// table by the value's name.
			foreach (BorderEffect borderEffect in Enum.GetValues(SelectedAttribute.Border.Effect.GetType()))
			{
				m_lineEffectDropdown.Items.Add(new DropDownButtonOption() { Text = Ambient.GetStringFromTable(borderEffect.ToString()), Value = borderEffect });
			}

			/* Fill scheme */

			m_fillSchemeDropdown.Items.Clear();

			foreach (FillMode fillMode in Enum.GetValues(SelectedAttribute.FillMode.GetType()))
			{
				m_fillSchemeDropdown.Items.Add(new DropDownButtonOption() { Text = Ambient.GetStringFromTable(fillMode.ToString()), Value = fillMode });
			}
		}

		private void InitValues()
		{
			bool useMarker;
			bool useLine;
			bool useAxis;
			bool useFill;
			bool isGlobal;

			// Markers count as used when the gallery has the Marker flag, or it is a Bar with
			// ShowMarkers on. Lines need both the NeedPen and Connected flags.
			useMarker = ((SelectedAttribute.TypeProp & GalleryProp.Marker) != 0) || ((SelectedAttribute.Gallery == Gallery.Bar) && ((Bar)SelectedAttribute.GalleryType).ShowMarkers);
			useLine = ((SelectedAttribute.TypeProp & GalleryProp.NeedPen) != 0) && ((SelectedAttribute.TypeProp & GalleryProp.Connected) != 0);
			useAxis = ((SelectedAttribute.TypeProp & GalleryProp.Axis) != 0);
			useFill = ((SelectedAttribute.TypeProp & GalleryProp.Marker) != 0);
			isGlobal = (SelectedAttribute is GlobalAttributes);

			m_shapeDropdown.SelectedValue = (MarkerShape)(useMarker ? SelectedAttribute.MarkerShape : MarkerShape.None);
			m_markerSizeNumericUpDown.Value = SelectedAttribute.MarkerSize;
			// For pen galleries the checkbox is checked only when the border is both visible and
			// used for lines.
			m_useBorderCheckbox.Checked = (((SelectedAttribute.TypeProp & GalleryProp.NeedPen) != 0) ? (SelectedAttribute.Border.Visible && SelectedAttribute.Border.UseForLines) : (SelectedAttribute.Border.Visible));
			m_markerSizeNumericUpDown.Enabled = m_shapeDropdown.Enabled = useMarker;
			m_lineBorderLabel.Text = Ambient.GetStringFromTable((useLine && !SelectedAttribute.Border.UseForLines) ? "Line" : "Border");
			m_useBorderCheckbox.Text = Ambient.GetStringFromTable((useLine ? "UseBorderForLines" : "ShowBorder"));
			SetLineVisible((useLine || SelectedAttribute.Border.Visible));
			// The effect dropdown stays enabled for pen galleries with no marker, even when the
			// checkbox is cleared. The line color picker is enabled only with no effect, because
			// other effects derive their color in GetMarkerPen.
			m_lineEffectDropdown.Enabled = (m_useBorderCheckbox.Checked || (((SelectedAttribute.TypeProp & GalleryProp.NeedPen) != 0) && (SelectedAttribute.MarkerShape == MarkerShape.None)));
			m_lineColorpicker.Enabled = m_lineEffectDropdown.Enabled && (SelectedAttribute.Border.Effect == BorderEffect.None) && !isGlobal;
			m_lineEffectDropdown.SelectedValue = SelectedAttribute.Border.Effect;
			m_lineColorpicker.SelectedColor = (m_useBorderCheckbox.Checked ? SelectedAttribute.Border.Color : SelectedAttribute.Color);
			m_lineStyleDropdown.SelectedValue = (useLine ? SelectedAttribute.Line.Style : SelectedAttribute.Border.Style);
			m_lineWidthDropdown.SelectedValue = (int)(useLine ? SelectedAttribute.Line.Width : SelectedAttribute.Border.Width);
			// These enable rules follow ApplySeriesAttributes: the alternate color is enabled for
			// Pattern and Gradient, the pattern for Monochrome and Pattern, and the fill color for
			// every mode except Monochrome, which is forced to black.
			m_fillAlternateColorpicker.Enabled = (useAxis || useFill) && (SelectedAttribute.FillMode == FillMode.Pattern || SelectedAttribute.FillMode == FillMode.Gradient) && !isGlobal;
			m_fillPatternDropdown.Enabled = (useAxis || useFill) && (SelectedAttribute.FillMode == FillMode.Monochrome || SelectedAttribute.FillMode == FillMode.Pattern) && !(SelectedAttribute is GlobalAttributes);
			m_fillColorpicker.Enabled = (useAxis || useFill) && !isGlobal && !((SelectedAttribute.FillMode == FillMode.Monochrome));
			m_fillSchemeDropdown.SelectedValue = SelectedAttribute.FillMode;
			m_fillColorpicker.SelectedColor = SelectedAttribute.Color;
			m_fillAlternateColorpicker.SelectedColor = SelectedAttribute.AlternateColor;
			m_fillPatternDropdown.SelectedValue = SelectedAttribute.Pattern;
		}

		/// <summary>
		/// Enables or disables the whole line and border panel, which is the label's parent.
		/// </summary>
		private void SetLineVisible(bool visible)
		{
			m_lineBorderLabel.Parent.Enabled = visible;
		}

		private void InitializeEvents()
		{
			m_fillAlternateColorpicker.SelectedColorChanged += new EventHandler(HandleAttributesChanged);
			m_fillColorpicker.SelectedColorChanged += new EventHandler(HandleAttributesChanged);
			m_fillPatternDropdown.SelectedValueChanged += new EventHandler(HandleAttributesChanged);
			m_fillSchemeDropdown.SelectedValueChanged += new EventHandler(HandleAttributesChanged);
			m_lineColorpicker.SelectedColorChanged += new EventHandler(HandleAttributesChanged);
			m_lineEffectDropdown.SelectedValueChanged += new EventHandler(HandleAttributesChanged);
			m_lineStyleDropdown.SelectedValueChanged += new EventHandler(HandleAttributesChanged);
			m_lineWidthDropdown.SelectedValueChanged += new EventHandler(HandleAttributesChanged);
			m_markerSizeNumericUpDown.ValueChanged += new EventHandler(HandleAttributesChanged);
			m_shapeDropdown.SelectedValueChanged += new EventHandler(HandleAttributesChanged);
			m_useBorderCheckbox.CheckedChanged += new EventHandler(HandleAttributesChanged);
		}

		private void RemoveEvents()
		{
			m_fillAlternateColorpicker.SelectedColorChanged -= new EventHandler(HandleAttributesChanged);
			m_fillColorpicker.SelectedColorChanged -= new EventHandler(HandleAttributesChanged);
			m_fillPatternDropdown.SelectedValueChanged -= new EventHandler(HandleAttributesChanged);
			m_fillSchemeDropdown.SelectedValueChanged -= new EventHandler(HandleAttributesChanged);
			m_lineColorpicker.SelectedColorChanged -= new EventHandler(HandleAttributesChanged);
			m_lineEffectDropdown.SelectedValueChanged -= new EventHandler(HandleAttributesChanged);
			m_lineStyleDropdown.SelectedValueChanged -= new EventHandler(HandleAttributesChanged);
			m_lineWidthDropdown.SelectedValueChanged -= new EventHandler(HandleAttributesChanged);
			m_markerSizeNumericUpDown.ValueChanged -= new EventHandler(HandleAttributesChanged);
			m_shapeDropdown.SelectedValueChanged -= new EventHandler(HandleAttributesChanged);
			m_useBorderCheckbox.CheckedChanged -= new EventHandler(HandleAttributesChanged);
		}

		private void HandleAttributesChanged(object sender, EventArgs e)
		{
			short? borderWidth = null;

			// Detaching first stops RefreshControl's value changes from re-entering this handler.
			// The rebuild afterwards redraws the previews in the new colors and shapes.
			RemoveEvents();

			if (m_lineWidthDropdown.SelectedValue != null)
			{
				// The stored value is unboxed as int before narrowing to short; an unset width
				// stays null.
				borderWidth = (short)(int)m_lineWidthDropdown.SelectedValue;
			}

			SeriesColorAndStyleOption.ApplySeriesAttributes(Chart, SelectedAttribute, (MarkerShape)m_shapeDropdown.SelectedValue,
				m_useBorderCheckbox.Checked, (short)m_markerSizeNumericUpDown.Value, (BorderEffect?)m_lineEffectDropdown.SelectedValue,
				m_lineColorpicker.SelectedColor, (DashStyle?)m_lineStyleDropdown.SelectedValue, borderWidth,
				(FillMode?)m_fillSchemeDropdown.SelectedValue, m_fillColorpicker.SelectedColor, m_fillAlternateColorpicker.SelectedColor,
				(HatchStyle?)m_fillPatternDropdown.SelectedValue);

			RefreshControl();
			InitializeEvents();
		}

		public override Size DefaultSize
		{
			// Matches the designer layout: 250 wide and 80 + 145 tall for the two stacked panels.
			get { return new Size(250, 225); }
		}

		public override void InitializeForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Localization

		protected override void LoadStrings(IAmbient ambient)
		{
			m_sizeLabel.Text = ambient.GetStringFromTable("Size");
			m_shapeLabel.Text = ambient.GetStringFromTable("Shape");
			m_shapeCaptionLabel.Text = ambient.GetStringFromTable("Marker");
			// Only the pattern caption gets a trailing colon.
			m_fillPatternLabel.Text = ambient.GetStringFromTable("Pattern") + ":";
			m_fillAltColorLabel.Text = ambient.GetStringFromTable("Alternate");

			m_fillColorLabel.Text = ambient.GetStringFromTable("Color");
			m_fillSchemeLabel.Text = ambient.GetStringFromTable("Scheme");
			m_fillLabel.Text = ambient.GetStringFromTable("Fill");

			m_weightLabel.Text = ambient.GetStringFromTable("Weight");
			m_styleLabel.Text = ambient.GetStringFromTable("Style");

			m_colorLabel.Text = ambient.GetStringFromTable("Color");
			m_effectLabel.Text = ambient.GetStringFromTable("Effect");
			// InitValues replaces this caption with Line or Border on every refresh.
			m_lineBorderLabel.Text = ambient.GetStringFromTable("Lines");
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// InitializeComponent never assigns this field, which is why Dispose checks it for null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox m_useBorderCheckbox;
		private System.Windows.Forms.Label m_sizeLabel;
		private System.Windows.Forms.Label m_shapeLabel;
		private System.Windows.Forms.Label m_shapeCaptionLabel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel3;
		private LineThicknessButton m_lineWidthDropdown;
		private ColorPickerButton m_lineColorpicker;
		private LineStyleButton m_lineStyleDropdown;
		private DropDownImageButton m_shapeDropdown;
		private System.Windows.Forms.Label m_weightLabel;
		private DropDownImageButton m_lineEffectDropdown;
		private System.Windows.Forms.Label m_styleLabel;
		private System.Windows.Forms.Label m_colorLabel;
		private System.Windows.Forms.Label m_effectLabel;
		/// <summary>
		/// Its parent panel is the target of SetLineVisible.
		/// </summary>
		private System.Windows.Forms.Label m_lineBorderLabel;
		/// <summary>
		/// The designer caps the value at 100, which fits the short cast in
		/// HandleAttributesChanged.
		/// </summary>
		private System.Windows.Forms.NumericUpDown m_markerSizeNumericUpDown;
		private DropDownImageButton m_fillPatternDropdown;
		private System.Windows.Forms.Label m_fillPatternLabel;
		private System.Windows.Forms.Label m_fillAltColorLabel;
		private ColorPickerButton m_fillAlternateColorpicker;
		private DropDownImageButton m_fillSchemeDropdown;
		private System.Windows.Forms.Label m_fillColorLabel;
		private System.Windows.Forms.Label m_fillSchemeLabel;
		private ColorPickerButton m_fillColorpicker;
		private System.Windows.Forms.Label m_fillLabel;

		/// <summary>
		/// Lays out the marker row in an 80-pixel top panel. Below it sits a 145-pixel panel split
		/// into the line and border section (left, 120 wide) and the fill section (right, 130
		/// wide). Captions are filled in later by LoadStrings.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_markerSizeNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.m_shapeDropdown = new DropDownImageButton();
			this.m_useBorderCheckbox = new System.Windows.Forms.CheckBox();
			this.m_sizeLabel = new System.Windows.Forms.Label();
			this.m_shapeLabel = new System.Windows.Forms.Label();
			this.m_shapeCaptionLabel = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.m_fillPatternDropdown = new DropDownImageButton();
			this.m_fillPatternLabel = new System.Windows.Forms.Label();
			this.m_fillAltColorLabel = new System.Windows.Forms.Label();
			this.m_fillAlternateColorpicker = new ColorPickerButton();
			this.m_fillSchemeDropdown = new DropDownImageButton();
			this.m_fillColorLabel = new System.Windows.Forms.Label();
			this.m_fillSchemeLabel = new System.Windows.Forms.Label();
			this.m_fillColorpicker = new ColorPickerButton();
			this.m_fillLabel = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.m_weightLabel = new System.Windows.Forms.Label();
			this.m_lineEffectDropdown = new DropDownImageButton();
			this.m_styleLabel = new System.Windows.Forms.Label();
			this.m_colorLabel = new System.Windows.Forms.Label();
			this.m_effectLabel = new System.Windows.Forms.Label();
			this.m_lineBorderLabel = new System.Windows.Forms.Label();
			this.m_lineWidthDropdown = new LineThicknessButton();
			this.m_lineColorpicker = new ColorPickerButton();
			this.m_lineStyleDropdown = new LineStyleButton();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_markerSizeNumericUpDown)).BeginInit();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.panel3.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_markerSizeNumericUpDown);
			this.panel1.Controls.Add(this.m_shapeDropdown);
			this.panel1.Controls.Add(this.m_useBorderCheckbox);
			this.panel1.Controls.Add(this.m_sizeLabel);
			this.panel1.Controls.Add(this.m_shapeLabel);
			this.panel1.Controls.Add(this.m_shapeCaptionLabel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(250, 80);
			this.panel1.TabIndex = 0;
			// 
			// m_markerSizeNumericUpDown
			// 
			this.m_markerSizeNumericUpDown.Location = new System.Drawing.Point(155, 28);
			this.m_markerSizeNumericUpDown.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
			this.m_markerSizeNumericUpDown.Name = "m_markerSizeNumericUpDown";
			this.m_markerSizeNumericUpDown.Size = new System.Drawing.Size(42, 20);
			this.m_markerSizeNumericUpDown.TabIndex = 25;
			// 
			// m_shapeDropdown
			// 
			this.m_shapeDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_shapeDropdown.ButtonImage = null;
			this.m_shapeDropdown.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_shapeDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_shapeDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_shapeDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_shapeDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_shapeDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_shapeDropdown.ItemsPerRow = 1;
			this.m_shapeDropdown.Location = new System.Drawing.Point(49, 25);
			this.m_shapeDropdown.Name = "m_shapeDropdown";
			this.m_shapeDropdown.RespectImageSize = false;
			this.m_shapeDropdown.SelectedIndex = -1;
			this.m_shapeDropdown.SelectedValue = null;
			this.m_shapeDropdown.Size = new System.Drawing.Size(67, 23);
			this.m_shapeDropdown.TabIndex = 24;
			this.m_shapeDropdown.UseVisualStyleBackColor = false;
			// 
			// m_useBorderCheckbox
			// 
			this.m_useBorderCheckbox.AutoSize = true;
			this.m_useBorderCheckbox.Location = new System.Drawing.Point(10, 57);
			this.m_useBorderCheckbox.Name = "m_useBorderCheckbox";
			this.m_useBorderCheckbox.Size = new System.Drawing.Size(117, 17);
			this.m_useBorderCheckbox.TabIndex = 3;
			this.m_useBorderCheckbox.UseVisualStyleBackColor = true;
			// 
			// m_sizeLabel
			// 
			this.m_sizeLabel.AutoSize = true;
			this.m_sizeLabel.Location = new System.Drawing.Point(122, 30);
			this.m_sizeLabel.Name = "label3";
			this.m_sizeLabel.Size = new System.Drawing.Size(27, 13);
			this.m_sizeLabel.TabIndex = 2;
			// 
			// m_shapeLabel
			// 
			this.m_shapeLabel.AutoSize = true;
			this.m_shapeLabel.Location = new System.Drawing.Point(7, 30);
			this.m_shapeLabel.Name = "label2";
			this.m_shapeLabel.Size = new System.Drawing.Size(41, 13);
			this.m_shapeLabel.TabIndex = 1;
			// 
			// m_shapeCaptionLabel
			// 
			this.m_shapeCaptionLabel.AutoSize = true;
			this.m_shapeCaptionLabel.Location = new System.Drawing.Point(7, 7);
			this.m_shapeCaptionLabel.Name = "label1";
			this.m_shapeCaptionLabel.Size = new System.Drawing.Size(40, 13);
			this.m_shapeCaptionLabel.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.panel4);
			this.panel2.Controls.Add(this.panel3);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel2.Location = new System.Drawing.Point(0, 80);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(250, 145);
			this.panel2.TabIndex = 1;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.m_fillPatternDropdown);
			this.panel4.Controls.Add(this.m_fillPatternLabel);
			this.panel4.Controls.Add(this.m_fillAltColorLabel);
			this.panel4.Controls.Add(this.m_fillAlternateColorpicker);
			this.panel4.Controls.Add(this.m_fillSchemeDropdown);
			this.panel4.Controls.Add(this.m_fillColorLabel);
			this.panel4.Controls.Add(this.m_fillSchemeLabel);
			this.panel4.Controls.Add(this.m_fillColorpicker);
			this.panel4.Controls.Add(this.m_fillLabel);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel4.Location = new System.Drawing.Point(120, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(130, 145);
			this.panel4.TabIndex = 1;
			// 
			// m_fillPatternDropdown
			// 
			this.m_fillPatternDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_fillPatternDropdown.ButtonImage = null;
			this.m_fillPatternDropdown.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_fillPatternDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillPatternDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillPatternDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_fillPatternDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_fillPatternDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_fillPatternDropdown.ItemsPerRow = 1;
			this.m_fillPatternDropdown.Location = new System.Drawing.Point(60, 112);
			this.m_fillPatternDropdown.Name = "m_fillPatternDropdown";
			this.m_fillPatternDropdown.RespectImageSize = false;
			this.m_fillPatternDropdown.SelectedIndex = -1;
			this.m_fillPatternDropdown.SelectedValue = null;
			this.m_fillPatternDropdown.Size = new System.Drawing.Size(67, 23);
			this.m_fillPatternDropdown.TabIndex = 34;
			this.m_fillPatternDropdown.UseVisualStyleBackColor = false;
			// 
			// m_fillPatternLabel
			// 
			this.m_fillPatternLabel.AutoSize = true;
			this.m_fillPatternLabel.Location = new System.Drawing.Point(7, 117);
			this.m_fillPatternLabel.Name = "label13";
			this.m_fillPatternLabel.Size = new System.Drawing.Size(44, 13);
			this.m_fillPatternLabel.TabIndex = 33;
			// 
			// m_fillAltColorLabel
			// 
			this.m_fillAltColorLabel.AutoSize = true;
			this.m_fillAltColorLabel.Location = new System.Drawing.Point(7, 88);
			this.m_fillAltColorLabel.Name = "label12";
			this.m_fillAltColorLabel.Size = new System.Drawing.Size(52, 13);
			this.m_fillAltColorLabel.TabIndex = 32;
			// 
			// m_fillAlternateColorpicker
			// 
			this.m_fillAlternateColorpicker.BackColor = System.Drawing.SystemColors.Control;
			this.m_fillAlternateColorpicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_fillAlternateColorpicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_fillAlternateColorpicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillAlternateColorpicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillAlternateColorpicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_fillAlternateColorpicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_fillAlternateColorpicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_fillAlternateColorpicker.Location = new System.Drawing.Point(60, 83);
			this.m_fillAlternateColorpicker.Name = "m_fillAlternateColorpicker";
			this.m_fillAlternateColorpicker.SelectedColor = System.Drawing.Color.Empty;
			this.m_fillAlternateColorpicker.Size = new System.Drawing.Size(67, 23);
			this.m_fillAlternateColorpicker.TabIndex = 31;
			this.m_fillAlternateColorpicker.UseVisualStyleBackColor = true;
			// 
			// m_fillSchemeDropdown
			// 
			this.m_fillSchemeDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_fillSchemeDropdown.ButtonImage = null;
			this.m_fillSchemeDropdown.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_fillSchemeDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillSchemeDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillSchemeDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_fillSchemeDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_fillSchemeDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_fillSchemeDropdown.ItemsPerRow = 1;
			this.m_fillSchemeDropdown.Location = new System.Drawing.Point(60, 25);
			this.m_fillSchemeDropdown.Name = "m_fillSchemeDropdown";
			this.m_fillSchemeDropdown.RespectImageSize = false;
			this.m_fillSchemeDropdown.SelectedIndex = -1;
			this.m_fillSchemeDropdown.SelectedValue = null;
			this.m_fillSchemeDropdown.Size = new System.Drawing.Size(67, 23);
			this.m_fillSchemeDropdown.TabIndex = 30;
			this.m_fillSchemeDropdown.UseVisualStyleBackColor = false;
			// 
			// m_fillColorLabel
			// 
			this.m_fillColorLabel.AutoSize = true;
			this.m_fillColorLabel.Location = new System.Drawing.Point(7, 59);
			this.m_fillColorLabel.Name = "label10";
			this.m_fillColorLabel.Size = new System.Drawing.Size(34, 13);
			this.m_fillColorLabel.TabIndex = 29;
			// 
			// m_fillSchemeLabel
			// 
			this.m_fillSchemeLabel.AutoSize = true;
			this.m_fillSchemeLabel.Location = new System.Drawing.Point(7, 30);
			this.m_fillSchemeLabel.Name = "label11";
			this.m_fillSchemeLabel.Size = new System.Drawing.Size(49, 13);
			this.m_fillSchemeLabel.TabIndex = 28;
			// 
			// m_fillColorpicker
			// 
			this.m_fillColorpicker.BackColor = System.Drawing.SystemColors.Control;
			this.m_fillColorpicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_fillColorpicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_fillColorpicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillColorpicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_fillColorpicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_fillColorpicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_fillColorpicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_fillColorpicker.Location = new System.Drawing.Point(60, 54);
			this.m_fillColorpicker.Name = "m_fillColorpicker";
			this.m_fillColorpicker.SelectedColor = System.Drawing.Color.Empty;
			this.m_fillColorpicker.Size = new System.Drawing.Size(67, 23);
			this.m_fillColorpicker.TabIndex = 27;
			this.m_fillColorpicker.UseVisualStyleBackColor = true;
			// 
			// m_fillLabel
			// 
			this.m_fillLabel.AutoSize = true;
			this.m_fillLabel.Location = new System.Drawing.Point(7, 7);
			this.m_fillLabel.Name = "label9";
			this.m_fillLabel.Size = new System.Drawing.Size(19, 13);
			this.m_fillLabel.TabIndex = 23;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.m_weightLabel);
			this.panel3.Controls.Add(this.m_lineEffectDropdown);
			this.panel3.Controls.Add(this.m_styleLabel);
			this.panel3.Controls.Add(this.m_colorLabel);
			this.panel3.Controls.Add(this.m_effectLabel);
			this.panel3.Controls.Add(this.m_lineBorderLabel);
			this.panel3.Controls.Add(this.m_lineWidthDropdown);
			this.panel3.Controls.Add(this.m_lineColorpicker);
			this.panel3.Controls.Add(this.m_lineStyleDropdown);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(120, 145);
			this.panel3.TabIndex = 0;
			// 
			// m_weightLabel
			// 
			this.m_weightLabel.AutoSize = true;
			this.m_weightLabel.Location = new System.Drawing.Point(7, 117);
			this.m_weightLabel.Name = "label8";
			this.m_weightLabel.Size = new System.Drawing.Size(44, 13);
			this.m_weightLabel.TabIndex = 27;
			// 
			// m_lineEffectDropdown
			// 
			this.m_lineEffectDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_lineEffectDropdown.ButtonImage = null;
			this.m_lineEffectDropdown.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			this.m_lineEffectDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineEffectDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineEffectDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_lineEffectDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_lineEffectDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_lineEffectDropdown.ItemsPerRow = 1;
			this.m_lineEffectDropdown.Location = new System.Drawing.Point(51, 25);
			this.m_lineEffectDropdown.Name = "m_lineEffectDropdown";
			this.m_lineEffectDropdown.RespectImageSize = false;
			this.m_lineEffectDropdown.SelectedIndex = -1;
			this.m_lineEffectDropdown.SelectedValue = null;
			this.m_lineEffectDropdown.Size = new System.Drawing.Size(67, 23);
			this.m_lineEffectDropdown.TabIndex = 26;
			this.m_lineEffectDropdown.UseVisualStyleBackColor = false;
			// 
			// m_styleLabel
			// 
			this.m_styleLabel.AutoSize = true;
			this.m_styleLabel.Location = new System.Drawing.Point(7, 88);
			this.m_styleLabel.Name = "label7";
			this.m_styleLabel.Size = new System.Drawing.Size(33, 13);
			this.m_styleLabel.TabIndex = 25;
			// 
			// m_colorLabel
			// 
			this.m_colorLabel.AutoSize = true;
			this.m_colorLabel.Location = new System.Drawing.Point(7, 59);
			this.m_colorLabel.Name = "label6";
			this.m_colorLabel.Size = new System.Drawing.Size(34, 13);
			this.m_colorLabel.TabIndex = 24;
			// 
			// m_effectLabel
			// 
			this.m_effectLabel.AutoSize = true;
			this.m_effectLabel.Location = new System.Drawing.Point(7, 30);
			this.m_effectLabel.Name = "label5";
			this.m_effectLabel.Size = new System.Drawing.Size(38, 13);
			this.m_effectLabel.TabIndex = 23;
			// 
			// m_lineBorderLabel
			// 
			this.m_lineBorderLabel.AutoSize = true;
			this.m_lineBorderLabel.Location = new System.Drawing.Point(7, 7);
			this.m_lineBorderLabel.Name = "m_lineBorderLabel";
			this.m_lineBorderLabel.Size = new System.Drawing.Size(32, 13);
			this.m_lineBorderLabel.TabIndex = 22;
			// 
			// m_lineWidthDropdown
			// 
			this.m_lineWidthDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_lineWidthDropdown.ButtonImage = null;
			this.m_lineWidthDropdown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_lineWidthDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineWidthDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineWidthDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_lineWidthDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_lineWidthDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_lineWidthDropdown.ItemsPerRow = 1;
			this.m_lineWidthDropdown.Location = new System.Drawing.Point(51, 112);
			this.m_lineWidthDropdown.Name = "m_lineWidthDropdown";
			this.m_lineWidthDropdown.RespectImageSize = false;
			this.m_lineWidthDropdown.SelectedIndex = -1;
			this.m_lineWidthDropdown.SelectedValue = null;
			this.m_lineWidthDropdown.Size = new System.Drawing.Size(67, 23);
			this.m_lineWidthDropdown.TabIndex = 21;
			this.m_lineWidthDropdown.UseVisualStyleBackColor = true;
			// 
			// m_lineColorpicker
			// 
			this.m_lineColorpicker.BackColor = System.Drawing.SystemColors.Control;
			this.m_lineColorpicker.DefaultColor = System.Drawing.Color.Empty;
			this.m_lineColorpicker.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_lineColorpicker.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineColorpicker.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineColorpicker.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_lineColorpicker.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_lineColorpicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_lineColorpicker.Location = new System.Drawing.Point(51, 54);
			this.m_lineColorpicker.Name = "m_lineColorpicker";
			this.m_lineColorpicker.SelectedColor = System.Drawing.Color.Empty;
			this.m_lineColorpicker.Size = new System.Drawing.Size(67, 23);
			this.m_lineColorpicker.TabIndex = 19;
			this.m_lineColorpicker.UseVisualStyleBackColor = true;
			// 
			// m_lineStyleDropdown
			// 
			this.m_lineStyleDropdown.BackColor = System.Drawing.SystemColors.Control;
			this.m_lineStyleDropdown.ButtonImage = null;
			this.m_lineStyleDropdown.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(180, 180, 180);
			this.m_lineStyleDropdown.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineStyleDropdown.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(203, 217, 240);
			this.m_lineStyleDropdown.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			this.m_lineStyleDropdown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_lineStyleDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_lineStyleDropdown.ItemsPerRow = 1;
			this.m_lineStyleDropdown.Location = new System.Drawing.Point(51, 83);
			this.m_lineStyleDropdown.Name = "m_lineStyleDropdown";
			this.m_lineStyleDropdown.RespectImageSize = false;
			this.m_lineStyleDropdown.SelectedIndex = -1;
			this.m_lineStyleDropdown.SelectedValue = null;
			this.m_lineStyleDropdown.Size = new System.Drawing.Size(67, 23);
			this.m_lineStyleDropdown.TabIndex = 20;
			this.m_lineStyleDropdown.UseVisualStyleBackColor = true;
			// 
			// SeriesColorAndStyleOption
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "SeriesColorAndStyleOption";
			this.Size = new System.Drawing.Size(250, 225);
			this.Controls.SetChildIndex(this.panel1, 0);
			this.Controls.SetChildIndex(this.panel2, 0);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_markerSizeNumericUpDown)).EndInit();
			this.panel2.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
