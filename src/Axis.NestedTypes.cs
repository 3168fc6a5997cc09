/*
 * Nested types that let an Axis act as a legend source and carry its label and paint settings.
 * When its enumeration starts, LegendItemEnumerator builds a LabelProvider from the owner's
 * ScaleInfo and label collections. It then picks two AxisLabelLevel delegates and yields one
 * AxisLegendItem per point index, either ascending or descending. Each item keeps its index and
 * the two delegates, so its key and legend text are produced only when read. Legend menus and
 * marker attributes for an item are taken from the chart's per-point settings for that index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Threading;
using System;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Internal;
using DravoTec.WinForms.Internal.Highlight;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms{
	/// <summary>Axis class contains information on X or Y axis for the chart.</summary>
	/// <remarks><seealso cref="Chart.AxisX"/> and <seealso cref="Chart.AxisY"/> return references to Axis objects in charts.</remarks>
	public abstract partial class Axis: AxisSectionBase, IRequiresIndex, IDisposable, SysaVo.WinForms.Internal.IPersistable, ILegendItemCollection, ILegendBoxItemCollection, IVisualHitTestElement, IScrollBarContainer, IHighlightObject, IAxisDataContext, IUIObjPaint, ITrackableHitTestElement, IHitTestElement, IHotSpot, ICommandContext, IPropertyManagerContainer{
		#region Types
		/// <summary>Delegate to <see cref="Axis.SetLabelLayout"/> method.</summary>
		public delegate void SetLabelLayoutDelegate();
		/// <summary>
		/// Maps a point index to display text; the LabelProvider methods and the owner's
		/// FormatLegendMask and FormatLabelNumber all match this shape.
		/// </summary>
		internal delegate string AxisLabelLevel(int index);
		/// <summary>
		/// Named integer constants 0 through 31.
		/// </summary>
		private static class IndexSlots {
			public const int Slot0 = 0;
			public const int Slot1 = 1;
			public const int Slot2 = 2;
			public const int Slot3 = 3;
			public const int Slot4 = 4;
			public const int Slot5 = 5;
			public const int Slot6 = 6;
			public const int Slot7 = 7;
			public const int Slot8 = 8;
			public const int Slot9 = 9;
			public const int Slot10 = 10;
			public const int Slot11 = 11;
			public const int Slot12 = 12;
			public const int Slot13 = 13;
			public const int Slot14 = 14;
			public const int Slot15 = 15;
			public const int Slot16 = 16;
			public const int Slot17 = 17;
			public const int Slot18 = 18;
			public const int Slot19 = 19;
			public const int Slot20 = 20;
			public const int Slot21 = 21;
			public const int Slot22 = 22;
			public const int Slot23 = 23;
			public const int Slot24 = 24;
			public const int Slot25 = 25;
			public const int Slot26 = 26;
			public const int Slot27 = 27;
			public const int Slot28 = 28;
			public const int Slot29 = 29;
			public const int Slot30 = 30;
			public const int Slot31 = 31;
		}
		#endregion
		#region Legends
		internal sealed partial class AxisLegendItem: ILegendItem, ICommandContext {
			/// <summary>
			/// Axis legend entries never use a continuous marker.
			/// </summary>
			bool ILegendItem.ContinousMarker {
				get {return false;}
			}
			string ILegendItem.KeyText {
				get {return endLevel(itemIndex);}
			}
			string ILegendItem.LegendText {
				get {return legendTextGetter(itemIndex);}
			}
			int ILegendItem.Index {get {return itemIndex;}}
			ILegendItemCollection ILegendItem.Collection {
				get {return collection;}
			}
			/// <summary>
			/// Works on a clone of the global attributes, then layers this point's attributes over
			/// it. The marker is forced to a rectangle when the gallery has no marker, or when 3D
			/// is on for any gallery except Scatter, so 3D scatter keeps its own shape.
			/// </summary>
			AttributesBase ILegendItem.GetAttributes(PaintMarkBase paint) {
				AttributesBase attriButesCopy = paint.m_attributesGlobal.Clone();
				attriButesCopy = paint.GetPointAttributes(attriButesCopy, itemIndex);
				if ((attriButesCopy.typeProp & GalleryProp.Marker) == 0) {
					attriButesCopy.markerShape = MarkerShape.Rect;
				} else if (paint.IsFlag(AttributesFlags.Show3D) && (attriButesCopy.gallery != Gallery.Scatter)) {
					attriButesCopy.markerShape = MarkerShape.Rect;
				}
				return attriButesCopy;
			}
			bool ILegendItem.ShouldDrawLine(AttributesBase attr) {
				// A line is drawn only for galleries that need a pen, and never in 3D.
				if ((attr.typeProp & GalleryProp.NeedPen) == 0) {
					return false;
				}
				return !attr.IsFlag(AttributesFlags.Show3D);
			}
			#region Legend menu
			/// <summary>
			/// Menus come from a fresh PointAttributesUIObject for this point. The casts require
			/// the collection to be an Axis whose Ambient is a Chart, otherwise an
			/// InvalidCastException is thrown.
			/// </summary>
			int ICommandContext.GetCommandMenu(out string mi) {
				PointAttributesUIObject uiobj = new PointAttributesUIObject((Chart)((Axis)collection).Ambient, -1, itemIndex, true, false);
				return ((ICommandContext)uiobj).GetCommandMenu(out mi);
			}
			/// <summary>
			/// Builds its own UI object per call, the same way as GetCommandMenu, so no state is
			/// shared between menu creation and command handling.
			/// </summary>
			void ICommandContext.OnCommandEvent(object o, CommandsEventArgs e, ref bool d) {
				PointAttributesUIObject uiobj = new PointAttributesUIObject((Chart)((Axis)collection).Ambient, -1, itemIndex, true, false);
				((ICommandContext)uiobj).OnCommandEvent(o, e, ref d);
			}
			#endregion
		}
		#endregion
		#region Types
		/// <summary>
		/// Plain mutable holder of per-paint values; it has no behavior of its own.
		/// </summary>
		private class AxisPaintState {
			public int minIndex;
			public int maxIndex;
			public int stepIndex;
			public int keyIndex;
			public int labelIndex;
			public bool isVisible;
			public int barGap;
			public int tickCount;
			public int tickStart;
			public bool isReversed;
			public bool isInside;
			public bool isCentered;
			public bool isRotated;
			public bool isStacked;
			public bool isLogarithmic;
			public int fontSize;
			public bool isWrapped;
			public DravoTec.WinForms.Internal.ILabelCollection labels;
			public int lineStart;
			public int lineEnd;
			public double lowValue;
			public double highValue;
			public Size labelSize;
			public int offsetX;
			public int offsetY;
			public double scaleFactor;
			public IGraphicsEx graphics;
			public bool isHighlighted;
			public bool isSelected;
			public bool isHovered;
			public HighlightState highlightState;
			public AxisSection axisSection;
			public AxisPartFlags parentSection;
			public StringAlignment horizontalAlign;
			public StringAlignment verticalAlign;
			public int rowIndex;
			public bool isDirty;
		}
		#endregion
		#region Types
		/// <summary>
		/// Hand-written iterator that serves as both sequence and cursor. State 0 means ready to
		/// set up, 1 means an item has been yielded, and -1 means running or finished. Instances
		/// created with state -2 act as the unstarted sequence.
		/// </summary>
		private sealed class LegendItemEnumerator: IEnumerable<ILegendItem>, IEnumerator<ILegendItem> {
			private ILegendItem current;
			private int state;
			private int threadId;
			public Axis owner;
			public bool clampToPage;
			public bool clampToPageSource;
			public bool useFullRange;
			public bool useFullRangeSource;
			public int firstIndex;
			public int lastIndex;
			public int step;
			public Axis.AxisLabelLevel primaryGetter;
			public Axis.AxisLabelLevel secondaryGetter;
			public int currentIndex;
			public Axis.LabelProvider context;
			[DebuggerHidden]
			IEnumerator<ILegendItem> IEnumerable<ILegendItem>.GetEnumerator() {
				Axis.LegendItemEnumerator enumerator;
				// The sequence object reuses itself only for the first enumeration on its creating
				// thread. Later or cross-thread calls get a new instance, so concurrent loops
				// never share a cursor.
				if ((Thread.CurrentThread.ManagedThreadId == this.threadId) && (this.state == -2)) {
					this.state = 0;
					enumerator = this;
				} else {
					enumerator = new Axis.LegendItemEnumerator(0);
					enumerator.owner = this.owner;
				}
				// Working flags are reset from the configured source values, so every enumeration
				// starts from the same settings.
				enumerator.clampToPage = this.clampToPageSource;
				enumerator.useFullRange = this.useFullRangeSource;
				return enumerator;
			}
			[DebuggerHidden]
			IEnumerator System.Collections.IEnumerable.GetEnumerator() {
				return ((IEnumerable<ILegendItem>)this).GetEnumerator();
			}
			bool IEnumerator.MoveNext() {
				switch (this.state) {
					case 0:
						this.state = -1;
						this.context = new Axis.LabelProvider();
						this.context.owner = this.owner;
						this.context.scaleInfo = this.owner.Ambient.ScaleInfo;
						// With useFullRange false, every point is listed: 0 to m_pointCount-1.
						// With useFullRange true, only the visible page is listed: scroll position
						// 10 and 5 points per page give 10..14.
						if (!this.useFullRange) {
							this.firstIndex = 0;
							this.lastIndex = this.context.scaleInfo.m_pointCount - 1;
						} else {
							this.firstIndex = this.context.scaleInfo.m_scrollPosition;
							this.lastIndex = this.firstIndex + this.context.scaleInfo.m_pointsPerPage - 1;
						}
						this.step = 1;
						// Reversal swaps the bounds and steps by -1, so 10..14 becomes 14 down to
						// 10.
						if (this.clampToPage) {
							AlphaColors.Swap(ref this.firstIndex, ref this.lastIndex);
							this.step = -1;
						}
						this.context.primaryLabels = this.owner.labels;
						this.context.secondaryLabels = this.owner.keyLabels;
						this.context.valueFormat = this.owner.GetValueFormat();
						// The primary text source is chosen in this priority: the axis labels,
						// then the formatted X value for shared data, then the key labels, then
						// the legend mask.
						if (this.owner.HasLabels) {
							this.primaryGetter = new Axis.AxisLabelLevel(this.context.GetPrimaryLabel);
						} else if (Axis.IsSharedData(this.context.scaleInfo)) {
							this.primaryGetter = new Axis.AxisLabelLevel(this.context.FormatValue);
						} else if (this.owner.HasKeyLabels) {
							this.primaryGetter = new Axis.AxisLabelLevel(this.context.GetSecondaryLabel);
						} else {
							this.primaryGetter = new Axis.AxisLabelLevel(this.owner.FormatLegendMask);
						}
						this.secondaryGetter = this.owner.HasKeyLabels ? new Axis.AxisLabelLevel(this.context.GetAltLabel) : new Axis.AxisLabelLevel(this.owner.FormatLabelNumber);
						this.currentIndex = this.firstIndex;
						break;
					case 1:
						this.state = -1;
						this.currentIndex += this.step;
						break;
					default:
						return false;
				}
				// Multiplying by step lets one test end both directions. With step -1, current 9
				// and last 10, -9 > -10 stops the loop. Zero points give 0..-1, which yields
				// nothing.
				if (this.step * this.currentIndex > this.step * this.lastIndex) {
					return false;
				}
				// Each item is a new object holding only the index and the getters, so its text
				// reflects the label collections captured at setup.
				this.current = new Axis.AxisLegendItem(this.currentIndex, this.primaryGetter, this.secondaryGetter, this.owner);
				this.state = 1;
				return true;
			}
			[DebuggerHidden]
			void IEnumerator.Reset() {
				throw new NotSupportedException();
			}
			void IDisposable.Dispose() {}
			ILegendItem IEnumerator<ILegendItem>.Current {
				[DebuggerHidden]
				get {
					return this.current;
				}
			}
			object IEnumerator.Current {
				[DebuggerHidden]
				get {
					return this.current;
				}
			}
			[DebuggerHidden]
			public LegendItemEnumerator(int initialState) {
				this.state = initialState;
				this.threadId = Thread.CurrentThread.ManagedThreadId;
			}
		}
		#endregion
		#region Types
		/// <summary>
		/// Holds label sources captured at enumeration start. Its methods are bound into
		/// AxisLabelLevel delegates.
		/// </summary>
		private sealed class LabelProvider {
			public ScaleInfoBase scaleInfo;
			public DravoTec.WinForms.Internal.ILabelCollection primaryLabels;
			public DravoTec.WinForms.Internal.ILabelCollection secondaryLabels;
			public ValueFormat valueFormat;
			public Axis owner;
			public string GetPrimaryLabel(int index) {
				return this.primaryLabels[index];
			}
			public string FormatValue(int index) {
				// Reads the point's X value from scaleInfo.m_data and formats it with the captured
				// ValueFormat.
				return valueFormat.FormatNumber(scaleInfo.m_data.X[index]);
			}
			public string GetSecondaryLabel(int index) {
				return this.secondaryLabels[index];
			}
			/// <summary>
			/// Returns the same secondaryLabels entry as GetSecondaryLabel.
			/// </summary>
			public string GetAltLabel(int index) {
				return this.secondaryLabels[index];
			}
		}
		#endregion
	}
}
