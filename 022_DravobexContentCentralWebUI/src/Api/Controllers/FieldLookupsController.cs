/*
 * Declares the request and response shapes for configuring field lookups on a DocType. There is a
 * per-DocType list summary (FieldLookupListResponse holding FieldLookupListItemResponse entries),
 * a full editor payload (FieldLookupDetailsResponse with its select items, lookup items and
 * FieldLookupEditorOptionsResponse), and two reorder requests. Every type holds only
 * auto-properties, with no logic and no initializers. As a result each list is null, each int is
 * zero and each bool is false until the producing code assigns them. Option lists are Value/Label
 * string pairs, and integration application options add an application type by inheriting that
 * pair.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Represents the summary of a DocType's field lookup list configuration.
    /// </summary>
    public class FieldLookupListResponse
    {
        /// <summary>
        /// Ids are plain strings here, while DocTypeFieldResponse uses Guid, so matching the two
        /// requires formatting or parsing one side.
        /// </summary>
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string DocTypeDescription { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string CatalogDescription { get; set; }
        /// <summary>
        /// The summary's MaxResults and each item's MaxResults are independent ints; nothing in
        /// these types keeps them equal.
        /// </summary>
        public int MaxResults { get; set; }
        public bool ShowMaxResults { get; set; }
        /// <summary>
        /// Lookups has no initializer, so it is null, not empty, unless the builder assigns a list;
        /// readers should handle both.
        /// </summary>
        public List<FieldLookupListItemResponse> Lookups { get; set; }
    }

    /// <summary>
    /// Represents an individual field lookup configuration item.
    /// </summary>
    public class FieldLookupListItemResponse
    {
        public string Id { get; set; }
        public bool Enabled { get; set; }
        public bool WorkflowOnly { get; set; }
        public string DataSourceName { get; set; }
        public string DataSourceType { get; set; }
        public string DataSourceTable { get; set; }
        /// <summary>
        /// FieldMappings and UsedByWorkflowActions are flat string lists, so any structure inside
        /// an entry is only what the producer writes into the string.
        /// </summary>
        public List<string> FieldMappings { get; set; }
        public string SampleQuery { get; set; }
        public int MaxResults { get; set; }
        /// <summary>
        /// CanDelete and CanDeleteReason are separate properties; nothing here ties a reason to a
        /// false CanDelete.
        /// </summary>
        public bool CanDelete { get; set; }
        public string CanDeleteReason { get; set; }
        public List<string> UsedByWorkflowActions { get; set; }
    }

    /// <summary>
    /// Represents the request to update field lookup ordering and settings.
    /// </summary>
    public class UpdateFieldLookupOrderRequest
    {
        /// <summary>
        /// The ids carry no explicit order numbers, so their position in the list is the only
        /// ordering this request conveys; the type itself does not reject duplicates or missing
        /// ids.
        /// </summary>
        public List<string> LookupIds { get; set; }
        /// <summary>
        /// Being a non-nullable int, MaxResults binds as 0 when a request body leaves it out, so an
        /// omitted value cannot be told apart from an explicit zero.
        /// </summary>
        public int MaxResults { get; set; }
    }

    /// <summary>
    /// Represents the request to update field ordering on the DocType form.
    /// </summary>
    public class UpdateDocTypeFieldOrderRequest
    {
        /// <summary>
        /// As with LookupIds, list position is the only ordering information; the request holds no
        /// order numbers.
        /// </summary>
        public List<string> FieldIds { get; set; }
    }

    /// <summary>
    /// Represents the full details of a field lookup configuration.
    /// </summary>
    public class FieldLookupDetailsResponse
    {
        public string Id { get; set; }
        public bool IsNew { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string DocTypeDescription { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string CatalogDescription { get; set; }
        public bool Enabled { get; set; }
        public string DataSourceType { get; set; }
        /// <summary>
        /// All source-specific settings (external data source and table, integration application
        /// and resource, service and operation) exist on every instance whatever DataSourceType
        /// says; the type keeps no rule about which group is filled.
        /// </summary>
        public string ExternalDataSourceId { get; set; }
        public string ExternalTable { get; set; }
        public string IntegrationApplicationId { get; set; }
        public string IntegrationApplicationType { get; set; }
        public string IntegrationResourceType { get; set; }
        public string WorkdayServiceType { get; set; }
        public string WorkdayService { get; set; }
        public string WorkdayOperation { get; set; }
        public bool OverwriteFieldDataInsideUI { get; set; }
        public bool OverwriteFieldDataOutsideUI { get; set; }
        public bool WorkflowOnly { get; set; }
        public int MaxResults { get; set; }
        /// <summary>
        /// SelectItems and LookupItems default to null; an editor for a new lookup gets lists only
        /// if the builder creates them.
        /// </summary>
        public List<FieldLookupSelectItemResponse> SelectItems { get; set; }
        public List<FieldLookupLookupItemResponse> LookupItems { get; set; }
        public FieldLookupEditorOptionsResponse Options { get; set; }
    }

    /// <summary>
    /// Represents dynamically generated selector arrays required by the configuration screen.
    /// </summary>
    public class FieldLookupEditorOptionsResponse
    {
        /// <summary>
        /// The lists mix EnumOptionResponse, declared outside this file, with the local Value/Label
        /// option types.
        /// </summary>
        public List<EnumOptionResponse> DataSourceTypes { get; set; }
        public List<FieldLookupOptionItemResponse> OdbcDataSources { get; set; }
        public List<FieldLookupOptionItemResponse> OdbcTables { get; set; }
        public List<FieldLookupIntegrationApplicationOptionResponse> IntegrationApplications { get; set; }
        public List<FieldLookupOptionItemResponse> IntegrationResourceTypes { get; set; }
        public List<FieldLookupOptionItemResponse> ExternalValueColumns { get; set; }
        public List<FieldLookupFieldOptionResponse> PopulateFields { get; set; }
        public List<FieldLookupFieldOptionResponse> LookupFields { get; set; }
        public List<EnumOptionResponse> LookupBooleanTypes { get; set; }
        public List<EnumOptionResponse> LookupOperators { get; set; }
        public List<EnumOptionResponse> WorkdayServiceTypes { get; set; }
        public List<FieldLookupOptionItemResponse> WorkdayServices { get; set; }
        public List<FieldLookupOptionItemResponse> WorkdayOperations { get; set; }
        public bool AllowLookupGroups { get; set; }
        public bool IsWorkday { get; set; }
        public bool IsEpicor { get; set; }
        public bool IsEpicorLineItemType { get; set; }
        public bool WorkdayRestrictBooleanToAnd { get; set; }

        /// <summary>
        /// DataSourceError is a plain string beside the option lists, so a response can carry
        /// partial options together with an error message.
        /// </summary>
        public string DataSourceError { get; set; }
        /// <summary>
        /// These Selected strings mirror the source-selection properties of
        /// FieldLookupDetailsResponse by name, but they are separate properties and nothing here
        /// keeps the two sets equal.
        /// </summary>
        public string SelectedDataSourceType { get; set; }
        public string SelectedExternalDataSourceId { get; set; }
        public string SelectedExternalTable { get; set; }
        public string SelectedIntegrationApplicationId { get; set; }
        public string SelectedIntegrationApplicationType { get; set; }
        public string SelectedIntegrationResourceType { get; set; }
        public string SelectedWorkdayServiceType { get; set; }
        public string SelectedWorkdayService { get; set; }
        public string SelectedWorkdayOperation { get; set; }
    }

    /// <summary>
    /// Represents an option item.
    /// </summary>
    public class FieldLookupOptionItemResponse
    {
        public string Value { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Represents an integration application option item.
    /// </summary>
    public class FieldLookupIntegrationApplicationOptionResponse : FieldLookupOptionItemResponse
    {
        /// <summary>
        /// Because it derives from FieldLookupOptionItemResponse, each application option also
        /// serialises Value and Label, with ApplicationType added alongside.
        /// </summary>
        public string ApplicationType { get; set; }
    }

    /// <summary>
    /// Represents a field option item.
    /// </summary>
    public class FieldLookupFieldOptionResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsLineItem { get; set; }
    }

    /// <summary>
    /// Represents a select item configuration.
    /// </summary>
    public class FieldLookupSelectItemResponse
    {
        public string Id { get; set; }
        /// <summary>
        /// ItemOrder is an int that defaults to 0, so items never given an order all share position
        /// 0.
        /// </summary>
        public int ItemOrder { get; set; }
        public string DestinationDocTypeFieldId { get; set; }
        public string DestinationDocTypeFieldName { get; set; }
        public string Type { get; set; }
        public string ExternalColumn { get; set; }
        public string StaticValue { get; set; }
        public bool IsSystemRequired { get; set; }
    }

    /// <summary>
    /// Represents a lookup item configuration.
    /// </summary>
    public class FieldLookupLookupItemResponse
    {
        public string Id { get; set; }
        /// <summary>
        /// Group and ItemOrder together place a lookup item; both default to 0 when unset.
        /// </summary>
        public int Group { get; set; }
        public int ItemOrder { get; set; }
        public string Type { get; set; }
        public string ExternalColumn { get; set; }
        public string Operator { get; set; }
        public string DocTypeFieldId { get; set; }
        public string DocTypeFieldName { get; set; }
        public string StaticValue { get; set; }
        /// <summary>
        /// NewGroup is nullable, unlike Group, so null (no value) stays distinct from 0.
        /// </summary>
        public int? NewGroup { get; set; }
        /// <summary>
        /// BooleanType and Operator are strings, not enum values; their allowed values come from
        /// the LookupBooleanTypes and LookupOperators option lists.
        /// </summary>
        public string BooleanType { get; set; }
    }
}
