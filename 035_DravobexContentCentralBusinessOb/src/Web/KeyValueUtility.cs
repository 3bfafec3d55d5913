/*
 * Builds and reads the URL-encoded query strings and form bodies that pages and handlers exchange,
 * under a fixed set of key names. Each builder fills a new NameValueCollection with one or more
 * keys and passes it to GetUrlEncodedQueryString, which adds a leading '?' unless it is reached
 * through GetUrlEncodedFormData. Most readers go through one of four shared typed readers (Guid,
 * string, int, bool), which return null when the collection or key is missing, so each writer and
 * its reader stay paired through the same constant. NormalizeSafeReturnUrl reduces a return URL to
 * a path, query and fragment inside the application, or rejects it. No state is kept between
 * calls.
 */
#region

using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.SessionState;

#endregion

namespace Dravobex.ContentCentral.BusinessObjects.Web {
    /// <summary>
    /// Public key constants let other code build or read those keys directly. Private ones are
    /// reachable only through the helpers below, so their value format, such as bool casing, is set
    /// in one place.
    /// </summary>
    public static class KeyValueUtility {
        /// <summary>
        /// Holds a GridColumn.TypeOfGrid member name, written with ToString and read back by
        /// GetContentLocationFromCollection.
        /// </summary>
        public const string DataKey_ContentLocation = "__ccContentLocation";
        public const string DataKey_ContentItemGuid = "__contentItemGuid";
        private const string DataKey_DocumentGuid = "__documentGuid";

        public const string DataKey_ActionItemGuid = "__actionItemGuid";
        public const string DataKey_NextActionItemGuid = "__nextActionItemGuid";

        public const string DataKey_SkippedActionItemGuid = "__skippedActionItemGuid";

        private const string DataKey_EditSingleItemGuid = "__editGuid";

        private const string DataKey_RemoveSingleItemGuid = "__removeGuid";
        private const string DataKey_ConfirmRemoveSingleItemGuid = "__confirmRemoveGuid";
        private const string DataKey_RemoveSingleItemInt = "__removeInt";
        private const string DataKey_ConfirmRemoveSingleItemInt = "__confirmRemoveInt";

        private const string DataKey_OriginalUrl = "__originalUrl";
        public const string DataKey_ReturnUrl = "__returnUrl";

        /// <summary>
        /// Joined with an id to form a per-item key. GetFormDataForNextDocumentInSignatureQueue
        /// pairs this prefix plus the signatory id with the document id.
        /// </summary>
        private const string DataKey_ObjectKeyPrefix = "cObj_";

        private const string DataKey_ScrollYPosition = "__scrollY";

        public const string DataKey_BrowserIsMobile = "__browserIsMobile";

        private const string DataKey_DownloadHandlerDownloadId = "__downloadId";

        /// <summary>
        /// Written with bool.ToString(), so as "True" or "False". The bool reader accepts either
        /// case.
        /// </summary>
        private const string DataKey_MultipleItems = "__isMulti";
        private const string DataKey_IsSignatureQueue = "__isSignatureQueue";

        #region Document Append / Document Replace

        private const string DataKey_IsDocumentAppend = "__isAppend";

        #endregion

        #region Content Card

        public const string DataKey_IsContentCardAction = "__isContentCardAction";

        #endregion

        #region Ajax Event Properties

        public const string DataKey_EventType = "__eventType";

        #region Pdf Streaming

        public const string DataKey_PdfStreamingAction = "__pdfStreamingAction";
        public const string DataKey_PdfStreamingPageRange = "__pdfStreamingPageRange";

        /// <summary>
        /// Values sent under DataKey_PdfStreamingAction. The builders here pass any string through
        /// and do not check it against this list.
        /// </summary>
        public const string PdfStreamingAction_Prev5 = "prev5";
        public const string PdfStreamingAction_PrevPage = "prevPage";
        public const string PdfStreamingAction_NextPage = "nextPage";
        public const string PdfStreamingAction_Next5 = "next5";
        public const string PdfStreamingAction_Original = "original";
        public const string PdfStreamingAction_Range = "range";

