/*
 * A drop-down form that lets the user pick a binary view file, import its views and apply each one
 * to the chart by checking it in a list. Three docked panels fill the form: a load prompt, the
 * loaded list with check-all buttons, and a failure panel with an error label. The click handlers
 * switch panel visibility according to whether LoadViewsFromFile returns true and whether any
 * views were read. The list box is bound to m_views, so list indices map directly to collection
 * entries.
 */
using System.ComponentModel;
using SysaVo.WinForms.Data.Internal;
using SysaVo.WinForms.Internal;
using System.IO;
using System.Windows.Forms;

using UIStrings = DravoTec.WinForms.Resources.UIStrings;

namespace DravoTec.WinForms.Internal.UI
{
	internal class DataAnalysisLoadViewForm : DropDownMenuForm
	{
		private DataAnalysisViewCollection m_views;
		private IContainer components;
		private EditableCheckedListBox m_listBoxViews;
		private Label m_labelDataAnalysisViews;
		private Button m_buttonLoad;
		private Button m_buttonCheckAll;
		private Button m_buttonUncheckAll;
		private OpenFileDialog m_openFileDialogLoadView;
		private Panel m_panelLoadedViews;
		private Panel m_panelLoadViews;
		private Panel m_panelLoadViewsFail;
		private Button m_buttonLoadFromFile;
		private Button m_buttonLoadFromFileFail;
		private InfoLabel m_labelError;

		protected override void LoadStrings( IAmbient ambient )
		{
			this.m_labelDataAnalysisViews.Text = ( (IStringAmbient) ambient ).GetStringFromTable( "AvailableViews" ) + ":";
			this.m_buttonLoad.Text = ( (IStringAmbient) ambient ).GetStringFromTable( "Load" );
			this.m_buttonCheckAll.Text = ( (IStringAmbient) ambient ).GetStringFromTable( "CheckAll" );
			this.m_buttonUncheckAll.Text = ( (IStringAmbient) ambient ).GetStringFromTable( "UncheckAll" );
			this.m_buttonLoadFromFile.Text = ( (IStringAmbient) ambient ).GetStringFromTable( "LoadFromFile" );
			this.m_buttonLoadFromFileFail.Text = ( (IStringAmbient) ambient ).GetStringFromTable( "LoadFromFile" );
			this.m_labelError.Title = ( (IStringAmbient) ambient ).GetStringFromTable( "Error" );
		}

		public DataAnalysisLoadViewForm()
		{
		}

		private bool LoadViewsFromFile()
		{
			// Set while the file dialog is open and cleared again on both the success and failure
			// returns.
			HasDependantWindows = true;
			if ( this.m_openFileDialogLoadView.ShowDialog( this ) == DialogResult.OK )
			{
				try
				{
					using ( FileStream stream = File.OpenRead( this.m_openFileDialogLoadView.FileName ) )
					{
						// A new collection replaces any earlier one, so loading a second file
						// discards the previous views instead of merging them.
						this.m_views = new DataAnalysisViewCollection();
						this.m_views.Import( FileFormat.Binary, stream );
						this.m_listBoxViews.DataSource = this.m_views;
					}
				}
				catch
				{
					// Any failure while opening or importing ends here and returns false; m_views
					// may already hold the new collection at this point.
					HasDependantWindows = false;
					return false;
				}
			}
			// If the dialog is cancelled before anything was loaded, an empty collection is
			// created and the method still returns true.
			if ( this.m_views == null )
			{
				this.m_views = new DataAnalysisViewCollection();
			}
			HasDependantWindows = false;
			return true;
		}

		private void OnViewItemCheck( object sender, ItemCheckEventArgs e )
		{
			DataAnalysisView view = this.m_views[ e.Index ];
			if ( e.NewValue == CheckState.Checked )
			{
				// Checking adds the view to the chart, and unchecking removes it along with its
				// drill-downs; other check states change nothing, but the context menu is rebuilt
				// in every case.
				DataAnalysisSaveCurrentForm.ImportView( this.Chart, view );
			}
			else if ( e.NewValue == CheckState.Unchecked )
			{
				DataAnalysisSaveCurrentForm.RemoveViewAndDrillDowns( this.Chart, view );
			}
			DataAnalysisViewMenuItem.PopulateMenu( this.ItemContainer.ContextMenu, false );
		}

		private void OnCheckAllClick( object sender, System.EventArgs e )
		{
			for ( int i = 0; i < this.m_listBoxViews.Items.Count; i++ )
			{
				this.m_listBoxViews.CheckItem( i, true );
			}
		}

		private void OnUncheckAllClick( object sender, System.EventArgs e )
		{
			for ( int i = 0; i < this.m_listBoxViews.Items.Count; i++ )
			{
				this.m_listBoxViews.CheckItem( i, false );
			}
		}

		private void OnLoadClick( object sender, System.EventArgs e )
		{
			if ( !this.LoadViewsFromFile() )
			{
				this.m_panelLoadViewsFail.Visible = true;
			}
		}

