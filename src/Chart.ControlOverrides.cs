using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using SysaVo.WinForms.Internal;

using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;

namespace DravoTec.WinForms {

	#region Chart

	public partial class Chart : System.Windows.Forms.Control,
                         SysaVo.WinForms.Internal.IPropertyManagerContainer,
                         DravoTec.WinForms.Internal.IFrameClient,
                         DravoTec.WinForms.Adornments.Internal.IAdornmentHost,
                         DravoTec.WinForms.Internal.IContainerX,
						 DravoTec.WinForms.Internal.IDualData,
						 DravoTec.WinForms.Internal.IDataAmbient,
						 DravoTec.WinForms.Internal.IAmbient,
						 DravoTec.WinForms.Internal.IFrameAmbient,
						 DravoTec.WinForms.Internal.IDisplayAmbient,
						 SysaVo.WinForms.Internal.IStringAmbient,
                         SysaVo.WinForms.Internal.ILinkHost,
                         SysaVo.WinForms.Internal.IPaintDCHost,
                         SysaVo.WinForms.Internal.IPersistable,
                         SysaVo.WinForms.Internal.IItemSelectionProvider,
                         SysaVo.WinForms.Internal.IToolTipSelectionProvider,
                         System.ComponentModel.IListSource,
                         SysaVo.WinForms.Data.Internal.IDataFieldContainer,
                         SysaVo.WinForms.Internal.IReversibleOperationProvider,
                         System.Runtime.Serialization.ISerializable,
						 System.ComponentModel.ISupportInitialize,
						 IChartComponent {

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.MouseWheel"></see> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.
		/// </param>
		protected override void OnMouseWheel( MouseEventArgs e )
		{
			base.OnMouseWheel( e );

			// One wheel notch reports a Delta of 120, so it moves one ScrollStep. With ScrollStep
			// 0.1 and Delta -240 that is -0.2 step units.
			double numberOfScrollSteps = AxisX.ScrollStep * ( (double)e.Delta / 120.0 );

			if ( AxisX.Inverted )
				numberOfScrollSteps *= -1.0;

			// A vertical chart subtracts, so rolling toward the user (negative Delta) moves
			// forward. From 0.5 with step 0.1, a Delta of -120 gives 0.6.
			if ( chartScale.m_horizontalChart )
				AxisXCollection.ScrollTo( (double)AxisX.ScrollPositionPercentage + numberOfScrollSteps );
			else
				AxisXCollection.ScrollTo( (double)AxisX.ScrollPositionPercentage - numberOfScrollSteps );

			// UserScroll is raised on every wheel message, even when the position could not move.
			OnUserScroll( new AxisEventArgs( AxisX ) );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.KeyDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyDown( KeyEventArgs e )
		{
			// Extensions see the key first. If one claims it, neither the KeyDown event nor the
			// chart's own handling runs.
			if ( extensions != null &&
                 extensions.InvokeExtensions( ExtensionEvents.Content, IKeyboardXMethod.KeyDown, e ) )
				return;

			base.OnKeyDown( e );

			if ( e.Handled )
				return;

			// While highlighting, keys drive the highlight and nothing scrolls.
			if ( highlightAttributes.IsHighlighting )
			{
				highlightAttributes.OnKey( chartScale );
				return;
			}

			IScrollableAxes horizontalAxes;
			IScrollableAxes verticalAxes;

			// On a horizontal chart the X axes run vertically, so the pane's axes take the left,
			// right, Home and End keys.
			if ( chartScale.m_horizontalChart )
			{
				horizontalAxes = MainPane.AxisCollection;
				verticalAxes = AxisXCollection;
			}
			else
			{
				horizontalAxes = AxisXCollection;
				verticalAxes = MainPane.AxisCollection;
			}

			switch ( e.KeyCode )
			{
				#region Page_Up
				case System.Windows.Forms.Keys.Prior:
					verticalAxes.ScrollTo( AxisY.ScrollPositionPercentage + AxisY.ScrollPageSize );
					break;
				#endregion

				#region Page_Down
				case System.Windows.Forms.Keys.Next:
					verticalAxes.ScrollTo( AxisY.ScrollPositionPercentage - AxisY.ScrollPageSize );
					break;
				#endregion

				#region Home
				case System.Windows.Forms.Keys.Home:
					// Positions are fractions, 0 at the start and 1 at the end. Page keys move by
					// ScrollPageSize and arrows by ScrollStep.
					horizontalAxes.ScrollTo( 0 );
					break;
				#endregion

				#region End
				case System.Windows.Forms.Keys.End:
					horizontalAxes.ScrollTo( 1 );
					break;
				#endregion

				#region Left
				case System.Windows.Forms.Keys.Left:
					horizontalAxes.ScrollTo( AxisX.ScrollPositionPercentage - AxisX.ScrollStep );
					break;
				#endregion

				#region Up
				case System.Windows.Forms.Keys.Up:
					verticalAxes.ScrollTo( AxisY.ScrollPositionPercentage + AxisY.ScrollStep );
					break;
				#endregion

				#region Right
				case System.Windows.Forms.Keys.Right:
					horizontalAxes.ScrollTo( AxisX.ScrollPositionPercentage + AxisX.ScrollStep );
					break;
				#endregion

				#region Down
				case System.Windows.Forms.Keys.Down:
					verticalAxes.ScrollTo( AxisY.ScrollPositionPercentage - AxisY.ScrollStep );
					break;
				#endregion

				#region Y
				case System.Windows.Forms.Keys.Y:
					// Ctrl+Y redoes and Ctrl+Z undoes, each only when the stack allows it.
					if ( e.Control && undoRedo.CanRedo )
						undoRedo.Redo();
					break;
				#endregion

				#region Z
				case System.Windows.Forms.Keys.Z:
					if ( e.Control && undoRedo.CanUndo )
						undoRedo.Undo();
					break;
				#endregion

				default:
					break;
			}
			// Keys.Prior through Keys.Down covers the page, Home, End and arrow keys. Page and
			// up/down keys report AxisY and the others AxisX, with the two swapped on a horizontal
			// chart.
			if ( e.KeyCode >= System.Windows.Forms.Keys.Prior && e.KeyCode <= System.Windows.Forms.Keys.Down ) OnUserScroll( new AxisEventArgs( ( e.KeyCode == System.Windows.Forms.Keys.Prior || e.KeyCode == System.Windows.Forms.Keys.Next || e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down ) == chartScale.m_horizontalChart ? (Axis) AxisX : AxisY ) );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.KeyUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyUp( KeyEventArgs e )
        {
            // As in OnKeyDown, a key claimed by an extension skips the KeyUp event and the
            // highlight.
            if ( extensions != null && extensions.InvokeExtensions( ExtensionEvents.Content, IKeyboardXMethod.KeyUp, e ) )
                return;

            base.OnKeyUp( e );

            if ( highlightAttributes.IsHighlighting )
				highlightAttributes.OnKey( chartScale );
        }

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.HandleDestroyed"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnHandleDestroyed( EventArgs e )
		{
            // The settings are saved automatically when the handle goes away outside Dispose, and
            // only if something changed.
            if ( !Disposing && Dirty && personalizeAttributes.AutoSave )
			{
				personalizeAttributes.Save();
			}

			base.OnHandleDestroyed( e );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnResize( EventArgs e )
		{
			// The frame takes the new client rectangle before base.OnResize raises Resize.
			frame.HasSize = true;
			frame.OutsideRectangle = ClientRectangle;

			base.OnResize( e );
			this.Repaint( RepaintFlags.RecalcLayout );
		}

		private void OnParentBackColorChanged( object A_0, System.EventArgs A_1 )
		{
			Invalidate();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.ParentChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnParentChanged( EventArgs e )
		{
			try
			{
				// The old parent is unhooked first, so a chart moved between parents listens to
				// one at most.
				if ( trackedParent != null )
				{
					if ( parentBackColorChanged != null )
						trackedParent.BackColorChanged -= parentBackColorChanged;

					trackedParent = null;
				}

				if ( Parent != null )
				{
					// One delegate instance is created and reused, so the later -= removes the
					// same handler that += added.
					if ( parentBackColorChanged == null )
                        parentBackColorChanged = new EventHandler( OnParentBackColorChanged );

                    Parent.BackColorChanged += parentBackColorChanged;
                    trackedParent = Parent;
				}

				// A SecurityException leaves the chart without parent colour tracking rather than
				// failing the parent change.
				Invalidate();
			}
			catch ( SecurityException )
			{
			}
		}

		/// <summary>
		/// Returns the name of the chart.
		/// </summary>
		/// <returns>
		/// The name of this instance.
		/// </returns>
		[HiddenAPI] public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Gets the size of the export image.
		/// </summary>
		/// <value>The size of the export image.</value>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ), Browsable( false )]
		public Size ExportImageSize
		{
			get { return exportImageSize; }
			set { exportImageSize = propertyManager.Set<Size>( value, 47 ); }
		}

		/// <summary>
		/// Exports to the stream.
		/// </summary>
		/// <param name="format">The format.</param>
		/// <param name="stream">The stream.</param>
		public void Export( FileFormat format, System.IO.Stream stream )
		{
			WriteFormat( format, stream );
		}

		/// <summary>
		/// Exports the chart to a clipboard.
		/// </summary>
		/// <param name="format">The format.</param>
		public void Export( FileFormat format )
		{
			switch ( format )
			{
				case FileFormat.Bitmap:
					using ( Bitmap bitmap = this.CreateBitmap( (System.IO.Stream) null ) )
					{
						// With copy set to true the data stays on the clipboard after exit, so the
						// bitmap can be disposed at once.
						Clipboard.SetDataObject( new DataObject( DataFormats.Bitmap, bitmap ), true );
					}
					return;

				case FileFormat.Metafile:
					Metafile metaFile = CreateMetafile( (System.IO.Stream) null );
					AlphaColors.CopyToClipboard( this, 14, metaFile.GetHenhmetafile() );
					return;

				case FileFormat.Text:
					using ( System.IO.MemoryStream memStream = new System.IO.MemoryStream() )
					{
						// The writer emits UTF-16 little-endian without a byte-order mark.
						// GetBuffer can be longer than the data, so only Length bytes are decoded.
						WriteValues( memStream, new UnicodeEncoding( false, false ) );
						char[] chars = Encoding.Unicode.GetChars( memStream.GetBuffer(), 0, (int) memStream.Length );
						StringBuilder sb = new StringBuilder( chars.Length );
						sb.Append( chars );

						Clipboard.SetDataObject( new DataObject( DataFormats.UnicodeText, sb.ToString() ), true );
						memStream.Close();
					}
					return;

				default:
					// Any other format throws InvalidEnumArgumentException.
					throw new System.ComponentModel.InvalidEnumArgumentException(
						String.Format( Culture, "Format not supported for the Clipboard ({0})", format.ToString() ) );
			}
		}

		/// <summary>
		/// Tests the specified point and tries to determine the elements that were hit.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <returns>
		/// A <see cref="DravoTec.WinForms.HitTestEventArgs"/> instance that represents the hit-test result.
		/// </returns>
		public HitTestEventArgs HitTest( int x, int y )
		{
			Point point = new Point( x, y );
			Rectangle rectangle;
			// Only the bar under the point is asked; with no bar, or one that is not IHitTest, the
			// element is null.
			IHitTest ihitTest = frame.GetBarFromPoint( point, out rectangle ) as IHitTest;
			// The args report a single left click at the point.
			MouseEventArgs mouseArgs = new MouseEventArgs( System.Windows.Forms.MouseButtons.Left, 1, point.X, point.Y, 0 );

			IHitTestElement element;

			if ( ihitTest != null )
				element = ihitTest.HitTest( point );
			else
				element = null;

			return new HitTestEventArgs( mouseArgs, element );
		}

		/// <summary>
		/// Tests the specified point and tries to determine the elements that were hit.
		/// </summary>
		/// <param name="x">The x.</param>
		/// <param name="y">The y.</param>
		/// <param name="absoluteLocation">if set to <c>true</c> specifies that the coordinates are absolute.</param>
		/// <returns>
		/// A <see cref="DravoTec.WinForms.HitTestEventArgs"/> instance that represents the hit-test result.
		/// </returns>
		[Obsolete("Use HitTest(int x, int y) instead")]
		public HitTestEventArgs HitTest( int x, int y, bool absoluteLocation )
		{
			// absoluteLocation is not used.
			return HitTest( x, y );
		}

		/// <summary>
		/// Recalculates the bounds of the chart immediately.
		/// </summary>
		public void UpdateSizeNow()
		{
            RecalculateBounds();
		}

		/// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"></see> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose( bool disposing )
        {
            // This runs on both dispose paths, before any resources are released.
            DesignToolTipMode = false;

			if ( disposing )
			{
				ReleaseResources();
				chartScale.Dispose();
			}

			// Unhooking on both paths keeps the parent's BackColorChanged from holding a reference
			// to the chart.
			if ( trackedParent != null )
			{
				trackedParent.BackColorChanged -= parentBackColorChanged;

				trackedParent = null;
			}

			base.Dispose( disposing );
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.FontChanged"></see> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnFontChanged( EventArgs e )
        {
            // A new font changes text sizes, so the layout is recalculated.
            this.Repaint( RepaintFlags.RecalcLayout );
        }

		/// <summary>
		/// Sets the input focus to the control.
		/// </summary>
		/// <returns>
		/// true if the input focus request was successful; otherwise, false.
		/// </returns>
        public new bool Focus()
        {
			try
			{
                // Under restricted permissions Focus can throw SecurityException, which is
                // reported as false.
                return base.Focus();
			}
			catch ( SecurityException )
			{
				return false;
			}
		}

		/// <summary>
        /// Invalidates the entire surface of the control and causes the control to be redrawn.
		/// </summary>
        public override void Refresh()
        {
            // The frame and all parts are invalidated before base.Refresh repaints.
            this.Repaint( RepaintFlags.Invalidate | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll );
            base.Refresh();
        }

        /// <summary>
        /// Occurs when processing url-links.
        /// </summary>
        public event ProcessUrlEventHandler ProcessUrl {
            add
            {
                ProcessUrlEventHandler handler;

                // The compare-exchange loop retries when another thread changed the field between
                // the read and the write, so a concurrent add or remove is never lost.
                do
                {
                    handler = processUrlHandler;
                }
                while ( Interlocked.CompareExchange( ref  processUrlHandler, (ProcessUrlEventHandler) Delegate.Combine( handler, value ), handler ) != handler );
            }
            remove
            {
                ProcessUrlEventHandler handler;

                do
                {
                    handler = processUrlHandler;
                }
                while ( Interlocked.CompareExchange( ref  processUrlHandler, (ProcessUrlEventHandler) Delegate.Remove( handler, value ), handler ) != handler );
            }
		}

    }

	#endregion
}
