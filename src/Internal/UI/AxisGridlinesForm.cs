/*
 * Edits an axis's gridline settings: a strip of preset images picks which of the interlaced, major
 * and minor gridlines are shown, and the color, style and width controls edit the ones shown.
 * LoadState copies the model into the controls and then hooks their change events. An edit to a
 * control goes through UpdateAxis into StoreGridValues. Picking a preset goes through UpdateModel
 * into ApplyGridMode, and then the controls are reloaded with the events unhooked. All of these
 * read and write the Grids of the Axis reached through DataContext.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using SysaVo.DravoTec;
using SysaVo.WinForms.Controls;

using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.Serialization;

using DravoTec.WinForms.Internal.Serialization;


namespace DravoTec.WinForms.Internal.UI
{
	internal partial class AxisGridlinesForm : DropDownMenuForm
	{
        #region Overrides

        public override void InitializeForm()
        {
            // The designer code creates m_presetsScrollPanel, so it has to run before the image
            // strip is added to that panel.
            this.InitializeComponent();

            // The position of each image in this strip is the index that ApplyGridMode turns into
            // visibility flags, so the images and the cases 0 to 5 must stay in the same order.
            m_presetsScrollPanel.AddImageStrip(Properties.Resources.GridLinesPresets);

        }

        /// <summary>
        /// The major and minor groups use the same table keys for Color, Style and Width, so their
        /// labels always read alike.
        /// </summary>
        protected override void LoadStrings(IAmbient a_ambient)
        {
            this.m_majorGridlinesLabel.Text = a_ambient.GetStringFromTable("MajorGridlines");
            this.m_majorColorLabel.Text = a_ambient.GetStringFromTable("Color");
            this.m_majorStyleLabel.Text = a_ambient.GetStringFromTable("Style");
            this.m_majorWidthLabel.Text = a_ambient.GetStringFromTable("Width");

            this.m_minorGridlinesLabel.Text = a_ambient.GetStringFromTable("MinorGridlines");
            this.m_minorColorLabel.Text = a_ambient.GetStringFromTable("Color");
            this.m_minorWidthLabel.Text = a_ambient.GetStringFromTable("Width");
            this.m_minorStyleLabel.Text = a_ambient.GetStringFromTable("Style");

            this.m_interlacedGridColorLabel.Text = a_ambient.GetStringFromTable("InterlacedColor");

        }

        /// <summary>
        /// The controls are filled before the handlers are attached, so setting them from the model
        /// does not raise UpdateAxis and write the same values straight back.
        /// </summary>
        public override void LoadState(object o)
        {
            base.LoadState(o);

            this.InitializeUIFromModel();
            this.SubscribeChangeEvents();
        }

		public override Size DefaultSize
		{
			get
			{
				// Same size as the one InitializeComponent gives the form.
				return new Size(273, 231);
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);

        }

		#endregion

        #region Utilities

        /// <summary>
        /// Writes only values that differ from the stored ones, and only for a gridline set that is
        /// visible. For example, with Major.Visible false, a new major color is ignored and
        /// Major.Color keeps its old value. The interlaced color is written whether or not
        /// Interlaced is set.
        /// </summary>
        internal static void StoreGridValues(Grids a_gridlinesStore, Color a_majorColor, Color a_minorColor,
            System.Drawing.Drawing2D.DashStyle a_majorStyle, System.Drawing.Drawing2D.DashStyle a_minorStyle,
            int a_majorWidth, int a_minorWidth, Color a_interlaceColor)
        {
            if (a_gridlinesStore.Major.Visible)
            {
                if (a_gridlinesStore.Major.Color != a_majorColor)
                {
                    a_gridlinesStore.Major.Color = a_majorColor;
                }

                if (a_gridlinesStore.Major.Style != a_majorStyle)
                {
                    a_gridlinesStore.Major.Style = a_majorStyle;
                }

                if (a_gridlinesStore.Major.Width != a_majorWidth)
                {
                    a_gridlinesStore.Major.Width = a_majorWidth;
                }
            }

            if (a_gridlinesStore.Minor.Visible)
            {
                if (a_gridlinesStore.Minor.Color != a_minorColor)
                {
                    a_gridlinesStore.Minor.Color = a_minorColor;
                }

                if (a_gridlinesStore.Minor.Style != a_minorStyle)
                {
                    a_gridlinesStore.Minor.Style = a_minorStyle;
                }

                if (a_gridlinesStore.Minor.Width != a_minorWidth)
                {
                    a_gridlinesStore.Minor.Width = a_minorWidth;
                }
            }

            if (a_gridlinesStore.InterlacedColor != a_interlaceColor)
            {
                a_gridlinesStore.InterlacedColor = a_interlaceColor;
            }
        }


        /// <summary>
        /// Bit 0 of the index turns interlacing on. Indexes 2 to 3 show the major gridlines only,
        /// and 4 to 5 show both major and minor. Minor gridlines are never turned on without major
        /// ones. Any index outside 0 to 5 leaves the Grids unchanged.
        /// </summary>
        internal static void ApplyGridMode(Grids a_gridlinesStore, int a_selectedIndex)
        {
            switch (a_selectedIndex)
            {
                case 0:
                    a_gridlinesStore.Interlaced = false;
                    a_gridlinesStore.Major.Visible = false;
                    a_gridlinesStore.Minor.Visible = false;                    
                    break;

                case 1:
                    a_gridlinesStore.Interlaced = true;
                    a_gridlinesStore.Major.Visible = false;
                    a_gridlinesStore.Minor.Visible = false;
                    break;

                case 2:
                    a_gridlinesStore.Interlaced = false;
                    a_gridlinesStore.Major.Visible = true;
                    a_gridlinesStore.Minor.Visible = false;
                    break;

                case 3:
                    a_gridlinesStore.Interlaced = true;
                    a_gridlinesStore.Major.Visible = true;
                    a_gridlinesStore.Minor.Visible = false;
                    break;

                case 4:
                    a_gridlinesStore.Interlaced = false;
                    a_gridlinesStore.Major.Visible = true;
                    a_gridlinesStore.Minor.Visible = true;
                    break;

                case 5:
                    a_gridlinesStore.Interlaced = true;
                    a_gridlinesStore.Major.Visible = true;
                    a_gridlinesStore.Minor.Visible = true;
                    break;
            }

        }
        #endregion

        #region Helpers

        private void InitializeUIFromModel()
        {
            // Builds the reverse of ApplyGridMode: interlaced adds 1, visible minor gridlines add
            // 4, and otherwise visible major gridlines add 2. For example, interlaced with minor
            // gridlines gives 1 + 4 = 5. A model with minor visible and major hidden also gives 4
            // or 5, and ApplyGridMode maps those indexes to major visible.
            int value = this.ModelAxis.Grids.Interlaced ? 1 : 0;

            if (this.ModelAxis.Grids.Minor.Visible)
            {
                value += 4;
            }
            else if (this.ModelAxis.Grids.Major.Visible)
            {
                value += 2;
            }

            m_presetsScrollPanel.SetIndex(value);

            this.m_majorColorPicker.SelectedColor = this.ModelAxis.Grids.Major.Color;

            // A stored width below 1, such as 0, is shown as 1 without changing the model. The
            // next UpdateAxis then stores 1 if that gridline set is visible.
            this.m_majorLineWidthDropdown.SelectedValue = ((this.ModelAxis.Grids.Major.Width > 1) ? this.ModelAxis.Grids.Major.Width : 1);

            this.m_minorColorPicker.SelectedColor = this.ModelAxis.Grids.Minor.Color;

            this.m_minorLineWidthDropdown.SelectedValue = ((this.ModelAxis.Grids.Minor.Width > 1) ? this.ModelAxis.Grids.Minor.Width : 1);
            this.m_interlacedColorPicker.SelectedColor = this.ModelAxis.Grids.InterlacedColor;

            this.m_minorLineStyleDropdown.SelectedValue = this.ModelAxis.Grids.Minor.Style;
            this.m_majorLineStyleDropdown.SelectedValue = this.ModelAxis.Grids.Major.Style;

            this.UpdatePanelVisibility();

        }

        private void UpdatePanelVisibility()
        {
            // Each Parent is the panel that holds the whole group (panel1, panel3 or panel4), so a
            // hidden gridline kind hides its label and its controls together.
            this.m_majorColorPicker.Parent.Visible = this.ModelAxis.Grids.Major.Visible;
            this.m_minorColorPicker.Parent.Visible = this.ModelAxis.Grids.Minor.Visible;
            this.m_interlacedColorPicker.Parent.Visible = this.ModelAxis.Grids.Interlaced;
        }

        protected void SubscribeChangeEvents()
        {
            this.m_majorColorPicker.SelectedColorChanged += new EventHandler(UpdateAxis);
            this.m_majorLineStyleDropdown.SelectedValueChanged += new EventHandler(UpdateAxis);
            this.m_majorLineWidthDropdown.SelectedValueChanged += new EventHandler(UpdateAxis);
            this.m_minorColorPicker.SelectedColorChanged += new EventHandler(UpdateAxis);
            this.m_minorLineStyleDropdown.SelectedValueChanged += new EventHandler(UpdateAxis);
            this.m_minorLineWidthDropdown.SelectedValueChanged += new EventHandler(UpdateAxis);
            // The preset panel takes its handler through a method instead of an event.
            this.m_presetsScrollPanel.AddSelectionChanged(new EventHandler(UpdateModel));
            this.m_interlacedColorPicker.SelectedColorChanged += new EventHandler(UpdateAxis);
        }

        protected void UnsubscribeChangeEvents()
        {
            // A new delegate removes the handler that += attached, because delegates compare equal
            // when their target and method match.
            this.m_majorColorPicker.SelectedColorChanged -= new EventHandler(UpdateAxis);
            this.m_majorLineStyleDropdown.SelectedValueChanged -= new EventHandler(UpdateAxis);
            this.m_majorLineWidthDropdown.SelectedValueChanged -= new EventHandler(UpdateAxis);
            this.m_minorColorPicker.SelectedColorChanged -= new EventHandler(UpdateAxis);
            this.m_minorLineStyleDropdown.SelectedValueChanged -= new EventHandler(UpdateAxis);
            this.m_minorLineWidthDropdown.SelectedValueChanged -= new EventHandler(UpdateAxis);
            this.m_presetsScrollPanel.RemoveSelectionChanged(new EventHandler(UpdateModel));
            this.m_interlacedColorPicker.SelectedColorChanged -= new EventHandler(UpdateAxis);
        }

        private Axis ModelAxis
        {
            get
            {
                // DataContext must be an AxisScale here, or the cast throws InvalidCastException.
                return ((AxisScale)(this.DataContext)).Axis;
            }
        }


        #endregion

        #region Callbacks

        private void UpdateAxis(object sender, EventArgs e)
        {
            // The unboxing casts expect the style dropdowns to hold a DashStyle and the width
            // dropdowns to hold an int. Any other boxed type throws InvalidCastException.
            StoreGridValues(
                    ModelAxis.Grids,
                    this.m_majorColorPicker.SelectedColor,
                    this.m_minorColorPicker.SelectedColor,
                    (System.Drawing.Drawing2D.DashStyle)this.m_majorLineStyleDropdown.SelectedValue,
                    (System.Drawing.Drawing2D.DashStyle)this.m_minorLineStyleDropdown.SelectedValue,
                    (int)this.m_majorLineWidthDropdown.SelectedValue,
                    (int)this.m_minorLineWidthDropdown.SelectedValue,
                    this.m_interlacedColorPicker.SelectedColor);

            this.UpdatePanelVisibility();
        }

        private void UpdateModel(object sender, EventArgs e)
        {
            // The preset is applied to the model first, and then the controls are reloaded from
            // it. Events stay unhooked during the reload, so SetIndex and the control setters do
            // not start UpdateAxis or UpdateModel again.
            ApplyGridMode(ModelAxis.Grids, m_presetsScrollPanel.GetIndex());

            this.UnsubscribeChangeEvents();
            this.InitializeUIFromModel();
            this.SubscribeChangeEvents();
        }
       
        #endregion
    }
}
