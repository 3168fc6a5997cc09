/*
 * Checks static GeometryMath helpers against values worked by hand: angles brought into one turn
 * for double, int and short, points on an ellipse, the polar angle of an ellipse point and moving
 * a label rectangle within a pie rectangle.
 */
using System.Drawing;
using Xunit;

namespace DravoTec.WinForms.Tests
{
	public class GeometryMathTests
	{
		[Fact]
		public void AnglesAreBroughtIntoOneTurn()
		{
			// 725.5 less two turns of 360 gives 5.5; -90 plus 360 gives 270; 360 itself gives 0,
			// so the result lies in 0 up to but not including 360.
			double d = 725.5;
			GeometryMath.NormalizeAngle(ref d);
			Assert.Equal(5.5, d, 9);
			int i = -90;
			GeometryMath.NormalizeAngle(ref i);
			Assert.Equal(270, i);
			short s = 360;
			GeometryMath.NormalizeAngle(ref s);
			Assert.Equal((short)0, s);
		}

		[Fact]
		public void EllipsePointsLieOnTheRadii()
		{
			int x, y;
			// Angle 90 on radii 40 and 20 about (100, 50) gives 100 + 40·cos 90 = 100 and 50 +
			// 20·sin 90 = 70, so Y grows with the angle; 180 gives 100 − 40 = 60 and 50.
			GeometryMath.GetEllipsePointRounded(90, 40, 20, 100, 50, out x, out y);
			Assert.Equal(new Point(100, 70), new Point(x, y));
			GeometryMath.GetEllipsePointRounded(180, 40, 20, 100, 50, out x, out y);
			Assert.Equal(new Point(60, 50), new Point(x, y));
		}

		[Fact]
		public void ArcAngleFollowsTheEllipseAndIsKeptOnACircle()
		{
			// With radii 50 and 51 the ellipse is nearly a circle, so 30 comes back as 30.
			Assert.Equal(30.0, GeometryMath.ComputeArcAngle(30, 50, 51), 9);
			// on a flat ellipse the point at 45 degrees of parameter lies at a lower polar angle
			Assert.Equal(26.565, GeometryMath.ComputeArcAngle(45, 100, 50), 3);
		}

		[Fact]
		public void LabelOutsideThePieIsNotMoved()
		{
			Rectangle pie = new Rectangle(0, 0, 100, 100);
			Rectangle inside = new Rectangle(45, 45, 10, 10);
			Rectangle outside = new Rectangle(95, 95, 20, 20);
			// The inner rectangle gets true and is moved right; the one reaching past the pie gets
			// false and stays as it was.
			Assert.True(GeometryMath.AdjustRectangleForRotation(ref inside, ref pie, 0));
			Assert.True(inside.X > 45);
			Assert.False(GeometryMath.AdjustRectangleForRotation(ref outside, ref pie, 0));
			Assert.Equal(new Rectangle(95, 95, 20, 20), outside);
		}
	}
}
