using System;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.CatalogManager.ResourceFiles;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// First page of the batch wizard: explains the load file. Continuing needs at least one
    /// existing catalog, because every batch copies a template catalog.
    /// </summary>
    internal partial class ucBatchNewIntro : ucBatchNewBase
    {
        public ucBatchNewIntro(BatchNewCatalogsData data) : base(data)
        {
            InitializeComponent();
        }

        internal override bool CheckContinue()
        {
            CatalogCollection catalogs = new CatalogCollection();
            catalogs.Query.Select(catalogs.Query.Id);
            if (!catalogs.Query.Load())
            {
                string message = LocalizedResources.SR_ucBatchNewIntro_CheckContinue_NoCatalogsExist;
                MessageBox.Show(this, message, LocalizedResources.SR_Warning, MessageBoxButtons.OK);
                return false;
            }
            return base.CheckContinue();
        }
    }
}
