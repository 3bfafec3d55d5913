/*
 * Declares the request and response shapes of an integration protocol: error replies, server
 * capabilities and limits, paged catalog listings, catalog, document-type, field and filing
 * definitions, and requests for filing previews, plan application and document search. Most types
 * are plain property bags left to the default serializer. Typed values are carried as raw JToken,
 * with the ValueType string kept alongside, so how a value is read is left to whoever consumes it.
 * IntegrationDocumentSearchValueRequest alone is read through a custom converter that loads the
 * raw JSON object with date parsing off and floats read as decimal. The converter then maps its
 * properties tolerantly, so a bad fieldId or a non-string valueType still yields an object.
 */
using System;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Api.Models
{
    /// <summary>
    /// This is a separate error body from ApiErrorResponse. Retryable here is a plain bool, so it
    /// always has a value and is false unless set, unlike the nullable ApiError.Retryable.
    /// </summary>
    public sealed class IntegrationErrorResponse
    {
        public string RequestId { get; set; }
        public string Code { get; set; }
        public string Message { get; set; }
        public bool Retryable { get; set; }
        public DateTime? RetryAfterUtc { get; set; }
        public string ReconciliationToken { get; set; }
        public IDictionary<string, object> Details { get; set; }
    }

    public sealed class IntegrationCapabilitiesResponse
    {
        public string ContractId { get; set; }
        public Guid ServerInstanceId { get; set; }
        public string ProtocolVersion { get; set; }
        public string ServerVersion { get; set; }
        public IntegrationConnectionSummary Connection { get; set; }
        public IList<string> Capabilities { get; set; }
        public IntegrationLimits Limits { get; set; }
        public DateTime ServerTimeUtc { get; set; }
    }

    public sealed class IntegrationConnectionSummary
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public IList<string> Scopes { get; set; }
        public string CatalogGrantMode { get; set; }
    }

    /// <summary>
    /// Nullable limits can be left null when unset, whereas the non-nullable ones hold 0 unless
    /// they are assigned.
    /// </summary>
    public sealed class IntegrationLimits
    {
        public int? MaximumDocumentMetadataFields { get; set; }
        public long? MaximumDocumentMetadataRequestBytes { get; set; }
        public int? DocumentMetadataReplayWindowDays { get; set; }
        public int? MaximumActiveDocumentMetadataOperations { get; set; }
        public long MaximumUploadBytes { get; set; }
        public int MaximumPendingDocumentExports { get; set; }
        public long MaximumPendingDocumentExportBytes { get; set; }
        public int MaximumRetainedDocumentExports { get; set; }
        public long MaximumRetainedDocumentExportRequestBytes { get; set; }
        public int MaximumPageSize { get; set; }
        public int? MaximumDocumentSearchPageSize { get; set; }
        public int? MaximumDocumentSearchCriteria { get; set; }
        public int? MaximumDocumentSearchTextCharacters { get; set; }
        public long? MaximumDocumentSearchRequestBytes { get; set; }
        public int MaximumCatalogDocumentTypes { get; set; }
        public int MaximumCatalogFields { get; set; }
        public int MaximumCatalogChoices { get; set; }
        public long MaximumCatalogChoiceCharacters { get; set; }
        public long MaximumProvisioningPlanRequestBytes { get; set; }
        public long MaximumProvisioningProposalTextCharacters { get; set; }
        public int MaximumOutstandingProvisioningPlans { get; set; }
        public int MaximumRetainedProvisioningPlans { get; set; }
        public long MaximumRetainedProvisioningPlanBytes { get; set; }
        public int ProvisioningPlanRetentionDays { get; set; }
        public IList<string> DigestAlgorithms { get; set; }
        public IList<string> PdfProfiles { get; set; }
    }

    public sealed class IntegrationCatalogPageResponse
    {
        public IList<IntegrationCatalogSummaryResponse> Items { get; set; }
        public string NextCursor { get; set; }
    }

    public sealed class IntegrationCatalogSummaryResponse
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int DocumentTypeCount { get; set; }
        public bool CanAddDocuments { get; set; }
        public string SchemaRevision { get; set; }
        public string FilingRevision { get; set; }
    }

    public sealed class IntegrationCatalogDefinitionResponse
    {
        public IntegrationCatalogSummaryResponse Catalog { get; set; }
        public IList<IntegrationDocumentTypeDefinitionResponse> DocumentTypes { get; set; }
    }

    public sealed class IntegrationDocumentTypeDefinitionResponse
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool CanAddDocuments { get; set; }
        public IList<IntegrationFieldDefinitionResponse> Fields { get; set; }
        public IntegrationFilingDefinitionResponse Filing { get; set; }
        public IList<string> Warnings { get; set; }
    }

    /// <summary>
    /// LineItemGroupId and LineItemOrder are nullable, so fields that belong to no line-item group
    /// can leave them null.
    /// </summary>
    public sealed class IntegrationFieldDefinitionResponse
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ValueType { get; set; }
        public bool Required { get; set; }
        public bool Multiple { get; set; }
        public string ValueOwner { get; set; }
        public int? MaximumLength { get; set; }
        public int? DecimalPlaces { get; set; }
        public IList<string> Choices { get; set; }
        public Guid? LineItemGroupId { get; set; }
        public int? LineItemOrder { get; set; }
        public bool Hidden { get; set; }
        public bool Extractable { get; set; }
        public IList<string> Warnings { get; set; }
    }

    public sealed class IntegrationFilingDefinitionResponse
    {
        public bool FolderBuildingEnabled { get; set; }
        public bool FileBuildingEnabled { get; set; }
        public string EmptyFieldText { get; set; }
        public string InvalidCharacterReplacement { get; set; }
        public IList<IntegrationFilingItemResponse> FolderItems { get; set; }
        public IList<IntegrationFilingItemResponse> FileItems { get; set; }
    }

    public sealed class IntegrationFilingItemResponse
    {
        public string Kind { get; set; }
        public Guid? FieldId { get; set; }
        public string Literal { get; set; }
        public string DatePart { get; set; }
        public int? MaximumCharacters { get; set; }
    }

    /// <summary>
    /// Value is a raw JToken, so any JSON shape (string, number, array or object) is accepted when
    /// binding. ValueType travels alongside as a separate string.
    /// </summary>
    public sealed class IntegrationTypedValueRequest
    {
        public Guid FieldId { get; set; }
        public string ValueType { get; set; }
        public JToken Value { get; set; }
    }

    /// <summary>
    /// One line-item row is a list of cells that use the same typed-value shape as the top-level
    /// values.
    /// </summary>
    public sealed class IntegrationLineItemRowRequest
    {
        public IList<IntegrationTypedValueRequest> Cells { get; set; }
    }

    public sealed class IntegrationFilingPreviewRequest
    {
        public Guid DocumentTypeId { get; set; }
        public IList<IntegrationTypedValueRequest> Values { get; set; }
        public IList<IntegrationLineItemRowRequest> LineItems { get; set; }
    }

    public sealed class IntegrationApplyPlanRequest
    {
        public string PlanFingerprint { get; set; }
    }

    /// <summary>
    /// PageSize and Cursor are nullable, so a request can omit them.
    /// </summary>
    public sealed class IntegrationDocumentSearchRequestModel
    {
        public Guid DocumentTypeId { get; set; }
        public IList<IntegrationDocumentSearchValueRequest> Values { get; set; }
        public int? PageSize { get; set; }
        public string Cursor { get; set; }
    }

    /// <summary>
    /// The attribute sends every deserialization of this type through the converter below,
    /// including each element of IntegrationDocumentSearchRequestModel.Values.
    /// </summary>
    [JsonConverter(typeof(IntegrationDocumentSearchValueRequestConverter))]
    public sealed class IntegrationDocumentSearchValueRequest
    {
        public Guid FieldId { get; set; }
        public string ValueType { get; set; }
        public JToken Value { get; set; }
    }

    public sealed class IntegrationDocumentSearchValueRequestConverter : JsonConverter
    {
        /// <summary>
        /// With CanWrite false, Newtonsoft serializes this type with its default logic and does not
        /// call WriteJson.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IntegrationDocumentSearchValueRequest);
        }

        /// <summary>
        /// Builds the request by hand from a loaded JObject instead of the default contract, so
        /// each property is looked up case-insensitively and tokens of the wrong type are tolerated
        /// instead of failing the whole request body.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            // A JSON null element becomes a null entry in the list rather than an object.
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // The reader's parse settings are saved here and restored in finally. The change then
            // applies only while this object loads, and the surrounding document keeps its
            // settings even if loading throws.
            DateParseHandling previousDateHandling = reader.DateParseHandling;
            FloatParseHandling previousFloatHandling = reader.FloatParseHandling;
            JObject raw;
            try
            {
                // With date parsing off, a date-looking string stays a String token instead of
                // becoming a Date token. With floats read as decimal, 0.1 keeps its exact digits
                // instead of a double approximation.
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Decimal;
                // JObject.Load throws if the current token does not start an object, so a
                // criterion written as a number or string still fails here.
                raw = JObject.Load(reader);
            }
            finally
            {
                reader.DateParseHandling = previousDateHandling;
                reader.FloatParseHandling = previousFloatHandling;
            }
            // A non-GUID fieldId must become Guid.Empty so the endpoint reports the
            // precise invalid-criterion error instead of a generic JSON-format error.
            JToken fieldIdToken = raw.GetValue("fieldId", StringComparison.OrdinalIgnoreCase);
            Guid fieldId;
            // For example, fieldId 123 (a number), "abc", or a missing fieldId all give
            // Guid.Empty. A string that Guid.TryParse accepts is kept.
            if (fieldIdToken == null
                || fieldIdToken.Type != JTokenType.String
                || !Guid.TryParse((string)fieldIdToken, out fieldId))
            {
                fieldId = Guid.Empty;
            }
            // A missing or null valueType gives null, and a string is taken as-is. Any other token
            // is kept as its compact JSON text, so 5 becomes "5" and ["a"] becomes ["a"] as a
            // string.
            JToken valueType = raw.GetValue("valueType", StringComparison.OrdinalIgnoreCase);
            // value is kept as the raw token, or null if absent. An explicit JSON null stays as a
            // Null-typed token rather than a C# null.
            return new IntegrationDocumentSearchValueRequest
            {
                FieldId = fieldId,
                ValueType = valueType == null || valueType.Type == JTokenType.Null
                    ? null
                    : valueType.Type == JTokenType.String
                        ? (string)valueType
                        : valueType.ToString(Formatting.None),
                Value = raw.GetValue("value", StringComparison.OrdinalIgnoreCase)
            };
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
