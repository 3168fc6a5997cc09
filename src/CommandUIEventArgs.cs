using System;

namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Info;
	using DravoTec.WinForms.Internal;

    /// <summary>
    /// Provides data for the <see cref='DravoTec.WinForms.IBaseChartControl.QueryCommandUI' /> event.
    /// </summary>
    public sealed class CommandUIEventArgs : EventArgs
    {
        private SeriesPointIndex seriesPointIndex;
        private bool handled;
        private int commandId;
        private int subCommandId;
        private HitType hitType;
        private object hitObject;

        /// <summary>
        /// A null element counts as a background hit, and Object stays null. Series and Point
        /// return -1 unless the element's Context is a SeriesPointIndex.
        /// </summary>
        internal CommandUIEventArgs(int command, int subCommand, IHitTestElement element)
        {

			CommandId = command;
			SubCommandId = subCommand;
            Object = element;
            if (element != null)
            {
                HitType =element.HitType;
                // The "as" cast yields null for any other context type, so Series and Point then
                // report -1 instead of throwing.
                seriesPointIndex = element.Context as SeriesPointIndex;
            }
            else
            {
                // With no element there is no series or point, so seriesPointIndex keeps its
                // default null.
                HitType =HitType.Background;
            }
        }
        /// <summary>
        /// This overload passes -1 as the subcommand, so SubCommandId is -1 when no subcommand
        /// applies.
        /// </summary>
        internal CommandUIEventArgs(int command, IHitTestElement element) : this(command, -1, element)
        {

		}
        #region Instance Properties

        /// <summary>
        ///  Gets or sets a value indicating whether the command has been handled. If this property is set to TRUE, further priocessing is stopped.
        /// </summary>
		public bool Handled {
			get {
				return handled;
			}

			set {
				handled = value;
			}
		}

        /// <summary>
        /// Gets the command id of the command to be queried. CommandIds include cfx_Copy, cfx_Edit, cfx_AttachToExcel cfx_Close, cfx_HideSeries, cfx_MaximizePoint, cfx_MaximizeSeries, cfx_MinimizePoint, cfx_MinimizeSeries, cfx_MoveDown, cfx_MoveUp, cfx_OpenFile, cfx_PointLabelUp, cfx_PointLabelDown, cfx_PointLabelLeft, cfx_PointLabelRight, cfx_Print, cfx_PageBreak, cfx_Repaint, cfx_Sort, cfx_Swap, cfx_Zoom, cfx_Options, cfx_DataEditor
        /// </summary>
        public int CommandId {
			get {
				return this.commandId;
			}

			private set {
				this.commandId = value;
			}
		}
		
        /// <summary>
        /// Gets the subcommand id of the subcommand to be queried.
        /// </summary>
		public int SubCommandId {
			get {
				return this.subCommandId;
			}

			private set {
				this.subCommandId = value;
			}
		}
		/// <summary>
		/// Gets a value that identifies the element that is hit-tested (this property is read-only).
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
        /// Gets a reference to an object that specifies which element is associated with the event (this property is read-only).
        /// </summary>
		public object Object
		{
			get
			{
				return this.hitObject;
			}
			private set
			{
				this.hitObject = value;
			}
		}

        /// <summary>
        /// Gets the index of the series that was hit tested.
        /// </summary>
        public int Series {
            get {
                // -1 covers both a null element and a context that is not a SeriesPointIndex.
                // Callers cannot tell these two cases apart from this value.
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
