/*
 * Builds the paged content cards for the admin work queue grid of the current user. Each page of
 * WorkQueueDocument rows is loaded with the current sort and filters. Related documents, doc
 * types, catalogs, versions and thumbnail paths are then fetched in one batch, and users and
 * groups are loaded once per distinct id. The per-row loop reads mostly from these dictionaries
 * and falls back to the per-item UpTo lookups only when a batch entry is absent. Each card
 * receives its text, a deduplicated thumbnail id, a value for every configured field, and its
 * click and dynamic actions.
 */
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
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionAdminWorkQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Read for every default field value to decide whether dates in the list show their time
        /// component.
        /// </summary>
        DocPropsSettings _docPropSettings = new DocPropsSettings();

        /// <summary>
        /// Fixes the grid type to AdminWorkQueue and passes null for the remaining optional base
        /// arguments.
        /// </summary>
        public ContentCardCollectionAdminWorkQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState)
            : base(page, currentUser, documentId, null, sessionState, GridColumn.TypeOfGrid.AdminWorkQueue, null, null) { }

        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            DocTypeCollection dataset = new DocTypeCollection();
            // Restricts the doc types to those in the current user's admin work queue that match
            // the given filters.
            dataset.LoadByAdminWQDs(_currentUser.Id.Value, filters, null);
            return dataset;
        }

        public override int GetTotalFiles()
        {
            // The count query runs only on the first call for this instance, and later calls
            // return the stored value.
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = WorkQueueDocumentCollection.GetCountByAdmin(_currentUser.Id.Value, null, null, this._filters, Fields);
            }
            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var allCards = new List<ContentCard>();
            var dataset = new WorkQueueDocumentCollection();

            // The caller's page index is shifted by one before loading, so pageNumber 0 is
            // requested as page 1. Ordering comes from _dataOrder, and filtering comes from
            // _filters and Fields.
            dataset.LoadByAdminPaged(_currentUser.Id.Value, null, null, 1 + pageNumber, pageSize, _dataOrder.FieldDataType, _dataOrder.DataTable,
                _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, this._filters, this.Fields);

            // Created once per page and shared by every Expiration value computed in the loop
            // below.
            BusinessHoursCalculation bhc = new BusinessHoursCalculation("AdmCCWebsite");

            var filledDataset = dataset.Cast<WorkQueueDocument>().ToList();
            // Only rows with a DocumentId feed the batch, and other rows resolve their document
            // through UpToDocumentByDocumentId in the loop.
            var batch = BuildDocumentCardBatch(filledDataset.Where(w => w.DocumentId.HasValue).Select(w => w.DocumentId.Value));

            var distinctUsers = new Dictionary<Guid, User>();
            // Each distinct user id is loaded once. Ids whose load fails stay out of the
            // dictionary, so the UserGroup column falls back to item.UpToUserByUserId for them.
            foreach (var userId in filledDataset.Where(w => w.TypeEnum == WorkQueueDocument.MemberType.User && w.UserId.HasValue).Select(w => w.UserId.Value).Distinct())
            {
                var user = new User();
                if (user.LoadByPrimaryKey(userId))
                {
                    distinctUsers[userId] = user;
                }
            }

            var distinctGroups = new Dictionary<Guid, Group>();
            foreach (var groupId in filledDataset.Where(w => w.TypeEnum == WorkQueueDocument.MemberType.Group && w.GroupId.HasValue).Select(w => w.GroupId.Value).Distinct())
            {
                var group = new Group();
                if (group.LoadByPrimaryKey(groupId))
                {
                    distinctGroups[groupId] = group;
                }
            }

            foreach (WorkQueueDocument item in dataset)
            {
                var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                card.ID = ComponentHelper.GetContentCardIdForGuid(item.Id.Value);
                // Prefers the batched document and otherwise uses the lazily loaded one. The doc
                // type and catalog lines below follow the same pattern.
                var doc = item.DocumentId.HasValue && batch.DocumentByDocId.TryGetValue(item.DocumentId.Value, out Document outDoc) ? outDoc : item.UpToDocumentByDocumentId;

                var docType = doc.DocTypeId.HasValue && batch.DocTypeById.TryGetValue(doc.DocTypeId.Value, out DocType outDT) ? outDT : doc.UpToDocTypeByDocTypeId;
                var catalog = docType.CatalogId.HasValue && batch.CatalogById.TryGetValue(docType.CatalogId.Value, out Catalog outCat) ? outCat : docType.UpToCatalogByCatalogId;

                DocumentVersion docVersion;
                // When the batch has no current major version for this document, a separate load
                // is made for this row alone.
                if (!(doc.Id.HasValue && batch.CurrentMajorVersionByDocId.TryGetValue(doc.Id.Value, out docVersion)))
                {
                    docVersion = new DocumentVersion();
                    docVersion.LoadCurrentMajor(doc.Id.Value);
                }
                DocumentVersionFile versionFile = docVersion.DocumentVersionFile;
                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref card, item.Id.Value, doc.Id.Value, false);
                card.Info0_PrimaryText = WorkQueueHelper.GetWorkQueueItemName(item, versionFile);

                string thumbPath;
                // The batch path is used only when the batch knows this version has a file. A
                // version with a file but no thumbnail entry gets a null path. Otherwise the path
                // is read through the version file's thumbnail.
                if (docVersion.Id.HasValue && batch.VersionIdsWithFile.Contains(docVersion.Id.Value))
                {
                    thumbPath = batch.ThumbnailPathByVersionId.TryGetValue(docVersion.Id.Value, out string p) ? p : null;
                }
                else
                {
                    thumbPath = versionFile.DocumentVersionThumbnail.ThumbnailPath;
                }

                // The dictionary is shared with the caller by ref, so equal paths reuse one id
                // across cards and across calls. If cards A and B both have path P, A adds (g1, P)
                // and B finds P and reuses g1. A null path is stored and matched in the same way.
                Guid imageId = Guid.NewGuid();
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                {
                    // This is a linear scan over all stored entries, repeated for each card whose
                    // path is already known.
                    imageId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                }
                else
                {
                    distinctThumbnailPathsFromDataset.Add(imageId, thumbPath);
                }
                // The URL carries only the generated id, never the file path itself.
                card.ThumbnailLocation = VirtualPathUtility.ToAbsolute(string.Format("~/ThumbnailHandler?id={0}", imageId));

                card.EnableThumbnailOverlay = true;
                card.SetOverlayFileTypeByFilename(versionFile.BaseName);

                card.AllowSelect = true;

                card.Info0_SecondaryText = string.Format("{0}<br />{1}", catalog.Name, docType.Name);
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                card.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, docType.Name));

                // Every field in Fields gets a value added to the card, which stays empty when no
                // case below produces one. Keys not named in the switch fall to the default
                // lookup.
                foreach (var field in Fields.Items)
                {
                    string value = string.Empty;

                    switch (field.Key)
                    {
                        case "Document":
                            value = card.Info0_PrimaryText;
                            break;
                        case ServerSideMetadataName_Catalog:
                            value = catalog.Name;
                            break;
                        case "DocumentType":
                            value = docType.Name;
                            break;
                        case "DateReceived":
                            value = GetDateAsString(item.CreatedUtc.Value.ToLocalTime());
                            break;
                        case "Type":
                            value = item.Type;
                            break;
                        // Shows the user's domain name or the group's name. For any other member
                        // type, the value stays empty.
                        case "UserGroup":
                            {
                                if (item.TypeEnum == WorkQueueDocument.MemberType.User)
                                {
                                    value = item.UserId.HasValue && distinctUsers.TryGetValue(item.UserId.Value, out User u1) ? u1.DomainUserName : item.UpToUserByUserId.DomainUserName;
                                }
                                else if (item.TypeEnum == WorkQueueDocument.MemberType.Group)
                                {
                                    value = item.GroupId.HasValue && distinctGroups.TryGetValue(item.GroupId.Value, out Group g1) ? g1.Name : item.UpToGroupByGroupId.Name;
                                }
                            }
                            break;
                        case "Expiration":
                            value = GetWorkQueueExpiration(bhc, item);
                            break;
                        default:
                            // Resolves the value from the document and its version using the
                            // batched field definitions, and a null result leaves the value empty.
                            var data = field.GetValueByDocumentAndDocumentVersionCached(batch.DocFieldsByName, doc, docVersion, false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            if (data != null)
                                value = data.ToString();
                            break;
                    }

                    AddMetadataToCard(field, value, card);
                }

                // Clicking the card opens the document detail for this work queue item and its
                // document.
                card.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, item.Id.Value, doc.Id.Value, false);
                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(card, item.Id.Value);
                PacketHelper.AddViewPacketDynamicActionToCard(card, doc);
                DownloadHelper.AddDownloadDynamicActionToCard(card, item.Id.Value);
                EmailHelper.AddEmailDynamicActionToCard(card, item.Id.Value);
                EditHelper.AddEditDynamicActionToCard(card, item.Id.Value);
                FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(card, item.Id.Value, _currentUser, doc.Id.Value);

                allCards.Add(card);
            }

            return allCards;
        }

        /// <summary>
        /// Returns an empty string when the item has no expiration multiplier or interval.
        /// Otherwise it computes the due date from the creation time with business hours. It
        /// returns the localized expired text once the current UTC time reaches that date, and the
        /// formatted due date before then.
        /// </summary>
        private string GetWorkQueueExpiration(BusinessHoursCalculation bhc, WorkQueueDocument wqd)
        {
            var value = "";
            var intervalType = wqd.ExpirationIntervalAsEnum;
            int? multiplier = wqd.ExpirationMultiplier;
            if (!multiplier.HasValue || !intervalType.HasValue)
            {
                return value;
            }

            var createdDate = wqd.CreatedUtc.Value;
            // SpecifyKind marks the stored value as UTC without shifting it, so the result can be
            // compared with DateTime.UtcNow.
            var createdDateUtc = DateTime.SpecifyKind(createdDate, DateTimeKind.Utc);

            // Both values were checked for null above, so the GetValueOrDefault fallbacks never
            // apply here.
            var resultingDate = bhc.GetResultingDateFromIntervalInFuture(createdDateUtc, multiplier.GetValueOrDefault(1), intervalType.GetValueOrDefault());

            // The comparison is inclusive, so an item whose due date equals the current UTC time
            // is already shown as expired.
            if (DateTime.UtcNow >= resultingDate)
            {
                value = Resources.LocalizedResources.SR_Expired;
            }
            else
            {
                value = GetDateAsString(resultingDate);
            }

            return value;
        }
    }
}
