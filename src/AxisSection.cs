/*
 * Represents a shaded band between two values on a chart axis. It keeps the band's From and To
 * settings and turns them into the numeric start and end used for painting; each end is either a
 * fixed value or derived from a series' statistics calculator. It fills the band, draws its title
 * and, when adjustable, two drag icons. A PropertyManager addressed by the PropertyIndexes
 * constants holds the property state that Save, Load, the Reset methods and the nested-property
 * routines share. A drag runs BeginMouseTrack, then MouseTracking on each move, then
 * EndMouseTrack, and the section is repainted as an overlay item while the drag lasts.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <include file='FX.xml' path='FX/AxisSection/classsummary/*'/>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public partial class AxisSection : AxisSectionBase,
		ITrackableHitTestElement,
		IPropertyManagerContainer, IPersistable, IRequiresAmbient, IVisualHitTestElement, IHitTestElement, IHotSpot, IHighlightObject, IRequiresIndex, ILegendCollectionOwner, ILegendItem, IOverlayItem, IAxisDataContext, ICommandContext, IDisposable
	{
		/// <summary>
		/// Hit-test rectangles of the drag icons. PaintDragIcons copies them from the DragIcon
		/// bounds each time it draws, and MouseTrack reads them, so they stay empty until the icons
		/// have been drawn once.
		/// </summary>
		private Rectangle topRect;
		private Rectangle bottomRect;
		/// <summary>
		/// Set in BeginMouseTrack to whether the press landed on the top icon; MouseTracking
		/// combines it with the order of the two values to choose which end moves.
		/// </summary>
		private bool isHighlighted;
		/// <summary>
		/// True from BeginMouseTrack to EndMouseTrack. It selects the repaint flags in
		/// RepaintDesigner and decides whether the drag icons are drawn in the normal pass or the
		/// overlay pass.
		/// </summary>
		private bool isInTrackingMode;
		/// <summary>
		/// The order of these names must match the PropertyIndexes constants, because the property
		/// manager is built from this array and addressed by those indices.
		/// </summary>
		private static readonly string[] propertyNames = new string[] { "Visible", "From", "To", "FontStyle", "BackColor", "Highlight", "Adjustable", "Series", "Title" };
		private LegendItemStore itemCollection;
		private FontStyle fontStyle;
		/// <summary>
		/// from and to are the user's settings. startValue and endValue below are the numbers
		/// actually painted: copies of From and To when their Calculation is None, otherwise values
		/// computed from the series calculator.
		/// </summary>
		private AxisSectionValue from;
		private AxisSectionValue to;
		private double startValue;
		private double endValue;
		private Color backColor;
		private Title title;
		/// <summary>
		/// Position assigned through IRequiresIndex; the legend index, the legend store text update
		/// and the hot-spot ID all use it.
		/// </summary>
		private int index;
		private bool visible;
		private Axis axis;
		private AxisSectionHighlightAttributes highlightAttributes;
		private bool adjustable;
		/// <summary>
		/// Pixel rectangle of the band inside the plot area, computed by CalculateSectionBound and
		/// read by PaintTitle, ComputeSectionArea and IAxisDataContext.Bounds.
		/// </summary>
		private Rectangle sectionBounds;
		private SeriesReference seriesRef;
		private DragIcon topDragIcon;
		private DragIcon bottomDragIcon;
		/// <summary>
		/// True only when the last CalculateSectionBound found a clamped range of non-zero width;
		/// PaintSection draws the title only then.
		/// </summary>
		private bool isAppearedInAxis;
		/// <summary>
		/// Chooses which highlight resolver IsHighlight creates.
		/// </summary>
		private bool detectedInAxis;
		/// <summary>
		/// Set through IOverlayItem.DrawingAsOverlay; while true, PaintHighlight skips the normal
		/// paint so the section is not drawn twice.
		/// </summary>
		private bool drawInOverlayMode;

		/// <summary>
		/// While dragging, only the drawing viewports are repainted; otherwise the axes are
		/// repainted.
		/// </summary>
		private void RepaintDesigner()
		{
			Repaint(!isInTrackingMode ? RepaintFlags.Axes : RepaintFlags.DrawingViewports);
		}
		
		/// <summary>
		/// Reports a hit only when the section is adjustable and the point falls inside either drag
		/// icon rectangle.
		/// </summary>
		bool ITrackableHitTestElement.MouseTrack(int x, int y)
		{
			if (!Adjustable)
				return false;

			Point pt = new Point(x, y);
			if (topRect.Contains(pt))
				return true;
			return bottomRect.Contains(pt);
		}

		/// <summary>
		/// Sets tracking mode before registering as an overlay item and repainting, so the repaint
		/// already moves the icons to the overlay pass. The drag is bracketed by BeginOperation
		/// here and EndOperation in EndMouseTrack when the ambient offers reversible operations.
		/// The returned direction follows the axis orientation.
		/// </summary>
		UITrackDirection ITrackableHitTestElement.BeginMouseTrack(int x, int y)
		{
			Point pt = new Point(x, y);
			isInTrackingMode = true;
			isHighlighted = topRect.Contains(pt);
			Ambient.RegisterOverlayItem(this);
			((IDisplayAmbient)Ambient).Repaint();

			IReversibleOperationProvider op = Ambient as IReversibleOperationProvider;
			if (op != null)
				op.BeginOperation();
			if (Axis.Horizontal)
				return UITrackDirection.Horizontal;
			return UITrackDirection.Vertical;
		}

		/// <summary>
		/// Converts the mouse pixel along the axis into a value and moves one end of the band in
		/// whole steps. Pixels outside the plot area are ignored.
		/// </summary>
		void ITrackableHitTestElement.MouseTracking(int x, int y)
		{
			double mp;
			bool isHorz = Axis.Horizontal;
			AxisScale scale;
			ScaleInfoBase si = Axis.Ambient.ScaleInfo;
			Rectangle rect = si.m_plotAreaBounds;

			if (isHorz)
			{
				if (x < rect.Left || x > rect.Right)
					return;
				mp = Axis.GetValueAtPixel(si, x, out scale);
			}
			else
			{
				if (y < rect.Top || y > rect.Bottom)
					return;
				mp = Axis.GetValueAtPixel(si, y, out scale);
			}

			bool isString = Axis.ShouldShowLabels(si.UseXData);
			// Label axes move in steps of 1; numeric axes use the minor step, but never less than
			// 1.
			double numStep = isString ? 1d : Math.Max(1d, (double)scale.MinorStep);
			bool ascending = FromNumeric < ToNumeric;
			// With From below To, the top icon moves To; when From is above To the roles swap.
			bool movingFrom = ascending ? !isHighlighted : isHighlighted;
			double currentValue = movingFrom ? FromNumeric : ToNumeric;

			// Moves shorter than one step are ignored. The test is written negated, so a NaN
			// distance also returns. Example: minor step 2.5, current value 10, mouse value 13.7;
			// the distance 3.7 is at least 2.5, so the move goes ahead.
			if (!(Math.Abs(mp - currentValue) >= numStep))
				return;

			// Snaps down to a step multiple: (long)(13.7 / 2.5) = 5, times 2.5 gives 12.5. On a
			// label axis 4.6 truncates to 4.
			double newPos = isString ? (long)mp : (long)(mp / numStep) * numStep;
			// The new value is applied only while it stays strictly on its side of the other end,
			// so a drag can never make the band empty or inverted. Writing through From and To
			// runs their setters, which update the numeric values.
			if (movingFrom)
			{
				if (newPos < ToNumeric)
					From = (AxisSectionValue)newPos;
			}
			else if (newPos > FromNumeric)
				To = (AxisSectionValue)newPos;

			// Only the overlay items are repainted during the drag.
			Repaint(RepaintFlags.OverlayItems);
		}


		/// <summary>
		/// Undoes BeginMouseTrack in reverse: leaves tracking mode, unregisters the overlay, closes
		/// the reversible operation and repaints the whole display.
		/// </summary>
		void ITrackableHitTestElement.EndMouseTrack(int x, int y)
		{
			isInTrackingMode = false;
			Ambient.UnregisterOverlayItem(this);
			IReversibleOperationProvider op = Ambient as IReversibleOperationProvider;
			if (op != null)
				op.EndOperation(null);
			((IDisplayAmbient)Ambient).Repaint();
		}


		/// <summary>
		/// Collects the nested objects that carry their own property state, each keyed by its
		/// property index. The four routines below share this one list, so they always visit the
		/// same objects in the same order.
		/// </summary>
		private PropertyManager.ContainerCollection GetPropertyManagerContainers()
		{
			PropertyManager.ContainerCollection pmcc = new PropertyManager.ContainerCollection(5);

			pmcc.Add(from, PropertyIndexes.FromIndex);
			pmcc.Add(to, PropertyIndexes.ToIndex);
			pmcc.Add(highlightAttributes, PropertyIndexes.HighlightIndex);
			pmcc.Add(seriesRef, PropertyIndexes.SeriesIndex);
			pmcc.Add(title, PropertyIndexes.TitleIndex);

			return pmcc;
		}

		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Writes this manager's state at the given level and index, then the base state at the
			// next level in slot 0, then the nested objects at the next level in slot 1.
			// RestorePropertyManagers must read back in exactly this layout.
			propMgr.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			GetPropertyManagerContainers().ResolveNestedProperties(ref propMgr, savedPropertyManagers, level + 1, 1, reverseOperations, ref isAnyPropertySet, ref isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Mirrors the layout written by ResolveNestedProperties.
			propMgr.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
			GetPropertyManagerContainers().RestorePropertyManagers(ref propMgr, savedPropertyManagers, level + 1, 1, reverseOperations);
		}

		/// <summary>
		/// Clears dirty flags on the base first, then on each nested container.
		/// </summary>
		protected override void ResetDirty()
		{
			base.ResetDirty();
			GetPropertyManagerContainers().ResetDirty(ref propMgr);
		}

		/// <summary>
		/// Marks the base, then each nested container, as set-dirty.
		/// </summary>
		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			GetPropertyManagerContainers().MakeSetDirty(ref propMgr);
		}

		/// <summary>
		/// Saves class state to a custom serialization stream.
		/// </summary>
		/// <param name="writer">Stream writer interface used for serialization.</param>
		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			// Writes the base state and the manager first, then each property only when the
			// manager says it should be serialized. FontStyle is written only when the contents
			// include Fonts, and BackColor only when they include ColorsAndStyles. Highlight is
			// written without a check.
			base.Save(writer);
			propMgr.Save(writer);
			FileContents contents = (FileContents)writer.FileContents;

			if (propMgr.ShouldSerialize(writer, PropertyIndexes.VisibleIndex))
				writer.Write("Visible", visible);

			if (propMgr.ShouldSerialize(writer, PropertyIndexes.FromIndex))
				writer.WriteObject("From", from, typeof(AxisSectionValue));

			if (propMgr.ShouldSerialize(writer, PropertyIndexes.ToIndex))
				writer.WriteObject("To", to, typeof(AxisSectionValue));

			if ((contents & FileContents.Fonts) != 0)
			{
				if (propMgr.ShouldSerialize(writer, PropertyIndexes.FontStyleIndex))
					writer.WriteEnum("FontStyle", (ulong)(int)fontStyle, typeof(System.Drawing.FontStyle));
			}

			if ((contents & FileContents.ColorsAndStyles) != 0)
			{
				if (propMgr.ShouldSerialize(writer, PropertyIndexes.BackColorIndex))
					writer.Write("BackColor", backColor);
			}

			writer.WriteObject("Highlight", highlightAttributes, typeof(AxisSectionHighlightAttributes));

			if (propMgr.ShouldSerialize(writer, PropertyIndexes.AdjustableIndex))
				writer.Write("Adjustable", adjustable);

			if (propMgr.ShouldSerialize(writer, PropertyIndexes.SeriesIndex))
				writer.WriteObject("Series", seriesRef, typeof(SeriesReference));

			if (propMgr.ShouldSerialize(writer, PropertyIndexes.TitleIndex))
				writer.WriteObject("Title", title, typeof(Title));
		}

		/// <summary>
		/// Reads class state from a custom serialization stream.
		/// </summary>
		/// <param name="reader">Stream reader interface used for deserialization.</param>
		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			// Reads the properties in the same order Save writes them. When bit 0 of the reader
			// style is clear, any property that is not found is reset to its default; otherwise it
			// keeps its current value. Fields are assigned directly, not through the From and To
			// setters, so startValue and endValue and the calculator subscription are left to
			// SetAmbient.
			base.Load(reader);
			propMgr.Load(reader);
			bool resetMissing = ((int)reader.Style & 1) == 0;
			FileContents contents = (FileContents)reader.FileContents;
			bool found = false;

			if (propMgr.ShouldSerialize(reader, PropertyIndexes.VisibleIndex))
			{
				bool boolean = false;
				found = reader.Read("Visible", ref boolean);
				if (found)
					visible = propMgr.Set<bool>(boolean, PropertyIndexes.VisibleIndex);
			}
			if (resetMissing && !found)
				ResetVisible();

			found = false;
			if (propMgr.ShouldSerialize(reader, PropertyIndexes.FromIndex))
			{
				AxisSectionValue value = (AxisSectionValue)reader.ReadObject("From", from, typeof(AxisSectionValue), out found);
				if (found)
					from = propMgr.Set<AxisSectionValue>(value, PropertyIndexes.FromIndex);
			}
			if (resetMissing && !found)
				from = propMgr.Reset<AxisSectionValue>(PropertyIndexes.FromIndex, (AxisSectionValue)double.NegativeInfinity);

			found = false;
			if (propMgr.ShouldSerialize(reader, PropertyIndexes.ToIndex))
			{
				AxisSectionValue value = (AxisSectionValue)reader.ReadObject("To", to, typeof(AxisSectionValue), out found);
				if (found)
					to = propMgr.Set<AxisSectionValue>(value, PropertyIndexes.ToIndex);
			}
			if (resetMissing && !found)
				to = propMgr.Reset<AxisSectionValue>(PropertyIndexes.ToIndex, (AxisSectionValue)double.PositiveInfinity);

			if ((contents & FileContents.Fonts) != 0)
			{
				found = false;
				if (propMgr.ShouldSerialize(reader, PropertyIndexes.FontStyleIndex))
				{
					System.Drawing.FontStyle style = (System.Drawing.FontStyle)(int)reader.ReadEnum("FontStyle", typeof(System.Drawing.FontStyle), out found);
					if (found)
						fontStyle = propMgr.Set<System.Drawing.FontStyle>(style, PropertyIndexes.FontStyleIndex);
				}
				if (resetMissing && !found)
					ResetFontStyle();
			}

			if ((contents & FileContents.ColorsAndStyles) != 0)
			{
				found = false;
				if (propMgr.ShouldSerialize(reader, PropertyIndexes.BackColorIndex))
				{
					Color color = default(Color);
					found = reader.Read("BackColor", ref color);
					if (found)
						backColor = propMgr.Set<Color>(color, PropertyIndexes.BackColorIndex);
				}
				if (resetMissing && !found)
					ResetBackColor();
			}

			found = false;
			if (propMgr.ShouldSerialize(reader, PropertyIndexes.HighlightIndex))
			{
				AxisSectionHighlightAttributes value = (AxisSectionHighlightAttributes)reader.ReadObject("Highlight", highlightAttributes, typeof(AxisSectionHighlightAttributes), out found);
				if (found)
					highlightAttributes = value;
			}
			if (resetMissing && !found)
				highlightAttributes = new AxisSectionHighlightAttributes();

			found = false;
			if (propMgr.ShouldSerialize(reader, PropertyIndexes.AdjustableIndex))
			{
				bool booleanVal = false;
				found = reader.Read("Adjustable", ref booleanVal);
				if (found)
					adjustable = propMgr.Set<bool>(booleanVal, PropertyIndexes.AdjustableIndex);
			}
			if (resetMissing && !found)
				ResetAdjustable();

			found = false;
			if (propMgr.ShouldSerialize(reader, PropertyIndexes.SeriesIndex))
			{
				SeriesReference objValue = (SeriesReference)reader.ReadObject("Series", seriesRef, typeof(SeriesReference), out found);
				if (found)
					seriesRef = propMgr.Set<SeriesReference>(objValue, PropertyIndexes.SeriesIndex);
			}
			if (resetMissing && !found)
				seriesRef = propMgr.Reset<SeriesReference>(PropertyIndexes.SeriesIndex, null);

			found = false;
			if (propMgr.ShouldSerialize(reader, PropertyIndexes.TitleIndex))
			{
				Title obj = (Title)reader.ReadObject("Title", title, typeof(Title), out found);
				if (found)
					title = propMgr.Set<Title>(obj, PropertyIndexes.TitleIndex);
			}
			if (resetMissing && !found)
				title = propMgr.Reset<Title>(PropertyIndexes.TitleIndex, null);

			// Reapplies the title defaults after loading, so a loaded title gets the same defaults
			// as one created by the Title getter.
			RemoveTitleLineFix(reader);
		}


		/// <summary>
		/// True only when Visible was set explicitly; the same pattern holds for the other
		/// ShouldSerialize methods below.
		/// </summary>
		private bool ShouldSerializeVisible()
		{
			return propMgr.IsSet(PropertyIndexes.VisibleIndex);
		}

		/// <summary>
		/// Resets the Visible property to its default value, which is true.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetVisible()
		{
			// The property manager returns the default value, which is stored, then the designer
			// is repainted.
			visible = propMgr.Reset<bool>(PropertyIndexes.VisibleIndex, true);
			RepaintDesigner();
		}


		private bool ShouldSerializeFontStyle()
		{
			return propMgr.IsSet(PropertyIndexes.FontStyleIndex);
		}

		/// <summary>
		/// Resets the FontStyle property to its default value, which is regular.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFontStyle()
		{
			fontStyle = propMgr.Reset<System.Drawing.FontStyle>(PropertyIndexes.FontStyleIndex, System.Drawing.FontStyle.Regular);
			RepaintDesigner();
		}


		private bool ShouldSerializeBackColor()
		{
			return propMgr.IsSet(PropertyIndexes.BackColorIndex);
		}

		/// <summary>
		/// Resets the BackColor property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBackColor() 
		{
			backColor = propMgr.Reset<Color>(PropertyIndexes.BackColorIndex, Color.Empty);
			RepaintDesigner();
		}

		private bool ShouldSerializeAdjustable()
		{
			return propMgr.IsSet(PropertyIndexes.AdjustableIndex);
		}
		/// <summary>
		/// Resets the Adjustable property to its default value, which is false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAdjustable() 
		{
			adjustable = propMgr.Reset<bool>(PropertyIndexes.AdjustableIndex, false);
			RepaintDesigner();
		}

		/// <summary>
		/// A field initializer runs before the constructor body, so the manager already exists when
		/// the constructors call Set.
		/// </summary>
		private PropertyManager propMgr = new PropertyManager(propertyNames, new int[] { PropertyIndexes.HighlightIndex });

		/// <summary>
		/// Default constructor for the AxisSection class.
		/// </summary>
		public AxisSection() : base((IAmbient)null) 
		{
			// With no ambient yet, the defaults give a band from negative to positive infinity,
			// which CalculateSectionBound later clamps to the visible scale range.
			fontStyle = System.Drawing.FontStyle.Regular;
			from = (AxisSectionValue)double.NegativeInfinity;
			to = (AxisSectionValue)double.PositiveInfinity;
			startValue = double.NegativeInfinity;
			endValue = double.PositiveInfinity;
			backColor = Color.Empty;
			visible = true;
			highlightAttributes = new AxisSectionHighlightAttributes();
		}


		/// <summary>
		/// Constructs and initializes a new AxisSection object with specified starting and ending value, as well as back color.
		/// </summary>
		public AxisSection(AxisSectionValue from, AxisSectionValue to, Color backColor) : this()
		{
			// From and To go through their setters so the numeric values and the calculator
			// subscription are kept in step. The color is marked as set without a repaint.
			From = from;
			To = to;
			this.backColor = propMgr.Set<Color>(backColor, PropertyIndexes.BackColorIndex);
		}

		/// <summary>
		/// The reader is not used; the title defaults are applied only when a title exists.
		/// </summary>
		private void RemoveTitleLineFix(IPersistReader r)
		{
			if (title != null)
				RemoveTitleLineFix();
		}

		/// <summary>
		/// Installs the section's title defaults, then resets alignment, line alignment and
		/// separation when they were not set explicitly, so those properties take the new defaults
		/// while any explicit value is kept.
		/// </summary>
		private void RemoveTitleLineFix()
		{
			title.AlignmentDefault = StringAlignment.Center;
			title.LineAlignmentDefault = StringAlignment.Center;
			title.AdditionalFontSize = 0.75f;
			title.DefaultSeparation = 10;

			if (!title.ShouldSerializeAlignment())
				title.ResetAlignment();
			if (!title.ShouldSerializeLineAlignment())
				title.ResetLineAlignment();
			if (!title.ShouldSerializeSeparation())
				title.ResetSeparation();
		}

		internal bool DetectedInAxis
		{
			get { return detectedInAxis; }
			set { detectedInAxis = value; }
		}

		/// <summary>
		/// Created on first use; the top icon tracks To and the bottom icon tracks From.
		/// </summary>
		private DragIcon TopDragIcon
		{
			get 
			{
				if (topDragIcon == null)
					topDragIcon = new DragIcon(this, true);

				return topDragIcon;
			}
		}

		private DragIcon BottomDragIcon
		{
			get 
			{
				if (bottomDragIcon == null)
					bottomDragIcon = new DragIcon(this, false);

				return bottomDragIcon;
			}
		}

		/// <summary>
		/// See base class for details.
		/// </summary>
		protected override void SetAmbient(IAmbient ambient)
		{
			// Passes the ambient on to the title and series reference, copies fixed ends into the
			// numeric values and, when either end is calculated, subscribes to the calculator,
			// which also computes the values once right away.
			base.SetAmbient(ambient);
			AmbientUtils.SetAmbient(title, ambient);
			AmbientUtils.SetAmbient(seriesRef, ambient);

			if (from != null && from.Calculation == AxisSectionCalculation.None)
				startValue = from.Value;

			if (to != null && to.Calculation == AxisSectionCalculation.None)
				endValue = to.Value;

			if (from.Calculation != AxisSectionCalculation.None || to.Calculation != AxisSectionCalculation.None)
				SubscribeConditionalAttributesEvents(true);
		}

		void IRequiresIndex.SetIndex(int index)
		{
			this.index = index;
		}

		void ILegendCollectionOwner.SetLegendCollection(LegendItemStore collection)
		{
			itemCollection = collection;
		}

		/// <summary>
		/// Does nothing without an ambient or without a calculator for the series. Reading Series
		/// creates the series reference on first use. When subscribing, the handler is run once at
		/// once so the values are current before the first calculation event.
		/// </summary>
		void SubscribeConditionalAttributesEvents(bool add)
		{
			if (Ambient == null)
				return;

			IStatisticsProvider sCalc = Ambient.Calculators.GetCalculator(Series);
			if (sCalc == null)
				return;

			if (add)
			{
				sCalc_ConditionalAttributesComplete(sCalc, EventArgs.Empty);
				sCalc.AddCalculatedHandler(new EventHandler(sCalc_ConditionalAttributesComplete));
			}
			else
			{
				sCalc.RemoveCalculatedHandler(new EventHandler(sCalc_ConditionalAttributesComplete));
			}
		}

		/// <summary>
		/// Recomputes calculated ends from the sender's values. Quartile ends take the value at the
		/// spread index directly; the others take center minus or plus spread times the factor.
		/// Example: center 50, spread 5 and StandardDeviation2 give a start of 40 and an end of 60.
		/// It finishes with a designer repaint.
		/// </summary>
		void sCalc_ConditionalAttributesComplete(object sender, EventArgs e)
		{
			bool allSeries = sender is AllSeriesCalculator;
			IStatisticsProvider sCalc = (IStatisticsProvider)sender;
			int centerIndex;
			int spreadIndex;

			if (from.Calculation != AxisSectionCalculation.None)
			{
				spreadIndex = CalculateMinIndex(from, allSeries, true, out centerIndex);
				if (from.Calculation == AxisSectionCalculation.Quartile)
					startValue = sCalc.GetValue(spreadIndex);
				else
					startValue = sCalc.GetValue(centerIndex) - sCalc.GetValue(spreadIndex) * CalculateCF(from.Calculation);
			}

			if (to.Calculation != AxisSectionCalculation.None)
			{
				spreadIndex = CalculateMinIndex(to, allSeries, false, out centerIndex);
				if (to.Calculation == AxisSectionCalculation.Quartile)
					endValue = sCalc.GetValue(spreadIndex);
				else
					endValue = sCalc.GetValue(centerIndex) + sCalc.GetValue(spreadIndex) * CalculateCF(to.Calculation);
			}

			RepaintDesigner();
		}

		/// <summary>
		/// Factor by which the spread is multiplied: 1, 2 or 3 for the three deviation choices, and
		/// 1 for any other calculation.
		/// </summary>
		double CalculateCF(AxisSectionCalculation asc)
		{
			switch (asc)
			{
				case AxisSectionCalculation.StandardDeviation1:
					return 1;
				case AxisSectionCalculation.StandardDeviation2:
					return 2.0;
				case AxisSectionCalculation.StandardDeviation3:
					return 3;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Returns the calculator index of the spread value and sets outIndex to the index of the
		/// center value. The choice depends on whether the calculator covers all series, whether
		/// the axis is Y, whether the calculation is Quartile and, for quartiles, whether From or
		/// To is asked for. In every case the Y index is 5 below the other axis' index: a single
		/// series, a deviation and a Y axis give center 1 and spread 2, while another axis gives
		/// spread 7.
		/// </summary>
		int CalculateMinIndex(AxisSectionValue sectionValue, bool allSeries, bool boolFromOrTo, out int outIndex)
		{
			if (!allSeries)
			{
				if (sectionValue.Calculation != AxisSectionCalculation.Quartile)
				{
					outIndex = 1;
					return this.Axis.IsY ? 2 : 7;
				}

				outIndex = 0;
				if (boolFromOrTo)
					return this.Axis.IsY ? 3 : 8;
				return this.Axis.IsY ? 4 : 9;
			}

			if (sectionValue.Calculation != AxisSectionCalculation.Quartile)
			{
				outIndex = 4;
				return this.Axis.IsY ? 0 : 5;
			}

			outIndex = 3;
			if (boolFromOrTo)
				return this.Axis.IsY ? 1 : 6;
			return this.Axis.IsY ? 2 : 7;
		}

		/// <summary>
		/// Takes part in highlighting only when the highlight attributes are enabled. It creates a
		/// section resolver unless the section was detected in a known axis, in which case it
		/// resolves by axis value. The mode is then made immediate.
		/// </summary>
		bool IHighlightObject.IsHighlight(Chart sender, object val, HighlightEventArgs hea)
		{
			if (highlightAttributes.Enabled)
			{
				if (!this.DetectedInAxis || axis == null)
				{
					hea.Resolver = new AxisSectionResolver(sender, axis, this);
				}
				else
				{
					hea.Resolver = new AxisValueResolver(sender,
						axis,
						(double)val, HighlightCondition.GreaterThan, true);
				}

				hea.Mode |= HighlightModes.Immediate;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Asks the highlight manager for the band and text states when the painter has
		/// highlighting; otherwise both states are Normal and false is returned.
		/// </summary>
		internal bool GetHighlightStates(ChartPainter painter, out HighlightState sectionHS, out HighlightState textHS)
		{
			if (painter.HasHighlight())
			{
				AxisSectionTest ist = new AxisSectionTest(axis, this);
				sectionHS = painter.m_highlightManager.GetState(HighlightType.AxisSection, ist);
				textHS = painter.m_highlightManager.GetState(HighlightType.AxisSectionText, ist);
				return true;
			}

			sectionHS = HighlightState.Normal;
			textHS = HighlightState.Normal;
			return false;			
		}

		/// <summary>
		/// Skipped while the section is being drawn as an overlay. The painter's current object is
		/// set to this section only for the duration of the paint, then cleared and released.
		/// </summary>
		internal void PaintHighlight(ChartPainter painter, Axis ownerAxis, HighlightState hsArea)
		{
			if (((IOverlayItem)this).DrawingAsOverlay)
				return;
			painter.m_gx.CurrentObject = this;
			PaintSection(painter, ownerAxis, hsArea, false);
			painter.m_gx.CurrentObject = null;
			painter.m_gx.ReleaseObject();
		}

		/// <summary>
		/// Nothing is drawn when the section is hidden or its resolved back color is fully
		/// transparent. Monochrome charts use light gray.
		/// </summary>
		private void PaintSection(ChartPainter painter, Axis ownerAxis, HighlightState hsArea, bool drawingOverlay)
		{
			ScaleInfoBase si;
			Brush brush = null;
			Color color = BackColor;

			if (!visible)
				return;
			if (color.A == 0)
				return;

			si = painter.m_scaleInfo;
			color = painter.GetHighlightColor(color, hsArea);

			if (painter.IsStyle(ChartStyles.Monochrome))
				color = Color.LightGray;

			// In the overlay pass the alpha is capped at 192, so an opaque color with alpha 255 is
			// drawn at 192 over the chart.
			if (drawingOverlay && color.A > 192)
				color = Color.FromArgb(192, color);

			brush = new SolidBrush(color);
			try
			{
				painter.FillBand(brush, color, startValue, endValue, ownerAxis);
			}
			finally
			{
				if (brush != null)
					brush.Dispose();
			}

			// The bounds are computed after the fill because the title and the drag icons both
			// depend on them.
			CalculateSectionBound(ownerAxis, si);

			if (title != null && !painter.m_scaleInfo.m_rotatedView && isAppearedInAxis)
				PaintTitle(painter, si, ownerAxis.IsScrollableFor(si), hsArea);

			PaintAdjuster(painter, false);
		}

		/// <summary>
		/// Returns the strip between the band's edge and the axis, on the side where the axis sits.
		/// Example for a horizontal axis at the near position: band top 20 and axis top 300 give a
		/// strip from 20 that is 280 pixels high. Empty when either rectangle is empty.
		/// </summary>
		internal Rectangle ComputeSectionArea()
		{
			Rectangle axisRect = ((IUIObjPaint)axis).Bounds;
			Rectangle sectionRect = sectionBounds;

			if (axisRect.IsEmpty)
				return Rectangle.Empty;
			if (sectionRect.IsEmpty)
				return Rectangle.Empty;

			if (axis.Horizontal)
			{
				if (axis.Position == AxisPosition.Near)
					return new Rectangle(sectionRect.Left, sectionRect.Top, sectionRect.Width, axisRect.Top - sectionRect.Top);
				return new Rectangle(sectionRect.Left, axisRect.Bottom, sectionRect.Width, sectionRect.Bottom - axisRect.Bottom);
			}

			if (axis.Position == AxisPosition.Near)
				return new Rectangle(axisRect.Right, sectionRect.Top, sectionRect.Right - axisRect.Right, sectionRect.Height);
			return new Rectangle(sectionRect.Left, sectionRect.Top, axisRect.Left - sectionRect.Left, sectionRect.Height);
		}

		/// <summary>
		/// Icons are drawn in the normal pass when not tracking and in the overlay pass when
		/// tracking, so each pass draws them at most once.
		/// </summary>
		internal void PaintAdjuster(ChartPainter painter, bool drawingOverlay)
		{
			if (isInTrackingMode != drawingOverlay)
				PaintDragIcons(painter, ComputeSectionArea());
		}

		/// <summary>
		/// Draws the icons against the whole plot area instead of the section strip, and only when
		/// the section is adjustable.
		/// </summary>
		internal void PaintSectionBounds(ChartPainter painter)
		{
			if (!Adjustable)
				return;

			PaintDragIcons(painter, painter.m_scaleInfo.m_plotAreaBounds);
		}

		/// <summary>
		/// Shrinks the band by a margin of 2 logical units on each side before aligning the
		/// measured text. In the rotated case width and height are swapped, the text is aligned,
		/// and the result is rotated about the band's center; PaintText gets 900 then and 0
		/// otherwise.
		/// </summary>
		private void PaintTitle(ChartPainter painter, ScaleInfoBase si, bool rotate, HighlightState hsText)
		{
			Rectangle rect = sectionBounds;
			int margin = si.LogicalToPhysical(2);
			rect.Inflate(-margin, -margin);
			Size size = title.MeasureText(painter.m_gx, false);

			if (rotate)
				AlphaColors.SwapSize(ref rect);

			Rectangle textRect = AlphaColors.AlignRectangle(ref rect, ref size, title.Alignment, title.LineAlignment, false, false);

			if (rotate)
				AlphaColors.RotateRectangle(ref textRect, new Point((rect.Left + rect.Right) / 2, (rect.Top + rect.Bottom) / 2));

			title.PaintText(painter, ref textRect, rotate ? 900 : 0, hsText);
		}

		/// <summary>
		/// Clamps the numeric ends to the axis scale range. Example: range 0 to 100 with start
		/// negative infinity and end 40 gives 0 to 40. When both clamp to the same value,
		/// sectionBounds keeps its last value and isAppearedInAxis stays false. On a vertical axis
		/// the end value maps to the top edge, so the height is minPos minus maxPos.
		/// </summary>
		private void CalculateSectionBound(Axis axis, ScaleInfoBase scale)
		{
			int minPos, maxPos;
			double minVal, maxVal, minValFinal, maxValFinal;
			axis.GetScaleRange(out minVal, out maxVal);

			isAppearedInAxis = false;
			minValFinal = AlphaColors.Clamp(startValue, minVal, maxVal);
			maxValFinal = AlphaColors.Clamp(endValue, minVal, maxVal);

			if (minValFinal == maxValFinal)
				return;

			maxPos = axis.GetPixelPosition(scale, maxValFinal);
			minPos = axis.GetPixelPosition(scale, minValFinal) - 1;

			if (axis.Horizontal)
				sectionBounds = new Rectangle(minPos, scale.m_plotAreaBounds.Top, maxPos - minPos, scale.m_plotAreaBounds.Height);
			else
				sectionBounds = new Rectangle(scale.m_plotAreaBounds.Left, maxPos, scale.m_plotAreaBounds.Width, minPos - maxPos);

			isAppearedInAxis = true;
		}

		/// <summary>
		/// Skipped when the section is not adjustable or the chart is zoomed. After drawing, the
		/// icon bounds are copied into the fields that MouseTrack tests.
		/// </summary>
		internal void PaintDragIcons(ChartPainter painter, Rectangle area)
		{
			if (!Adjustable)
				return;
			if (((Chart)Ambient).Zoom)
				return;

			TopDragIcon.Draw(painter, DragMarkerSize, area);
			BottomDragIcon.Draw(painter, DragMarkerSize, area);

			bottomRect = BottomDragIcon.Bounds;
			topRect = TopDragIcon.Bounds;
		}

		/// <summary>
		/// The numbers actually painted; these equal From and To only for fixed ends.
		/// </summary>
		internal double FromNumeric
		{
			get { return startValue; }
		}
		internal double ToNumeric
		{
			get { return endValue; }
		}

		/// <summary>
		/// Only the title is disposed.
		/// </summary>
		void IDisposable.Dispose()
		{
			AlphaColors.DisposeObject(title);
		}
		#region ILegendItem

		/// <summary>
		/// Without a series reference the item has no parent legend entry.
		/// </summary>
		LegendItemReference ILegendItem.Parent
		{
			get
			{
				if (seriesRef == null)
					return null;
				else
					return seriesRef.CreateLegendItemReference(((Chart)Ambient).SeriesAttributes);
			}
		}

		bool ILegendItem.ContinousMarker
		{
			get { return false; }
		}

		string ILegendItem.KeyText
		{
			get { return null; }
		}

		string ILegendItem.LegendText
		{
			get
			{
				if (title == null)
					return null;
				return title.Text;
			}
		}

		int ILegendItem.Index
		{
			get { return index; }
		}

		ILegendItemCollection ILegendItem.Collection
		{
			get { return (ILegendItemCollection)(object)itemCollection; }
		}

		/// <summary>
		/// Starts from a clone of the global attributes and uses a rectangle marker in the back
		/// color, falling back to the text color when the back color is transparent, without
		/// borders. In highlight mode the attributes are dimmed or highlighted for the referenced
		/// series, or for index -1 when there is none.
		/// </summary>
		AttributesBase ILegendItem.GetAttributes(PaintMarkBase paintMark)
		{
			AttributesBase attr = paintMark.m_attributesGlobal.Clone();

			attr.markerShape = MarkerShape.Rect;
			attr.color = this.BackColor;

			if (attr.color.A == 0)
				attr.color = this.TextColor;
			attr.flags |= AttributesFlags.NoBorders;

			if ((int)paintMark.m_modeHighlight != 0)
			    paintMark.DimOrHighlight(attr, seriesRef != null ? this.Series.SeriesIndex : -1, Highlight.Point, false);
			
			return attr;
		}

		bool ILegendItem.ShouldDrawLine(AttributesBase attributes)
		{
			return false;
		}

		#endregion



		#region IHitTestElement Members

		HitType IHitTestElement.HitType
		{
			get { return HitType.AxisSection; }
		}

		/// <summary>
		/// The hit context is the value the axis last recorded as hit.
		/// </summary>
		object IHitTestElement.Context
		{
			get { return axis.LastHitValue; }
		}

		#endregion

		/// <summary>
		/// Marker size in pixels, passed to each DragIcon.Draw call.
		/// </summary>
		private int DragMarkerSize
		{
			get { return 9; }
		}

		/// <summary>
		/// Width of a drag marker in axis values at From: the value 9 pixels past From's pixel,
		/// minus From. Example: From at pixel 100 with value 20, and the value at pixel 109 being
		/// 23, gives 3. Returns 0 when the section is not adjustable.
		/// </summary>
		internal double DragMarkerValue
		{
			get
			{
				if (!Adjustable)
					return 0;
				int pix = this.Axis.ValueToPixel((DataUnit)FromNumeric);
				double value = (double)this.Axis.PixelToValue(pix + DragMarkerSize);
				return Math.Abs(FromNumeric - value);
			}
		}

		#region ICommandContext Members
		/// <summary>
		/// The menu text is the title text, or a resource string when that is empty; reading Title
		/// creates a title on first use. The returned menu id is fixed.
		/// </summary>
		int SysaVo.WinForms.Internal.ICommandContext.GetCommandMenu(out string s)
		{
			s = (string.IsNullOrEmpty(Title.Text))? Chart.GetStringResource("MenuTitleSection"): Title.Text;
			return 29562;
		}
		/// <summary>
		/// Runs the section's own command handling first. For Remove it also removes every
		/// conditional attribute whose section condition points at this section, stepping the index
		/// back after each removal so the next item is not skipped, then removes the section from
		/// its axis and stops the command.
		/// </summary>
		void SysaVo.WinForms.Internal.ICommandContext.OnCommandEvent(object sender, CommandsEventArgs e, ref bool bCmdManager)
		{
			OnCommandEvent(sender, e);
			if ((CommandId)e.nID == CommandId.Remove)
			{
				Chart chart = (Chart) Ambient;

				if (chart.ConditionalAttributesCollection != null)
				{
					Collection<ConditionalAttributes> conditions = chart.ConditionalAttributesCollection;
					for (int i = 0; i < conditions.Count; ++i)
					{
						ConditionalAttributes ca = conditions[i];

						if (ca.Condition is SectionCondition)
						{
							SectionCondition sc = ca.Condition as SectionCondition;

							if (sc.Section == this)
							{
								conditions.Remove(ca);
								i--;
							}
						}
					}
				}

				this.Axis.Sections.Remove(this);
				e.bContinue = false;
			}

			// Any other command still marked to continue is handed to the axis once, with the flag
			// cleared before the call.
			if (e.bContinue && axis != null)
			{
				e.bContinue = false;
				((SysaVo.WinForms.Internal.ICommandContext)axis).OnCommandEvent(sender, e, ref bCmdManager);
			}
		}

		#endregion

		string IHotSpot.ID
		{
			// Joins 'S', the section index and the axis' hot-spot ID with commas, for example
			// "S,2," followed by the axis ID.
			get { return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", 'S', index, ((IHotSpot)axis).ID); }
		}

		string IHotSpot.Title
		{
			get
			{
				ScaleInfoBase si = Ambient.ScaleInfo;
				// On a label axis the numeric ends are treated as one-based positions in the X
				// data, so a start of 3 shows X[2].
				bool isString = !si.m_useXData && si.m_data.X.HasData;
				ValueFormat pf = axis.GetValueFormat();
				int valFrom = (int)startValue - 1;
				int valTo = (int)endValue - 1;
				double from;
				if (isString)
					from = si.m_data.X[valFrom];
				else
					from = startValue;
				double to;
				if (isString)
					to = si.m_data.X[valTo];
				else
					to = endValue;
				
				return String.Format(System.Globalization.CultureInfo.CurrentCulture, "From {0} To {1}", pf.FormatNumber(from), pf.FormatNumber(to));
			}
		}

		ILink IHotSpot.Link
		{
			get { return Link; }
		}

		#region IVisualHitTestElement Members

		Font IVisualHitTestElement.Font
		{
			get { return axis.Font; }
		}

		Color IVisualHitTestElement.ForeColor
		{
			get { return TextColor; }
		}

		Color IVisualHitTestElement.BackColor
		{
			get { return BackColor; }
		}

		#endregion

		#region IOverlayItem Members

		void IOverlayItem.Paint(IGraphicsEx gx)
		{
			ChartPainter painter = new ChartPainter((Chart)Ambient, gx, PaintBar.AxisLabels);
			PaintSection(painter, this.Axis, HighlightState.Highlighted, true);
		}

		bool IOverlayItem.DrawingAsOverlay
		{
			get { return drawInOverlayMode; }
			set { drawInOverlayMode = value; }
		}

		#endregion

		#region IAxisDataContext Members

		/// <summary>
		/// The section is its own command context wherever the point lies.
		/// </summary>
		ICommandContext IAxisDataContext.GetCommandContext(Point location)
		{
			return this;
		}

		int[] IAxisDataContext.CommandMenus
		{
			get
			{
				string text;
				return new int[] { ((ICommandContext)this).GetCommandMenu(out text) };
			}
		}

		DataField IAxisDataContext.GetDataField()
		{
			if (seriesRef == null)
				return null;
			return seriesRef.DataField;
		}

		Rectangle IAxisDataContext.Bounds
		{
			get { return sectionBounds; }
		}

		bool IAxisDataContext.IsMultiField
		{
			get { return false; }
		}

		AxisDirection IAxisDataContext.Direction
		{
			get
			{
				if (this.Axis.IsY)
					return AxisDirection.Vertical2;
				return AxisDirection.Horizontal2;
			}
		}

		/// <summary>
		/// Only the field is applied to the series reference; the transformer is not used.
		/// </summary>
		void IAxisDataContext.SetDataField(DataField field, IDataAnalysisTransformer transformer)
		{
			Series.DataField = field;
		}

		void IAxisDataContext.BindData(ICollection fields, FieldChooserForm chooser)
		{
		}

		#endregion

		/// <summary>
		/// Returns the title text when it is not empty; otherwise formats the ends as in
		/// IHotSpot.Title. Without an axis a default ValueFormat is used.
		/// </summary>
		public override string ToString()
		{
			ScaleInfoBase si = null;
			if (Ambient != null)
				si = Ambient.ScaleInfo;

			bool isString = si != null && !si.m_useXData && si.m_data.X.HasData;
			ValueFormat pf = axis != null ? axis.GetValueFormat() : new ValueFormat();
			int valFrom = (int)startValue - 1;
			int valTo = (int)endValue - 1;
			double fromValue = isString ? si.m_data.X[valFrom] : startValue;
			double toValue = isString ? si.m_data.X[valTo] : endValue;

			if (title != null && !string.IsNullOrEmpty(title.Text))
				return title.Text;

			return String.Format(System.Globalization.CultureInfo.CurrentCulture, "From {0} To {1}", pf.FormatNumber(fromValue), pf.FormatNumber(toValue));
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[HiddenAPI]
		[Browsable(false)]
		public Axis Axis
		{
			get { return axis; }
			// Only internal code assigns the owning axis.
			internal set { axis = value; }
		}

		[LocalizedDescription("AxisSection.From")]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(InstanceDescriptorConverter))]
		public AxisSectionValue From
		{
			get { return from; }
			// Keeps startValue and the calculator subscription in step with the new setting. A
			// fixed value is copied and any old subscription is dropped; a newly calculated value
			// subscribes, which computes it; a value that stays calculated is recomputed directly.
			// The chart's conditional attributes are then recalculated and the designer repainted.
			set
			{
				bool wasCalculated = from != null && from.Calculation != AxisSectionCalculation.None;
				from = propMgr.Set<AxisSectionValue>(value, PropertyIndexes.FromIndex);

				if (from.Calculation == AxisSectionCalculation.None)
				{
					startValue = (double)from;
					if (wasCalculated)
						SubscribeConditionalAttributesEvents(false);
				}
				else if (!wasCalculated)
					SubscribeConditionalAttributesEvents(true);
				else if (Ambient != null && Ambient.Calculators.GetCalculator(Series) != null)
					sCalc_ConditionalAttributesComplete(Ambient.Calculators.GetCalculator(Series), EventArgs.Empty);

				if (Ambient != null && ((Chart)Ambient).ConditionalAttributesCollection != null)
					((Chart)Ambient).ConditionalAttributesCollection.Recalculate();

				RepaintDesigner();
			}
		}

		[NotifyParentProperty(true)]
		[TypeConverter(typeof(InstanceDescriptorConverter))]
		[LocalizedDescription("AxisSection.To")]
		public AxisSectionValue To
		{
			get { return to; }
			// Same steps as the From setter, applied to the end value.
			set
			{
				bool wasCalculated = to != null && to.Calculation != AxisSectionCalculation.None;
				to = propMgr.Set<AxisSectionValue>(value, PropertyIndexes.ToIndex);

				if (to.Calculation == AxisSectionCalculation.None)
				{
					endValue = (double)to;
					if (wasCalculated)
						SubscribeConditionalAttributesEvents(false);
				}
				else if (!wasCalculated)
					SubscribeConditionalAttributesEvents(true);
				else if (Ambient != null && Ambient.Calculators.GetCalculator(Series) != null)
					sCalc_ConditionalAttributesComplete(Ambient.Calculators.GetCalculator(Series), EventArgs.Empty);

				if (Ambient != null && ((Chart)Ambient).ConditionalAttributesCollection != null)
					((Chart)Ambient).ConditionalAttributesCollection.Recalculate();

				RepaintDesigner();
			}
		}

		[LocalizedDescription("AxisSection.FontStyle")]
		[NotifyParentProperty(true)]
		[DefaultValue(System.Drawing.FontStyle.Regular)]
		public FontStyle FontStyle
		{
			get { return fontStyle; }
			set
			{
				fontStyle = propMgr.Set<System.Drawing.FontStyle>(value, PropertyIndexes.FontStyleIndex);
				RepaintDesigner();
			}
		}

		[NotifyParentProperty(true)]
		[LocalizedDescription("AxisSection.BackColor")]
		public Color BackColor
		{
			// The stored color is resolved through the ambient, keyed by the axis-section element
			// color.
			get { return AmbientUtils.GetColor(propMgr, Ambient, backColor, PropertyIndexes.BackColorIndex, ElementColor.AxisSections); }
			set
			{
				backColor = propMgr.Set<Color>(value, PropertyIndexes.BackColorIndex);
				RepaintDesigner();
			}
		}

		[LocalizedDescription("AxisSection.Visible")]
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = propMgr.Set<bool>(value, PropertyIndexes.VisibleIndex);
				RepaintDesigner();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public AxisSectionHighlightAttributes Highlight
		{
			get { return highlightAttributes; }
		}

		[DefaultValue(false)]
		public bool Adjustable
		{
			// Dragging is allowed only when the flag is set, both ends are fixed values and the 3D
			// view is not rotated. The setter stores the flag without a repaint.
			get
			{
				if (!adjustable)
					return false;
				if (From.Calculation != AxisSectionCalculation.None)
					return false;
				if (To.Calculation != AxisSectionCalculation.None)
					return false;
				return !Ambient.ScaleInfo.m_engine3D.Rotated;
			}
			set { adjustable = propMgr.Set<bool>(value, PropertyIndexes.AdjustableIndex); }
		}

		public SeriesReference Series
		{
			// Created on first use with handlers that move the calculator subscription when the
			// referenced series changes.
			get
			{
				if (seriesRef == null)
				{
					seriesRef = new SeriesReference(Ambient);
					seriesRef.OnSeriesChanging += new EventHandler(seriesRef_OnSeriesChanging);
					seriesRef.OnSeriesChanged += new EventHandler(seriesRef_OnSeriesChanged);
				}
				return seriesRef;
			}
		}

		[LocalizedDescription("AxisSection.Title")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Title Title
		{
			get
			{
				// Created on first use; the section's title defaults are applied before the owner
				// and ambient are set.
				if (title == null)
				{
					title = new Title();
					RemoveTitleLineFix();
					title.Owner = this;
					if (Ambient != null)
						AmbientUtils.SetAmbient(title, Ambient);
				}
				return title;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Use Title.Text")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string Text
		{
			get { return this.Title.Text; }
			set
			{
				// Also updates this section's entry in the legend store when one has been
				// attached.
				this.Title.Text = value;
				if (itemCollection != null)
					itemCollection.SetText(index, value);
				RepaintDesigner();
			}
		}

		[Obsolete("Use Highlight.Point")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public int Point
		{
			get { return Highlight.Point; }
			set { Highlight.Point = value; }
		}

		/// <summary>
		/// Unsubscribes from the old series' calculator before the series changes; the matching
		/// handler below subscribes to the new one afterwards.
		/// </summary>
		private void seriesRef_OnSeriesChanging(object sender, EventArgs e)
		{
			SubscribeConditionalAttributesEvents(false);
		}

		private void seriesRef_OnSeriesChanged(object sender, EventArgs e)
		{
			SubscribeConditionalAttributesEvents(true);
		}

		/// <summary>
		/// One of the two drag handles; the top handle tracks To and the bottom handle tracks From.
		/// </summary>
		private sealed class DragIcon
		{
			private Rectangle bounds;
			private AxisSection owner;
			private bool isTopControl;

			public Rectangle Bounds
			{
				get { return bounds; }
			}

			/// <summary>
			/// The hit rectangle spans the icon plus the band's extent across the axis, on the side
			/// given by the axis position, then grows by 2 pixels on every side.
			/// </summary>
			private void SetBounds(ChartPainter painter, Point location, Rectangle sectionBounds, Size size)
			{
				if (owner.Axis.Horizontal)
				{
					if (owner.Axis.Position != AxisPosition.Far)
						bounds = new Rectangle(new Point(location.X, sectionBounds.Top), new Size(size.Width, sectionBounds.Height + size.Height));
					else
						bounds = new Rectangle(location, new Size(size.Width, sectionBounds.Height));
				}
				else
				{
					if (owner.Axis.Position != AxisPosition.Near)
						bounds = new Rectangle(new Point(sectionBounds.Left, location.Y), new Size(sectionBounds.Width + size.Width, size.Height));
					else
						bounds = new Rectangle(location, new Size(sectionBounds.Width, size.Height));
				}

				bounds.Inflate(2, 2);
			}

			public DragIcon(AxisSection s, bool isTop)
			{
				owner = s;
				isTopControl = isTop;
			}

			private bool IsTop
			{
				get { return isTopControl; }
			}

			public double FromValue
			{
				get { return (double)owner.From; }
			}

			public double ToValue
			{
				get { return (double)owner.To; }
			}

			public double CurrentValue
			{
				get { return IsTop ? ToValue : FromValue; }
			}

			/// <summary>
			/// Places the icon at the pixel of To for the top handle or From for the bottom one. A
			/// handle outside the plot area is not drawn and keeps its previous bounds. The image
			/// is chosen by side, where a 3D chart counts as the near side, and by whether the
			/// handle points toward the start, which inversion flips. Without inversion the bottom
			/// icon on a horizontal near axis starts one image width left of From and the top icon
			/// starts at To; with inversion these offsets swap.
			/// </summary>
			public void Draw(ChartPainter painter, int size, Rectangle sectionBounds)
			{
				IGraphicsEx gx = painter.m_gx;
				bool horizontal = owner.Axis.Horizontal;
				int vMin = owner.Axis.GetPixelPosition(painter.m_scaleInfo, FromValue);
				int vMax = owner.Axis.GetPixelPosition(painter.m_scaleInfo, ToValue);
				int value = IsTop ? vMax : vMin;
				bool inverted = owner.Axis.Inverted;
				bool pointsToStart = IsTop ? !inverted : inverted;
				Rectangle plotArea = painter.m_scaleInfo.GetMarginsArray()[4];

				if (horizontal)
				{
					vMin--;
					vMax++;
					if (value < plotArea.Left || value > plotArea.Right)
						return;
				}
				else if (value > plotArea.Bottom || value < plotArea.Top)
					return;

				Image img;
				bool nearSide = owner.Axis.Position == AxisPosition.Near || painter.IsFlag(AttributesFlags.Show3D);
				if (nearSide)
				{
					if (pointsToStart)
						img = (Image)Chart.GetResourceObject("stripeAdjusterTopLeft.png", true);
					else
						img = (Image)Chart.GetResourceObject(horizontal ? "stripeAdjusterTopRight.png" : "stripeAdjusterBottomLeft.png", true);
				}
				else
				{
					if (pointsToStart)
						img = (Image)Chart.GetResourceObject(horizontal ? "stripeAdjusterBottomLeft.png" : "stripeAdjusterTopRight.png", true);
					else
						img = (Image)Chart.GetResourceObject("stripeAdjusterBottomRight.png", true);
				}

				int startMulti = inverted ? 0 : 1;
				int endMulti = inverted ? -1 : 0;
				Point imgPos;

				if (nearSide)
				{
					if (horizontal)
					{
						if (IsTop)
							imgPos = new Point(vMax + img.Width * endMulti, sectionBounds.Bottom);
						else
							imgPos = new Point(vMin - img.Width * startMulti, sectionBounds.Bottom);
					}
					else
					{
						if (IsTop)
							imgPos = new Point(sectionBounds.Left - img.Width, vMax - img.Height * startMulti);
						else
							imgPos = new Point(sectionBounds.Left - img.Width, vMin + img.Height * endMulti);
					}
				}
				else
				{
					if (horizontal)
					{
						if (IsTop)
							imgPos = new Point(vMax + img.Width * endMulti, sectionBounds.Top - img.Height);
						else
							imgPos = new Point(vMin - img.Width * startMulti, sectionBounds.Top - img.Height);
					}
					else
					{
						if (IsTop)
							imgPos = new Point(sectionBounds.Right, vMax - img.Height * startMulti);
						else
							imgPos = new Point(sectionBounds.Right, vMin + img.Height * endMulti);
					}
				}

				SetBounds(painter, imgPos, sectionBounds, img.Size);
				gx.DrawImage(img, imgPos.X, imgPos.Y);
			}
		}

		/// <summary>
		/// Indices into the property manager; they must match the order of propertyNames.
		/// </summary>
		private static class PropertyIndexes
		{
			public const int VisibleIndex = 0;
			public const int FromIndex = 1;
			public const int ToIndex = 2;
			public const int FontStyleIndex = 3;
			public const int BackColorIndex = 4;
			public const int HighlightIndex = 5;
			public const int AdjustableIndex = 6;
			public const int SeriesIndex = 7;
			public const int TitleIndex = 8;
		}
	}
}
