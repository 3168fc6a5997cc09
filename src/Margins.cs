/*
 * Holds four integer margins and tracks for each one whether it was set or changed, using one
 * PropertyManager slot per side (Left=0, Top=1, Right=2, Bottom=3). Property setters store the
 * value through that slot and then ask the ambient object to repaint, with flags that name the
 * side that changed. Persistence goes through the same slots: Save and Load write or read only the
 * sides the manager chooses to serialize, and the nested save/restore methods hand the manager's
 * state to a binary stream. Setters and Reset call ambient.Repaint, so an ambient must be given
 * first, either through the internal constructor or through SetAmbient.
 */
using System;
using System.ComponentModel;
using System.IO;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <public summary="yes"/>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Margins : IPropertyManagerContainer, IPersistable, IMarginCreator, IRequiresAmbient
	{
		#region internal data
		/// <summary>
		/// One tracked slot per entry in names; the MarginIndex constants are the slot numbers.
		/// </summary>
		PropertyManager pm = new PropertyManager(names, new int[0]);
		/// <summary>
		/// True only when all four sides are zero, which is also the state after Reset; ToString
		/// reports this case as "Auto".
		/// </summary>
		internal bool Auto
		{
			get
			{
				return (left == 0 &&
						top == 0 &&
						right == 0 &&
						bottom == 0);
			}
		}
		/// <summary>
		/// Order must match MarginIndex, since slot i is persisted under names[i].
		/// </summary>
		static readonly string[] names = new string[] { "Left", "Top", "Right", "Bottom" };
		/// <summary>
		/// Stays null after the public parameterless constructor until SetAmbient is called.
		/// </summary>
		DravoTec.WinForms.Internal.IAmbient ambient;
		
		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// Writes the manager's state for this nesting level and index to the shared stream.
			pm.SaveState(savedPropertyManagers, level, index);

			// Tells the caller whether any of the four sides is set or dirty.
			isAnyPropertySet = pm.IsAnySet;
			isAnyPropertyDirty = pm.IsAnyDirty;
		}
		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}
		
		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			pm.RestoreFromState(savedPropertyManagers, level, index);
		}
		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}
		
		protected virtual void ResetDirty()
		{
			pm.ResetDirty();
		}
		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}
		
		protected virtual void MakeSetDirty()
		{
			pm.MakeSetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}
		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			// The manager's own data is written first, then each side under its property name, but
			// only when its slot should be serialized.
			pm.Save(writer);

			if (pm.ShouldSerialize(writer, MarginIndex.Left2))
				writer.Write("Left", left);
			if (pm.ShouldSerialize(writer, MarginIndex.Top2))
				writer.Write("Top", top);
			if (pm.ShouldSerialize(writer, MarginIndex.Right2))
				writer.Write("Right", right);
			if (pm.ShouldSerialize(writer, MarginIndex.Bottom2))
				writer.Write("Bottom", bottom);
		}
		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}
		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			pm.Load(reader);
			// When the reader's style lacks ControlBasics, a side that is not read is reset to 0.
			// Otherwise it keeps its current value. For example, with ControlBasics present and no
			// "Top" entry, top is unchanged.
			bool resetMissing = (reader.Style & RuntimeStyle.ControlBasics) == 0;
			// The reads fill these by ref; the zeros only matter if a read leaves them untouched.
			int temp3 = 0;
			int temp4 = 0;
			int temp5 = 0;
			int temp6 = 0;

			// Set marks the slot and returns the value to store. Load never repaints, unlike the
			// property setters.
			if (pm.ShouldSerialize(reader, MarginIndex.Left2) && reader.Read("Left", ref temp6))
				left = pm.Set(temp6, MarginIndex.Left2);
			else if (resetMissing)
				ResetLeft();

			if (pm.ShouldSerialize(reader, MarginIndex.Top2) && reader.Read("Top", ref temp4))
				top = pm.Set(temp4, MarginIndex.Top2);
			else if (resetMissing)
				ResetTop();

			if (pm.ShouldSerialize(reader, MarginIndex.Right2) && reader.Read("Right", ref temp3))
				right = pm.Set(temp3, MarginIndex.Right2);
			else if (resetMissing)
				ResetRight();

			if (pm.ShouldSerialize(reader, MarginIndex.Bottom2) && reader.Read("Bottom", ref temp5))
				bottom = pm.Set(temp5, MarginIndex.Bottom2);
			else if (resetMissing)
				ResetBottom();
		}

	    #endregion
		#region MarginIndex
		/// <summary>
		/// Slot numbers shared by pm calls and by the names array order.
		/// </summary>
		private static class MarginIndex
		{
			public const int Left2 = 0;
			public const int Top2 = 1;
			public const int Right2 = 2;
			public const int Bottom2 = 3;
		}
		#endregion
		#region ShouldSerialize, Reset
		/// <summary>
		/// The ShouldSerializeX and ResetX pairs follow the WinForms designer convention that is
		/// found by reflection. They let the designer persist only the sides that were set.
		/// </summary>
		private bool ShouldSerializeLeft()
		{
			return pm.IsSet(MarginIndex.Left2);
		}

		/// <public summary="yes"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetLeft()
		{
			// Clears the slot and stores its default of 0. No repaint is requested here.
			left = pm.Reset(MarginIndex.Left2, 0);
		}

		private bool ShouldSerializeTop()
		{
			return pm.IsSet(MarginIndex.Top2);
		}

		/// <public summary="yes"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTop()
		{
			top = pm.Reset(MarginIndex.Top2, 0);
		}

		private bool ShouldSerializeRight()
		{
			return pm.IsSet(MarginIndex.Right2);
		}

		/// <public summary="yes"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetRight()
		{
			right = pm.Reset(MarginIndex.Right2, 0);
		}

		private bool ShouldSerializeBottom()
		{
			return pm.IsSet(MarginIndex.Bottom2);
		}

		/// <public summary="yes"/>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBottom()
		{
			bottom = pm.Reset(MarginIndex.Bottom2, 0);
		}

		#endregion
		#region Members
		int left;
		
		/// <public name="left" summary="yes"/>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Margins.Left")]
		[DefaultValue(0)]
		public int Left
		{
			get
			{
				return left;
			}
			set
			{
				// Record the value in slot 0, then repaint the left margin and signal a size
				// change.
				left = pm.Set(value, MarginIndex.Left2);
				ambient.Repaint(RepaintFlags.LeftMargin | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		
		int top;
		
		/// <public name="top" summary="yes"/>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Margins.Top")]
		[DefaultValue(0)]
		public int Top
		{
			get
			{
				return top;
			}
			set
			{
				// Same pattern as Left, using slot 1 and the TopMargin flag.
				top = pm.Set(value, MarginIndex.Top2);
				ambient.Repaint(RepaintFlags.TopMargin | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		
		int right;
		
		/// <public name="right" summary="yes"/>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Margins.Right")]
		[DefaultValue(0)]
		public int Right
		{
			get
			{
				return right;
			}
			set
			{
				// Slot 2, with the RightMargin flag.
				right = pm.Set(value, MarginIndex.Right2);
				ambient.Repaint(RepaintFlags.RightMargin | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}
		
		int bottom;
		
		/// <public name="bottom" summary="yes"/>
		[NotifyParentProperty(true)]
		[LocalizedDescription("Margins.Bottom")]
		[DefaultValue(0)]
		public int Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				// Slot 3, with the BottomMargin flag.
				bottom = pm.Set(value, MarginIndex.Bottom2);
				ambient.Repaint(RepaintFlags.BottomMargin | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
			}
		}

		/// <public summary="yes"/>
		public void Reset()
		{
			// The per-side resets do not repaint, so one combined repaint covering all four sides
			// follows.
			ResetTop();
			ResetLeft();
			ResetBottom();
			ResetRight();
			ambient.Repaint(RepaintFlags.LeftMargin | RepaintFlags.TopMargin | RepaintFlags.RightMargin | RepaintFlags.BottomMargin | RepaintFlags.SizeChanged | RepaintFlags.Invalidate);
		}
		#endregion

		void IRequiresAmbient.SetAmbient(DravoTec.WinForms.Internal.IAmbient ambient)
		{
			// Later setters, Reset and CreateNew use this ambient.
			this.ambient = ambient;
		}

		Margins IMarginCreator.CreateNew()
		{
			// The new instance shares this ambient but gets its own manager, so all four sides
			// start at 0.
			return new Margins(ambient);
		}

		internal Margins(DravoTec.WinForms.Internal.IAmbient ambient)
		{
			this.ambient = ambient;
		}

		/// <public summary="yes"/>
		[Browsable(false)]
		public Margins()
		{
		}
		#region ToString override
		/**	<summary>Overrides System.Object.ToString().
		/// </summary>
		**/
		public override string ToString()
		{
			// For example, all zeros gives "Auto", while left=5 with the rest zero gives
			// "Left=5,Top=0,Right=0,Bottom=0". The invariant culture keeps the format the same on
			// every locale.
			if (!Auto)
				return String.Format(System.Globalization.CultureInfo.InvariantCulture, "Left={0},Top={1},Right={2},Bottom={3}", left, top, right, bottom);
			else
				return "Auto";
		}
		#endregion
	}
}
