/*
 * Defines two clickable chart elements: a legend entry tied to one series index, and a dockable
 * bar paired with the command context of the item inside it. Both act as hot spots with an ID,
 * link and title, and both answer command menu requests and command events. The bar element also
 * decides highlighting. It picks a resolver on the highlight event args from the hovered object
 * and from the chart's per-point attributes and scale info.
 */
namespace DravoTec.WinForms
{
	using System;

	using Internal;
	using SysaVo.WinForms;
	using SysaVo.WinForms.Internal;

	/// <summary>
	/// Stands for one series entry; taking its command selects that series in the chart's legend
	/// box.
	/// </summary>
	internal sealed class LegendItemHitElement : IHitTestElement, IHotSpot, ICommandContext
	{
		Chart	m_chart;
		int		m_nSeries;

		public LegendItemHitElement(Chart A_0, int A_1)
		{
			m_chart = A_0;
			m_nSeries = A_1;
		}

		/// <summary>
		/// Offers no menu: empty text and -1.
		/// </summary>
		int ICommandContext.GetCommandMenu(out string A_0)
		{
			A_0 = string.Empty;
			return (-1);
		}

		void ICommandContext.OnCommandEvent(object A_0, CommandsEventArgs A_1, ref bool A_2)
		{
			// Only the Take notification is handled; it selects the stored series and marks the
			// event handled.
			if (A_1.nNotify == CommandEventNotify.Take)
			{
				m_chart.LegendBox.SelectItem(m_nSeries);
				A_2 = true;
			}
		}

		string IHotSpot.ID
		{
			// The invariant culture keeps the ID the same in every locale; series 3 gives "R,3".
			get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1}", 'R', m_nSeries); }
		}

		ILink IHotSpot.Link
		{
			get
			{
				Link link = new Link();
				link.Url = "javascript:void(0);";
				return link;
			}
		}

		string IHotSpot.Title
		{
			get { return null; }
		}

		HitType IHitTestElement.HitType
		{
			get { return HitType.LegendBox; }
		}

