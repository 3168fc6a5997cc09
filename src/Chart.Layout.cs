/*
 * Lays out, paints and configures the chart, and resolves its series, styles and resources.
 * MeasureLayout is the shared path for RecalculateBounds and RecalculateLayout: it first rebuilds
 * the scale, then fits it into the frame's inner rectangle when a size change is pending. The
 * style setters keep chartStyles and the scale's style mask in step. GetSeries and GetSeriesRange
 * fall back from per-series attributes to the global attributes.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Resources;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public partial class Chart
	{
		internal bool IsSerializing => (internalFlags & ChartFlags.Serializing) != 0;

		#region overrides

		private void AddDockableBar (IDockableBar idb)
		{
			this.frame.AddBar (idb, IsDesignMode);

			// A bar added while the DoubleBuffer style is off is told to turn double buffering
			// off, so it matches the chart.
			if (0 == (this.chartStyles & ChartStyles.DoubleBuffer))
			{
				idb.BarEvent(BarEvent.SetDoubleBuffer, false);
			}
		}

		private void ClearFrameBars (bool fUpdate)
		{
			if (null != this.frame)
			{
				this.frame.RemoveAll(fUpdate);
			}
		}

		internal ChartPainter PaintBarSurface (PaintBar dwBar, IGraphicsEx gfx, Rectangle rcPaint)
		{
			GraphicsRegion region = gfx.CreateRegion (rcPaint);
			gfx.Clip = region;

			// The background extension hook runs only when the value-2 bit of dwBar is set, and it
			// runs before the painter draws the content.
			if (0 != ((int) dwBar & 2))
			{
				if (null != this.extensions)
				{
					this.extensions.InvokeExtensions (ExtensionEvents.Chart, IPaintXMethod.PaintBackground, new object[] { gfx, this.chartScale.m_chartAreaBounds,
						this.chartScale.IsPrinting, this.chartScale.m_logicalUnitsX, this.chartScale.m_logicalUnitsY });
				}
			}

			// The painter is kept in a field and also returned. The clip is cleared and the region
			// disposed only after painting ends.
			painter = new ChartPainter (this, gfx, dwBar);
			painter.PaintContent();
			gfx.Clip = null;
			region.Dispose();
			return this.painter;
		}

		private void MeasureLayout (IGraphicsEx gfx, bool fDrawAll, ref Rectangle rcOutline)
		{
			// While IgnoreLayout is positive, no measuring or layout happens and rcOutline stays
			// unchanged.
			if (this.frame.IgnoreLayout > 0)
			{
				return;
			}

			bool fMeasuringGfx = false;

			// A temporary measuring surface is made only when no graphics are passed in. The flag
			// makes sure only that surface is disposed, never the caller's.
			if (null == gfx)
			{
				gfx = GraphicsEx.CreateMeasuringGraphics ();
				fMeasuringGfx = true;
			}

			if (0 != (this.chartScale.m_pendingUpdates & RepaintFlags.RecalcLayout))
			{
				// The scale is rebuilt before UpdateLayout below, so the layout works from a
				// current scale.
				this.InitializeScale (gfx, false);
			}

			if (0 != (this.chartScale.m_pendingUpdates & RepaintFlags.SizeChanged))
			{
				if (rcOutline.IsEmpty)
				{
					// An empty outline is filled from the frame's inner rectangle. If that is also
					// empty, the layout step is skipped.
					rcOutline = this.GetFrameInsideRectangle();
				}

				if (!rcOutline.IsEmpty)
				{
					this.chartScale.UpdateLayout (gfx, fDrawAll, ref rcOutline);
				}
			}

			if (fMeasuringGfx)
			{
				((IDisposable) gfx).Dispose ();
			}
		}

		internal void RecalculateBounds ()
		{
			Rectangle rcOutline = Rectangle.Empty;

			this.MeasureLayout (null, chartScale.IsPrinting, ref rcOutline);
		}

		private void RecalculateLayout (IGraphicsEx gfx, bool fDrawAll)
		{
			Rectangle rcOutline = Rectangle.Empty;

			this.MeasureLayout (gfx, fDrawAll, ref rcOutline);
		}
		#endregion

		#region miscellaneous
		#region Set methods for public properties


		private void ApplyStyles (ChartStyles cs)
		{
			chartStyles = this.propertyManager.Set(cs, 6);
			this.chartScale.m_chartStyleMask = chartStyles;
		}

		private void SetStyle(ChartStyles cs, bool fEnable)
		{
			if (fEnable)
			{
				this.ApplyStyles (cs | chartStyles);
			}
			else
			{
				// This clears only the bits of cs. For example, the styles A|B with cs = B leave
				// A.
				this.ApplyStyles ((ChartStyles)((int) chartStyles & (int)~cs));
			}
		}
		#endregion

		#region methods for property access

		internal bool HasStyle (ChartStyles cs)
		{
			if (0 == (this.chartStyles & cs))
			{
				return false;
			}
			return true;
		}

		internal bool CanChange (AllowChanges ac)
		{
			if (0 == (this.allowChanges & ac))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Retrieves a SeriesAttributes object for a particular Chart series.
		/// </summary>
		/// <param name="iIndex">The index of the series, or -1 for the global attributes.</param>
		/// <returns>SeriesAttributes object for selected series</returns>
		internal SeriesAttributes GetSeries (int iIndex)
		{
			// An index of -1 selects the global attributes. Other indexes try the per-series
			// attributes first, then the global attributes.
			if ((-1 == iIndex))
			{
				return globalAttributes;
			}

			SeriesAttributes series = null;
			if (null != this.SeriesAttributes)
			{
				series = this.SeriesAttributes.FindSeries(iIndex);
			}
			if (null == series)
			{
				series = globalAttributes.GetSeriesAttributes(iIndex);
			}
			return series;
		}

		/// <summary>
		/// Resolves potential grouping of series and returns the start series index and the number of series in the group
		/// </summary>
		/// <param name="iSeriesIndex">Series to resolve</param>
		/// <param name="iStart">Gets the zero-based index of the first series that form the group.</param>
		/// <param name="iEnd">Gets the number of series in the group.</param>
		internal void GetSeriesRange (int iSeriesIndex, out int iStart, out int iEnd)
		{
			SeriesAttributes series;
			int iGroup;
			int iIndex;

			// In gallery mode, or with no multi mask set, groups have the same size and align to
			// multiples of it. For example, index 7 with groups of 3 gives iStart 6.
			if (globalAttributes.IsMultiFlagSet(MultiFlag.Gallery) || !this.IsMultiMaskSet())
			{
				series = globalAttributes;
				if (null != this.SeriesAttributes)
				{
					series = this.SeriesAttributes.FindSeries(iSeriesIndex);
				}

				iEnd = series.GetRequiredSeries();
				if (1 == iEnd)
				{
					iStart = iSeriesIndex;
				}
				else
				{
					iStart = (iSeriesIndex / iEnd) * iEnd;
				}
				return;
			}

			iIndex = 0;
			iEnd = 1;
			iStart = -1;

			// Otherwise the group sizes are summed up to the requested index. For example, groups
			// of 2 and then 3 with index 3 give iStart 2 and iEnd 3. An index past the last series
			// leaves iStart at -1 and iEnd at 1.
			while (iIndex < this.chartScale.m_seriesCount)
			{
				series = Series[iIndex];
				iGroup = series.GetRequiredSeries();

				if (iIndex + iGroup > iSeriesIndex)
				{
					iEnd = iGroup;
					iStart = iIndex;
					return;
				}
				iIndex += iGroup;
			}
		}

		#region Static methods gathered for resource loading

		internal static string GetResourceFullName (string strResource)
		{
			// Resource names are qualified with the namespace of ResourceAnchor, so "CfxStrings"
			// is looked up under that namespace.
			return typeof (ResourceAnchor).Namespace + "." + strResource;
		}

		internal static ResourceManager CreateResourceManager (string strResource, Type userType)
		{
			return new ResourceManager (GetResourceFullName(strResource), typeof(Chart).Assembly, userType);
		}

		internal ResourceSet LoadResourceSet (string strResource, Type userType)
		{
			ResourceManager rm = CreateResourceManager (strResource, userType);
			// Both true arguments let ResourceManager create the set if needed and fall back to
			// parent cultures.
			return rm.GetResourceSet(CultureResource, true, true);
		}

		internal void EnsureResources ()
		{
			// Each set is loaded once and cached in its field for later calls.
			if (null == resourceSet)
			{
				resourceSet = LoadResourceSet ("CfxStrings", null);
			}
			if (null == vectorTemplateResources)
			{
				vectorTemplateResources = LoadResourceSet ("CfxVectorTemplates", null);
			}
		}
		#endregion

		internal bool IsValidLicense => this.errorCodeProvider.aa ();

		internal bool BeginRestore ()
		{
			// No restore operation is started in design mode. Otherwise the chart is marked dirty
			// before the undo operation begins.
			if (this.DesignMode)
			{
				return false;
			}
			if (!this.personalizeAttributes.CanRestore && this.personalizeAttributes.EnableRestore)
			{
				this.personalizeAttributes.SetAsDefault ();
			}
			this.Dirty = true;
			return this.undoRedo.BeginOperation ();
		}

		internal bool UpdateAttribute (AttributeCode ac)
		{
			if (null != this.SeriesAttributes)
			{
				this.SeriesAttributes.RemoveAttribute(ac);
			}
			if (null != this.PointAttributes)
			{
				this.PointAttributes.RemoveAttribute(ac);
			}

			// The global multi-mask bit that matches the attribute code is cleared as well.
			this.globalAttributes.MultiMask &= (~(MultiFlag)(AttributesBase.AttributeCodeToMultiFlag (ac)));

			// This returns true only when there are no point attributes, no series attributes, and
			// no conditional attributes, or an empty collection of them.
			if ((null != this.PointAttributes) || (null != this.SeriesAttributes))
			{
				return false;
			}
			if (null == this.ConditionalAttributesCollection)
			{
				return true;
			}
			return ((Collection<ConditionalAttributes>) this.ConditionalAttributesCollection).Count == 0;
		}

		#endregion
		#endregion
	}
}
