/*
 * Renders a compact toolbar of three toggle buttons for bold, italic and underline and keeps a
 * FontStyle value in step with them. Setting Style updates the check boxes without raising
 * StyleChanged, while a user click rebuilds the value from the three boxes and raises the event.
 * Each box paints itself in PaintButton, which picks a glyph from an image strip and draws a
 * hover, checked, plain or disabled look.
 */
namespace DravoTec.WinForms.Internal.UI
{
    using DravoTec.WinForms;
    using DravoTec.WinForms.Properties;
    using SysaVo.WinForms.Internal.UI;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    internal sealed class FontStyleSelector : UserControl
    {
        /// <summary>
        /// Glyph strip split into 15x15 cells; index 0 is bold, 1 italic and 2 underline, matching
        /// the paint handlers.
        /// </summary>
        private ImageList images;
        private CheckBox checkBold;
        private CheckBox checkItalic;
        private CheckBox checkUnderline;
        /// <summary>
        /// Set from OnChangeUICues so the focus rectangle appears only when keyboard cues are
        /// shown.
        /// </summary>
        private bool showFocus;
        private bool highlighted;
        private IContainer components;
        private FontStyle style;
        /// <summary>
        /// True while the Style setter moves the check boxes, so OnCheckedChanged ignores those
        /// changes.
        /// </summary>
        private bool updating;

        public event EventHandler StyleChanged;

        public bool Highlighted
        {
            get
            {
                return this.highlighted;
            }
            set
            {
                this.highlighted = value;
            }
        }

        public FontStyleSelector()
        {
            this.InitializeComponent();
            this.images = new ImageList();
            this.images.ColorDepth = ColorDepth.Depth8Bit;
            this.images.ImageSize = new Size(15, 15);
            this.images.TransparentColor = Color.Magenta;
            // AddStrip cuts the bitmap into cells of ImageSize width, so the image must be three
            // cells wide for indices 0 to 2 to exist.
            Bitmap bitmap = Properties.Resources.fontstyle;
            this.images.Images.AddStrip(bitmap);
        }

        public FontStyle Style
        {
            get
            {
                return this.style;
            }
            set
            {
                // Any bits other than the three shown, such as Strikeout, stay in style here but
                // are lost the next time a click rebuilds the value.
                this.updating = true;
                this.style = value;
                this.checkBold.Checked = (this.style & FontStyle.Bold) != FontStyle.Regular;
                this.checkItalic.Checked = (this.style & FontStyle.Italic) != FontStyle.Regular;
                this.checkUnderline.Checked = (this.style & FontStyle.Underline) != FontStyle.Regular;
                this.updating = false;
            }
        }

        internal void OnStyleChanged(EventArgs e)
        {
            if (this.StyleChanged != null)
            {
                this.StyleChanged(this, e);
            }
        }

        /// <summary>
        /// Shared by all three boxes; it rebuilds style from scratch, so Italic plus Underline
        /// checked gives Italic | Underline no matter which box changed.
        /// </summary>
        private void OnCheckedChanged(object sender, EventArgs e)
        {
            if (this.updating)
            {
                return;
            }
            this.style = FontStyle.Regular;
            if (this.checkBold.Checked)
            {
                this.style |= FontStyle.Bold;
            }
            if (this.checkItalic.Checked)
            {
                this.style |= FontStyle.Italic;
            }
            if (this.checkUnderline.Checked)
            {
                this.style |= FontStyle.Underline;
            }
            this.OnStyleChanged(e);
        }

        /// <summary>
        /// Hover is worked out from the cursor during painting, so entering or leaving must force
        /// an immediate repaint.
        /// </summary>
        private void OnMouseEnterLeave(object sender, EventArgs e)
        {
            ((Control) sender).Refresh();
        }

        private void OnPaintBold(object sender, PaintEventArgs e)
        {
            this.PaintButton(sender, e, 0);
        }

        private void OnPaintItalic(object sender, PaintEventArgs e)
        {
            this.PaintButton(sender, e, 1);
        }

        private void OnPaintUnderline(object sender, PaintEventArgs e)
        {
            this.PaintButton(sender, e, 2);
        }

        private void PaintButton(object sender, PaintEventArgs e, int index)
        {
            CheckBox box = (CheckBox) sender;
            Rectangle clientRectangle = box.ClientRectangle;
            // The cursor position is converted to box coordinates because MousePosition is in
            // screen coordinates.
            bool hover = clientRectangle.Contains(box.PointToClient(Control.MousePosition));
            bool enabled = box.Enabled;
            Color color = enabled ? ControlStyleUtils.HighlightColor : SystemColors.ControlDark;
            if (box.Checked || hover)
            {
                // A hovered box gets alpha 64, and a box that is only checked gets the fainter 32.
                Brush brush = new SolidBrush(AlphaColors.WithAlpha(color, hover ? 64 : 32));
                try
                {
                    e.Graphics.FillRectangle(brush, clientRectangle);
                }
                finally
                {
                    if (brush != null)
                    {
                        ((IDisposable) brush).Dispose();
                    }
                }
                Pen pen = this.Enabled ? new Pen(ControlStyleUtils.BorderHighlightColor, 1f) : SystemPens.InactiveBorder;
                e.Graphics.DrawRectangle(pen, clientRectangle.X, clientRectangle.Y, clientRectangle.Width - 1, clientRectangle.Height - 1);
                if (this.Enabled)
                {
                    pen.Dispose();
                }
            }
            else
            {
                // Passes the parent's client area expressed in the box's own coordinates, so the
                // brush is laid out over the parent rather than the 18x18 button.
                Rectangle srcRect = box.RectangleToClient(this.Parent.RectangleToScreen(this.Parent.ClientRectangle));
                Brush background = ControlStyleUtils.CreateBackgroundBrush(srcRect, this.Highlighted);
                e.Graphics.FillRectangle(background, e.ClipRectangle);
                if (this.Highlighted)
                {
                    background.Dispose();
                }
            }
            if (enabled)
            {
                e.Graphics.DrawImageUnscaled(this.images.Images[index], 1, 1);
            }
            else
            {
                ImageAttributes imageAttr = new ImageAttributes();
                ColorMatrix newColorMatrix = new ColorMatrix();
                Color grayText = SystemColors.GrayText;
                // Row 4 of a ColorMatrix holds per-channel offsets, so each glyph pixel is shifted
                // toward GrayText; a GrayText red of 128 adds about 0.5 to every red value,
                // clamped at 1.
                newColorMatrix.Matrix40 = ((float) grayText.R) / 255f;
                newColorMatrix.Matrix41 = ((float) grayText.G) / 255f;
                newColorMatrix.Matrix42 = ((float) grayText.B) / 255f;
                imageAttr.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                e.Graphics.DrawImage(this.images.Images[index], new Rectangle(1, 1, 15, 15), 0, 0, 15, 15, GraphicsUnit.Pixel, imageAttr);
                imageAttr.Dispose();
            }
            if (this.showFocus && box.Focused)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, clientRectangle);
            }
        }

        protected override void OnChangeUICues(UICuesEventArgs e)
        {
            base.OnChangeUICues(e);
            this.showFocus = e.ShowFocus;
        }

        /// <summary>
        /// The image list was created outside components, so it has to be disposed on its own.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
                this.images.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three flat button-style boxes, each 18x18 at x 1, 21 and 40, that share the check
        /// and mouse handlers and differ only in their paint handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBold = new CheckBox();
            this.checkItalic = new CheckBox();
            this.checkUnderline = new CheckBox();
            base.SuspendLayout();
            this.checkBold.Appearance = Appearance.Button;
            this.checkBold.FlatStyle = FlatStyle.Flat;
            this.checkBold.Location = new Point(1, 1);
            this.checkBold.Margin = new Padding(3, 3, 1, 3);
            this.checkBold.Name = "m_checkBold";
            this.checkBold.Size = new Size(0x12, 0x12);
            this.checkBold.TabIndex = 0;
            this.checkBold.MouseLeave += new EventHandler(this.OnMouseEnterLeave);
            this.checkBold.Paint += new PaintEventHandler(this.OnPaintBold);
            this.checkBold.MouseEnter += new EventHandler(this.OnMouseEnterLeave);
            this.checkBold.CheckedChanged += new EventHandler(this.OnCheckedChanged);
            this.checkItalic.Appearance = Appearance.Button;
            this.checkItalic.FlatStyle = FlatStyle.Flat;
            this.checkItalic.Location = new Point(0x15, 1);
            this.checkItalic.Margin = new Padding(1, 3, 3, 3);
            this.checkItalic.Name = "m_checkItalic";
            this.checkItalic.Size = new Size(0x12, 0x12);
            this.checkItalic.TabIndex = 1;
            this.checkItalic.MouseLeave += new EventHandler(this.OnMouseEnterLeave);
            this.checkItalic.Paint += new PaintEventHandler(this.OnPaintItalic);
            this.checkItalic.MouseEnter += new EventHandler(this.OnMouseEnterLeave);
            this.checkItalic.CheckedChanged += new EventHandler(this.OnCheckedChanged);
            this.checkUnderline.Appearance = Appearance.Button;
            this.checkUnderline.FlatStyle = FlatStyle.Flat;
            this.checkUnderline.Location = new Point(40, 1);
            this.checkUnderline.Name = "m_checkUnderline";
            this.checkUnderline.Size = new Size(0x12, 0x12);
            this.checkUnderline.TabIndex = 2;
            this.checkUnderline.MouseLeave += new EventHandler(this.OnMouseEnterLeave);
            this.checkUnderline.Paint += new PaintEventHandler(this.OnPaintUnderline);
            this.checkUnderline.MouseEnter += new EventHandler(this.OnMouseEnterLeave);
            this.checkUnderline.CheckedChanged += new EventHandler(this.OnCheckedChanged);
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.checkUnderline);
            this.Controls.Add(this.checkItalic);
            this.Controls.Add(this.checkBold);
            this.Name = "BIUSelector";
            this.Size = new Size(60, 20);
            base.ResumeLayout(false);
        }
    }
}
