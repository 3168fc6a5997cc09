/*
 * Holds an axis's gridline visibility and tick-mark style, and records through a PropertyManager
 * which of the two properties were explicitly set. Each setter passes its value through the
 * manager and then asks the ambient, if there is one, to repaint. Defaults depend on Major and
 * ForceHide, and changing ForceHide resets both properties so they take the new defaults. Load
 * reads a property only when the manager says it should be serialized, and outside template style
 * it resets any property the stream lacks. Manager state is saved and restored at one nesting
 * level before the base class handles the next level.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Permissions;

using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal;


namespace DravoTec.WinForms
{
	/// <summary>
	/// Controls the gridlines and tickmarks attributes of an axis.
    /// </summary>
    /// <remarks>
    /// <para>
    /// GridLine objects support serialization.  
    /// </para>
    /// </remarks>
	[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
	public sealed class GridLine : Line, IPropertyManagerContainer, IPersistable
	{
		/// <summary>
		/// The static constructor fills propertyNames before any instance exists, so the field
		/// initializer of propertyManager sees the array; the order here must match the
		/// PropertyIndex constants.
		/// </summary>
		static GridLine() 
		{
			propertyNames=new string[] {"Visible", "TickMark"};
		}

		private PropertyManager propertyManager=new PropertyManager(propertyNames, new int[0]);
		private static readonly string[] propertyNames;
		private bool isMajor;
		private bool isVisible;
		private TickMark tickMark;
		private bool forceHide;

		private PropertyManager.ContainerCollection GetContainers() 
		{
			return null;
		}

		#region IPropertyManagerContainer Members

		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations,
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// This manager takes the slot at the given level and index, and base data goes one
			// level deeper at index 0; RestorePropertyManagers must read in this same order.
			propertyManager.SaveState(savedPropertyManagers, level, index);

			base.ResolveNestedProperties(savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);

			// The base's flags are OR-ed with this manager's, so either side having a set or dirty
			// property makes the result true.
			isAnyPropertySet   |= propertyManager.IsAnySet;
			isAnyPropertyDirty |= propertyManager.IsAnyDirty;
		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			// Mirrors ResolveNestedProperties: this level first, then the base at level + 1.
			propertyManager.RestoreFromState(savedPropertyManagers, level, index);

			base.RestorePropertyManagers(savedPropertyManagers, level + 1, 0, reverseOperations);
		}

#endregion

#region ElementBase Members

		protected override void ResetDirty() 
		{
			base.ResetDirty();
			propertyManager.ResetDirty();
		}

		protected override void MakeSetDirty()
		{
			base.MakeSetDirty();
			propertyManager.MakeSetDirty();
		}

#endregion

#region Element Members

		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save(writer);

			// Save all the fillings
			propertyManager.Save(writer);

			if (propertyManager.ShouldSerialize(writer, PropertyIndex.VisibleIndex))
				writer.Write("Visible", isVisible);
			if (propertyManager.ShouldSerialize(writer, PropertyIndex.TickMarkIndex))
				writer.WriteEnum("TickMark", (ulong)(int)tickMark, typeof(TickMark));
		}


		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);

			bool b;

			// Load all the fillings
			propertyManager.Load(reader);

			// Without the Template style flag, a property missing from the stream is reset to its
			// default; template loads leave current values untouched.
			bool resetMissing = (((IPersistBase)reader).Style & SerializationStyle.Template) == 0;

			// b is cleared per property so that a successful earlier read cannot suppress the
			// reset of this one.
			b = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.VisibleIndex))
			{
				bool visible = false;
				b = reader.Read("Visible", ref visible);
				if (b)
					isVisible = propertyManager.Set(visible, PropertyIndex.VisibleIndex);
			}
			if (resetMissing && !b)
				ResetVisible();

			b = false;
			if (propertyManager.ShouldSerialize(reader, PropertyIndex.TickMarkIndex))
			{
				// ReadEnum reports through b whether the value was found, which drives both the
				// Set and the reset below.
				TickMark t = (TickMark)reader.ReadEnum("TickMark", typeof(TickMark), out b);
				if (b)
					tickMark = propertyManager.Set(t, PropertyIndex.TickMarkIndex);
			}
			if (resetMissing && !b)
				ResetTickMark();
		}

		/// <summary>
		/// Returns whether Visible should be persisted.
		/// </summary>
		/// <returns></returns>
		internal bool ShouldSerializeVisible() 
		{
			return propertyManager.IsSet(PropertyIndex.VisibleIndex);
		}

		/// <summary>
		/// Resets the gridline visibility state.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetVisible() 
		{
			// Reset returns the default it stores, keeping the field in step with the manager; for
			// example, a major gridline without ForceHide resets to visible.
			isVisible = propertyManager.Reset<bool>(PropertyIndex.VisibleIndex, DefaultVisible);
			RepaintIfPossible();
		}
		
		/// <summary>
		/// Returns whether TickMark should be persisted.
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeTickMark() 
		{
			return propertyManager.IsSet(PropertyIndex.TickMarkIndex);
		}

		/// <summary>
		/// Resets the gridline TickMark state.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTickMark()
		{
			tickMark = propertyManager.Reset<TickMark>(PropertyIndex.TickMarkIndex, DefaultTickmark);
			RepaintIfPossible();
		}

#endregion

		/// <summary>
		/// Initializes the GridLine class.
		/// </summary>
		public GridLine() : this((IAmbient)null){}
		
		internal GridLine(IAmbient ambient) 
			: base(ambient, ElementColor.AxesAndGridlines)
		{
			// Starts at Outside, which matches DefaultTickmark while forceHide is still false;
			// isVisible starts false, matching DefaultVisible while isMajor is false.
			tickMark=DravoTec.WinForms.TickMark.Outside;
		}
	
		private bool DefaultVisible
		{
			get 
			{ 
				// Only major gridlines default to visible, and ForceHide turns that off; minor
				// gridlines default to hidden either way.
				return isMajor?!forceHide:false;
			}
		}

		private TickMark DefaultTickmark
		{
			get 
			{ 
				return forceHide?DravoTec.WinForms.TickMark.None:DravoTec.WinForms.TickMark.Outside;
			}
		}

#region GridLine Properties

		internal bool ForceHide	
		{
			get 
			{
				return forceHide;
			}
			set 
			{ 
				// The field must change before the resets, because they read the defaults from it.
				forceHide=value;
				ResetVisible();
				ResetTickMark();
			}
		}

        internal bool Major
        {
            get 
            {
                return isMajor;
            }
            set 
            {
                // Unlike ForceHide, changing Major does not reset Visible; the new default applies
                // only on the next reset.
                isMajor = value;
            }
        }

		/// <summary>
		/// Gets the default dash style of the gridlines.
		/// </summary>
        protected override System.Drawing.Drawing2D.DashStyle DefaultStyle
        {
            get
            {
                return System.Drawing.Drawing2D.DashStyle.Solid;
            }
        }

        private void RepaintIfPossible() 
        {
			// With no ambient, as after the public constructor, changes are only stored.
			if ( Ambient != null )
			{
				Ambient.Repaint(RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Returns a user-readable string describing this object.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "Gridlines and Tickmarks attributes";
		}


		/// <summary>
		/// Controls whether the gridlines should be displayed or not.
		/// </summary>
        [NotifyParentProperty(true)]
        [LocalizedDescription("GridLine.Visible")]
		public bool Visible
		{
			get
			{
				return isVisible;
			} 
			set 
			{ 
				// The value returned by Set is kept, so the field matches what the manager
				// recorded.
				isVisible=propertyManager.Set(value, PropertyIndex.VisibleIndex);
				RepaintIfPossible();
			}
		}
        
		/// <summary>
		///Defines the tickmarks appearance for the GridLine. This is a 
		///complement to the gridlines appearance.
		/// </summary>
        [LocalizedDescription("GridLine.TickMark")]
        [NotifyParentProperty(true)]
		public TickMark TickMark
		{
			get
			{
				return tickMark;
			} 
			set 
			{ 
				tickMark=propertyManager.Set(value, PropertyIndex.TickMarkIndex);
				RepaintIfPossible();
			}
		}

#endregion

		/// <summary>
		/// Indexes into propertyNames, so Visible is 0 and TickMark is 1.
		/// </summary>
		private static class PropertyIndex
		{
			public const int VisibleIndex = 0;
			public const int TickMarkIndex = 1;
		}
	}
}
