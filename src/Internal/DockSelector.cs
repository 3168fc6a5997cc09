using System;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	// The dock picker of the legend box and data grid options.
	internal class DockSelector : DockedSelector
	{
		public void AddDockChanged(EventHandler handler)
		{
			this.DockChanged += handler;
		}

		public void RemoveDockChanged(EventHandler handler)
		{
			this.DockChanged -= handler;
		}

		public void SetAvailableAreas(AnchorStyles areas)
		{
			SetAnchor(areas);
		}

		public void SetBorderWidth(int width)
		{
			SetBorder(width);
		}
	}
}