        #endregion

        #region Folder Browser

        /// <summary>
        /// Values under these keys are opaque strings, changed only by URL encoding on write.
        /// </summary>
        public const string DataKey_FolderBrowserParentFolderInfoEncrypted = "__parentFolderInfo";
        public const string DataKey_FolderBrowserChildFolderInfoEncrypted = "__childFolderInfo";

        #endregion
        
        /// <summary>
        /// Flag keys whose builders always write the value "1".
        /// </summary>
        public const string DataKey_GetEmailAttachments = "__getEmailAttachments";
        public const string DataKey_GetPrintPdf = "__getPrintPdf";
        public const string DataKey_ForceDownload = "__forceDownload";

        #region DragAndDrop
        /// <summary>
        /// For drag'n'drop file upload.
        /// </summary>
        private const string DataKey_DragAndDrop_UploadId = "__uploadId";
        #endregion

        #region Document History
        private const string DataKey_DocHistoryDocGuid = "__docHistoryDocId";
        #endregion

        #region Lookup
        public const string DataKey_LookupContinueMultiLookupProcessAtId = "__lookupContinueMultiLookupAtId";
        #endregion

        #region Signatures
        private const string DataKey_SignatureSessionSignatoryGuid = "__sssId";
        private const string DataKey_SignatureDefinitionGuid = "__sDefId";
        private const string DataKey_SignatureDefinitionDocTypeIdGuid = "__sDefDocTypeId";
        private const string DataKey_SignatureUseUserLocations = "__sUseUserLocations";
        private const string DataKey_SignatureWorkflowRecipients = "__sWorkflowRecipients";
        #endregion

        #region Direct Scan
        public const string DataKey_DirectScanSessionId = "__directScanSessionId";
        #endregion

        #region Document Access
        public const string DataKey_ReasonForAccess = "__reasonForAccess";
        public const string DataKey_NavKey = "__navKey";
        #endregion

        #endregion

        /// <summary>
        /// Keys are emitted unchanged while every value is URL-encoded. A key with several values
        /// yields one pair per value in stored order, so {a: [x, y], b: [z]} gives
        /// "?a=x&amp;a=y&amp;b=z". An empty collection gives "?" or "". Key names are not encoded,
        /// so they must contain no reserved characters; every constant here meets that.
        /// </summary>
        public static string GetUrlEncodedQueryString(NameValueCollection nvc, bool includeFirstSeparator = true) {
            var keyValPairs = nvc.AllKeys.SelectMany(
                key => nvc.GetValues(key),
                (key, value) => string.Format("{0}={1}", key, HttpUtility.UrlEncode(value))).ToArray();

            return (includeFirstSeparator ? "?" : string.Empty) + string.Join("&", keyValPairs);
        }

        /// <summary>
        /// Same encoding without the leading '?', for use as a urlencoded form body.
        /// </summary>
        public static string GetUrlEncodedFormData(NameValueCollection nvc) {
            return GetUrlEncodedQueryString(nvc, false);
        }

        /// <summary>
        /// Each value is read through the indexer, so a repeated key arrives comma-joined before it
        /// is decoded.
        /// </summary>
        private static NameValueCollection GetDecodedValueNameValueCollection(
            NameValueCollection nvcQueryString) {
            var nvcDecodedValue = new NameValueCollection();
            foreach (var key in nvcQueryString.AllKeys) {
                nvcDecodedValue.Add(key, HttpUtility.UrlDecode(nvcQueryString[key]));
            }
            return nvcDecodedValue;
        }

        /// <summary>
        /// Returns a Guid only when the key holds one distinct value that parses. Otherwise it
        /// returns null.
        /// </summary>
        public static Guid? GetGuidFromCollectionByKey(NameValueCollection collection, string key) {
            // The indexer returns null for a missing key, which serves as a presence test before
            // GetValues.
            if (collection == null || collection[key] == null)
                return null;

            string[] stringValues = collection.GetValues(key);
            if (stringValues.Length == 0)
                return null;

            // Repeated keys are accepted only when every copy matches the first. ["g","g"] parses
            // g, while ["g","h"] yields null instead of choosing one.
            if (stringValues.Length > 1 && stringValues.Count(v => v != stringValues[0]) > 0)
                return null;

            Guid guid;
            // Guid.TryParse accepts the hyphenated form written by Guid.ToString() and also the
            // 32-digit "N" form used for the signature queue.
            if (Guid.TryParse(stringValues[0], out guid))
                return guid;

            return null;
        }

