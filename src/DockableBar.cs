/*
 * Routes mouse input for a dockable bar hosted in a frame. Each explicit IDockableBarMouse handler
 * first forwards to childBar when one exists and stops there. Otherwise it builds HitTestEventArgs
 * and offers them to the frame ambient when that is an IChartComponent; for down, up and move, a
 * Handled result ends the handler. After that it runs the resize-edge logic and the protected
 * virtual hook. A press near the resize edge of a Resizeable bar creates childBar and sets
 * MouseCaptured, and the element hit on press is kept in hitTestElement for the following up,
 * click and double-click.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using SysaVo.WinForms;
using SysaVo.WinForms.Adornments;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.ComponentModel;
using SysaVo.WinForms.Internal.Parsing;
using SysaVo.WinForms.Internal.Serialization;

using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	public abstract partial class DockableBar : Internal.IDockableBarMouse, IPropertyManagerContainer, Internal.IDockableBar, Internal.IRequiresFrameAmbient, Internal.IFrameAmbient, Internal.IDisplayAmbient, IStringAmbient, IPersistable, IDisposable
	{
		/// <summary>
		/// Element found under the pointer at mouse down; reused by up, click and double-click, and
		/// cleared at the end of a non-forwarded mouse up.
		/// </summary>
		private Internal.IHitTestElement hitTestElement;
		/// <summary>
		/// Set by BeginDrag; while it is non-null, every mouse handler hands the message to it.
		/// </summary>
		private ChildBar childBar;
		private static readonly string[] PropertyNames;
		private Internal.IFrameAmbient frameAmbient;
		private Internal.IFrame frame;
		private Color backColorValue;
		private Internal.ElementColor backColorElement;
		private DockArea dockArea;
		private DockBorder dockBorder;
		private bool isCompact;
		private bool autoSize;
		private int dragOffset;
		private int fixedHeight;
		private TitleCollection titles;
		private int layoutDepth;
		private Internal.AreaMargins outerMargins;
		private Internal.AreaMargins innerMargins;
		private int minWidth;
		private Rectangle barBounds;
		private Rectangle contentRectangle;
		private Rectangle hitRectangle;
		private Internal.BarFlags barFlags;
		private Internal.ScaleOptions features;
		private int externalGapValue;
		private Size internalGapSize;
		private int anchorX;
		private int zOrderValue;
		private EventHandler changedHandler;
		private Cursor currentCursor;

		protected abstract bool PaintClient( PaintBar paint, ref PaintInfo paintInfo );

		protected abstract int OnBarEvent( Internal.BarEvent barEvent, object param );

		protected abstract DockBorder DefaultDockBorder
		{
			get;
		}

		protected abstract DockArea DefaultDock
		{
			get;
		}

		protected abstract int DefaultZOrder
		{
			get;
		}

		internal void RefreshClient()
		{
			// Control.Update paints any invalidated area of the frame's control at once instead of
			// waiting for the next paint message.
			ClientControl.Update();
		}

		internal Control ClientControl
		{
			get
			{
				// Null until a frame ambient is assigned.
				if ( frameAmbient == null )
					return null;

				return ( Control )frameAmbient.Control;
			}
		}

		/// <summary>
		/// The display calls are passed on unchanged to the frame ambient, which must also
		/// implement IDisplayAmbient.
		/// </summary>
		void Internal.IDisplayAmbient.DispatchMouseMessage( Internal.DockableBarMouseMessage message, MouseEventArgs e )
		{
			( ( Internal.IDisplayAmbient )frameAmbient ).DispatchMouseMessage( message, e );
		}

		void Internal.IDisplayAmbient.ShowContextMenu( Point p, SysaVo.WinForms.Internal.ICommandContext context )
		{
			( ( Internal.IDisplayAmbient )frameAmbient ).ShowContextMenu( p, context );
		}

        #region hit testing

        private bool IsInHitZone( int x, int y )
        {
			if ( Compact )
				return hitRectangle.Contains( x, y );

			return hitRectangle.Contains( x, y );
        }

		private bool IsNearResizeEdge( int x, int y )
        {
			// Edge stays 0 for Right and Bottom docks, because the resize edge is then the near
			// side; Left and Top docks use the far side.
			int edge = 0;
			int position;

			if ( IsVertical )
			{
				if ( Dock == DockArea.Left )
					edge = DisplayRectangle.Width;

				position = x;
			}
			else
			{
				if ( Dock == DockArea.Top )
					edge = DisplayRectangle.Height;

				position = y;
			}

			// Strict tolerance of under 4 pixels: with Dock Left and a width of 120, x = 117 gives
			// 3 and counts, while x = 116 gives 4 and does not.
			return Math.Abs( position - edge ) < 4;
        }

		private Cursor Cursor
		{
			get
			{
				return currentCursor;
			}

			set
			{
				currentCursor = value;
			}
		}

		private bool UpdateResizeCursor( MouseEventArgs e )
        {
			if ( IsNearResizeEdge( e.X, e.Y ) )
			{
				// Vertical bars are resized horizontally, so they get the vertical split cursor.
				Cursor = IsVertical ? Cursors.VSplit : Cursors.HSplit;
				return true;
			}

			Cursor = Cursors.Arrow;
			return false;
        }

		private void BeginDrag( MouseEventArgs e )
		{
			if ( IsNearResizeEdge( e.X, e.Y ) )
			{
				// The resize helper takes over the mouse from the press point onward.
				childBar = new ChildBar( this, e.X, e.Y );

				State |= Internal.ScaleOptions.MouseCaptured;
			}
		}

		private void EndDrag()
		{
			// Has no effect unless a resize drag set MouseCaptured.
			if ( ( State & Internal.ScaleOptions.MouseCaptured ) != 0 )
			{
				State &= ~Internal.ScaleOptions.MouseCaptured;
				childBar = null;
			}
		}
		
		private HitTestEventArgs ResolveHitTest( MouseEventArgs e )
		{
			Internal.IHitTest hitTest = this as Internal.IHitTest;

			// Bars that do not implement IHitTest produce no args, so the component is skipped at
			// mouse down.
			if ( hitTest == null )
				return null;

			Internal.IHitTestElement element = null;

			// Outside hitRectangle the args still exist, but with a null element.
			if ( IsInHitZone( e.X, e.Y ) )
				element = hitTest.HitTest( e.Location );

			return CreateHitTestArgs( e, element );
		}

		private HitTestEventArgs CreateHitTestArgs( MouseEventArgs e, Internal.IHitTestElement context )
		{
			return new HitTestEventArgs( e, context );
		}
		
		protected virtual void OnMouseDown( MouseEventArgs e )
		{
		}

		void Internal.IDockableBarMouse.OnMouseDown( MouseEventArgs e )
		{
			if ( childBar != null )
			{
				childBar.OnMouseDown( e );
				return;
			}

			HitTestEventArgs args = ResolveHitTest( e );
			IChartComponent component = frameAmbient as IChartComponent;

			// Stored before the component runs, so it is kept even when the component handles the
			// press.
			hitTestElement = args != null ? args.Context : null;

			if ( component != null && args != null )
			{
				component.OnMouseDown( args );

				if ( args.Handled )
					return;
			}

			// Resize is tried only after the component declined the press.
			if ( ( Flags & Internal.BarFlags.Resizeable ) != 0 )
				BeginDrag( e );

			OnMouseDown( e );
		}
		
		protected virtual void OnMouseUp( MouseEventArgs e )
		{
		}

		void Internal.IDockableBarMouse.OnMouseUp( MouseEventArgs e )
		{
			if ( childBar != null )
			{
				childBar.OnMouseUp( e );
				return;
			}

			// CreateHitTestArgs always returns an object, so the component is always offered the
			// release when it is an IChartComponent.
			HitTestEventArgs args = CreateHitTestArgs( e, hitTestElement );
			IChartComponent component = frameAmbient as IChartComponent;

			if ( component != null && args != null )
			{
				component.OnMouseUp( args );

				if ( args.Handled )
					return;
			}

			EndDrag();
			OnMouseUp( e );

			// Right-button release opens the context menu at the pointer, passing the hit args'
			// Object when it is an ICommandContext and null otherwise.
			if ( e.Button == MouseButtons.Right )
			{
				Point point = new Point( e.X, e.Y );
				( ( Internal.IDisplayAmbient )frameAmbient ).ShowContextMenu( point, args.Object as ICommandContext );
			}

			hitTestElement = null;
		}
		
		protected virtual void OnMouseMove( MouseEventArgs e )
		{
		}

		void Internal.IDockableBarMouse.OnMouseMove( MouseEventArgs e )
		{
			if ( childBar != null )
			{
				childBar.OnMouseMove( e );
				return;
			}

			// Move events carry no hit element.
			HitTestEventArgs args = CreateHitTestArgs( e, null );
			IChartComponent component = frameAmbient as IChartComponent;

			if ( component != null && args != null )
			{
				component.OnMouseMove( args );

				if ( args.Handled )
					return;
			}

			// Ambient is expected to be a Chart here; another type would make the cast throw.
			Chart chart = ( Chart )Ambient;

			if ( ( ( Control )chart.ActionBar ).Enabled )
			{
				Internal.IHitTest hitTest = this as Internal.IHitTest;

				if ( hitTest != null )
				{
					chart.ActionBar.SetCursorPosition( e.Location );
					chart.ActionBar.SchedulePendingState( this );
				}
			}

			// Cursor feedback is skipped while a drag holds the mouse; near the edge it replaces
			// the derived hook for this move.
			if ( ( Flags & Internal.BarFlags.Resizeable ) != 0 && ( State & Internal.ScaleOptions.MouseCaptured ) == 0 )
			{
				if ( UpdateResizeCursor( e ) )
					return;
			}

			OnMouseMove( e );
		}
		
		protected virtual void OnMouseClick( MouseEventArgs e )
		{
		}

		void Internal.IDockableBarMouse.OnMouseClick( MouseEventArgs e )
		{
			if ( childBar != null )
			{
				childBar.OnMouseClick( e );
				return;
			}

			IChartComponent component = frameAmbient as IChartComponent;

			// Click and double-click ignore Handled, so the derived hook always runs afterward.
			if ( component != null )
				component.OnMouseClick( CreateHitTestArgs( e, hitTestElement ) );

			OnMouseClick( e );
		}
		
		protected virtual void OnMouseDoubleClick( MouseEventArgs e )
		{
		}

		void Internal.IDockableBarMouse.OnMouseDoubleClick( MouseEventArgs e )
		{
			if ( childBar != null )
			{
				childBar.OnMouseDoubleClick( e );
				return;
			}

			IChartComponent component = frameAmbient as IChartComponent;

			if ( component != null )
				component.OnMouseDoubleClick( CreateHitTestArgs( e, hitTestElement ) );

			OnMouseDoubleClick( e );
		}
	    
		protected virtual void OnMouseEnter()
		{            
		}	

		void Internal.IDockableBarMouse.OnMouseEnter()
		{
			if ( childBar != null )
			{
				childBar.OnMouseEnter();
				return;
			}

			OnMouseEnter();			
		}

		protected virtual void OnMouseLeave()
		{
		}

		void Internal.IDockableBarMouse.OnMouseLeave()
		{
			// Unlike the other handlers, leave does not return after forwarding, so the derived
			// hook also runs.
			if ( childBar != null )
				childBar.OnMouseLeave();

			OnMouseLeave();
		}

        #endregion
	}
}
