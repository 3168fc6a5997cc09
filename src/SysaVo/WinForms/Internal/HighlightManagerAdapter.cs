/*
 * Holds the brush, pen, font and text color used for a highlighted grid cell and exposes them
 * read-only, along with the highlight manager it wraps. Dispose frees the brush and pen, and frees
 * the font only when fntChanged is set.
 */
using System;
using System.Drawing;
using DravoTec.WinForms.Internal.Highlight;

namespace SysaVo.WinForms.Internal
{
	// What the data grid paints a highlighted cell with (HighlightDataGridAttributes.ApplyStyle fills it in),
	// and the chart's highlight manager it asks for each cell's state.
	internal sealed class HighlightManagerAdapter : IDisposable
	{
		private readonly IHighlightManager manager;
		internal Brush background;
		internal Pen bdrpen;
		internal Color fontColor;
		internal Font fnt;
		/// <summary>
		/// SelectFont clears this flag, so a font passed in that way is not disposed by this
		/// adapter.
		/// </summary>
		internal bool fntChanged;
		internal bool dimText;

		public HighlightManagerAdapter(IHighlightManager manager)
		{
			this.manager = manager;
		}

		public IHighlightManager StateMonitor
		{
			get { return manager; }
		}

		public Font SelectFont
		{
			set
			{
				fnt = value;
				fntChanged = false;
			}
		}

		public Font Font
		{
			get { return fnt; }
		}

		public Color TextColor
		{
			get { return fontColor; }
		}

		public Brush BackBrush
		{
			get { return background; }
		}

		public Pen BorderPen
		{
			get { return bdrpen; }
		}

		public bool DimEnabled
		{
			get { return dimText; }
		}

		public void Dispose()
		{
			if (background != null)
				background.Dispose();
			if (bdrpen != null)
				bdrpen.Dispose();
			if (fntChanged)
				fnt.Dispose();
			// fnt is left in place, so Font still returns it after Dispose.
			background = null;
			bdrpen = null;
			fntChanged = false;
		}
	}
}
