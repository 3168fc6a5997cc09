/*
 * Lays out date-time axis ticks by picking a step kind (year, month, quarter, half month, week,
 * hour or plain offset) from the base scale's offset, snapping each tick to a calendar boundary
 * such as a month end, and formatting its label. CalculateLabelValue has to run before the other
 * members, because it resets the step flags, the format strings and the year tracker that
 * TransformValue, ResolveTickSpacing and FormatLabel then read. AdjustRange keeps steps at one day
 * or more unless the labels use the Time or DateTime format. FormatLabel adds year or date context
 * to the first label of each year or day.
 */
#nullable enable

using DravoTec.WinForms.Internal;
using System;
using System.Globalization;

namespace DravoTec.WinForms
{
    /// <summary>
    /// This class represents the date-time axis layout.
    /// </summary>
    internal sealed class DateTimeAxisTicks : DateTimeAxisScale, IAxisScale
    {
        /// <summary>
        /// Default .NET custom date patterns for labels and for the context text added around them;
        /// "{q}" is replaced with the quarter number before formatting.
        /// </summary>
        internal const string FullMonthPattern = "MMMM";
        internal const string AbbreviatedMonthPattern = "MMM";
        internal const string QuarterPattern = "Q{q}";
        internal const string ShortYearPattern = " `yy";
        internal const string ShortDatePattern = " MM/dd ";
        internal const string YearPattern = "yyyy";
        internal const string Hour12Pattern = "h tt";

        /// <summary>
        /// Set only when AutoFirstLabel is on; makes TransformValue snap month steps to the last
        /// day of the month.
        /// </summary>
        private bool alignLabels;

        private bool monthStep;

        private bool yearStep;

        private bool halfMonthStep;

        private bool hourStep;

        private bool weekStep;

        private bool quarterStep;

        /// <summary>
        /// Year of the last month label that got context; -1 forces context on the first month
        /// label after CalculateLabelValue.
        /// </summary>
        private int lastLabelYear;

        /// <summary>
        /// Date of the last hour label that got context; a label on a different date gets the
        /// context prefix.
        /// </summary>
        private DateTime lastLabelDate;

        /// <summary>
        /// Null means FormatLabel falls back to numeric formatting.
        /// </summary>
        private string? labelFormat;

        private string? contextFormat;

        /// <summary>
        /// Auto-step table with 23 entries, handed to the base scale through GetTickRanges.
        /// </summary>
        private static readonly TickRange[] tickRanges = new TickRange[23]
        {
            new TickRange(1.5552E+10, 3.1536E+10, 2.592E+09), new TickRange(7.776E+09, 1.5552E+10, 2.592E+09), new TickRange(5.184E+09, 7.776E+09, 2.592E+09), new TickRange(2.592E+09, 5.184E+09, 1.296E+09), new TickRange(1.2096E+09, 2.592E+09, 6.048E+08), new TickRange(6.048E+08, 1.296E+09, 6.048E+08), new TickRange(8.64E+07, 6.048E+08, 8.64E+07), new TickRange(4.32E+07, 8.64E+07, 8.64E+07), new TickRange(2.16E+07, 4.32E+07, 3600000.0), new TickRange(1.08E+07, 2.16E+07, 3600000.0),
            new TickRange(7200000.0, 1.08E+07, 3600000.0), new TickRange(3600000.0, 7200000.0, 3600000.0), new TickRange(1800000.0, 3600000.0, 900000.0), new TickRange(900000.0, 1800000.0, 300000.0), new TickRange(600000.0, 900000.0, 300000.0), new TickRange(300000.0, 600000.0, 300000.0), new TickRange(60000.0, 300000.0, 60000.0), new TickRange(30000.0, 60000.0, 15000.0), new TickRange(15000.0, 30000.0, 5000.0), new TickRange(10000.0, 15000.0, 5000.0),
            new TickRange(5000.0, 10000.0, 5000.0), new TickRange(1000.0, 5000.0, 1000.0), new TickRange(500.0, 1000.0, 1000.0)
        };

        /// <summary>
        /// the constructor.
        /// </summary>
        /// <param name="axis">the axis</param>
        /// <param name="element">the element</param>
        /// <param name="index">the element index</param>
        public DateTimeAxisTicks(Axis axis, IDataElement element, int index)
            : base(axis, element, index)
        {
        }

        /// <summary>
        /// the auto steps shared by the axis.
        /// </summary>
        protected override TickRange[] GetTickRanges() => tickRanges;

