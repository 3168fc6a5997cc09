/*
 * Draws a schematic of a chart's panes and lets the user move the active series to another pane or
 * Y axis by clicking. Each pane becomes a horizontal strip whose height follows its Proportion.
 * Each strip holds narrow slots for its Y axes, Near axes on the left and the rest on the right,
 * around a central area labelled with the pane index. Setting ActiveChart or ActiveSeries rebuilds
 * every child control through Init. A click calls TryRemovePane and rebuilds when that returns
 * true; otherwise it only repaints, so the highlighted slot follows the series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DravoTec.WinForms.Internal.UI
{
    internal class PaneLayoutPanel : Panel
    {
        #region Constants and Fields

        /// <summary>
        /// Used both as the vertical gap between pane strips and as the horizontal gap between axis
        /// slots.
        /// </summary>
        const int HEIGHT_GAP_BETWEEN_PANELS = 4;

        const int WIDTH_AXIS_X_LABEL = 15;

        /// <summary>
        /// Horizontal pitch of one axis slot: 15 + 4 = 19 pixels.
        /// </summary>
        const int AXIS_SLOT_WIDTH = WIDTH_AXIS_X_LABEL + HEIGHT_GAP_BETWEEN_PANELS;

        /// <summary>
        /// Chart whose panes are drawn; Init builds nothing while this or seriesAttributes is null.
        /// </summary>
        Chart chartAttr;

        SeriesAttributes seriesAttributes;

        #endregion

        #region Constructors and Destructors

        public PaneLayoutPanel()
        {
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        #endregion

        #region Properties

        internal Chart ActiveChart
        {
            get
            {
                return this.chartAttr;
            }

            // Each assignment clears and rebuilds all child panels.
            set
            {
                this.chartAttr = value;
                this.Init();
            }
        }

        internal SeriesAttributes ActiveSeries
        {
            get
            {
                return this.seriesAttributes;
            }

            set
            {
                this.seriesAttributes = value;
                this.Init();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reassigns the series to the pane at panelIndex and that pane's axis at axisIndex, then
        /// removes its former pane only when no series in chart.Series still refers to it. If the
        /// series is itself in chart.Series and is moved back onto the same pane, the check finds
        /// it, so nothing is removed and the result is false.
        /// </summary>
        internal static bool TryRemovePane(Chart chart, SeriesAttributes serAttr, int panelIndex, int axisIndex)
        {
            Pane pane = serAttr.Pane;
            serAttr.Pane = chart.PaneCollection[panelIndex];
            serAttr.AxisY = serAttr.Pane.Axes[axisIndex];
            foreach (SeriesAttributes tmp in chart.Series)
            {
                if (tmp.Pane == pane)
                {
                    return false;
                }
            }

            chart.Panes.Remove(pane);
            return true;
        }

        private void Init()
        {
            double total = 0.0;
            // Highest counts of left and right axes in any pane, so that every strip reserves the
            // same columns and the slots line up vertically.
            int maxAxisYL = 0;
            int maxAxisYR = 0;
            this.Controls.Clear();
            if (this.chartAttr == null || seriesAttributes == null)
            {
                return;
            }

            foreach (Pane pane in chartAttr.Panes)
            {
                total += pane.Proportion;
                int countLeft = 0;
                int countRight = 0;
                foreach (AxisY axisY in pane.Axes)
                {
                    if (axisY.Position == AxisPosition.Near)
                    {
                        countLeft++;
                    }
                    else
                    {
                        countRight++;
                    }
                }

                maxAxisYL = Math.Max(countLeft, maxAxisYL);
                maxAxisYR = Math.Max(countRight, maxAxisYR);
            }

            // One gap above, below and between strips: with Height 200 and 2 panes, 200 - 4*3 =
            // 188 pixels are shared out.
            int height = Height - (HEIGHT_GAP_BETWEEN_PANELS * (chartAttr.Panes.Count + 1));
            int top = 2;
            foreach (Pane pane in chartAttr.Panes)
            {
                Panel panel = new Panel();
                panel.Width = Width;
                panel.Location = new Point(0, top);
                // Share by proportion, truncated: proportions 1 and 3 out of 188 give 47 and 141,
                // placed at top 2 and 2 + 47 + 4 = 53.
                panel.Height = (int)(height * (pane.Proportion / total));
                top += panel.Height + HEIGHT_GAP_BETWEEN_PANELS;
                this.InitPane(panel, pane, maxAxisYL, maxAxisYR);
                Controls.Add(panel);
            }
        }

        /// <summary>
        /// Passes the label through unchanged.
        /// </summary>
        private string Localize(string text)
        {
            return text;
        }

        private void InitPane(Panel panelCtrl, Pane pane, int maxAxisYL, int maxAxisYR)
        {
            Panel yPanel;
            int paneIndex = pane.Index;
            // First right slot: with Width 300 and two right columns, 300 - 38 - 2 = 260, then 279
            // for the next.
            int x = Width - (AXIS_SLOT_WIDTH * maxAxisYR) - 2;
            // Innermost left slot: with two left columns, 38 - 15 = 23, then 4, so Near axes fill
            // toward the left edge.
            int xLeft = (AXIS_SLOT_WIDTH * maxAxisYL) - WIDTH_AXIS_X_LABEL;
            foreach (AxisY axisY in pane.Axes)
            {
                yPanel = new Panel();
                yPanel.Width = WIDTH_AXIS_X_LABEL;
                yPanel.Height = panelCtrl.Height;
                // The single-int Point constructor takes x from the low 16 bits and y from the
                // high 16, so y is 0 for these offsets.
                yPanel.Location = new Point(axisY.Position == AxisPosition.Near ? xLeft : x);
                if (axisY.Position == AxisPosition.Near)
                {
                    xLeft -= AXIS_SLOT_WIDTH;
                }
                else
                {
                    x += AXIS_SLOT_WIDTH;
                }

                panelCtrl.Controls.Add(yPanel);
                // Copied into a per-iteration local so each click handler keeps its own axis
                // index.
                int position = axisY.Index;
                yPanel.Paint += delegate(object sender, PaintEventArgs e)
                {
                    Brush brush;
                    // Priority: the active series' axis is highlighted, otherwise the pane's own
                    // AxisY is hatched, otherwise plain background.
                    if (seriesAttributes != null && seriesAttributes.Pane == pane && seriesAttributes.AxisY == axisY)
                    {
                        brush = new SolidBrush(SystemColors.Highlight);
                    }
                    else if (pane.AxisY == axisY)
                    {
                        brush = new HatchBrush(HatchStyle.BackwardDiagonal, ControlPaint.Dark(panelCtrl.BackColor),
                            panelCtrl.BackColor);
                    }
                    else
                    {
                        brush = new SolidBrush(panelCtrl.BackColor);
                    }

                    e.Graphics.FillRectangle(brush, e.ClipRectangle);
                    Rectangle tmp = e.ClipRectangle;
                    // Shrinks by one pixel so the right and bottom border lines fall inside the
                    // clip area.
                    tmp.Width -= 1;
                    tmp.Height -= 1;
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, tmp);
                    brush.Dispose();
                };
                yPanel.Click += delegate(object sender, EventArgs e)
                {
                    if (TryRemovePane(chartAttr, seriesAttributes, paneIndex, position))
                    {
                        this.Init();
                    }

                    this.Invalidate(true);
                };
            }

            Panel panel = new Panel();
            // Takes the width left after all left and right slot columns, less 10 pixels of
            // margin.
            panel.Width = panelCtrl.Width - (maxAxisYL + maxAxisYR) * AXIS_SLOT_WIDTH - 10;
            panel.Height = panelCtrl.Height;
            panel.Location = new Point(AXIS_SLOT_WIDTH * maxAxisYL + 4, 0);
            panel.Paint += delegate(object sender, PaintEventArgs e)
            {
                Rectangle tmp = e.ClipRectangle;
                tmp.Width -= 1;
                tmp.Height -= 1;
                e.Graphics.DrawRectangle(SystemPens.ControlDark, tmp);
                // Centres the label by offsetting half its measured size from the middle of the
                // area.
                SizeF size = e.Graphics.MeasureString(string.Format(this.Localize("PANEL {0}"), pane.Index), Font);
                Rectangle rect = new Rectangle(tmp.Width / 2 - (int)(size.Width / 2), tmp.Height / 2
                    - (int)(size.Height / 2), (int)size.Width, (int)size.Height);
                e.Graphics.DrawString(string.Format(this.Localize("PANEL {0}"), pane.Index), Font, SystemBrushes.ControlDarkDark,
                    rect.Location);
            };
            panel.Click += delegate(object sender, EventArgs e)
            {
                // Clicking the central area moves the series to the pane's first axis.
                if (TryRemovePane(chartAttr, seriesAttributes, paneIndex, 0))
                {
                    this.Init();
                }

                this.Invalidate(true);
            };
            panelCtrl.Controls.Add(panel);
        }

        #endregion
    }
}
