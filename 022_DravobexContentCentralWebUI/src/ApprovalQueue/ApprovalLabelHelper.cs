/*
 * Works out the text and icons for the approve and reject buttons in the approval queue, based on
 * the label modes in ApprovalProcessSettings. Default mode uses the standard approve or reject
 * resources. Custom mode uses the configured text and falls back to the defaults when that text is
 * empty. Move-to modes name the next or previous process member, found relative to the current
 * step's member position, or a completion or remove label when no such member exists. The bulk
 * methods name a specific stage only when every item shares document type, process and member
 * position; otherwise they fall back to generic move forward or back text. The icons depend only
 * on the mode.
 */
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.ApprovalQueue
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Helper class for resolving customized approve/reject labels and icons
    /// </summary>
    public static class ApprovalLabelHelper
    {
        // Default icons
        public const string IconApproveDefault = "~/images/md/icons/action_aqapprove.svg";
        public const string IconRejectDefault = "~/images/md/icons/action_aqreject.svg";
        public const string IconNeutralForward = "~/images/md/icons/action_aqmoveforward.svg";
        public const string IconNeutralBack = "~/images/md/icons/action_aqmoveback.svg";

        #region Public API

        /// <summary>
        /// Resolves the approve label for a single step
        /// </summary>
        /// <param name="aps">The ApprovalProcessStep being approved</param>
        /// <param name="settings">Settings XML for the process</param>
        /// <param name="requiresSignature">Whether signing is required</param>
        public static string GetApproveLabel(
            ApprovalProcessStep aps,
            ApprovalProcessSettings settings,
            bool requiresSignature)
        {
            // Any mode other than MoveTo or Custom gives the default approve label.
            switch (settings.ApproveLabelMode)
            {
                case ApprovalProcessSettings.LabelMode.MoveTo:
                    return GetMoveToNextLabel(aps, requiresSignature);

                // Custom text is wrapped in the sign format only when signing is required; for
                // example, "Publish" with requiresSignature true becomes
                // string.Format(action_SignAndFormat, "Publish"). Empty custom text falls back to
                // the default label, which still follows the signature flag.
                case ApprovalProcessSettings.LabelMode.Custom:
                    var customText = settings.ApproveLabelCustomText;
                    if (string.IsNullOrEmpty(customText))
                        return GetDefaultApproveLabel(requiresSignature);
                    if (!requiresSignature)
                        return customText;
                    return string.Format(Resources.action_SignAndFormat, customText);

                default:
                    return GetDefaultApproveLabel(requiresSignature);
            }
        }

        /// <summary>
        /// Resolves the reject label for a single step
        /// </summary>
        /// <param name="aps">The ApprovalProcessStep being rejected</param>
        /// <param name="settings">Settings XML for the process</param>
        public static string GetRejectLabel(
            ApprovalProcessStep aps,
            ApprovalProcessSettings settings)
        {
            // Reject labels have no signature variant in any mode.
            switch (settings.RejectLabelMode)
            {
                case ApprovalProcessSettings.LabelMode.MoveTo:
                    return GetMoveToPreviousLabel(aps);

                case ApprovalProcessSettings.LabelMode.Custom:
                    var customText = settings.RejectLabelCustomText;
                    return string.IsNullOrEmpty(customText)
                        ? Resources.md_ContentCard_Action_Reject
                        : customText;

                default:
                    return Resources.md_ContentCard_Action_Reject;
            }
        }

        /// <summary>
        /// Resolves the approve label for bulk actions.
        /// If all items go to the same next member, shows "Move to X" format.
        /// </summary>
        /// <param name="items">Collection of ApprovalProcessStep being approved</param>
        /// <param name="settings">Settings XML for the process</param>
        /// <param name="anyRequiresSignature">Whether any item requires signing</param>
        public static string GetBulkApproveLabel(
            IEnumerable<ApprovalProcessStep> items,
            ApprovalProcessSettings settings,
            bool anyRequiresSignature)
        {
            // Default and Custom are checked explicitly, and every other mode takes the
            // move-forward path below, whereas GetApproveLabel takes that path only for MoveTo.
            if (settings.ApproveLabelMode == ApprovalProcessSettings.LabelMode.Default)
                return GetDefaultApproveLabel(anyRequiresSignature);

            if (settings.ApproveLabelMode == ApprovalProcessSettings.LabelMode.Custom)
            {
                var customText = settings.ApproveLabelCustomText;
                if (string.IsNullOrEmpty(customText))
                    return GetDefaultApproveLabel(anyRequiresSignature);
                if (!anyRequiresSignature)
                    return customText;
                return string.Format(Resources.action_SignAndFormat, customText);
            }

            // NextPerson mode - determine if all items go to the same next member
                var itemList = items.ToList();
            if (itemList.Count == 0)
            {
                return anyRequiresSignature ? Resources.apq_SignAndMoveForward : Resources.apq_MoveForward;
            }

            // A single item gets exactly the label that GetApproveLabel would give it in MoveTo
            // mode.
            if (itemList.Count == 1)
            {
                return GetMoveToNextLabel(itemList[0], anyRequiresSignature);
            }

            // Every item is compared with the first. For example, three steps in the same process,
            // at member position 2, on documents of one type, share one next stage, so the first
            // item's label is used. If one of them sits at position 3, the generic move-forward
            // text is returned instead.
            var first = itemList[0];
            var firstApm = first.UpToApprovalProcessMemberByApprovalProcessMemberId;
            bool allSame = itemList.All(aps =>
            {
                var doc = aps.UpToDocumentByDocumentId;
                // Both documents are loaded through navigation properties inside the lambda, so
                // each item looks up its own document and the first item's document.
                var firstDoc = first.UpToDocumentByDocumentId;
                var apm = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;
                return doc.DocTypeId == firstDoc.DocTypeId
                    && aps.ApprovalProcessId == first.ApprovalProcessId
                    && apm.Position == firstApm.Position;
            });

            if (allSame)
                return GetMoveToNextLabel(first, anyRequiresSignature);

            return anyRequiresSignature ? Resources.apq_SignAndMoveForward : Resources.apq_MoveForward;
        }

        /// <summary>
        /// Resolves the reject label for bulk actions.
        /// </summary>
        /// <param name="items">Collection of ApprovalProcessStep being rejected</param>
        /// <param name="settings">Settings XML for the process</param>
        public static string GetBulkRejectLabel(
            IEnumerable<ApprovalProcessStep> items,
            ApprovalProcessSettings settings)
        {
            // This mirrors GetBulkApproveLabel without the signature handling: Default and Custom
            // are checked first, and every other mode takes the move-back path.
            if (settings.RejectLabelMode == ApprovalProcessSettings.LabelMode.Default)
                return Resources.md_ContentCard_Action_Reject;

            if (settings.RejectLabelMode == ApprovalProcessSettings.LabelMode.Custom)
            {
                var customText = settings.RejectLabelCustomText;
                return string.IsNullOrEmpty(customText)
                    ? Resources.md_ContentCard_Action_Reject
                    : customText;
            }

            // PreviousPerson mode
            var itemList = items.ToList();
            if (itemList.Count == 0)
                return Resources.apq_MoveBack;

            if (itemList.Count == 1)
                return GetMoveToPreviousLabel(itemList[0]);

            var first = itemList[0];
            var firstApm = first.UpToApprovalProcessMemberByApprovalProcessMemberId;
            bool allSame = itemList.All(aps =>
            {
                var doc = aps.UpToDocumentByDocumentId;
                var firstDoc = first.UpToDocumentByDocumentId;
                var apm = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;
                return doc.DocTypeId == firstDoc.DocTypeId
                    && aps.ApprovalProcessId == first.ApprovalProcessId
                    && apm.Position == firstApm.Position;
            });

            if (allSame)
                return GetMoveToPreviousLabel(first);

            return Resources.apq_MoveBack;
        }

        /// <summary>
        /// Returns the icon path for the approve button
        /// </summary>
        public static string GetApproveIcon(ApprovalProcessSettings settings)
        {
            // Only Default mode uses the approve icon; every other mode, including Custom, gets
            // the neutral forward arrow.
            return settings.ApproveLabelMode == ApprovalProcessSettings.LabelMode.Default
                ? IconApproveDefault
                : IconNeutralForward;
        }

        /// <summary>
        /// Returns the icon path for the reject button
        /// </summary>
        public static string GetRejectIcon(ApprovalProcessSettings settings)
        {
            return settings.RejectLabelMode == ApprovalProcessSettings.LabelMode.Default
                ? IconRejectDefault
                : IconNeutralBack;
        }

        #endregion

        #region Private helpers

        private static string GetDefaultApproveLabel(bool requiresSignature)
        {
            return requiresSignature
                ? Resources.md_ContentCard_Action_SignAndApprove
                : Resources.md_ContentCard_Action_Approve;
        }

        /// <summary>
        /// ApprovalProcessId and the member's Position must have values, because .Value throws an
        /// InvalidOperationException when they are null. LoadNextMember fills memberNext and
        /// reports whether any member follows that position.
        /// </summary>
        private static string GetMoveToNextLabel(ApprovalProcessStep aps, bool requiresSignature)
        {
            var apm = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;
            var ap = aps.UpToApprovalProcessByApprovalProcessId;

            var memberNext = new ApprovalProcessMember();
            bool hasNext = memberNext.LoadNextMember(aps.ApprovalProcessId.Value, apm.Position.Value);

            // Having no next member means this step is the last one, so the label points to
            // completion instead of a stage.
            if (!hasNext)
            {
                // This is the last member - completion
                return requiresSignature
                    ? Resources.apq_SignAndMoveToCompletion
                    : Resources.apq_MoveToCompletion;
            }

            string stageName = GetStageName(memberNext, ap, aps.UpToDocumentByDocumentId);
            return requiresSignature
                ? string.Format(Resources.apq_SignAndMoveToFormat, stageName)
                : string.Format(Resources.apq_MoveToFormat, stageName);
        }

        private static string GetMoveToPreviousLabel(ApprovalProcessStep aps)
        {
            var apm = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;
            var ap = aps.UpToApprovalProcessByApprovalProcessId;

            var memberPrev = new ApprovalProcessMember();
            // If no previous member exists, the step is at the start, so the label offers removal
            // from the process instead of a stage.
            bool hasPrev = memberPrev.LoadPreviousMember(aps.ApprovalProcessId.Value, apm.Position.Value, null);

            if (!hasPrev)
                return Resources.apq_RemoveFromProcess;

            string stageName = GetStageName(memberPrev, ap, aps.UpToDocumentByDocumentId);
            return string.Format(Resources.apq_MoveToFormat, stageName);
        }

        /// <summary>
        /// Gets the stage display name
        /// </summary>
        private static string GetStageName(
            ApprovalProcessMember apm,
            ApprovalProcess ap,
            Document doc)
        {
            // An override name is used only when the process allows overrides and this member has
            // one; AllowMemberNameOverride must have a value for .Value to succeed. Group members
            // get a suffix, so an override "Legal" becomes "Legal (" plus the apq_Group text plus
            // ")".
            if (ap.AllowMemberNameOverride.Value &&
                !string.IsNullOrEmpty(apm.MemberNameOverride))
            {
                var name = apm.MemberNameOverride;
                if (apm.TypeEnum == ApprovalProcessMember.MemberType.Group)
                    name = name + " (" + Resources.apq_Group + ")";
                return name;
            }

            // A Creator member is shown by the domain user name of the document's creator, as long
            // as the document records a creator and that user loads. Otherwise it falls through to
            // MemberName.
            if (apm.TypeEnum == ApprovalProcessMember.MemberType.Creator && doc.CreatedByUserId.HasValue)
            {
                var user = doc.UpToUserByCreatedByUserId;
                if (user != null)
                    return user.DomainUserName;
            }

            return apm.MemberName;
        }

        #endregion
    }
}
