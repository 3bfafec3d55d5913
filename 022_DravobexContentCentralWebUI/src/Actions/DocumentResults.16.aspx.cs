/*
 * Code-behind for a document results grid whose client-callable Anthem methods turn row
 * identifiers sent from the browser into typed DocInfo records, chosen by the page's gridType, and
 * keep them in session state. StoreDocInfoList stores a list and returns a lookup id, which GetURL
 * and ExternalApplicationRun later use to read the list back. StoreDocClipboardInfo replaces the
 * session clipboard, and PasteDocClipboardInfo then moves or copies those documents into the
 * current browse folder after access, permission and cross-catalog checks. Both paths share the
 * page fields gridType, browsePath, browseCatalogId, currentUserId, currentUser and
 * docClipboardInfo. Small helpers show, hide or disable items in the results menu.
 */
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Anthem;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Infragistics.Web.UI.NavigationControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class DocumentResults : SecurityBasePage
    {
        /// <summary>
        /// Just before the grid renders, records the session view-state key under a different
        /// session entry for iframe and non-iframe use, so the two hosts keep separate saved state.
        /// </summary>
        protected void wgResults1_PreRender(object sender, EventArgs e)
        {
            // SetSessionViewStateKey supplies the key, and only its returned string is stored
            // here; Session.Add replaces any earlier value under the same name.
            string viewStateKey = SetSessionViewStateKey();

            // Store viewstate
            if (ThisIsInIframe)
                Session.Add(session_IframeDocumentResultsViewStateKey, viewStateKey);
            else
                Session.Add(session_DocumentResultsViewStateKey, viewStateKey);
        }

        /// <summary>
        /// Hides docmenu item by keyname
        /// </summary>
        /// <param name="keyName"></param>
        private void HideMenuItem(string keyName)
        {
            // Starts the search at the top-level items of the results menu.
            HideMenuItem(this.uwmResultsMenu.Items, keyName);
        }

        /// <summary>
        /// Depth-first search: a key found in the given collection is hidden and the search stops
        /// there; otherwise every child item's own collection is searched the same way.
        /// </summary>
        private void HideMenuItem(DataMenuItemCollection items, string keyName)
        {
            DataMenuItem menuItem = items.FindDataMenuItemByKey(keyName);
            // A key found at no level leaves the menu unchanged, with no error.
            if (menuItem == null)
            {
                // Disable this member of this collection, if any.
                foreach (DataMenuItem childMenuItem in items)
                    HideMenuItem(childMenuItem.Items, keyName);
            }
            else
                menuItem.Visible = false;
        }

        /// <summary>
        /// Looks only through the top-level collection's own finder and has none of the recursive
        /// fallback that HideMenuItem uses; an unknown key is ignored.
        /// </summary>
        private void ShowMenuItem(string keyName)
        {
            DataMenuItem menuItem = this.uwmResultsMenu.Items.FindDataMenuItemByKey(keyName);
            if (menuItem != null)
                menuItem.Visible = true;
        }

        /// <summary>
        /// Sets Enabled rather than Visible, so the item stays on screen; an unknown key is
        /// ignored.
        /// </summary>
        private void DisableMenuItem(string keyName)
        {
            DataMenuItem menuItem = this.uwmResultsMenu.Items.FindDataMenuItemByKey(keyName);
            if (menuItem != null)
                menuItem.Enabled = false;
        }

        /// <summary>
        /// Called from the browser, this saves the grid's checked rows, page, selected row and
        /// scroll offsets, together with the page's gridType and browsePath, so the grid state can
        /// be rebuilt later.
        /// </summary>
        [Anthem.Method()]
        public void StoreGridInfo(int[] checkedRowNumbers, int selectedPageNumber, int selectedRowNumber,
            int divScrollLeft, int divScrollTop)
        {
            GridInfo gridInfo = new GridInfo(gridType, browsePath, checkedRowNumbers, selectedPageNumber,
                selectedRowNumber, divScrollLeft, divScrollTop);
            // A fixed session key, so each call overwrites the previous grid state for the whole
            // session.
            Session.Add("parmGlobal_GridInfo_gridInfo", gridInfo);
        }

        /// <summary>
        /// The six arrays are parallel: entry i of each describes the same grid row, and docTypeIds
        /// sets the loop length, so every other array must be at least that long. The records are
        /// stored in session and the id that finds them is returned.
        /// </summary>
        [Anthem.Method()]
        public string StoreDocInfoList(string[] docTypeIds, string[] docIds, string[] docVersionIds,
            string[] customIds, string[] searchResultsEncoded, string[] queueTypes)
        {
            //Fix JS bug
            for (int i = 0; i < docTypeIds.Length; i++)
            {
                // The browser sends absent values as the text "null", in any case, so these become
                // real nulls before parsing; a real null stays null because it does not compare
                // equal to the text.
                docTypeIds[i] = String.Compare(docTypeIds[i], "null", true) == 0 ? null : docTypeIds[i];
                docIds[i] = String.Compare(docIds[i], "null", true) == 0 ? null : docIds[i];
                docVersionIds[i] = String.Compare(docVersionIds[i], "null", true) == 0 ? null : docVersionIds[i];
                customIds[i] = String.Compare(customIds[i], "null", true) == 0 ? null : customIds[i];
                searchResultsEncoded[i] = String.Compare(searchResultsEncoded[i], "null", true) == 0 ? null : searchResultsEncoded[i];
                queueTypes[i] = String.Compare(queueTypes[i], "null", true) == 0 ? null : queueTypes[i];
            }

            List<DocInfo> docInfoList = new List<DocInfo>();
            // One record is built per row in the order received; a grid type with no case below
            // adds nothing, so the list can be shorter than the input.
            for (int i = 0; i < docTypeIds.Length; i++)
            {
                Guid docTypeId = Guid.Empty;
                // An empty or malformed identifier is swallowed and leaves Guid.Empty. For
                // example, "NULL" becomes null and then Guid.Empty, and a value such as "abc"
                // throws inside new Guid and also ends as Guid.Empty.
                try
                {
                    if (!String.IsNullOrEmpty(docTypeIds[i]))
                        docTypeId = new Guid(docTypeIds[i]);
                }
                catch { }
                Guid docId = Guid.Empty;
                try
                {
                    if (!String.IsNullOrEmpty(docIds[i]))
                        docId = new Guid(docIds[i]);
                }
                catch { }
                Guid docVersionId = Guid.Empty;
                try
                {
                    if (!String.IsNullOrEmpty(docVersionIds[i]))
                        docVersionId = new Guid(docVersionIds[i]);
                }
                catch { }

                // Query grid
                DocInfo docInfo = null;
                // The grid type picks the DocInfo subtype, and therefore which extra per-row value
                // is used: the encoded search result for Search, or customIds for the packet,
                // checkout, approval, work and coding queue grids.
                switch (this.gridType)
                {
                    case TypeOfGrid.Search:
                        docInfo = new SearchDocInfo(docTypeId, docId, docVersionId, searchResultsEncoded[i]);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.FieldOnlySearch:
                        docInfo = new FieldOnlySearchDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.PacketSearch:
                        // For these grids customIds carries a second identifier, parsed under the
                        // same empty-or-malformed-gives-Guid.Empty rule as the three above.
                        Guid packetSearchDocTypeSearchId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                packetSearchDocTypeSearchId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new PacketSearchDocInfo(docTypeId, docId, docVersionId, packetSearchDocTypeSearchId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.CheckedOut:
                        Guid checkOutLogId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                checkOutLogId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new CheckedOutDocInfo(docTypeId, docId, docVersionId, checkOutLogId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.ApprovalQueue:
                    case TypeOfGrid.AdminApprovalQueue:
                        Guid approvalProcessLogId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                approvalProcessLogId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new ApprovalProcessDocInfo(docTypeId, docId, docVersionId, approvalProcessLogId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.Favorites:
                    case TypeOfGrid.BrowseCatalog:
                        docInfo = new BrowseDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.WorkQueue:
                    case TypeOfGrid.AdminWorkQueue:
                        Guid workQueueQueuePathLogId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                workQueueQueuePathLogId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new WorkQueueDocInfo(docTypeId, docId, docVersionId, workQueueQueuePathLogId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.CodingQueue:
                    case TypeOfGrid.AdminCodingQueue:
                        Guid postScanId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                postScanId = new Guid(customIds[i]);
                        }
                        catch { }
                        // Coding queue rows are keyed by the post-scan identifier and queue type;
                        // the document and version identifiers parsed above are not passed on.
                        docInfo = new PostScanDocInfo(docTypeId, postScanId, queueTypes[i]);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.AllVersions:
                        docInfo = new VersionsDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.Retention:
                        docInfo = new RetentionDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;
                }
            }

            // The "N" format gives 32 hex digits with no hyphens or braces, a form the browser can
            // put in a query string and GetURL can parse with new Guid.
            return DocInfo.AddToSessionAndReturnIdForQuerystring(this, docInfoList).ToString("N");
        }

        /// <summary>
        /// Builds exactly the same per-row records as StoreDocInfoList, with the same null handling
        /// and Guid.Empty fallbacks, but keeps them as the session clipboard together with the cut
        /// flag. Each call replaces the previous clipboard, and nothing is returned.
        /// </summary>
        [Anthem.Method()]
        public void StoreDocClipboardInfo(string[] docTypeIds, string[] docIds, string[] docVersionIds,
            string[] customIds, string[] searchResultsEncoded, string[] queueTypes, bool cut)
        {
            //Fix JS bug
            for (int i = 0; i < docTypeIds.Length; i++)
            {
                docTypeIds[i] = String.Compare(docTypeIds[i], "null", true) == 0 ? null : docTypeIds[i];
                docIds[i] = String.Compare(docIds[i], "null", true) == 0 ? null : docIds[i];
                docVersionIds[i] = String.Compare(docVersionIds[i], "null", true) == 0 ? null : docVersionIds[i];
                customIds[i] = String.Compare(customIds[i], "null", true) == 0 ? null : customIds[i];
                searchResultsEncoded[i] = String.Compare(searchResultsEncoded[i], "null", true) == 0 ? null : searchResultsEncoded[i];
                queueTypes[i] = String.Compare(queueTypes[i], "null", true) == 0 ? null : queueTypes[i];
            }

            List<DocInfo> docInfoList = new List<DocInfo>();
            for (int i = 0; i < docTypeIds.Length; i++)
            {
                Guid docTypeId = Guid.Empty;
                try
                {
                    if (!String.IsNullOrEmpty(docTypeIds[i]))
                        docTypeId = new Guid(docTypeIds[i]);
                }
                catch { }
                Guid docId = Guid.Empty;
                try
                {
                    if (!String.IsNullOrEmpty(docIds[i]))
                        docId = new Guid(docIds[i]);
                }
                catch { }
                Guid docVersionId = Guid.Empty;
                try
                {
                    if (!String.IsNullOrEmpty(docVersionIds[i]))
                        docVersionId = new Guid(docVersionIds[i]);
                }
                catch { }

                // Query grid
                DocInfo docInfo = null;
                switch (this.gridType)
                {
                    case TypeOfGrid.Search:
                        docInfo = new SearchDocInfo(docTypeId, docId, docVersionId, searchResultsEncoded[i]);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.FieldOnlySearch:
                        docInfo = new FieldOnlySearchDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.PacketSearch:
                        Guid packetSearchDocTypeSearchId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                packetSearchDocTypeSearchId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new PacketSearchDocInfo(docTypeId, docId, docVersionId, packetSearchDocTypeSearchId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.CheckedOut:
                        Guid checkOutLogId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                checkOutLogId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new CheckedOutDocInfo(docTypeId, docId, docVersionId, checkOutLogId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.ApprovalQueue:
                    case TypeOfGrid.AdminApprovalQueue:
                        Guid approvalProcessLogId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                approvalProcessLogId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new ApprovalProcessDocInfo(docTypeId, docId, docVersionId, approvalProcessLogId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.Favorites:
                    case TypeOfGrid.BrowseCatalog:
                        docInfo = new BrowseDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.WorkQueue:
                    case TypeOfGrid.AdminWorkQueue:
                        Guid workQueueQueuePathLogId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                workQueueQueuePathLogId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new WorkQueueDocInfo(docTypeId, docId, docVersionId, workQueueQueuePathLogId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.CodingQueue:
                    case TypeOfGrid.AdminCodingQueue:
                        Guid postScanId = Guid.Empty;
                        try
                        {
                            if (!String.IsNullOrEmpty(customIds[i]))
                                postScanId = new Guid(customIds[i]);
                        }
                        catch { }
                        docInfo = new PostScanDocInfo(docTypeId, postScanId, queueTypes[i]);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.AllVersions:
                        docInfo = new VersionsDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;

                    case TypeOfGrid.Retention:
                        docInfo = new RetentionDocInfo(docTypeId, docId, docVersionId);
                        docInfoList.Add(docInfo);
                        break;
                }
            }

            // Store in session
            Session.Add("parmGlobal_DocClipboardInfo_clipboardDocInfo", new ClipboardDocInfo(cut, docInfoList));
        }

        /// <summary>
        /// Pastes the session clipboard into the browse folder this page shows and returns a
        /// message for the browser, where an empty string means nothing to report. Each document
        /// gets its own transaction. Skipped documents are either silent or collected into refusal,
        /// no-permission or outcome lists, and the lists are reported in a fixed priority after the
        /// loop.
        /// </summary>
        [Anthem.Method()]
        public string PasteDocClipboardInfo()
        {
            // Get docclipboardinfo from session
            object docClipboardInfoObject = Session["parmGlobal_DocClipboardInfo_clipboardDocInfo"];

            // If the session entry is missing or of another type, the docClipboardInfo field keeps
            // whatever value it already had.
            if (docClipboardInfoObject is ClipboardDocInfo)
                docClipboardInfo = (ClipboardDocInfo)docClipboardInfoObject;

            // Documents from other grids than browse cannot be pasted
            if (gridType != TypeOfGrid.BrowseCatalog)
                return "";

            // Pasting needs both a clipboard document list and a target folder; without either the
            // method falls through to the empty result.
            if (docClipboardInfo.Docs != null && !String.IsNullOrEmpty(browsePath))
            {
                // A clipboard that exists but holds no documents is the only case reported before
                // any document is touched.
                if (docClipboardInfo.Docs.Count < 1)
                    return GetLocalResourceObject("SR_NoDocsOnClipboard").ToString();

                // Track permission issues
                bool caughtDefaultDocTypeIsNull = false;
                bool caughtNoCreatePermission = false;
                var noPermissions = new List<string>();
                var transferRefusals = new List<string>();
                var pasteOutcomes = new List<string>();
                bool anyFallbackIncomplete = false;
                // Permission lookups keyed by document type, created fresh for each paste so that
                // documents sharing a type reuse one lookup.
                var docTypeLevelPermissions = new Dictionary<Guid, DocTypePermission>();
                var creatorLevelPermissions = new Dictionary<Guid, DocTypePermission>();

                var sourceEvaluator = new User();
                // A current user who cannot be loaded gets the general no-permission message, and
                // no document is processed.
                if (!sourceEvaluator.LoadByPrimaryKey(currentUserId))
                    return GetLocalResourceObject("SR_NoPermissionPaste").ToString();

                // Each clipboard entry is read as a DocIdDocInfo and needs its DocId and DocPath.
                foreach (DocIdDocInfo docInfo in docClipboardInfo.Docs)
                {
                    bool pasted = false;
                    try
                    {
                        // The copy note is added to pasteOutcomes only after the using block ends
                        // without an exception, so a failed document never also reports a note.
                        string pasteOutcome = null;
                        // One transaction per document: a failure mid-transfer rolls this document back, and
                        // later documents on the clipboard still proceed.
                        using (var transfers = new DocumentMoveTransaction())
                        {
                            var doc = new Document();
                            // Leaving the using block with continue skips Complete; a document
                            // that cannot be loaded is skipped without any message.
                            if (!doc.LoadForPropertyUpdate(docInfo.DocId))
                                continue;

                            Guid docTypeId = doc.DocTypeId.Value;
                            string sourceFolderPath = BusinessObjects.FilePath.GetDirectory(doc.CurrentVersionMajor.GetDocPath());

                            // A cut paste back into the document's own folder changes nothing, so it is not an error
                            if (docClipboardInfo.IsCut && string.Equals(sourceFolderPath, browsePath, StringComparison.OrdinalIgnoreCase))
                                continue;

                            // A document the access policy hides from the user is dropped
                            // silently, so the reply gives no hint that it exists.
                            if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(sourceEvaluator, docInfo.DocId, docTypeId))
                                continue;

                            // A copy needs view rights on the source document type; a cut is
                            // checked for add and delete rights further down.
                            if (!docClipboardInfo.IsCut && !HasUnifiedDocPermission(
                                docTypeId, currentUserId, docInfo.DocId, p => p.AllowDocView, docTypeLevelPermissions, creatorLevelPermissions))
                            {
                                caughtNoCreatePermission = true;
                                noPermissions.Add(Path.GetFileName(docInfo.DocPath));
                                continue;
                            }

                            var sourceType = doc.UpToDocTypeByDocTypeId;
                            Guid destinationTypeId = docTypeId;
                            CrossCatalogTransfer.ResolvedType resolved = null;
                            var transfer = new CrossCatalogTransfer(currentUserId, browseCatalogId);
                            // The document's catalog is compared with the catalog being browsed;
                            // only a cross-catalog paste resolves a different destination type.
                            bool sameCatalog = sourceType.CatalogId.Value == browseCatalogId;
                            if (!sameCatalog)
                            {
                                // Before the permission check, a cut asks whether the move is
                                // allowed at all and a copy asks which destination type to use;
                                // either way a refusal is reported with the file name and its
                                // reason.
                                var refusal = docClipboardInfo.IsCut
                                    ? transfer.CheckMoveBeforePermissions(sourceType, out resolved)
                                    : transfer.ResolveCopyType(sourceType, out resolved);
                                if (refusal != null)
                                {
                                    transferRefusals.Add(Path.GetFileName(docInfo.DocPath) + ": " + refusal.Message);
                                    continue;
                                }
                                // In the same-catalog case this line is not reached, so
                                // destinationTypeId stays equal to docTypeId.
                                destinationTypeId = resolved.DocTypeId.Value;
                            }

                            // The user needs add rights on the destination type, and for a cut
                            // also delete rights on the source type. For example, a same-catalog
                            // cut checks AllowDocAdd and AllowDocDelete on the same type.
                            bool caughtNoCreatePermissionForMove =
                                !HasUnifiedDocPermission(destinationTypeId, currentUserId, docInfo.DocId, p => p.AllowDocAdd, docTypeLevelPermissions, creatorLevelPermissions) ||
                                (docClipboardInfo.IsCut && !HasUnifiedDocPermission(docTypeId, currentUserId, docInfo.DocId, p => p.AllowDocDelete, docTypeLevelPermissions, creatorLevelPermissions));
                            if (caughtNoCreatePermissionForMove)
                            {
                                caughtNoCreatePermission = true;
                                noPermissions.Add(Path.GetFileName(docInfo.DocPath));
                                continue;
                            }

                            // resolved is non-null only for a cross-catalog paste, so the
                            // second-stage checks, which need the loaded document, run only then.
                            if (resolved != null)
                            {
                                CrossCatalogTransfer.FieldRisk copyImpact = null;
                                var refusal = docClipboardInfo.IsCut
                                    ? transfer.CheckMoveAfterPermissions(doc, sourceType, resolved)
                                    : transfer.CheckCopyAfterPermissions(doc, sourceType, resolved, out copyImpact);
                                if (refusal != null)
                                {
                                    transferRefusals.Add(Path.GetFileName(docInfo.DocPath) + ": " + refusal.Message);
                                    continue;
                                }

                                // A successful cross-catalog copy gets a note when fields are at
                                // risk or when the destination type was matched by something other
                                // than the same name.
                                if (!docClipboardInfo.IsCut && (copyImpact.Any || resolved.Match != CrossCatalogTransfer.TypeMatch.SameName))
                                    pasteOutcome = Path.GetFileName(docInfo.DocPath) + ": " + PastePresenter.DescribeCopyNotes(resolved, copyImpact);
                            }

                            if (docClipboardInfo.IsCut)
                            {
                                // Move
                                var destinationType = new DocType();
                                // This exception is caught below with pasted still false, so the
                                // file is reported as failed.
                                if (!destinationType.LoadByPrimaryKey(destinationTypeId))
                                    throw new InvalidOperationException("The destination document type no longer exists.");

                                // By default the moved file keeps its current base name.
                                string newFileName = doc.CurrentVersionMajor.DocumentVersionFile.BaseName;
                                if (resolved != null)
                                {
                                    // Crossing catalogs rebuilds the name for the destination type
                                    newFileName = transfer.BuildMoveFileName(doc, sourceType, resolved, newFileName);
                                }
                                else if (!destinationType.AllowUserToBypassFolderFileBuildingForClipboardCut.GetValueOrDefault())
                                {
                                     // Rebuilt from the document's field values by the type's
                                     // file-build rules unless the destination type allows
                                     // skipping that; a flag that is not set counts as false, so
                                     // the name is rebuilt. docTypeId is equal to
                                     // destinationTypeId on this branch.
                                     newFileName = DocTypeFileBuildItemCollection.BuildFileName(
                                        docTypeId,
                                        doc.GetFieldsAndValues(DocTypeFieldLineItemType.Both), 
                                        newFileName,
                                        null
                                        );
                                }

                                // Passing the transaction ties the move into this document's unit
                                // of work.
                                doc.Move(
                                    docTypeId,
                                    destinationTypeId,
                                    browsePath,
                                    newFileName,
                                    currentUser.Id.Value,
                                    null,
                                    currentUser.DomainUserName,
                                    null,
                                    true,
                                    true,
                                    true,
                                    false,
                                    true,
                                    transfers);
                            }
                            else
                            {
                                // Copy
                                doc.Copy(docTypeId, destinationTypeId, browsePath, currentUser);
                            }

                            // pasted is set before Complete, so an exception from Complete or from
                            // disposing the transaction reaches the catch with pasted true.
                            pasted = true;
                            transfers.Complete();
                        }
                        // Only notes from documents that got through Complete without an exception
                        // are collected.
                        if (pasteOutcome != null) pasteOutcomes.Add(pasteOutcome);
                    }
                    catch (Exception ex)
                    {
                        // Any exception is logged and confined to this document, and the loop goes
                        // on with the next one.
                        Utility.LogException(ex);
                        // A throw after the commit leaves the move done, so report it as such for the file named
                        if (pasted) anyFallbackIncomplete = true;
                        // The file is reported as having an unknown outcome when pasted is true,
                        // or as failed when it is false.
                        pasteOutcomes.Add(Path.GetFileName(docInfo.DocPath) + ": " +
                            (pasted ? Resources.folderbrowser_paste_OutcomeUnknown : GetLocalResourceObject("SR_DocumentFailed")));
                    }
                }

                // Refresh parentframe
                Anthem.Manager.AddScriptForClientSideEval("window.location.replace(window.location.href);");

                // Any outcome other than plain success wins over a refusal, and all of them are reported.
                if (pasteOutcomes.Count > 0 || anyFallbackIncomplete)
                {
                    // Order in the combined report: transfer refusals, then no-permission files
                    // with their reason, then per-file outcomes, one per CRLF-separated line under
                    // the results header.
                    var outcomes = transferRefusals.Concat(
                        noPermissions.Select(file => file + ": " + GetLocalResourceObject("SR_NoPermissionForDocument"))).Concat(pasteOutcomes);
                    return Resources.folderbrowser_paste_Results + "\r\n" + string.Join("\r\n", outcomes);
                }

                // With no outcomes, refusals come next. For example, one refusal "a.pdf: reason"
                // and one no-permission file "b.pdf" give the partial-paste header followed by
                // "a.pdf: reason" and "b.pdf: " plus the no-permission text.
                if (transferRefusals.Count > 0)
                {
                    string message = GetLocalResourceObject("SR_SomeNotPasted").ToString() + "\r\n";
                    foreach (string refusal in transferRefusals) message += refusal + "\r\n";
                    foreach (string file in noPermissions) message += file + ": " + GetLocalResourceObject("SR_NoPermissionForDocument") + "\r\n";
                    return message;
                }

                // Show warnings
                if (caughtNoCreatePermission)
                {
                    // Only permission failures: the general header is followed by the bare file
                    // names.
                    string message = GetLocalResourceObject("SR_NoPermissionPaste").ToString() + "\r\n";
                    foreach (string doc in noPermissions)
                        message += doc + "\r\n";

                    return message;
                }
                if (caughtDefaultDocTypeIsNull)
                    return GetLocalResourceObject("SR_DefaultDocTypeNotSet").ToString() + "\r\n";
            }

            // Plain success, silent skips, a grid that is not a browse grid, or a missing
            // clipboard or folder all return an empty string.
            return "";
        }

        /// <summary>
        /// Checks a permission flag for the user at the document type, falling back to the creator's permissions
        /// at that type and then to the user's permissions for the document. Cached per document type.
        /// </summary>
        static bool HasUnifiedDocPermission(Guid docTypeId, Guid userId, Guid docId, Func<DocTypePermission, bool?> flag,
            Dictionary<Guid, DocTypePermission> docTypeLevelCache, Dictionary<Guid, DocTypePermission> creatorLevelCache)
        {
            // The caches are keyed by document type alone, so they are only valid while every call
            // with them passes the same userId, as the paste loop does with currentUserId.
            DocTypePermission unified;
            if (!docTypeLevelCache.TryGetValue(docTypeId, out unified))
            {
                unified = DocTypePermission.GetUnifiedPermissions(docTypeId, userId);
                docTypeLevelCache.Add(docTypeId, unified);
            }
            // A flag that is null counts as denied; the first grant at type level ends the check
            // without any per-document lookup.
            if (flag(unified).GetValueOrDefault()) return true;

            DocTypePermission creator;
            if (!creatorLevelCache.TryGetValue(docTypeId, out creator))
            {
                var perm = new DocTypePermission();
                // A type with no creator-level record is cached as null, so that type is not
                // looked up again and is denied at this step.
                creator = perm.LoadForCreatorByDocType(docTypeId) ? perm : null;
                creatorLevelCache.Add(docTypeId, creator);
            }
            if (creator == null || !flag(creator).GetValueOrDefault()) return false;

            // Reached only when the creator level grants the flag; the user's permission for this
            // document decides, and this lookup is not cached.
            return flag(DocTypePermission.GetUnifiedPermissions(docTypeId, userId, docId)).GetValueOrDefault();
        }

        [Anthem.Method()]
        public string GetDragDropUploadId()
        {
            // Without a path query value there is nothing to upload to, and an empty string is
            // returned.
            if (Request.QueryString["path"] == null)
                return "";

            // Server.UrlEncode turns '+' into "%2b", so a path like "a+b" is stored as "?fi=a%2bb"
            // and is not read back as a space.
            string id = Request.QueryString["path"];

            // Workaround for FF39.0 + IE: THe url must be urlencoded, otherwise + is converted to a space which breaks the dragdrop upload
            id = "?fi=" + Server.UrlEncode(id);

            DragDrop dragDrop = new DragDrop();
            dragDrop.UploadQueryString = id;
            // Saving the record is what makes the returned id resolvable by the upload handler.
            dragDrop.Save();

            // Hyphen-free hex form of the saved record's id, for use in the browser.
            return dragDrop.Id.Value.ToString("N");
        }

        [Anthem.Method()]
        public string GetURL(string customMenuId, string docInfoId)
        {
            CustomMenuItem cmi = new CustomMenuItem();

            // new Guid throws FormatException on a malformed menu id; an unknown menu item or an
            // empty docInfoId gives an empty string.
            if (cmi.LoadByPrimaryKey(new Guid(customMenuId)) && !string.IsNullOrEmpty(docInfoId))
            {
                // Reads back the list stored under the id that StoreDocInfoList returned; only its
                // first entry is used.
                List<DocInfo> docInfoList = DocInfo.GetFromSession(this, new Guid(docInfoId));
                // External application run does not support multiple documents
                if (docInfoList[0] is DocIdDocInfo)
                {
                    // Stored documents and coding-queue post-scan documents are loaded from
                    // different tables, so each kind has its own branch; an entry that loads in
                    // neither gives an empty string.
                    DocIdDocInfo docInfo = (DocIdDocInfo)docInfoList[0];

                    Document doc = new Document();
                    if (doc.LoadByPrimaryKey(docInfo.DocId))
                        return cmi.GetURL(doc);
                }
                else if (docInfoList[0] is PostScanDocInfo)
                {
                    PostScanDocInfo docInfo = (PostScanDocInfo)docInfoList[0];

                    PostScanDocument doc = new PostScanDocument();
                    if (doc.LoadByPrimaryKey(docInfo.PostScanId))
                        return cmi.GetURL(doc);
                }
            }

            return "";
        }

        [Anthem.Method()]
        public bool ExternalApplicationRun(string customMenuId, string docInfoId)
        {
            // One run id is shared by every document in this call, tying all the launches from one
            // click together.
            Guid runId = Guid.NewGuid();
            CustomMenuItem cmi = new CustomMenuItem();

            if (cmi.LoadByPrimaryKey(new Guid(customMenuId)) && !string.IsNullOrEmpty(docInfoId))
            {
                List<DocInfo> docInfoList = DocInfo.GetFromSession(this, new Guid(docInfoId));
                // The first entry's type decides the branch, and every entry is then cast to that
                // same type.
                if (docInfoList[0] is DocIdDocInfo)
                {
                    foreach (DocIdDocInfo docInfo in docInfoList)
                    {
                        Document doc = new Document();
                        if (doc.LoadByPrimaryKey(docInfo.DocId))
                            cmi.ExternalApplicationRun(doc, currentUser, runId);
                    }
                    // true means a branch ran, even if no document in it could be loaded.
                    return true;
                }
                else if (docInfoList[0] is PostScanDocInfo)
                {
                    foreach (PostScanDocInfo docInfo in docInfoList)
                    {
                        PostScanDocument doc = new PostScanDocument();
                        if (doc.LoadByPrimaryKey(docInfo.PostScanId))
                            cmi.ExternalApplicationRun(doc, currentUser, runId);
                    }
                    return true;
                }
            }

            // false only when the menu item is not found, docInfoId is empty, or the first entry
            // is of neither kind.
            return false;
        }
    }
}
