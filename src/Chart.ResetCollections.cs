/*
 * Partial Chart members that reset chart state, change frame adornments and apply a rubber-band
 * zoom. ResetCollections is the centre: each ChartDefaults bit in its options mask picks one area,
 * and the Disposing bit of internalFlags decides whether that area is freed for good or rebuilt
 * with defaults. Frame layout is held off by raising frame.IgnoreLayout before the reset and
 * lowering it after. ApplyUserZoom raises OnUserZooming so a handler can cancel, then maps pixels
 * to axis values inside BeginUpdate/EndUpdate and raises OnUserZoom.
 */
namespace DravoTec.WinForms {
  using System;

  using DravoTec.WinForms.Internal;
  using DravoTec.WinForms.Adornments;
  using DravoTec.WinForms.Adornments.Internal;

  public partial class Chart {
    internal ChartFlags InternalFlag {
      get { return internalFlags; }
      set { internalFlags = value; }
    }

    /// <summary>
    /// Maps onto the single IgnoreBackground bit: true ORs it in, false masks it out, and other
    /// flags are left as they were.
    /// </summary>
    internal bool IgnoreBackground {
      get { return (internalFlags & ChartFlags.IgnoreBackground) != 0; }
      set {
        if (value)
          internalFlags |= ChartFlags.IgnoreBackground;
        else
          internalFlags &= ~ChartFlags.IgnoreBackground;
      }
    }

    internal void SetFrameBackground(IAdornment adornmentValue) {
      frame.Background = adornmentValue;
      Repaint(RepaintFlags.Invalidate | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll);
    }

    #region private members/methods
    private void ResetCollections(ChartDefaults options) {
      // Read once up front, because several later branches free objects when this is true and
      // restore defaults when it is false.
      bool disposing = (internalFlags & ChartFlags.Disposing) != 0;

      // IgnoreLayout is a counter, so this works inside an outer suspension; it is paired with the
      // decrement at the end of the method.
      if (frame != null)
        frame.IgnoreLayout += 1;

      if ((options & ChartDefaults.Data) != 0) {
        // Both fields end up referring to the same new DataValues instance.
        chartData = dataValues = new DataValues(this);
      }

      if ((options & ChartDefaults.Attributes) != 0) {
        if (SeriesAttributes != null) {
          ((IDisposable)SeriesAttributes).Dispose();
          SeriesAttributes.Clear();
          SeriesAttributes = null;
        }

        // Resetting series attributes always resets point attributes too, so options = Attributes
        // alone also clears PointAttributes below.
        options |= ChartDefaults.PointAttributes;

        if (globalAttributes != null)
          globalAttributes.MultiMask = 0;
      }

      if ((options & ChartDefaults.PointAttributes) != 0) {
        if (PointAttributes != null) {
          ((IDisposable)PointAttributes).Dispose();
          PointAttributes.Clear();
          PointAttributes = null;
        }
      }

      if ((options & ChartDefaults.ConditionalAttributes) != 0) {
        if (ConditionalAttributesCollection != null) {
          ((IDisposable)ConditionalAttributesCollection).Dispose();
          ConditionalAttributesCollection.Clear();
          ConditionalAttributesCollection = null;
        }
      }

      if ((options & ChartDefaults.Panes) != 0) {
        ((IDisposable)PaneCollection).Dispose();
        ((IDisposable)AxisXCollection).Dispose();
        PaneCollection.Clear();
        AxisXCollection.Clear();
      }

      // One pass over all axes serves both flags, and each flag is checked again for every axis.
      if ((options & (ChartDefaults.AxisSections | ChartDefaults.AxisHitTesters)) != 0) {
        foreach (Axis axis in GetAllAxes(true)) {
          if ((options & ChartDefaults.AxisSections) != 0)
            axis.DisposeSections();

          if ((options & ChartDefaults.AxisHitTesters) != 0)
            axis.DisposeHitTester();
        }
      }

      if ((options & ChartDefaults.Titles) != 0) {
        if (TitleCollection != null) {
          ((IDisposable)TitleCollection).Dispose();
          TitleCollection.Clear();
          TitleCollection = null;
        }
      }

      if ((options & ChartDefaults.Labels) != 0) {
        // If Attributes was also set, SeriesAttributes is already null here and its caches are not
        // cleared.
        if (SeriesAttributes != null)
          SeriesAttributes.ClearCaches();

        foreach (Axis axis in GetAllAxes(true))
          axis.ClearLabelCaches();
      }

      if ((options & ChartDefaults.Components) != 0) {
        primaryToolBar = null;
        bottomToolBar = null;
        dataEditor = null;
        legendBox = null;

        // Only disposed while the chart itself is disposing; otherwise the reference is kept while
        // the other components are nulled.
        if (personalizeAttributes != null && disposing)
          personalizeAttributes.Dispose();

        analysisHandler = null;
        ClearFrameBars(disposing);
      }

      if ((options & ChartDefaults.Appearance) != 0) {
        if (disposing) {
          AlphaColors.DisposeObject(Background);
          Background = null;
          AlphaColors.DisposeObject(Border);
          Border = null;
          AlphaColors.DisposeObject(adornment);
          adornment = null;
        } else {
          ResetBorder();
          ResetBackground();
        }
      }

      if (extensions != null && (options & ChartDefaults.Extensions) != 0) {
        if (disposing) {
          // The extensions are copied into an array before Release(false) so that each one can
          // still be disposed afterwards.
          Object[] es = new Object[extensions.Count];
          extensions.CopyTo(es, 0);
          extensions.Release(false);
          foreach (Object o in es) {
            IDisposable id = o as IDisposable;
            if (id != null) id.Dispose();
          }
        } else
          extensions.Release(true);

        extensions = null;
      }

      if ((options & ChartDefaults.Commands) != 0) {
        if (commands != null) { commands.Dispose(); commands = null; }

        // Commands are rebuilt only when the chart is not disposing.
        if (!disposing)
          ConfigureCommands(false, false, false);
      }

      if ((options & ChartDefaults.DataSource) != 0) {
        // If Panes was also set, AxisXCollection was cleared earlier, so there are no bindings
        // left to clear.
        foreach (AxisX axisX in AxisXCollection) {
          axisX.Bindings.Clear();
        }

        AlphaColors.DisposeObject(dataSourceOptions);
        dataSourceOptions = null;
      }

      if (frame != null)
        frame.IgnoreLayout -= 1;
    }

