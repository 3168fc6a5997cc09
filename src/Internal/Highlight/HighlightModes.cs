/*
 * Highlight mode bits. StateMask 7 covers On, Dimmed and Url.
 */
using System;

namespace DravoTec.WinForms.Internal.Highlight
{
	[Flags]
	public enum HighlightModes
	{
		None = 0,
		On = 1,
		Dimmed = 2,
		Url = 4,
		StateMask = 7,
		Transition = 256,
		GlobalChange = 512,
		Immediate = 65536,
		UrlCheck = 65536
	}
}
