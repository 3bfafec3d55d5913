/*
 * Presents nine permission check boxes as a user control and exposes each as a read/write boolean
 * property backed by the box's Checked state. Any change to a box, whether made by the user or by
 * a property setter, re-raises the control's own Click event, so a host listening to Click hears
 * of every permission change. Edit is tied to View: any change to View clears Edit and enables
 * Edit only while View is checked, and setting AllowDocEdit to true checks View first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dravobex.ContentCentral.BusinessObjects;


namespace Dravobex.ContentCentral.CatalogManager
{
	public class ucCatalogPermissions : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckBox uxAllowMetaEdit;
		private System.Windows.Forms.CheckBox uxAllowDocDelete;
		private System.Windows.Forms.CheckBox uxAllowDocAdd;
		private System.Windows.Forms.CheckBox uxAllowDocView;
		private System.Windows.Forms.CheckBox uxAllowDocEdit;
		private System.Windows.Forms.CheckBox uxAllowDocSearch;
		/// <summary>
		/// Backs AllowDocTypeAdmin; its CheckedChanged is wired to uxCatalogAdmin_CheckedChanged.
		/// </summary>
		private System.Windows.Forms.CheckBox uxDocTypeAdmin;
		private System.Windows.Forms.CheckBox uxAllowApprovalProcessAssign;
		private System.Windows.Forms.CheckBox uxAllowRetentionOverride;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ucCatalogPermissions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		public bool
			AllowDocSearch
		{
			get
			{
				return( this.uxAllowDocSearch.Checked );
			}
			set
			{
				this.uxAllowDocSearch.Checked = value;
			}
		}
		public bool
			AllowDocView
		{
			get
			{
				return( this.uxAllowDocView.Checked );
			}
			set
			{
				this.uxAllowDocView.Checked = value;
			}
		}
		public bool
			AllowDocEdit
		{
			get
			{
				return( this.uxAllowDocEdit.Checked );
			}
			set
			{
				// View is set before Edit because a View change runs
				// uxAllowDocView_CheckedChanged, which clears Edit; with this order the Edit value
				// written next survives. Example: View and Edit both false, value true: View turns
				// true, the handler enables Edit and unchecks it, then Edit becomes true.
				if( value == true)
				{
					this.uxAllowDocView.Checked = true;
				}
				this.uxAllowDocEdit.Checked = value;
			}
		}
		public bool
			AllowDocAdd
		{
			get
			{
				return( this.uxAllowDocAdd.Checked );
			}
			set
			{
				this.uxAllowDocAdd.Checked = value;
			}
		}
		public bool
			AllowDocDelete
		{
			get
			{
				return( this.uxAllowDocDelete.Checked );
			}
			set
			{
				this.uxAllowDocDelete.Checked = value;
			}
		}
		public bool
			AllowMetaEdit
		{
			get
			{
				return( this.uxAllowMetaEdit.Checked );
			}
			set
			{
				this.uxAllowMetaEdit.Checked = value;
			}
		}
		public bool
			AllowApprovalProcessAssign
		{
			get
			{
				return( this.uxAllowApprovalProcessAssign.Checked );
			}
			set
			{
				this.uxAllowApprovalProcessAssign.Checked = value;
			}
		}
		public bool
			AllowRetentionOverride
		{
			get
			{
				return( this.uxAllowRetentionOverride.Checked );
			}
			set
			{
				this.uxAllowRetentionOverride.Checked = value;
			}
		}
		public bool
			AllowDocTypeAdmin
		{
			get
			{
				return( this.uxDocTypeAdmin.Checked );
			}
			set
			{
				this.uxDocTypeAdmin.Checked = value;
			}
		}

		private void ucCatalogPermissions_Load(object sender, System.EventArgs e)
		{

		}

		private void uxAllowDocSearch_CheckedChanged(object sender, System.EventArgs e)
		{
			// Re-raises the box change as this control's Click, the only notice a host gets; every
			// handler below follows the same pattern.
			this.OnClick( new EventArgs() );
		}

		private void uxAllowDocView_CheckedChanged(object sender, System.EventArgs e)
		{
			// Edit can be ticked only while View is, and any View change, on or off, also clears
			// Edit, so assigning AllowDocView after AllowDocEdit loses the Edit value whenever
			// View actually changes.
			this.uxAllowDocEdit.Enabled = this.uxAllowDocView.Checked;
			this.uxAllowDocEdit.Checked = false;

			this.OnClick( new EventArgs() );
		}

		private void uxAllowDocEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnClick( new EventArgs() );
		}

		private void uxAllowDocAdd_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnClick( new EventArgs() );
		}

		private void uxAllowDocDelete_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnClick( new EventArgs() );
		}

		private void uxAllowMetaEdit_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnClick( new EventArgs() );
		}

		private void uxAllowApprovalProcessAssign_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnClick( new EventArgs() );
		}

		private void uxAllowRetentionOverride_CheckedChanged(object sender, System.EventArgs e)
		{
			this.OnClick( new EventArgs() );
		}

		private void uxCatalogAdmin_CheckedChanged(object sender, System.EventArgs e)
		{
			// Handler for uxDocTypeAdmin, despite its name.
			this.OnClick( new EventArgs() );
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the managed components are disposed here, and only when called from Dispose
			// rather than from a finalizer; the base class releases the control itself.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogPermissions));
			this.uxAllowMetaEdit = new System.Windows.Forms.CheckBox();
			this.uxAllowDocDelete = new System.Windows.Forms.CheckBox();
			this.uxAllowDocAdd = new System.Windows.Forms.CheckBox();
			this.uxAllowDocView = new System.Windows.Forms.CheckBox();
			this.uxAllowDocEdit = new System.Windows.Forms.CheckBox();
			this.uxAllowDocSearch = new System.Windows.Forms.CheckBox();
			this.uxDocTypeAdmin = new System.Windows.Forms.CheckBox();
			this.uxAllowApprovalProcessAssign = new System.Windows.Forms.CheckBox();
			this.uxAllowRetentionOverride = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// uxAllowMetaEdit
			// 
			resources.ApplyResources(this.uxAllowMetaEdit, "uxAllowMetaEdit");
			this.uxAllowMetaEdit.Name = "uxAllowMetaEdit";
			this.uxAllowMetaEdit.CheckedChanged += new System.EventHandler(this.uxAllowMetaEdit_CheckedChanged);
			// 
			// uxAllowDocDelete
			// 
			resources.ApplyResources(this.uxAllowDocDelete, "uxAllowDocDelete");
			this.uxAllowDocDelete.Name = "uxAllowDocDelete";
			this.uxAllowDocDelete.CheckedChanged += new System.EventHandler(this.uxAllowDocDelete_CheckedChanged);
			// 
			// uxAllowDocAdd
			// 
			resources.ApplyResources(this.uxAllowDocAdd, "uxAllowDocAdd");
			this.uxAllowDocAdd.Name = "uxAllowDocAdd";
			this.uxAllowDocAdd.CheckedChanged += new System.EventHandler(this.uxAllowDocAdd_CheckedChanged);
			// 
			// uxAllowDocView
			// 
			resources.ApplyResources(this.uxAllowDocView, "uxAllowDocView");
			this.uxAllowDocView.Name = "uxAllowDocView";
			this.uxAllowDocView.CheckedChanged += new System.EventHandler(this.uxAllowDocView_CheckedChanged);
			// 
			// uxAllowDocEdit
			// 
			resources.ApplyResources(this.uxAllowDocEdit, "uxAllowDocEdit");
			this.uxAllowDocEdit.Name = "uxAllowDocEdit";
			this.uxAllowDocEdit.CheckedChanged += new System.EventHandler(this.uxAllowDocEdit_CheckedChanged);
			// 
			// uxAllowDocSearch
			// 
			resources.ApplyResources(this.uxAllowDocSearch, "uxAllowDocSearch");
			this.uxAllowDocSearch.Name = "uxAllowDocSearch";
			this.uxAllowDocSearch.CheckedChanged += new System.EventHandler(this.uxAllowDocSearch_CheckedChanged);
			// 
			// uxDocTypeAdmin
			// 
			resources.ApplyResources(this.uxDocTypeAdmin, "uxDocTypeAdmin");
			this.uxDocTypeAdmin.Name = "uxDocTypeAdmin";
			this.uxDocTypeAdmin.CheckedChanged += new System.EventHandler(this.uxCatalogAdmin_CheckedChanged);
			// 
			// uxAllowApprovalProcessAssign
			// 
			resources.ApplyResources(this.uxAllowApprovalProcessAssign, "uxAllowApprovalProcessAssign");
			this.uxAllowApprovalProcessAssign.Name = "uxAllowApprovalProcessAssign";
			this.uxAllowApprovalProcessAssign.CheckedChanged += new System.EventHandler(this.uxAllowApprovalProcessAssign_CheckedChanged);
			// 
			// uxAllowRetentionOverride
			// 
			resources.ApplyResources(this.uxAllowRetentionOverride, "uxAllowRetentionOverride");
			this.uxAllowRetentionOverride.Name = "uxAllowRetentionOverride";
			this.uxAllowRetentionOverride.CheckedChanged += new System.EventHandler(this.uxAllowRetentionOverride_CheckedChanged);
			// 
			// ucCatalogPermissions
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.uxAllowRetentionOverride);
			this.Controls.Add(this.uxAllowApprovalProcessAssign);
			this.Controls.Add(this.uxDocTypeAdmin);
			this.Controls.Add(this.uxAllowMetaEdit);
			this.Controls.Add(this.uxAllowDocDelete);
			this.Controls.Add(this.uxAllowDocAdd);
			this.Controls.Add(this.uxAllowDocView);
			this.Controls.Add(this.uxAllowDocEdit);
			this.Controls.Add(this.uxAllowDocSearch);
			this.Name = "ucCatalogPermissions";
			this.Load += new System.EventHandler(this.ucCatalogPermissions_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
