/*
 * Fills the edit controls of a document-properties page from the document or documents being
 * edited, covering both document fields and approval-process group selections, and runs key-field
 * and external lookups that write values back into those controls. Every method reads shared page
 * state: _isMulti, _isPostScan, _editDoc, _editDocList, _editPostScanDoc, _editPostScanDocList and
 * the doc type selected in listDocType. In multi-document mode each value is compared across all
 * the documents, and when they disagree the control is left blank or given the default, and the
 * field's label gets a bold localized "multiple values" note. lbKeyFieldLookup_Click gathers the
 * current entries, can merge values from a packet's primary document, runs the doc type's external
 * lookups, and then either opens a window to choose among several result sets or pushes the single
 * result set into the controls in tblFields, with RemoveEditing stripping mask separators for
 * masked editors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Infragistics.Web.UI.GridControls;
using Infragistics.Web.UI.LayoutControls;
using Infragistics.Web.UI.ListControls;
using Infragistics.Web.UI.EditorControls;
using Resources;



namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        #region Set Updatable Field Values

        /// <summary>
        /// Decides what one editable field's control shows. In multi mode it merges values across
        /// the edit lists and returns early. Otherwise it reads from _editDoc and then
        /// _editPostScanDoc, so when both are set the postscan value wins. Date rules,
        /// DefaultEntryValue and entry-list handling are applied after the stored data has been
        /// read.
        /// </summary>
        private void SetUpdateableFieldValue(EditFieldItem editField, Label fieldLabel)
        {
            // Captured once so every postscan document in the loop gets the same default current
            // date.
            DateTime dtNow = DateTime.Now;

            string fieldValue;
            decimal fieldValueDecimal;
            bool hasMultValues;
            bool isFirstVal;
            string curVal;
            Guid postscanDocTypeId;
            // Doc type ids are compared against this value using the "N" format (32 hex digits, no
            // hyphens), ignoring case, so list values must be in that form.
            string selectedVal = this.listDocType.SelectedValue;
            if (_isMulti)
            {
                // Doc Properties
                fieldValue = "";
                fieldValueDecimal = (decimal)0;
                hasMultValues = false;
                isFirstVal = true;
                if (_editDocList != null)
                {
                    // When the selected doc type differs from the documents' own but has a field
                    // with the same name and type, values are read through the original doc type's
                    // field, not the edited one.
                    if (editField.OriginalDocTypeFieldIfSelectedDocTypeIsDifferentButFieldIsSameNameAndType != null)
                    {
                        GetMultiDocFieldValue(
                            editField.OriginalDocTypeFieldIfSelectedDocTypeIsDifferentButFieldIsSameNameAndType, out fieldValue,
                            out fieldValueDecimal, out hasMultValues);
                    }
                    else
                    {
                        GetMultiDocFieldValue(
                            editField.DocTypeField, out fieldValue,
                            out fieldValueDecimal, out hasMultValues);
                    }
                }
                // Postscan Properties 
                if (_editPostScanDocList != null)
                {
                    if (listDocType.Items.Count > 0)
                    {
                        // Same first-value/mismatch pattern as GetMultiDocFieldValue, but applied
                        // per postscan document after its date rules. For example, values "A",
                        // "A", "B" keep "A" through the second document, then the third clears
                        // fieldValue, sets hasMultValues and stops the loop.
                        foreach (PostScanDocument postScanDoc in _editPostScanDocList)
                        {
                            curVal = "";
                            postscanDocTypeId = postScanDoc.DocTypeId.Value;
                            if (string.Compare(selectedVal, postscanDocTypeId.ToString("N"), StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                // The document already has the selected doc type, so its data is
                                // read directly by the edited field's id.
                                curVal = postScanDoc.GetFieldData((Guid)editField.DocTypeField.Id, null);
                            }
                            else if (string.IsNullOrEmpty(editField.DocTypeField.WebControl.Text.Trim()))
                            {
                                // For a document of another doc type, and only while the control
                                // is still empty, a field with the same name is looked up in that
                                // document's own doc type and its data is carried over.
                                DocTypeField dtf = new DocTypeField();
                                if (dtf.LoadByDocTypeAndName((Guid)postScanDoc.DocTypeId, editField.DocTypeField.Name))
                                {
                                    curVal = postScanDoc.GetFieldData((Guid)dtf.Id, null);
                                }
                            }
                            // AutoCaptureDate overrides any stored value: the field becomes the
                            // document's creation time in local time, formatted with the field's
                            // Format.
                            if (_isPostScan && (bool)editField.DocTypeField.AutoCaptureDate)
                            {
                                // Rebuilding from Ticks with DateTimeKind.Utc relabels the value
                                // as UTC without shifting it, so ToLocalTime applies the server's
                                // offset even if the loaded kind was Unspecified.
                                curVal = new DateTime(((DateTime)postScanDoc.CreatedUtc).Ticks, DateTimeKind.Utc).ToLocalTime().ToString(editField.DocTypeField.Format);
                            }
                            else if (_isPostScan)
                            {
                                if ((bool)editField.DocTypeField.DefaultCurrentDate && string.IsNullOrEmpty(curVal))
                                {
                                    // Applied only when nothing was stored. Text already in the
                                    // control is kept; otherwise today's date is formatted with
                                    // the field's Format.
                                    curVal = string.IsNullOrEmpty(editField.DocTypeField.WebControl.Text.Trim())
                                             ? dtNow.ToString(editField.DocTypeField.Format)
                                             : editField.DocTypeField.WebControl.Text;
                                }
                            }
                            if (isFirstVal)
                            {
                                fieldValue = curVal;
                                isFirstVal = false;
                            }
                            else if (string.Compare(fieldValue, curVal, StringComparison.InvariantCulture) != 0)
                            {
                                fieldValue = "";
                                hasMultValues = true;
                                break;
                            }
                        }
                        // Set the field value for the first doc the new doctypeid
                        if (editField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                        {
                            if (!(bool)editField.DocTypeField.UseEntryList)
                            {
                                // The numeric value comes only from the first postscan document in
                                // the list.
                                fieldValueDecimal = _editPostScanDocList[0].GetNumericFieldData((Guid)editField.DocTypeField.Id);
                            }
                        }
                    }
                }
                // This also runs after a mismatch cleared fieldValue, so a field whose documents
                // disagree shows its DefaultEntryValue when one is defined.
                if (string.IsNullOrEmpty(fieldValue))
                {
                    if (!string.IsNullOrEmpty(editField.DocTypeField.DefaultEntryValue))
                    {
                        fieldValue = editField.DocTypeField.DefaultEntryValue;
                    }
                }
                // Reduces to: first load, any field without an entry list, or a doc type change
                // event. An entry-list selection therefore survives ordinary postbacks.
                if (!IsPostBack || ((IsPostBack && (!(bool)editField.DocTypeField.UseEntryList)) || (IsPostBack && (bool)editField.DocTypeField.UseEntryList && _isDocTypeChangeEvent)))
                {
                    editField.DocTypeField.WebControl.Text = fieldValue;
                }
                if (hasMultValues)
                {
                    // The label text is built as HTML, so the marker renders bold on its own line.
                    fieldLabel.Text = fieldLabel.Text + "<br/><strong>" +
                        this.GetLocalResourceObject("SR_MultipleValues").ToString()
                        + "</strong>";
                }
                else
                {
                    // Only fields whose documents agree are recorded in originalFieldValues, keyed
                    // by the edited field's id.
                    originalFieldValues.Add((Guid)editField.DocTypeField.Id, fieldValue);
                }
                return;
            }
            // Not multi
            decimal fieldValueTypeNonPostScan = 0;
            fieldValue = "";
            if (_editDoc != null)
            {
                // new Guid throws FormatException if the selected value is empty or not a Guid
                // string, so a doc type must be selected here.
                if (_editDoc.DocTypeId == new Guid(listDocType.SelectedValue))
                {
                    fieldValue = _editDoc.GetFieldData((Guid)editField.DocTypeField.Id, null);
                    if (editField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                    {
                        if (!(bool)editField.DocTypeField.UseEntryList)
                        {
                            fieldValueTypeNonPostScan = _editDoc.GetNumericFieldData((Guid)editField.DocTypeField.Id);
                        }
                    }
                }
                else
                {
                    // The document's current doc type is searched for a non-line-item field with
                    // the edited field's name, so its stored data carries over to the newly
                    // selected doc type.
                    DocTypeFieldCollection oldDoctypeNotLineItem = new DocTypeFieldCollection();
                    oldDoctypeNotLineItem.LoadByDocTypeIdAndFieldType((Guid)_editDoc.DocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
                    DocTypeFieldCollection newDoctypeNotLineItem = new DocTypeFieldCollection();
                    newDoctypeNotLineItem.LoadByDocTypeIdAndFieldType(new Guid(listDocType.SelectedValue), DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

                    // find field with the same name and get its data
                    DocTypeField retrievedfields = oldDoctypeNotLineItem.Where(dtf => dtf.Name == editField.DocTypeField.Name && dtf.IsLineItem == false).FirstOrDefault();
                    // With no field of that name, fieldValue stays empty and the default rules
                    // below decide the value.
                    if (retrievedfields != null)
                    {
                        fieldValue = _editDoc.GetFieldData((Guid)retrievedfields.Id, null);
                        if (editField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                        {
                            if (!(bool)editField.DocTypeField.UseEntryList)
                            {
                                fieldValueTypeNonPostScan = _editDoc.GetNumericFieldData((Guid)retrievedfields.Id);
                            }
                        }
                    }
                    
                }
            }
            if (_editPostScanDoc != null)
            {
                if (listDocType.Items.Count > 0)
                {
                    // The cast throws if the postscan document has no DocTypeId.
                    postscanDocTypeId = (Guid)_editPostScanDoc.DocTypeId;
                    if (string.Compare(selectedVal, postscanDocTypeId.ToString("N"), StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        fieldValue = _editPostScanDoc.GetFieldData((Guid)editField.DocTypeField.Id, null);

                        if (editField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                        {
                            if (!(bool)editField.DocTypeField.UseEntryList)
                            {
                                fieldValueTypeNonPostScan = _editPostScanDoc.GetNumericFieldData((Guid)editField.DocTypeField.Id);
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(editField.DocTypeField.WebControl.Text.Trim()))
                    {
                        DocTypeField dtf = new DocTypeField();
                        // As in multi mode, a same-named field of the document's own doc type is
                        // used only while the control is empty.
                        if (dtf.LoadByDocTypeAndName((Guid)_editPostScanDoc.DocTypeId, editField.DocTypeField.Name))
                        {
                            fieldValue = _editPostScanDoc.GetFieldData((Guid)dtf.Id, null);
                            if (editField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
                            {
                                if (!(bool)editField.DocTypeField.UseEntryList)
                                {
                                    fieldValueTypeNonPostScan = _editPostScanDoc.GetNumericFieldData((Guid)dtf.Id);
                                }
                            }
                        }
                    }
                }
            }
            // Assumes _editPostScanDoc is set whenever _isPostScan is true in single mode, because
            // its CreatedUtc is read directly.
            if (_isPostScan && (bool)editField.DocTypeField.AutoCaptureDate)
            {
                fieldValue = new DateTime(((DateTime)_editPostScanDoc.CreatedUtc).Ticks, DateTimeKind.Utc).ToLocalTime().ToString(editField.DocTypeField.Format);
            }
            else if (_isPostScan)
            {
                if ((bool)editField.DocTypeField.DefaultCurrentDate && string.IsNullOrEmpty(fieldValue))
                {
                    fieldValue = string.IsNullOrEmpty(editField.DocTypeField.WebControl.Text.Trim())
                                 ? dtNow.ToString(editField.DocTypeField.Format)
                                 : editField.DocTypeField.WebControl.Text;
                }
            }
            if (string.IsNullOrEmpty(fieldValue))
            {
                if (!string.IsNullOrEmpty(editField.DocTypeField.DefaultEntryValue))
                {
                    fieldValue = editField.DocTypeField.DefaultEntryValue;
                }
            }
            // Entry-list controls are filled only while empty, so a value already posted back is
            // not replaced. All other controls are always overwritten.
            if ((bool)editField.DocTypeField.UseEntryList)
            {
                // if we've just loaded and the field has no value, set it to
                // the previously loaded value (in case it has one)
                if (string.IsNullOrEmpty(editField.DocTypeField.WebControl.Text))
                {
                    editField.DocTypeField.WebControl.Text = fieldValue;
                }
            }
            else
            {
                editField.DocTypeField.WebControl.Text = fieldValue;
            }

            // FieldLookups don't load currencies correctly without this.
            if (editField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric)
            {
                // Zero counts as "no numeric value", so a stored zero is shown only through the
                // Text assigned above.
                if (fieldValueTypeNonPostScan != (decimal)0)
                {
                    editField.DocTypeField.WebControl.Value = fieldValueTypeNonPostScan;
                }
            }
        }

        /// <summary>
        /// Compares dtf's stored value across the postscan list when _isPostScan is true, and
        /// across the document list otherwise. The first value is kept, and the first mismatch
        /// clears fieldValue, sets multipleValues and stops. An empty list returns "" and false.
        /// For numeric fields the decimal is always read from _editDocList[0], so that list must be
        /// non-empty then.
        /// </summary>
        private void GetMultiDocFieldValue(
            DocTypeField dtf,
            out string fieldValue,
            out decimal fieldValueDecimal,
            out bool multipleValues)
        {
            fieldValue = "";
            fieldValueDecimal = (decimal)0;
            multipleValues = false;
            bool isFirstVal = true;
            if (_isPostScan)
            {
                foreach (PostScanDocument psd in _editPostScanDocList)
                {
                    string curVal = psd.GetFieldData((Guid)dtf.Id, null);
                    if (isFirstVal)
                    {
                        fieldValue = curVal;
                        isFirstVal = false;
                    }
                    else if (string.Compare(fieldValue, curVal, StringComparison.InvariantCulture) != 0)
                    {
                        fieldValue = "";
                        multipleValues = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (Document doc in _editDocList)
                {
                    string curVal = doc.GetFieldData((Guid)dtf.Id, null);
                    if (isFirstVal)
                    {
                        fieldValue = curVal;
                        isFirstVal = false;
                    }
                    else if (string.Compare(fieldValue, curVal, StringComparison.InvariantCulture) != 0)
                    {
                        fieldValue = "";
                        multipleValues = true;
                        break;
                    }
                }
            }
            // Set the field value for the first doc
            if (dtf.DataTypeEnum == DocTypeFieldDataType.Numeric)
            {
                fieldValueDecimal = _editDocList[0].GetNumericFieldData((Guid)dtf.Id);
            }
        }

        #endregion

        #region Set Approval Process Group Values

        /// <summary>
        /// Finds the approval group member, and the member's user, stored for one approval process
        /// group, then passes them to SetAPGroupSelectedValues with a flag saying whether the
        /// documents disagree.
        /// </summary>
        private void SetAPGroupMember(APGroupItem apGroupItem, Label fieldLabel)
        {
            Guid apGroupMemberId;
            Guid? apGroupMemberUserId;
            bool multipleValues;
            bool isFirstVal;
            if (_isMulti)
            {
                apGroupMemberId = Guid.Empty;
                apGroupMemberUserId = null;
                multipleValues = false;
                isFirstVal = true;
                // Loop thru all the docs
                if (_editDocList != null)
                {
                    // Loop thru all the docs
                    foreach (Document curDoc in _editDocList)
                    {
                        // Get the APGroup Member for the Current Doc
                        Guid curAPGroupMemberId = curDoc.GetApprovalProcess((Guid)apGroupItem.APGroup.Id, out apGroupMemberUserId);
                        // Member ids use the same first-value/mismatch rule as fields.
                        // apGroupMemberUserId is overwritten by each GetApprovalProcess call, so
                        // it holds the user from the last document read.
                        if (isFirstVal)
                        {
                            apGroupMemberId = curAPGroupMemberId;
                            isFirstVal = false;
                        }
                        else if (apGroupMemberId != curAPGroupMemberId)
                        {
                            apGroupMemberId = Guid.Empty;
                            multipleValues = true;
                            break;
                        }
                    }
                }
                // isFirstVal and apGroupMemberId carry over from the document loop, so documents
                // and postscan documents are compared as one set.
                if (_editPostScanDocList != null)
                {
                    if (listDocType.Items.Count > 0)
                    {
                        foreach (PostScanDocument postScanDoc in _editPostScanDocList)
                        {
                            // A postscan document whose doc type is not the selected one
                            // contributes Guid.Empty. For example, one of the selected type
                            // holding member X followed by one of another type marks multiple
                            // values.
                            Guid curAPGroupMemberId = Guid.Empty;
                            Guid postscanDocTypeId = (Guid)postScanDoc.DocTypeId;
                            if (string.Compare(this.listDocType.SelectedValue, postscanDocTypeId.ToString("N"), StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                curAPGroupMemberId = postScanDoc.GetApprovalProcess((Guid)apGroupItem.APGroup.Id, out apGroupMemberUserId);
                            }

                            if (isFirstVal)
                            {
                                apGroupMemberId = curAPGroupMemberId;
                                isFirstVal = false;
                            }
                            else if (apGroupMemberId != curAPGroupMemberId)
                            {
                                apGroupMemberId = Guid.Empty;
                                multipleValues = true;
                                break;
                            }
                        }
                    }
                }
                SetAPGroupSelectedValues(apGroupItem, apGroupMemberId, apGroupMemberUserId, multipleValues, fieldLabel);
            }
            else // not multi
            {
                // Stays Guid.Empty when neither document is set. A postscan result replaces the
                // document result when both apply.
                Guid curAPGroupMemberId = Guid.Empty;
                Guid? tmpAPGroupMemberUserId = null;
                if (_editDoc != null)
                {
                    curAPGroupMemberId = _editDoc.GetApprovalProcess((Guid)apGroupItem.APGroup.Id, out tmpAPGroupMemberUserId);
                }
                if (_editPostScanDoc != null)
                {
                    if (listDocType.Items.Count > 0)
                    {
                        Guid postscanDocTypeId = (Guid)_editPostScanDoc.DocTypeId;
                        if (string.Compare(this.listDocType.SelectedValue, postscanDocTypeId.ToString("N"), StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            curAPGroupMemberId = _editPostScanDoc.GetApprovalProcess((Guid)apGroupItem.APGroup.Id, out tmpAPGroupMemberUserId);
                        }
                    }
                }
                SetAPGroupSelectedValues(apGroupItem, curAPGroupMemberId, tmpAPGroupMemberUserId, false, fieldLabel);
            }
        }

        /// <summary>
        /// Pushes the member id and user id into the group's lists as "N"-format Guid strings. On
        /// postback the values posted from the browser take precedence over the ones passed in.
        /// </summary>
        private void SetAPGroupSelectedValues(
            APGroupItem apGroupItem,
            Guid apGroupMemberId,
            Guid? apGroupMemberUserId,
            bool multipleValues,
            Label fieldLabel)
        {
            // Groups without a UI list are skipped entirely, including the multiple-values label
            // note.
            if (apGroupItem.UIList == null)
            {
                return;
            }
            // new Guid throws if the posted value is not a Guid string.
            if (IsPostBack && Request.Form[apGroupItem.ControlId] != null)
            {
                apGroupMemberId = new Guid(Request.Form[apGroupItem.ControlId]);
            }
            apGroupItem.UIList.SelectedValue = apGroupMemberId.ToString("N");
            CreateAPGroupMemberUserField(apGroupItem);
            // The member is looked up by the effective id, which on postback is the posted one, so
            // the user list that gets set belongs to the member the user currently has selected.
            APGroupItem.GroupMember member = apGroupItem.Members.Find(APGroupItem.FindMemberByIdPredicate(apGroupMemberId));
            // A user selection is applied only when a stored user id was passed in. A posted user
            // id alone does not set the member's list.
            if (apGroupMemberUserId != null && member != null && member.UIList != null)
            {
                if (IsPostBack && Request.Form[member.ControlId] != null)
                {
                    apGroupMemberUserId = new Guid(Request.Form[member.ControlId]);
                }
                member.UIList.SelectedValue = ((Guid)apGroupMemberUserId).ToString("N");
            }
            if (multipleValues)
            {
                fieldLabel.Text = fieldLabel.Text + "<br />" + "<strong>" +
                     this.GetLocalResourceObject("SR_MultipleValues").ToString()
                    + "</strong>";
            }
        }

        #endregion

        #region LOOKUPS

        /// <summary>
        /// Runs the key-field and external lookups for the selected doc type. Collected field
        /// values are optionally overlaid from a packet's primary document, then lookup results are
        /// merged in and written to the matching visible controls.
        /// </summary>
        protected void lbKeyFieldLookup_Click(object sender, EventArgs e)
        {
            // Get all editable fields
            Guid docTypeId = new Guid(("" + this.listDocType.SelectedValue));
            Dictionary<Guid, string> fieldValues;

            List<Guid> errors = new List<Guid>();
            // Only fieldValues is used from this call. Its return value and the errors list are
            // not consulted, so lookups proceed with whatever values were collected.
            IsAllFieldsValid(out fieldValues, docTypeId, true, false, out errors);

            // Only when a packet template was loaded: the field of this doc type mapped to the
            // template's key global field provides the key value used to find the packet.
            if ((this._packetTemplateForLookup != null) && this._packetTemplateForLookup.es.HasData)
            {
                DocTypeField dtf = new DocTypeField();
                if (dtf.LoadByGlobalField(docTypeId, (Guid)_packetTemplateForLookup.KeyDocTypeFieldId))
                {
                    Document doc = new Document();
                    if (fieldValues.ContainsKey((Guid)dtf.Id) && !string.IsNullOrEmpty(fieldValues[(Guid)dtf.Id]))
                    {
                        // The packet is identified by the template id and the key value, and its
                        // primary document supplies values for the other fields.
                        if (doc.LoadPrimaryByPacket(new Packet((Guid)_packetTemplateForLookup.Id, fieldValues[(Guid)dtf.Id])))
                        {
                            // Loop thru all the not line item fields
                            foreach (KeyValuePair<string, string> keyValue in doc.GetFieldNamesAndValues(
                                DocTypeFieldLineItemType.Both, null))
                            {
                                // Empty values from the found document never replace what the user
                                // entered.
                                if (!string.IsNullOrEmpty(keyValue.Value))
                                {
                                    // Do not override key value
                                    DocTypeField tmpDtf = new DocTypeField();
                                    // The key field is resolved in the found document's own doc
                                    // type, because its name there is what appears in
                                    // keyValue.Key.
                                    if (tmpDtf.LoadByGlobalField((Guid)doc.DocTypeId, (Guid)_packetTemplateForLookup.KeyDocTypeFieldId))
                                    {
                                        if (keyValue.Key != tmpDtf.Name)
                                        {
                                            dtf = new DocTypeField();
                                            if (dtf.LoadByDocTypeAndName(docTypeId, keyValue.Key))
                                            {
                                                // Values are matched to this doc type's fields by
                                                // name, and only fields already in fieldValues are
                                                // overwritten. No new keys are added here.
                                                if (fieldValues.ContainsKey((Guid)dtf.Id))
                                                {
                                                    fieldValues[(Guid)dtf.Id] = keyValue.Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            DocTypeFieldExternalLookupCollection lookups = new DocTypeFieldExternalLookupCollection();
            lookups.LoadNonWorkflowByDocTypeId(docTypeId, true);
            // Each dictionary in results is one candidate result set keyed by field id. At least
            // one is expected, since the else branch reads results[0].
            Dictionary<Guid, string>[] results = lookups.PerformLookupsNoLineItems(fieldValues, true, true, false);

            Dictionary<Guid, Guid> lineItemDocuments = new Dictionary<Guid, Guid>();
            // Several result sets mean the user must choose one, so nothing is written to the
            // controls in this request.
            if (results.Count() > 1)
            {
                ShowMultipleOdbcResultsWindow(lookups, results, false, lineItemDocuments);
            }
            else
            {
                #region Save Lookups to the Doc Object

                // Unlike the packet merge above, lookup results can add field ids that were not
                // collected before.
                foreach (KeyValuePair<Guid, string> kvPair in results[0])
                {
                    if (fieldValues.ContainsKey(kvPair.Key))
                    {
                        fieldValues[kvPair.Key] = kvPair.Value;
                    }
                    else
                    {
                        fieldValues.Add(kvPair.Key, kvPair.Value);
                    }
                }

                #endregion
                #region Populate controls with the result(s)

                // Walks every cell of tblFields. Each child of a cell must be a WebControl, or the
                // foreach cast throws.
                foreach (var tableRow in tblFields.Rows)
                {
                    foreach (TableCell tableCell in ((TableRow)tableRow).Cells)
                    {
                        foreach (WebControl control in ((TableCell)tableCell).Controls)
                        {
                            if (control.Attributes[_loaCustomAttributeDocType] != null)
                            {
                                string exCurDocTypeId = Server.HtmlDecode(control.Attributes[_loaCustomAttributeDocType]);
                                // Only controls tagged with the selected doc type (in "N" format)
                                // are filled, and only in visible rows.
                                if (exCurDocTypeId == docTypeId.ToString("N"))
                                {
                                    Guid editFieldId = new Guid(Server.HtmlDecode(control.Attributes[_loaCustomAttributeField]));
                                    DocTypeField editField = new DocTypeField();
                                    // The field is reloaded and its WebControl wrapper is bound to
                                    // the existing control, so assigning Text writes into the
                                    // rendered editor.
                                    editField.LoadByPrimaryKey(editFieldId);
                                    editField.WebControl.ControlUsage = this._igControlUsage;
                                    editField.WebControl.SetControl(control);

                                    if (fieldValues.ContainsKey(editFieldId) && ((TableRow)tableRow).Visible)
                                    {
                                        if (control.GetType() == typeof(WebMaskEditor))
                                        {
                                            // 12052 - editing masks were not populating correctly if they had a default value of "-",
                                            // because the masked editor text includes the editing character
                                            WebMaskEditor maskEditor = ((WebMaskEditor)(object)control);
                                            MaskDataMode origMaskOption = maskEditor.DataMode;
                                            // The value is set as raw text with mask separators
                                            // removed, then the original DataMode is restored. For
                                            // example, with mask "##-##" a lookup value "12-34" is
                                            // stored as raw "1234".
                                            maskEditor.DataMode = MaskDataMode.RawText;
                                            maskEditor.RawText = RemoveEditing(fieldValues[editFieldId], maskEditor.InputMask);
                                            maskEditor.DataMode = origMaskOption;
                                        }
                                        else if (control.GetType() == typeof(WebDateTimeEditor))
                                        {
                                            // 12052 - silently catch odbc field entry issue here or the operator won't know where the issue is
                                            string dateFormat = ((WebDateTimeEditor)(object)control).EditModeFormat;
                                            // A value that doesn't parse with the editor's edit
                                            // format clears the date and is logged, so the
                                            // remaining fields are still filled.
                                            try
                                            {
                                                ((WebDateTimeEditor)(object)control).Date = DateHelper.ParseAsDate(fieldValues[editFieldId], dateFormat);
                                            }
                                            catch (Exception ex)
                                            {
                                                ((WebDateTimeEditor)(object)control).Text = "";
                                                LogHelper.Log(ex);
                                            }
                                        }
                                        else
                                        {
                                            // 8727, 8666, 10048 - handle empty values in odbc lookups if docprop settings permit
                                            bool continueExecution = false;
                                            // An empty lookup value clears the field only when
                                            // both the lookup and document-property settings allow
                                            // empty values. Otherwise the control keeps its
                                            // content.
                                            if (string.IsNullOrEmpty(fieldValues[editFieldId]))
                                            {
                                                if (FieldLookupSettings.AllowEmptyValues && DocPropSettings.AllowEmptyValues)
                                                {
                                                    this.ClearField(control.ClientID, this.FieldLookupSettings.AllowValueUpdateAfterCleared);
                                                    continueExecution = true;
                                                }
                                            }
                                            else
                                            {
                                                editField.WebControl.Text = fieldValues[editFieldId];
                                                continueExecution = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

        }

        /// <summary>
        /// Removes from value every character of a fixed separator set that also occurs in mask.
        /// For example, mask "(###) ###-####" yields '(', ')', '-' and ' ', so "(555) 123-4567"
        /// becomes "5551234567". A separator that is absent from the mask stays: "12/34" with mask
        /// "##-##" is returned unchanged.
        /// </summary>
        private string RemoveEditing(string value, string mask)
        {
            char[] maskedChars = { '-', '/', '\\', '(', ')', ':', '[', ']', '{', '}', '_', ',', ' ' };
            StringBuilder maskCharList = new StringBuilder();
            foreach (char curChar in maskedChars)
            {
                if (mask.IndexOf(curChar) != -1)
                {
                    maskCharList.Append(curChar);
                }
            }
            // A mask with none of the separators leaves the value exactly as given.
            if (maskCharList.Length == 0)
            {
                return value;
            }

            // Splitting on the separators with RemoveEmptyEntries and rejoining drops every
            // occurrence, including consecutive or leading ones.
            string[] tmpVal = value.Split(maskCharList.ToString().ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            StringBuilder retVal = new StringBuilder();

            foreach (string tv in tmpVal)
            {
                retVal.Append(tv);
            }
            return retVal.ToString();
        }

        #endregion
    }
}
