/*
 * Maps a category axis onto a list of label strings, where a value's integer position selects a
 * label. If the GroupGroupLabels style is set, AdjustRange finds runs of equal adjacent labels.
 * When any run is longer than one, the tick and spacing methods step from group end to group end
 * instead of by the plain offset. GetNextLabelTick stores the step as the offset and the start as
 * the origin, and GetLabelIndex and FormatLabel rely on both.
 */
using System;

namespace DravoTec.WinForms
{
	internal sealed class LabelScale : AxisDataMapper, IAxisScale
	{
		private DravoTec.WinForms.Internal.ILabelCollection labels;
		private double origin;
		private bool hasGroups;
		public LabelScale(Axis axis, DravoTec.WinForms.Internal.ILabelCollection labels) : base(axis, null, 0)
		{
			this.labels = labels;
		}
		public void ApplyBounds(ref double min, ref double max)
		{
			base.AdjustBaseline(ref min, ref max);
		}
		public void AdjustRange(double value, ref double step, ref double minorStep)
		{
			if ((this.GetAxis().Style & AxisStyles.GroupLabels) == 0)
			{
				return;
			}
			// Finds the shortest and longest runs of identical adjacent labels; for A,A,B,C,C,C
			// the runs are 2, 1 and 3.
			int minRun = int.MaxValue;
			int maxRun = 0;
			int run = 1;
			string text = this.labels[0];
			int count = this.labels.Count;
			for (int i = 1; i < count; i++)
			{
				if (text != this.labels[i])
				{
					text = this.labels[i];
					if (run < minRun)
					{
						minRun = run;
					}
					if (run > maxRun)
					{
						maxRun = run;
					}
					run = 1;
				}
				else
				{
					run++;
				}
			}
			if (run < minRun)
			{
				minRun = run;
			}
			if (run > maxRun)
			{
				maxRun = run;
			}
			// A step no longer than the shortest run is reset to 1.
			if (step <= (double)minRun)
			{
				step = 1.0;
			}
			this.hasGroups = maxRun > 1;
		}
		protected override double CalculateLabelValue(double value, AxisScale scale, ref bool adjusted, ref double labelValue)
		{
			base.CalculateLabelValue(value, scale, ref adjusted, ref labelValue);
			double num = scale.RoundTrip(value);
			if (value != num)
			{
				return 0.0;
			}
			// Values that RoundTrip changes give 0; others round up to a multiple of the offset,
			// so offset 2 and value 3 give 4.
			return System.Math.Ceiling(num / this.GetOffset()) * this.GetOffset();
		}
		public override double GetNextLabelTick(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex)
		{
			base.SetAxisScale(scale);
			this.SetOffset(System.Math.Abs(step));
			this.origin = start;
			if (!this.hasGroups)
			{
				return base.CalculateAxisLabel(value, start, step, scale, ref fixedStep, ref labelIndex);
			}
			// Rounds value to the nearest integer and keeps the correction: 2.7 gives floor delta
			// -0.7, which is replaced by the ceiling delta 0.3.
			double delta = System.Math.Floor(value) - value;
			if (delta <= -0.5)
			{
				delta = System.Math.Ceiling(value) - value;
			}
			fixedStep = true;
			int index = this.GetLabelIndex(value + delta);
			int groupEnd = this.GetGroupEnd(index);
			// Counts the label changes from the label at ValidatedMin up to the end of this group.
			if (labelIndex != -1.0)
			{
				int current = this.GetLabelIndex(scale.ValidatedMin);
				labelIndex = 0.0;
				while (current != groupEnd)
				{
					if (this.labels[current] != this.labels[current + 1])
					{
						labelIndex += 1.0;
					}
					current++;
				}
			}
			// Distance from value to the last index of its group.
			return (double)(groupEnd - index) + delta;
		}
		public double ComputeLabelSpacing(double value, double limit, out bool dataBound, out bool continuous, ref double current)
		{
			dataBound = false;
			continuous = true;
			if (!this.hasGroups)
			{
				return this.GetOffset();
			}
			int index = this.GetLabelIndex(current);
			return System.Math.Max((double)(this.GetGroupEnd(index + 1) - index), this.GetOffset());
		}
		private int GetGroupEnd(int index)
		{
			// An empty label ends a group even when the next label is also empty.
			while (!string.IsNullOrEmpty(this.labels[index]) && this.labels[index] == this.labels[index + 1])
			{
				index++;
			}
			return index;
		}
		protected override double TransformValue(double value)
		{
			return value + this.GetOffset();
		}
		public string FormatLabel(double value, ValueFormat format)
		{
			return this.labels[this.GetLabelIndex(value)];
		}
		private int GetLabelIndex(double value)
		{
			// Converts the value by ScaleUnit/LabelValue, then measures from origin in LabelValue
			// units, using a tolerant floor.
			value = value * (double)this.GetAxisScale().ScaleUnit / (double)this.GetAxisScale().LabelValue;
			return (int)GeometryMath.FloorTolerant((value - this.origin) / (double)this.GetAxisScale().LabelValue);
		}
	}
}
