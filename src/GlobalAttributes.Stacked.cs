using System.ComponentModel;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	// For all series the stacking is the full Stacked mode (normal or 100%), not only on/off as for one series.
	public sealed partial class GlobalAttributes
	{
		[NotifyParentProperty(true)]
		public new Stacked Stacked
		{
			get { return (Stacked)this.GetAttribute(AttributeCode.Stacked, true); }
			set
			{
				this.SetAttribute(AttributeCode.Stacked, value);
				this.Invalidate(RepaintFlags.RecalcScale | RepaintFlags.Invalidate);
			}
		}
	}
}
