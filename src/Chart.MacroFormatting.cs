/*
 * Turns chart data into text for labels and messages. FormatLabel resolves one label macro for a
 * series and point, reading legends, values, totals or per-point text from the chart's data and
 * attributes, and formats numbers with the axis value formats. GetFieldValue reads a named field
 * from a bound data item. The static helpers read a string from a named resource set for the
 * current UI culture, and FormatResource fills that string as a composite format. LookupString
 * checks the chart's own string table before falling back to the chart's resource set, which it
 * loads on first use.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Drawing.Design;
using System.Data;
using System.Windows.Forms;
using System.Security.Policy;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Serialization;
using DravoTec.WinForms.Annotations;
using DravoTec.WinForms.Analysis;
using DravoTec.WinForms.DataProcessing;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.SampleData;
using DravoTec.WinForms.Primitives;
using DravoTec.WinForms.Serialization.Documents;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;

namespace DravoTec.WinForms
{
    public partial class Chart : Control, SysaVo.WinForms.Internal.IPropertyManagerContainer, DravoTec.WinForms.Internal.IFrameClient, DravoTec.WinForms.Adornments.Internal.IAdornmentHost, DravoTec.WinForms.Internal.IContainerX, DravoTec.WinForms.Internal.IDualData, DravoTec.WinForms.Internal.IDataAmbient, DravoTec.WinForms.Internal.IAmbient, DravoTec.WinForms.Internal.IFrameAmbient, DravoTec.WinForms.Internal.IDisplayAmbient, SysaVo.WinForms.Internal.IStringAmbient, SysaVo.WinForms.Internal.ILinkHost, SysaVo.WinForms.Internal.IPaintDCHost, SysaVo.WinForms.Internal.IPersistable, SysaVo.WinForms.Internal.IItemSelectionProvider, SysaVo.WinForms.Internal.IToolTipSelectionProvider, IListSource, SysaVo.WinForms.Data.Internal.IDataFieldContainer, SysaVo.WinForms.Internal.IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
    {
        #region DravoTec.WinForms.Chart.Methods.FormatLabel [DravoTec.WinForms.Chart]

        /// <summary>
        /// Returns the text for one macro, given either as a short letter or as a full name, such
        /// as "v" or "Y". Each offset is added to its base index to get the series and point. Text
        /// macros return straight away and may return null. Numeric macros set value and fall
        /// through to the shared formatting at the end. An unknown macro returns a fixed
        /// placeholder instead of throwing.
        /// </summary>
        private string FormatLabel(int series, int point, string macro, int seriesOffset, int pointOffset)
        {
            int seriesIndex;
            int pointIndex;
            DravoTec.WinForms.Internal.IData data;
            SeriesAttributes seriesAttributes;
            AxisX axisX;
            AxisY axisY;
            System.Globalization.CultureInfo culture;
            ValueFormat xFormat;
            ValueFormat yFormat;
            int decimals;
            string percentFormat;
            ValueFormat format;
            DravoTec.WinForms.Internal.GalleryProp galleryProp;
            bool useIniValues;
            bool hasX;
            double seriesTotal;
            double seriesExtra1;
            double seriesExtra2;
            double pointTotal;
            double pointExtra1;
            double pointExtra2;
            int pointCount;
            double value;
            double percentage;
            DravoTec.WinForms.Internal.ILabelCollection labels;
            PointAttributes pointAttributes;
            string text;
            // The offsets are applied once here, so every case below works on the shifted indices,
            // including SeriesIndex and PointIndex. Series 2 with offset 1 reads and reports
            // series 3.
            seriesIndex = series + seriesOffset;
            pointIndex = point + pointOffset;
            data = chartData;
            seriesAttributes = GetSeries(seriesIndex);
            axisX = seriesAttributes.AxisX;
            axisY = seriesAttributes.AxisY;
            culture = this.Culture;
            xFormat = axisX.GetValueFormat();
            yFormat = axisY.GetValueFormat();
            decimals = yFormat.Decimals;
            // The percent format is the standard numeric format with the Y axis decimal count, so
            // 2 decimals gives "N2". The count is written with the invariant culture so the format
            // string never depends on culture, while the result is formatted with the chart
            // culture.
            percentFormat = "N" + decimals.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The Y axis format is the default; only the X macro switches to the X axis format.
            format = yFormat;
            galleryProp = seriesAttributes.TypeProp;
            // Start values are used only when the data holds them and the series' gallery
            // properties include UseIniValues. Otherwise the YFrom macro leaves value as NaN.
            if (!data.YFrom.HasData)
                useIniValues = false;
            else
                useIniValues = (galleryProp & DravoTec.WinForms.Internal.GalleryProp.UseIniValues) != 0;
            hasX = data.X.HasData;
            // All totals start as NaN, and each total case below computes its total only while it
            // still counts as hidden.
            pointExtra2 = System.Double.NaN;
            pointExtra1 = pointExtra2;
            pointTotal = pointExtra2;
            seriesExtra2 = pointExtra2;
            seriesExtra1 = pointExtra2;
            seriesTotal = pointExtra2;
            pointCount = data.Points;
            // Value stays NaN unless a numeric case sets it.
            value = System.Double.NaN;
            switch (macro)
            {
                case "s":
                case "SeriesText":
                    labels = data.GetSeriesLegend();
                    if (labels == null)
                        return null;
                    // An empty legend or a negative series index gives null instead of an indexed
                    // read.
                    if (labels.Count <= 0 || seriesIndex <= -1)
                        return null;
                    return labels[seriesIndex];

                case "l":
                case "Label":
                    labels = data.GetValuesLegend(false);
                    if (labels == null)
                        return null;
                    if (labels.Count <= 0)
                        return null;
                    // The point index wraps by the point count, so with 5 points, point index 7
                    // reads label 2.
                    return labels[pointIndex % pointCount];

                case "k":
                case "KeyLabel":
                    // Works like Label, but passes true to GetValuesLegend.
                    labels = data.GetValuesLegend(true);
                    if (labels == null)
                        return null;
                    if (labels.Count <= 0)
                        return null;
                    return labels[pointIndex % pointCount];

                case "x":
                case "X":
                    if (hasX)
                    {
                        // The X value is divided by the X axis scale unit to match the axis units.
                        // Without X data the macro leaves value as NaN.
                        value = data.X[seriesIndex, pointIndex % pointCount] / axisX.Scale.ScaleUnit;
                        format = xFormat;
                    }
                    break;

                case "i":
                case "YFrom":
                    if (useIniValues)
                    {
                        value = data.YFrom[seriesIndex, pointIndex % pointCount];
                        // The scale is found from the raw value itself, because the Y axis can
                        // hold more than one scale. Dividing by that scale's unit gives the value
                        // in the units of that scale.
                        value = value / axisY.FindScaleByValue(value).ScaleUnit;
                    }
                    break;

                case "v":
                case "Y":
                    value = data.Y[seriesIndex, pointIndex % pointCount];
                    value = value / axisY.FindScaleByValue(value).ScaleUnit;
                    break;

                case "t":
                case "SeriesTotal":
                    // The extra outputs from GetSeriesTotal are filled in but not used by this
                    // macro.
                    if (DataUnit.IsValueHidden(seriesTotal))
                        seriesTotal = data.GetSeriesTotal(seriesIndex, out seriesExtra1, out seriesExtra2);
                    value = seriesTotal;
                    break;

                case "p":
                case "SeriesPercentage":
                    if (DataUnit.IsValueHidden(seriesTotal))
                        seriesTotal = data.GetSeriesTotal(seriesIndex, out seriesExtra1, out seriesExtra2);
                    // A zero total gives 0 percent instead of a division. The raw Y value is used,
                    // not scaled. For example, Y 25 over a series total of 200 gives 12.5, shown
                    // as "12.50" with two decimals.
                    if (seriesTotal == 0)
                        percentage = 0;
                    else
                        percentage = data.Y[seriesIndex, pointIndex % pointCount] / seriesTotal * 100;
                    // Percentages return here and so skip the axis ValueFormat used for the other
                    // numbers.
                    return percentage.ToString(percentFormat, culture);

                case "T":
                case "PointTotal":
                    if (DataUnit.IsValueHidden(pointTotal))
                        pointTotal = data.GetPointTotal(pointIndex % pointCount, out pointExtra1, out pointExtra2);
                    value = pointTotal;
                    break;

                case "P":
                case "PointPercentage":
                    if (DataUnit.IsValueHidden(pointTotal))
                        pointTotal = data.GetPointTotal(pointIndex % pointCount, out pointExtra1, out pointExtra2);
                    if (pointTotal == 0)
                        percentage = 0;
                    else
                        percentage = data.Y[seriesIndex, pointIndex % pointCount] / pointTotal * 100;
                    return percentage.ToString(percentFormat, culture);

                case "S":
                case "SeriesIndex":
                    // Indices are written with the invariant culture, so they never depend on the
                    // chart culture.
                    return seriesIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                case "N":
                case "PointIndex":
                    return pointIndex.ToString(System.Globalization.CultureInfo.InvariantCulture);

                case "L":
                case "PointText":
                    // With no point attributes collection this macro gives an empty string. When
                    // the collection exists but no text is found, it gives null.
                    if (this.PointAttributes == null)
                        return string.Empty;
                    pointAttributes = this.PointAttributes.FindPointAttributes(seriesIndex, pointIndex);
                    text = null;
                    if (pointAttributes != null)
                        text = pointAttributes.Text;
                    if (text != null)
                        return text;
                    // When the exact series and point have no text, the entry stored under series
                    // -1 for the same point is tried next.
                    pointAttributes = this.PointAttributes.FindPointAttributes(-1, pointIndex);
                    if (pointAttributes != null)
                        text = pointAttributes.Text;
                    return text;

                default:
                    return "<unknown macro>";
            }
            // Numeric macros end here. A value that DataUnit reports as hidden gives an empty
            // string; any other value is rendered by the chosen axis format.
            if (DataUnit.IsValueHidden(value))
                return string.Empty;
            return format.FormatNumber(value);
        }

        #endregion DravoTec.WinForms.Chart.Methods.FormatLabel

        #region DravoTec.WinForms.Chart.Methods.GetFieldValue

        /// <summary>
        /// Returns an empty string when there is no item at index, no field of that name, or a null
        /// field value. Other values use their own ToString, without the chart culture.
        /// </summary>
        private string GetFieldValue(string fieldName, int index)
        {
            object dataItem;
            DataField field;
            object fieldValue;
            string result;

            dataItem = GetDataItem(index);
            if (dataItem == null)
                return string.Empty;
            field = DataSourceSettings.DataFields.Find(fieldName);
            if (((object)field) == null)
                return string.Empty;
            fieldValue = field.GetValue(dataItem);
            if (fieldValue == null)
                result = string.Empty;
            else
                result = fieldValue.ToString();
            return result;
        }

        #endregion DravoTec.WinForms.Chart.Methods.GetFieldValue

        #region DravoTec.WinForms.Chart.Methods.GetStringResource [DravoTec.WinForms.Chart]

        /// <summary>
        /// The set is requested for the current UI culture with both createIfNotExists and
        /// tryParents true, so a culture without its own resources falls back to its parents. The
        /// set is closed right after the single read.
        /// </summary>
        static internal string GetStringResource(string name)
        {
            System.Resources.ResourceManager manager;
            System.Resources.ResourceSet resources;
            string result;
            manager = CreateResourceManager("CfxStrings", null);
            resources = manager.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture, true, true);
            result = resources.GetString(name);
            resources.Close();
            return result;
        }

        #endregion DravoTec.WinForms.Chart.Methods.GetStringResource

        #region DravoTec.WinForms.Chart.Methods.GetVectorTemplate

        /// <summary>
        /// Does the same lookup as GetStringResource, but against the vector template resource set.
        /// </summary>
        static internal string GetVectorTemplate(string name)
        {
            System.Resources.ResourceManager manager;
            System.Resources.ResourceSet resources;
            string result;
            manager = CreateResourceManager("CfxVectorTemplates", null);
            resources = manager.GetResourceSet(System.Threading.Thread.CurrentThread.CurrentUICulture, true, true);
            result = resources.GetString(name);
            resources.Close();
            return result;
        }

        #endregion DravoTec.WinForms.Chart.Methods.GetVectorTemplate

        #region DravoTec.WinForms.Chart.Methods.FormatResource [DravoTec.WinForms.Chart]

        /// <summary>
        /// The resource is picked by the UI culture, but the arguments are formatted with the
        /// current thread culture. For example, a resource "{0} items" with argument 3 gives "3
        /// items".
        /// </summary>
        static internal string FormatResource(string name, params object[] args)
        {
            string format;

            format = GetStringResource(name);
            return string.Format(System.Threading.Thread.CurrentThread.CurrentCulture, format, args);
        }

        #endregion DravoTec.WinForms.Chart.Methods.FormatResource

        #region DravoTec.WinForms.Chart.Methods.LookupString [DravoTec.WinForms.Chart]

        /// <summary>
        /// An entry in StringTable takes priority over the resources. A key whose stored value is
        /// null counts as missing and falls through.
        /// </summary>
        private string LookupString(string name)
        {
            string result;
            if (StringTable != null)
            {
                if (StringTable.TryGetValue(name, out result) && result != null)
                    return result;
            }
            // The resource set is loaded here the first time it is needed and then reused by later
            // calls.
            if (resourceSet == null)
                EnsureResources();
            return resourceSet.GetString(name);
        }

        #endregion DravoTec.WinForms.Chart.Methods.LookupString

        #region DravoTec.WinForms.Chart.Methods.Internal.GetRenderingErrorMessage [DravoTec.WinForms.Chart]

        /// <summary>
        /// Always sets message to null and returns a key of the form "RenderingErrorCode.{0}",
        /// filled with the value from errorCodeProvider.
        /// </summary>
        internal string GetRenderingErrorMessage(out string message)
        {
            message = null;
            return string.Format("RenderingErrorCode.{0}", errorCodeProvider.l());
        }

        #endregion DravoTec.WinForms.Chart.Methods.Internal.GetRenderingErrorMessage
    }
}
