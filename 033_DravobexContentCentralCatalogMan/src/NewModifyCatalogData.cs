using System;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.CatalogManager
{
    /// <summary>
    /// What the new-catalog wizard and the modify dialog share between their pages: the catalog
    /// being edited, which the pages write into, and the names of the listed catalogs.
    /// </summary>
    internal class NewModifyCatalogData
    {
        public Catalog CatalogToModify;

        /// <summary>
        /// Names of all listed catalogs, including the one being modified.
        /// </summary>
        public string[] ExistingCatalogNames;

        /// <summary>
        /// The catalog's name before the pages change it; empty for a new catalog.
        /// </summary>
        public string OriginalName = "";

        internal NewModifyCatalogData(Catalog catalogToModify, string[] existingCatalogNames)
        {
            CatalogToModify = catalogToModify;
            ExistingCatalogNames = existingCatalogNames;
            // Taken now, because the name page writes the new name into the catalog before the
            // folders page looks for other catalogs' folders.
            OriginalName = catalogToModify.Name ?? "";
        }
    }
}
