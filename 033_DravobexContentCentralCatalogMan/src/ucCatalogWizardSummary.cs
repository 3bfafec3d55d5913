/*
 * Wizard page that shows a read-only summary of the catalog being built (name, description, index
 * path, folders and a schedule sentence) and asks whether to build it now. UpdateControls copies
 * these values from data.CatalogToModify and runs both on Load and on Activated, so the page
 * reflects edits from earlier pages whenever Activated is called. The build-now choice is copied
 * into bBuildCatalogNow only in CheckContinue and is read through BuildCatalogNow.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
	internal class ucCatalogWizardSummary : ucCatalogBase
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox checkBuildNow;
		private System.Windows.Forms.Label labelSchedule;
		private System.Windows.Forms.ListBox listFolders;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textDescription;
		private System.Windows.Forms.TextBox textName;
		private System.Windows.Forms.TextBox textLocation;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Starts true to match checkBuildNow's designer default, and stays true until
		/// CheckContinue copies the box.
		/// </summary>
		private bool		bBuildCatalogNow = true;
 
		internal ucCatalogWizardSummary( NewModifyCatalogData data ): base( data )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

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
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogWizardSummary));
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.checkBuildNow = new System.Windows.Forms.CheckBox();
			this.labelSchedule = new System.Windows.Forms.Label();
			this.listFolders = new System.Windows.Forms.ListBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textDescription = new System.Windows.Forms.TextBox();
			this.textLocation = new System.Windows.Forms.TextBox();
			this.textName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// checkBuildNow
			// 
			this.checkBuildNow.BackColor = System.Drawing.Color.Transparent;
			this.checkBuildNow.Checked = true;
			this.checkBuildNow.CheckState = System.Windows.Forms.CheckState.Checked;
			resources.ApplyResources(this.checkBuildNow, "checkBuildNow");
			this.checkBuildNow.Name = "checkBuildNow";
			this.checkBuildNow.UseVisualStyleBackColor = false;
			// 
			// labelSchedule
			// 
			this.labelSchedule.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			resources.ApplyResources(this.labelSchedule, "labelSchedule");
			this.labelSchedule.Name = "labelSchedule";
			// 
			// listFolders
			// 
			this.listFolders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(this.listFolders, "listFolders");
			this.listFolders.Name = "listFolders";
			this.listFolders.TabStop = false;
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// textDescription
			// 
			this.textDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textDescription, "textDescription");
			this.textDescription.Name = "textDescription";
			this.textDescription.ReadOnly = true;
			this.textDescription.TabStop = false;
			// 
			// textLocation
			// 
			this.textLocation.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textLocation, "textLocation");
			this.textLocation.Name = "textLocation";
			this.textLocation.ReadOnly = true;
			this.textLocation.TabStop = false;
			// 
			// textName
			// 
			this.textName.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.textName, "textName");
			this.textName.Name = "textName";
			this.textName.ReadOnly = true;
			this.textName.TabStop = false;
			// 
			// ucCatalogWizardSummary
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.listFolders);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.textLocation);
			this.Controls.Add(this.textDescription);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.labelSchedule);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBuildNow);
			this.Name = "ucCatalogWizardSummary";
			resources.ApplyResources(this, "$this");
			this.Tag = "Summary ";
			this.Load += new System.EventHandler(this.ucCatalogWizardSummary_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		internal bool BuildCatalogNow
		{
			get
			{
				return( this.bBuildCatalogNow );
			}
		}

		private void ucCatalogWizardSummary_Load(object sender, System.EventArgs e)
		{
			this.UpdateControls();

			// The borderless read-only text boxes take the form's back colour so they read as
			// plain text while still allowing selection and copying.
			this.textName.BackColor = this.ParentForm.BackColor;
			this.textDescription.BackColor = this.ParentForm.BackColor;
			this.textLocation.BackColor = this.ParentForm.BackColor;

			this.checkBuildNow.Focus();
			this.checkBuildNow.Select();
		}

		internal override void Activated()
		{
			this.UpdateControls();
		}

		internal void UpdateControls()
		{
			this.textName.Text = this.data.CatalogToModify.Name;
			this.textDescription.Text = this.data.CatalogToModify.Description;
			this.textLocation.Text = this.data.CatalogToModify.IndexPath;

			// Cleared first because UpdateControls runs again on each Activated; without this,
			// folders would be listed twice.
			this.listFolders.Items.Clear();
            foreach (var catalogFolder in this.data.CatalogToModify.CatalogFolderToCatalogCollectionByCatalogId)
			{
				// Adds the Folder value of each link, and the ListBox shows it through its
				// ToString.
				this.listFolders.Items.Add( catalogFolder.Folder );
			}

            if (this.data.CatalogToModify.ScheduleEnable.Value == true)
			{
				string		sTemp;

                // Uses the same minute values that ucCatalogSchedule writes; 1440 and any unlisted
                // value show the one-day text.
                switch (this.data.CatalogToModify.ScheduleIntervalInMinutes)
                {
                    case 5:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every5Minutes;
                        break;
                    case 10:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every10Minutes;
                        break;
                    case 15:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every15Minutes;
                        break;
                    case 30:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every30Minutes;
                        break;
                    case 60:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every1Hour;
                        break;
                    case 240:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every4Hours;
                        break;
                    case 480:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every8Hours;
                        break;
                    case 720:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every12Hours;
                        break;
                    default:
                        sTemp = LocalizedResources.SR_ucCatalogWizardSummary_UpdateControls_Every1Day;
                        break;
                }

				this.labelSchedule.Text = sTemp;
			}
			else
			{
				// A disabled schedule shows only the Disabled text, whatever interval is stored.
				this.labelSchedule.Text = LocalizedResources.SR_Disabled;
			}
		}

		internal override bool CheckContinue()
		{
			// Copied on every CheckContinue, before the base check, so BuildCatalogNow holds the
			// box's last state even if the base returns false.
			this.bBuildCatalogNow = this.checkBuildNow.Checked;
			return( base.CheckContinue() );
		}
	}
}
