/*
 * Tests the chart's command system: the command table, the toolbar, the right-click menus of axes,
 * titles, legends, panes and sections, the option forms these menus open, undo and redo, and the
 * string table. The helpers act as a user would. RightClick sends a right button down and up
 * through the chart's mouse dispatch and takes the newest open form as the menu. OpenForm clicks a
 * menu item and searches the menu's last owned form for a control, and Raise calls a form's
 * non-public event method by reflection. PaintedPlotArea paints first so that the plot bounds,
 * from which the click points are worked out, match the current layout.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.UI;
using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;
using Xunit;
using ContextMenu = SysaVo.WinForms.Internal.ContextMenu;
using FillMode = DravoTec.WinForms.Internal.FillMode;

namespace DravoTec.WinForms.Tests
{
	/// <summary>
	/// The xUnit collection makes these tests run one at a time with every other class in the
	/// "Chart" collection.
	/// </summary>
	[Collection("Chart")]
	public class CommandTests
	{
		/// <summary>
		/// Point p of series s holds 10 * (s + 1) + p, so series 0 holds 10, 11 and 12, and series
		/// 1 holds 20, 21 and 22.
		/// </summary>
		private static Chart ChartWithData()
		{
			Chart chart = LicensedChart.Create();
			chart.Data.Series = 2;
			chart.Data.Points = 3;
			for (int s = 0; s < 2; s++)
			{
				for (int p = 0; p < 3; p++)
					chart.Data[s, p] = 10 * (s + 1) + p;
			}
			return chart;
		}

		private static Rectangle PaintedPlotArea(Chart chart)
		{
			// The chart is painted first, so the bounds read next come from a layout of its
			// current settings.
			using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
				chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
			return ((IAmbient)chart).ScaleInfo.m_plotAreaBounds;
		}

		private static T Find<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				// The search is depth-first: a child of type T is returned before its own children
				// are searched, the first match in control order wins, and a tree with no match
				// gives null.
				T found = child as T ?? Find<T>(child);
				if (found != null)
					return found;
			}
			return null;
		}

		// clicks the item of an option form in a shown menu and returns the form
		private static T OpenForm<T>(ContextMenu menu, int id) where T : Control
		{
			// The clicked item opens its form as the newest form owned by the menu, and the wanted
			// control may sit deep inside that form.
			menu.GetItem(id).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			return Find<T>(menu.OwnedForms[menu.OwnedForms.Length - 1]);
		}

		// raises an event of a shown menu or form through the window's own handler
		private static void Raise(Form window, string handler, EventArgs e)
		{
			// GetMethod finds Form's non-public method by name, such as OnMouseUp or OnDeactivate,
			// and Invoke runs it on the window with the given arguments, so its handlers run
			// without real input.
			typeof(Form).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(window, new object[] { e });
		}

		// right-clicks the chart through its mouse handlers and returns the menu that opened
		private static ContextMenu RightClick(Chart chart, Point at)
		{
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseDown, new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
			((IDisplayAmbient)chart).DispatchMouseMessage(DockableBarMouseMessage.MouseUp, new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0));
			// The right-click must have opened a menu as the newest open form, or this cast does
			// not hold.
			return (ContextMenu)Application.OpenForms[Application.OpenForms.Count - 1];
		}

		[Fact]
		public void CommandTableLoadsEveryNamedCommandWithItsText()
		{
			Chart chart = LicensedChart.Create();
			ICommandCollection commands = chart.Commands;
			// The resource set keys each command's entry by its ID as a string; the text before
			// the first '|' must equal the command's Text.
			ResourceSet table = chart.LoadResourceSet(ChartCommandController.ToolsCommandsKey, null);

			foreach (CommandId id in Enum.GetValues(typeof(CommandId)))
			{
				int index = commands.GetCommandIndexFromID((int)id);
				Assert.True(index >= 0, id.ToString());
				ICommand command = commands.GetCommandFromIndex(index);
				Assert.Equal((int)id, command.ID);
				Assert.False(string.IsNullOrEmpty(command.Text), id.ToString());
				Assert.Equal(table.GetString(((int)id).ToString()).Split('|')[0], command.Text);
			}
		}

		[Fact]
		public void ToolBarShowsItsCommandsAboveThePlotAndRunsTheOneClicked()
		{
			Chart chart = ChartWithData();
			Rectangle before = PaintedPlotArea(chart);
			chart.ToolBar.Visible = true;
			Rectangle after = PaintedPlotArea(chart);

			ContextMenuHostToolbar bar = (ContextMenuHostToolbar)chart.ToolBar.InnerToolBar;
			// The toolbar docks above the plot and pushes the plot's top down by exactly the bar's
			// height.
			Assert.Equal(before.Top + bar.Size.Height, after.Top);
			ToolBarItem legend = bar.Items.Find(item => item.CommandId == (int)CommandId.LegendBox);
			// The legend button lies in the band between the chart's top and the plot's top.
			Assert.True(legend.bounds.Top >= 0 && legend.bounds.Bottom <= after.Top);

			bool shown = chart.LegendBox.Visible;
			Assert.Equal(shown, legend.Command.Checked);
			// The button is clicked at its centre, with a button down and up on the bar; this must
			// toggle both the legend and the command's check mark.
			Point center = new Point(legend.bounds.X + legend.bounds.Width / 2, legend.bounds.Y + legend.bounds.Height / 2);
			bar.HandleMouseDown(new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0));
			bar.HandleMouseUp(new MouseEventArgs(MouseButtons.Left, 1, center.X, center.Y, 0));
			Assert.NotEqual(shown, chart.LegendBox.Visible);
			Assert.NotEqual(shown, legend.Command.Checked);

			chart.ToolBar.Items.Add(new ToolBarItem(CommandId.Show3D));
			// The chart is painted between adding the Show3D item and executing it.
			PaintedPlotArea(chart);
			bar.Execute(chart.ToolBar.Items[chart.ToolBar.Items.Count - 1]);
			Assert.True(chart.View3D.Enabled);

			chart.Gallery = Gallery.Bar;
			bar.Execute(bar.Items.Find(item => item.CommandId == (int)CommandId.Gallery));
			// Executing the Gallery button opens its drop-down as the newest form; the All Series
			// Gallery item then opens a container, which must be a GalleryBarContainer now that
			// the gallery is Bar.
			ContextMenu dropDown = (ContextMenu)Application.OpenForms[Application.OpenForms.Count - 1];
			Assert.IsType<GalleryBarContainer>(OpenForm<GalleryMenuContainer>(dropDown, (int)CommandId.AllSeriesGallery));
			dropDown.Close();

			// after an undo the buttons show and run the chart's commands
			ToolBarItem labels = bar.Items.Find(item => item.CommandId == (int)CommandId.PointLabels);
			// Point labels are toggled by the button and then undone; afterwards the button must
			// still hold the chart's own command object, unchecked, and Gallery must stay enabled.
			bar.Execute(labels);
			chart.Commands.FireCommand((int)CommandId.Undo, 0, null);
			Assert.Same(chart.Commands[(int)CommandId.PointLabels], labels.Command);
			Assert.False(labels.Command.Checked);
			Assert.True(bar.Items.Find(item => item.CommandId == (int)CommandId.Gallery).Command.Enabled);

			// the axis and zoom buttons follow a gallery set in code back from a pie
			chart.Gallery = Gallery.Pie;
			// Two legend toggles while the gallery is a pie leave the legend as it was but run
			// commands in the pie state; once Lines is set in code, Axis, AxisX and Zoom must be
			// enabled again.
			bar.Execute(legend);
			bar.Execute(legend);
			chart.Gallery = Gallery.Lines;
			foreach (CommandId id in new[] { CommandId.Axis, CommandId.AxisX, CommandId.Zoom })
				Assert.True(chart.Commands[(int)id].Enabled, id.ToString());

			// Reset brings the legend back, its command checked, on a chart that still paints
			chart.Reset();
			Assert.True(chart.Commands[(int)CommandId.LegendBox].Checked);
			Assert.NotNull(chart.Series[0]);
			PaintedPlotArea(chart);
		}

		[Fact]
		public void RightClickMenuOfAnAxisFollowsTheAxis()
		{
			Chart chart = ChartWithData();
			chart.AxisX.LabelsFormat.Format = AxisFormat.Date;
			chart.AxisX.Grids.Major.Visible = true;
			string title;
			// GetCommandMenu gives the ID of the axis' menu command and its title; every item of
			// the menu shown next must be one of that command's sub-commands.
			Command axisMenu = chart.Commands[((ICommandContext)chart.AxisX).GetCommandMenu(out title)];

			ContextMenu menu = CommandUI.ShowContextMenu(null, chart.Commands, chart.AxisX, new Point(10, 10));
			Assert.NotNull(menu);
			Assert.True(menu.Visible);
			Assert.Equal(title, menu.Text);
			foreach (IContextMenuItem item in menu.MenuItems)
				Assert.Contains(item.ID, axisMenu.SubCommands);
			Assert.True(menu.GetItem((int)CommandId.ShowHideGridLines).Checked);
			// Item 29535 shows on the X axis, which has date labels, and not on the Y axis below.
			Assert.NotNull(menu.GetItem(29535));
			menu.Close();

			chart.AxisY.Grids.Major.Visible = false;
			menu = CommandUI.ShowContextMenu(null, chart.Commands, chart.AxisY, new Point(10, 10));
			Assert.False(menu.GetItem((int)CommandId.ShowHideGridLines).Checked);
			Assert.Null(menu.GetItem(29535));
			menu.Close();
			// nor does it pass a compaction by week on, as the main X axis of dates does
			CommandsEventArgs week = new CommandsEventArgs((int)CommandId.CompactWeek, 0, chart.AxisY, default(CommandEventNotify));
			bool processed = false;
			((ICommandContext)chart.AxisY).OnCommandEvent(null, week, ref processed);
			// The CompactWeek event goes straight to the Y axis, and bContinue false means it is
			// not passed on.
			Assert.False(week.bContinue);

			// a right-click on the Y axis' labels opens the axis' menu and its forms; on a title, the title's menu
			chart.Titles.Add(new TitleDockable("Sales"));
			// The chart is painted after the title is added, so the plot bounds that the click
			// points use include it.
			Rectangle plot = PaintedPlotArea(chart);
			// Ten pixels left of the plot, at the height of value 10, lies on the Y axis labels;
			// form 29610 is the one that opens from that menu.
			menu = RightClick(chart, new Point(plot.Left - 10, chart.AxisY.ValueToPixel(10)));
			Assert.Equal((int)CommandId.ContextMenuAxis, menu.Command.ID);
			Assert.NotNull(OpenForm<AxisGridlinesForm>(menu, 29610));
			menu.Close();
			// Interlaced, Vertical Labels and Two Levels toggle what their check marks read, on the Y axis and the X axis
			foreach (int id in new[] { (int)CommandId.AxisInterlaced, (int)CommandId.AxisVertical, (int)CommandId.Axis2Levels })
			{
				// Each pass right-clicks the Y axis, expects the item unchecked, clicks it and
				// then checks the mark in a freshly shown menu.
				menu = RightClick(chart, new Point(PaintedPlotArea(chart).Left - 10, chart.AxisY.ValueToPixel(0)));
				Assert.False(menu.GetItem(id).Checked);
				menu.GetItem(id).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				menu.Close();
				menu = CommandUI.ShowContextMenu(chart, chart.Commands, chart.AxisY, new Point(10, 10));
				Assert.True(menu.GetItem(id).Checked);
				menu.Close();
				// The command six IDs after the Y axis item is fired, and the X axis' menu must
				// then show the same item checked.
				chart.Commands.FireCommand(id + 6, 0, null);
				menu = CommandUI.ShowContextMenu(chart, chart.Commands, chart.AxisX, new Point(10, 10));
				Assert.True(menu.GetItem(id).Checked);
				menu.Close();
			}
			// After the three passes, both axes have interlaced grids, labels at 90 degrees and
			// staggered labels.
			Assert.True(chart.AxisY.Grids.Interlaced && chart.AxisY.LabelAngle == 90 && chart.AxisY.Staggered);
			Assert.True(chart.AxisX.Grids.Interlaced && chart.AxisX.LabelAngle == 90 && chart.AxisX.Staggered);
			// AxisXVertical toggles the X axis labels back from 90 to 0 degrees.
			chart.Commands.FireCommand((int)CommandId.AxisXVertical, 0, null);
			Assert.Equal(0, chart.AxisX.LabelAngle);
			// the Y Axis drop-down shows the Y axis' marks, not those of the axis whose menu opened last
			CommandUI.ShowContextMenu(chart, chart.Commands, chart.AxisX, new Point(10, 10)).Close();
			// The menu built from the Axis command must show the Y axis' vertical mark, though the
			// X axis' menu was the last one shown.
			menu = CommandUI.CreateMenu(chart, chart.Commands, chart.Commands[(int)CommandId.Axis], null, CommandMenuFlags.ForceContent, null, null, null);
			Assert.True(menu.GetItem((int)CommandId.AxisVertical).Checked);
			menu.Dispose();
			// Eight pixels below the chart's top, at mid-width, hits the title added above; its
			// menu has the command ID 29476.
			menu = RightClick(chart, new Point(chart.Width / 2, 8));
			Assert.Equal(29476, menu.Command.ID);
			menu.GetItem((int)CommandId.AddTitle).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			// AddTitle adds a second title to the one that was already there.
			Assert.Equal(2, chart.Titles.Count);
			menu.GetItem((int)CommandId.TextColor).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			// a colour clicked in the Text Color sub-menu closes the title's menu with it
			ContextMenu colors = (ContextMenu)menu.OwnedForms[0];
			// Menu item 3 of the colour sub-menu is released on by calling OnMouseUp at a point 5
			// pixels inside its location.
			Point third = colors.MenuItems[3].Location;
			Raise(colors, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, third.X + 5, third.Y + 5, 0));
			// The first title's text colour becomes palette colour 3, which matches item index 3.
			Assert.Equal(((IAmbient)chart).GetPaletteColor(3), chart.Titles[0].TextColor);
			Assert.True(menu.IsDisposed);
			// and the sub-menu left for another window closes it too
			menu = RightClick(chart, new Point(chart.Width / 2, 8));
			menu.GetItem((int)CommandId.TextColor).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			// Deactivating the colour sub-menu must close the title's menu too; DoEvents handles
			// the pending messages before the check.
			Raise((ContextMenu)menu.OwnedForms[0], "OnDeactivate", EventArgs.Empty);
			Application.DoEvents();
			Assert.True(menu.IsDisposed);

			// in the X axis' Format form the first date option is the short date, the next the long date
			Rectangle area = PaintedPlotArea(chart);
			// Eight pixels below the middle of the plot's bottom edge lies on the X axis labels;
			// form 29613 is the axis' Format form with the date option list.
			menu = RightClick(chart, new Point(area.Left + area.Width / 2, area.Bottom + 8));
			DropDownImageButton dates = (DropDownImageButton)OpenForm<AxisFormatForm>(menu, 29613).Controls.Find("m_optionsComboBox", true)[0];
			dates.SelectedIndex = 1;
			// Option 1 selects the long date and option 0 the short date, as the two assertions
			// show.
			Assert.Equal(AxisFormat.LongDate, chart.AxisX.LabelsFormat.Format);
			dates.SelectedIndex = 0;
			Assert.Equal(AxisFormat.Date, chart.AxisX.LabelsFormat.Format);
			menu.Close();

			// with data fields to group by, the X axis' menu (not the Y axis') opens its grouping form
			DataTable table = new DataTable();
			// A table with one text column is bound through a data analysis transformer; item
			// 29545 then shows only on the X axis' menu, where it opens a GroupingDropDown.
			table.Columns.Add("Region", typeof(string));
			table.Rows.Add("North");
			chart.DataSourceSettings.DataAnalysisTransformer = new DataAnalysisTransformer();
			chart.DataSource = table;
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, chart.AxisY, new Point(10, 10));
			Assert.Null(menu.GetItem(29545));
			menu.Close();
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, chart.AxisX, new Point(10, 10));
			Assert.NotNull(OpenForm<GroupingDropDown>(menu, 29545));
			menu.Close();
		}

		[Fact]
		public void UndoAndRedoCommandsWalkTheHistory()
		{
			Chart chart = ChartWithData();
			// The starting fill mode is saved so it can be compared after the undo and the redo.
			FillMode fill = chart.AllSeries.FillMode;
			chart.Series[0].Text = "Sales";
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			// Command 29487 sets the fill mode of all series to Pattern, as the next assertion
			// shows.
			chart.Commands.FireCommand(29487, 0, null);
			Assert.Equal(FillMode.Pattern, chart.AllSeries.FillMode);

			// The first undo takes back only the fill command; the series text, set directly and
			// not by a command, stays, and 3D stays on.
			chart.Commands.FireCommand((int)CommandId.Undo, 0, null);
			Assert.Equal(fill, chart.AllSeries.FillMode);
			Assert.Equal("Sales", chart.Series[0].Text);
			Assert.True(chart.View3D.Enabled);
			chart.Commands.FireCommand((int)CommandId.Undo, 0, null);
			Assert.False(chart.View3D.Enabled);
			// The redo brings back only the 3D step, so the fill mode stays at its starting value.
			chart.Commands.FireCommand((int)CommandId.Redo, 0, null);
			Assert.True(chart.View3D.Enabled);
			Assert.Equal(fill, chart.AllSeries.FillMode);

			// undo takes back a setting of all series that was not set before, and keeps the ones that were
			chart.Gallery = Gallery.Bar;
			// Point labels were off before the command, so the undo turns them off again and keeps
			// the Gallery set in code.
			chart.Commands.FireCommand((int)CommandId.PointLabels, 0, null);
			chart.Commands.FireCommand((int)CommandId.Undo, 0, null);
			Assert.False(chart.AllSeries.PointLabels.Visible);
			Assert.Equal(Gallery.Bar, chart.Gallery);
			// Moving all series to AxisY2 inside one operation makes a single undo step, which
			// puts each series back on the main Y axis.
			chart.UndoRedo.BeginOperation();
			chart.AllSeries.AxisY = chart.AxisY2;
			chart.UndoRedo.EndOperation(null);
			chart.UndoRedo.Undo();
			Assert.Same(chart.AxisY, chart.Series[0].AxisY);

			// a section removed from its own menu is one step: an undo brings it back and keeps the step before it
			AxisSection section = new AxisSection(12, 18, Color.Yellow);
			// Show3D here turns 3D off, so after undoing the removal 3D must stay off: the undo
			// took back only the removal.
			chart.AxisY.Sections.Add(section);
			chart.Commands.FireCommand((int)CommandId.Show3D, 0, null);
			// Remove is fired with the section as its argument, so the section itself is removed
			// from its axis.
			chart.Commands.FireCommand((int)CommandId.Remove, 0, section);
			Assert.Empty(chart.AxisY.Sections);
			chart.Commands.FireCommand((int)CommandId.Undo, 0, null);
			Assert.Single(chart.AxisY.Sections);
			Assert.False(chart.View3D.Enabled);
			chart.Commands.FireCommand((int)CommandId.Redo, 0, null);
			Assert.Empty(chart.AxisY.Sections);
		}

		[Fact]
		public void ThreeDOptionsOpenAsADropDownAndApplyWhatIsSet()
		{
			Chart chart = ChartWithData();
			int id = (int)CommandId.Options3D;
			// The Options3D command's menu is built with ForceContent, then laid out and shown
			// before its own item is clicked.
			ContextMenu menu = CommandUI.CreateMenu(chart, chart.Commands, chart.Commands[id], null, CommandMenuFlags.ForceContent, null, null, null);
			menu.PrepareLayout();
			menu.Show();
			menu.GetItem(id).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

			Assert.Single(menu.OwnedForms);
			// The click opens exactly one owned form, and that form holds a ThreeDOptionsForm
			// bound to this chart.
			ThreeDOptionsForm form = Find<ThreeDOptionsForm>(menu.OwnedForms[0]);
			Assert.Same(chart, form.Chart);
			CheckBox enable3D = Find<CheckBox>(form);
			// The first check box is the 3D switch, labelled from the string table; checking it
			// turns 3D on at once.
			Assert.Equal(((IStringAmbient)chart).GetStringFromTable("3D"), enable3D.Text);
			Assert.False(enable3D.Checked);
			enable3D.Checked = true;
			Assert.True(chart.View3D.Enabled);
			menu.Close();

			menu = CommandUI.ShowContextMenu(chart, chart.Commands, chart.LegendBox, new Point(10, 10));
			Assert.NotNull(OpenForm<LegendBoxForm>(menu, (int)CommandId.LegendBoxEdit));
			menu.Close();
			// from a legend item's menu, the Legend Box sub-menu opens the same form
			chart.Series[0].Text = "North";
			PaintedPlotArea(chart);
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;
			Point north = new Point(legend.Left + legend.Width / 2, legend.Top);
			// Scans down from the legend's top edge, one pixel at a time, until the hit test
			// reports the legend box, stopping at the legend's bottom.
			while (north.Y < legend.Bottom && chart.HitTest(north.X, north.Y).HitType != HitType.LegendBox)
				north.Y++;
			menu = RightClick(chart, north);
			// Item 29600 opens the Legend Box sub-menu as the item menu's first owned form.
			menu.GetItem(29600).OnClick(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			ContextMenu legendBox = (ContextMenu)menu.OwnedForms[0];
			Assert.Same(chart, OpenForm<LegendBoxForm>(legendBox, (int)CommandId.LegendBoxEdit).Chart);
			// the form left for another window closes the sub-menu and the item's menu
			Raise(legendBox.OwnedForms[0], "OnDeactivate", EventArgs.Empty);
			// The form is deactivated, and DoEvents handles the pending messages before the item's
			// menu is checked for disposal.
			Application.DoEvents();
			Assert.True(menu.IsDisposed);
			// The first pane's menu offers Background (29530) and font (29465) forms, and their
			// controls change the chart at once.
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, (ICommandContext)chart.Panes[0], new Point(10, 10));
			Assert.Equal("Background...", menu.GetItem(29530).Text);
			((RadioButton)OpenForm<BackgroundColorForm>(menu, 29530).Controls["m_radioGradient"]).Checked = true;
			Assert.IsType<GradientBackground>(chart.Background);
			((CheckBox)OpenForm<FontStyleSelector>(menu, 29465).Controls["m_checkBold"]).Checked = true;
			Assert.True(chart.Font.Bold);
			menu.Close();
			AxisSection section = new AxisSection(12, 18, Color.Yellow);
			chart.AxisY.Sections.Add(section);
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, section, new Point(10, 10));
			SectionGridLineDataOptionForm range = OpenForm<SectionGridLineDataOptionForm>(menu, 29565);
			// The range form shows the section's upper bound, 18; the series list shows each
			// series' text, the second being the default "Series 2".
			Assert.Equal("18", range.Controls["m_toValueTextBox"].Text);
			Assert.Equal(new object[] { "North", "Series 2" }, ((ComboBox)range.Controls["m_seriesDropdown"]).Items.Cast<object>());
			menu.Close();
			// series texts with braces are listed as they are, and picking one links the section to it
			chart.Series[0].Text = "Q{1} sales";
			chart.Series[1].Text = "{{East}}";
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, section, new Point(10, 10));
			range = OpenForm<SectionGridLineDataOptionForm>(menu, 29565);
			ComboBox series = (ComboBox)range.Controls["m_seriesDropdown"];
			Assert.Equal(new object[] { "Q{1} sales", "{{East}}" }, series.Items.Cast<object>());
			((RadioButton)range.Controls["m_seriesLinkRadio"]).Checked = true;
			// With the link radio on, picking list index 1 links the section to series 1.
			series.SelectedIndex = 1;
			Assert.Equal(1, section.Series.SeriesIndex);
			Assert.NotNull(OpenForm<SectionGridLineHighlightForm>(menu, 29566));
			menu.Close();
			// of two series with the same text the one picked is linked; a section of all series keeps them all
			chart.Series[1].Text = chart.Series[0].Text;
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, section, new Point(10, 10));
			series = (ComboBox)OpenForm<SectionGridLineDataOptionForm>(menu, 29565).Controls["m_seriesDropdown"];
			// Both entries read the same, so picking index 0 and then 1 shows that the link
			// follows the position picked, not the text.
			series.SelectedIndex = 0;
			series.SelectedIndex = 1;
			Assert.Equal(1, section.Series.SeriesIndex);
			menu.Close();
			section = new AxisSection(AxisSectionCalculation.StandardDeviation1, AxisSectionCalculation.StandardDeviation1, Color.Yellow);
			chart.AxisY.Sections.Add(section);
			menu = CommandUI.ShowContextMenu(chart, chart.Commands, section, new Point(10, 10));
			((ComboBox)OpenForm<SectionGridLineDataOptionForm>(menu, 29565).Controls["m_fromCalculationDropdown"]).SelectedIndex = 0;
			// Index 0 of the from-calculation list is Quartile, and the section stays linked to no
			// series, which SeriesIndex -1 stands for.
			Assert.Equal(AxisSectionCalculation.Quartile, section.From.Calculation);
			Assert.Equal(-1, section.Series.SeriesIndex);
			menu.Close();
			// The menu of command 29568 is built and shown, and its own item opens a
			// DataAnalysisLoadViewForm.
			menu = CommandUI.CreateMenu(chart, chart.Commands, chart.Commands[29568], null, CommandMenuFlags.ForceContent, null, null, null);
			menu.Show();
			Assert.NotNull(OpenForm<DataAnalysisLoadViewForm>(menu, 29568));
			menu.Close();
			// a chart without series opens a section's range form, with no series to pick
			Chart empty = LicensedChart.Create();
			// With zero series, the range form opens and its series list is empty.
			empty.Data.Series = 0;
			empty.AxisY.Sections.Add(new AxisSection(12, 18, Color.Yellow));
			menu = CommandUI.ShowContextMenu(empty, empty.Commands, empty.AxisY.Sections[0], new Point(10, 10));
			Assert.Empty(((ComboBox)OpenForm<SectionGridLineDataOptionForm>(menu, 29565).Controls["m_seriesDropdown"]).Items);
			menu.Close();
			chart.Dispose();
		}

		[Fact]
		public void SeriesMenuAfterAPointsLegendMenuStillOffersBringToFrontAndSendToBack()
		{
			Chart chart = ChartWithData();
			chart.ToolTips = false;
			chart.Gallery = Gallery.Pie;
			PaintedPlotArea(chart);
			Rectangle legend = ((IDockableBar)chart.LegendBox).ClientRectangle;
			Point item = new Point(legend.Left + legend.Width / 2, legend.Top);
			// This scan has no bottom limit; it steps down until a legend item is hit, and the
			// pie's legend menu is closed unused.
			while (chart.HitTest(item.X, item.Y).HitType != HitType.LegendBox)
				item.Y++;
			RightClick(chart, item).Close();

			chart.Gallery = Gallery.Bar;
			Rectangle plot = PaintedPlotArea(chart);
			// The right-click lands an eighth of the way into the plot and 5 pixels above its
			// bottom; the menu must still offer both z-order items after the legend menu opened
			// earlier.
			ContextMenu menu = RightClick(chart, new Point(plot.X + plot.Width / 8, plot.Bottom - 5));
			Assert.NotNull(menu.GetItem((int)CommandId.BringSeriesToFront));
			Assert.NotNull(menu.GetItem((int)CommandId.SendSeriesToBack));
			menu.Close();
		}

		[Fact]
		public void StringTableAnswersAndTheChartsOwnTableOverridesIt()
		{
			IStringAmbient strings = LicensedChart.Create();
			// A fresh chart answers NoData from its built-in table.
			Assert.Equal("No data to display", strings.GetStringFromTable("NoData"));

			MemoryStream file = new MemoryStream();
			((Chart)strings).Export(FileFormat.Xml, file);
			// The exported XML holds empty StringTableKeys and StringTableValues arrays; each is
			// replaced by a one-string array, and the two arrays pair the key NoData with "Nothing
			// yet" by position.
			string xml = Encoding.UTF8.GetString(file.ToArray())
				.Replace("<Array name=\"StringTableKeys\" type=\"System.String[]\" />", "<Array name=\"StringTableKeys\" type=\"System.String[]\"><Object type=\"System.String\" value=\"NoData\" /></Array>")
				.Replace("<Array name=\"StringTableValues\" type=\"System.String[]\" />", "<Array name=\"StringTableValues\" type=\"System.String[]\"><Object type=\"System.String\" value=\"Nothing yet\" /></Array>");
			Chart chart = LicensedChart.Create();
			chart.Import(FileFormat.Xml, new MemoryStream(Encoding.UTF8.GetBytes(xml)));
			// After the import, the chart's own table answers NoData in place of the built-in
			// text.
			Assert.Equal("Nothing yet", ((IStringAmbient)chart).GetStringFromTable("NoData"));
		}
	}
}
