/*
 * Builds the approval process group dropdowns shown in document properties, for one document,
 * several documents, or coding queue items. CreateAndReturnAPGroupControls loads the groups
 * assigned to the current document type, skips any set to hide after a related assignment, and
 * fills one dropdown per group with the group's members, each shown by its approval process name.
 * GetStoredAPGroupMemberSelections supplies the saved member and user selection, and on Ajax
 * requests a value posted in _formData overrides it. When the selected member's process starts
 * with a group routed to a single user, a second dropdown lists that group's users. Groups that
 * may be left empty get a clear button rendered beside their dropdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;

using Dravobex.ASPNET.Controls;

using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Dravobex.ContentCentral.WebUI.CodingQueue;
using OnDemandComboBox = Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox.OnDemandComboBox;

namespace Dravobex.ContentCentral.WebUI.DocumentDetail {
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class DocumentProperties {
        #region create and return ap group component control
        /// <summary>
        /// Returns null when no document type is resolved. Otherwise each group adds, in order: its
        /// dropdown or a div holding the dropdown and clear button, an optional replayed clear
        /// script, and then the single-user dropdown if it has users. A group with no members adds
        /// nothing.
        /// </summary>
        private ControlCollection CreateAndReturnAPGroupControls(
            bool isCodingQueue,
            bool isMulti,
            Guid defaultDocTypeId,
            List<Document> documentItems,
            List<PostScanDocument> codingQueueItems,
            DocPropsSettings docPropSettings
        ) {
            // ControlCollection needs an owner control, so a throwaway Control is passed; the
            // collection serves only as the list handed back to the caller.
            ControlCollection returnControls = new ControlCollection(new Control());

            // The helper resolves the type from the posted form data, the view's document type
            // list ID and the given default.
            Guid? currentDocTypeId = DocumentPropertiesHelper.GetCurrentDocTypeId(_formData, _localView.GetIdForDocTypeList(), defaultDocTypeId);

            if (!currentDocTypeId.HasValue) {
                return null;
            }

            ApprovalProcessGroupCollection apgCol = new ApprovalProcessGroupCollection();
            ApprovalProcessStepHistoryCollection aPProcessStepHistCol = new ApprovalProcessStepHistoryCollection();

            apgCol.LoadForAssignmentByDocType(currentDocTypeId.Value);

            // Keys of fields the client reports as cleared; checked further down to replay a
            // group's clear script on Ajax requests.
            List<string> clearedItems = GetClearedDocTypeFieldKeysFromFormData();

            foreach (ApprovalProcessGroup apGroup in apgCol) {
                bool isEnabled = true;

                // The hide check runs only for documents, so in the coding queue every assigned
                // group is offered.
                if (!isCodingQueue) {
                    // Show / Hide after assignment group
                    int count = 0;
                    if (!isMulti) {
                        count = ApprovalProcessStepHistoryCollection.GetCountByProcessGroupandDocument(apGroup.Id.Value, documentItems[0].Id.Value);
                    } else {
                        // With several documents the counts are summed, so history on any one of
                        // them hides the group: counts 0, 2, 0 give 2, which is above 0.
                        foreach (Document d in documentItems) {
                            count += ApprovalProcessStepHistoryCollection.GetCountByProcessGroupandDocument(apGroup.Id.Value, d.Id.Value);
                        }
                    }
                    if (apGroup.HideAfterRelatedAssignment.GetValueOrDefault() && count > 0) {
                        continue;
                    }
                }

                // Process Group Dropdown
                OnDemandComboBox g = new OnDemandComboBox {
                    ID = DocumentPropertiesHelper.GetApprovalProcessGroupControlId(apGroup.Id.Value),
                    LabelText = apGroup.Name,
                    ClientEvents_OnChange = "md_ajax_getContentForDocTypeFieldsReplace('apgchange');",
                };
                // Single User Dropdown (- not related to database - just used dynamically 
                OnDemandComboBox s = new OnDemandComboBox();

                ApprovalProcessGroupMemberCollection apGroupMemberCol = new ApprovalProcessGroupMemberCollection();
                apGroupMemberCol.LoadByApprovalProcessGroup(apGroup.Id.Value);

                // DataTable for Process Group Dropdown
                DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

                // DataTable for Single User Dropdown
                DataTable singleUserDt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

                bool multipleValues = false;
                Guid? storedApprovalProcessGroupMemberId;
                Guid? storedApprovalProcessGroupMemberUserId;
                GetStoredAPGroupMemberSelections(
                    apGroup,
                    isCodingQueue,
                    isMulti,
                    documentItems,
                    codingQueueItems,
                    out multipleValues,
                    out storedApprovalProcessGroupMemberId,
                    out storedApprovalProcessGroupMemberUserId
                );
                // Starts from the stored selection, and a posted value that parses as a Guid
                // replaces it. E.g. stored X and posted Y: Y is selected, and the single-user list
                // below is built for Y's process.
                Guid? selectedValueFromFormData = storedApprovalProcessGroupMemberId;

                // Get by Form Data ( on Ajax )
                OnDemandComboBoxValue ocbv = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, DocumentPropertiesHelper.GetApprovalProcessGroupControlId(apGroup.Id.Value));
                if (ocbv != null && Guid.TryParse(ocbv.Value, out Guid selectedValueFromFormDataGuid)) {
                    selectedValueFromFormData = selectedValueFromFormDataGuid;
                }

                // The selection is set before the data source is bound at the end of the loop.
                if (selectedValueFromFormData.HasValue) { g.SetSelectedValue(new OnDemandComboBoxValue(selectedValueFromFormData.Value.ToString(), false)); }

                foreach (ApprovalProcessGroupMember apGM in apGroupMemberCol) {
                    # region dt and init
                    // Column 0 is the shown text, the approval process name; column 1 is the
                    // member ID that selections are matched against.
                    DataRow dr = dt.NewRow();
                    dt.Rows.Add(dr);
                    dr[0] = apGM.UpToApprovalProcessByApprovalProcessId.Name;
                    dr[1] = apGM.Id.Value.ToString();
                    #endregion

                    // Single User Dropdown and selection logic
                    if (selectedValueFromFormData.HasValue && apGM.Id == selectedValueFromFormData) {
                        ApprovalProcessMember apM = new ApprovalProcessMember();
                        // Only a process whose starting member is a group with single routing gets
                        // the user dropdown. Other routing types leave s without an ID and with no
                        // data.
                        if (apM.LoadStartingMemberByApprovalProcess(apGM.ApprovalProcessId.Value)) {
                            if (apM.TypeEnum == ApprovalProcessMember.MemberType.Group && apM.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single) {
                                // Initial Values
                                s.ID = DocumentPropertiesHelper.GetApprovalProcessGroupSingleUserControlId(apGroup.Id.Value);
                                s.LabelText = g.LabelText + ": " + Resources.ap_SendToUser;

                                GroupMembershipCollection gmCol = GroupMembershipCollection.LoadByGroupOrderedByName(apM.GroupId.Value);

                                // Cleared so the table holds only the users of the matched
                                // member's group.
                                singleUserDt.Rows.Clear();
                                foreach (GroupMembership gm in gmCol) {
                                    // Uses the domain user name only when first and last name are
                                    // both empty.
                                    string userName = (string.IsNullOrEmpty(gm.UpToUserByUserId.FirstName) && string.IsNullOrEmpty(gm.UpToUserByUserId.LastName)) ? gm.UpToUserByUserId.DomainUserName : gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName;
                                    # region singleUserDt and init
                                    DataRow drSingleUser = singleUserDt.NewRow();
                                    singleUserDt.Rows.Add(drSingleUser);
                                    drSingleUser[0] = userName;
                                    // The value column is the user ID, which the stored or posted
                                    // user selection is compared with.
                                    drSingleUser[1] = gm.UserId.Value.ToString();
                                    #endregion
                                }
                                if (singleUserDt.Rows.Count > 0) {
                                    s.DataSource = new OnDemandComboBox2dDataTableDataSource(singleUserDt);
                                    s.DataBind();

                                    // Same override order as for the group dropdown: the stored
                                    // user first, then a parsable posted value.
                                    Guid? selectedValueFromFormDataSingleUser = storedApprovalProcessGroupMemberUserId;

                                    // Get by Form Data ( on Ajax )
                                    OnDemandComboBoxValue ocbv_singleUser = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, DocumentPropertiesHelper.GetApprovalProcessGroupSingleUserControlId(apGroup.Id.Value));
                                    if (ocbv_singleUser != null && Guid.TryParse(ocbv_singleUser.Value, out Guid selectedValueFromFormDataSingleUserGuid)) {
                                        selectedValueFromFormDataSingleUser = selectedValueFromFormDataSingleUserGuid;
                                    }

                                    if (selectedValueFromFormDataSingleUser.HasValue) { s.SetSelectedValue(new OnDemandComboBoxValue(selectedValueFromFormDataSingleUser.Value.ToString(), false)); }
                                }
                            }
                        }
                    }
                }
                // A group whose member list is empty adds no controls, not even a single-user
                // dropdown.
                if (dt.Rows.Count > 0) {
                    if (multipleValues) {
                        // Set when the selected items disagree; in that case no stored member is
                        // preselected, only a posted one.
                        g.Message = Resources.docprop_MultipleValues;
                    }

                    g.DataSource = new OnDemandComboBox2dDataTableDataSource(dt);
                    g.DataBind();

                    // Add "Reset" selection to Required Action
                    if (
                        docPropSettings.AllowEmptyValues
                        && !apGroup.RequireAssignment.Value
                    ) {
                        // Inline table-cell styles place the dropdown and the clear button side by
                        // side inside the table-display div.
                        g.Style = "display:table-cell;height:82px;vertical-align:top;";

                        // The button is taken from a user control wrapper loaded through a fresh
                        // Page.
                        Button resetButton = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<Button>(new Page(), "~/MaterialDesign/UserControlWrappers/ButtonWrapper.ascx");
                        resetButton.ID = GetClearFieldControlId(apGroup.Id.Value);
                        resetButton.Style = "display:table-cell;vertical-align:top;margin:21px -16px 0px 8px";
                        resetButton.Text = Resources.button_CLEAR;
                        // The single-user dropdown's ID is passed only when that dropdown was
                        // configured for this group, otherwise null.
                        resetButton.ClientEvents_OnClick = GetScriptContentToClearField(apGroup.Id.Value, DocumentPropertiesHelper.GetApprovalProcessGroupControlId(apGroup.Id.Value), false, true,  !string.IsNullOrEmpty(s.ID) ? s.ID.ToString() : null, false);

                        HtmlGenericControl container = new HtmlGenericControl("div");
                        container.Style.Add("clear", "both");
                        container.Style.Add("display", "table");
                        container.Style.Add("width", "100%");
                        // Both controls are rendered to HTML here and stored as the div's inner
                        // HTML, so the container carries markup rather than live child controls.
                        using (TextWriter tw = new StringWriter()) {
                            using (HtmlTextWriter hw = new HtmlTextWriter(tw)) {
                                g.Page = _localView.GetPage();
                                g.RenderControl(hw);
                                resetButton.Page = _localView.GetPage();
                                resetButton.RenderControl(hw);
                                container.InnerHtml = tw.ToString();
                            }
                        }
                        returnControls.Add(container);

                        if (_isAjax) {
                            // When an Ajax request reports this group as cleared, the clear
                            // button's click script is emitted again so it runs on the replaced
                            // content.
                            if (clearedItems.Contains(_clearedItemPrefix + apGroup.Id.Value)) {
                                returnControls.Add(HtmlHelper.GetScriptAsControl(resetButton.ClientEvents_OnClick, null));
                            }
                        }
                    }
                    else {
                        // Groups that require assignment, or settings that disallow empty values,
                        // get the bare dropdown without a clear button.
                        returnControls.Add(g);
                    }

                    // singleUserDt is filled only under single routing, so s is added only then.
                    if (singleUserDt.Rows.Count > 0) {
                        returnControls.Add(s);
                    }
                }
            }
            return returnControls;
        }
        /// <summary>
        /// Reads the stored member and user for one group. In multi mode a member ID shared by all
        /// items is returned, and any disagreement gives null with multipleValues set. Single mode
        /// reads only the first item, so that list must hold at least one.
        /// </summary>
        private void GetStoredAPGroupMemberSelections(
            ApprovalProcessGroup apg,
            bool isCodingQueue,
            bool isMulti,
            List<Document> documentItems,
            List<PostScanDocument> codingQueueItems,
            out bool multipleValues,
            out Guid? apGroupMemberId,
            out Guid? apGroupMemberUserId
        ) {
            multipleValues = false;
            apGroupMemberId = null;
            apGroupMemberUserId = null;

            if (isMulti) {
                bool isFirstRun = true;
                if (!isCodingQueue) {
                    foreach (Document d in documentItems) {
                        // Each call may overwrite the shared out user id, so after the loop it
                        // holds the value from the last document read. In the mixed case that is
                        // the document where the mismatch was found.
                        Guid apGMeId = d.GetApprovalProcess(apg.Id.Value, out apGroupMemberUserId);
                        // E.g. members X, X, Y: X is kept after the first two, the third differs,
                        // so the ID becomes null and the loop stops.
                        if (isFirstRun) {
                            apGroupMemberId = apGMeId;
                            isFirstRun = false;
                        } else if (apGroupMemberId != apGMeId) {
                            apGroupMemberId = null;
                            multipleValues = true;
                            break;
                        }
                    }
                } else {
                    foreach (PostScanDocument d in codingQueueItems) {
                        // Coding queue items return a nullable ID, so items that all lack a
                        // selection count as matching.
                        Guid? apGMeId = d.GetApprovalProcess(apg.Id.Value, out apGroupMemberUserId);
                        if (isFirstRun) {
                            apGroupMemberId = apGMeId;
                            isFirstRun = false;
                        } else if (apGroupMemberId != apGMeId) {
                            apGroupMemberId = null;
                            multipleValues = true;
                            break;
                        }
                    }
                }
            } else if (!isCodingQueue) {
                // Single mode ignores every item but the first.
                apGroupMemberId = documentItems[0].GetApprovalProcess(apg.Id.Value, out apGroupMemberUserId);
            } else {
                apGroupMemberId = codingQueueItems[0].GetApprovalProcess(apg.Id.Value, out apGroupMemberUserId);
            }

            // Guid.Empty is treated as no selection, so neither dropdown preselects it.
            if (apGroupMemberId.HasValue && apGroupMemberId.Value == Guid.Empty) { apGroupMemberId = null; }
            if (apGroupMemberUserId.HasValue && apGroupMemberUserId.Value == Guid.Empty) { apGroupMemberUserId = null; }
        }
        #endregion
    }
}
