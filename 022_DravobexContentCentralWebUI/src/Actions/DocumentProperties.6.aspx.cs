#region APPLICATION, THIRD PARTY AND SYSTEM USINGS
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
#endregion

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        #region General variable definitions & value initializations...

        private readonly string sessionPreviousPageLoadWasInitialPageLoad = "sessionPreviousPageLoadWasInitialPageLoad";

        private System.Collections.Generic.Dictionary<System.Guid, string> previousFieldValues = new System.Collections.Generic.Dictionary<System.Guid, string>();
        private System.Collections.Generic.Dictionary<System.Guid, string> originalFieldValues = new System.Collections.Generic.Dictionary<System.Guid, string>();
        private System.Collections.Generic.Dictionary<System.Guid, long> autoIncrementFieldValues = new System.Collections.Generic.Dictionary<System.Guid, long>();
        private System.Collections.Generic.Dictionary<System.Guid, long> autoIncrementOverrideFieldValues = new System.Collections.Generic.Dictionary<System.Guid, long>();

        private System.Collections.Generic.Dictionary<System.Guid, string> _multipleOdbcSelection = new System.Collections.Generic.Dictionary<System.Guid, string>();

        private System.Collections.Generic.Dictionary<string, string> readOnlyAutoCaptureDateFieldValuesByName = new System.Collections.Generic.Dictionary<string, string>();
        private readonly string sessionReadOnlyAutoCaptureDateFieldsValuesByName = "sessionReadOnlyAutoCaptureDateFieldsValuesByName";

        private IGControlUsage _igControlUsage = IGControlUsage.EditEntry;

        private List<EditFieldItem> _editFields = new List<EditFieldItem>();
        private class EditFieldItem
        {
            public DocTypeField DocTypeField;
            /// <summary>
            /// This holds the matching field from the original doc type when the selected doc type
            /// differs but has a field with the same name and type.
            /// </summary>
            public DocTypeField OriginalDocTypeFieldIfSelectedDocTypeIsDifferentButFieldIsSameNameAndType;
            public bool ShowField;
            public string WebControlId = "";
            public string labelSmall = "";
            public string ErrorLabelId = "";
            public bool Enabled = true;
        }
        private List<APGroupItem> _editAPGroups = new List<APGroupItem>();
        private class APGroupItem
        {
            public APGroupItem(ApprovalProcessGroup approvalProcessGroup)
            {
                APGroup = approvalProcessGroup;
            }

            public ApprovalProcessGroup APGroup;
            public string ControlId = "";
            public string ErrorControlId = "";
            public bool Enabled = true;
            public System.Web.UI.WebControls.DropDownList UIList;
            public class GroupMember
            {
                public GroupMember(ApprovalProcessGroupMember member)
                {
                    Member = member;
                }
                public ApprovalProcessGroupMember Member;
                public string ControlId = "";
                public string ErrorControlId = "";
                public System.Web.UI.WebControls.DropDownList UIList;
            }
            public List<GroupMember> Members = new List<GroupMember>();
            /// <summary>
            /// Matches a member by its Id value. A member whose Id is null throws when .Value is
            /// read.
            /// </summary>
            public static Predicate<GroupMember> FindMemberByIdPredicate(Guid id)
            {
                return delegate(GroupMember groupMember)
                {
                    return groupMember.Member.Id.Value == id;
                };
            }
        }
        private readonly string _loaCustomAttributeDocType = "loaAttDT";
        private readonly string _loaCustomAttributeField = "loaAttFld";
        private readonly string _loaCustomAttributeAPGroup = "loaAttApg";
        private readonly string _loaCustomAttributeAPGroupMember = "loaAttApgMember";
        private readonly string _loaCustomAttributeIsClearedViaOdbc = "loaCustomAttributeIsClearedViaOdbc";
        private readonly string _loaFldControlPrefix = "loaFld_";
        private readonly string _loaReadOnlyFldControlPrefix = "loaReadOnlyFld_";
        private readonly string _loaApgControlPrefix = "loaApg_";
        private readonly string _loaApgMemberControlPrefix = "loaApgMember_";
        private readonly string _loaFldErrorLabelPrefix = "loaErr_";
        private readonly string _loaAgpMemberErrorLabelPrefix = "loaAgpMemberErr_";
        private readonly string _loaPreviousFieldValuePrefix = "loaPreviousFieldValue_";
        private readonly string _loaFldClearedPrefix = "loaFldCleared_";
        private readonly string _loaFldClearedViaODBCPrefix = "loaFldClearedViaODBC_";
        private readonly string _loaApgClearedPrefix = "loaApgCleared_";

        private readonly string _clearButtonSuffix = "_clearButton";

        private BusinessObjects.XmlKeyedSection.DocPropsSettings DocPropSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();
        private BusinessObjects.XmlKeyedSection.FieldLookupSettings FieldLookupSettings = new BusinessObjects.XmlKeyedSection.FieldLookupSettings();

        private Dictionary<string, string> LastCommitValuesByFieldName = new Dictionary<string, string>();

        /// <summary>
        /// Walks the field table and validates each control belonging to the given doc type,
        /// showing any error beside its field. Fields that pass the checks are collected into
        /// dFieldsAndValues, keyed by field id. The method returns false if any field fails, and
        /// fieldsToBeCleared returns the ids marked as cleared by ODBC.
        /// </summary>
        private bool IsAllFieldsValid(out Dictionary<Guid, string> dFieldsAndValues, Guid docTypeId, bool outputInvalidFieldsAndValues, bool validateForSubmit, out List<Guid> fieldsToBeCleared)
        {
            bool result = true;
            dFieldsAndValues = new Dictionary<Guid, string>();
            DocTypeFieldCollection collDocTypeField = new DocTypeFieldCollection();
            List<DocTypeField> docTypeFields = new List<DocTypeField>();
            List<Label> errorList = new List<Label>();
            Dictionary<Guid, string> dependentFieldValues = new Dictionary<Guid, string>();
            fieldsToBeCleared = new List<Guid>();

            // Create the fields and values
            foreach (TableRow row in tblFields.Rows)
            {
                foreach (TableCell cell in row.Cells)
                {
                    foreach (WebControl control in cell.Controls)
                    {
                        // Only controls carrying the doc-type attribute are fields. The doc type
                        // is compared in "N" format, 32 hex digits with no dashes.
                        if (control.Attributes[_loaCustomAttributeDocType] != null)
                        {
                            string docType = Server.HtmlDecode(control.Attributes[_loaCustomAttributeDocType]);
                            if (docType == docTypeId.ToString("N"))
                            {
                                Guid fieldId = new Guid(Server.HtmlDecode(control.Attributes[_loaCustomAttributeField]));

                                DocTypeField docTypeField = new DocTypeField();
                                docTypeField.LoadByPrimaryKey(fieldId);

                                // The control usage must be set before SetControl so that the
                                // control hook-ups apply to this page.
                                docTypeField.WebControl.ControlUsage = _igControlUsage; // Called here to account for controls involved in server-side javascript hook-ups
                                docTypeField.WebControl.SetControl(control);
                                string fieldErrorMsg = "";

                                // Clear out prior error for this field
                                string fieldErrorControlId = _loaFldErrorLabelPrefix + docTypeField.Id.Value.ToString("N");
                                Label errorLabel = tblFields.FindControl(fieldErrorControlId) as Label;
                                if (errorLabel != null)
                                {
                                    errorLabel.Visible = false;
                                }

                                // We should only use "Text" if the control is a textbox or if the field does NOT use the entrylist...
                                // (we don't use "Text" as a default for a drop-down because there are times that we need things like
                                // less-than, grater-than, and other functional symbols that we don't want removed).
                                if (docTypeField.DataTypeEnum != DocTypeFieldDataType.Text ||
                                    !docTypeField.UseEntryList == true || (docTypeField.UseEntryList == true && docTypeField.AllowMultiSelect == true))
                                {
                                    docTypeField.WebControl.Text = docTypeField.WebControl.Text.Trim();
                                }

                                // field value for filing rules
                                string fieldValue = docTypeField.WebControl.Text;
                                // This condition must match the one above so that the filing value
                                // and the control text are trimmed under the same rule.
                                if (docTypeField.DataTypeEnum != DocTypeFieldDataType.Text ||
                                    !docTypeField.UseEntryList == true || (docTypeField.UseEntryList == true && docTypeField.AllowMultiSelect == true))
                                {
                                    fieldValue = docTypeField.WebControl.Text.Trim();
                                }

                                // use last auto-increment number if control is blank
                                if (docTypeField.DataTypeEnum == DocTypeFieldDataType.Numeric &&
                                    docTypeField.AutoIncrement.Value &&
                                    !docTypeField.AllowIncrementOverride.Value &&
                                    string.IsNullOrEmpty(fieldValue))
                                {
                                    var globalDocTypeFieldId = docTypeField.GlobalDocTypeFieldId ?? docTypeField.Id.Value;
                                    // Check for the value
                                    if (autoIncrementFieldValues.ContainsKey(globalDocTypeFieldId))
                                    {
                                        long value = autoIncrementFieldValues[globalDocTypeFieldId];
                                        fieldValue = value.ToString();
                                    }
                                }

                                // use the format's date separator if the field is a date formatted with forward slashes
                                if (docTypeField.DataTypeEnum == DocTypeFieldDataType.Date &&
                                    docTypeField.Format.Contains("/") &&
                                    fieldValue.Contains("-"))
                                {
                                    fieldValue = fieldValue.Replace("-", "/");
                                }

                                // dependentFieldValues, docTypeFields and errorList are filled in
                                // step, so index i in the second pass refers to the same field in
                                // all three. A second control for the same field id would make Add
                                // throw on the duplicate key.
                                dependentFieldValues.Add(fieldId, fieldValue);
                                docTypeFields.Add(docTypeField);
                                errorList.Add(errorLabel);

                                // Overcome issue where field with ODBC calls that will change its value are falsely triggering duplicates checks immediately upon a previous field's OnTextChanged event...
                                bool skipDupeCheck = false;
                                if (!_isMulti)
                                {
                                    if (docTypeField.UseEntryList == true && docTypeField.AllowMultiSelect == true) // We only want to do this here and now for a multi select field (this caused other issues with odbc fields that had odbc calls that did not get the value returned from its dependent field correctly)
                                    {
                                        // A multi-select field whose value still matches the
                                        // stored document value for the same doc type skips the
                                        // entry-list and duplicate checks. This keeps an unchanged
                                        // value from being flagged as its own duplicate.
                                        if ((_isPostScan && _editPostScanDoc != null && _editPostScanDoc.DocTypeId == docTypeId && (_editPostScanDoc.GetFieldData(fieldId) == fieldValue)) ||
                                            (!_isPostScan && _editDoc != null && _editDoc.DocTypeId == docTypeId && _editDoc.GetFieldData(fieldId) == fieldValue))
                                        {
                                            skipDupeCheck = true;
                                        }
                                    }
                                }

                                // Field is required for saving
                                bool? fieldRequiredForSaving = null;
                                // This applies only to multi-document editing with an empty
                                // required value. If any document in the list already lacks this
                                // field, the requirement is relaxed to false, because each
                                // document is later saved separately. If every document has a
                                // value, the requirement stays true.
                                if (docTypeField.RequiredEntry.Value && _isMulti && string.IsNullOrEmpty(fieldValue))
                                {
                                    fieldRequiredForSaving = true;

                                    // For multi doc editing, check all the documents to see if this missing field is the only value missing for each document.
                                    // If this control's value is the only one missing out of all the documents, we will now take note of this
                                    // so we know NOT to require a value when we do the validation and save
                                    // (Because at that point in time we are only saving one document at a time).
                                    if (_isPostScan)
                                    {
                                        foreach (PostScanDocument doc in _editPostScanDocList)
                                        {
                                            if (String.IsNullOrEmpty(doc.GetFieldData(docTypeField.Id.Value)))
                                            {
                                                fieldRequiredForSaving = false;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        foreach (Document doc in _editDocList)
                                        {
                                            if (String.IsNullOrEmpty(doc.GetFieldData(docTypeField.Id.Value)))
                                            {
                                                fieldRequiredForSaving = false;
                                                break;
                                            }
                                        }
                                    }
                                }

                                bool validateField = true;

                                // Field is valid ***IF***
                                // field validation is requested
                                if (validateField && validateForSubmit && !outputInvalidFieldsAndValues &&
                                    !docTypeField.WebControl.IsInputValid(ref fieldErrorMsg, fieldRequiredForSaving))
                                {
                            result = false;
                                    errorLabel.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + fieldErrorMsg + "</span>";
                                    errorLabel.Visible = true;
                                }
                                else
                                {
                                    // Reject values that are not among the field's allowed entries
                                    if (!skipDupeCheck &&
                                        ((docTypeField.DataTypeEnum == DocTypeFieldDataType.Text &&
                                          docTypeField.UseEntryList == true &&
                                          docTypeField.AllowNewEntry == false) &&
                                         // the field value is not in the list of allowed entries
                                         (!docTypeField.GetFieldChoicesAsList(docTypeField.LocalOrSharedFieldChoices).Contains(fieldValue) && fieldValue != "")))
                                    {
                                        result = false;
                                        string errorMsg = GetLocalResourceObject("SR_IncorrectValue").ToString();
                                        errorLabel.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + errorMsg.ToString() + "</span>";
                                        errorLabel.Visible = true;
                                        // continue skips the duplicate check and leaves a rejected
                                        // value out of dFieldsAndValues and out of the choice-list
                                        // update.
                                        continue;
                                    }

                                    // Keep track of the fields that are getting set to "" so that we can tell the user what fields are getting set to ""
                                    if (control.Attributes[_loaCustomAttributeIsClearedViaOdbc] != null)
                                    {
                                        fieldsToBeCleared.Add(fieldId);
                                    }

                                    if (!skipDupeCheck && docTypeField.CheckForDuplicateValue.Value)
                                    {
                                        string depValue = null;
                                        // When the duplicate check depends on another field, that
                                        // field's current text is taken from _editFields. If no
                                        // matching edit item is found, depValue stays null and the
                                        // check uses the field value alone.
                                        if (docTypeField.DuplicateValueDependsOnDocTypeFieldId.HasValue)
                                        {
                                            DocTypeField depField = GetDependentFieldForDupeCheck(docTypeField);
                                            WebControl depWebControl = tblFields.FindControl(_loaFldControlPrefix + depField.Id.Value.ToString("N")) as WebControl;
                                            if (depWebControl != null && depWebControl.Attributes[_loaCustomAttributeField] != null)
                                            {
                                                foreach (EditFieldItem editField in _editFields)
                                                {
                                                    if (editField.DocTypeField.Id.Value == depField.Id.Value)
                                                    {
                                                        depValue = editField.DocTypeField.WebControl.Text;
                                                        break;
                                                    }
                                                }
                                            }
                                        }

                                        Guid fieldIdToCheck = docTypeField.Id.Value;
                                        bool fieldIsUnique = false;
                                        long intVal = 0;

                                        // if the field has 'Append incremental number to duplicate' check marked
                                        // Check for its autoincrement value
                                        if (docTypeField.AutoIncrement.Value)
                                        {
                                            // Attempt to convert the field controls value into the type cast of the control
                                            if (long.TryParse(docTypeField.WebControl.Text, out intVal))
                                            {
                                                if (docTypeField.FromGlobalField)
                                                {
                                                    fieldIdToCheck = docTypeField.GlobalDocTypeFieldId.Value;
                                                }

                                                // if the value is found in the spent values - Well.... Indicate that the duplicate check failed
                                                if (DocTypeFieldSpentNumericValue.ValueExistsForDocTypeField(fieldIdToCheck, intVal, true))
                                                {
                                                    fieldIsUnique = true;
                                                }

                                                // if the field is marked as unique - Check if its previous value has changed
                                                string previousFieldValue = "";
                                                if (!_isMulti && _editDoc != null)
                                                {
                                                    previousFieldValue = _editDoc.GetFieldData(docTypeField.Id.Value);
                                                }

                                                // Forget the recorded previous value when the stored value differs from it
                                                if (docTypeField.RequireUniqueValue.Value)
                                                {
                                                    if (previousFieldValues.ContainsKey(docTypeField.Id.Value))
                                                    {
                                                        if (previousFieldValues[docTypeField.Id.Value] != previousFieldValue)
                                                        {
                                                            previousFieldValues.Remove(docTypeField.Id.Value);
                                                        }
                                                    }
                                                }

                                            }
                                        }
                                        else
                                        {
                                            List<Guid> documentIdList = new List<Guid>();

                                            // Since we may have selected multiple records
                                            // we want to pass along all the record ids
                                            // that will allow bypassing the duplicate check
                                            if (!_isPostScan)
                                            {
                                                if (_isMulti)
                                                {
                                                    foreach (Document doc in _editDocList)
                                                    {
                                                        documentIdList.Add(doc.Id.Value);
                                                    }
                                                }
                                                else
                                                {
                                                    documentIdList.Add(_editDoc.Id.Value);
                                                }
                                            }

                                            // This kind of check does not compare against the spent values like the autoinrement check above
                                            if (DocumentFieldCollection.GetExistingValueCount(docTypeField, docTypeField.WebControl.Text, depValue, documentIdList) > 0)
                                            {
                                                // The value already exists on another document
                                                fieldIsUnique = true;
                                            }
                                        }

                                        if (fieldIsUnique)
                                        {
                                            // We need to record the originally captured values on the backend
                                            // so that on the following POST
                                            // we can carry forward the original value for comparison later
                                            CreatePreviousValueHiddenInput(docTypeField, depValue);

                                            // The dependent field's value is appended with no
                                            // separator. For example, "100" with dependent value
                                            // "A" becomes "100A", and that string is what gets
                                            // compared with previousFieldValues.
                                            string fullValue = docTypeField.WebControl.Text;
                                            if (!string.IsNullOrEmpty(depValue))
                                            {
                                                fullValue += depValue;
                                            }

                                            // This condition prevents dupe check errors from being thrown on a subsequent POST.
                                            // Importantly, this is not so we can save the record a 2nd time,
                                            // but rather to avoid showing an unnecessary error to the user.
                                            if ((!_isPostScan && previousFieldValues.ContainsKey(docTypeField.Id.Value) && previousFieldValues[docTypeField.Id.Value] == fullValue) ||
                                                (_isPostScan && PreviousPageLoadWasInitialPageLoad) ||
                                                PreviousPageLoadWasInitialPageLoad == false
                                                && previousFieldValues.ContainsKey(docTypeField.Id.Value)
                                                && previousFieldValues[docTypeField.Id.Value] == fullValue
                                                )
                                            {
                                                // the value was already accepted on a previous load, so no error is shown
                                            }
                                            else
                                            {
                                                result = false;
                                                errorLabel.Text = "<span class=\"labelError\" style=\"margin-bottom:10px\">" + GetLocalResourceObject("SR_DuplicateValue").ToString();
                                                errorLabel.Visible = true;

                                                // Offer a link to use the next auto-increment value
                                                if (_isPostScan && docTypeField.AutoIncrement.Value)
                                                {
                                                    errorLabel.Text = errorLabel.Text + "&nbsp;&nbsp;<a href=\"#\" class=\"linkButton\" style=\"font-size:11px\" onclick=\"javascript:setWDIValue('" +
                                                       control.ID + "', '" + autoIncrementFieldValues[fieldIdToCheck] + "');this.style.display='none';\">" +
                                                       GetLocalResourceObject("SR_UseAutoIncrementValue").ToString() + "</a>";
                                                    // Save the entered value so it is carried forward during postbacks
                                                    if (autoIncrementOverrideFieldValues.ContainsKey(fieldIdToCheck))
                                                    {
                                                        autoIncrementOverrideFieldValues[fieldIdToCheck] = intVal;
                                                    }
                                                    else
                                                    {
                                                        autoIncrementOverrideFieldValues.Add(fieldIdToCheck, intVal);
                                                    }
                                                    Session.Add("parmCapture_AutoIncrementOverrideValues_dict", autoIncrementOverrideFieldValues);
                                                }
                                                // The span is closed after the optional link so that
                                                // the link stays inside the error styling.
                                                errorLabel.Text += "</span>";
                                            }

                                        }
                                    }

                                    // Add the field to the collection to be validated and saved
                                    if (validateField)
                                    {
                                        // Security - Cross site scripting checks on field values
                                        if (!BusinessObjects.Security.StringIsXssSafe(fieldValue))
                                        {
                                            throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_PotentiallyUnsafeFieldValues);
                                        }
                                        dFieldsAndValues.Add(fieldId, fieldValue);
                                    }
                                    // Every field that reaches this point is attached, including
                                    // ones with duplicate errors. UpdateFieldChoices at the end
                                    // runs only when the overall result is valid.
                                    collDocTypeField.AttachEntity(docTypeField);
                                }
                            }
                        }
                    } // close foreach (WebControl control in cell.Controls)
                } // close foreach (TableCell cell in row.Cells)
            } // close foreach (TableRow row in tblFields.Rows)

            if (validateForSubmit)
            {
                // Validate "Does not require entry unless another field has a value" fields
                for (int i = 0; i < docTypeFields.Count; i++)
                {
                    DocTypeField docTypeField = docTypeFields[i];

                    // The second pass handles fields required only when another field has a value.
                    // It runs after all values are collected, because the dependent field may
                    // appear later in the table.
                    if (docTypeField.RequiredEntryDependsOnDocTypeFieldId.HasValue)
                    {
                        string dependentFieldValue;
                        // TryGetValue leaves the value null when the dependent field is not on
                        // this doc type, and a null dependent value never makes the field
                        // required.
                        dependentFieldValues.TryGetValue(docTypeField.RequiredEntryDependsOnDocTypeFieldId.Value, out dependentFieldValue);
                        string fieldValue;
                        dependentFieldValues.TryGetValue(docTypeField.Id.Value, out fieldValue);

                        bool valueMissing = false;

                        if (string.IsNullOrEmpty(docTypeField.RequiredEntryDependsOnValue)) // if no required value of the dependednt field is indicated (i.e. empty string) then all values on the dependent field are acceptable
                        {
                            if (!string.IsNullOrEmpty(dependentFieldValue) && string.IsNullOrEmpty(fieldValue))
                            {
                                valueMissing = true;
                            }
                        }
                        else // a required value of the dependent field is indicated, so only that value (case-insensitive) is acceptable
                        {
                            // When a specific trigger value is set, it is matched without regard
                            // to case. For example, a trigger of "yes" fires on "YES" but not on
                            // "y".
                            if (String.Compare(docTypeField.RequiredEntryDependsOnValue, dependentFieldValue, StringComparison.InvariantCultureIgnoreCase) == 0 &&
                                string.IsNullOrEmpty(fieldValue))
                            {
                                valueMissing = true;
                            }
                        }

                        if (valueMissing)
                        {
                            result = false;
                            errorList[i].Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + GetLocalResourceObject("SR_RequiredEntry").ToString() + "</span>";
                            errorList[i].Visible = true;
                        }
                    }
                }
            }

            // Choices are added to the lists only after every check has passed, so a failed submit
            // never extends a field's entry list.
            if (validateForSubmit && result) // no point in executing this code if validation fails...
            {
                // Add to list of choices if needed
                collDocTypeField.UpdateFieldChoices();
            }

            return result;
        }

        /// <summary>
        /// Reads each approval group's posted selection. A group that requires assignment fails
        /// when nothing is posted or when an empty Guid is posted. Adding a second entry with the
        /// same group id to either dictionary throws.
        /// </summary>
        private bool AreAllAPGroupSelectionsValid(ref Dictionary<Guid, Guid> approvalProcesses, ref Dictionary<Guid, Guid> approvalProcessUsers, bool outputInvalidSelections)
        {
            bool result = true;
            foreach (APGroupItem group in _editAPGroups)
            {
                Guid? groupMemberIdSelected = null;

                if (Request.Form[group.ControlId] != null)
                {
                    // A posted value that is not a Guid throws here.
                    groupMemberIdSelected = new Guid(Request.Form[group.ControlId]);
                }

                // Required-assignment errors are raised only when invalid selections are not being
                // output.
                if (!outputInvalidSelections)
                {
                    if (group.APGroup.RequireAssignment.Value)
                    {
                        if ((groupMemberIdSelected.HasValue && groupMemberIdSelected.Value == Guid.Empty) || !groupMemberIdSelected.HasValue)
                        {
                            result = false;
                            Label errorLabel = tblAPGroups.FindControl(group.ErrorControlId) as Label;
                            if (errorLabel != null)
                            {
                                errorLabel.Text = "<span class=\"labelError\" style=\"margin-bottom: 10px\">" + GetLocalResourceObject("SR_RequiredEntry").ToString() + "</span>";
                                errorLabel.Visible = true;
                            }
                            // A group that fails is left out of both dictionaries.
                            continue;
                        }
                    }
                }

                if (groupMemberIdSelected.HasValue)
                {
                    // Group Member (i.e. user) selection
                    approvalProcesses.Add(group.APGroup.Id.Value, groupMemberIdSelected.Value);

                    // Group Member's UsersInGroup selection
                    APGroupItem.GroupMember member = group.Members.Find(APGroupItem.FindMemberByIdPredicate(groupMemberIdSelected.Value));
                    if (member != null)
                    {
                        if (member.UIList != null && Request.Form[member.ControlId] != null)
                        {
                            approvalProcessUsers.Add(group.APGroup.Id.Value, new Guid(Request.Form[member.ControlId]));
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Adds or updates one hidden input per field, named with the field id in "N" format, so
        /// that repeated calls in one request never add a second input with the same id.
        /// </summary>
        private void CreatePreviousValueHiddenInput(DocTypeField dtf, string dependentFieldValue)
        {
            HtmlInputHidden input = new HtmlInputHidden();
            input.ID = _loaPreviousFieldValuePrefix + dtf.Id.Value.ToString("N");
            input.Value = dtf.WebControl.Text;
            if (!string.IsNullOrEmpty(dependentFieldValue))
            {
                input.Value += dependentFieldValue;
            }

            HtmlInputHidden existingInput = form1.FindControl(input.ID) as HtmlInputHidden;
            if (existingInput == null)
            {
                form1.Controls.Add(input);
            } else
            {
                existingInput.Value = input.Value;
            }
        }
        #endregion
    }
}
