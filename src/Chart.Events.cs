namespace DravoTec.WinForms
{
    using DravoTec.WinForms.Internal;
    using SysaVo.WinForms.Data.Internal;
    using SysaVo.WinForms.Internal;
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Represents the interactive chart control.
    /// </summary>
    public partial class Chart : Control, IPropertyManagerContainer, IFrameClient, Adornments.Internal.IAdornmentHost, IContainerX, IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IStringAmbient, ILinkHost, IPaintDCHost, IPersistable, IItemSelectionProvider, IToolTipSelectionProvider, IListSource, IDataFieldContainer, IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
    {
        /// <summary>
        /// Occurs before the <see cref="Chart"/> draws its data.
        /// </summary>
        public event CustomPaintEventHandler PrePaint
        {
            // Each event adds and removes through the atomic helpers, so subscribers on different
            // threads cannot overwrite each other's changes.
            add { SubscribeHandler(ref prePaintHandler, value); }
            remove { UnsubscribeHandler(ref prePaintHandler, value); }
        }

        /// <summary>
        /// Occurs after the <see cref="Chart"/> has been drawn.
        /// </summary>
        public event CustomPaintEventHandler PostPaint
        {
            add { SubscribeHandler(ref postPaintHandler, value); }
            remove { UnsubscribeHandler(ref postPaintHandler, value); }
        }
        
        /// <summary>
        /// Occurs when a new axis label needs to be created
        /// </summary>
        public event AxisLabelEventHandler GetAxisLabel
        {
            add { SubscribeHandler(ref axisLabelHandler, value); }
            remove { UnsubscribeHandler(ref axisLabelHandler, value); }
        }
        
        /// <summary>
        /// Occurs when a new point label needs to be created
        /// </summary>
        public event PointLabelEventHandler GetPointLabel
        {
            add { SubscribeHandler(ref getPointLabelHandler, value); }
            remove { UnsubscribeHandler(ref getPointLabelHandler, value); }
        }

		/// <summary>
		/// Occurs before a marker is painted.
		/// </summary>
		public event PaintMarkerEventHandler PrePaintMarker
        {
            add { SubscribeHandler(ref prePaintMarkerHandler, value); }
            remove { UnsubscribeHandler(ref prePaintMarkerHandler, value); }
        }
		
		/// <summary>
		/// Occurs when a marker is painted.
		/// </summary>
		public event PaintMarkerEventHandler PaintMarker
        {
            add { SubscribeHandler(ref paintMarkerHandler, value); }
            remove { UnsubscribeHandler(ref paintMarkerHandler, value); }
        }

		/// <summary>
		/// Allows you to alter point characteristics such as color, symbol or pattern.
		/// </summary>
		public event ConditionalAttributesEventHandler ConditionalAttributesCallback
        {
            add { SubscribeHandler(ref conditionalAttributesHandler, value); }
            remove { UnsubscribeHandler(ref conditionalAttributesHandler, value); }
        }

        /// <summary>
        /// Occurs when an internal command-interface event is fired.
        /// </summary>
        public event CommandUIEventHandler InternalCommand
        {
            add { SubscribeHandler(ref internalCommandHandler, value); }
            remove { UnsubscribeHandler(ref internalCommandHandler, value); }
        }

        /// <summary>
        /// Occurs when a user command-interface event is fired.
        /// </summary>
        public event CommandUIEventHandler UserCommand
        {
            add { SubscribeHandler(ref userCommandHandler, value); }
            remove { UnsubscribeHandler(ref userCommandHandler, value); }
        }

		/// <summary>
		/// Occurs when end user changes a value via common dialogs
		/// </summary>
		public event ChangedByUserEventHandler ChangedByUser
        {
            add { SubscribeHandler(ref changedByUserHandler, value); }
            remove { UnsubscribeHandler(ref changedByUserHandler, value); }
        }

        /// <summary>
        /// Occurs when the user scrolls the chart.
        /// </summary>
        public event AxisEventHandler UserScroll
        {
            add { SubscribeHandler(ref userScrollHandler, value); }
            remove { UnsubscribeHandler(ref userScrollHandler, value); }
        }

        /// <summary>
        /// Lock-free add shared by every event accessor. The casts go through object because T is
        /// constrained only to class, so a T that is not a delegate type fails with
        /// InvalidCastException.
        /// </summary>
        private static void SubscribeHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                // Delegates are immutable, so this builds a new invocation list and readers only
                // ever see the old list or the new one. Combining with a null previous yields
                // value alone, and a null value leaves the list unchanged.
                T combined = (T)(object)Delegate.Combine((Delegate)(object)previous, (Delegate)(object)value);
                // CompareExchange stores combined only if field still holds previous, and it
                // returns what field actually held. If another thread swapped the list in between,
                // the loop retries with that newer list, so neither thread's subscription is lost.
                current = Interlocked.CompareExchange(ref field, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Lock-free removal, using the same retry loop as SubscribeHandler.
        /// </summary>
        private static void UnsubscribeHandler<T>(ref T field, T value) where T : class
        {
            T current = field;
            T previous;
            do
            {
                previous = current;
                // Remove drops the last matching occurrence. If value is not subscribed, the list
                // comes back unchanged, and removing the only handler leaves null.
                T remaining = (T)(object)Delegate.Remove((Delegate)(object)previous, (Delegate)(object)value);
                current = Interlocked.CompareExchange(ref field, remaining, previous);
            }
            while (current != previous);
        }
    }
}
