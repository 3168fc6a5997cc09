/*
 * Draws an animated credits effect over a WinForms chart: a timer first fires after 30 seconds and
 * then every 80 ms, ages each particle, spawns new ones on a fixed period and refreshes the owning
 * control. Each particle carries one name, starts at the control's centre and moves outward along
 * one of twelve clock-face directions while growing and fading; the first particle, the team
 * caption, stays at the centre. Paint then draws the watermark and every particle, with a
 * translucent wedge and shadow linking moving particles back to the centre. Dispose stops the
 * timer, and Paint disposes the graphics object it is handed.
 */
namespace DravoTec.WinForms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using DravoTec.WinForms.Internal;
    using SysaVo.WinForms.Internal;

    internal class CreditsOverlay : IDisposable, IOverlayItem
    {
        /// <summary>
        /// Pixels moved per unit of age along a particle's direction, so a particle at age 10 sits
        /// 20 pixels from the origin.
        /// </summary>
        private const int MoveFactor = 2;
        private const int FrameIntervalMs = 80;
        private const float FontSize = 12f;
        private const int SpawnPeriod = 50;
        /// <summary>
        /// Delay before the first tick, 30000 ms; the tick handler then switches the timer to
        /// FrameIntervalMs.
        /// </summary>
        public const int TickIntervalMs = 0x7530;
        private IAmbient ambient;
        private Control owner;
        private List<CreditParticle> particles = new List<CreditParticle>();
        private System.Windows.Forms.Timer timer;
        private int tickCount;
        /// <summary>
        /// Centre of the owner at construction, using integer division of its size; every particle
        /// starts here and measures its offset from it.
        /// </summary>
        public PointF origin;
        /// <summary>
        /// Number of particles spawned so far; it selects each new particle's text, colour and
        /// direction.
        /// </summary>
        public int SpawnCount;
        private static string[] texts;
        /// <summary>
        /// Directions as positions on a twelve-step clock face, 0 pointing up and 3 pointing right;
        /// SpawnParticle walks them in this order.
        /// </summary>
        private static double[] angles;

        static CreditsOverlay()
        {
            texts = new string[] { "The\nDravoTec\nTeam", "AnnaK", "BorisL", "CarlaM", "DanielN", "EmmaO", "FinnP", "GretaQ", "HugoR", "IrisS" };
            angles = new double[] { 8.0, 6.0, 10.0, 4.0, 1.0, 7.0, 11.0, 3.0, 5.0, 2.0, 9.0, 0.0 };
        }

        public CreditsOverlay(Control control, IAmbient ambient)
        {
            this.owner = control;
            this.ambient = ambient;
            this.origin = new PointF((float) (this.owner.Width / 2), (float) (this.owner.Height / 2));
            this.timer = new System.Windows.Forms.Timer();
            this.timer.Tick += new EventHandler(this.OnTimerTick);
            this.timer.Interval = TickIntervalMs;
            this.timer.Start();
            this.tickCount = 0;
        }

        private void SpawnParticle()
        {
            CreditParticle item = new CreditParticle();
            // Only the first particle is fading; Update never moves it and Draw gives it no
            // wedges.
            item.SetFading(this.SpawnCount == 0);
            // The ambient must also implement IDisplayAmbient, or this cast throws.
            item.SetShadowColor(((IDisplayAmbient) this.ambient).GetElementColor(ElementColor.PointLabels));
            item.SetColor(this.ambient.GetDefaultSeriesColor(this.SpawnCount));
            item.SetPosition(this.origin);
            // Index 0 is used only for the first spawn; later ones cycle through 1 to 9, so
            // SpawnCount 10 gives ((10 - 1) % 9) + 1 = 1 again.
            item.SetText(texts[((this.SpawnCount != 0) ? (((this.SpawnCount - 1) % (texts.Length - 1)) + 1) : 0)]);
            // Converts twelfths of a turn to radians: SpawnCount 0 picks 8, giving 2π·8/12 ≈ 4.19
            // rad.
            item.SetAngle(6.2831853071795862 * (angles[this.SpawnCount % angles.Length] / 12.0));
            this.SpawnCount++;
            this.particles.Add(item);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // The gap after the first spawn is doubled: spawns happen at tick 0, at tick 100
            // (SpawnCount 1 uses period 100), then at ticks 150, 200 and every 50 ticks after
            // that.
            int period = SpawnPeriod;
            if (this.SpawnCount == 1)
            {
                period *= 2;
            }
            List<int> list = new List<int>();
            int index = 0;
            // Particles whose alpha has reached zero are collected by index, and the rest advance
            // one frame toward the origin-relative position Update computes.
            while (index < this.particles.Count)
            {
                CreditParticle particle = this.particles[index];
                if (particle.GetAlpha() == 0)
                {
                    list.Add(index);
                }
                else
                {
                    particle.Update(this.origin);
                }
                index++;
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                this.particles.RemoveAt(i);
            }
            if (this.tickCount % period == 0)
            {
                this.SpawnParticle();
            }
            this.tickCount++;
            // Refresh forces the owner to repaint right after the particle state has changed.
            this.owner.Refresh();
            // Only the first tick waits TickIntervalMs; from here on frames come every 80 ms.
            this.timer.Interval = FrameIntervalMs;
        }

        public void Dispose()
        {
            this.timer.Stop();
            this.timer.Dispose();
        }

        public void Paint(IGraphicsEx graphics)
        {
            // The owner must be a Chart for this cast; the watermark is drawn first, beneath the
            // particles.
            WatermarkPainter.DrawWatermark(graphics, (Chart) this.owner, 0.4f);
            graphics.Smooth = SmoothFlags.Text | SmoothFlags.Lines | SmoothFlags.Fill;
            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Center;
            // The font is created on each paint and disposed once all particles are drawn.
            using (Font font = new Font("Script MT Bold", FontSize, FontStyle.Regular))
            {
                foreach (CreditParticle particle in this.particles)
                {
                    particle.Draw(graphics, font, format, this.origin);
                }
            }
            // The graphics object passed in is disposed here too, so the caller must not use it
            // after Paint returns.
            format.Dispose();
            ((IDisposable) graphics).Dispose();
        }

        /// <summary>
        /// Always reports true; any assigned value is ignored.
        /// </summary>
        bool IOverlayItem.DrawingAsOverlay
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        private class CreditParticle
        {
            /// <summary>
            /// Both the starting scale and the growth per frame, so after n updates the scale is
            /// 0.05·(n+1).
            /// </summary>
            public const float RiseStep = 0.05f;
            /// <summary>
            /// Frames since spawn; drives distance from the origin, shadow offset and fade.
            /// </summary>
            private int age;
            private float scale;
            private double angle;
            private PointF position;
            private string text;
            private Color color;
            private Color shadowColor;
            private int alpha;
            private bool fading;

            public CreditParticle()
            {
                this.SetAlpha(0xff);
                this.SetScale(RiseStep);
            }

            public float GetScale()
            {
                return this.scale;
            }

            public void SetScale(float value)
            {
                this.scale = value;
            }

            public double GetAngle()
            {
                return this.angle;
            }

            public void SetAngle(double value)
            {
                this.angle = value;
            }

            public PointF GetPosition()
            {
                return this.position;
            }

            public void SetPosition(PointF value)
            {
                this.position = value;
            }

            public string GetText()
            {
                return this.text;
            }

            public void SetText(string value)
            {
                this.text = value;
            }

            public Color GetColor()
            {
                return this.color;
            }

            public void SetColor(Color value)
            {
                this.color = value;
            }

            public Color GetShadowColor()
            {
                return this.shadowColor;
            }

            public void SetShadowColor(Color value)
            {
                this.shadowColor = value;
            }

            public int GetAlpha()
            {
                return this.alpha;
            }

            private void SetAlpha(int value)
            {
                this.alpha = value;
            }

            public bool IsFading()
            {
                return this.fading;
            }

            public void SetFading(bool value)
            {
                this.fading = value;
            }

            public void Update(PointF origin)
            {
                if (!this.IsFading())
                {
                    // sin gives the horizontal part and minus cos the vertical, so angle 0 moves
                    // straight up, since screen Y grows downward.
                    this.SetPosition(new PointF((float) (origin.X + (Math.Sin(this.GetAngle()) * this.age * MoveFactor)), (float) (origin.Y - (Math.Cos(this.GetAngle()) * this.age * MoveFactor))));
                }
                this.age++;
                this.SetScale(this.GetScale() + RiseStep);
                // Alpha drops by 1.5 per frame with integer division: age 2 gives 252, and from
                // age 170 on it is 0, about 13.6 s at 80 ms frames.
                this.SetAlpha(0xff - Math.Min((3 * this.age) / 2, 0xff));
            }

            public void Draw(IGraphicsEx graphics, Font font, StringFormat format, PointF origin)
            {
                Matrix transform = graphics.Transform;
                // Scaling is appended to the current transform, and positions are divided by the
                // scale, so the text centre lands at its unscaled point while the glyphs grow.
                graphics.ScaleTransform(this.GetScale(), this.GetScale(), MatrixOrder.Append);
                PointF position = this.GetPosition();
                position.X /= this.GetScale();
                position.Y /= this.GetScale();
                origin.X /= this.GetScale();
                origin.Y /= this.GetScale();
                SizeF size = graphics.MeasureString(this.GetText(), font, 0, false);
                PointF shadowPosition = position;
                // The shadow offset is age in scaled units, so on screen it is age times scale.
                shadowPosition.X = position.X + this.age;
                shadowPosition.Y = position.Y + this.age;
                Brush shadowBrush = new SolidBrush(Color.FromArgb(this.GetAlpha() / 4, this.GetShadowColor()));
                if (!this.IsFading())
                {
                    PointF[] shadowPoints = new PointF[3];
                    // The wedge is a triangle from a line as wide as the text and a quarter of its
                    // height below the text centre, narrowing to the origin.
                    shadowPoints[0] = new PointF(shadowPosition.X - (size.Width / 2f), shadowPosition.Y + (size.Height / 4f));
                    shadowPoints[1] = new PointF(shadowPosition.X + (size.Width / 2f), shadowPosition.Y + (size.Height / 4f));
                    shadowPoints[2] = new PointF(origin.X, origin.Y);
                    graphics.PaintPolygon(shadowBrush, null, shadowPoints);
                }
                // The shadow text and the shadow wedge share one brush at a quarter of the
                // particle's alpha.
                graphics.DrawString(this.GetText(), font, shadowBrush, shadowPosition.X, shadowPosition.Y, format);
                shadowBrush.Dispose();
                if (!this.IsFading())
                {
                    // The coloured wedge uses the series colour at half alpha, while the text
                    // itself is drawn in the shadow colour at full alpha.
                    Brush wedgeBrush = new SolidBrush(Color.FromArgb(this.GetAlpha() / 2, this.GetColor()));
                    PointF[] points = new PointF[3];
                    points[0] = new PointF(position.X - (size.Width / 2f), position.Y + (size.Height / 4f));
                    points[1] = new PointF(position.X + (size.Width / 2f), position.Y + (size.Height / 4f));
                    points[2] = new PointF(origin.X, origin.Y);
                    graphics.PaintPolygon(wedgeBrush, null, points);
                    wedgeBrush.Dispose();
                }
                Brush textBrush = new SolidBrush(Color.FromArgb(this.GetAlpha(), this.GetShadowColor()));
                graphics.DrawString(this.GetText(), font, textBrush, position.X, position.Y, format);
                textBrush.Dispose();
                // Puts back the transform read before scaling.
                graphics.Transform = transform;
            }
        }
    }
}
