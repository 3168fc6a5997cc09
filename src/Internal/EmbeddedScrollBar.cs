using System;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// Scroll bar implementation that resides inside the chart.
	/// </summary>
	public sealed class EmbeddedScrollBar : IDisposable
	{
		/// <summary>
		/// Scroll bar flags.
		/// </summary>
		[Flags]
		public enum Flags
		{
			/// <summary>
			/// Empty.
			/// </summary>
			None = 0,

			/// <summary>
			/// Horizontal scroll bar.
			/// </summary>
			Horz = 1,

			/// <summary>
			/// Indicates that the background box should be drawn.
			/// </summary>
			DrawBox = 2,

			/// <summary>
			/// Indicates that the direction should be reversed.
			/// </summary>
			Inverted = 4,

			/// <summary>
			/// Indicates if the scroll bar is hidden.
			/// </summary>
			Hidden = 8,

			/// <summary>
			/// Delay the movement until user releases the mouse.
			/// </summary>
			DelayMove = 16
		}

		/// <summary>
		/// Thumb width in pixels.
		/// </summary>
		public const int SizeInPixels = 8;

		// Scroll bar rectangles
		private Rectangle m_rBox, m_rScroll;
		// Thumb size in pixels
		private int m_nThumbSize;
		// Scroll position (0-1)
		private double m_dPos;
		// Page and step sizes
		private double m_dPageSize, m_dStepSize;
		// Scroll owner
		private IScrollBarContainer m_ctlOwner;
		// Scroll flags
		private Flags m_dwFlags;
		// Track flag
		private bool m_bTracking;
		// Position at beginning of track
		private double m_nTrackPos;
		// Point at beginning of track
		private Point m_ptFirst;
		// Hit testing
		private ScrollPart m_ptrHit;
		// Arrow repeat timer
		private Timer m_tmRepeat;
		// Repeat interval delay
		private const int kRepeatDelay = 500;
		private const int kRepeatInterval = 100;

		/// <summary>
		/// Initializes a new instance of the <see cref="EmbeddedScrollBar" /> class.
		/// </summary>
		/// <param name="owner">Scroll bar container.</param>
		public EmbeddedScrollBar(IScrollBarContainer owner)
		{
			m_ctlOwner = owner;
		}

		/// <summary>
		/// Initializes the scroll bar with the given parameters.
		/// </summary>
		/// <param name="windowSize">Size of the client window.</param>
		/// <param name="pageSize">The number of steps a PageDn moves.</param>
		/// <param name="stepSize">The number of elements an arrow moves.</param>
		/// <param name="flags">Additional attributes.</param>
		public void Initialize(int windowSize, double pageSize,
			double stepSize, Flags flags)
		{
			// Flags are replaced as a whole, so a Hidden state set earlier through Visible is lost
			// unless it is passed in again.
			ScrollFlags = flags;

			m_dPageSize = pageSize;
			m_dStepSize = stepSize;

			// The space for the two end buttons is removed before the thumb is sized.
			windowSize -= 2*SizeInPixels;

			// Example: pageSize 1 gives a ratio of 0.5, so a 200 px window leaves 184 px and a 92
			// px thumb; pageSize 3 gives 0.75 and 138 px. DrawWidget later raises the thumb to at
			// least SizeInPixels.
			double ratio = pageSize / (1.0 + pageSize);
			m_nThumbSize = (int)(ratio * windowSize);
			// Keeps the thumb no longer than the track.
			if (m_nThumbSize > windowSize)
				m_nThumbSize = windowSize;
		}

		/// <summary>
		/// Releases any system resources held by this instance.
		/// </summary>
		public void Dispose()
		{
			// A timer exists only while a button or track area press is being tracked.
			if (m_tmRepeat != null)
				m_tmRepeat.Dispose();
		}

		/// <summary>
		/// Performs a hit-test.
		/// </summary>
		/// <param name="x">X coordinate.</param>
		/// <param name="y">Y coordinate.</param>
		/// <returns>True if the given x,y is on the widget; otherwise, false.</returns>
		public bool IsHit(int x, int y)
		{
			// Reset the hit flag
			m_ptrHit = null;

			// Exit quickly if the thumb was hit
			if (!m_rScroll.Contains(x, y))
			{
				// Hit test the scrollbar buttons
				ScrollPart[] rgParts = GetWidgets();

				// Now test each of them
				for (int nIndex=0; nIndex<rgParts.Length; nIndex++)
				{
					// Parts are rebuilt from the box and thumb of the last Paint, so before the
					// first Paint all rectangles are empty and nothing is hit.
					ScrollPart part = rgParts[nIndex];

					if (part.HitTest(x, y))
					{
						// The stored part keeps its rectangles and Hovered state from this press;
						// the repeat timer and UpdatePos read them until the track ends.
						m_ptrHit = part;
						return true;
					}
				}

				m_ptrHit = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Call this from the owner when the mouse button gets pressed.
		/// </summary>
		/// <param name="x">Horizontal mouse position.</param>
		/// <param name="y">Vertical mouse position.</param>
		/// <returns>True if the event was handled; otherwise, false.</returns>
		public bool OnMouseDown(int x, int y)
		{
			// Hidden bars ignore presses, so no track can start on them.
			if (!Visible)
				return false;

			if (!IsHit(x, y))
				return false;

			// IsHit leaves m_ptrHit null for a thumb hit and sets it for a button or track area
			// hit; BeginTrack branches on that.
			BeginTrack(x, y);
			return true;
		}

		/// <summary>
		/// Call this from the owner when the mouse moves.
		/// </summary>
		/// <param name="x">Horizontal mouse position.</param>
		/// <param name="y">Vertical mouse position.</param>
		/// <returns>True if the event was handled; otherwise, false.</returns>
		public bool OnMouseMove(int x, int y)
		{
			if (!m_bTracking)
				return false;

			Track(x, y);
			return true;
		}

		/// <summary>
		/// Called when mouse goes up.
		/// </summary>
		/// <returns>True if the event was handled; false, otherwise.</returns>
		public bool OnMouseUp()
		{
			if (!m_bTracking)
				return false;

			EndTrack();

			m_bTracking = false;
			return true;
		}

		/// <summary>
		/// Handles the repeat interval.
		/// </summary>
		/// <param name="sender">Event sender.</param>
		/// <param name="e">Event information.</param>
		private void OnRepeat(object sender, EventArgs e)
		{
			// Nothing to repeat
			if (m_ptrHit == null)
				return;

			// Stop paging once the thumb reaches the point that was clicked
			if (m_ptrHit.Hovered && m_rScroll.Contains(m_ptFirst))
				return;

			// If we are hitting something, then move
			UpdatePos();

			// If it isn't the first repeat, set the interval to 100ms
			m_tmRepeat.Interval = kRepeatInterval;
		}

		/// <summary>
		/// Call this from the owner when the mouse button is pressed.
		/// </summary>
		/// <param name="x">Horizontal mouse position.</param>
		/// <param name="y">Vertical mouse position.</param>
		/// <returns>Horizontal or vertical direction of the scroll bar (only if thumb clicked).</returns>
		public UITrackDirection BeginTrack(int x, int y)
		{
			// Record the position at time of track start.
			m_nTrackPos = Position;
			m_bTracking = true;
			// Serves both as the drag origin for Track and as the point where OnRepeat stops
			// paging.
			m_ptFirst = new Point(x, y);

			// If we hit a button or the track area, repeat until the track finishes
			if (m_ptrHit != null)
			{
				m_tmRepeat = new Timer();
				// The first tick waits 500 ms; OnRepeat then shortens the interval to 100 ms.
				m_tmRepeat.Interval = kRepeatDelay;
				m_tmRepeat.Tick += new EventHandler(OnRepeat);
				// One step is taken at once on the press, before any timer tick.
				UpdatePos();
				m_tmRepeat.Start();
				// Button and track area presses report no direction; only a thumb drag does.
				return UITrackDirection.None;
			}

			// Tell caller which direction we are tracking in
			return Horizontal ? UITrackDirection.Horizontal :
				UITrackDirection.Vertical;
		}

		/// <summary>
		/// Tracks the scroll bar.
		/// </summary>
		/// <param name="x">Horizontal mouse position.</param>
		/// <param name="y">Vertical mouse position.</param>
		public void Track(int x, int y)
		{
			int nDelta, nPages;

			// Buttons and track area are handled by the repeat timer
			if (m_ptrHit != null)
				return;

			double dPos;
			bool bChanged;

			if ((ScrollFlags & Flags.Horz) == 0)
			{
				// Vertical deltas are taken as first minus current, so dragging upward raises the
				// position; this matches DrawWidget, where a non-inverted vertical bar has
				// position 0 at the bottom.
				nDelta = m_ptFirst.Y - y;

				if ((ScrollFlags & Flags.Inverted) != 0)
					nDelta = -nDelta;

				// nPages is how far the thumb can travel in pixels; it uses the same expression as
				// the travel in DrawWidget, so the thumb follows the cursor one to one. Example:
				// height 200, thumb 50 gives 200-18-2-50 = 130, and a 13 px drag moves the
				// position by 0.1.
				nPages = m_rBox.Height - ScrollPart.ArrowSize*2 - 2 - m_nThumbSize;
				dPos = m_nTrackPos + nDelta / (double)nPages;
			}
			else
			{
				nDelta = x - m_ptFirst.X;

				if ((ScrollFlags & Flags.Inverted) != 0)
					nDelta = -nDelta;

				nPages = m_rBox.Width - ScrollPart.ArrowSize*2 - 2 - m_nThumbSize;
				dPos = m_nTrackPos + nDelta / (double)nPages;
			}

			// The unclamped value is compared, so a drag beyond either end still counts as a
			// change even when the clamped position stays the same.
			bChanged = (dPos != Position);
			Position = Math.Max(Math.Min(dPos, 1.0), 0.0);

			// Only move if we have to.
			if (bChanged && (ScrollFlags & Flags.DelayMove) == 0)
				m_ctlOwner.UpdateScrollPosition(this);
		}

		/// <summary>
		/// Ends the track.
		/// </summary>
		public void EndTrack()
		{
			// If delayed movement requested, then move it now.
			if (((m_dwFlags & Flags.DelayMove) != 0) && (Position != m_nTrackPos))
				m_ctlOwner.UpdateScrollPosition(this);

			m_bTracking = false;

			if (m_tmRepeat != null)
			{
				m_tmRepeat.Stop();
				m_tmRepeat.Dispose();
				m_tmRepeat = null;
			}
		}

		/// <summary>
		/// Cancels the track operation.
		/// </summary>
		/// <returns>True if the position was changed; otherwise, false.</returns>
		public bool CancelTrack()
		{
			// Reset the scroll position to the one saved when begin track happened
			EndTrack();
			// EndTrack runs first, so under DelayMove the owner has already been told the dragged
			// position; the reset is not reported to the owner, only returned to the caller.
			bool bChanged = (Position != m_nTrackPos);
			Position = m_nTrackPos;

			return bChanged;
		}

		/// <summary>
		/// Indicates if the scroll bar is being tracked.
		/// </summary>
		/// <returns>True if the scroll bar is being tracked; otherwise, false.</returns>
		public bool IsTracking()
		{
			return m_bTracking;
		}

		/// <summary>
		/// Update the position using the widget we hit
		/// </summary>
		private void UpdatePos()
		{
			if (m_ptrHit == null)
				return;

			// The result is ±1 times a page or step size, so both sizes are in position units of
			// the 0..1 range. Example: stepSize 0.05 moves 0.05 per arrow tick.
			double dStep = m_ptrHit.GetStepDirection((ScrollFlags & Flags.Inverted) != 0);

			// Hovered comes from the HitTest made at press time, so the whole press keeps using
			// either page or step size.
			if (m_ptrHit.Hovered)
			{
				// Scrolling using pageup/dn
				dStep *= m_dPageSize;
			}
			else
			{
				// Clicked one of the arrow buttons
				dStep *= m_dStepSize;
			}

			Position = Math.Min(Position+dStep, 1.0);
			Position = Math.Max(Position, 0.0);

			if (m_ctlOwner != null)
				m_ctlOwner.UpdateScrollPosition(this);
		}

		/// <summary>
		/// Gets or sets the scroll position.
		/// </summary>
		/// <value>Scroll position [0..1].</value>
		public double Position
		{
			get { return m_dPos; }
			// No clamping here; Track and UpdatePos clamp to [0,1] before assigning.
			set { m_dPos = value; }
		}

		/// <summary>
		/// Gets the scroll bar rectangle box area.
		/// </summary>
		/// <value>Scroll bar rectangle box area.</value>
		public Rectangle Box
		{
			get { return m_rBox; }
		}

		/// <summary>
		/// Gets a value indicating whether this scroll bar is horizontal.
		/// </summary>
		/// <value>True if this scroll bar is horizontal; otherwise, false.</value>
		public bool Horizontal
		{
			get { return (m_dwFlags & Flags.Horz) != 0; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this scroll bar is visible.
		/// </summary>
		/// <value>True if this scroll bar is visible; otherwise, false.</value>
		public bool Visible
		{
			get { return (ScrollFlags & Flags.Hidden) == 0; }
			set
			{
				if (value)
					ScrollFlags &= ~Flags.Hidden;
				else
					ScrollFlags |= Flags.Hidden;
			}
		}

		/// <summary>
		/// Gets or sets the scroll flags.
		/// </summary>
		/// <value>Scroll flags.</value>
		public Flags ScrollFlags
		{
			get { return m_dwFlags; }
			set { m_dwFlags = value; }
		}

		/// <summary>
		/// Create a scroll bar inside a specified rectangle
		/// </summary>
		/// <param name="gx">Graphics context used for painting.</param>
		/// <param name="colorBox">Background box.</param>
		/// <param name="colorThumb">Scroll bar thumb color.</param>
		private void DrawWidget(IGraphicsEx gx, Color colorBox, Color colorThumb)
		{
			bool bHorz = (ScrollFlags & Flags.Horz) != 0;
			bool bInverted = (ScrollFlags & Flags.Inverted) != 0;

			// Figure out how big scroll thumb is
			if (m_nThumbSize < SizeInPixels)
				m_nThumbSize = SizeInPixels;

			// Set up scroller thumb
			int nOffset = ScrollPart.ArrowSize+1;

			// Actual distance thumb has to move
			int nMaxPos, nSize;

			if (bHorz)
			{
				nMaxPos = m_rBox.Width - ScrollPart.ArrowSize*2 - 2;
				// Example: width 200 gives nMaxPos 180; with a 50 px thumb at position 0.5 the
				// offset is 10 + 130*0.5 = 75 from the leading edge.
				nSize = (int)(nOffset+(nMaxPos - m_nThumbSize)*Position);
			}
			else
			{
				nMaxPos = m_rBox.Height - ScrollPart.ArrowSize*2 - 2;
				nSize = (int)(nOffset+(nMaxPos - m_nThumbSize)*Position);
			}

			// Take into account the scroll direction
			if (bInverted)
			{
				// Inverted horizontal bars measure from the right edge and inverted vertical bars
				// from the top; the non-inverted cases start at the left and the bottom.
				if (bHorz)
					nSize = m_rBox.Right - m_nThumbSize - nSize;
				else
					nSize = m_rBox.Top + nSize;
			}
			else
			{
				if (bHorz)
					nSize = m_rBox.X + nSize;
				else
					nSize = m_rBox.Bottom - m_nThumbSize - nSize;
			}

			// Calculate scroll bar thumb rect
			if (bHorz)
				m_rScroll = new Rectangle(nSize, m_rBox.Y+2, m_nThumbSize, 5);
			else
				m_rScroll = new Rectangle(m_rBox.X+2, nSize, 5, m_nThumbSize);

			// Disable smoothing while painting
			SmoothFlags dwSave = gx.Smooth;
			// Smoothing is off for the box and thumb and is restored after the thumb is painted;
			// the arrows paint with the restored setting.
			gx.Smooth = SmoothFlags.None;

			gx.CurrentObject = this;

			if ((ScrollFlags & Flags.DrawBox) != 0)
			{
				// Create a solid brush for rectangle
				Brush brushBack = new SolidBrush(colorBox);

				// The nested blocks dispose the brush even when creating the pen or painting
				// throws.
				try
				{
					// Create a 1 pixel pen
					Pen pen = CreatePen(colorThumb, 1.0f);

					try
					{
						// Fill and outline the box
						gx.ExtraClass = "ScrollBar";
						gx.PaintRectangle(brushBack, pen, m_rBox);
						gx.ExtraClass = null;
					}
					finally
					{
						if (pen != null)
							pen.Dispose();
					}
				}
				finally
				{
					if (brushBack != null)
						brushBack.Dispose();
				}
			}

			// Create a solid brush for rectangle
			Brush brushThmb = new SolidBrush(colorThumb);
			// Fill and outline the widget
			gx.ExtraClass = "ScrollThumb";
			gx.PaintRectangle(brushThmb, null, m_rScroll);
			gx.ExtraClass = string.Empty;
			gx.Smooth = dwSave;

			// Get our widgets to paint.
			ScrollPart[] rgPartList = GetWidgets();

			// Paint the buttons
			for (int nIndex=0; nIndex<rgPartList.Length; nIndex++)
			{
				ScrollPart part = rgPartList[nIndex];

				gx.ExtraClass = "ScrollArrow";
				part.Paint2(gx, brushThmb);
				gx.ExtraClass = string.Empty;
			}

			// Disposed only after the arrows, which paint with the same brush.
			brushThmb.Dispose();

			// Cleared together with ReleaseObject to close the CurrentObject set at the start.
			gx.CurrentObject = null;
			gx.ReleaseObject();
		}

		/// <summary>
		/// Create a scroll bar inside a specified rectangle
		/// </summary>
		/// <param name="gx">Graphics context used for painting.</param>
		/// <param name="colorBox">Background box.</param>
		/// <param name="colorThumb">Scroll bar thumb color.</param>
		/// <param name="rBox">Bounding rectangle.</param>
		public void Paint(IGraphicsEx gx, Color colorBox,
			Color colorThumb, ref Rectangle rBox)
		{
			// IsHit, Track and GetWidgets all use the box stored by the last Paint.
			m_rBox = rBox;
			DrawWidget(gx, colorBox, colorThumb);
		}

		/// <summary>
		/// Returns an array of widgets.
		/// </summary>
		/// <returns>Array of widgets.</returns>
		private ScrollPart[] GetWidgets()
		{
			// Index 0 is always the Left or Up part and index 1 the Right or Down part.
			ScrollPart[] rgParts;

			// Create our widgets depending on horizontal or vertical
			if ((ScrollFlags & Flags.Horz) != 0)
			{
				rgParts = new ScrollPart[2];

				rgParts[0] = new ScrollPart(m_rBox, m_rScroll, ScrollDirection.Left);
				rgParts[1] = new ScrollPart(m_rBox, m_rScroll, ScrollDirection.Right);
			}
			else
			{
				rgParts = new ScrollPart[2];

				rgParts[0] = new ScrollPart(m_rBox, m_rScroll, ScrollDirection.Up);
				rgParts[1] = new ScrollPart(m_rBox, m_rScroll, ScrollDirection.Down);
			}

			return rgParts;
		}

		/// <summary>
		/// Creates a pen.
		/// </summary>
		/// <param name="color">Pen color.</param>
		/// <param name="width">Pen width.</param>
		/// <returns>Created pen.</returns>
		private static Pen CreatePen(Color color, float width)
		{
			return new Pen(color, width);
		}

		/// <summary>
		/// Scroll bar widgets.
		/// </summary>
		private enum ScrollDirection
		{
			/// <summary>
			/// Up.
			/// </summary>
			Up,

			/// <summary>
			/// Down.
			/// </summary>
			Down,

			/// <summary>
			/// Left.
			/// </summary>
			Left,

			/// <summary>
			/// Right.
			/// </summary>
			Right
		}

		/// <summary>
		/// A widget within the scroll bar.
		/// </summary>
		private class ScrollPart
		{
			// Total width of the widget
			public const int ArrowSize = 9;

			// Button rectangle
			private Rectangle m_rOuter;
			// Track area rectangle on this button's side of the thumb
			private Rectangle m_rThumb;
			// Direction of scroll bar
			private ScrollDirection m_ewScroll;
			// True if the track area was hit
			private bool m_fDown;

			/// <summary>
			/// Widget constructor.
			/// </summary>
			/// <param name="rBox">Box containing the scroll bar.</param>
			/// <param name="rScroll">Scroll thumb.</param>
			/// <param name="ewScroll">Scroll bar direction.</param>
			public ScrollPart(Rectangle rBox, Rectangle rScroll, ScrollDirection ewScroll)
			{
				m_ewScroll = ewScroll;

				switch (m_ewScroll)
				{
					// Bottom button
					case ScrollDirection.Down:
					{
						m_rOuter = new Rectangle(rBox.X+1, rBox.Bottom-EmbeddedScrollBar.SizeInPixels+1,
							ArrowSize-3, ArrowSize-3);
						// When the thumb sits against this end the height is zero or negative, and
						// Contains then never matches, so only the button itself can be hit; the
						// other three sides behave the same way.
						m_rThumb = new Rectangle(rScroll.X, rScroll.Bottom+1,
							rScroll.Width, rBox.Bottom-ArrowSize-rScroll.Bottom-2);
						break;
					}

					// Top button
					case ScrollDirection.Up:
					{
						m_rOuter = new Rectangle(rBox.X+1, rBox.Y+1, ArrowSize-3, ArrowSize-3);
						m_rThumb = new Rectangle(rScroll.X, rBox.Y+ArrowSize+1,
							rScroll.Width, rScroll.Y-(rBox.Y+ArrowSize)-2);
						break;
					}

					// Left button
					case ScrollDirection.Left:
					{
						m_rOuter = new Rectangle(rBox.X+1, rBox.Y+1, ArrowSize-4, ArrowSize-3);
						m_rThumb = new Rectangle(rBox.X+ArrowSize+1, rScroll.Y,
							rScroll.X-(rBox.X+ArrowSize)-2, rScroll.Height);
						break;
					}

					// Right button
					case ScrollDirection.Right:
					{
						m_rOuter = new Rectangle(rBox.Right-EmbeddedScrollBar.SizeInPixels+2, rBox.Y+1, ArrowSize-3, ArrowSize-3);
						m_rThumb = new Rectangle(rScroll.Right+1, rScroll.Y,
							rBox.Right-ArrowSize-rScroll.Right-2, rScroll.Height);
						break;
					}
				}
			}

			/// <summary>
			/// Gets the scroll bar widget.
			/// </summary>
			/// <value>Scroll bar widget.</value>
			public ScrollDirection Side
			{
				get { return m_ewScroll; }
			}

			/// <summary>
			/// Returns the direction in which this widget moves the position.
			/// </summary>
			/// <param name="inverted">True if direction is inverted; otherwise, false.</param>
			/// <returns>1 to increase the position; -1 to decrease it.</returns>
			public int GetStepDirection(bool inverted)
			{
				// Without inversion Up and Right give +1 and Down and Left give -1; with inversion
				// every one of these is flipped.
				int nDir = 1;

				if (inverted)
				{
					if (m_ewScroll == ScrollDirection.Up || m_ewScroll == ScrollDirection.Down)
						nDir = -1;

					if (m_ewScroll == ScrollDirection.Right || m_ewScroll == ScrollDirection.Left)
						nDir *= -1;
				}

				if (m_ewScroll == ScrollDirection.Left || m_ewScroll == ScrollDirection.Down)
					nDir *= -1;

				return nDir;
			}

			/// <summary>
			/// Paints the widget using the specified graphics context.
			/// </summary>
			/// <param name="gx">Graphics context.</param>
			/// <param name="brushFore">Fore brush color.</param>
			public void Paint2(IGraphicsEx gx, Brush brushFore)
			{
				Point[] rgptMain = null;
				Rectangle rLine = Rectangle.Empty;

				switch (m_ewScroll)
				{
					// Paint the left button
					case ScrollDirection.Left:
					{
						// grab points for each line
						Point[] rgptLeft = new Point[3];

						rgptLeft[0] = new Point(m_rOuter.X, (m_rOuter.Y+m_rOuter.Bottom)/2);
						rgptLeft[1] = new Point(m_rOuter.Right, m_rOuter.Y);
						rgptLeft[2] = new Point(m_rOuter.Right, m_rOuter.Bottom);

						rgptMain = rgptLeft;
						// Right 3D Line
						rLine = new Rectangle(m_rOuter.Right+1, m_rOuter.Y, 1, ArrowSize-1);
						break;
					}

					// Paint the bottom button
					case ScrollDirection.Down:
					{
						Point[] rgptBottom = new Point[3];

						rgptBottom[0] = new Point((m_rOuter.X+m_rOuter.Right)/2, m_rOuter.Bottom);
						rgptBottom[1] = new Point(m_rOuter.Right, m_rOuter.Y);
						rgptBottom[2] = new Point(m_rOuter.X, m_rOuter.Y);

						rgptMain = rgptBottom;
						// Top 3D Line
						rLine = new Rectangle(m_rOuter.X, m_rOuter.Y-2, ArrowSize-1, 1);
						break;
					}

					// Paint the right button
					case ScrollDirection.Right:
					{
						Point[] rgptRight = new Point[3];

						rgptRight[0] = new Point(m_rOuter.Right, (m_rOuter.Y+m_rOuter.Bottom)/2);
						rgptRight[1] = new Point(m_rOuter.X, m_rOuter.Y);
						rgptRight[2] = new Point(m_rOuter.X, m_rOuter.Bottom);

						rgptMain = rgptRight;
						// Left 3D Line
						rLine = new Rectangle(m_rOuter.X-2, m_rOuter.Y, 1, ArrowSize-1);
						break;
					}

					// Paint the top button
					case ScrollDirection.Up:
					{
						Point[] rgptTop = new Point[3];

						rgptTop[0] = new Point((m_rOuter.X+m_rOuter.Right)/2, m_rOuter.Y);
						rgptTop[1] = new Point(m_rOuter.Right, m_rOuter.Bottom);
						rgptTop[2] = new Point(m_rOuter.X, m_rOuter.Bottom);

						rgptMain = rgptTop;
						// Bottom 3D Line
						rLine = new Rectangle(m_rOuter.X, m_rOuter.Bottom+1, ArrowSize-1, 1);
						break;
					}
				}

				SmoothFlags dwSave = gx.Smooth;
				gx.Smooth = SmoothFlags.None;
				// The 3D line is drawn without smoothing; the arrow polygon uses the caller's
				// setting.
				gx.PaintRectangle(brushFore, null, rLine);
				gx.Smooth = dwSave;

				// draw real button
				gx.ExtraClass = "ScrollArrow";
				gx.PaintPolygon(brushFore, null, rgptMain);
				gx.ExtraClass = null;
			}

			/// <summary>
			/// Returns true if the specified point is within the button or its track area; otherwise, false.
			/// </summary>
			/// <param name="x">X mouse position.</param>
			/// <param name="y">Y mouse position.</param>
			/// <returns>True if the specified point is within the button or its track area; otherwise, false.</returns>
			public bool HitTest(int x, int y)
			{
				// Cleared first so a button hit reports Hovered false and moves by the step size,
				// while a hit in the track area reports true and moves by a page.
				m_fDown = false;
				if (m_rOuter.Contains(x, y))
					return true;

				m_fDown = m_rThumb.Contains(x, y);
				return m_fDown;
			}

			/// <summary>
			/// Gets the rectangle of the button.
			/// </summary>
			/// <value>Button rectangle.</value>
			public Rectangle ButtonRect
			{
				get { return m_rOuter; }
			}

			/// <summary>
			/// Gets the rectangle of the track area.
			/// </summary>
			/// <value>Track area.</value>
			public Rectangle TrackRect
			{
				get { return m_rThumb; }
			}

			/// <summary>
			/// Gets a value indicating whether the track area was hit.
			/// </summary>
			/// <value>True if the track area was hit; otherwise, false.</value>
			public bool Hovered
			{
				get { return m_fDown; }
			}
		}
	}
}
