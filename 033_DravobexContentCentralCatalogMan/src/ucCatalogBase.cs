/*
 * Common base for the catalog wizard pages. It hands the shared NewModifyCatalogData to its base
 * class and exposes it again through the data property, which the derived pages read and write.
 * The parameterless constructor skips InitializeComponent.
 */
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CatalogManager
{
   internal class ucCatalogBase : ucTabWizardPageBase
   {
      private System.ComponentModel.IContainer components;

      public ucCatalogBase(NewModifyCatalogData data) : base(data)
      {
         InitializeComponent();
      } // CONSTRUCT

      protected ucCatalogBase()
      {
      } // CONSTRUCT

      #region Passed Data Property
      protected NewModifyCatalogData data
      {
         // The as cast gives null instead of throwing when the stored object is not a
         // NewModifyCatalogData.
         get { return v as NewModifyCatalogData; }
      }
      #endregion
      #region Dispose
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
               components.Dispose();
         }
         base.Dispose(disposing);
      }
	   #endregion

      #region Component Designer generated code
	   /// <summary> 
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucCatalogBase));
         this.SuspendLayout();
         // 
         // ucCatalogBase
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "ucCatalogBase";
         this.ResumeLayout(false);
      }
      #endregion

   } // CLASS ucCatalogBase
} // NAMESPACE Dravobex.ContentCentral.CatalogManager
