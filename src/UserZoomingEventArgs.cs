using System;

namespace DravoTec.WinForms
{
    /// <summary>Provides data for the <see cref='IBaseChartControl.UserZooming' /> event.</summary>
	public sealed class UserZoomingEventArgs : EventArgs
	{
        bool handled;
        int x1;
        int y1;
        int x2;
        int y2;

        /// <summary>
        /// The corners are stored exactly as passed, with no ordering or clipping. A drag to the
        /// left or upward gives X1 &gt; X2 or Y1 &gt; Y2. For example, start 200,50 and end 80,120
        /// make X2 - X1 = -120. Equal start and end give a zero-size area.
        /// </summary>
        internal UserZoomingEventArgs(int startX, int startY, int endX, int endY)
        {
            X1 = startX;
            X2 = endX;
            Y1 = startY;
            Y2 = endY;
        }
        #region Instance Properties

        /// <summary>Gets or sets a value indicating whether the UserZooming event handler has handled the UserZooming event.</summary>
        /// <remarks>
        /// <para>This property is intended for use by the UserZooming event handler.</para>
        /// <para>The default value of false indicates that the UserZooming event handler will not consider the event to have been handled.</para>
        /// <para>If the Handled property is set to true, the consumer of the UserZooming event will consider the event fully handled.</para>
        /// <para>No other UserZooming event handlers will receive the event.</para>
        /// </remarks>
		public bool Handled {
            get {
                return handled;
            }

			// Handled starts false, and only handlers change it. Once it is true, no further
			// UserZooming handlers receive the event.
			set {
                handled = value;
			}
		}

        /// <summary>Gets a value which specifies the horizontal starting zoom point.</summary>
        public int X1 {
            get {
                return x1;
            }

            private set {
                x1 = value;
            }
        }

        /// <summary>Gets a value which specifies the vertical starting zoom point.</summary>
        public int Y1 {
            get {
                return y1;
            }

            private set {
                y1 = value;
            }
        }

        /// <summary>Gets a value which specifies the horizontal ending zoom point.</summary>
        public int X2 {
            get {
                return x2;
            }

            private set {
                x2 = value;
            }
        }

        /// <summary>Gets a value which specifies the vertical ending zoom point.</summary>
        public int Y2 {
            get {
                return this.y2;
            }

            private set {
                this.y2 = value;
            }
        }
        #endregion
    }
}
