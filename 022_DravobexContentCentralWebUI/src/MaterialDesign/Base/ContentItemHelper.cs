/*
 * Maps grid row content-item ids to document ids and builds the client script strings used to move
 * between items on the document detail page. Card form data carries pairs keyed by a prefix plus
 * the item id in 32-digit hex, with the document id as the value. GetObjectKeyInternal builds
 * those keys, and the Add, Get and Remove methods write, read and delete them.
 * AddContentItemToDocInfoList turns them into DocInfo entries. GetDocumentIdForContentItem tries a
 * session navigation context first, then those form fields, then a database lookup chosen by grid
 * type. The previous and next builders return null when the move would land on the same item, and
 * emit either a form-gathering script call or a redirect carrying a navKey.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.SessionState;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;

using Dravobex.ContentCentral.BusinessObjects.Web;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Base
{
    public static class ContentItemHelper
    {
        #region Constants
        /// <summary>
        /// Prefix of card keys in the primary collection; GetContentItemIdsFromFormData,
        /// GetSelectedContentItemIdsFromFormData and GetDocumentIdFromContentCardByContentItemId
        /// all match only this prefix.
        /// </summary>
        public static readonly string _objectKeyPrefix = "cObj_";
        /// <summary>
        /// Used in place of the primary prefix when a card is flagged as secondary, so such cards
        /// are not picked up by the form-data readers in this class.
        /// </summary>
        public static readonly string _objectKeyPrefix_Secondary = "cObjS_";
        #endregion

        #region Public methods

        /// <summary>
        /// Resolves the item's document id from card form data and appends one DocInfo entry: a
        /// PostScanDocInfo for coding queues, a VersionsDocInfo for the all-versions grid, or a
        /// DocIdDocInfo otherwise. A missing id, a missing grid type or a failed load leaves the
        /// list unchanged.
        /// </summary>
        public static void AddContentItemToDocInfoList(Guid contentItemId, ref List<DocInfo> docInfoList,
         GridColumn.TypeOfGrid? contentLocation, NameValueCollection formData)
        {
            Guid? documentId = GetDocumentIdFromContentCardByContentItemId(contentItemId, formData);

            if (!documentId.HasValue) { return; }
            if (!contentLocation.HasValue) { return; }

            // Used only for grids other than the coding queues, which return inside the switch
            // before reaching the Document load.
            var documentTypeIdQuery = new Document();

            if ((contentLocation.HasValue))
            {
                switch (contentLocation.Value)
                {
                    case GridColumn.TypeOfGrid.CodingQueue:
                    case GridColumn.TypeOfGrid.AdminCodingQueue:
                        {
                            var uploadDocumentTypeIdQuery = new PostScanDocument();
                            // In coding queues the stored id is loaded as a post-scan document
                            // rather than a Document; if the load fails, nothing is added.
                            if (!uploadDocumentTypeIdQuery.LoadByPrimaryKey(documentId.Value)) { return; }

                            docInfoList.Add(new PostScanDocInfo(
                                uploadDocumentTypeIdQuery.DocTypeId.Value,
                                uploadDocumentTypeIdQuery.Id.Value,
                                uploadDocumentTypeIdQuery.QueueType
                            ));

                            return;
                        }
                }
            }

            //for all other grids that are data row = document
            if (!documentTypeIdQuery.LoadByPrimaryKey(documentId.Value)) { return; }

            //if showing versions (there is a new is new flag) then update the view with new version, otherwise doc
            if (contentLocation.Value == GridColumn.TypeOfGrid.AllVersions)
            {
                // The all-versions entry carries the content item id alongside the document id,
                // unlike the other two kinds of entry.
                docInfoList.Add(new VersionsDocInfo(
                      documentTypeIdQuery.DocTypeId.Value,
                      documentId.Value,
                      contentItemId
                ));
            }
            else
            {
                // Takes the loaded record's own Id and the Id of its current major version.
                docInfoList.Add(new DocIdDocInfo(
                    documentTypeIdQuery.DocTypeId.Value,
                    documentTypeIdQuery.Id.Value,
                    documentTypeIdQuery.CurrentVersionMajor.Id.Value
                ));
            }

        }


        #region Card Object Methods


        /// <summary>
        /// Builds an item's form key from the prefix plus the Guid in "N" format, which is 32 hex
        /// digits with no hyphens, giving 37 characters with the primary prefix. Writers and
        /// readers must share this format for lookups to match.
        /// </summary>
        private static string GetObjectKeyInternal(Guid id, bool isSecondaryCollection = false)
        {
            return (
                (isSecondaryCollection ? _objectKeyPrefix_Secondary : _objectKeyPrefix) +
                id.ToString("N")
            );
        }

        /// <summary>
        /// Stores the item-to-document mapping on a card, and a null card is ignored. The document
        /// id is written in the same "N" format that GetDocumentIdFromContentCardByContentItemId
        /// parses back.
        /// </summary>
        public static void AddDocumentIdToContentCardByContentItemId(ref ContentCard card, Guid contentItemId, Guid documentId, bool isSecondaryCollection = false)
        {
            if (card == null) { return; }

            card.ObjectKey = GetObjectKeyInternal(contentItemId, isSecondaryCollection);
            card.ObjectValue = documentId.ToString("N");
        }

        public static List<Guid> GetContentItemIdsFromFormData(NameValueCollection formData)
        {
            var result = new List<Guid>();

            // Keys are walked last to first, so the result is in reverse form order, and a Guid
            // appearing twice keeps the position of its later key. Null keys, other prefixes and
            // unparseable suffixes are skipped.
            foreach (string key in formData.AllKeys.AsEnumerable().Reverse())
            {
                Guid objId;
                if (key != null && key.StartsWith(_objectKeyPrefix) &&
                    Guid.TryParse(key.Substring(_objectKeyPrefix.Length), out objId) &&
                    !result.Contains(objId)
                )
                {
                    result.Add(objId);
                }
            }

            return result;
        }


        /// <summary>
        /// Reads selection fields named "cSel_" followed by a primary card key, for example
        /// "cSel_cObj_" plus the item id. The id is parsed from what follows both prefixes, and
        /// duplicates are dropped while keeping form key order.
        /// </summary>
        public static List<Guid> GetSelectedContentItemIdsFromFormData(NameValueCollection formData)
        {
            var result = new List<Guid>();

            foreach (var key in formData.AllKeys)
            {
                if (key != null && key.StartsWith("cSel_"))
                {
                    string cutKey = key.Substring("cSel_".Length);
                    Guid objId;
                    if (cutKey.StartsWith(_objectKeyPrefix) &&
                         Guid.TryParse(cutKey.Substring(_objectKeyPrefix.Length), out objId) &&
                         !result.Contains(objId)
                    )
                    {
                        result.Add(objId);
                    }
                }
            }
            return result;
        }




        /// <summary>
        /// Produces a URL-encoded single pair that maps the item's primary card key to the document
        /// id in "N" format.
        /// </summary>
        public static string GetCardObjectFormDataforContentItemIdAndDocumentId(Guid contentItemId, Guid documentId)
        {
            var formData = new NameValueCollection();

            formData.Add(GetObjectKeyInternal(contentItemId), documentId.ToString("N"));

            return (
                KeyValueUtility.GetUrlEncodedFormData(formData)
            );
        }

        /// <summary>
        /// Returns null when the form data is null, the key is absent, or the value is not a
        /// parseable Guid. Only the primary prefix is looked up, so a card written with the
        /// secondary flag is not found here.
        /// </summary>
        public static Guid? GetDocumentIdFromContentCardByContentItemId(Guid contentItemId, NameValueCollection formData)
        {
            string key = GetObjectKeyInternal(contentItemId);
            if (formData == null || formData[key] == null) { return null; }

            Guid documentId;
            if (Guid.TryParse(formData[key], out documentId))
            {
                return documentId;
            }
            return null;
        }

        /// <summary>
        /// Looks up the documentId for a document detail page navigation and uses that to build the query string
        /// (Created for Document Detail Review workflow to get all of the document's ContentItemIds to be able to find
        /// if there is a different ContentLocation for each of the ContentItemId's).
        /// </summary>
        private static string GetDocumentDetailFunctionStringForContentLocationAndContentItemId(GridColumn.TypeOfGrid contentLocation, Guid contentItemId,
            Guid? excludeContentItemId = null)
        {
            // The target URL carries the grid type and item id in its query string. The returned
            // text is a JavaScript call that receives this URL, the primary key prefix and an
            // optional exclusion key.
            string newUrl = VirtualPathUtility.ToAbsolute("~/DocumentDetail/DocumentDetail.aspx") + KeyValueUtility.GetQueryStringForContentLocationAndContentItem(
                     contentLocation, contentItemId);

            string excludeContentItemIdString = string.Empty;
            if (excludeContentItemId.HasValue)
            {
                // An excluded item is passed as its full card key rather than the bare Guid;
                // without one an empty string is passed.
                excludeContentItemIdString = GetObjectKeyInternal(excludeContentItemId.Value);
            }

            return (string.Format(
                "ccweb_gatherCardObjectDataAndRedirectAsReplaceToDocumentDetailUrl('{0}','{1}','{2}');",
                newUrl, _objectKeyPrefix, excludeContentItemIdString
            ));
        }

        /// <summary>
        /// Steps back one place and clamps at the first item instead of wrapping. For ids [A,B,C]
        /// at index 2 the target is B, while at index 0 the target equals the current item and null
        /// is returned.
        /// </summary>
        public static string GetPreviousContentItemFunctionString(GridColumn.TypeOfGrid contentLocation, List<Guid> contentItemIds,
            int currentContentItemIndex, NameValueCollection formData)
        {
            int newContentItemIndex = 0;

            if (contentItemIds.Count == 0) { return (null); }

            if ((currentContentItemIndex - 1) < 0) { newContentItemIndex = 0; }
            else { newContentItemIndex = currentContentItemIndex - 1; }
            // Compares ids rather than indexes, so neighbouring entries holding the same Guid also
            // yield null.
            if (contentItemIds[currentContentItemIndex] == contentItemIds[newContentItemIndex]) { return (null); }

            return (GetDocumentDetailFunctionStringForContentLocationAndContentItemId(contentLocation, contentItemIds[newContentItemIndex]));
        }

        /// <summary>
        /// Steps forward and wraps past the end: for [A,B,C] at index 2 the target is A. A one-item
        /// list wraps to itself and returns null.
        /// </summary>
        public static string GetNextContentItemFunctionString(GridColumn.TypeOfGrid contentLocation, List<Guid> contentItemIds,
            int currentContentItemIndex, NameValueCollection formData, bool excludeCurrentItem)
        {
            int newContentItemIndex = 0;

            if (contentItemIds.Count == 0) { return (null); }

            if (1 + currentContentItemIndex >= contentItemIds.Count) { newContentItemIndex = 0; }
            else { newContentItemIndex = 1 + currentContentItemIndex; }
            if (contentItemIds[currentContentItemIndex] == contentItemIds[newContentItemIndex]) { return (null); }

            Guid? excludeContentItemId = null; 
            // When set, the current item's id is passed on as the exclusion key together with the
            // target item.
            if(excludeCurrentItem)
            {
                excludeContentItemId = contentItemIds[currentContentItemIndex];                
            }

            return (GetDocumentDetailFunctionStringForContentLocationAndContentItemId(contentLocation, contentItemIds[newContentItemIndex], excludeContentItemId));
        }

        /// <summary>
        /// Finds the current item's position among the card ids read from the form data, which come
        /// back in reverse form order, and delegates to the list overload. Returns null when the
        /// item is not among them; exclusion defaults to on here.
        /// </summary>
        public static string GetNextContentItemFunctionString(GridColumn.TypeOfGrid contentLocation, Guid currentContentItemId,
            NameValueCollection formData, bool excludeCurrentItem = true)
        {
            List<Guid> contentItemIds = GetContentItemIdsFromFormData(formData);
            if (!contentItemIds.Contains(currentContentItemId)) { return null; };

            return (GetNextContentItemFunctionString(contentLocation, contentItemIds, contentItemIds.IndexOf(currentContentItemId),
                formData, excludeCurrentItem));
        }

        /// <summary>
        /// Removes the item's primary card key and returns false only if Remove throws, as on a
        /// null or read-only collection. A key that is not present still counts as success.
        /// </summary>
        public static bool RemoveContentItemFromCollectionAndReturnSuccess(Guid contentItemId, NameValueCollection formData)
        {
            try
            {
                string key = GetObjectKeyInternal(contentItemId);
                formData.Remove(key);
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Session-Based Navigation Helpers

        /// <summary>
        /// Resolves the DocumentId for a content item, checking (in order):
        /// 1. Session-based NavigationContext (server-side, reliable)
        /// 2. Card Object Form Data (client-side form POST, legacy)
        /// 3. Direct DB query by content location (last resort)
        /// </summary>
        public static Guid? GetDocumentIdForContentItem(Guid contentItemId, System.Collections.Specialized.NameValueCollection formData,
            HttpSessionState session, GridColumn.TypeOfGrid? contentLocation)
        {
            // 1. Try session-based navigation context
            string navKey = KeyValueUtility.GetStringFromCollectionByKey(formData, "__navKey");
            // The navigation key comes from the "__navKey" form field. Without it or without a
            // session, or when the context has no entry for the item, resolution falls through to
            // the next step.
            if (!string.IsNullOrEmpty(navKey) && session != null)
            {
                var docId = SessionNavigationContext.GetDocumentId(session, navKey, contentItemId);
                if (docId.HasValue) { return docId; }
            }

            // 2. Try card object form data (legacy path)
            var formDataDocId = GetDocumentIdFromContentCardByContentItemId(contentItemId, formData);
            if (formDataDocId.HasValue) { return formDataDocId; }

            // 3. Last resort: direct DB query by content location type
            return ResolveDocumentIdByContentLocation(contentItemId, contentLocation);
        }

        /// <summary>
        /// Resolves the DocumentId for a content item by querying the appropriate
        /// content location table. This is a last-resort fallback for when session
        /// and form data are unavailable.
        /// </summary>
        public static Guid? ResolveDocumentIdByContentLocation(Guid contentItemId, GridColumn.TypeOfGrid? contentLocation)
        {
            // Without a grid type there is no table to choose. Any exception raised inside the
            // switch, including from a load or a parent navigation, becomes null.
            if (!contentLocation.HasValue) { return null; }

            try
            {
                switch (contentLocation.Value)
                {
                    // Content locations where the grid row = document
                    case var unlistedGrid when unlistedGrid.ToString() == "DocumentsAll" || unlistedGrid.ToString() == "DocumentsLockedForReview" || unlistedGrid.ToString() == "RecentlyCheckedIn" || unlistedGrid.ToString() == "ReviewSignatureCandidatesAll":
                        // These grid types are matched by their enum name string in case guards
                        // rather than by constant cases, and the row id is returned unchanged as
                        // the document id.
                        return contentItemId;

                    // Queue request grids = row ID is the document ID itself
                    case GridColumn.TypeOfGrid.CodingQueue:
                    case GridColumn.TypeOfGrid.AdminCodingQueue:
                        return contentItemId;

                    // Workflow grids = row ID → query DocumentWorkflow table
                    case GridColumn.TypeOfGrid.ApprovalQueue:
                    case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                    case GridColumn.TypeOfGrid.AdminApprovalQueue:
                        {
                            var workflow = new ApprovalProcessStep();
                            // Each branch like this loads one record by the row id and returns its
                            // DocumentId, or null if no record is found.
                            if (workflow.LoadByPrimaryKey(contentItemId))
                            {
                                return workflow.DocumentId;
                            }
                            return null;
                        }

                    // Queue grids = row ID → query queue documents table
                    case GridColumn.TypeOfGrid.WorkQueue:
                    case GridColumn.TypeOfGrid.AdminWorkQueue:
                        {
                            var queueDoc = new WorkQueueDocument();
                            if (queueDoc.LoadByPrimaryKey(contentItemId))
                            {
                                return queueDoc.DocumentId;
                            }
                            return null;
                        }

                    // Checked out = row ID → query DocumentCheckedOut table
                    case GridColumn.TypeOfGrid.CheckedOut:
                        {
                            var checkedOut = new DocumentCheckedOut();
                            if (checkedOut.LoadByPrimaryKey(contentItemId))
                            {
                                return checkedOut.DocumentId;
                            }
                            return null;
                        }

                    // User Favorites = row ID → query UserDocumentFavorite table
                    case GridColumn.TypeOfGrid.Favorites:
                        {
                            var fav = new UserDocumentFavorite();
                            if (fav.LoadByPrimaryKey(contentItemId))
                            {
                                return fav.DocumentId;
                            }
                            return null;
                        }

                    // Versions Created By Users = version file ID → traverse to version → document
                    case var unlistedGrid when unlistedGrid.ToString() == "VersionsCreatedByUsers":
                        {
                            var versionFile = new DocumentVersionFile();
                            if (versionFile.LoadByPrimaryKey(contentItemId))
                            {
                                // Follows the version file's parent version to reach the document;
                                // a failure along that chain is caught below and yields null.
                                return versionFile.UpToDocumentVersion.DocumentId;
                            }
                            return null;
                        }

                    // Versions = DocumentVersion.Id → query DocumentVersion table
                    case GridColumn.TypeOfGrid.AllVersions:
                        {
                            var version = new DocumentVersion();
                            if (version.LoadByPrimaryKey(contentItemId))
                            {
                                return version.DocumentId;
                            }
                            return null;
                        }

                    // Retention Policy Documents = document retention policy ID → traverse to document
                    case GridColumn.TypeOfGrid.Retention:
                        {
                            var drp = new DocumentRetentionPolicy();
                            if (drp.LoadByPrimaryKey(contentItemId))
                            {
                                return drp.DocumentId;
                            }
                            return null;
                        }

                    // Signature Unregistered Signers = SignatureSessionSignatoryId → traverse to session → document
                    case var unlistedGrid when unlistedGrid.ToString() == "SignatureUnregisteredSigners":
                        {
                            var sigSess = new SignatureSessionSignatory();
                            if (sigSess.LoadByPrimaryKey(contentItemId))
                            {
                                // Follows the signatory's parent signature session to reach the
                                // document id.
                                return sigSess.UpToSignatureSessionBySignatureSessionId.DocumentId;
                            }
                            return null;
                        }

                    // Signature Sessions = row ID is the SignatureSession ID itself
                    case var unlistedGrid when unlistedGrid.ToString() == "SignatureSessions":
                        {
                            var session = new SignatureSession();
                            if (session.LoadByPrimaryKey(contentItemId))
                            {
                                return session.DocumentId;
                            }
                            return null;
                        }

                    // Any grid type not handled above yields no document id.
                    default:
                        return null;
                }
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region Session-Based Navigation URL Builders

        /// <summary>
        /// Builds the same target URL as the form-data variant, with the navigation key appended so
        /// the next page can resolve document ids from the session context.
        /// </summary>
        private static string GetDocumentDetailUrlWithNavKey(GridColumn.TypeOfGrid contentLocation, Guid contentItemId, string navKey)
        {
            return (
                VirtualPathUtility.ToAbsolute("~/DocumentDetail/DocumentDetail.aspx") +
                KeyValueUtility.GetQueryStringForContentLocationAndContentItem(contentLocation, contentItemId) +
                "&__navKey=" + navKey
            );
        }

        /// <summary>
        /// Uses the same clamping rule as GetPreviousContentItemFunctionString, but the script is a
        /// direct redirect to a URL carrying navKey, so no card fields are passed.
        /// </summary>
        public static string GetPreviousContentItemFunctionStringWithNavKey(GridColumn.TypeOfGrid contentLocation, List<Guid> contentItemIds,
            int currentContentItemIndex, string navKey)
        {
            if (contentItemIds.Count == 0) { return null; }

            int newContentItemIndex;
            if ((currentContentItemIndex - 1) < 0) { newContentItemIndex = 0; }
            else { newContentItemIndex = currentContentItemIndex - 1; }
            if (contentItemIds[currentContentItemIndex] == contentItemIds[newContentItemIndex]) { return null; }

            string newUrl = GetDocumentDetailUrlWithNavKey(contentLocation, contentItemIds[newContentItemIndex], navKey);
            return string.Format("md_redirectAsReplaceTo('{0}');", newUrl);
        }

        /// <summary>
        /// Uses the same wrap-around rule as the form-data next builder, but with no exclusion
        /// option.
        /// </summary>
        public static string GetNextContentItemFunctionStringWithNavKey(GridColumn.TypeOfGrid contentLocation, List<Guid> contentItemIds,
            int currentContentItemIndex, string navKey)
        {
            if (contentItemIds.Count == 0) { return null; }

            int newContentItemIndex;
            if (1 + currentContentItemIndex >= contentItemIds.Count) { newContentItemIndex = 0; }
            else { newContentItemIndex = 1 + currentContentItemIndex; }
            if (contentItemIds[currentContentItemIndex] == contentItemIds[newContentItemIndex]) { return null; }

            string newUrl = GetDocumentDetailUrlWithNavKey(contentLocation, contentItemIds[newContentItemIndex], navKey);
            return string.Format("md_redirectAsReplaceTo('{0}');", newUrl);
        }
        #endregion

        #endregion
    }
}