		object IHitTestElement.Context
		{
			get { return null; }
		}
	}

	/// <summary>
	/// Link and title are set after construction and stay null until then.
	/// </summary>
	internal class DockableBarElement : IHitTestElement, IHotSpot, ICommandContext, Internal.Highlight.IHighlightObject
	{
		private DockableBar		m_dockableBar;
		private ICommandContext	m_object;
		private ILink			m_link;
		private string			m_id;
		
		/// <summary>
		/// Casts the ambient to Chart and wraps the series index as the command context, with point
		/// -1.
		/// </summary>
		public DockableBarElement(IAmbient A_0, DockableBar A_1, int A_2) : this(A_0, A_1, new PointAttributesUIObject((Chart)A_0, A_2, -1, false, false))
		{
		}

		public DockableBarElement(IAmbient A_0, DockableBar A_1, ICommandContext A_2)
		{
			SetBar(A_1);
			SetCommandContext(A_2);
		}

		public DockableBar Bar()
		{
			return m_dockableBar;
		}

		private void SetBar(DockableBar value)
		{
			m_dockableBar = value;
		}

		public ICommandContext GetCommandContext()
		{
			return m_object;
		}

		private void SetCommandContext(ICommandContext value)
		{
			m_object = value;
		}

		public ILink GetLink()
		{
			return m_link;
		}

		public void SetLink(ILink value)
		{
			m_link = value;
		}

		public string GetTitle()
		{
			return m_id;
		}

		public void SetTitle(string value)
		{
			m_id = value;
		}

		string IHotSpot.ID
		{
			// For example, z-order 2 and series 1 give "d,2,1"; a context that is neither a point
			// object nor a hot spot makes the cast throw.
			get { return "d," + Bar().ZOrder + "," + ((GetCommandContext() is PointAttributesUIObject) ? ((PointAttributesUIObject)GetCommandContext()).Series.ToString() : ((IHotSpot)GetCommandContext()).ID); }
		}

		ILink IHotSpot.Link
		{
			get { return GetLink(); }
		}

		string IHotSpot.Title
		{
			get { return GetTitle(); }
		}

		int ICommandContext.GetCommandMenu(out string A_0)
		{
			// The title is the default menu text; legend boxes and data grids replace it with
			// their own result.
			A_0 = GetTitle();
			DockableBar bar = Bar();
			if (bar is LegendBox)
				return ((LegendBox)bar).ResolveCommand(GetCommandContext(), out A_0);
			if ((bar is DataGrid) && (GetCommandContext() is PointAttributesUIObject))
				return ((DataGrid)bar).BuildSeriesMenu(((PointAttributesUIObject)GetCommandContext()).Series, out A_0);
			return 29586;
		}

		void ICommandContext.OnCommandEvent(object A_0, CommandsEventArgs A_1, ref bool A_2)
		{
			((IHotSpot)Bar()).OnCommandEvent(A_0, A_1, ref A_2);
			// The bar sees the event first, and the inner context gets it only if bContinue is
			// still set.
			if (A_1.bContinue)
				((IHotSpot)GetCommandContext()).OnCommandEvent(A_0, A_1, ref A_2);
		}

		object IHitTestElement.Context
		{
			get
			{
				// Point contexts are reported as a series and point index pair, which IsHighlight
				// reads.
				if (GetCommandContext() is PointAttributesUIObject)
				{
					PointAttributesUIObject attrs = (PointAttributesUIObject) this.GetCommandContext();
					return new DravoTec.WinForms.Internal.SeriesPointIndex(attrs.Series, attrs.Point);
				}
				return GetCommandContext();
			}
		}

		HitType IHitTestElement.HitType
		{
			get { return HitType.Other; }
		}

		bool Internal.Highlight.IHighlightObject.IsHighlight(Chart A_0, object A_1, Internal.Highlight.HighlightEventArgs A_2)
		{
			SeriesAttributes SA = null;
			int lSeries = -1, lPoint = -1, iPane = 0;
			PointAttributes PA = null;
			Pane pane = null;
			Internal.ScaleInfoBase SI = null;

			// Returns false when nothing is hovered or when the owning bar has highlighting turned
			// off; other objects delegate or default to true.
			if (A_1 == null)
				return false;

			LegendBox lb = this.Bar() as LegendBox;
			if ((lb != null) && !lb.Highlight.Enabled)
				return false;

			DataGrid dg = this.Bar() as DataGrid;
			if ((dg != null) && !dg.Highlight.Enabled)
				return false;

			if (!(A_1 is Internal.SeriesPointIndex))
			{
				if (A_1 is Internal.Highlight.IHighlightObject)
					return ((Internal.Highlight.IHighlightObject)A_1).IsHighlight(A_0, A_1, A_2);
				return true;
			}

			Internal.SeriesPointIndex si = (Internal.SeriesPointIndex)A_1;
			lSeries = si.series;
			lPoint = si.point;

			// When point attributes exist for that series and point, they decide the highlight and
			// the scale checks are skipped.
			if (A_0.ShouldSerializePoint() && !A_0.Highlight.IgnorePointAttributes)
			{
				PA = A_0.Points[lSeries, lPoint];
				if (PA != null)
					A_2.Resolver = new Internal.Highlight.PointAttributesResolver(A_0, PA);
			}

			if (A_2.Resolver != null)
				return true;

			pane = null;
			SI = ((Internal.IAmbient)A_0).ScaleInfo;
			// One-series galleries, a scale series count no greater than the chart's series count,
			// or a negative series index give an immediate highlight with the series index
			// dropped.
			if (((SI.m_dwTypeProp & Internal.GalleryProp.OneSeries) != 0) || (SI.m_seriesCount <= A_0.AllSeries.Count) || (lSeries < 0))
			{
				A_2.Mode = Internal.Highlight.HighlightModes.Immediate;
				lSeries = -1;
			}
			else if (SI.m_paneInfo == null)
			{
				// Without pane info, EachBar drops the series and keeps the point; otherwise the
				// point is dropped.
				if (SI.IsFlag(Internal.AttributesFlags.EachBar))
					lSeries = -1;
				else
					lPoint = -1;
			}
			else
			{
				SA = A_0.Series[lSeries];
				pane = SA.Pane;
				iPane = pane.Index;
				// Galleries without the Axis property are looked up in pane 0.
				if ((SA.GalleryType.GetProperties((int)SA.Gallery) & Internal.GalleryProp.Axis) == 0)
					iPane = 0;

				// A pane with just one series drops the series index.
				if (SI.m_paneInfo[iPane].seriesCount == 1)
					lSeries = -1;
				else if (SI.IsFlag(Internal.AttributesFlags.EachBar))
					lSeries = -1;
				else
					lPoint = -1;
			}

			A_2.Resolver = new Internal.Highlight.SeriesPointResolver(A_0, lSeries, lPoint, pane, false, false);
			return true;
		}
	}
}
