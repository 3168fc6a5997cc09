/*
 * Static helpers for angles, ellipses and rectangles, with no shared state; the private
 * constructor blocks instances. The ellipse helpers take angles in degrees and convert them to
 * radians internally. GetEllipsePoint feeds ComputeArcAngle and GetEllipsePointRounded.
 * ComputeEllipseClearance feeds AdjustRectangleForRotation, which tests a rectangle's corners
 * against the ellipse inscribed in a reference rectangle.
 */
using System;
using System.Drawing;

namespace DravoTec.WinForms {
	class GeometryMath {
		/// <summary>
		/// Tolerance for the floor and ceiling helpers, so 2.9999999999999996 becomes
		/// 3.0000000000000996 and floors to 3 rather than 2.
		/// </summary>
		public const double Epsilon = 0.0000000000001;

		private GeometryMath() {	}



		/// <summary>
		/// Rounds the given double to the largest integer not greater than it
		/// </summary>
		/// <param name="value">A double to round</param>
		/// <returns>The integer lower bound of the given double</returns>
		public static double FloorTolerant( double value ) {
			return Math.Floor( value + Epsilon );
		}

		/// <summary>
		/// Mirror of FloorTolerant: 3.0000000000000004 drops just below 3 and ceils to 3 rather
		/// than 4.
		/// </summary>
		public static double CeilingTolerant( double value ) {
			return Math.Ceiling( value - Epsilon );
		}

		public static double DegreesToRadians( double degrees ) {
			return degrees * Math.PI / 180.0;
		}

		public static double RadiansToDegrees( double radians ) {
			return radians * 180 / Math.PI;
		}

		/// <summary>
		/// Returns the boundary radius along the ray from the center through the point, minus the
		/// point's distance: positive inside the ellipse, negative outside.
		/// </summary>
		public static double ComputeEllipseClearance( int x, int y, int centerX, int centerY, int radiusX, int radiusY ) {
			x -= centerX;
			y -= centerY;

			// A point on either axis through the center skips the slope, which would divide by
			// zero when x is 0, and returns the larger radius as is.
			if( x == 0 || y == 0 )
				return Math.Max( radiusX, radiusY );

			double slope = ( double )y / ( double )x;
			double theta = Math.Atan( slope );
			double sin = Math.Sin( theta );
			double cos = Math.Cos( theta );
			double radiusXSquared = ( double )radiusX * ( double )radiusX;
			double radiusYSquared = ( double )radiusY * ( double )radiusY;
			// Polar radius r = ab/sqrt(a²sin²+b²cos²); only squares are used, so Atan's lost
			// quadrant does not matter. Example: radii 4 and 2 with offset (2,2) give sqrt(64/10)
			// ≈ 2.53, and distance 2.83 leaves ≈ -0.30, outside.
			double ellipseRadius = Math.Sqrt( radiusXSquared * radiusYSquared / ( radiusXSquared * sin * sin + radiusYSquared * cos * cos ) );
			double pointDistance = Math.Sqrt( ( double )x * ( double )x + ( double )y * ( double )y );
			return ellipseRadius - pointDistance;
		}

		/// <summary>
		/// Corners are checked top-right, bottom-right, bottom-left, top-left, and the first one
		/// outside returns false with rect unchanged. Otherwise rect moves by half the smallest
		/// clearance along angle, which goes straight to Math.Cos and so is in radians.
		/// </summary>
		public static bool AdjustRectangleForRotation( ref Rectangle rect, ref Rectangle reference, double angle ) {
			int halfWidth = reference.Width / 2;
			int halfHeight = reference.Height / 2;
			int centerX = ( reference.X + reference.Right ) / 2;
			int centerY = ( reference.Y + reference.Bottom ) / 2;

			double minClearance = ComputeEllipseClearance( rect.Right, rect.Y, centerX, centerY, halfWidth, halfHeight );
			if( minClearance < 0.0 )
				return false;

			double clearance = ComputeEllipseClearance( rect.Right, rect.Bottom, centerX, centerY, halfWidth, halfHeight );
			if( clearance < 0.0 )
				return false;

			if( clearance < minClearance ) {
				minClearance = clearance;
			}

			clearance = ComputeEllipseClearance( rect.X, rect.Bottom, centerX, centerY, halfWidth, halfHeight );
			if( clearance < 0.0 )
				return false;

			if( clearance < minClearance ) {
				minClearance = clearance;
			}

			clearance = ComputeEllipseClearance( rect.X, rect.Y, centerX, centerY, halfWidth, halfHeight );
			if( clearance < 0.0 )
				return false;

			if( clearance < minClearance ) {
				minClearance = clearance;
			}

			// The int cast truncates toward zero, so a shift under one pixel is dropped.
			rect.X += ( int )( minClearance * Math.Cos( angle ) / 2.0 );
			rect.Y += ( int )( minClearance * Math.Sin( angle ) / 2.0 );
			return true;
		}

