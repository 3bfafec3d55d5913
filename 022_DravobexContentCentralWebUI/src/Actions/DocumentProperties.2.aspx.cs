/*
 * Builds the field and approval-routing part of the document properties page for the doc type
 * picked in listDocType. CreateDocFields loads that type's non-line-item fields and wraps each in
 * an EditFieldItem in _editFields. It then loads the documents being edited into
 * _editDoc/_editDocList or _editPostScanDoc/_editPostScanDocList, depending on _isPostScan and
 * _isMulti, and renders either editable or read-only rows, plus system fields. CreateAPGroupFields
 * reads those loaded documents, so it depends on CreateDocFields having run first. The
 * auto-increment helpers walk _editFields and keep their counters in dictionaries that are also
 * written to Session.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EntitySpaces.Interfaces;

using EntitySpaces.Core;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.SQLHelper;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public partial class DocumentProperties : SecurityBasePage
    {
        #region Page event handlers
        // this creates the document field controls on the page for the specified document type
        private void CreateDocFields(List<string> clearedList, List<string> clearedOdbcList)
        {
            // grab all the doc type fields so we can display them
            DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
            // The selected value must parse as a Guid. The constructor throws otherwise, and this
            // call sits outside the try block below.
            Guid docTypeId = new Guid(this.listDocType.SelectedValue);
            // Only non-line-item fields are loaded, across every field type.
            dtfc.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);
            // The Filename field is filtered out of the view. The column name is escaped so it is
            // valid inside a DataView filter expression.
            dtfc.Filter = string.Format("{0} <> 'Filename'", SQLHelper.DataViewExpression.EscapeColumnName("Name"));
            // Template fields come first, because TemplateField DESC puts true before false. They
            // are ordered by TemplateFieldOrder, and the rest follow by name. For example,
            // template fields with order 1 and 2 show first, then "Amount" before "Vendor".
            dtfc.Sort = string.Format("{0} DESC, {1} ASC, {2} ASC", SQLHelper.DataViewExpression.EscapeColumnName("TemplateField"),
                SQLHelper.DataViewExpression.EscapeColumnName("TemplateFieldOrder"), SQLHelper.DataViewExpression.EscapeColumnName("Name"));
            foreach (DocTypeField field in dtfc)
            {
                // Control and error-label IDs share the field Id in "N" format (32 hex digits, no
                // hyphens). The same field therefore gets the same IDs on every request, and each
                // control pairs with its error label.
                EditFieldItem efi = new EditFieldItem();
                efi.DocTypeField = field;
                efi.DocTypeField.WebControl.ControlUsage = _igControlUsage;
                efi.WebControlId = _loaFldControlPrefix + field.Id.Value.ToString("N");
                efi.labelSmall = field.DisplayName;
                efi.ErrorLabelId = _loaFldErrorLabelPrefix + field.Id.Value.ToString("N");
                // ShowField is set true only for template fields. In post-scan mode, template
                // fields that auto-capture a date are not set to shown here.
                if (field.TemplateField.Value)
                {
                    if (!this._isPostScan || !field.AutoCaptureDate.Value)
                    {
                        efi.ShowField = true;
                    }
                }

                // Every item starts enabled. It is disabled when its control ID is in clearedList.
                efi.Enabled = true;
                if (field.Id.HasValue)
                {
                    // This string is the same value as efi.WebControlId built above. That is why
                    // it can be matched against the cleared list.
                    string tempString = _loaFldControlPrefix + field.Id.Value.ToString("N");
                    if (clearedList.Contains(tempString))
                    {
                        efi.Enabled = false;
                    }
                }

                // copy constraints / data from another doc type based on global field mapping
                if (!this._isPostScan && docTypeId != _docInfoList[0].DocTypeId)
                {
                    // When the user switched away from the first document's doc type, the matching
                    // field on the old type is recorded. The match is made through the shared
                    // global field if there is one, otherwise by equal name and equal data type. A
                    // same-named field with a different data type is not linked. _docInfoList must
                    // hold at least one entry here.
                    if (field.GlobalDocTypeFieldId.HasValue)
                    {
                        DocTypeField dtf = new DocTypeField();
                        if (dtf.LoadByGlobalField(this._docInfoList[0].DocTypeId, field.GlobalDocTypeFieldId.Value))
                        {
                            efi.OriginalDocTypeFieldIfSelectedDocTypeIsDifferentButFieldIsSameNameAndType = dtf;
                        }
                    }
                    else
                    {
                        DocTypeField dtf = new DocTypeField();
                        if (dtf.LoadByDocTypeAndName(this._docInfoList[0].DocTypeId, field.Name) && dtf.DataTypeEnum == field.DataTypeEnum)
                        {
                            efi.OriginalDocTypeFieldIfSelectedDocTypeIsDifferentButFieldIsSameNameAndType = dtf;
                        }
                    }
                }

                // The item is added before the duplicate-value check. The check only reads posted
                // form data and does not depend on the item.
                _editFields.Add(efi);
                DoDuplicateValueCheck(field);
            }

            // Any exception while loading documents or building rows is caught and discarded. The
            // page keeps whatever controls were already added.
            try
            {
                // load the documents
                if (this._isPostScan)
                {
                    if (this._isMulti)
                    {
                        _editPostScanDocList = new List<PostScanDocument>();
                        foreach (DocInfo item in _docInfoList)
                        {
                            PostScanDocument psd = new PostScanDocument();
                            // In post-scan mode each DocInfo is expected to be a PostScanDocInfo
                            // carrying the PostScanId used as primary key.
                            psd.LoadByPrimaryKey((item as PostScanDocInfo).PostScanId);
                            this._editPostScanDocList.Add(psd);
                        }
                    }
                    else
                    {
                        this._editPostScanDoc = new PostScanDocument();
                        this._editPostScanDoc.LoadByPrimaryKey((this._docInfo as PostScanDocInfo).PostScanId);
                    }
                }
                else
                {
                    if (this._isMulti)
                    {
                        _editDocList = new List<Document>();
                        foreach (DocInfo item in _docInfoList)
                        {
                            Document psd = new Document();
                            // In document mode each DocInfo is cast to DocIdDocInfo for its DocId.
                            psd.LoadByPrimaryKey((item as DocIdDocInfo).DocId);
                            this._editDocList.Add(psd);
                        }
                    }
                    else
                    {
                        this._editDoc = new Document();
                        this._editDoc.LoadByPrimaryKey((this._docInfo as DocIdDocInfo).DocId);
                    }
                }
                // Only the editable path uses clearedOdbcList. The read-only path builds its rows
                // from the loaded documents alone.
                if (_canUpdate)
                {
                    CreateUpdateableDocFields(clearedOdbcList);
                }
                else
                {
                    CreateReadOnlyDocFields();
                }

                // System fields come after the doc type fields. In multi mode the method returns
                // without adding anything.
                this.CreateReadOnlySystemFields();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Applies only to fields flagged CheckForDuplicateValue. When the form posted a value
        /// under the previous-value prefix plus the field Id, that value is stored in
        /// previousFieldValues keyed by the field Id.
        /// </summary>
        private void DoDuplicateValueCheck(DocTypeField dtf)
        {
            if (dtf.CheckForDuplicateValue.Value)
            {
                if (Request.Form[_loaPreviousFieldValuePrefix + dtf.Id.Value.ToString("N")] != null)
                {
                    this.previousFieldValues.Add(dtf.Id.Value, Request.Form[_loaPreviousFieldValuePrefix + dtf.Id.Value.ToString("N")]);
                }
            }
        }

        /// <summary>
        /// Fills empty auto-increment controls. The counter key is the global field Id when the
        /// field comes from a global field, so fields sharing a global field share one counter. An
        /// override value wins first, then a cached value, and only then a fresh increment.
        /// </summary>
        private void GetAutoIncrementFieldValues()
        {
            foreach (EditFieldItem efi in this._editFields)
            {
                // Fields whose control already has text are left alone. This keeps a posted or
                // previously filled value from being replaced.
                if (efi.DocTypeField.AutoIncrement.Value && efi.WebControlId != null && string.IsNullOrEmpty(efi.DocTypeField.WebControl.Text))
                {
                    Guid _tmpId = efi.DocTypeField.Id.Value;
                    if (efi.DocTypeField.FromGlobalField)
                    {
                        _tmpId = efi.DocTypeField.GlobalDocTypeFieldId.Value;
                    }
                    if (this.autoIncrementOverrideFieldValues.ContainsKey(_tmpId))
                    {
                        efi.DocTypeField.WebControl.Text = this.autoIncrementOverrideFieldValues[_tmpId].ToString();
                    }
                    else if (autoIncrementFieldValues.ContainsKey(_tmpId))
                    {
                        // A cached value below the field's CurrentValue is behind the stored
                        // counter, so a new value is taken. For example, cached 5 with
                        // CurrentValue 7 increments; cached 8 with CurrentValue 7 shows 8.
                        if (this.autoIncrementFieldValues[_tmpId] < efi.DocTypeField.CurrentValue)
                        {
                            IncrementAutoIncrementField(efi);
                        }
                        else
                        {
                            efi.DocTypeField.WebControl.Text = this.autoIncrementFieldValues[_tmpId].ToString();
                        }
                    }
                    else
                    {
                        IncrementAutoIncrementField(efi);
                    }
                }
            }


        }

        /// <summary>
        /// Takes IncrementedValue from the field for the same key used by
        /// GetAutoIncrementFieldValues. It writes the value into the control and the cache.
        /// </summary>
        private void IncrementAutoIncrementField(EditFieldItem efi)
        {
            Guid _tmpId = efi.DocTypeField.Id.Value;
            if (efi.DocTypeField.FromGlobalField)
            {
                _tmpId = efi.DocTypeField.GlobalDocTypeFieldId.Value;
            }
            // Taking a new value drops any override for this key. The reduced override dictionary
            // is stored back to Session. Session.Add replaces an existing entry with the same
            // name.
            if (this.autoIncrementOverrideFieldValues.ContainsKey(_tmpId))
            {
                this.autoIncrementOverrideFieldValues.Remove(_tmpId);
                Session.Add("parmCapture_AutoIncrementOverrideValues_dict", this.autoIncrementOverrideFieldValues);
            }
            if (!this.autoIncrementFieldValues.ContainsKey(_tmpId))
            {
                // A new key is added and an existing one is overwritten, so the dictionary holds
                // one value per counter key.
                this.autoIncrementFieldValues.Add(_tmpId, efi.DocTypeField.IncrementedValue);
            }
            else
            {
                this.autoIncrementFieldValues[_tmpId] = efi.DocTypeField.IncrementedValue;
            }
            efi.DocTypeField.WebControl.Text = this.autoIncrementFieldValues[_tmpId].ToString();
            // The cache is saved in Session under a fixed name so later requests can read it back.
            Session.Add("parmCapture_AutoIncrementValues_dict", this.autoIncrementFieldValues);
        }

        /// <summary>
        /// Unlike GetAutoIncrementFieldValues, this increments every auto-increment field, whether
        /// its control already has text or not.
        /// </summary>
        private void IncrementAutoIncrementFields()
        {
            foreach (EditFieldItem efi in this._editFields) 
            {
                if (efi.DocTypeField.AutoIncrement.Value)
                {
                    IncrementAutoIncrementField(efi);
                }
            }

        }

        /// <summary>
        /// Builds one block per approval process group assignable to the selected doc type. Each
        /// block has a label row, an optional Clear link, and a drop-down of the group's approval
        /// processes. In document mode it reads _editDoc or _editDocList, which CreateDocFields
        /// loads.
        /// </summary>
        private void CreateAPGroupFields(List<string> clearedList)
        {
            Guid docTypeId = new Guid(this.listDocType.SelectedValue);
            ApprovalProcessGroupCollection apgc = new ApprovalProcessGroupCollection();
            ApprovalProcessStepHistoryCollection apshc = new ApprovalProcessStepHistoryCollection();
            apgc.LoadForAssignmentByDocType(docTypeId);
            TableRow tblRow;
            TableCell tblCell;
            foreach (ApprovalProcessGroup apg in apgc)
            {

                if (!_isPostScan)
                {
                    // Step-history counts are summed over all edited documents in multi mode. For
                    // example, counts 0, 2 and 0 give 2, so the group is treated as already
                    // assigned.
                    int apshCount = 0;
                    if (!this._isMulti)
                    {
                        apshCount = ApprovalProcessStepHistoryCollection.GetCountByProcessGroupandDocument(apg.Id.Value,
                            this._editDoc.Id.Value);
                    }
                    else
                    {
                        foreach (Document item in this._editDocList)
                        {
                            apshCount = apshCount + ApprovalProcessStepHistoryCollection.GetCountByProcessGroupandDocument(apg.Id.Value,
                                item.Id.Value);
                        }
                    }
                    // A null HideAfterRelatedAssignment counts as false. Post-scan documents never
                    // skip a group here.
                    if (apg.HideAfterRelatedAssignment.GetValueOrDefault() && apshCount > 0)
                    {
                        continue;
                    }
                }



                APGroupItem item2 = new APGroupItem(apg);
                this._editAPGroups.Add(item2);

                tblRow = new TableRow();
                tblCell = new TableCell();

                item2.ControlId = _loaApgControlPrefix + apg.Id.Value.ToString("N");
                item2.ErrorControlId = _loaFldErrorLabelPrefix + apg.Id.Value.ToString("N");
                item2.Enabled = true;
                // A group whose control ID was posted as cleared gets a read-only placeholder
                // instead of a drop-down.
                if (apg.Id.HasValue && clearedList.Contains(item2.ControlId))
                {
                    item2.Enabled = false;
                }

                Label agpLabel = new Label();
                agpLabel.Text = Server.HtmlEncode(apg.Name);
                agpLabel.CssClass = "labelSmall";
                agpLabel.ID = item2.ControlId + "_label";
                tblCell = new TableCell();
                tblCell.Controls.Add(agpLabel);
                tblRow = new TableRow();
                tblRow.Cells.Add(tblCell);
                tblAPGroups.Rows.Add(tblRow);


                // Clear is offered only when settings allow empty values and the group does not
                // require assignment. The link's ID is the group control ID plus the clear suffix,
                // and its Click runs Clear_APG_Click. Dynamic controls need the same ID on each
                // request for that event to fire.
                if (this.DocPropSettings.AllowEmptyValues && !apg.RequireAssignment.Value)
                {
                    // clear
                    tblCell = new TableCell();
                    tblCell.HorizontalAlign = HorizontalAlign.Right;
                    tblCell.VerticalAlign = VerticalAlign.Bottom;
                    LinkButton clearLinkButton = new LinkButton();
                    clearLinkButton.Text = base.GetLocalResourceObject("ux_ClearLinkButtonResource.Text").ToString();
                    clearLinkButton.ToolTip = base.GetLocalResourceObject("ux_ClearLinkButtonResource.ToolTip").ToString();
                    clearLinkButton.ID = item2.ControlId + this._clearButtonSuffix;
                    clearLinkButton.CssClass = "actionButton";
                    clearLinkButton.Click += new EventHandler(Clear_APG_Click);
                    tblCell.Controls.Add(clearLinkButton);
                    tblRow.Cells.Add(tblCell);
                }

                tblCell = new TableCell();
                tblCell.ColumnSpan = 2;
                // The placeholder text box takes the cleared prefix plus the group control ID, and
                // shows the localized "SR_Cleared" text.
                if (!item2.Enabled)
                {
                    TextBox txtbox = new TextBox();
                    txtbox.ID = this._loaApgClearedPrefix + item2.ControlId;
                    txtbox.Text = GetLocalResourceObject("SR_Cleared").ToString();
                    txtbox.Width = Unit.Percentage((double)100);
                    txtbox.ReadOnly = true;
                    txtbox.Visible = true;
                    txtbox.CssClass = "textBox";
                    tblCell.Controls.Add(txtbox);
                }
                else
                {
                    item2.UIList = new DropDownList();
                    DropDownList list = item2.UIList;
                    list.ID = item2.ControlId;
                    list.CssClass = "dropDown";
                    list.Width = Unit.Percentage((double)100);
                    // AutoPostBack sends the selection back to the server as soon as it changes.
                    // The custom attributes carry the doc type and group Ids in "N" format.
                    list.AutoPostBack = true;
                    list.Attributes.Add(this._loaCustomAttributeDocType, Server.HtmlEncode(docTypeId.ToString("N")));
                    list.Attributes.Add(this._loaCustomAttributeAPGroup, Server.HtmlEncode(apg.Id.Value.ToString("N")));

                    // Grab the members of our approval process group
                    ApprovalProcessGroupMemberCollection apgmc = new ApprovalProcessGroupMemberCollection();
                    apgmc.LoadByApprovalProcessGroup(apg.Id.Value);

                    // The blank first entry lets the drop-down start with no approval process
                    // chosen.
                    list.Items.Add(new ListItem("", Guid.Empty.ToString("N")));
                    foreach (ApprovalProcessGroupMember apgm in apgmc)
                    {
                        APGroupItem.GroupMember gm = new APGroupItem.GroupMember(apgm);
                        item2.Members.Add(gm);

                        // Each entry shows the approval process name and uses the group member Id
                        // as its value. CreateAPGroupMemberUserField later uses that value to find
                        // the member.
                        list.Items.Add(new ListItem(apgm.UpToApprovalProcessByApprovalProcessId.Name, apgm.Id.Value.ToString("N")));
                        ApprovalProcessMember firstmember = new ApprovalProcessMember();
                        firstmember.LoadStartingMemberByApprovalProcess(apgm.ApprovalProcessId.Value);
                        // A nested user drop-down is built only when the process starts at a group
                        // member with Single routing. Its IDs combine the group Id and that
                        // starting member's Id.
                        if (firstmember.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                            firstmember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                        {
                            gm.ControlId = _loaApgMemberControlPrefix + apg.Id.Value.ToString("N") + firstmember.Id.Value.ToString("N");
                            gm.ErrorControlId = _loaAgpMemberErrorLabelPrefix + apg.Id.Value.ToString("N") + firstmember.Id.Value.ToString("N");

                            gm.UIList = new DropDownList();
                            DropDownList memberList = gm.UIList;
                            memberList.ID = gm.ControlId;
                            memberList.CssClass = "dropDown";
                            memberList.Width = Unit.Percentage((double)100);
                            memberList.Attributes.Add(this._loaCustomAttributeAPGroup, Server.HtmlEncode(item2.APGroup.Id.Value.ToString("N")));
                            memberList.Attributes.Add(this._loaCustomAttributeAPGroupMember, Server.HtmlEncode(firstmember.Id.Value.ToString("N")));

                            // load the group members
                            GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(firstmember.GroupId.Value);

                            foreach (GroupMembership item4 in gmc)
                            {
                                // Users are shown as "First Last". When both names are empty, the
                                // domain user name is used instead. A user with only "Ann" as
                                // first name shows as "Ann " with a trailing space.
                                string userFullName = (string.IsNullOrEmpty(item4.UpToUserByUserId.FirstName) &&
                                    string.IsNullOrEmpty(item4.UpToUserByUserId.LastName)) ? item4.UpToUserByUserId.DomainUserName :
                                    item4.UpToUserByUserId.FirstName + " " + item4.UpToUserByUserId.LastName;
                                gm.UIList.Items.Add(new ListItem(userFullName, item4.UserId.Value.ToString("N")));
                            }
                        }
                    }

                    tblCell.Controls.Add(list);
                    tblRow = new TableRow();
                    tblRow.Cells.Add(tblCell);
                    tblAPGroups.Rows.Add(tblRow);

                    // The group label is passed along with the item after the drop-down row is in
                    // the table.
                    this.SetAPGroupMember(item2, agpLabel);

                    tblCell = new TableCell();
                    tblCell.ColumnSpan = 2;
                    tblRow = new TableRow();
                    // Each drop-down is followed by an error label that starts hidden and is keyed
                    // by the group's ErrorControlId.
                    Label error1Label = new Label();
                    error1Label.ID = item2.ErrorControlId;
                    error1Label.Visible = false;
                    tblCell.Controls.Add(error1Label);
                    tblRow.Cells.Add(tblCell);
                    tblAPGroups.Rows.Add(tblRow);
                }
            }
            // Visibility follows the number of groups loaded, including any skipped above by the
            // hide-after-assignment rule.
            this.panelAPGroups.Visible = (apgc.Count > 0);
        }

        /// <summary>
        /// Adds the nested user drop-down for whichever approval process is selected in the group's
        /// list. The group must have a UIList whose selected value parses as a Guid. If no member
        /// matches, or the member has no nested list, nothing is added.
        /// </summary>
        private void CreateAPGroupMemberUserField(APGroupItem apGroupItem)
        {
            Guid apGroupMemberId = new Guid(apGroupItem.UIList.SelectedValue);
            APGroupItem.GroupMember groupMember = apGroupItem.Members.Find(APGroupItem.FindMemberByIdPredicate(apGroupMemberId));

            if (groupMember != null)
            {
                if (groupMember.UIList != null)
                {

                    TableCell tblCell = new TableCell();
                    tblCell.Controls.Add(groupMember.UIList);
                    TableRow tblRow = new TableRow();
                    tblRow.Cells.Add(tblCell);
                    tblAPGroups.Rows.Add(tblRow);

                    tblCell = new TableCell();
                    tblRow = new TableRow();
                    Label error1Label = new Label();
                    error1Label.ID = groupMember.ErrorControlId;
                    error1Label.Visible = false;
                    tblCell.Controls.Add(error1Label);
                    tblRow.Cells.Add(tblCell);
                    tblAPGroups.Rows.Add(tblRow);
                }
            }
        }

        /// <summary>
        /// Renders every field of _editDoc's doc type as a read-only label, using the same filter
        /// and sort as CreateDocFields. In multi mode, fields whose values differ across the
        /// documents show empty and are flagged as multiple values.
        /// </summary>
        private void CreateReadOnlyDocFields()
        {
            if (this._isMulti)
            {
                DocTypeFieldCollection dtfc = this._editDoc.UpToDocTypeByDocTypeId.DocTypeFieldCollectionByDocTypeId;
                dtfc.Filter = string.Format("{0} <> 'Filename'", SQLHelper.DataViewExpression.EscapeColumnName("Name"));
                dtfc.Sort = string.Format("{0} DESC, {1} ASC, {2} ASC", SQLHelper.DataViewExpression.EscapeColumnName("TemplateField"),
                    SQLHelper.DataViewExpression.EscapeColumnName("TemplateFieldOrder"), SQLHelper.DataViewExpression.EscapeColumnName("Name"));
                foreach (DocTypeField field in dtfc)
                {
                    string fieldValue = "";
                    bool multipleValues = false;
                    bool first = true;
                    if (this._editDocList != null)
                    {
                        decimal tempdec = new decimal();
                        // For regular documents the combined value and the multiple-values flag
                        // come from GetMultiDocFieldValue. The decimal result is not used here.
                        GetMultiDocFieldValue(field, out fieldValue, out tempdec, out multipleValues);
                    }
                    if (this._editPostScanDocList != null)
                    {
                        foreach (PostScanDocument item in _editPostScanDocList)
                        {
                            string tempVal = item.GetFieldData(field.Id.Value, null);
                            if (first)
                            {
                                fieldValue = tempVal;
                                first = false;
                            }
                            else
                            {
                                // Values are compared with invariant-culture rules. At the first
                                // difference the value is blanked and the loop stops. For example,
                                // "A", "A", "B" gives an empty value with multipleValues true.
                                if (string.Compare(fieldValue, tempVal, StringComparison.InvariantCulture) != 0)
                                {
                                    fieldValue = "";
                                    multipleValues = true;
                                    break;
                                }
                            }
                        }
                    }
                    CreateReadOnlyDocField(field, fieldValue, multipleValues);
                }
            }
            else
            {
                DocTypeFieldCollection dtfc = this._editDoc.UpToDocTypeByDocTypeId.DocTypeFieldCollectionByDocTypeId;
                dtfc.Filter = string.Format("{0} <> 'Filename'", SQLHelper.DataViewExpression.EscapeColumnName("Name"));
                dtfc.Sort = string.Format("{0} DESC, {1} ASC, {2} ASC", SQLHelper.DataViewExpression.EscapeColumnName("TemplateField"),
                    SQLHelper.DataViewExpression.EscapeColumnName("TemplateFieldOrder"), SQLHelper.DataViewExpression.EscapeColumnName("Name"));
                foreach (DocTypeField field in dtfc)
                {
                    string fieldValue = "";
                    if (this._editDoc != null)
                    {
                        // A loaded post-scan document's value is read after _editDoc's, so it
                        // takes precedence when both are set.
                        fieldValue = this._editDoc.GetFieldData(field.Id.Value, null);
                    }
                    if (this._editPostScanDoc != null)
                    {
                        fieldValue = this._editPostScanDoc.GetFieldData(field.Id.Value, null);
                    }
                    CreateReadOnlyDocField(field, fieldValue, false);
                }
            }
        }

        /// <summary>
        /// System fields are shown only for a single document. They also need _editDoc to be
        /// loaded, so a single post-scan document gets none.
        /// </summary>
        private void CreateReadOnlySystemFields()
        {
            if (this._isMulti)
            {
                return;
            }
            foreach (GridColumn.ColumnInfo item in SystemField.MasterColumnInfo.Items)
            {
                if (this._editDoc != null)
                {
                    this.CreateReadOnlySystemField(item, this._editDoc);
                }
            }
        }

        /// <summary>
        /// Adds two rows: the field's name label, then its value label. Both rows are hidden unless
        /// the field is a template field or Show All Fields is checked. _hasVisibleFields becomes
        /// true once any shown field is rendered and then stays true.
        /// </summary>
        private void CreateReadOnlyDocField(DocTypeField field, string fieldValue, bool multipleValues)
        {
            bool show = true;
            if (!this.checkShowAllFields.Checked)
            {
                if (!field.TemplateField.Value)
                {
                    show = false;
                }
            }
            this._hasVisibleFields = this._hasVisibleFields || show;

            TableRow row = new TableRow();
            TableCell cell = new TableCell();

            Label title = new Label();
            title.ID = this._loaReadOnlyFldControlPrefix + field.Id.Value.ToString("N") + "_label";
            title.Text = Server.HtmlEncode(field.DisplayName);
			if(multipleValues)
			{
				// The display name is already HTML-encoded, and Label does not encode its Text.
				// The appended line break and strong tags therefore render as markup.
				title.Text = title.Text + "<br/><strong>" + GetLocalResourceObject("SR_MultipleValues").ToString() + "</strong>";
			}
            title.CssClass = "labelSmall";
            cell.Controls.Add(title);
            row.Cells.Add(cell);
            row.Visible = show;

            tblFields.Rows.Add(row);

            cell = new TableCell();
            row = new TableRow();

            
            Label langBox = new Label();
            langBox.ID = this._loaReadOnlyFldControlPrefix + field.Id.Value.ToString("N");
            langBox.Text = "";
            langBox.CssClass = "labelSmall";
            // see if we have a calculated value
            if(field.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                if (field.AutoCaptureDate.HasValue)
                {
                    // The precomputed auto-capture date, looked up by field name, is shown only
                    // when all of these hold: the field auto-captures, a value exists for it,
                    // editing auto-capture dates is not allowed, and the stored value is empty.
                    // Otherwise the stored value is shown.
                    if(field.AutoCaptureDate.Value && readOnlyAutoCaptureDateFieldValuesByName.ContainsKey(field.Name) && 
                        !this.DocPropSettings.AllowAutoCaptureDateEdit && string.IsNullOrEmpty(fieldValue))
                    {
                        langBox.Text = Server.HtmlEncode(readOnlyAutoCaptureDateFieldValuesByName[field.Name]);
                    }
                    else
                    {
                        langBox.Text = Server.HtmlEncode(fieldValue);
                    }
                }
                else
                {
                    langBox.Text = Server.HtmlEncode(fieldValue);
                }
            }
            else
            {
                langBox.Text = Server.HtmlEncode(fieldValue);
            }

            langBox.Width = Unit.Percentage((double)100);
            cell.Controls.Add(langBox);

            // A non-empty value puts the gray border on the cell. An empty value puts the border
            // on the label itself instead.
            if (langBox.Text.Length > 0)
            {
                cell.BorderWidth = Unit.Pixel(1);
                cell.BorderColor = Color.Gray;
            }
            else
            {
                langBox.BorderWidth = Unit.Pixel(1);
                langBox.BorderColor = Color.Gray;
            }
            cell.Style.Add(HtmlTextWriterStyle.Padding, "1");
            cell.Wrap = false;
            row.Cells.Add(cell);
            row.Visible = show;

            this.tblFields.Rows.Add(row);
        }
        #endregion
    }
}
