/*
 * Exposes the Chart's public settings: style switches, interaction options, axes, panes and docked
 * bars. Boolean style properties read a bit of chartStyles, and their setters pass the value to
 * propertyManager.Set and then call SetStyle. The toolbar, menu bar, legend box and data grid are
 * created on first get, registered through propertyManager.Set and added with AddDockableBar. The
 * two toolbars also fill their items from Commands, whose getter calls ConfigureCommands before
 * returning. Y-axis access goes through the first pane: AxesY is PaneCollection[0].Axes, so AxisY
 * and AxisY2 are entries 0 and 1 of that list.
 */
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
namespace DravoTec.WinForms
{
    public partial class Chart
    {
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Crosshairs
        {
            get
            {
                return (this.chartStyles & ChartStyles.Crosshairs) != 0;
            }
            set
            {
                // The bool returned by Set is discarded here, so the getter reports only what
                // SetStyle leaves in chartStyles.
                this.propertyManager.Set<bool>(value, 9);
                this.SetStyle(ChartStyles.Crosshairs, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ToolTipFormat
        {
            get
            {
                return this.toolTipFormatValue;
            }
            set
            {
                // The field keeps whatever Set returns rather than value itself, and the flag
                // below is derived from that stored string.
                this.toolTipFormatValue = this.propertyManager.Set<string>(value, 12);
                // ToolTipFields is recomputed on every assignment: a format that ContainsFields
                // reports true for sets the bit, and any other format clears it, so the flag never
                // outlives the string it describes.
                if (FormatStringExpander.ContainsFields(this.toolTipFormatValue))
                {
                    this.internalFlags |= ChartFlags.ToolTipFields;
                }
                else
                {
                    this.internalFlags &= ~ChartFlags.ToolTipFields;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CommandCollection Commands
        {
            get
            {
                // ConfigureCommands runs on every read, with all three arguments false, before the
                // field is returned.
                this.ConfigureCommands(false, false, false);
                return this.commands;
            }
        }

        [DefaultValue(false)]
        [Category("User Interaction")]
        [LocalizedDescription("Chart.AllowDrag")]
        public bool AllowDrag
        {
            get
            {
                return (this.allowChanges & DravoTec.WinForms.AllowChanges.AllowDrag) != 0;
            }
            set
            {
                // Starting from the current AllowChanges keeps every other permission bit; only
                // AllowDrag is switched below.
                AllowChanges changes = this.AllowChanges;
                // The bit follows the bool that Set returns, not value directly.
                if (this.propertyManager.Set<bool>(value, 7))
                {
                    changes |= DravoTec.WinForms.AllowChanges.AllowDrag;
                }
                else
                {
                    changes &= ~DravoTec.WinForms.AllowChanges.AllowDrag;
                }

                // The merged flags go through Set and are then copied to
                // chartScale.m_chartAllowChanges, so the scale holds the same flags as the chart;
                // without the copy the scale would keep the old value.
                this.allowChanges = this.propertyManager.Set<AllowChanges>(changes, 5);
                this.chartScale.m_chartAllowChanges = this.allowChanges;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Attributes")]
        [LocalizedDescription("Chart.ConditionalAttributes")]
        [Editor("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(UITypeEditor))]
        [TypeConverter(typeof(CollectionTypeConverter))]
        public IConditionalAttributesCollection ConditionalAttributes
        {
            get
            {
                // The collection is built on first read from this chart and its Points.
                // ReloadLegendBox is called only on that first creation, not on later reads.
                if (this.ConditionalAttributesCollection == null)
                {
                    this.ConditionalAttributesCollection = new ConditionalAttributesCollection(this, this.Points);
                    ((IAmbient)this).ReloadLegendBox();
                }

                return this.ConditionalAttributesCollection;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Pane MainPane
        {
            get
            {
                // The main pane is entry 0, so this getter needs PaneCollection to hold at least
                // one pane.
                return this.PaneCollection[0];
            }
        }

        [Category("Axes And Titles")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.Panes")]
        [TypeConverter(typeof(CollectionTypeConverter))]
        [Editor("DravoTec.Designer.CfxCollectionEditor,DravoTec.Designer.8, Version=8.0.5693.19342, Culture=neutral, PublicKeyToken=a1878e2052c08dce", typeof(UITypeEditor))]
        public Collection<Pane> Panes
        {
            get
            {
                return this.PaneCollection;
            }
        }

        [Category("Axes And Titles")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.AxisX")]
        public AxisX AxisX
        {
            get
            {
                // AxisX is the first entry of AxisXCollection, the same list that AxesX returns.
                return this.AxisXCollection[0];
            }
        }

        [Category("Axes And Titles")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.AxisY")]
        public AxisY AxisY
        {
            get
            {
                // AxisY is the first Y axis of the main pane.
                return this.AxesY[0];
            }
        }

        [Category("Axes And Titles")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.AxisY2")]
        public AxisY AxisY2
        {
            get
            {
                // Reading AxisY2 has a side effect: when the main pane holds exactly one Y axis, a
                // new AxisY is appended, so after this read AxesY.Count is 2 and later reads
                // return that same axis.
                if (this.AxesY.Count < 2)
                {
                    this.AxesY.Add(new AxisY());
                }

                return this.AxesY[1];
            }
        }

        [Category("Axes And Titles")]
        [DefaultValue(DravoTec.WinForms.AxesStyle.XAxisOnly)]
        [LocalizedDescription("Chart.AxesStyle")]
        public AxesStyle AxesStyle
        {
            get
            {
                return this.axesLayout;
            }
            set
            {
                // The stored layout is whatever Set returns; the Invalidate repaint follows so the
                // chart is drawn with the new axes style.
                this.axesLayout = this.propertyManager.Set<AxesStyle>(value, 4);
                this.Repaint(RepaintFlags.Invalidate);
            }
        }

        [DefaultValue(true)]
        [Category("User Interaction")]
        [LocalizedDescription("Chart.ToolTips")]
        public bool ToolTips
        {
            get
            {
                return (this.chartStyles & ChartStyles.ToolTips) != 0;
            }
            set
            {
                // Same pattern as Crosshairs: Set's result is ignored and the ToolTips bit in
                // chartStyles is changed by SetStyle.
                this.propertyManager.Set<bool>(value, 10);
                this.SetStyle(ChartStyles.ToolTips, value);
            }
        }

        [Category("User Interaction")]
        [DefaultValue(true)]
        [LocalizedDescription("Chart.ContextMenus")]
        public bool ContextMenus
        {
            get
            {
                // ContextMenus is backed by the MenusOnDemand bit, not a bit of its own name.
                return (this.chartStyles & ChartStyles.MenusOnDemand) != 0;
            }
            set
            {
                this.propertyManager.Set<bool>(value, 8);
                this.SetStyle(ChartStyles.MenusOnDemand, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Monochrome
        {
            get
            {
                return (this.chartStyles & ChartStyles.Monochrome) != 0;
            }
            set
            {
                // Monochrome is hidden from the designer and follows the same Set-then-SetStyle
                // order as the other style flags.
                this.propertyManager.Set<bool>(value, 11);
                this.SetStyle(ChartStyles.Monochrome, value);
            }
        }

        [LocalizedDescription("Chart.Highlight")]
        [Category("User Interaction")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public HighlightAttributes Highlight
        {
            get
            {
                // Returned as held; this getter creates nothing, unlike the bar properties below.
                return this.highlightAttributes;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.Personalize")]
        [Category("User Interaction")]
        public PersonalizeAttributes Personalize
        {
            get
            {
                return this.personalizeAttributes;
            }
        }

        [Category("User Interaction")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.ToolBar")]
        public DockableToolBar ToolBar
        {
            get
            {
                // The toolbar is built once, on first read, and kept in primaryToolBar for all
                // later reads.
                if (this.primaryToolBar == null)
                {
                    this.primaryToolBar = this.propertyManager.Set<DockableToolBar>(new DockableToolBar(this), 38);
                    this.AddDockableBar(this.primaryToolBar);
                    // Reading Commands here triggers ConfigureCommands before the items are copied
                    // to the inner toolbar; this call passes false where MenuBar passes true.
                    ToolBarHelper.InitToolBarItems(this.Commands, this.primaryToolBar.InnerToolBar, false, this.IsRichClient);
                }

                return this.primaryToolBar;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Obsolete("Use ToolBar")]
        public DockableBar MenuBar
        {
            get
            {
                // Built once on first read, like ToolBar, but with ShowImages turned off before it
                // is docked.
                if (this.bottomToolBar == null)
                {
                    this.bottomToolBar = this.propertyManager.Set<DockableToolBar>(new DockableToolBar(this), 39);
                    this.bottomToolBar.ShowImages = false;
                    this.AddDockableBar(this.bottomToolBar);
                    ToolBarHelper.InitToolBarItems(this.Commands, this.bottomToolBar.InnerToolBar, true, this.IsRichClient);
                }

                return this.bottomToolBar;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Attributes")]
        [LocalizedDescription("Chart.LegendBox")]
        public LegendBox LegendBox
        {
            get
            {
                // Created on first read, registered with propertyManager and docked; later reads
                // return the same instance.
                if (this.legendBox == null)
                {
                    this.legendBox = this.propertyManager.Set<LegendBox>(new LegendBox(this), 40);
                    this.AddDockableBar(this.legendBox);
                }

                return this.legendBox;
            }
        }

        [Category("Attributes")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [LocalizedDescription("Chart.DataEditor")]
        public DataGrid DataGrid
        {
            get
            {
                // Follows the same lazy pattern as LegendBox and is kept in dataEditor.
                if (this.dataEditor == null)
                {
                    this.dataEditor = this.propertyManager.Set<DataGrid>(new DataGrid(this), 41);
                    this.AddDockableBar(this.dataEditor);
                }

                return this.dataEditor;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtensionCollection Extensions
        {
            get
            {
                // Created on first read without propertyManager registration or docking, unlike
                // the bars above.
                if (this.extensions == null)
                {
                    this.extensions = new ExtensionCollection(this);
                }

                return this.extensions;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Collection<AxisY> AxesY
        {
            get
            {
                // This is the main pane's own axis list, so adding to AxesY adds an axis to pane
                // 0, as AxisY2 does.
                return this.PaneCollection[0].Axes;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Collection<AxisX> AxesX
        {
            get
            {
                // AxesX returns the same collection instance as AxisXCollection, not a copy.
                return this.AxisXCollection;
            }
        }
    }
}
