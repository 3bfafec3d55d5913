/*
 * Builds paged lists of content cards for the documents in one packet that the current user holds
 * the "AllowDocSearch" permission on. The constructor stores display flags, an optional highlight
 * and an optional click-script generator. GetTotalFiles counts matching documents and caches the
 * count. GetContentCardsByPage loads one page and turns each document into a card through
 * AddContentCardForPacketDocument. A caller-owned dictionary maps temporary ids to thumbnail paths
 * across calls, so each distinct path is served under one id. Filters, sort order and Fields come
 * from the base class.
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
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;



using dat = Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using dasb = Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using actions = Dravobex.ContentCentral.WebUI.Action;
using favorites = Dravobex.ContentCentral.WebUI.Favorites;

using res = Dravobex.ContentCentral.WebUI.Properties.Resources;

using Brettle.Web.NeatUpload;

using HtmlAgilityPack;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using System.Drawing.Drawing2D;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionPacketDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// The HideFromSystem flags of these settings decide whether work-queue and
        /// approval-process documents are left out of the count and the pages.
        /// </summary>
        XmlKeyedSection.ApprovalProcessSettings _apSettings = new XmlKeyedSection.ApprovalProcessSettings();
        XmlKeyedSection.WorkQueueSettings _wqSettings = new XmlKeyedSection.WorkQueueSettings();

        /// <summary>
        /// Besides the hide flags, this flag alone decides TableViewAllowed.
        /// </summary>
        bool _isPacketSearch = false;
        bool _isSecondaryCollection = false;
        /// <summary>
        /// A document whose id equals _highlightedDocumentId gets _highlightedDocumentStyle as its
        /// card style; with no id, no card is styled.
        /// </summary>
        Guid? _highlightedDocumentId = null;
        string _highlightedDocumentStyle = null;
        /// <summary>
        /// When set, it receives a document id and returns the card's client click script,
        /// replacing the default document-detail action.
        /// </summary>
        Func<Guid, string> _customOnClickActionGeneratorForDocumentId = null;

        /// <summary>
        /// The base always gets a null documentId and the PacketSearch grid type, whatever
        /// isPacketSearch is.
        /// </summary>
        public ContentCardCollectionPacketDataSource(Page page, User currentUser, Packet packet, HttpSessionState sessionState,
            bool isPacketSearch, bool isSecondaryCollection = false, Guid? highlightedDocumentId = null, string highlightedDocumentStyle = null,
            Func<Guid, string> customOnClickActionGeneratorForDocumentId = null)
            : base(page: page, currentUser: currentUser, documentId: null, packet: packet, sessionState: sessionState, contentLocation: TypeOfGrid.PacketSearch)
        {
            _isPacketSearch = isPacketSearch;
            _isSecondaryCollection = isSecondaryCollection;
            _highlightedDocumentId = highlightedDocumentId;
            _highlightedDocumentStyle = highlightedDocumentStyle;
            _customOnClickActionGeneratorForDocumentId = customOnClickActionGeneratorForDocumentId;
        }

        public override bool TableViewAllowed
        {
            get
            {
                return _isPacketSearch;
            }
        }

        /// <summary>
        /// Loads the packet's doc types that the user may search, by packet and permission.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var docTypes = new DocTypeCollection();
            docTypes.LoadByPacketAndPermission(_packet, ((esUser)_currentUser).Id.Value, "AllowDocSearch");

            return docTypes;
        }

        public override int GetTotalFiles()
        {
            // The count query runs only while the cache is empty. Here the hide flags come
            // straight from settings, while the paged load applies them only when _isPacketSearch
            // is true.
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = DocumentCollection.GetCountByPacketAndUserAndPermission(
                    packet: _packet,
                    userId: ((esUser)_currentUser).Id.Value,
                    permission: "AllowDocSearch",
                    hideWorkQueueDocuments: _wqSettings.HideFromSystem,
                    hideAPDocuments: _apSettings.HideFromSystem,
                    columnFilters: _filters,
                    columnInfoItems: Fields);
            }

            return TotalFilesCached.Value;
        }

        /// <summary>
        /// pageNumber is zero-based and is sent one-based, so page 0 loads page 1. Cards come back
        /// in the loaded sort order, with any missing-document placeholders after them.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var contentCards = new List<ContentCard>();

            var documentCol = new DocumentCollection();
            documentCol.LoadByPacketAndUserAndPermissionPaged(
                packet: _packet,
                userId: ((esUser)_currentUser).Id.Value,
                permission: "AllowDocSearch",
                pageNumber: 1 + pageNumber,
                pageSize: pageSize,
                orderDataType: _dataOrder.FieldDataType,
                orderTable: _dataOrder.DataTable,
                orderColumn: _dataOrder.DataColumn,
                orderCustom: _dataOrder.Custom,
                orderDescending: _dataOrder.Descending,
                hideWorkQueueDocuments: _isPacketSearch && _wqSettings.HideFromSystem,
                hideAPDocuments: _isPacketSearch && _apSettings.HideFromSystem,
                columnFilters: _filters,
                columnInfoItems: Fields);

            foreach (var packetDoc in documentCol)
            {
                // Ids are compared only when a highlight id was given. Other cards get a null
                // style, which leaves the card style untouched.
                var style = _highlightedDocumentId.HasValue && ((esDocument)packetDoc).Id.Value == _highlightedDocumentId.Value ? _highlightedDocumentStyle : null;

                AddContentCardForPacketDocument(ref contentCards, packetDoc, ref distinctThumbnailPathsFromDataset, style);
            }

            // Placeholders for missing doc types are added only on the first page, only when the
            // packet is incomplete, and only when that page holds at least one document. Because
            // they are appended, page 0 can return more than pageSize cards.
            if (!_packet.IsComplete &&
                ((esEntityCollection)documentCol).Count > 0 &&
                pageNumber == 0)
            {
                var missDoctypes = new DocTypeCollection();
                missDoctypes.LoadMissingDocTypesByPacket(_packet);

                foreach (var doctype in missDoctypes)
                {
                    var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                    // With no document, the card id is built from the doc type id.
                    contentCard.ID = ComponentHelper.GetContentCardIdForGuid(((esDocType)doctype).Id.Value);
                    contentCard.Info0_PrimaryText = res.packet_MissingDocument;
                    contentCard.Info0_SecondaryText = ((esCatalog)doctype.UpToCatalogByCatalogId).Name + "<br />" + ((esDocType)doctype).Name;

                    contentCard.ThumbnailLocation = VirtualPathUtility.ToAbsolute("~/images/missingdocumentThumbnail.png");
                    contentCard.EnableThumbnailOverlay = true;
                    contentCard.SetOverlayFileTypeByFilename(Properties.Resources.thumbnail_missingfilename);

                    contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(name: ServerSideMetadataName_Catalog, value: ((esCatalog)doctype.UpToCatalogByCatalogId).Name));
                    contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(name: ServerSideMetadataName_DocType, value: ((esDocType)doctype).Name));

                    // Placeholders carry no actions.
                    contentCard.HideActionBar = true;

                    // Only doc-type field columns get metadata. Date columns show the "missing"
                    // text, and every other column gets an empty string.
                    foreach (ColumnInfo col in Fields.Items)
                    {
                        if (col.FieldTypeEnum == TypeOfField.DocType)
                        {
                            var columnString = String.Empty;
                            string columnKey = col.Key;
                            if (col.DataType == TypeOfData.Date)
                            {
                                columnString = res.packet_Missing;
                            }

                            AddMetadataToCard(col, columnString, contentCard);
                        }
                    }

                    contentCards.Add(contentCard);
                }
            }

            return contentCards;
        }

        /// <summary>
        /// Resolves the current major version file of the packet document, then walks up to its
        /// document, doc type and catalog to fill the card. The card is appended to contentCards.
        /// If the document has no current major version, docCurVersMajorId.Value throws
        /// InvalidOperationException.
        /// </summary>
        public void AddContentCardForPacketDocument(ref List<ContentCard> contentCards, Document packetDoc, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset, string style = null)
        {
            var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
            contentCard.ID = ComponentHelper.GetContentCardIdForGuid(((esDocument)packetDoc).Id.Value);

            var docCurVersMajorId = Document.GetDocCurrentVersionMajorId(((esDocument)packetDoc).Id.Value);

            var docVersionFile = new DocumentVersionFile();
            docVersionFile.LoadByPrimaryKey(docCurVersMajorId.Value);

            var document = docVersionFile.UpToDocumentVersion.UpToDocumentByDocumentId;
            var doctype = document.UpToDocTypeByDocTypeId;
            var catalog = doctype.UpToCatalogByCatalogId;


            document.CurrentVersionMajor.LoadCurrentMajor(((esDocument)packetDoc).Id.Value);
            var docVers = document.CurrentVersionMajor;

            // Both the packet document id and the resolved document id are passed, along with the
            // secondary-collection flag.
            ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref contentCard, ((esDocument)packetDoc).Id.Value, ((esDocument)document).Id.Value, _isSecondaryCollection);
            contentCard.Info0_PrimaryText = ((esDocumentVersionFile)docVersionFile).DocName;

            // Thumbnail paths are deduplicated: a path already in the dictionary reuses its id,
            // and a new path is added under a fresh Guid. For example, two documents sharing one
            // thumbnail path both get ~/ThumbnailHandler?id=<same guid>. The path itself never
            // appears in the URL.
            var thumbPath = ((esDocumentVersionThumbnail)docVersionFile.DocumentVersionThumbnail).ThumbnailPath;
            var tempId = Guid.NewGuid();
            if (distinctThumbnailPathsFromDataset.ContainsValue(thumbPath))
            {
                tempId = distinctThumbnailPathsFromDataset.Where(t => t.Value == thumbPath).First().Key;
            }
            else
            {
                distinctThumbnailPathsFromDataset.Add(tempId, thumbPath);
            }
            contentCard.ThumbnailLocation = VirtualPathUtility.ToAbsolute(String.Format("~/ThumbnailHandler?id={0}", tempId));

            contentCard.EnableThumbnailOverlay = true;
            contentCard.SetOverlayFileTypeByFilename(((esDocumentVersionFile)docVersionFile).BaseName);

            contentCard.Info0_SecondaryText = ((esCatalog)catalog).Name + "<br />" + ((esDocType)doctype).Name;
            contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, ((esCatalog)catalog).Name));
            contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, ((esDocType)doctype).Name));

            var _docPropSettings = new XmlKeyedSection.DocPropsSettings();
            // Document, Catalog and DocumentType columns reuse values already loaded. Other
            // columns read from the document and its current version, and a null value becomes an
            // empty string.
            foreach (ColumnInfo col in Fields.Items)
            {
                var columnString = String.Empty;
                switch (col.Key)
                {
                    case "Document":
                        columnString = contentCard.Info0_PrimaryText;
                        break;
                    case ServerSideMetadataName_Catalog:
                        columnString = ((esCatalog)catalog).Name;
                        break;
                    case "DocumentType":
                        columnString = ((esDocType)doctype).Name;
                        break;
                    default:
                        var value = col.GetValueByDocumentAndDocumentVersion(document, docVers, false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                        if (value != null)
                        {
                            columnString = value.ToString();
                        }
                        break;
                }

                AddMetadataToCard(col, columnString, contentCard);
            }

            // A custom generator, when given, wins over the default detail action.
            if (_customOnClickActionGeneratorForDocumentId != null)
            {
                contentCard.ClientEvents_OnClick = _customOnClickActionGeneratorForDocumentId(((esDocument)packetDoc).Id.Value);
            }
            else
            {
                contentCard.ClientEvents_OnClick = ActionGenerator.GetActionRouterActionForDocumentDetailAction(_contentLocation, ((esDocument)packetDoc).Id.Value);
            }


            // Secondary-collection cards get no action bar and are not made selectable. Primary
            // cards are selectable and get the history, download, email, edit and favorite
            // actions.
            if (_isSecondaryCollection)
            {
                contentCard.HideActionBar = true;
            }
            else
            {
                contentCard.AllowSelect = true;

                actions.ViewHistoryHelper.AddViewHistoryDynamicActionToCard(contentCard, ((esDocument)packetDoc).Id.Value);
                actions.DownloadHelper.AddDownloadDynamicActionToCard(contentCard, ((esDocument)packetDoc).Id.Value);
                actions.EmailHelper.AddEmailDynamicActionToCard(contentCard, ((esDocument)packetDoc).Id.Value);
                actions.EditHelper.AddEditDynamicActionToCard(contentCard, ((esDocument)packetDoc).Id.Value);
                favorites.FavoritesHelper.AddToggleUserDocumentFavoriteStaticActionToCard(contentCard, ((esDocument)packetDoc).Id.Value, _currentUser, ((esDocument)document).Id.Value);
            }

            // Only a non-empty style replaces the card's style.
            if (!String.IsNullOrEmpty(style))
            {
                contentCard.Style = style;
            }
            contentCards.Add(contentCard);
        }

        /// <summary>
        /// Sorting at catalog level is never offered for packet lists.
        /// </summary>
        public override bool AllowCatalogLevelSort
        {
            get
            {
                return false;
            }
        }
    }
}
