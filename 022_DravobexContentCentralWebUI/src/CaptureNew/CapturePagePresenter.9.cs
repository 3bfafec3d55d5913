/*
 * Builds the approval-group inputs for a capture document type: one combo box per approval process
 * group that lists that group's members, and sometimes a second combo box of users. A selected
 * member gets the user box only when its approval process starts with a group step that routes to
 * a single user. Each box restores its selection from posted form data first, then from session
 * dictionaries keyed by group id, unless resetValues clears those session entries. Only groups
 * that have at least one member add controls to the returned collection.
 */
#region Using directives

using System;
using System.Data;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using System.Web.UI;
using System.Collections.Generic;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;


using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;

using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Dravobex.ContentCentral.WebUI.Base;


using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;



using Newtonsoft.Json;

using static Dravobex.ContentCentral.BusinessObjects.Common;
using O2S.Components.PDF4NET.PDFFile;
using System.Text.RegularExpressions;




#endregion

namespace Dravobex.ContentCentral.WebUI.CaptureNew
{
    public partial class CapturePagePresenter : LocalMaterialDesignPresenter
    {
        #region Capture 2021 Controls
        private ControlCollection CreateAndReturnAPGroupControls(Guid currentDocTypeId, DocPropsSettings docPropSettings, bool resetValues)
        {
            // ControlCollection needs an owner control, so a throwaway Control serves as owner and
            // the collection acts as a plain container for the caller.
            ControlCollection retVal = new ControlCollection(new Control());

            ApprovalProcessGroupCollection apgc = new ApprovalProcessGroupCollection();
            ApprovalProcessStepHistoryCollection apgshc = new ApprovalProcessStepHistoryCollection();
            
            // Only groups assigned to this document type are loaded, and each one becomes its own
            // pair of controls below.
            apgc.LoadForAssignmentByDocType(currentDocTypeId);

            foreach (ApprovalProcessGroup apg in apgc)
            {
                OnDemandComboBox apgControl = new OnDemandComboBox();
                apgControl.ID = DocumentPropertiesHelper.GetApprovalProcessGroupControlId(apg.Id.Value);
                apgControl.LabelText = apg.Name;
                apgControl.ClientEvents_OnChange = "md_ajax_getContentForCaptureDocTypeFieldsReplace('apgchange');";

               // The user box is created for every group but only gets an ID, label and data when
               // the selected member's starting step qualifies, and it is returned only if it got
               // rows.
               OnDemandComboBox agpUserControl = new OnDemandComboBox();

                ApprovalProcessGroupMemberCollection apgmc = new ApprovalProcessGroupMemberCollection();
                apgmc.LoadByApprovalProcessGroup(apg.Id.Value);

                // dt holds the group's members and dt2 holds the single-routing users; both are
                // name/value tables where column 0 is the display text and column 1 is the Guid
                // string.
                DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

                DataTable dt2 = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

                Guid? selectedMemberId = null;
                // The group box's previous selection is read from posted form data by the same ID
                // the box is given, so a value posted on the last round trip is found again.
                OnDemandComboBoxValue previousSelectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(base._formData, DocumentPropertiesHelper.GetApprovalProcessGroupControlId(apg.Id.Value));
                Guid incomingSelectedValue;

                //Ticket#38549 - AP Group box doesn't keep what was just selected after you press the plus button
                if (resetValues)
                {
                    if (_session[DocumentPropertiesHelper.session_PreviousApprovalProcessValues] != null)
                    {
                        _session.Remove(DocumentPropertiesHelper.session_PreviousApprovalProcessValues);
                    }
                    if (_session[DocumentPropertiesHelper.session_PreviousApprovalProcessUserValues] != null)
                    {
                        _session.Remove(DocumentPropertiesHelper.session_PreviousApprovalProcessUserValues);
                    }
                } 
                else if (previousSelectedValue != null && Guid.TryParse(previousSelectedValue.Value, out incomingSelectedValue))
                {
                    selectedMemberId = incomingSelectedValue;
                }
                else if (_session[DocumentPropertiesHelper.session_PreviousApprovalProcessValues] != null)
                {
                    Dictionary<Guid, Guid> previousMemberIds = _session[DocumentPropertiesHelper.session_PreviousApprovalProcessValues] as Dictionary<Guid, Guid>;

                    if (previousMemberIds.ContainsKey(apg.Id.Value))
                    {
                        selectedMemberId = previousMemberIds[apg.Id.Value];

                    }
                }

                if(selectedMemberId != null)
                {
                    // The member is preselected before the rows are bound at the end of the loop.
                    apgControl.SetSelectedValue(new OnDemandComboBoxValue(selectedMemberId.Value.ToString(), false));
                }

                foreach (ApprovalProcessGroupMember apgm in apgmc)
                {
                    DataRow dr = dt.NewRow();
                    dt.Rows.Add(dr);
                    dr[0] = apgm.UpToApprovalProcessByApprovalProcessId.Name;
                    dr[1] = apgm.Id.Value.ToString();

                    // Only the member that matches the restored selection is checked for
                    // single-user routing, which keeps the extra lookups to one member per group.
                    if(selectedMemberId != null && apgm.Id.Value == selectedMemberId)
                    {
                        ApprovalProcessMember apm = new ApprovalProcessMember();
                        // The user box is built only if the starting member loads, is of Group
                        // type and uses Single group routing; in every other case the member stays
                        // a plain choice.
                        if (apm.LoadStartingMemberByApprovalProcess(apgm.ApprovalProcessId.Value) && apm.TypeEnum == ApprovalProcessMember.MemberType.Group && apm.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                        {
                            agpUserControl.ID = DocumentPropertiesHelper.GetApprovalProcessGroupSingleUserControlId(apg.Id.Value);
                            agpUserControl.LabelText = apgControl.LabelText + ": " + Properties.Resources.ap_SendToUser;
                            GroupMembershipCollection gmc = GroupMembershipCollection.LoadByGroupOrderedByName(apm.GroupId.Value);
                            // Clearing dt2 makes sure the user list holds only users from this one
                            // starting group.
                            dt2.Rows.Clear();
                            foreach (GroupMembership gm in gmc)
                            {
                                // The display name falls back to the domain user name only when
                                // both first and last names are empty; first "Ann" with an empty
                                // last name gives "Ann " with a trailing space.
                                string UserFullName = string.IsNullOrEmpty(gm.UpToUserByUserId.FirstName) && string.IsNullOrEmpty(gm.UpToUserByUserId.LastName) ? gm.UpToUserByUserId.DomainUserName : gm.UpToUserByUserId.FirstName + " " + gm.UpToUserByUserId.LastName;

                                DataRow dr2 = dt2.NewRow();
                                dt2.Rows.Add(dr2);
                                dr2[0] = UserFullName;
                                dr2[1] = gm.UserId.Value.ToString();
                            }

                            if (dt2.Rows.Count > 0)
                            {
                                agpUserControl.DataSource = new OnDemandComboBox2dDataTableDataSource(dt2);
                                agpUserControl.DataBind();

                                Guid? previousSelectedUser = null;
                                OnDemandComboBoxValue incomingSelectedUserValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(base._formData, DocumentPropertiesHelper.GetApprovalProcessGroupSingleUserControlId(apg.Id.Value));
                                Guid selectedUserGuid;
                                // User selection follows the same precedence as the group box: the
                                // posted value for the single-user control ID first, then the
                                // session dictionary that maps group id to user id.
                                if (incomingSelectedUserValue != null && Guid.TryParse(incomingSelectedUserValue.Value, out selectedUserGuid))
                                {
                                    previousSelectedUser = selectedUserGuid;
                                }
                                else if(_session[DocumentPropertiesHelper.session_PreviousApprovalProcessUserValues] != null)
                                {
                                    Dictionary<Guid, Guid> previousUserIds = _session[DocumentPropertiesHelper.session_PreviousApprovalProcessUserValues] as Dictionary<Guid, Guid>;

                                    if (previousUserIds.ContainsKey(apg.Id.Value))
                                    {
                                        previousSelectedUser = previousUserIds[apg.Id.Value];

                                    }
                                }

                                if (previousSelectedUser != null)
                                {
                                    agpUserControl.SetSelectedValue(new OnDemandComboBoxValue(previousSelectedUser.Value.ToString(), false));
                                }

                            }
                        }
                    }
                }

                // A group with no members adds nothing, not even its user box. When a user box is
                // added, it comes straight after its group box in the returned order.
                if (dt.Rows.Count > 0)
                {
                    apgControl.DataSource = new OnDemandComboBox2dDataTableDataSource(dt);
                    apgControl.DataBind();
                    retVal.Add(apgControl);

                    if (dt2.Rows.Count > 0)
                    {
                        retVal.Add(agpUserControl);
                    }
                }
            }

            return retVal;
        }
        #endregion
    }
}
