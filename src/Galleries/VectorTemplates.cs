/*
 * Declares the preset enums of the vector templates and, for bar, bubble, curve and line, a value
 * class that holds either a preset or a template string and converts implicitly to and from both.
 * Each value class fills Preset or Template through its base class. Its GetTemplateFromResources
 * override turns a preset into the name passed to Chart.GetVectorTemplate: the enum name itself
 * for bar and curve, and the name prefixed with "Bubble" or "Line" for bubble and line. Converting
 * a null value back gives the enum's zero member or an empty string.
 */
using System;

namespace DravoTec.WinForms.Galleries
{
	// the predefined templates of the galleries; the default of each paints without a template, except
	// CurveDefault and CurveArea (the curve gallery paints its lines and areas through them)
	public enum VectorBarTemplate
	{
		BarDefault = 0
	}

	public enum VectorBubbleTemplate
	{
		Default = 0
	}

	public enum VectorCurveTemplate
	{
		None = 0,
		CurveDefault = 1,
		/// <summary>
		/// CurveArea is 3 and no member is 2, so these numbers must stay as they are for any code
		/// that casts integers to this enum.
		/// </summary>
		CurveArea = 3
	}

	public enum VectorLineTemplate
	{
		Default = 0
	}

	public enum VectorPieTemplate
	{
		PieDefault = 0
	}

	public enum VectorPyramidTemplate
	{
		Default = 0
	}

	// Converter from predefined or string values to vector figure urls.
	public class VectorBarValue : TemplateValue<VectorBarTemplate>
	{
		public VectorBarValue()
		{
		}

		public VectorBarValue(string template)
		{
			Template = template;
		}

		public VectorBarValue(VectorBarTemplate preset)
		{
			Preset = preset;
		}

		/// <summary>
		/// The enum name is used unchanged, so BarDefault is looked up as "BarDefault".
		/// </summary>
		protected override string GetTemplateFromResources(VectorBarTemplate template)
		{
			return Chart.GetVectorTemplate(template.ToString());
		}

		public static implicit operator VectorBarValue(VectorBarTemplate preset)
		{
			return new VectorBarValue(preset);
		}

		public static implicit operator VectorBarValue(string value)
		{
			return new VectorBarValue(value);
		}

		/// <summary>
		/// A null value converts to BarDefault, the zero member, without touching the instance.
		/// </summary>
		public static implicit operator VectorBarTemplate(VectorBarValue unit)
		{
			if (unit == null)
				return VectorBarTemplate.BarDefault;
			return unit.Preset;
		}

		/// <summary>
		/// This reads the m_template field directly; a null value gives an empty string instead of
		/// null.
		/// </summary>
		public static implicit operator string(VectorBarValue unit)
		{
			if (unit == null)
				return string.Empty;
			return unit.m_template;
		}
	}

	// Converter from predefined or string values to vector figure urls.
	public class VectorBubbleValue : TemplateValue<VectorBubbleTemplate>
	{
		public VectorBubbleValue()
		{
		}

		public VectorBubbleValue(string template)
		{
			Template = template;
		}

		public VectorBubbleValue(VectorBubbleTemplate preset)
		{
			Preset = preset;
		}

		protected override string GetTemplateFromResources(VectorBubbleTemplate template)
		{
			// Default is looked up as "BubbleDefault": the prefix tells it apart from the Line
			// enum, whose member is also named Default.
			return Chart.GetVectorTemplate("Bubble" + template.ToString());
		}

		public static implicit operator VectorBubbleValue(VectorBubbleTemplate preset)
		{
			return new VectorBubbleValue(preset);
		}

		public static implicit operator VectorBubbleValue(string value)
		{
			return new VectorBubbleValue(value);
		}

		public static implicit operator VectorBubbleTemplate(VectorBubbleValue unit)
		{
			if (unit == null)
				return VectorBubbleTemplate.Default;
			return unit.Preset;
		}

		public static implicit operator string(VectorBubbleValue unit)
		{
			if (unit == null)
				return string.Empty;
			return unit.m_template;
		}
	}

	// Converter from predefined or string values to vector figure urls.
	public class VectorCurveValue : TemplateValue<VectorCurveTemplate>
	{
		public VectorCurveValue()
		{
		}

		public VectorCurveValue(string template)
		{
			Template = template;
		}

		public VectorCurveValue(VectorCurveTemplate preset)
		{
			Preset = preset;
		}

		protected override string GetTemplateFromResources(VectorCurveTemplate template)
		{
			return Chart.GetVectorTemplate(template.ToString());
		}

		public static implicit operator VectorCurveValue(VectorCurveTemplate preset)
		{
			return new VectorCurveValue(preset);
		}

		public static implicit operator VectorCurveValue(string value)
		{
			return new VectorCurveValue(value);
		}

		public static implicit operator VectorCurveTemplate(VectorCurveValue unit)
		{
			// For curves the null result is None, the zero member, and not a curve template.
			if (unit == null)
				return VectorCurveTemplate.None;
			return unit.Preset;
		}

		public static implicit operator string(VectorCurveValue unit)
		{
			if (unit == null)
				return string.Empty;
			return unit.m_template;
		}
	}

	// Converter from predefined or string values to vector figure urls.
	public class VectorLineValue : TemplateValue<VectorLineTemplate>
	{
		public VectorLineValue()
		{
		}

		public VectorLineValue(string template)
		{
			Template = template;
		}

		public VectorLineValue(VectorLineTemplate preset)
		{
			Preset = preset;
		}

		protected override string GetTemplateFromResources(VectorLineTemplate template)
		{
			// Default is looked up as "LineDefault".
			return Chart.GetVectorTemplate("Line" + template.ToString());
		}

		public static implicit operator VectorLineValue(VectorLineTemplate preset)
		{
			return new VectorLineValue(preset);
		}

		public static implicit operator VectorLineValue(string value)
		{
			return new VectorLineValue(value);
		}

		public static implicit operator VectorLineTemplate(VectorLineValue unit)
		{
			if (unit == null)
				return VectorLineTemplate.Default;
			return unit.Preset;
		}

		public static implicit operator string(VectorLineValue unit)
		{
			if (unit == null)
				return string.Empty;
			return unit.m_template;
		}
	}
}
