/*
 * Plain data types describe a request to provision a catalog with proposed document types, fields
 * and filing rules, the plan computed from it with changes, blockers, warnings and filing
 * previews, and the operation and result that track applying it. IntegrationJsonFingerprint turns
 * a request or any other value into a lowercase hex SHA-256 digest of a canonical JSON text. Equal
 * content then gives equal fingerprints whatever order object properties were serialized in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint
{
  public sealed class IntegrationProvisioningRequest
  {
    public Guid InstallationId { get; set; }
    public Guid JobId { get; set; }
    public string Mode { get; set; }
    public Guid? CatalogId { get; set; }
    public string CatalogName { get; set; }
    public string CatalogDescription { get; set; }
    public string ExpectedSchemaRevision { get; set; }
    public IList<IntegrationProposedDocumentType> DocumentTypes { get; set; }
  }
  public sealed class IntegrationProposedDocumentType
  {
    public Guid ExternalId { get; set; }
    public Guid? RemoteId { get; set; }
    public string Name { get; set; }
    public IList<IntegrationProposedField> Fields { get; set; }
    public IntegrationFilingDefinition Filing { get; set; }
    /// <summary>
    /// When fingerprinted, the Guid keys become JSON property names, so canonical ordering sorts
    /// them as strings rather than in insertion order.
    /// </summary>
    public IDictionary<Guid, string> ExampleValues { get; set; }
  }
  public sealed class IntegrationProposedField
  {
    public Guid ExternalId { get; set; }
    public Guid? RemoteId { get; set; }
    public string Name { get; set; }
    public string ValueType { get; set; }
    public bool Required { get; set; }
    public bool Multiple { get; set; }
    public int? MaximumLength { get; set; }
    public IList<string> Choices { get; set; }
    public Guid? LineItemGroupId { get; set; }
    public int? LineItemOrder { get; set; }
    public bool Hidden { get; set; }
  }
  public sealed class IntegrationProvisioningPlan
  {
    public Guid PlanId { get; set; }
    public string ProposalFingerprint { get; set; }
    public string PlanFingerprint { get; set; }
    public string TargetSchemaRevision { get; set; }
    public DateTime ExpiresAtUtc { get; set; }
    public IList<IntegrationPlanChange> Changes { get; set; }
    public IList<string> Blockers { get; set; }
    public IList<string> Warnings { get; set; }
    public IList<IntegrationFilingPreview> Previews { get; set; }
  }
  public sealed class IntegrationPlanChange
  {
    public string ObjectKind { get; set; }
    public string Action { get; set; }
    public Guid ExternalId { get; set; }
    public Guid? RemoteId { get; set; }
    public string DisplayName { get; set; }
    public IDictionary<string, object> Details { get; set; }
  }
  public sealed class IntegrationFilingPreview
  {
    public Guid ExternalDocumentTypeId { get; set; }
    public IList<string> LogicalFolders { get; set; }
    public string Filename { get; set; }
    public IList<string> Diagnostics { get; set; }
  }
  public sealed class IntegrationProvisioningOperation
  {
    public Guid OperationId { get; set; }
    public string Kind { get; set; }
    public string State { get; set; }
    public bool OutcomeKnown { get; set; }
    public IntegrationProvisioningResult Result { get; set; }
    public string ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public DateTime UpdatedAtUtc { get; set; }
  }
  public sealed class IntegrationProvisioningResult
  {
    public Guid CatalogId { get; set; }
    public string SchemaRevision { get; set; }
    public string FilingRevision { get; set; }
    public IDictionary<string, Guid> Bindings { get; set; }
  }
  /// <summary>
  /// Deriving from InvalidOperationException means handlers that catch that base type also catch
  /// quota failures.
  /// </summary>
  public sealed class IntegrationProvisioningQuotaExceededException : InvalidOperationException
  {
    public IntegrationProvisioningQuotaExceededException(string message) : base(message) {}
  }
  public static class IntegrationJsonFingerprint
  {
    /// <summary>
    /// The whole request is serialized, including nested document types, fields and example values,
    /// so a change to any of its properties gives a different digest.
    /// </summary>
    public static string Proposal(IntegrationProvisioningRequest request)
    {
      var token = JObject.FromObject(request);
      return Hash(Canonical(token));
    }
    /// <summary>
    /// A null argument maps to a JSON null token, so it hashes the text null instead of going
    /// through JToken.FromObject.
    /// </summary>
    public static string Value(object value)
    { return Hash(Canonical(value == null ? JValue.CreateNull() : JToken.FromObject(value))); }
    private static string Canonical(JToken token)
    {
      // Property names are sorted ordinally and re-escaped as JSON strings, and their values are
      // canonicalized recursively, so {"b":1,"a":2} and {"a":2,"b":1} both become {"a":2,"b":1}.
      if (token is JObject) { var o = (JObject)token; return "{"+string.Join(",",o.Properties().OrderBy(p=>p.Name,StringComparer.Ordinal).Select(p=>Newtonsoft.Json.JsonConvert.SerializeObject(p.Name)+":"+Canonical(p.Value)))+"}"; }
      // Array order is kept, so reordering a list such as Fields or Choices changes the
      // fingerprint.
      if (token is JArray) return "["+string.Join(",",token.Children().Select(Canonical))+"]";
      // Scalars use Json.NET's compact text, so strings come out quoted and escaped.
      return token.ToString(Newtonsoft.Json.Formatting.None);
    }
    private static string Hash(string value)
    {
      // The text is hashed as UTF-8, and BitConverter's dash-separated hex has its dashes removed
      // and is lowercased, giving 64 hex characters.
      using (var sha=System.Security.Cryptography.SHA256.Create()) return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(value))).Replace("-",string.Empty).ToLowerInvariant();
    }
  }
}
