/*
 * Builds the server-side controls of the document properties page: read-only rows for system
 * fields, and, for each document field, either an input control with its label, optional
 * key-lookup and Clear buttons and an error label, or a read-only display.
 * CreateUpdateableDocFields decides per field whether editing is allowed from auto-capture date
 * settings, approval-process field limits, the current culture's date format and multi-edit
 * duplicate rules, then calls CreateUpdatableDocField or CreateReadOnlyDocField. Controls are
 * found again later by ID: labels end in "_label" and Clear buttons end in _clearButtonSuffix,
 * which Clear_Click strips to name the control that ClearField or Clear_APG_Click replaces. The
 * page state read here (_isPostScan, _isMulti, _docInfoList, _editFields, _editDoc) must already
 * be filled in before these builders run.
 */
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.NetExt;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        /// <summary>
        /// Adds two rows to tblSystemFields for one system field, a header row with the localized
        /// column name and a value row with a bordered label, and makes panelSystemFields visible
        /// once at least one field has been rendered.
        /// </summary>
        private void CreateReadOnlySystemField(Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo systemField, Document document)
        {
            // A field is skipped when users may not access it at all, or when it is admin-only,
            // the settings don't open admin-only fields to users, and the current user is not an
            // administrator.
            if (!systemField.AllowUserAccess || (!DocPropSettings.AllowAdminOnlySystemFieldsForUsers && systemField.IsAdminOnly && !_currentUser.IsAdministrator()))  // ticket 52823
                return;

            //72250 - duplicates
            string value = (string)systemField.GetValueByDocument(document, false, true, false, false, false);

            // Details are read before the empty check, but only matter when the value itself is
            // non-empty.
            string details = systemField.GetDetailsByDocument(document);

            // An empty value means no rows are added for this field, even if it has details.
            if (string.IsNullOrEmpty(value))
                return;

            TableRow tr = new TableRow();
            TableCell td = new TableCell();

            Label label = new Label();
            label.Text = Server.HtmlEncode(systemField.LocalizedHeader);
            label.CssClass = "labelSmall";

            td.Controls.Add(label);
            tr.Cells.Add(td);
            tblSystemFields.Rows.Add(tr);

            // The same variables are reused for the second row, which holds the value label.
            td = new TableCell();
            tr = new TableRow();

            label = new Label();
            label.CssClass = "labelSmall";
            label.Text = Server.HtmlEncode(value);

            // When details exist they replace the value as the label's text, broken into lines of
            // roughly lineLength characters with "<br />" between them.
            if (!string.IsNullOrEmpty(details))
            {
                var detailLength = details.Length;
                var lineLength = 25;
                var detailsText = "";

                // Details of 25 characters or fewer are shown on one line without any breaking.
                if (detailLength <= lineLength)
                    detailsText = Server.HtmlEncode(details);
                else
                {
                    // Each pass starts at i; the loop's own i += lineLength is added on top of any
                    // extra length taken to reach a space, so the next chunk begins at that space.
                    for (int i = 0; i < detailLength; i += lineLength)
                    {
                        if (detailLength >= i + lineLength)
                        {
                            // newLine is everything after the first lineLength characters of the
                            // current chunk, and is searched for the next space to end the line
                            // on.
                            var newLine = details.Substring(i + lineLength);

                            if (newLine.Contains(" "))  // word wrap at spaces is more aesthetically pleasing
                            {
                                // Example: 60 characters with the first space after position 25 at
                                // index 30 gives newLength 5, so characters 0 to 29 form the first
                                // line and the next pass starts at index 30.
                                var newLength = newLine.IndexOf(" ");
                                detailsText += Server.HtmlEncode(details.Substring(i, newLength + lineLength)) + "<br />";

                                i += newLength;
                            }
                            else
                            {
                                // With no space left in the rest of the text, the whole remainder
                                // is appended as the last line and the loop ends.
                                detailsText += Server.HtmlEncode(details.Substring(i));
                                break;
                            }
                        }
                        else 
                            detailsText += Server.HtmlEncode(details.Substring(i));
                    }
                }

                // Each piece is HTML-encoded on its own and the "<br />" separators are left raw,
                // so the label renders real line breaks.
                label.Text = detailsText;
            }

            label.Width = Unit.Percentage(100);
            td.Controls.Add(label);

            label.BorderWidth = System.Web.UI.WebControls.Unit.Pixel(1);
            label.BorderColor = System.Drawing.Color.Gray;
            label.Style.Add(System.Web.UI.HtmlTextWriterStyle.Padding, "1px");

            td.Style.Add(HtmlTextWriterStyle.PaddingBottom, "7px");
            // No wrapping in the cell keeps the manually broken lines from being wrapped again by
            // the browser.
            td.Wrap = false;

            tr.Cells.Add(td);
            tblSystemFields.Rows.Add(tr);

            panelSystemFields.Visible = true;
        }

        #region Document
        /// <summary>
        /// Creates the control rows for every entry in _editFields of the selected document type;
        /// clearedOdbcList holds WebControlIds of fields cleared by an external lookup, and those
        /// fields get an extra attribute so the client can tell.
        /// </summary>
        private void CreateUpdateableDocFields(List<string> clearedOdbcList = null)
        {
            // The selected document type value must parse as a Guid, or this throws.
            Guid documentTypeId = new Guid(listDocType.SelectedValue);

            DocTypeFieldExternalLookupCollection dtfexlc = new DocTypeFieldExternalLookupCollection();
            dtfexlc.LoadNonWorkflowByDocTypeId(documentTypeId, true);

            // Collects, without duplicates, the IDs of document type fields that feed an enabled
            // external lookup as input; CreateUpdatableDocField puts a key lookup button beside
            // these fields.
            List<Guid> odbcInputFields = new List<Guid>();
            foreach (DocTypeFieldExternalLookup dtfexl in dtfexlc)
            {
                if (dtfexl.Enabled.Value)
                {
                    foreach (DocTypeFieldExternalLookupItem dtfexli in dtfexl.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId)
                    {
                        // Only items of type Field are inputs from the form; other item types are
                        // skipped.
                        if (dtfexli.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
                        {
                            if (!odbcInputFields.Contains(dtfexli.DocTypeFieldId.Value))
                                odbcInputFields.Add(dtfexli.DocTypeFieldId.Value);
                        }
                    }
                }
            }

            //when multi-edit and not part of a packet, we need to identify the key field
            //for the packet association they are adding/switching into, to provide a lookup
            //option
            Guid? keyFieldIdForMulti = null;
            PacketTemplateCollection ptc = new PacketTemplateCollection();
            // Only packet templates the current user may use with the AllowDocMetaEdit permission
            // for this document type are considered.
            if (ptc.LoadEnabledByUserAndPermissionAndOptionalDocType(
                _currentUser.Id.Value, "AllowDocMetaEdit", documentTypeId))
            {
                //multi-edit, new doc type is not Key Document Type, but set to Attempt Lookup
                //on Key Field Values
                foreach (PacketTemplate pt in ptc)
                {
                    // Templates where this type is already the primary (key) document type are
                    // skipped; only secondary types can look up key field values.
                    if (documentTypeId != pt.PrimaryDocTypeId.Value)
                    {
                        PacketTemplateDocType ptdt = new PacketTemplateDocType();
                        if (ptdt.LoadByPacketTemplateAndDocType(pt.Id.Value, documentTypeId))
                        {
                            if (ptdt.LookupFieldValues.HasValue && ptdt.LookupFieldValues.Value)
                            {
                                DocTypeField dtfKeyDocTypeField = new DocTypeField();
                                // The template's key field is global, so it is mapped to this
                                // document type's own field; if that mapping fails,
                                // keyFieldIdForMulti stays null but the template is still recorded
                                // for lookup.
                                if (dtfKeyDocTypeField.LoadByGlobalField(
                                    documentTypeId, pt.KeyDocTypeFieldId.Value))
                                {
                                    keyFieldIdForMulti = dtfKeyDocTypeField.Id.Value;
                                }
                                //only one packet association (packet template) is needed
                                _packetTemplateForLookup = pt;
                                // Stopping at the first match means a single template decides the
                                // lookup even when several qualify.
                                break;
                            }
                        }
                    }
                }
            }

            ApprovalProcessSettings approvalSettings = new ApprovalProcessSettings();

            // These flags are worked out once for all documents and then applied to each field in
            // the loop below.
            bool fullyRestrictiveApprovalProcessExists = false;
            bool userFieldEditingLimitationMisconfiguration = false;
            int apiCountForUtilizedApprovalProcesses = 0;

            // Approval-based limits apply only to documents already stored (not post-scan) and
            // only when the field edit limiter is switched on.
            if (!_isPostScan && approvalSettings.AllowFieldEditLimiter)
            {
                foreach (DocIdDocInfo docInfo in _docInfoList)
                {
                    // Summed over every document being edited; a total of zero skips all approval
                    // checks below.
                    apiCountForUtilizedApprovalProcesses += ApprovalProcessStepCollection.GetCountByDocument(docInfo.DocId);
                }
                if (apiCountForUtilizedApprovalProcesses > 0)
                {
                    foreach (DocIdDocInfo docInfo in _docInfoList)
                    {
                        ApprovalProcessCollection approvalProcessCollection = new ApprovalProcessCollection();
                        // Loads the approval processes on this document that restrict editing of
                        // all fields.
                        if (approvalProcessCollection.LoadByDocumentIdAndFullFieldEditingRestriction(docInfo.DocId))
                        {
                            int cnt = 0;
                            foreach (ApprovalProcess apTemp in approvalProcessCollection)
                            {
                                // Counts the restrictive processes the user has no association
                                // with.
                                if (!ApprovalProcessCollection.UserHasAssociationWithFullyRestrictiveFieldLimitingApprovalProcessByActiveDocument
                                (_currentUser.Id.Value, docInfo.DocId, apTemp.Id.Value))
                                {
                                    cnt++;
                                }
                            }
                            // If the user is associated with none of the fully restrictive
                            // processes on any one document, every field becomes read-only for the
                            // whole edit.
                            if (approvalProcessCollection.Count == cnt)
                            {
                                fullyRestrictiveApprovalProcessExists = true;
                                break;
                            }
                        }
                    }
                    // Only when no fully restrictive process blocks editing is the
                    // misconfiguration case checked: the user is tied to a field-limiting process
                    // on a document but is not a current member.
                    if (!fullyRestrictiveApprovalProcessExists)
                    {
                        foreach (DocIdDocInfo docInfo in _docInfoList)
                        {
                            if (ApprovalProcessCollection.UserHasAssociationWithFieldLimitingApprovalProcessByActiveDocumentButIsNotCurrentMember
                                (_currentUser.Id.Value, docInfo.DocId))
                            {
                                userFieldEditingLimitationMisconfiguration = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Each field starts editable and can be made read-only by any of the checks below; the
            // last one skips the field entirely.
            foreach (EditFieldItem itemField in _editFields)
            {
                bool allowDocFieldUpdate = true;

                // Auto-capture and approval-process limits are not applied to post-scan documents.
                if (!_isPostScan)
                {
                    // ticket 68485
                    // hide auto-capture date field based on perm 
                    if (itemField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                    {
                        if (itemField.DocTypeField.AutoCaptureDate.HasValue)
                        {
                            // An auto-capture date field is read-only unless the settings allow
                            // editing such dates.
                            if (itemField.DocTypeField.AutoCaptureDate.Value && !DocPropSettings.AllowAutoCaptureDateEdit)
                            {
                                allowDocFieldUpdate = false;
                            }
                        }
                    }
                    // ticket 68480
                    // no doc fields should be editable...
                    if (allowDocFieldUpdate && approvalSettings.AllowFieldEditLimiter)
                    {
                        // For each field, documents are checked in turn and the first document
                        // that blocks editing ends the check.
                        if (apiCountForUtilizedApprovalProcesses > 0)
                        {
                            foreach (DocIdDocInfo docInfo in _docInfoList)
                            {
                                if (fullyRestrictiveApprovalProcessExists)
                                {
                                    allowDocFieldUpdate = false;
                                    break;
                                }

                                // Blocks editing when this specific field on this document sits in
                                // the queue of a user with a field-edit limitation.
                                if (ApprovalProcessMemberFieldPermissionCollection.DocTypeFieldOnDocumentIsInQueueOfUserWithFieldEditLimitation(
                                    itemField.DocTypeField.Id.Value, docInfo.DocId, _currentUser.Id.Value))
                                {
                                    allowDocFieldUpdate = false;
                                    break;
                                }

                                if (userFieldEditingLimitationMisconfiguration)
                                {
                                    allowDocFieldUpdate = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Compares culture names, so only an exact en-US current culture matches; other
                // English cultures are not affected.
                if (System.Threading.Thread.CurrentThread.CurrentCulture.Name == CultureInfo.CreateSpecificCulture(Language.EN_US.ToCultureString()).Name &&
                    itemField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                {
                    //Deactivated this for US - The system automatically check the entry and are able to update the date automatically.
                    if (itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.ddMMyyyy_dash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.MMddyyyy_dash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.ddMMyyyy_slash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.MMddyyyy_slash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.dMyyyy_slash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.Mdyyyy_slash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.dMyyyy_dash) ||
                        itemField.DocTypeField.Format == DocTypeField.DateEnum2Format(CatalogDateFieldFormat.Mdyyyy_dash))
                    {
                        // The eight dash or slash day/month formats listed make the field
                        // read-only under en-US.
                        allowDocFieldUpdate = false;
                    }
                }

                // ticket 71135
                // for Multi-Edit if Field Value is unique, field is not editable and the value from the first document is used to be re-saved to the rest of the docs.
                if (_isMulti)
                {
                    if (itemField.DocTypeField.CheckForDuplicateValue.HasValue)
                    {
                        if (itemField.DocTypeField.CheckForDuplicateValue.Value)
                        {
                            if (itemField.DocTypeField.DuplicateValueDependsOnDocTypeFieldId.HasValue)
                            {
                                allowDocFieldUpdate = false;
                                // continue skips this field completely in this method: neither an
                                // editable nor a read-only control is created for it here.
                                continue;
                            }
                        }
                    }
                }

                if (allowDocFieldUpdate)
                {
                    // A field is flagged as cleared via external lookup only when the caller
                    // passed a list that contains its WebControlId.
                    CreateUpdatableDocField(itemField, odbcInputFields, keyFieldIdForMulti, clearedOdbcList != null && clearedOdbcList.Contains(itemField.WebControlId));
                }
                else
                {
                    string value = "";
                    bool multiFieldHasMultipleValues = false;

                    if (_isMulti)
                    {
                        decimal totalValue;
                        // For multi-edit the shared value across documents is fetched; the total
                        // is not used here, and the flag marks fields whose values differ between
                        // documents.
                        GetMultiDocFieldValue(itemField.DocTypeField, out value, out totalValue, out multiFieldHasMultipleValues);
                    }
                    else
                    {
                        // Single edit reads the value straight from the document being edited.
                        value = _editDoc.GetFieldData(itemField.DocTypeField.Id.Value);
                    }

                    CreateReadOnlyDocField(itemField.DocTypeField, value, multiFieldHasMultipleValues);

                    // ticket 68485
                    // hide auto-capture date field based on perm 
                    if (itemField.DocTypeField.DataTypeEnum == DocTypeFieldDataType.Date)
                    {
                        if (itemField.DocTypeField.AutoCaptureDate.HasValue)
                        {
                            // Non-empty read-only auto-capture dates are recorded by field name,
                            // keeping the first value when a name repeats, for users not allowed
                            // to edit them.
                            if (itemField.DocTypeField.AutoCaptureDate.Value && !DocPropSettings.AllowAutoCaptureDateEdit && // ticket 68480, don't show at all to users who shouldn't see it
                                !String.IsNullOrEmpty(value) && !readOnlyAutoCaptureDateFieldValuesByName.ContainsKey(itemField.DocTypeField.Name))
                                readOnlyAutoCaptureDateFieldValuesByName.Add(itemField.DocTypeField.Name, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds three rows to tblFields for one editable field: a label row (with optional key
        /// lookup and Clear buttons), a control row spanning two columns, and a hidden error label
        /// row; the IDs used here are what ClearField and Clear_Click later search for.
        /// </summary>
        private void CreateUpdatableDocField(EditFieldItem editField, List<Guid> odbcInputFields, Guid? packetTemplateKeyFieldId, bool isClearedViaOdbc)
        {
            // Build controls

            TableRow tableRow = new TableRow();
            TableCell tableCell = new TableCell();

            // Accumulates across all fields, so it is true if any created field is shown.
            _hasVisibleFields |= editField.ShowField;

            //build key image button if field is as key for lookup
            if (odbcInputFields.Contains(editField.DocTypeField.Id.Value) ||
                (packetTemplateKeyFieldId.HasValue && packetTemplateKeyFieldId.Value == editField.DocTypeField.Id.Value))
            {
                // The button copies its border, image and tooltip from the keyImage control on the
                // page.
                ImageButton ibKeyFieldLookup = new ImageButton();
                ibKeyFieldLookup.BorderWidth = keyImage.BorderWidth;
                ibKeyFieldLookup.ID = editField.WebControlId + "_keyimage";
                ibKeyFieldLookup.ImageUrl = keyImage.ImageUrl;
                ibKeyFieldLookup.Style["margin-bottom"] = "1px";
                ibKeyFieldLookup.Style["margin-right"] = "2px";
                ibKeyFieldLookup.Style["vertical-align"] = "middle";
                ibKeyFieldLookup.ToolTip = keyImage.ToolTip;
                ibKeyFieldLookup.Click += new ImageClickEventHandler(lbKeyFieldLookup_Click);
                // Besides the server Click handler, the client script posts back under the name
                // lbKeyFieldLookup.
                ibKeyFieldLookup.OnClientClick = "javascript:__doPostBack('lbKeyFieldLookup','')";

                // Only a visible key field sets the flag; hidden key fields still get the button.
                if (editField.ShowField)
                    _keyFieldShowing = true;

                tableCell.Controls.Add(ibKeyFieldLookup);
            }

            //label
            Label lbl = new Label();
            lbl.Text = Server.HtmlEncode(editField.labelSmall);
            lbl.CssClass = "labelSmall";
            // The "_label" suffix is what ClearField and Clear_APG_Click rebuild from the control
            // ID to find this label.
            lbl.ID = editField.WebControlId + "_label";

            tableCell.Controls.Add(lbl);
            tableRow.Cells.Add(tableCell);

            //conditionally build Clear button, this also is conditionally available for non-updateable fields,
            //e.g. if an associated PacketTemplate includes the doctype and it's lookedup
            if (ShouldClearButtonBeDisplayed(DocPropSettings, editField.DocTypeField))
            {
                tableCell = new TableCell();
                tableCell.HorizontalAlign = HorizontalAlign.Right;
                tableCell.VerticalAlign = VerticalAlign.Bottom;

                LinkButton btnClear = new LinkButton();
                btnClear.Text = GetLocalResourceObject("ux_ClearLinkButtonResource.Text").ToString();
                btnClear.ToolTip = GetLocalResourceObject("ux_ClearLinkButtonResource.ToolTip").ToString();
                // Clear_Click cuts _clearButtonSuffix off this ID to get back the WebControlId of
                // the field to clear.
                btnClear.ID = editField.WebControlId + _clearButtonSuffix;
                btnClear.CssClass = "actionButton";       // ticket 68360
                btnClear.Click += new EventHandler(Clear_Click);

                tableCell.Controls.Add(btnClear);
                tableRow.Cells.Add(tableCell);
            }

            // The label row, control row and error row all follow ShowField, so hidden fields
            // still exist on the page but are not rendered.
            tableRow.Visible = editField.ShowField;
            tblFields.Rows.Add(tableRow);

            //control
            tableRow = new TableRow();
            tblFields.Rows.Add(tableRow);

            tableCell = new TableCell();
            tableCell.ColumnSpan = 2;
            tableRow.Cells.Add(tableCell);

            // A disabled field shows a read-only "cleared" text box in place of an input; its ID
            // is the WebControlId with _loaFldClearedPrefix in front.
            if (!editField.Enabled)
            {
                TextBox txtClearedControl = new TextBox();
                txtClearedControl.ID = this._loaFldClearedPrefix + editField.WebControlId;
                txtClearedControl.Text = GetLocalResourceObject("SR_Cleared").ToString();
                txtClearedControl.Width = Unit.Percentage(100);
                txtClearedControl.ReadOnly = true;
                txtClearedControl.Visible = true;
                txtClearedControl.CssClass = "textBox";

                tableCell.Controls.Add(txtClearedControl);
            }
            else
            {
                // The DocTypeField's web control wrapper builds the actual input inside tableCell
                // using the field's WebControlId.
                WebControl wc = editField.DocTypeField.WebControl.CreateControl(
                    this.Page,
                    tableCell,
                    editField.WebControlId, false);

                //custom attributes
                wc.Attributes.Add(_loaCustomAttributeDocType, Server.HtmlEncode(editField.DocTypeField.DocTypeId.Value.ToString("N")));
                // IDs are written in "N" form (32 hex digits without hyphens); ClearField reads
                // the field attribute back and parses it into a Guid.
                wc.Attributes.Add(_loaCustomAttributeField, Server.HtmlEncode(editField.DocTypeField.Id.Value.ToString("N")));

                wc.Width = Unit.Percentage(100);
                // Only multi-line text fields get the textBox CSS class here.
                if (editField.DocTypeField.MultiLineText.Value)
                    wc.CssClass = "textBox";

                tableRow.Visible = editField.ShowField;

                //Get document's field value
                SetUpdateableFieldValue(editField, lbl);

                //Bug #7441
                if (String.IsNullOrEmpty(editField.DocTypeField.WebControl.Text))
                {
                    if (this.DocPropSettings.HoldCommittedValuesInCodingQueue && this._isPostScan)  // if this needs to go anywhere else, we'll have to move it...
                    {
                        // Auto-increment fields never reuse a committed value.
                        if (!editField.DocTypeField.AutoIncrement.Value && LastCommitValuesByFieldName.Count > 0)
                        {
                            // Field names are matched ignoring case; when nothing matches,
                            // FirstOrDefault returns a default pair whose Key is null, which the
                            // next check catches.
                            var kvp = this.LastCommitValuesByFieldName.Where(
                                fv => fv.Key.ToLower() == editField.DocTypeField.Name.ToLower()).FirstOrDefault();
                            if (kvp.Key != null)
                            {
                                editField.DocTypeField.WebControl.Text = kvp.Value;
                            }
                        }
                    }
                }

                //odbc-specific indicator
                if (isClearedViaOdbc)
                {
                    wc.Attributes.Add(_loaCustomAttributeIsClearedViaOdbc, bool.TrueString);
                }

                //extra cache
                if (editField.DocTypeField.CheckForDuplicateValue.Value)
                {
                    string previousValue = null;
                    // With a dependent field, the previous value is that field's stored value,
                    // read only for single edit; in multi-edit, or without a dependency, null is
                    // passed.
                    if (editField.DocTypeField.DuplicateValueDependsOnDocTypeFieldId.HasValue)
                    {
                        DocTypeField dependentFieldForDupeCheck = GetDependentFieldForDupeCheck(editField.DocTypeField);
                        if (this._isPostScan)
                        {
                            if (!this._isMulti)
                            {
                                previousValue = this._editPostScanDoc.GetFieldData(dependentFieldForDupeCheck.Id.Value);
                            }
                        }
                        else
                        {
                            if (!this._isMulti)
                            {
                                previousValue = this._editDoc.GetFieldData(dependentFieldForDupeCheck.Id.Value);
                            }
                        }
                    }

                    CreatePreviousValueHiddenInput(editField.DocTypeField, previousValue);
                }
            }



            //error message indicator
            tableCell = new TableCell();
            // The error row spans both columns so messages line up under the control.
            tableCell.ColumnSpan = 2;

            tableRow = new TableRow();
            Label lblError = new Label();
            // The error label uses the field's ErrorLabelId and starts hidden until validation
            // shows it.
            lblError.ID = editField.ErrorLabelId;
            lblError.CssClass = "labelError";
            lblError.Visible = false;

            tableCell.Controls.Add(lblError);

            tableRow.Cells.Add(tableCell);
            tableRow.Visible = editField.ShowField;

            tblFields.Rows.Add(tableRow);
        }

        /// <summary>
        /// Returns true only when empty values are allowed and the field is not required for the
        /// documents being edited; this runs once per editable field and reloads every document
        /// each time.
        /// </summary>
        bool ShouldClearButtonBeDisplayed(DocPropsSettings docPropSettings, DocTypeField dtf)
        {
            if (docPropSettings.AllowEmptyValues)
            {
                Dictionary<Guid, string> fieldsAndValues = new Dictionary<Guid, string>();
                if (_isPostScan)
                {
                    List<PostScanDocument> psdList = new List<PostScanDocument>();
                    // In post-scan mode the entries of _docInfoList are PostScanDocInfo; documents
                    // that fail to load are left out.
                    foreach (PostScanDocInfo pInfo in _docInfoList)
                    {
                        PostScanDocument psdoc = new PostScanDocument();
                        if (psdoc.LoadByPrimaryKey(pInfo.PostScanId))
                        {
                            psdList.Add(psdoc);
                        }
                    }
                    fieldsAndValues = DocumentPropertiesHelper.GetAllFieldsAndValuesFromItems<PostScanDocument>(
                        _isMulti, psdList);
                }
                else
                {
                    List<Document> docList = new List<Document>();
                    // Otherwise the entries are DocIdDocInfo and regular documents are loaded;
                    // ones that fail to load are left out.
                    foreach (DocIdDocInfo dInfo in _docInfoList)
                    {
                        Document doc = new Document();
                        if (doc.LoadByPrimaryKey(dInfo.DocId))
                        {
                            docList.Add(doc);
                        }
                    }
                    fieldsAndValues = DocumentPropertiesHelper.GetAllFieldsAndValuesFromItems<Document>(
                        _isMulti, docList);
                }

                // The field's required state is judged against the field values gathered from all
                // loaded items.
                return !DocumentPropertiesHelper.GetFieldIsRequired(dtf, fieldsAndValues);
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Handles a field's Clear button; the button's ID is the target control ID followed by
        /// _clearButtonSuffix.
        /// </summary>
        protected void Clear_Click(object sender, EventArgs e)
        {
            LinkButton btnClear = (LinkButton)sender;

            // Example: if the suffix has length n, the last n characters of the button ID are
            // removed, leaving the field's WebControlId.
            string idOfControlToBeCleared = btnClear.ID.Substring(0, btnClear.ID.Length - _clearButtonSuffix.Length);

            ClearField(idOfControlToBeCleared);
        }

        /// <summary>
        /// Finds a field's label and control in tblFields by ID; by default the control is replaced
        /// with a green read-only "cleared" text box, or, when allowFieldUpdateAfterCleared is
        /// true, the control stays and only its value is emptied.
        /// </summary>
        protected void ClearField(string targetControlId, bool allowFieldUpdateAfterCleared = false)
        {
            string targetLabelId = targetControlId + "_label";

            bool foundCorrectControl = false;
            bool foundCorrectLabel = false;

            foreach (TableRow row in tblFields.Rows)
            {
                foreach (TableCell tableCell in row.Cells)
                {
                    foreach (System.Web.UI.Control c in tableCell.Controls)
                    {
                        if (c.ID.Equals(targetLabelId))
                        {
                            //append clear message to controls' labels to provide an extra level of feedback
                            Label lbl = (Label)c;
                            // Everything from the first "<br" on is removed from the label text,
                            // leaving the label's first line.
                            int idx = lbl.Text.IndexOf("<br");
                            if (idx > -1)
                                lbl.Text = lbl.Text.Substring(0, idx);

                            foundCorrectLabel = true;
                        }

                        if (c.ID.Equals(targetControlId))
                        {
                            foundCorrectControl = true;

                            if (!allowFieldUpdateAfterCleared)
                            {
                                // Removing the input means no value for this field is posted back;
                                // the cleared box carries the _loaFldClearedPrefix ID instead.
                                tableCell.Controls.Remove(c);

                                TextBox txtClearedControl = new TextBox();
                                txtClearedControl.ID = this._loaFldClearedPrefix + targetControlId;
                                txtClearedControl.Text = GetLocalResourceObject("SR_Cleared").ToString();
                                txtClearedControl.Width = Unit.Percentage(100);
                                txtClearedControl.ReadOnly = true;
                                txtClearedControl.Visible = true;
                                txtClearedControl.CssClass = "textBoxCleared";
                                //replicated from class (fails for some reason?), 
                                txtClearedControl.Style.Add("color", "#00A000");
                                tableCell.Controls.Add(txtClearedControl);
                            }
                            else
                            {
                                try
                                {
                                    // Recovers the field ID from the custom attribute written by
                                    // CreateUpdatableDocField, undoing the HTML encoding before
                                    // parsing it.
                                    Guid docTypeFieldId = new Guid(
                                        Server.HtmlDecode((c as WebControl).Attributes[_loaCustomAttributeField]));

                                    DocTypeField dtf = new DocTypeField();
                                    dtf.LoadByPrimaryKey(docTypeFieldId);
                                    dtf.WebControl.ControlUsage = this._igControlUsage;
                                    // The existing control is attached to the field's web control
                                    // wrapper so that setting Text empties the control already on
                                    // the page.
                                    dtf.WebControl.SetControl(c as WebControl);

                                    dtf.WebControl.Text = String.Empty;

                                    //this little bit of html allows us to fetch the list of cleared fields across asynchronous
                                    //postbacks, where changes via js may not be persistent on the form itself
                                    this.form1.Controls.Add(new HtmlInputHidden()
                                    {
                                        ID = _loaFldClearedViaODBCPrefix + targetControlId
                                    });
                                }
                                catch { }
                            }
                        }

                        //breakout once both conditions are met to save cycles
                        if (foundCorrectLabel && foundCorrectControl)
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Does the same label trimming and control replacement as ClearField, but in tblAPGroups;
        /// the control is always replaced, using _loaApgClearedPrefix for the new text box ID and
        /// the plain textBox class.
        /// </summary>
        protected void Clear_APG_Click(object sender, EventArgs e)
        {
            LinkButton btnClear = (LinkButton)sender;

            // The ID comes from cutting _clearButtonSuffix off the button ID, the same as in
            // Clear_Click.
            string idOfControlToBeCleared = btnClear.ID.Substring(0, btnClear.ID.Length - _clearButtonSuffix.Length);

            string targetLabelId = idOfControlToBeCleared + "_label";

            bool foundCorrectControl = false;
            bool foundCorrectLabel = false;

            foreach (TableRow row in tblAPGroups.Rows)
            {
                foreach (TableCell tableCell in row.Cells)
                {
                    foreach (System.Web.UI.Control c in tableCell.Controls)
                    {
                        if (c.ID.Equals(targetLabelId))
                        {
                            //append clear message to controls' labels to provide an extra level of feedback
                            Label lbl = (Label)c;
                            int idx = lbl.Text.IndexOf("<br");
                            if (idx > -1)
                                lbl.Text = lbl.Text.Substring(0, idx);

                            foundCorrectLabel = true;
                        }

                        if (c.ID.Equals(idOfControlToBeCleared))
                        {
                            tableCell.Controls.Remove(c);

                            TextBox txtClearedControl = new TextBox();
                            txtClearedControl.ID = this._loaApgClearedPrefix + idOfControlToBeCleared;
                            txtClearedControl.Text = GetLocalResourceObject("SR_Cleared").ToString();
                            txtClearedControl.Width = Unit.Percentage(100);
                            txtClearedControl.ReadOnly = true;
                            txtClearedControl.Visible = true;
                            txtClearedControl.CssClass = "textBox";

                            tableCell.Controls.Add(txtClearedControl);

                            foundCorrectControl = true;
                        }

                        //breakout once both conditions are met to save cycles
                        if (foundCorrectLabel && foundCorrectControl)
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the field that duplicate checking depends on; if it has no document type it is a
        /// global field and is mapped to the current field's document type.
        /// </summary>
        DocTypeField GetDependentFieldForDupeCheck(DocTypeField currentField)  // only doc. field can be set as a dependency for others, so always intended to return a doc. field
        {
            DocTypeField dtfProvisionalDependency = new DocTypeField();
            // If the dependency cannot be loaded, the empty, unloaded object is returned as it is.
            if (dtfProvisionalDependency.LoadByPrimaryKey(currentField.DuplicateValueDependsOnDocTypeFieldId.Value))
            {
                if (!dtfProvisionalDependency.DocTypeId.HasValue)
                {
                    Guid docTypeFieldId = dtfProvisionalDependency.Id.Value;
                    dtfProvisionalDependency = new DocTypeField();
                    // The lookup uses the current field's DocTypeId and the global field's ID.
                    dtfProvisionalDependency.LoadByGlobalField(currentField.DocTypeId.Value, docTypeFieldId);
                }
            }
            return dtfProvisionalDependency;
        }
    }
}
