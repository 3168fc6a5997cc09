/*
 * Writes named values into a persisted document, mirroring the reader one overload for one
 * overload so a value written under a name can be read back under that name. Enums go out as their
 * raw unsigned number. Objects, collections and arrays take their declared types, so the reader
 * can find the type again.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	public interface IPersistWriter : IPersistBase, IDisposable
	{
		/// <summary>
		/// Starts the document and stamps it with the signature the reader later compares.
		/// </summary>
		bool Start(object root, string signature);
		void Write(string name, bool value);
		void Write(string name, byte value);
		void Write(string name, sbyte value);
		void Write(string name, char value);
		void Write(string name, short value);
		void Write(string name, ushort value);
		void Write(string name, int value);
		void Write(string name, uint value);
		void Write(string name, long value);
		void Write(string name, ulong value);
		void Write(string name, float value);
		void Write(string name, double value);
		void Write(string name, decimal value);
		void Write(string name, string value);
		void Write(string name, DateTime value);
		void Write(string name, TimeSpan value);
		void Write(string name, Color value);
		void Write(string name, Font value);
		void Write(string name, CultureInfo value);
		void WriteEnum(string name, ulong value, Type type);
		void WriteObject(string name, object value, Type type);
		void WriteCollection(string name, object value, Type collectionType, Type itemType);
		void WriteArray(string name, object value, Type arrayType, Type itemType);
	}
}
