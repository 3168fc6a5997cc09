/*
 * Time axis scale that supplies its own table of tick ranges to the shared date-time scale logic.
 * It sets ticks after the base range adjustment and rounds label values up to multiples of the
 * current offset. It resolves the next tick by scanning the element's data points across one
 * offset from the resolved value.
 */
using System;

namespace DravoTec.WinForms
{
	internal sealed class TimeScale : DateTimeAxisScale, IAxisScale
	{
		private static readonly DateTimeAxisScale.TickRange[] tickRanges;
		static TimeScale()
		{
			// The rows form contiguous descending bands: each row's upper bound is the previous
			// row's lower bound, and the third value is the tick step used in that band.
			tickRanges = new DateTimeAxisScale.TickRange[]
			{
				new DateTimeAxisScale.TickRange(43200000.0, 86400000.0, 86400000.0),
				new DateTimeAxisScale.TickRange(21600000.0, 43200000.0, 3600000.0),
				new DateTimeAxisScale.TickRange(10800000.0, 21600000.0, 3600000.0),
				new DateTimeAxisScale.TickRange(7200000.0, 10800000.0, 3600000.0),
				new DateTimeAxisScale.TickRange(3600000.0, 7200000.0, 3600000.0),
				new DateTimeAxisScale.TickRange(1800000.0, 3600000.0, 900000.0),
				new DateTimeAxisScale.TickRange(900000.0, 1800000.0, 300000.0),
				new DateTimeAxisScale.TickRange(600000.0, 900000.0, 300000.0),
				new DateTimeAxisScale.TickRange(300000.0, 600000.0, 300000.0),
				new DateTimeAxisScale.TickRange(60000.0, 300000.0, 60000.0),
				new DateTimeAxisScale.TickRange(30000.0, 60000.0, 15000.0),
				new DateTimeAxisScale.TickRange(15000.0, 30000.0, 5000.0),
				new DateTimeAxisScale.TickRange(10000.0, 15000.0, 5000.0),
				new DateTimeAxisScale.TickRange(5000.0, 10000.0, 5000.0),
				new DateTimeAxisScale.TickRange(1000.0, 5000.0, 1000.0),
				new DateTimeAxisScale.TickRange(500.0, 1000.0, 1000.0)
			};
		}
		public TimeScale(Axis axis, DravoTec.WinForms.Internal.IDataElement dataElement, int index) : base(axis, dataElement, index)
		{
		}
		protected override DateTimeAxisScale.TickRange[] GetTickRanges()
		{
			return TimeScale.tickRanges;
		}
		public void AdjustBounds(ref double min, ref double max)
		{
		}
		public override void AdjustRange(double value, ref double step, ref double minorStep)
		{
			base.AdjustRange(value, ref step, ref minorStep);
			// The base adjustment runs first, and then the ticks are recalculated from its result.
			this.CalculateTicks(ref step, ref minorStep, 86400000.0, 10.0);
		}
		protected override double CalculateLabelValue(double position, AxisScale scale, ref bool adjusted, ref double labelValue)
		{
			// Rounds up to a multiple of the offset and passes it through TimeSpan; offset 5000
			// and position 12000 give 15000.
			TimeSpan value = DataUnit.DoubleToTimeSpan(System.Math.Ceiling(position / this.GetOffset()) * this.GetOffset());
			return DataUnit.TimeSpanToDouble(value);
		}
		public double ResolveNextTick(double value, double limit, out bool dataBound, out bool continuous, ref double current)
		{
			continuous = true;
			dataBound = this.HasData();
			// Once the limit is reached and data exists, current is set to the resolved value and
			// a fixed result of 1 is returned.
			if (value >= limit && this.HasData())
			{
				current = this.ResolveValue(value);
				return 1.0;
			}
			value = this.ResolveValue(value);
			double next = this.TransformValue(value);
			double scanned = -1.0;
			// The span scanned is the offset that TransformValue adds.
			return this.ScanDataPoints(false, next - value, ref current, ref scanned);
		}
		protected override double TransformValue(double value)
		{
			return value + this.GetOffset();
		}
		public string FormatValue(double value, ValueFormat format)
		{
			return format.FormatNumber(value);
		}
	}
}
