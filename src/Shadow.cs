/*
 * A single shadow style, Fixed, numbered 1; zero names no member.
 */
namespace DravoTec.WinForms
{
	public enum Shadow
	{
		Fixed = 1
	}
}
