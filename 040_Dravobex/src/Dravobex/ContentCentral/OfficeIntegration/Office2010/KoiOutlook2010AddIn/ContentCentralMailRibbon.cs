/*
 * Connects the Content Central office connector to the mail item open in an Outlook read
 * inspector. On ribbon load it builds an OfficeConnector whose delegates save, name, tag and
 * delete the current mail, then wires each ribbon button to a connector action. Most delegates and
 * button handlers first call GetCurrentMailItem, which re-reads the inspector's item into the
 * shared mail field and derives tMsgName from its subject, so each step acts on the item open at
 * that moment. The stored document id lives in the mail's CCDOCUMENTID user property, reached
 * through getDocumentProperties.
 */
using KoiOutlook2010AddIn.Properties;
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Outlook;

using Dravobex.ContentCentral.OfficeIntegration.CCWebService;

namespace Dravobex.ContentCentral.OfficeIntegration.Office2010.KoiOutlook2010AddIn
{
    public partial class ContentCentralMailRibbon
    {
        public const string MAILITEMERRORMESSAGE = "Cannot process the opened item as mail for Capture/Update to Content Central."
            + "\r\n\r\nDefaulting to the selected item(s) in the main Outlook window.";
        public const string MAILITEMERRORTITLE = "Content Central Office Integration Error";

        Microsoft.Office.Interop.Outlook.Application app;
        KoiSettings settings;
        /// <summary>
        /// Type.Missing is passed for omitted optional COM arguments to UserProperties.Add and
        /// CommandBars.FindControl.
        /// </summary>
        private object missing = System.Type.Missing;
        private object oTrue = true;
        private object oFalse = false;
        Display.OfficeConnector koiConnector;
        MailItem mail;
        /// <summary>
        /// File-name-safe form of the current subject, rebuilt by every GetCurrentMailItem call and
        /// used as the base of the temporary message path.
        /// </summary>
        string tMsgName;

        #region " Form Management "

        private void ContentCentralMailRibbon_Load(object sender, RibbonUIEventArgs e)
        {

            app = Globals.ThisAddIn.Application;

            settings = new KoiSettings();
            GetCurrentMailItem();

            // SaveDocument and GetFileName derive the same path from settings.TemporaryDirectory
            // and tMsgName, so the file written by one is the file named by the other.
            koiConnector = new Display.OfficeConnector
            {

                SaveDocument = () =>
                {
                    GetCurrentMailItem();
                    mail.SaveAs(MailUtility.GetTempFilePathFromMessageName(settings.TemporaryDirectory, tMsgName), OlSaveAsType.olMSGUnicode);
                },
                GetFileName = () =>
                {
                    GetCurrentMailItem();
                    return MailUtility.GetTempFilePathFromMessageName(settings.TemporaryDirectory, tMsgName);
                },
                SaveAndCloseDocument = () =>
                {

                    //Nothing to do for mail...just leave it open
                },
                GetIsReadOnly = () => { return false; },
                ReopenDocument = (fileName) => {/*Do nothing in this context...we don't need to reopen anything as this is the destination app*/ },
                GetDocumentControlId = () =>
                {

                    GetCurrentMailItem();

                    // The stored value is parsed as a Guid, and a value not in Guid format makes
                    // the constructor throw FormatException; without the property, null means the
                    // mail has no document id yet.
                    if (getDocumentProperties() != null)
                        return new Guid(getDocumentProperties().Value.ToString());

                    return null;
                },
                SetDocumentId = (documentId) =>
                {
                    GetCurrentMailItem();
                    if (getDocumentProperties() != null)
                    {
                        getDocumentProperties().Value = documentId.ToString();
                    }
                    else
                    {
                        // With no existing property, a text property is created first and then
                        // assigned; the Save below persists it with the item so the id is there
                        // when the mail is opened again.
                        mail.UserProperties.Add("CCDOCUMENTID", OlUserPropertyType.olText, missing, missing);
                        mail.UserProperties["CCDOCUMENTID"].Value = documentId.ToString();

                    }
                    mail.Save();

                },
                RemoveDocumentId = () =>
                {
                    GetCurrentMailItem();
                    if (getDocumentProperties() != null)
                        getDocumentProperties().Delete();
                },
                SetButtonEnabled = (enabled) => { SetButtonEnabled(enabled); },
                SetButtonUpload = (uploadType) =>
                {
                    GetCurrentMailItem();
                    // Only the two listed upload types change the Update button; any other value
                    // leaves it as it is.
                    switch (uploadType)
                    {
                        case Display.OfficeConnector.UploadTypes.NewDocument:
                            btnUpdate.Enabled = false;
                            break;
                        case Display.OfficeConnector.UploadTypes.ExistingDocument:
                            btnUpdate.Enabled = true;
                            break;
                    }
                },
                Caption = () => {return mail.Subject;},
                OutlookFieldValues = MailUtility.GetMailRelatedFieldValues(mail),
                AddOutlookFieldValuesToDocumentFields = MailUtility.AddOutlookFieldValuesToDocumentFields,
                DeleteEmail = (deleteEmailIsChecked) =>
                {
                    // Deletion is only attempted when the flag is set, and any failure leaves the
                    // mail in place without reporting an error.
                    try
                    {
                        if (deleteEmailIsChecked)
                            MailUtility.DeleteMail(mail);
                    }
                    catch
                    {
                        //if it can't be deleted for whatever reason, just leave it.
                    }
                }
            };

            btnCapture.Click += (s, f) => { GetCurrentMailItem(); koiConnector.CaptureNewDocument(true); };
            btnUpdate.Click += (s, f) => { GetCurrentMailItem(); koiConnector.UpdateDocument(); };
            btnSettings.Click += (s, f) => { koiConnector.ShowSettings(); };
            btnAbout.Click += (s, f) => { koiConnector.ShowAbout();};
            btnCheckOut.Click += (s, f) => { GetCurrentMailItem(); koiConnector.Checkout(); };

            // A mail that already carries a document id starts with Update enabled.
            if (getDocumentProperties() != null)
                btnUpdate.Enabled = true;

            // Lookup and execution of the control on the active inspector are best effort; any
            // exception, including one raised when no control is found, is ignored.
            try
            {
                var control = (CommandBarButton)app.ActiveInspector()
                    .CommandBars.FindControl(missing, 5604, missing, missing);
                if (control.Enabled)
                {
                    control.Execute();
                }
            }
            catch 
            { 
            }
        }
        #endregion

