namespace SysaVo.WinForms.Internal
{
	// The host of a condition: told when the condition changed, so it repaints.
	public interface ConditionHost
	{
		/// <summary>
		/// Called after the condition changed, so the host can repaint what it affects.
		/// </summary>
		void OnConditionChanged();
	}
}
