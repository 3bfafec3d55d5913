/*
 * Shows a catalog's include and exclude filter strings on one wizard page and collects them again.
 * On load, the two text boxes are filled from the catalog being modified. When the wizard asks
 * whether it may continue, the trimmed box contents are written back to that same catalog object
 * first. Only then does the base page's check decide the answer, so the values are stored whatever
 * that check returns.
 */
using System;
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
   internal class ucCatalogAdvanced : ucCatalogBase
   {
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox textIncludeFilters;
      private System.Windows.Forms.TextBox textExcludeFilters;
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label2;
      private System.ComponentModel.Container components = null;

      internal ucCatalogAdvanced(NewModifyCatalogData data) : base(data)
      {
         InitializeComponent();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }


      #region Component Designer generated code
      // NOTE: The following procedure is required by the Windows Form Designer
      // It can be modified using the Windows Form Designer.  
      // Do not modify it using the code editor.
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogAdvanced));
         this.label1 = new System.Windows.Forms.Label();
         this.textIncludeFilters = new System.Windows.Forms.TextBox();
         this.textExcludeFilters = new System.Windows.Forms.TextBox();
         this.label3 = new System.Windows.Forms.Label();
         this.label2 = new System.Windows.Forms.Label();
         this.SuspendLayout();
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // textIncludeFilters
         // 
         this.textIncludeFilters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         resources.ApplyResources(this.textIncludeFilters, "textIncludeFilters");
         this.textIncludeFilters.Name = "textIncludeFilters";
         // 
         // textExcludeFilters
         // 
         this.textExcludeFilters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
         resources.ApplyResources(this.textExcludeFilters, "textExcludeFilters");
         this.textExcludeFilters.Name = "textExcludeFilters";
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
         // ucCatalogAdvanced
         // 
         this.BackColor = System.Drawing.Color.Transparent;
         this.Controls.Add(this.textExcludeFilters);
         this.Controls.Add(this.textIncludeFilters);
         this.Controls.Add(this.label2);
         this.Controls.Add(this.label3);
         this.Controls.Add(this.label1);
         this.Name = "ucCatalogAdvanced";
         resources.ApplyResources(this, "$this");
         this.Tag = "Advanced ";
         this.Load += new System.EventHandler(this.ucCatalogAdvanced_Load);
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion

      #region Event Handlers
      private void ucCatalogAdvanced_Load(object sender, EventArgs e)
      {
         textIncludeFilters.Text = data.CatalogToModify.IncludeFilters;
         textExcludeFilters.Text = data.CatalogToModify.ExcludeFilters;
      } // EVT uc_Load

      #endregion


      #region Business Methods
      internal override bool CheckContinue()
      {
         // store filter data
         data.CatalogToModify.IncludeFilters = textIncludeFilters.Text.Trim();
         // As with the include filter, surrounding spaces are dropped: "  *.pdf " is saved as
         // "*.pdf", and a box holding only spaces is saved as an empty string.
         data.CatalogToModify.ExcludeFilters = textExcludeFilters.Text.Trim();

         return base.CheckContinue();        
      }
      #endregion

   } // CLASS ucCatalogAdvanced
} // NAMESPACE Dravobex.ContentCentral.CatalogManager
