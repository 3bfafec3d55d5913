/*
 * Turns an update request into a DocumentMetadataUpdatePlan without writing anything. It checks
 * the principal's access, locks and reloads the document type's non-line-item field definitions,
 * and maps each submitted field to a definition. It then splits the fields into formatted scalar
 * values and selection mutations. Checkout, edit-restriction, empty-value, choice-list and field
 * validations all run against an "effective" map: the original values with the changes laid over
 * them. The caller runs the plan's delegates later. Fields is enumerated without a null check, so
 * the request is expected to have passed ValidateShape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    public static class IntegrationMetadataApi
    {
        public static DocumentMetadataUpdatePlan Prepare(
            Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationPrincipal principal,
            DocumentMetadataUpdateContext context,
            IntegrationMetadataUpdateRequest request,
            string address)
        {
            // Access is checked before any field definitions are loaded or locked.
            Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager.ValidateDocumentUpdateAccess(
                principal,
                context.Document);

            var managedFields = new DocTypeFieldCollection();
            managedFields.LoadByDocTypeIdAndFieldType(
                context.Document.DocTypeId.Value,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem);
            // Locks the definitions named by the submitted ids.
            managedFields.LockAndReloadForFieldSelectionUpdate(request.Fields.Select(
                @field => @field.FieldId));

            // Reload the field definitions after locking them, before
            // mutating anything.
            var fields = new DocTypeFieldCollection();
            fields.LoadByDocTypeIdAndFieldType(
                context.Document.DocTypeId.Value,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem);
            // Keys are the ids as submitted and values are definition ids. Two submitted ids that
            // resolve to the same definition are caught by the changedFieldIds check below.
            var submittedFieldIds = fields.BuildSubmittedNonLineItemFieldIdMap();
            // Definitions without an Id are left out, so they can never be matched.
            var metadataFieldsById = fields
                .Cast<DocTypeField>()
                .Where(@field => @field.Id.HasValue)
                .ToDictionary(@field => @field.Id.Value);
            var scalarValues = new Dictionary<Guid, string>();
            // Keyed by the definition id in "D" string form, because that is the form
            // FieldSelectionApi.Prepare receives.
            var selectionRequests = new Dictionary<string, FieldSelectionMutationRequest>();
            var changedFieldIds = new HashSet<Guid>();
            foreach (IntegrationMetadataFieldUpdate @field in request.Fields)
            {
                Guid submittedId;
                DocTypeField definition;
                // Rejects, in order: an unknown submitted id, a resolved id with no loaded
                // definition, a second identifier for an already changed field, and an
                // auto-increment field.
                if (!submittedFieldIds.TryGetValue(@field.FieldId, out submittedId)
                    || !metadataFieldsById.TryGetValue(submittedId, out definition)
                    || !changedFieldIds.Add(submittedId)
                    || definition.AutoIncrement.GetValueOrDefault())
                {
                    throw Invalid("A field is unavailable, read-only, or was submitted using more than one identifier.");
                }

                if (@field.Selection != null)
                {
                    IntegrationMetadataSelectionUpdate update = @field.Selection;
                    // Selection fields skip scalar formatting entirely; the selection plan turns
                    // them into values later.
                    selectionRequests[submittedId.ToString("D")] = new FieldSelectionMutationRequest()
                    {
                        Operation = update.Operation,
                        ExpectedRevision = update.ExpectedRevision,
                        DefinitionToken = update.DefinitionToken,
                        Items = update.Items,
                        ConfirmedSavedItems = update.ConfirmedSavedItems,
                    };
                    continue;
                }

                // A multiple-selection field can only be changed through a selection operation,
                // never through a scalar value.
                if (FieldSelectionApi.IsMultiple(definition))
                    throw Invalid("Use an explicit selection operation for a multiple-selection field.");
                try
                {
                    // Add cannot meet a duplicate key here, because changedFieldIds has already
                    // rejected repeats.
                    scalarValues.Add(submittedId,
                        IntegrationTypedValueFormatter.Format(
                            definition,
                            @field.ValueType,
                            @field.Value));
                }
                catch (ArgumentException exception)
                {
                    // A formatting error becomes a 400 whose message starts with the display name,
                    // or the internal name when there is no display name.
                    throw Invalid((definition.DisplayName ?? definition.Name)
                        + ": " + exception.Message);
                }
            }

            // Checked only after every field has been mapped, so bad field input is reported as
            // 400 before a checkout conflict (409).
            DocPropsSettings settings = new DocPropsSettings();
            if (!settings.AllowUpdateDuringCheckOut
                && context.Document.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                throw new IntegrationMetadataValidationException("checkout_blocked",
                    "This document is checked out and cannot be modified.",
                    HttpStatusCode.Conflict);
            // Returns null when editing is allowed; any message becomes a 403
            // "field_edit_restricted".
            string restriction = DocumentPropertyFieldValidation.RestrictionError(
                context.Document.Id.Value,
                context.Actor.Id.Value,
                settings,
                changedFieldIds,
                metadataFieldsById,
                true);
            if (restriction != null)
                throw new IntegrationMetadataValidationException(
                    "field_edit_restricted",
                    restriction,
                    HttpStatusCode.Forbidden);

            // Starts as a copy of the original values with the new scalars laid over them;
            // selection projections are added after the selection plan is built.
            Dictionary<Guid, string> effective = new Dictionary<Guid, string>(context.OriginalFields);
            foreach (KeyValuePair<Guid, string> value in scalarValues)
                effective[value.Key] = value.Value;
            FieldSelectionWritePlan selectionPlan = FieldSelectionApi.Prepare(
                fields,
                scalarValues,
                selectionRequests,
                context.OriginalSelections,
                effective,
                false);
            // Once the plan is validated, each selection's string projection goes into both
            // scalarValues and effective, so the empty-value, choice-list and field checks see
            // selection fields as well.
            selectionPlan.ValidateForWrite();
            foreach (KeyValuePair<Guid, FieldSelectionValue> selection in selectionPlan.Snapshots)
            {
                scalarValues[selection.Key] = selection.Value.Projection;
                effective[selection.Key] = selection.Value.Projection;
            }
            // Applies only to changed fields. A changed field missing from effective counts as
            // empty, so it is rejected when empty values are not allowed.
            if (!settings.AllowEmptyValues
                && changedFieldIds.Any(id => string.IsNullOrEmpty(
                    effective.ContainsKey(id) ? effective[id] : null)))
                throw Invalid("Clearing document fields is not enabled.");

            // Only values that differ from the originals are checked for choice lists and field
            // rules.
            Dictionary<Guid, string> changedLegacyValues = FieldSelectionApi.ChangedLegacyValues(
                fields,
                scalarValues,
                context.OriginalFields);
            var choiceErrors = fields.ValidateEntryListValues(
                selectionPlan.LegacyValuesToValidate(changedLegacyValues),
                effective);
            if (choiceErrors.Count > 0)
                throw Invalid("A value is not available in its configured choice list.");

            // Capture field ids are passed to Validate together with the changed values.
            var captureFields = new DocTypeFieldCollection();
            captureFields.LoadCaptureFieldsInOrder(context.Document.DocTypeId.Value);
            HashSet<Guid> captureFieldIds = new HashSet<Guid>(captureFields
                .Cast<DocTypeField>()
                .Where(@field => @field.Id.HasValue)
                .Select(@field => @field.Id.Value));
            var validationErrors = DocumentPropertyFieldValidation.Validate(
                fields,
                changedLegacyValues,
                effective,
                context.Document.Id.Value,
                captureFieldIds);
            // Only the first validation error is reported.
            if (validationErrors.Count > 0)
                throw Invalid(validationErrors[0].FieldName + ": " + validationErrors[0].Message);

            // HasStructuredChanges is true when any selection snapshot has no original or differs
            // in content. The delegates capture fields, scalarValues, effective and selectionPlan,
            // so they act on the state validated here when the caller runs them.
            return new DocumentMetadataUpdatePlan()
            {
                ValidatedScalarValues = scalarValues,
                StructuredFieldIds = new HashSet<Guid>(selectionPlan.Snapshots.Keys),
                HasStructuredChanges = selectionPlan.Snapshots.Any(pair =>
                    !context.OriginalSelections.ContainsKey(pair.Key)
                    || !FieldSelectionValue.ContentEquals(
                        context.OriginalSelections[pair.Key], pair.Value)),
                ApplyStructuredSelections = document =>
                    selectionPlan.ApplyTo(document, false),
                UpdateFieldChoices = () =>
                    selectionPlan.UpdateChoices(fields, scalarValues, effective),
                EnrichVersionFields = version =>
                    DocumentPropertyFieldValidation.AddApprovalProcessNames(
                        version,
                        context.OriginalApprovalProcesses,
                        context.OriginalApprovalUsers),
                RequireJournalForFiling = true,
                AuditAddress = address,
            };
        }

        /// <summary>
        /// Same code and status as the request policy's shape errors, so callers see one error type
        /// for both stages.
        /// </summary>
        private static IntegrationMetadataValidationException Invalid(string message)
        {
            return new IntegrationMetadataValidationException("invalid_metadata_update",
                message, HttpStatusCode.BadRequest);
        }
    }
}
