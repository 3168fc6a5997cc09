/*
 * Wraps an int of persist flags so the readers, writers and property managers can combine and test
 * style bits with the same operators an enum would offer. The older flag enums, and plain ints,
 * convert to it implicitly by casting to int, so their bit values carry over unchanged. Going back
 * to int needs an explicit cast. Equality and hashing look at the wrapped int alone, so two styles
 * built from different sources but with the same bits are equal.
 */
using System;

namespace SysaVo.WinForms.Internal
{
	// The style bits of a reader or writer. Bit 1: keep what the stream does not name (no reset to defaults);
	// bit 2: template (settings only, no per-instance data); 0x100 and 0x200: settings the binary and XML
	// readers and writers carry (LightWeight, BinarySettings). The older flag enums callers test convert to it.
	public struct PersistStyle : IEquatable<PersistStyle>
	{
		/// <summary>
		/// The only state. default(PersistStyle) holds 0 and therefore equals None.
		/// </summary>
		private readonly int value;

		public static readonly PersistStyle None = new PersistStyle(0);
		public static readonly PersistStyle Defaults = new PersistStyle(1);
		public static readonly PersistStyle Merge = new PersistStyle(1);
		public static readonly PersistStyle IgnoreSerializationStyles = new PersistStyle(1);
		public static readonly PersistStyle Differential = new PersistStyle(1);
		public static readonly PersistStyle Serialization = new PersistStyle(1);
		public static readonly PersistStyle Compact = new PersistStyle(1);
		public static readonly PersistStyle Optimized = new PersistStyle(1);
		public static readonly PersistStyle PerformEncode = new PersistStyle(1);
		public static readonly PersistStyle MasterProperties = new PersistStyle(1);
		public static readonly PersistStyle Schema11 = new PersistStyle(1);
		public static readonly PersistStyle Other = new PersistStyle(1);
		public static readonly PersistStyle Personal = new PersistStyle(1);
		public static readonly PersistStyle Binary = new PersistStyle(1);
		public static readonly PersistStyle PropertyPreviouslySet = new PersistStyle(1);
		public static readonly PersistStyle DesignerSerialization = new PersistStyle(1);
		public static readonly PersistStyle ReadOnlyObjects = new PersistStyle(1);
		public static readonly PersistStyle ResLoad = new PersistStyle(1);
		public static readonly PersistStyle Read = new PersistStyle(1);
		public static readonly PersistStyle ReadOnly = new PersistStyle(1);
		public static readonly PersistStyle Compatibility = new PersistStyle(1);
		public static readonly PersistStyle TwoWay = new PersistStyle(2);
		public static readonly PersistStyle LightWeight = new PersistStyle(0x100);
		public static readonly PersistStyle BinarySettings = new PersistStyle(0x200);

		public PersistStyle(int value)
		{
			this.value = value;
		}

		/// <summary>
		/// Lets literals stand where a style is expected; a test such as (style &amp; X) != 0
		/// compiles through this conversion and then compares wrapped values with ==.
		/// </summary>
		public static implicit operator PersistStyle(int value)
		{
			return new PersistStyle(value);
		}

		/// <summary>
		/// Explicit, so a style does not silently turn into a number in arithmetic or overload
		/// resolution.
		/// </summary>
		public static explicit operator int(PersistStyle style)
		{
			return style.value;
		}

		public static implicit operator PersistStyle(PersistStyles style)
		{
			return new PersistStyle((int)style);
		}

		public static implicit operator PersistStyle(PersistableStyle style)
		{
			return new PersistStyle((int)style);
		}

		public static implicit operator PersistStyle(global::DravoTec.WinForms.Internal.PersistContents style)
		{
			return new PersistStyle((int)style);
		}

		public static implicit operator PersistStyle(global::DravoTec.WinForms.Internal.PersistWriteStyle style)
		{
			return new PersistStyle((int)style);
		}

		public static implicit operator PersistStyle(global::DravoTec.WinForms.Internal.ReaderWriterStyle style)
		{
			return new PersistStyle((int)style);
		}

		public static implicit operator PersistStyle(global::DravoTec.WinForms.Internal.SerializationStyle style)
		{
			return new PersistStyle((int)style);
		}

		public static implicit operator PersistStyle(global::DravoTec.WinForms.Internal.RuntimeStyle style)
		{
			return new PersistStyle((int)style);
		}

		public static PersistStyle operator &(PersistStyle a, PersistStyle b)
		{
			return new PersistStyle(a.value & b.value);
		}

		public static PersistStyle operator |(PersistStyle a, PersistStyle b)
		{
			return new PersistStyle(a.value | b.value);
		}

		/// <summary>
		/// Flips all 32 bits, so style &amp; ~LightWeight clears 0x100 and keeps every other bit.
		/// </summary>
		public static PersistStyle operator ~(PersistStyle a)
		{
			return new PersistStyle(~a.value);
		}

		public static bool operator ==(PersistStyle a, PersistStyle b)
		{
			return a.value == b.value;
		}

		public static bool operator !=(PersistStyle a, PersistStyle b)
		{
			return a.value != b.value;
		}

		public bool Equals(PersistStyle other)
		{
			return value == other.value;
		}

		/// <summary>
		/// Only a boxed PersistStyle can match; a boxed int with the same value gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj is PersistStyle && ((PersistStyle)obj).value == value;
		}

		public override int GetHashCode()
		{
			// Returns the wrapped value itself, which keeps hashing consistent with Equals.
			return value;
		}
	}
}
