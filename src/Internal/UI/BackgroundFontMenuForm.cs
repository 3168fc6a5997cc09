using System;
using System.Drawing;
using System.Windows.Forms;


namespace DravoTec.WinForms.Internal.UI
{
	/// <summary>
	/// This MenuContainer class is what embeds a control into a popup menu
	/// </summary>
	internal class BackgroundColorCtrl : MenuContainer<BackgroundColorForm>
	{
		public BackgroundColorCtrl()
		{
		}
	}

	/// <summary>
	/// This MenuContainer class is what embeds a control into a popup menu
	/// </summary>
	internal class BackgroundFontCtrl : MenuContainer<BackgroundFontMenuForm>
	{
		public BackgroundFontCtrl()
		{
		}
	}

	internal partial class BackgroundFontMenuForm : DropDownMenuForm
	{
		public BackgroundFontMenuForm()
		{
		}

		public override void LoadState(object pstate)
		{
			base.LoadState(pstate);
			// Give the picker its own copy so it never holds the chart's Font instance.
			m_fontPicker.SelectedFont = (Font)Chart.Font.Clone();
			m_fontPicker.SelectedColor = Chart.ForeColor;
		}

		public void ApplyChartFontAndColor(Object sender, EventArgs e)
		{
			// Runs on both font and colour changes, so both are reapplied each time; the clone
			// keeps the chart's Font separate from the picker's.
			ChangeFontFormatting(Chart, (Font)m_fontPicker.SelectedFont.Clone(), m_fontPicker.SelectedColor);
		}

		public override Size GetDefaultSize()
		{
			// Must match the size set in InitializeComponent.
			return new Size(240, 100);
		}

		public override void InitializeForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each value is assigned only when it differs, so an equal font or colour triggers no
		/// setter.
		/// </summary>
		internal static void ChangeFontFormatting(Chart here, Font pnewFont, Color pnewColor)
		{
			if (!here.Font.Equals(pnewFont))
			{
				here.Font = pnewFont;
			}

			if (here.ForeColor != pnewColor)
			{
				here.ForeColor = pnewColor;
			}
		}
	}
}
