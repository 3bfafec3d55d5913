/*
 * Builds Material Design content cards for the current user's checked-out documents by loading one
 * page of checkout records and turning each into a card with header, thumbnail, metadata and
 * actions. The count, doc type and page queries all receive the same permission-limiting
 * arguments: the user's limiting field values and, only when the setting is enabled, the global
 * doc type field id. The total count is cached in TotalFilesCached. The caller's thumbnail
 * dictionary is filled as pages are built, mapping generated keys to thumbnail paths.
 */
#region "Using"

using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentCardTable;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.CheckedOut;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

using EntitySpaces.Interfaces;


#endregion

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
	public class ContentCardCollectionCheckedOutDataSource : ContentCardCollectionDocumentDataSource
	{
		#region "Private Members"

        /// <summary>
        /// Settings read here decide whether permission limiting applies and whether dates in
        /// document properties show their time part.
        /// </summary>
        private DocPropsSettings _docPropSettings = new DocPropsSettings();

		#endregion

		#region "Constructor"
        /// <summary>
        /// The grid type is fixed to CheckedOut; the other omitted arguments are passed as null.
        /// </summary>
        public ContentCardCollectionCheckedOutDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState)
			: base(page, currentUser, documentId, null, sessionState, TypeOfGrid.CheckedOut, null, null) { }
		#endregion

		#region "Abstract Overrides"

        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var docTypes = new DocTypeCollection();

            // An empty limiting-value collection yields an empty array. _currentUser.Id.Value
            // throws InvalidOperationException if the user has no Id.
            var limitingFieldPossibleValues = _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray();

            // The field id argument is null whenever limiting is disabled, so only the user id and
            // values constrain the doc types.
            docTypes.LoadByCODs(_currentUser.Id.Value,
                _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                limitingFieldPossibleValues);

            return docTypes;
        }

        public override int GetTotalFiles()
        {
            // Once computed, the count is returned unchanged on later calls, even if _filters or
            // Fields change, until TotalFilesCached is set back to null.
            if (this.TotalFilesCached == null)
            {
                var limitingFieldPossibleValues = _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray();

                this.TotalFilesCached = DocumentCheckedOutCollection.GetCountByUser(
                    _currentUser.Id.Value,
                    _documentId,
                    _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    limitingFieldPossibleValues,
                    _filters,
                    this.Fields);
            }

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var contentCards = new List<ContentCard>();

            var docCheckedOutCol = new DocumentCheckedOutCollection();

            var limitingFieldPossibleValues = _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray();

            // The page index is shifted by one, so pageNumber 0 is passed as 1. Sort settings come
            // from _dataOrder. The final array lists the query items to select: Id, DocumentId and
            // CheckedOutUtc.
            docCheckedOutCol.LoadByUserPaged(
                _currentUser.Id.Value,
                _documentId,
                1 + pageNumber,
                pageSize,
                _dataOrder.FieldDataType,
                _dataOrder.DataTable,
                _dataOrder.DataColumn,
                _dataOrder.Custom,
                _dataOrder.Descending,
                _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                limitingFieldPossibleValues,
                _filters,
                this.Fields,
                new esQueryItem[]
                {
                    docCheckedOutCol.Query.Id,
                    docCheckedOutCol.Query.DocumentId,
                    docCheckedOutCol.Query.CheckedOutUtc
                });

            foreach (var docCheckedOut in docCheckedOutCol)
            {
                #region "Initialize"

                // Each card is a new instance of the wrapper user control, loaded on the current
                // page.
                var thisContentCard = MaterialDesignUserControlWrapper
                    .GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(this._page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                // The card ID comes from the checkout record's Id, so each record gets its own
                // card ID.
                thisContentCard.ID = ComponentHelper.GetContentCardIdForGuid(docCheckedOut.Id.Value);

                // If the document has no current major version, the .Value on the next load
                // throws.
                var currentDocVersionMajorId = Document.GetDocCurrentVersionMajorId(docCheckedOut.DocumentId.Value);

                var docVerFile = new DocumentVersionFile();
                docVerFile.LoadByPrimaryKey(currentDocVersionMajorId.Value);
                // Walks up from the file to its version, document, doc type and catalog. These
                // give the card's name, thumbnail and secondary text.
                var doc = docVerFile.UpToDocumentVersion.UpToDocumentByDocumentId;
                var docType = doc.UpToDocTypeByDocTypeId;
                var catalog = docType.UpToCatalogByCatalogId;
                // The document's current major version is loaded here because the default metadata
                // case reads field values from it.
                doc.CurrentVersionMajor.LoadCurrentMajor(docCheckedOut.DocumentId.Value);
                var currentDocVersion = doc.CurrentVersionMajor;

                #endregion

                #region "Card Header"

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref thisContentCard, docCheckedOut.Id.Value, doc.Id.Value, false);

                thisContentCard.Info0_PrimaryText = CheckedOutHelper.GetDocumentCheckedOutName(docVerFile);

                string thumbPath = docVerFile.DocumentVersionThumbnail.ThumbnailPath;

                // A key is only stored when the path is new. If two cards share a thumbnail path,
                // the second reuses the first card's key, so the dictionary keeps one entry for
                // that path. ContainsValue and the Where lookup each scan the whole dictionary.
                Guid key = Guid.NewGuid();

                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                    key = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                else
                    distinctThumbnailPathsFromDataset.Add(key, thumbPath);

                // The thumbnail URL carries the generated key, not the file path. The handler
                // therefore depends on the dictionary entry added above.
                thisContentCard.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", key));

                thisContentCard.EnableThumbnailOverlay = true;
                thisContentCard.SetOverlayFileTypeByFilename(docVerFile.BaseName);

                #endregion

                #region "Card Header Secondary Text"

                thisContentCard.AllowSelect = true;
                // Catalog and doc type names are joined with an HTML line break for display and
                // also stored as server-side metadata under the catalog and doc type names.
                thisContentCard.Info0_SecondaryText = catalog.Name + "<br />" + docType.Name;
                thisContentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                thisContentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));

                #endregion

                #region "Card Metadata"

                // Every configured field adds one metadata entry, even when its value is empty.
                // Keys not listed below are treated as document properties.
                foreach (var field in this.Fields.Items)
                {
                    var strFieldValue = string.Empty;

                    switch (field.Key)
                    {
                        case "Document":
                            // Reuses the display name already set on the card header.
                            strFieldValue = thisContentCard.Info0_PrimaryText;
                            break;
                        case "DateCheckedOut":
                            // CheckedOutUtc is converted to server local time before formatting. A
                            // null CheckedOutUtc throws at .Value.
                            strFieldValue = LocalContentCardCollectionDataSource.GetDateAsString(docCheckedOut.CheckedOutUtc.Value.ToLocalTime());
                            break;
                        case ServerSideMetadataName_Catalog:
                            // These names are read through the checkout record's own document
                            // navigation, not the doc and docType variables loaded earlier.
                            strFieldValue = docCheckedOut.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                            break;
                        case "DocumentType":
                            strFieldValue = docCheckedOut.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name;
                            break;
                        default: // document property
                            object objFieldValue = field.GetValueByDocumentAndDocumentVersion(doc, currentDocVersion, false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            // A null property value leaves the string empty rather than failing.
                            if (objFieldValue != null)
                                strFieldValue = objFieldValue.ToString();
                            break;
                    }
                    this.AddMetadataToCard(field, strFieldValue, thisContentCard);
                }

                #endregion

                #region "Dynamic Actions"

                // Clicking the card opens the document detail action for this checkout record and
                // its document.
                thisContentCard.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, docCheckedOut.Id.Value, doc.Id.Value, false);

                // Adds a check-in action built from the checkout record; the following helpers add
                // history, packet, download, email, edit and favorite actions.
                Action.CheckOutAndCheckInHelper.AddCheckInDynamicActionToCard(thisContentCard, docCheckedOut);

                Action.ViewHistoryHelper.AddViewHistoryDynamicActionToCard(thisContentCard, docCheckedOut.Id.Value);
                PacketList.PacketHelper.AddViewPacketDynamicActionToCard(thisContentCard, doc);

                Action.DownloadHelper.AddDownloadDynamicActionToCard(thisContentCard, docCheckedOut.Id.Value);

                Action.EmailHelper.AddEmailDynamicActionToCard(thisContentCard, docCheckedOut.Id.Value);

                Action.EditHelper.AddEditDynamicActionToCard(thisContentCard, docCheckedOut.Id.Value);

                Favorites.FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(thisContentCard, docCheckedOut.Id.Value, _currentUser, doc.Id.Value);
                #endregion

                contentCards.Add(thisContentCard);
            }

            return contentCards;
        }  

        /// <summary>
        /// Produces one column descriptor per field, in the same order as fields.Items. Alignment
        /// is always Left. Document is 200 wide, and Catalog and DocumentType are 160. Every other
        /// key, including DateCheckedOut, uses the field's own Width, which may be null.
        /// </summary>
        protected override TableColumnInfo[] GetColumnMetaDataFromFields(ColumnInfoCollection fields)
        {
            List<TableColumnInfo> columnInfos = new List<TableColumnInfo>(fields.Items.Count);

            foreach (var field in fields.Items)
            {
                Int32? width;
                TextAlign alignment = TextAlign.Left;

                switch (field.Key)
                {
                    case "Document":
                        width = 200;
                        break;
                    case ServerSideMetadataName_Catalog:
                        width = 160;
                        break;
                    case "DocumentType":
                        width = 160;
                        break;
                    default: // document property
                        width = field.Width;
                        break;
                }
                columnInfos.Add(new TableColumnInfo() { Width = width, Alignment = alignment });
            }
            return columnInfos.ToArray();
        }
        #endregion
    }
}
