using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
	/// <summary>
	/// Base for the wizard pages. Subclasses override the three hooks below; by default a page
	/// always allows continuing and is never skipped.
	/// </summary>
	internal class ucTabWizardPageBase : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components = null;

		protected object v;

		internal ucTabWizardPageBase(object data)
		{
			this.v = data;
		}

		protected ucTabWizardPageBase()
		{
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucTabWizardPageBase));
            this.SuspendLayout();
            // 
            // ucTabWizardPageBase
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ucTabWizardPageBase";
            this.ResumeLayout(false);

		}
		#endregion

		internal virtual void Activated()
		{
		}

		/// <summary>
		/// The overrides in these pages copy their control state into the shared data before
		/// calling this, so the copy happens even when continuing is refused.
		/// </summary>
		internal virtual bool CheckContinue()
		{
			return true;
		}

		internal virtual bool SkipPage()
		{
			return false;
		}
	}
}
