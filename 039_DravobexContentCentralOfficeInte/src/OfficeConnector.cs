/*
 * Coordinates the Content Central actions of an Office host. The host wires in delegates that read
 * and change the open document and its ribbon button, and this class drives capture, update, open,
 * activation and check-out through them and KoiCore. Construction starts a background settings
 * check whose result can enable or disable the button. Capture and update follow one order: set or
 * read the document id, save and close the document, send the file through KoiCore, then reopen it
 * with ReopenDocument. Errors are logged through LogHelper and shown in message boxes or an
 * ErrorWindow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Dravobex.ContentCentral.OfficeIntegration.CCWebService;
using MessageBox = System.Windows.Forms.MessageBox;

namespace Dravobex.ContentCentral.OfficeIntegration.Display
{
    public class OfficeConnector
    {

        #region Constants

        public const string CCDOCUMENTID = "CCDOCUMENTID";
        public const string SETTINGSERRORMESSAGE =
            "There are errors with your Content Central Office Integration settings";

        public const string SETTINGSERRORTITLE = "Error in Content Central";

        #endregion

        #region Types

        /// <summary>
        /// Passed to SetButtonUpload: NewDocument when the open document has no usable control id,
        /// ExistingDocument when it has one.
        /// </summary>
        public enum UploadTypes
        {
            NewDocument,
            ExistingDocument
        }

        /// <summary>
        /// Outcome of the background check in backgroundWorker_DoWork; only VersionTooOld and
        /// Current change the button state in backgroundWorker_RunWorkerCompleted.
        /// </summary>
        private enum SettingsValidationResults
        {
            Invalid,
            NewerVersionAvailable,
            VersionTooOld,
            Current
        }

        #endregion


        #region Outlook Specific Properties

        /// <summary>
        /// Field values gathered by the Outlook host; CaptureNewDocument merges them into the
        /// upload's document fields only when both this and AddOutlookFieldValuesToDocumentFields
        /// are non-null.
        /// </summary>
        public Dictionary<DocTypeFieldOutlookFieldType, string> OutlookFieldValues;
        public bool IsOutlook;

        #endregion


        #region Office Specific Properties

        /// <summary>
        /// Assigned on the background worker thread in backgroundWorker_DoWork, so it stays null
        /// until that work has run.
        /// </summary>
        public KoiSettings Settings;
        /// <summary>
        /// Host callbacks for the open document and its button. Only Caption and
        /// AddOutlookFieldValuesToDocumentFields are checked for null before use; the others are
        /// invoked directly, so the host must assign every one that the methods it calls reach.
        /// </summary>
        public Action<bool> SetButtonEnabled;
        public Action<Guid> SetDocumentId;
        public Action RemoveDocumentId;
        public Action SaveDocument;
        public Action SaveAndCloseDocument;
        public Action<object> ReopenDocument;
        public Action<string> ShowSaveAsDialog;

        public Action<UploadTypes> SetButtonUpload;
        public Action<string> AddCleanupFile;
        public Action<bool> DeleteEmail;


        /// <summary>
        /// Returns null when the document carries no Content Central id, and that null is what
        /// sends the methods down the new-document path.
        /// </summary>
        public Func<Guid?> GetDocumentControlId;
        public Func<int> GetActiveDocumentCount;
        public Func<string> GetFileName;
        public Func<bool> GetIsReadOnly;
        public Func<string> Caption;

        public Func<Dictionary<DocTypeFieldOutlookFieldType, string>, List<DocumentField>, 
            DocTypeField[], List<DocumentField>> AddOutlookFieldValuesToDocumentFields;

        #endregion

        #region Constructor

        /// <summary>
        /// Validation is started asynchronously, so the constructor returns before the settings
        /// check finishes.
        /// </summary>
        public OfficeConnector()
        {
            LogHelper.Log("\n\n-------------------------------------------------------",
                TraceEventType.Start);
            LogHelper.Log("Office Integration Starting", TraceEventType.Start);
            ValidateSettingsBeforeStarting();
        }
        
        private void ValidateSettingsBeforeStarting()
        {
            LogHelper.Log("Validating Settings", TraceEventType.Verbose);
            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += backgroundWorker_DoWork;
            backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;
            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Calls SetButtonEnabled for VersionTooOld and Current, so that delegate has to be
        /// assigned by the time the worker finishes; Invalid and NewerVersionAvailable only log and
        /// leave the button as it was.
        /// </summary>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            switch ((SettingsValidationResults)e.Result)
            {
                case SettingsValidationResults.Invalid:
                    LogHelper.Log("Settings have been determined to be invalid", TraceEventType.Error);
                    break;
                case SettingsValidationResults.NewerVersionAvailable:
                    LogHelper.Log("A newer version is available", TraceEventType.Information);
                    break;
                case SettingsValidationResults.VersionTooOld:
                    LogHelper.Log("Current version is too old to run", TraceEventType.Critical);
                    SetButtonEnabled(false);
                    break;
                case SettingsValidationResults.Current:
                    LogHelper.Log("Validation succeeded", TraceEventType.Verbose);
                    SetButtonEnabled(true);
                    break;
            }
        }

        /// <summary>
        /// Invalid application settings end the check before any version test. A false return from
        /// MinimumVersionRequirementMet is reported as NewerVersionAvailable, while a
        /// MinimumVersionNotMetException disables the button, shows a message and yields
        /// VersionTooOld.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Settings = new KoiSettings();
            if (!Settings.TestApplicationSettings())
            {
                e.Result = SettingsValidationResults.Invalid;
                return;
            }

            try
            {
                if (!Settings.MinimumVersionRequirementMet())
                {
                    e.Result = SettingsValidationResults.NewerVersionAvailable;
                    return;
                }
            }
            catch (MinimumVersionNotMetException ex)
            {
                SetButtonEnabled(false);
                MessageBox.Show(
                    "This version of Content Central Office Integration does not meet the minimum requirements." +
                    "\nPlease upgrade!",
                    "Minimum Version Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                e.Result = SettingsValidationResults.VersionTooOld;
                LogHelper.Log(ex);
                return;
            }

            e.Result = SettingsValidationResults.Current;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sets the button for the document just activated. With no open documents nothing changes,
        /// and an empty caption disables the button. A document with an id but a file name without
        /// an extension, such as Document1 created from a template, loses its id and gets the
        /// new-document button.
        /// </summary>
        public void ActivateDocument()
        {
            LogHelper.Log("Activating Document", TraceEventType.Verbose);
            if (GetActiveDocumentCount() > 0)
            {
                if (Caption != null && Caption().Length == 0)
                {
                    LogHelper.Log("Document not opened in Office application directly", TraceEventType.Error);
                    SetButtonEnabled(false);
                    return;
                }

                if (GetDocumentControlId() != null)
                {
                    if (Path.GetExtension(GetFileName()) == "")
                    {
                        LogHelper.Log("Document appears to be from a template", TraceEventType.Verbose);
                        RemoveDocumentId();
                        SetButtonUpload(UploadTypes.NewDocument);
                        return;
                    }
                    
                    SetButtonUpload(UploadTypes.ExistingDocument);
                }
                else
                {
                    SetButtonUpload(UploadTypes.NewDocument);
                }
            }
        }

        /// <summary>
        /// Releases Content Director monitoring of the file; a non-empty reply is taken as the
        /// document's id and stored on it, then the button follows whether an id is present. The
        /// timeout goes to KoiCore and defaults to 3 seconds.
        /// </summary>
        public void OpenDocument(int contentDirectionOperationTimeoutSeconds = 3)
        {
            if(Caption != null && Caption().Length == 0)
            {
                LogHelper.Log("Document not opened in Office application directly", TraceEventType.Error);
                SetButtonEnabled(false);
                return;
            }

            var core = new KoiCore(contentDirectionOperationTimeoutSeconds);

            // attempt to unregister
            LogHelper.Log("Attempting to unregister from Content Director", TraceEventType.Verbose);
            string koiDocument = core.ReleaseDocumentMonitoring(GetFileName());
            
            if (koiDocument != "")
            {
                LogHelper.Log("Document existed previously in Content Central {" + koiDocument + "}", TraceEventType.Verbose);
                // new Guid throws FormatException when the returned text is not in a GUID format.
                SetDocumentId(new Guid(koiDocument));
            }
            if (GetDocumentControlId() != null)
                SetButtonUpload(UploadTypes.ExistingDocument);
            else
                SetButtonUpload(UploadTypes.NewDocument);
        }

        /// <summary>
        /// Uploads the open document as a new Content Central document once the user confirms
        /// UploadWindow; a cancelled dialog leads only to the closing log line.
        /// </summary>
        public void CaptureNewDocument(bool isOutlook)
        {
            LogHelper.Log("Capturing new document", TraceEventType.Verbose);
            try
            {
                var frmUpload = new UploadWindow();

                if (isOutlook)
                {
                    // IsOutlook is only ever set to true here; nothing in this class clears it.
                    IsOutlook = true;
                    frmUpload.ShowOutlookControls();
                }

                if ((bool)frmUpload.ShowDialog())
                {
                    var core = new KoiCore(contentDirectionOperationTimeoutSeconds: 3);
                    var newGuid = core.GetDocumentId();

                    // The new id is written to the document before SaveDocument so the saved file
                    // carries it.
                    SetDocumentId(newGuid);

                    SaveDocument();
                    // Read before SaveAndCloseDocument closes the document; this same path is
                    // uploaded and later reopened.
                    var filename = GetFileName();
                    SaveAndCloseDocument();

                    if (AddOutlookFieldValuesToDocumentFields != null && OutlookFieldValues != null)
                    {
                        var docTypeFields = core.GetDocTypeFields(frmUpload.DocumentInformation.DocumentTypeId);
                        frmUpload.DocumentInformation.DocumentFields =
                            AddOutlookFieldValuesToDocumentFields(OutlookFieldValues,
                                                                  frmUpload.DocumentInformation.DocumentFields, docTypeFields);
                    }

                    // Upload it into Content Central
                    core.SaveDocument(new KoiFileInformation
                    {
                        DocumentId = newGuid,
                        CatalogId = frmUpload.DocumentInformation.CatalogId,
                        DocumentTypeId = frmUpload.DocumentInformation.DocumentTypeId,
                        FileLocation = filename,
                        FileName = Path.GetFileName(filename),
                        DocumentFields = frmUpload.DocumentInformation.DocumentFields.ToArray(),
                    }, frmUpload.DocumentInformation.Destination);

                    // Reopened only after the upload has completed.
                    ReopenDocument(filename);

                    // Runs only when the box is ticked, so DeleteEmail always receives true.
                    if (frmUpload.DeleteEmailIsChecked)
                    {
                        DeleteEmail(frmUpload.DeleteEmailIsChecked);
                    }
                }
            }
            catch (InvalidOrMissingConfiguration ex)
            {
                // A configuration error shows the settings message and then opens SettingsWindow
                // so the user can correct it.
                LogHelper.Log(ex);
                MessageBox.Show(SETTINGSERRORMESSAGE, SETTINGSERRORTITLE, MessageBoxButtons.OK,
                                      MessageBoxIcon.Exclamation);
                
                ShowSettings();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            // Runs on every path, including cancel and errors, so the id in the log can be blank.
            LogHelper.Log("Document captured with id of {" + GetDocumentControlId() + "}", TraceEventType.Verbose);
        }

        /// <summary>
        /// Uploads the saved file as a new revision of the document whose id it carries; without an
        /// id it only switches the button to new-document. The ReopenDocument call at the end runs
        /// after success and after either catch.
        /// </summary>
        public void UpdateDocument()
        {
            string excelFileName;
            if (GetDocumentControlId() == null)
            {
                LogHelper.Log("Document does not have a control ID and thus is invalid",
                              TraceEventType.Warning);
                SetButtonUpload(UploadTypes.NewDocument);
                return;
            }

            LogHelper.Log("Updating existing document with an id of {" + GetDocumentControlId() + "}",
                          TraceEventType.Verbose);
            var core = new KoiCore(contentDirectionOperationTimeoutSeconds: 3);
            excelFileName = GetFileName();

            LogHelper.Log("Current filename is " + excelFileName, TraceEventType.Verbose);
            try
            {
                // A read-only document is saved first: through a Save As dialog offering the
                // server document's name when the UseTouchFree flag is set, otherwise through
                // SaveDocument. The ReadOnlyWindow notice appears unless the user has turned it
                // off.
                if (GetIsReadOnly())
                {
                    LogHelper.Log("Document is read only", TraceEventType.Verbose);
                    var settings = new KoiSettings();
                    if (!settings.GetDoNotDisplayDialog("NotifyReadOnly"))
                    {
                        var msg = new ReadOnlyWindow();
                        msg.ShowDialog();
                    }

                    if (settings.GetDoNotDisplayDialog("UseTouchFree"))
                    {
                        ShowSaveAsDialog(core.GetDocument((Guid)GetDocumentControlId()).Name);
                    }
                    else
                    {
                        SaveDocument();
                    }

                    // Read again because Save As can give the document a new path, and that path
                    // is the one uploaded and reopened.
                    excelFileName = GetFileName();
                }

                // The id is read before SaveAndCloseDocument, while the document is still open.
                var documentId = (Guid)GetDocumentControlId();
                SaveAndCloseDocument();

                core.UpdateDocument(new KoiFileInformation
                {
                    DocumentId = documentId,
                    FileLocation = excelFileName,
                    FileName = Path.GetFileName(excelFileName),
                });

            }
            catch (DocumentIdNotFoundException ex)
            {
                LogHelper.Log(ex.Message, TraceEventType.Error);
                // On Yes the document is reopened, its id removed and the button reset; the
                // ReopenDocument call at the end of the method then runs as well.
                if (MessageBox.Show("The document you are attempting to upload does not exist in Content Central." +
                                    "\nWould you like to remove the link from the document?",
                                    "Document not found", MessageBoxButtons.YesNo).ToString() ==
                    "Yes")
                {
                    
                    ReopenDocument(excelFileName);

                    RemoveDocumentId();
                    SetButtonUpload(UploadTypes.NewDocument);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }

            ReopenDocument(excelFileName);
        }

        /// <summary>
        /// Logs the exception and shows it in a modal ErrorWindow.
        /// </summary>
        private void ShowError(Exception ex)
        {
            LogHelper.Log(ex);

            var frmErr = new ErrorWindow
            {
                Error = ex
            };
            
            frmErr.ShowDialog();
        }

        /// <summary>
        /// Opens SettingsWindow modally and centred on screen; CaptureNewDocument also calls this
        /// after a configuration error.
        /// </summary>
        public void ShowSettings()
        {
            var frmSettings = new SettingsWindow
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            frmSettings.ShowDialog();
        }

        private void btnSettings_Click(Object sender, EventArgs e)
        {
            ShowSettings();
        }

        private void notification_UpgradeRequired(object sender, EventArgs e)
        {
            var frmAbout = new About();
            frmAbout.ShowDialog();
        }

        /// <summary>
        /// Any exception from building or showing About, including a failure reading the core
        /// version, goes to ShowError.
        /// </summary>
        public void ShowAbout()
        {
            try
            {
                var frmAbout = new About();
                frmAbout.ShowDialog();
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        /// <summary>
        /// Asks KoiCore to check out the linked document; a document without an id is ignored. Each
        /// of the three refusal results gets its own message, and any other result returns
        /// silently.
        /// </summary>
        public void Checkout()
        {
            if (GetDocumentControlId() == null)
                return;

            KoiCore core;
            core = new KoiCore(3);

            try
            {
                var result = core.CheckOutDocument((Guid)GetDocumentControlId());
                switch (result)
                {
                    case CheckOutDocumentResult.NoPermission:
                        MessageBox.Show("Insufficient privilages to check out document");
                        return;
                    case CheckOutDocumentResult.OnApprovalProcess:
                        MessageBox.Show("Unable to check out document as it is waiting on approval");
                        return;
                    case CheckOutDocumentResult.CheckedOutByDifferentUser:
                        MessageBox.Show("Unable to check out document as it has been checked out by a different user");
                        return;
                }
            }
            catch (DocumentIdNotFoundException)
            {
                // Lets the user remove the id from the file when the server no longer has the
                // document; unlike UpdateDocument, the document is not reopened and the button is
                // not reset.
                if (MessageBox.Show("The document you are attempting to upload does not exist in Content Central." +
                    "\nWould you like to remove the link from the document?",
                    "Document not found", MessageBoxButtons.YesNo).ToString() ==
                    "Yes")
                {
                    RemoveDocumentId();
                }
            }
        }

        #endregion

    }
}