        /// <summary>
        /// Several values under one key come back comma-joined from the indexer. The Guid reader
        /// instead rejects differing copies.
        /// </summary>
        public static string GetStringFromCollectionByKey(NameValueCollection collection, string key) {
            if (collection == null || collection[key] == null)
                return null;

            return collection[key];
        }

        /// <summary>
        /// Unlike the other readers, int.Parse throws FormatException or OverflowException when the
        /// value is present but not an Int32, for example "abc" or "99999999999". It does not
        /// return null in that case.
        /// </summary>
        public static int? GetIntFromCollectionByKey(NameValueCollection collection, string key) {
            if (collection == null || collection[key] == null)
                return null;

            return int.Parse(collection[key]);
        }

        /// <summary>
        /// bool.TryParse ignores case, so "True" from bool.ToString() and "true" from the
        /// lower-cased writers both read back. Any other text gives null.
        /// </summary>
        public static bool? GetBoolFromCollectionByKey(NameValueCollection collection, string key) {
            if (collection == null || collection[key] == null)
                return null;

            bool value;
            if (!bool.TryParse(collection[key], out value))
                return null;

            return value;
        }

        private static bool GetKeyIsInCollection(NameValueCollection collection, string key) {
            if (collection == null)
                return false;

            return (collection[key] != null);
        }
        
        private static NameValueCollection GetNewNameValueCollection() {
            return new NameValueCollection();
        }
        
        /// <summary>
        /// A key sent two or more times is refused before parsing. A single value is then mapped to
        /// GridColumn.TypeOfGrid.
        /// </summary>
        public static GridColumn.TypeOfGrid? GetContentLocationFromCollection(
            this NameValueCollection collection) {

            if (collection == null
                || collection[DataKey_ContentLocation] == null
                || collection.GetValues(DataKey_ContentLocation).Length >= 2)
            {    
                return null;
            }

            GridColumn.TypeOfGrid value;
            // Enum.TryParse is case-sensitive here. It also accepts a numeric string such as "3",
            // which converts even when no member has that value.
            if (Enum.TryParse(collection[DataKey_ContentLocation], out value))
                return value;

            return null;
        }

        public static Guid? GetActionItemGuidFromCollection(
            this NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_ActionItemGuid);
        }

        /// <summary>
        /// Produces "__actionItemGuid=" followed by the hyphenated id, with no leading '?'.
        /// GetActionItemGuidFromCollection reads it back.
        /// </summary>
        public static string GetFormDataForActionItemId(
            Guid actionItemId) {

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ActionItemGuid, actionItemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        /// <summary>
        /// Gets form data for executing an in-grid action selected via a content card.
        /// </summary>
        public static string GetFormDataForActionItemIdForContentCardAction(
            Guid actionItemId) {

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ActionItemGuid, actionItemId.ToString());
            // true.ToString() writes "True". GetIsContentCardActionFromCollection reads it without
            // regard to case.
            nvc.Add(DataKey_IsContentCardAction, true.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static Guid? GetSkippedActionItemGuidFromCollection(
            this NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_SkippedActionItemGuid);
        }

        public static Guid? GetNextActionItemGuidFromCollection(
            this NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_NextActionItemGuid);
        }

        public static bool? GetIsContentCardActionFromCollection(this NameValueCollection collection) {
            return GetBoolFromCollectionByKey(collection, DataKey_IsContentCardAction);
        }

