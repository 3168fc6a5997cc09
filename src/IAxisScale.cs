namespace DravoTec.WinForms
{
	// How an axis lays out its ticks and labels: numeric, date-time, time span, label or custom steps.
	internal interface IAxisScale
	{
		void NormalizeBounds(ref double min, ref double max);
		void AdjustRange(double range, ref double step, ref double minorStep);
		void AdjustRange(ref double min, ref double max);
		double CalculateAxisLabel(double value, double start, double step, AxisScale scale, ref bool fixedStep, ref double labelIndex);
		/// <summary>
		/// dataBound and continuous are out parameters, so every implementation must set them;
		/// current is read and may be changed.
		/// </summary>
		double ComputeStepSpacing(double value, double limit, out bool dataBound, out bool continuous, ref double current);
		string FormatCustomValue(double value, ValueFormat format);
	}
}
