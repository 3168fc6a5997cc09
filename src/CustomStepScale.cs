/*
 * Places axis ticks at a repeating sequence of irregular step widths and hands bounds, text
 * formatting and the no-steps case to a fallback scale. GetNextCustomTick finds the step that
 * contains a value and sets stepIndex to the step after it. TransformValue and ComputeStepSpacing
 * then use up one step per call from that index. FormatCustomValue reads back two places behind
 * it, so the order of these calls matters.
 */
using System;

namespace DravoTec.WinForms
{
	internal sealed class CustomStepScale : AxisDataMapper, IAxisScale
	{
		private double[] steps;
		private double[] offsets;
		private int stepIndex;
		private IAxisScale fallback;
		private bool cyclic;
		private double totalStep;
		private double origin;
		private double originFraction;
		public CustomStepScale(Axis axis, double[] steps, IAxisScale fallback) : base(axis, null, 0)
		{
			this.steps = steps;
			this.totalStep = 0.0;
			int index = 0;
			this.offsets = new double[steps.Length];
			foreach (double step in steps)
			{
				// offsets[i] sums the steps before i and totalStep sums them all; for steps
				// {1,2,3}, offsets are {0,1,3} and totalStep is 6.
				this.offsets[index] = (index == 0) ? 0.0 : this.offsets[index - 1] + steps[index - 1];
				index++;
				this.totalStep += step;
			}
			this.fallback = fallback;
			// Lists of two or fewer steps always wrap. Longer lists wrap only when their last step
			// is not negative; otherwise stepIndex stops at the second-to-last step.
			if (this.steps.Length <= 2)
			{
				this.cyclic = true;
			}
			else
			{
				this.cyclic = steps[steps.Length - 1] >= 0.0;
			}
		}
		public override double GetNextCustomTick(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex)
		{
			this.origin = start;
			if (this.steps == null)
			{
				return this.fallback.CalculateAxisLabel(value, this.origin, step, scale, ref fixedStep, ref labelIndex);
			}
			// The fallback is called only for its effect on fixedStep and labelIndex; its return
			// value is dropped.
			this.fallback.CalculateAxisLabel(value, this.origin, step, scale, ref fixedStep, ref labelIndex);
			this.originFraction = System.Math.Ceiling(this.origin) - this.origin;
			double distance = value - start;
			double cycles = distance / this.totalStep;
			// Starts at the last whole-cycle boundary and adds steps until it passes distance.
			// With steps {1,2,3}, start 0 and value 8, position goes 6, 7, 9, so stepIndex ends at
			// 1, the gap is 1 and labelIndex becomes 1*3+1 = 4.
			double position = System.Math.Floor(cycles) * this.totalStep;
			this.stepIndex = 0;
			step = this.steps[this.stepIndex];
			position += step;
			while (position <= distance)
			{
				this.stepIndex++;
				step = this.steps[this.stepIndex];
				position += step;
			}
			step = position - distance;
			if (labelIndex != -1.0)
			{
				labelIndex = System.Math.Floor(cycles) * (double)this.steps.Length + (double)this.stepIndex;
			}
			if (this.cyclic)
			{
				this.stepIndex = (this.stepIndex + 1) % this.steps.Length;
			}
			else
			{
				this.stepIndex = System.Math.Min(this.stepIndex + 1, this.steps.Length - 2);
			}
			return step - this.originFraction;
		}
		public double ComputeStepSpacing(double value, double limit, out bool dataBound, out bool continuous, ref double current)
		{
			continuous = true;
			dataBound = true;
			if (this.steps == null)
			{
				return this.fallback.ComputeStepSpacing(value, limit, out dataBound, out continuous, ref current);
			}
			return this.TransformValue(value) - value;
		}
		protected override double TransformValue(double value)
		{
			if (this.steps != null)
			{
				// Takes the width of the current step but keeps the sign of the existing offset,
				// so a negative offset stays negative.
				this.SetOffset(this.GetOffset() < 0.0 ? (-this.steps[this.stepIndex]) : this.steps[this.stepIndex]);
				if (this.cyclic)
				{
					this.stepIndex = (this.stepIndex + 1) % this.steps.Length;
				}
				else
				{
					this.stepIndex = System.Math.Min(this.stepIndex + 1, this.steps.Length - 2);
				}
			}
			return value + this.GetOffset();
		}
		public void NormalizeBounds(ref double min, ref double max)
		{
			this.fallback.NormalizeBounds(ref min, ref max);
		}
		public override void AdjustRange(double value, ref double step, ref double minorStep)
		{
			base.AdjustRange(value, ref step, ref minorStep);
			this.fallback.AdjustRange(value, ref step, ref minorStep);
		}
		public string FormatCustomValue(double value, ValueFormat format)
		{
			if (this.steps != null)
			{
				double cycles = (value - this.origin) / this.totalStep;
				// Values that fall exactly on a cycle boundary pass through unchanged. Others snap
				// to the end of the step two before stepIndex, wrapping below 0; with stepIndex 2,
				// index 0 gives position + 1.
				if (!object.Equals(cycles, System.Math.Floor(cycles)))
				{
					double position = System.Math.Floor(cycles) * this.totalStep;
					int index = this.stepIndex - 2;
					if (index < 0)
					{
						index = this.steps.Length + index;
					}
					value = position + this.steps[index] + this.offsets[index];
				}
			}
			return this.fallback.FormatCustomValue(value, format);
		}
	}
}
