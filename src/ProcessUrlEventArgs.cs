namespace DravoTec.WinForms
{
	using System;
	using DravoTec.WinForms.Internal;
	using SysaVo.WinForms.Internal;

	/// <summary>
	/// Data for the ProcessUrl Event.
	/// </summary>
	/// <remarks>Using this event, your application can set a custom destination Url for any element in a <see cref="Chart"/>
	/// (for example, an <see cref="Series"/> or a <see cref="DataPoint"/>). Note that this event is only raised on HitTest
	/// intersection at certain conditions, so as a rule, this event isn't raised on any control activity (for example, a Url
	/// is accessed when clicking on the Chart area, not otherwise). Elements in a Chart used for Url binding are not
	/// confined to an individual <see cref="Series"/> or <see cref="DataPoint"/> - actually, there are many different
	/// elements in a <see cref="Chart"/>, for example, you can have Url's defined for an <see cref="Axis"/> or a <see cref="Legend"/>, etc.</remarks>
	public sealed class ProcessUrlEventArgs : EventArgs
	{
		/// <summary>
		/// When null, Url and Target both return null.
		/// </summary>
		private ILink link;
		/// <summary>
		/// Point and Series read the element's context on every access; a context that is not a
		/// SeriesPointIndex yields 0, which callers cannot tell apart from index 0.
		/// </summary>
		private IHitTestElement htElement;

		internal ProcessUrlEventArgs(IHitTestElement htElement)
		{
			this.htElement = htElement;
			// Assumes every element passed in also implements IHotSpot; otherwise construction
			// throws InvalidCastException. The link is read once, so Url and Target reflect it as
			// of creation.
			this.link = ((IHotSpot) htElement).Link;
		}
		
		/// <summary>
		/// Get the Url of an element that is currently intersecting the HitTest.
		/// </summary>
		public string Url { get { return (link != null) ? link.FinalUrl : null; } }
		
		/// <summary>
		/// Get the Target of an element that is currently intersecting the HitTest.
		/// </summary>
		public string Target { get { return (link != null) ? link.Target : null; } }
		
		/// <summary>
		/// Get the Point for the element that is currently intersecting the HitTest.
		/// </summary>
		public int Point { get { SeriesPointIndex context = (htElement.Context as SeriesPointIndex); return (context != null) ? context.point : 0; } }
		
		/// <summary>
		/// Get the Series for the element  that is currently intersecting the HitTest.
		/// </summary>
		public int Series { get { SeriesPointIndex context = (htElement.Context as SeriesPointIndex); return (context != null) ? context.series : 0; } }
	}
}
