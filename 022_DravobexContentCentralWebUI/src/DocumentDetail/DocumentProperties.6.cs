/*
 * Fills document-property field controls with the values stored on one or more documents or
 * coding-queue items, and builds disabled controls for document-type fields and system fields.
 * SetUpdatableFieldValue picks a multi-item path, where items are compared and a mismatch blanks
 * the value and shows a "multiple values" message, or a single-item path that reads through
 * GetFieldDataCommon. The multi-item comparison is shared with GetMultiDocFieldValue and the
 * read-only builders. The read-only builders rely on the class's _formData, _localView and
 * _currentUser, and each control they build replaces the field's Control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.SystemField;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class DocumentProperties
    {
        /// <summary>
        /// Sets the value of one editable field control from the given items; the caller's
        /// isCodingQueue flag decides whether documentItems or codingQueueItems is read, and the
        /// single-item path reads only the first entry of that list, so it must not be empty.
        /// </summary>
        private void SetUpdatableFieldValue(DocTypeFieldControlBase dtfc, bool isCodingQueue, bool isMulti, bool isDocTypeChangeEvent, List<Document> documentItems, List<PostScanDocument> codingQueueItems)
        {
            // Captured once so that any current-date default written during this call uses the
            // same timestamp.
            DateTime rightNow = DateTime.Now;

            bool isLineItem = dtfc is DocTypeFieldControlLineItem;

            if (isMulti)
            {
                //We don't display multi cached line items on this page anymore (#397387, we only display non-cached multiple line items), so we don't check multi cache for line item values at all either.
                if(isLineItem)
                {
                    // Line-item controls are left untouched in multi mode, so they keep whatever
                    // value they already had.
                    return;
                }

                string fieldValue = string.Empty;
                decimal fieldValueDecimal = 0;
                bool multipleValues = false;

                if (!isCodingQueue)
                {
                    // Non-queue items go through the shared helper, which also remaps the field to
                    // the document's type when the document type is being changed.
                    GetMultiDocFieldValue(dtfc.DocTypeField, isCodingQueue, isDocTypeChangeEvent, documentItems, codingQueueItems, out fieldValue, out fieldValueDecimal, out multipleValues);
                }
                else
                {
                    bool firstValue = true;
                    foreach (PostScanDocument pscDoc in codingQueueItems)
                    {
                        string fieldDataValue = string.Empty;

                        // When the item has another document type, a same-named field on that type
                        // is looked up only if the control has no non-blank value yet; if no such
                        // field exists, fieldDataValue stays empty and that empty string takes
                        // part in the comparison below.
                        if (dtfc.DocTypeField.DocTypeId == pscDoc.DocTypeId)
                        {
                            fieldDataValue = pscDoc.GetFieldData(dtfc.DocTypeField.Id.Value);
                        }
                        else
                        {
                            if (dtfc.DocTypeField.Control.Value == null || String.IsNullOrEmpty(dtfc.DocTypeField.Control.Value.Trim()))
                            {
                                DocTypeField dtf = new DocTypeField();
                                if (dtf.LoadByDocTypeAndName(pscDoc.DocTypeId, dtfc.DocTypeField.Name))
                                {
                                    fieldDataValue = pscDoc.GetFieldData(dtf.Id.Value);
                                }
                            }
                        }

                        if (isCodingQueue)
                        {
                            if (dtfc.DocTypeField.AutoCaptureDate.Value == true)
                            {
                                DateTime captureDate = new DateTime(pscDoc.CreatedUtc.Value.Ticks, DateTimeKind.Utc);
                                fieldValue = captureDate.ToLocalTime().ToString(dtfc.DocTypeField.Format, System.Globalization.CultureInfo.InvariantCulture);
                            }
                        }
                        if(isCodingQueue && dtfc.DocTypeField.AutoCaptureDate.Value != true)
                        {
                            if (dtfc.DocTypeField.DefaultCurrentDate.Value == true && string.IsNullOrEmpty(fieldValue))
                            {
                                fieldValue =  String.IsNullOrEmpty(dtfc.DocTypeField.Control.Value.Trim()) ? rightNow.ToString(dtfc.DocTypeField.Format, System.Globalization.CultureInfo.InvariantCulture) : dtfc.DocTypeField.Control.Value;
                            }
                        }

                        // The first item seeds the value and each later item is compared with
                        // InvariantCulture rules; for items holding "A", "A", "B" the loop stops
                        // at the third, leaving an empty value and multipleValues set.
                        if (firstValue)
                        {
                            fieldValue = fieldDataValue;
                            firstValue = false;
                        }
                        else if (String.Compare(fieldValue, fieldDataValue, StringComparison.InvariantCulture) != 0)
                        {
                            fieldValue = String.Empty;
                            multipleValues = true;
                            break;
                        }
                        
                    }
                    if (dtfc.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                    {
                        if (!dtfc.DocTypeField.UseEntryList.Value)
                        {
                            // The numeric value is read from the first queue item only, and not at
                            // all for fields that use an entry list.
                            fieldValueDecimal = codingQueueItems[0].GetNumericFieldData(dtfc.DocTypeField.Id.Value);
                        }
                    }
                }

                // Also runs after a mismatch, so differing items with a default entry value show
                // the default together with the multiple-values message.
                if (string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(dtfc.DocTypeField.DefaultEntryValue))
                {
                    fieldValue = dtfc.DocTypeField.DefaultEntryValue;
                }
                dtfc.DocTypeField.Control.Value = fieldValue;
                if (multipleValues)
                {
                    // The message is added after the value is set, so the control shows both the
                    // value and the notice.
                    dtfc.DocTypeField.Control.SetMessage(Resources.docprop_MultipleValues);
                }
            }
            else
            {
                string fieldValue = string.Empty;
                decimal fieldValueDecimal = 0;

                if (!isCodingQueue)
                {
                    // Only the first document is used in single mode.
                    Document d = documentItems[0];
                    //If the document type of the document matches exactly the document type of this field, then don't bother
                    //checking to see whether a DocTypeField exists (of the same field name) for the document's document type;
                    //we already know for a fact that there isn't any.
                    if (d.DocTypeId == dtfc.DocTypeField.DocTypeId.Value)
                    {
                        fieldValue = GetFieldDataCommon(dtfc, dtfc.DocTypeField.Id, out fieldValueDecimal, d);
                    }
                    else
                    {
                        //Use this method because it loads ALL the DocTypeFields, even the ones that are set to be IsSearchable == false.
                        DocTypeFieldCollection currentFieldsOnThisDocType = new DocTypeFieldCollection();
                        currentFieldsOnThisDocType.LoadByDocTypeIdAndFieldType(d.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

                        DocTypeFieldCollection fieldsForDocTypeOfFieldInQuestion = new DocTypeFieldCollection();
                        fieldsForDocTypeOfFieldInQuestion.LoadByDocTypeIdAndFieldType(dtfc.DocTypeField.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

                        // Matches by field name and by the same line-item flag as this control; if
                        // several match, the first wins, and if none do the value stays empty and
                        // only the defaults below can fill it.
                        DocTypeField documentDocTypeField = currentFieldsOnThisDocType.Where(dtf => dtf.Name == dtfc.DocTypeField.Name && dtf.IsLineItem == isLineItem).FirstOrDefault();

                        if (documentDocTypeField != null)
                        {
                            fieldValue = GetFieldDataCommon(dtfc, documentDocTypeField.Id, out fieldValueDecimal, d);
                        }
                    }
                }
                else
                {
                    PostScanDocument pscDoc = codingQueueItems[0];
                    //If the document type of the document matches exactly the document type of this field, then don't bother
                    //checking to see whether a DocTypeField exists (of the same field name) for the document's document type;
                    //we already know for a fact that there isn't any.
                    if (dtfc.DocTypeField.DocTypeId == pscDoc.DocTypeId)
                    {
                        fieldValue = GetFieldDataCommon(dtfc, dtfc.DocTypeField.Id, out fieldValueDecimal, pscDoc);
                    }
                    else if(String.IsNullOrEmpty(dtfc.DocTypeField.Control.Value))
                    {
                        DocTypeField dtf = new DocTypeField();
                        if (dtf.LoadByDocTypeAndName(pscDoc.DocTypeId, dtfc.DocTypeField.Name))
                        {
                            fieldValue = GetFieldDataCommon(dtfc, dtf.Id, out fieldValueDecimal, pscDoc);
                        }
                    }
                }
                
                if (isCodingQueue)
                {
                    if ((bool)dtfc.DocTypeField.AutoCaptureDate == true)
                    {
                        // The stored ticks are treated as UTC, converted to the server's local
                        // time and formatted with the field's Format, replacing any value read
                        // above.
                        DateTime captureDate = new DateTime(codingQueueItems[0].CreatedUtc.Value.Ticks, DateTimeKind.Utc);
                        fieldValue = captureDate.ToLocalTime().ToString(dtfc.DocTypeField.Format, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                if(isCodingQueue && dtfc.DocTypeField.AutoCaptureDate.Value != true)
                {
                    // A current-date default applies only when the value is still empty; an
                    // existing control value is kept in preference to the current time.
                    if (dtfc.DocTypeField.DefaultCurrentDate.Value == true && string.IsNullOrEmpty(fieldValue))
                    {
                        fieldValue = String.IsNullOrEmpty(dtfc.DocTypeField.Control.Value) ? rightNow.ToString(dtfc.DocTypeField.Format, System.Globalization.CultureInfo.InvariantCulture) : dtfc.DocTypeField.Control.Value;
                    }
                }
                if (string.IsNullOrEmpty(fieldValue) && !string.IsNullOrEmpty(dtfc.DocTypeField.DefaultEntryValue))
                {
                    fieldValue = dtfc.DocTypeField.DefaultEntryValue;
                }
                dtfc.DocTypeField.Control.Value = fieldValue;
                // The decimal is written only when non-zero, so a stored zero leaves the control
                // with the string value set just above.
                if (dtfc.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                {
                    if (fieldValueDecimal != 0)
                    {
                        dtfc.DocTypeField.Control.ValueAsDecimal = fieldValueDecimal;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one field's string value, and for numeric fields without an entry list its
        /// decimal, from a document or queue item; a null field id falls back to the control's own
        /// field id.
        /// </summary>
        private static string GetFieldDataCommon(DocTypeFieldControlBase dtfc, Guid? docTypeFieldIdForFieldValueRetrieval, out decimal fieldValueDecimal, IIndexFieldData document)
        {
            fieldValueDecimal = 0;
            if(docTypeFieldIdForFieldValueRetrieval == null)
            {
                docTypeFieldIdForFieldValueRetrieval = dtfc.DocTypeField.Id;
            }
            string dataValue;

            if (dtfc is DocTypeFieldControlLineItem)
            {
                DocTypeFieldControlLineItem li = (DocTypeFieldControlLineItem)dtfc;
                // Line-item controls read the value at their row index; a control with no index
                // yields null and a decimal of 0.
                if (li.LineItemIndex != null)
                {
                    dataValue = document.GetFieldDataForLineItems(docTypeFieldIdForFieldValueRetrieval.Value, li.LineItemIndex.Value);
                    if (dtfc.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                    {
                        if (!dtfc.DocTypeField.UseEntryList.Value)
                        {
                            fieldValueDecimal = document.GetNumericFieldDataForLineItems(docTypeFieldIdForFieldValueRetrieval.Value, li.LineItemIndex.Value);
                        }
                    }
                }
                else
                {
                    dataValue = null;
                }
            }
            else
            {
                dataValue = document.GetFieldData(docTypeFieldIdForFieldValueRetrieval.Value);

                if (dtfc.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                {
                    if (!dtfc.DocTypeField.UseEntryList.Value)
                    {
                        // The decimal stays 0 for non-numeric fields and for fields backed by an
                        // entry list.
                        fieldValueDecimal = document.GetNumericFieldData(docTypeFieldIdForFieldValueRetrieval.Value);
                    }
                }
            }

            return dataValue;
        }
        /// <summary>
        /// Compares one field across all documents or queue items and returns the shared value, or
        /// an empty value with multipleValues set at the first difference.
        /// </summary>
        private void GetMultiDocFieldValue(DocTypeField dtf, bool isCodingQueue, bool isDocTypeChangeEvent, List<Document> documentItems, List<PostScanDocument> codingQueueItems, out string fieldValue, out decimal fieldValueDecimal, out bool multipleValues)
        {
            fieldValue = "";
            fieldValueDecimal = 0;
            multipleValues = false;
            bool firstValue = true;

            // During a document-type change the field is swapped for the matching field on the
            // first document's type: by global field id first, then by name; if nothing loads, the
            // given field is kept.
            if (isDocTypeChangeEvent)
            {
                DocTypeField masterDtf = new DocTypeField();
                if (dtf.GlobalDocTypeFieldId.HasValue)
                {
                    if (masterDtf.LoadByGlobalField(documentItems[0].DocTypeId.Value, dtf.GlobalDocTypeFieldId.Value))
                    {
                        dtf = masterDtf;
                    }
                    else if (masterDtf.LoadByDocTypeAndName(documentItems[0].DocTypeId.Value, dtf.Name))
                    {
                        dtf = masterDtf;
                    }
                }
                else if (masterDtf.LoadByDocTypeAndName(documentItems[0].DocTypeId.Value, dtf.Name))
                {
                    dtf = masterDtf;
                }
            }

            if (isCodingQueue)
            {
                foreach (PostScanDocument pscDoc in codingQueueItems)
                {
                    // Reads by the field's id only, with no lookup by name for items of another
                    // document type.
                    string fieldDataValue = pscDoc.GetFieldData(dtf.Id.Value);
                    if (firstValue)
                    {
                        fieldValue = fieldDataValue;
                        firstValue = false;
                    }
                    else if (String.Compare(fieldValue, fieldDataValue, StringComparison.InvariantCulture) != 0)
                    {
                        fieldValue = String.Empty;
                        multipleValues = true;
                        break;
                    }
                }

            }
            else
            {
                foreach (Document doc in documentItems)
                {
                    string fieldDataValue = doc.GetFieldData(dtf.Id.Value);

                    if (firstValue)
                    {
                        fieldValue = fieldDataValue;
                        firstValue = false;
                    }
                    else if (String.Compare(fieldValue, fieldDataValue, StringComparison.InvariantCulture) != 0)
                    {
                        fieldValue = String.Empty;
                        multipleValues = true;
                        break;
                    }
                }

            }
            if (dtf.DataTypeEnum == DocTypeFieldDataType.Numeric)
            {
                // The decimal always comes from the first document, whatever the queue flag, and
                // is read even for fields with an entry list.
                fieldValueDecimal = documentItems[0].GetNumericFieldData(dtf.Id.Value);
            }
        }

        /// <summary>
        /// Returns the form-data keys that carry the cleared-item prefix.
        /// </summary>
        private List<string> GetClearedDocTypeFieldKeysFromFormData()
        {
            return DocumentPropertiesHelper.GetKeysFromFormDataByPrefix(_formData, _clearedItemPrefix);
        }

        /// <summary>
        /// Same as above but for the prefix used by fields cleared while updates are allowed after
        /// a lookup.
        /// </summary>
        private List<string> GetClearedUpdateAllowedAfterLookupDocTypeFieldKeysFromFormData()
        {
            return DocumentPropertiesHelper.GetKeysFromFormDataByPrefix(_formData, _clearedUpdateAllowedAfterLookupItemPrefix);
        }

        /// <summary>
        /// Builds disabled controls for the given fields and returns them in a new collection; in
        /// multi mode only template fields get a control, in single mode every field that yields
        /// one does.
        /// </summary>
        private ControlCollection CreateAndReturnReadOnlyDocTypeFieldControls(bool isCodingQueue, bool isMulti, bool isDocTypeChangeEvent, List<DocTypeFieldControl> dtfcCollection, List<Document> documentItems, List<PostScanDocument> codingQueueItems)
        {
            // ControlCollection needs an owner, so a throwaway Control serves as its container.
            ControlCollection cc = new ControlCollection(new Control());

            Dictionary<string, Object> priorValues = new Dictionary<string, Object>();
            foreach (DocTypeFieldControl dtfc in dtfcCollection)
            {
                string val = string.Empty;
                if (!isCodingQueue)
                {
                    val = documentItems[0].GetFieldData(dtfc.DocTypeField.Id.Value);
                }
                else
                {
                    val = codingQueueItems[0].GetFieldData(dtfc.DocTypeField.Id.Value);
                }
                // Keys are lower-cased field names taken from the first item; two fields whose
                // names differ only in case make Add throw.
                priorValues.Add(dtfc.DocTypeField.Name.ToLowerInvariant(), val);
            }

            if (isMulti)
            {
                foreach (DocTypeFieldControl dtfc in dtfcCollection)
                {
                    string fieldValue = string.Empty;
                    bool multipleValues = false;

                    if (!isCodingQueue)
                    {
                        decimal fieldValueDecimal = 0;
                        // Only the multipleValues flag from this comparison is used; the displayed
                        // value still comes from priorValues, i.e. the first item.
                        GetMultiDocFieldValue(dtfc.DocTypeField, isCodingQueue, isDocTypeChangeEvent, documentItems, codingQueueItems, out fieldValue, out fieldValueDecimal, out multipleValues);
                    }
                    else
                    {
                        bool firstValue = true;
                        foreach (PostScanDocument pscDoc in codingQueueItems)
                        {
                            string fieldDataValue = pscDoc.GetFieldData(dtfc.DocTypeField.Id.Value);
                            if (firstValue)
                            {
                                fieldValue = fieldDataValue;
                                firstValue = false;
                            }
                            else if (String.Compare(fieldValue, fieldDataValue, StringComparison.InvariantCulture) != 0)
                            {
                                fieldValue = String.Empty;
                                multipleValues = true;
                                break;
                            }
                        }
                    }

                    // Fields that are not template fields are skipped in multi mode even though
                    // their values were compared.
                    if (dtfc.DocTypeField.TemplateField.Value)
                    {
                        Control newControl = this.CreateAndReturnReadOnlyDocFieldControl(dtfc, priorValues, multipleValues, isCodingQueue);
                        if (newControl != null)
                        {
                            cc.Add(newControl);
                        }
                    }
                }
            }
            else
            {
                foreach (DocTypeFieldControl dtfc in dtfcCollection)
                {
                    // A single item never shows the multiple-values message.
                    Control newControl = this.CreateAndReturnReadOnlyDocFieldControl(dtfc, priorValues, false, isCodingQueue);
                    if (newControl != null)
                    {
                        cc.Add(newControl);
                    }
                }
            }
            return cc;
        }

        private Control CreateAndReturnReadOnlyDocFieldControl(DocTypeFieldControlBase dtfc, Dictionary<string, Object> priorValues, bool multipleValues, bool isCodingQueue)
        {
            // The control id gets an "ro_" prefix, and the new operations object replaces the
            // field's Control, so later reads of Control.Value see this read-only control.
            DocTypeField.DocTypeFieldControlOperations controlOperations = new DocTypeField.DocTypeFieldControlOperations(dtfc.DocTypeField, "ro_" + dtfc.ControlId, dtfc.LabelText, isCodingQueue, false, _formData);
            dtfc.DocTypeField.Control = controlOperations;
            Control newControl = controlOperations.GetControl((Page)_localView.GetPage(), true);
            // The lookup uses the same lower-cased name as the dictionary keys; a non-string entry
            // leaves the control empty.
            if (priorValues.ContainsKey(dtfc.DocTypeField.Name.ToLowerInvariant()))
            {
                if (priorValues[dtfc.DocTypeField.Name.ToLowerInvariant()] is string)
                {
                    controlOperations.Value = (string)priorValues[dtfc.DocTypeField.Name.ToLowerInvariant()];
                }
            }
            controlOperations.SetDisabled(true);

            if (multipleValues)
            {
                controlOperations.SetMessage(Resources.docprop_MultipleValues);
            }

            return newControl;
        }

        /// <summary>
        /// Builds one disabled text box for each master system column that passes the access checks
        /// and has a value for the document.
        /// </summary>
        private ControlCollection CreateAndReturnReadOnlySystemFieldControls(Guid docId, DocPropsSettings docPropSettings)
        {
            ControlCollection cc = new ControlCollection(new Control());
            foreach (ColumnInfo systemField in MasterColumnInfo.Items)
            {
                Control newControl = this.CreateAndReturnReadOnlySystemFieldControl(systemField, docId, docPropSettings);
                if (newControl != null)
                {
                    cc.Add(newControl);
                }
            }
            return cc;
        }

        private Control CreateAndReturnReadOnlySystemFieldControl(ColumnInfo systemField, Guid docId, DocPropsSettings docPropSettings)
        {
            // Hidden when users have no access at all, or when the column is admin-only, the
            // settings do not open such columns to users and the current user is not an
            // administrator.
            if (!systemField.AllowUserAccess || (!docPropSettings.AllowAdminOnlySystemFieldsForUsers && systemField.IsAdminOnly && !_currentUser.IsAdministrator()))
            {
                return null;
            }

            // The document is loaded again for each system field; if it cannot be loaded, no
            // control is produced.
            Document doc = new Dravobex.ContentCentral.BusinessObjects.Document();

            if (!doc.LoadByPrimaryKey(docId))
            {
                return null;
            }

            // this should get us the freshest data possible for a given document
            string value = (string)systemField.GetValueByDocument(doc, false, true, false, false, false);
            string detailValue = systemField.GetDetailsByDocument(doc);

            // An empty value hides the field even when detail text exists.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // The text box comes from the wrapper user control; its id uses the system prefix plus
            // the column key, and the localized header is HTML-encoded before use as the label.
            TextBox textBox = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<TextBox>((Page)_localView.GetPage(), "~/MaterialDesign/UserControlWrappers/TextBoxWrapper.ascx");
            textBox.ID = _sysIdPrefix + systemField.Key;
            textBox.LabelText = ((Page)_localView.GetPage()).Server.HtmlEncode(systemField.LocalizedHeader);

            // Approval process status is always multi-line, whatever its length.
            if (systemField.SystemFieldType.HasValue && systemField.SystemFieldType.Value == SystemField.TypeOfField.ApprovalProcessStatus)
            {
                textBox.IsMultiLine = true;
            }

            textBox.IsDisabled = true;

            if (string.IsNullOrEmpty(detailValue))
            {
                textBox.ValueAsString = value;
            }
            else
            {
                // the details replace the value; break them up about every 25 characters without splitting a word
                int wrapAtChars = 25;
                string wrappedText = "";
                // Details of 25 characters or fewer are shown as they are and the box stays
                // single-line.
                if (detailValue.Length <= wrapAtChars)
                {
                    wrappedText = detailValue;
                }
                else
                {
                    // Each chunk starts at i and runs past the 25-character mark up to the next
                    // space; i is then moved so the loop's own step lands on that space.
                    for (int i = 0; i < detailValue.Length; i += wrapAtChars)
                    {
                        if (detailValue.Length >= (i + wrapAtChars))
                        {
                            // For 40 characters whose first space after the mark is at index 27,
                            // the first chunk is indexes 0 to 26 plus a space, the loop resumes at
                            // index 27, and the remaining tail is appended whole.
                            string checkStr = detailValue.Substring((i + wrapAtChars));
                            if (checkStr.Contains(" "))
                            {
                                int checkCharsLengthWithSpace = checkStr.IndexOf(" ");
                                wrappedText += detailValue.Substring(i, (checkCharsLengthWithSpace + wrapAtChars)) + " ";
                                i = i + checkCharsLengthWithSpace;
                            }
                            else
                            {
                                // No space after the mark means the rest cannot be split on a
                                // word, so it is appended in one piece and the loop ends.
                                wrappedText += detailValue.Substring(i);
                                break;
                            }
                        }
                        else
                        {
                            // Fewer than 25 characters remain, so the tail is appended; the next
                            // step then passes the end.
                            wrappedText += detailValue.Substring(i);
                        }
                    }
                    // Wrapped details always use a multi-line box.
                    textBox.IsMultiLine = true;
                }
                textBox.ValueAsString = wrappedText;
            }

            return textBox;
        }
    }
}
