/*
 * Handles an upload posted from a capture form, and does all of its work inside the presenter's
 * constructor. The constructor stores the view, upload stream, client address and form data, and
 * loads the signed-in user. It then calls ProcessUpload, which purges expired capture-form
 * sessions, loads the session named by the posted id and dispatches on its QCard's action.
 * DoCreate fills auto-date fields and hands the upload to the new-document routine. DoReplace
 * merges the uploaded form into an existing document within permission and approval-process
 * limits, and saves a new major version and file in one transaction. It then queues workflow and
 * catalog commands, builds a thumbnail, writes a secondary copy and adds a log entry.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using O2S.Components.PDF4NET;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public class CaptureFormUploadPresenter
    {
        private CaptureFormUploadView_I _localView { get; set; }
        private HttpSessionState _session { get; set; }
        private Stream _inputStream { get; set; }
        private string _userHostAddress { get; set; }
        private NameValueCollection _formData { get; set; }

        /// <summary>
        /// Holds the user loaded from the view's AuthenticatedUser_Id, or a fresh unloaded User
        /// when that id is null; only DoReplace's permission checks read it.
        /// </summary>
        private User _currentUser { get; set; }

        /// <summary>
        /// The upload is fully processed before the constructor returns. The user is loaded before
        /// ProcessUpload runs because DoReplace's permission checks read _currentUser.
        /// </summary>
        public CaptureFormUploadPresenter(CaptureFormUploadView_I view, Stream inputStream, string userHostAddress, NameValueCollection formData = null)
        {
            _localView = view;
            _inputStream = inputStream;
            _userHostAddress = userHostAddress;
            _formData = formData;

            _currentUser = new User();
            if (_localView.AuthenticatedUser_Id != null)
            {
                _currentUser.LoadByPrimaryKey(_localView.AuthenticatedUser_Id.Value);
            }

            // ProcessUpload shows its own exception message and rethrows, and this catch then logs
            // the exception and shows the generic message, so on failure the view receives
            // ShowFailure twice, specific message first.
            try
            {
                ProcessUpload();
            }
            catch (Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
                _localView.ShowFailure(Properties.Resources.exception_UnknownError);
            }
        }

        public void ProcessUpload()
        {
            try
            {
                // A missing id is reported with the generic message and returns without throwing,
                // so nothing is logged.
                if (_formData["id"] == null)
                {
                    _localView.ShowFailure(Properties.Resources.exception_UnknownError);
                    return;
                }

                // An id that is not a valid Guid throws here; the catch below passes that
                // exception's message to the view and rethrows.
                Guid cfsId = new Guid(_formData["id"]);

                // Clean up expired capture form sessions in database

                CleanUpCaptureFormSessionsInDB();

                // Get capture form session

                CaptureFormSession cfs = new CaptureFormSession();
                // Fails with the generic message when the session does not exist, including one
                // the cleanup just above has deleted.
                if (!cfs.LoadByPrimaryKey(cfsId))
                {
                    _localView.ShowFailure(Properties.Resources.exception_UnknownError);
                    return;
                }

                // Process according to created action

                switch (cfs.UpToQCardByQCardId.ActionEnum)
                {
                    // An action other than Create or Replace matches no case, so no work is done
                    // but ShowSuccess below is still called.
                    case QCardAction.Create:
                        DoCreate(cfs.UpToQCardByQCardId, cfs);
                        break;

                    case QCardAction.Replace:
                        DoReplace(cfs.UpToQCardByQCardId);
                        break;
                }   

                // Show success in upload frame
                _localView.ShowSuccess(cfs.UpToQCardByQCardId.ActionEnum);
            }
            catch (Exception ex)
            {
                _localView.ShowFailure(ex.Message);
                throw;
            }
        }

        private void DoCreate(QCard qc, CaptureFormSession cfs)
        {
            // Get captured fields

            Dictionary<Guid, string> formInputFieldsValues = Document.XmlToFieldsById(qc.FieldsXml);

            // Automatically capture date fields that were configured to be auto-filled with the current date

            DocTypeFieldCollection fields = new DocTypeFieldCollection();
            // Loads only the non-line-item search fields of the QCard's document type, so
            // auto-date capture applies to just those fields.
            fields.LoadByDocTypeIdAndFieldType(qc.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);

            foreach (DocTypeField field in fields)
            {
                if (field.AutoCaptureDate.Value)
                {
                    // Adds or overwrites the value under the field's id using the field's format
                    // string in the invariant culture; a format of yyyy-MM-dd gives a four-digit
                    // year, month and day joined by hyphens.
                    formInputFieldsValues[field.Id.Value] = DateTime.Now.ToString(field.Format, System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            // Hands the raw upload stream to the new-document routine together with the captured
            // values, the QCard's user, the client address, coding time and approval-process XML.
            DocTypeCaptureForm.ProcessNewCaptureFormUpload(
                qc.DocTypeId.Value, 
                cfs.UpToDocTypeCaptureFormByDocTypeCaptureFormId,
                _inputStream, 
                formInputFieldsValues,
                qc.UpToUserByUserId,
                _userHostAddress,
                qc.CodingTimeEnum.Value,
                qc.ApprovalProcessesXml);
        }

        private void DoReplace(QCard qc)
        {
            // Load document

            Document doc = new Document();
            doc.LoadByPrimaryKey(qc.DocumentId.Value);
            // The current major version supplies the stored file path and the form settings passed
            // to the merge below.
            DocumentVersion docVer = doc.CurrentVersionMajor;

            // Validate document is not checked out

            DocumentCheckedOut coDoc = new DocumentCheckedOut();
            // The upload is refused only when a checkout record exists and its user is the QCard's
            // user; a checkout by any other user lets the replace proceed.
            if (coDoc.LoadCustom(doc.Id.Value))
            {
                if (coDoc.UserId.Value == qc.UserId.Value)
                {
                    throw new Exception(Properties.Resources.exception_FormUploadCheckedOutError);
                }
            }

            // fieldIdValues serves as the pre-upload baseline: it is sent to workflow as the
            // original values and compared against newFieldIdValues to find changed fields.
            Dictionary<Guid, string> fieldIdValues = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

            // newFieldIdValues is passed by ref to the merge below and then receives the form
            // values that pass the permission checks.
            Dictionary<Guid, string> newFieldIdValues = doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

            Dictionary<string, string> formInputFieldsValues = new Dictionary<string, string>();
            DocTypeFieldCollection formFields = new DocTypeFieldCollection();
            formFields.LoadByDocTypeIdAndFieldType(doc.DocTypeId.Value, DocTypeFieldType.Search, DocTypeFieldLineItemType.NonLineItem);
            // These two are filled by ref during the merge; the signature count is stored on the
            // new version and hasAnnotations picks how the file is written.
            int numberOfSignatures = 0;
            bool hasAnnotations = false;

            // Merges the stored PDF with the uploaded stream and returns the result as a
            // MemoryStream, filling formInputFieldsValues with submitted values keyed by field
            // name.
            MemoryStream ms = DocTypeCaptureForm.ProcessExistingCaptureFormUpload(
                doc.DocTypeId.Value,
                docVer.DocumentVersionForm.FormTypeEnum,
                new FileStream(docVer.GetDocPath(), FileMode.Open, FileAccess.Read),
                _inputStream,
                formFields,
                ref formInputFieldsValues,
                ref newFieldIdValues,
                docVer.DocumentVersionForm.SubmitButtonName,
                docVer.DocumentVersionForm.AllowRevisionsByAnnotationsOnly.Value,
                docVer.DocumentVersionForm.MinimumAnnotations,
                ref numberOfSignatures,
                ref hasAnnotations);

            byte[] bytes = null;

            using (BinaryReader br = new BinaryReader(ms))
            {
                // Copies the merged stream into a byte array, which the non-annotation save path
                // later wraps in a new stream.
                bytes = br.ReadBytes((Int32)ms.Length);
            }

            // =====================================
            // Approval process field-level editing restrictions

            ApprovalProcessSettings approvalProcessSettings = new ApprovalProcessSettings();
            DocPropsSettings docPropsSettings = new DocPropsSettings();

            bool hasAtLeastOneRestrictiveFieldLimitingApprovalProcess = false;

            bool approvalProcessMemberHasEditPermissionOnFieldLimitingDocProps = false;

            int foundApprovalProcessStepCount = 0;

            // Restriction flags are computed only when the field-edit limiter is on and
            // capture-form changes are not always allowed; otherwise both flags stay false and the
            // step count stays zero.
            if (approvalProcessSettings.AllowFieldEditLimiter && !docPropsSettings.AlwaysAllowCaptureFormFieldChanges)
            {
                foundApprovalProcessStepCount = ApprovalProcessStepCollection.GetCountByDocument(doc.Id.Value);

                if (foundApprovalProcessStepCount > 0)
                {
                    ApprovalProcessCollection apCollFullRestriction = new ApprovalProcessCollection();

                    if (apCollFullRestriction.LoadByDocumentIdAndFullFieldEditingRestriction(doc.Id.Value))
                    {
                        int numRestrictive = 0;
                        foreach (var ap in apCollFullRestriction)
                        {
                            if (!ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument(_currentUser.Id.Value, doc.Id.Value, ap.Id.Value))
                            {
                                numRestrictive++;
                            }
                        }

                        // The flag is set only when the user is associated with none of the fully
                        // restrictive processes: with three such processes and an association with
                        // one, numRestrictive is 2, not 3, and the flag stays false.
                        if (apCollFullRestriction.Count == numRestrictive)
                        {
                            hasAtLeastOneRestrictiveFieldLimitingApprovalProcess = true;
                        }
                    }

                    if (!hasAtLeastOneRestrictiveFieldLimitingApprovalProcess)
                    {
                        // This check runs only when no fully restrictive process blocks the user;
                        // when it passes, the loop below skips every matched field.
                        if (ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember(_currentUser.Id.Value, doc.Id.Value))
                        {
                            approvalProcessMemberHasEditPermissionOnFieldLimitingDocProps = true;
                        }
                    }
                }
            }

            // Field values from the form are applied only when capture-form changes are always
            // allowed or the user has metadata edit permission on the type. Otherwise
            // newFieldIdValues is left as the merge returned it.
            if (!docPropsSettings.AlwaysAllowCaptureFormFieldChanges &&
                !DocTypePermission.GetUnifiedPermissions(doc.DocTypeId.Value, _currentUser.Id.Value, null, null, null, null).AllowDocMetaEdit.Value)
            {
                // If not permitted to modify field values via capture form then
                // keep the original field id values so that no changes to
                // field values are made.
            }
            else
            {
                // If permitted to modify field values via capture form then
                // modify any field values that are different from current
                // field values.

                foreach (var kvp in formInputFieldsValues)
                {
                    // Form input names are matched to search fields ignoring case; a name with no
                    // matching field is ignored.
                    DocTypeField field = formFields.FirstOrDefault(x => string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0);

                    if (field != null)
                    {
                        // Uses the same condition as the block that computed the flags, so the
                        // flags are consulted only when they were actually computed.
                        if (approvalProcessSettings.AllowFieldEditLimiter && !docPropsSettings.AlwaysAllowCaptureFormFieldChanges && foundApprovalProcessStepCount > 0)
                        {
                            if (hasAtLeastOneRestrictiveFieldLimitingApprovalProcess)
                            {
                                continue;
                            }
                            else
                            {
                                if (ApprovalProcessMemberFieldPermissionCollection.DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(field.Id.Value, doc.Id.Value, _currentUser.Id.Value))
                                {
                                    // Document is in a queue that restricts the field from edits

                                    continue;
                                }
                                else if (approvalProcessMemberHasEditPermissionOnFieldLimitingDocProps)
                                {
                                    continue;
                                }
                            }
                        }

                        newFieldIdValues[field.Id.Value] = kvp.Value;
                    }
                }
            }

            // Version document

            string pdfFilePath = "";

            // The new version, form record, field values and file are all written inside the
            // scope, and Complete is reached only after the file is saved.
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                // Save a version of the document so that it can be potentially rolled back.

                doc.AddVersionMajor(qc.UpToUserByUserId.DomainUserName, DocumentVersion.ActionEnum.UploadNew);

                // The path is read after AddVersionMajor, so it points at the new version's file
                // rather than the one merged from.
                pdfFilePath = doc.CurrentVersionMajor.GetDocPath();

                // Stores the submitted form values keyed by name on the new version, with the
                // signature count from the merge.
                doc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formInputFieldsValues);
                doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = numberOfSignatures;
                doc.CurrentVersionMajor.DocumentVersionForm.Save();

                doc.SetFieldsAndValues(newFieldIdValues);
                doc.ModifiedUtc = DateTime.UtcNow;
                doc.Save();

                // With annotations, the merged bytes are written as they are; otherwise the PDF is
                // reopened and saved with a one-column page layout.
                if (hasAnnotations)
                {
                    // write file

                    File.WriteAllBytes(pdfFilePath, ms.ToArray());
                }
                else
                {
                    using (MemoryStream pdfdata = new MemoryStream(bytes))
                    {
                        using (PDFDocument pdf = new PDFDocument(pdfdata))
                        {
                            pdf.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";
                            pdf.PageLayout = PDFPageLayout.OneColumn;
                            pdf.Save(pdfFilePath);
                        }
                    }
                }

                // If any earlier step in the scope throws, this line is not reached and the scope
                // is left uncompleted.
                scope.Complete();
            }

            // Workflow

            User user = qc.UpToUserByUserId;

            WorkflowTrigger.ContentField.Update updateTrigger = new WorkflowTrigger.ContentField.Update(null, false);
            Dictionary<string, string> updateParameters = new Dictionary<string, string>();
            updateParameters.Add("OriginalDocTypeFieldValues", Document.FieldsByIdToXml(fieldIdValues));
            updateParameters.Add("DocTypeFieldValues", Document.FieldsByIdToXml(newFieldIdValues));

            Dictionary<Guid, string> updatedFieldIdValues = new Dictionary<Guid, string>();
            foreach (KeyValuePair<Guid, string> fieldValue in newFieldIdValues)
            {
                // Records keys that are new or changed: original {A:1, B:2} and new {A:1, B:3,
                // C:x} give {B:3, C:x}; keys absent from the new values are not reported.
                if (!fieldIdValues.ContainsKey(fieldValue.Key) || fieldIdValues[fieldValue.Key] != fieldValue.Value)
                {
                    updatedFieldIdValues.Add(fieldValue.Key, fieldValue.Value);
                }
            }

            updateParameters.Add("paramDocTypeFieldsUpdated", Document.FieldsByIdToXml(updatedFieldIdValues));
            // The N format writes the Guid as 32 hex digits with no hyphens, the same as the ids
            // in the revision parameters.
            updateParameters.Add("UserId", user.Id.Value.ToString("N"));
            updateTrigger.CreateServiceCommand(doc.Id.Value, true, false, updateParameters);

            WorkflowTrigger.ContentRevisionUpload.DocType revisionTrigger = new WorkflowTrigger.ContentRevisionUpload.DocType(null, false);
            Dictionary<string, string> revisionParameters = new Dictionary<string, string>();
            revisionParameters.Add("CatalogId", doc.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
            revisionParameters.Add("DocTypeId", doc.DocTypeId.Value.ToString("N"));
            revisionParameters.Add("UserId", user.Id.Value.ToString("N"));
            revisionTrigger.CreateServiceCommand(doc.Id.Value, true, false, revisionParameters);

            // thumbnail

            doc.CreateThumbnail(pdfFilePath);

            // catalog update

            try
            {
                // Queues an atomic add-and-update of the new version in the document type's
                // catalog; any failure here is swallowed so the remaining steps still run.
                ServiceCommand command = new ServiceCommand();
                command.AddNew();
                List<Guid> ids = new List<Guid>();
                ids.Add(doc.CurrentVersionMajor.Id.Value);
                command.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, ids);
                command.Save();
            }
            catch { }

            // copy doc to secondary catalog
            Document.CopyToDocumentSecondary(
                pdfFilePath,
                doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
                doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
                doc.Id.Value
            );

            // Log activity in database

            LogEntry entry = new LogEntry();
            entry.AddNew();
            // The IP comes from the current HTTP request rather than the address passed to the
            // constructor.
            entry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            entry.UserId = qc.UserId.Value;
            entry.DomainUserName = qc.UpToUserByUserId.DomainUserName;
            entry.Action = LogEntry.ActionType.UploadRevision.ToString();
            entry.DocumentPath = pdfFilePath;
            try
            {
                // A failed log save is ignored, so it never fails the upload.
                entry.Save();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Deletes sessions past their expiration; errors are logged and not rethrown, so a cleanup
        /// failure does not stop the upload.
        /// </summary>
        private void CleanUpCaptureFormSessionsInDB()
        {
            try
            {
                CaptureFormSessionCollection.DeleteOldByExpirationUtc();
            }
            catch (Exception ex)
            {
                Base.Utility.Utility.LogException(ex);
            }
        }


    }
}
