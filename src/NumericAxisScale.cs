/*
 * Fits a numeric axis. CalculateRange widens the data bounds to round powers of ten. AdjustRange
 * turns a raw tick step into a rounded major step plus a minor step, both sized to the label
 * decimals. ComputeBoundary, CalculateLabelValue and TransformValue all use the base mapper's
 * offset, which ComputeBoundary sets through SetOffset.
 */
using System;
namespace DravoTec.WinForms
{
    internal sealed class NumericAxisScale : AxisDataMapper, IAxisScale
    {
        public NumericAxisScale(Axis axis, DravoTec.WinForms.Internal.IDataElement data, int count) : base(axis, data, count)
        {
        }

        /// <summary>
        /// Tries ever finer powers of ten until rounding outward stays within 110% of the span. For
        /// example, 3..47 (span 44) gives 0..50 at tens, which is too wide, then 3..47 at units. A
        /// zero span returns the bounds unchanged.
        /// </summary>
        public void CalculateRange(ref double aStart, ref double aEnd)
        {
            bool baselineAdjusted = this.AdjustBaseline(ref aStart, ref aEnd);
            double range = aEnd - aStart;
            if (range == 0)
            {
                return;
            }
            int exp = (int)GeometryMath.FloorTolerant(Math.Log10(range));
            double min = aStart;
            double max = aEnd;
            do
            {
                double startExp = Math.Pow(10, exp);
                max = GeometryMath.CeilingTolerant(aEnd / startExp) * startExp;
                // When the baseline adjustment applied and start is not below the baseline, the
                // start is kept.
                if (!baselineAdjusted || aStart < this.GetAxis().Baseline)
                {
                    min = GeometryMath.FloorTolerant(aStart / startExp) * startExp;
                }
                exp--;
            }
            while ((max - min) > 1.1 * range);
            aStart = min;
            aEnd = max;
        }

        public override void AdjustRange(double range, ref double step, ref double stepMagn)
        {
            base.AdjustRange(range, ref step, ref stepMagn);
            AxisFormat format = this.GetAxis().LabelsFormat.Format;
            int decimals = GetConstrainedDecimalsCount(format, this.GetAxis().LabelsFormat.Decimals);
            // The search starts half a decade below the range's magnitude. For example, range 100
            // and step 13 give startExp 10 and endOrig 20, whose overshoot of 7 is within 10% of
            // the range, so no refinement happens.
            int exp = (int)GeometryMath.FloorTolerant(Math.Log10(range) - 0.5);
            double startExp = Math.Pow(10, exp);
            double _ten_ = Math.Pow(10, decimals);
            double endOrig = GeometryMath.CeilingTolerant(step / startExp) * startExp;
            while (endOrig - step > 0.1 * range)
            {
                startExp /= 10;
                if (!(startExp > Math.Pow(10, -decimals)))
                {
                    break;
                }
                endOrig = GeometryMath.CeilingTolerant(step / startExp) * startExp;
            }

            if ((this.GetAxis().Style & AxisStyles.AutoMinorStep) == 0)
            {
                stepMagn = 0;
            }
            else if (endOrig >= 2 * step)
            {
                stepMagn = endOrig / 10;
            }
            else
            {
                stepMagn = endOrig;
                // The minor step divides the whole units in endOrig. For example, 20 at startExp
                // 10 is 2 units, giving a minor step of 10. A single unit is treated as ten
                // tenths.
                int unitsPer = (int)GeometryMath.FloorTolerant(endOrig / startExp);
                if (unitsPer == 1)
                {
                    unitsPer = 10;
                    startExp /= 10;
                }
                if (unitsPer <= 5)
                {
                    stepMagn = 1;
                }
                else if (unitsPer == 6 || unitsPer == 8 || unitsPer == 10)
                {
                    stepMagn = 2;
                }
                else if (unitsPer == 7)
                {
                    stepMagn = 7;
                }
                else if (unitsPer == 9)
                {
                    stepMagn = 3;
                }
                stepMagn = stepMagn * startExp;
            }

            // Halving happens only when the rounded step is at least twice the request and the
            // half still exceeds the smallest label unit in scale units.
            if (((this.GetAxis().Style & AxisStyles.AllowHalf) != 0) &&
                (endOrig >= step * 2) &&
                (endOrig / this.GetAxis().ScaleUnit > 2 / _ten_))
            {
                endOrig /= 2;
            }

            // Rounds up to the label decimals, e.g. 0.123 with two decimals gives 0.13. If that
            // passes the range, the unrounded step is used and the minor step stays unrounded.
            step = GeometryMath.CeilingTolerant(endOrig * _ten_) / _ten_;
            if (step > range)
            {
                step = endOrig;
                return;
            }
            stepMagn = GeometryMath.CeilingTolerant(stepMagn * _ten_) / _ten_;
        }

        protected override double CalculateLabelValue(double value, AxisScale scale, ref bool skip, ref double labelValue)
        {
            base.CalculateLabelValue(value, scale, ref skip, ref labelValue);
            // Only values unchanged by the scale's round trip yield a label value, rounded up to
            // the next multiple of the offset; all others give 0.
            double scaled = scale.RoundTrip(value);
            if (value == scaled)
            {
                return Math.Ceiling(scaled / this.GetOffset()) * this.GetOffset();
            }
            return 0;
        }

        public double ComputeBoundary(double start, double step, out bool autoStep, out bool autoEnd,
            ref double stepMagn)
        {
            autoEnd = true;
            autoStep = this.HasData();
            // With data and start at or past the step, stepMagn is the resolved start and 1 is
            // returned. Otherwise the offset moves to the next tick before the data points are
            // scanned.
            if (start >= step && this.HasData())
            {
                stepMagn = this.ResolveValue(start);
                return 1;
            }
            double limit = -1;
            this.SetOffset(this.GetAxisScale().GetStepToNextTick(this.GetOffset(), this.ResolveValue(start), ref autoStep, ref autoEnd));
            return this.ScanDataPoints(false, this.GetOffset(), ref stepMagn, ref limit);
        }

        protected override double TransformValue(double value)
        {
            return value + this.GetOffset();
        }

        public string FormatValue(double value, ValueFormat formatting)
        {
            return formatting.FormatNumber(value);
        }

        int GetConstrainedDecimalsCount(AxisFormat format, int decimals)
        {
            // Percentage adds two decimals. Scientific subtracts the exponent of the first scale's
            // larger bound, e.g. 5000 gives ceil(3.7)-1 = 3.
            if (format == AxisFormat.Percentage)
            {
                decimals += 2;
            }
            else if (format == AxisFormat.Scientific)
            {
                double max = Math.Max(Math.Abs(this.GetAxis().Scales[0].From), Math.Abs(this.GetAxis().Scales[0].To));
                int expMax = (int)(Math.Ceiling(Math.Log10(max)) - 1);
                decimals -= expMax;
            }
            return decimals;
        }
    }
}
