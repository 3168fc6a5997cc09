/*
 * Fills vector-template bindings from a point's painting state and turns template tags into
 * attribute codes. BindAttribute switches on the binding name. It asks the PaintMarkBase for
 * brushes and pens, reads values from the attributes, or takes pixel sizes from the LogicalItem.
 * ParseAttributeCode returns either an AttributeCode or the original tag.
 */
using System;
using System.Drawing;
using SysaVo.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// Helpers that fill template bindings from chart attributes.
	/// </summary>
    internal static class TemplateBindingHelpers
	{
        internal static void BindAttribute( this SysaVo.WinForms.Internal.Vector.DataTemplate dt, SysaVo.WinForms.Internal.Vector.Binding binding, PaintMarkBase paint, AttributesBase baseAttributes, LogicalItem logicalItem)
        {
            // Each case accepts a short alias and a full name; an unknown name leaves
            // binding.Value as it was.
            switch(binding.Name) 
            {
                case "F":
                case "Fill":
                    binding.Value = paint.GetFillBrush(baseAttributes);
                    break;
                case "S":
                case "Stroke":
                    binding.Value = paint.GetBorderPen(baseAttributes);
                    break;
                case "W":
                case "Width":
                    binding.Value = logicalItem.slotWidth;
                    break;
                case "H":
                case "Height":
                    // The pixel distance between the from value and the Y value, so it can be
                    // negative: for example, yValuePixel 40 and yFromValuePixel 100 give -60.
                    binding.Value = logicalItem.yValuePixel - logicalItem.yFromValuePixel;
                    break;
                case "FC":
                case "FillColor":
                    // Only a SolidBrush has a single color; any other brush leaves the value
                    // unset.
                    SolidBrush solidBrush = paint.GetFillBrush(baseAttributes) as SolidBrush;
                    if (solidBrush != null)
                        binding.Value = solidBrush.Color;
                    break;
                case "ST":
                case "StrokeThickness":
                    // The attribute value must implement IConvertible, and the invariant culture
                    // keeps string conversion independent of locale.
                    binding.Value = ((IConvertible)baseAttributes.GetAttribute(AttributeCode.Line_Width)).ToSingle(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "BW":
                case "BorderWidth":
                    binding.Value = ((IConvertible)baseAttributes.GetAttribute(AttributeCode.Border_Width)).ToSingle(System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "LS":
                case "Line_Style":
                    binding.Value = baseAttributes.GetAttribute(AttributeCode.Line_Style);
                    break;
                case "BS":
                case "Border_Style":
                    binding.Value = baseAttributes.GetAttribute(AttributeCode.Border_Style);
                    break;
                case "FM":
                case "FillMode":
                    binding.Value = baseAttributes.GetAttribute(AttributeCode.FillMode);
                    break;
                case "HF":
                case "HasFrom":
                    // True when the chart data has any YFrom values at all, not only this point.
                    binding.Value = paint.m_scaleInfo.m_data.YFrom.HasData;
                    break;
                default:
                    break;
            }
        }

        internal static object ParseAttributeCode( string tag)
        {
            if (tag.StartsWith("cfxDef"))
            {
                try
                {	//try to parse the entity
                    // Substring(6) strips the six-character prefix, so "cfxDefFillMode" becomes
                    // AttributeCode.FillMode.
                    return Enum.Parse(typeof(AttributeCode), tag.Substring(6));
                }
                catch
                {	//error : the tag looks like a code, but could not be parsed - let it go
                }
            }
            // Tags without the prefix, or whose remainder fails to parse, come back unchanged as
            // strings.
            return tag;
        }

	}
}
