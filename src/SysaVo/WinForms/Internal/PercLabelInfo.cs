namespace SysaVo.WinForms.Internal
{
	// How a percentage gallery (pyramid, pie) labels a point: filled by PaintMarkBase.InitPercentageLabel once per
	// paint, then read for each point by GetPercentageLabel.
	public struct PercLabelInfo
	{
		public string format;
		public bool showPercentage;
		public bool showValue;
		public bool showText;
		public int decimals;
	}
}
