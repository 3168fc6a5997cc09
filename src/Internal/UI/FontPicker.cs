/*
 * Builds a composite control for choosing a font name, size, style and colour, and reports changes
 * through two events. The constructor creates and places the child controls, starts a shared
 * background scan of installed font families, fills the size list and sets the label text. The
 * scan runs once per process on a thread-pool thread and fills a static name list under a static
 * lock. The name box waits for that scan on its first drop-down, then copies the list into its
 * items. Edits in the name box, size box or style selector all go through one handler that
 * rebuilds the selected Font, while the colour button updates the stored colour on its own path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DravoTec.WinForms;
using DravoTec.WinForms.Adornments;
using FontStyle = System.Drawing.FontStyle;

namespace DravoTec.WinForms.Internal.UI
{
	[ToolboxItem(false)]
	public sealed class FontPicker : UserControl
	{
		/// <summary>
		/// Turns on user painting with a transparent background so that OnPaint can draw the
		/// background itself. InitializeComponent must run before LoadSizes and LoadStrings,
		/// because they fill controls it creates.
		/// </summary>
		public FontPicker()
        {
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint, true);
            this.BackColor = Color.Transparent;
			InitializeComponent();
            BeginLoadFonts();
            LoadSizes();
            LoadStrings();
        }

        /// <summary>
        /// Creates the child controls at roughly the wide layout that DisplayCompact restores, and
        /// wires their events. The name and size boxes raise the font handler on both
        /// SelectedIndexChanged and TextChanged, so typing and picking from the list both count.
        /// The name list is filled lazily from its DropDown event.
        /// </summary>
        void InitializeComponent()
        {
            m_FontLabel = new Label();
            m_SizeLabel = new Label();
            m_FontName = new ComboBox();
            m_FontSize = new ComboBox();
            m_ColorLabel = new Label();
            m_biuController = new FontStyleSelector();
            m_colorPicker = new ColorPickerButton();
            SuspendLayout();

            m_FontLabel.AutoSize = true;
            m_FontLabel.Location = new Point(0, 3);
            m_FontLabel.Name = "m_lblFont";
            m_FontLabel.Size = new Size(31, 13);
            m_FontLabel.TabIndex = 0;

            m_SizeLabel.AutoSize = true;
            m_SizeLabel.Location = new Point(0, 36);
            m_SizeLabel.Name = "m_lblSize";
            m_SizeLabel.Size = new Size(30, 13);
            m_SizeLabel.TabIndex = 3;

            m_FontName.AutoCompleteMode = AutoCompleteMode.Append;
            m_FontName.AutoCompleteSource = AutoCompleteSource.ListItems;
            m_FontName.DrawMode = DrawMode.OwnerDrawFixed;
            m_FontName.DropDownHeight = 160;
            m_FontName.DropDownWidth = 180;
            m_FontName.FormattingEnabled = true;
            m_FontName.IntegralHeight = false;
            m_FontName.Location = new Point(45, 1);
            m_FontName.Margin = new Padding(3, 3, 2, 3);
            m_FontName.Name = "m_selectedFontName";
            m_FontName.Size = new Size(142, 21);
            m_FontName.TabIndex = 1;
            m_FontName.DrawItem += new DrawItemEventHandler(OnDrawItem);
            m_FontName.DropDown += new EventHandler(LoadFonts);
            m_FontName.SelectedIndexChanged += new EventHandler(OnSelectedFontModified);
            m_FontName.TextChanged += new EventHandler(OnSelectedFontModified);

            m_FontSize.DropDownHeight = 160;
            m_FontSize.FormattingEnabled = true;
            m_FontSize.IntegralHeight = false;
            m_FontSize.Location = new Point(45, 33);
            m_FontSize.Name = "m_selectedFontSize";
            m_FontSize.Size = new Size(47, 21);
            m_FontSize.TabIndex = 4;
            m_FontSize.SelectedIndexChanged += new EventHandler(OnSelectedFontModified);
            m_FontSize.TextChanged += new EventHandler(OnSelectedFontModified);

            m_ColorLabel.AutoSize = true;
            m_ColorLabel.Location = new Point(153, 36);
            m_ColorLabel.Margin = new Padding(3, 3, 0, 3);
            m_ColorLabel.Name = "m_lblColor";
            m_ColorLabel.Size = new Size(34, 13);
            m_ColorLabel.TabIndex = 5;

            m_biuController.BackColor = SystemColors.Control;
            m_biuController.Style = FontStyle.Regular;
            m_biuController.Location = new Point(190, 2);
            m_biuController.Margin = new Padding(1, 3, 3, 1);
            m_biuController.Name = "m_biuSelector";
            m_biuController.Highlighted = false;
            m_biuController.Size = new Size(58, 20);
            m_biuController.TabIndex = 2;
            m_biuController.StyleChanged += new EventHandler(OnSelectedFontModified);

            m_colorPicker.AlwaysPaintBorderAndArrow = true;
            m_colorPicker.BackColor = SystemColors.Control;
            m_colorPicker.DefaultColor = Color.Empty;
            m_colorPicker.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
            m_colorPicker.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
            m_colorPicker.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
            m_colorPicker.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            m_colorPicker.FlatStyle = FlatStyle.Flat;
            m_colorPicker.Font = new Font("Microsoft Sans Serif", 8.25f);
            m_colorPicker.Location = new Point(189, 33);
            m_colorPicker.Margin = new Padding(1, 2, 3, 3);
            m_colorPicker.Name = "m_textColorPicker";
            m_colorPicker.Palette = null;
            m_colorPicker.SelectedColor = Color.FromArgb(255, 255, 255);
            m_colorPicker.Size = new Size(59, 23);
            m_colorPicker.TabIndex = 6;
            m_colorPicker.UseVisualStyleBackColor = false;
            m_colorPicker.SelectedColorChanged += new EventHandler(SelectedColorPicker_SelectedColorChanged);

            Controls.Add(m_biuController);
            Controls.Add(m_ColorLabel);
            Controls.Add(m_colorPicker);
            Controls.Add(m_FontSize);
            Controls.Add(m_FontName);
            Controls.Add(m_SizeLabel);
            Controls.Add(m_FontLabel);
            Name = "FontPicker";
            Size = new Size(252, 56);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The size label gets a colon appended; the other two labels use the resource text
        /// unchanged.
        /// </summary>
        void LoadStrings()
        {
            m_FontLabel.Text = Chart.GetStringResource("Font");
            m_SizeLabel.Text = Chart.GetStringResource("Size") + ":";
            m_ColorLabel.Text = Chart.GetStringResource("Color");
        }

        #region Events / Invokers
        /// <summary>
        /// The accessors swap the delegate with a compare-exchange loop. If another thread changes
        /// the field between the read and the swap, CompareExchange returns that newer value, the
        /// test fails, and the combine or remove is retried against it.
        /// </summary>
        public event EventHandler SelectedFontChanged
        {
            add
            {
                EventHandler original, updated;
                do
                {
                    original = m_selectedFontChanged;
                    updated = (EventHandler)Delegate.Combine(original, value);
                } while (Interlocked.CompareExchange(ref m_selectedFontChanged, updated, original) != original);
            }
            remove
            {
                EventHandler original, updated;
                do
                {
                    original = m_selectedFontChanged;
                    updated = (EventHandler)Delegate.Remove(original, value);
                } while (Interlocked.CompareExchange(ref m_selectedFontChanged, updated, original) != original);
            }
        }
        /// <summary>
        /// Called after each handled edit in OnSelectedFontModified; does nothing when no handler
        /// is attached.
        /// </summary>
        internal void RaiseSelectedFontChanged(EventArgs e)
        {
            if (m_selectedFontChanged != null)
                m_selectedFontChanged(this, e);
        }

        /// <summary>
        /// Uses the same lock-free add/remove loop as SelectedFontChanged, on its own delegate
        /// field.
        /// </summary>
        public event EventHandler SelectedColorChanged
        {
            add
            {
                EventHandler original, updated;
                do
                {
                    original = m_selectedColorChanged;
                    updated = (EventHandler)Delegate.Combine(original, value);
                } while (Interlocked.CompareExchange(ref m_selectedColorChanged, updated, original) != original);
            }
            remove
            {
                EventHandler original, updated;
                do
                {
                    original = m_selectedColorChanged;
                    updated = (EventHandler)Delegate.Remove(original, value);
                } while (Interlocked.CompareExchange(ref m_selectedColorChanged, updated, original) != original);
            }
        }
        internal void RaiseSelectedColorChanged(EventArgs e)
        {
            if (m_selectedColorChanged != null)
                m_selectedColorChanged(this, e);
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Copies the button's colour into m_selectedColor before raising the event, so handlers
        /// that read SelectedColor see the new value.
        /// </summary>
        void SelectedColorPicker_SelectedColorChanged(object sender, EventArgs e)
        {
            m_selectedColor = m_colorPicker.SelectedColor;
            RaiseSelectedColorChanged(e);
        }

        #region DrawItem
        /// <summary>
        /// Owner-draw handler for the name list: each entry is drawn in its own typeface at this
        /// control's font size, on one line and vertically centred in the item bounds.
        /// </summary>
        private void OnDrawItem(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            string fontName = m_FontName.Items[e.Index].ToString();

            // A Font is created for each item drawn and disposed as soon as that item is painted.
            using (var font = new Font(fontName, this.Font.Size))
            {
                using (var brush = new SolidBrush(e.ForeColor))
                {
                    using (var sf = new StringFormat(StringFormatFlags.NoWrap))
                    {
                        sf.LineAlignment = StringAlignment.Center;
                        e.Graphics.DrawString(fontName, font, brush, e.Bounds, sf);
                    }
                }
            }

            e.DrawFocusRectangle();
        }
        #endregion

        /// <summary>
        /// Rebuilds the selected font from the three inputs. The SelectedFont setter raises
        /// m_isUpdating while it writes into the boxes, so this handler returns early and neither
        /// rebuilds the font nor raises the event during that write-back.
        /// </summary>
        void OnSelectedFontModified(object s, EventArgs e)
        {
            if (m_isUpdating)
                return;

            float newSize = 0;
            string newName = null;

            // Size text that does not parse falls back to the current font's size: typing "1x"
            // while the font is 12pt keeps 12.
            if (!float.TryParse(m_FontSize.Text, out newSize))
                newSize = m_fontFamily.Size;

            // Sizes below 1 are clamped, so "0" or "-5" becomes 1.
            newSize = Math.Max(newSize, 1f);
            newName = m_FontName.Text;

            // A new Font is built only when the name, size or style differs, so repeated events
            // with unchanged values keep the same instance. The event is raised either way.
            if (m_fontFamily.Name != newName ||
                m_fontFamily.Size != newSize ||
                m_fontFamily.Style != m_biuController.Style)
            {
                m_fontFamily = new Font(newName, newSize, m_biuController.Style);
            }

            RaiseSelectedFontChanged(e);
        }

        /// <summary>
        /// Handles the name box's DropDown event. If the background scan has not yet set its
        /// completion marker, the UI thread blocks on the lock's monitor until the scan pulses. The
        /// while loop checks the marker again after each wake-up.
        /// </summary>
        void LoadFonts(object sender, EventArgs e)
        {
            if (s_cacheInvalid == null)
            {
                // Waits until the background loader has finished filling the cache.
                lock (s_lockObject)
                {
                    while (s_cacheInvalid == null)
                        Monitor.Wait(s_lockObject);
                }
            }

            // Items are copied only once per control; later drop-downs find the list non-empty and
            // skip the copy.
            if (m_FontName.Items.Count == 0)
            {
                m_FontName.SuspendLayout();

                foreach (string font in s_cachedFonts)
                    m_FontName.Items.Add(font);

                m_FontName.ResumeLayout();
            }
        }
        #endregion

        /// <summary>
        /// Fills the size list from FONT_SIZES as boxed floats, which is why the SelectedFont
        /// setter selects a float value.
        /// </summary>
        void LoadSizes()
        {
            m_FontSize.SuspendLayout();
            m_FontSize.Items.Clear();

            for (int i = 0; i < FontPicker.FONT_SIZES.Length; i++)
                m_FontSize.Items.Add(FontPicker.FONT_SIZES[i]);

            m_FontSize.ResumeLayout();
        }

        /// <summary>
        /// Thread-pool worker queued by BeginLoadFonts. It holds the lock for the whole scan and
        /// keeps the families that report both the regular style and the combined
        /// bold-italic-underline style. It then sets s_cacheInvalid to a non-null object as the
        /// done marker and wakes every waiting drop-down handler.
        /// </summary>
        static void LoadFonts(object state)
        {
            lock (s_lockObject)
            {
                foreach (FontFamily family in FontFamily.Families)
                {
                    if (family.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic | FontStyle.Underline) &&
                        family.IsStyleAvailable(FontStyle.Regular))
                    {
                        s_cachedFonts.Add(family.Name);
                    }
                }

                s_cacheInvalid = new object();
                Monitor.PulseAll(s_lockObject);
            }
        }

        /// <summary>
        /// Double-checked creation: the unlocked test skips the lock once the list exists, and the
        /// second test inside the lock stops two controls created at the same time from both
        /// queueing a scan. Later instances share the same static list.
        /// </summary>
        void BeginLoadFonts()
        {
            if (s_cachedFonts == null)
            {
                lock (s_lockObject)
                {
                    if (s_cachedFonts == null)
                    {
                        s_cachedFonts = new List<string>();
                        ThreadPool.QueueUserWorkItem(new WaitCallback(LoadFonts));
                    }
                }
            }
        }

        #region Virtual Handlers
        /// <summary>
        /// Fills the clip area with a brush built for the parent's client rectangle, expressed in
        /// this control's coordinates. The brush is disposed only when the gradient is on.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle parentRelativeRect;
            Brush backgroundBrush;

            parentRelativeRect = this.RectangleToClient(this.Parent.RectangleToScreen(this.Parent.ClientRectangle));
            backgroundBrush = SysaVo.WinForms.Internal.UI.ControlStyleUtils.CreateBackgroundBrush(parentRelativeRect, ShowGradientBackground);
            e.Graphics.FillRectangle(backgroundBrush, e.ClipRectangle);

            if (ShowGradientBackground)
                backgroundBrush.Dispose();
        }

        /// <summary>
        /// Disposes the component container only on explicit disposal and only if one exists, then
        /// defers to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((m_components != null) && disposing)
                m_components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Compact mode stacks the style selector under the name box and moves the size and colour
        /// controls to a third row, giving a 192x80 control. The other branch restores the wide
        /// two-row layout at 252x56.
        /// </summary>
        public bool DisplayCompact
        {
            get { return m_displayCompact; }
            set
            {
                m_displayCompact = value;

                if (value)
                {
                    m_FontLabel.Location = new Point(0, 3);
                    m_FontLabel.Size = new Size(31, 13);
                    m_SizeLabel.Location = new Point(0, 56);
                    m_SizeLabel.Size = new Size(30, 13);
                    m_FontName.Location = new Point(35, 1);
                    m_FontName.Size = new Size(137, 21);
                    m_FontSize.Location = new Point(35, 53);
                    m_FontSize.Size = new Size(47, 21);
                    m_ColorLabel.Location = new Point(92, 56);
                    m_ColorLabel.Size = new Size(34, 13);
                    m_biuController.Location = new Point(35, 28);
                    m_biuController.Size = new Size(58, 20);
                    m_colorPicker.Location = new Point(128, 53);
                    m_colorPicker.Size = new Size(44, 24);
                    Size = new Size(192, 80);
                }
                else
                {
                    m_SizeLabel.Location = new Point(0, 36);
                    m_SizeLabel.Size = new Size(26, 13);
                    m_FontName.Location = new Point(45, 1);
                    m_FontName.Size = new Size(142, 21);
                    m_FontSize.Location = new Point(45, 33);
                    m_FontSize.Size = new Size(47, 21);
                    m_ColorLabel.Location = new Point(153, 36);
                    m_ColorLabel.Size = new Size(30, 13);
                    m_biuController.Location = new Point(190, 2);
                    m_biuController.Size = new Size(58, 20);
                    m_colorPicker.Location = new Point(189, 33);
                    m_colorPicker.Size = new Size(59, 24);
                    Size = new Size(252, 56);
                }
                this.Invalidate();
            }
        }
        /// <summary>
        /// Also sets the style selector's Highlighted flag to the same value, then repaints.
        /// </summary>
        public bool ShowGradientBackground
        {
            get { return m_showGradientBackground; }
            set
            {
                m_showGradientBackground = value;
                m_biuController.Highlighted = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The setter pushes the font into the name box, size box and style selector with
        /// m_isUpdating raised, so their change events are ignored. The displayed size is cut to
        /// whole points: 10.5 shows as 10 and selects the list item 10, while the stored Font keeps
        /// 10.5 until the next edit.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font SelectedFont
        {
            get { return m_fontFamily; }
            set
            {
                m_isUpdating = true;
                m_fontFamily = value;
                m_FontName.SelectedItem = m_fontFamily.Name;
                m_FontName.Text = m_fontFamily.Name;
                m_FontSize.SelectedItem = (float)(int)m_fontFamily.Size;
                m_FontSize.Text = ((int)m_fontFamily.Size).ToString();
                m_biuController.Style = m_fontFamily.Style;
                m_isUpdating = false;
            }
        }

        /// <summary>
        /// Stores the colour and mirrors it to the colour button.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SelectedColor
        {
            get { return m_selectedColor; }
            set
            {
                m_selectedColor = value;
                m_colorPicker.SelectedColor = m_selectedColor;
            }
        }

        /// <summary>
        /// Mirrored to the colour button; this control only keeps the value for the getter.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DefaultColor
        {
            get { return m_defaultColor; }
            set {
                m_defaultColor = value;
                m_colorPicker.DefaultColor = value;
            }
        }
        #endregion

        #region Private Data Members
        /// <summary>
        /// Preset point sizes offered in the size list; other values can still be typed.
        /// </summary>
        static float[] FONT_SIZES = new float[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
        /// <summary>
        /// Shared by all instances. It stays null until the first constructor runs BeginLoadFonts,
        /// and the worker adds to it only while holding s_lockObject.
        /// </summary>
        static volatile List<string> s_cachedFonts;
        static object s_lockObject = new object();
        /// <summary>
        /// Non-null once the background scan has finished filling s_cachedFonts; the drop-down
        /// handler waits on it.
        /// </summary>
        static volatile object s_cacheInvalid = null;

        /// <summary>
        /// The current selection; null until SelectedFont is assigned.
        /// </summary>
        Font m_fontFamily = null;
		Color m_selectedColor, m_defaultColor;
		/// <summary>
		/// m_isUpdating is true only while the SelectedFont setter runs.
		/// </summary>
		bool m_displayCompact, m_isUpdating = false;

		// Events
		EventHandler m_selectedFontChanged, m_selectedColorChanged;

        /// <summary>
        /// The gradient background is on by default.
        /// </summary>
        bool m_showGradientBackground = true;

        IContainer m_components;
        Label m_FontLabel;
        Label m_SizeLabel;
        ComboBox m_FontName;
        ComboBox m_FontSize;
        Label m_ColorLabel;
        FontStyleSelector m_biuController;
        ColorPickerButton m_colorPicker;
        #endregion
    }
}
