using System;
using System.Drawing;

using DravoTec.WinForms;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms.Galleries {
	/// <summary>
	/// Gallery design that generates sample data within a range.
	/// </summary>
	internal sealed class RandomDataGalleryDesign: IGalleryDesign {
		private double m_min, m_max;

		public RandomDataGalleryDesign() {}

		void IGalleryDesign.GetRandomData(double[] data, Random rnd, int numPoints, int series, int numSeries) {
			for (int i = 0; i < numPoints; i++) {
				// Each value stays within [m_min, m_max], because the sine-cosine product lies in
				// -1..1 and so (1 + product) lies in 0..2. For example, min 0 and max 10 give 5 at
				// i = 0, since sin 0 is 0. With numPoints of 1 the divisor is zero and the values
				// come out NaN.
				data[i] = m_min + (1 + Math.Sin(i*2*Math.PI/(numPoints - 1))*Math.Cos((series+5)*2*Math.PI/(numPoints - 1)))*(m_max - m_min) / 2;
			}
		}
	    void IGalleryDesign.SetRange(double min, double max)	{
			m_min = min; m_max = max;
		}
		int IGalleryDesign.DesiredSeries { get { return -1; } }
		int IGalleryDesign.DesiredPoints { get { return -1; } }
		string IGalleryDesign.GetLabel(int index)	{
			return null;
		}
	}

	/// <summary>
	/// This class is an helper to "blend" two colors and obtain N intermediate colors.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ColorBlender {
		private float m_startR, m_startG, m_startB;
		private float m_curR, m_curG, m_curB;
		private float m_stepR, m_stepG, m_stepB;
		private int m_alpha;
		private Color m_colorFrom, m_colorTo;
		private int m_steps;

		internal Color ColorFrom {
			get { return m_colorFrom; }
			private set {m_colorFrom = value; }
		}
		internal Color ColorTo {
			get { return m_colorTo; }
			private set { m_colorTo = value; }
		}
		internal int StepCount {
			get { return m_steps; }
			private set { m_steps = value; }
		}

		/// <summary>
		/// Creates a ColorBlender object for the specified parameters.
		/// </summary>
		/// <param name="colorFrom">Start color</param>
		/// <param name="colorTo">End color</param>
		/// <param name="steps">Number of intermediate colors</param>
		public ColorBlender(Color colorFrom, Color colorTo, int steps) {
			// Zero or negative step counts are rejected before any field is set.
			if (steps <= 0)
				throw new ArgumentException(Chart.GetStringResource("ErrSteps"));
			ColorFrom = colorFrom;
			ColorTo = colorTo;
			StepCount = steps;
			// Only the start color's alpha is kept, so every blended color has colorFrom's alpha
			// and colorTo's alpha is ignored.
			m_alpha = colorFrom.A;
			// last step reaches the end color
			if (steps > 1) {
				// Dividing by steps - 1 makes the last level land exactly on colorTo. For example,
				// black to white in 3 steps gives a step of 127.5 and levels 0, 127 and 255.
				steps--;
			}
			int ar, ag, ab;
			int br, bg, bb;
			ar = colorFrom.R; ag = colorFrom.G; ab = colorFrom.B;
			br = colorTo.R; bg = colorTo.G; bb = colorTo.B;
			m_stepR = ((float)(br - ar)/(float)steps);
			m_stepG = ((float)(bg - ag)/(float)steps);
			m_stepB = ((float)(bb - ab)/(float)steps);
			m_startR = ar; m_startG = ag; m_startB = ab;
			StartBlending();
		}

		/// <summary>
		/// Reset current level color as starting color.
		/// </summary>
		public void StartBlending() {
			m_curR = m_startR; m_curG = m_startG; m_curB = m_startB;
			}

		/// <summary>
		/// Returns the color for the next intermediate level
		/// </summary>
		/// <returns>Color for the next intermediate level</returns>
		public Color NextColor() {
			Color retv;
			// The cast truncates toward zero. The current color is returned before advancing, so
			// the first call yields colorFrom. Calling past StepCount leaves 0..255, which makes
			// Color.FromArgb throw.
			retv = Color.FromArgb(m_alpha, (int)m_curR, (int)m_curG, (int)m_curB);
			m_curR += m_stepR; m_curG += m_stepG; m_curB += m_stepB;
			return retv;
		}

		/// <summary>
		/// Returns the color for the specified level
		/// </summary>
		public Color GetLevelColor(int level) {
			// This does not depend on the NextColor position. Level 0 is colorFrom and level
			// StepCount - 1 is colorTo.
			return Color.FromArgb(m_alpha, (int)(m_startR + level*m_stepR), (int)(m_startG + level*m_stepG), (int)(m_startB + level*m_stepB));
		}
	}
}
