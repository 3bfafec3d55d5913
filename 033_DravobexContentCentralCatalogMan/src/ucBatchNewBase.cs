/*
 * Wizard page base that passes a BatchNewCatalogsData to its own base and exposes data, a cast
 * back to that type that yields null on mismatch.
 */
using System.Windows.Forms;

namespace Dravobex.ContentCentral.CatalogManager
{
    internal partial class ucBatchNewBase : ucTabWizardPageBase
    {
        // for the winforms designer
        protected ucBatchNewBase()
        {
        }

        public ucBatchNewBase(BatchNewCatalogsData data) : base(data)
        {
            InitializeComponent();
        }

        protected BatchNewCatalogsData data
        {
            get { return v as BatchNewCatalogsData; }
        }
    }
}
