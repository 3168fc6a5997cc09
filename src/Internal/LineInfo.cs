/*
 * Describes a line style by value (width, color, dash style and end caps), builds a GDI+ Pen from
 * it, and compares two styles field by field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DravoTec.WinForms.Internal
{
    public struct LineInfo
    {
        public short width;
        public Color color;
        public DashStyle dashStyle;
        public LineCap startCap;
        public LineCap endCap;

        public Pen CreatePen()
        {
            Pen pen = new Pen(color, width);
            // A Custom style is not copied, so such a pen keeps the Pen's default dash style.
            if (dashStyle != DashStyle.Custom)
            {
                pen.DashStyle = dashStyle;
            }
            pen.StartCap = startCap;
            pen.EndCap = endCap;
            // The caller owns the returned Pen and must dispose it.
            return pen;
        }

        public override bool Equals(object obj)
        {
            // The type check keeps the unboxing cast below from throwing on other objects.
            if (obj == null || GetType() != obj.GetType())
            {
                return (false);
            }
            LineInfo line = (LineInfo)obj;
            return (Equals(ref line));
        }
        public override int GetHashCode()
        {
            // Only width and color are hashed; values equal under Equals share both, so their
            // hashes match.
            return width + color.GetHashCode();
        }
        public bool Equals(ref LineInfo line)
        {
            return (width == line.width) && (color == line.color) && (dashStyle == line.dashStyle)
                && (startCap == line.startCap) && (endCap == line.endCap);
        }
        public static bool operator ==(LineInfo a, LineInfo b)
        {
            return a.Equals(ref b);
        }
        public static bool operator !=(LineInfo a, LineInfo b)
        {
            return (!a.Equals(ref b));
        }
    }
}
