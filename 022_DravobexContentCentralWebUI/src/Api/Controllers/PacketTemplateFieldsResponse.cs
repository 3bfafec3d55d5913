/*
 * Packet-template capture shapes plus the lookup request and response. The fields response lists a
 * template's fields along with a primary doc type id. Each field carries the capture hints seen in
 * CaptureFieldDto plus lookup-key, folder-builder and current-date flags. PerformLookupRequest and
 * PerformLookupResponse both carry a ContinueLookupId. The response can flag multiple results and
 * list them, and the request also has a nullable SelectedResultIndex.
 */
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class PacketTemplateFieldsResponse
    {
        public string PacketTemplateId { get; set; }
        public string PacketTemplateName { get; set; }
        public string PrimaryDocTypeId { get; set; }
        public List<PacketTemplateFieldDto> Fields { get; set; }
    }

    public class PacketTemplateFieldDto
    {
        /// <summary>
        /// Written out in full because this file imports only System.Collections.Generic.
        /// </summary>
        public Dravobex.ContentCentral.WebUI.Api.Helpers.FieldSelectionValueDto SelectionValue { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public string DataType { get; set; }
        public bool MultiLineText { get; set; }
        public int? MultiLineTextHeight { get; set; }
        public bool IsRequired { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Choices is a List&lt;string&gt; here, where CaptureFieldDto uses a string array named
        /// Options.
        /// </summary>
        public List<string> Choices { get; set; }
        public bool UseEntryList { get; set; }
        public bool AllowNewEntry { get; set; }
        public bool AddNewEntry { get; set; }
        public int? MaxLength { get; set; }
        public bool IsOdbcLookupKey { get; set; }
        public bool IsFolderBuilderField { get; set; }
        public bool AutoCaptureDate { get; set; }
        public bool DefaultCurrentDate { get; set; }
        public string DateFormat { get; set; }
        public string Format { get; set; }
        public bool UseCustomMask { get; set; }
        public bool LeftPad { get; set; }
        public string LeftPadChar { get; set; }
        public bool RightPad { get; set; }
        public string RightPadChar { get; set; }
        public bool AllowMultiSelect { get; set; }
        public bool HasDependentChoices { get; set; }
    }

    public class PerformLookupRequest
    {
        public string DocTypeId { get; set; }
        public Dictionary<string, string> Fields { get; set; }
        public string ContinueLookupId { get; set; }
        /// <summary>
        /// Nullable, so an absent index stays null instead of becoming 0.
        /// </summary>
        public int? SelectedResultIndex { get; set; }
        /// <summary>
        /// CaptureType and PacketTemplateId are optional strings; nothing in this type requires
        /// either one.
        /// </summary>
        public string CaptureType { get; set; }
        public string PacketTemplateId { get; set; }
    }

    public class PerformLookupResponse
    {
        public bool Success { get; set; }
        public Dictionary<string, string> UpdatedFields { get; set; }
        public bool HasMultipleResults { get; set; }
        /// <summary>
        /// Each possible result is a string-to-string map.
        /// </summary>
        public List<Dictionary<string, string>> PossibleResults { get; set; }
        public string ContinueLookupId { get; set; }
        public string Message { get; set; }
    }
}
