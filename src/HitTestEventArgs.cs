using System;
using System.Windows.Forms;
using System.Drawing;

namespace DravoTec.WinForms
{
	using DravoTec.WinForms.Info;
	using DravoTec.WinForms.Internal;

	/// <summary>
	/// Provides data for the <see cref='DravoTec.WinForms.IBaseChartControl.HitTest' /> event.
	/// </summary>
	public class HitTestEventArgs : MouseEventArgs
	{
		private SeriesPointIndex seriesPointIndex;
		private bool handled;
		private Point absoluteLocation;
		private HitType hitType;
		private IHitTestElement context;
		private DataUnit value;

		/// <summary>
		/// For hits without real mouse input, this uses a single left click at 0,0 with zero delta.
		/// X, Y, Location and AbsoluteLocation are then all zero.
		/// </summary>
		internal HitTestEventArgs(IHitTestElement element)
			: this(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0), element)
		{
		}

		internal HitTestEventArgs(MouseEventArgs mouseEventArgs, IHitTestElement element )
			: base(mouseEventArgs.Button, mouseEventArgs.Clicks, mouseEventArgs.X, mouseEventArgs.Y, mouseEventArgs.Delta)
		{
			// X and Y on the base come from the same args, so both locations start out equal here.
			this.AbsoluteLocation = mouseEventArgs.Location;
			this.Context = element;
			if (element != null)
			{
				this.HitType = element.HitType;
				// ReadContext dereferences Context, so it must run after Context is assigned and
				// only for a non-null element. The return keeps the Background assignment from
				// overwriting the element's HitType.
				this.ReadContext();
				return;
			}
			this.HitType = HitType.Background;
		}
		#region Instance Properties

		/// <summary>
		/// Gets or sets a value indicating whether the HitTest event handler has handled the HitTest event.
		/// </summary>
		/// <remarks>
		/// This property is intended for use by the HitTest event handler. The default value of false indicates that the HitTest 
		/// event handler will not consider the event to have been handled. If the Handled property 
		/// is set to true, the consumer of the HitTest event will consider the event fully handled. 
		/// No other HitTest event handlers will receive the event.
		/// </remarks>
		public bool Handled
		{
			get
			{
				return this.handled;
			}
			set
			{
				this.handled = value;
			}
		}

		/// <summary>
		/// Gets the absolute location of the mouse device.
		/// </summary>
		public Point AbsoluteLocation
		{
			get
			{
				return this.absoluteLocation;
			}
			private set
			{
				this.absoluteLocation = value;
			}
		}
		#endregion
		private void ReadContext()
		{
			switch(Context.Context)
			{
				// A double context is a plain value: Value is set and seriesPointIndex stays null,
				// so Series and Point return -1. A null context does not match this type pattern
				// and goes to default.
				case double _:
				{
					// Unbox to double first. A direct cast from object would not apply the
					// double-to-DataUnit conversion.
					this.Value = (DataUnit)(double) Context.Context;
					break;
				}
				default:
				{
					// Any context other than a SeriesPointIndex leaves seriesPointIndex null and
					// Value at its default.
					seriesPointIndex = Context.Context as SeriesPointIndex;
					break;
				}
			}
		}
		/// <summary>
		/// Gets a value that identifies which object is hit.
		/// </summary>
		public HitType HitType
		{
			get
			{
				return this.hitType;
			}
			private set
			{
				this.hitType = value;
			}
		}

		/// <summary>
		/// Gets the hit-tested object.
		/// </summary>
		public object Object
		{
			get
			{
				// This is the same element held in the internal Context, exposed as object.
				return Context;
			}
		}

		internal IHitTestElement Context
		{
			get
			{
				return this.context;
			}

			private set
			{
				this.context = value;
			}
		}

		/// <summary>
		/// Gets the value of the hit-tested object.
		/// </summary>
		public DataUnit Value
		{
			get
			{
				return this.value;
			}

			private set
			{
				this.value = value;
			}
		}
		#region Instance Properties

        /// <summary>
        /// Gets the index of the series that was hit tested.
        /// </summary>
        public int Series {
            get {
                if (null == seriesPointIndex) {
                    return -1;
                } else {
                    return seriesPointIndex.series;
                }
            }
        }

        /// <summary>
        /// Gets the index of the datapoint that was hit tested.
        /// </summary>
		public int Point {
			get {
				if (null == seriesPointIndex) {
					return -1;
				}
                else {
					return seriesPointIndex.point;
				}
			}
		}
		#endregion
	}

}
