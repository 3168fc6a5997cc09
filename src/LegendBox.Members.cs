/*
 * Builds and paints the legend box's items. CreateItemList flattens the shown collections into a
 * LegendItemList, drops items marked invisible and records the count in itemCount. PaintItems lays
 * those items into a rows-by-columns grid inside the margins, applies collection and then item
 * attributes for color and font, and draws each key through PaintKey before the text. When item
 * attributes exist, MeasureCustomExtent stands in for the collection's own measurement, so hidden
 * items do not widen the legend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public sealed partial class LegendBox
	{
		// the area the items were laid out in at the last paint
		private Rectangle PaintRectangle
		{
			get { return clientRectangle; }
		}

		// flattens the items of the collections shown in the legend, in order, and counts them
		private IIndexableEnumerable<ILegendItem> CreateItemList(IEnumerable<ILegendItemCollection> collections)
		{
			LegendItemList list = new LegendItemList();

			foreach (ILegendItemCollection collection in collections)
			{
				foreach (ILegendItem item in collection.GetItems(false, true, false))
				{
					// An item is dropped only when attributes exist for it and set Visible false.
					LegendItemAttributes attributes = itemAttributes == null ? null : itemAttributes.FindAttributes((ILegendBoxItemCollection)item.Collection, item.Index);
					if (attributes == null || attributes.Visible)
						list.Add(item);
				}
			}

			itemCount = list.Count;
			return list;
		}

		// the collection's own text extent does not know the item attributes (hidden items, expandable items)
		private bool UsesCustomExtent(ILegendItemCollection collection)
		{
			// True whenever an attributes collection exists, even an empty one; the collection
			// argument is not consulted.
			return itemAttributes != null;
		}

		// measures each item text and key text of the collection with the legend font
		private Size MeasureCustomExtent(ILegendItemCollection collection, IGraphicsEx gx, Font font, out bool alreadyScaled, out Size keySize)
		{
			Size extent = Size.Empty;
			keySize = Size.Empty;
			// alreadyScaled is always reported true. Texts and key texts are measured separately,
			// so the widest text and the widest key may come from different items.
			alreadyScaled = true;

			foreach (ILegendItem item in collection.GetItems(false, true, false))
			{
				LegendItemAttributes attributes = itemAttributes.FindAttributes((ILegendBoxItemCollection)item.Collection, item.Index);
				if (attributes != null && !attributes.Visible)
					continue;

				string text = item.LegendText;
				if (!string.IsNullOrEmpty(text))
				{
					Size size = gx.MeasureString(text, font, 0, false).ToSize();
					extent.Width = Math.Max(extent.Width, size.Width);
					extent.Height = Math.Max(extent.Height, size.Height);
				}

				string key = item.KeyText;
				if (!string.IsNullOrEmpty(key))
				{
					Size size = gx.MeasureString(key, font, 0, false).ToSize();
					keySize.Width = Math.Max(keySize.Width, size.Width);
					keySize.Height = Math.Max(keySize.Height, size.Height);
				}
			}

			return extent;
		}

		// paints the items in cells of rows x columns inside r (less the margins), column by column
		private void PaintItems(IGraphicsEx gx, Rectangle r, PaintBar paintBar)
		{
			if (ambient == null)
				return;

			ScaleInfoBase scaleInfo = ambient.ScaleInfo;
			int scaledMarginX = scaleInfo.LogicalToPhysical(marginX);
			int scaledMarginY = scaleInfo.LogicalToPhysical(marginY);

			// Stored before the early exits, so PaintRectangle reflects the last attempted layout
			// even when nothing is drawn. With scaled margins of 6 and r 100 wide, the client area
			// starts 6 pixels in and is 88 wide.
			clientRectangle = new Rectangle(r.X + scaledMarginX, r.Y + scaledMarginY, r.Width - scaledMarginX * 2, r.Height - scaledMarginY * 2);

			if (items == null || rows == 0 || columns == 0 || clientRectangle.Width <= 0 || clientRectangle.Height <= 0)
				return;

			int cellWidth, cellHeight;
			CalcCellSize(clientRectangle, out cellWidth, out cellHeight);

			Font font = Font;
			Color color = TextColor;
			ChartPainter painter = new ChartPainter((Chart)ambient, gx, paintBar);
			painter.PrepareDataRange(false);

			expandableItems = 0;
			// Items beyond the grid's capacity are skipped: with 10 items, 3 rows and 2 columns,
			// only the first 6 are painted.
			int count = Math.Min(items.Count, rows * columns);

			using (SolidBrush textBrush = new SolidBrush(color))
			using (StringFormat format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				format.Trimming = StringTrimming.EllipsisCharacter;
				if ((style & LegendBoxStyles.Wordbreak) == 0)
					format.FormatFlags |= StringFormatFlags.NoWrap;
				if (IsRightToLeft)
					format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

				for (int id = 0; id < count; id++)
				{
					ILegendItem item = items[id];
					// Items fill columns first: with 3 rows, item 4 goes to column 1, row 1.
					int column = id / rows;
					int row = id % rows;

					// Cells are boxHeight - boxLineGap tall, leaving a gap between rows. The key
					// takes the first maxKeyWidth pixels and the text takes the rest.
					Rectangle cell = new Rectangle(clientRectangle.X + column * cellWidth, clientRectangle.Y + row * cellHeight, cellWidth, boxHeight - boxLineGap);
					Rectangle keyRect = new Rectangle(cell.X, cell.Y, maxKeyWidth, cell.Height);
					Rectangle textRect = new Rectangle(cell.X + maxKeyWidth, cell.Y, cell.Width - maxKeyWidth, cell.Height);
					Color itemColor = color;
					Font itemFont = font;

					if (itemAttributes != null)
					{
						// the attributes of the whole collection, then the item's own over them
						LegendItemAttributes collectionAttributes = itemAttributes.FindAttributes((ILegendBoxItemCollection)item.Collection);
						if (collectionAttributes != null)
							collectionAttributes.ApplyAppearance(ref itemColor, ref itemFont);
						// The font left by the collection attributes is disposed only when it
						// differs from both the legend font and the final item font.
						Font collectionFont = itemFont;
						LegendItemAttributes attributes = itemAttributes.FindAttributes((ILegendBoxItemCollection)item.Collection, item.Index);
						if (attributes != null)
							attributes.ApplyAppearance(ref itemColor, ref itemFont);
						if (collectionFont != font && collectionFont != itemFont)
							collectionFont.Dispose();
						// Only items whose attributes have children count as expandable and get a
						// marker, drawn in the legend text color.
						if (attributes != null && attributes.HasChildren)
						{
							expandableItems++;
							PaintExpandMarker(gx, textRect, color, attributes);
						}
					}

					gx.CurrentObject = item;
					PaintKey(painter, gx, item, keyRect, font, textBrush);

					string text = item.LegendText;
					if (!string.IsNullOrEmpty(text))
					{
						using (SolidBrush itemBrush = new SolidBrush(itemColor))
							gx.DrawString(text, itemFont, itemBrush, textRect, format);
					}
					if (itemFont != font)
						itemFont.Dispose();
					gx.CurrentObject = null;
				}
			}

			painter.FinishPaint();
		}

		// the marker (and the line of line galleries) of an item, or its key text
		private void PaintKey(ChartPainter painter, IGraphicsEx gx, ILegendItem item, Rectangle keyRect, Font font, Brush textBrush)
		{
			string key = item.KeyText;
			// Key text replaces the marker only when the item has key text and its collection has
			// key legends.
			if (!string.IsNullOrEmpty(key) && item.Collection.HasKeyLegends)
			{
				using (StringFormat keyFormat = new StringFormat())
				{
					keyFormat.LineAlignment = StringAlignment.Center;
					gx.DrawString(key, font, textBrush, keyRect, keyFormat);
				}
				return;
			}

			AttributesBase attributes = item.GetAttributes(painter);
			if (attributes == null)
				return;

			int centerY = keyRect.Y + keyRect.Height / 2;
			// Half a character narrower than the slot, but never less than two half line heights.
			int keyWidth = Math.Max(keyRect.Width - charWidth / 2, halfLineHeight * 2);
			Point center = new Point(keyRect.X + keyWidth / 2, centerY);

			// galleries without markers (bars, areas, pies) show a box of their fill
			if ((attributes.typeProp & GalleryProp.Marker) == 0)
			{
				// The side is two thirds of the smaller of key width and height, at least 4. A
				// keyWidth of 30 and height of 15 give a 10-pixel box centered on the key.
				int side = Math.Max(Math.Min(keyWidth, keyRect.Height) * 2 / 3, 4);
				gx.PaintRectangle(painter.GetFillBrush(attributes), painter.GetBorderPen(attributes), center.X - side / 2, centerY - side / 2, side, side);
				return;
			}

			// The line is drawn first so the marker paints over its center.
			if (item.ShouldDrawLine(attributes))
				gx.DrawLine(painter.GetMarkerPen(attributes), keyRect.X, centerY, keyRect.X + keyWidth, centerY);

			painter.PaintPointMarkerAtLocation(attributes, center);
		}

		private sealed class LegendItemList : IIndexableEnumerable<ILegendItem>
		{
			private readonly List<ILegendItem> list = new List<ILegendItem>();

			public void Add(ILegendItem item)
			{
				list.Add(item);
			}

			public int Count
			{
				get { return list.Count; }
			}

			public ILegendItem this[int index]
			{
				get { return list[index]; }
			}

			public IEnumerator<ILegendItem> GetEnumerator()
			{
				return list.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return list.GetEnumerator();
			}
		}
	}
}
