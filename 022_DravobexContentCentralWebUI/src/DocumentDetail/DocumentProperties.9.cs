namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    #region using directives

    using ASPNET.Controls;
    using Dravobex.ASPNET.Controls.MaterialDesign.Controls;
    using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.BusinessObjects.Licensing;
    using Dravobex.ContentCentral.BusinessObjects.Utility;
    using Dravobex.ContentCentral.WebUI.Properties;
    using Dravobex.NetExt;

    using Newtonsoft.Json;

    using EntitySpaces.Interfaces;

    using Infragistics.WebUI.WebDataInput;

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

    using Document = Dravobex.ContentCentral.BusinessObjects.Document;
    using Page = System.Web.UI.Page;
    #endregion

    public partial class DocumentProperties
    {
        #region helpers

        private void GetTriggerValuesForDocTypeFieldFromFormData(DocTypeField dtf, out string parentTriggerValue, out string triggerValue)
        {
            DocumentPropertiesHelper.GetTriggerValuesForDocTypeFieldFromFormData(dtf, _formData, out parentTriggerValue, out triggerValue);
        }

        #region helper classes

        public sealed class FieldToValidate
        {
            public DocTypeField DocTypeField;
            public string FormDataKey;
            public DocTypeField.DocTypeFieldControlOperations ControlOperations;
            //This is EITHER a line item control or else this is not a field at all, but rather an item like an email subject or body field.
            //A possible 2020 improvement would be to refactor this class and create LineItemFieldToValidate and FieldToValidate.
            //But this is just a refactoring and not needed for the line item functionality to work properly.
            public int RowIndexIfLineItem = -1;

            public FieldToValidate(DocTypeField dtf, string formDataKey, DocTypeField.DocTypeFieldControlOperations controlOperations = null)
            {
                DocTypeField = dtf;
                FormDataKey = formDataKey;
                ControlOperations = controlOperations;
            }

            public DocTypeField.DocTypeFieldControlOperations GetControl()
            {
                return ControlOperations == null ? DocTypeField.Control : ControlOperations;
            }
        }

        public abstract class FieldValuesControlBase
        {
            protected ControlCollection _controls;

            public ControlCollection Controls
            {
                get { return _controls; }
            }

            protected FieldValuesControlBase(ControlCollection controls)
            {
                _controls = new ControlCollection(new Control());	//needed for Page.FindControl() to work
                if (controls != null)
                {
                    foreach (Control control in controls)
                    {
                        _controls.Add(control);
                    }
                }
            }
        }

        public class RegularFieldControlCollection : FieldValuesControlBase, IFieldValueControl
        {
            public RegularFieldControlCollection(ControlCollection controls)
                : base(controls)
            {
            }

            public static explicit operator RegularFieldControlCollection(ControlCollection controls)
            {
                return new RegularFieldControlCollection(controls);
            }

            public bool IsLineItemField
            {
                get { return false; }
            }
        }

        public sealed class LineItemsFieldControlCollection : FieldValuesControlBase, IFieldValueControl
        {
            public LineItemsFieldControlCollection(ControlCollection controls)
                : base(controls)
            {
            }

            public static explicit operator LineItemsFieldControlCollection(ControlCollection controls)
            {
                return new LineItemsFieldControlCollection(controls);
            }

            public bool IsLineItemField
            {
                get { return true; }
            }
        }

        public sealed class FieldValuesControlCollection : List<IFieldValueControl>
        {
            public FieldValuesControlCollection()
            {
            }

            public FieldValuesControlCollection(int capacity)
                : base(capacity)
            {
            }

            public FieldValuesControlCollection(IEnumerable<IFieldValueControl> collection)
                : base(collection)
            {
            }
        }

        /// <summary>
        /// This private class exists for the sole purpose as I needed to create a Dictionary<DocTypeField>, LineItemsFieldValues) in order to match the BO
        /// DocumentProperties.LineItemsFieldValues, however, when processing the form data, I don't know what rows or which fields have been submitted. Since
        /// this information will not be present in a List (which I didn't want to use).  So the order is:
        /// 
        /// 1. read all the data submitted from the form
        /// 2. create a dictionary here, which will hold LineItemsFieldValues BO, which in turn will be set with the appropriate rows and columns.
        /// 
        /// I feel like I'm abusing the System.Linq power too much by implenting this first way of doing things wherein I dump all the data into this
        /// dictionary, which is of type private class <Guid, DocumentProperties.LineItemsFieldValues> and thus when we can create a dictionary of type
        /// <DocTypeField,LineItemsFieldValues>.
        /// </summary>
        public sealed class AllLineItemsFieldValues : IEnumerable<KeyValuePair<Guid, ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues>>
        {
            private Guid[] _expectedLineItemDocTypeFieldIds;
            private NameValueCollection _formData;

            private Dictionary<Guid, BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues> _allLineItemsFieldValues =
                new Dictionary<Guid, ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues>();

            private AllLineItemsFieldValues()
            {
            }

            public AllLineItemsFieldValues(Guid[] expectedLineItemDocTypeFieldIds, NameValueCollection formData)
            {
                _expectedLineItemDocTypeFieldIds = new Guid[expectedLineItemDocTypeFieldIds.Length];
                Array.Copy(expectedLineItemDocTypeFieldIds, _expectedLineItemDocTypeFieldIds, expectedLineItemDocTypeFieldIds.Length);
                _formData = formData;
            }

            public bool AddValueForLineItem(string key, string value, out ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues lineItemsFieldValue, out bool isFirstValueAddedForField)
            {
                // Any submitted form key that starts with this key and carries more than one value
                // aborts the whole submission, so a row/field control rendered twice on the page
                // fails here instead of silently keeping one value.
                bool duplicateFieldsFound = _formData.Cast<string>().Any(keyLocal => keyLocal.StartsWith(key)
                                                                                     && _formData.GetValues(keyLocal).Length > 1);

                if (duplicateFieldsFound == true)
                    throw new Exception(Resources.exception_LineItems_InvalidDataContainsDuplicates);

                Guid docTypeFieldId = DocumentPropertiesHelper.GetDocTypeFieldIdFromControlId(key);

                // Keys whose control id does not yield a DocTypeField id are not line item values;
                // the caller gets false and both out values are reset so nothing is added to the
                // dictionary.
                if (docTypeFieldId == Guid.Empty)
                {
                    lineItemsFieldValue = null;
                    isFirstValueAddedForField = false;
                    return false;
                }

                // One LineItemsFieldValues object per DocTypeField id; the first key seen for a
                // field creates it and reports isFirstValueAddedForField so the caller can do
                // per-field setup once.
                if (_allLineItemsFieldValues.TryGetValue(docTypeFieldId, out lineItemsFieldValue) == false)
                {
                    isFirstValueAddedForField = true;
                    lineItemsFieldValue = new ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues();
                    _allLineItemsFieldValues.Add(docTypeFieldId, lineItemsFieldValue);
                }
                else
                    isFirstValueAddedForField = false;

                // The row index comes from the control id itself, so rows may arrive in any order
                // and with gaps; completeness is only checked later in
                // EnsureAllLineValuesPresentAndReturnIfLineItemsLoaded.
                int lineItemControlRowIndex = DocumentPropertiesHelper.GetDocTypeFieldLineItemControlRowIndexFromControlId(key);
                lineItemsFieldValue.SetValue(lineItemControlRowIndex, key, value);

                return true;
            }

            /// <summary>
            /// Checks that the submitted line items form a full grid: every expected field present,
            /// each with the same row indexes, and the number of rows matching the row count posted
            /// in the form. Each failure throws with a different code ("1" to "5") in the message
            /// so the failing check can be told apart.
            /// </summary>
            public bool EnsureAllLineValuesPresentAndReturnIfLineItemsLoaded(out int lineItemRowCount)
            {
                int expectedRowCount = DocumentPropertiesHelper.GetLineItemRowCountFromFormData(_formData);

                // A negative row count from the form means no line item section was posted; the
                // out count is -1 and false tells the caller not to store line items.
                if (expectedRowCount < 0)
                {
                    //Signifies that there were no line item fields here at all. I.e. there were no regular line items and that the user
                    //was not allowed to add any.
                    lineItemRowCount = -1;
                    return false;
                }

                if (_allLineItemsFieldValues.Count == 0)
                {
                    // No values but a nonzero expected row count means rows were announced but
                    // their controls never arrived. Zero values with zero rows is valid and
                    // returns true with a count of 0.
                    if (expectedRowCount != 0)
                        throw new Exception(string.Format(Resources.exception_LineItems_NotAllControlsPresentForAllRowsFormat, "1"));
                }
                else
                {
                    HashSet<Guid> expectedDtfIds = new HashSet<Guid>(_expectedLineItemDocTypeFieldIds);
                    
                    // Equal counts plus every key being expected means the two sets are identical,
                    // since dictionary keys are unique.
                    if (
                        _allLineItemsFieldValues.Count != expectedDtfIds.Count
                        || !_allLineItemsFieldValues.Keys.All(x => expectedDtfIds.Contains(x))
                    )
                        throw new Exception(string.Format(Resources.exception_LineItems_NotAllControlsPresentForAllRowsFormat, "2"));

                    //At this point we know the following:
                    //a. _allLineItemsFieldValues is of the same length as expectedDtfIds
                    //b. Every key in _allLineItemsFieldValues is also in expectedDtfIds
                    //Thus, the _allLineItemsFieldValues must contain all expected docTypeFields (by DocTypeFieldId)

                    var firstItem = _allLineItemsFieldValues.First();
                    var firstItemValues = firstItem.Value.GetAllValuesByRowIndex();

                    int firstItemValueCount = firstItemValues.Count;

                    // Every field must hold the same number of rows as the first one, e.g. 3
                    // fields with 4 rows each; one field with 3 rows fails with code "3".
                    if (!_allLineItemsFieldValues.All(x => x.Value.GetAllValuesByRowIndex().Count == firstItemValueCount))
                        throw new Exception(string.Format(Resources.exception_LineItems_NotAllControlsPresentForAllRowsFormat, "3"));

                    // The first field's row indexes are the reference set; with equal counts
                    // already checked, every other field having only indexes from this set means
                    // all fields share exactly the same indexes.
                    HashSet<int> rowIndexNumbers = new HashSet<int>(firstItem.Value.GetAllValuesByRowIndex().Select(x => x.Key));

                    foreach (var item in _allLineItemsFieldValues)
                    {
                        if (item.Key == firstItem.Key)
                            continue;

                        if (item.Value.GetAllValuesByRowIndex().All(x => rowIndexNumbers.Contains(x.Key)) == false)
                            throw new Exception(string.Format(Resources.exception_LineItems_NotAllControlsPresentForAllRowsFormat, "4"));
                    }

                    // The distinct row index count must match the posted row count, e.g. rows 0, 1
                    // and 3 posted against a count of 3 pass, but a count of 4 fails with code
                    // "5".
                    if (expectedRowCount != rowIndexNumbers.Count)
                        throw new Exception(string.Format(Resources.exception_LineItems_NotAllControlsPresentForAllRowsFormat, "5"));
                }

                lineItemRowCount = expectedRowCount;
                return true;
            }

            public ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues this[Guid docTypeFieldId]
            {
                get { return _allLineItemsFieldValues[docTypeFieldId]; }
            }

            #region IEnumerable<KeyValuePair<DocTypeField,LineItemsFieldValues>> members

            public IEnumerator<KeyValuePair<Guid, ContentCentral.BusinessObjects.DocumentPropertiesCommon.LineItemsFieldValues>> GetEnumerator()
            {
                return _allLineItemsFieldValues.GetEnumerator();
            }

            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return _allLineItemsFieldValues.GetEnumerator();
            }

            #endregion IEnumerable<KeyValuePair<DocTypeField,LineItemsFieldValues>> members

            public int Count
            {
                get { return _allLineItemsFieldValues.Count; }
            }

            public Guid[] ExpectedLineItemDocTypeFieldIds
            {
                get { return _expectedLineItemDocTypeFieldIds; }
            }
        }
        #endregion helper classes

        #endregion helpers

        /// <summary>
        /// The boolean arguments are lowered to "true"/"false" so they form valid script literals
        /// inside the format string, and the queued-to-clear text is HTML-encoded before it is
        /// placed in the markup.
        /// </summary>
        private string GetScriptContentToClearField(Guid baseId, string controlId, bool isLookupBased, bool isODCB, string secondaryControlId, bool allowFieldUpdateAfterCleared)
        {
            return string.Format(
                _addClearedItemFunctionStringFormat,
                baseId,
                GetClearFieldControlId(baseId),
                controlId,
                secondaryControlId,
                isLookupBased.ToString().ToLowerInvariant(),
                isODCB.ToString().ToLowerInvariant(),
                allowFieldUpdateAfterCleared.ToString().ToLowerInvariant(),
                HttpUtility.HtmlEncode(Resources.docprop_QueuedtoClear)
            );
        }

        #region processing items
        /// <summary>
        /// Stores the user's field values, line items and approval processes into the post scan document and then files it as a document.
        /// </summary>
        /// <param name="dFieldsAndValuesFromUi">collection of the user's field ids and values</param>
        /// <param name="itemsToClear">item ids that the user entered to "clear"</param>
        /// <param name="docTypeFields"></param>
        private void ProcessPostScanDocumentFormData(
            PostScanDocument psd,
            Guid? currentDocTypeId,
            Dictionary<Guid, string> dFieldsAndValuesFromUi,
            Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> dLineItemFieldsAndValuesFromUi,
            Dictionary<Guid, Guid> approvalProcessesFromUi,
            Dictionary<Guid, Guid> approvalProcessUsersFromUi,
            List<Guid> itemsToClear, DocTypeFieldCollection docTypeFields, bool lineItemsLoaded,
            DocType currentDocType, bool useFilingRules)
        {
            // Without a document type the post scan document cannot be filed, so nothing is saved,
            // moved or logged.
            if (psd == null || psd.DocTypeId == null)
                return;

            LogEntry entry = null;

            //setting these is okay even if there is an error, it just means maybe the values were updated, but there is potentially still a file
            //that needed to be moved/file data stored--thus we use a try/catch/finally
            Guid previousDocTypeId = psd.DocTypeId.Value;

            // Holds a null currentDocTypeId as different from the previous id, so .Value is then
            // read on null and throws before the try block.
            if (currentDocTypeId != previousDocTypeId)
            {
                psd.ChangeDocType(currentDocTypeId.Value);
            }

            try
            {
                Dictionary<Guid, string> subFieldsAndValues =
                    psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

                foreach (Guid fieldId in dFieldsAndValuesFromUi.Keys)
                {
                    try
                    {
                        // Empty UI values are skipped rather than written, so they do not
                        // overwrite data already on the document; clearing is done only through
                        // itemsToClear below.
                        if (string.IsNullOrEmpty(dFieldsAndValuesFromUi[fieldId]))
                            continue;

                        if (psd != null)
                            psd.SetFieldData(fieldId, dFieldsAndValuesFromUi[fieldId]);
                    }
                    catch
                    {
                    }
                }

                //Make sure any required fields that are blank are not submitted 
                //so that the required field error pops up
                foreach (Guid fieldId in itemsToClear)
                {
                    // First throws if a cleared id has no matching field, and that exception is
                    // swallowed by the outer catch, skipping the remaining steps before the save.
                    DocTypeField dtf = docTypeFields.First(f => f.Id.Value == fieldId);
                    // Required fields are left untouched so the blank value still triggers the
                    // required field error; dFieldsAndValuesFromUi is updated too because it is
                    // passed on to the field prediction step.
                    if (dtf != null
                        && !DocumentPropertiesHelper.GetFieldIsRequired(dtf, dFieldsAndValuesFromUi))
                    {
                        psd.SetFieldData(fieldId, string.Empty);
                        //make sure the fields and values dictionary is update accordingly
                        dFieldsAndValuesFromUi[fieldId] = string.Empty;
                    }
                }

                // Line items are stored only when the submitted grid passed the completeness
                // check, so a page without a line item section leaves the stored rows unchanged.
                if (lineItemsLoaded)
                    DocumentPropertiesCommon.StoreLineItemData(psd, docTypeFields, dLineItemFieldsAndValuesFromUi);

                foreach (Guid fieldId in approvalProcessesFromUi.Keys)
                {
                    try
                    {
                        if (approvalProcessesFromUi[fieldId] == Guid.Empty)
                            continue;

                        if (psd != null)
                        {
                            Guid? processUserId = null;
                            if (approvalProcessUsersFromUi.ContainsKey(fieldId))
                            {
                                processUserId = approvalProcessUsersFromUi[fieldId];
                            }

                            psd.SetApprovalProcess(fieldId, approvalProcessesFromUi[fieldId], processUserId);
                        }
                    }
                    catch
                    {
                    }
                }
                // Cleared ids also reset any approval process on that id, running after the
                // assignments above so a clear wins over a selection made in the same submission.
                foreach (Guid fieldId in itemsToClear)
                {
                    psd.SetApprovalProcess(fieldId, Guid.Empty, Guid.Empty);
                }

            }
            catch
            {
            }
            finally
            {
                #region setting values

                // The save runs in finally so values set before any failure above are still kept
                // before the file is moved.
                try
                {
                    if (psd != null)
                        psd.Save();
                }
                catch
                {
                }
                #endregion
            }

            Document details = null;
            string documentPath = "";
            try
            {
                if (psd != null)
                {
                    bool? makeSearchableAsIsStoreOcr = psd.MakeSearchableAsIsStoreOcr;

                    string destinationDir = currentDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath;
                    string fileName = Path.GetFileName(psd.DocumentPath);

                    Dictionary<Guid, string> docFields = psd.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                    DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker fbdtt = null;
                    if (useFilingRules)
                    {
                        // Filing rules build the folder and file name from the saved main panel
                        // field values, so they must run after the field data is stored and saved.
                        destinationDir = DocTypeFolderBuildItemCollection.BuildFolderPath(currentDocTypeId.Value, docFields, destinationDir, null, true, out fbdtt);
                        fileName = DocTypeFileBuildItemCollection.BuildFileName(currentDocTypeId.Value, docFields, fileName, null);
                    }

                    string dtFileName = fileName;
                    // ConstructFilePath gets the catalog base path and a starting number, so a
                    // name clash under that base produces a distinct path instead of overwriting
                    // an existing file.
                    documentPath = FilePath.ConstructFilePath(Path.Combine(destinationDir, fileName), currentDocType.UpToCatalogByCatalogId.CaptureBaseDestinationPath, 1, true);

                    bool doSaveDocumentIndexData = true;
                    // When MakeSearchableAsIsStoreOcr is set, index data is not saved at move
                    // time; an OCR queue card is created further down instead.
                    if (makeSearchableAsIsStoreOcr.HasValue && makeSearchableAsIsStoreOcr.Value)
                    {
                        doSaveDocumentIndexData = false;
                    }

                    details = psd.Move(
                        previousDocTypeId, currentDocTypeId.Value, _currentUser,
                        dtFileName, documentPath, fbdtt, ContentCentralEdition.None, doSaveDocumentIndexData);
                    try
                    {
                        Dictionary<string, string> fieldsByName = Document.ConvertFieldsByIdToName(docFields);

                        //NOTE: Storing the DocType Name into these XML fields directly could cause issues as  the DocType field may be used in the future by
                        //Approval Human Tasks are those are handled using a Guid of the DocTypeId.  Another concern is with the Document Type field renamed--
                        //those processes would still look for the old name as the value stored here wouldn't be updated if the named field were updated, which is
                        //the behavior of the other fields used on this form
                        if (!fieldsByName.ContainsKey("Document Type"))
                        {
                            //if someone creates a field of type Record Type, then change that field name, we don't want to show two entries
                            fieldsByName.Add("Document Type", currentDocType.Name);
                        }
                        foreach (string apgKey in DocumentPropertiesHelper.GetApprovalProcessGroupKeysFromFormData(_formData))
                        {
                            ApprovalProcessGroup apg = new ApprovalProcessGroup();
                            // The group id is read from the form key just after _apgIdPrefix,
                            // taking the length of a hyphenated Guid string (36 characters).
                            if (apg.LoadByPrimaryKey(new Guid(apgKey.Substring(DocumentPropertiesHelper._apgIdPrefix.Length, Guid.Empty.ToString().Length))))
                            {
                                if (!fieldsByName.ContainsKey(apg.Name))
                                {
                                    if (_formData[apgKey] != null)
                                    {
                                        OnDemandComboBoxValue chosenUser = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, apgKey);
                                        if (chosenUser != null)
                                        {
                                            fieldsByName.Add(apg.Name, chosenUser.DisplayText);
                                        }
                                        if (approvalProcessUsersFromUi.ContainsKey(apg.Id.Value))
                                        {
                                            User us = new User();
                                            if (us.LoadByPrimaryKey(approvalProcessUsersFromUi[apg.Id.Value]))
                                            {
                                                // The check looks for the user name as a key while
                                                // the entry is added under the group name plus the
                                                // user label, so repeat group keys are not caught by
                                                // this check.
                                                if (!fieldsByName.ContainsKey(us.DomainUserName))
                                                    fieldsByName.Add(apg.Name + " " + Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_User, us.DomainUserName);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        details.CurrentVersionMajor.XmlKeyValuePairs = Document.FieldsByNameToXml(fieldsByName);
                        long fileSize = 0;
                        // A missing file at the destination path records a size of 0 instead of
                        // failing.
                        if (File.Exists(documentPath))
                        {
                            FileInfo info = new FileInfo(documentPath);
                            fileSize = info.Length;
                        }
                        details.CurrentVersionMajor.DocumentVersionFile.FileSize = fileSize;
                        details.CurrentVersionMajor.Save();
                    }
                    catch
                    {
                    }
                    // Auto increment fields are advanced only after the document has been moved,
                    // so a failed move does not use up a number.
                    DocumentPropertiesHelper.IncrementAutoIncrementFieldsAndReturnValues(currentDocType, _session);

                    if (makeSearchableAsIsStoreOcr.HasValue && makeSearchableAsIsStoreOcr.Value)
                    {
                        QCard newCard = new QCard();
                        newCard.AddNew();

                        newCard.SetMakeSearchablePdfAtomic(_currentUser.Id.Value, currentDocTypeId.Value, details.Id.Value, true, false);
                        newCard.CodingTimeEnum = QCardCodingTime.PreCapture;
                        newCard.ActionEnum = QCardAction.MakeSearchableAsIsStoreOcr;
                        newCard.Save();

                        // The file bytes are read from the filed document's path, not the old scan
                        // path, because Move has already relocated it.
                        MakeSearchable.SaveQCardAndDocumentForCapture(newCard, dtFileName, FileBytes.ReadAll(Document.GetDocPathByDocId(details.Id.Value)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrowing here stops the archive log entry and the field prediction step for a
                // filing that failed.
                throw ex;
            }

            entry = new LogEntry();
            entry.AddNew();
            entry.UserId = _currentUser.Id;
            entry.DomainUserName = _currentUser.DomainUserName;
            // The archive log entry needs a live HttpContext, so this method is only usable inside
            // a web request.
            entry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            entry.Action = LogEntry.ActionType.Capture.ToString();
            entry.DocumentPath = documentPath;
            try
            {
                entry.Save();
            }
            catch (Exception)
            {
            }

            try
            {
                #region Field Prediction Engine

                if (currentDocType.CatalogId.HasValue)
                {
                    // Prediction associations are recorded from the final UI values, including the
                    // blanks written for cleared fields, and only for document types that belong
                    // to a catalog.
                    FieldPredictionEngine.RecordAssociations(currentDocType.CatalogId.Value, currentDocTypeId.Value, dFieldsAndValuesFromUi, dLineItemFieldsAndValuesFromUi, docTypeFields, _currentUser.Id);
                }

                #endregion
            }
            catch
            {
            }
        }
        #endregion
    }
}
