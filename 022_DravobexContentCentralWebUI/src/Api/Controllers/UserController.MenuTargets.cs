/*
 * Builds access candidates for custom menu item targets and runs the external application for one
 * target. Each fetch loads a record by id and returns Candidate.Missing if it does not load, or,
 * for a Document, if it has no document type; otherwise it returns a Candidate pairing the loaded
 * object with an access flag. Documents are checked through unified view permissions, coding forms
 * through creator, administrator or document-type-admin rights memoized per type in a caller-owned
 * dictionary, and run targets through a BulkDocTypePermissionMemo. The run step turns
 * TryExternalApplicationRun's result into a RunOutcome.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class UserController
    {
        /// <summary>
        /// A document the user may view.
        /// </summary>
        private static CustomMenuItemTargetPolicy.Candidate FetchDocumentCandidate(
            Guid documentId, User user, CustomMenuItemv7 cmi, Dictionary<Guid, bool> codingDocTypeAdminMemo)
        {
            var document = new Document();
            // A document without a DocTypeId counts as missing, because the lookup below needs
            // DocTypeId.Value, which would throw on null.
            if (!document.LoadByPrimaryKey(documentId) || !document.DocTypeId.HasValue)
            {
                return CustomMenuItemTargetPolicy.Candidate.Missing;
            }
            // user.Id must have a value here, or .Value throws.
            DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value, user.Id.Value, documentId);
            // A document that loads but may not be viewed still yields a candidate, with access
            // false, which keeps it distinct from Missing.
            return new CustomMenuItemTargetPolicy.Candidate(document, user.CanViewDocument(documentId, permission, null));
        }

        /// <summary>
        /// A coding form (queued capture): open to the user who captured it and to administrators
        /// of its document type, worked out once per type through the memo.
        /// </summary>
        private static CustomMenuItemTargetPolicy.Candidate FetchCodingFormCandidate(
            Guid documentId, User user, CustomMenuItemv7 cmi, Dictionary<Guid, bool> codingDocTypeAdminMemo)
        {
            var codingForm = new PostScanDocument();
            if (!codingForm.LoadByPrimaryKey(documentId))
            {
                return CustomMenuItemTargetPolicy.Candidate.Missing;
            }
            // Creators and administrators return before any permission lookup, so they never write
            // to the memo.
            if (codingForm.CreatedByUserId == user.Id || user.IsAdministrator())
            {
                return new CustomMenuItemTargetPolicy.Candidate(codingForm, true);
            }
            // A memo hit supplies isDocTypeAdmin directly; a form with no DocTypeId skips both
            // memo and lookup and stays false.
            bool isDocTypeAdmin = false;
            if (codingForm.DocTypeId.HasValue && !codingDocTypeAdminMemo.TryGetValue(codingForm.DocTypeId.Value, out isDocTypeAdmin))
            {
                // No document id is passed, so the answer depends only on type and user, which is
                // what makes caching it per type valid.
                DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(codingForm.DocTypeId.Value, user.Id.Value, null);
                // A null permission, or AllowDocTypeAdmin being anything but true, gives false.
                isDocTypeAdmin = permission != null && permission.AllowDocTypeAdmin == true;
                // Denials are stored too. Two forms of type X: the first stores X as true or
                // false, and the second reads it without another lookup.
                codingDocTypeAdminMemo[codingForm.DocTypeId.Value] = isDocTypeAdmin;
            }
            return new CustomMenuItemTargetPolicy.Candidate(codingForm, isDocTypeAdmin);
        }

        /// <summary>
        /// A document the external application may run for: view permission through the batch memo.
        /// </summary>
        private static CustomMenuItemTargetPolicy.Candidate FetchRunCandidate(
            Guid documentId, User user, CustomMenuItemv7 cmi, Guid clickId, BulkDocTypePermissionMemo runPerms)
        {
            var document = new Document();
            if (!document.LoadByPrimaryKey(documentId) || !document.DocTypeId.HasValue)
            {
                return CustomMenuItemTargetPolicy.Candidate.Missing;
            }
            // The decision comes from runPerms, given the document type and creator, with no
            // per-document permission lookup here.
            return new CustomMenuItemTargetPolicy.Candidate(document, runPerms.Allows(document.DocTypeId.Value, document.CreatedByUserId));
        }

        /// <summary>
        /// The bool from TryExternalApplicationRun picks the outcome: success carries fixed text,
        /// and failure carries the error reported through the out parameter.
        /// </summary>
        private static CustomMenuItemTargetPolicy.RunOutcome RunExternalApplicationForDocument(
            object document, User user, CustomMenuItemv7 cmi, Guid clickId, BulkDocTypePermissionMemo runPerms)
        {
            string error;
            return cmi.TryExternalApplicationRun(document, user, clickId, out error)
                ? new CustomMenuItemTargetPolicy.RunOutcome(true, "Application request accepted")
                : new CustomMenuItemTargetPolicy.RunOutcome(false, error);
        }
    }
}