        private void GetCurrentMailItem()
        {
            try
            {
                // Yields null when the ribbon context is not an Inspector or its current item is
                // not a MailItem.
                mail = GetOpenMailItem(Context);
            }
            catch (System.Exception e)
            {
                LogHelper.Log(e);
                MessageBox.Show(MAILITEMERRORMESSAGE, MAILITEMERRORTITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                mail = null;
            }

            tMsgName = mail.Subject;

            if (tMsgName != null)
            {
                // Example: the subject "Re: Q1/Q2?" loses ':', '/' and '?' and becomes "Re Q1Q2".
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    tMsgName = tMsgName.Replace(c.ToString(), "");
                }

                // A subject made only of invalid characters falls back to the stored document id,
                // or to "Email" when none is stored.
                if (tMsgName.Length == 0)
                    tMsgName = getDocumentProperties() != null ? getDocumentProperties().Value.ToString() : "Email";
            }
            else
            {
                tMsgName = "Email";
            }
        }

        private static MailItem GetOpenMailItem(object inspectorContext)
        {
            Inspector inspector = inspectorContext as Inspector;
            if (inspector != null)
            {
                MailItem mailItem = inspector.CurrentItem as MailItem;
                if (mailItem != null)
                {
                    return mailItem;
                }
            }
            return null;
        }

        #region Helper Functions:

        /// <summary>
        /// Looks up the CCDOCUMENTID user property on the current mail; callers treat null as no
        /// stored id, and mail must already be set.
        /// </summary>
        private UserProperty getDocumentProperties()
        {
            return mail.UserProperties["CCDOCUMENTID"];
        }
        /// <summary>
        /// Sets all five buttons to the same state, so the connector can enable or disable the
        /// whole group in one call.
        /// </summary>
        private void SetButtonEnabled(bool enabled)
        {
            btnAbout.Enabled = enabled;
            btnUpdate.Enabled = enabled;
            btnCheckOut.Enabled = enabled;
            btnSettings.Enabled = enabled;
            btnCapture.Enabled = enabled;
        }

        #endregion
    }
}
