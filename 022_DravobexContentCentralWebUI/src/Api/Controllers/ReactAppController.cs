/*
 * Data shapes for the search user interface: a serializable snapshot of last search criteria, and
 * flat transfer objects for saved searches, search fields and document types.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Runtime serialization needs every field type to be serializable, so PowerSearchRequest must
    /// be as well for this snapshot to serialize.
    /// </summary>
    [Serializable]
    public class ReactLastSearchCriteriaSnapshot
    {
        public PowerSearchRequest Request { get; set; }
        public string LegacySignature { get; set; }
    }

    public class SavedSearchDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsPublic { get; set; }
        public bool IsActive { get; set; }
        public string SearchData { get; set; }
    }

    public class SearchFieldDto
    {
        public string Id { get; set; }
        public string GlobalFieldId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Format { get; set; }
        public List<string> Choices { get; set; }
        /// <summary>
        /// Nullable, so null (not set) stays distinct from an explicit false.
        /// </summary>
        public bool? AllowNewEntry { get; set; }
        public bool? AllowMultiSelect { get; set; }
    }

    public class DocTypeDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
    }
}
