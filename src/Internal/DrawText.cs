/*
 * Draws text with GDI+ through an IGraphicsEx, using a StringFormat and brush built once per
 * instance and an optional rotation angle. In rich mode, the text is parsed as a small markup of
 * b, i, u, s, font and br tags into a FragmentLayout. Each fragment is measured and drawn piece by
 * piece, moving left to right and down a line at each break. The layout is cached in m_frag by
 * text, font and brush. GetTextBounds builds it and leaves it in place, and the rich DrawString
 * overloads reuse it and then release it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Xml;
using System.Text;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal
{
	/// <summary>
	/// Owns its brush, its string format and any cached fragment layout, so callers must Dispose
	/// it.
	/// </summary>
	public class DrawText : IDisposable
	{
		/// <summary>
		/// Shared by every draw call. Some overloads change its alignment for one call and restore
		/// it afterwards.
		/// </summary>
		private StringFormat	m_sf;
		private SolidBrush		m_sb;
		/// <summary>
		/// Rotation in degrees, as passed to Matrix.Rotate; zero means unrotated drawing.
		/// </summary>
		private float			m_fAngle;
		/// <summary>
		/// When set, rectangle drawing rotates about the rectangle centre rather than about a point
		/// chosen by DrawStringAngle.
		/// </summary>
		private bool			m_fRotateCenter;
		private bool			m_fRich;
		/// <summary>
		/// Cached layout for rich text, valid only while m_fragFont and m_fragBrush match the
		/// current call's font and m_sb.
		/// </summary>
		private FragmentLayout	m_frag;
		private Font			m_fragFont;
		private Brush			m_fragBrush;

	
		/// <summary>
		/// Takes the angle, rotation mode and rich flag from reference and clones its format, so
		/// changing Trimming here leaves reference unchanged. A new brush of clr is created.
		/// </summary>
		public DrawText(DrawText reference, Color clr)
		{
			m_fAngle		= reference.m_fAngle;
			m_fRotateCenter	= reference.m_fRotateCenter;
			m_sf			= (StringFormat) reference.m_sf.Clone();
			m_sb			= new SolidBrush(clr);
			m_fRich			= reference.m_fRich;
		}
		public DrawText(Color color, StringAlignment alignment, StringAlignment lineAlignment, DrawTextStyles styles, int angle)
		{
			// The angle argument is divided by ten and negated, so 450 becomes -45.0.
			m_fAngle	= (float) (-angle / 10d);
			m_fRich		= ((styles & DrawTextStyles.RichText) != 0);

			// The typographic format, minus FitBlackBox, LineLimit and NoClip, is used only when
			// RightAlignBug is set, alignment is Far and there is no rotation.
			if ((styles & DrawTextStyles.RightAlignBug) == 0 || alignment != StringAlignment.Far || m_fAngle != 0)
			{
				m_sf = new StringFormat();
			}
			else
			{
				m_sf = new StringFormat(StringFormat.GenericTypographic);
				m_sf.FormatFlags &= ~(StringFormatFlags.FitBlackBox | StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
			}
			m_sf.Alignment	= alignment;
			m_sf.Trimming	= StringTrimming.None;

			if ((styles & DrawTextStyles.NoClipping) != 0)
			{
				m_sf.FormatFlags |= StringFormatFlags.NoClip;
			}
			// Wrapping stays on only when WordBreak is set and SingleLine is not; every other
			// combination adds NoWrap.
			if ((styles & DrawTextStyles.SingleLine) != 0)
			{
				m_sf.FormatFlags |= StringFormatFlags.NoWrap;
			}
			else if ((styles & DrawTextStyles.WordBreak) == 0)
			{
				m_sf.FormatFlags |= StringFormatFlags.NoWrap;
			}
			m_sf.LineAlignment	= lineAlignment;

			m_sb = new SolidBrush(color);
		}
		public DrawText(Color color, StringAlignment alignment, StringAlignment lineAlignment) :
			this(color, alignment, lineAlignment, DrawTextStyles.SingleLine)
		{
		}
		public DrawText(Color color, StringAlignment alignment, StringAlignment lineAlignment, DrawTextStyles styles) :
			this(color, alignment, lineAlignment, styles, 0)
		{
		}
		public DrawText(Color color, StringAlignment alignment, StringAlignment lineAlignment, DrawTextStyles style, int angle, bool rotateCenter) :
			this(color, alignment, lineAlignment, style, angle)
		{
			m_fRotateCenter = rotateCenter;
		}
		
		public void Dispose()
		{
			if (m_sb != null)
			{
				m_sb.Dispose();
			}
			if (m_sf != null)
			{
				m_sf.Dispose();
			}
			if (m_frag != null)
			{
				m_frag.ReleaseFragments();
			}
		}

		/// <summary>
		/// Color.Empty means draw with the current brush. Any other colour swaps in a temporary
		/// brush for the one call. Because the brush reference changes, a cached layout no longer
		/// matches and is rebuilt.
		/// </summary>
		public void DrawString(IGraphicsEx gx, Font font, string s, ref Rectangle r, Color clrText)
		{
			SolidBrush	old		= null;

			if (clrText != Color.Empty)
			{
				old		= m_sb;
				m_sb	= new SolidBrush(clrText);

				DrawString(gx, font, s, ref r);

				if (old != null)
				{
					m_sb.Dispose();
					m_sb	= old;
				}
			}
			else
			{
				DrawString(gx, font, s, ref r);
			}
		}
		/// <summary>
		/// Overrides the vertical alignment for this call only and restores the previous value
		/// afterwards.
		/// </summary>
		public void DrawString(IGraphicsEx gx, Font font, string s, ref Rectangle r, StringAlignment newlineAlignment)
		{
			StringAlignment	old;

			old				= m_sf.LineAlignment;
			m_sf.LineAlignment	= newlineAlignment;

			DrawString(gx, font, s, ref r);

			m_sf.LineAlignment	= old;
		}
		public void DrawString(IGraphicsEx gx, Font font, string s, Point p, StringAlignment newlineAlignment)
		{
			StringAlignment	old;

			old					= m_sf.LineAlignment;
			m_sf.LineAlignment	= newlineAlignment;

			DrawString(gx, font, s, p);

			m_sf.LineAlignment	= old;
		}
		public void DrawString(IGraphicsEx gx, Font font, string text, Point pt)
		{
			// Empty strings skip fragment layout even in rich mode.
			if (m_fRich && text.Length > 0)
			{
				Rectangle	r;

				CalcFragments(text, font, gx);
				// Places the whole multi-line block from pt, the layout's total size and the
				// current alignments.
				SysaVo.WinForms.Internal.MeasureBoundsGraphics.GetTextBoundingRectangle(pt, m_frag.GetSize(), m_sf.Alignment, m_sf.LineAlignment, out r);

				StringAlignment	oldLineAlignment = m_sf.LineAlignment;
				// Each fragment is drawn at the top of its own row box, so line alignment is
				// forced to Near and restored after the loop.
				m_sf.LineAlignment = StringAlignment.Near;
				
				int left = r.X;

				// A break fragment returns to the block's left edge and moves down by the finished
				// line's tallest height. A text fragment is drawn in a box its own width wide, and
				// then the cursor advances by that width.
				foreach (FragmentLayout.TextFragment fr in m_frag)
				{
					if (fr.newLine)
					{
						r.X  = left;
						r.Y += fr.height;
					}
					else
					{
						r.Width	= fr.width;
						gx.DrawStringAngle(
							fr.text, fr.font, fr.brush,
							r, m_sf, m_fAngle, pt);

						r.X += fr.width;
					}
				}

				m_sf.LineAlignment = oldLineAlignment;
				// The layout is released after drawing, so only a preceding GetTextBounds with the
				// same text, font and brush can share it.
				m_frag.ReleaseFragments();
				m_frag = null;
			}
			else
			{
				DrawStringInternal(gx, font, m_sb, text, pt);
			}
		}
		private void DrawStringInternal(IGraphicsEx gx, Font font, Brush brush, string text, Point pt)
		{
			#region handle default behaviour
			if (m_fAngle == 0)
			{
				gx.DrawString(text, font, brush, pt.X, pt.Y, m_sf);
				return;
			}
			#endregion

			#region handle rotation
			gx.DrawStringAngle(text, font, brush, pt, m_sf, m_fAngle);
			#endregion
		}

		public void DrawString(IGraphicsEx gx, Font font, String text, ref Rectangle r)
		{
			if (m_fRich && text.Length > 0)
			{
				// Horizontal placement of the whole block is done here rather than by the format.
				// For example, with r.X=10, r.Right=110 and a width of 40, Center gives 40 and Far
				// gives 70.
				CalcFragments(text, font, gx);

				Rectangle		rt					= r;
				int				left;
				Point			pt;
				Size			sz;

				rt.Width = (sz = m_frag.GetSize()).Width;

				switch (m_sf.Alignment)
				{
					case StringAlignment.Near:
						break;
					case StringAlignment.Center:
						rt.X = (r.X + r.Right - rt.Width)/2;
						break;
					case StringAlignment.Far:
						rt.X = r.Right - rt.Width;
						break;
				}

				StringAlignment	oldAlignment = m_sf.Alignment;
				// Fragments are then drawn with Near so each one starts exactly at rt.X.
				m_sf.Alignment = StringAlignment.Near;
				pt = Point.Empty;

				#region handle rotation
				// With centre rotation, every fragment turns about the same point, the middle of
				// r, so the block rotates as one piece instead of each fragment turning about its
				// own centre.
				if (m_fAngle != 0 && m_fRotateCenter)
				{
					pt = new Point((r.X + r.Right)/2, (r.Y + r.Bottom)/2);
				}
				#endregion

				left = rt.X;

				foreach (FragmentLayout.TextFragment fr in m_frag)
				{
					if (fr.newLine)
					{
						rt.X	= left;
						rt.Y   += fr.height;
					}
					else
					{
						rt.Width	= fr.width;

						if (pt.IsEmpty)
						{
							DrawStringInternal(gx, fr.font, fr.brush, fr.text, rt);
						}
						else
						{
							gx.DrawStringAngle(fr.text, fr.font, fr.brush, rt, m_sf, m_fAngle, pt);
						}
						
						rt.X += fr.width;
					}
				}

				m_sf.Alignment = oldAlignment;
				m_frag.ReleaseFragments();
				m_frag = null;
			}
			else
			{
				DrawStringInternal(gx, font, m_sb, text, r);
			}
		}
		/// <summary>
		/// Three cases: no angle means plain drawing; an angle without centre rotation is passed to
		/// DrawStringAngle; otherwise the rotation is about the middle of r.
		/// </summary>
		private void DrawStringInternal(IGraphicsEx gx, Font font, Brush brush, string text, Rectangle r)
		{
			#region handle default behaviour
			if (m_fAngle == 0)
			{
				gx.DrawString(text, font, brush, r, m_sf);
				return;
			}
			#endregion

			#region handle rotation
			if (!m_fRotateCenter)
			{
				gx.DrawStringAngle(text, font, brush, r, m_sf, m_fAngle);
				return;
			}
			#endregion

			#region handle center rotation
			Point	pt = new Point((r.X + r.Right)/2, (r.Y + r.Bottom)/2);

			gx.DrawStringAngle(text, font, brush, r, m_sf, m_fAngle, pt);
			#endregion
		}

		private void CalcFragments(string text, Font font, IGraphicsEx gx)
		{
			#region check wether we have to reinit or simply destroy
			// Reuses the existing layout only when the text matches and the font and brush are the
			// same objects; otherwise the old layout's fonts are released first.
			if (m_frag != null)
			{
				if (m_frag.GetText() == text && m_fragFont == font && m_fragBrush == m_sb)
				{
					return;
				}
				else
				{
					m_frag.ReleaseFragments();
				}
			}
			#endregion

			m_frag = new FragmentLayout(text, m_sb, font, gx);
			m_fragFont	= font;
			m_fragBrush	= m_sb;
		}

		/// <summary>
		/// Returns null when the angle is zero, and then only boundingRectangle is meaningful.
		/// Otherwise the four corners, clockwise from top-left, are rotated about pt.
		/// </summary>
		public Point[] GetTextBounds(IGraphicsEx gx, Font font, string text, Point pt, out Rectangle boundingRectangle)
		{
			Size	size;

			if (m_fRich)
			{
				CalcFragments(text, font, gx);

				size = m_frag.GetSize();
			}
			else
			{
				SizeF	fSize = gx.MeasureString(text, font, 0, false);

				size = fSize.ToSize();
			}

			SysaVo.WinForms.Internal.MeasureBoundsGraphics.GetTextBoundingRectangle(pt, size, m_sf.Alignment, m_sf.LineAlignment, out boundingRectangle);

			#region default case
			if (m_fAngle == 0)
			{
				return null;
			}
			#endregion

			#region handle rotation
			Point[] ptb =
				new Point[]
				{
					new Point(boundingRectangle.Left, boundingRectangle.Top),
					new Point(boundingRectangle.Right, boundingRectangle.Top),
					new Point(boundingRectangle.Right, boundingRectangle.Bottom),
					new Point(boundingRectangle.Left, boundingRectangle.Bottom)
				};

			Matrix	mt = new Matrix();

			// Translate, rotate, translate back: this rotates the corners by m_fAngle around pt
			// rather than around the origin.
			mt.Translate(pt.X, pt.Y);
			mt.Rotate(m_fAngle);
			mt.Translate(-pt.X, -pt.Y);

			mt.TransformPoints(ptb);
			mt.Dispose();
			#endregion

			return ptb;
		}

		public Color Color
		{
			get {return m_sb.Color;}
			// The brush is replaced, and the old one disposed, only when there is none yet or the
			// colour actually differs.
			set
			{
				if (m_sb == null || m_sb.Color != value)
				{
					if (m_sb != null)
					{
						m_sb.Dispose();
					}
					m_sb = new SolidBrush(value);
				}
			}
		}
		public StringAlignment Alignment
		{
			get
			{
				return m_sf.Alignment;
			}
		}
		public StringAlignment LineAlignment
		{
			get
			{
				return m_sf.LineAlignment;
			}
		}

		public StringFormatFlags FormatFlags
		{
			get
			{
				return m_sf.FormatFlags;
			}
		}
		public float Angle
		{
			get
			{
				return m_fAngle;
			}
		}
		public StringTrimming Trimming
		{
			get
			{
				return m_sf.Trimming;
			}
			set
			{
				m_sf.Trimming = value;
			}
		}
		/// <summary>
		/// Removes every run from '&lt;' to the next '&gt;' and keeps the rest, so
		/// "a&lt;b&gt;c&lt;/b&gt;" gives "ac". An unclosed '&lt;' drops everything after it, so
		/// "x&lt;y" gives "x".
		/// </summary>
		public static string RichTextToPlainText(string text)
		{
			int			l = text.Length;
			StringBuilder	sb = new StringBuilder(l);
			
			for (int ptr=0; ptr < l; )
			{
				char	c = (char) text[ptr];
				
				switch (c)
				{
					case '<':
						ptr = text.IndexOf('>', ptr+1);
						if (ptr < 0)
						{
							return sb.ToString();
						}
						ptr++;
						break;
						
					default:
						sb.Append(c);
						ptr++;
						break;
				}
			}
			return sb.ToString();
		}
		#region private helper classes
		/// <summary>
		/// Holds measured text fragments and line-break markers in reading order, together with the
		/// overall block size.
		/// </summary>
		internal class FragmentLayout : IEnumerable
		{
			private ArrayList	items;
			private Size		size;
			private string		text;
			private Font		font;

			public class TextFragment
			{
				public string	text;
				public Brush	brush;
				public Font		font;
				public int		width;
				public int		height;
				/// <summary>
				/// Break markers carry only height, the tallest fragment height on the line they
				/// end.
				/// </summary>
				public bool		newLine;
			}

			public FragmentLayout(string source, Brush brush, Font currentFont, IGraphicsEx gx)
			{
				// The source is wrapped in one root element so that plain text mixed with tags
				// reads as a single XML document.
				XmlTextReader	xml	= new XmlTextReader(new StringReader("<a>"+source+"</a>"));
				Stack			s	= new Stack();

				font			= currentFont;
				text			= source;
				items			= new ArrayList();
				size			= new Size(0, 0);

				// w is the current line width, W the widest finished line, h the total height of
				// finished lines, and hh the tallest fragment on the current line.
				int				w = 0, h = 0, W = 0, hh = 0;
				CultureInfo		ci=CultureInfo.InvariantCulture;

				try
				{
					while (xml.Read())
					{
						string	tok;
						bool	nl;
						
						xml.MoveToContent();
						tok=xml.Name.ToLower(ci);

						// Element nodes are consumed here, applying style or colour changes, until
						// a text node (empty name) or an empty br element is reached.
						while (tok.Length != 0 && !(xml.IsEmptyElement && tok == "br"))
						{
							if (!xml.IsEmptyElement)
							{
								switch (tok)
								{
									case "b":
										ApplyStyle(xml, s, ref currentFont, FontStyle.Bold);
										break;
									case "i":
										ApplyStyle(xml, s, ref currentFont, FontStyle.Italic);
										break;
									case "u":
										ApplyStyle(xml, s, ref currentFont, FontStyle.Underline);
										break;
									case "s":
										ApplyStyle(xml, s, ref currentFont, FontStyle.Strikeout);
										break;
									case "font":
										if (xml.IsStartElement())
										{
											string	color	= xml.GetAttribute("color");

											// Brush and font are pushed in that order and popped
											// in reverse at the end tag, so nested font tags
											// restore the outer colour and face.
											s.Push(brush);
											s.Push(currentFont);

											if (color != null)
											{
												try
												{
													brush = new SolidBrush(SerializerBase.StringToColor(color));
												}
												catch (XmlException)
												{
												}
											}

											string	face	= xml.GetAttribute("face");

											if (face != null)
											{
												currentFont = new Font(face, currentFont.SizeInPoints, currentFont.Style);
											}
										}
										else
										{
											currentFont	= (Font) s.Pop();
											brush		= (Brush) s.Pop();
										}
										break;
									default:
										break;
								}
							}

							xml.Read();
							xml.MoveToContent();
							tok=xml.Name.ToLower(ci);
						}

						// A non-empty name here can only be the br element that stopped the loop,
						// so the fragment becomes a line break.
						nl = tok.Length != 0;

						TextFragment	fr	= new TextFragment();
							
						items.Add(fr);

						fr.newLine	= nl;

						if (nl)
						{
							fr.height	= hh;
							W			= Math.Max(w, W);
							w			= 0;
							h		   += hh;
							hh			= 0;
						}
						else
						{
							fr.text		= xml.Value;
							fr.font		= currentFont;
							fr.brush	= brush;

							Size	sz = gx.MeasureString(fr.text, currentFont, 0, true).ToSize();

							fr.width	= sz.Width;
							fr.height	= sz.Height;

							w += fr.width;

							if (sz.Height > hh)
							{
								hh=sz.Height;
							}
						}
					}
				}
				catch (XmlException)
				{
				}

				size.Width	= Math.Max(w, W);
				// The last line has no trailing break, so its height hh is added. For example,
				// "ab<br/>c" with rows 14 high gives 28.
				size.Height	= hh + h;

				xml.Close();
			}

			private static void ApplyStyle(XmlTextReader xml, Stack s, ref Font currentFont, FontStyle style)
			{
				if (xml.IsStartElement())
				{
					s.Push(currentFont);
					// Each start tag adds its style to the enclosing font and saves that font for
					// the matching end tag.
					currentFont = new Font(currentFont, currentFont.Style | style);
				}
				else
				{
					currentFont = (Font) s.Pop();
				}
			}

			/// <summary>
			/// Disposes fragment fonts other than the base font given to the constructor. items
			/// then becomes null, so the layout must not be enumerated afterwards.
			/// </summary>
			public void ReleaseFragments()
			{
				if (items != null)
				{
					foreach (TextFragment fr in items)
					{
						if (fr.font != null && fr.font != font)
						{
							fr.font.Dispose();
						}
					}
					items = null;
				}
			}

			public Size GetSize()
			{
				return size;
			}
			public string GetText()
			{
				return text;
			}
			IEnumerator IEnumerable.GetEnumerator()
			{
				return items.GetEnumerator();
			}
		}
		#endregion
	}
}
