/*
 * Wraps any object and renders it as text in the current culture; a null value renders as an empty
 * string.
 */
using System;
using System.Globalization;

namespace DravoTec.WinForms.Internal
{
	// a macro value rendered as its text
	public class TextItem : IRenderableItem
	{
		private object value;

		public object Value
		{
			get { return this.value; }
			set { this.value = value; }
		}

		public override string ToString()
		{
			return Convert.ToString(this.value, CultureInfo.CurrentCulture);
		}
	}
}
