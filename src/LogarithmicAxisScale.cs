/*
 * Implements a logarithmic axis scale on top of the linear one: axis positions and values are
 * converted through a logarithm and a power of a configurable base, and the range bounds are
 * adjusted to fit that scale. Two settings, ShowIntermediateLabels and Base, live in private
 * fields, and each change is recorded through a PropertyManager keyed by the PropertyIndex
 * constants. Save, Load and the nested-state methods first defer to the linear base class and then
 * handle this class's own manager. The static constructor fills propertyMap before any instance
 * field initializer hands it to a new PropertyManager.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms ;
using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Logarithmic axis scale.
	/// </summary>
	public class LogarithmicAxisScale : LinearAxisScale, IPropertyManagerContainer
	{
		/// <summary>
		/// Takes the logarithm in the current base, so with base 10 a position of 1000 gives 3.
		/// Zero or negative input returns 0 instead of a NaN or an infinity.
		/// </summary>
		internal override double Unmap(double position)
		{
			if (position <= 0.0)
				return 0.0;
			if (Base == 10.0)
				return Math.Log10(position);
			if (Base == Math.E)
				return Math.Log(position);
			return Math.Log(position, Base);
		}

		/// <summary>
		/// Inverse of Unmap, raising the base to the value, so with base 10 a value of 3 gives
		/// 1000.
		/// </summary>
		internal override double Map(double value)
		{
			if (Base == Math.E)
				return Math.Exp(value);
			return Math.Pow(Base, value);
		}

		/// <summary>
		/// Multiplies max by the base and marks the axis reversed when min+max exceeds
		/// max·Base+max/Base. For example, min 50, max 1 and base 10 give 51 &gt; 10.1, so 10 is
		/// returned. Otherwise max is kept, and reversal follows the intermediate-labels flag or
		/// equal bounds.
		/// </summary>
		internal override double AdjustMax(double max, double min, ref bool isLogarithmic, ref bool isReversed)
		{
			isLogarithmic = IntermediateLabelsFlag;
			if (min + max > max * Base + max / Base)
			{
				max *= Base;
				isReversed = true;
			}
			else
				isReversed = IntermediateLabelsFlag || min == max;
			return max;
		}

		internal override void GetValuesRange(double minValue, double maxValue, double valueInterval, IAxisScale axisScale, bool anotherScale)
		{
			// We need to redefine the lower bound of the scale to be some power of the base.
			m_LowValidatedMin = -Math.Pow(this.Base, Math.Floor(Unmap(ValidatedMin)));
			// Both lower-bound fields receive the same value.
			m_LowMin = m_LowValidatedMin;
		}

		/// <summary>
		/// Makes all intermediate major labels to be displayed.
		/// </summary>
		public bool ShowIntermediateLabels
		{
			get { return this.IntermediateLabelsFlag; }
			set
			{
				// The value returned by the property manager is what is kept, not the raw
				// argument.
				this.IntermediateLabelsFlag = this.PropertyManager.Set(value, LogarithmicAxisScale.PropertyIndex.ShowIntermediateLabels);
				this.Repaint(DravoTec.WinForms.Internal.RepaintFlags.Invalidate);
			}
		}

		/// <summary>
		/// Logarithm base. Default value: 10.
		/// </summary>
		[DefaultValue(10.0)]
		public double Base
		{
			get { return this.BaseFlag; }
			set 
			{
				this.BaseFlag = this.PropertyManager.Set(value, LogarithmicAxisScale.PropertyIndex.Base); 
				// Changing the base triggers a wider repaint than ShowIntermediateLabels, which
				// only invalidates: margins, size and the data grid are included as well.
				this.Repaint(AffectedMargins | DravoTec.WinForms.Internal.RepaintFlags.SizeChanged | DravoTec.WinForms.Internal.RepaintFlags.Invalidate | DravoTec.WinForms.Internal.RepaintFlags.DataGrid);
			}
		}

		/// <summary>
		/// <linkC:AxisScale.ToString></linkC:AxisScale.ToString>
		/// </summary>
		public override string ToString()
		{
			return "Logarithmic scale";
		}

		private PropertyManager.ContainerCollection GetContainerCollection()
		{
			return null;
		}
		
		[CLSCompliant(false)]
		protected override void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, 
			out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			// This level's state is saved before the base class writes at level+1, index 0.
			// RestorePropertyManagers reads in that same order, so the two methods must stay in
			// step.
			PropertyManager.SaveState(savedPropertyManagers, level, index);
			base.ResolveNestedProperties (savedPropertyManagers, level + 1, 0, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
			// The flags are ORed so that a set or dirty property from either level is reported.
			isAnyPropertySet |= PropertyManager.IsAnySet;
			isAnyPropertyDirty |= PropertyManager.IsAnyDirty;

		}

		[CLSCompliant(false)]
		protected override void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			PropertyManager.RestoreFromState(savedPropertyManagers, level, index);
			base.RestorePropertyManagers (savedPropertyManagers, level + 1, 0, reverseOperations);
		}
		
		protected override void ResetDirty ()
		{
			base.ResetDirty ();
			PropertyManager.ResetDirty();
		}

		protected override void MakeSetDirty ()
		{
			base.MakeSetDirty ();
			PropertyManager.MakeSetDirty();
		}

		[CLSCompliant(false)]
		protected override void Save(IPersistWriter writer)
		{
			base.Save (writer);
			PropertyManager.Save(writer);
			if (PropertyManager.ShouldSerialize(writer, LogarithmicAxisScale.PropertyIndex.ShowIntermediateLabels))
				writer.Write("ShowIntermediateLabels", IntermediateLabelsFlag );
			if (PropertyManager.ShouldSerialize(writer, LogarithmicAxisScale.PropertyIndex.Base))
				writer.Write("Base", BaseFlag );
		}

		[CLSCompliant(false)]
		protected override void Load(IPersistReader reader)
		{
			base.Load(reader);
			PropertyManager.Load(reader);
			// Outside serialization style, any setting that is not read is reset to its default.
			bool resetMissing = (reader.Style & PersistStyle.Serialization) == 0;
			bool read = false;
			if (PropertyManager.ShouldSerialize(reader, LogarithmicAxisScale.PropertyIndex.ShowIntermediateLabels))
			{
				bool bool_read = false;
				read = reader.Read("ShowIntermediateLabels", ref bool_read );
				if (read)
					IntermediateLabelsFlag = PropertyManager.Set(bool_read, LogarithmicAxisScale.PropertyIndex.ShowIntermediateLabels);
			}
			if (resetMissing && !read)
				ResetShowIntermediateLabels();
			// Cleared so the result for Base does not depend on whether ShowIntermediateLabels was
			// read.
			read = false;
			if (PropertyManager.ShouldSerialize(reader, LogarithmicAxisScale.PropertyIndex.Base))
			{
				double double_read = 0.0;
				read = reader.Read("Base", ref double_read );
				if (read)
					BaseFlag = PropertyManager.Set(double_read, LogarithmicAxisScale.PropertyIndex.Base);
			}
			if (resetMissing && !read)
				ResetBase();
		}

		#region property Base

		private bool ShouldSerializeShowIntermediateLabels()
		{
			return PropertyManager.IsSet(LogarithmicAxisScale.PropertyIndex.ShowIntermediateLabels);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetShowIntermediateLabels()
		{
			IntermediateLabelsFlag = PropertyManager.Reset(LogarithmicAxisScale.PropertyIndex.ShowIntermediateLabels, false);
		}

		private bool ShouldSerializeBase()
		{
			return PropertyManager.IsSet(LogarithmicAxisScale.PropertyIndex.Base);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBase()
		{
			// Resets to 10.0, the same value set by the constructors and declared in DefaultValue.
			BaseFlag = PropertyManager.Reset(LogarithmicAxisScale.PropertyIndex.Base, 10.0);
		}

		#endregion

		#region IPropertyManagerContainer Members

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ambient">Ambient property values.</param>
		public LogarithmicAxisScale(DravoTec.WinForms.Internal.IAmbient ambient) : base (ambient)
		{
			this.BaseFlag = 10.0;
		}

		public LogarithmicAxisScale()
		{
			this.BaseFlag = 10.0;
		}

		static LogarithmicAxisScale()
		{
			// Name order must match the PropertyIndex constants: 0 is ShowIntermediateLabels and 1
			// is Base.
			propertyMap = new string[2] {"ShowIntermediateLabels", "Base"};
		}

		private static class PropertyIndex
		{
			public const int ShowIntermediateLabels = 0;
			public const int Base = 1;
		}

		#endregion

		private double BaseFlag;
		private bool IntermediateLabelsFlag;
		private static readonly string[] propertyMap;
		private PropertyManager PropertyManager = new PropertyManager(propertyMap, new int[0]);
	}
}