        /// <summary>
        /// Does not change the minimal and maximal values of the scale.
        /// </summary>
        /// <param name="min">minimal value on the scale</param>
        /// <param name="max">maximal value on the scale</param>
        public void NormalizeRange(ref double min, ref double max)
        {
        }

        /// <summary>
        /// Adjusts the scale steps; date formats never use steps below one day.
        /// </summary>
        /// <param name="value">the value passed to the base adjustment.</param>
        /// <param name="step">the scale step.</param>
        /// <param name="minorStep">the minor scale step.</param>
        public override void AdjustRange(double value, ref double step, ref double minorStep)
        {
            // The base adjustment runs first, so the clamp below sees the step the base chose.
            base.AdjustRange(value, ref step, ref minorStep);
            AxisFormat format = GetAxis().LabelsFormat.Format;
            // One day is 8.64E+07 in scale units, so a half-day step under a LongDate format
            // becomes a one-day step with the same minor step, and CalculateTicks is skipped.
            if (format != AxisFormat.Time && format != AxisFormat.DateTime && step < 8.64E+07)
            {
                step = 8.64E+07;
                minorStep = 8.64E+07;
                return;
            }

            CalculateTicks(ref step, ref minorStep, 3.1536E+10, 10.0);
        }

        /// <summary>
        /// the date-time axis value.
        /// </summary>
        /// <returns>a date time axis value</returns>
        protected override double CalculateLabelValue(double value, AxisScale scale, ref bool center, ref double index)
        {
            // Every flag is cleared here, so a step kind chosen for an earlier offset never
            // carries over into this layout.
            base.CalculateLabelValue(value, scale, ref center, ref index);
            bool centerLabels = false;
            this.monthStep = false;
            this.yearStep = false;
            this.quarterStep = false;
            this.weekStep = false;
            this.halfMonthStep = false;
            this.hourStep = false;
            this.alignLabels = false;
            this.lastLabelYear = -1;
            // An offset of 365 days or more counts as a year step, and labels are centered only
            // below two years.
            if (GetOffset() >= 3.1536E+10)
            {
                this.yearStep = true;
                centerLabels = GetOffset() < 6.3072E+10;
            }
            else
            {
                // The offset counts as a month step only when it is an exact multiple of 30 days.
                // For example, 7.776E+09 gives 3 months, which is a quarter step, while 3.0E+09
                // gives 1 month, fails the equality, and falls through to the checks below.
                int months = (int)(GetOffset() / 2.592E+09);
                if (months * 2.592E+09 == GetOffset())
                {
                    this.monthStep = true;
                    if (months == 3)
                    {
                        this.quarterStep = true;
                        centerLabels = true;
                    }
                    else
                    {
                        centerLabels = months == 1;
                    }
                }
                else if (GetOffset() == 1.296E+09)
                {
                    this.halfMonthStep = true;
                }
                else if (GetOffset() == 6.048E+08)
                {
                    this.weekStep = true;
                }
                else if (GetOffset() < 8.64E+07 && GetOffset() >= 3.6E+06)
                {
                    this.hourStep = true;
                }
            }

            this.labelFormat = null;
            this.contextFormat = null;
            // Without AutoFirstLabel, both formats stay null and the method returns 0. The step
            // flags stay set, so TransformValue still steps by calendar, and FormatLabel formats
            // numbers.
            if ((GetAxis().Style & AxisStyles.AutoFirstLabel) == 0)
            {
                return 0.0;
            }

            if ((GetAxis().Style & AxisStyles.AutoCenter) != 0 && centerLabels)
            {
                center = true;
            }

            this.alignLabels = true;
            this.labelFormat = GetAxis().LabelsFormat.CustomFormat;
            if (!string.IsNullOrEmpty(this.labelFormat))
            {
                // Segments of the custom format: 0 is the default label, 1 is the month label, 2
                // is the month context, 3 is the quarter label, 4 is the year label, 5 is the hour
                // label and 6 is the hour context. A single segment applies to every step and gets
                // no context.
                string?[] array = this.labelFormat.Split(';');
                if (array.Length == 1)
                {
                    this.contextFormat = string.Empty;
                    this.labelFormat = array[0];
                }
                else if (monthStep)
                {
                    if (quarterStep)
                    {
                        this.labelFormat = ((array.Length >= 4) ? array[3] : null);
                    }
                    else
                    {
                        this.labelFormat = ((array.Length >= 2) ? array[1] : null);
                    }

                    // The month context also applies to quarter steps. A missing segment becomes
                    // null so that the defaults below fill it in.
                    this.contextFormat = ((array.Length >= 3) ? array[2] : null);
                }
                else if (yearStep)
                {
                    this.labelFormat = ((array.Length >= 5) ? array[4] : null);
                }
                else if (hourStep)
                {
                    this.labelFormat = ((array.Length >= 6) ? array[5] : null);
                    this.contextFormat = ((array.Length >= 7) ? array[6] : null);
                }
                else
                {
                    // Day, week, half-month and other offsets use the first segment.
                    this.labelFormat = array[0];
                }
            }

            if (this.contextFormat == null)
            {
                // Hour labels get a month/day context, and every other step gets the short year.
                this.contextFormat = ((!hourStep) ? " `yy" : " MM/dd ");
            }

            if (string.IsNullOrEmpty(this.labelFormat))
            {
                if (monthStep)
                {
                    if (quarterStep)
                    {
                        this.labelFormat = "Q{q}";
                    }
                    else if (GetAxis().LabelsFormat.Format == AxisFormat.LongDate)
                    {
                        this.labelFormat = "MMMM";
                    }
                    else
                    {
                        this.labelFormat = "MMM";
                    }
                }
                else if (yearStep)
                {
                    this.labelFormat = "yyyy";
                }
                else if (hourStep)
                {
                    this.labelFormat = "h tt";
                }
                else
                {
                    // No calendar pattern exists for these steps, so FormatLabel will print the
                    // raw number.
                    this.labelFormat = null;
                }
            }

            // An index is produced only when the caller passes something other than -1 and the
            // axis has no data points.
            bool computeIndex = index != -1.0 && !HasData();
            DateTime dateTime = DataUnit.DoubleToDate(value);
            DateTime minDate = computeIndex ? DataUnit.DoubleToDate(scale.MinValue) : DateTime.MinValue;
            if (monthStep)
            {
                if (quarterStep)
                {
                    // Rounds up to the last month of the quarter: month 5 gives (5+2)/3*3 = 6, so
                    // the date becomes June 30.
                    int quarterEndMonth = (dateTime.Month + 2) / 3 * 3;
                    dateTime = new DateTime(dateTime.Year, quarterEndMonth, DateTime.DaysInMonth(dateTime.Year, quarterEndMonth));
                    if (computeIndex)
                    {
                        int months = (dateTime.Year - minDate.Year) * 12 + (dateTime.Month - minDate.Month);
                        // Integer division turns the month distance from the minimum into a
                        // quarter count, so 7 months gives 2.
                        index = months / 3;
                    }
                }
                else
                {
                    // Month ticks sit on the last day of their month, for example Feb 10 becomes
                    // Feb 28 or Feb 29.
                    int day = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
                    if (dateTime.Day != day)
                    {
                        dateTime = new DateTime(dateTime.Year, dateTime.Month, day);
                    }

                    if (computeIndex)
                    {
                        index = (dateTime.Year - minDate.Year) * 12 + (dateTime.Month - minDate.Month);
                    }
                }
            }
            else if (halfMonthStep)
            {
                // Days 1 to 15 snap to the 15th, and later days snap to the month end.
                if (dateTime.Day > 15)
                {
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
                }
                else
                {
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, 15);
                }

                if (computeIndex)
                {
                    TimeSpan timeSpan = dateTime - minDate;
                    index = timeSpan.Days / 15;
                }
            }
            else if (weekStep)
            {
                // DayOfWeek counts Sunday as 0, so this always moves forward to a Sunday:
                // Wednesday (3) adds 4 days and Sunday adds 7.
                dateTime = dateTime.AddDays(7 - (int)dateTime.DayOfWeek);
                if (computeIndex)
                {
                    TimeSpan timeSpan2 = dateTime - minDate;
                    index = timeSpan2.Days / 7;
                }
            }
            else if (yearStep)
            {
                // Year ticks land on December 31 of the value's year.
                dateTime = new DateTime(dateTime.Year, 12, DateTime.DaysInMonth(dateTime.Year, 12));
                if (computeIndex)
                {
                    index = (double)(dateTime.Year - minDate.Year - ((dateTime.Month - minDate.Month < 0) ? -1 : 0));
                }
            }
            else
            {
                // Rounds up to the next whole multiple of the offset: with an offset of 3.6E+06
                // and a value of 1.5 offsets, the tick lands at 2 offsets. The index may be
                // fractional.
                dateTime = DataUnit.DoubleToDate(Math.Ceiling(value / GetOffset()) * GetOffset());
                if (computeIndex)
                {
                    index = (DataUnit.DateToDouble(dateTime) - scale.MinValue) / GetOffset();
                }
            }

