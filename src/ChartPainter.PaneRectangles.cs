/*
 * Builds the pens and fonts used to draw series markers and lines from their attribute settings,
 * and disposes them as cache entries. Also provides a sequence that yields one plot rectangle per
 * pane with a nonzero proportion, or the whole plot area when there are no panes. The sequence
 * advances with an explicit state field. It releases its pane enumerator when it finishes, is
 * disposed while paused, or fails part way.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Internal=DravoTec.WinForms.Internal;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;

namespace DravoTec.WinForms
{
	sealed partial class ChartPainter : Internal.PaintMarkBase
	{
		#region MarkerResources
		sealed partial class MarkerResources : IDisposable
		{
			/// <summary>
			/// 3D series never get a line pen. When neither a line pen nor borders are wanted, a
			/// transparent pen is returned, so callers still get a usable pen.
			/// </summary>
			static Pen CreateLinePen(Internal.AttributesBase attributes)
			{
				bool needPen;
				if(attributes.IsFlag(AttributesFlags.Show3D))
					needPen=false;
				else
					needPen=(attributes.typeProp&GalleryProp.NeedPen)!=0;
				bool showBorders=!attributes.IsFlag(AttributesFlags.NoBorders);
				Pen pen=null;
				if(!needPen&&!showBorders)
				{
					pen=new Pen(Color.Transparent);
					return pen;
				}
				// Gallery types that need a pen take the line settings, and all others take the
				// border settings.
				LineInfo lineInfo=needPen?attributes.line:attributes.border;
				lineInfo.color=GetBorderColor(attributes,needPen&&!attributes.IsFlag(AttributesFlags.UseBorderForLines));
				pen=lineInfo.CreatePen();
				// Connected types get round joins between segments. Other types align the pen
				// stroke to the right of the drawn path.
				if((attributes.typeProp&GalleryProp.Connected)!=0)
					pen.LineJoin=LineJoin.Round;
				else
					pen.Alignment=PenAlignment.Right;
				return pen;
			}
			
			/// <summary>
			/// Hollow markers with an empty border color fall back to the main color. For the
			/// raised effect the outline is the stock white pen. Otherwise the outline is the
			/// marker pen itself, so no extra pen is created.
			/// </summary>
			Pen CreateMarkerPen(Internal.AttributesBase attributes,ref Pen outlinePen)
			{
				bool noBorderColor;
				if(attributes.markerStyle==MarkerStyle.Hollow)
					noBorderColor=attributes.border.color.IsEmpty;
				else
					noBorderColor=false;
				Color color=GetBorderColor(attributes,attributes.IsFlag(AttributesFlags.NoBorders)||noBorderColor);
				Pen pen=new Pen(color,(float)attributes.markerWidth);
				if(attributes.borderEffect==BorderEffect.Raised)
					outlinePen=Pens.White;
				else
					outlinePen=pen;
				return pen;
			}
			
			/// <summary>
			/// The main color is used when requested. With no border effect, the explicit border
			/// color is used. Otherwise the color is derived from the effect and the main color.
			/// </summary>
			static Color GetBorderColor(Internal.AttributesBase attributes,bool useMainColor)
			{
				if(useMainColor)
					return attributes.color;
				if(attributes.borderEffect==BorderEffect.None)
					return attributes.border.color;
				return ChartPainter.GetBorderColor(attributes.borderEffect,attributes.color);
			}
			
			/// <summary>
			/// A cache entry matches only when the font name, font style and marker size all agree.
			/// </summary>
			bool MatchesFontEntry(Internal.AttributesBase attributes,int index)
			{
				if(attributes.markerFont.Name!=entries[index].fontName)
					return false;
				if(attributes.markerFont.Style!=entries[index].fontStyle)
					return false;
				if(attributes.markerSize!=entries[index].markerSize)
					return false;
				return true;
			}
			
			/// <summary>
			/// Only negative marker shapes are drawn as font glyphs. The size grows with the
			/// marker, so a markerSize of 4 gives a 9-point font.
			/// </summary>
			Font CreateMarkerFont(Internal.AttributesBase attributes)
			{
				if(attributes.markerFont==null)
					return null;
				if((int)attributes.markerShape>=0)
					return null;
				string fontName=attributes.markerFont.Name;
				FontStyle fontStyle=attributes.markerFont.Style;
				int fontSize=attributes.markerSize*2+1;
				return new Font(fontName,(float)fontSize,fontStyle);
			}
			
			/// <summary>
			/// Each resource is null-checked because an entry may hold only some of them.
			/// </summary>
			void DisposeEntry(int index)
			{
				if(entries[index].fillBrush!=null)
					entries[index].fillBrush.Dispose();
				if(entries[index].borderPen!=null)
					entries[index].borderPen.Dispose();
				if(entries[index].linePen!=null)
					entries[index].linePen.Dispose();
				if(entries[index].font!=null)
					entries[index].font.Dispose();
			}
			
			#region IDisposable Members
			public void Dispose()
			{
				for(int i=0;i<entries.Length;i++)
					DisposeEntry(i);
			}
			#endregion
		}
		#endregion
		#region PaneRectangleSequence
		sealed partial class PaneRectangleSequence : IEnumerable<Rectangle>, IEnumerable, IEnumerator<Rectangle>, IEnumerator, IDisposable
		{
			/// <summary>
			/// State -2 marks a sequence that has not yet been enumerated. The creating thread is
			/// recorded for reuse in GetEnumerator.
			/// </summary>
			[DebuggerHidden]
			public PaneRectangleSequence(int state)
			{
				m_state=state;
				m_threadId=Thread.CurrentThread.ManagedThreadId;
			}
			
			#region IEnumerable<Rectangle> Members
			[DebuggerHidden]
			IEnumerator<Rectangle> IEnumerable<Rectangle>.GetEnumerator()
			{
				PaneRectangleSequence sequence;
				// The first enumeration on the creating thread reuses this object. Later calls, or
				// calls from other threads, get a fresh object, so each enumeration keeps its own
				// state.
				if(Thread.CurrentThread.ManagedThreadId==m_threadId&&m_state==-2)
				{
					m_state=0;
					sequence=this;
				}
				else
					sequence=new PaneRectangleSequence(0);
				sequence.m_panes=m_panesParam;
				sequence.m_scaleInfo=m_scaleInfoParam;
				return sequence;
			}
			
			[DebuggerHidden]
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable<Rectangle>)this).GetEnumerator();
			}
			#endregion
			
			#region IEnumerator Members
			/// <summary>
			/// States: 0 is the start, 1 means the plot area was yielded, 2 means panes are being
			/// walked, 3 means paused after a pane, and -1 means finished.
			/// </summary>
			bool IEnumerator.MoveNext()
			{
				bool completed=false;
				try
				{
					switch(m_state)
					{
					case 0:
						m_state=-1;
						// Without panes, the plot-area bounds are yielded exactly once.
						if(m_panes==null)
						{
							m_current=m_scaleInfo.m_plotAreaBounds;
							m_state=1;
							completed=true;
							return true;
						}
						m_paneEnumerator=m_panes.GetEnumerator();
						m_state=2;
						break;
					case 1:
						m_state=-1;
						completed=true;
						return false;
					case 3:
						m_state=2;
						break;
					default:
						completed=true;
						return false;
					}
					while(m_paneEnumerator.MoveNext())
					{
						m_pane=m_paneEnumerator.Current;
						// Panes with zero proportion take no space and are skipped.
						if(m_pane.Proportion!=0d)
						{
							m_current=m_pane.GetPlotBounds(m_scaleInfo);
							m_state=3;
							completed=true;
							return true;
						}
					}
					ReleaseEnumerator();
					completed=true;
					return false;
				}
				finally
				{
					// When an exception escapes, disposing releases the pane enumerator.
					if(!completed)
						((IDisposable)this).Dispose();
				}
			}
			
			Rectangle IEnumerator<Rectangle>.Current
			{
				[DebuggerHidden]
				get
				{
					return m_current;
				}
			}
			
			object IEnumerator.Current
			{
				[DebuggerHidden]
				get
				{
					return m_current;
				}
			}
			
			[DebuggerHidden]
			void IEnumerator.Reset()
			{
				// To restart, call GetEnumerator again.
				throw new NotSupportedException();
			}
			#endregion
			
			#region IDisposable Members
			void IDisposable.Dispose()
			{
				// Only states 2 and 3 hold a live pane enumerator.
				switch(m_state)
				{
				case 2:
				case 3:
					try
					{
					}
					finally
					{
						ReleaseEnumerator();
					}
					break;
				}
			}
			#endregion
			
			void ReleaseEnumerator()
			{
				// Setting -1 first makes any later MoveNext return false.
				m_state=-1;
				if(m_paneEnumerator!=null)
					m_paneEnumerator.Dispose();
			}
		}
		#endregion
	}
}
