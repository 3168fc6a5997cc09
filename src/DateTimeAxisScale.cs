/*
 * Snaps a raw date/time tick step to a preset step. Steps above maxStep are rounded up to whole
 * years. Otherwise the step comes from the first entry in the subclass's GetTickRanges table whose
 * Minimum the step exceeds, so the order of that table decides which entry wins.
 */
namespace DravoTec.WinForms
{
    internal abstract class DateTimeAxisScale : AxisDataMapper
    {
        protected struct TickRange
        {
            public double Minimum;
            public double Maximum;
            public double Interval;
            public TickRange(double minimum, double maximum, double interval)
            {
                this.Minimum = minimum;
                this.Maximum = maximum;
                this.Interval = interval;
            }
        }
        protected abstract DateTimeAxisScale.TickRange[] GetTickRanges();
        public DateTimeAxisScale(Axis axis, DravoTec.WinForms.Internal.IDataElement data, int count) : base(axis, data, count)
        {
        }
        /// <summary>
        /// 3.1536e+10 is the per-year unit here. With yearsPerMinor 1, a step of 1.4 units becomes
        /// 2 years, and so does the minor step. If no range matches, both values are left
        /// unchanged.
        /// </summary>
        protected void CalculateTicks(ref double step, ref double stepMagn, double maxStep, double yearsPerMinor)
        {
            if (step > maxStep)
            {
                double years = System.Math.Ceiling(step / 3.1536e+10);
                step = years * 3.1536e+10;
                stepMagn = System.Math.Ceiling(years / yearsPerMinor) * 3.1536e+10;
                return;
            }
            TickRange[] ranges = this.GetTickRanges();
            for (int i = 0; i < ranges.Length; i++)
            {
                TickRange range = ranges[i];
                if (step > range.Minimum)
                {
                    step = range.Maximum;
                    // Without AutoMinorStep the minor step is 0.
                    if ((this.GetAxis().Style & AxisStyles.AutoMinorStep) == 0)
                    {
                        stepMagn = 0;
                    }
                    else
                    {
                        stepMagn = range.Interval;
                    }
                    return;
                }
            }
        }
    }
}
