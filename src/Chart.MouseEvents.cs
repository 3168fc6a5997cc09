using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Runtime.Serialization;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows.Forms;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Data.Internal;
using System.Windows.Forms.Design;
using System.Drawing.Drawing2D;
using System.Security;

namespace DravoTec.WinForms
{
	public partial class Chart : Control, IPropertyManagerContainer, IFrameClient, IAdornmentHost, IContainerX, IDualData, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IStringAmbient, ILinkHost, IPaintDCHost, IPersistable, IItemSelectionProvider, IToolTipSelectionProvider, IListSource, IDataFieldContainer, IReversibleOperationProvider, ISerializable, ISupportInitialize, IChartComponent
	{
		/// <summary>
		/// Event fired when user click on chart object like legend box, tooltip, axis label, title and data label. Use HitTestEventArgs.UIObject to retrieve an object that is clicked.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		public event HitTestEventHandler MouseClick
		{
			// This is a lock-free add: the delegate is combined from a snapshot and swapped in
			// only if the field still holds that snapshot. Otherwise it retries, so subscriptions
			// from different threads are never lost.
			add 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseClickHandler;
					updated = (HitTestEventHandler)Delegate.Combine(current, value);
				}
				while (Interlocked.CompareExchange(ref mouseClickHandler, updated, current) != current);
			}
			// Removal uses the same retry loop. Removing a handler that was never added leaves the
			// list unchanged.
			remove 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseClickHandler;
					updated = (HitTestEventHandler)Delegate.Remove(current, value);
				}
				while (Interlocked.CompareExchange(ref mouseClickHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Event fired when user double click on chart object like legend box, tooltip, axis label, title and data label. Use HitTestEventArgs.UIObject to retrieve an object that is clicked.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		public event HitTestEventHandler MouseDoubleClick
		{
			// This uses the same compare-and-swap retry as MouseClick, on mouseDoubleClickHandler.
			add 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseDoubleClickHandler;
					updated = (HitTestEventHandler)Delegate.Combine(current, value);
				}
				while (Interlocked.CompareExchange(ref mouseDoubleClickHandler, updated, current) != current);
			}
			remove 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseDoubleClickHandler;
					updated = (HitTestEventHandler)Delegate.Remove(current, value);
				}while(Interlocked.CompareExchange(ref mouseDoubleClickHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Event fired when user presses mouse button down on chart object like legend box, tooltip, axis label, title and data label. Use HitTestEventArgs.UIObject to retrieve an object that is clicked.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		public event HitTestEventHandler MouseDown
		{
			// This uses the same compare-and-swap retry, on mouseDownHandler.
			add 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseDownHandler;
					updated = (HitTestEventHandler)Delegate.Combine(current, value);
				}while(Interlocked.CompareExchange(ref mouseDownHandler, updated, current) != current);
			}
			remove 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseDownHandler;
					updated = (HitTestEventHandler)Delegate.Remove(current, value);
				}while(Interlocked.CompareExchange(ref mouseDownHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Event fired when user releases mouse button up on chart object like legend box, tooltip, axis label, title and data label. Use HitTestEventArgs.UIObject to retrieve an object that is clicked.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		public event HitTestEventHandler MouseUp
		{
			// This uses the same compare-and-swap retry, on mouseUpHandler.
			add 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseUpHandler;
					updated = (HitTestEventHandler)Delegate.Combine(current, value);
				}while(Interlocked.CompareExchange(ref mouseUpHandler, updated, current) != current);
			}
			remove 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseUpHandler;
					updated = (HitTestEventHandler)Delegate.Remove(current, value);
				}while(Interlocked.CompareExchange(ref mouseUpHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Event fired when user moves mouse on chart like legend box, tooltip, axis label, title and data label. Use HitTestEventArgs.UIObject to retrieve an object that is clicked.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		public event HitTestEventHandler MouseMove 
		{  
			// This uses the same compare-and-swap retry, on mouseMoveHandler, which is raised for
			// every movement over the chart.
			add 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseMoveHandler;
					updated = (HitTestEventHandler)Delegate.Combine(current, value);
				}while(Interlocked.CompareExchange(ref mouseMoveHandler, updated, current) != current);
			}
			remove 
			{
				HitTestEventHandler current; HitTestEventHandler updated;
				do
				{
					current = mouseMoveHandler;
					updated = (HitTestEventHandler)Delegate.Remove(current, value);
				}while(Interlocked.CompareExchange(ref mouseMoveHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Occurs when a tooltip is about to be shown.
		/// </summary>
		/// <see cref="GetTipEventArgs"/>
		public event GetTipEventHandler GetTip
		{
			// This uses the same compare-and-swap retry, on getTipHandler.
			add 
			{
				GetTipEventHandler current; GetTipEventHandler updated;
				do
				{
					current = getTipHandler;
					updated = (GetTipEventHandler)Delegate.Combine(current, value);
				}while(Interlocked.CompareExchange(ref getTipHandler, updated, current) != current);
			}
			remove 
			{
				GetTipEventHandler current; GetTipEventHandler updated;
				do
				{
					current = getTipHandler;
					updated = (GetTipEventHandler)Delegate.Remove(current, value);
				}while(Interlocked.CompareExchange(ref getTipHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Event is fired when user click on a point (internal series value column or a data point value in a grid) to change its value.
		/// </summary>
		/// <see cref="PointLabelEventArgs"/>
		public event PointLabelEventHandler DataChangedByUser
		{
			// This uses the same compare-and-swap retry, on dataChangedByUserHandler.
			add 
			{
				PointLabelEventHandler current; PointLabelEventHandler updated;
				do
				{
					current = dataChangedByUserHandler;
					updated = (PointLabelEventHandler)Delegate.Combine(current, value);
				}while(Interlocked.CompareExchange(ref dataChangedByUserHandler, updated, current) != current);
			}
			remove 
			{
				PointLabelEventHandler current; PointLabelEventHandler updated;
				do
				{
					current = dataChangedByUserHandler;
					updated = (PointLabelEventHandler)Delegate.Remove(current, value);
				}while(Interlocked.CompareExchange(ref dataChangedByUserHandler, updated, current) != current);
			}
		}

		/// <summary>
		/// Obsolete, Use Chart.Highlight.Highlighting.
		/// Event is fired when user move mouse across series legend or selects one ore more legend items. EventArgs is used to get and/or set highlighted series list indexes.
		/// </summary>
		/// <seealso cref="HighlightingEventArgs"/>
		[Obsolete("Use Highligh.Highlighting")]
		[Browsable(false)]
		public event HighlightingEventHandler Highlighting
		{
			add 
			{
				// Subscribers are stored on the highlight attributes, not on the chart, so
				// highlightAttributes must exist before anyone subscribes.
				highlightAttributes.Highlighting += value;
			}
			remove 
			{
				highlightAttributes.Highlighting -= value;
			}
		}

		/// <summary>
		/// Raises the ProcessUrl event.
		/// </summary>
		/// <param name="uiObject">Associates the event with a user interface (UIO) object that has been clicked.</param>
		protected internal virtual void OnProcessUrl(IHitTestElement uiObject)
		{
            // The event is suppressed while AllowEvents is false, and the arguments are built only
            // when someone listens.
            if (!AllowEvents) return;
            if (processUrlHandler != null)
                processUrlHandler(this, new ProcessUrlEventArgs(uiObject));
		}

		/// <summary>
		/// Fires the MouseClick event.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		/// <param name="args">Event arguments</param>
		protected internal virtual void OnMouseClick(HitTestEventArgs args)
		{
            // The selection follows every click, even while events are suppressed or nobody
            // listens. Only the user event is held back.
            Selection.HandleClick(args);
            if (mouseClickHandler != null)
            {
                if (!AllowEvents) return;
                mouseClickHandler(this, args);
            }
		}

		/// <summary>
		/// Fires the MouseDoubleClick event.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		/// <param name="args">Event arguments</param>
		protected internal virtual void OnMouseDoubleClick(HitTestEventArgs args)
		{
            // As with every mouse event here, nothing reaches handlers while AllowEvents is false,
            // that is, while the chart serializes.
            if (mouseDoubleClickHandler != null)
            {
                if (!AllowEvents) return;
                mouseDoubleClickHandler(this, args);
            }
		}

		/// <summary>
		/// Fires the MouseDown event.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		/// <param name="args">Event arguments</param>
		protected internal virtual void OnMouseDown(HitTestEventArgs args)
		{
            if (mouseDownHandler != null)
            {
                if (!AllowEvents) return;
                mouseDownHandler(this, args);
            }
		}

		/// <summary>
		/// Fires the MouseUp event.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		/// <param name="args">Event arguments</param>
		protected internal virtual void OnMouseUp(HitTestEventArgs args)
		{
            if (mouseUpHandler != null)
            {
                if (!AllowEvents) return;
                mouseUpHandler(this, args);
            }
		}

		/// <summary>
		/// Fires the MouseMove event.
		/// </summary>
		/// <see cref="HitTestEventArgs"/>
		/// <param name="args">Event arguments</param>
		protected internal virtual void OnMouseMove(HitTestEventArgs args)
		{
            if (mouseMoveHandler != null)
            {
                if (!AllowEvents) return;
                mouseMoveHandler(this, args);
            }
		}

		/// <summary>
		/// Raises the DataChangedByUser event.
		/// </summary>
		/// <see cref="PointLabelEventArgs"/>
		/// <param name="e">Event arguments</param>
		protected internal virtual void OnDataChangedByUser(PointLabelEventArgs e)
		{
            // Handlers run only when events are allowed, so edits made while serializing raise
            // nothing.
            if (dataChangedByUserHandler != null)
            {
                if (!AllowEvents) return;
                dataChangedByUserHandler(this, e);
            }
		}

		/// <summary>
		/// Raises the GetTip event.
		/// </summary>
		/// <see cref="GetTipEventArgs"/>
		/// <param name="e">Event arguments</param>
		protected internal virtual void OnGetTip(GetTipEventArgs e)
		{
            // A handler sees the arguments before the tip is shown, and only when events are
            // allowed.
            if (getTipHandler != null)
            {
                if (!AllowEvents) return;
                getTipHandler(this, e);
            }
		}
	}
}