        /// <summary>
        /// Shared by the form-data and query-string variants so both carry the same keys. The
        /// location key is left out when contentLocation is null. The multi flag is always written,
        /// as "True" or "False".
        /// </summary>
        private static NameValueCollection GetNameValueCollectionForContentLocationAndContentItem(
            GridColumn.TypeOfGrid? contentLocation, Guid contentItemId, bool isMulti = false) {

            var nvc = new NameValueCollection();
            if (contentLocation.HasValue)
                nvc.Add(DataKey_ContentLocation, contentLocation.Value.ToString());

            nvc.Add(DataKey_ContentItemGuid, contentItemId.ToString());
            nvc.Add(DataKey_MultipleItems, isMulti.ToString());

            return nvc;
        }

        public static string GetFormDataForContentLocationAndContentItem(
            GridColumn.TypeOfGrid? contentLocation, Guid contentItemId, bool isMulti = false) {

            return GetUrlEncodedFormData(GetNameValueCollectionForContentLocationAndContentItem(
                contentLocation, contentItemId, isMulti));
        }

        /// <summary>
        /// Same pairs as GetFormDataForContentLocationAndContentItem, prefixed with '?'.
        /// </summary>
        public static string GetQueryStringForContentLocationAndContentItem(
            GridColumn.TypeOfGrid? contentLocation, Guid contentItemId, bool isMulti = false) {

            return GetUrlEncodedQueryString(GetNameValueCollectionForContentLocationAndContentItem(
                contentLocation, contentItemId, isMulti));
        }

        public static Guid? GetContentItemGuidFromCollection(
            this NameValueCollection collection) {

            return GetGuidFromCollectionByKey(collection, DataKey_ContentItemGuid);
        }

        /// <summary>
        /// DataKey_DocumentGuid is private, so this reader and the builders in this class that add
        /// the key are the only way to exchange the document id.
        /// </summary>
        public static Guid? GetDocumentGuidFromCollection(
            NameValueCollection collection) {

            return GetGuidFromCollectionByKey(collection, DataKey_DocumentGuid);
        }

