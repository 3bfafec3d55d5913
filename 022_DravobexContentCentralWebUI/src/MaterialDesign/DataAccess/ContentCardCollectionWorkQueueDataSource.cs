/*
 * Builds the card list for the work-queue grid from work-queue entries visible to the current
 * user. Every query passes the same permission limit: when DocPropsSettings enables a limiting
 * field, its global field id goes along with the user's allowed values for that field; otherwise
 * the field id is null. GetContentCardsByPage loads one page and prefetches the related documents,
 * types, catalogs, versions and thumbnails in one batch. It then builds each card from the batch
 * and falls back to a per-row lookup wherever an entry is missing. Each card gets metadata per
 * configured column, a detail click action and several row actions, and expiration dates are
 * worked out in business hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Favorites;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;
using Dravobex.ContentCentral.WebUI.WorkQueue;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionWorkQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Created per instance; it decides whether permissions are limited by a field and whether
        /// dates in the list show a time.
        /// </summary>
        private DocPropsSettings _docPropSettings = new DocPropsSettings();

        public ContentCardCollectionWorkQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState)
            : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.WorkQueue, null, null)
        { }

        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var docTypes = new DocTypeCollection();
            // The user's limiting values are sent even when limiting is off; in that case only the
            // field id becomes null.
            docTypes.LoadByWQDs(_currentUser.Id.Value, _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null, _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), filters, null);
            return docTypes;
        }

        public override int GetTotalFiles()
        {
            if (!TotalFilesCached.HasValue)
            {
                // The query runs only while the cache is null, and its permission arguments match
                // those of the page query below.
                TotalFilesCached = WorkQueueDocumentCollection.GetCountByUser(_currentUser.Id.Value, null, null, _documentId, _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null, _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), _filters, Fields);
            }

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var contentCardCollection = new List<ContentCard>();

            var workQueueDocuments = new WorkQueueDocumentCollection();

            // Both are passed to the loader as null.
            Guid? contentId = null;
            Guid? versionId = null;

            // pageNumber is zero-based and the loader is one-based, so page 0 requests page 1;
            // sort settings come from _dataOrder.
            workQueueDocuments.LoadByUserPaged(_currentUser.Id.Value, contentId, versionId, _documentId, (1 + pageNumber), pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable, _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null, _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(), _filters, Fields);

            // Created once per page rather than once per row, and handed to GetWorkQueueExpiration
            // for each Expiration column.
            var bhc = new BusinessHoursCalculation("AdmCCWebsite");

            // Only rows that have a DocumentId are sent to the batch; other rows rely on the
            // fallbacks below.
            var cardBatch = BuildDocumentCardBatch(workQueueDocuments.Cast<WorkQueueDocument>().Where(w => w.DocumentId.HasValue).Select(w => w.DocumentId.Value));

            foreach (WorkQueueDocument workQueueDocument in workQueueDocuments)
            {                
                var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                contentCard.ID = ComponentHelper.GetContentCardIdForGuid(workQueueDocument.Id.Value);
                // Each lookup tries the batch first and otherwise loads through the navigation
                // property, so a missing batch entry costs one extra query for that row instead of
                // failing.
                var document = workQueueDocument.DocumentId.HasValue && cardBatch.DocumentByDocId.TryGetValue(workQueueDocument.DocumentId.Value, out var doc) ? doc : workQueueDocument.UpToDocumentByDocumentId;
                var docType = document.DocTypeId.HasValue && cardBatch.DocTypeById.TryGetValue(document.DocTypeId.Value, out var dt) ? dt : document.UpToDocTypeByDocTypeId;
                var catalog = docType.CatalogId.HasValue && cardBatch.CatalogById.TryGetValue(docType.CatalogId.Value, out var c) ? c : docType.UpToCatalogByCatalogId;

                DocumentVersion documentVersion;
                // When the batch has no current major version for the document, it is loaded
                // directly, which needs document.Id to have a value.
                if (!(document.Id.HasValue && cardBatch.CurrentMajorVersionByDocId.TryGetValue(document.Id.Value, out documentVersion)))
                {
                    documentVersion = new DocumentVersion();
                    documentVersion.LoadCurrentMajor(document.Id.Value);
                }
                var docFile = documentVersion.DocumentVersionFile;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref contentCard, workQueueDocument.Id.Value, document.Id.Value);
                contentCard.Info0_PrimaryText = WorkQueueHelper.GetWorkQueueItemName(workQueueDocument, docFile);
                // If the batch marks the version as having a file, the thumbnail path comes only
                // from the batch map and may be null; otherwise it is read from the version file's
                // own thumbnail.
                string thumbPath = documentVersion.Id.HasValue && cardBatch.VersionIdsWithFile.Contains(documentVersion.Id.Value)
                                ? (cardBatch.ThumbnailPathByVersionId.TryGetValue(documentVersion.Id.Value, out string thumbnailFromNestedDoc) ? thumbnailFromNestedDoc : null)
                                : docFile.DocumentVersionThumbnail.ThumbnailPath;

                // Same reuse rule as above: a path already in the dictionary keeps its first id,
                // and a new path is stored under a new id.
                Guid thumbnailId = Guid.NewGuid();
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                {
                    thumbnailId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(thumbnailId, thumbPath);
                }

                contentCard.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", thumbnailId));

                contentCard.EnableThumbnailOverlay = true;
                // The overlay file type is taken from the version file's base name.
                contentCard.SetOverlayFileTypeByFilename(docFile.BaseName);

                contentCard.AllowSelect = true;
                contentCard.Info0_SecondaryText = catalog.Name + "<br />" + docType.Name;

                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));

                // Named keys use values already at hand; any other key reads the value through the
                // batch's cached field definitions, honouring the setting for showing a date's
                // time.
                foreach (ColumnInfo columnInfo in Fields.Items)
                {
                    string fieldValueString = string.Empty;
                    switch (columnInfo.Key)
                    {
                        case ServerSideMetadataName_Catalog:
                            fieldValueString = catalog.Name;
                            break;

                        case "DocumentType":
                            fieldValueString = docType.Name;
                            break;

                        case "Document":
                            fieldValueString = contentCard.Info0_PrimaryText;
                            break;

                        case "DateReceived":
                            // The queue entry's creation time is shown in server-local time.
                            fieldValueString = GetDateAsString(workQueueDocument.CreatedUtc.Value.ToLocalTime());
                            break;

                        case "Expiration":
                            // Works out the expiration per row from that row's own interval
                            // settings.
                            fieldValueString = GetWorkQueueExpiration(bhc, workQueueDocument);
                            break;

                        default: object columnValue = columnInfo.GetValueByDocumentAndDocumentVersionCached(cardBatch.DocFieldsByName, document, documentVersion,
                                false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            if (columnValue != null)
                            {
                                fieldValueString = columnValue.ToString();
                            }
                            break;
                    }

                    AddMetadataToCard(columnInfo, fieldValueString, contentCard);
                }

                contentCard.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, workQueueDocument.Id.Value, document.Id.Value);

                // Attaches the history, packet, download, email and edit actions, then the
                // favourite toggle. The toggle reads workQueueDocument.DocumentId.Value, so it
                // needs the row to have a document id.
                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(contentCard, workQueueDocument.Id.Value);
                PacketHelper.AddViewPacketDynamicActionToCard(contentCard, document, docType);
                DownloadHelper.AddDownloadDynamicActionToCard(contentCard, workQueueDocument.Id.Value);
                EmailHelper.AddEmailDynamicActionToCard(contentCard, workQueueDocument.Id.Value);
                EditHelper.AddEditDynamicActionToCard(contentCard, workQueueDocument.Id.Value);
                FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(contentCard, workQueueDocument.Id.Value, _currentUser, workQueueDocument.DocumentId.Value);

                contentCardCollection.Add(contentCard);
            }

            return contentCardCollection;
        }

        /// <summary>
        /// Returns an empty string when either the multiplier or the interval is missing. Otherwise
        /// it asks bhc for the date that lies multiplier intervals after creation, counted in
        /// business hours. For example, a multiplier of 2 yields the date two such intervals after
        /// CreatedUtc. If that date is now or earlier, the localized Expired text is returned;
        /// otherwise the formatted date is.
        /// </summary>
        private string GetWorkQueueExpiration(BusinessHoursCalculation bhc, WorkQueueDocument wqd)
        {
            var expirationIntervalString = string.Empty;

            var expirationInterval = wqd.ExpirationIntervalAsEnum;
            var expirationMultiplier = wqd.ExpirationMultiplier;
            if (!expirationMultiplier.HasValue || !expirationInterval.HasValue)
            {
                return expirationIntervalString;
            }

            // SpecifyKind marks the stored value as UTC, so the conversion gives an offset of zero
            // instead of the server's local offset.
            DateTimeOffset createdDateUtc = (DateTimeOffset)DateTime.SpecifyKind(wqd.CreatedUtc.Value, DateTimeKind.Utc);
            var expirationDateTimeOffset = bhc.GetResultingDateFromIntervalInFuture(createdDateUtc, expirationMultiplier.Value, expirationInterval.Value);

            // Compares against the current UTC time, and a date exactly equal to now already
            // counts as expired.
            if ((DateTimeOffset)DateTime.UtcNow >= expirationDateTimeOffset)
            {
                expirationIntervalString = Resources.LocalizedResources.SR_Expired;
            }
            else
            {
                expirationIntervalString = GetDateAsString(expirationDateTimeOffset);
            }

            return expirationIntervalString;
        }
    }
}