            return DataUnit.DateToDouble(dateTime);
        }

        /// <summary>
        /// Resolves the tick spacing between two scale values.
        /// </summary>
        /// <param name="minimum">the axis minimum</param>
        /// <param name="maximum">the axis maximum</param>
        /// <param name="usesData">set to whether the axis has data points</param>
        /// <param name="isValid">always set to true</param>
        /// <param name="value">the resolved value</param>
        /// <returns>the spacing found for the range</returns>
        public double ResolveTickSpacing(double minimum, double maximum, out bool usesData, out bool isValid, ref double value)
        {
            // This method never reports an invalid result.
            isValid = true;
            usesData = HasData();
            // When the range is empty or inverted and data exists, the spacing is a single unit at
            // the resolved minimum.
            if (minimum >= maximum && HasData())
            {
                value = ResolveValue(minimum);
                return 1.0;
            }

            minimum = ResolveValue(minimum);
            // The gap to the next calendar tick, for example a month-end to month-end distance of
            // 28 to 31 days, is passed to ScanDataPoints as the spacing.
            double next = TransformValue(minimum);
            double index = -1.0;
            return ScanDataPoints(false, next - minimum, ref value, ref index);
        }

        /// <summary>
        /// calculate the next time axis value
        /// </summary>
        /// <param name="value">the effective value</param>
        /// <returns>a double time axis value</returns>
        protected override double TransformValue(double value)
        {
            DateTime dateTime = DataUnit.DoubleToDate(value);
            if (monthStep)
            {
                // AddMonths clamps to the month length, so Jan 31 plus one month gives Feb 28, and
                // then Feb 28 plus one month gives Mar 28.
                dateTime = dateTime.AddMonths((int)(GetOffset() / 2.592E+09));
                // Re-aligns to the month end so that the clamping above does not drift: Mar 28
                // becomes Mar 31.
                if (alignLabels)
                {
                    int day = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
                    if (dateTime.Day < day)
                    {
                        dateTime = dateTime.AddDays(day - dateTime.Day);
                    }
                }
            }
            else if (yearStep)
            {
                dateTime = dateTime.AddYears((int)(GetOffset() / 3.1536E+10));
            }
            else if (halfMonthStep)
            {
                int day = DateTime.DaysInMonth(dateTime.Year, dateTime.Month);
                // Cycles through the 15th, the month end, and the next month's 15th. The 15th
                // itself moves on to the month end.
                if (dateTime.Day < 15)
                {
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, 15);
                }
                else if (dateTime.Day != day)
                {
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, day);
                }
                else
                {
                    dateTime = new DateTime(dateTime.Year, dateTime.Month, 15);
                    dateTime = dateTime.AddMonths(1);
                }
            }
            else
            {
                // Week, hour and other offsets advance by the raw offset with no calendar
                // snapping.
                return value + GetOffset();
            }

            return DataUnit.DateToDouble(dateTime);
        }

        /// <summary>
        /// the value format.
        /// </summary>
        /// <param name="value">an effective value</param>
        /// <param name="format">the value format</param>
        /// <returns>the string representation of the effective value</returns>
        public string FormatLabel(double value, ValueFormat format)
        {
            // Null is left by CalculateLabelValue when AutoFirstLabel is off or the step has no
            // calendar pattern.
            if (labelFormat == null)
            {
                return format.FormatNumber(value);
            }

            DateTime dateTime = DataUnit.DoubleToDate(value);
            int year = dateTime.Year;
            CultureInfo culture = format.Culture;
            string pattern;
            if (quarterStep)
            {
                // Maps the month to its quarter: August (8) gives (8-1)/3+1 = 3.
                int quarter = (dateTime.Month - 1) / 3 + 1;
                pattern = labelFormat.Replace("{q}", quarter.ToString(culture));
            }
            else
            {
                pattern = labelFormat;
            }

            // The first month or quarter label of each year gets the context as a suffix, for
            // example "MMM `yy" by default.
            if (monthStep && lastLabelYear != year)
            {
                lastLabelYear = year;
                return dateTime.ToString(pattern + contextFormat, culture);
            }

            // The first hour label of each date gets the context as a prefix, for example " MM/dd
            // h tt".
            if (hourStep && lastLabelDate != dateTime.Date)
            {
                lastLabelDate = dateTime.Date;
                return dateTime.ToString(contextFormat + pattern, culture);
            }

            return dateTime.ToString(pattern, culture);
        }
    }
}
