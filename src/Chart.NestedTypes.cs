/*
 * Makes the chart control take over or switch off several inherited Control members and sets up
 * static data and small helper types. Text, BackgroundImage, BackgroundImageLayout and
 * ContextMenuStrip return fixed empty values and throw NotSupportedException when set, and
 * AutoSize always reads true and ignores writes. The static constructor fills the PropertyNames
 * array, the SyncRoot lock object and DefaultSize before any instance is created.
 * MacroExpansionState turns macro tokens into renderable items for one series and point, reading
 * from the owning chart's data fields or its label formatting, while StateCodes and ChartTypeCodes
 * only hold named constants.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using static SysaVo.WinForms.Internal.FormatStringExpander;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
    [Serializable]
    [LocalizedDescription("Chart")]
    [DefaultProperty("AllSeries")]
    [Designer("DravoTec.Designer.WinFormsDesigner,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce")]
    [LicenseProvider(typeof(RuntimeLicenseProvider))]
    [ComplexBindingProperties("DataSource", "DataMember")]
    [ToolboxItem(typeof(ChartToolboxItem))]
    public partial class Chart : Control, IPropertyManagerContainer, IFrameClient, IAdornmentHost, IContainerX, IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IStringAmbient, ILinkHost, IPaintDCHost, SysaVo.WinForms.Internal.IPersistable, IItemSelectionProvider, IToolTipSelectionProvider, IListSource, IDataFieldContainer, IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
    {
        /// <summary>
        /// Obsolete. Use <see cref="P:DravoTec.WinForms.Chart.Titles"/> property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [HiddenAPI]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(false)]
        public override string Text
        {
            get
            {
                // Always empty, so anything that reads Text from the base Control, such as
                // accessibility names or default captions, gets no chart title from here.
                return string.Empty;
            }

            set
            {
                // Writes fail loudly instead of being silently dropped, so a designer or caller
                // that assigns Text finds out at once.
                throw new NotSupportedException("Use Titles property instead.");
            }
        }

        /// <summary>
        /// Obsolete. Use Background property.
        /// </summary>
        [Browsable(false)]
        [HiddenAPI]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override System.Drawing.Image BackgroundImage
        {
            get
            {
                // Background painting does not use the base image, so this always reports none.
                return null;
            }

            set
            {
                // Same rule as Text: reading works and returns a neutral value, but assigning
                // throws.
                throw new NotSupportedException("Use Background property to set an ImageBackground object.");
            }
        }

        /// <summary>
        /// Obsolete. Use Background property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [HiddenAPI]
        [Browsable(false)]
        public override ImageLayout BackgroundImageLayout
        {
            get
            {
                return ImageLayout.None;
            }

            set
            {
                throw new NotSupportedException("Use Background property to set an ImageBackground object.");
            }
        }

        /// <summary>
        /// Obsolete. You cannot set auto resizing in this version.
        /// </summary>
        [Browsable(false)]
        [HiddenAPI]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AutoSize
        {
            get
            {
                // Unlike the overrides above, AutoSize always reports true, and the empty setter
                // below drops writes without throwing, so code that sets it keeps working.
                return true;
            }

            set
            {
            }
        }

        /// <summary>
        /// Obsolete. Use Commands property.
        /// </summary>
        [HiddenAPI]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return null;
            }

            set
            {
                // The base context menu is never used, and any assignment throws here.
                throw new NotSupportedException("Use Commands property instead.");
            }
        }

        /// <summary>
        /// Found by the WinForms designer through the ShouldSerialize naming pattern: AllowDrop is
        /// written to designer code only when AllowDrag is false.
        /// </summary>
        private bool ShouldSerializeAllowDrop()
        {
            return !AllowDrag;
        }

        static Chart()
        {
            // Runs once, before the type is first used, so every instance shares this one array of
            // 49 property names as strings.
            PropertyNames = new string[]
            {
                "Antialiasing",
                "TemplateContents",
                "PlotAreaMargin",
                "View3D",
                "AxesStyle",
                "AllowChanges",
                "ExtraStyle",
                "AllowDrag",
                "ContextMenus",
                "Crosshairs",
                "ToolTips",
                "Monochrome",
                "ToolTipFormat",
                "Personalize",
                "StringTable",
                "Culture",
                "Highlight",
                "Selection",
                "BackColor",
                "PlotAreaColor",
                "ForeColor",
                "PageColor",
                "Font",
                "Data",
                "RandomData",
                "DataSourceSettings",
                "Zoom",
                "Panes",
                "AxesX",
                "Extensions",
                "AllSeries",
                "Series",
                "ConditionalAttributes",
                "Points",
                "Titles",
                "Palette",
                "Printer",
                "Commands",
                "ToolBar",
                "MenuBar",
                "LegendBox",
                "DataGrid",
                "Border",
                "Background",
                "DataAnalysisViews",
                "DrillDownType",
                "UndoRedo",
                "ExportImageSize",
                "ActionBar"
            };
            // One shared lock object for the whole type, created here so it exists before any
            // instance can lock on it.
            SyncRoot = new object();
            // Default control size in pixels, 120 wide and 80 high.
            DefaultSize = new System.Drawing.Size(120, 80);
        }

        // Inner Classes
        private class ChartCache
        {
            /// <summary>
            /// Plain holder of flags, series and point attribute collections and primary and
            /// secondary label collections, with no logic of its own.
            /// </summary>
            public MultiFlag Flags;
            public SeriesAttributesCollection SeriesCollection;
            public PointAttributesCollection PointCollection;
            public LabelCollection PrimaryLabels;
            public LabelCollection SecondaryLabels;
        }

        /// <summary>
        /// Holds the chart and the series and point indices that ExpandToken reads, so these fields
        /// must be set before each expansion.
        /// </summary>
        private sealed class MacroExpansionState
        {
            public Chart Owner;
            public int SeriesIndex;
            public int PointIndex;

            /// <summary>
            /// Returns an item for one macro whose Value is either a raw data field value or a
            /// formatted label, reusing the token's own item when it has one.
            /// </summary>
            public IRenderableItem ExpandToken(ExpandableMacro macro)
            {
                // A direct cast, so any macro that is not a Token throws InvalidCastException.
                Token token = (Token)macro;
                IRenderableItem item = token.RenderableItem;
                object value = null;

                // Field tokens look up a data field by name, and all other tokens go through the
                // chart's label formatting.
                if (token.IsField)
                {
                    // If no field has this name, value stays null and item may stay null, and the
                    // fallback below then yields a TextItem with a null Value.
                    DataField field = Owner.DataSourceSettings.DataFields.Find(token.Value);
                    if (field != null)
                    {
                        // Offset moves to a neighbouring point: with PointIndex 3 and Offset -1,
                        // the row comes from GetDataRowIndex(SeriesIndex, 2).
                        value = field.GetValue(Owner.GetDataRowIndex(SeriesIndex, PointIndex + token.Offset));
                        if (item == null)
                        {
                            item = ((IDataFieldEx)field).CreateRenderableItem();
                        }
                    }
                }
                else
                {
                    // Here Offset is passed on to FormatLabel with the token's Index instead of
                    // being added to PointIndex.
                    value = Owner.FormatLabel(SeriesIndex, PointIndex, token.Value, token.Index, token.Offset);
                    if (item == null)
                    {
                        item = new TextItem();
                    }
                }

                // Only reached as null from the field path when the name was not found and the
                // token brought no item of its own.
                if (item == null)
                {
                    item = new TextItem();
                }

                // The value is written into the item even when it is null, so a reused token item
                // always loses whatever value it held before.
                item.Value = value;
                return item;
            }
        }

        /// <summary>
        /// Named integer constants from 0 to 48, one per name, with no other members.
        /// </summary>
        private static class StateCodes
        {
            public const int State0 = 0;
            public const int State1 = 1;
            public const int State2 = 2;
            public const int State3 = 3;
            public const int State4 = 4;
            public const int State5 = 5;
            public const int State6 = 6;
            public const int State7 = 7;
            public const int State8 = 8;
            public const int State9 = 9;
            public const int State10 = 10;
            public const int State11 = 11;
            public const int State12 = 12;
            public const int State13 = 13;
            public const int State14 = 14;
            public const int State15 = 15;
            public const int State16 = 16;
            public const int State17 = 17;
            public const int State18 = 18;
            public const int State19 = 19;
            public const int State20 = 20;
            public const int State21 = 21;
            public const int State22 = 22;
            public const int State23 = 23;
            public const int State24 = 24;
            public const int State25 = 25;
            public const int State26 = 26;
            public const int State27 = 27;
            public const int State28 = 28;
            public const int State29 = 29;
            public const int State30 = 30;
            public const int State31 = 31;
            public const int State32 = 32;
            public const int State33 = 33;
            public const int State34 = 34;
            public const int State35 = 35;
            public const int State36 = 36;
            public const int State37 = 37;
            public const int State38 = 38;
            public const int State39 = 39;
            public const int State40 = 40;
            public const int State41 = 41;
            public const int State42 = 42;
            public const int State43 = 43;
            public const int State44 = 44;
            public const int State45 = 45;
            public const int State46 = 46;
            public const int State47 = 47;
            public const int State48 = 48;
        }

        /// <summary>
        /// Named character codes, separate case-sensitive values for upper- and lowercase letters
        /// such as 'S' and 's', or 'D' and 'd'.
        /// </summary>
        internal static class ChartTypeCodes
        {
            public const char PieCode = 'P';
            public const char XCode = 'X';
            public const char YCode = 'Y';
            public const char BarCode = 'B';
            public const char TextCode = 'T';
            public const char GridCode = 'G';
            public const char SurfaceCode = 'S';
            public const char DataCode = 'D';
            public const char SmallSCode = 's';
            public const char ExtraCode = 'E';
            public const char SmallTCode = 't';
            public const char RangeCode = 'R';
            public const char SmallDCode = 'd';
            public const char SmallBCode = 'b';
            public const char SmallCCode = 'c';
        }
    }
}
