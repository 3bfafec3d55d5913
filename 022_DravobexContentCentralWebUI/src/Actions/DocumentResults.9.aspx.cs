/*
 * Fills the page's shared dtResults table with one grid page of documents for two result modes: a
 * field-only search whose criteria are read from session state, and the current user's checked-out
 * documents. Each method first sets recordTotal, the localized count label and the grid page
 * total, but only when the wgResults1 grid exists. It then runs a paged load that applies the same
 * permission-limiting field values, column filters and dataOrder sort settings. Each loaded item
 * becomes one DataRow: optional hidden ID columns, then one cell per ColumnInfoItems entry, keyed
 * by column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.Web.UI.GridControls;
using EventArgs = System.EventArgs;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    /// <summary>
    /// Page to show document list results.
    /// </summary>
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Get data for a search results page grid, catalog-by-catalog, but with field-only results.
        /// </summary>
        /// <param name="sqlPageNumber">Page number to get (1 for the 1st page).</param>
        /// <param name="pageSize">Page size (records per page).</param>
        /// <param name="columnFilters">Column filters.</param>
        /// <param name="addHiddenData">True to add hidden data columns.</param>
        public void GetDataSet_FieldOnlySearch(int sqlPageNumber, int pageSize,
            ColumnFilters2 columnFilters, bool addHiddenData)
        {
          // A new SearchSettings supplies the exact-match, whole-word and ignore-boolean-keyword
          // options, which are passed identically to both the count and the load below.
          SearchSettings searchSettings = new SearchSettings();
          // Each of the three criteria dictionaries falls back to an empty one when its session
          // key is absent, so the count and load never receive null for them; the casts require
          // the session to hold exactly these dictionary types.
          Dictionary<string, object> DocTypeFieldValues_dict = new Dictionary<string, object>();
          if (Session["parmSearchResults_DocTypeFieldValues_dict"] != null) {
            DocTypeFieldValues_dict = (Dictionary<string, object>)this.Session["parmSearchResults_DocTypeFieldValues_dict"];
          }

          Dictionary<string, object> DocTypeFieldValuesSecondary_dict = new Dictionary<string, object>();
          if (Session["parmSearchResults_DocTypeFieldValuesSecondary_dict"] != null) {
            DocTypeFieldValuesSecondary_dict = (Dictionary<string, object>)this.Session["parmSearchResults_DocTypeFieldValuesSecondary_dict"];
          }

          Dictionary<string, string> SystemFieldValues_dict = new Dictionary<string, string>();
          if (Session["parmSearchResults_SystemFieldValues_dict"] != null) {
            SystemFieldValues_dict = (Dictionary<string, string>)this.Session["parmSearchResults_SystemFieldValues_dict"];
          }

            // Coming back from after same actions like refresh, approval, etc.
            // Use count stored in Session parameter.
            if ((wgResults1 != null))
            {
                // On a postback with a cached count, such as after a refresh or approval, the
                // count query is skipped; the cached value is reused until the session key is
                // replaced or removed.
                if (IsPostBack && Session["parmSearchResults_Count_int"] != null)
                {
                    recordTotal = (int)Session["parmSearchResults_Count_int"];
                }
                else
                {
                  // The permission field ID is passed only when EnableFieldForLimitingPermissions
                  // is set, otherwise null, while the user's limiting field values are always
                  // passed as an array; the last three arguments are typed nulls.
                  recordTotal = DocumentSCollection.GetCountForFieldOnlySearchByUser(currentUserId, DocTypeFieldValues_dict, DocTypeFieldValuesSecondary_dict, SystemFieldValues_dict, this.catalogsForFieldOnlySearch, this.docTypesForFieldOnlySearch
                      , wqSettings.HideFromSystem, apSettings.HideFromSystem, folderSettings.CheckCreatedByWhenLoadingCatalogList, searchSettings.UseExactMatchWithFieldOnlySearch, searchSettings.UseWholeWordMatchWithFieldOnlySearch, searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch
                      , (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null)
                      , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters, ColumnInfoItems
                      , (IReadOnlyCollection<Guid>)null, (Dictionary<string, string>)null, (string)null);

                    // Session.Add stores the fresh count under the same key the postback branch
                    // reads, replacing any earlier value.
                    Session.Add("parmSearchResults_Count_int", recordTotal);
                }

                // The count is formatted with "N0" into the localized SR_DocumentsCount pattern;
                // for example 12345 becomes "12,345" under an en-US culture.
                this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(), recordTotal.ToString("N0"));
                this.SetGridTotalPages();

            }

            // Get the data by catalog, without building a union query, and build dtResults.
            DocumentSCollection ds = new DocumentSCollection();

            try
            {
              // Loads only the requested page, sorted by dataOrder, selecting the DocumentId,
              // DocTypeId, CurrentBaseName, CurrentDocumentVersionId, CatalogName and DocTypeName
              // columns; the row loop below reads these columns from each DocumentS.
              ds.LoadForFieldOnlySearchByUserPaged(currentUserId, DocTypeFieldValues_dict, DocTypeFieldValuesSecondary_dict, SystemFieldValues_dict, this.catalogsForFieldOnlySearch, this.docTypesForFieldOnlySearch
                  , sqlPageNumber, pageSize
                  , this.dataOrder.FieldDataType, this.dataOrder.DataTable, this.dataOrder.DataColumn, this.dataOrder.Custom, this.dataOrder.Descending
                  , wqSettings.HideFromSystem, apSettings.HideFromSystem, folderSettings.CheckCreatedByWhenLoadingCatalogList, searchSettings.UseExactMatchWithFieldOnlySearch, searchSettings.UseWholeWordMatchWithFieldOnlySearch, searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch
                   , (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null)
                   , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters, ColumnInfoItems, null
                   , ((esDocumentSQuery)ds.Query).DocumentId
                                 , ((esDocumentSQuery)ds.Query).DocTypeId
                                 , ((esDocumentSQuery)ds.Query).CurrentBaseName
                                 , ((esDocumentSQuery)ds.Query).CurrentDocumentVersionId
                                 , ((esDocumentSQuery)ds.Query).CatalogName
                                 , ((esDocumentSQuery)ds.Query).DocTypeName);
            }
            catch (Exception ex)
            {
              // Every failure is logged under "Search" before it is inspected, including deadlocks
              // that are then retried.
              LogHelper.Log(ex, "Search");
              Exception exTemp = ex;

              // Walks the InnerException chain; a case-insensitive "deadlock" match at any level
              // triggers one repeat of the identical load, and any exception from that repeat
              // propagates unhandled.
              while (exTemp != null)
              {
                if (exTemp.Message.ToLower().Contains("deadlock"))
                {
                  // If deadlock occurs, retry loading the data.
                  ds.LoadForFieldOnlySearchByUserPaged(currentUserId, DocTypeFieldValues_dict, DocTypeFieldValuesSecondary_dict, SystemFieldValues_dict, this.catalogsForFieldOnlySearch, this.docTypesForFieldOnlySearch
                      , sqlPageNumber, pageSize
                      , this.dataOrder.FieldDataType, this.dataOrder.DataTable, this.dataOrder.DataColumn, this.dataOrder.Custom, this.dataOrder.Descending
                      , wqSettings.HideFromSystem, apSettings.HideFromSystem, folderSettings.CheckCreatedByWhenLoadingCatalogList, searchSettings.UseExactMatchWithFieldOnlySearch, searchSettings.UseWholeWordMatchWithFieldOnlySearch, searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch
                        , (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null)
                        , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters, ColumnInfoItems, null
                        , ((esDocumentSQuery)ds.Query).DocumentId
                                 , ((esDocumentSQuery)ds.Query).DocTypeId
                                 , ((esDocumentSQuery)ds.Query).CurrentBaseName
                                 , ((esDocumentSQuery)ds.Query).CurrentDocumentVersionId
                                 , ((esDocumentSQuery)ds.Query).CatalogName
                                 , ((esDocumentSQuery)ds.Query).DocTypeName);
                  // Breaking leaves exTemp pointing at the deadlock exception, so the null check
                  // below does not rethrow after a retry.
                  break;
                }

                exTemp = exTemp.InnerException;
              }

              if (exTemp == null)
              {
                // If neither deadlock exception nor its InnerException are found rethrow the original exception.
                throw ex;
              }
            }

            // Each result row triggers its own queries for the current major version and its
            // thumbnail, so the cost grows with the page size.
            foreach (DocumentS d in ds)
            {
                DocumentVersion dv = new DocumentVersion();
                dv.LoadCurrentMajor(d.DocumentId.Value);
                Document doc = d.UpToDocument;

                DocumentVersionThumbnail dvt = new DocumentVersionThumbnail();
                // The LoadByPrimaryKey result is kept so that the thumbnail cell stays empty when
                // the version has no thumbnail record.
                bool dvtLoaded = dvt.LoadByPrimaryKey(dv.Id.Value);

                DataRow dr = dtResults.NewRow();

                // Hidden IDs are GUIDs in "N" format (32 hex digits, no hyphens); field-only
                // search rows have no custom ID, encoded search result or queue type, so those
                // cells get empty strings.
                if (addHiddenData)
                {
                    dr[fldDocId] = doc.Id.Value.ToString("N");
                    dr[fldDocVersionId] = dv.Id.Value.ToString("N");
                    dr[fldDocTypeId] = doc.DocTypeId.Value.ToString("N");
                    dr[fldCustomId] = "";
                    dr[fldSearchResultEncoded] = "";
                    dr[fldQueueType] = "";
                }

                foreach (ColumnInfo ci in ColumnInfoItems.Items)
                {
                    object o = null;

                    switch (ci.Key)
                    {
                        /*================================================================================================================
                         * The following ci.Key values (Catalog, DocType) are for Field-Only searches - this is forcing
                         * the display of the Catalog Name and Document Type Name because they are not returned by the SP used for populating
                         * the search results grid.
                         * ================================================================================================================
                      */

                        case "dtf_*Catalog":
                          // The catalog and document type names come straight from the search
                          // load's columns rather than from the ColumnInfo lookup.
                          o = d.CatalogName;
                            break;

                        case "dtf_*DocType":
                            o = d.DocTypeName;
                            break;

                        case BusinessObjects.GridColumn.ColumnKeyForThumbnails:
                            if (dvtLoaded)
                            {
                                var thumbnailPath = dvt.ThumbnailPath;
                                // When the document's type has thumbnails disabled, the stored
                                // path is replaced by disabledThumbnail, so the cell is still
                                // filled.
                                if (!doc.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                                {
                                    thumbnailPath = disabledThumbnail;
                                }

                                o = thumbnailPath;
                            }

                            break;

                        // The remaining two case values (Document, dtf_*DocName) force the base name
                        // into the proper column for any document-name column.
                        case BusinessObjects.GridColumn.ColumnKeyforDocumentName:
                            // Both document-name keys take CurrentBaseName from the search row
                            // instead of reading it from the version.
                            o = d.CurrentBaseName;
                            break;

                        case "dtf_*DocName":
                            o = d.CurrentBaseName;
                            break;

                        default:
                            // Every other column asks the ColumnInfo to derive its value from the
                            // document and its current major version; ThisIsForSaveAllResults
                            // feeds two parameters.
                            o = ci.GetValueByDocumentAndDocumentVersion(doc, dv, false, ThisIsForSaveAllResults, ThisIsForSaveAllResults, false, false);
                            break;
                    }

                    // A null value leaves the cell at its column default rather than writing null
                    // into the row.
                    if (o != null)
                    {
                        dr[ci.Key] = o;
                    }
                }

                // Rows are only appended; dtResults is never cleared here, so repeated calls add
                // to the existing rows.
                dtResults.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Get data for a page grid's catalog-by-catalog datasets for Checked Out documents
        /// </summary>
        /// <param name="sqlPageNumber">Page number to get (1 for the 1st page).</param>
        /// <param name="pageSize">Page size (records per page).</param>
        /// <param name="columnFilters">Column filters.</param>
        /// <param name="addHiddenData">True to add hidden data columns.</param>
        public void GetDataSet_CheckedOut(int sqlPageNumber, int pageSize, ColumnFilters2 columnFilters,
            bool addHiddenData)
        {
            // Unlike the field-only search, this count is recomputed on every call and is never
            // cached in session.
            if ((wgResults1 != null))
            {
                // The count is limited to the current user and quickLinkId and uses the same
                // permission and column filters as the paged load, so the label and page total
                // match the rows loaded.
                recordTotal = DocumentCheckedOutCollection.GetCountByUser(currentUserId, quickLinkId, (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null)
                    , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters, ColumnInfoItems);
                this.SetGridTotalPages();

                this.labelResults.Text = string.Format(GetLocalResourceObject("SR_DocumentsCount").ToString(), recordTotal.ToString("N0"));
            }

            // Get the data by catalog, without building a union query, and build dtResults.

            var dsTable = new DocumentCheckedOutCollection();
            
            // Loads one page of checkout records, selecting only Id, DocumentId and CheckedOutUtc;
            // the document and version data are fetched per row below.
            dsTable.LoadByUserPaged(currentUserId, quickLinkId, sqlPageNumber, pageSize, this.dataOrder.FieldDataType, this.dataOrder.DataTable, this.dataOrder.DataColumn, this.dataOrder.Custom, this.dataOrder.Descending, (docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null)
                , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), columnFilters, ColumnInfoItems,
                ((esDocumentCheckedOutQuery)dsTable.Query).Id,
                ((esDocumentCheckedOutQuery)dsTable.Query).DocumentId,
                ((esDocumentCheckedOutQuery)dsTable.Query).CheckedOutUtc
                );

            foreach (DocumentCheckedOut d in dsTable)
            {
                var docId = d.DocumentId;

                // Each checkout is resolved to its document's current major version ID, whose
                // version file supplies the base name and thumbnail.
                var versionId = Document.GetDocCurrentVersionMajorId(docId.Value);

                DocumentVersionFile dvf = new DocumentVersionFile();
                dvf.LoadByPrimaryKey(versionId.Value);

                DataRow dr = dtResults.NewRow();

                if (addHiddenData)
                {
                    dr[fldDocId] = d.DocumentId.Value.ToString("N");
                    dr[fldDocVersionId] = versionId.Value.ToString("N");
                    dr[fldDocTypeId] = d.UpToDocumentByDocumentId.DocTypeId.Value.ToString("N");
                    // The custom ID column carries the checkout record's own Id, which field-only
                    // rows leave empty.
                    dr[fldCustomId] = d.Id.Value.ToString("N");
                    dr[fldSearchResultEncoded] = "";
                    dr[fldQueueType] = "";
                }

                foreach (ColumnInfo ci in ColumnInfoItems.Items)
                {
                    object o = null;
                    switch (ci.Key)
                    {
                        case BusinessObjects.GridColumn.ColumnKeyForThumbnails:
                            // The thumbnail cell stays empty when the version file has no related
                            // thumbnail; otherwise disabledThumbnail replaces the path for
                            // document types with thumbnails disabled.
                            if (dvf.DocumentVersionThumbnail != null)
                            {
                                var thumbnailPath = dvf.DocumentVersionThumbnail.ThumbnailPath;
                                if (!d.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.EnableThumbnails.Value)
                                {
                                    thumbnailPath = disabledThumbnail;
                                }

                                o = thumbnailPath;
                            }

                            break;
                        case BusinessObjects.GridColumn.keyCodDateCheckedOut:
                            // The stored UTC checkout time is converted to the server's local time
                            // zone; for example 14:00 UTC shows as 16:00 on a server at UTC+2.
                            o = d.CheckedOutUtc.Value.ToLocalTime();
                            break;

                        case BusinessObjects.GridColumn.ColumnKeyForCatalog:
                            // The catalog name is reached through the document's type, following
                            // the document, document type and catalog relations.
                            o = d.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                            break;

                        case BusinessObjects.GridColumn.ColumnKeyForDocumentType:
                            o = d.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name;
                            break;

                        case BusinessObjects.GridColumn.ColumnKeyforDocumentName:
                            // The document name comes from the version file's BaseName, not from a
                            // search column as in the field-only method.
                            o = dvf.BaseName;
                            break;

                        default:
                            // Remaining columns are computed from the document reached through the
                            // version file's DocumentVersion, with the same flag arguments as the
                            // field-only path.
                            o = ci.GetValueByDocument(dvf.UpToDocumentVersion.UpToDocumentByDocumentId, false, ThisIsForSaveAllResults, ThisIsForSaveAllResults, false, false);
                            break;
                    }

                    if (o != null)
                    {
                        dr[ci.Key] = o;
                    }
                }

                // Each checkout adds exactly one row, in the order returned by the paged load.
                dtResults.Rows.Add(dr);
            }
        }
    }
}
