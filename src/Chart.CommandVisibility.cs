/*
 * Decides whether each data-analysis command of the chart is shown. It reads the chart's
 * drill-down mode, its current analysis view and the data source settings. The drill commands look
 * at the current view. The filter, sort, grouping and pivoting commands first require the
 * transformer UI to be enabled, then scan the data fields for one that is visible and allows the
 * operation. Several getters fill an empty field list from the schema, so reading them can change
 * state.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
    public partial class Chart : System.Windows.Forms.Control, IPropertyManagerContainer, IFrameClient, IAdornmentHost, IContainerX, IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IStringAmbient, ILinkHost, IPaintDCHost, IPersistable, IItemSelectionProvider, IToolTipSelectionProvider, IListSource, IDataFieldContainer, IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent {
        // Properties
        internal PointAttributesCollection PointAttributes { get { return this.pointAttributesStore; } private set { this.pointAttributesStore = value; } }
        internal TitleCollection TitleCollection { get { return this.titleStore; } private set { this.titleStore = value; } }
        internal PaneCollection PaneCollection { get { return this.paneStore; } private set { this.paneStore = value; } }
        Dictionary<string, string> StringTable { get { return this.stringTableStore; } set { this.stringTableStore = value; } }
        internal ConditionalAttributesCollection ConditionalAttributesCollection { get { return this.conditionalAttributesStore; } private set { this.conditionalAttributesStore = value; } }

        /// <summary>
        /// Shown only for in-place drill-down. An active grouping in the transformer is enough on
        /// its own; otherwise the current view must offer a drill-down view.
        /// </summary>
        internal bool DrillDownCommandVisible { get {
            if (this.DrillDownType != DravoTec.WinForms.DrillDownType.InPlace) {
                return false;
            }
            if (this.DataSourceSettings.DataAnalysisTransformer != null && this.DataSourceSettings.DataAnalysisTransformer.Grouping.Count > 0) {
                return true;
            }
            if (this.DataAnalysisViews.Current == null) {
                return false;
            }
            return this.DataAnalysisViews.Current.DrillDownView != null;
        }}

        /// <summary>
        /// True only when a current view exists and it has a parent view.
        /// </summary>
        internal bool DrillUpCommandVisible { get {
            if (this.DataAnalysisViews.Current == null) {
                return false;
            }
            return this.DataAnalysisViews.Current.Parent != null;
        }}

        internal bool ItemFilterCommandVisible { get {
            if (!this.DataSourceSettings.ShowDataAnalysisTransformerUI) {
                return false;
            }
            // An empty field list is filled from the schema before the scan, so the first read of
            // this property can populate DataFields as a side effect.
            if (this.DataSourceSettings.DataFields.Count == 0) {
                this.DataSourceSettings.FillFromSchema();
            }
            foreach (DataField field in this.DataSourceSettings.DataFields) {
                // Count fields are excluded, so a chart whose only visible filterable field is a
                // CountDataField shows no item filter command.
                if (field.Visible && field.CanFilterBy && !(field is CountDataField)) {
                    return true;
                }
            }
            return false;
        }}

        internal bool GroupFilterCommandVisible { get {
            if (!this.DataSourceSettings.ShowDataAnalysisTransformerUI) {
                return false;
            }
            // Group filtering needs at least one grouping field. Unlike the item filter, this
            // getter does not fill an empty field list, so with no fields it returns false.
            if (this.DataSourceSettings.DataAnalysisTransformer.Grouping.Count <= 0) {
                return false;
            }
            foreach (DataField field in this.DataSourceSettings.DataFields) {
                if (field.Visible && field.CanFilterBy) {
                    return true;
                }
            }
            return false;
        }}

        internal bool SortingCommandVisible { get {
            if (!this.DataSourceSettings.ShowDataAnalysisTransformerUI) {
                return false;
            }
            if (this.DataSourceSettings.DataFields.Count == 0) {
                this.DataSourceSettings.FillFromSchema();
            }
            // Sorting needs only one visible field that can be sorted by; grouping and pivoting
            // state are not consulted.
            foreach (DataField field in this.DataSourceSettings.DataFields) {
                if (field.Visible && field.CanSortBy) {
                    return true;
                }
            }
            return false;
        }}

        internal bool GroupingCommandVisible { get {
            if (!this.DataSourceSettings.ShowDataAnalysisTransformerUI) {
                return false;
            }
            if (this.DataSourceSettings.DataFields.Count == 0) {
                this.DataSourceSettings.FillFromSchema();
            }
            DataFieldCollection pivoting = this.DataSourceSettings.DataAnalysisTransformer.Pivoting;
            foreach (DataField field in this.DataSourceSettings.DataFields) {
                // Fields already used for pivoting are skipped, so if every visible groupable
                // field is pivoted the command is hidden.
                if (field.Visible && field.CanGroupBy && !pivoting.Contains(field)) {
                    return true;
                }
            }
            return false;
        }}

        internal bool PivotingCommandVisible { get {
            if (!this.DataSourceSettings.ShowDataAnalysisTransformerUI) {
                return false;
            }
            if (this.DataSourceSettings.DataAnalysisTransformer.Grouping.Count <= 0) {
                return false;
            }
            DataFieldCollection grouping = this.DataSourceSettings.DataAnalysisTransformer.Grouping;
            foreach (DataField field in this.DataSourceSettings.DataFields) {
                // A pivot candidate must be visible and groupable, not bound to an existing
                // series, and not already a grouping field.
                if (field.Visible && field.CanGroupBy && this.FindSeriesByBinding(field.ID) == null && !grouping.Contains(field)) {
                    return true;
                }
            }
            return false;
        }}
    }
}
