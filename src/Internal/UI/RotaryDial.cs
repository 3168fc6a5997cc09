/*
 * Draws a draggable ball on a sphere-shaped dial and converts its position to and from elevation
 * and azimuth angles. Dragging with the mouse maps the pointer to a point on a sphere of the given
 * radius, derives both angles, moves the ball and raises Rotated. Setting Elevation or Azimuth
 * goes the other way through UpdateBallPosition. The shared fields elevation, azimuth and
 * ballPosition are kept in step by both paths, so ballPosition must be recomputed after any angle
 * change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security;

using SysaVo.WinForms.Internal;

using DravoTec.WinForms;

namespace DravoTec.WinForms.Internal.UI
{
	internal sealed partial class RotaryDial : Control
	{
		private int radius;
		private int elevation;
		private int azimuth;
		/// <summary>
		/// Sprite sheet of square frames: the first for the active state, the second for the
		/// inactive state.
		/// </summary>
		private Bitmap ballsImage;
		private Point ballPosition;
		private int ballSize;
		private bool dragging;
		private bool active;
		private EventHandler rotated;

		#region Properties

		public bool Active
		{
			get
			{
				return this.active;
			}
			set
			{
				this.active = value;
			}
		}

		/// <summary>
		/// Gets or sets the elevation angle. Values above 90 are wrapped by subtracting 360.
		/// </summary>
		public int Elevation
		{
			get
			{
				return elevation;
			}
			set
			{
				if ( value > 90 )
				{
					value -= 360;
				}
				elevation = value;
				UpdateBallPosition();
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the azimuth angle. Values above 90 are wrapped by subtracting 360.
		/// </summary>
		public int Azimuth
		{
			get
			{
				return azimuth;
			}
			set
			{
				if ( value > 90 )
				{
					value -= 360;
				}
				azimuth = value;
				UpdateBallPosition();
				this.Invalidate();
			}
		}

		#endregion Properties

		#region Constructors

		public RotaryDial()
		{
			SetStyle(ControlStyles.ContainerControl | ControlStyles.SupportsTransparentBackColor
																								| ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = Color.Transparent;

			Bitmap back = (Bitmap)Chart.GetResourceObject("Rotate.png", true);
			back.MakeTransparent(Color.Magenta);
			BackgroundImage = back;

			ballsImage = (Bitmap)Chart.GetResourceObject("RotateBalls.png", true);
			ballsImage.MakeTransparent(Color.Magenta);
			// The frame size is the image height.
			ballSize = ballsImage.Height;

			// Radius of the sphere in screen pixels, scaled from 55 logical units.
			radius = GraphicsEx.LogicalToScreen(55);

			Width = back.Width;
			Height = back.Height;
			// Size must be set first, because the ball is placed relative to the control's centre.
			UpdateBallPosition();
		}
		#endregion Constructors

		#region Protected methods

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if ( disposing )
			{
				ballsImage.Dispose();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			Rectangle r;

			if ( Active )
			{
				r = new Rectangle(ballPosition.X - ballSize / 2, ballPosition.Y - ballSize / 2, ballSize, ballSize);
				// Clicks outside the ball still reach the base handler, but dragging starts either
				// way while Active.
				if ( !r.Contains(e.X, e.Y) )
				{
					base.OnMouseDown(e);
				}
				dragging = true;
				try
				{
					Capture = true;
				}
				catch (SecurityException) { }
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if ( Active )
			{
				dragging = false;
				try
				{
					Capture = false;
				}
				catch (SecurityException) { }
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if ( !dragging )
			{
				return;
			}

			int w = Width / 2;
			int h = Height / 2;
			// Y is flipped so that positive dy points up.
			int dx = e.X - w;
			int dy = h - e.Y;
			long dx2 = dx * dx;
			long dy2 = dy * dy;
			long radius2 = radius * radius;

			// Points outside the sphere's outline are ignored and leave the angles unchanged.
			if ( dx2 + dy2 > radius2 )
			{
				return;
			}

			// a is the depth of the sphere point toward the viewer. For example, the centre gives
			// a = radius, so t = 0 and u = 90°: elevation 0 and azimuth 0. The top edge gives a =
			// 0 and l = radius, so elevation is 90.
			double a = Math.Sqrt(radius2 - dx2 - dy2);
			double a2 = a * a;
			double l = Math.Sqrt(a2 + dy2);
			double lh = Math.Sqrt(a2 + dx2);

			if ( l != 0 )
			{
				double t = Math.Acos(a / l);
				elevation = (int) Math.Round(GeometryMath.RadiansToDegrees(t));
			}
			else
			{
				elevation = 0;
			}
			if ( lh != 0 )
			{
				double u = Math.Asin(a / lh);
				azimuth = 90 - (int) Math.Round(GeometryMath.RadiansToDegrees(u));
			}
			else
			{
				azimuth = 0;
			}

			// Shift mirrors the azimuth onto the far hemisphere.
			if ( (ModifierKeys & Keys.Shift) != 0 )
			{
				azimuth = 180 - azimuth;
			}

			if ( dy < 0 )
			{
				elevation = -elevation;
			}
			if ( dx < 0 )
			{
				azimuth = -azimuth;
			}

			if ( elevation > 180 )
			{
				elevation -= 360;
			}
			if ( azimuth > 180 )
			{
				azimuth -= 360;
			}

			// The area is invalidated both before and after moving, so the old ball is erased and
			// the new one is drawn.
			InvalidateBall();
			UpdateBallPosition();
			InvalidateBall();

			if ( rotated != null )
			{
				rotated(this, EventArgs.Empty);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle cv;
			if ( this.Active )
			{
				cv = new Rectangle(0,0,ballSize,ballSize);
			}
			else
			{
				cv = new Rectangle(ballSize, 0, ballSize, ballSize);
			}
			e.Graphics.DrawImage(ballsImage, ballPosition.X - ballSize / 2, ballPosition.Y - ballSize / 2, cv, GraphicsUnit.Pixel);
		}
		#endregion Protected methods

		#region Private methods

		private void InvalidateBall()
		{
			// The repaint area is a square of radius size centred on the ball, not just the ball's
			// own frame.
			Rectangle clrNew = new Rectangle(ballPosition.X - radius, ballPosition.Y - radius, radius * 2, radius * 2);
			Invalidate(clrNew);
		}
		#endregion Private methods

		#region Public methods
		/// <summary>
		/// Allows to set-up balls position from angles.
		/// </summary>
		public void UpdateBallPosition()
		{
			int x, y;
			double si;
			double cs;
			double c;
			double h;
			double d;

			double r;
			double a2;

			// Inverse of the drag mapping. For example, elevation 90 and azimuth 0 give si = 1 and
			// c = 0, so a2 = 0 and r = radius², which puts the ball radius pixels above the
			// centre.
			si = Math.Sin(GeometryMath.DegreesToRadians(elevation));
			cs = Math.Cos(GeometryMath.DegreesToRadians(elevation));
			c = Math.Cos(GeometryMath.DegreesToRadians(90 - azimuth));
			h = radius*radius;
			d = 1 - si*si*c*c;

			// When d is zero the horizontal term falls back to the full radius squared.
			if (d != 0)
			{
				a2 = Math.Abs(h * c * c * cs * cs / d);
			}
			else
			{
				a2 = h;
			}

			r = Math.Abs((h - a2) * si * si);
			x = (int) Math.Sqrt(a2);
			y = (int) Math.Sqrt(r);
			// The square roots lose the sign, so it is put back from the angles.
			if ( azimuth < 0 )
			{
				x = -x;
			}
			if ( elevation < 0 )
			{
				y = -y;
			}

			int w = Width/2;
			int h1 = Height/2;
			ballPosition.X = w + x;
			ballPosition.Y = h1 - y;
		}
		#endregion Public methods

		#region Events

		public event EventHandler Rotated
		{
			// Lock-free subscription: the delegate is retried with CompareExchange until no other
			// thread has changed it in between.
			add
			{
				EventHandler oldValue;
				do
				{
					oldValue = rotated;
				} while ( oldValue != System.Threading.Interlocked.CompareExchange(
							ref rotated, System.Delegate.Combine(oldValue, value) as EventHandler, oldValue) );
			}
			remove
			{
				EventHandler oldValue;
				do
				{
					oldValue = rotated;
				}
				while ( oldValue != System.Threading.Interlocked.CompareExchange(
							ref rotated, System.Delegate.Remove(oldValue, value) as EventHandler, oldValue) );
			}
		}

		#endregion Events
	}
}
