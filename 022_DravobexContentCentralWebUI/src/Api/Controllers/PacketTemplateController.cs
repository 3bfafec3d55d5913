/*
 * Shapes for the packet template endpoints. The editor response bundles one template's
 * configuration with the lookup lists used to edit it: key field and primary sort options, the doc
 * types in the packet with their settings, and the available doc types. A save request sends the
 * configuration back and lists its doc types by id and settings only, without names, catalog names
 * or option lists.
 */
using System.Collections.Generic;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class PacketTemplateListResponse
    {
        public List<PacketTemplateListItemResponse> Templates { get; set; }
    }

    /// <summary>
    /// Adds no members, so a detail response has exactly the shape of a list item.
    /// </summary>
    public class PacketTemplateDetailResponse : PacketTemplateListItemResponse
    {
    }

    public class PacketTemplateEditorResponse
    {
        public bool IsNew { get; set; }
        public string NoObjectMessage { get; set; }
        public PacketTemplateConfigResponse Template { get; set; }
        public List<LookupOptionResponse> KeyFields { get; set; }
        public List<LookupOptionResponse> PrimarySortFields { get; set; }
        public List<PacketTemplateDocTypeConfigResponse> DocTypesInPacket { get; set; }
        public List<PacketTemplateAvailableDocTypeResponse> AvailableDocTypes { get; set; }
        /// <summary>
        /// A flag for the client only. The save request carries PrimaryDocTypeId either way, so
        /// these classes do not enforce it.
        /// </summary>
        public bool CanChangePrimaryDocType { get; set; }
    }

    /// <summary>
    /// Holds the same scalar settings as SavePacketTemplateRequest, plus Id. It has no doc type
    /// list, which the editor response carries separately.
    /// </summary>
    public class PacketTemplateConfigResponse
    {
        public string Id { get; set; }
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string KeyDocTypeFieldId { get; set; }
        public string PrimaryDocTypeId { get; set; }
        public string PrimarySortGlobalFieldId { get; set; }
        /// <summary>
        /// Sort directions are free strings, and no enum or allowed set constrains them here.
        /// </summary>
        public string PrimarySortDirection { get; set; }
        public bool PrimarySortNullsLast { get; set; }
        public string SecondarySortGlobalFieldId { get; set; }
        public string SecondarySortDirection { get; set; }
        public bool SecondarySortNullsLast { get; set; }
        public bool EnableSystemField { get; set; }
        public string SystemFieldName { get; set; }
    }

    public class PacketTemplateDocTypeConfigResponse
    {
        public string DocTypeId { get; set; }
        public string Name { get; set; }
        public string CatalogName { get; set; }
        public bool RequiredForCompletion { get; set; }
        public bool LookupFieldValues { get; set; }
        public string FinalSortDocTypeFieldId { get; set; }
        public string FinalSortDir { get; set; }
        /// <summary>
        /// Each doc type carries its own final sort field options, so the options arrive per doc
        /// type rather than in one shared list.
        /// </summary>
        public List<LookupOptionResponse> FinalSortFieldOptions { get; set; }
    }

    /// <summary>
    /// Same identity and sort options as PacketTemplateDocTypeConfigResponse, without
    /// RequiredForCompletion, LookupFieldValues or a chosen final sort.
    /// </summary>
    public class PacketTemplateAvailableDocTypeResponse
    {
        public string DocTypeId { get; set; }
        public string Name { get; set; }
        public string CatalogName { get; set; }
        public List<LookupOptionResponse> FinalSortFieldOptions { get; set; }
    }

    public class PacketTemplateDocTypeLookupResponse
    {
        public List<PacketTemplateAvailableDocTypeResponse> AvailableDocTypes { get; set; }
    }

    /// <summary>
    /// Has no Id, and its bool properties are non-nullable, so any flag left out of the JSON
    /// arrives as false.
    /// </summary>
    public class SavePacketTemplateRequest
    {
        public bool Enabled { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string KeyDocTypeFieldId { get; set; }
        public string PrimaryDocTypeId { get; set; }
        public string PrimarySortGlobalFieldId { get; set; }
        public string PrimarySortDirection { get; set; }
        public bool PrimarySortNullsLast { get; set; }
        public string SecondarySortGlobalFieldId { get; set; }
        public string SecondarySortDirection { get; set; }
        public bool SecondarySortNullsLast { get; set; }
        public bool EnableSystemField { get; set; }
        public string SystemFieldName { get; set; }
        public List<SavePacketTemplateDocTypeRequest> DocTypes { get; set; }
    }

    public class SavePacketTemplateDocTypeRequest
    {
        public string DocTypeId { get; set; }
        public bool RequiredForCompletion { get; set; }
        public bool LookupFieldValues { get; set; }
        public string FinalSortDocTypeFieldId { get; set; }
        public string FinalSortDir { get; set; }
    }
}
