/*
 * Popup that hosts a single child control, sized to that control plus the host's border and
 * shifted back inside the virtual screen. Setting Content swaps the child and recomputes the
 * bounds. Painting fills the clip area and draws a one-pixel frame in the content's colours,
 * unless FormattedToolTip reports a theme background for a child-less, transparent popup. The
 * child's visibility follows the popup's.
 */
namespace DravoTec.WinForms
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Security;
    using System.Security.Permissions;

    internal class ContentPopup : AnimatedPopupBase
    {
        /// <summary>
        /// OnVisibleChanged and ComputeBounds dereference this field, so Content must be set before
        /// either of them runs.
        /// </summary>
        private Control control = null;
        
        // default constructor
        public ContentPopup(PopupOwner parent) : base(parent)
        {
            // Reading system colours and fonts can throw a SecurityException under restricted
            // permissions; the fallback uses fixed colours and a named font.
            try
            {
                BackColor = Color.Transparent; 
                ForeColor = SystemColors.InfoText;
                Font = SystemFonts.SmallCaptionFont; 
            }
            catch ( SecurityException )
            {
                // chart plugin in restricted security mode, use different font and colors
                BackColor = Color.FromArgb(255, 255, 255, 225);
                ForeColor = Color.FromArgb(255, 0, 0, 0);
                Font = new Font("Segoe UI", 9); 
            }
        }

        // Summary:
        //     Gets or sets the contained control.
        //
        // Returns:
        //     The System.Windows.Forms.Control contained in the popup.
        public Control Content
        {
            get
            {
                return control;
            }
            set
            {
                // A null value or the same control keeps the current child; a different control
                // replaces the old one in Controls.
                if (value != null && control != value)
                {
                    if (control != null)
                    {
                        Controls.Remove(control);
                    }

                    control = value;
                    Controls.Add(control);
                }

                // Runs even when the child is unchanged, so assigning Content again re-fits the
                // popup.
                ComputeBounds();
            }
        }

        protected override Rectangle ComputeBounds()
        {
            // Starts at the host's ClientPoint with the content's size; each dimension then grows
            // by two border widths plus 2. For example, a 100x40 control with BorderWidth 2 gives
            // 106x46.
            Rectangle tipScreenSpaceBounds = new Rectangle(Host.ClientPoint, Content.Size);

            tipScreenSpaceBounds.Width += 2 * Host.Border.BorderWidth + 2;
            tipScreenSpaceBounds.Height += 2 * Host.Border.BorderWidth + 2;

            int borderWidth = Host.Border.BorderWidth;
            Content.Location = new Point(borderWidth, borderWidth);

            Rectangle screenRectangle = SystemInformation.VirtualScreen;

            // Shifts the popup up or left by the amount it overflows, so its bottom or right edge
            // meets the virtual screen's; the top and left are not clamped. For example, Bottom
            // 1100 against a screen bottom of 1080 moves Y up by 20.
            if (tipScreenSpaceBounds.Bottom > screenRectangle.Bottom)
            {
                tipScreenSpaceBounds.Y -= tipScreenSpaceBounds.Bottom - screenRectangle.Bottom;
            }

            if (tipScreenSpaceBounds.Right > screenRectangle.Right)
            {
                tipScreenSpaceBounds.X -= tipScreenSpaceBounds.Right - screenRectangle.Right;
            }

            SetDesktopBounds(tipScreenSpaceBounds.X, tipScreenSpaceBounds.Y, tipScreenSpaceBounds.Width, tipScreenSpaceBounds.Height);

            // PreferredSize replaces the size only with a FixedSingle border; Init sets None, so
            // this needs a later change of border style.
            if (FormBorderStyle == FormBorderStyle.FixedSingle)
            {
                Size = PreferredSize;
            }

            return tipScreenSpaceBounds;
        }

        protected override void PaintContent(Graphics g, Rectangle r)
        {
            PointToScreen(r.Location);

            // Colours come from the child when one is present; textColor is passed on as
            // DrawControl's border colour.
            Color textAndBackColor = Content != null ? Content.BackColor : BackColor;
            Color textColor = Content != null ? Content.ForeColor : ForeColor;

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

            this.DrawControl(g, r, Host.Border, textColor, textAndBackColor);
        }

        private void DrawControl(Graphics g, Rectangle r, FrameStyle frame, Color borderColor, Color backColor)
        {
            // An edge is drawn only when neither ForeColor nor BackColor is transparent; the
            // constructor makes BackColor transparent except in restricted mode.
            bool drawEdge = this.ForeColor != Color.Transparent && BackColor != Color.Transparent;

            if (!drawEdge && Controls.Count == 0)
            {
                Color themeBackColor;
                // When there is no child, a true result from TryGetBackColor ends painting with
                // nothing drawn.
                if (FormattedToolTip.TryGetBackColor(g, r, out themeBackColor))
                {
                    return;
                }
            }

            Brush backColorBrush = new SolidBrush(backColor);

            int borderWidth = 1;

            var pen = new Pen(borderColor, borderWidth);

            g.FillRectangle(backColorBrush, r);

            // Shrinks the rectangle by one pixel so that the right and bottom lines of the
            // one-pixel outline fall inside r.
            r.Width = r.Width - 1;
            r.Height = r.Height - 1;

            g.DrawRectangle(pen, r);

            backColorBrush.Dispose();
            pen.Dispose();
        }

        // Summary:
        //     Raises the System.Windows.Forms.Control.VisibleChanged event.
        //
        // Parameters:
        //   e:
        //     An System.EventArgs that contains the event data.
        protected override void OnVisibleChanged(EventArgs e)
        {
            Content.Visible = Visible;
            
            base.OnVisibleChanged(e);
        }
    }
}
