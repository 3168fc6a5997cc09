using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	// Localized UI strings and the culture they are shown in.
	public interface IStringAmbient
	{
		CultureInfo Culture { get; }
		string GetStringFromTable(string id);
	}
}