		private void OnLoadFromFileClick( object sender, System.EventArgs e )
		{
			if ( this.LoadViewsFromFile() )
			{
				// If the file held no views, or the dialog was cancelled, the load prompt stays
				// visible.
				this.m_panelLoadedViews.Visible = this.m_views.Count > 0;
				this.m_panelLoadViews.Visible = !this.m_panelLoadedViews.Visible;
				return;
			}
			this.m_panelLoadViewsFail.Visible = true;
			this.m_panelLoadViews.Visible = false;
		}

		private void OnLoadFromFileFailClick( object sender, System.EventArgs e )
		{
			// The failure panel stays in place until a file with at least one view loads.
			if ( this.LoadViewsFromFile() && this.m_views.Count > 0 )
			{
				this.m_panelLoadedViews.Visible = true;
				this.m_panelLoadViewsFail.Visible = false;
			}
		}

		public override void InitializeForm()
		{
			InitializeComponent();
			this.m_listBoxViews.ItemCheck += new ItemCheckEventHandler( OnViewItemCheck );
		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing && this.components != null )
			{
				this.components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.m_listBoxViews = new EditableCheckedListBox();
			this.m_labelDataAnalysisViews = new Label();
			this.m_buttonLoad = new Button();
			this.m_buttonCheckAll = new Button();
			this.m_buttonUncheckAll = new Button();
			this.m_openFileDialogLoadView = new OpenFileDialog();
			this.m_panelLoadedViews = new Panel();
			this.m_panelLoadViews = new Panel();
			this.m_buttonLoadFromFile = new Button();
			this.m_panelLoadViewsFail = new Panel();
			this.m_labelError = new InfoLabel();
			this.m_buttonLoadFromFileFail = new Button();
			this.m_panelLoadedViews.SuspendLayout();
			this.m_panelLoadViews.SuspendLayout();
			this.m_panelLoadViewsFail.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_listBoxViews
			// 
			this.m_listBoxViews.DrawMode = DrawMode.OwnerDrawVariable;
			this.m_listBoxViews.FormattingEnabled = true;
            this.m_listBoxViews.HorizontalScrollbar = true;
			this.m_listBoxViews.ItemHeight = 19;
			this.m_listBoxViews.Location = new System.Drawing.Point( 11, 30 );
			this.m_listBoxViews.Name = "m_listBoxViews";
			this.m_listBoxViews.ShowCheckBox = true;
			this.m_listBoxViews.Size = new System.Drawing.Size( 259, 109 );
			this.m_listBoxViews.TabIndex = 10;
			// 
			// m_labelDataAnalysisViews
			// 
			this.m_labelDataAnalysisViews.AutoSize = true;
			this.m_labelDataAnalysisViews.Location = new System.Drawing.Point( 7, 7 );
			this.m_labelDataAnalysisViews.Name = "m_labelDataAnalysisViews";
			this.m_labelDataAnalysisViews.Size = new System.Drawing.Size( 122, 20 );
			this.m_labelDataAnalysisViews.TabIndex = 9;
			// 
			// m_buttonLoad
			// 
			this.m_buttonLoad.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_buttonLoad.AutoSize = true;
			this.m_buttonLoad.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.m_buttonLoad.Location = new System.Drawing.Point( 215, 146 );
			this.m_buttonLoad.Name = "m_buttonLoad";
			this.m_buttonLoad.Size = new System.Drawing.Size( 55, 30 );
			this.m_buttonLoad.TabIndex = 11;
			this.m_buttonLoad.UseVisualStyleBackColor = true;
			this.m_buttonLoad.Click += new System.EventHandler( this.OnLoadClick );
			// 
			// m_buttonCheckAll
			// 
			this.m_buttonCheckAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_buttonCheckAll.AutoSize = true;
			this.m_buttonCheckAll.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.m_buttonCheckAll.Location = new System.Drawing.Point( 10, 146 );
			this.m_buttonCheckAll.Name = "m_buttonCheckAll";
			this.m_buttonCheckAll.Size = new System.Drawing.Size( 85, 30 );
			this.m_buttonCheckAll.TabIndex = 12;
			this.m_buttonCheckAll.UseVisualStyleBackColor = true;
			this.m_buttonCheckAll.Click += new System.EventHandler( this.OnCheckAllClick );
			// 
			// m_buttonUncheckAll
			// 
			this.m_buttonUncheckAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.m_buttonUncheckAll.AutoSize = true;
			this.m_buttonUncheckAll.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.m_buttonUncheckAll.Location = new System.Drawing.Point( 101, 146 );
			this.m_buttonUncheckAll.Name = "m_buttonUncheckAll";
			this.m_buttonUncheckAll.Size = new System.Drawing.Size( 101, 30 );
			this.m_buttonUncheckAll.TabIndex = 13;
			this.m_buttonUncheckAll.UseVisualStyleBackColor = true;
			this.m_buttonUncheckAll.Click += new System.EventHandler( this.OnUncheckAllClick );
			// 
			// m_openFileDialogLoadView
			// 
			this.m_openFileDialogLoadView.Filter = "View files|*.vw";
			// 
			// m_panelLoadedViews
			// 
			this.m_panelLoadedViews.Controls.Add( this.m_buttonUncheckAll );
			this.m_panelLoadedViews.Controls.Add( this.m_buttonCheckAll );
			this.m_panelLoadedViews.Controls.Add( this.m_buttonLoad );
			this.m_panelLoadedViews.Controls.Add( this.m_listBoxViews );
			this.m_panelLoadedViews.Controls.Add( this.m_labelDataAnalysisViews );
			this.m_panelLoadedViews.Dock = DockStyle.Fill;
			this.m_panelLoadedViews.Location = new System.Drawing.Point( 0, 0 );
			this.m_panelLoadedViews.Name = "m_panelLoadedViews";
			this.m_panelLoadedViews.Size = new System.Drawing.Size( 283, 181 );
			this.m_panelLoadedViews.TabIndex = 14;
			this.m_panelLoadedViews.Visible = false;
			// 
			// m_panelLoadViews
			// 
			this.m_panelLoadViews.Controls.Add( this.m_buttonLoadFromFile );
			this.m_panelLoadViews.Dock = DockStyle.Fill;
			this.m_panelLoadViews.Location = new System.Drawing.Point( 0, 0 );
			this.m_panelLoadViews.Name = "m_panelLoadViews";
			this.m_panelLoadViews.Size = new System.Drawing.Size( 283, 181 );
			this.m_panelLoadViews.TabIndex = 15;
			// 
			// m_buttonLoadFromFile
			// 
			this.m_buttonLoadFromFile.AutoSize = true;
			this.m_buttonLoadFromFile.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.m_buttonLoadFromFile.Location = new System.Drawing.Point( 93, 72 );
			this.m_buttonLoadFromFile.Name = "m_buttonLoadFromFile";
			this.m_buttonLoadFromFile.Size = new System.Drawing.Size( 115, 30 );
			this.m_buttonLoadFromFile.TabIndex = 0;
			this.m_buttonLoadFromFile.UseVisualStyleBackColor = true;
			this.m_buttonLoadFromFile.Click += new System.EventHandler( this.OnLoadFromFileClick );
			// 
			// m_panelLoadViewsFail
			// 
			this.m_panelLoadViewsFail.Controls.Add( this.m_labelError );
			this.m_panelLoadViewsFail.Controls.Add( this.m_buttonLoadFromFileFail );
			this.m_panelLoadViewsFail.Dock = DockStyle.Fill;
			this.m_panelLoadViewsFail.Location = new System.Drawing.Point( 0, 0 );
			this.m_panelLoadViewsFail.Name = "m_panelLoadViewsFail";
			this.m_panelLoadViewsFail.Size = new System.Drawing.Size( 283, 181 );
			this.m_panelLoadViewsFail.TabIndex = 16;
			this.m_panelLoadViewsFail.Visible = false;
			// 
			// m_labelError
			// 
			this.m_labelError.AutoSize = true;
			this.m_labelError.BackColor = System.Drawing.Color.FromArgb( 227, 219, 219 );
			this.m_labelError.Location = new System.Drawing.Point( 7, 23 );
			this.m_labelError.Name = "m_labelError";
			this.m_labelError.Size = new System.Drawing.Size( 262, 46 );
			this.m_labelError.Style = EditState.Idle;
			this.m_labelError.TabIndex = 1;
			// 
			// m_buttonLoadFromFileFail
			// 
			this.m_buttonLoadFromFileFail.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.m_buttonLoadFromFileFail.AutoSize = true;
			this.m_buttonLoadFromFileFail.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.m_buttonLoadFromFileFail.Location = new System.Drawing.Point( 165, 148 );
			this.m_buttonLoadFromFileFail.Name = "m_buttonLoadFromFileFail";
			this.m_buttonLoadFromFileFail.Size = new System.Drawing.Size( 115, 30 );
			this.m_buttonLoadFromFileFail.TabIndex = 0;
			this.m_buttonLoadFromFileFail.UseVisualStyleBackColor = true;
			this.m_buttonLoadFromFileFail.Click += new System.EventHandler( this.OnLoadFromFileFailClick );
			// 
			// DataAnalysisLoadViewForm
			// 
			this.Controls.Add( this.m_panelLoadViewsFail );
			this.Controls.Add( this.m_panelLoadViews );
			this.Controls.Add( this.m_panelLoadedViews );
			this.Name = "DataAnalysisLoadViewForm";
			this.Size = new System.Drawing.Size( 283, 181 );
			this.Controls.SetChildIndex( this.m_panelLoadedViews, 0 );
			this.Controls.SetChildIndex( this.m_panelLoadViews, 0 );
			this.Controls.SetChildIndex( this.m_panelLoadViewsFail, 0 );
			this.m_panelLoadedViews.ResumeLayout( false );
			this.m_panelLoadedViews.PerformLayout();
			this.m_panelLoadViews.ResumeLayout( false );
			this.m_panelLoadViews.PerformLayout();
			this.m_panelLoadViewsFail.ResumeLayout( false );
			this.m_panelLoadViewsFail.PerformLayout();
			this.ResumeLayout( false );
		}
	}
}
