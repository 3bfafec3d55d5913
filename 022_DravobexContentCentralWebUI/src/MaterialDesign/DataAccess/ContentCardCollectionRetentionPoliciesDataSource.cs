/*
 * Builds the content cards for the retention-policy grid. It reuses the document data source base
 * with the grid location fixed to Retention, and overrides three queries: the document types, the
 * total count and one page of cards. Every query passes the current user's id and the same access
 * limit. That limit is the global limiting field id from DocPropsSettings when field-based
 * limiting is enabled (otherwise null), plus the user's limiting field values. During paging, each
 * DocumentRetentionPolicy row becomes one card. The caller's thumbnail dictionary is filled along
 * the way, so cards with the same thumbnail path share one key.
 */
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.RetentionPolicies;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using System.Web.SessionState;
using System.Web.UI;
using System.Linq;
using System.Web;
using System;
using Dravobex.ContentCentral.WebUI.Favorites;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.PacketList;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Action;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    /// <summary>
    /// The base receives null for packet, encrypted folder info and form data; only page, user,
    /// document id and session come from the caller.
    /// </summary>
    public class ContentCardCollectionRetentionPoliciesDataSource : ContentCardCollectionDocumentDataSource
    {
        // ------------
        #region MEMBERS

        private DocPropsSettings _docPropSettings = new DocPropsSettings();

        #endregion
        // ------------
        #region INITIALIZATION

        public ContentCardCollectionRetentionPoliciesDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState) : base(
            page: page,
            currentUser: currentUser,
            documentId: documentId,
            packet: null,
            sessionState: sessionState,
            contentLocation: TypeOfGrid.Retention,
            encryptedFolderInfo: null,
            formData: null)
        {

        }

        #endregion
        // ------------
        #region GET DOCUMENTS

        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            DocTypeCollection collection = new DocTypeCollection();
            // Loads the document types through LoadByDRPs, restricted by the user's id and
            // access-limiting values; the column filters passed in do not reach this query.
            collection.LoadByDRPs(
                userId: _currentUser.Id.Value,
                globalFieldIdToLimitAccess: _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                accessLimitingFieldValues: _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
            return collection;
        }

        public override int GetTotalFiles()
        {
            // TotalFilesCached holds the count, so the count query runs with the current _filters
            // and Fields only while it has no value; later calls return the stored number.
            if (!TotalFilesCached.HasValue)
                TotalFilesCached = DocumentRetentionPolicyCollection.GetCountByUser(
                    userId: _currentUser.Id.Value,
                    globalFieldIdToLimitAccess: _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                    accessLimitingFieldValues: _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                    columnFilters: _filters,
                    columnInfoItems: Fields);

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> contentCards = new List<ContentCard>();

            DocumentRetentionPolicyCollection collection = new DocumentRetentionPolicyCollection();
            // The caller's page number is zero-based and the query's is one-based, so page 0
            // requests page 1; sorting comes from _dataOrder and the fields-to-return array is
            // empty.
            collection.LoadByUserPaged(
                userId: _currentUser.Id.Value,
                pageNumber: 1 + pageNumber,
                pageSize: pageSize,
                orderDataType: _dataOrder.FieldDataType,
                orderTable: _dataOrder.DataTable, orderColumn: _dataOrder.DataColumn, orderCustom: _dataOrder.Custom, orderDescending: _dataOrder.Descending,
                globalFieldIdToLimitAccess: _docPropSettings.EnableFieldForLimitingPermissions ? _docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : (Guid?)null,
                accessLimitingFieldValues: _currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                columnFilters: _filters,
                columnInfoItems: Fields,
                fieldsToReturn: new esQueryItem[] { });

            // Each policy row yields exactly one card, in the order the paged query returned them.
            foreach (DocumentRetentionPolicy item in collection)
            {
                // Each card is a fresh user control loaded through the wrapper path onto _page.
                ContentCard contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                contentCard.ID = RetentionPoliciesHelper.GetIdForCard(item.DocumentId.Value);
                // The policy's document must have a current major version; a null id here makes
                // .Value throw InvalidOperationException.
                Guid documentVersionId = Document.GetDocCurrentVersionMajorId(item.DocumentId.Value).Value;
                DocumentVersionFile documentVersion = new DocumentVersionFile();
                documentVersion.LoadByPrimaryKey(documentVersionId);

                // Walks up from the version file to the document, its type and its catalog, whose
                // names feed the card text, metadata and columns below.
                Document document = documentVersion.UpToDocumentVersion.UpToDocumentByDocumentId;
                DocType documentType = document.UpToDocTypeByDocTypeId;
                Catalog catalog = documentType.UpToCatalogByCatalogId;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref contentCard, item.DocumentId.Value, document.Id.Value, false);

                contentCard.Info0_PrimaryText = RetentionPoliciesHelper.GetDocumentRetentionPolicyItemName(item, documentVersion);

                // A new key is generated for every row but kept only for an unseen path; two cards
                // with the same thumbnail path both get the key stored for the first, and the
                // handler URL carries only that key.
                string thumbPath = documentVersion.DocumentVersionThumbnail.ThumbnailPath;
                Guid key = Guid.NewGuid();
                if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
                    key = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
                else
                    distinctThumbnailPathsFromDataset.Add(key, thumbPath);
                contentCard.ThumbnailLocation = VirtualPathUtility.ToAbsolute($"~/ThumbnailHandler?id={key}");
                contentCard.EnableThumbnailOverlay = true;
                contentCard.SetOverlayFileTypeByFilename(documentVersion.BaseName);

                contentCard.AllowSelect = true;

                // The literal line break is HTML, so the secondary text is rendered as markup with
                // catalog on one line and type on the next.
                contentCard.Info0_SecondaryText = catalog.Name + "<br />" + documentType.Name;

                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, catalog.Name));
                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, documentType.Name));

                // For each configured column, a display string is chosen by key and handed to
                // AddMetadataToCard; it stays empty when no case supplies a value.
                foreach (ColumnInfo colInfo in Fields.Items)
                {
                    string dataValueAsClientString = string.Empty;
                    switch (colInfo.Key)
                    {
                        // This label is the same constant used for the catalog metadata above, so
                        // the catalog column key must equal that constant.
                        case ServerSideMetadataName_Catalog:
                            dataValueAsClientString = catalog.Name;
                            break;
                        case "DocumentType":
                            dataValueAsClientString = documentType.Name;
                            break;
                        case "Document":
                            dataValueAsClientString = contentCard.Info0_PrimaryText;
                            break;
                        case "OverridingUser":
                            dataValueAsClientString = item.DomainUserName;
                            break;
                        case "RetentionPolicy":
                            int period = (int)item.PeriodBase.Value * item.PeriodMultiplier.Value;
                            // Appending to the empty string leaves just the policy's period
                            // description.
                            dataValueAsClientString += item.PeriodDescription;
                            break;
                        case "TimeRemaining":
                            // Expiration is local creation time plus PeriodBase times
                            // PeriodMultiplier days; for example, a base of 30 with a multiplier
                            // of 12 expires 360 days after creation.
                            DateTime creationDate = item.UpToDocument.CreatedUtc.Value.ToLocalTime();
                            DateTime expirationDate = creationDate.AddDays((double)(item.PeriodBase.Value * item.PeriodMultiplier.Value));
                            TimeSpan remaining = expirationDate - DateTime.Now;

                            // Disabled is tested first, so a disabled policy shows never-expires
                            // even when its computed date has passed.
                            if (item.Disabled.Value)
                            {
                                dataValueAsClientString = Properties.Resources.drp_DocumentResults_NeverExpires;
                            }
                            else if (remaining.Days < 1)
                            {
                                dataValueAsClientString = Properties.Resources.drp_DocumentResults_PendingRemoval;
                            }
                            else
                            {
                                // N0 formats the day count with group separators and no decimals,
                                // and exactly one day takes the singular label.
                                dataValueAsClientString += remaining.Days.ToString("N0");
                                dataValueAsClientString += (remaining.Days == 1 ? " " + Properties.Resources.drp_Day : " " + Properties.Resources.drp_Days);
                            }
                            break;
                        case "DocumentDateCreated":
                            // Creation date goes through the shared date formatter after
                            // conversion to local time.
                            dataValueAsClientString = LocalContentCardCollectionDataSource.GetDateAsString(item.UpToDocument.CreatedUtc.Value.ToLocalTime());
                            break;
                        default:
                            // Any other column is read from the document itself, with the setting
                            // that decides whether dates show their time component.
                            object _dataValue = colInfo.GetValueByDocument(documentVersion.UpToDocumentVersion.UpToDocumentByDocumentId, false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            if (_dataValue != null)
                                dataValueAsClientString = _dataValue.ToString();
                            break;
                    }

                    AddMetadataToCard(colInfo, dataValueAsClientString, contentCard);
                }

                // Compose on click event for card icons and add actions
                contentCard.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, item.DocumentId.Value, document.Id.Value, false);
                // Dynamic actions for history, packet, download, email and edit are attached in
                // this order, and the favorite toggle is added as a static action tied to the
                // current user.
                ViewHistoryHelper.AddViewHistoryDynamicActionToCard(contentCard, item.DocumentId.Value);
                PacketHelper.AddViewPacketDynamicActionToCard(contentCard, document);
                DownloadHelper.AddDownloadDynamicActionToCard(contentCard, item.DocumentId.Value);
                EmailHelper.AddEmailDynamicActionToCard(contentCard, item.DocumentId.Value);
                EditHelper.AddEditDynamicActionToCard(contentCard, item.DocumentId.Value);
                FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(contentCard, item.DocumentId.Value, _currentUser, document.Id.Value);
                
                contentCards.Add(contentCard);
            }

            // Cards are returned in query order; an empty page yields an empty list.
            return contentCards;
        }

        #endregion
        // ------------
    }
}
