using System;

namespace DravoTec.WinForms.Internal.UI
{
	internal sealed partial class RotaryDial
	{
		// Subscribes to Rotated (the 3D options form listens to the dial this way).
		public void AddRotated(EventHandler handler)
		{
			this.Rotated += handler;
		}
	}
}
