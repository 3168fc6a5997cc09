/*
 * Holds the settable properties of a docked bar and makes the bar the ambient of its own titles.
 * Each setter stores its value through propertyManager.Set with an index, then repaints or lays
 * the frame out again. The ambient members pass fonts, colors, margins, scaling and strings on to
 * the bar's own frame ambient, falling back to fixed defaults when none is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

using DravoTec.WinForms.Adornments.Internal;
using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	public abstract partial class DockableBar
	{
		static DockableBar()
		{
			// The position of each name is the index that the setters pass to propertyManager.Set:
			// BackColor is 1, Border 2, ZOrder 3, Visible 4, Dock 5, AutoSize 6, Width 7, Height
			// 8. Inserting a name would shift every index after it.
			PropertyNames = new string[] { "Titles", "BackColor", "Border", "ZOrder", "Visible", "Dock", "AutoSize", "Width", "Height" };
		}

		protected abstract bool DefaultVisible
		{
			get;
		}

		[NotifyParentProperty(true)]
		public bool Visible
		{
			// Visible reads and writes isCompact; the early return makes RaiseVisibleChanged fire
			// only when the value actually changes.
			get { return this.isCompact; }
			set
			{
				if (value == this.isCompact)
					return;
				this.isCompact = this.propertyManager.Set(value, 4);
				this.RaiseVisibleChanged();
			}
		}

		[NotifyParentProperty(true)]
		public DockArea Dock
		{
			get { return this.dockArea; }
			set
			{
				// An unchanged Dock returns before the features flag is set and the frame is laid
				// out.
				if (value == this.dockArea)
					return;
				this.dockArea = this.propertyManager.Set(value, 5);
				this.features |= ScaleOptions.Option1;
				this.RecalcFrameLayout(true);
			}
		}

		[NotifyParentProperty(true)]
		public DockBorder Border
		{
			get { return this.dockBorder; }
			set
			{
				// Border has no equality check, so even the same value updates the bar state and
				// lays the frame out again.
				this.dockBorder = this.propertyManager.Set(value, 2);
				this.UpdateBarState();
				this.RecalcFrameLayout(true);
			}
		}

		[NotifyParentProperty(true)]
		public Color BackColor
		{
			// The color is resolved by propertyManager from the frame ambient, the stored value,
			// index 1 and backColorElement.
			get { return this.propertyManager.GetColor(this.frameAmbient, this.backColorValue, 1, this.backColorElement); }
			set
			{
				this.backColorValue = this.propertyManager.Set(value, 1);
				this.RepaintDisplay();
			}
		}

		[NotifyParentProperty(true)]
		public int ZOrder
		{
			get { return this.zOrderValue; }
			set
			{
				this.zOrderValue = this.propertyManager.Set(value, 3);
				this.RecalcFrameLayout(false);
			}
		}

		// the thickness of a bar docked left or right; setting it turns off the automatic size
		[DefaultValue(0)]
		public int Width
		{
			get { return this.dragOffset; }
			set
			{
				// Width lives in dragOffset; AutoSize is also written as false through index 6, so
				// the size event and relayout see a fixed size.
				this.dragOffset = this.propertyManager.Set(value, 7);
				this.autoSize = this.propertyManager.Set(false, 6);
				this.OnBarEvent(BarEvent.SizeChanged, 1);
				this.RecalcFrameLayout(false);
			}
		}

		// the thickness of a bar docked top or bottom; setting it turns off the automatic size
		[DefaultValue(0)]
		public int Height
		{
			get { return this.fixedHeight; }
			set
			{
				this.fixedHeight = this.propertyManager.Set(value, 8);
				this.autoSize = this.propertyManager.Set(false, 6);
				this.OnBarEvent(BarEvent.SizeChanged, 1);
				this.RecalcFrameLayout(false);
			}
		}

		protected internal bool IsVertical
		{
			get { return AdornmentUtils.IsVertical(this.dockArea); }
		}

		protected internal bool IsHorizontal
		{
			get { return AdornmentUtils.IsHorizontal(this.dockArea); }
		}

		protected virtual void OnVisibleChanged(EventArgs e)
		{
		}

		// the size the content of a compact bar needs inside r, and how it wants to be placed
		protected virtual Size GetCompactDisplaySizeAndLayout(IGraphicsEx gx, Rectangle r, out ContentLayout layout)
		{
			// Spread makes ArrangeCompact leave the rectangle untouched.
			layout = ContentLayout.Spread;
			return r.Size;
		}

		// shrinks r along the bar to the size of its content, placed near, centered or far
		private void ArrangeCompact(IGraphicsEx gx, DockArea dock, ref Rectangle r)
		{
			ContentLayout layout;
			Size size = GetCompactDisplaySizeAndLayout(gx, r, out layout);

			if (layout == ContentLayout.Spread)
				return;

			// Horizontal docks shrink the width and vertical docks the height. Example: r.Width
			// 200, content 120, Center: offset (200-120)/2 = 40, so r.X grows by 40 and r.Width
			// becomes 120.
			if (AdornmentUtils.IsHorizontal(dock))
			{
				// Content wider than r is clamped to r, so the space handed to Offset is never
				// negative.
				int width = Math.Min(size.Width, r.Width);
				r.X += Offset(layout, r.Width - width);
				r.Width = width;
			}
			else
			{
				int height = Math.Min(size.Height, r.Height);
				r.Y += Offset(layout, r.Height - height);
				r.Height = height;
			}
		}

		private static int Offset(ContentLayout layout, int space)
		{
			switch (layout)
			{
				case ContentLayout.Center:
					// Integer division rounds an odd space down: space 5 gives 2.
					return space / 2;
				case ContentLayout.Far:
					return space;
				default:
					return 0;
			}
		}

		// called by the ChildBar when the resize drag ends
		internal void ReleaseChildBar()
		{
			// The drag is ended before the reference is dropped.
			this.EndDrag();
			this.childBar = null;
		}

		bool IDockableBar.PaintTest(LayoutFlag layoutTest)
		{
			// An interactive layout test paints every bar; otherwise only bars without the
			// InteractiveOnly flag are painted.
			if ((layoutTest & LayoutFlag.Interactive) != 0)
				return true;
			return (this.barFlags & BarFlags.InteractiveOnly) == 0;
		}

		void IRequiresFrameAmbient.SetAmbient(IFrameAmbient ambient)
		{
			this.frameAmbient = ambient;
			// Titles get this bar as their frame ambient, so their lookups pass through the
			// members below.
			AmbientUtils.SetFrameAmbient(this.titles, this);
		}

		#region IFrameAmbient: the bar is the frame ambient of its titles
		object IFrameAmbient.Control
		{
			// With no frame ambient the control is null, IsSerializing is false and margins stay
			// as passed.
			get { return this.frameAmbient == null ? null : this.frameAmbient.Control; }
		}

		bool IFrameAmbient.IsSerializing
		{
			get { return this.frameAmbient != null && this.frameAmbient.IsSerializing; }
		}

		void IFrameAmbient.GetMargins(IGraphicsEx g, ref Size near, ref Size far)
		{
			if (this.frameAmbient != null)
				this.frameAmbient.GetMargins(g, ref near, ref far);
		}
		#endregion

		#region IDisplayAmbient
		Font IDisplayAmbient.AmbientFont
		{
			// Fallbacks with no frame ambient: Control.DefaultFont and Color.Empty.
			get { return this.frameAmbient == null ? Control.DefaultFont : this.frameAmbient.AmbientFont; }
		}

		Color IDisplayAmbient.GetElementColor(ElementColor color)
		{
			return this.frameAmbient == null ? Color.Empty : this.frameAmbient.GetElementColor(color);
		}

		void IDisplayAmbient.Repaint()
		{
			this.RepaintDisplay();
		}

		void IDisplayAmbient.Repaint(Rectangle rectangle)
		{
			this.Repaint(rectangle);
		}

		void IDisplayAmbient.RecalcLayout()
		{
			// Features gains Option2, then the frame is laid out again as it is for a Dock change.
			this.features |= ScaleOptions.Option2;
			this.RecalcFrameLayout(true);
		}

		int IDisplayAmbient.LogicalToPhysical(int value)
		{
			// With no frame ambient, values pass through unscaled.
			return this.frameAmbient == null ? value : this.frameAmbient.LogicalToPhysical(value);
		}
		#endregion

		#region IStringAmbient
		CultureInfo IStringAmbient.Culture
		{
			get
			{
				IStringAmbient strings = this.frameAmbient as IStringAmbient;
				// When the frame ambient is not an IStringAmbient, the current culture is used and
				// a table lookup returns the id itself.
				return strings == null ? CultureInfo.CurrentCulture : strings.Culture;
			}
		}

		string IStringAmbient.GetStringFromTable(string id)
		{
			IStringAmbient strings = this.frameAmbient as IStringAmbient;
			return strings == null ? id : strings.GetStringFromTable(id);
		}
		#endregion
	}
}
