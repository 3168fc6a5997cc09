/*
 * Caches two values derived from a collection of items shown as text: how many have non-empty
 * text, and the largest measured text size. Both caches are filled lazily and dropped together by
 * ClearCount, which every insert, replace, remove and clear triggers, and so does UpdateText. Item
 * text comes from the overridable GetStringItem. The ILabelCollection indexer reaches it with
 * isUserIndex true, while counting and measuring pass false.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A collection whose items show as text (axis labels, sections, legend items): keeps how many are not empty
	// and measures the widest of them.
	internal abstract class LabelAwareCollection<T> : RequiresAmbientCollection<T>, ILabelCollection
	{
		/// <summary>
		/// -1 means not yet counted; any other value is the cached count.
		/// </summary>
		private int m_countNotEmpty = -1;
		private Size m_extent = Size.Empty;
		private bool m_extentValid;
		private bool m_extentRotated;
		private Font m_extentFont;

		protected LabelAwareCollection(IAmbient ambient, bool supportPosition, RepaintFlags repaintFlags)
			: base(ambient, supportPosition, repaintFlags)
		{
		}

		public int CountNotEmpty
		{
			get
			{
				if (m_countNotEmpty < 0)
				{
					int count = 0;
					for (int i = 0; i < Count; i++)
					{
						if (!string.IsNullOrEmpty(GetStringItem(i, false)))
							count++;
					}
					m_countNotEmpty = count;
				}
				return m_countNotEmpty;
			}
		}

		public bool IsEmpty
		{
			get { return CountNotEmpty == 0; }
		}

		// The size of the largest item text.
		public Size GetTextExtent(IGraphicsEx graphics, Font font, bool multiline, out bool rotated)
		{
			// The cached extent is reused only for the very same Font instance (reference
			// comparison); an equal but different font is measured again.
			if (m_extentValid && m_extentFont == font)
			{
				rotated = m_extentRotated;
				return m_extent;
			}
			Size extent = Size.Empty;
			rotated = false;
			for (int i = 0; i < Count; i++)
			{
				string text = GetStringItem(i, false);
				if (string.IsNullOrEmpty(text))
					continue;
				if (!multiline)
					text = text.Replace('\n', ' ');
				Size size = Size.Ceiling(graphics.MeasureString(text, font, 0, false));
				extent.Width = Math.Max(extent.Width, size.Width);
				extent.Height = Math.Max(extent.Height, size.Height);
				// Rotated is reported when a measured text still holds a line break, which can
				// only happen with multiline true, since the other path turned breaks into spaces.
				if (text.IndexOf('\n') >= 0)
					rotated = true;
			}
			m_extent = extent;
			m_extentRotated = rotated;
			m_extentFont = font;
			m_extentValid = true;
			return extent;
		}

		/// <summary>
		/// Out-of-range indexes and null items give null, so CountNotEmpty treats them as empty.
		/// Legend items give their LegendText, and other objects their ToString.
		/// </summary>
		protected virtual string GetStringItem(int index, bool isUserIndex)
		{
			if (index < 0 || index >= Count)
				return null;
			object item = this[index];
			if (item == null)
				return null;
			string text = item as string;
			if (text != null)
				return text;
			ILegendItem legendItem = item as ILegendItem;
			if (legendItem != null)
				return legendItem.LegendText;
			return item.ToString();
		}

		protected virtual void SetStringItem(int index, string value, bool isUserIndex)
		{
		}

		// An item's text changes: the cached counts and extent no longer hold.
		protected void UpdateText(int index, string value)
		{
			ClearCount();
		}

		protected void ClearCount()
		{
			m_countNotEmpty = -1;
			m_extentValid = false;
		}

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			ClearCount();
		}

		protected override void SetItem(int index, T item)
		{
			base.SetItem(index, item);
			ClearCount();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			ClearCount();
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			ClearCount();
		}

		string ILabelCollection.this[int index]
		{
			get { return GetStringItem(index, true); }
			set { SetStringItem(index, value, true); }
		}

		int ILabelCollection.Count
		{
			get { return Count; }
		}

		void ILabelCollection.Clear()
		{
			Clear();
		}
	}
}
