using SysaVo.WinForms.Internal.Vector;

namespace DravoTec.WinForms.Internal
{
	// Picks the template that paints one segment of a stacked bar (obfuscated name). The segment's own
	// state ("NonLastStack") is bound by the caller from the faces; the template itself is shared.
	internal sealed class a
	{
		private readonly DataTemplate template;

		public a(DataTemplate template)
		{
			this.template = template;
		}

		public DataTemplate cbq(Face faces)
		{
			return this.template;
		}
	}
}
