/*
 * A wizard page that gathers settings for creating catalogs in a batch: a catalog template, a load
 * file, an index base folder, a document and capture base folder, and a list of capture jobs. All
 * of these live in the inherited `data` object, which this control reads from and writes to.
 * Picking a template stores it in `data` and refills the folder boxes and the job list from
 * `data`. Add, Edit and Remove keep the list view and `data.CaptureJobBaseFolders` in step, and
 * each list item's Tag holds its CaptureJob. `CheckContinue` validates and normalizes the folders,
 * writes them to `data`, and only then defers to the base class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

using SortOrder = Dravobex.ContentCentral.BusinessObjects.SortOrder;

namespace Dravobex.ContentCentral.CatalogManager
{
	internal class ucBatchNewTemplateAndFolders : ucBatchNewBase
	{
		/// <summary>
		/// Sort direction for the last clicked column, toggled by `uxCaptureJobList_ColumnClick`.
		/// </summary>
		private SortOrder _sortOrder;
		/// <summary>
		/// Last clicked column, or -1 before any click, so the first click on any column sorts
		/// ascending.
		/// </summary>
		private int _sortColumn = -1;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox uxCatalogTemplate;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox uxLoadFile;
		private System.Windows.Forms.Button uxLoadFileBrowse;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox uxIndexLocation;
		private System.Windows.Forms.TextBox uxDocAndCapture;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button uxIndexLocationBrowse;
		private System.Windows.Forms.Button uxDocAndCaptureBrowse;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button uxEdit;
		private System.Windows.Forms.ListView uxCaptureJobList;
		private System.Windows.Forms.ColumnHeader uxNameColHdr;
		private System.Windows.Forms.ColumnHeader uxDescriptionColHdr;
		private System.Windows.Forms.Button uxAdd;
		private System.Windows.Forms.Button uxRemove;
		private System.Windows.Forms.ColumnHeader uxDescriptorColHdr;
		private System.Windows.Forms.ColumnHeader uxDocTypeColHdr;
		private System.Windows.Forms.ColumnHeader uxSourceColHdr;

		#region Public Methods
		public ucBatchNewTemplateAndFolders( BatchNewCatalogsData data )
		: base( data )
		{
			this.InitializeComponent();
		}

		private void ucBatchNewTemplateAndFolders_Load( object sender, EventArgs e )
		{
			// Installs the all-columns sorter before any items are added, so the list stays
			// ordered from the start.
			uxCaptureJobList.ListViewItemSorter = ListSorter.Default;

			CatalogCollection allCatalog = new CatalogCollection();
			allCatalog.LoadAll();
			// `DisplayMember` makes the combo box show each catalog's Name instead of the object's
			// string form.
			uxCatalogTemplate.DisplayMember = "Name";
			uxCatalogTemplate.DataSource = allCatalog;
		}

		internal override void Activated()
		{
			base.Activated();
		}

		/// <summary>
		/// Runs the checks in a fixed order and stops at the first failure, showing a warning and
		/// returning false. Empty or missing inputs also focus the matching browse button and open
		/// its dialog. Nothing is written to `data` unless every check passes.
		/// </summary>
		internal override bool CheckContinue()
		{
			string warningTitle = LocalizedResources.SR_Warning;
			string warningMessage = "";
			string loadFile = uxLoadFile.Text.Trim();
			string indexLocation = uxIndexLocation.Text.Trim();
			string docAndCapture = uxDocAndCapture.Text.Trim();

			CaptureJobCollection captureJobs = data.CaptureJobBaseFolders;

			// The load file must exist on disk, while the two folders only need to be non-empty
			// here.
			if( string.IsNullOrEmpty( loadFile ) || !System.IO.File.Exists( loadFile ) )
			{
				warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_SelectLoadFile;
				MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
				uxLoadFileBrowse.Focus();
				this.uxLoadFileBrowse.PerformClick();
				return false;
			}
			if( string.IsNullOrEmpty( indexLocation ) )
			{
				warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_SelectIndexLocation;
				MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
				uxIndexLocationBrowse.Focus();
				uxIndexLocationBrowse.PerformClick();
				return false;
			}
			if( string.IsNullOrEmpty( docAndCapture ) )
			{
				warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_SelectDocumentAndDestinationFolder;
				MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
				uxDocAndCaptureBrowse.Focus();
				uxDocAndCaptureBrowse.PerformClick();
				return false;
			}

			// Trim trailing separators from folders first ...
			indexLocation = indexLocation.TrimEnd( System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar ) +
				System.IO.Path.DirectorySeparatorChar;
			// Each folder, like each job folder below, ends up with exactly one trailing
			// separator: "C:\Docs\\" becomes "C:\Docs\". The StartsWith checks further down then
			// match only whole folder names, because "C:\Docs2\" does not start with "C:\Docs\".
			docAndCapture = docAndCapture.TrimEnd( System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar ) +
				System.IO.Path.DirectorySeparatorChar;
			foreach( CaptureJob cj in captureJobs )
			{
				// The job folders in `data` are rewritten in place, so `data` keeps the normalized
				// form even if a later check fails.
				cj.Folder = cj.Folder.TrimEnd( System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar )
						+ System.IO.Path.DirectorySeparatorChar;
				// `GetFullPath` resolves relative parts such as "..", so the equality and nesting
				// tests compare absolute paths.
				cj.Folder = System.IO.Path.GetFullPath( cj.Folder );
			}

			indexLocation = System.IO.Path.GetFullPath( indexLocation );
			docAndCapture = System.IO.Path.GetFullPath( docAndCapture );

			// The final true argument makes every path comparison here case-insensitive.
			if( string.Compare( indexLocation, docAndCapture, true ) == 0 )
			{
				warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_IndexAndDocumentFolderSame;
				MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
				return false;
			}
			// Check otherfolder paths for index/doc conflicts
			foreach( CaptureJob cj in captureJobs )
			{
				// The index folder must differ from every job folder, whatever the job's input
				// source. The message names the clashing folder.
				if( string.Compare( indexLocation, cj.Folder, true ) == 0 )
				{
					warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_IndexAndIncomingFolderSame +
						Environment.NewLine + "(" + cj.Folder + ")";
					MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
					return false;
				}
			}
			// Check otherfolder paths for index/doc conflicts
			foreach( CaptureJob cj in captureJobs )
			{
				if( string.Compare( docAndCapture, cj.Folder, true ) == 0 )
				{
					warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_DocumentAndIncomingFolderSame +
						Environment.NewLine + "(" + cj.Folder + ")";
					MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
					return false;
				}
			}

			// Check otherfolder paths for file conflicts
			Dictionary<string, string> htIncoming = new Dictionary<string, string>( StringComparer.InvariantCultureIgnoreCase );
			// The dictionary has case-insensitive keys, and `Add` throws on a duplicate key. That
			// exception reports two folder-sourced jobs sharing a folder, and `incomingFolder`
			// still holds the folder whose `Add` failed. Jobs with other input sources are not
			// included, so they may share a folder.
			string incomingFolder = "";
			try
			{
				foreach( CaptureJob cj in captureJobs )
				{
					if( cj.InputSourceEnum == CaptureInputSource.Folder )
					{
						incomingFolder = cj.Folder;
						htIncoming.Add( cj.Folder, cj.Folder );
					}
				}
			}
			catch
			{
				warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_MultipleIncomingFoldersSame +
					Environment.NewLine + "(" + incomingFolder + ")";
				MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
				return false;
			}

			// Check sub-folder relationships
			if( indexLocation.StartsWith( docAndCapture, StringComparison.InvariantCultureIgnoreCase ) )
			{
				// Equal folders were already rejected above, so reaching this point means the
				// index folder lies strictly inside the document folder.
				warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_IndexSubOfDocumentFolder;
				MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
				return false;
			}
			foreach( CaptureJob cj in captureJobs )
			{
				// A job folder inside the document folder is rejected. An exactly equal job folder
				// was already caught by the earlier loop.
				if( cj.Folder.StartsWith( docAndCapture, StringComparison.InvariantCultureIgnoreCase ) )
				{
					warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_IncomingSubOfDocumentFolder;
					MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
					return false;
				}
			}
			foreach( CaptureJob cj in captureJobs )
			{
				// The reverse nesting is also rejected: a document folder lying inside any job
				// folder.
				if( docAndCapture.StartsWith( cj.Folder, StringComparison.InvariantCultureIgnoreCase ) )
				{
					warningMessage = LocalizedResources.SR_ucBatchNewTemplateAndFolders_CheckContinue_DocumentSubOfIncomingFolder;
					MessageBox.Show( this, warningMessage, warningTitle, MessageBoxButtons.OK );
					return false;
				}
			}

			// The values stored here are the normalized absolute paths, each ending in one
			// separator.
			data.LoadFilePath = loadFile;
			data.IndexLocationBaseFolder = indexLocation;
			data.DocAndCaptureBaseFolder = docAndCapture;
			return base.CheckContinue();
		}

		#endregion

		#region Form Events

		/// <summary>
		/// Reselecting the current catalog returns early, so the list is not rebuilt. After
		/// assigning the template, the folder boxes and job list are read back from `data`, so they
		/// show whatever `data` holds once the template is set.
		/// </summary>
		private void uxCatalogTemplate_SelectedIndexChanged( object sender, EventArgs e )
		{
			Catalog catalog = uxCatalogTemplate.SelectedItem as Catalog;
			if( catalog == null || catalog == data.CatalogTemplate ) return;

			data.CatalogTemplate = catalog;
			uxIndexLocation.Text = data.IndexLocationBaseFolder;
			uxDocAndCapture.Text = data.DocAndCaptureBaseFolder;

			uxCaptureJobList.Items.Clear();
			foreach( CaptureJob captureJob in data.CaptureJobBaseFolders )
			{
				uxCaptureJobList.Items.Add( CaptureJob2ListViewItem( captureJob ) );
			}
			// Column widths are recomputed whenever the list contents change.
			SetListColumnsWidths();
		}

		private void uxLoadFileBrowse_Click( object sender, EventArgs e )
		{
			// `Multiselect` is on, but only `FileName`, the first chosen file, is read back.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.CheckFileExists = true;
			dlg.CheckPathExists = true;
			dlg.FileName = uxLoadFile.Text;
			dlg.Filter = "Common File Types (*.txt;*.csv;*.dat)|*.txt;*.csv;*.dat|All files (*.*)|*.*";
			dlg.Multiselect = true;
			dlg.ReadOnlyChecked = false;
			dlg.ShowReadOnly = false;
			dlg.Title = LocalizedResources.SR_ucBatchNewTemplateAndFolders_uxLoadFileBrowseClick_SelectLoadFile;
			dlg.ValidateNames = true;

			if( dlg.ShowDialog( this ) == DialogResult.OK )
			{
				uxLoadFile.Text = dlg.FileName;
			}
		}

		private void uxIndexLocationBrowse_Click( object sender, EventArgs e )
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = LocalizedResources.SR_ucBatchNewTemplateAndFolders_uxIndexLocationBrowseClick_SelectIndexFolder;
			// The dialog opens at the folder currently typed in the box.
			dlg.SelectedPath = uxIndexLocation.Text;
			dlg.ShowNewFolderButton = true;

			if( dlg.ShowDialog( this ) == DialogResult.OK )
			{
				uxIndexLocation.Text = dlg.SelectedPath;
			}
		}

		private void uxDocAndCaptureBrowse_Click( object sender, EventArgs e )
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = LocalizedResources.SR_ucBatchNewTemplateAndFolders_uxDocAndCaptureBrowseClick_SelectDocumentFolder;
			dlg.SelectedPath = uxDocAndCapture.Text;
			dlg.ShowNewFolderButton = true;

			if( dlg.ShowDialog( this ) == DialogResult.OK )
			{
				uxDocAndCapture.Text = dlg.SelectedPath;
			}
		}

		private void uxCaptureJobList_SelectedIndexChanged( object sender, EventArgs e )
		{
			SetListControls();
		}

		/// <summary>
		/// Activating an item, for example by double-clicking it, runs the same path as the Edit
		/// button.
		/// </summary>
		private void uxCaptureJobList_ItemActivate( object sender, EventArgs e )
		{
			uxEdit.PerformClick();
		}

		/// <summary>
		/// Clicking the same column again flips the order, and clicking a new column starts
		/// ascending. For example, clicking column 2 sorts ascending, clicking it again sorts
		/// descending, and then clicking column 0 sorts ascending. Assigning a new sorter makes the
		/// list re-sort.
		/// </summary>
		private void uxCaptureJobList_ColumnClick( object sender, ColumnClickEventArgs e )
		{
			if( _sortColumn == e.Column )
			{
				if( _sortOrder == SortOrder.Ascending )
				{
					_sortOrder = SortOrder.Descending;
				}
				else
				{
					_sortOrder = SortOrder.Ascending;
				}
			}
			else
			{
				_sortOrder = SortOrder.Ascending;
			}
			_sortColumn = e.Column;
			uxCaptureJobList.ListViewItemSorter = new ListSorter( e.Column, _sortOrder );
		}

		private void uxAdd_Click( object sender, EventArgs e )
		{
			CaptureJob captureJob = new CaptureJob();
			// The dialog fills in a fresh job, which joins `data` and the list only when the
			// dialog returns OK. Otherwise the job is dropped.
			formCaptureJobDetails dlg = new formCaptureJobDetails( captureJob, data.CatalogTemplate.Name );
			if( dlg.ShowDialog( this ) == DialogResult.OK )
			{
				data.CaptureJobBaseFolders.AttachEntity( captureJob );

				uxCaptureJobList.Items.Add( CaptureJob2ListViewItem( captureJob ) );
				SetListColumnsWidths();
			}
		}

		private void uxEdit_Click( object sender, EventArgs e )
		{
			if( IsAnyListItemSelected() )
			{ // Selection verified
				// The dialog edits this same CaptureJob object. On OK, the list item is rebuilt so
				// its columns reflect the edited values.
				CaptureJob captureJob = uxCaptureJobList.SelectedItems[0].Tag as CaptureJob;
				formCaptureJobDetails dlg = new formCaptureJobDetails( captureJob, data.CatalogTemplate.Name );
				if( dlg.ShowDialog( this ) == DialogResult.OK )
				{
					ListViewItem li = CaptureJob2ListViewItem( captureJob );
					// Remove item causes RightToLeft bug
					uxCaptureJobList.Items.RemoveAt( uxCaptureJobList.SelectedIndices[0] );
					// The rebuilt item is added back, placed by the active sorter, and selected
					// again.
					uxCaptureJobList.Items.Add( li ).Selected = true;
					SetListColumnsWidths();
				}
			}
		}

		private void uxRemove_Click( object sender, EventArgs e )
		{
			if( IsAnyListItemSelected() )
			{ // Selection verified
				// `MultiSelect` is off, so index 0 is the only selected item.
				int selectedIndex = uxCaptureJobList.SelectedIndices[0];
				CaptureJob captureJob = uxCaptureJobList.Items[selectedIndex].Tag as CaptureJob;

				data.CaptureJobBaseFolders.DetachEntity( captureJob );
				uxCaptureJobList.Items.RemoveAt( selectedIndex );
				// After removal, the item that moved into the freed slot is selected. Removing the
				// last item leaves nothing selected.
				if( uxCaptureJobList.Items.Count > selectedIndex )
				{ // Select next item after removal
					uxCaptureJobList.Items[selectedIndex].Selected = true;
				}
				SetListColumnsWidths();
			}
		}

		#endregion

		#region Private Methods

		private bool IsAnyListItemSelected()
		{
			return uxCaptureJobList.SelectedIndices.Count > 0;
		}

		/// <summary>
		/// Edit and Remove are enabled only while a list item is selected.
		/// </summary>
		private void SetListControls()
		{
			bool okSelected = this.IsAnyListItemSelected();
			uxEdit.Enabled = okSelected;
			uxRemove.Enabled = okSelected;
		}

		private void SetListColumnsWidths()
		{
			foreach( ColumnHeader col in uxCaptureJobList.Columns )
			{
				col.Width = -2; // Auto-size
			}
		}

		/// <summary>
		/// Subitems must follow the column order set in the designer (name, document type, source,
		/// descriptor, description), because `ListSorter` indexes `SubItems` by column number.
		/// </summary>
		private ListViewItem CaptureJob2ListViewItem( CaptureJob cj )
		{
			ListViewItem li = new ListViewItem( cj.Name );
			li.Tag = cj;
			li.SubItems.Add( cj.UpToDocTypeByDocTypeId.Name );
			li.SubItems.Add( cj.InputSourceEnum.ToLocalizedString() );
			li.SubItems.Add( cj.DescriptorType );
			li.SubItems.Add( cj.Description );

			return li;
		}

		/// <summary>
		/// Compares list items by subitem text with a current-culture, case-insensitive comparison,
		/// optionally reversed.
		/// </summary>
		private class ListSorter : IComparer
		{
			private int _col = -1;
			private SortOrder _sortOrder = SortOrder.Ascending;

			public ListSorter( int column, SortOrder order )
			{
				_col = column;
				_sortOrder = order;
			}

			public static ListSorter Default
			{
				get { return new ListSorter( -1, SortOrder.Ascending ); }
			}

			#region IComparer Members

			/// <summary>
			/// A column of -1 compares column by column until two texts differ. For example, two
			/// items named the same are ordered by document type, then by source. Descending order
			/// negates the result.
			/// </summary>
			public int Compare( object x, object y )
			{
				ListViewItem lhs = x as ListViewItem;
				ListViewItem rhs = y as ListViewItem;
				int returnValue = 0;

				if( _col > -1 )
				{
					returnValue = StringComparer.CurrentCultureIgnoreCase.Compare(
							lhs.SubItems[_col].Text, rhs.SubItems[_col].Text );
				}
				else
				{
					for( int col = 0; col < lhs.ListView.Columns.Count; col++ )
					{
						int compare = StringComparer.CurrentCultureIgnoreCase.Compare( lhs.SubItems[col].Text, rhs.SubItems[col].Text );
						if( compare != 0 )
						{
							returnValue = compare;
							break;
						}
					}
				}

				if( _sortOrder != SortOrder.Descending )
				{
					return returnValue;
				}
				else
				{
					return returnValue * -1;
				}
			}

			#endregion
		}

		#endregion

		#region Component Designer generated code

		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Control text and layout come from the resource file through `ApplyResources`. The event
		/// subscriptions here connect every handler above, including Load.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( ucBatchNewTemplateAndFolders ) );
			this.label1 = new System.Windows.Forms.Label();
			this.uxCatalogTemplate = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.uxLoadFile = new System.Windows.Forms.TextBox();
			this.uxLoadFileBrowse = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.uxIndexLocation = new System.Windows.Forms.TextBox();
			this.uxDocAndCapture = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.uxIndexLocationBrowse = new System.Windows.Forms.Button();
			this.uxDocAndCaptureBrowse = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.uxEdit = new System.Windows.Forms.Button();
			this.uxCaptureJobList = new System.Windows.Forms.ListView();
			this.uxNameColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxDocTypeColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxDescriptorColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxDescriptionColHdr = new System.Windows.Forms.ColumnHeader();
			this.uxAdd = new System.Windows.Forms.Button();
			this.uxRemove = new System.Windows.Forms.Button();
			this.uxSourceColHdr = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources( this.label1, "label1" );
			this.label1.Name = "label1";
			// 
			// uxCatalogTemplate
			// 
			this.uxCatalogTemplate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.uxCatalogTemplate.FormattingEnabled = true;
			resources.ApplyResources( this.uxCatalogTemplate, "uxCatalogTemplate" );
			this.uxCatalogTemplate.Name = "uxCatalogTemplate";
			this.uxCatalogTemplate.SelectedIndexChanged += new System.EventHandler( this.uxCatalogTemplate_SelectedIndexChanged );
			// 
			// label2
			// 
			resources.ApplyResources( this.label2, "label2" );
			this.label2.Name = "label2";
			// 
			// uxLoadFile
			// 
			this.uxLoadFile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources( this.uxLoadFile, "uxLoadFile" );
			this.uxLoadFile.Name = "uxLoadFile";
			// 
			// uxLoadFileBrowse
			// 
			resources.ApplyResources( this.uxLoadFileBrowse, "uxLoadFileBrowse" );
			this.uxLoadFileBrowse.BackColor = System.Drawing.Color.White;
			this.uxLoadFileBrowse.Name = "uxLoadFileBrowse";
			this.uxLoadFileBrowse.UseVisualStyleBackColor = false;
			this.uxLoadFileBrowse.Click += new System.EventHandler( this.uxLoadFileBrowse_Click );
			// 
			// label3
			// 
			resources.ApplyResources( this.label3, "label3" );
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources( this.label4, "label4" );
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources( this.label5, "label5" );
			this.label5.Name = "label5";
			// 
			// uxIndexLocation
			// 
			this.uxIndexLocation.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources( this.uxIndexLocation, "uxIndexLocation" );
			this.uxIndexLocation.Name = "uxIndexLocation";
			// 
			// uxDocAndCapture
			// 
			this.uxDocAndCapture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources( this.uxDocAndCapture, "uxDocAndCapture" );
			this.uxDocAndCapture.Name = "uxDocAndCapture";
			// 
			// label6
			// 
			this.label6.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources( this.label6, "label6" );
			this.label6.Name = "label6";
			// 
			// uxIndexLocationBrowse
			// 
			resources.ApplyResources( this.uxIndexLocationBrowse, "uxIndexLocationBrowse" );
			this.uxIndexLocationBrowse.BackColor = System.Drawing.Color.White;
			this.uxIndexLocationBrowse.Name = "uxIndexLocationBrowse";
			this.uxIndexLocationBrowse.UseVisualStyleBackColor = false;
			this.uxIndexLocationBrowse.Click += new System.EventHandler( this.uxIndexLocationBrowse_Click );
			// 
			// uxDocAndCaptureBrowse
			// 
			resources.ApplyResources( this.uxDocAndCaptureBrowse, "uxDocAndCaptureBrowse" );
			this.uxDocAndCaptureBrowse.BackColor = System.Drawing.Color.White;
			this.uxDocAndCaptureBrowse.Name = "uxDocAndCaptureBrowse";
			this.uxDocAndCaptureBrowse.UseVisualStyleBackColor = false;
			this.uxDocAndCaptureBrowse.Click += new System.EventHandler( this.uxDocAndCaptureBrowse_Click );
			// 
			// label7
			// 
			resources.ApplyResources( this.label7, "label7" );
			this.label7.Name = "label7";
			// 
			// label8
			// 
			resources.ApplyResources( this.label8, "label8" );
			this.label8.Name = "label8";
			// 
			// uxEdit
			// 
			this.uxEdit.BackColor = System.Drawing.Color.White;
			resources.ApplyResources( this.uxEdit, "uxEdit" );
			this.uxEdit.Name = "uxEdit";
			this.uxEdit.Tag = "";
			this.uxEdit.UseVisualStyleBackColor = false;
			this.uxEdit.Click += new System.EventHandler( this.uxEdit_Click );
			// 
			// uxCaptureJobList
			// 
			this.uxCaptureJobList.BackColor = System.Drawing.Color.White;
			this.uxCaptureJobList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.uxCaptureJobList.Columns.AddRange( new System.Windows.Forms.ColumnHeader[] {
				this.uxNameColHdr,
				this.uxDocTypeColHdr,
				this.uxSourceColHdr,
				this.uxDescriptorColHdr,
				this.uxDescriptionColHdr} );
			resources.ApplyResources( this.uxCaptureJobList, "uxCaptureJobList" );
			this.uxCaptureJobList.FullRowSelect = true;
			this.uxCaptureJobList.MultiSelect = false;
			this.uxCaptureJobList.Name = "uxCaptureJobList";
			this.uxCaptureJobList.ShowGroups = false;
			this.uxCaptureJobList.ShowItemToolTips = true;
			this.uxCaptureJobList.UseCompatibleStateImageBehavior = false;
			this.uxCaptureJobList.View = System.Windows.Forms.View.Details;
			this.uxCaptureJobList.ItemActivate += new System.EventHandler( this.uxCaptureJobList_ItemActivate );
			this.uxCaptureJobList.SelectedIndexChanged += new System.EventHandler( this.uxCaptureJobList_SelectedIndexChanged );
			this.uxCaptureJobList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler( this.uxCaptureJobList_ColumnClick );
			// 
			// uxNameColHdr
			// 
			resources.ApplyResources( this.uxNameColHdr, "uxNameColHdr" );
			// 
			// uxDocTypeColHdr
			// 
			resources.ApplyResources( this.uxDocTypeColHdr, "uxDocTypeColHdr" );
			// 
			// uxDescriptorColHdr
			// 
			resources.ApplyResources( this.uxDescriptorColHdr, "uxDescriptorColHdr" );
			// 
			// uxDescriptionColHdr
			// 
			resources.ApplyResources( this.uxDescriptionColHdr, "uxDescriptionColHdr" );
			// 
			// uxAdd
			// 
			this.uxAdd.BackColor = System.Drawing.Color.White;
			resources.ApplyResources( this.uxAdd, "uxAdd" );
			this.uxAdd.Name = "uxAdd";
			this.uxAdd.Tag = "";
			this.uxAdd.UseVisualStyleBackColor = false;
			this.uxAdd.Click += new System.EventHandler( this.uxAdd_Click );
			// 
			// uxRemove
			// 
			this.uxRemove.BackColor = System.Drawing.Color.White;
			resources.ApplyResources( this.uxRemove, "uxRemove" );
			this.uxRemove.Name = "uxRemove";
			this.uxRemove.Tag = "";
			this.uxRemove.UseVisualStyleBackColor = false;
			this.uxRemove.Click += new System.EventHandler( this.uxRemove_Click );
			// 
			// uxSourceColHdr
			// 
			resources.ApplyResources( this.uxSourceColHdr, "uxSourceColHdr" );
			// 
			// ucBatchNewTemplateAndFolders
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add( this.uxEdit );
			this.Controls.Add( this.uxCaptureJobList );
			this.Controls.Add( this.uxAdd );
			this.Controls.Add( this.uxRemove );
			this.Controls.Add( this.label8 );
			this.Controls.Add( this.label7 );
			this.Controls.Add( this.uxDocAndCaptureBrowse );
			this.Controls.Add( this.uxIndexLocationBrowse );
			this.Controls.Add( this.label6 );
			this.Controls.Add( this.uxDocAndCapture );
			this.Controls.Add( this.uxIndexLocation );
			this.Controls.Add( this.label5 );
			this.Controls.Add( this.label4 );
			this.Controls.Add( this.label3 );
			this.Controls.Add( this.uxLoadFileBrowse );
			this.Controls.Add( this.uxLoadFile );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.uxCatalogTemplate );
			this.Controls.Add( this.label1 );
			this.Name = "ucBatchNewTemplateAndFolders";
			this.Tag = "TemplateAndFolders ";
			this.Load += new System.EventHandler( this.ucBatchNewTemplateAndFolders_Load );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion
	}
}
