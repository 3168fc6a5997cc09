/*
 * Writes the library's diagnostic messages through one shared TraceSource, which passes warnings
 * and worse unless the configuration sets another level. Both TraceEvent overloads end in the
 * second one: it checks the switch before formatting anything, appends any exception text, and
 * emits the message with event id 0.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace SysaVo.WinForms.Internal
{
	// The library's trace source; listeners are configured in the application's config file
	// (source name "DravoTec.WinForms").
	internal static class TraceManager
	{
		private static readonly TraceSource source = new TraceSource("DravoTec.WinForms", SourceLevels.Warning);

		internal static TraceSource Source
		{
			get { return source; }
		}

		internal static void TraceEvent(TraceEventType type, string format, params object[] args)
		{
			TraceEvent(type, null, format, args);
		}

		internal static void TraceEvent(TraceEventType type, Exception exception, string format, params object[] args)
		{
			if (!source.Switch.ShouldTrace(type))
				return;
			// Without args the format text is used as is, so braces in a plain message cannot make
			// string.Format throw.
			string message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
			if (exception != null)
				message += Environment.NewLine + exception;
			source.TraceEvent(type, 0, message);
		}
	}
}
