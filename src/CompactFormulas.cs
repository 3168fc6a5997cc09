namespace DravoTec.WinForms
{
	using System;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.DataTransform;
	using System.Windows.Forms;
	using SysaVo.WinForms;

	#region CompactFormulas

	/// <summary>
	/// A class to provide compact functions for time series with equidistant
	/// timestamps.
	/// </summary>
	public sealed class CompactFormulas 
	{
		// private constructor prevents external creation of CompactFormula objects.
		private CompactFormulas() 
		{
		}
		
		// function that calculates the Min compact value of an array of data.
		private static double Minimum(IDataArray data,Int32 groupIndex,Int32 patternIndex,Int32 lastIndex)
		{
			// Starting at positive infinity lets any point replace it; an empty range (lastIndex
			// below patternIndex) or a range of only NaN points returns positive infinity.
			Double pointValue,result = Double.PositiveInfinity;
			Int32 index = patternIndex;
			
			while (index <= lastIndex)
			{
				pointValue = (Double)data[groupIndex,index];
				// A NaN point fails this test, so a hidden point never becomes the minimum.
				if (pointValue < result)
				{
					result = pointValue;
				}
				index++;
			}
			return result;
		}
		
		
		// function that calculates the Max compact value of an array of data.
		private static double Maximum(IDataArray data,Int32 groupIndex,Int32 patternIndex,Int32 lastIndex)
		{
			// Mirrors Minimum: an empty or all-NaN range returns negative infinity, and NaN points
			// are never picked.
			Double pointValue,result = Double.NegativeInfinity;
			Int32 index = patternIndex;
           
			while (index <= lastIndex)
			{
				pointValue = (Double)data[groupIndex,index];
				if (pointValue > result)
				{
					result = pointValue;
				}
				index++;
			}
			return result;

		}
		
		// function that calculates the Average compact value of an array of data.
		static double AverageValue(IDataArray data,Int32 groupIndex,Int32 patternIndex,Int32 lastIndex)
		{
			Double result = 0;
			Int32 index = patternIndex;
				
			while (index <= lastIndex)
			{
				// One NaN point makes the whole average NaN, because hidden points are not skipped
				// here.
				result += (Double)data[groupIndex,index];
				index++;
			}
			// The divisor counts both ends, so indexes 4..7 give 4 points. An empty range with
			// lastIndex one below patternIndex divides 0 by 0 and yields NaN.
			return result/(lastIndex-patternIndex+1);
		}
		
		// function that calculates the First compact value of an array of data.
		static double FirstValue(IDataArray data,Int32 groupIndex,Int32 firstIndex,Int32 lastIndex)
		{
			// Only the range start is read, so the range must hold at least one point.
			return (Double)data[groupIndex,firstIndex];
		}
		
		// function that calculates the Last compact value of an array of data.
		static double LastValue(IDataArray data,Int32 groupIndex,Int32 firstIndex,Int32 lastIndex)
		{
			return (Double)data[groupIndex,lastIndex];
		}
		
		
		
		/// <summary>
		/// groupIndex picks the rule: series 0 takes the range minimum, series 2 the maximum, and
		/// any other series, including 1, its last value.
		/// </summary>
		static double HiLowCloseValue(IDataArray data,Int32 groupIndex,Int32 firstIndex,Int32 lastIndex) 
		{
			switch (groupIndex) 
			{
				
				case 0:
					return Minimum(data,groupIndex,firstIndex,lastIndex);
				case 2:
					return Maximum(data,groupIndex,firstIndex,lastIndex);
				default:
					return LastValue(data,groupIndex,firstIndex,lastIndex);

			}
		}
		
		
		/// <summary>
		/// Series 0 gets the minimum, 1 the first value, 3 the maximum, and every other series,
		/// including 2, the last value.
		/// </summary>
		static double OpenHiLowCloseValue(IDataArray data,Int32 groupIndex,Int32 firstIndex,Int32 lastIndex) 
		{
			
			switch (groupIndex) 
			{
				
				case 0:
					return Minimum(data,groupIndex,firstIndex,lastIndex);
				case 1:
					return FirstValue(data,groupIndex,firstIndex,lastIndex);
				case 3:
					return Maximum(data,groupIndex,firstIndex,lastIndex);
				default:
					return LastValue(data,groupIndex,firstIndex,lastIndex);

			}
		}

		
		/// <summary>
		/// Minimum value of a pattern
		/// </summary>
		public static CompactFormulaHandler Min 
		{
			get
			{
				// Each read builds a new delegate, so two reads give distinct instances that still
				// compare equal as delegates.
				return new CompactFormulaHandler(Minimum);
			}
			
		}
		
		/// <summary>
		/// Maximum value of a pattern
		/// </summary>
		public static CompactFormulaHandler Max 
		{
			get
			{
				return new CompactFormulaHandler(Maximum);
			}
			
		}
		/// <summary>
		/// Average value of a pattern
		/// </summary>
		public static CompactFormulaHandler Average 
		{
			get
			{
				return new CompactFormulaHandler(AverageValue);
			}
			
		}
		
		/// <summary>
		/// First value of a pattern
		/// </summary>
		public static CompactFormulaHandler First 
		{
			get
			{
				return new CompactFormulaHandler(FirstValue);
			}
			
		}
		
	
		/// <summary>
		/// Last value of a pattern
		/// </summary>
		public static CompactFormulaHandler Last
		{
			get
			{
				return new CompactFormulaHandler(LastValue);
			} 
		}
		
		/// <summary>
		/// This formula produces a compacted chart with the lowest, highest and last data points.
		/// This compact formula is suitable for time charts where only one series is used.
		/// </summary>
		public static CompactFormulaHandler HiLowClose
		{
			get
			{
				return new CompactFormulaHandler(HiLowCloseValue);
			} 
		}

		/// <summary>
		/// This formula produces a compacted chart with the first, last, lowest and highest data points.
		/// This compact formula is suitable for Open-High-Low-Close charts, where 4 series are used sharing
		/// the same time axis (like when you use data from MetaStock, an archive format without redundant 
		/// DataSeries information).
		/// </summary>
		public static CompactFormulaHandler OpenHiLowClose
		{
			get
			{
				return new CompactFormulaHandler(OpenHiLowCloseValue);
			} 
		}
	}
	#endregion CompactFormulas
}
