/*
 * Reads named values back from a persisted document, with one overload per primitive, text, date,
 * color, font and culture type, plus calls for enums, objects, collections and arrays. Each call
 * looks up one record by name. The implementations shown return false, or set found to false, when
 * no record matches, and then leave the caller's value as it was.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;

namespace SysaVo.WinForms.Internal
{
	public interface IPersistReader : IPersistBase, IDisposable
	{
		/// <summary>
		/// Returns whether the document's signature matches the one given; call it before reading
		/// any values.
		/// </summary>
		bool Start(object root, string signature);
		void AddAssemblyReference(AssemblyName name);
		void AddAssemblyReference(string name, Version version);
		bool Read(string name, ref bool value);
		bool Read(string name, ref byte value);
		bool Read(string name, ref sbyte value);
		bool Read(string name, ref char value);
		bool Read(string name, ref short value);
		bool Read(string name, ref ushort value);
		bool Read(string name, ref int value);
		bool Read(string name, ref uint value);
		bool Read(string name, ref long value);
		bool Read(string name, ref ulong value);
		bool Read(string name, ref float value);
		bool Read(string name, ref double value);
		bool Read(string name, ref decimal value);
		bool Read(string name, ref string value);
		bool Read(string name, ref DateTime value);
		bool Read(string name, ref TimeSpan value);
		bool Read(string name, ref Color value);
		bool Read(string name, ref Font value);
		bool Read(string name, ref CultureInfo value);
		/// <summary>
		/// Enums come back as their raw unsigned number, whatever their underlying type.
		/// </summary>
		ulong ReadEnum(string name, Type type, out bool found);
		/// <summary>
		/// The passed value is an existing instance that can be filled in, or returned as it is
		/// when nothing was found.
		/// </summary>
		object ReadObject(string name, object value, Type type, out bool found);
		object ReadCollection(string name, object value, Type collectionType, Type itemType, out bool found);
		object ReadArray(string name, object value, Type arrayType, Type itemType, out bool found);
	}
}
