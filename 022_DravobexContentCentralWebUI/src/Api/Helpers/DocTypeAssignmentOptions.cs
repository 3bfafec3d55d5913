using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Controllers;

namespace Dravobex.ContentCentral.WebUI.Api.Helpers
{
    /// <summary>
    /// The document types a document may be given within a catalog.
    /// </summary>
    public static class DocTypeAssignmentOptions
    {
        /// <summary>
        /// The catalog's document types the user may add documents to, by name; the type passed as
        /// ensureDocTypeId is listed too when it belongs to the catalog, so a document's current
        /// type is always offered.
        /// </summary>
        public static List<SimpleOptionDto> ForCatalog(User user, Guid catalogId, Guid? ensureDocTypeId)
        {
            var docTypes = new DocTypeCollection();
            docTypes.LoadByCatalogAndSpecifiedPermission(catalogId, user, "AllowDocAdd", true);
            var options = docTypes
                .Where(docType => docType.Id.HasValue)
                .ToDictionary(docType => docType.Id.Value, docType => docType.Name ?? string.Empty);

            if (ensureDocTypeId.HasValue && !options.ContainsKey(ensureDocTypeId.Value))
            {
                var current = new DocType();
                if (current.LoadByPrimaryKey(ensureDocTypeId.Value) && current.CatalogId == catalogId)
                {
                    options[ensureDocTypeId.Value] = current.Name ?? string.Empty;
                }
            }

            return options
                .OrderBy(option => option.Value, StringComparer.CurrentCultureIgnoreCase)
                .Select(option => new SimpleOptionDto { Id = option.Key.ToString(), Name = option.Value })
                .ToList();
        }
    }
}
