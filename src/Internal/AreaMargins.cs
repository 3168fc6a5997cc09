namespace DravoTec.WinForms.Internal
{
	using System;
	using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using DravoTec;
	using DravoTec.WinForms;
	using DravoTec.WinForms.Adornments;
	using DravoTec.WinForms.Adornments.Internal;
	using DravoTec.WinForms.Adornments.ShapeDefs;
	using SysaVo.WinForms.Internal;

	/// <summary>
	/// This class is used to hold a the margins around an object that are not part of its inner client rectangle.
	/// </summary>
	public struct AreaMargins
	{
		int leftMargin;
		int topMargin;
		int rightMargin;
		int bottomMargin;

		/// <summary>
		/// Constructs a new scoped instance of the <see cref="AreaMargins"/>
		/// value type.
		/// </summary>
		public AreaMargins(int left, int top, int right, int bottom) : this()
		{
			// The this() initializer zeroes every field first, which a struct constructor needs
			// before it may assign through property setters.
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Gets or sets the left margin for the client area
		/// </summary>
		public int Left
		{
			get { return leftMargin; }
			set { leftMargin = value; }
		}

		/// <summary>
		/// Gets or sets the top margin for the client area
		/// </summary>
		public int Top
		{
			get { return topMargin; }
			set { topMargin = value; }
		}

		/// <summary>
		/// Gets or sets the right margin for the client area
		/// </summary>
		public int Right
		{
			get { return rightMargin; }
			set { rightMargin = value; }
		}

		/// <summary>
		/// Gets or sets the bottom margin for the client area
		/// </summary>
		public int Bottom
		{
			get { return bottomMargin; }
			set { bottomMargin = value; }
		}

		/// <summary>
		/// Shrinks by subtraction the specified rectangle
		/// by the values associated to this value type.
		/// </summary>
		public void Deflate(ref Rectangle r)
		{
			// Worked example: {X=0,Y=0,W=100,H=50} deflated by {2,3,4,5} becomes
			// {X=2,Y=3,W=94,H=42}. Nothing is clamped, so large margins can make Width or Height
			// negative, and negative margins make the rectangle grow.
			r.X += Left;
			r.Y += Top;
			r.Width -= Left + Right;
			r.Height -= Top + Bottom;
		}

		/// <summary>
		/// Returns a string representing this instance. The format
		/// of the displayed text is structured in the following way:
		/// <example>
		/// {{leftValue,topValue,rightValue,bottomValue}}
		/// </example>
		/// </summary>
		public override string ToString()
		{
			// Doubled braces are literal braces, so margins 2,3,4,5 print as "{2,3,4,5}".
			return string.Format("{{{0},{1},{2},{3}}}", Left, Top, Right, Bottom);
		}
	}

	/// <summary>
	/// Represents a reference to a <see cref="IAccessLegendBoxItemCollection"/>
	/// item.
	/// This structure is provided for internal library use only, to store
	/// a reference to one item within an <b>external</b> <see cref="IAccessLegendBoxItemCollection"/>,
	/// which the user might be currently adding to an existing <see cref="LegendBoxInternalCollection"/>.
	/// </summary>
	[ DebuggerDisplay( "{Collection}.{Index < int.MaxValue ? Index.ToString() : \"ALL\"}" ) ]
	public class LegendItemReference
	{
		ILegendBoxItemCollection collection;
		int index;

		/// <summary>
		/// Constructs a new scoped instance of the
		/// <see cref="LegendItemReference"/> class.
		/// </summary>
		public LegendItemReference(ILegendBoxItemCollection collection, int index) : base()
		{
			Collection = collection;
			// An Index of int.MaxValue marks a reference to the whole collection rather than to
			// one item.
			Index = index;
		}

		/// <summary>
		/// Constructs a new scoped instance of the
		/// <see cref="LegendItemReference"/> class, considering
		/// the item as a collection, setting <see cref="Index"/>
		/// to <see cref="int.MaxValue"/> to flag this special case.
		/// </summary>
		public LegendItemReference(ILegendBoxItemCollection collection) : this(collection, int.MaxValue) { }

		/// <summary>
		/// Gets the <see cref="IAccessLegendBoxItemCollection"/>
		/// reference.
		/// </summary>
		public ILegendBoxItemCollection Collection { get { return collection; } private set { collection = value; } }

		/// <summary>
		/// Gets the <see cref="IAccessLegendBoxItemCollection"/>
		/// item index the user might be currently adding to an eventual
		/// internal collection.
		/// </summary>
		public int Index { get { return index; } private set { index = value; } }

		/// <summary>
		/// Returns a value indicating whether <paramref name="obj"/> is a
		/// <see cref="LegendItemReference"/> with the same <see cref="Collection"/>
		/// and <see cref="Index"/> value pair.
		/// </summary>
		public override bool Equals(object obj)
		{
			LegendItemReference other;
			// Collection is compared by reference, because the == operator on an interface type
			// cannot be overloaded. A null or foreign obj yields false.
			return (obj as LegendItemReference) != null &&
				((other = (LegendItemReference) obj).Collection == Collection) &&
				(other.Index == Index);
		}

		/// <summary>
		/// Computes a <see cref="int.GetHashCode"/> built upon the
		/// following formula: ((Collection.GetHashCode () * 10000 + Index).
		/// </summary>
		public override int GetHashCode()
		{
			// This requires a non-null Collection. In an unchecked context the product wraps, for
			// example when Index is int.MaxValue. A hash of 3 with Index 2 gives 30002, and equal
			// pairs always hash equally.
			return Collection.GetHashCode() * 10000 + Index;
		}
	}
}