		/// <summary>
		/// Steps by 360 in a loop to reach [0, 360): -30 gives 330 and 720 gives 0. The number of
		/// passes grows with the angle's size.
		/// </summary>
		public static void NormalizeAngle( ref double angle ) {
			while( angle >= 360.0 ) {
				angle = angle - 360.0;
			}

			while( angle < 0.0 ) {
				angle = angle + 360.0;
			}
		}

		public static void NormalizeAngle( ref short angle ) {
			while( angle >= 360 ) {
				angle = ( short )( angle - 360 );
			}

			while( angle < 0 ) {
				angle = ( short )( angle + 360 );
			}
		}

		public static void NormalizeAngle( ref int angle ) {
			while( angle >= 360 ) {
				angle = angle - 360;
			}

			while( angle < 0 ) {
				angle = angle + 360;
			}
		}

		/// <summary>
		/// Maps a parametric angle to the polar angle of its ellipse point. Radii within 2 of each
		/// other count as a circle and return the input.
		/// </summary>
		public static double ComputeArcAngle( double angle, int radiusX, int radiusY ) {
			if( Math.Abs( radiusX - radiusY ) <= 2 )
				return angle;

			double x;
			double y;
			GetEllipsePoint( angle, radiusX, radiusY, 0, 0, out x, out y );

			double result = Atan2Degrees( x, y );
			// Atan2 yields (-180, 180], so a positive input such as 200 would come back negative;
			// adding 360 keeps it above 180.
			if( result < 0.0 && angle > 0.0 ) {
				result += 360.0;
			}

			return result;
		}

		/// <summary>
		/// Takes x before y, the reverse of Math.Atan2's argument order.
		/// </summary>
		public static double Atan2Degrees( double x, double y ) {
			return RadiansToDegrees( Math.Atan2( y, x ) );
		}

		public static void GetEllipsePoint( double angle, int radiusX, int radiusY, int centerX, int centerY, out double x, out double y ) {
			double radians = DegreesToRadians( angle );
			double sin = Math.Sin( radians );
			double cos = Math.Cos( radians );

			if( sin == 0d && cos == 0d ) {
				sin = 0d;
				cos = 1d;
			}

			y = centerY + radiusY * sin;
			x = centerX + radiusX * cos;
		}

		public static void GetEllipsePointRounded( double angle, int radiusX, int radiusY, int centerX, int centerY, out int x, out int y ) {
			double pointX;
			double pointY;
			GetEllipsePoint( angle, radiusX, radiusY, centerX, centerY, out pointX, out pointY );
			// Floor(v + 0.5) rounds halves upward, so -2.5 gives -2, unlike Math.Round's default
			// to-even.
			y = ( int )Math.Floor( pointY + 0.5 );
			x = ( int )Math.Floor( pointX + 0.5 );
		}

		public static double ComputeEllipseTangentAngle( double angle, double radiusX, double radiusY, bool reverse ) {
			if( Math.Abs( radiusX - radiusY ) <= 2.0 )
				return angle;

			double radians = DegreesToRadians( angle );
			double phase = Math.Atan2( -( radiusY * radiusY * Math.Tan( radians ) ), radiusX * radiusX );
			double sin = Math.Sin( phase );
			double cos = Math.Cos( phase );

			double x = radiusX * radiusY * Math.Cos( phase + radians ) / Math.Sqrt( radiusX * radiusX * sin * sin + radiusY * radiusY * cos * cos );
			double y = radiusX * radiusY * Math.Sin( phase + radians ) / Math.Sqrt( radiusX * radiusX * sin * sin + radiusY * radiusY * cos * cos );

			// Inputs in [-270, -90), or any input when reverse is set, are turned by 180 degrees
			// before the point's angle is subtracted.
			if( reverse || ( angle < -90.0 && angle >= -270.0 ) ) {
				angle -= 180.0;
			}

			return angle - Atan2Degrees( x, y );
		}

		public static double Distance( Point a, Point b ) {
			// The squares are summed in int arithmetic before the conversion to double.
			return Math.Sqrt( ( double )( ( a.X - b.X ) * ( a.X - b.X ) + ( a.Y - b.Y ) * ( a.Y - b.Y ) ) );
		}
	}
}
