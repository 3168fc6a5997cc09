/*
 * Owns a GDI+ Region until Dispose, which frees it and clears the field; later Dispose calls do
 * nothing, and Region then returns null.
 */
using System;
using System.Drawing;

namespace DravoTec.WinForms.Adornments.Internal
{
	// a clipping region made by IGraphicsEx.CreateRegion
	public sealed class GraphicsRegion : IDisposable
	{
		private Region region;

		public GraphicsRegion(Region region)
		{
			this.region = region;
		}

		public Region Region
		{
			get { return this.region; }
		}

		public void Dispose()
		{
			if (this.region != null)
			{
				this.region.Dispose();
				this.region = null;
			}
		}
	}
}
