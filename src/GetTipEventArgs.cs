using System;

namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Info;
    using DravoTec.WinForms.Internal;

    /// <summary>Provides data for the <see cref='IBaseChartControl.GetToolTip' /> event.</summary>
	public sealed class GetTipEventArgs:EventArgs
	{
        SeriesPointIndex seriesPointIndex;
		HitType hitType;
		object hitObject;
		string text;

		/// <summary>
		/// A null element is accepted: HitType becomes Background and Series and Point return -1.
		/// tipText is stored unchanged, null included.
		/// </summary>
		internal GetTipEventArgs(IHitTestElement element, string tipText)
		{

			Object = element;
			// Object was just set to element, so this is the same null test as on the next
			// assignment. The cast runs only for a real element.
			if(Object != null)
			{
				this.seriesPointIndex=element.Context as SeriesPointIndex;
			}

			HitType = (element != null) ? element.HitType : HitType.Background;
			Text = tipText;
		}

        #region Instance Properties

        /// <summary>Gets the index of the series that was hit tested.</summary>
        public int Series
        {
            get
            {
                if(null == seriesPointIndex)
                {
                    return -1;
                }
                else
                {
                    return seriesPointIndex.series;
                }
            }
        }

        /// <summary>Gets the index of the point that was hit tested.</summary>
        public int Point
        {
            get
            {
                if(null == seriesPointIndex)
                {
                    return -1;
                }
                else
                {
                    return seriesPointIndex.point;
                }
            }
        }

		/// <summary>Gets a value that identifies the element that is hit-tested (this property is read-only).</summary>
		public HitType HitType
		{
			get
			{
				return hitType;
			}

			private set
			{
				hitType = value;
			}
		}

		/// <summary>Gets a reference to an object that specifies which element is associated with the event (this property is read-only).</summary>
		public object Object
		{
			get
			{
				return hitObject;
			}

			private set
			{
				this.hitObject = value;
			}
		}

        /// <summary>Gets or sets a value that specifies what text to display as the tooltip.</summary>
        public string Text
        {
            get
            {
                return text;
            }

            // Handlers replace the tip through this setter. Any value, null included, is stored as
            // given.
            set
            {
                text = value;
            }
        }
		#endregion
	}
}
