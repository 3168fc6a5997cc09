/*
 * Collects one label per chart point during a paint pass, can rearrange them around their anchors
 * to cut overlaps, and draws the ones left visible. The expected call order is ResetLabelList, one
 * AddLabel per point, Render, then ReleaseLabels. An arranged copy of the list is kept in m_cached
 * between passes and reused while AddLabel keeps seeing labels equal to the cached ones.
 * Arrangement sets a slope-based preset per label, pushes crowded pairs apart, then rotates
 * colliding labels through eight positions within a time budget. The five settings go through a
 * property manager for change tracking, persistence and reset to defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using SysaVo.WinForms;
using SysaVo.WinForms.Internal;

using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	/// <summary>
	/// Encapsulates the settings for the point labels organizer.
	/// </summary>
	public partial class PointLabelOrganizer : IPropertyManagerContainer, IRequiresAmbient, IPersistable
	{
		#region Constructors / initialization

		/// <summary>
		/// Property names in the order the PropertyIndex constants use, so index N here and
		/// PropertyIndex's value N must refer to the same property.
		/// </summary>
		static readonly string[] s_propNames = new string[]
		{
			"Cache",
			"Enabled",
			"AutoArrange",
			"MaximumCollisions",
			"MaximumTime",
		};

		/// <summary>
		/// Share of labels that may still collide after arranging before the arranged copy is
		/// dropped; 0.5 with 10 labels allows 5.
		/// </summary>
		const double DefaultMaximumCollisions = 0.5;
		/// <summary>
		/// Default time budget for the collision loop in ArrangeLabels, in milliseconds of
		/// Environment.TickCount.
		/// </summary>
		const int DefaultMaximumTime = 50;

		IAmbient m_ambient;
		List<PointLabel> m_labels;
		/// <summary>
		/// Arranged labels kept from an earlier pass; null means nothing is arranged and Render
		/// draws m_labels as added.
		/// </summary>
		List<PointLabel> m_cached;
		int maximumTime;
		double maximumCollisions;
		bool enabled;
		bool autoArrange;
		bool cache;
		/// <summary>
		/// Number of labels added since ResetLabelList; AddLabel compares it with m_cached
		/// positions and Render with m_cached.Count.
		/// </summary>
		int m_count;
		/// <summary>
		/// Auto-arrange value held while SaveAutoArrangeState has it switched off.
		/// </summary>
		bool m_wasAutoArranged;

		/// <summary>
		/// Tracks which of the five properties are set or dirty, indexed by PropertyIndex.
		/// </summary>
		SysaVo.WinForms.Internal.PropertyManager propManager = new PropertyManager(s_propNames, new int[0]);

		/// <summary>
		/// Initializes a new instance of the <b>PointLabelOrganizer</b> class.
		/// </summary>
		public PointLabelOrganizer()
		{
			this.maximumTime = 50;
			this.maximumCollisions = 0.5;
			this.cache = true;
		}

		#endregion

		#region Implementation

		void IRequiresAmbient.SetAmbient(IAmbient ambient)
		{
			m_ambient = ambient;
		}

		/// <summary>
		/// Starts a new pass; must run before AddLabel and Render, which both dereference m_labels.
		/// </summary>
		internal void ResetLabelList()
		{
			m_count = 0;
			m_labels = new List<PointLabel>();
		}

		/// <summary>
		/// Ends a pass; the arranged copy survives into the next pass only when Cache is true.
		/// </summary>
		internal void ReleaseLabels()
		{
			m_labels = null;

			if (!this.cache)
			{
				ClearArrangedLabels();
			}
		}

		/// <summary>
		/// Builds the label, which also works out its marker margin and start position, and checks
		/// it against the cached label at the same index.
		/// </summary>
		internal void AddLabel(string text, Point anchor, AttributesBase point_attributes, StringAlignment hAlign, StringAlignment vAlign)
		{
			PointLabel l = new PointLabel(text, anchor, point_attributes, hAlign, vAlign);

			m_labels.Add(l);

			// Any of these drops the cache: auto-arrange off, nothing cached, more labels than
			// cached, or a label that differs from its cached twin. Equals ignores the current
			// position, so an arranged label still matches a freshly built one.
			if (!this.autoArrange || m_cached == null || m_count >= m_cached.Count || !l.Equals(m_cached[m_count]))
			{
				ClearArrangedLabels();
			}

			m_count++;
		}

		/// <summary>
		/// Measures the fresh labels, arranges when needed, and draws every placed label of the
		/// cached list if there is one, else of m_labels.
		/// </summary>
		internal void Render(ChartPainter wnd, bool firstTime)
		{
			MeasureLabels(wnd.m_gx);

			// A pass that added fewer labels than were cached never failed the per-index check in
			// AddLabel, so the count is compared here.
			if (m_cached != null && m_cached.Count != m_count)
			{
				ClearArrangedLabels();
			}

			// Render's firstTime flag is passed as presetPositions, so the slope-based presets in
			// Arrange run only when that flag is true.
			if (m_cached == null && this.autoArrange)
			{
				ArrangeLabels(firstTime, false, false);
			}

			List<PointLabel> labels = m_cached;

			if (labels == null)
			{
				labels = m_labels;
			}

			// NoWrap and NoClip keep each label on one line and let glyphs draw past the measured
			// rectangle instead of being cut off.
			StringFormat format = new StringFormat();

			format.FormatFlags |= StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			format.Trimming = StringTrimming.None;

			foreach (PointLabel label in labels)
			{
				if (!label.IsPlaced())
				{
					continue;
				}

				label.Draw(wnd, format);
			}

			format.Dispose();
		}

		void MeasureLabels(IGraphicsEx g)
		{
			foreach (PointLabel lbl in m_labels)
			{
				lbl.MeasureText(g);
			}
		}

		/// <summary>
		/// Arranges a copy of m_labels in four steps: presets, pairwise push-apart, snap to the
		/// nearest of eight positions, then time-bounded rotation of colliding labels. The copy
		/// holds the same PointLabel objects, so position changes also show through m_labels.
		/// </summary>
		void ArrangeLabels(bool presetPositions, bool includeLockedLabels, bool firstTime)
		{
			m_cached = new List<PointLabel>(m_labels);

			int start_time = Environment.TickCount;

			List<PointLabel> list = m_cached;

			Arrange(presetPositions, includeLockedLabels, firstTime, list);

			for (int i = 0; i < list.Count; i++)
			{
				PointLabel p1 = list[i];

				for (int j = i + 1; j < list.Count; j++)
				{
					p1.SeparateFrom(list[j]);
				}
			}

			foreach (PointLabel lbl in list)
			{
				lbl.SnapToNearestAnchor();
			}

			int overall_collisions = int.MaxValue;

			// Each round counts the labels that collide with any later label and moves each one to
			// the next position, wrapping from SouthEast to East. The time is checked only between
			// rounds, so the last round can run past maximumTime.
			while (overall_collisions > 0 && Environment.TickCount - start_time < maximumTime)
			{
				int previous_collisions = overall_collisions;

				overall_collisions = 0;

				for (int i = 0; i < list.Count; i++)
				{
					PointLabel p1 = list[i];
					bool collided = false;

					for (int j = i + 1; j < list.Count; j++)
					{
						if (p1.CollidesWith(list[j]))
						{
							collided = true;
							p1.RotateClockwise();
							break;
						}
					}

					if (collided)
					{
						overall_collisions++;
					}
				}

				// More collisions than the round before means rotating made things worse, so stop.
				// In the first round previous_collisions is int.MaxValue, so this never fires
				// there.
				if (overall_collisions > previous_collisions)
				{
					break;
				}
			}

			if (overall_collisions <= 0)
			{
				return;
			}

			// Too many remaining collisions: with 10 labels and 0.5, six colliding labels exceed
			// 5, and m_cached is pointed at m_labels instead of the copy.
			if (overall_collisions > m_cached.Count * maximumCollisions)
			{
				m_cached = m_labels;
			}

			// Hides each label that still collides with a later one. CollidesWith skips hidden
			// labels, so a hidden label no longer counts against the ones after it.
			for (int i = 0; i < list.Count; i++)
			{
				PointLabel p1 = list[i];

				for (int j = i + 1; j < list.Count; j++)
				{
					if (p1.CollidesWith(list[j]))
					{
						p1.SetPlaced(false);
						break;
					}
				}
			}
		}

		#region Static utilities

		/// <summary>
		/// Sets each label between the first and the last from the inverse slopes (dx/dy) of the
		/// segment into it and the segment out of it. The first and last labels keep the position
		/// from their constructor. Example: anchors (0,0), (10,10), (20,30) give before = 1 and
		/// after = 0.5, and the second label gets NorthWest.
		/// </summary>
		static void Arrange(bool presetPositions, bool includeLockedLabels, bool firstTime, List<PointLabel> labels)
		{
			if (!presetPositions)
			{
				return;
			}

			// NaN marks "no point yet", so the test below only passes from the third label onward.
			float prevX = float.NaN, prevY = float.NaN, prevPrevX = float.NaN, prevPrevY = float.NaN;

			PointLabel previous = null;
			int index = 0;

			foreach (PointLabel p in labels)
			{
				Point position = p.GetPosition();
				float x = position.X;
				float y = position.Y;

				if (!float.IsNaN(prevX) && !float.IsNaN(prevPrevX))
				{
					// These are float divisions, so equal Y values give infinity or NaN rather
					// than an exception.
					double before = (prevX - prevPrevX) / (prevY - prevPrevY);
					double after = (x - prevX) / (y - prevY);

					// Opposite signs mean the path turns at the previous point, and the label goes
					// straight North or South of it.
					if (before * after < 0)
					{
						if (before < 0)
						{
							previous.SetCurrentPosition(LabelPosition.South);
						}
						else
						{
							previous.SetCurrentPosition(LabelPosition.North);
						}
					}
					else
					{
						// index counts labels that received a preset. Every second one gets its
						// slope negated, which moves it to the mirrored position.
						if (index % 2 == 1)
						{
							after *= -1.0;
						}

						// Buckets the inverse slope. Values from -0.25 to 0 give East, from -1 to
						// -0.25 SouthEast, from -4 to -1 SouthWest, and below -4 South. Values
						// from 0 to 0.25 give West, from 0.25 to 1 NorthWest, from 1 to 4
						// NorthEast, and above 4 North.
						if (after < 0)
						{
							if (after > -1)
							{
								if (after > -0.25)
								{
									previous.SetCurrentPosition(LabelPosition.East);
								}
								else
								{
									previous.SetCurrentPosition(LabelPosition.SouthEast);
								}
							}
							else
							{
								if (after < -4)
								{
									previous.SetCurrentPosition(LabelPosition.South);
								}
								else
								{
									previous.SetCurrentPosition(LabelPosition.SouthWest);
								}
							}
						}
						else
						{
							if (after < 1)
							{
								if (after < 0.25)
								{
									previous.SetCurrentPosition(LabelPosition.West);
								}
								else
								{
									previous.SetCurrentPosition(LabelPosition.NorthWest);
								}
							}
							else
							{
								if (after > 4)
								{
									previous.SetCurrentPosition(LabelPosition.North);
								}
								else
								{
									previous.SetCurrentPosition(LabelPosition.NorthEast);
								}
							}
						}
					}

					index++;
				}

				prevPrevX = prevX;
				prevPrevY = prevY;
				prevX = x;
				prevY = y;

				previous = p;
			}
		}

		#endregion

		internal void ClearArrangedLabels()
		{
			m_cached = null;
		}

		/// <summary>
		/// Only asks the host for a repaint, and does nothing with no ambient set; the arranging
		/// itself happens in the next Render.
		/// </summary>
		void ArrangeAtOnce()
		{
			if (m_ambient != null)
			{
				((IDisplayAmbient)m_ambient).Repaint();
			}
		}

		/// <summary>
		/// Turns auto-arrange off without the property manager, so nothing is marked as set. Pair
		/// each call with RestoreAutoArrangeState, because a second call first would record false.
		/// </summary>
		internal void SaveAutoArrangeState()
		{
			m_wasAutoArranged = this.autoArrange;
			this.autoArrange = false;
		}

		/// <summary>
		/// Clears the cache so the restored setting takes effect on the next Render.
		/// </summary>
		internal void RestoreAutoArrangeState()
		{
			this.autoArrange = m_wasAutoArranged;

			ClearArrangedLabels();

			if (this.autoArrange)
			{
				ArrangeAtOnce();
			}
		}

		#endregion

		#region Inner classes

		/// <summary>
		/// One label: anchor, text, marker bounds, and the text rectangle for its current position,
		/// which is one of eight around the anchor.
		/// </summary>
		class PointLabel
		{
			struct AlignmentPair
			{
				public StringAlignment Horizontal;
				public StringAlignment Vertical;

				public AlignmentPair(StringAlignment horizontal, StringAlignment vertical)
				{
					this.Horizontal = horizontal;
					this.Vertical = vertical;
				}
			}

			/// <summary>
			/// Indexed by LabelPosition, so entry i is the alignment pair that the constructor maps
			/// to position i.
			/// </summary>
			static readonly AlignmentPair[] s_alignments = new AlignmentPair[]
			{
				new AlignmentPair(StringAlignment.Near, StringAlignment.Center),
				new AlignmentPair(StringAlignment.Near, StringAlignment.Near),
				new AlignmentPair(StringAlignment.Center, StringAlignment.Near),
				new AlignmentPair(StringAlignment.Far, StringAlignment.Near),
				new AlignmentPair(StringAlignment.Far, StringAlignment.Center),
				new AlignmentPair(StringAlignment.Far, StringAlignment.Far),
				new AlignmentPair(StringAlignment.Center, StringAlignment.Far),
				new AlignmentPair(StringAlignment.Near, StringAlignment.Far),
			};

			private readonly string m_text;
			private readonly AttributesBase m_attributes;
			private readonly int m_offset;
			private readonly int m_initialOffset;
			private readonly LabelPosition m_initialPosition;
			private PointF m_displacement;
			/// <summary>
			/// Square of side 2 × margin centred on the anchor; empty when the point has no visible
			/// marker.
			/// </summary>
			private readonly Rectangle m_markerBounds;
			private Rectangle m_textBounds;
			private Point m_connector;
			private Point m_position;
			private LabelPosition m_currentPosition;
			private bool m_placed;

			public PointLabel(string text, Point location, AttributesBase attributes, StringAlignment horzAlign, StringAlignment vertAlign)
			{
				int margin;

				// The margin is the marker size only when the series shows markers and the shape
				// is not None; the text sits one pixel beyond it.
				if ((attributes.typeProp & GalleryProp.Marker) == 0)
				{
					margin = 0;
				}
				else
				{
					if (attributes.markerShape == MarkerShape.None)
					{
						margin = 0;
					}
					else
					{
						margin = attributes.markerSize;
					}
				}

				m_text = text;
				SetPosition(location);
				m_offset = m_initialOffset = margin + 1;
				SetPlaced(true);
				m_attributes = attributes;

				m_markerBounds = new Rectangle(GetPosition().X - margin, GetPosition().Y - margin, margin * 2, margin * 2);

				// Alignment pairs found in no entry, such as Center/Center, leave both positions
				// at their default, East.
				for (int i = 0; i < s_alignments.Length; i++)
				{
					if (s_alignments[i].Horizontal != horzAlign)
					{
						continue;
					}
					if (s_alignments[i].Vertical != vertAlign)
					{
						continue;
					}

					SetCurrentPosition((LabelPosition)i);
					m_initialPosition = (LabelPosition)i;
				}

				// The text size is still zero here; MeasureText sets it and recomputes the bounds.
				ComputeTextBounds();
			}

			public Point GetPosition()
			{
				return m_position;
			}

			void SetPosition(Point value)
			{
				m_position = value;
			}

			public LabelPosition GetCurrentPosition()
			{
				return m_currentPosition;
			}

			public void SetCurrentPosition(LabelPosition value)
			{
				m_currentPosition = value;
			}

			public bool IsPlaced()
			{
				return m_placed;
			}

			public void SetPlaced(bool value)
			{
				m_placed = value;
			}

			/// <summary>
			/// Compares anchor, text, font, initial position and initial offset but not the current
			/// position, so arranged and fresh labels for the same point are equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				PointLabel other = obj as PointLabel;

				if (other == null)
				{
					return false;
				}

				if (GetPosition() != other.GetPosition())
				{
					return false;
				}
				if (m_text != other.m_text)
				{
					return false;
				}
				if (m_attributes.pointLabels.font != other.m_attributes.pointLabels.font)
				{
					return false;
				}
				if (m_initialPosition != other.m_initialPosition)
				{
					return false;
				}

				return m_initialOffset == other.m_initialOffset;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			/// <summary>
			/// Counts overlap of text with text, or of either marker with the other's text; two
			/// markers overlapping is not a collision. Hidden labels never collide.
			/// </summary>
			public bool CollidesWith(PointLabel other)
			{
				if (!IsPlaced())
				{
					return false;
				}
				if (!other.IsPlaced())
				{
					return false;
				}

				if (m_textBounds.IntersectsWith(other.m_textBounds))
				{
					return true;
				}
				if (m_markerBounds.IntersectsWith(other.m_textBounds))
				{
					return true;
				}

				return m_textBounds.IntersectsWith(other.m_markerBounds);
			}

			/// <summary>
			/// Marker bounds grown by the full text size on every side, which covers each position
			/// the text can take.
			/// </summary>
			Rectangle GetBoundRectangle()
			{
				return new Rectangle(m_markerBounds.X - m_textBounds.Width, m_markerBounds.Y - m_textBounds.Height, m_markerBounds.Width + m_textBounds.Width * 2, m_markerBounds.Height + m_textBounds.Height * 2);
			}

			bool IntersectsRegionOf(PointLabel otherLabel)
			{
				Rectangle bounds = GetBoundRectangle();

				return bounds.IntersectsWith(otherLabel.GetBoundRectangle());
			}

			public override string ToString()
			{
				return m_text;
			}

			public void MeasureText(IGraphicsEx g)
			{
				SizeF szLabel = g.MeasureString(m_text, m_attributes.pointLabels.font, 0, false);

				m_textBounds.Width = (int)szLabel.Width;
				m_textBounds.Height = (int)szLabel.Height;

				ComputeTextBounds();
			}

			public void RotateClockwise()
			{
				SetCurrentPosition((LabelPosition)(((int)GetCurrentPosition() + 1) % 8));
				ComputeTextBounds();
			}

			/// <summary>
			/// Acts only when the two grown regions overlap. It pushes the labels apart along the
			/// line joining their anchors by 2/distance each: anchors 20 px apart move 0.1 each
			/// way.
			/// </summary>
			public void SeparateFrom(PointLabel otherLabel)
			{
				if (!IntersectsRegionOf(otherLabel))
				{
					return;
				}

				Point p1 = GetPosition();
				Point p2 = otherLabel.GetPosition();

				double arg = Math.Atan2((double)(p2.Y - p1.Y), (double)(p2.X - p1.X));
				double mod = GeometryMath.Distance(p1, p2);

				// Labels on the same anchor use 0.1, which pushes them 20 along the X axis,
				// because atan2(0,0) is 0.
				if (mod == 0)
				{
					mod = 0.1;
				}

				mod /= 2.0;

				float dX = (float)(Math.Cos(arg) / mod),
					dY = (float)(Math.Sin(arg) / mod);

				m_displacement.X -= dX;
				m_displacement.Y -= dY;

				otherLabel.m_displacement.X += dX;
				otherLabel.m_displacement.Y += dY;
			}

			/// <summary>
			/// Maps the summed push to the nearest multiple of 45°. The push (-0.1, 0.1) gives
			/// 135°, which is n = 3, NorthWest. A push of exactly zero keeps the preset position.
			/// </summary>
			public void SnapToNearestAnchor()
			{
				if (m_displacement.X == 0f && m_displacement.Y == 0f)
				{
					return;
				}

				double degrees = Math.Atan2((double)m_displacement.Y, (double)m_displacement.X) * (180.0 / Math.PI);

				if (degrees < 0)
				{
					degrees += 360.0;
				}

				// Angles rounding up to 360° give n = 8, which the modulo wraps to East.
				int n = (int)Math.Round(degrees / 45.0);

				SetCurrentPosition((LabelPosition)(n % 8));
				ComputeTextBounds();
			}

			/// <summary>
			/// Places the text rectangle next to the anchor for the current position, offset by
			/// m_offset along that position's angle. It also sets the connector at the rectangle
			/// edge or corner facing the anchor. Example: offset 5 at NorthEast gives nspan 4 and
			/// nspan_y -4, so the text's top-left corner lands at anchor + (4, 4).
			/// </summary>
			void ComputeTextBounds()
			{
				double d = GeometryMath.DegreesToRadians((int)GetCurrentPosition() * 45);
				int nspan = (int)Math.Round(m_offset * Math.Cos(d));
				int nspan_y = (int)Math.Round(-(m_offset * Math.Sin(d)));

				m_textBounds.Location = GetPosition();

				switch (GetCurrentPosition())
				{
					case LabelPosition.West:
					{
						m_textBounds.X -= m_textBounds.Width - nspan;
						m_textBounds.Y -= (m_textBounds.Height + 1) / 2 + nspan_y;
						m_connector.X = m_textBounds.Right;
						m_connector.Y = (m_textBounds.Y + m_textBounds.Bottom + 1) / 2;
						return;
					}
					case LabelPosition.NorthWest:
					{
						m_textBounds.X -= m_textBounds.Width - nspan;
						m_textBounds.Y -= nspan_y;
						m_connector.X = m_textBounds.Right;
						m_connector.Y = m_textBounds.Y;
						return;
					}
					case LabelPosition.East:
					{
						m_textBounds.X += nspan;
						m_textBounds.Y -= (m_textBounds.Height + 1) / 2 + nspan_y;
						m_connector.X = m_textBounds.X;
						m_connector.Y = (m_textBounds.Y + m_textBounds.Bottom + 1) / 2;
						return;
					}
					case LabelPosition.South:
					{
						m_textBounds.X -= (m_textBounds.Width + 1) / 2 + nspan;
						m_textBounds.Y -= m_textBounds.Height + nspan_y;
						m_connector.X = (m_textBounds.X + m_textBounds.Right + 1) / 2;
						m_connector.Y = m_textBounds.Bottom;
						return;
					}
					case LabelPosition.SouthWest:
					{
						m_textBounds.X -= m_textBounds.Width - nspan;
						m_textBounds.Y -= m_textBounds.Height + nspan_y;
						m_connector.X = m_textBounds.Right;
						m_connector.Y = m_textBounds.Bottom;
						return;
					}
					case LabelPosition.North:
					{
						m_textBounds.X -= (m_textBounds.Width + 1) / 2 + nspan;
						m_textBounds.Y -= nspan_y;
						m_connector.X = (m_textBounds.X + m_textBounds.Right + 1) / 2;
						m_connector.Y = m_textBounds.Y;
						return;
					}
					case LabelPosition.NorthEast:
					{
						m_textBounds.X += nspan;
						m_textBounds.Y -= nspan_y;
						m_connector.X = m_textBounds.X;
						m_connector.Y = m_textBounds.Y;
						return;
					}
					case LabelPosition.SouthEast:
					{
						m_textBounds.X += nspan;
						m_textBounds.Y -= m_textBounds.Height + nspan_y;
						m_connector.X = m_textBounds.X;
						m_connector.Y = m_textBounds.Bottom;
						return;
					}
				}
			}

			/// <summary>
			/// Fills and outlines the text rectangle, draws the connector line to the anchor when
			/// there is a pen, then draws the text.
			/// </summary>
			public void Draw(ChartPainter wnd, StringFormat format)
			{
				IGraphicsEx g = wnd.m_gx;

				Brush background = wnd.GetAlternateBrush(m_attributes);
				Pen p = wnd.GetPointLabelPen(m_attributes);

				g.PaintRectangle(background, p, m_textBounds);

				if (p != null)
				{
					g.DrawLine(p, m_connector.X, m_connector.Y, GetPosition().X, GetPosition().Y);
				}

				SolidBrush sb = new SolidBrush(m_attributes.pointLabels.textColor);

				g.DrawString(m_text, m_attributes.pointLabels.font, sb, m_textBounds, format);

				sb.Dispose();
			}
		}

		/// <summary>
		/// Must follow the order of s_propNames, since each value indexes both that array and the
		/// property manager.
		/// </summary>
		static class PropertyIndex
		{
			public const int CacheIndex = 0;
			public const int EnabledIndex = 1;
			public const int AutoArrangeIndex = 2;
			public const int MaximumCollisionsIndex = 3;
			public const int MaximumTimeIndex = 4;
		}

		/// <summary>
		/// Values go counterclockwise in 45° steps from East. The angle is value × 45° in
		/// ComputeTextBounds, and RotateClockwise adds 1 modulo 8.
		/// </summary>
		enum LabelPosition
		{
			East = 0,
			NorthEast = 1,
			North = 2,
			NorthWest = 3,
			West = 4,
			SouthWest = 5,
			South = 6,
			SouthEast = 7
		}

		#endregion

		#region IPropertyManagerContainer implementation

		void IPropertyManagerContainer.MakeSetDirty()
		{
			MakeSetDirty();
		}

		protected virtual void MakeSetDirty()
		{
			propManager.MakeSetDirty();
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			ResetDirty();
		}

		protected virtual void ResetDirty()
		{
			propManager.ResetDirty();
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			propManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = propManager.IsAnySet;
			isAnyPropertyDirty = propManager.IsAnyDirty;
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			propManager.RestoreFromState(savedPropertyManagers, level, index);
		}
		#endregion

		#region Persistence

		void IPersistable.Save(IPersistWriter writer)
		{
			Save(writer);
		}

		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			propManager.Save(writer);

			if (propManager.ShouldSerialize(writer, PropertyIndex.CacheIndex))
			{
				writer.Write("Cache", this.cache);
			}
			if (propManager.ShouldSerialize(writer, PropertyIndex.EnabledIndex))
			{
				writer.Write("Enabled", this.enabled);
			}
			if (propManager.ShouldSerialize(writer, PropertyIndex.AutoArrangeIndex))
			{
				writer.Write("AutoArrange", this.autoArrange);
			}
			if (propManager.ShouldSerialize(writer, PropertyIndex.MaximumCollisionsIndex))
			{
				writer.Write("MaximumCollisions", this.maximumCollisions);
			}
			if (propManager.ShouldSerialize(writer, PropertyIndex.MaximumTimeIndex))
			{
				writer.Write("MaximumTime", this.maximumTime);
			}
		}

		void IPersistable.Load(IPersistReader reader)
		{
			Load(reader);
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			propManager.Load(reader);

			// Unless the reader ignores serialization styles, each property missing from the
			// stream is reset to its default, which also requests a repaint.
			bool resetUnread = (reader.Style & PersistStyle.IgnoreSerializationStyles) == 0;
			bool found = false;

			if (propManager.ShouldSerialize(reader, PropertyIndex.CacheIndex))
			{
				bool cacheValue = false;
				found = reader.Read("Cache", ref cacheValue);

				if (found)
				{
					this.cache = propManager.Set(cacheValue, PropertyIndex.CacheIndex);
				}
			}
			if (resetUnread && !found)
			{
				ResetCache();
			}

			found = false;

			if (propManager.ShouldSerialize(reader, PropertyIndex.EnabledIndex))
			{
				bool enabledValue = false;
				found = reader.Read("Enabled", ref enabledValue);

				if (found)
				{
					this.enabled = propManager.Set(enabledValue, PropertyIndex.EnabledIndex);
				}
			}
			if (resetUnread && !found)
			{
				ResetEnabled();
			}

			found = false;

			if (propManager.ShouldSerialize(reader, PropertyIndex.AutoArrangeIndex))
			{
				bool autoArrangeValue = false;
				found = reader.Read("AutoArrange", ref autoArrangeValue);

				if (found)
				{
					this.autoArrange = propManager.Set(autoArrangeValue, PropertyIndex.AutoArrangeIndex);
				}
			}
			if (resetUnread && !found)
			{
				ResetAutoArrange();
			}

			found = false;

			if (propManager.ShouldSerialize(reader, PropertyIndex.MaximumCollisionsIndex))
			{
				double dv = 0;
				found = reader.Read("MaximumCollisions", ref dv);

				if (found)
				{
					maximumCollisions = propManager.Set(dv, PropertyIndex.MaximumCollisionsIndex);
				}
			}
			if (resetUnread && !found)
			{
				ResetMaximumCollisions();
			}

			found = false;

			if (propManager.ShouldSerialize(reader, PropertyIndex.MaximumTimeIndex))
			{
				int val = 0;
				found = reader.Read("MaximumTime", ref val);

				if (found)
				{
					maximumTime = propManager.Set(val, PropertyIndex.MaximumTimeIndex);
				}
			}
			if (resetUnread && !found)
			{
				ResetMaximumTime();
			}
		}

		bool ShouldSerializeCache()
		{
			return propManager.IsSet(PropertyIndex.CacheIndex);
		}

		/// <summary>
		/// Restores the default through the property manager so the property no longer counts as
		/// set, then repaints.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetCache()
		{
			this.cache = propManager.Reset(PropertyIndex.CacheIndex, true);
			ArrangeAtOnce();
		}

		bool ShouldSerializeEnabled()
		{
			return propManager.IsSet(PropertyIndex.EnabledIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetEnabled()
		{
			this.enabled = propManager.Reset(PropertyIndex.EnabledIndex, false);
			ArrangeAtOnce();
		}

		bool ShouldSerializeAutoArrange()
		{
			return propManager.IsSet(PropertyIndex.AutoArrangeIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAutoArrange()
		{
			this.autoArrange = propManager.Reset(PropertyIndex.AutoArrangeIndex, false);
			ArrangeAtOnce();
		}

		bool ShouldSerializeMaximumCollisions()
		{
			return propManager.IsSet(PropertyIndex.MaximumCollisionsIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetMaximumCollisions()
		{
			maximumCollisions = propManager.Reset(PropertyIndex.MaximumCollisionsIndex, DefaultMaximumCollisions);
			ArrangeAtOnce();
		}

		bool ShouldSerializeMaximumTime()
		{
			return propManager.IsSet(PropertyIndex.MaximumTimeIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetMaximumTime()
		{
			maximumTime = propManager.Reset(PropertyIndex.MaximumTimeIndex, DefaultMaximumTime);
			ArrangeAtOnce();
		}

		#endregion

		[NotifyParentProperty(true)]
		[LocalizedDescription("PointLabelOrganizer.MaximumTime")]
		[DefaultValue(DefaultMaximumTime)]
		public int MaximumTime
		{
			get
			{
				return maximumTime;
			}
			set
			{
				// Does not clear the arranged copy, so a new budget applies the next time the
				// labels are arranged.
				maximumTime = propManager.Set(value, PropertyIndex.MaximumTimeIndex);
			}
		}

		[NotifyParentProperty(true)]
		[DefaultValue(DefaultMaximumCollisions)]
		[LocalizedDescription("PointLabelOrganizer.MaximumCollisions")]
		public double MaximumCollisions
		{
			get
			{
				return maximumCollisions;
			}
			set
			{
				maximumCollisions = propManager.Set(value, PropertyIndex.MaximumCollisionsIndex);

				ClearArrangedLabels();
				ArrangeAtOnce();
			}
		}

		[LocalizedDescription("PointLabelOrganizer.Enabled")]
		[DefaultValue(false)]
		[NotifyParentProperty(true)]
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
				this.enabled = propManager.Set(value, PropertyIndex.EnabledIndex);

				ClearArrangedLabels();
				ArrangeAtOnce();
			}
		}

		[NotifyParentProperty(true)]
		[LocalizedDescription("PointLabelOrganizer.AutoArrange")]
		[DefaultValue(false)]
		public bool AutoArrange
		{
			get
			{
				return this.autoArrange;
			}
			set
			{
				this.autoArrange = propManager.Set(value, PropertyIndex.AutoArrangeIndex);

				// Turning auto-arrange on also sets Enabled, whose setter clears the cache and
				// repaints as well.
				if (this.autoArrange)
				{
					Enabled = true;
				}

				ClearArrangedLabels();
				ArrangeAtOnce();
			}
		}

		[LocalizedDescription("PointLabelOrganizer.Cache")]
		[NotifyParentProperty(true)]
		[DefaultValue(true)]
		public bool Cache
		{
			get
			{
				return this.cache;
			}
			set
			{
				this.cache = propManager.Set(value, PropertyIndex.CacheIndex);

				// Turning caching off drops the arranged copy now; turning it on only affects
				// later passes, and no repaint is requested.
				if (!this.cache)
				{
					ClearArrangedLabels();
				}
			}
		}
	}
}
