/*
 * Supplies the signature queue grid with one content card per incomplete signature session the
 * current user may see through doc-type permission. GetTotalFiles and GetContentCardsByPage both
 * query with the same user, document id, filters and Fields. Each card pulls the session's
 * document, its doc type and catalog, and its current major version file. Thumbnail paths are
 * de-duplicated in a dictionary that the caller passes by ref across calls.
 * GetSignatoriesFromSignatureSessionAndSignatureStatus builds the completed and pending signatory
 * lists shown in the card's title and metadata.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.UserControlWrappers;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ContentCardCollectionSignatureQueueDocsAwaitingSignaturesDataSource : ContentCardCollectionDocumentDataSource
    {
        /// <summary>
        /// Read for each card to decide whether date properties show their time part.
        /// </summary>
        private DocPropsSettings _docPropSettings = new DocPropsSettings();

        /// <summary>
        /// The base receives a null for its fourth argument and the
        /// SignatureQueueDocsAwaitingSignatures grid type.
        /// </summary>
        public ContentCardCollectionSignatureQueueDocsAwaitingSignaturesDataSource(Page page, User currentUser, Guid? documentId, HttpSessionState sessionState) : base(page, currentUser, documentId, null, sessionState, TypeOfGrid.SignatureQueueDocsAwaitingSignatures)
        {

        }

        // Overrides
        public override DocTypeCollection GetDocTypesInDataset(ColumnFilters2 filters)
        {
            DocTypeCollection doctypes = new DocTypeCollection();
            FolderSettings settings = new FolderSettings();
            // The doc types returned are those for which the user holds the AllowDocView
            // permission, with the created-by check taken from the folder settings.
            doctypes.LoadBySpecifiedPermission(_currentUser, "AllowDocView", settings.CheckCreatedByWhenLoadingCatalogList);
            return doctypes;
        }

        public override int GetTotalFiles()
        {
            // The count is computed on the first call and kept in TotalFilesCached, so later calls
            // on the same instance return it without querying again.
            if (TotalFilesCached == null)
                TotalFilesCached = SignatureSessionCollection.GetCountOfIncompleteSessionsForWhichUserHasDocTypePermission(_currentUser, _documentId, _filters, Fields);

            return TotalFilesCached.Value;
        }

        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            List<ContentCard> returnList = new List<ContentCard>();
            SignatureSessionCollection ssc = new SignatureSessionCollection();
            // The loader receives pageNumber plus one, so a caller asking for page 0 gets loader
            // page 1. If the load fails, an empty list is returned.
            if (!ssc.LoadIncompleteSessionsForWhichUserHasDocTypePermissionPaged(_currentUser, _documentId, 1 + pageNumber, pageSize,
                                                                                  _dataOrder.FieldDataType,
                                                                                  _dataOrder.DataTable,
                                                                                  _dataOrder.DataColumn, _dataOrder.Custom, _dataOrder.Descending, _filters, Fields))
                return returnList;

            foreach (SignatureSession ss in ssc)
            {
                ContentCard cc = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");

                // The card is keyed to the session id, while the document supplies the file, type,
                // catalog and properties.
                Document doc = ss.UpToDocumentByDocumentId;

                cc.ID = ComponentHelper.GetContentCardIdForGuid(ss.Id.Value);

                DocType type = doc.UpToDocTypeByDocTypeId;
                Catalog cat = type.UpToCatalogByCatalogId;
                DocumentVersion dv = new DocumentVersion();
                // Only the current major version is read, so its file supplies the card name and
                // thumbnail.
                dv.LoadCurrentMajor(doc.Id.Value);
                DocumentVersionFile dvf = dv.DocumentVersionFile;

                ContentItemHelper.AddDocumentIdToContentCardByContentItemId(ref cc, ss.Id.Value, doc.Id.Value);

                cc.Info0_PrimaryText = dvf.BaseName;

                // Cards whose files share a thumbnail path reuse one dictionary key. If two
                // sessions point at the same path, the second finds that path and takes the first
                // one's Guid, and the new Guid is discarded.
                string name = dvf.DocumentVersionThumbnail.ThumbnailPath;
                Guid id = Guid.NewGuid();
                if (!distinctThumbnailPathsFromDataset.ContainsValue(name))
                {
                    distinctThumbnailPathsFromDataset.Add(id, name);
                }
                else
                {
                    id = distinctThumbnailPathsFromDataset.Where(t => t.Value == name).First().Key;
                }

                // The handler URL carries the dictionary key, not the path itself.
                cc.ThumbnailLocation = VirtualPathUtility.ToAbsolute(String.Format("~/ThumbnailHandler?id={0}", id));

                cc.EnableThumbnailOverlay = true;

                cc.SetOverlayFileTypeByFilename(dvf.BaseName);

                cc.AllowSelect = true;

                // The hover title has two lines, completed signatories and then pending ones.
                cc.SetContentCardTitleAttribute(Resources.signaturequeue_CompletedSignatories + ": " + GetSignatoriesFromSignatureSessionAndSignatureStatus(ss, true) +
                    "\n" + Resources.signaturequeue_PendingSignatories + ": " + GetSignatoriesFromSignatureSessionAndSignatureStatus(ss, false));

                cc.Info0_SecondaryText = cat.Name + "<br />" + type.Name;

                cc.AddClientMetadata(ContentCard.MetadataGroup.Client, new ContentCardMetadata(Resources.signaturequeue_CompletedSignatories, GetSignatoriesFromSignatureSessionAndSignatureStatus(ss, true)));
                cc.AddClientMetadata(ContentCard.MetadataGroup.Client, new ContentCardMetadata(Resources.signaturequeue_PendingSignatories, GetSignatoriesFromSignatureSessionAndSignatureStatus(ss, false)));

                cc.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_Catalog, cat.Name));
                cc.AddServerSideMetadataToCard(new ContentCardMetadata(ServerSideMetadataName_DocType, type.Name));

                // Each configured column adds one metadata entry. The catalog, doc type, document
                // name and date received come from values already loaded, and any other key is
                // read from the document and its version. A null result becomes an empty string.
                foreach (ColumnInfo ci in Fields.Items)
                {
                    string value = string.Empty;
                    switch (ci.Key)
                    {
                        case ServerSideMetadataName_Catalog:
                            value = cat.Name;
                            break;
                        case "DocumentType":
                            value = type.Name;
                            break;
                        case "Document":
                            value = cc.Info0_PrimaryText;
                            break;
                        case "DateReceived":
                            // Session creation time is stored in UTC and converted to the server's
                            // local time before formatting.
                            value = GetDateAsString(ss.CreatedUtc.Value.ToLocalTime());
                            break;
                        default:
                            object currentVersionPropValue = ci.GetValueByDocumentAndDocumentVersion(doc, dv, false, true, true, false, this._docPropSettings.DisplayTimeComponentOfDateInDocumentLists);
                            if (currentVersionPropValue != null)
                            {
                                value = currentVersionPropValue.ToString();
                            }
                            break;
                    }
                    AddMetadataToCard(ci, value, cc);
                }

                // The click opens the document detail for this session and document, and
                // view-history and download actions are attached by session id.
                cc.ClientEvents_OnClick = ActionGenerator.GetDocumentDetailAction(_contentLocation, ss.Id.Value, doc.Id.Value);
                Action.ViewHistoryHelper.AddViewHistoryDynamicActionToCard(cc, ss.Id.Value);
                Action.DownloadHelper.AddDownloadDynamicActionToCard(cc, ss.Id.Value);

                returnList.Add(cc);
            }

            return returnList;
        }    

        // Helpers
        public static string GetSignatoriesFromSignatureSessionAndSignatureStatus(SignatureSession ss, bool submitted)
        {
            // Collects the signatories whose Submitted flag equals the requested status. A
            // signatory with no email is treated as in-house and listed by user name, and all
            // others are listed by email.
            List<string> list = new List<string>();
            foreach (SignatureSessionSignatory sss in ss.SignatureSessionSignatoryCollectionBySignatureSessionId)
            {
                // The continue keeps an in-house signatory from being considered again by the
                // email branch below.
                if (String.IsNullOrEmpty(sss.Email) && sss.Submitted == submitted)
                {
                    // in-house
                    list.Add(sss.UpToUserByUserId.UserName);
                    continue;
                }

                if (sss.Submitted == submitted)
                {
                    list.Add(sss.Email);
                }
            }

            // An empty result becomes the parenthesized "none" text, so the string is never blank.
            if (list.Count == 0)
            {
                list.Add(Resources.signaturequeue_NoneParenthesized);
            }

            // Only the pending list gets the "only awaiting" suffix. Two pending entries a and b
            // give "a,b" followed by a space and the suffix, with no spaces after the commas.
            string onlyAwaitingText = submitted ? String.Empty : " " + Resources.signaturequeue_OnlyAwaiting;

            return String.Join(",", list) + onlyAwaitingText;
        }
    }
}
