/*
 * Drop-down panel that sets a chart's background to the palette defaults, a solid colour or a
 * two-colour gradient. LoadState fills the gradient list, copies the chart's current background
 * into the controls through LoadInfo, and only then attaches OnChanged to every control. OnChanged
 * detaches itself, pushes the control state into the chart through ApplyBackground, repaints,
 * rereads the chart with LoadInfo and reattaches, so the controls always mirror what the chart
 * holds. The gradient list's item order is shared between the cached option array, LoadInfo's
 * type-to-index mapping and OnChanged's index lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DravoTec.WinForms.Adornments;
using DravoTec.WinForms.Adornments.Internal;
using SysaVo.WinForms.Internal;
namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// Three radio buttons select the mode, colour pickers supply the colours, and a label paints a
	/// preview of the gradient.
	/// </summary>
	internal class BackgroundColorForm : DropDownMenuForm
	{
		/// <summary>
		/// Gradient taken from the chart by LoadInfo and painted into the preview label; it is
		/// assigned only when the chart's background is a GradientBackground.
		/// </summary>
		private GradientBackground m_background;
		/// <summary>
		/// Lazily built, shared by every instance; its order defines the list indices used by
		/// LoadInfo and OnChanged.
		/// </summary>
		private static BackgroundColorForm.GradientOption[] m_gradientStyles;
		private IContainer m_container;
		private Label m_gradientSample;
		private Label m_labelFrom;
		private Label m_labelTo;
		private RadioButton m_radioGradient;
		private RadioButton m_radioSolid;
		private RadioButton m_radioDefault;
		private Label m_separator3;
		private Label m_separator2;
		private Label m_separator1;
		private Label m_l1;
		private ColorPickerButton m_colorPickerFrom;
		private ColorPickerButton m_colorPickerTo;
		private ColorPickerButton m_colorPickerSolid;
		private IconListBox m_listGradients;
		/// <summary>
		/// Builds the four options on the first call and returns the same array afterwards, so
		/// indices stay stable: 0 Vertical, 1 ForwardDiagonal, 2 Horizontal, 3 BackwardDiagonal.
		/// </summary>
		internal static BackgroundColorForm.GradientOption[] BuildGradientOptions()
		{
			bool flag = BackgroundColorForm.m_gradientStyles == null;
			if (flag)
			{
				BackgroundColorForm.m_gradientStyles = new BackgroundColorForm.GradientOption[]
				{
					new BackgroundColorForm.GradientOption(GradientType.Vertical, "Vertical"),
					new BackgroundColorForm.GradientOption(GradientType.ForwardDiagonal, "Forward Diagonal"),
					new BackgroundColorForm.GradientOption(GradientType.Horizontal, "Horizontal"),
					new BackgroundColorForm.GradientOption(GradientType.BackwardDiagonal, "Backward Diagonal")
				};
			}
			return BackgroundColorForm.m_gradientStyles;
		}
		/// <summary>
		/// Copies the chart's background state into the controls: which radio is checked, the solid
		/// colour, the gradient colours and the selected gradient style.
		/// </summary>
		private void LoadInfo()
		{
			IFrameAmbient ambient = base.Chart;
			this.SetColor(base.Chart.BackColor);
			// A background that needs no serialising counts as the palette default, so the Default
			// radio is checked whatever object the chart holds.
			if (base.Chart.ShouldSerializeBackground())
			{
				if (base.Chart.Background is GradientBackground)
				{
					this.CheckDefaults(false);
					this.CheckSolid(false);
					this.CheckGradient(true);
				}
				else
				{
					this.CheckDefaults(false);
					this.CheckSolid(true);
					this.CheckGradient(false);
				}
			}
			else
			{
				this.CheckDefaults(true);
				this.CheckGradient(false);
				this.CheckSolid(false);
			}
			// Without a gradient the pickers are seeded with the element colours, so switching to
			// Gradient starts from AlternateBackground to Background.
			if (!(base.Chart.Background is GradientBackground))
			{
				this.SetGradientColors(((IDisplayAmbient)ambient).GetElementColor(ElementColor.AlternateBackground), ((IDisplayAmbient)ambient).GetElementColor(ElementColor.Background));
				return;
			}
			this.m_background = (GradientBackground)base.Chart.Background;
			// Stays -1 for a type outside the four cases; a SelectedIndex of -1 leaves no list
			// item selected.
			int num = -1;
			switch (this.m_background.Type)
			{
			case GradientType.Horizontal:
				num = 2;
				break;
			case GradientType.Vertical:
				num = 0;
				break;
			case GradientType.BackwardDiagonal:
				num = 3;
				break;
			case GradientType.ForwardDiagonal:
				num = 1;
				break;
			}
			this.m_colorPickerFrom.SelectedColor = this.m_background.ColorFrom;
			// An empty ColorTo is shown as the Background element colour, the same fallback
			// ApplyBackground uses.
			this.m_colorPickerTo.SelectedColor = this.m_background.ColorTo.IsEmpty ? ((IDisplayAmbient)base.Chart).GetElementColor(ElementColor.Background) : this.m_background.ColorTo;
			this.SelectGradientIndex(num);
			this.Draw();
		}
		private static void ShowBorder(Chart chart)
		{
			bool flag = chart.View3D.Enabled;
			if (flag)
			{
				chart.PlotAreaColor = Color.FromArgb(80, chart.PlotAreaColor);
			}
			else
			{
				chart.PlotAreaColor = Color.Transparent;
			}
		}
		/// <summary>
		/// Renders the gradient into an offscreen bitmap the size of rc, copies it normally or
		/// greyed when disabled, then outlines rc; with a null gradient only the outline is drawn.
		/// </summary>
		internal static void DrawGradientSample(Graphics g, Rectangle rc, GradientBackground gb, bool enabled)
		{
			Pen pen;
			if (enabled)
			{
				pen = SystemPens.ControlDark;
			}
			else
			{
				pen = SystemPens.InactiveBorder;
			}
			bool flag = gb != null;
			if (flag)
			{
				// A zero width or height in rc makes this Bitmap constructor throw
				// ArgumentException.
				Bitmap bitmap = new Bitmap(rc.Width, rc.Height);
				IAdornment adornment = gb;
				GraphicsEx graphicsEx = GraphicsEx.FromImage(bitmap);
				AdornmentInfo adornmentInfo = default(AdornmentInfo);
				adornmentInfo.clrExternal = Color.White;
				adornmentInfo.host = adornment.Host;
				PaintInfo paintInfo = default(PaintInfo);
				paintInfo.paintBar |= PaintBar.PreviewPaletteMode;
				paintInfo.adornment = adornment;
				paintInfo.adornmentInfo = adornmentInfo;
				paintInfo.gx = graphicsEx;
				adornment.Draw(AdornmentItem.All, graphicsEx, ref rc, ref adornmentInfo, ref paintInfo);
				graphicsEx.Graphics = null;
				bool flag2 = enabled;
				if (flag2)
				{
					g.DrawImage(bitmap, rc);
				}
				else
				{
					AlphaColors.DrawImageDisabled(g, bitmap, rc);
				}
				bitmap.Dispose();
			}
			// Width and height are reduced by one so the right and bottom edges of the outline
			// fall inside rc; for a 50 by 50 sample the rectangle spans pixels 0 through 49.
			g.DrawRectangle(pen, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
		}
		/// <summary>
		/// Writes a mode onto the chart: the default resets both background and back colour, solid
		/// sets both to one colour, and any call with useDefault and solidColor false takes the
		/// gradient path.
		/// </summary>
		internal static void ApplyBackground(Chart chart, bool useDefault, bool solidColor, bool useChartGradient, Color colorSolid, Color colorFrom, Color colorTo, GradientType calculatedGradientType)
		{
			if (useDefault)
			{
				chart.ResetBackground();
				chart.ResetBackColor();
				chart.Repaint(RepaintFlags.Invalidate | RepaintFlags.InvalidateFrame | RepaintFlags.ApplyToAll);
				return;
			}
			if (solidColor)
			{
				SolidBackground solidBackground = new SolidBackground(colorSolid);
				// Each property is assigned only when the new value differs from the chart's
				// current one.
				if (!solidBackground.Equals(chart.Background))
				{
					chart.Background = solidBackground;
				}
				bool flag4 = !colorSolid.Equals(chart.BackColor);
				if (flag4)
				{
					chart.BackColor = colorSolid;
				}
				return;
			}
			// An existing gradient is reused with its type changed; otherwise a new one is created
			// and hosted on the chart.
			GradientBackground gradientBackground = chart.Background as GradientBackground;
			bool flag5 = gradientBackground == null;
			if (flag5)
			{
				gradientBackground = new GradientBackground(calculatedGradientType);
				((IAdornment)gradientBackground).Host = chart;
			}
			else
			{
				gradientBackground.Type = calculatedGradientType;
			}
			chart.Background = gradientBackground;
			// An empty colour falls back to an element colour: Color.Empty for colorFrom gives the
			// AlternateBackground colour, for colorTo the Background colour.
			Color from = (!colorFrom.IsEmpty) ? colorFrom : ((IDisplayAmbient)chart).GetElementColor(ElementColor.AlternateBackground);
			if (!from.Equals(gradientBackground.ColorFrom))
			{
				gradientBackground.ColorFrom = from;
			}
			Color to = (!colorTo.IsEmpty) ? colorTo : ((IDisplayAmbient)chart).GetElementColor(ElementColor.Background);
			if (!to.Equals(gradientBackground.ColorTo))
			{
				gradientBackground.ColorTo = to;
			}
		}
		/// <summary>
		/// Sets the visible captions from the ambient string table by key.
		/// </summary>
		protected override void LoadStrings(IAmbient ambient)
		{
			this.m_labelFrom.Text = ambient.GetStringFromTable("From");
			this.m_labelTo.Text = ambient.GetStringFromTable("To");
			this.m_radioGradient.Text = ambient.GetStringFromTable("Gradient");
			this.m_radioSolid.Text = ambient.GetStringFromTable("SolidColor");
			this.m_radioDefault.Text = ambient.GetStringFromTable("PaletteDefaults");
			this.m_l1.Text = ambient.GetStringFromTable("ChooseChartBackground");
		}
		public BackgroundColorForm()
		{
		}
		/// <summary>
		/// Order matters: the list must hold its items before LoadInfo selects one, and handlers
		/// are attached last so that the loading itself never calls OnChanged.
		/// </summary>
		public override void LoadState(object state)
		{
			base.LoadState(state);
			this.AddGradientStylesTo(BackgroundColorForm.BuildGradientOptions());
			this.LoadInfo();
			this.m_colorPickerSolid.DefaultColor = ((IDisplayAmbient)base.Chart).GetElementColor(ElementColor.Background);
			this.m_colorPickerTo.DefaultColor = ((IDisplayAmbient)base.Chart).GetElementColor(ElementColor.Background);
			this.m_colorPickerFrom.DefaultColor = ((IDisplayAmbient)base.Chart).GetElementColor(ElementColor.AlternateBackground);
			this.m_colorPickerSolid.Palette = base.Chart.Palette;
			this.m_colorPickerFrom.Palette = base.Chart.Palette;
			this.m_colorPickerTo.Palette = base.Chart.Palette;
			this.EnableForm();
		}
		private void EnableForm()
		{
			this.m_radioDefault.CheckedChanged += new EventHandler(this.OnChanged);
			this.m_radioSolid.CheckedChanged += new EventHandler(this.OnChanged);
			this.m_radioGradient.CheckedChanged += new EventHandler(this.OnChanged);
			this.m_colorPickerSolid.SelectedColorChanged += new EventHandler(this.OnChanged);
			this.m_colorPickerFrom.SelectedColorChanged += new EventHandler(this.OnChanged);
			this.m_colorPickerTo.SelectedColorChanged += new EventHandler(this.OnChanged);
			this.m_listGradients.SelectedIndexChanged += new EventHandler(this.OnChanged);
		}
		/// <summary>
		/// Removing with a new delegate works because delegates compare equal when target and
		/// method match.
		/// </summary>
		private void DisableForm()
		{
			this.m_radioDefault.CheckedChanged -= new EventHandler(this.OnChanged);
			this.m_radioSolid.CheckedChanged -= new EventHandler(this.OnChanged);
			this.m_radioGradient.CheckedChanged -= new EventHandler(this.OnChanged);
			this.m_colorPickerSolid.SelectedColorChanged -= new EventHandler(this.OnChanged);
			this.m_colorPickerFrom.SelectedColorChanged -= new EventHandler(this.OnChanged);
			this.m_colorPickerTo.SelectedColorChanged -= new EventHandler(this.OnChanged);
			this.m_listGradients.SelectedIndexChanged -= new EventHandler(this.OnChanged);
		}
		private void AddGradientStylesTo(IEnumerable<BackgroundColorForm.GradientOption> styles)
		{
			// The items are added only once; a repeated LoadState keeps the existing list.
			bool flag = this.m_listGradients.Items.Count > 0;
			if (!flag)
			{
				foreach (BackgroundColorForm.GradientOption value in styles)
				{
					this.m_listGradients.Items.Add(value);
				}
				// Splits the list into two columns: a width of 226 gives a ColumnWidth of 112.
				this.m_listGradients.ColumnWidth = (this.m_listGradients.Width - 1) / 2;
				this.m_listGradients.ItemHeight = AlphaColors.Scale(23);
			}
		}
		private void SetColor(Color col)
		{
			this.m_colorPickerSolid.SelectedColor = col;
		}
		private void CheckDefaults(bool check)
		{
			this.m_radioDefault.Checked = check;
		}
		private void CheckSolid(bool check)
		{
			// The solid picker is enabled only while its radio is checked; CheckGradient does the
			// same for the gradient controls.
			this.m_colorPickerSolid.Enabled = check;
			this.m_radioSolid.Checked = check;
		}
		private void CheckGradient(bool check)
		{
			this.m_radioGradient.Checked = check;
			this.m_labelFrom.Enabled = check;
			this.m_colorPickerFrom.Enabled = check;
			this.m_labelTo.Enabled = check;
			this.m_colorPickerTo.Enabled = check;
			this.m_gradientSample.Enabled = check;
			this.m_listGradients.Enabled = check;
		}
		private void SelectGradientIndex(int index)
		{
			this.m_listGradients.SelectedIndex = index;
		}
		private void SetGradientColors(Color from, Color to)
		{
			this.m_colorPickerTo.SelectedColor = to;
			this.m_colorPickerFrom.SelectedColor = from;
		}
		/// <summary>
		/// Applies the current control state to the chart whenever any control changes, then
		/// resynchronises the controls from the chart.
		/// </summary>
		private void OnChanged(object sender, EventArgs e)
		{
			RadioButton radioButton = sender as RadioButton;
			// Switching radios raises CheckedChanged on both the button losing its check and the
			// one gaining it; only the checked button proceeds, so the chart is updated once.
			bool flag = radioButton != null && !radioButton.Checked;
			if (flag)
			{
				return;
			}
			// Detaching first keeps the programmatic control changes made by LoadInfo below from
			// re-entering this handler.
			this.DisableForm();
			// With no selection the gradient defaults to Vertical; otherwise the index picks from
			// the cached array, e.g. index 2 gives Horizontal.
			bool flag2 = this.m_listGradients.SelectedIndex < 0;
			GradientType type;
			if (flag2)
			{
				type = GradientType.Vertical;
			}
			else
			{
				type = BackgroundColorForm.BuildGradientOptions()[this.m_listGradients.SelectedIndex].Type;
			}
			BackgroundColorForm.ApplyBackground(base.Chart, this.m_radioDefault.Checked, this.m_radioSolid.Checked, this.m_radioGradient.Checked, this.m_colorPickerSolid.SelectedColor, this.m_colorPickerFrom.SelectedColor, this.m_colorPickerTo.SelectedColor, type);
			this.m_listGradients.Invalidate();
			this.Draw();
			base.Chart.Invalidate();
			this.LoadInfo();
			this.EnableForm();
		}
		private void Draw()
		{
			this.m_gradientSample.Invalidate();
		}
		/// <summary>
		/// Paints the preview from m_background, greyed when the sample label is disabled.
		/// </summary>
		private void OnGradientSamplePaint(object sender, PaintEventArgs e)
		{
			BackgroundColorForm.DrawGradientSample(e.Graphics, this.m_gradientSample.ClientRectangle, this.m_background, this.m_gradientSample.Enabled);
		}
		public override Size DefaultSize
		{
			get
			{
				// Matches the size set in InitializeComponent.
				return new Size(274, 276);
			}
		}
		public override void InitializeForm()
		{
			// Sets the paint styles before the child controls are created.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
			this.InitializeComponent();
		}
		protected override void Dispose(bool disposing)
		{
			bool flag = disposing && this.m_container != null;
			if (flag)
			{
				this.m_container.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Each SetChildIndex call moves its control to index 0, so the last one called, the
		/// gradient list, ends up at the front of the z-order.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_gradientSample = new Label();
			this.m_labelFrom = new Label();
			this.m_labelTo = new Label();
			this.m_radioGradient = new RadioButton();
			this.m_radioSolid = new RadioButton();
			this.m_radioDefault = new RadioButton();
			this.m_separator3 = new Label();
			this.m_separator2 = new Label();
			this.m_separator1 = new Label();
			this.m_l1 = new Label();
			this.m_colorPickerFrom = new ColorPickerButton();
			this.m_colorPickerTo = new ColorPickerButton();
			this.m_colorPickerSolid = new ColorPickerButton();
			this.m_listGradients = new IconListBox();
			base.SuspendLayout();
			this.m_gradientSample.BackColor = Color.Transparent;
			this.m_gradientSample.Enabled = false;
			this.m_gradientSample.Location = new Point(206, 194);
			this.m_gradientSample.Name = "m_gradientSample";
			this.m_gradientSample.Size = new Size(50, 50);
			this.m_gradientSample.TabIndex = 26;
			this.m_gradientSample.Paint += new PaintEventHandler(this.OnGradientSamplePaint);
			this.m_labelFrom.AutoSize = true;
			this.m_labelFrom.BackColor = Color.Transparent;
			this.m_labelFrom.Enabled = false;
			this.m_labelFrom.Location = new Point(28, 199);
			this.m_labelFrom.Name = "m_labelFrom";
			this.m_labelFrom.Size = new Size(33, 13);
			this.m_labelFrom.TabIndex = 25;
			this.m_labelTo.AutoSize = true;
			this.m_labelTo.BackColor = Color.Transparent;
			this.m_labelTo.Enabled = false;
			this.m_labelTo.Location = new Point(41, 227);
			this.m_labelTo.Name = "m_labelTo";
			this.m_labelTo.Size = new Size(23, 13);
			this.m_labelTo.TabIndex = 27;
			this.m_radioGradient.AutoSize = true;
			this.m_radioGradient.BackColor = Color.Transparent;
			this.m_radioGradient.Location = new Point(14, 103);
			this.m_radioGradient.Name = "m_radioGradient";
			this.m_radioGradient.Size = new Size(65, 17);
			this.m_radioGradient.TabIndex = 24;
			this.m_radioGradient.UseVisualStyleBackColor = false;
			this.m_radioSolid.AutoSize = true;
			this.m_radioSolid.BackColor = Color.Transparent;
			this.m_radioSolid.Location = new Point(14, 71);
			this.m_radioSolid.Name = "m_radioSolid";
			this.m_radioSolid.Size = new Size(75, 17);
			this.m_radioSolid.TabIndex = 22;
			this.m_radioSolid.UseVisualStyleBackColor = false;
			this.m_radioDefault.AutoSize = true;
			this.m_radioDefault.BackColor = Color.Transparent;
			this.m_radioDefault.Location = new Point(14, 39);
			this.m_radioDefault.Name = "m_radioDefault";
			this.m_radioDefault.Size = new Size(100, 17);
			this.m_radioDefault.TabIndex = 20;
			this.m_radioDefault.UseVisualStyleBackColor = false;
			this.m_separator3.BackColor = SystemColors.ControlDark;
			this.m_separator3.Location = new Point(4, 95);
			this.m_separator3.Margin = new Padding(3, 2, 3, 3);
			this.m_separator3.Name = "separator3";
			this.m_separator3.Size = new Size(266, 1);
			this.m_separator3.TabIndex = 23;
			this.m_separator2.BackColor = SystemColors.ControlDark;
			this.m_separator2.Location = new Point(4, 63);
			this.m_separator2.Name = "separator2";
			this.m_separator2.Size = new Size(266, 1);
			this.m_separator2.TabIndex = 21;
			this.m_separator1.BackColor = SystemColors.ControlDark;
			this.m_separator1.Location = new Point(4, 31);
			this.m_separator1.Name = "separator1";
			this.m_separator1.Size = new Size(266, 1);
			this.m_separator1.TabIndex = 19;
			this.m_l1.AutoSize = true;
			this.m_l1.BackColor = Color.Transparent;
			this.m_l1.Location = new Point(7, 8);
			this.m_l1.Margin = new Padding(3, 3, 3, 2);
			this.m_l1.Name = "label1";
			this.m_l1.Size = new Size(132, 13);
			this.m_l1.TabIndex = 18;
			this.m_colorPickerFrom.BackColor = SystemColors.Control;
			this.m_colorPickerFrom.DefaultColor = Color.Empty;
			this.m_colorPickerFrom.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
			this.m_colorPickerFrom.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
			this.m_colorPickerFrom.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
			this.m_colorPickerFrom.FlatAppearance.MouseOverBackColor = SystemColors.Control;
			this.m_colorPickerFrom.FlatStyle = FlatStyle.Flat;
			this.m_colorPickerFrom.Font = new Font("Microsoft Sans Serif", 8.25f);
			this.m_colorPickerFrom.Location = new Point(67, 194);
			this.m_colorPickerFrom.Name = "m_colorPickerFrom";
			this.m_colorPickerFrom.Palette = null;
			this.m_colorPickerFrom.SelectedColor = Color.Empty;
			this.m_colorPickerFrom.Size = new Size(72, 23);
			this.m_colorPickerFrom.TabIndex = 28;
			this.m_colorPickerFrom.UseVisualStyleBackColor = false;
			this.m_colorPickerTo.BackColor = SystemColors.Control;
			this.m_colorPickerTo.DefaultColor = Color.Empty;
			this.m_colorPickerTo.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
			this.m_colorPickerTo.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
			this.m_colorPickerTo.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
			this.m_colorPickerTo.FlatAppearance.MouseOverBackColor = SystemColors.Control;
			this.m_colorPickerTo.FlatStyle = FlatStyle.Flat;
			this.m_colorPickerTo.Font = new Font("Microsoft Sans Serif", 8.25f);
			this.m_colorPickerTo.Location = new Point(67, 222);
			this.m_colorPickerTo.Name = "m_colorPickerTo";
			this.m_colorPickerTo.Palette = null;
			this.m_colorPickerTo.SelectedColor = Color.Empty;
			this.m_colorPickerTo.Size = new Size(72, 23);
			this.m_colorPickerTo.TabIndex = 29;
			this.m_colorPickerTo.UseVisualStyleBackColor = false;
			this.m_colorPickerSolid.BackColor = SystemColors.Control;
			this.m_colorPickerSolid.DefaultColor = Color.Empty;
			this.m_colorPickerSolid.FlatAppearance.BorderColor = Color.FromArgb(180, 180, 180);
			this.m_colorPickerSolid.FlatAppearance.CheckedBackColor = Color.FromArgb(203, 217, 240);
			this.m_colorPickerSolid.FlatAppearance.MouseDownBackColor = Color.FromArgb(203, 217, 240);
			this.m_colorPickerSolid.FlatAppearance.MouseOverBackColor = SystemColors.Control;
			this.m_colorPickerSolid.FlatStyle = FlatStyle.Flat;
			this.m_colorPickerSolid.Font = new Font("Microsoft Sans Serif", 8.25f);
			this.m_colorPickerSolid.Location = new Point(184, 68);
			this.m_colorPickerSolid.Name = "m_colorPickerSolid";
			this.m_colorPickerSolid.Palette = null;
			this.m_colorPickerSolid.SelectedColor = Color.Empty;
			this.m_colorPickerSolid.Size = new Size(72, 23);
			this.m_colorPickerSolid.TabIndex = 31;
			this.m_colorPickerSolid.UseVisualStyleBackColor = false;
			this.m_listGradients.BackColor = SystemColors.Control;
			this.m_listGradients.BorderStyle = BorderStyle.None;
			this.m_listGradients.DrawMode = DrawMode.OwnerDrawFixed;
			this.m_listGradients.FormattingEnabled = true;
			this.m_listGradients.SelectionMode = SelectionMode.One;
			this.m_listGradients.IntegralHeight = false;
			this.m_listGradients.Location = new Point(28, 125);
			this.m_listGradients.MultiColumn = true;
			this.m_listGradients.Name = "m_listGradients";
			this.m_listGradients.Size = new Size(226, 63);
			this.m_listGradients.TabIndex = 32;
			base.Controls.Add(this.m_listGradients);
			base.Controls.Add(this.m_colorPickerSolid);
			base.Controls.Add(this.m_colorPickerTo);
			base.Controls.Add(this.m_colorPickerFrom);
			base.Controls.Add(this.m_gradientSample);
			base.Controls.Add(this.m_labelFrom);
			base.Controls.Add(this.m_labelTo);
			base.Controls.Add(this.m_radioGradient);
			base.Controls.Add(this.m_radioSolid);
			base.Controls.Add(this.m_radioDefault);
			base.Controls.Add(this.m_separator3);
			base.Controls.Add(this.m_separator2);
			base.Controls.Add(this.m_separator1);
			base.Controls.Add(this.m_l1);
			base.Name = "BackgroundColorForm";
			base.Size = new Size(274, 276);
			base.Controls.SetChildIndex(this.m_l1, 0);
			base.Controls.SetChildIndex(this.m_separator1, 0);
			base.Controls.SetChildIndex(this.m_separator2, 0);
			base.Controls.SetChildIndex(this.m_separator3, 0);
			base.Controls.SetChildIndex(this.m_radioDefault, 0);
			base.Controls.SetChildIndex(this.m_radioSolid, 0);
			base.Controls.SetChildIndex(this.m_radioGradient, 0);
			base.Controls.SetChildIndex(this.m_labelTo, 0);
			base.Controls.SetChildIndex(this.m_labelFrom, 0);
			base.Controls.SetChildIndex(this.m_gradientSample, 0);
			base.Controls.SetChildIndex(this.m_colorPickerFrom, 0);
			base.Controls.SetChildIndex(this.m_colorPickerTo, 0);
			base.Controls.SetChildIndex(this.m_colorPickerSolid, 0);
			base.Controls.SetChildIndex(this.m_listGradients, 0);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
		/// <summary>
		/// Pairs a gradient type with the display text shown in the gradient list.
		/// </summary>
		internal class GradientOption
		{
			private GradientType gradientType;
			private string name;
			public GradientType Type
			{
				get
				{
					return this.gradientType;
				}
				private set
				{
					this.gradientType = value;
				}
			}
			public string Name
			{
				get
				{
					return this.name;
				}
				private set
				{
					this.name = value;
				}
			}
			public GradientOption(GradientType gradientType, string name)
			{
				this.Type = gradientType;
				this.Name = name;
			}
			/// <summary>
			/// Returns the display name, which is what a list shows for an item by default.
			/// </summary>
			public override string ToString()
			{
				return this.Name;
			}
		}
	}
}
