/*
 * A chart title keeps each setting in a field and in the PropertyManager slot whose index constant
 * matches propertyNames. Setters that change the title's size call UpdateMargin, and setters that
 * change only its look call Repaint, on the chart ambient or else the frame ambient. Layout comes
 * first: AdjustMargins adds the title's thickness to a margin. Paint then cuts the same thickness
 * from the zone for its dock side, or paints in the bounds it is given, and records the area in
 * bounds for hit testing and Edit. A default font larger than the ambient font is cached until the
 * ambient, the extra size, a Load or Dispose releases it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using DravoTec.WinForms.Internal;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms
{
	// a text drawn on one side of the chart, an axis, a pane or an axis section
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DefaultProperty("Text")]
	public class Title : IPropertyManagerContainer, IPersistable, IRequiresAmbient, IRequiresFrameAmbient, IHitTestElement, ICommandContext, IDisposable
	{
		/// <summary>
		/// These index propertyManager slots and must stay in the order of propertyNames.
		/// </summary>
		const int TextIndex = 0;
		const int FontIndex = 1;
		const int TextColorIndex = 2;
		const int BackColorIndex = 3;
		const int AlignmentIndex = 4;
		const int LineAlignmentIndex = 5;
		const int SeparationIndex = 6;
		const int DockIndex = 7;
		const int RichTextIndex = 8;

		const int titleCommandMenu = 29475;

		private static readonly string[] propertyNames = new string[] { "Text", "Font", "TextColor", "BackColor", "Alignment", "LineAlignment", "Separation", "Dock", "RichText" };

		private PropertyManager propertyManager = new PropertyManager(propertyNames, new int[0]);

		private IAmbient ambient;
		private IFrameAmbient frameAmbient;
		private object owner;

		private string text;
		private Font font;
		/// <summary>
		/// Built only when AdditionalFontSize is not zero, and owned and disposed by this title;
		/// with no extra size the ambient's own font is returned and never cached.
		/// </summary>
		private Font defaultFont;
		private Color textColor;
		private Color backColor;
		private StringAlignment alignment;
		private StringAlignment lineAlignment;
		/// <summary>
		/// Reset methods go back to these defaults, and the constructor starts from them.
		/// </summary>
		private StringAlignment alignmentDefault;
		private StringAlignment lineAlignmentDefault;
		private int separation;
		private int defaultSeparation;
		private float additionalFontSize;
		private DockArea dock;
		private bool richText;
		private TitleOptions flags;
		/// <summary>
		/// The last area painted or hit-tested, including the separation; Edit places its text box
		/// here.
		/// </summary>
		private Rectangle bounds;

		/// <summary>
		/// Fields get their starting values directly and not through propertyManager.Set, so
		/// nothing counts as set.
		/// </summary>
		public Title()
		{
			this.text = string.Empty;
			this.textColor = Color.Empty;
			this.backColor = Color.Empty;
			this.alignmentDefault = StringAlignment.Center;
			this.lineAlignmentDefault = StringAlignment.Center;
			this.alignment = this.alignmentDefault;
			this.lineAlignment = this.lineAlignmentDefault;
			this.defaultSeparation = 2;
			this.separation = this.defaultSeparation;
			// DefaultDock is virtual, so a derived title chooses its starting side here.
			this.dock = this.DefaultDock;
		}

		#region properties
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return this.text; }
			set
			{
				// Null is stored as empty, so other code only needs IsNullOrEmpty. A text change
				// alters the title's size, so the margins are laid out again.
				this.text = this.propertyManager.Set(value ?? string.Empty, TextIndex);
				this.UpdateMargin();
			}
		}

		[NotifyParentProperty(true)]
		public Font Font
		{
			get
			{
				// With no font set, the font comes from the ambient, possibly enlarged by
				// AdditionalFontSize.
				if (this.font != null)
					return this.font;
				return this.GetDefaultFont();
			}
			set
			{
				this.font = this.propertyManager.Set(value, FontIndex);
				this.UpdateMargin();
			}
		}

		[NotifyParentProperty(true)]
		public Color TextColor
		{
			get
			{
				// An empty color means the ambient's TitlesFore color, or WindowText when there is
				// no ambient.
				if (!this.textColor.IsEmpty)
					return this.textColor;
				IDisplayAmbient display = this.DisplayAmbient;
				return display != null ? display.GetElementColor(ElementColor.TitlesFore) : SystemColors.WindowText;
			}
			set
			{
				this.textColor = this.propertyManager.Set(value, TextColorIndex);
				// A color does not change the size, so invalidating is enough.
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public Color BackColor
		{
			get { return this.backColor; }
			set
			{
				this.backColor = this.propertyManager.Set(value, BackColorIndex);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public StringAlignment Alignment
		{
			get { return this.alignment; }
			set
			{
				this.alignment = this.propertyManager.Set(value, AlignmentIndex);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		[NotifyParentProperty(true)]
		public StringAlignment LineAlignment
		{
			get { return this.lineAlignment; }
			set
			{
				this.lineAlignment = this.propertyManager.Set(value, LineAlignmentIndex);
				this.Repaint(RepaintFlags.Invalidate);
			}
		}

		// the space in pixels between the title and what it is docked against
		[NotifyParentProperty(true)]
		public int Separation
		{
			get { return this.separation; }
			set
			{
				this.separation = this.propertyManager.Set(value, SeparationIndex);
				this.UpdateMargin();
			}
		}

		[NotifyParentProperty(true)]
		[DefaultValue(false)]
		public bool RichText
		{
			get { return this.richText; }
			set
			{
				this.richText = this.propertyManager.Set(value, RichTextIndex);
				this.UpdateMargin();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DockArea Dock
		{
			get { return this.dock; }
			set
			{
				// Setting the current side returns before Set, so it does not mark Dock as set.
				if (value == this.dock)
					return;
				this.dock = this.propertyManager.Set(value, DockIndex);
				// The thickness moves to another side's margin, so margins are requested as well
				// as a repaint.
				this.Repaint(RepaintFlags.Margins | RepaintFlags.Invalidate);
			}
		}

		protected virtual DockArea DefaultDock
		{
			get { return DockArea.Top; }
		}

		internal TitleOptions Flags
		{
			get { return this.flags; }
			set { this.flags = value; }
		}

		internal object Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		// the font grows by this many points over the ambient font when no font is set
		internal float AdditionalFontSize
		{
			get { return this.additionalFontSize; }
			set
			{
				if (value == this.additionalFontSize)
					return;
				this.additionalFontSize = value;
				// Dropping the cached font makes the next Font read build it with the new extra
				// size.
				this.ReleaseDefaultFont();
			}
		}

		internal StringAlignment AlignmentDefault
		{
			get { return this.alignmentDefault; }
			set { this.alignmentDefault = value; }
		}

		internal StringAlignment LineAlignmentDefault
		{
			get { return this.lineAlignmentDefault; }
			set { this.lineAlignmentDefault = value; }
		}

		internal int DefaultSeparation
		{
			get { return this.defaultSeparation; }
			set { this.defaultSeparation = value; }
		}

		private IDisplayAmbient DisplayAmbient
		{
			// The chart ambient is preferred, and the frame ambient serves when there is none.
			get { return this.ambient != null ? (IDisplayAmbient)this.ambient : this.frameAmbient; }
		}
		#endregion

		#region reset / should serialize
		internal bool ShouldSerializeText()
		{
			return this.propertyManager.IsSet(TextIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetText()
		{
			// Reset is given the value to return to, and here the field takes that value.
			this.text = this.propertyManager.Reset(TextIndex, string.Empty);
			this.UpdateMargin();
		}

		internal bool ShouldSerializeFont()
		{
			return this.propertyManager.IsSet(FontIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetFont()
		{
			this.font = this.propertyManager.Reset<Font>(FontIndex, null);
			this.UpdateMargin();
		}

		internal bool ShouldSerializeTextColor()
		{
			return this.propertyManager.IsSet(TextColorIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetTextColor()
		{
			this.textColor = this.propertyManager.Reset(TextColorIndex, Color.Empty);
			this.Repaint(RepaintFlags.Invalidate);
		}

		internal bool ShouldSerializeBackColor()
		{
			return this.propertyManager.IsSet(BackColorIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetBackColor()
		{
			this.backColor = this.propertyManager.Reset(BackColorIndex, Color.Empty);
			this.Repaint(RepaintFlags.Invalidate);
		}

		internal bool ShouldSerializeAlignment()
		{
			return this.propertyManager.IsSet(AlignmentIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetAlignment()
		{
			// The reset goes to alignmentDefault, which an owner can change, not to a fixed
			// Center.
			this.alignment = this.propertyManager.Reset(AlignmentIndex, this.alignmentDefault);
			this.Repaint(RepaintFlags.Invalidate);
		}

		internal bool ShouldSerializeLineAlignment()
		{
			return this.propertyManager.IsSet(LineAlignmentIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetLineAlignment()
		{
			this.lineAlignment = this.propertyManager.Reset(LineAlignmentIndex, this.lineAlignmentDefault);
			this.Repaint(RepaintFlags.Invalidate);
		}

		internal bool ShouldSerializeSeparation()
		{
			return this.propertyManager.IsSet(SeparationIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetSeparation()
		{
			// Likewise, the reset goes to defaultSeparation, which an owner can change.
			this.separation = this.propertyManager.Reset(SeparationIndex, this.defaultSeparation);
			this.UpdateMargin();
		}

		internal bool ShouldSerializeRichText()
		{
			return this.propertyManager.IsSet(RichTextIndex);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetRichText()
		{
			this.richText = this.propertyManager.Reset(RichTextIndex, false);
			this.UpdateMargin();
		}
		#endregion

		#region ambient and repaint
		void IRequiresAmbient.SetAmbient(IAmbient value)
		{
			this.ambient = value;
			// The chart ambient also acts as frame ambient until a frame ambient is given; a frame
			// ambient set later replaces it.
			if (this.frameAmbient == null)
				this.frameAmbient = value;
			// A new ambient may bring another base font, so the cached one is dropped.
			this.ReleaseDefaultFont();
		}

		void IRequiresFrameAmbient.SetAmbient(IFrameAmbient value)
		{
			this.frameAmbient = value;
			this.ReleaseDefaultFont();
		}

		private void Repaint(RepaintFlags repaintFlags)
		{
			// Only the chart ambient takes the flags; the frame ambient has a plain Repaint.
			if (this.ambient != null)
				this.ambient.Repaint(repaintFlags);
			else if (this.frameAmbient != null)
				this.frameAmbient.Repaint();
		}

		// the space the title takes changed: the owner must lay out its margins again
		protected void UpdateMargin()
		{
			// The frame ambient only relays out; the chart ambient gets margins, layout and
			// invalidate together.
			if (this.ambient != null)
				this.ambient.Repaint(RepaintFlags.Margins | RepaintFlags.RecalcLayout | RepaintFlags.Invalidate);
			else if (this.frameAmbient != null)
				this.frameAmbient.RecalcLayout();
		}

		private Font GetDefaultFont()
		{
			// The cache holds only enlarged fonts, so a hit here always belongs to this title.
			if (this.defaultFont != null)
				return this.defaultFont;

			IDisplayAmbient display = this.DisplayAmbient;
			Font baseFont = display != null ? display.AmbientFont : null;
			if (baseFont == null)
				baseFont = System.Windows.Forms.Control.DefaultFont;

			// With no extra size the base font itself is returned, uncached, so it is never
			// disposed here.
			if (this.additionalFontSize == 0)
				return baseFont;

			// Example: an 8.25 point base with 2 added gives 10.25 points; with -10 added the size
			// is clamped to 1 point.
			this.defaultFont = new Font(baseFont.FontFamily, Math.Max(1f, baseFont.Size + this.additionalFontSize), baseFont.Style, baseFont.Unit);
			return this.defaultFont;
		}

		private void ReleaseDefaultFont()
		{
			if (this.defaultFont != null)
			{
				this.defaultFont.Dispose();
				this.defaultFont = null;
			}
		}
		#endregion

		#region measure
		private bool IsVertical
		{
			get { return this.dock == DockArea.Left || this.dock == DockArea.Right; }
		}

		private string PlainText
		{
			// Rich text is measured and drawn as its plain text.
			get { return this.richText ? DrawText.RichTextToPlainText(this.text) : this.text; }
		}

		// the size of the text, unrotated
		internal Size MeasureText(IGraphicsEx g, bool wrap)
		{
			string plain = this.PlainText;
			if (string.IsNullOrEmpty(plain))
				return Size.Empty;

			SizeF size = g.MeasureString(plain, this.Font, 0, wrap);
			// Rounding up keeps fractional text from being clipped, so 12.2 by 15.6 becomes 13 by
			// 16.
			return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
		}

		// the thickness the title takes on its side: text height plus the separation
		internal int Measure(IGraphicsEx g)
		{
			if (string.IsNullOrEmpty(this.text))
				return 0;

			// With a null g a measuring graphics is created and disposed here, and a caller's
			// graphics is left alone.
			bool ownsGraphics = g == null;
			if (ownsGraphics)
				g = GraphicsEx.CreateMeasuringGraphics();

			int thickness = this.MeasureText(g, false).Height + this.ScaleSeparation();

			if (ownsGraphics)
				g.Dispose();

			return thickness;
		}

		private int ScaleSeparation()
		{
			IDisplayAmbient display = this.DisplayAmbient;
			// The separation is given in logical units and converted by the display ambient when
			// there is one.
			return display != null ? display.LogicalToPhysical(this.separation) : this.separation;
		}

		// adds the thickness of the title to the margin of its side (x, y, width, height: left, top, right, bottom)
		// and keeps in minExtent the width a top or bottom title needs
		internal void AdjustMargins(IGraphicsEx g, RepaintFlags repaintFlags, ref Rectangle margins, ref int minExtent)
		{
			// Only a pass that lays out margins counts the title.
			if (string.IsNullOrEmpty(this.text) || (repaintFlags & RepaintFlags.Margins) == 0)
				return;
			// A title with PaintedInBorder or TitleOptions.f takes no margin.
			if ((this.flags & (TitleOptions.PaintedInBorder | TitleOptions.f)) != 0)
				return;

			Size size = this.MeasureText(g, false);
			// Example: text 15 high and a separation of 2 adds 17 to the margin of the dock side.
			int thickness = size.Height + this.ScaleSeparation();

			switch (this.dock)
			{
				case DockArea.Left:
					margins.X += thickness;
					break;
				case DockArea.Top:
					margins.Y += thickness;
					break;
				case DockArea.Right:
					margins.Width += thickness;
					break;
				case DockArea.Bottom:
					margins.Height += thickness;
					break;
			}

			// A horizontal title needs at least its text width: a minExtent of 100 with text 140
			// wide becomes 140.
			if (!this.IsVertical)
				minExtent = Math.Max(minExtent, size.Width);
		}
		#endregion

		#region paint
		// paints the title in the zone of its dock side (rects, indexed by DockArea) and takes its
		// thickness off that zone; without zones it paints inside bounds and returns the text rectangle in it
		internal void Paint(ChartPainter painter, Rectangle[] rects, ref Rectangle bounds, bool complete, HighlightState highlightState)
		{
			if (string.IsNullOrEmpty(this.text))
				return;
			// With zones, a title painted in the border is skipped here; without zones it still
			// paints.
			if (rects != null && (this.flags & TitleOptions.PaintedInBorder) != 0)
				return;

			IGraphicsEx g = painter.m_gx;
			Size size = this.MeasureText(g, false);
			// a title in an area its owner supplies whole (a pane's strip) lies along it, level unless the area is tall;
			// a title beside what it docks against turns when docked left or right
			bool vertical = complete ? bounds.Height > bounds.Width : this.IsVertical;
			Rectangle area;

			if (rects != null)
			{
				int side = (int)this.dock;
				Rectangle zone = rects[side];
				// The thickness is limited to the zone, across its width when vertical: 15 plus 2
				// in a zone 10 high gives 10.
				int thickness = Math.Min(size.Height + this.ScaleSeparation(), vertical ? zone.Width : zone.Height);
				area = zone;

				// The area is the strip on the dock side, and the zone loses the same strip so the
				// next title on that side stacks inward. A Top zone (0,0,300,200) with thickness
				// 17 gives the area (0,0,300,17) and the zone (0,17,300,183).
				switch (this.dock)
				{
					case DockArea.Left:
						area.Width = thickness;
						zone.X += thickness;
						zone.Width -= thickness;
						break;
					case DockArea.Top:
						area.Height = thickness;
						zone.Y += thickness;
						zone.Height -= thickness;
						break;
					case DockArea.Right:
						area.X = zone.Right - thickness;
						area.Width = thickness;
						zone.Width -= thickness;
						break;
					case DockArea.Bottom:
						area.Y = zone.Bottom - thickness;
						area.Height = thickness;
						zone.Height -= thickness;
						break;
				}
				rects[side] = zone;
			}
			else
			{
				area = bounds;
			}

			// In the hit-testing pass the area is filled black instead of drawn, bounds are
			// recorded, and HitTestCheck decides whether this title becomes the hit element.
			if (painter.m_hitTesting)
			{
				g.PaintRectangle(Brushes.Black, null, area);
				this.bounds = area;
				if (painter.HitTestCheck())
					painter.HitTestElement = this;
				return;
			}

			this.PaintBackground(g, area);

			// unless the area is exactly the text's, the separation lies on its side toward the plot
			Rectangle textArea = area;
			if (!complete)
				this.RemoveSeparation(ref textArea);

			// a left title reads bottom to top: its near end is at the bottom
			StringAlignment along = this.alignment;
			if (vertical && this.dock == DockArea.Left && along != StringAlignment.Center)
				along = along == StringAlignment.Near ? StringAlignment.Far : StringAlignment.Near;

			// A turned text takes its height along the area's width, so 80 by 15 becomes 15 by 80,
			// and the two alignments swap to match.
			Size textSize = vertical ? new Size(size.Height, size.Width) : size;
			Rectangle textRect = AlphaColors.AlignRectangle(ref textArea, ref textSize, vertical ? this.lineAlignment : along, vertical ? along : this.lineAlignment, false, true);

			// Angles are in tenths of a degree: 900 for a left title and 2700 for a right one.
			int angle = 0;
			if (vertical && this.dock == DockArea.Left)
				angle = 900;
			else if (vertical)
				angle = 2700;

			this.PaintText(painter, ref textRect, angle, highlightState);
			this.bounds = area;

			// Only without zones is the text rectangle handed back to the caller.
			if (rects == null)
				bounds = textRect;
		}

		private void RemoveSeparation(ref Rectangle area)
		{
			// A negative separation counts as 0.
			int gap = Math.Max(0, this.ScaleSeparation());
			switch (this.dock)
			{
				case DockArea.Left:
					// For Left and Top the gap is taken from the far edge, and for Right and
					// Bottom from the near edge, so it stays toward the plot.
					area.Width = Math.Max(0, area.Width - gap);
					break;
				case DockArea.Top:
					area.Height = Math.Max(0, area.Height - gap);
					break;
				case DockArea.Right:
					// The gap is clamped so the size never goes negative: Right (280,0,17,200)
					// with a gap of 2 gives (282,0,15,200).
					gap = Math.Min(gap, area.Width);
					area.X += gap;
					area.Width -= gap;
					break;
				case DockArea.Bottom:
					gap = Math.Min(gap, area.Height);
					area.Y += gap;
					area.Height -= gap;
					break;
			}
		}

		internal void PaintComplete(ChartPainter painter, Rectangle[] rects, ref Rectangle bounds, bool complete, HighlightState highlightState)
		{
			this.Paint(painter, rects, ref bounds, complete, highlightState);
			// After a full paint NeedsRender is cleared.
			this.flags &= ~TitleOptions.NeedsRender;
		}

		private void PaintBackground(IGraphicsEx g, Rectangle area)
		{
			// With no back color or a fully transparent one, whatever is behind the title shows
			// through.
			if (this.backColor.IsEmpty || this.backColor.A == 0)
				return;

			using (SolidBrush brush = new SolidBrush(this.backColor))
			{
				g.PaintRectangle(brush, null, area);
			}
		}

		// draws the text in r; angle in tenths of a degree (900: bottom to top)
		internal void PaintText(ChartPainter painter, ref Rectangle r, int angle, HighlightState highlightState)
		{
			IGraphicsEx g = painter.m_gx;
			string plain = this.PlainText;
			if (string.IsNullOrEmpty(plain))
				return;

			Color color = this.TextColor;
			if (highlightState == HighlightState.Dimmed)
				color = Color.FromArgb(Math.Max(color.A / 4, 1), color);

			object previous = g.CurrentObject;
			// During drawing the graphics knows the title as its current object, and the previous
			// object is restored afterwards.
			g.CurrentObject = this;

			using (SolidBrush brush = new SolidBrush(color))
			using (StringFormat format = new StringFormat())
			{
				// The text is centered in r, because r was already aligned within the area.
				format.Alignment = StringAlignment.Center;
				format.LineAlignment = StringAlignment.Center;
				if (angle == 0)
					g.DrawString(plain, this.Font, brush, r, format);
				else
					g.DrawStringAngle(plain, this.Font, brush, r, format, -angle / 10f);
			}

			g.CurrentObject = previous;
		}
		#endregion

		#region commands
		// edits the text in place: a text box over the title, Enter or leaving it applies, Escape cancels
		internal void Edit()
		{
			// Editing needs the frame ambient's control to be a WinForms control; otherwise
			// nothing happens.
			System.Windows.Forms.Control control = this.frameAmbient == null ? null : this.frameAmbient.Control as System.Windows.Forms.Control;
			if (control == null)
				return;

			Rectangle area = this.bounds;
			// A title that was never painted gets a full-width strip at the top, its font height
			// plus 6 high.
			if (area.IsEmpty)
				area = new Rectangle(0, 0, control.ClientSize.Width, this.Font.Height + 6);

			System.Windows.Forms.TextBox box = new System.Windows.Forms.TextBox();
			box.Font = this.Font;
			box.Text = this.text;
			// The box is at least 40 wide and at least its preferred height.
			box.Bounds = new Rectangle(area.X, area.Y, Math.Max(area.Width, 40), Math.Max(area.Height, box.PreferredHeight));

			bool done = false;
			Action<bool> finish = delegate(bool apply)
			{
				// The first finish wins. Enter removes the box and focuses the control, which
				// raises Leave, and that second call must do nothing.
				if (done)
					return;
				done = true;
				// Only changed text goes through Text, so an unchanged edit neither marks the
				// property set nor relays out.
				if (apply && box.Text != this.text)
					this.Text = box.Text;
				control.Controls.Remove(box);
				box.Dispose();
				control.Focus();
			};

			box.KeyDown += delegate(object sender, System.Windows.Forms.KeyEventArgs e)
			{
				if (e.KeyCode == System.Windows.Forms.Keys.Enter)
					finish(true);
				else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
					finish(false);
			};
			box.Leave += delegate(object sender, EventArgs e) { finish(true); };

			control.Controls.Add(box);
			box.BringToFront();
			box.Focus();
			box.SelectAll();
		}

		protected virtual int GetCommandMenu(out string title)
		{
			IStringAmbient strings = this.ambient as IStringAmbient;
			// Without a string table the label is the literal "Title".
			title = strings != null ? strings.GetStringFromTable("Title") : "Title";
			return titleCommandMenu;
		}

		int ICommandContext.GetCommandMenu(out string title)
		{
			return this.GetCommandMenu(out title);
		}

		void ICommandContext.OnCommandEvent(object sender, CommandsEventArgs e, ref bool handled)
		{
			// EditTitle opens the editor. TextColor takes palette entry nID2 and keeps the current
			// alpha. Any other command sets bContinue.
			if ((CommandId)e.nID == CommandId.EditTitle)
			{
				handled = false;
				this.Edit();
			}
			else if ((CommandId)e.nID == CommandId.TextColor)
				this.TextColor = Color.FromArgb(this.TextColor.A, this.ambient.GetPaletteColor(e.nID2));
			else
				e.bContinue = true;
		}

		HitType IHitTestElement.HitType
		{
			get { return HitType.Other; }
		}

		object IHitTestElement.Context
		{
			// Hit-test context is the owner when one is set, or else the title.
			get { return this.owner ?? this; }
		}
		#endregion

		#region property managers and persistence
		/// <summary>
		/// The protected virtual versions let derived titles extend these steps; the explicit
		/// interface members only forward to them.
		/// </summary>
		[CLSCompliant(false)]
		protected virtual void ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.propertyManager.SaveState(savedPropertyManagers, level, index);
			isAnyPropertySet = this.propertyManager.IsAnySet;
			isAnyPropertyDirty = this.propertyManager.IsAnyDirty;
		}

		void IPropertyManagerContainer.ResolveNestedProperties(BinaryWriter savedPropertyManagers, int level, int index, bool reverseOperations, out bool isAnyPropertySet, out bool isAnyPropertyDirty)
		{
			this.ResolveNestedProperties(savedPropertyManagers, level, index, reverseOperations, out isAnyPropertySet, out isAnyPropertyDirty);
		}

		[CLSCompliant(false)]
		protected virtual void RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.propertyManager.RestoreFromState(savedPropertyManagers, level, index);
		}

		void IPropertyManagerContainer.RestorePropertyManagers(BinaryReader savedPropertyManagers, int level, int index, bool reverseOperations)
		{
			this.RestorePropertyManagers(savedPropertyManagers, level, index, reverseOperations);
		}

		protected virtual void ResetDirty()
		{
			this.propertyManager.ResetDirty();
		}

		void IPropertyManagerContainer.ResetDirty()
		{
			this.ResetDirty();
		}

		protected virtual void MakeSetDirty()
		{
			this.propertyManager.MakeSetDirty();
		}

		void IPropertyManagerContainer.MakeSetDirty()
		{
			this.MakeSetDirty();
		}

		[CLSCompliant(false)]
		protected virtual void Save(IPersistWriter writer)
		{
			// The manager's own state is written first, then each value it says to serialize; Load
			// reads in the same order.
			this.propertyManager.Save(writer);
			if (this.propertyManager.ShouldSerialize(writer, TextIndex))
				writer.Write("Text", this.text);
			if (this.propertyManager.ShouldSerialize(writer, FontIndex))
				writer.Write("Font", this.font);
			if (this.propertyManager.ShouldSerialize(writer, TextColorIndex))
				writer.Write("TextColor", this.textColor);
			if (this.propertyManager.ShouldSerialize(writer, BackColorIndex))
				writer.Write("BackColor", this.backColor);
			if (this.propertyManager.ShouldSerialize(writer, AlignmentIndex))
				writer.WriteEnum("Alignment", (ulong)this.alignment, typeof(StringAlignment));
			if (this.propertyManager.ShouldSerialize(writer, LineAlignmentIndex))
				writer.WriteEnum("LineAlignment", (ulong)this.lineAlignment, typeof(StringAlignment));
			if (this.propertyManager.ShouldSerialize(writer, SeparationIndex))
				writer.Write("Separation", this.separation);
			if (this.propertyManager.ShouldSerialize(writer, DockIndex))
				writer.WriteEnum("Dock", (ulong)this.dock, typeof(DockArea));
			if (this.propertyManager.ShouldSerialize(writer, RichTextIndex))
				writer.Write("RichText", this.richText);
		}

		void IPersistable.Save(IPersistWriter writer)
		{
			this.Save(writer);
		}

		[CLSCompliant(false)]
		protected virtual void Load(IPersistReader reader)
		{
			this.propertyManager.Load(reader);
			bool found;

			string textValue = null;
			if (this.propertyManager.ShouldSerialize(reader, TextIndex) && reader.Read("Text", ref textValue))
				this.text = this.propertyManager.Set(textValue ?? string.Empty, TextIndex);

			Font fontValue = null;
			if (this.propertyManager.ShouldSerialize(reader, FontIndex) && reader.Read("Font", ref fontValue))
				this.font = this.propertyManager.Set(fontValue, FontIndex);

			Color colorValue = Color.Empty;
			if (this.propertyManager.ShouldSerialize(reader, TextColorIndex) && reader.Read("TextColor", ref colorValue))
				this.textColor = this.propertyManager.Set(colorValue, TextColorIndex);

			// The color is cleared before the BackColor read so a missing key cannot reuse the
			// TextColor value.
			colorValue = Color.Empty;
			if (this.propertyManager.ShouldSerialize(reader, BackColorIndex) && reader.Read("BackColor", ref colorValue))
				this.backColor = this.propertyManager.Set(colorValue, BackColorIndex);

			if (this.propertyManager.ShouldSerialize(reader, AlignmentIndex))
			{
				StringAlignment value = (StringAlignment)reader.ReadEnum("Alignment", typeof(StringAlignment), out found);
				// Only a found value replaces the field, so a missing key keeps the current
				// alignment.
				if (found)
					this.alignment = this.propertyManager.Set(value, AlignmentIndex);
			}

			if (this.propertyManager.ShouldSerialize(reader, LineAlignmentIndex))
			{
				StringAlignment value = (StringAlignment)reader.ReadEnum("LineAlignment", typeof(StringAlignment), out found);
				if (found)
					this.lineAlignment = this.propertyManager.Set(value, LineAlignmentIndex);
			}

			int separationValue = 0;
			if (this.propertyManager.ShouldSerialize(reader, SeparationIndex) && reader.Read("Separation", ref separationValue))
				this.separation = this.propertyManager.Set(separationValue, SeparationIndex);

			if (this.propertyManager.ShouldSerialize(reader, DockIndex))
			{
				DockArea value = (DockArea)reader.ReadEnum("Dock", typeof(DockArea), out found);
				if (found)
					this.dock = this.propertyManager.Set(value, DockIndex);
			}

			bool richValue = false;
			if (this.propertyManager.ShouldSerialize(reader, RichTextIndex) && reader.Read("RichText", ref richValue))
				this.richText = this.propertyManager.Set(richValue, RichTextIndex);

			// Fields are assigned without UpdateMargin or Repaint, and the cached default font is
			// dropped so it is rebuilt on next use.
			this.ReleaseDefaultFont();
		}

		void IPersistable.Load(IPersistReader reader)
		{
			this.Load(reader);
		}
		#endregion

		void IDisposable.Dispose()
		{
			// Only the cached default font is disposed; a font assigned to Font is not.
			this.ReleaseDefaultFont();
		}

		public override string ToString()
		{
			// Never null, because Text and Load store empty instead.
			return this.text;
		}
	}
}
