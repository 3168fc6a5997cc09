/*
 * Keeps collection items wired to a shared ambient. Each inserted or replaced item gets the
 * collection's ambient and, if positions are on, its index. Inserts, removals and clears ask the
 * ambient to repaint with the flags given at construction. Setting a new ambient pushes it to
 * every current item. AmbientUtils holds the type-checked setters used here, plus PropertyManager
 * helpers that fall back to ambient colour, font or culture.
 */
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal 
{
	internal class RequiresAmbientCollection<T> : TraceableCollection<T>, IRequiresAmbient, System.IDisposable 
	{
		/// <summary>
		/// Starts with no ambient, so items added before SetAmbient keep their own ambient and no
		/// repaint is requested.
		/// </summary>
		protected RequiresAmbientCollection(bool supportPosition, RepaintFlags repaintFlags):this(null, supportPosition, repaintFlags)
		{}

		protected internal RequiresAmbientCollection(IAmbient ambient, bool supportPosition, RepaintFlags repaintFlags) 
		{
			m_ambient = ambient;
			m_repaintFlags = repaintFlags;
			m_supportPosition = supportPosition;
		}

		void IRequiresAmbient.SetAmbient(IAmbient ambient) 
		{
			SetAmbient(ambient);
		}
		
		/// <summary>
		/// Stores the ambient first, then forwards it to every current item; a null ambient is
		/// forwarded too.
		/// </summary>
		protected virtual void SetAmbient(IAmbient ambient) 
		{
			m_ambient = ambient;
			foreach (T item in this) AmbientUtils.SetAmbient(item, ambient);
		}

		void System.IDisposable.Dispose() 
		{
			foreach (object obj in Items) 
			{
				System.IDisposable disposable = obj as System.IDisposable;
				if (disposable != null) disposable.Dispose();
			}
		}

		protected void Repaint(RepaintFlags flags) 
		{
			if (m_ambient != null) m_ambient.Repaint(flags);
		}
		
		/// <summary>
		/// Runs before the base class stores the item, so the item already holds its index and
		/// ambient when it enters the list.
		/// </summary>
		protected virtual void PrepareItemBeforeAdding(T item, int index) 
		{
			if (m_supportPosition) SetPosition(item, index);
			if (m_ambient != null) AmbientUtils.SetAmbient(item, m_ambient);
		}

		protected IAmbient Ambient 
		{
			get  { return m_ambient; }
			set  { m_ambient = value; }
		}

		private static void SetPosition(object item, int index) 
		{
			if (item is IRequiresIndex) ((IRequiresIndex) item).SetIndex(index);
		}

        /// <summary>
        /// Replacing an item neither renumbers others nor requests a repaint; the new item just
        /// takes the index of its slot.
        /// </summary>
        protected override void  SetItem(int index, T item)
        {
 	        PrepareItemBeforeAdding(item, index);
            base.SetItem(index, item);
        }

		protected override void InsertItem(int index, T item) 
		{
			PrepareItemBeforeAdding(item, index);
			base.InsertItem(index, item);
			if (m_supportPosition) 
			{
				// Inserting at 2 shifts the items that were at 2 and beyond to 3 and beyond, so
				// every later item is renumbered.
				for (int i = index + 1; i < Items.Count; i++) SetPosition(Items[i], i);
			}
			Repaint(m_repaintFlags);
		}

		protected override void RemoveItem(int index) 
		{
			base.RemoveItem(index);
			if (m_supportPosition) 
			{
				// Items from the removed slot onward moved down by one, so renumbering starts at
				// index itself.
				for (int i = index; i < Items.Count; i++) SetPosition(Items[i], i);
			}
			Repaint(m_repaintFlags);
		}

		protected override void ClearItems() 
		{
			base.ClearItems();
			Repaint(m_repaintFlags);
		}
		
		private IAmbient m_ambient;
		private bool m_supportPosition;
		private RepaintFlags m_repaintFlags;
}

	[System.CLSCompliant(false)]
	public static class AmbientUtils 
	{
		public static void SetAmbient(object obj, IAmbient ambient) 
		{
			if (obj == null) return;
			IRequiresAmbient requiresAmbient = obj as IRequiresAmbient;
			if (requiresAmbient == null) return;
			requiresAmbient.SetAmbient(ambient);
		}

		public static void SetFrameAmbient(object obj, IFrameAmbient ambient) 
		{
			if (obj == null) return;
			IRequiresFrameAmbient requiresAmbient = obj as IRequiresFrameAmbient;
			if (requiresAmbient == null) return;
			requiresAmbient.SetAmbient(ambient);
		}

		public static void SetDisplayAmbient(object obj, IDisplayAmbient ambient) 
		{
			if (obj == null) return;
			IRequiresDisplayAmbient requiresAmbient = obj as IRequiresDisplayAmbient;
			if (requiresAmbient == null) return;
			requiresAmbient.SetAmbient(ambient);
		}
		
		public static System.Drawing.Color GetColor(this PropertyManager manager, IDisplayAmbient ambient, System.Drawing.Color color, int propertyIndex, ElementColor elementColor) 
		{
			return manager.Get<System.Drawing.Color>(color, propertyIndex, ()=> { return ambient != null ? ambient.GetElementColor(elementColor) : System.Drawing.Color.Empty; });
		}

		public static System.Drawing.Font GetFont(this PropertyManager manager, IDisplayAmbient ambient, System.Drawing.Font font, int propertyIndex) 
		{
			return manager.Get<System.Drawing.Font>(font, propertyIndex, ()=> { return ambient != null ? ambient.AmbientFont : SerializerBase.DefaultFont(); });
		}

		public static System.Globalization.CultureInfo GetCulture(this PropertyManager manager, IAmbient ambient, System.Globalization.CultureInfo culture, int propertyIndex) 
		{
			// The cast requires any non-null ambient to implement IStringAmbient; without an
			// ambient the current culture is used.
			return manager.Get<System.Globalization.CultureInfo>(culture, propertyIndex, ()=> { return ambient != null ? ((IStringAmbient) ambient).Culture : System.Globalization.CultureInfo.CurrentCulture; });
		}
	}
}
