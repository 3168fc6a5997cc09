namespace DravoTec.WinForms
{
	using System;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Internal;
	using System.ComponentModel;
	using SysaVo.WinForms.Internal;

	/// <summary>
	/// This class is obsolete. Use double values instead.
	/// </summary>
	[TypeConverter(typeof(DataUnitConverter))]
	public sealed class DataUnit
	{
		/// <summary>
		/// Double.NaN value means that DataValue is hidden and should not participate in calculations
		/// </summary>
		public const double Hidden 			= Double.NaN;
		
		/// <summary>
		/// Constant for ticks units
		/// </summary>
		public const int TicksUnit 			= 10000;
		
		/// <summary>
		/// Year value in DataUnit (milliseconds)
		/// </summary>
		public const double Year			= 365 * 24 * 3600 * 1000.0;
		/// <summary>
		/// Month value in DataUnit (milliseconds)
		/// </summary>
		public const double Month			= 30 * 24 * 3600 * 1000.0;
		/// <summary>
		/// Day value in DataUnit (milliseconds)
		/// </summary>
		public const double Day 			= 24 * 3600 * 1000.0;
		/// <summary>
		/// Hour value in DataUnit (milliseconds)
		/// </summary>
		public const double Hour 			= 3600 * 1000.0;
		/// <summary>
		/// Minute value in DataUnit (milliseconds)
		/// </summary>
		public const double Minute	    	= 60000.0;
		/// <summary>
		/// Second value in DataUnit (milliseconds)
		/// </summary>
		public const double Second	    	= 1000.0;
		/// <summary>
		/// MilliSecond value in DataUnit (milliseconds)
		/// </summary>
		public const double MilliSecond   	= 1.0;

		

		/// <summary>
		/// Holds either a plain number or a count of milliseconds. NaN marks the unit as hidden.
		/// </summary>
		double dataValue;
		
		/// <summary>
		/// Create an uninitialized DataUnit
		/// </summary>
		public DataUnit() 
		{
			// A default unit starts hidden, not zero.
			dataValue = Hidden;
		}
		
		/// <summary>
		/// Create DataUnit initialized with double value
		/// </summary>
		/// <param name="value"> New double value</param>
		public DataUnit(double value) 
		{
			dataValue = value;
		}
		
		/// <summary>
		/// Create DataUnit initialized with DateTime value
		/// </summary>
		/// <param name="value"> New DateTime value</param>
		public DataUnit(DateTime value) 
		{
			dataValue = DateToDouble(value);
		}
		
		/// <summary>
		/// Create DataUnit initialized with TimeSpan value
		/// </summary>
		/// <param name="value"> New TimeSpan value</param>
		public DataUnit(TimeSpan value) 
		{
			// Ticks / TicksUnit is long division, so fractions of a millisecond are dropped before
			// the double is formed: 15,000 ticks (1.5 ms) become 1.
			dataValue = value.Ticks / TicksUnit;
		}
		
		
		/// <summary>
		/// Check if double value means that DataUnit is hidden
		/// </summary>
		/// <param name="d">double value</param>
		/// <returns> True if the value is hidden</returns>
		public static bool IsValueHidden(double d) 
		{
			unchecked 
			{
				return Double.IsNaN(d);
			}
		}


		internal static double ReplaceHiddenWithZero(double value)
		{
			if (Double.IsNaN(value)) 
			{
				return 0.0;
			}
			else 
			{
				return value;
			}
		}
		
		/// <summary>
		/// Check if DataUnit is hidden
		/// </summary>
		public bool IsHidden 
		{
			get 
			{
				unchecked 
				{
					return Double.IsNaN(dataValue);
				}
			}
		}

		/// <summary>
		/// Implicit conversion of Double into DataUnit
		/// </summary>
		/// <param name="value">Value to convert</param>
		public static implicit operator DataUnit(double value) 
		{
			return new DataUnit(value);
		}
		
		/// <summary>
		/// Implicit conversion of DataUnit into Double
		/// </summary>
		/// <param name="unit">Value to convert</param>
		public static implicit operator double(DataUnit unit) 
		{
			// A null reference reads as NaN, matching == where null equals a hidden unit.
			if (unit == null) 
			{
				unchecked 
				{
					return Double.NaN;
				}
			}
			else 
			{
				return unit.dataValue;
			}
		}
		
		/// <summary>
		/// Implicit conversion of DateTime into DataUnit
		/// </summary>
		/// <param name="value">Value to convert </param>
		public static implicit operator DataUnit(DateTime value) 
		{
			return new DataUnit(value);
		}
		
		/// <summary>
		/// Implicit conversion of DataUnit into DateTime
		/// </summary>
		/// <param name="unit">Value to convert</param>
		public static implicit operator DateTime(DataUnit unit) 
		{
			if (unit == null) 
			{
				// A null unit maps to DateTime.MinValue, the date at tick zero.
				return DateTime.MinValue;
			}
			else 
			{
				return DoubleToDate(unit.dataValue);
			}
		}
		
		/// <summary>
		/// Implicit conversion of TimeSpan into DataUnit
		/// </summary>
		/// <param name="value">Value to convert</param>
		public static implicit operator DataUnit(TimeSpan value) 
		{
			return new DataUnit(value);
		}
		
		/// <summary>
		/// Implicit conversion of DataUnit into TimeSpan
		/// </summary>
		/// <param name="unit">Value to convert</param>
		public static implicit operator TimeSpan(DataUnit unit) 
		{
			if (unit == null) 
			{
				// TimeSpan.MinValue is the most negative span, not zero.
				return TimeSpan.MinValue;
			}
			else 
			{
				return DoubleToTimeSpan(unit.dataValue);
			}
		}
		
		/// <summary>
		/// Check if two DataUnit objects are equal
		/// </summary>
		public static bool operator ==(DataUnit a, DataUnit b) 
		{
			// if A and B are references to the same object, they are equal all right
			if (Object.ReferenceEquals(a, b))
				return true;
			
			// a null reference equals a hidden DataUnit.
			if (Object.ReferenceEquals(a, null))
				return b.IsHidden;
			else if (Object.ReferenceEquals(b, null))
				return a.IsHidden;

			// but if none of references is NULL, compare the values.
			return (a.dataValue == b.dataValue);
		}
		
		/// <summary>
		/// Check if two DataUnit objects are not equal
		/// </summary>
		public static bool operator !=(DataUnit a, DataUnit b) 
		{
			// Because this negates ==, a null and a hidden unit are not unequal, while two
			// separate hidden units are, since NaN never equals NaN.
			return !(a == b);
		}
		
		/// <summary>
		/// Check if DataUnit equals another DataUnit object
		/// </summary>
		public override bool Equals(object obj) 
		{
			DataUnit du = obj as DataUnit;

			// This calls the overloaded !=, which treats a hidden du as null. A hidden du
			// therefore falls through and equals this unit only when this unit is hidden too, so
			// Equals calls two hidden units equal, unlike ==.
			if (du != null)
			{
				return (du.dataValue == dataValue);
			}

			// A null or non-DataUnit argument equals this unit exactly when this unit is hidden.
			return IsValueHidden(dataValue);
		}
		
		/// <summary>
		/// Convert DataUnit value to string
		/// </summary>
		public override string ToString() 
		{
			unchecked 
			{
				if (IsValueHidden(dataValue)) 
				{
					return "Hidden";
				}
			}
			// Formatted with the current culture, so the decimal separator can differ between
			// machines.
			return dataValue.ToString();
		}
		
		/// <summary>
		/// Generate hash code for DataUnit
		/// </summary>
		[HiddenAPI]
		public override int GetHashCode() 
		{
			return dataValue.GetHashCode();
		}
		
		
		/// <summary>
		/// Convert DateTime value to double
		/// </summary>
		public static double DateToDouble(DateTime d) 
		{
			// Integer division by 10,000 ticks per millisecond truncates to whole milliseconds, so
			// 25,999 ticks give 2.
			return d.Ticks / TicksUnit;
		}
		
		/// <summary>
		/// Convert double value to DateTime
		/// </summary>
		public static DateTime DoubleToDate(double d) 
		{
			// Multiplying back gives ticks, and the cast to long truncates toward zero, so 1.99999
			// ms becomes 19,999 ticks.
			return new DateTime((long) (d * TicksUnit));
		}
		
		/// <summary>
		/// Convert TimeSpan value to double
		/// </summary>
		public static double TimeSpanToDouble(TimeSpan t) 
		{
			// Same truncation as DateToDouble, and negative spans round toward zero, so -15,000
			// ticks give -1.
			return t.Ticks / TicksUnit;
		}
		
		/// <summary>
		/// Convert double value to TimeSpan
		/// </summary>
		public static TimeSpan DoubleToTimeSpan(double d) 
		{
			return new TimeSpan((long) (d * TicksUnit));
		}
		

	}
}
