/*
 * Parses and checks the JSON body of an integration metadata update, then derives a stable hash of
 * it for idempotency. Parse reads exactly one JSON object with a depth limit and rejects duplicate
 * property names, including names that differ only by case. It then binds the object to the
 * request classes and runs ValidateShape. ValidateShape enforces the revision, the field count,
 * unique field ids, the value-or-selection rules and a size cap, throwing
 * IntegrationMetadataValidationException with status 400. Fingerprint validates again, then hashes
 * a projection with the fields sorted by id, so the same field changes listed in a different order
 * give the same fingerprint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    public sealed class IntegrationMetadataUpdateRequest
    {
        public string ExpectedRevision { get; set; }
        public List<IntegrationMetadataFieldUpdate> Fields { get; set; }
        /// <summary>
        /// Collects any JSON property that matches no member; ValidateShape rejects the request
        /// when this holds anything.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Unexpected { get; set; }
    }

    public sealed class IntegrationMetadataFieldUpdate
    {
        // Retain whether a JSON null value was explicitly submitted, so that
        // a clear can be distinguished from an omitted value.
        private JToken value;
        public Guid FieldId { get; set; }
        public string ValueType { get; set; }
        /// <summary>
        /// The setter runs only when the deserializer finds a "value" property, so an omitted value
        /// leaves ValueSpecified false while an explicit JSON null sets it true.
        /// </summary>
        public JToken Value
        {
            get { return value; }
            set
            {
                this.value = value;
                ValueSpecified = true;
            }
        }
        /// <summary>
        /// Ignored by JSON, so the flag is neither bound from input nor counted by the size check
        /// in ValidateShape.
        /// </summary>
        [JsonIgnore]
        public bool ValueSpecified { get; private set; }
        public IntegrationMetadataSelectionUpdate Selection { get; set; }
        [JsonExtensionData]
        public IDictionary<string, JToken> Unexpected { get; set; }
    }

    public sealed class IntegrationMetadataSelectionUpdate
    {
        public string Operation { get; set; }
        public string ExpectedRevision { get; set; }
        public string DefinitionToken { get; set; }
        public List<string> Items { get; set; }
        public List<string> ConfirmedSavedItems { get; set; }
        [JsonExtensionData]
        public IDictionary<string, JToken> Unexpected { get; set; }
    }

    /// <summary>
    /// Carries a machine-readable code and the HTTP status to answer with, alongside the human
    /// message.
    /// </summary>
    public sealed class IntegrationMetadataValidationException : Exception
    {
        public IntegrationMetadataValidationException(string code, string message, HttpStatusCode status = HttpStatusCode.BadRequest)
            : base(message) { Code = code; Status = status; }
        public string Code { get; private set; }
        public HttpStatusCode Status { get; private set; }
    }

    public static class IntegrationMetadataRequestPolicy
    {
        // Limits the size of a metadata update request.
        public const int MaximumFields = 200;
        /// <summary>
        /// Compared with the length of the bound request after it is serialized again, not with the
        /// length of the raw body.
        /// </summary>
        public const int MaximumTextCharacters = 200000;

        public static IntegrationMetadataUpdateRequest Parse(string text)
        {
            // Nesting deeper than 16 makes the reader throw. Date-like strings stay strings, and
            // numbers with fractions load as decimal rather than double, so submitted values keep
            // their exact text and precision.
            using (var reader = new JsonTextReader(new System.IO.StringReader(text))
            {
                // Require exact token stream consumption; trailing text is
                // rejected below.
                MaxDepth = 16,
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Decimal,
            })
            {
                // Catches exact duplicate names while loading; duplicates that differ only by case
                // are caught by the loop below.
                JObject document = JObject.Load(reader, new JsonLoadSettings
                {
                    DuplicatePropertyNameHandling = DuplicatePropertyNameHandling.Error,
                });
                // Any further token after the first object, as in "{}{}", means more than one
                // value was sent.
                if (reader.Read())
                    throw new JsonReaderException("One metadata object is required.");
                // Checks every nested object as well as the root. Property binding can match names
                // case-insensitively, so "fields" and "Fields" together would otherwise let one
                // silently replace the other.
                foreach (JObject objectValue in document.DescendantsAndSelf().OfType<JObject>())
                {
                    if (objectValue.Properties().GroupBy(property => property.Name,
                        StringComparer.OrdinalIgnoreCase).Any(group => group.Count() > 1))
                        throw new JsonReaderException("Duplicate JSON property.");
                }
                IntegrationMetadataUpdateRequest result = document.ToObject<IntegrationMetadataUpdateRequest>();
                ValidateShape(result);
                return result;
            }
        }

        /// <summary>
        /// Also called from Fingerprint, so a request that never went through Parse is still
        /// checked before it is hashed.
        /// </summary>
        public static void ValidateShape(IntegrationMetadataUpdateRequest request)
        {
            long revision;
            // NumberStyles.None allows digits only, so "+5", " 5" and "5.0" fail; a null revision
            // fails TryParse. The value must lie between 1 and DateTime.MaxValue.Ticks.
            if (request == null || request.Fields == null
                || request.Fields.Count == 0
                || request.Fields.Count > MaximumFields
                || !long.TryParse(request.ExpectedRevision, System.Globalization.NumberStyles.None,
                    System.Globalization.CultureInfo.InvariantCulture, out revision) || revision <= 0
                || revision > DateTime.MaxValue.Ticks
                || request.Unexpected?.Count > 0)
                throw Invalid("Supply the current document revision and between 1 and 200 field changes, with no unknown properties.");
            // HashSet.Add returns false for a repeated id, which rejects duplicate field entries.
            var submitted = new HashSet<Guid>();
            foreach (IntegrationMetadataFieldUpdate @field in request.Fields)
            {
                if (@field == null || @field.FieldId == Guid.Empty
                    || !submitted.Add(@field.FieldId)
                    || @field.Unexpected?.Count > 0)
                    throw Invalid("Field identifiers must be unique, non-empty and contain no unknown properties.");
                // A selection change needs ValueType exactly "selections", no scalar value (absent
                // or JSON null), a non-blank definition token and an Items list, which may be
                // empty. Both item lists are capped at 10000. Without a selection, the field needs
                // a non-null ValueType other than "selections" and a "value" property that is
                // present, even if it is null.
                if (@field.Selection != null)
                {
                    IntegrationMetadataSelectionUpdate selection = @field.Selection;
                    if (@field.ValueType != "selections" || (@field.Value != null
                        && @field.Value.Type != JTokenType.Null)
                        || selection.Unexpected?.Count > 0
                        || selection.Items == null
                        || String.IsNullOrWhiteSpace(selection.DefinitionToken)
                        || selection.Items.Count > 10000
                        || (selection.ConfirmedSavedItems != null
                            && selection.ConfirmedSavedItems.Count > 10000))
                        throw Invalid("A selection change requires its definition token and explicit items, without a scalar value.");
                }
                else if (@field.ValueType == "selections" || @field.ValueType == null
                    || !@field.ValueSpecified)
                    throw Invalid("Each field requires an explicit typed value. To clear a scalar, use valueType null and a JSON null value.");
            }
            // Runs last, after unknown properties have been rejected, so only bound members count
            // toward the limit, including their names and escape characters.
            if (JsonConvert.SerializeObject(request).Length > MaximumTextCharacters)
                throw Invalid("The combined metadata values exceed the supported request size.");
        }

        // Binds an idempotency key to its exact document revision and
        // requested field mutations.
        public static string Fingerprint(Guid documentId, IntegrationMetadataUpdateRequest request)
        {
            ValidateShape(request);
            // Anonymous projection of everything that defines the mutation. Field order is
            // normalised by FieldId, but Items keep their submitted order, so reordered items give
            // a different hash.
            var signature = new
            {
                DocumentId = documentId,
                request.ExpectedRevision,
                Fields = (request.Fields ?? new List<IntegrationMetadataFieldUpdate>())
                    .OrderBy(@field => @field.FieldId)
                    .Select(@field => new
                    {
                        @field.FieldId,
                        @field.ValueType,
                        @field.Value,
                        Selection = @field.Selection == null ? null : new
                        {
                            @field.Selection.Operation,
                            @field.Selection.ExpectedRevision,
                            @field.Selection.DefinitionToken,
                            @field.Selection.Items,
                            @field.Selection.ConfirmedSavedItems,
                        },
                    })
                    .ToArray(),
            };
            using (var digest = SHA256.Create())
            {
                // SHA-256 over the UTF-8 bytes of the serialized signature.
                byte[] bytes = digest.ComputeHash(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(signature)));
                // Produces 64 lowercase hex characters, with the hyphens from BitConverter
                // removed.
                return BitConverter.ToString(bytes).Replace("-", String.Empty).ToLowerInvariant();
            }
        }

        /// <summary>
        /// Every shape error shares the code "invalid_metadata_update" and status 400.
        /// </summary>
        private static IntegrationMetadataValidationException Invalid(string message)
        { return new IntegrationMetadataValidationException("invalid_metadata_update", message, HttpStatusCode.BadRequest); }
    }
}
