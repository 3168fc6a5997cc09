/*
 * Provides in-place cell editing for the grid. BeginEdit places a borderless multiline TextBox
 * over the cell addressed by verticalScroll.Offset and horizontalScroll.Offset, stores the cell's
 * starting text in caption, and hooks key and lost-focus handlers. Key handlers move between
 * cells, cancel, or return focus to ambient. OnEditorLostFocus then commits, unhooks and removes
 * the box. CommitEdit first offers the text to the chart's user-change event, then writes either a
 * label or a parsed number into dataSource; an offset of -1 means no cell is being edited.
 */
using System;
using System.Drawing;
using System.Security;
using System.Windows.Forms;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
    public sealed partial class DataGrid : DockableBar, IPropertyManagerContainer, IRequiresAmbient, IHitTestElement, IHotSpot,
        IScrollBarContainer, ICommandProvider, ICommandContext, Internal.Highlight.IHighlightSource, IDataBinder, 
        IHitTest, IDockableBarMouse
    {
        /// <summary>
        /// The horizontal scroll's legend items are used when columnOrientation equals
        /// isHighlighted, otherwise the vertical one's. An AxisX gives a LabelCollection2 wrapper
        /// when hasLegend2 is set, or else its own labels; any other item collection is cast
        /// directly.
        /// </summary>
        private Internal.ILabelCollection GetLabelCollection(bool columnOrientation) {
	        ILegendItemCollection items;
	        if (columnOrientation == isHighlighted) {
		        items = horizontalScroll.LegendItems;
	        } else {
		        items = verticalScroll.LegendItems;
	        }
	        AxisX ax = items as AxisX;
	        if (ax != null) {
		        if (hasLegend2) {
			        return new LabelCollection2(ax, dataSource);
		        } else {
					return ax.GetLabels();
	            }
	        } else {
				return (Internal.ILabelCollection)items;
	        }
        }
		/// <summary>
		/// On Tab key-up, the box text is set back to caption, the text of the cell now being
		/// edited, and selected again; other keys stay unhandled.
		/// </summary>
		private void OnEditorKeyUp(object sender, KeyEventArgs e) {
			if (e.KeyCode != Keys.Tab) {
				e.Handled = false;
				return;
			}
			TextBox c = (TextBox)sender;
			c.Text = caption;
			c.SelectAll();
			e.Handled = true;
		}
		/// <summary>
		/// Tab is turned into Ctrl+Right, or Ctrl+Left with Shift. Plain Left and Right return
		/// false so the box moves its caret instead. With 5 columns, Ctrl+Left at column 1 gives
		/// del_x 4 and del_y -1, wrapping to column 5 of the previous row. Ctrl+Right at column 5
		/// gives del_x -4 and del_y 1.
		/// </summary>
		private bool HandleNavigationKey(TextBox c, Keys key, Keys mod) {
			int row = verticalScroll.Offset;
			int col = horizontalScroll.Offset;
			if (!showHeader) {
				row++;
			}
			int startRow = row;
			int startCol = col;
			int del_x = 0;
			int del_y = 0;
			if (key == Keys.Tab) {
				mod |= Keys.Control;
				if ((mod & Keys.Shift) != Keys.None) {
					key = Keys.Left;
				} else {
					key = Keys.Right;
				}
			}
			switch (key) {
			case Keys.Left:
				if ((mod & Keys.Control) == Keys.None) {
					return false;
				}
				del_x = -1;
				if (col == 1) {
					del_x = horizontalScroll.ItemCount - 1;
					del_y = -1;
				}
				break;
			case Keys.Right:
				if ((mod & Keys.Control) == Keys.None) {
					return false;
				}
				if (horizontalScroll.Offset > 0) {
					del_x = 1;
					if (col == horizontalScroll.ItemCount) {
						del_x = -(horizontalScroll.ItemCount - 1);
						del_y = 1;
					}
				}
				break;
			case Keys.Up:
				del_y = -1;
				break;
			case Keys.Down:
				if (verticalScroll.Offset > 0 || !showHeader) {
					del_y = 1;
				}
				break;
			default:
				return false;
			}
			row += del_y;
			col += del_x;
			// A move that would leave the grid returns true, so the key is consumed without
			// moving. Row below 1 is tolerated only when the row did not change.
			if (row < 1 && row != startRow) {
				return true;
			}
			if (row > verticalScroll.ItemCount) {
				return true;
			}
			if (col < 1 && col != startCol) {
				return true;
			}
			if (col > horizontalScroll.ItemCount) {
				return true;
			}
			// The commit must come before the offsets change, because CommitEdit writes to the
			// cell at the current offsets.
			CommitEdit(c.Text);
			verticalScroll.Offset += del_y;
			horizontalScroll.Offset += del_x;
			// Scrolling happens only when the new row lies outside (ScrollPosition,
			// ScrollPosition+VisibleCount], and the result is clamped to
			// 0..ItemCount-VisibleCount. Example: position 3, 5 visible, row 9 → 9 > 8 → position
			// 4.
			if (del_y != 0) {
				if (row <= verticalScroll.ScrollPosition || row > verticalScroll.ScrollPosition + verticalScroll.VisibleCount) {
					verticalScroll.ScrollPosition += del_y;
					verticalScroll.ScrollPosition = Math.Max(verticalScroll.ScrollPosition, 0);
					verticalScroll.ScrollPosition = Math.Min(verticalScroll.ScrollPosition, verticalScroll.ItemCount - verticalScroll.VisibleCount);
					verticalScroll.UpdateScrollBarPosition();
					RequestRepaint();
				}
			}
			if (del_x != 0) {
				if (col <= horizontalScroll.ScrollPosition || col > horizontalScroll.ScrollPosition + horizontalScroll.VisibleCount) {
					horizontalScroll.ScrollPosition += del_x;
					horizontalScroll.ScrollPosition = Math.Max(horizontalScroll.ScrollPosition, 0);
					horizontalScroll.ScrollPosition = Math.Min(horizontalScroll.ScrollPosition, horizontalScroll.ItemCount - horizontalScroll.VisibleCount);
					horizontalScroll.UpdateScrollBarPosition();
					RequestRepaint();
				}
			}
			// caption is reloaded for the new cell so the next CommitEdit compares against the
			// right text.
			Axis ax;
			caption = GetLabelText(out ax);
			c.Text = caption;
			PositionEditor(c);
			c.SelectAll();
			RefreshHighlight(true);
			return true;
		}
		/// <summary>
		/// If either offset is outside 0..ItemCount, the editor is left where it is.
		/// </summary>
		private void PositionEditor(TextBox c) {
			if (verticalScroll.Offset < 0 || verticalScroll.Offset > verticalScroll.ItemCount) {
				return;
			}
			if (horizontalScroll.Offset < 0 || horizontalScroll.Offset > horizontalScroll.ItemCount) {
				return;
			}
			Rectangle r = GetCellBounds(verticalScroll.Offset, horizontalScroll.Offset);
			c.Location = r.Location;
			c.Size = r.Size;
		}
		/// <summary>
		/// The handler fields are removed here, and a SecurityException from any step is ignored.
		/// </summary>
		private void OnEditorLostFocus(object sender, System.EventArgs e) {
			if (dataSource == null) {
				return;
			}
			var c = (TextBox)sender;
			CommitEdit(c.Text);
			RefreshHighlight(false);
			highlightAttributes.HighlightManager.Ignore(this);
			// The unlock pairs with LockHighlight(1) in BeginEdit. Escape already unlocks and sets
			// the offsets to -1, so this is skipped then.
			if (verticalScroll.Offset != -1) {
				((HighlightLegendAttributes)highlightAttributes).LockHighlight(-1);
			}
			horizontalScroll.Offset = verticalScroll.Offset = -1;
			try {
				c.LostFocus -= changedHandler;
				c.KeyDown -= keyDownHandler;
				c.KeyUp -= keyUpHandler;
			} catch (SecurityException) {
			}
			ambient.SetFocus();
			try {
				c.Hide();
				c.Parent.Controls.Remove(c);
			} catch (SecurityException) {
			}
		}
		private void RefreshHighlight(bool enable) {
			int posX, posY;
			if (!ambient.HighlightManager.Enabled) {
				return;
			}
			if (!enable) {
				highlightAttributes.ClearHighlight();
				return;
			}
			// The current cell is mapped to the point coordinates that HighlightPoint expects.
			ComputeVisibleRange(verticalScroll.Offset, horizontalScroll.Offset, out posX, out posY);
			highlightAttributes.HighlightPoint(ambient as Chart, posX, posY);
		}
		private bool BeginEdit() {
			if (verticalScroll.Offset < 0) {
				return false;
			}
			if (horizontalScroll.Offset < 0) {
				return false;
			}
			((HighlightLegendAttributes)highlightAttributes).LockHighlight(1);
			TextBox c = new TextBox();
			Axis ax;
			caption = GetLabelText(out ax);
			c.Text = caption;
			c.BorderStyle = System.Windows.Forms.BorderStyle.None;
			Color bc, tc;
			// Header colours apply to row 0 only while showHeader is set.
			if (verticalScroll.Offset == 0 && showHeader) {
				bc = BackColorHeader;
				tc = TextColorHeader;
			} else {
				tc = TextColorData;
				bc = BackColorData;
			}
			Color backColor, otherColor;
			AlphaColors.SplitColor(bc, out backColor, out otherColor);
			c.CausesValidation = false;
			c.ForeColor = tc;
			// The box's back colour is set only when the first colour from SplitColor is fully
			// opaque.
			if (backColor.A == 255) {
				c.BackColor = backColor;
			}
			c.Multiline = true;
			c.WordWrap = false;
			c.Font = Font;
			PositionEditor(c);
			c.Parent = ClientControl;
			c.Show();
			// The delegates are kept in fields so OnEditorLostFocus can remove the same instances.
			changedHandler = new EventHandler(OnEditorLostFocus);
			keyDownHandler = new KeyEventHandler(OnEditorKeyDown);
			keyUpHandler = new KeyEventHandler(OnEditorKeyUp);
			try {
				c.LostFocus += changedHandler;
				c.KeyDown += keyDownHandler;
				c.KeyUp += keyUpHandler;
				c.AcceptsTab = true;
				c.Focus();
				c.SelectAll();
			} catch (SecurityException) {
				c.Dispose();
				return false;
			}
			RefreshHighlight(true);
			return true;
		}
		/// <summary>
		/// Returns true when a handler set Handled, which tells the caller to skip its own write. A
		/// handler that changed the text replaces it through the ref.
		/// </summary>
		private bool RaiseDataChanged(ref string text, int x, int y, Axis ax) {
			Chart chart = ambient as Chart;
			if (chart == null) {
				return false;
			}
			PointLabelEventArgs labelEvent = new PointLabelEventArgs(text, x, y, ax);
			chart.OnDataChangedByUser(labelEvent);
			if (labelEvent.Handled) {
				return true;
			}
			if (labelEvent.TextChanged) {
				text = labelEvent.Text;
			}
			return false;
		}
		/// <summary>
		/// Nothing happens when no cell is active or the text equals caption.
		/// </summary>
		private void CommitEdit(string y) {
			if (verticalScroll.Offset < 0) {
				return;
			}
			if (horizontalScroll.Offset < 0) {
				return;
			}
			if (caption.Equals(y)) {
				return;
			}
			int posX, posY;
			ComputeVisibleRange(verticalScroll.Offset, horizontalScroll.Offset, out posX, out posY);
			// A -1 coordinate marks a label cell. posY -1 selects the column-oriented labels, and
			// the other coordinate is the index; for example posX -1, posY 2 writes label 2 of the
			// row-oriented collection.
			if (posX == -1 || posY == -1) {
				if (RaiseDataChanged(ref y, posX, posY, null)) {
					return;
				}
				Internal.ILabelCollection list = GetLabelCollection(posY == -1);
				int index = Math.Max(posX, posY);
				list[index] = y;
				dataChanged = true;
				RequestRepaint();
				return;
			}
			Axis ax;
			// The row drops by one when the header occupies row 0, and the column always drops by
			// one.
			double oldValue = ResolveSeriesAxis(showHeader ? verticalScroll.Offset - 1 : verticalScroll.Offset, horizontalScroll.Offset - 1, out ax, out posX, out posY, true);
			if (RaiseDataChanged(ref y, posX, posY, ax)) {
				return;
			}
			double val;
			// Empty text stores NaN. Unparsable text, or a value equal to the old one, ends the
			// commit without a write.
			if (y.Length != 0) {
				try {
					val = ax.GetValueFormat().Parse(y);
					if (val == oldValue) {
						return;
					}
				} catch (FormatException) {
					return;
				}
			} else {
				val = double.NaN;
			}
			if (ax.IsY) {
				dataSource.Y[posX, posY] = val;
			} else {
				dataSource.X[posX, posY] = val;
			}
			dataSource.CommitChanges();
		}
		/// <summary>
		/// Escape resets the offsets before moving focus, so the lost-focus commit returns early
		/// and the edit is discarded. Return only moves focus, which commits through
		/// OnEditorLostFocus.
		/// </summary>
		private void OnEditorKeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			TextBox c = (TextBox)sender;
			Keys k = e.KeyCode;
			switch (k) {
			case Keys.Escape:
				e.Handled = true;
				if (verticalScroll.Offset != -1) {
					((HighlightLegendAttributes)highlightAttributes).LockHighlight(-1);
				}
				horizontalScroll.Offset = verticalScroll.Offset = -1;
				ambient.SetFocus();
				break;
			case Keys.Return:
				e.Handled = true;
				ambient.SetFocus();
				break;
			case Keys.Tab:
			case Keys.Left:
			case Keys.Up:
			case Keys.Right:
			case Keys.Down:
				// Only HandleNavigationKey's result decides whether the text box also processes
				// the key.
				e.Handled = HandleNavigationKey(c, e.KeyCode, e.Modifiers);
				break;
			}
		}
    }
}