    internal void SetFrameBorder(IAdornment border) {
      frame.Border = border;

      RefreshFrameLayout();

      // Each bar gets Option3 added to its State after the frame layout has been refreshed.
      foreach (IDockableBar bar in frame.Bars) {
        ((DockableBar)bar).State |= ScaleOptions.Option3;
      }

      Repaint(RepaintFlags.Invalidate | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll);
    }

    internal void ApplyUserZoom(int x1, int y1, int x2, int y2) {
      UserZoomingEventArgs T_ev = new UserZoomingEventArgs(x1, y1, x2, y2);
      OnUserZooming(T_ev);

      // A handler that sets Handled cancels the zoom: no axis changes, and OnUserZoom is not
      // raised.
      if (T_ev.Handled) return;

      AlphaColors.Swap(ref x1, ref x2);

      // For horizontal charts the x and y pixels are exchanged, so each axis gets coordinates
      // along its own direction.
      if (chartScale.m_horizontalChart) {
        AlphaColors.Swap(ref x1, ref y1);
        AlphaColors.Swap(ref x2, ref y2);
      }

      // All axis zooms are batched into one update, closed with RepaintFlags.None.
      BeginUpdate();
      foreach (Pane pane in PaneCollection) {
        foreach (AxisY axis in pane.Axes) {
          // Y axes take y2 as the first bound and y1 as the second, while X axes below take x1 and
          // then x2.
          double t = axis.PixelToValue(chartScale, y2);
          double tt = axis.PixelToValue(chartScale, y1);
          axis.Zoom(t, tt);
        }
      }

      foreach (AxisX axis in AxisXCollection) {
        double t = axis.PixelToValue(chartScale, x1);
        double tt = axis.PixelToValue(chartScale, x2);
        axis.Zoom(t, tt);
      }

      EndUpdate(RepaintFlags.None);
      OnUserZoom(EventArgs.Empty);
    }
    #endregion

    private IAdornment CreateEmptyAdornment() {
      // An empty adornment is represented by null, not by an object.
      return null;
    }

    private IAdornment CreateVectorBorder() {
      return new VectorBorder(VectorBorderType.Class1);
    }
  }
}
