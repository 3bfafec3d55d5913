using System;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Builds and reads quick-link form data for the approval queue, names queue items, and decides
    /// whether an item can be approved or rejected in one click without prompting for input.
    /// </summary>
    public static class ApprovalQueueHelper
    {
        /// <summary>
        /// These keys must match between the GetFormDataFor* builders and the Get*IdFromCollection
        /// readers, or a quick link would round-trip to null.
        /// </summary>
        private const string Key_QuickLinkForApproveId = "approveId";
        private const string Key_QuickLinkForRejectId = "rejectId";

        /// <summary>
        /// Produces URL-encoded form data holding only the approve key, e.g. "approveId=" followed
        /// by the step id in the default Guid format.
        /// </summary>
        public static string GetFormDataForApproveId(Guid apsId)
        {
            var nvc = new NameValueCollection();
            nvc.Add(Key_QuickLinkForApproveId, apsId.ToString());
            return KeyValueUtility.GetUrlEncodedFormData(nvc);
        }

        public static string GetFormDataForRejectId(Guid apsId)
        {
            var nvc = new NameValueCollection();
            nvc.Add(Key_QuickLinkForRejectId, apsId.ToString());
            return KeyValueUtility.GetUrlEncodedFormData(nvc);
        }

        /// <summary>
        /// Returns null when the key is absent or does not hold a Guid, so a reject link never
        /// yields an approve id.
        /// </summary>
        public static Guid? GetApproveIdFromCollection(NameValueCollection nvc)
        {
            return KeyValueUtility.GetGuidFromCollectionByKey(nvc, Key_QuickLinkForApproveId);
        }

        public static Guid? GetRejectIdFromCollection(NameValueCollection nvc)
        {
            return KeyValueUtility.GetGuidFromCollectionByKey(nvc, Key_QuickLinkForRejectId);
        }

        /// <summary>
        /// Packet steps are named "template - key field name key value - file name"; any other step
        /// uses only the file base name.
        /// </summary>
        public static string GetApprovalQueueItemName(
            ApprovalProcessStep aps, 
            DocumentVersionFile dvf)
        {
            string name = string.Empty;
            if (aps.IsPacket) 
            {
                PacketTemplate packetTemplate = aps.UpToPacketTemplateByPacketTemplateId;
                name = String.Format("{0} - {1} {2} - {3}",
                    packetTemplate.Name, 
                    packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.Name,
                    aps.PacketTemplateKeyFieldValue,
                    dvf.BaseName);
            }
            else
            {
                name = dvf.BaseName;
            }
            return name;
        }

        /// <summary>
        /// Returns a script element that hides the action box and drawer and then empties the
        /// content container and info bar, so the same approval or rejection cannot be posted twice
        /// from the window.
        /// </summary>
        public static string Ajax_GetContentForQuicklinkApprovalOrRejection(string messageBoxTitle)
        {
            // Javascript that will close the modal window after approving/rejecting
            // "this.window.close();" would close the window, but then throws an error since the drawer is still visible, so instead call our custom js "hide" methods
            // and then reset the content of the window, so that the window cannot be re-submitted accidentally.
            string javascript = "actionbox_hide();" +
                                "this.window.close();" +
                                "actiondrawer_handle_hide();" +
                                "var container = getContentcontainer();" +
                                "if (container) container.innerHTML = '';" +
                                "var infobar = infobar_getActions();" +
                                "if (infobar) infobar.innerHTML = '';" +        //clear selected rows
                                Core.Ajax_GetShowInfoMessageBoxScriptContent(
                                        messageBoxTitle,
                                        Resources.action_pleaseCloseWindow,
                                        string.Empty,
                                        Resources.button_OK);

            return HtmlHelper.GetScriptElementAsString(javascript);
        }

        /// <summary>
        /// Checks run in order and the first failing one returns false; true means approval needs
        /// no PIN, note or other user input.
        /// </summary>
        public static bool CanFastApproveItem(
            ApprovalProcessStep aps, 
            ApprovalProcessSettings apSettings, 
            TypeOfGrid? contentLocation, 
            User currentUser)
        {
            // Throws rather than returning false when the given step is no longer the current step
            // of its process, because acting on it would approve a stale step.
            ApprovalProcessStep currentAps = new ApprovalProcessStep();
            currentAps.LoadCurrentStepInProcess((Guid)aps.ApprovalProcessId, (Guid)aps.DocumentId);
            if (currentAps.Id != aps.Id)
            {
                throw new Exception
                        (String.Format(Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription,
                                        aps.Id));
            }
            Document doc = aps.UpToDocumentByDocumentId;
            doc.CurrentVersionMajor.LoadCurrentMajor((Guid)doc.Id);
            DocumentVersionFile dvf = doc.CurrentVersionMajor.DocumentVersionFile;
            // Unified permissions for the current user on this document decide admin rights in the
            // UserViewApprove grid.
            DocTypePermission utp = DocTypePermission.GetUnifiedPermissions((Guid)doc.DocTypeId, (Guid)currentUser.Id, (Guid)doc.Id, null, null);

            // In the UserViewApprove grid, only doc type admins, approval process admins or system
            // administrators may fast-approve.
            if ((contentLocation == TypeOfGrid.AdminApprovalQueue) &&
                    (!utp.AllowDocTypeAdmin.Value &&
                     !utp.AllowApprovalProcessAdmin.Value &&
                     !currentUser.IsAdministrator()))
            {
                return false;
            }

            // Don't allow if it is checked out to someone other than currentUser
            DocumentCheckedOutCollection coll = doc.DocumentCheckedOutCollectionByDocumentId;
            // Only the first check-out record is compared, and this applies only when check-out is
            // allowed and checked-out items are hidden.
            if (coll.Count > 0 &&
                    apSettings.AllowCheckOut &&
                    apSettings.HideWhenCheckedOut &&
                    (coll[0].UserId != currentUser.Id.Value))
            {
                return false;
            }

            // Should we check the user's PIN?  If so, can't skip.
            if (apSettings.RequirePINForApproval)
            {
                return false;
            }

            // next step
            ApprovalProcessMember nextMember = new ApprovalProcessMember();
            // When no next member exists, such as at the last step, the submitted-by check is
            // skipped.
            if (nextMember.LoadNextMember((Guid) aps.ApprovalProcessId, 
                    aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value))
            {
                // if next step is submitted by, then can't skip
                bool nextMemberIsSubmittedBy =
                        (dvf.UpToDocumentVersion.UpToDocumentByDocumentId.CreatedByUserId != null) &&
                        (dvf.UpToDocumentVersion.UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null);
                if (nextMember.TypeEnum == ApprovalProcessMember.MemberType.Creator && !nextMemberIsSubmittedBy)
                {
                    return false;
                }
            }

            // This loads the next member again from the same position, so the OR-group test
            // applies to the following step, not to the step at hand.
            ApprovalProcessMember curMember = new ApprovalProcessMember();
            if (curMember.LoadNextMember((Guid)aps.ApprovalProcessId, aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value))
            {
                if ((curMember.TypeEnum == ApprovalProcessMember.MemberType.Group) 
                        && curMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                {
                   //not allowed to skip
                   return false;
                }
            }
            
            // if a note is required, can't skip
            if (aps.UpToApprovalProcessByApprovalProcessId.RequireNote.Value)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mirrors CanFastApproveItem for rejection, with extra checks on where the rejection
        /// returns to.
        /// </summary>
        public static bool CanFastRejectItem(ApprovalProcessStep aps, 
            ApprovalProcessSettings apSettings, 
            TypeOfGrid? contentLocation, 
            User currentUser)
        {
            ApprovalProcessStep currentAps = new ApprovalProcessStep();
            currentAps.LoadCurrentStepInProcess((Guid)aps.ApprovalProcessId, (Guid)aps.DocumentId);
            if (currentAps.Id != aps.Id)
            {
                throw new Exception
                        (String.Format(Resources.exception_CannotLoadApprovalProcessItemFormatWithDescription,
                                        aps.Id));
            }
            Document doc = aps.UpToDocumentByDocumentId;
            doc.CurrentVersionMajor.LoadCurrentMajor((Guid)doc.Id);
            DocumentVersionFile dvf = doc.CurrentVersionMajor.DocumentVersionFile;
            DocTypePermission utp = DocTypePermission.GetUnifiedPermissions((Guid)doc.DocTypeId, (Guid)currentUser.Id, (Guid)doc.Id, null, null);

            if ((contentLocation == TypeOfGrid.AdminApprovalQueue) &&
                (!utp.AllowDocTypeAdmin.Value &&
                 !utp.AllowApprovalProcessAdmin.Value &&
                 !currentUser.IsAdministrator()))
            {
                return false;
            }

            // Don't allow if it is checked out to someone other than currentUser
            DocumentCheckedOutCollection coll = doc.DocumentCheckedOutCollectionByDocumentId;
            if (coll.Count > 0 &&
                apSettings.AllowCheckOut &&
                apSettings.HideWhenCheckedOut &&
                (coll[0].UserId != currentUser.Id.Value))
            {
                return false;
            }

            // Should we check the user's PIN?  If so, can't skip.
            if (apSettings.RequirePINForApproval)
            {
                return false;
            }

            //previous step
            ApprovalProcessMember prevMember = new ApprovalProcessMember();
            bool hasPreviousMember = false;
            // A custom reject-to position is used only when the process allows it and this member
            // sets one; -1 always blocks fast rejection.
            if (aps.UpToApprovalProcessByApprovalProcessId.AllowCustomRejectToPositions.Value &&
                    aps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition != null)
            {
                if (aps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value == -1)
                {
                    //Cannot fast-reject if the custom reject-to position is -1.
                    return false;
                }
                hasPreviousMember = prevMember.LoadPreviousMember((Guid) aps.ApprovalProcessId,
                    aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value,
                    aps.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value);
            }
            else
            {
                hasPreviousMember = prevMember.LoadPreviousMember((Guid) aps.ApprovalProcessId,
                    aps.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, null);
            }

            // With no previous member the item is rejecting at the first step; the
            // AllowFirstRejection rule applies unless this is an AND group with anyone other than
            // the current user as its sole completer.
            bool isAssignedToCurrentUser = true;
            if (!hasPreviousMember)
            {
                //don't worry about this if it's a "step" that the user is assigned to, instead of a "group"
                if ((aps.UpToApprovalProcessMemberByApprovalProcessMemberId.TypeEnum == ApprovalProcessMember.MemberType.Group) &&
                    (aps.UpToApprovalProcessMemberByApprovalProcessMemberId.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Multi))
                {
                    //get a list of userids of people assigned to this step
                    ApprovalProcessStepCompletionCollection coll2 = new ApprovalProcessStepCompletionCollection();
                    coll2.LoadByStep((Guid)aps.Id);
                    System.Collections.Generic.List<Guid> userIds = new System.Collections.Generic.List<Guid>();
                    foreach (ApprovalProcessStepCompletion info in coll2)
                    {
                        userIds.Add((Guid)info.UserId);
                    }
                    // Exactly one completer, who is the current user, is treated as assigned; zero
                    // or several completers skip the first-rejection check.
                    if (userIds.Count == 1 &&
                        userIds[0] == (Guid)currentUser.Id)
                    {
                        //if there is only one there's no danger of that person coming back to approve it
                        //a second time and falsly letting the second user's approval count.
                        isAssignedToCurrentUser = true;
                    }
                    else {
                        isAssignedToCurrentUser = false;
                    }
                }

                if (isAssignedToCurrentUser == true)
                {
                    // Fast-reject at the first step requires the process to allow first rejection
                    if (!aps.UpToApprovalProcessByApprovalProcessId.AllowFirstRejection.Value)
                    {
                        return false;
                    }
                }
            }

            // if previous step is submitted by, then can't skip; BUT if rejecting to self, that is ok
            bool prevMemberIsSubmittedBy =
                    (dvf.UpToDocumentVersion.UpToDocumentByDocumentId.CreatedByUserId != null) &&
                    (dvf.UpToDocumentVersion.UpToDocumentByDocumentId.UpToUserByCreatedByUserId != null);

            // When no previous member loaded, prevMember keeps its defaults, so this test reads an
            // unloaded member.
            if (prevMember.TypeEnum == ApprovalProcessMember.MemberType.Creator && !prevMemberIsSubmittedBy) 
            {
                return false;
            }

            // If we are rejecting all, but if the step before that contained group that is setup for an "or" we can't-
            // because not everyone in a previous group was rejected
            if ((hasPreviousMember == true) &&
                (true == (prevMember.TypeEnum == ApprovalProcessMember.MemberType.Group)) &&
                (true == (prevMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)))
            {
                return false;
            }

            // if a note is required, can't skip
            if (aps.UpToApprovalProcessByApprovalProcessId.RequireNote.Value)
            {
                return false;
            }
            return true;
        }
    }
}
