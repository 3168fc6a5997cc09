/*
 * Represents one chart element, identified by a series index and a point index, where either index
 * may be -1, and gives it the roles the chart's hit testing, context menu, hot spot, highlight and
 * drag machinery ask of it. The constructor collects up to three attribute layers, and
 * GetAttribute and SetAttribute search them in priority order before falling back to chart-wide
 * values. The command menu methods read those attributes to set command states and change the
 * chart when a command runs. Marker dragging needs PrepareMarkerForDragging first, then
 * MouseTrack, BeginMouseTrack, repeated MouseTracking and EndMouseTrack, which share the marker
 * rectangle and the grab offsets.
 */
using System;
using System.Drawing;
using System.Globalization;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
    public class PointAttributesUIObject: IHighlightObject, IVisualHitTestElement, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext
    {
        Chart m_pChart;
        IAmbient m_pAmbient;
        /// <summary>
        /// Attribute layers in lookup priority: the attributes of this exact series and point, then
        /// the point's attributes shared across all series (series -1), then the series attributes;
        /// unused slots stay null.
        /// </summary>
        PointAttributes[] m_attributes;
        int m_nSeries, m_nPoint;
        HitType m_hittype;
        bool m_bConnectedMarkers;

        public PointAttributesUIObject(Chart chart, int nSeries, int nPoint, bool bInPoint, bool bConnectedMarkers)
		{
			m_pAmbient = chart;
			m_pChart = chart;
			SeriesAttributesCollection seriesAtts = (SeriesAttributesCollection)chart.SeriesAttributes;
			PointAttributesCollection pointAtts =  (PointAttributesCollection)chart.PointAttributes;
			m_nSeries = nSeries; 
			m_nPoint = nPoint;
			m_hittype = bInPoint ? HitType.Point : HitType.Marker;
			m_bConnectedMarkers = bConnectedMarkers;

			// When neither collection exists, m_attributes stays null and every lookup goes
			// straight to the chart-wide values.
			if (pointAtts != null || seriesAtts != null)
			{
				int 
					i = 0;
				// Fill order sets precedence, and skipped layers compact toward slot 0. Example:
				// series 2, point 5 fills [Find(2,5), Find(-1,5), FindSeries(2)]; series -1, point
				// 5 fills only slot 0 with Find(-1,5); series 2, point -1 fills only slot 0 with
				// FindSeries(2).
				m_attributes = new PointAttributes[3];
				if (pointAtts != null && nPoint >= 0)
				{
					if (nSeries >= 0)
						m_attributes[i++] = (PointAttributes)pointAtts.FindPointAttributes(nSeries, nPoint);
					m_attributes[i++] = (PointAttributes)pointAtts.FindPointAttributes(-1, nPoint);
				}
				if (seriesAtts != null && nSeries >= 0)
					m_attributes[i++] = (PointAttributes)seriesAtts.FindSeries(nSeries);
			}
		}
 		   
        void RepaintOffline(RepaintFlags flags)
		{
			// Every visual change made by this object is routed through this helper; nothing is
			// repainted if the chart reference is null.
			Chart	pChart = (Chart)m_pChart;
			if(pChart != null)
				pChart.Repaint(flags);
		}

		#region IHighlightObject Members

        /// <summary>
        /// Returns the first explicit value found in the layers, each queried with false as its
        /// second argument. If none has one, the chart-wide AllSeries computes the value for this
        /// series and point, with this object passed along as context.
        /// </summary>
        public object GetAttribute(AttributeCode attributeCode)
		{
			if(m_attributes != null)
			{
				foreach(PointAttributes pointAttributes in m_attributes)
				{
					if(pointAttributes == null)
						continue;
					object	attributeValue = pointAttributes.GetAttribute(attributeCode, false);
					if(attributeValue != null)
						return	attributeValue;
				}
			}
			return	((PointAttributes)m_pChart.AllSeries).GetAttributeValue(attributeCode, m_nSeries, m_nPoint, this);
		}

        /// <summary>
        /// Writes the new value into the first layer that already holds an explicit value for the
        /// code, so an override stays where it was defined, and then repaints the whole chart.
        /// </summary>
        void SetAttribute(AttributeCode attributeCode, object oValue)
		{
			// change the attribute where it was found
			if(m_attributes != null)
			{
				for(int i = 0; i < m_attributes.Length; i++)
				{
					PointAttributes attributes = (PointAttributes)m_attributes[i];
					if(attributes == null)
						continue;
					object objValue = attributes.GetAttribute(attributeCode, false);
					if(objValue != null)
					{
						attributes.SetAttribute(attributeCode, oValue);

						// force a repaint of the whole chart
						RepaintOffline(RepaintFlags.InvalidateAll);
						return;
					}
				}
			}

			// Reached only when no layer has an explicit value; the change then goes to the
			// chart's series or point objects instead of the layers.
			switch(attributeCode)
			{
				case AttributeCode.Color:
					// Color goes to the series when the chart uses one color per series, and to
					// the point at m_nPoint when it uses multiple colors.
					if(!m_pChart.AllSeries.IsMultipleColors())
					{
						m_pChart.Series[m_nSeries].Color = (Color)oValue;
						return;
					}
					else
					{
						m_pChart.Points[m_nPoint].Color = (Color)oValue;
						return;
					}

				default:
					m_pChart.Series[m_nSeries].SetAttribute(attributeCode, oValue);
					return;
			}
		}
		HitType IHitTestElement.HitType
		{
			get
			{	
				return m_hittype;
			}
		}
        object IHitTestElement.Context
        {
            get
            {
                // A new index pair is built on each read; IsHighlight casts its context data back
                // to this type.
                return new SeriesPointIndex(m_nSeries, m_nPoint);
            }
        }

        #region ICommandContext Members

        /// <summary>
        /// Sets the title and the visible and checked state of the context menu commands for this
        /// element, then returns a fixed menu identifier.
        /// </summary>
        int ICommandContext.GetCommandMenu(out string sName)
		{
			// Series attributes are created on demand so the title lookup below has a collection
			// to index.
			if (m_pChart.SeriesAttributes == null)
				m_pChart.EnsureSeriesAttributes();

			if (Series == -1)
				sName = Chart.GetStringResource("MenuTitleAllSeries");
			else
				sName = ((SeriesAttributesCollection)m_pChart.SeriesAttributes)[m_nSeries].Text;

			m_pAmbient.GetCommand(CommandId.SeriesGallery).Visible =
                m_pChart.CanChange(AllowChanges.SeriesGallery);
            // The unboxing cast needs the label visibility attribute to resolve to a bool.
            m_pAmbient.GetCommand(CommandId.PointLabels).Checked =
                 (bool)GetAttribute(AttributeCode.PointLabels_Visible);

			Chart pChart = (Chart)m_pAmbient;
			m_pAmbient.GetCommand(CommandId.DrillDown).Visible = pChart.DrillDownCommandVisible;
			m_pAmbient.GetCommand(CommandId.DrillUp).Visible = pChart.DrillUpCommandVisible;

            m_pAmbient.GetCommand(CommandId.SeriesPane).Visible =
                pChart.Panes.Count > 1 || pChart.AxesY.Count > 1;

			ICommand pAddLinearRegressionCommand = m_pAmbient.GetCommand(CommandId.AddLinearRegression);
        	ICommand pMoveSeriesToNewAxisCommand = m_pAmbient.GetCommand(CommandId.MoveSeriesToNewAxis);
			ICommand pMoveSeriesToNewPaneCommand = m_pAmbient.GetCommand(CommandId.MoveSeriesToNewPane);
			ICommand pStackSeriesCommand = m_pAmbient.GetCommand(CommandId.StackSeriesToggle);
			ICommand pBringSeriesToFrontCommand = m_pAmbient.GetCommand(CommandId.BringSeriesToFront);
			ICommand pSendSeriesToBackCommand = m_pAmbient.GetCommand(CommandId.SendSeriesToBack);

			// Series-specific commands are shown only for a concrete series; for -1 (all series)
			// they are all hidden.
			if (m_nSeries != -1)
			{
				SeriesAttributes pSeriesAttributes = pChart.Series[m_nSeries];
				pAddLinearRegressionCommand.Checked = pSeriesAttributes.HasLinearRegression;
				bool bCanStack = pSeriesAttributes.CanStack;
				pStackSeriesCommand.Visible = bCanStack;
				// The stack toggle's checked state is refreshed only when the series can be
				// stacked; otherwise it is hidden and keeps its previous check.
				if (bCanStack)
					pStackSeriesCommand.Checked = pSeriesAttributes.Stacked;

				pMoveSeriesToNewAxisCommand.Visible = pSeriesAttributes.CanMoveToNewAxis;
				pMoveSeriesToNewPaneCommand.Visible = pSeriesAttributes.CanMoveToNewPane;
				pAddLinearRegressionCommand.Visible = pSeriesAttributes.CanAddLinearRegression;
				pBringSeriesToFrontCommand.Visible = true;
				pSendSeriesToBackCommand.Visible = true;
			}
			else
			{
				pAddLinearRegressionCommand.Visible = false;
				pMoveSeriesToNewAxisCommand.Visible = false;
				pMoveSeriesToNewPaneCommand.Visible = false;
				pStackSeriesCommand.Visible = false;
				pBringSeriesToFrontCommand.Visible = false;
				pSendSeriesToBackCommand.Visible = false;
			}

            return 29586;
        }

        void ICommandContext.OnCommandEvent(object sender, CommandsEventArgs e, ref bool bCloseParent)
		{
			// bContinue false marks the command as handled here; Gallery and unknown commands set
			// it back to true so other handlers still receive them.
			e.bContinue = false;
			switch((CommandId)e.nID)
			{
				case CommandId.Gallery:
					e.bContinue = true;
					return;

				case CommandId.AddLinearRegression:
					// Leaving bCloseParent false keeps the parent menu open after the toggle.
					bCloseParent = false;
					SeriesAttributes pLRS = null;
					SeriesAttributesCollection seriesClct = (SeriesAttributesCollection)m_pChart.Series;
					// A regression series counts as belonging to this series when it is calculated
					// and its study targets m_nSeries; the first match wins.
					foreach (SeriesAttributes pSeries in seriesClct)
					{
						if (pSeries.IsCalculated &&  pSeries.Study.TargetSeries.SeriesIndex == m_nSeries)
						{
							pLRS = pSeries;
							break;
						}
					}

					// The toggle removes the regression series that targets this series, or
					// removes this series if it is itself a linear regression, and otherwise adds
					// a new one.
					if (pLRS != null)
						m_pChart.Data.RemoveSeries(pLRS.Series);
					else if (m_pChart.Series[m_nSeries].IsCalculated && m_pChart.Series[m_nSeries].Study.SeriesStudyType == SeriesStudyType.LinearRegression)
						m_pChart.Data.RemoveSeries(m_nSeries);
					else
					{
						// Raising the series count appends one series, so the new one sits at the
						// last index. Example: with 3 series the count becomes 4 and the
						// regression is Series[3].
						m_pChart.Data.Series++;
						pLRS = m_pChart.Series[m_pChart.Data.Series - 1];
						pLRS.Study.SeriesStudyType = SeriesStudyType.LinearRegression;
						pLRS.Study.TargetSeries.SeriesIndex = m_nSeries;

						// set the pane
						SeriesAttributes	pAtts = m_pChart.Series[m_nSeries];
						pLRS.Pane = pAtts.Pane;

						// set the text
						pLRS.Text = string.Format(((IStringAmbient)m_pAmbient).GetStringFromTable("LinearRegressionSeries"), ((ILegendItem)pAtts).LegendText);
					}

					// Bounds are recalculated after any add or remove, since the set of plotted
					// series has changed.
					m_pChart.RecalculateBounds();
					return;

                case CommandId.MoveSeriesToNewPane:
                    // Null is passed as the target pane, and UpdateSizeNow is called right after
                    // so the layout is redone.
                    m_pChart.Series[m_nSeries].MoveToPane((Pane)null);
                    m_pChart.UpdateSizeNow();
                    return;

                case CommandId.MoveSeriesToNewAxis:
                    m_pChart.Series[m_nSeries].MoveToAxisY((AxisY)null);
                    m_pChart.UpdateSizeNow();
                    return;

				case CommandId.BringSeriesToFront:
					m_pChart.Series[m_nSeries].BringToFront();
					return;

				case CommandId.SendSeriesToBack:
					m_pChart.Series[m_nSeries].SendToBack();
					return;

				case CommandId.StackSeriesToggle:
					// When a series becomes stacked while the chart-wide mode is No, the chart
					// switches to Normal stacking; any other chart-wide mode is left as it is.
					m_pChart.Series[m_nSeries].Stacked = !m_pChart.Series[m_nSeries].Stacked;
					if (m_pChart.Series[m_nSeries].Stacked && m_pChart.AllSeries.Stacked == Stacked.No)
						m_pChart.AllSeries.Stacked = Stacked.Normal;
					return;

				case CommandId.PointLabels:
					// The flip goes through GetAttribute and SetAttribute, so the new value lands
					// in the layer where the current value was found.
					SetAttribute(AttributeCode.PointLabels_Visible, !(bool)GetAttribute(AttributeCode.PointLabels_Visible));
					return;

				case CommandId.TextColor:
				{
					Color pTextColor = (Color)GetAttribute(AttributeCode.PointLabels_TextColor);
					// Keeps the current alpha and takes the RGB from palette entry e.nID2.
					// Example: a current alpha of 128 and an opaque palette red give red at alpha
					// 128.
					SetAttribute(AttributeCode.PointLabels_TextColor, Color.FromArgb(((Color)pTextColor).A, m_pAmbient.GetPaletteColor(e.nID2)));
					return;
				}

				case CommandId.Color:
				{
					Color pColor = (Color)GetAttribute(AttributeCode.Color);
					SetAttribute(AttributeCode.Color, Color.FromArgb(((Color)pColor).A, m_pAmbient.GetPaletteColor(e.nID2)));
					return;
				}

				case CommandId.DrillDown:
					// The menu stays open after the drill down, and bounds are recalculated for
					// the new data.
					m_pChart.PerformDrillDown(Series, Point);
						m_pChart.RecalculateBounds();
						bCloseParent = false;
					return;
			
				default:
					e.bContinue = true;
					break;
			}
        }
		#endregion

		#endregion

		#region IHotSpot Members

        public virtual string ID
        {
            get
            {
                // Formatted with the invariant culture so the ID does not vary by locale. Example:
                // series 2, point 5 gives "P,2,5".
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", 'P', m_nSeries, m_nPoint);
            }
        }

        string IHotSpot.Title
        {
            get 
            {
                // There is no title unless both the series and the point are concrete.
                if (m_nSeries < 0) return null;
                if (m_nPoint < 0) return null;
                SeriesAttributes s = m_pChart.GetSeries(m_nSeries);
                return m_pChart.GetHotSpotTitle(s, m_hittype);
            }
        }

        ILink IHotSpot.Link
        {
            get 
            {
				// The conditional call yields null when there is no Link attribute. While
				// selection is enabled, a link with an empty URL is cloned and given a no-op
				// script URL, so the shared attribute object is left unchanged.
				Link link = ((Link)GetAttribute(AttributeCode.Link))?.Bind(this, m_pChart);
                if (link == null || !m_pChart.Selection.Enabled || !String.IsNullOrEmpty(link.Url))
                    return link;
                link = (Link)link.Clone();
                link.Url = "javascript:void(0);"; // disable the link
                return link;
            }
        }

        #endregion

        #region IVisualHitTestElement Members

        Color IVisualHitTestElement.ForeColor
        {
            get
            {
                // Empty colors here mean this element supplies no colors of its own.
                return Color.Empty;
            }
        }

        Color IVisualHitTestElement.BackColor
        {
            get
            {
                return Color.Empty;
            }
        }

        Font IVisualHitTestElement.Font
        {
            get
            {
                return (Font)GetAttribute(AttributeCode.PointLabels_Font);
            }
        }

        #endregion

		/// <summary>
		/// Drag state set by PrepareMarkerForDragging and read by MouseTrack and MouseTracking;
		/// EndMouseTrack empties the rectangle, so MouseTrack returns false until it is prepared
		/// again.
		/// </summary>
		Rectangle rMarker;
		GalleryProp	galleryProp;
		int 	markerSize;
        public void PrepareMarkerForDragging(Rectangle rMarker, GalleryProp galleryProp, int markerSize)
		{
			this.rMarker = rMarker;
			this.galleryProp = galleryProp;
			this.markerSize = markerSize;
		}
		#region ITrackableHitTestElement Members

        /// <summary>
        /// Dragging is allowed only when the raw and displayed data are the same object, the chart
        /// allows dragging, the gallery has axes, and the cursor is inside the prepared marker
        /// rectangle.
        /// </summary>
        bool ITrackableHitTestElement.MouseTrack(int x, int y)
        {
            ScaleInfoBase pScaleInfo = m_pAmbient.ScaleInfo;
            if (pScaleInfo.m_dataRaw != pScaleInfo.m_data)
                return false;

            if (!m_pChart.CanChange(AllowChanges.AllowDrag))
                return false;

            if ((galleryProp & GalleryProp.Axis) == 0)
                return false;

            return rMarker.Contains(x, y);
        }

        /// <summary>
        /// Begins moving the point.
        /// </summary>
        UITrackDirection ITrackableHitTestElement.BeginMouseTrack(int x, int y)
        {
            ScaleInfoBase si = m_pAmbient.ScaleInfo;
            // On horizontal charts the coordinates are swapped so x goes to the X axis conversion
            // and y to the Y axis conversion, as in a vertical chart.
            if (si.m_horizontalChart)
            {
                RangeAdjuster.Swap(ref x, ref y);
            }

            AxisX axisX;
            AxisY axisY;
            m_pAmbient.GetSeriesAxes(m_nSeries, out axisX, out axisY);
            double xValue = axisX.PixelToValue(si, x);
            double yValue = axisY.PixelToValue(si, y);
            // The offset between the grab position and the stored value keeps the point from
            // jumping to the cursor. Example: a grab at 105 on a value of 100 stores 5, so the
            // cursor at 120 later writes 115. The X offset is stored only when X data is used.
            m_dblYOffset = yValue - si.m_data.Y[m_nSeries, m_nPoint];
            if (si.m_useXData)
                m_dblXOffset = xValue - si.m_data.X[m_nSeries, m_nPoint];

			// The label auto-arrange state saved here is restored in EndMouseTrack, so the two
			// calls must stay paired.
			m_pChart.AllSeries.PointLabelOrganizer.SaveAutoArrangeState();

            // With X data the point moves on both axes; otherwise it moves only along the value
            // axis, which is horizontal on horizontal charts.
            if (si.m_useXData)
            {
                return UITrackDirection.Both;
            }
            else if (si.m_horizontalChart)
            {
                return UITrackDirection.Horizontal;
            }
            else
            {
				return UITrackDirection.Vertical;
            }
        }

        double m_dblXOffset, m_dblYOffset;
        void ITrackableHitTestElement.MouseTracking(int x, int y)
        {
            ScaleInfoBase si = m_pAmbient.ScaleInfo;
            AxisX axisX;
            AxisY axisY;

            if (si.m_horizontalChart)
            {
                RangeAdjuster.Swap(ref x, ref y);
            }

            m_pAmbient.GetSeriesAxes(m_nSeries, out axisX, out axisY);
            double xValue = axisX.PixelToValue(si, x) - m_dblXOffset;
            double yValue = axisY.PixelToValue(si, y) - m_dblYOffset;

            // The new value, formatted with the ambient culture, is offered to OnDataChangedByUser
            // first; a handler that sets Handled blocks the write, and the stored value is kept.
            PointLabelEventArgs e = new PointLabelEventArgs(yValue.ToString(((IStringAmbient)m_pAmbient).Culture), m_nSeries, m_nPoint, axisY);
            m_pChart.OnDataChangedByUser(e);

            bool bChanged = false;
            // Data writes are bracketed by SuspendUpdate and ResumeUpdate, which must stay
            // balanced.
            si.m_data.SuspendUpdate();
            if (e.Handled)
            {
                yValue = si.m_data.Y[m_nSeries, m_nPoint];
            }
            else
            {
                si.m_data.Y[m_nSeries, m_nPoint] = yValue;
                bChanged = true;
            }

            if (si.m_useXData)
            {
                PointLabelEventArgs e1 = new PointLabelEventArgs(xValue.ToString(((IStringAmbient)m_pAmbient).Culture), m_nSeries, m_nPoint, axisX);
                m_pChart.OnDataChangedByUser(e1);
                if (e1.Handled)
                {
                    xValue = si.m_data.X[m_nSeries, m_nPoint];
                }
                else
                {
                    si.m_data.X[m_nSeries, m_nPoint] = xValue;
                    bChanged = true;
                }
            }

            si.m_data.ResumeUpdate();

            // When every change was blocked, no tooltip or repaint happens.
            if (!bChanged)
                return;

            if (si.IsStyle(ChartStyles.ToolTips))
            {
                string sValue;
                if (si.m_useXData)
                {
                    // The tooltip shows "x,y" formatted by each axis' value format when X data is
                    // used, and only y otherwise.
                    sValue = string.Format(((IStringAmbient)m_pAmbient).Culture, "{0},{1}", axisX.GetValueFormat().FormatNumber(xValue), axisY.GetValueFormat().FormatNumber(yValue));
                }
                else
                {
                    sValue = axisY.GetValueFormat().FormatNumber(yValue);
                }
                m_pChart.ChartArea.ShowTip(sValue);
            }
            
            // X data changes invalidate the whole chart and the data grid. Otherwise only the
            // point is invalidated: connected galleries are flagged unless the point is at the
            // scroll position, and the marker size is passed only for marker galleries.
            if (si.m_useXData)
                RepaintOffline(RepaintFlags.Invalidate | RepaintFlags.DataGrid);
            else
				((IDataAmbient)m_pAmbient).InvalidatePoint(m_nPoint, galleryProp, 
					((galleryProp & GalleryProp.Connected) != 0) && m_nPoint != si.m_scrollPosition, 
					false,	//don't erase bg
					(galleryProp & GalleryProp.Marker) != 0 ? markerSize : 0);
        }

        void ITrackableHitTestElement.EndMouseTrack(int x, int y)
        {
            ScaleInfoBase si = m_pAmbient.ScaleInfo;
			// Clearing the marker rectangle stops further drags until PrepareMarkerForDragging
			// runs again.
			rMarker = Rectangle.Empty;
            if (si.IsStyle(ChartStyles.ToolTips))
				m_pChart.ChartArea.HideTip();
			m_pChart.AllSeries.PointLabelOrganizer.RestoreAutoArrangeState();
        }

        #endregion

        #region IHighlightObject Members

        /// <summary>
        /// Point attributes, unless ignored, decide the highlight first. A resolver on args,
        /// whether set here or before, ends the method with true.
        /// </summary>
        public virtual bool IsHighlight(Chart chart, object contextData, HighlightEventArgs args)
        {
            SeriesPointIndex index = (SeriesPointIndex)contextData;
            int series = index.series;
            int point = index.point;

            if (m_pChart.ShouldSerializePoint() && !m_pChart.Highlight.IgnorePointAttributes)
            {
                PointAttributes pointAttributes = m_pChart.Points.FindPointAttributes(series, point);
                if (pointAttributes != null)
                    args.Resolver = new PointAttributesResolver(m_pChart, pointAttributes);
            }

            if (args.Resolver != null)
                return true;

			Pane pane = null;
			ScaleInfoBase si = m_pAmbient.ScaleInfo;
            // One-series galleries, too few series, or an all-series element highlight at once
            // with series -1, so matching is by point only.
            if ((si.m_dwTypeProp & GalleryProp.OneSeries) != 0 || si.m_seriesCount <= m_pChart.AllSeries.GetRequiredSeries() || series < 0)
            {
                args.Mode = HighlightModes.Immediate;
                series = -1;
            }
            else
            {
                bool bOneSeriesInPane = false;
                if (si.m_paneInfo != null)
                {
                    SeriesAttributes series2 = m_pChart.Series[series];
                    pane = series2.Pane;
                    int paneIndex = pane.Index;
                    if ((series2.GalleryType.GetProperties((int)series2.Gallery) & GalleryProp.Axis) == 0)
                        paneIndex = 0;
                    PaneInfo paneInfo = si.m_paneInfo[paneIndex];
                    bOneSeriesInPane = paneInfo.seriesCount == 1;
                }

                // When the series is alone in its pane or each bar is colored separately, the
                // highlight matches by point; otherwise it matches the whole series (point -1).
                // The original point index is still passed last.
                if (bOneSeriesInPane || si.IsFlag(AttributesFlags.EachBar))
                    series = -1;
                else
                    point = -1;
            }

            args.Resolver = new SeriesPointResolver(m_pChart, series, point, pane,
                m_hittype == HitType.Between, m_bConnectedMarkers, index.point);

            return true;
        }

        #endregion

		public int Series
		{
			get
			{
				return m_nSeries;
			}
			protected set
			{
				m_nSeries = value;
			}
		}

		public int Point
		{
			get
			{
				return m_nPoint;
			}
			protected set
			{
				m_nPoint = value;
			}
		}

		/// <summary>
		/// Combines the same two fields that Equals compares. Example: series 2, point 5 gives
		/// 131075.
		/// </summary>
		public override int GetHashCode()
		{
			return m_nSeries * 65535 + m_nPoint;
		}

		public override bool Equals(object obj)
		{
			PointAttributesUIObject obj2 = obj as PointAttributesUIObject;
			if (obj2 == null)
				return false;
			return m_nPoint == obj2.m_nPoint && m_nSeries == obj2.m_nSeries;
		}

		#region ToString
		public override string ToString()
		{
			// Invariant formatting, e.g. "Series = 2, Point = 5".
			return string.Format(CultureInfo.InvariantCulture, "Series = {0}, Point = {1}", m_nSeries, m_nPoint);
		}
		#endregion
	}
}
