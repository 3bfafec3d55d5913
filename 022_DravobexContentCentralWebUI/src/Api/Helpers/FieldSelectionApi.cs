/*
 * Static helpers that carry multi-select list field selections between the web API and the
 * business objects. They decide which fields take multiple selections, map stored values to DTOs,
 * copy snapshots between document types by field name, and read submitted mutation JSON. Prepare
 * checks each mutation against the field's current configuration and applies it to a stored or
 * capture baseline. It then writes the resulting projection back into the caller's submitted and
 * effective dictionaries, so callers must expect both to be changed. Failures become
 * FieldSelectionApiException values carrying a field id, name, error code and HTTP status.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.DocumentDetail;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    public static class FieldSelectionApi
    {
        /// <summary>
        /// A null field yields false because the null-conditional comparison gives false. Unset
        /// flags count as off for entry list and multi-select, but count as allowed for line item
        /// and multi-line text.
        /// </summary>
        public static bool IsMultiple(DocTypeField field)
        {
            return field?.UseEntryList == true
                && field.AllowMultiSelect == true
                && field.IsLineItem != true
                && field.MultiLineText != true;
        }

        /// <summary>
        /// Returns null for any field that is not multi-select, so only such fields get selection
        /// metadata. A null value is treated as an empty raw value.
        /// </summary>
        public static FieldSelectionValueDto Map(DocTypeField field, FieldSelectionValue value)
        {
            if (!IsMultiple(field))
                return null;
            value ??= FieldSelectionValue.FromRaw(string.Empty);
            // The revision is written in the hyphenated "D" form, the only form Prepare accepts
            // back as an expected revision. The token lets the client echo the configuration it
            // saw.
            return new FieldSelectionValueDto
            {
                Representation = value.Representation == FieldSelectionRepresentation.SelectionsV1 ? "selectionsV1" : "legacyRaw",
                Revision = value.Revision?.ToString("D"),
                RawValue = value.RawValue,
                Entries = value.Entries.Select(entry => new FieldSelectionEntryDto
                {
                    Kind = entry.Kind == FieldSelectionEntryKind.Literal ? "literal" : "retainedLegacy",
                    Value = entry.Value
                }).ToArray(),
                LiteralCount = value.LiteralCount,
                HasRetainedLegacy = value.HasRetainedLegacy,
                DefinitionToken = DefinitionToken(field)
            };
        }

        /// <summary>
        /// Copies selection snapshots from a stored source by field name without trusting the source's
        /// field identifiers.
        /// </summary>
        public static Dictionary<Guid, FieldSelectionValue> ProjectByName(
            Guid sourceDocTypeId,
            DocTypeFieldCollection destination,
            IDictionary<Guid, FieldSelectionValue> source)
        {
            // Only the source type's non-line-item fields are loaded, so line-item values in the
            // source are never copied.
            var sourceFields = new DocTypeFieldCollection();
            sourceFields.LoadByDocTypeIdAndFieldType(sourceDocTypeId,
                Dravobex.ContentCentral.BusinessObjects.DocTypeFieldType.All,
                Dravobex.ContentCentral.BusinessObjects.DocTypeFieldLineItemType.NonLineItem);
            // Names match case-insensitively under the current culture, and a null name becomes
            // the empty key. When names repeat, the first field's id wins; fields without an id
            // are left out.
            var sourceIdsByName = sourceFields
                .Cast<DocTypeField>()
                .Where(field => field.Id.HasValue)
                .GroupBy(field => field.Name ?? string.Empty, StringComparer.CurrentCultureIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First().Id.Value, StringComparer.CurrentCultureIgnoreCase);
            var result = new Dictionary<Guid, FieldSelectionValue>();
            // Example: source field "Color" with id A holds value V, and destination field "color"
            // has id B; the result gets B mapped to V. Destination fields with no name match, or
            // whose matched id has no source value, are left out.
            foreach (DocTypeField field in destination)
            {
                if (field.Id.HasValue
                    && sourceIdsByName.TryGetValue(field.Name ?? string.Empty, out Guid sourceId)
                    && source.TryGetValue(sourceId, out FieldSelectionValue value))
                {
                    result[field.Id.Value] = value;
                }
            }
            return result;
        }

        /// <summary>
        /// Blank input returns null, which the other methods treat as no mutations.
        /// </summary>
        public static Dictionary<string, FieldSelectionMutationRequest> Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                return null;
            try
            {
                return JsonConvert.DeserializeObject<Dictionary<string, FieldSelectionMutationRequest>>(json);
            }
            catch (JsonException)
            {
                // Malformed JSON is reported as INVALID_SELECTIONS with no field id or name.
                throw Invalid(null, string.Empty, "INVALID_SELECTIONS", "The submitted selections could not be read.");
            }
        }
        /// <summary>
        /// This is a lazy iterator, so an invalid key throws only when the sequence is enumerated,
        /// not when the method is called.
        /// </summary>
        public static IEnumerable<Guid> SubmittedFieldIds(
            DocTypeFieldCollection fields,
            IDictionary<string, FieldSelectionMutationRequest> mutations)
        {
            // Submitted field ids are translated to definition field ids through the map built
            // from the non-line-item fields.
            var submittedToDefinitionFieldIds = fields.BuildSubmittedNonLineItemFieldIdMap();
            foreach (string key in (mutations ?? new Dictionary<string, FieldSelectionMutationRequest>()).Keys)
            {
                // Any key that is not a GUID, or that is missing from the map, fails the whole
                // enumeration with INVALID_FIELD_ID.
                if (!Guid.TryParse(key, out Guid id) || !submittedToDefinitionFieldIds.TryGetValue(id, out Guid definitionFieldId))
                    throw Invalid(null, string.Empty, "INVALID_FIELD_ID", "A selection field does not belong to the selected document type.");
                yield return definitionFieldId;
            }
        }

        /// <summary>
        /// Returns, keyed by definition id, the submitted values that differ from the original
        /// values.
        /// </summary>
        public static Dictionary<Guid, string> ChangedLegacyValues(
            DocTypeFieldCollection fields,
            IDictionary<Guid, string> submitted,
            IDictionary<Guid, string> original)
        {
            var submittedToDefinitionFieldIds = fields.BuildSubmittedNonLineItemFieldIdMap();
            var result = new Dictionary<Guid, string>();
            foreach (var value in submitted)
            {
                // Unlike SubmittedFieldIds, unknown submitted ids are skipped here instead of
                // rejected.
                if (!submittedToDefinitionFieldIds.TryGetValue(value.Key, out Guid fieldId))
                    continue;
                // Null and empty count as equal. The ordinal comparison makes a case-only change
                // count as changed, and a field absent from the original always counts as changed.
                if (original.TryGetValue(fieldId, out string baselineValue)
                    && string.Equals(baselineValue ?? string.Empty, value.Value ?? string.Empty, StringComparison.Ordinal))
                    continue;
                // The submitted value is stored as given, so it may be null.
                result[fieldId] = value.Value;
            }
            return result;
        }

        public static FieldSelectionWritePlan Prepare(
            DocTypeFieldCollection fields,
            IDictionary<Guid, string> submitted,
            IDictionary<string, FieldSelectionMutationRequest> mutations,
            IDictionary<Guid, FieldSelectionValue> current,
            IDictionary<Guid, string> effective,
            bool freshCapture = false)
        {
            var plan = new FieldSelectionWritePlan { Definitions = fields, EffectiveValues = effective };
            // Line-item fields and fields without an id are not mapped here. ToDictionary throws
            // if two fields share an id.
            current ??= new Dictionary<Guid, FieldSelectionValue>();
            var byId = fields.Cast<DocTypeField>().Where(field => field.Id.HasValue && field.IsLineItem != true)
                .ToDictionary(field => field.Id.Value);
            var submittedToDefinitionFieldIds = fields.BuildSubmittedNonLineItemFieldIdMap();
            // The multi-select setting is read only when there is at least one mutation; a null or
            // empty mutation set leaves this false.
            var multipleSelectionsAreAllowed = mutations?.Count > 0 && new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings().AllowMultipleSelectionDropDownLists;

            // Marks submitted keys whose value equals the stored raw value. These keys are used as
            // submitted and are not translated to definition ids.
            foreach (var value in submitted)
            {
                if (current.TryGetValue(value.Key, out FieldSelectionValue baseline) && string.Equals(value.Value ?? string.Empty, baseline.RawValue, StringComparison.Ordinal))
                    plan.Unchanged.Add(value.Key);
            }

            foreach (var mutation in mutations ?? new Dictionary<string, FieldSelectionMutationRequest>())
            {
                if (!Guid.TryParse(mutation.Key, out var submittedId) || !submittedToDefinitionFieldIds.TryGetValue(submittedId, out var id) || !byId.ContainsKey(id))
                    throw Invalid(null, string.Empty, "INVALID_FIELD_ID", "A selection field does not belong to the selected document type.");
                var field = byId[id]; var request = mutation.Value;
                // Two different submitted ids can map to the same definition id, so a repeat is
                // caught by definition id.
                if (plan.Snapshots.ContainsKey(id)) throw Invalid(id, field.Name, "INVALID_SELECTIONS", "A field was submitted more than once.");
                if (!IsMultiple(field) || !multipleSelectionsAreAllowed) throw Invalid(id, field.Name, "FIELD_CONFIGURATION_CHANGED", "This field no longer supports multiple selections. Reload the fields and try again.");
                if (request == null || request.Items == null) throw Invalid(id, field.Name, "INVALID_SELECTIONS", "Select the values to save, or choose Clear.");
                if (request.Items.Any(string.IsNullOrEmpty)) throw Invalid(id, field.Name, "INVALID_SELECTIONS", "A selection cannot be empty.");
                // The token is optional, but a stale one fails with 409 Conflict instead of 400,
                // telling the client to reload the configuration.
                if (!string.IsNullOrEmpty(request.DefinitionToken) && request.DefinitionToken != DefinitionToken(field)) throw Invalid(id, field.Name, "FIELD_CONFIGURATION_CHANGED", "This field configuration changed. Reload the fields and try again.", HttpStatusCode.Conflict);
                Guid? revision = null;
                if (request.ExpectedRevision != null)
                {
                    // Only the hyphenated "D" form that Map produces is accepted.
                    if (!Guid.TryParseExact(request.ExpectedRevision, "D", out var parsed))
                        throw Invalid(id, field.Name, "INVALID_SELECTIONS", "The selection revision is invalid. Reload the fields and try again.");
                    revision = parsed;
                }
                // A field with no stored value starts from an empty baseline.
                FieldSelectionValue existing = current.TryGetValue(id, out var value) ? value : FieldSelectionValue.FromRaw(string.Empty);
                // Client-supplied baselines are accepted only during a fresh capture; otherwise
                // the baseline must come from the stored value.
                if (!freshCapture && request.BaselineValue != null)
                    throw Invalid(id, field.Name, "INVALID_SELECTIONS", "A saved document baseline must be loaded from Content Central.");
                if (freshCapture && request.BaselineValue != null)
                {
                    // A capture baseline cannot be combined with an expected revision and is
                    // capped at 100000 characters.
                    if (revision != null || request.BaselineValue.Length > 100000 || !BusinessObjects.Security.StringIsXssSafe(request.BaselineValue))
                        throw Invalid(id, field.Name, "INVALID_SELECTIONS", "The capture baseline is invalid.");
                    plan.CaptureBaselines[id] = request.BaselineValue;
                    existing = FieldSelectionValue.FromRaw(request.BaselineValue);
                }
                if (request.Items.Any(item => !BusinessObjects.Security.StringIsXssSafe(item))) throw Invalid(id, field.Name, "FIELD_VALUE_INVALID", "Selections cannot contain markup or scripting.");
                FieldSelectionValue next;
                try
                {
                    var change = new Dravobex.ContentCentral.BusinessObjects.FieldSelectionChange
                    {
                        Operation = request.Operation,
                        ExpectedRevision = revision,
                        Items = request.Items
                    };
                    // Conflict exceptions pass through unchanged, while argument errors from Apply
                    // become INVALID_SELECTIONS responses.
                    next = change.Apply(existing);
                }
                catch (FieldSelectionConflictException) { throw; }
                catch (ArgumentException) { throw Invalid(id, field.Name, "INVALID_SELECTIONS", "The selection change is invalid or exceeds the supported request budget."); }
                // If the client also sent the plain field value, it must equal the projection just
                // computed.
                if (submitted.TryGetValue(id, out string submittedFieldValue) && !string.Equals(submittedFieldValue ?? string.Empty, next.Projection, StringComparison.Ordinal))
                    throw Invalid(id, field.Name, "SELECTION_PROJECTION_MISMATCH", "The field changed while the selections were being prepared. Review the field and try again.");
                // On fresh capture, a lookup that changed the effective value away from the
                // submitted one is rejected.
                if (freshCapture && submitted.ContainsKey(id) && effective.TryGetValue(id, out string effectiveFieldValue)
                    && !string.Equals(effectiveFieldValue ?? string.Empty, submitted[id] ?? string.Empty, StringComparison.Ordinal))
                    throw Invalid(id, field.Name, "SELECTION_PROJECTION_MISMATCH", "A capture lookup changed this field. Refresh its value before adding selections.");
                // The projection is written into both caller dictionaries so that the choice-list
                // and required checks below see the new values.
                submitted[id] = next.Projection; effective[id] = next.Projection; plan.Baselines[id] = existing; plan.Snapshots[id] = next; plan.DefinitionTokens[id] = DefinitionToken(field);
                // Saved literals are not revalidated against the choice list; only literals
                // missing from this set count as new.
                var existingLiterals = new HashSet<string>(existing.Entries.Where(entry => entry.Kind == FieldSelectionEntryKind.Literal).Select(entry => entry.Value), StringComparer.Ordinal);
                if (request.ConfirmedSavedItems != null)
                {
                    // Confirming saved items is allowed only with the replaceAll operation.
                    if (request.Operation != "replaceAll")
                        throw Invalid(id, field.Name, "INVALID_SELECTIONS", "Saved choices can only be confirmed when explicitly replacing saved selections.");
                    try
                    {
                        var confirmed = Dravobex.ContentCentral.BusinessObjects.FieldSelectionChange.ValidateConfirmedSavedItems(existing, request.ConfirmedSavedItems);
                        // On fresh capture, confirmed items are still validated but are not added
                        // to the saved set, so they are checked as new literals.
                        if (!freshCapture)
                            foreach (var item in confirmed) existingLiterals.Add(item);
                    }
                    catch (ArgumentException)
                    {
                        throw Invalid(id, field.Name, "INVALID_SELECTIONS", "The reviewed choices do not match the saved value. Reload the field and review it again.");
                    }
                }
                // Example: a baseline with literals A and B, changed to B and C, records only C as
                // new.
                var newEntries = next.Entries.Where(entry => entry.Kind == FieldSelectionEntryKind.Literal && !existingLiterals.Contains(entry.Value)).ToArray();
                if (newEntries.Length > 0) plan.NewLiterals[id] = FieldSelectionValue.FromEntries(newEntries);
            }
            // Each capture baseline is checked alone against its choice list, using effective
            // values so that dependent choice lists resolve.
            foreach (var lookupValue in plan.CaptureBaselines)
            {
                if (fields.ValidateEntryListValues(new Dictionary<Guid, string> { [lookupValue.Key] = lookupValue.Value }, effective).Count > 0)
                    throw Invalid(lookupValue.Key, byId[lookupValue.Key].Name, "ENTRY_LIST_VALUE_INVALID", "The capture default or lookup value is not in its configured choice list. Choose replacement values.");
            }
            foreach (var literalSelection in plan.NewLiterals)
            {
                try
                {
                    // Choice membership is checked one field at a time so that a failure can name
                    // the field.
                    fields.ValidateImportedFieldSelectionSnapshots(
                        new Dictionary<Guid, FieldSelectionValue> { [literalSelection.Key] = literalSelection.Value },
                        effective,
                        validateChoiceMembership: true);
                }
                catch (InvalidOperationException)
                {
                    throw Invalid(literalSelection.Key, byId[literalSelection.Key].Name, "ENTRY_LIST_VALUE_INVALID", "A new selection is not available in its configured choice list. Refresh the choices and try again.");
                }
            }
            foreach (var snapshot in plan.Snapshots)
            {
                // An empty projection is rejected only if the field is required, judged from a
                // copy of the effective values.
                if (string.IsNullOrEmpty(snapshot.Value.Projection) && DocumentPropertiesHelper.GetFieldIsRequired(byId[snapshot.Key], new Dictionary<Guid, string>(effective)))
                    throw Invalid(snapshot.Key, byId[snapshot.Key].Name, "REQUIRED_FIELD", "This required field cannot be cleared.");
            }
            return plan;
        }

        internal static string DefinitionToken(DocTypeField field)
        {
            // Any change to these configuration properties changes the token. Joined with "|",
            // null properties add nothing between separators; the SHA-256 hash is Base64-encoded.
            var value = string.Join("|", field.Id, field.GlobalDocTypeFieldId, field.UseEntryList, field.AllowMultiSelect, field.AllowNewEntry, field.AddNewEntry, field.IsLineItem, field.MultiLineText, field.RequiredEntry, field.RequiredEntryDependsOnDocTypeFieldId, field.RequiredEntryDependsOnValue, field.FieldChoicesDependOnDocTypeFieldId, field.ChoiceListFromExternalDataSource, field.ExternalDataSource, field.ExternalDataTable, field.ExternalDataColumn);
            using (var shaManaged = SHA256.Create())
                return Convert.ToBase64String(shaManaged.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        /// <summary>
        /// Status defaults to 400 Bad Request unless a caller passes another, such as 409 Conflict.
        /// </summary>
        private static FieldSelectionApiException Invalid(Guid? id, string name, string code, string message, HttpStatusCode status = HttpStatusCode.BadRequest)
        {
            return new FieldSelectionApiException(id, name, code, message, status);
        }
    }
}
