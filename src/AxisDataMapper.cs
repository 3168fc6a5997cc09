using System;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// Base of the tick layouts of an axis (numeric, date-time, time span, labels, custom steps): walks the ticks of
	// a scale one step at a time, and, on an axis bound to point indexes, takes the labels from the data.
	// The layouts name their range, spacing and format methods differently; the IAxisScale members below reach them.
	internal abstract class AxisDataMapper : IAxisScale
	{
		private readonly Axis axis;
		private readonly IDataElement data;
		private readonly int count;
		private AxisScale axisScale;
		private double offset;

		protected AxisDataMapper(Axis axis, IDataElement data, int count)
		{
			this.axis = axis;
			this.data = data;
			this.count = count;
		}

		#region state

		protected Axis GetAxis()
		{
			return axis;
		}

		protected AxisScale GetAxisScale()
		{
			return axisScale;
		}

		protected void SetAxisScale(AxisScale scale)
		{
			axisScale = scale;
		}

		// The current step between two ticks.
		protected double GetOffset()
		{
			return offset;
		}

		protected void SetOffset(double value)
		{
			offset = value;
		}

		// The axis shows point indexes and has values for them.
		protected bool HasData()
		{
			// All three must hold; a bound axis with no points (count 0) walks like a plain
			// numeric one.
			return data != null && data.HasData && count > 0;
		}

		protected double ResolveValue(double value)
		{
			if (!HasData())
				return value;
			// Values snap to the nearest point index. Math.Round rounds halves to even, so 2.6
			// gives 3 and 2.5 gives 2.
			return Math.Round(value);
		}

		// Includes the baseline in the range when the axis forces it; true when the range was extended to it.
		protected bool AdjustBaseline(ref double min, ref double max)
		{
			// Only Y axes with ForceZero are extended.
			if (axis == null || !axis.IsY || (axis.Style & AxisStyles.ForceZero) == 0)
				return false;
			double baseline = axis.Baseline;
			bool adjusted = false;
			if (min > baseline)
			{
				min = baseline;
				adjusted = true;
			}
			if (max < baseline)
			{
				max = baseline;
				adjusted = true;
			}
			// Also true when min already sits on the baseline. Baseline 0, min 5, max 20 becomes
			// 0..20 and gives true; min -3, max 10 stays as it is and gives false.
			return adjusted || min == baseline;
		}

		// The step to the next tick; on an axis bound to point indexes the label is the value of the point.
		protected double ScanDataPoints(bool exact, double step, ref double current, ref double limit)
		{
			if (HasData())
			{
				// The tick value is replaced by the point's value only for an index inside
				// 0..count-1 whose value is not hidden.
				int index = (int)Math.Round(current);
				if (index >= 0 && index < count)
				{
					double value = data[index];
					if (!DataUnit.IsValueHidden(value))
						current = value;
				}
				// Unless exact, steps on point indexes are never below one point.
				if (!exact && step < 1.0)
					step = 1.0;
			}
			// A negative limit means no cap.
			if (limit >= 0.0 && step > limit)
				step = limit;
			return step;
		}

		#endregion

		#region tick walk

		protected virtual double TransformValue(double value)
		{
			return value + offset;
		}

		// The first tick at or after a value; also counts the ticks before it when asked (labelIndex != -1).
		protected virtual double CalculateLabelValue(double value, AxisScale scale, ref bool adjusted, ref double labelIndex)
		{
			if (offset == 0.0)
				return value;
			// Rounds up to a multiple of the step; the 1e-9 keeps a value a hair above a tick on
			// that tick. Value 7 with step 2.5 gives 7.5.
			double first = Math.Ceiling(value / offset - 1e-9) * offset;
			// A labelIndex of -1 means it was not asked for; with no scale it is left as it is.
			if (labelIndex != -1.0 && scale != null)
				labelIndex = Math.Floor((first - scale.ValidatedMin) / offset + 1e-9);
			return first;
		}

		// Distance from a value to the first tick of the walk.
		public double CalculateAxisLabel(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex)
		{
			SetAxisScale(scale);
			// The sign of the step is dropped; a zero step puts the first tick at the value
			// itself.
			SetOffset(Math.Abs(step));
			if (offset == 0.0)
				return 0.0;
			double first = CalculateLabelValue(value, scale, ref fixedStep, ref labelIndex);
			// Also 0 when the value is already on a tick or the result is NaN. Value 7 with step
			// 2.5 gives 0.5.
			if (!(first > value))
				return 0.0;
			return first - value;
		}

		public virtual double GetNextLabelTick(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex)
		{
			return GetNextCustomTick(value, start, step, scale, ref fixedStep, ref labelIndex);
		}

		public virtual double GetNextCustomTick(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex)
		{
			return CalculateAxisLabel(value, start, step, scale, ref fixedStep, ref labelIndex);
		}

		// Steps on an axis bound to point indexes are whole points.
		public virtual void AdjustRange(double range, ref double step, ref double minorStep)
		{
			if (step <= 0.0 || double.IsNaN(step))
				step = range > 0.0 ? AxisScale.NiceStep(range / 10.0) : 1.0;
			if (HasData())
			{
				// Whole points: 2.3 gives 3 and 0.4 gives 1; a zero minor step stays zero.
				step = Math.Max(1.0, Math.Ceiling(step));
				if (minorStep != 0.0)
					minorStep = Math.Max(1.0, Math.Ceiling(minorStep));
			}
		}

		#endregion

		#region IAxisScale

		double IAxisScale.CalculateAxisLabel(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex)
		{
			return GetNextLabelTick(value, start, step, scale, ref fixedStep, ref labelIndex);
		}

		void IAxisScale.NormalizeBounds(ref double min, ref double max)
		{
			// The first matching layout wins; a layout not listed leaves the bounds as they are.
			NumericAxisScale numeric = this as NumericAxisScale;
			if (numeric != null)
			{
				numeric.CalculateRange(ref min, ref max);
				return;
			}
			LabelScale labels = this as LabelScale;
			if (labels != null)
			{
				labels.ApplyBounds(ref min, ref max);
				return;
			}
			TimeScale time = this as TimeScale;
			if (time != null)
			{
				time.AdjustBounds(ref min, ref max);
				return;
			}
			DateTimeAxisTicks dates = this as DateTimeAxisTicks;
			if (dates != null)
				dates.NormalizeRange(ref min, ref max);
		}

		void IAxisScale.AdjustRange(ref double min, ref double max)
		{
			((IAxisScale)this).NormalizeBounds(ref min, ref max);
		}

		double IAxisScale.ComputeStepSpacing(double value, double limit, out bool dataBound, out bool continuous, ref double current)
		{
			NumericAxisScale numeric = this as NumericAxisScale;
			if (numeric != null)
				return numeric.ComputeBoundary(value, limit, out dataBound, out continuous, ref current);
			LabelScale labels = this as LabelScale;
			if (labels != null)
				return labels.ComputeLabelSpacing(value, limit, out dataBound, out continuous, ref current);
			TimeScale time = this as TimeScale;
			if (time != null)
				return time.ResolveNextTick(value, limit, out dataBound, out continuous, ref current);
			DateTimeAxisTicks dates = this as DateTimeAxisTicks;
			if (dates != null)
				return dates.ResolveTickSpacing(value, limit, out dataBound, out continuous, ref current);
			// Other layouts step by the current offset, with no cap.
			dataBound = HasData();
			continuous = true;
			double next = TransformValue(value);
			double none = -1.0;
			return ScanDataPoints(false, next - value, ref current, ref none);
		}

		string IAxisScale.FormatCustomValue(double value, ValueFormat format)
		{
			NumericAxisScale numeric = this as NumericAxisScale;
			if (numeric != null)
				return numeric.FormatValue(value, format);
			LabelScale labels = this as LabelScale;
			if (labels != null)
				return labels.FormatLabel(value, format);
			TimeScale time = this as TimeScale;
			if (time != null)
				return time.FormatValue(value, format);
			DateTimeAxisTicks dates = this as DateTimeAxisTicks;
			if (dates != null)
				return dates.FormatLabel(value, format);
			// Other layouts print the value as a plain number.
			return format.FormatNumber(value);
		}

		#endregion
	}
}
