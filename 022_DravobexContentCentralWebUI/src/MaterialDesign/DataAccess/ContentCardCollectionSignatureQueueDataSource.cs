/*
 * Builds paged content cards for the current user's signatory entries in unsubmitted signature
 * sessions, optionally narrowed to one document, for the SignatureQueue grid. The count, the
 * single-entry fetch and the page fetch share the same user, document id, filters and Fields. The
 * two fetches also share the sort order. Each card stands for a signatory record, so its id comes
 * from the signatory id. The session's document supplies the name, thumbnail, catalog, doc type
 * and column values. Thumbnail ids are deduplicated through the caller's dictionary across calls.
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

using res = Dravobex.ContentCentral.WebUI.Properties.Resources;

using Brettle.Web.NeatUpload;

using HtmlAgilityPack;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    public class ContentCardCollectionSignatureQueueDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Its DisplayTimeComponentOfDateInDocumentLists flag decides whether date columns include
        /// the time.
        /// </summary>
        XmlKeyedSection.DocPropsSettings _docPropSettings = new XmlKeyedSection.DocPropsSettings();

        /// <summary>
        /// Packet is always null here. documentId, when given, narrows every query to that one
        /// document.
        /// </summary>
        public ContentCardCollectionSignatureQueueDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState)
               : base(page: page, currentUser: currentUser, documentId: documentId, packet: null, sessionState: sessionState, contentLocation: TypeOfGrid.SignatureQueue)
        { }

        /// <summary>
        /// Loads doc types from sessions where the user is a signatory. Filters are passed with no
        /// column info items.
        /// </summary>
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            var docTypes = new DocTypeCollection();
            docTypes.LoadBySignatureSessionSignatories(userId: ((esUser)_currentUser).Id.Value, columnFilters: filters, columnInfoItems: null);

            return docTypes;
        }

        /// <summary>
        /// The count query runs only while the cache is empty.
        /// </summary>
        public override int GetTotalFiles()
        {
            if (!TotalFilesCached.HasValue)
            {
                TotalFilesCached = SignatureSessionSignatoryCollection.GetCountForUnsubmittedSessionsByUser(
                    userId: ((esUser)_currentUser).Id.Value,
                    documentId: _documentId,
                    columnFilters: _filters,
                    columnInfoItems: Fields);
            }

            return TotalFilesCached.Value;
        }

        /// <summary>
        /// Loads page 1 with size 1 under the current sort and filters, so it returns the first
        /// matching signatory, or null when there is none.
        /// </summary>
        public SignatureSessionSignatory GetSingleSignatureSessionSignatoryForUnsubmittedSessions()
        {
            var col = new SignatureSessionSignatoryCollection();
            col.LoadForUnsubmittedSessionsByUserPaged(
                userId: ((esUser)_currentUser).Id.Value,
                documentId: _documentId,
                pageNumber: 1,
                pageSize: 1,
                orderDataType: _dataOrder.FieldDataType,
                orderTable: _dataOrder.DataTable,
                orderColumn: _dataOrder.DataColumn,
                orderCustom: _dataOrder.Custom,
                orderDescending: _dataOrder.Descending,
                columnFilters: _filters,
                columnInfoItems: Fields);

            if (((esEntityCollection)col).Count == 0)
                return null;

            return ((esSignatureSessionSignatoryCollection)col)[0];
        }

        /// <summary>
        /// pageNumber is zero-based and is sent one-based, so page 0 loads page 1.
        /// </summary>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            var contentCards = new List<ContentCard>();

            var signatureSessionSignatoryCol = new SignatureSessionSignatoryCollection();
            signatureSessionSignatoryCol.LoadForUnsubmittedSessionsByUserPaged(
                userId: ((esUser)_currentUser).Id.Value,
                documentId: _documentId,
                pageNumber: 1 + pageNumber,
                pageSize: pageSize,
                orderDataType: _dataOrder.FieldDataType,
                orderTable: _dataOrder.DataTable,
                orderColumn: _dataOrder.DataColumn,
                orderCustom: _dataOrder.Custom,
                orderDescending: _dataOrder.Descending,
                columnFilters: _filters,
                columnInfoItems: Fields);

            var bhCalculation = new BusinessHoursCalculation("AdmCCWebsite");
            foreach (var signatureSessionSignatory in signatureSessionSignatoryCol)
            {
                // For sessions whose PredefinedSignatureLocationsSource is non-zero, a signatory
                // is skipped when loading its signatures returns false. A page can therefore hold
                // fewer than pageSize cards, and the total count does not reflect these skips.
                if (signatureSessionSignatory.UpToSignatureSessionBySignatureSessionId.PredefinedSignatureLocationsSource != 0)
                {
                    var signatureCol = new SignatureSessionSignatorySignatureCollection();
                    if (!signatureCol.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value, out bool anyRequirePredefinedSignatures))
                        continue;
                }

                var contentCard = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The card and the content item are keyed by the signatory id, not the document
                // id. The same document can therefore appear once per signatory entry.
                contentCard.ID = ComponentHelper.GetContentCardIdForGuid(((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value);

                var document = signatureSessionSignatory.UpToSignatureSessionBySignatureSessionId.UpToDocumentByDocumentId;
                var doctype = document.UpToDocTypeByDocTypeId;
                var catalog = doctype.UpToCatalogByCatalogId;

                var docVers = new DocumentVersion();
                // The current major version is loaded by document id. Its file gives the name, the
                // thumbnail and the overlay type.
                docVers.LoadCurrentMajor(((esDocument)document).Id.Value);

                var docVersFile = docVers.DocumentVersionFile;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref contentCard, ((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value, ((esDocument)document).Id.Value, false);
                contentCard.Info0_PrimaryText = ((esDocumentVersionFile)docVersFile).BaseName;

                var thumbPath = ((esDocumentVersionThumbnail)docVersFile.DocumentVersionThumbnail).ThumbnailPath;
                var tempId = Guid.NewGuid();
                // A path already in the dictionary reuses its id, and a new path is added under a
                // fresh Guid. Cards sharing a thumbnail path therefore share one handler URL.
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
                contentCard.SetOverlayFileTypeByFilename(((esDocumentVersionFile)docVersFile).BaseName);

                contentCard.AllowSelect = true;

                contentCard.Info0_SecondaryText = ((esCatalog)catalog).Name + "<br />" + ((esDocType)doctype).Name;
                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, ((esCatalog)catalog).Name));
                contentCard.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, ((esDocType)doctype).Name));

                foreach (ColumnInfo col in Fields.Items)
                {
                    var columnString = String.Empty;
                    switch (col.Key)
                    {
                        case ServerSideMetadataName_Catalog:
                            columnString = ((esCatalog)catalog).Name;
                            break;
                        case "DocumentType":
                            columnString = ((esDocType)doctype).Name;
                            break;
                        case "Document":
                            columnString = contentCard.Info0_PrimaryText;
                            break;
                        // DateReceived is the session's creation time, converted from UTC to
                        // server local time. .Value throws if CreatedUtc is null.
                        case "DateReceived":
                            columnString = LocalContentCardCollectionDataSource.GetDateAsString(((esSignatureSession)signatureSessionSignatory.UpToSignatureSessionBySignatureSessionId).CreatedUtc.Value.ToLocalTime());
                            break;
                        default:
                            // Any other column reads from the document and its current version,
                            // and a null value becomes an empty string.
                            var value = col.GetValueByDocumentAndDocumentVersion(document, docVers, false, true, true, false, _docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            if (value != null)
                            {
                                columnString = value.ToString();
                            }
                            break;
                    }

                    AddMetadataToCard(col, columnString, contentCard);
                }

                // Clicking opens document detail for the signatory id and its document id.
                contentCard.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, ((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value, ((esDocument)document).Id.Value, false);

                var formData = KeyValueUtility.GetFormDataForContentItemId(((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value);
                var sign = Core.Ajax_GetLoadActionBoxUserControlString("~/SignatureQueue/Sign.ascx", KeyValueUtility.GetFormDataForContentItemId(((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value));

                // Only view-history and download actions are attached, both keyed by the signatory
                // id.
                actions.ViewHistoryHelper.AddViewHistoryDynamicActionToCard(contentCard, ((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value);
                actions.DownloadHelper.AddDownloadDynamicActionToCard(contentCard, ((esSignatureSessionSignatory)signatureSessionSignatory).Id.Value);

                contentCards.Add(contentCard);
            }

            return contentCards;
        }

    }
}
