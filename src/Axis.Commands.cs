/*
 * Handles an axis's context-menu commands and its scale and scroll helpers. The menu handlers turn
 * the drop-down form's position into a client point with GetDropDownLocation, convert it to a data
 * value, and add an adjustable grid line or section at that value. If there is no position they
 * use the maximum value instead. SetScaleRange and FitNewValue change the limits; SetScaleRange
 * also refreshes the scale info and repaints. GetCommandMenu syncs the checked and visible states
 * of the shared ambient commands with this axis before returning the menu id.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using System.Collections.Generic;

namespace DravoTec.WinForms
{
	/// <summary>
	/// An axis of the chart.
	/// </summary>
	public abstract partial class Axis : AxisSectionBase, IRequiresIndex, IDisposable, IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer
	{
		#region Properties

		/// <summary>
		/// Gets or sets whether scrolling is forced.
		/// </summary>
		internal bool ForceScroll
		{
			get { return IsForcedScroll; }
			set { IsForcedScroll = value; }
		}

		/// <summary>
		/// Gets the origin of the axis.
		/// </summary>
		internal double Origin
		{
			// Returns the range end nearest the baseline when BreakZero is set. For example, with
			// baseline 0: range -5..10 gives 0, range -10..-2 gives -2, and range 5..10 gives 5.
			get
			{
				double min, max;

				GetScaleRange(out min, out max);
				if ((styles & AxisStyles.BreakZero) == 0)
					return min;
				if (min <= baseline && max >= baseline)
					return baseline;
				if (max < baseline)
					return max;
				return min;
			}
		}

		#endregion

		#region Methods

		private Rectangle ComputeLabelBounds( Rectangle rect, AxisPaintState axisScale, ScaleInfoBase scaleInfo, IGraphicsEx g )
		{
			const int scrollBarSize = 8;
			int pos;

			// Padding is trimmed along the axis direction only; vertical charts shift Y by
			// EndPadding, horizontal charts shift X by StartPadding.
			if (!scaleInfo.m_horizontalChart)
			{
				rect.Y += EndPadding;
				rect.Height -= (StartPadding + EndPadding);
			}
			else
			{
				rect.X += StartPadding;
				rect.Width -= (StartPadding + EndPadding);
			}

			// pos is the pixel line the 8-pixel scroll bar sits against; reversed scales move it
			// by minIndex, inward or outward.
			pos = axisScale.keyIndex;
			if (axisScale.isReversed)
			{
				if (axisScale.isInside)
					pos += axisScale.minIndex;
				else
					pos -= axisScale.minIndex;
			}

			if (axisScale.isVisible)
			{
				rect.Offset( scaleInfo.m_3DProyectionWaste, -scaleInfo.m_3DProyectionWaste );
				if (axisScale.isInside)
					pos -= scaleInfo.m_3DProyectionWaste;
				else
					pos += scaleInfo.m_3DProyectionWaste;
			}

			Rectangle earthquake;
			Color backColor, lineColor;
			// The bar is placed one pixel off pos on the side picked by the flags. For example,
			// pos 100, inside and visible gives a bar from y 101 to 108; outside and not visible
			// gives x 101.
			if (axisScale.isInside)
			{
				if (axisScale.isVisible)
					earthquake = new Rectangle(rect.X, pos + 1, rect.Width, scrollBarSize);
				else
					earthquake = new Rectangle(rect.X, pos - scrollBarSize - 1, rect.Width, scrollBarSize);
			}
			else
			{
				if (axisScale.isVisible)
					earthquake = new Rectangle(pos - scrollBarSize - 1, rect.Y, scrollBarSize, rect.Height);
				else
					earthquake = new Rectangle(pos + 1, rect.Y, scrollBarSize, rect.Height);
			}

			IDisplayAmbient displayAmbient = (IDisplayAmbient) Ambient;
			backColor = displayAmbient.GetElementColor(Ambient.GlobalAttributes.IsFlag(AttributesFlags.Show3D) ?
				ElementColor.ScrollBar3D : ElementColor.ScrollBar);
			// A fully transparent scroll-bar color falls back to the chart background.
			if (backColor.A == 0)
				backColor = ((IDisplayAmbient) Ambient).GetElementColor(ElementColor.Background);

			if (axisLine != null)
				lineColor = axisLine.Color;
			else
				lineColor = ((IDisplayAmbient) Ambient).GetElementColor(ElementColor.AxesAndGridlines);

			scrollBar.Paint(g, backColor, lineColor, ref earthquake);
			// Returns the padded, possibly offset label area, not the scroll bar rectangle, which
			// is only painted.
			return rect;
		}

		private LabelCollection CreateLabels()
		{
			LabelCollection labelCollection = new LabelCollection(Ambient);
			labelCollection.UseData = true;
			return labelCollection;
		}

		/// <summary>
		/// Extends the scale so that it holds the specified value.
		/// </summary>
		[HiddenAPI]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool FitNewValue(double newValue)
		{
			// Hidden values are ignored and report no change.
			if (DataUnit.IsValueHidden(newValue))
				return false;

			// The previous limits are widened even when the scale ends are fixed.
			ExpandRange(newValue, ref PreviousMinimum, ref PreviousMaximum);
			double min = FirstScale.MinValue;
			double max = LastScale.MaxValue;
			// Works on copies of the first scale's minimum and the last scale's maximum, so the
			// result can be true even when fixed ends stop the scale from changing.
			bool changed = ExpandRange(newValue, ref min, ref max);
			if (!HasFixedMin)
				FirstScale.MinValue = min;
			if (!HasFixedMax)
				LastScale.MaxValue = max;
			return changed;
		}
		#endregion

		#region Private Methods

		
		private void UpdateDesignState(bool p_sizeChanged)
		{
			// In design mode the design-time data is reloaded as well as the normal repaint
			// request.
			if ((Ambient != null) && Ambient.DesignMode)
				Repaint(RepaintFlags.ReloadDesignTimeData);

			RequestRepaint();
		}

		private void AddCustomGridLine( object p_sender, CommandsEventArgs p_eventArgs )
		{
			// Stops further processing of the command, then refreshes the chart size before the
			// pixel position is converted.
			p_eventArgs.bContinue = false;
			((Chart)Ambient).UpdateSizeNow();
			Point p = GetDropDownLocation(p_sender, p_eventArgs);

			DataUnit u;
			if (p.IsEmpty)
				u = (DataUnit)maxValue;
			else
				u = (this.Horizontal)? PixelToValue(p.X) : PixelToValue(p.Y);

			CustomGridLine cgl = new CustomGridLine();
			// With labels shown, the value is cut toward zero, e.g. 3.7 becomes 3 and -2.5 becomes
			// -2.
			double value = ShouldShowLabels(Ambient.ScaleInfo.m_useXData) ? ((int)((double)u)) : ((double)u);
			cgl.Value = (CustomGridLineValue)value;
			cgl.Adjustable = true;
			CustomGridLines.Add(cgl);
		}

		private void AddAxisSection( object p_sender, CommandsEventArgs p_eventArgs )
		{
			DataUnit u;
			AxisScale scale;

			p_eventArgs.bContinue = false;
			((Chart)Ambient).UpdateSizeNow();
			Point p = GetDropDownLocation(p_sender, p_eventArgs);

			// Without a drop-down position the section centres on maxValue in the first scale;
			// otherwise the scale under the pixel is used.
			if (p.IsEmpty)
			{
				u = (DataUnit)maxValue;
				scale = Scales[0];
			}
			else
			{
				ScaleInfoBase scaleInfo = Ambient.ScaleInfo;
				u = (DataUnit)PixelToScaleValue(scaleInfo, (this.Horizontal) ? p.X : p.Y, out scale);
			}

			bool useIntegers = ShouldShowLabels(Ambient.ScaleInfo.m_useXData);
			u = useIntegers ? (DataUnit)(double)((int)((double)u)) : u;

			// The section spans the value plus or minus a half-width. Integer labels use 1, e.g.
			// 4.6 becomes 4 with a section of 3 to 5. Otherwise the minor step is used but never
			// below 1, so a step of 0.25 still gives ±1.
			double hStep = useIntegers ? 1 : Math.Max(1, scale.CurrentMinorStep);
			double x1 = ((double)u) - hStep, x2 = ((double)u) + hStep;
			AxisSection section = new AxisSection();
			section.From = (AxisSectionValue)x1;
			section.To = (AxisSectionValue)x2;
			section.Adjustable = true;
			Sections.Add(section);
		}

		private void ToggleAxisInPane(object p_sender, CommandsEventArgs p_eventArgs)
		{
			// Moves the axis out of its current pane and puts it first in a fresh pane added to
			// the chart.
			Pane pane = new Pane(Ambient);
			Pane originalPane = GetPaneIfPossible();
			if(originalPane != null)
				originalPane.AxisCollection.Remove(this as AxisY);
			pane.AxisCollection.Insert(0, this as AxisY);
			((Chart)Ambient).Panes.Add(pane);
		}

		private Point GetDropDownLocation(object p_sender, CommandsEventArgs p_eventArgs)
		{
			Point lastContext = Point.Empty;
			DropDownForm ddf     = p_sender as DropDownForm;
			// Only a DropDownForm sender yields a point, its screen location mapped to the chart
			// control's client space; any other sender gives Point.Empty.
			if (ddf != null)
				lastContext = ((Control)((IFrameAmbient)Ambient).Control).PointToClient(ddf.Location);
			return lastContext;
		}

		internal void GetScaleRange(out double p_min, out double p_max)
		{
			p_min = MinimumValue;
			p_max = MaximumValue;
		}
		
		internal void SetScaleRange(double p_min, double p_max)
		{
			RepaintFlags flags;

			// Limits given in reverse order are swapped so the minimum is never above the maximum.
			ResetPixelsPerUnit();
			if (p_min > p_max)
				AlphaColors.Swap(ref p_min, ref p_max);

			MinimumValue = p_min;
			MaximumValue = p_max;
			ScaleInfoDirty = true;
			Ambient.UpdateScaleInfo(null, false, Rectangle.Empty);
			flags = RepaintFlags.SizeChanged | RepaintFlags.Invalidate;
			// The main X axis shown in the legend also refreshes the data grid and legend box.
			if ( this.IsMainXAxis && ((ILegendItemCollection)this).ShowInLegend )
				flags |= RepaintFlags.DataGrid | RepaintFlags.LegendBox;
			
			Repaint(flags);
		}

		#endregion

		#region IScrollBarContainer

		void IScrollBarContainer.UpdateScrollPosition(EmbeddedScrollBar p_scrollbar)
		{
			// Stores the bar's position before raising the user-scroll event, so handlers see the
			// new position.
			ScrollPositionPercentage = p_scrollbar.Position;
			((Chart)Ambient).OnUserScroll(new AxisEventArgs(this));
		}
		
		#endregion

		#region IHitTextElement

		Rectangle IUIObjPaint.Bounds
		{
			get { return PaintBounds; }
		}

		HitType IHitTestElement.HitType
		{
			get
			{
				if(IsScrollActive)
					return HitType.Scroll;
				return HitType.Axis;
			}
		}

		object IHitTestElement.Context
		{
			get
			{
				// A NaN hit value reports no context.
				if(!Double.IsNaN(HitValue))
					return HitValue;
				else
					return null;
			}
		}
		
		#endregion

		#region ICommandContext

		int ICommandContext.GetCommandMenu(out string p_extraName)
		{
			const int dateCommandId = 29535;
            ICommand cmds;
            int historyPos;
			bool isDate, oldIgnoreDirty;

			// The menu caption extra is this axis's string form.
			p_extraName = this.ToString();

			ICommand addCommand = Ambient.GetCommand(CommandId.EditTitle);
			// Title editing is disabled for rich-text titles.
			addCommand.Enabled = !(this.title != null && this.title.RichText);

			Ambient.GetCommand(CommandId.AxisGrid).Checked = this.Grids.Major.Visible;
			Ambient.GetCommand(CommandId.Axis2Levels).Checked = this.GetStyle(AxisStyles.Show2Levels);
			Ambient.GetCommand(CommandId.AxisVertical).Checked = this.LabelAngle == 90;
			Ambient.GetCommand(CommandId.AxisInterlaced).Checked = this.Grids.Interlaced;
			
			
			cmds = Ambient.GetCommand(CommandId.ContextMenuAxis);
			historyPos = cmds.SubCommands.IndexOf(dateCommandId);
			isDate = this.IsMainXAxis && this.labelsFormat.IsDate;
			// Dirty tracking is suspended while the submenu is edited and restored to its earlier
			// setting afterwards.
			oldIgnoreDirty = cmds.Commands.IgnoreDirty;
			cmds.Commands.IgnoreDirty = true;
			// The date command is inserted two places before the end only for a main X axis with
			// date labels, and removed otherwise; each state is reached without creating
			// duplicates.
			if (historyPos < 0)
			{
				if (isDate)
					cmds.SubCommands.Insert(cmds.SubCommands.Count - 2, dateCommandId);
			}
			else if (!isDate)
			{
				cmds.SubCommands.RemoveAt(historyPos);
			}
			cmds.Commands.IgnoreDirty = oldIgnoreDirty;

			Ambient.GetCommand(CommandId.ShowHideGridLines).Checked = this.Grids.Major.Visible;

			Ambient.GetCommand(CommandId.MoveToRightLeft).Checked = Position == AxisPosition.Far;

			Ambient.GetCommand(CommandId.MoveAxisToNewPane).Visible = SentToNewPaneVisible;
			Ambient.GetCommand((CommandId)29545).Visible = this is AxisX && ((Chart)Ambient).GroupingCommandVisible;
						
			// The shared commands' states are set on every call, since the same command objects
			// serve every axis.
			return (int)CommandId.ContextMenuAxis;
		}

		#endregion

		
	}
}
