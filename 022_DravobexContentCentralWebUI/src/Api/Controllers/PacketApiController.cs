/*
 * Declares the request and response shapes for packet calls: search and download requests, search
 * and download results, template summaries and details, and the packet panel view. The classes
 * hold only auto-properties with no logic, defaults or validation, so every value is exactly what
 * the caller sent or what the building code set. Identifiers are carried as strings rather than
 * Guid values, so parsing and checking them is left to the code that reads these objects.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.UI;
using System.Xml.Serialization;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    // ============================================================
    // Request/Response Models
    // ============================================================

    public class PacketSearchRequest
    {
        /// <summary>
        /// Kept as a string; nothing here checks that it is non-empty or a valid Guid.
        /// </summary>
        public string PacketTemplateId { get; set; }
        public string KeyFieldValue { get; set; }
    }

    /// <summary>
    /// Inherits the search keys (template id and key field value) and adds only a free-text reason,
    /// so a download names its packet the same way a search does.
    /// </summary>
    public class PacketDownloadRequest : PacketSearchRequest
    {
        public string ReasonForAccess { get; set; }
    }

    public class PacketSearchResultDto
    {
        public string PacketTemplateId { get; set; }
        public string PacketTemplateName { get; set; }
        public string KeyFieldName { get; set; }
        public string KeyFieldValue { get; set; }
        public bool IsComplete { get; set; }
        public string CompletionStatus { get; set; }
        /// <summary>
        /// Neither list is initialised here, so a result built without setting them carries null
        /// rather than an empty list.
        /// </summary>
        public List<DocumentDto> Documents { get; set; }
        public List<PacketMissingDocTypeDto> MissingDocTypes { get; set; }
        /// <summary>
        /// Set separately from Documents, so nothing here ties it to that list's count.
        /// </summary>
        public int TotalCount { get; set; }
    }

    public class PacketDownloadResultDto
    {
        public string DownloadUrl { get; set; }
        public int DocumentCount { get; set; }
        /// <summary>
        /// Reported alongside DocumentCount; the two are plain values with no check that they add
        /// up to anything.
        /// </summary>
        public int SkippedCount { get; set; }
    }

    public class PacketTemplateSummaryDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string KeyFieldId { get; set; }
        public string KeyFieldName { get; set; }
        public int DocTypeCount { get; set; }
    }

    public class PacketTemplateDetailDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string KeyFieldId { get; set; }
        public string KeyFieldName { get; set; }
        public List<PacketTemplateDocTypeDto> DocTypes { get; set; }
    }

    public class PacketTemplateDocTypeDto
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public bool RequiredForCompletion { get; set; }
        public int DisplayOrder { get; set; }
    }

    public class PacketMissingDocTypeDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
    }

    public class PacketPanelResponseDto
    {
        public bool HasPacket { get; set; }
        public string Message { get; set; }
        public List<PacketPanelTemplateDto> Templates { get; set; }
        public string SelectedPacketTemplateId { get; set; }
        public string SelectedPacketTemplateName { get; set; }
        public string KeyFieldName { get; set; }
        public string KeyFieldValue { get; set; }
        /// <summary>
        /// A member either wraps an existing document or describes a missing one through the
        /// Missing* fields of PacketPanelMemberDto.
        /// </summary>
        public List<PacketPanelMemberDto> Members { get; set; }
        /// <summary>
        /// Paging is described by TotalCount, PageIndex, PageSize and HasMore together; no
        /// consistency between them is enforced here.
        /// </summary>
        public int TotalCount { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public bool HasMore { get; set; }
    }

    public class PacketPanelTemplateDto
    {
        public string PacketTemplateId { get; set; }
        public string PacketTemplateName { get; set; }
        public string KeyFieldName { get; set; }
        public string KeyFieldValue { get; set; }
    }

    public class PacketPanelMemberDto
    {
        public DocumentDto Document { get; set; }
        public bool IsCurrent { get; set; }
        /// <summary>
        /// IsMissing marks which side of the member is meaningful, but nothing here stops both
        /// Document and the Missing* fields from being filled.
        /// </summary>
        public bool IsMissing { get; set; }
        public string MissingCatalogName { get; set; }
        public string MissingDocTypeName { get; set; }
        public string MissingDisplayText { get; set; }
    }
}
