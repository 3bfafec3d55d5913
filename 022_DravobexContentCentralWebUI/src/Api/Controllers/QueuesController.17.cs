/*
 * Decides which document type a coding item may be switched to, and whether a user may act on,
 * reject at, delete or own items in the approval, coding, signature and work queues. The
 * permission checks follow a common order: incomplete input fails, administrators pass,
 * document-type or approval-process admin rights from unified permissions pass, and otherwise the
 * item must turn up in a query for the user's own items. TryResolveCodingDocTypeSelection picks
 * its default and checks permission against the same option list that GetCodingDocTypeOptions
 * builds. Most checks return false rather than throwing when a record or a required Id is missing,
 * while the queue count logs and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// ensureDocTypeId is handed unchanged to DocTypeAssignmentOptions.ForCatalog; the resolver
        /// below always passes the item's stored DocTypeId.
        /// </summary>
        private List<SimpleOptionDto> GetCodingDocTypeOptions(User user, Guid catalogId, System.Nullable<Guid> ensureDocTypeId = null)
        {
            return DocTypeAssignmentOptions.ForCatalog(user, catalogId, ensureDocTypeId)
                .Select(o => new SimpleOptionDto
                {
                    Id = o.Id,
                    Name = o.Name
                })
                .ToList();
        }

        /// <summary>
        /// Starts from the item's current doc type and its catalog. A requested catalog replaces
        /// the catalog, a requested doc type must exist and sit in that catalog, and a catalog
        /// given alone takes its first option. Whatever is chosen must then be in the user's option
        /// list. Example: catalog C2 requested with no doc type and options [T5, T9] gives T5,
        /// which is then checked and accepted. On failure currentDocTypeId stays Guid.Empty;
        /// originalDocTypeId is already set once the stored DocTypeId is known.
        /// </summary>
        private bool TryResolveCodingDocTypeSelection(User user, PostScanDocument psd, string requestedCatalogId, string requestedDocTypeId, out Guid originalDocTypeId, out Guid currentDocTypeId, out string errorCode, out string errorMessage)
        {
            // Out parameters must be assigned on every path, so the failure defaults are set
            // before any early return.
            originalDocTypeId = Guid.Empty;
            currentDocTypeId = Guid.Empty;
            errorCode = null;
            errorMessage = null;

            if (!psd.DocTypeId.HasValue)
            {
                errorCode = "DOCTYPE_NOT_FOUND";
                errorMessage = "Document type not found";
                return false;
            }

            originalDocTypeId = psd.DocTypeId.Value;

            // The navigated doc type supplies the defaults. When both requests are blank the
            // result is the current doc type, which still has to pass the permission check at the
            // end.
            DocType currentDocType = psd.UpToDocTypeByDocTypeId;
            if (currentDocType == null || !currentDocType.Id.HasValue || !currentDocType.CatalogId.HasValue)
            {
                errorCode = "DOCTYPE_NOT_FOUND";
                errorMessage = "Document type not found";
                return false;
            }

            Guid targetCatalogId = currentDocType.CatalogId.Value;
            Guid targetDocTypeId = currentDocType.Id.Value;

            // Blank or whitespace keeps the current catalog. A non-blank value that is not a GUID
            // fails instead of being ignored.
            if (!string.IsNullOrWhiteSpace(requestedCatalogId))
            {
                Guid parsedCatalogId;
                if (!Guid.TryParse(requestedCatalogId, out parsedCatalogId))
                {
                    errorCode = "INVALID_CATALOG_ID";
                    errorMessage = "Invalid catalog ID";
                    return false;
                }

                targetCatalogId = parsedCatalogId;
            }

            if (!string.IsNullOrWhiteSpace(requestedDocTypeId))
            {
                Guid parsedDocTypeId;
                if (!Guid.TryParse(requestedDocTypeId, out parsedDocTypeId))
                {
                    errorCode = "INVALID_DOCTYPE_ID";
                    errorMessage = "Invalid document type ID";
                    return false;
                }

                // The candidate is loaded to learn its catalog. An unknown id, or a doc type with
                // no catalog, is reported as not found.
                DocType candidateDocType = new DocType();
                if (!candidateDocType.LoadByPrimaryKey(parsedDocTypeId) || !candidateDocType.CatalogId.HasValue)
                {
                    errorCode = "DOCTYPE_NOT_FOUND";
                    errorMessage = "Document type not found";
                    return false;
                }

                // targetCatalogId is the requested catalog, or the current one when none was
                // requested. A doc type from another catalog is therefore rejected even when the
                // catalog is not being changed.
                if (candidateDocType.CatalogId.Value != targetCatalogId)
                {
                    errorCode = "INVALID_DOCTYPE_FOR_CATALOG";
                    errorMessage = "The selected document type does not belong to the selected catalog";
                    return false;
                }

                targetDocTypeId = parsedDocTypeId;
            }
            else if (!string.IsNullOrWhiteSpace(requestedCatalogId))
            {
                // The catalog changed but no doc type was given, so the first option, in the order
                // ForCatalog returns them, becomes the default.
                List<SimpleOptionDto> catalogDocTypeOptions = GetCodingDocTypeOptions(user, targetCatalogId, psd.DocTypeId);
                if (catalogDocTypeOptions.Count == 0)
                {
                    errorCode = "NO_DOCTYPES_FOR_CATALOG";
                    errorMessage = "No document types are available in the selected catalog";
                    return false;
                }

                // Option ids are strings. TryParse writes straight into targetDocTypeId, so a
                // parse failure is reported as an invalid id.
                if (!Guid.TryParse(catalogDocTypeOptions[0].Id, out targetDocTypeId))
                {
                    errorCode = "INVALID_DOCTYPE_ID";
                    errorMessage = "Invalid document type ID";
                    return false;
                }
            }

            // The list is fetched again even on the default path. Ids are compared as strings
            // against targetDocTypeId.ToString(), the lowercase hyphenated form.
            List<SimpleOptionDto> allowedDocTypeOptions = GetCodingDocTypeOptions(user, targetCatalogId, psd.DocTypeId);
            if (!allowedDocTypeOptions.Any(dt => dt.Id == targetDocTypeId.ToString()))
            {
                errorCode = "FORBIDDEN";
                errorMessage = "You do not have permission to use the selected document type";
                return false;
            }

            // This is the only point where currentDocTypeId receives a value other than
            // Guid.Empty.
            currentDocTypeId = targetDocTypeId;
            return true;
        }

        /// <summary>
        /// A null query falls back to the default coding-queue grid query, and its filters and
        /// columns shape the count. user.Id must have a value. A bare throw rethrows after logging
        /// and keeps the original stack trace.
        /// </summary>
        private int GetCodingQueueCountForUser(User user, QueueQuery query = null)
        {
            try
            {
                query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.CodingQueue);
                return PostScanDocumentCollection.GetCountByUser(user.Id.Value, null, query.Filters, query.Columns);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Turns approval-step id strings into the ids of their documents that the limiting-field
        /// policy allows. A null input counts as empty, and unparseable ids are skipped silently.
        /// The result holds document ids, not step ids.
        /// </summary>
        private HashSet<Guid> GetLimitingFieldAllowedApprovalDocumentIds(User user, IEnumerable<string> approvalStepIds)
        {
            List<Guid> stepIds = new List<Guid>();
            foreach (string stepIdText in approvalStepIds ?? Enumerable.Empty<string>())
            {
                Guid parsedStepId;
                if (Guid.TryParse(stepIdText, out parsedStepId))
                    stepIds.Add(parsedStepId);
            }

            ApprovalProcessStepCollection apsCollection = ApprovalProcessStepCollection.LoadByIdsBatch(stepIds);
            // Steps without a DocumentId add nothing. Because the lookup is a dictionary keyed by
            // id, a document shared by several steps is passed to the policy only once.
            Dictionary<Guid, Document> documentsById = LoadDocumentsByIds(apsCollection
                .Cast<ApprovalProcessStep>()
                .Where(step => step.DocumentId.HasValue)
                .Select(step => step.DocumentId.Value)
                .ToList());

            return DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                user,
                documentsById.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                    document.Id.Value,
                    document.DocTypeId.Value)));
        }

        /// <summary>
        /// Administrators return before the limiting-field policy is applied, so they are never
        /// filtered by it. Every other user needs a loadable document with a doc type that passes
        /// the policy. After that, admin rights on the doc type or approval process suffice;
        /// otherwise the step must appear among the user's assigned steps for that document.
        /// </summary>
        private bool UserCanActOnApprovalStep(User user, ApprovalProcessStep aps)
        {
            if (user == null || !user.Id.HasValue || aps == null || !aps.DocumentId.HasValue)
                return false;

            if (user.IsAdministrator())
                return true;

            Document doc = new Document();
            if (!doc.LoadByPrimaryKey(aps.DocumentId.Value) || !doc.DocTypeId.HasValue)
                return false;

            if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(user, doc.Id.Value, doc.DocTypeId.Value))
                return false;

            // The document id is passed, so the unified permissions are worked out for this
            // document and not just its doc type.
            DocTypePermission unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                doc.DocTypeId.Value,
                user.Id.Value,
                doc.Id.Value,
                null,
                null,
                null);

            if ((unifiedPermissions.AllowDocTypeAdmin.HasValue && unifiedPermissions.AllowDocTypeAdmin.Value) ||
                (unifiedPermissions.AllowApprovalProcessAdmin.HasValue && unifiedPermissions.AllowApprovalProcessAdmin.Value))
            {
                return true;
            }

            // The user's limiting-field values are always sent. The global limiting field is null
            // when the feature is disabled, so the filter applies only when the setting is on.
            var docPropsSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings();
            string[] userLimitingFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                .Select(fv => fv.FieldValue)
                .ToArray();

            ApprovalProcessStepCollection assignedSteps = new ApprovalProcessStepCollection();
            // The query is page 1 with size 500 and is restricted to this document, so only the
            // first 500 assigned steps are examined.
            assignedSteps.LoadByUserPaged(
                user.Id.Value,
                aps.DocumentId.Value,
                1,
                500,
                DocTypeFieldDataType.Text,
                new ApprovalProcessStep().es.Source,
                "OrderByMemberDeadline",
                null,
                false,
                !docPropsSettings.EnableFieldForLimitingPermissions
                    ? null
                    : docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions,
                userLimitingFieldValues,
                null,
                null);

            foreach (ApprovalProcessStep assignedStep in assignedSteps)
            {
                // The match is by step Id; other steps on the same document do not grant access to
                // this one.
                if (assignedStep.Id.HasValue && assignedStep.Id.Value == aps.Id.Value)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false only when the rejection lands on the first stage, the first-rejection
        /// setting is absent or false, and the step is not a single-routing group step with
        /// completions other than one by this user. A missing member or position allows the
        /// rejection.
        /// </summary>
        private bool IsFirstStageRejectAllowed(User user, ApprovalProcessStep aps, ApprovalProcess approvalProcess)
        {
            ApprovalProcessMember resolvedMember = aps.UpToApprovalProcessMemberByApprovalProcessMemberId;
            if (resolvedMember == null || !resolvedMember.Position.HasValue)
                return true;

            // A custom reject target counts only when the process enables custom positions.
            // Otherwise it stays null and the previous-member lookup uses its default target.
            int? rejectToPosition = null;
            if (approvalProcess.AllowCustomRejectToPositions.HasValue &&
                approvalProcess.AllowCustomRejectToPositions.Value)
            {
                rejectToPosition = resolvedMember.RejectToPosition;
            }

            // -1 means the previous position. For example, a member at position 3 with
            // RejectToPosition -1 targets position 2.
            if (rejectToPosition.HasValue && rejectToPosition.Value == -1)
                rejectToPosition = resolvedMember.Position.Value - 1;

            ApprovalProcessMember previousMember = new ApprovalProcessMember();
            // && binds tighter than ||. The stage counts as first when the target is position 0,
            // or when no previous member loads for this position and target.
            bool isFirstStage = rejectToPosition.HasValue && rejectToPosition.Value == 0
                || !previousMember.LoadPreviousMember(
                    aps.ApprovalProcessId.Value,
                    resolvedMember.Position.Value,
                    rejectToPosition);

            if (!isFirstStage)
                return true;

            bool isSingleMemberIndividualStepAfterSelfStart = true;
            // For a group with single routing, the flag stays true only when exactly one
            // completion exists and it belongs to this user. No completions, several, or another
            // user's completion leave rejection allowed.
            if (resolvedMember.TypeEnum == ApprovalProcessMember.MemberType.Group &&
                resolvedMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
            {
                ApprovalProcessStepCompletionCollection completions = new ApprovalProcessStepCompletionCollection();
                completions.LoadByStep(aps.Id.Value);

                List<Guid> completedUserIds = new List<Guid>();
                foreach (ApprovalProcessStepCompletion completion in completions)
                {
                    if (completion.UserId.HasValue)
                        completedUserIds.Add(completion.UserId.Value);
                }

                if (completedUserIds.Count != 1 || completedUserIds[0] != user.Id.Value)
                    isSingleMemberIndividualStepAfterSelfStart = false;
            }

            // A null AllowFirstRejection is treated the same as false.
            if (isSingleMemberIndividualStepAfterSelfStart &&
                (!approvalProcess.AllowFirstRejection.HasValue ||
                !approvalProcess.AllowFirstRejection.Value))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Administrators and doc-type admins may delete; otherwise the item must appear in the
        /// user's own coding query. The optional memo caches the doc-type admin result per doc type
        /// across calls. A cached false still falls through to the ownership query. An item without
        /// a doc type goes straight to that query.
        /// </summary>
        internal static bool UserCanDeleteCodingItem(User user, PostScanDocument psd, Dictionary<Guid, bool> docTypeAdminMemo = null)
        {
            if (user == null || !user.Id.HasValue || psd == null || !psd.Id.HasValue)
                return false;

            if (user.IsAdministrator())
                return true;

            if (psd.DocTypeId.HasValue)
            {
                bool isDocTypeAdmin;
                if (docTypeAdminMemo == null || !docTypeAdminMemo.TryGetValue(psd.DocTypeId.Value, out isDocTypeAdmin))
                {
                    DocTypePermission unifiedPermissions = DocTypePermission.GetUnifiedPermissions(
                        psd.DocTypeId.Value,
                        user.Id.Value,
                        null,
                        null,
                        null,
                        null);
                    isDocTypeAdmin = unifiedPermissions.AllowDocTypeAdmin.HasValue &&
                        unifiedPermissions.AllowDocTypeAdmin.Value;

                    if (docTypeAdminMemo != null)
                        docTypeAdminMemo[psd.DocTypeId.Value] = isDocTypeAdmin;
                }

                if (isDocTypeAdmin)
                    return true;
            }

            // Page 1 of size 1, restricted to this item's id: any returned row is enough.
            PostScanDocumentCollection ownedItems = new PostScanDocumentCollection();
            ownedItems.LoadByUserPaged(user.Id.Value, psd.Id.Value, 1, 1, DocTypeFieldDataType.Text,
                new PostScanDocument().es.Source, "CreatedUtc", null, false, null, null);

            return ownedItems.Count > 0;
        }

        /// <summary>
        /// True when the signatory is the user, or a user for whom this user is recorded as a
        /// substitute. A null substitute array gives false.
        /// </summary>
        public static bool UserOwnsSignatory(User user, SignatureSessionSignatory sss)
        {
            if (user == null || !user.Id.HasValue || sss == null || !sss.UserId.HasValue)
                return false;

            if (sss.UserId.Value == user.Id.Value)
                return true;

            Guid[] userIdsForWhichUserIsSubstitute = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);
            if (userIdsForWhichUserIsSubstitute == null)
                return false;

            return Array.IndexOf(userIdsForWhichUserIsSubstitute, sss.UserId.Value) >= 0;
        }

        /// <summary>
        /// A row whose UserId equals the user matches at once. Rows with another UserId or none are
        /// matched when a row loaded for the same document and user carries this row's Id.
        /// </summary>
        private bool UserOwnsWorkQueueItem(User user, WorkQueueDocument wqd)
        {
            if (user == null || !user.Id.HasValue || wqd == null || !wqd.Id.HasValue || !wqd.DocumentId.HasValue)
                return false;

            if (wqd.UserId.HasValue)
            {
                if (wqd.UserId.Value == user.Id.Value)
                    return true;
            }

            WorkQueueDocumentCollection duplicateRows = new WorkQueueDocumentCollection();
            duplicateRows.LoadAllByDocumentAndUser(wqd.DocumentId.Value, user.Id.Value);

            foreach (WorkQueueDocument duplicateRow in duplicateRows)
            {
                if (duplicateRow.Id.HasValue && duplicateRow.Id.Value == wqd.Id.Value)
                    return true;
            }

            return false;
        }
    }
}
