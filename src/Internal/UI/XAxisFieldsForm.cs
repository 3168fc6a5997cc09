/*
 * Edits one chart data field shown as an X-axis menu item: its display name, X-axis preference,
 * usage and related field. LoadState turns the incoming state into an AxisX, takes the XAxisField
 * menu item that hosts the form and its source field, then fills every control with the listeners
 * detached. The handlers then write each user choice straight into the field's extended chart
 * settings. The copy button adds a unique copy of the field to the chart's data fields and a
 * matching menu item. InitializeForm has to run before LoadState, because the loaders and
 * listeners use controls created in InitializeComponent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SysaVo.WinForms;
using SysaVo.WinForms.Data;
using SysaVo.WinForms.Internal;
using SysaVo.WinForms.Internal.UI;

namespace DravoTec.WinForms.Internal.UI
{
    internal class XAxisFieldsForm : DropDownMenuForm
    {
        #region "Fields"

        private IContainer components;
        private Panel panel1;
        private Label label4;
        private Panel panel2;
        private Label label1;
        private DropDownImageButton m_dropDownXAxisPreference;
        private Panel panel3;
        private Label label2;
        private DropDownImageButton m_dropDownUsage;
        private Panel m_panelRelatedField;
        private Label label3;
        private DropDownImageButton m_dropDownRelatedField;
        private Panel panel5;
        private System.Windows.Forms.Button m_buttonCopy;
        private System.Windows.Forms.TextBox m_textBoxDisplayName;

        /// <summary>
        /// The menu item that hosts this form, set in LoadState; it supplies the chart, the paint
        /// holder and the menu item list.
        /// </summary>
        private XAxisField m_itemContainer;
        /// <summary>
        /// The field being edited; every handler writes to its extended chart settings.
        /// </summary>
        private DataField m_dataType;
        /// <summary>
        /// Axis resolved by LoadState from the incoming state.
        /// </summary>
        private AxisX m_axis;

        #endregion
        #region "Init"

        public XAxisFieldsForm() : base()
        { }

        /// <summary>
        /// Builds the child controls; until this runs, all control fields are null.
        /// </summary>
        public override void InitializeForm()
        {
            InitializeComponent();
        }

        #endregion
        #region "Functions"

        void AttachListeners()
        {
            this.m_buttonCopy.Click += new EventHandler(OnClickCreateCopy);
            this.m_textBoxDisplayName.TextChanged += new EventHandler(OnTextChangedDisplayName);
            this.m_dropDownUsage.SelectedValueChanged += new EventHandler(OnDropDownValueChangedUsage);
            this.m_dropDownRelatedField.SelectedValueChanged += new EventHandler(OnDropDownValueChangedRelatedField);
            this.m_dropDownXAxisPreference.SelectedValueChanged += new EventHandler(OnDropDownValueChangedPreference);
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal when they share
        /// a target and method. LoadState calls this before each load, so repeated loads never
        /// subscribe a handler twice.
        /// </summary>
        void DetachListeners()
        {
            this.m_buttonCopy.Click -= new EventHandler(OnClickCreateCopy);
            this.m_textBoxDisplayName.TextChanged -= new EventHandler(OnTextChangedDisplayName);
            this.m_dropDownUsage.SelectedValueChanged -= new EventHandler(OnDropDownValueChangedUsage);
            this.m_dropDownRelatedField.SelectedValueChanged -= new EventHandler(OnDropDownValueChangedRelatedField);
            this.m_dropDownXAxisPreference.SelectedValueChanged -= new EventHandler(OnDropDownValueChangedPreference);
        }

        /// <summary>
        /// Builds an XAxisField for the field at its index in the chart's data fields and places it
        /// at the end of the leading group of items. With items [X0, X1, S, Y0], where S is the
        /// first item with AfterSeparator set, the new item goes in at index 2, giving [X0, X1,
        /// new, S, Y0].
        /// </summary>
        void AddItemToParent(DataField dataType)
        {            
            List<IContextMenuItem> items = m_itemContainer.MenuItem.MenuItems;

            IContextMenuItem itemSender = new XAxisField(dataType, m_itemContainer.GetChart().DataSourceSettings.DataFields.IndexOf(dataType), m_itemContainer.GetPaintHolder());
            itemSender.Menu = m_itemContainer.MenuItem;

			// Ensure contiguous group of XAxes
            for (int countToAdd = 0; countToAdd < items.Count; countToAdd++)
            {
				if (items[countToAdd].AfterSeparator)
				{
                    items.Insert(countToAdd, itemSender);
                    break;
				}
            }

            // The loop inserted nothing when no item sits after a separator, so the new item is
            // appended.
            if (!items.Contains(itemSender))
            {
                items.Add(itemSender);
            }

            // Positions are recomputed because the list changed.
            m_itemContainer.MenuItem.RecalcItemLocation();
        }

        /// <summary>
        /// Lists the other visible fields from the same container as candidates for the related
        /// field. It preselects the one whose ID equals the stored RelatedFieldId, and leaves the
        /// selection null when none match.
        /// </summary>
        void LoadRelatedFields()
        {
            m_dropDownRelatedField.Items.Clear();
            m_dropDownRelatedField.SelectedValue = null;
			ExtendedDataFieldChartSettings settings = DataFieldChartExtensions.GetChartExtendedSettings(m_dataType);
			// Visibility is set before the early return, so a usage other than XValue hides the
			// row and leaves the list empty.
			m_panelRelatedField.Visible = settings.Usage == DataFieldUsage.XValue;
            if (!m_panelRelatedField.Visible)
            {
                return;
            }

            SysaVo.WinForms.Data.Internal.IDataFieldContainer container = ((SysaVo.WinForms.Data.Internal.IDataFieldEx)m_dataType).Container;
            foreach (DataField dataField in container.DataFields)
            {
                // The edited field itself and hidden fields are never offered.
                if (dataField.Equals(m_dataType) || !dataField.Visible)
                {
                    continue;
                }

                DropDownButtonOption option = new DropDownButtonOption();
                option.Value = dataField;
                option.Text = dataField.DisplayName;
                m_dropDownRelatedField.Items.Add(option);

                if (dataField.ID.Equals(settings.RelatedFieldId))
                {
                    m_dropDownRelatedField.SelectedValue = dataField;
                }
            }
        }

        /// <summary>
        /// Offers XValue and Label only when the current gallery reports the XY property, and
        /// preselects the stored usage. Otherwise the usage row is hidden and the list stays empty.
        /// </summary>
        void LoadUsageDropDown()
        {
            m_dropDownUsage.Items.Clear();
            m_dropDownUsage.SelectedValue = null;

            IGalleryType galleryType = (IGalleryType)m_itemContainer.GetChart().GalleryAttributes;
            GalleryProp props = galleryType.GetProperties((int)m_itemContainer.GetChart().Gallery);
            // Bit test on the gallery property flags.
            if ((props & GalleryProp.XY)==0)
            {
                panel3.Visible = false;
            }
            else
            {
                DataFieldUsage[] usages = new DataFieldUsage[] { DataFieldUsage.XValue, DataFieldUsage.Label };
                ExtendedDataFieldChartSettings settings = DataFieldChartExtensions.GetChartExtendedSettings(m_dataType);

                foreach (DataFieldUsage usage in usages)
                {
                    DropDownButtonOption option = new DropDownButtonOption();
                    option.Value = usage;
                    option.Text = usage.ToString();
                    m_dropDownUsage.Items.Add(option);

                    if (usage.Equals(settings.Usage))
                    {
                        m_dropDownUsage.SelectedValue = usage;
                    }
                }
            }
        }

        /// <summary>
        /// Offers every XAxisPreference value, labelled by its enum name, and preselects the stored
        /// preference.
        /// </summary>
        void LoadAxisDropDown()
        {
            m_dropDownXAxisPreference.Items.Clear();
            m_dropDownXAxisPreference.SelectedValue = null;

            foreach (XAxisPreference preference in Enum.GetValues(typeof(XAxisPreference)))
            {
                DropDownButtonOption option = new DropDownButtonOption();
                option.Value = preference;
                option.Text = preference.ToString();
                m_dropDownXAxisPreference.Items.Add(option);

                if (preference.Equals(DataFieldChartExtensions.GetChartExtendedSettings(m_dataType).XAxisPreference))
                {
                    m_dropDownXAxisPreference.SelectedValue = preference;
                }
            }
        }
       
        #endregion
        #region "Events"

        /// <summary>
        /// The copy is added to the chart's data fields before AddItemToParent runs, because that
        /// method looks up the copy's index in the same collection. Any exception is shown to the
        /// user through the chart's message box together with the exception text.
        /// </summary>
        void OnClickCreateCopy(object sender, EventArgs e)
        {
            try
            {
                DataField newDataField = DataFieldChartExtensions.CreateUniqueCopy(m_dataType, m_itemContainer.GetChart().DataSourceSettings.DataFields);

                m_itemContainer.GetChart().DataSourceSettings.DataFields.Add(newDataField);
                AddItemToParent(newDataField);
            }
            catch (Exception x)
            {
                m_itemContainer.GetChart().ShowMessage(((IStringAmbient)m_itemContainer.GetChart()).GetStringFromTable("ErrRead"), x.Message);
            }
        }

        void OnTextChangedDisplayName(object sender, EventArgs e)
        {
            // Empty text and unchanged text are ignored, so clearing the box keeps the previous
            // name.
            if (m_textBoxDisplayName.Text != m_dataType.DisplayName && !string.IsNullOrEmpty(m_textBoxDisplayName.Text))
            {
                m_dataType.DisplayName = m_textBoxDisplayName.Text;
            }
        }

        void OnDropDownValueChangedUsage(object sender, EventArgs e)
        {
            if (m_dropDownUsage.SelectedValue != null)
            {
                // Usage decides whether the related-field row shows, so that list is rebuilt and
                // the menu layout recomputed.
                DataFieldChartExtensions.GetChartExtendedSettings(m_dataType).Usage = (DataFieldUsage)m_dropDownUsage.SelectedValue;
				LoadRelatedFields();
                m_itemContainer.MenuItem.RecalcItemLocation();
            }
        }

        void OnDropDownValueChangedRelatedField(object sender, EventArgs e)
        {
            if (m_dropDownRelatedField.SelectedValue != null)
            {
                // Only the field's ID is stored, and LoadRelatedFields matches against it.
                DataFieldChartExtensions.GetChartExtendedSettings(m_dataType).RelatedFieldId = ((DataField)m_dropDownRelatedField.SelectedValue).ID;
            }
        }

        void OnDropDownValueChangedPreference(object sender, EventArgs e)
        {
            if (m_dropDownXAxisPreference.SelectedValue != null)
            {
                DataFieldChartExtensions.GetChartExtendedSettings(m_dataType).XAxisPreference = (XAxisPreference)m_dropDownXAxisPreference.SelectedValue;
            }
        }

        #endregion
        #region "Props"

        /// <summary>
        /// Matches the size set in InitializeComponent.
        /// </summary>
        public override System.Drawing.Size DefaultSize
        {
            get { return new Size(273, 171); }
        }

        #endregion
        #region "Override"

        /// <summary>
        /// Disposes the designer container when disposing managed resources, then lets the base
        /// class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion
        #region "Designer"

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_textBoxDisplayName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_dropDownXAxisPreference = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.m_dropDownUsage = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
            this.m_panelRelatedField = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.m_dropDownRelatedField = new SysaVo.WinForms.Internal.UI.DropDownImageButton();
            this.panel5 = new System.Windows.Forms.Panel();
            this.m_buttonCopy = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.m_panelRelatedField.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.m_textBoxDisplayName);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(273, 34);
            this.panel1.TabIndex = 27;
            // 
            // m_textBoxDisplayName
            // 
            this.m_textBoxDisplayName.Location = new System.Drawing.Point(119, 10);
            this.m_textBoxDisplayName.Name = "m_textBoxDisplayName";
            this.m_textBoxDisplayName.Size = new System.Drawing.Size(146, 20);
            this.m_textBoxDisplayName.TabIndex = 23;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 13);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(75, 13);
            this.label4.TabIndex = 22;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.m_dropDownXAxisPreference);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 34);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(273, 34);
            this.panel2.TabIndex = 28;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 22;
            // 
            // m_dropDownXAxisPreference
            // 
            this.m_dropDownXAxisPreference.AlwaysPaintBorderAndArrow = true;
            this.m_dropDownXAxisPreference.BackColor = System.Drawing.SystemColors.Control;
            this.m_dropDownXAxisPreference.ButtonImage = null;
            this.m_dropDownXAxisPreference.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.m_dropDownXAxisPreference.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_dropDownXAxisPreference.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_dropDownXAxisPreference.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.m_dropDownXAxisPreference.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_dropDownXAxisPreference.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_dropDownXAxisPreference.ItemsPerRow = 1;
            this.m_dropDownXAxisPreference.Location = new System.Drawing.Point(119, 8);
            this.m_dropDownXAxisPreference.Name = "m_dropDownXAxisPreference";
            this.m_dropDownXAxisPreference.RespectImageSize = false;
            this.m_dropDownXAxisPreference.SelectedIndex = -1;
            this.m_dropDownXAxisPreference.SelectedValue = null;
            this.m_dropDownXAxisPreference.Size = new System.Drawing.Size(146, 23);
            this.m_dropDownXAxisPreference.TabIndex = 23;
            this.m_dropDownXAxisPreference.UseVisualStyleBackColor = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.m_dropDownUsage);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 68);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(273, 34);
            this.panel3.TabIndex = 29;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 22;
            // 
            // m_dropDownUsage
            // 
            this.m_dropDownUsage.AlwaysPaintBorderAndArrow = true;
            this.m_dropDownUsage.BackColor = System.Drawing.SystemColors.Control;
            this.m_dropDownUsage.ButtonImage = null;
            this.m_dropDownUsage.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.m_dropDownUsage.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_dropDownUsage.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_dropDownUsage.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.m_dropDownUsage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_dropDownUsage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_dropDownUsage.ItemsPerRow = 1;
            this.m_dropDownUsage.Location = new System.Drawing.Point(119, 8);
            this.m_dropDownUsage.Name = "m_dropDownUsage";
            this.m_dropDownUsage.RespectImageSize = false;
            this.m_dropDownUsage.SelectedIndex = -1;
            this.m_dropDownUsage.SelectedValue = null;
            this.m_dropDownUsage.Size = new System.Drawing.Size(146, 23);
            this.m_dropDownUsage.TabIndex = 23;
            this.m_dropDownUsage.UseVisualStyleBackColor = false;
            // 
            // m_panelRelatedField
            // 
            this.m_panelRelatedField.Controls.Add(this.label3);
            this.m_panelRelatedField.Controls.Add(this.m_dropDownRelatedField);
            this.m_panelRelatedField.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_panelRelatedField.Location = new System.Drawing.Point(0, 102);
            this.m_panelRelatedField.Name = "m_panelRelatedField";
            this.m_panelRelatedField.Size = new System.Drawing.Size(273, 34);
            this.m_panelRelatedField.TabIndex = 30;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(98, 13);
            this.label3.TabIndex = 22;
            // 
            // m_dropDownRelatedField
            // 
            this.m_dropDownRelatedField.AlwaysPaintBorderAndArrow = true;
            this.m_dropDownRelatedField.BackColor = System.Drawing.SystemColors.Control;
            this.m_dropDownRelatedField.ButtonImage = null;
            this.m_dropDownRelatedField.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.m_dropDownRelatedField.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_dropDownRelatedField.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(217)))), ((int)(((byte)(240)))));
            this.m_dropDownRelatedField.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
            this.m_dropDownRelatedField.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_dropDownRelatedField.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_dropDownRelatedField.ItemsPerRow = 1;
            this.m_dropDownRelatedField.Location = new System.Drawing.Point(119, 8);
            this.m_dropDownRelatedField.Name = "m_dropDownRelatedField";
            this.m_dropDownRelatedField.RespectImageSize = false;
            this.m_dropDownRelatedField.SelectedIndex = -1;
            this.m_dropDownRelatedField.SelectedValue = null;
            this.m_dropDownRelatedField.Size = new System.Drawing.Size(146, 23);
            this.m_dropDownRelatedField.TabIndex = 23;
            this.m_dropDownRelatedField.UseVisualStyleBackColor = false;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.m_buttonCopy);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 136);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(273, 34);
            this.panel5.TabIndex = 31;
            // 
            // m_buttonCopy
            // 
            this.m_buttonCopy.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_buttonCopy.Location = new System.Drawing.Point(119, 6);
            this.m_buttonCopy.Name = "m_buttonCopy";
            this.m_buttonCopy.Size = new System.Drawing.Size(146, 23);
            this.m_buttonCopy.TabIndex = 24;
            this.m_buttonCopy.UseVisualStyleBackColor = true;
            // 
            // XAxisFieldsForm
            // 
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.m_panelRelatedField);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "XAxisFieldsForm";
            this.Size = new System.Drawing.Size(273, 171);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this.panel3, 0);
            this.Controls.SetChildIndex(this.m_panelRelatedField, 0);
            this.Controls.SetChildIndex(this.panel5, 0);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.m_panelRelatedField.ResumeLayout(false);
            this.m_panelRelatedField.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #region "Loaders"

        /// <summary>
        /// Copies the field's current values into the controls; the related-field list reads the
        /// stored settings, not the usage drop-down.
        /// </summary>
        void LoadProperties()
        {
            m_textBoxDisplayName.Text = m_dataType.DisplayName;
            LoadAxisDropDown();
            LoadUsageDropDown();
            LoadRelatedFields();
        }

        /// <summary>
        /// Fills the caption label and button texts from the ambient string table.
        /// </summary>
        protected override void LoadStrings(IAmbient Ambient)
        {
            m_buttonCopy.Text = ((IStringAmbient)Ambient).GetStringFromTable("CreateACopy");
            label1.Text = ((IStringAmbient)Ambient).GetStringFromTable("XAxisPreference");
            label2.Text = ((IStringAmbient)Ambient).GetStringFromTable("Usage");
            label3.Text = ((IStringAmbient)Ambient).GetStringFromTable("RelatedDataField");
            label4.Text = ((IStringAmbient)Ambient).GetStringFromTable("DisplayName");
        }

        /// <summary>
        /// The state must be an AxisX or an AxisScale; any other type fails the AxisScale cast. The
        /// base class receives the axis, not the original scale.
        /// </summary>
        public override void LoadState(object state)
        {
            object obj;
            if (state is AxisX)
            {
                obj = state;
            }
            else
            {
                obj = ((AxisScale)state).Axis;
            }
            state = obj;
            base.LoadState(state);
            m_axis = (AxisX)state;

            // The hosting menu item is expected to be an XAxisField.
            m_itemContainer = (XAxisField)this.ItemContainer.MenuItem;
            m_dataType = m_itemContainer.GetSourceField();

            // Loading sets the controls programmatically, for example the text box Text, which
            // raises TextChanged. Detaching first keeps those changes from being written back to
            // the field.
            DetachListeners();
            LoadProperties();
            AttachListeners();
        }

        #endregion
    }
}
