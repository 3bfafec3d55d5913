using System;
using System.Windows.Forms;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CatalogManager.UserControls.NewModifyCatalog
{
    /// <summary>
    /// Base for the source-specific settings shown on the Details tab of formCaptureJobDetails (the
    /// folder or e-mail settings of a capture job). By default a page loads and saves nothing and
    /// always allows continuing.
    /// </summary>
    public class ucCatalogCaptureJobBase : UserControl
    {
        /// <summary>
        /// The dialog hosting this page, for the catalog name, the chosen doc type and its events.
        /// </summary>
        protected formCaptureJobDetails _captureJobDetailsForm;

        // for the winforms designer
        protected ucCatalogCaptureJobBase()
        {
        }

        public ucCatalogCaptureJobBase(formCaptureJobDetails captureJobDetailsForm)
        {
            _captureJobDetailsForm = captureJobDetailsForm;
        }

        /// <summary>
        /// Shows the capture job's source settings in the page's controls.
        /// </summary>
        public virtual void SetControlsFromCaptureJobDetails(CaptureJob cj)
        {
        }

        /// <summary>
        /// Writes the page's controls into the capture job. Returns false with a message when they
        /// cannot be written.
        /// </summary>
        public virtual bool SetCaptureJobDetailsFromControls(CaptureJob cj, bool validate, out String validationMessage)
        {
            validationMessage = "";
            return true;
        }

        /// <summary>
        /// Called when OK is pressed, before anything is written to the job; false keeps the dialog
        /// open.
        /// </summary>
        public virtual bool CheckContinue()
        {
            return true;
        }
    }
}
