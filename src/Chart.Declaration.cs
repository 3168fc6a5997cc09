using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
namespace DravoTec.WinForms {
	#region Chart
	/// <summary>The Control component and the heart of the product.</summary>
	/// <remarks>The Chart represent the Control component, hosting the rendering surface, handling events 
	/// and responsible to do everything which is related to its rendering.</remarks>
	public partial class Chart : Control, IFrameClient, IAdornmentHost, IContainerX, IDualData, ISupportInitialize, ILinkHost, IPaintDCHost, IPersistable, IItemSelectionProvider, IToolTipSelectionProvider, IStringAmbient, IListSource, ISerializable, IPropertyManagerContainer, IReversibleOperationProvider, IDataAmbient, IAmbient, IFrameAmbient, IDisplayAmbient, IDataFieldContainer, IChartComponent {
		#region class Attributes Delegates
		/// <summary>Occurs when an attribute (enabled, selected, format) has been modified internally (not due to user actions).</summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), HiddenAPI]
		public event EventHandler AttributesChanged { add { attributesChangedHandler += value; } remove { attributesChangedHandler -= value; } }
		#endregion
		#region UserZoom(ed/ing) events
		/// <summary>Occurs when user scrollbar position or zoom factor is updated.</summary>
		public event EventHandler UserZoom { add { userZoomHandler += value; } remove { userZoomHandler -= value; } }
		/// <summary>Occurs when user scrollbar position or zoom factor is updated. Arguments can be modified.</summary>
		public event UserZoomingEventHandler UserZooming { add { userZoomingHandler += value; } remove { userZoomingHandler -= value; } }
		#endregion
		#region class DataSource Delegate
		/// <summary>Occurs when a data binding scope is changed by user.</summary>
		public event DrillDownEventHandler DrillDown { add { drillDownHandler += value; } remove { drillDownHandler -= value; } }
		#endregion
		#region class DataChanged Delegate
		/// <summary>Occurs when a change has been made that may require a repaint or update.</summary>
		/// <remarks>Note that this event might be raised multiple times for a change that affects multiple parts of the rendering.</remarks>
		public event EventHandler DataChanged {
			// Attaching and detaching only edit dataChangedHandler; nothing is raised here.
			add {
				dataChangedHandler += value;
			}
			remove {
				dataChangedHandler -= value;
			}
		}
		#endregion
		#region Protected
		/// <summary>
		/// Each On* method below raises its event only when a handler is attached and AllowEvents
		/// is true. Turning AllowEvents off silences all of them without unhooking handlers.
		/// Overrides should call the base method, or attached handlers stop being raised.
		/// </summary>
		protected internal virtual void OnPrePaint(CustomPaintEventArgs e) { if (prePaintHandler != null && AllowEvents) prePaintHandler(this, e); }
		protected internal virtual void OnPostPaint(CustomPaintEventArgs e) { if (postPaintHandler != null && AllowEvents) postPaintHandler(this, e); }
		protected internal virtual void OnGetAxisLabel(AxisLabelEventArgs e) { if (axisLabelHandler != null && AllowEvents) axisLabelHandler(this, e); }
		protected internal virtual void OnGetPointLabel(PointLabelEventArgs e) { if (getPointLabelHandler != null && AllowEvents) getPointLabelHandler(this, e); }
		protected internal virtual void OnPrePaintMarker(PaintMarkerEventArgs e) { if (prePaintMarkerHandler != null && AllowEvents) prePaintMarkerHandler(this, e); }
		protected internal virtual void OnPaintMarker(PaintMarkerEventArgs e) { if (paintMarkerHandler != null && AllowEvents) paintMarkerHandler(this, e); }
		protected internal virtual void OnUserScroll(AxisEventArgs e) { if (userScrollHandler != null && AllowEvents) userScrollHandler(this, e); }
		protected internal virtual void OnUserZoom(EventArgs e) { if (userZoomHandler != null && AllowEvents) userZoomHandler(this, e); }
		/// <summary>
		/// Handlers may change the zoom arguments, so the caller should read them back after this
		/// returns.
		/// </summary>
		protected internal virtual void OnUserZooming(UserZoomingEventArgs e) { if (userZoomingHandler != null && AllowEvents) userZoomingHandler(this, e); }
		protected internal virtual void OnInternalCommand(CommandUIEventArgs e) { if (internalCommandHandler != null && AllowEvents) internalCommandHandler(this, e); }
		protected internal virtual void OnUserCommand(CommandUIEventArgs e) { if (userCommandHandler != null && AllowEvents) userCommandHandler(this, e); }
		protected internal virtual void OnChangedByUser(ChangedByUserEventArgs e) { if (changedByUserHandler != null && AllowEvents) changedByUserHandler(this, e); }
		/// <summary>
		/// This goes through the same AllowEvents gate as the others, so handlers for conditional
		/// attributes are also skipped while events are suppressed.
		/// </summary>
		protected internal virtual void OnConditionalAttributes(ConditionalAttributesEventArgs e) { if (conditionalAttributesHandler != null && AllowEvents) conditionalAttributesHandler(this, e); }
		#endregion
	}
	#endregion
}