        /// <summary>
        /// Returns the value of DataKey_DocHistoryDocGuid from the collection
        /// </summary>
        public static Guid? GetDocumentHistoryDocGuidFromCollection(NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_DocHistoryDocGuid);
        }

        public static string GetQueryStringForDocumentHistory(Guid docId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_DocHistoryDocGuid, docId.ToString());

            return GetUrlEncodedQueryString(nvc);
        }

        public static Guid? GetDirectScanSessionGuidFromCollection(NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_DirectScanSessionId);
        }

        public static string GetFormDataForDirectScanSessionId(Guid directScanSessionId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_DirectScanSessionId, directScanSessionId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        /// <summary>
        /// The id is any string. It is URL-encoded on write and returned unparsed by
        /// GetDownloadHandlerDownloadIdFromCollection.
        /// </summary>
        public static string GetQueryStringForDownloadHandler(string downloadId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_DownloadHandlerDownloadId, downloadId);

            return GetUrlEncodedQueryString(nvc);
        }

        public static string GetDownloadHandlerDownloadIdFromCollection(NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_DownloadHandlerDownloadId);
        }

        public static string GetQueryStringForFolderBrowser(string encryptedFolderInfo) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_FolderBrowserParentFolderInfoEncrypted, encryptedFolderInfo);

            return GetUrlEncodedQueryString(nvc);
        }

        public static string GetQueryStringForFolderEdit(string encryptedFolderInfo) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_FolderBrowserChildFolderInfoEncrypted, encryptedFolderInfo);

            return GetUrlEncodedQueryString(nvc);
        }

        /// <summary>
        /// Note: Seems DataKey_ContentItemGuid must be used so the Grid_Command event handler 
        /// can process the form value (OnCommand has no custom event handler...)
        /// </summary>
        public static string GetFormDataForFolderEdit(string encryptedFolderInfo, Guid contentItemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_FolderBrowserChildFolderInfoEncrypted, encryptedFolderInfo);
            nvc.Add(DataKey_ContentItemGuid, contentItemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetEncryptedParentFolderInfoFromCollection(this NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_FolderBrowserParentFolderInfoEncrypted);
        }

        public static string GetEncryptedChildFolderInfoFromCollection(NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_FolderBrowserChildFolderInfoEncrypted);
        }

        public static string GetQueryStringForPdfStreamingAction(string action) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_PdfStreamingAction, action);

            return GetUrlEncodedQueryString(nvc);
        }

        /// <summary>
        /// Writes the full set of keys for a signature-queue row: location SignatureQueue, the
        /// signatory as the content item, multi "False", scroll position 0, and an object key made
        /// from DataKey_ObjectKeyPrefix and the signatory id, whose value is the document id. Both
        /// ids use the "N" format (32 hex digits, no hyphens), which keeps the composed key free of
        /// characters that need encoding. The result comes from GetUrlEncodedQueryString, so it
        /// starts with '?'.
        /// </summary>
        public static string GetFormDataForNextDocumentInSignatureQueue(Guid documentId, Guid signatureSessionSignatoryId) {
            string docIdStr = documentId.ToString("N"),
                    signatoryIdStr = signatureSessionSignatoryId.ToString("N");

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ContentLocation, GridColumn.TypeOfGrid.SignatureQueue.ToString());
            nvc.Add(DataKey_ContentItemGuid, signatoryIdStr);
            nvc.Add(DataKey_MultipleItems, false.ToString());
            nvc.Add(DataKey_ScrollYPosition, 0.ToString());
            nvc.Add(DataKey_ObjectKeyPrefix + signatoryIdStr, docIdStr);

            return GetUrlEncodedQueryString(nvc);
        }

        /// <summary>
        /// contentLocation is optional. The event type and action strings are copied unchanged, so
        /// the caller supplies whatever values the receiving handler compares against.
        /// </summary>
        public static string GetFormDataForDocumentAndPdfStreamingAction(
            GridColumn.TypeOfGrid? contentLocation, Guid documentId,
            string ajaxEventTypePdfstream, string pdfStreamingAction) {

            var nvc = new NameValueCollection();
            if (contentLocation.HasValue)
                nvc.Add(DataKey_ContentLocation, contentLocation.Value.ToString());

            nvc.Add(DataKey_EventType, ajaxEventTypePdfstream);
            nvc.Add(DataKey_DocumentGuid, documentId.ToString());
            nvc.Add(DataKey_PdfStreamingAction, pdfStreamingAction);

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetPdfStreamingActionFromCollection(NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_PdfStreamingAction);
        }

        public static string GetFormDataForPdfStreamingPageRange(string pageRange) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_PdfStreamingPageRange, pageRange);

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetPdfStreamingPageRangeFromCollection(NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_PdfStreamingPageRange);
        }

        /// <summary>
        /// Unlike the streaming variant, contentLocation is required here and is always written.
        /// </summary>
        public static string GetFormDataForDocumentDetailDocumentLoad(
            GridColumn.TypeOfGrid contentLocation, Guid documentId,
            string ajaxEventTypeDocload) {

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ContentLocation, contentLocation.ToString());
            nvc.Add(DataKey_EventType, ajaxEventTypeDocload);
            nvc.Add(DataKey_DocumentGuid, documentId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetFormDataForDirectScanAppendReplace(Guid documentId, string originalUrl) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_DocumentGuid, documentId.ToString());
            nvc.Add(DataKey_OriginalUrl, originalUrl);

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetOriginalUrlFromCollection(NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_OriginalUrl);
        }

        /// <summary>
        /// Returns DataKey_ReturnUrl only if NormalizeSafeReturnUrl accepts it, and then in
        /// normalized form. A missing key also gives null.
        /// </summary>
        public static string GetSafeReturnUrlFromCollection(NameValueCollection collection) {
            var returnUrl = GetStringFromCollectionByKey(collection, DataKey_ReturnUrl);
            return NormalizeSafeReturnUrl(returnUrl);
        }

        /// <summary>
        /// Discards the normalized string. NormalizeSafeReturnUrl returns it for callers that need
        /// the cleaned value.
        /// </summary>
        public static bool IsSafeReturnUrl(string url) {
            return NormalizeSafeReturnUrl(url) != null;
        }

        public static string NormalizeSafeReturnUrl(string url) {
            // Outside a request, HttpContext.Current is null and the application path defaults to
            // "/". That value turns off the application-path check in the overload below.
            string applicationPath = HttpContext.Current == null ? "/" : HttpContext.Current.Request.ApplicationPath;
            return NormalizeSafeReturnUrl(url, applicationPath);
        }

        /// <summary>
        /// Accepts only a local absolute path and returns its normalized path, query and fragment,
        /// or null. Checks run in order from cheap to costly: raw text, decoded path, resolved URI,
        /// application-path prefix.
        /// </summary>
        public static string NormalizeSafeReturnUrl(string url, string applicationPath) {
            // Refuses empty or whitespace text, anything longer than 2048 characters, and anything
            // not starting with '/'. Relative paths and absolute URLs such as "http:..." therefore
            // never pass.
            if (string.IsNullOrWhiteSpace(url) || url.Length > 2048 || url[0] != '/') {
                return null;
            }

            // A leading "//" is read as a protocol-relative URL naming another host. Browsers can
            // treat backslashes as slashes. These and control characters are therefore refused
            // before any decoding.
            if (url.Any(c => char.IsControl(c) || c == '\\') || url.StartsWith("//", StringComparison.Ordinal)) {
                return null;
            }

            // Only the path before the first '?' or '#' is decoded. The query and fragment are
            // reattached untouched during resolution, so encoded characters there keep their
            // meaning.
            var queryOrFragmentStart = url.IndexOfAny(new[] { '?', '#' });
            var pathSegment = queryOrFragmentStart < 0 ? url : url.Substring(0, queryOrFragmentStart);
            string decodedPathSegment;
            try {
                // Decoding exposes encoded forms to the same checks. "/%2F%2Fhost" decodes to
                // "//host" and "/%5Cx" to a backslash path, and both are rejected below.
                decodedPathSegment = Uri.UnescapeDataString(pathSegment);
            }
            catch (UriFormatException) {
                return null;
            }

            // Any colon in the decoded path is refused, so no decoded segment can carry a scheme
            // or a host:port.
            if (decodedPathSegment.Any(c => char.IsControl(c) || c == '\\')
                || decodedPathSegment.StartsWith("//", StringComparison.Ordinal)
                || decodedPathSegment.IndexOf(':') >= 0) {
                return null;
            }

            Uri normalized;
            // Resolving against a fixed absolute base lets Uri collapse dot segments, so
            // "/cc/a/../b?x=1" becomes "/cc/b?x=1". A result whose scheme or authority differs
            // from the base has escaped the path and is refused.
            var baseUrl = new Uri("https://content-central.invalid/");
            if (!Uri.TryCreate(baseUrl, decodedPathSegment + (queryOrFragmentStart < 0 ? string.Empty : url.Substring(queryOrFragmentStart)), out normalized)
                || normalized.Scheme != baseUrl.Scheme
                || normalized.Authority != baseUrl.Authority) {
                return null;
            }

            // A trailing '/' is trimmed so "/cc/" and "/cc" compare the same. A root path "/"
            // trims to "", and both "" and "/" skip the prefix check.
            var normalizedApplicationPath = string.IsNullOrEmpty(applicationPath) ? "/" : applicationPath.TrimEnd('/');
            // Example with application path "/cc": "/cc" and "/CC/Docs" pass, since the comparison
            // ignores case. "/ccx/Docs" fails because the prefix test requires "/cc/". "/other"
            // fails outright.
            if (normalizedApplicationPath.Length > 0
                && normalizedApplicationPath != "/"
                && !normalized.AbsolutePath.Equals(normalizedApplicationPath, StringComparison.OrdinalIgnoreCase)
                && !normalized.AbsolutePath.StartsWith(normalizedApplicationPath + "/", StringComparison.OrdinalIgnoreCase)) {
                return null;
            }

            // PathAndQuery keeps the query and Fragment keeps its leading '#', so "/cc/b?x=1#top"
            // comes back whole. Characters decoded above are re-escaped by Uri where a URI needs
            // escaping, for example a space becomes %20.
            return normalized.PathAndQuery + normalized.Fragment;
        }

        public static string GetEventTypeFromCollection(this NameValueCollection collection) {
            return GetStringFromCollectionByKey(collection, DataKey_EventType);
        }

        public static bool? GetIsMultipleDocumentsFromCollection(NameValueCollection collection) {
            return GetBoolFromCollectionByKey(collection, DataKey_MultipleItems);
        }

        public static bool? GetIsDocumentAppendFromCollection(NameValueCollection collection) {
            return GetBoolFromCollectionByKey(collection, DataKey_IsDocumentAppend);
        }

        /// <summary>
        /// Lower-cases the flag to "true" or "false". GetIsDocumentAppendFromCollection accepts
        /// either case.
        /// </summary>
        public static string GetFormDataForIsDocumentAppend(bool isAppend) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_IsDocumentAppend, isAppend.ToString().ToLowerInvariant());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetQueryStringForEditSingleItem(Guid itemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_EditSingleItemGuid, itemId.ToString());

            return GetUrlEncodedQueryString(nvc);
        }

        public static Guid? GetEditSingleItemGuidFromCollection(
            NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_EditSingleItemGuid);
        }

        public static string GetFormDataForRemoveSingleItem(Guid itemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_RemoveSingleItemGuid, itemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        /// <summary>
        /// The int overload writes to a different key from the Guid overload, so each reader sees
        /// only its own kind of id.
        /// </summary>
        public static string GetFormDataForRemoveSingleItem(int itemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_RemoveSingleItemInt, itemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static Guid? GetRemoveSingleItemGuidFromCollection(
            NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_RemoveSingleItemGuid);
        }

        public static int? GetRemoveSingleItemIntFromCollection(
            NameValueCollection collection) {
            return GetIntFromCollectionByKey(collection, DataKey_RemoveSingleItemInt);
        }

        public static string GetFormDataForConfirmRemoveSingleItem(Guid itemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ConfirmRemoveSingleItemGuid, itemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetFormDataForConfirmRemoveSingleItem(int itemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ConfirmRemoveSingleItemInt, itemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetFormDataForContentItemId(Guid contentItemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ContentItemGuid, contentItemId.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetFormDataForContentItemIdForContentCardAction(Guid contentItemId) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ContentItemGuid, contentItemId.ToString());
            nvc.Add(DataKey_IsContentCardAction, true.ToString());

            return GetUrlEncodedFormData(nvc);
        }

        public static string GetFormDataForReasonForAccess(string reasonForAccess) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ReasonForAccess, reasonForAccess);

            return GetUrlEncodedFormData(nvc);
        }

        /// <summary>
        /// The null-conditional indexer gives the same null results as the shared string reader,
        /// for a null collection or a missing key.
        /// </summary>
        public static string GetReasonForAccessFromCollection(
            this NameValueCollection collection) {

            return collection?[DataKey_ReasonForAccess];
        }

        public static Guid? GetConfirmRemoveSingleItemGuidFromCollection(
            NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_ConfirmRemoveSingleItemGuid);
        }

        public static int? GetConfirmRemoveSingleItemIntFromCollection(
            NameValueCollection collection) {
            return GetIntFromCollectionByKey(collection, DataKey_ConfirmRemoveSingleItemInt);
        }

        /// <summary>
        /// For drag'n'drop file upload.
        /// </summary>
        public static Guid? GetUploadIdFromCollection(NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_DragAndDrop_UploadId);
        }

        public static string GetQueryStringForGetEmailAttachments() {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_GetEmailAttachments, "1");

            return GetUrlEncodedQueryString(nvc);
        }

        public static string GetQueryStringForGetPrintPdf() {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_GetPrintPdf, "1");

            return GetUrlEncodedQueryString(nvc);
        }

        public static string GetQueryStringForForceDownload() {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_ForceDownload, "1");

            return GetUrlEncodedQueryString(nvc);
        }

        #region Signatures
        /// <summary>
        /// The queue flag is written only when true. When it is absent,
        /// GetIsSignatureQueueFromCollection returns null rather than false.
        /// </summary>
        public static string GetQueryStringForSignatureSessionSignatory(Guid signatureSessionSignatoryId,
            bool isSignatureQueue = false) {
            var nvc = new NameValueCollection();
            nvc.Add(DataKey_SignatureSessionSignatoryGuid, signatureSessionSignatoryId.ToString());
            if (isSignatureQueue) {
                nvc.Add(DataKey_IsSignatureQueue, isSignatureQueue.ToString());
            }

            return GetUrlEncodedQueryString(nvc);
        }

        public static Guid? GetSignatureSessionSignatoryGuidFromCollection(
            NameValueCollection collection) {

            return GetGuidFromCollectionByKey(collection, DataKey_SignatureSessionSignatoryGuid);
        }

        public static bool? GetIsSignatureQueueFromCollection(NameValueCollection collection) {
            return GetBoolFromCollectionByKey(collection, DataKey_IsSignatureQueue);
        }

        /// <summary>
        /// useUserLocations is lower-cased. Its reader falls back to false when the key is missing
        /// or does not parse.
        /// </summary>
        public static string GetQueryStringForSignatureDefinitionById(Guid signatureDefinitionId, Guid documentId,
            bool useUserLocations) {

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_SignatureDefinitionGuid, signatureDefinitionId.ToString());
            nvc.Add(DataKey_DocumentGuid, documentId.ToString());
            nvc.Add(DataKey_SignatureUseUserLocations, useUserLocations.ToString().ToLowerInvariant());

            return GetUrlEncodedQueryString(nvc);
        }

        /// <summary>
        /// includeFirstSeparator is passed through. With false, the bare pair can be joined onto an
        /// existing query string.
        /// </summary>
        public static string GetQueryStringForSignatureDefinitionDocTypeId(Guid docTypeId,
            bool includeFirstSeparator = true) {

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_SignatureDefinitionDocTypeIdGuid, docTypeId.ToString());

            return GetUrlEncodedQueryString(nvc, includeFirstSeparator);
        }

        public static string GetQueryStringForSignatureDefinitionByDocTypeId(Guid docTypeId, 
            Guid documentId) {

            var nvc = new NameValueCollection();
            nvc.Add(DataKey_SignatureDefinitionDocTypeIdGuid, docTypeId.ToString());
            nvc.Add(DataKey_DocumentGuid, documentId.ToString());

            return GetUrlEncodedQueryString(nvc);
        }

        public static Guid? GetSignatureDefinitionGuidFromCollection(NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_SignatureDefinitionGuid);
        }

        public static Guid? GetSignatureDefinitionDocTypeGuidFromCollection(NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_SignatureDefinitionDocTypeIdGuid);
        }

        /// <summary>
        /// A missing or unparsable value reads as false instead of null.
        /// </summary>
        public static bool GetSignatureUseUserLocationsFromCollection(NameValueCollection collection) {
            return GetBoolFromCollectionByKey(collection, DataKey_SignatureUseUserLocations) ?? false;
        }

        public static SignatureSession.ClientSelectedWorkflowRecipient[] GetSignatureWorkflowRecipientsFromCollection(NameValueCollection collection) {
            var value = GetStringFromCollectionByKey(collection, DataKey_SignatureWorkflowRecipients);
            // A missing or empty value yields an empty array. Otherwise the whole string goes to
            // Serialization.ClientDataFromJson as JSON for an array of recipients.
            return string.IsNullOrEmpty(value) ? new SignatureSession.ClientSelectedWorkflowRecipient[] { } :
                Serialization.ClientDataFromJson<SignatureSession.ClientSelectedWorkflowRecipient[]>(GetStringFromCollectionByKey(collection, DataKey_SignatureWorkflowRecipients));
        }
        #endregion

        #region Lookup
        /// <summary>
        /// Null when the key is absent, repeated with differing values, or not a Guid.
        /// </summary>
        public static Guid? Lookup_GetContinueMultiLookupProcessAtId(NameValueCollection collection) {
            return GetGuidFromCollectionByKey(collection, DataKey_LookupContinueMultiLookupProcessAtId);
        }
        #endregion
    }
}
