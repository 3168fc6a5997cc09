namespace SysaVo.WinForms.Internal
{
	// The host of a condition (obfuscated name): told when the condition changed, so it repaints.
	public interface p
	{
		void a();
	}
}
