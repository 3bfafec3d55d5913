/*
 * Validates a same-type metadata commit for a document and turns it into a
 * DocumentMetadataUpdatePlan, without applying any change itself. PrepareSameTypeMetadataUpdate
 * checks these in order: the caller, edit permission, checkout state, submitted field ids, field
 * restrictions, field selections, entry-list values, optional bulk validation and approval-process
 * choices. PrepareSameTypeLineItems then validates any submitted line-item rows and attaches them
 * to the same plan. Both lock and reload the fields they check, then validate again against the
 * reloaded set. In these methods a refusal is raised as DocumentMetadataCommitRefusalException,
 * which carries the HTTP response built at that point. A small helper resolves the App_Data folder
 * and creates it if needed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Newtonsoft.Json;
using EntitySpaces.Core;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt;
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document operations.
    /// Endpoints: /api/react/documents
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Document Properties V2 audited same-type commit

        /// <summary>
        /// Validates the submitted scalar, field-selection, line-item and
        /// approval-process changes of a same-type metadata commit and builds
        /// the update plan that applies them.
        /// </summary>
        private DocumentMetadataUpdatePlan PrepareSameTypeMetadataUpdate(
            DocumentMetadataUpdateContext context,
            CommitDocumentPropertiesRequest request,
            Dictionary<Guid, Guid> approvalProcesses,
            Dictionary<Guid, Guid> approvalUsers,
            bool includeDocumentResponse)
        {
            // The signed-in user must be the actor recorded in the context; a missing user or a
            // different id is refused as Unauthorized before any document data is read.
            var user = GetCurrentUser();
            if (user == null || user.Id != context.Actor.Id)
            {
                throw new DocumentMetadataCommitRefusalException(
                    UnauthorizedError("Unauthorized"));
            }

            var document = context.Document;
            var permissions = DocTypePermission.GetUnifiedPermissions(
                document.DocTypeId.Value,
                user.Id.Value,
                document.Id.Value);
            // Only a value of exactly true passes, so any other value refuses the edit.
            if (permissions.AllowDocMetaEdit != true)
            {
                throw new DocumentMetadataCommitRefusalException(
                    ForbiddenError("You do not have permission to edit document fields"));
            }

            // The same settings object feeds the checkout check, both restriction checks, the
            // empty-value rule and line-item preparation.
            var settings = new DocPropsSettings();
            // Checkout blocks the commit only when updates during checkout are disallowed and at
            // least one checkout record exists for the document.
            if (!settings.AllowUpdateDuringCheckOut
                && document.DocumentCheckedOutCollectionByDocumentId.Count > 0)
            {
                throw new DocumentMetadataCommitRefusalException(Error(
                    "CHECKOUT_BLOCKED",
                    "This document is checked out and cannot be modified.",
                    HttpStatusCode.BadRequest));
            }

            var fields = new DocTypeFieldCollection();
            fields.LoadCaptureFieldsInOrder(document.DocTypeId.Value);

            // The submitted keys are validated against the document type's
            // capture fields before anything is locked.
            if (!DocumentPropertyCommitFieldPolicy.TryValidate(
                request.Fields,
                request.FieldSelections?.Keys,
                fields,
                useV2Commit: false,
                loadCommonFields: () => LoadDocumentPropertyNonLineFields(document.DocTypeId.Value),
                out var commonValues,
                out var commonFields))
            {
                throw new DocumentMetadataCommitRefusalException(
                    Error("INVALID_FIELD_ID", "A submitted field does not belong to this document type", HttpStatusCode.BadRequest));
            }

            // Lock the candidate fields, reload them and validate the
            // submission again against the reloaded set.
            var candidateFieldIds = commonValues.Keys
                .Concat(FieldSelectionApi.SubmittedFieldIds(commonFields, request.FieldSelections))
                .Distinct()
                .ToArray();
            // Locking happens only when there is at least one candidate id. Because of Distinct,
            // scalar ids {A,B} and selection ids {B,C} give [A,B,C]. With no candidates, fields
            // stays the capture set and the first validation's outputs are used.
            if (candidateFieldIds.Length > 0)
            {
                // fields becomes the locked, reloaded collection. Validating the same submission
                // again against it catches a field removed between the first load and the lock,
                // and reports it with its own message.
                fields = commonFields.LockAndReloadForFieldSelectionUpdate(candidateFieldIds);
                if (!DocumentPropertyCommitFieldPolicy.TryValidate(
                    request.Fields,
                    request.FieldSelections?.Keys,
                    fields,
                    useV2Commit: false,
                    loadCommonFields: () => LoadDocumentPropertyNonLineFields(document.DocTypeId.Value),
                    out commonValues,
                    out commonFields))
                {
                    throw new DocumentMetadataCommitRefusalException(
                        Error("INVALID_FIELD_ID", "A submitted field is no longer available on this document type", HttpStatusCode.BadRequest));
                }
            }
            // Only scalar values are screened here; line-item cells are screened in
            // PrepareSameTypeLineItems.
            var unsafeFieldResult = RejectUnsafeFieldValues(commonValues.Values);
            if (unsafeFieldResult != null)
            {
                throw new DocumentMetadataCommitRefusalException(unsafeFieldResult);
            }

            // Field restrictions, including the Auto Capture date restriction,
            // are checked before any change is applied.
            var restrictionResult = ValidateDocumentPropertyFieldRestrictions(
                document.Id.Value,
                user.Id.Value,
                settings,
                candidateFieldIds,
                commonFields.Cast<DocTypeField>()
                    .Where(field => field.Id.HasValue)
                    .ToDictionary(field => field.Id.Value),
                enforceAutoCaptureDateRestriction: true);
            // A non-null result is already a Forbidden response; candidateFieldIds includes
            // selection field ids, so those fields are restricted too.
            if (restrictionResult != null)
            {
                throw new DocumentMetadataCommitRefusalException(restrictionResult);
            }
            string frozenApprovalError;
            // effective is built from the original values and the submitted ones. The selection,
            // entry-list and bulk validations below use it as context.
            var effective = ReactApiController.BuildEffectiveFieldValues(context.OriginalFields, commonValues);
            var selections = FieldSelectionApi.Prepare(
                commonFields, commonValues, request.FieldSelections, context.OriginalSelections,
                effective);
            selections.ValidateForWrite();
            // Each snapshot's projection replaces that field's value in both commonValues and
            // effective, so later checks and the stored scalar see the projected text rather than
            // any raw submitted value.
            foreach (var selection in selections.Snapshots)
            {
                commonValues[selection.Key] = selection.Value.Projection;
                effective[selection.Key] = selection.Value.Projection;
            }
            // The entry-list check sees effective values that already include the projections.
            var choiceProjectionResult = ValidateEntryListFieldValues(
                commonFields, selections.LegacyValuesToValidate(commonValues),
                effective);
            if (choiceProjectionResult != null)
            {
                throw new DocumentMetadataCommitRefusalException(choiceProjectionResult);
            }
            // Both the empty-value rule and full field validation run only when the request asks
            // for bulk validation.
            if (request.EnforceBulkValidation)
            {
                // A null or empty value counts as clearing; when clearing is not allowed, a single
                // such value refuses the whole commit.
                if (!settings.AllowEmptyValues && commonValues.Any(pair => string.IsNullOrEmpty(pair.Value)))
                {
                    throw new DocumentMetadataCommitRefusalException(Error(
                        "CLEAR_NOT_ALLOWED", "Field clearing is not enabled", HttpStatusCode.BadRequest));
                }
                // The id set comes from fields. That is the locked reload when candidates existed,
                // and otherwise the original capture fields.
                var violations = DocumentPropertyFieldValidation.Validate(
                    commonFields, commonValues,
                    effective,
                    document.Id.Value,
                    new HashSet<Guid>(fields.Cast<DocTypeField>().Where(field => field.Id.HasValue).Select(field => field.Id.Value)));
                if (violations.Count > 0)
                {
                    // The message names only the first violation, prefixed by its field name when
                    // it has one, while validationErrors carries every violation.
                    var first = violations[0];
                    throw new DocumentMetadataCommitRefusalException(Content(
                        HttpStatusCode.BadRequest,
                        new
                        {
                            error = new
                            {
                                code = "FIELD_VALIDATION_ERROR",
                                message = string.IsNullOrEmpty(first.FieldName)
                                    ? first.Message : first.FieldName + ": " + first.Message,
                                validationErrors = violations
                            }
                        }));
                }
            }

            // The parsed maps are checked together with the raw string map from the request, so a
            // user keyed to an unselected or unparsable group is caught.
            if (!ValidateApprovalProcessSelections(
                document.DocTypeId.Value, approvalProcesses, approvalUsers,
                request.ApprovalProcessUsers, out frozenApprovalError))
            {
                throw new DocumentMetadataCommitRefusalException(Error(
                    "INVALID_APPROVAL_ASSIGNMENT", frozenApprovalError,
                    HttpStatusCode.BadRequest));
            }
            // The plan holds validated values and deferred delegates that close over selections,
            // commonFields, commonValues and effective. HasStructuredChanges is true when any
            // snapshot is new or differs in content from its original. DeferEmptyFolderCleanup is
            // the inverse of includeDocumentResponse, and AuditAddress is null when there is no
            // current request.
            var plan = new DocumentMetadataUpdatePlan
            {
                ValidatedScalarValues = commonValues,
                StructuredFieldIds = new HashSet<Guid>(selections.Snapshots.Keys),
                HasStructuredChanges = selections.Snapshots.Any(
                    pair => !context.OriginalSelections.ContainsKey(pair.Key)
                        || !FieldSelectionValue.ContentEquals(
                            context.OriginalSelections[pair.Key], pair.Value)),
                ApplyStructuredSelections = target => selections.ApplyTo(target),
                ApprovalProcesses = approvalProcesses,
                ApprovalUsers = approvalUsers,
                EnrichVersionFields = history => DocumentPropertyFieldValidation.AddApprovalProcessNames(
                    history, approvalProcesses, approvalUsers),
                UpdateFieldChoices = () => selections.UpdateChoices(
                    commonFields, commonValues,
                    effective),
                UseFilingRules = request.UseFilingRules,
                DeferEmptyFolderCleanup = !includeDocumentResponse,
                AuditAddress = HttpContext.Current?.Request?.UserHostAddress
            };

            // A null row list leaves HasLineItemChanges and ApplyLineItems untouched on the plan.
            if (request.LineItemRows != null)
            {
                PrepareSameTypeLineItems(context, request.LineItemRows, settings, plan);
            }

            return plan;
        }

        /// <summary>
        /// Validates line-item rows, where each row maps field-id strings to cell text, against the
        /// type's line-item fields. It then sets HasLineItemChanges and ApplyLineItems on the plan.
        /// The position of a row in the list becomes its row index.
        /// </summary>
        private void PrepareSameTypeLineItems(
            DocumentMetadataUpdateContext context,
            List<Dictionary<string, string>> rows,
            DocPropsSettings settings,
            DocumentMetadataUpdatePlan plan)
        {
            var fields = new DocTypeFieldCollection();
            fields.LoadByDocTypeIdAndFieldType(
                context.Document.DocTypeId.Value,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.LineItem);
            var byId = fields.Cast<DocTypeField>()
                .Where(field => field.Id.HasValue)
                .ToDictionary(field => field.Id.Value);
            var submittedIds = new HashSet<Guid>();
            foreach (var row in rows)
            {
                // A null row refuses the commit rather than being skipped.
                if (row == null)
                {
                    throw new DocumentMetadataCommitRefusalException(Error(
                        "INVALID_LINE_ITEMS", "A submitted line-item row is invalid", HttpStatusCode.BadRequest));
                }

                foreach (var cell in row)
                {
                    // Every key must parse as a Guid and name a line-item field of this type; one
                    // bad key refuses the whole commit.
                    if (!Guid.TryParse(cell.Key, out var fieldId) || !byId.ContainsKey(fieldId))
                    {
                        throw new DocumentMetadataCommitRefusalException(Error(
                            "INVALID_FIELD_ID", "A submitted line-item field does not belong to this document type", HttpStatusCode.BadRequest));
                    }

                    submittedIds.Add(fieldId);
                }
            }

            // Lock the line-item fields, reload them and reject any submitted
            // field that is no longer available.
            if (byId.Count > 0)
            {
                // All line-item fields of the type are locked, not only the submitted ones,
                // because every field receives a value for every row below. The collection is then
                // rebuilt by a fresh load, and the lock call's return value is not used.
                fields.LockAndReloadForFieldSelectionUpdate(byId.Keys);
                fields = new DocTypeFieldCollection();
                fields.LoadByDocTypeIdAndFieldType(
                    context.Document.DocTypeId.Value,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.LineItem);
                byId = fields.Cast<DocTypeField>()
                    .Where(field => field.Id.HasValue)
                    .ToDictionary(field => field.Id.Value);
                // A field that was submitted but no longer exists after the reload is refused.
                if (submittedIds.Any(id => !byId.ContainsKey(id)))
                {
                    throw new DocumentMetadataCommitRefusalException(Error(
                        "INVALID_FIELD_ID", "A submitted line-item field is no longer available", HttpStatusCode.BadRequest));
                }
            }

            // Every cell of every row is screened for unsafe content.
            var unsafeResult = RejectUnsafeFieldValues(rows.SelectMany(row => row.Values));
            if (unsafeResult != null)
            {
                throw new DocumentMetadataCommitRefusalException(unsafeResult);
            }
            // This first check covers every submitted id, whether or not its value changed.
            var restrictionResult = ValidateDocumentPropertyFieldRestrictions(
                context.Document.Id.Value, context.Actor.Id.Value, settings, submittedIds, byId, true);
            if (restrictionResult != null)
            {
                throw new DocumentMetadataCommitRefusalException(restrictionResult);
            }

            // Every line-item field gets a value store, including fields that no row mentions.
            var values = byId.Keys.ToDictionary(id => id, _ => new DocumentPropertiesCommon.LineItemsFieldValues());
            for (var rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                var row = rows[rowIndex];
                foreach (var fieldId in byId.Keys)
                {
                    // A missing cell yields a default pair with a null Key, which stores an empty
                    // string. For example, with fields A and B, rows [{A:"5"},{B:"x"}] give A =
                    // "5","" and B = "","x".
                    var cell = row.FirstOrDefault(entry => Guid.TryParse(entry.Key, out var parsedId) && parsedId == fieldId);
                    values[fieldId].SetValue(rowIndex, rowIndex.ToString(), string.IsNullOrEmpty(cell.Key) ? string.Empty : cell.Value ?? string.Empty);
                }
            }

            // crossRow maps each field id to the XML text for its whole column, ready to compare
            // with the stored values.
            var crossRow = DocumentPropertiesCommon.ConvertLineItemFieldsToXml(fields, values);
            var original = context.Document.GetFieldsAndValues(DocTypeFieldLineItemType.LineItem);
            // A column counts as changed only when its XML differs ordinally from the original,
            // with null and absent both treated as empty text.
            var changedIds = crossRow
                .Where(pair => !string.Equals(
                    original.TryGetValue(pair.Key, out var originalValue) ? originalValue ?? string.Empty : string.Empty,
                    pair.Value ?? string.Empty,
                    StringComparison.Ordinal))
                .Select(pair => pair.Key)
                .ToArray();
            // Changed ids can include fields absent from every row, for example when the row count
            // changes, so restrictions are checked again for them.
            var changedRestrictionResult = ValidateDocumentPropertyFieldRestrictions(
                context.Document.Id.Value, context.Actor.Id.Value, settings, changedIds, byId, true);
            if (changedRestrictionResult != null)
            {
                throw new DocumentMetadataCommitRefusalException(changedRestrictionResult);
            }

            // ApplyLineItems stores the full value set even when nothing changed;
            // HasLineItemChanges is what reports a difference.
            plan.HasLineItemChanges = changedIds.Length > 0;
            plan.ApplyLineItems = target => DocumentPropertiesCommon.StoreLineItemData(target, fields, values);
        }

        /// <summary>
        /// Converts the restriction text into a Forbidden result; null means no restriction was
        /// hit.
        /// </summary>
        private IHttpActionResult ValidateDocumentPropertyFieldRestrictions(
            Guid documentId,
            Guid userId,
            DocPropsSettings settings,
            IEnumerable<Guid> submittedIds,
            IDictionary<Guid, DocTypeField> fields,
            bool enforceAutoCaptureDateRestriction)
        {
            var error = DocumentPropertyFieldValidation.RestrictionError(
                documentId, userId, settings, submittedIds, fields, enforceAutoCaptureDateRestriction);
            return error == null ? null : ForbiddenError(error);
        }

        /// <summary>
        /// Returns false with a message for the first rule broken. approvalProcesses maps group id
        /// to member-process id, where Guid.Empty means cleared. approvalUsers maps group id to a
        /// chosen user id.
        /// </summary>
        private static bool ValidateApprovalProcessSelections(
            Guid docTypeId,
            IDictionary<Guid, Guid> approvalProcesses,
            IDictionary<Guid, Guid> approvalUsers,
            IDictionary<string, string> rawApprovalUsers,
            out string error)
        {
            error = null;
            if (rawApprovalUsers != null)
            {
                // Every raw key must parse as a Guid that is also a selected group.
                foreach (var raw in rawApprovalUsers)
                {
                    if (!Guid.TryParse(raw.Key, out var parsedProcessId)
                        || !approvalProcesses.ContainsKey(parsedProcessId))
                    {
                        error = "An approval-process user was supplied without its process selection";
                        return false;
                    }
                }
            }

            // With no process selections, the check passes only when no users were supplied
            // either.
            if (approvalProcesses.Count == 0)
            {
                if (approvalUsers.Count == 0)
                {
                    return true;
                }

                error = "An approval-process user was supplied without its process selection";
                return false;
            }
            // The ids of groups that can be assigned to this document type form the allowed set.
            var allowedGroups = new ApprovalProcessGroupCollection();
            allowedGroups.LoadForAssignmentByDocType(docTypeId);
            var allowedIds = new HashSet<Guid>();
            foreach (ApprovalProcessGroup group in allowedGroups)
            {
                if (group.Id.HasValue)
                {
                    allowedIds.Add(group.Id.Value);
                }
            }

            // Each selection must name an assignable group and one of its
            // member processes. A process that starts with a single-user group
            // requires an active user of that group; any other process accepts
            // no user assignment.
            foreach (var selection in approvalProcesses)
            {
                if (!allowedIds.Contains(selection.Key))
                {
                    error = "The approval-process group is not assignable to the selected document type";
                    return false;
                }

                approvalUsers.TryGetValue(selection.Key, out var selectedUserId);
                // A Guid.Empty selection clears that group, and a cleared group may not carry a
                // user.
                if (selection.Value == Guid.Empty)
                {
                    if (approvalUsers.ContainsKey(selection.Key))
                    {
                        error = "A cleared approval process cannot include a user assignment";
                        return false;
                    }

                    continue;
                }

                // The member record must exist, belong to the submitted group and reference an
                // approval process.
                var memberProcess = new ApprovalProcessGroupMember();
                if (!memberProcess.LoadByPrimaryKey(selection.Value)
                    || memberProcess.ApprovalProcessGroupId != selection.Key
                    || !memberProcess.ApprovalProcessId.HasValue)
                {
                    error = "The approval-process selection does not belong to its submitted group";
                    return false;
                }

                var process = new ApprovalProcessMember();
                // A process is treated as user-only when its starting member loads, is a group and
                // routes to a single user.
                var isUserOnlyGroup = process.LoadStartingMemberByApprovalProcess(
                        memberProcess.ApprovalProcessId.Value)
                    && process.TypeEnum == ApprovalProcessMember.MemberType.Group
                    && process.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single;

                if (isUserOnlyGroup)
                {
                    // The selected user must be a member of the starting group
                    // and must exist and not be disabled.
                    if (!approvalUsers.TryGetValue(selection.Key, out var activeUserId)
                        || !process.UserIsMember(activeUserId))
                    {
                        error = "Select an active member of the starting approval group";
                        return false;
                    }

                    var selectedUser = new User();
                    if (!selectedUser.LoadByPrimaryKey(activeUserId)
                        || selectedUser.Disabled == true)
                    {
                        error = "The selected approval-process user is unavailable";
                        return false;
                    }
                    continue;
                }

                // A process that is not user-only rejects any user assignment.
                if (approvalUsers.ContainsKey(selection.Key))
                {
                    error = "This approval process does not accept a single-user assignment";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Carries the refusal response out of the preparation methods; Result holds the response
        /// built where the refusal happened.
        /// </summary>
        private sealed class DocumentMetadataCommitRefusalException : Exception
        {
            public DocumentMetadataCommitRefusalException(IHttpActionResult result)
            {
                Result = result;
            }

            public IHttpActionResult Result { get; }
        }

        #endregion Document Properties V2 audited same-type commit
        #region Private Helper Methods

        /// <summary>
        /// Gets the App_Data directory, creating it when it is missing.
        /// </summary>
        private static string GetAppDataDirectory()
        {
            // MapPath depends on a current HttpContext, and CreateDirectory also creates any
            // missing parent folders.
            var path = HttpContext.Current.Server.MapPath("~/App_Data");
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }
            return path;
        }

        #endregion
    }
}
