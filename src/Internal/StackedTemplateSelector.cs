using SysaVo.WinForms.Internal.Vector;

namespace DravoTec.WinForms.Internal
{
	// Picks the template that paints one segment of a stacked bar. The segment's own
	// state ("NonLastStack") is bound by the caller from the faces; the template itself is shared.
	internal sealed class StackedTemplateSelector
	{
		private readonly DataTemplate template;

		public StackedTemplateSelector(DataTemplate template)
		{
			// Kept for the selector's lifetime and returned as given, null included.
			this.template = template;
		}

		public DataTemplate SelectTemplate(Face faces)
		{
			return this.template;
		}
	}
}
