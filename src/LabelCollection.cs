/*
 * Holds chart labels as a string list that can be written at any index. The list grows with empty
 * strings to reach that index. When UseData is set and an ambient exists, indexes through the
 * IList indexer first go through the scale data's point-index mapping. EmptyLabelCollection is one
 * shared object that always reports no labels and ignores writes.
 */
namespace DravoTec.WinForms {
	using DravoTec.WinForms.Internal;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using SysaVo.WinForms.Internal;

	sealed class LabelCollection : LabelAwareCollection<string>, IRequiresAmbient, ILabelCollection, IList<string> {
		bool m_useData;

		public LabelCollection() : this(null) {}
      
		/// <summary>
		/// A change to any label makes the base request a repaint of all four margins, a relayout
		/// and an invalidate.
		/// </summary>
		internal LabelCollection(IAmbient ambient) : base(ambient, false, RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.Invalidate | RepaintFlags.RecalcLayout | RepaintFlags.ApplyToAll) { }
      
		/// <summary>
		/// The legend box is reloaded after Ambient is set, so it picks up labels from the new
		/// ambient.
		/// </summary>
		void IRequiresAmbient.SetAmbient(IAmbient ambient) {
			Ambient = ambient;
			ambient.ReloadLegendBox();
		}

		internal bool UseData {
			get {
				return m_useData;
			}
			set {
				m_useData = value;
			}
		}

		/// <summary>
		/// Adds items until Count reaches index + 1. For example, with Count 2 and index 4, the
		/// loop adds three empty strings, so index 4 exists.
		/// </summary>
		void IncreaseToFit(int index) {
			for (int i = index + 1, count = Count; i > count; count++) {
				Add(String.Empty);
			}
		}

		/// <summary>
		/// A raw index outside 0..Count-1 gives null before any mapping is done.
		/// </summary>
		protected override string GetStringItem(int index, bool isUserIndex) {
			if (index >= Count) {
				return null;
			}
			if (index < 0) {
				return null;
			}
			if (isUserIndex && m_useData && Ambient != null) {
				index = Ambient.ScaleInfo.m_data.GetPointIndex(index);
			}
			return this[index];
		}

		/// <summary>
		/// A negative user index counts from 0, so -1 becomes 0 and -3 becomes 2. That value then
		/// goes through GetPointIndex, while non-negative values go through
		/// GetPointIndexFromOffset.
		/// </summary>
		protected override void SetStringItem(int index, string value, bool isUserIndex) {
			if (isUserIndex) {
				if (index >= 0) {
					if (m_useData && Ambient != null) {
						index = Ambient.ScaleInfo.m_data.GetPointIndexFromOffset(index);
					}
				} else {
					index = -(index + 1);
					if (m_useData && Ambient != null) {
						index = Ambient.ScaleInfo.m_data.GetPointIndex(index);
					}
				}
			}
			// The list must be padded before UpdateText and the assignment, or a new index would
			// be out of range.
			IncreaseToFit(index);
			UpdateText(index, value);
			this[index] = value;
		}

		string IList<string>.this[int index] {
			get {
				return GetStringItem(index, true);
			}
			set {
				SetStringItem(index, value, true);
			}
		}

		/// <summary>
		/// ClearCount runs after the base has removed the items.
		/// </summary>
		protected override void ClearItems() {
			base.ClearItems();
			ClearCount();
		}

		protected override void PrepareItemBeforeAdding(string item, int index) {
		}
	}

	internal sealed class EmptyLabelCollection : ILabelCollection {
		static ILabelCollection instance;

		/// <summary>
		/// The first call creates the shared instance, and later calls return that same object.
		/// </summary>
		internal static ILabelCollection GetInstance() {
			if (instance == null) {
				instance = new EmptyLabelCollection();
			}
			return instance;
		}

		int ILabelCollection.Count {
			get {
				return 0;
			}
		}

		int ILabelCollection.CountNotEmpty {
			get {
				return 0;
			}
		}

		Size ILabelCollection.GetTextExtent(IGraphicsEx graphics, Font font, bool multiline, out bool rotated) {
			rotated = false;
			return Size.Empty;
		}

		bool ILabelCollection.IsEmpty {
			get {
				return true;
			}
		}

		string ILabelCollection.this[int index] {
			get {
				return String.Empty;
			}
			set {
			}
		}

		void ILabelCollection.Clear() {
		}
	}
}
