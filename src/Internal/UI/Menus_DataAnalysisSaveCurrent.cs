/*
 * Saves the chart's current data analysis state from a drop-down menu form, either as a new view
 * with a typed name or by replacing a view picked from a combo box. LoadState resets the form
 * through InitState, and the radio buttons enable the matching input through UpdateInterface. The
 * Save click dispatches to AddView or ChangeView and then repopulates the container's context
 * menu. ImportView and RemoveViewAndDrillDowns are static helpers for adding a view under a unique
 * ID and for removing a view together with its drill-down chain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SysaVo.WinForms.Internal;

namespace DravoTec.WinForms.Internal.UI
{
	internal class DataAnalysisSaveCurrentForm : DropDownMenuForm
	{   
		private IContainer components;		
		
		private Panel m_panelContainer;
		private ComboBox m_comboBoxViews;
		private Label m_labelView;		
		private RadioButton m_radioButtonReplaceExisting;		
		private TextBox m_textBoxName;
		private Label m_labelName;
		private RadioButton m_radioButtonSaveNew;
		private Button m_buttonSave;

		
		/// <summary>
		/// Fills each control caption from the ambient string table; the casts require the ambient
		/// to implement IStringAmbient.
		/// </summary>
		protected override void LoadStrings(IAmbient A_0)
		{   			
			m_labelView.Text = ((IStringAmbient)A_0).GetStringFromTable("View");         			
            this.m_radioButtonReplaceExisting.Text = ((IStringAmbient)A_0).GetStringFromTable("ReplaceExistingView");
            this.m_textBoxName.Text = ((IStringAmbient)A_0).GetStringFromTable("NewView");
            this.m_labelName.Text = ((IStringAmbient)A_0).GetStringFromTable("Name");
            this.m_radioButtonSaveNew.Text = ((IStringAmbient)A_0).GetStringFromTable("SaveToNewView");
            this.m_buttonSave.Text = ((IStringAmbient)A_0).GetStringFromTable("Save");
		}      		
       
        public override void LoadState(Object A_0)
        {
			base.LoadState(A_0);
			// Resets the form on every load, so each opening starts in save-new mode with the
			// combo rebound to the chart's views.
			this.InitState();
        }
		/// <summary>
		/// Builds a view from the chart's current data fields, data source and (when present) a
		/// CloneTransformer result of the settings' transformer, then makes it the current view.
		/// </summary>
		private static void AddView(Chart A_0, String A_1)
		{
            DataAnalysisView l_new=new DataAnalysisView();
            ((IRequiresAmbient)l_new).SetAmbient(A_0);
            l_new.Name = A_1;
			// On a name clash the counter i starts at 2 and rises while the collection contains
			// the formatted candidate; the name then gets " i" appended.
			if(A_0.DataAnalysisViews.Contains(A_1))
			{
				Int32 i=2;
				String i_format="{0} {1}";
				while(A_0.DataAnalysisViews.Contains(String.Format(i_format,l_new.ID,i)))
				{
					i++; 
				}
				l_new.Name=String.Format(i_format,l_new.Name,i);
			}
			l_new.DataFields = A_0.DataSourceSettings.DataFields;
			if(A_0.DataSourceSettings.HasDataAnalysisTransformer)
			{
				l_new.Transformer = l_new.CloneTransformer(A_0.DataSourceSettings.DataAnalysisTransformer);
			}
			l_new.DataSource = A_0.DataSource;
			A_0.DataAnalysisViews.Current = l_new;
		}
		
		/// <summary>
		/// Replaces A_1 with a new view that keeps its name, data source, own-data-source flag and
		/// group but takes the chart's current data fields; if A_1 is the current view the
		/// settings' transformer is assigned directly, otherwise a CloneTransformer result is used.
		/// </summary>
		private static void ChangeView(Chart A_0, DataAnalysisView A_1)
		{
            DataAnalysisView l_new=new DataAnalysisView();
            ((IRequiresAmbient)l_new).SetAmbient(A_0);
            l_new.Name = A_1.Name;
            l_new.DataSource = A_1.DataSource;
			l_new.DataFields = A_0.DataSourceSettings.DataFields;
			l_new.HasOwnDataSource  = A_1.HasOwnDataSource;
			l_new.FromGroup = A_1.FromGroup;
            l_new.Transformer = A_1 == A_0.DataAnalysisViews.Current ? A_0.DataSourceSettings.DataAnalysisTransformer : l_new.CloneTransformer(A_0.DataSourceSettings.DataAnalysisTransformer);
			// The parent's drill-down link is pointed at the replacement before A_1 is removed, so
			// the parent keeps a drill-down.
			if(A_1.Parent !=null)
			{
				A_1.Parent.DrillDownView = l_new;
			}
			A_0.DataAnalysisViews.Remove(A_1);
			A_0.DataAnalysisViews.Current = l_new;
		}

		/// <summary>
		/// Adds the view unchanged when its ID is free; otherwise renames it to its name plus the
		/// "Imported" message text, then appends 2, 3 and so on until the ID is unused, e.g. "Sales
		/// Imported", then "Sales Imported 2".
		/// </summary>
		internal static void ImportView(Chart A_0, DataAnalysisView A_1)
		{
			if(!A_0.DataAnalysisViews.Contains(A_1.ID))
			{
				A_0.DataAnalysisViews.Add(A_1);
				return;
			}
			String name = A_1.Name+" "+A_0.GetMessageText("Imported");
			A_1.Name = name;				
			// ID is kept equal to Name so the Contains check tests each new candidate name.
			if(A_1.ID != A_1.Name)
			{
				A_1.ID = A_1.Name;
			}
			int i=2;
			while(A_0.DataAnalysisViews.Contains(A_1.ID))
			{
				A_1.Name = String.Format("{0} {1}",name,i++);
				if(A_1.ID != A_1.Name)
				{
					A_1.ID = A_1.Name;
				}
			}
			A_0.DataAnalysisViews.Add(A_1);		           
		}
		
		/// <summary>
		/// Walks the drill-down chain recursively; a view with ID "Default View" stops the walk, so
		/// it and everything below it stay. A view missing from the collection is skipped but its
		/// drill-downs are still visited.
		/// </summary>
		internal static void RemoveViewAndDrillDowns(Chart A_0, DataAnalysisView A_1)
		{
			if(A_1.ID == "Default View")
			{
				return;
			}
			if(A_0.DataAnalysisViews.Contains(A_1.ID))
			{
				A_0.DataAnalysisViews.Remove(A_1);					
			}
			if(A_1.DrillDownView != null)
			{
                RemoveViewAndDrillDowns(A_0, A_1.DrillDownView);
			}
		}

        public DataAnalysisSaveCurrentForm()
			: base()
		{			
		}

        /// <summary>
        /// Event handler that lets the form initialize itself.
        /// </summary>
        public override void InitializeForm()
        {
            this.InitializeComponent();                		        
        }
        #region Controls' event handlers

        private void m_radioButtonSaveNew_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateInterface();
        }

        private void m_radioButtonReplaceExisting_CheckedChanged(Object sender, EventArgs e)
        {
            this.UpdateInterface();
        }

        private void m_buttonSave_Click(Object sender, EventArgs e)
        {
            // Replace mode casts the combo's SelectedValue to DataAnalysisView, so the combo must
            // be bound to view objects.
            if(m_radioButtonSaveNew.Checked)
            {
				AddView(Chart,m_textBoxName.Text);
            }
            else
            {
                ChangeView(Chart, (DataAnalysisView)this.m_comboBoxViews.SelectedValue);
            }
			// Rebuilds the context menu so it lists the added or replaced view.
			DataAnalysisViewMenuItem.PopulateMenu(ItemContainer.ContextMenu, false);          
        }


        #endregion Controls' event handlers

        #region Private helper methods

        private void InitState()
        {
            Chart chart = this.Chart;
            this.m_radioButtonSaveNew.Checked = true;
            // Clearing DataSource and the selection before rebinding makes the combo reload the
            // chart's current view list instead of keeping a stale binding.
            this.m_comboBoxViews.DataSource = null;
            this.m_comboBoxViews.SelectedIndex = -1;

            this.m_comboBoxViews.DataSource = chart.DataAnalysisViews;

            this.m_comboBoxViews.SelectedIndex = chart.DataAnalysisViews.IndexOf(chart.DataAnalysisViews.Current);            

        }
		
		/// <summary>
		/// Enables only the input that belongs to the checked radio button.
		/// </summary>
		private void UpdateInterface()
		{
			m_textBoxName.Enabled = m_radioButtonSaveNew.Checked;
			m_comboBoxViews.Enabled = m_radioButtonReplaceExisting.Checked;        			
		}

        #endregion Private helper methods

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
            base.Dispose(disposing);
		}

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
			this.m_panelContainer = new System.Windows.Forms.Panel();
			this.m_comboBoxViews = new System.Windows.Forms.ComboBox();
			this.m_labelView = new System.Windows.Forms.Label();
			this.m_radioButtonReplaceExisting = new System.Windows.Forms.RadioButton();
			this.m_textBoxName = new System.Windows.Forms.TextBox();
			this.m_labelName = new System.Windows.Forms.Label();
			this.m_radioButtonSaveNew = new System.Windows.Forms.RadioButton();
			this.m_buttonSave = new System.Windows.Forms.Button();
			this.m_panelContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_panelContainer
			// 
			this.m_panelContainer.Controls.Add(this.m_comboBoxViews);
			this.m_panelContainer.Controls.Add(this.m_labelView);
			this.m_panelContainer.Controls.Add(this.m_radioButtonReplaceExisting);
			this.m_panelContainer.Controls.Add(this.m_textBoxName);
			this.m_panelContainer.Controls.Add(this.m_labelName);
			this.m_panelContainer.Controls.Add(this.m_radioButtonSaveNew);
			this.m_panelContainer.Controls.Add(this.m_buttonSave);
			this.m_panelContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_panelContainer.Location = new System.Drawing.Point(0,0);
			this.m_panelContainer.Name = "m_panelContainer";
			this.m_panelContainer.Size = new System.Drawing.Size(283, 173);
			this.m_panelContainer.TabIndex = 14;
			// 
			// m_comboBoxViews
			// 
			this.m_comboBoxViews.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_comboBoxViews.FormattingEnabled = true;
			this.m_comboBoxViews.Location = new System.Drawing.Point(86, 97);
			this.m_comboBoxViews.Name = "m_comboBoxViews";
			this.m_comboBoxViews.Size = new System.Drawing.Size(182, 28);
			this.m_comboBoxViews.TabIndex = 13;
			// 
			// m_labelView
			// 
			this.m_labelView.AutoSize = true;
			this.m_labelView.Location = new System.Drawing.Point(25, 100);
			this.m_labelView.Name = "m_labelView";
			this.m_labelView.Size = new System.Drawing.Size(47, 20);
			this.m_labelView.TabIndex = 12;			
			// 
			// m_radioButtonReplaceExisting
			// 
			this.m_radioButtonReplaceExisting.AutoSize = true;
			this.m_radioButtonReplaceExisting.Location = new System.Drawing.Point(4, 67);
			this.m_radioButtonReplaceExisting.Name = "m_radioButtonReplaceExisting";
			this.m_radioButtonReplaceExisting.Size = new System.Drawing.Size(184, 24);
			this.m_radioButtonReplaceExisting.TabIndex = 11;			
			this.m_radioButtonReplaceExisting.UseVisualStyleBackColor = true;
			this.m_radioButtonReplaceExisting.CheckedChanged += new System.EventHandler(this.m_radioButtonReplaceExisting_CheckedChanged);
			// 
			// m_textBoxName
			// 
			this.m_textBoxName.Location = new System.Drawing.Point(86, 34);
			this.m_textBoxName.Name = "m_textBoxName";
			this.m_textBoxName.Size = new System.Drawing.Size(182, 26);
			this.m_textBoxName.TabIndex = 10;			
			// 
			// m_labelName
			// 
			this.m_labelName.AutoSize = true;
			this.m_labelName.Location = new System.Drawing.Point(25, 37);
			this.m_labelName.Name = "m_labelName";
			this.m_labelName.Size = new System.Drawing.Size(55, 20);
			this.m_labelName.TabIndex = 9;			
			// 
			// m_radioButtonSaveNew
			// 
			this.m_radioButtonSaveNew.AutoSize = true;
			this.m_radioButtonSaveNew.Location = new System.Drawing.Point(4, 4);
			this.m_radioButtonSaveNew.Name = "m_radioButtonSaveNew";
			this.m_radioButtonSaveNew.Size = new System.Drawing.Size(168, 24);
			this.m_radioButtonSaveNew.TabIndex = 8;
			this.m_radioButtonSaveNew.TabStop = true;			
			this.m_radioButtonSaveNew.UseVisualStyleBackColor = true;
			this.m_radioButtonSaveNew.CheckedChanged += new System.EventHandler(this.m_radioButtonSaveNew_CheckedChanged);
			// 
			// m_buttonSave
			// 
			this.m_buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_buttonSave.AutoSize = true;
			this.m_buttonSave.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_buttonSave.Location = new System.Drawing.Point(213, 131);
			this.m_buttonSave.Name = "m_buttonSave";
			this.m_buttonSave.Size = new System.Drawing.Size(55, 30);
			this.m_buttonSave.TabIndex = 7;
			this.m_buttonSave.UseVisualStyleBackColor = true;
			this.m_buttonSave.Click += new System.EventHandler(this.m_buttonSave_Click);
			// 
			// DataAnalysisSaveCurrentForm
			// 			
			this.Controls.Add(this.m_panelContainer);
			this.Name = "DataAnalysisSaveCurrentForm";
			this.Size = new System.Drawing.Size(283, 173);
			this.Controls.SetChildIndex(this.m_panelContainer, 0);
			this.m_panelContainer.ResumeLayout(false);
			this.m_panelContainer.PerformLayout();
			this.ResumeLayout(false);
		}
        #endregion Windows Form Designer generated code
        #endregion Component Designer generated code
    }

	internal sealed class DataAnalysisSaveCurrentContainer : MenuContainer<DataAnalysisSaveCurrentForm>
	{		
		public DataAnalysisSaveCurrentContainer() : base() { }
	}
}
