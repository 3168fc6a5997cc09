/*
 * Maps between pixel offsets along the axis and absolute pixels using the scale info. Offsets
 * count from m_minYPix in the direction of m_ySign, or from m_maxYPix against it when Inverted;
 * GetSign flips the sign to match. The pane is a plain stored reference that GetPaneIfPossible
 * returns as it is, possibly null.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// A vertical (value) axis of a pane; on a horizontal chart it runs across.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class AxisY : Axis
	{
		private Pane pane;

		public AxisY()
			: this(false)
		{
		}

		internal AxisY(bool autoCreateScale)
			: base(true, autoCreateScale)
		{
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Pane Pane
		{
			get { return pane; }
			set { pane = value; }
		}

		protected internal override Pane GetPaneIfPossible()
		{
			return pane;
		}

		protected override int OffsetToAbsolute(ScaleInfoBase scaleInfo, int offset)
		{
			// With m_minYPix 10, m_maxYPix 200 and m_ySign 1, offset 30 maps to 40, or to 200 - 30
			// = 170 when inverted; AbsoluteToOffset turns 40 and 170 back into 30.
			if (Inverted)
				return scaleInfo.m_maxYPix - scaleInfo.m_ySign * offset;
			return scaleInfo.m_minYPix + scaleInfo.m_ySign * offset;
		}

		protected override int AbsoluteToOffset(ScaleInfoBase scaleInfo, int pixel)
		{
			if (Inverted)
				return (scaleInfo.m_maxYPix - pixel) * scaleInfo.m_ySign;
			return (pixel - scaleInfo.m_minYPix) * scaleInfo.m_ySign;
		}

		protected internal override int GetSign(ScaleInfoBase scaleInfo)
		{
			if (!Inverted)
				return scaleInfo.m_ySign;
			return -scaleInfo.m_ySign;
		}

		public override string ToString()
		{
			// Index 0 and 1 get names; later axes are numbered from one, so Index 2 reads "Y Axis
			// #3".
			return Index == 0 ? "Main Y Axis" :
				Index == 1 ? "Secondary Y Axis" :
				String.Format(CultureInfo.InvariantCulture, "Y Axis #{0}", Index + 1);
		}
	}
}
