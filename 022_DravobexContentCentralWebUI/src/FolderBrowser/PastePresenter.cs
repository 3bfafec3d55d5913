/*
 * Pastes the session clipboard filled by CopyAndCutPresenter into the folder named by the
 * encrypted parent folder info in the form data. Each document gets its own
 * DocumentMoveTransaction. Access policy and view, add and delete rights are checked, and
 * cross-catalog pastes are mapped to a destination doc type through CrossCatalogTransfer. The
 * document is then moved (cut) or copied. Problems are collected per document instead of stopping
 * the paste. The view then either renders the messages or runs a page-reload script.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web;
    using System.Web.SessionState;

    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.BusinessObjects.Web;
    using Dravobex.ContentCentral.WebUI.Base.Utility;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

    using Properties;

    public class PastePresenter : LocalUserControlMaterialDesignPresenter
    {
        public PastePresenter(PasteView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;

            // True means some document was refused, failed or produced a note. Only a fully clean
            // paste, or a request where paste does not run, gets the reload script.
            var errorOccurredNeedsToRender = PasteDocClipboardInfoAndReturnWhetherToRender();
            _localView.ErrorOccurredNeedsToRender = errorOccurredNeedsToRender;
            if (!errorOccurredNeedsToRender)
            {
                _localView.PasteSuccessScript = ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageScript();
            }
        }

        private PasteView_I _localView { get; set; }

        private bool PasteDocClipboardInfoAndReturnWhetherToRender()
        {
            // A missing or undecryptable folder reference aborts the whole paste with the same
            // folder-load error, and the decryption exception itself is discarded.
            var encryptedParentFolderInfo = KeyValueUtility.GetEncryptedParentFolderInfoFromCollection(_formData);
            if (string.IsNullOrEmpty(encryptedParentFolderInfo))
            {
                throw new Exception(Resources.exception_CannotLoadFolder);
            }

            FolderInfo folderInfo;
            try
            {
                folderInfo = FolderInfo.CreateFromEncrypted(encryptedParentFolderInfo);
            }
            catch
            {
                throw new Exception(Resources.exception_CannotLoadFolder);
            }
            
            var destFolder = folderInfo.FullPath;
            var destCatalogId = folderInfo.CatalogId;

            // Used when the session has no clipboard entry, so clipboardDocInfo is never null
            // below.
            var clipboardDocInfo = new ClipboardDocInfo();
            var session = _localView.GetSessionState();
            var authenticatedUserId = _localView.AuthenticatedUser_Id.Value;

            var sessionDocInfo = session["parmGlobal_DocClipboardInfo_clipboardDocInfo"];
            if (sessionDocInfo != null)
            {
                clipboardDocInfo = (ClipboardDocInfo)sessionDocInfo;
            }

            // Paste runs only when browsing a catalog, the clipboard has a document list and a
            // destination folder is known. Otherwise the method returns false and the view just
            // gets the reload script.
            if ((_localView.ContentLocation.Value == BusinessObjects.GridColumn.TypeOfGrid.BrowseCatalog) &&
                clipboardDocInfo.Docs != null && !string.IsNullOrEmpty(destFolder))
            {
                // A non-null but empty list is an error, unlike a null list, which skips the
                // paste.
                if (clipboardDocInfo.Docs.Count < 1)
                {
                    throw new Exception(Resources.folderbrowser_paste_NoDocsOnClipboard);
                }

                // Collectors for the outcome: refused files, failed files with reasons,
                // informational copy notes, and whether any failure came after Move or Copy had
                // already returned.
                var anyPermissionRefused = false;
                var listDocWithNoPermission = new List<string>();
                var listDocFailed = new List<string>();
                var notesInSuccessMessage = new List<string>();
                var anyUnknownOutcome = false;

                // Permission caches keyed by doc type id and shared by every ResolveDocRightForDoc
                // call in the loop, so view, add and delete checks reuse one lookup per type.
                var destDocTypePermissions = new Dictionary<Guid, DocTypePermission>();
                var destCreatorPermissions = new Dictionary<Guid, DocTypePermission>();

                var user = new User();
                if (!user.LoadByPrimaryKey(authenticatedUserId))
                {
                    throw new Exception(Resources.exception_CannotLoadDocument);
                }

                CrossCatalogTransfer.ResolvedType destination;

                foreach (DocIdDocInfo docIdDocInfo in clipboardDocInfo.Docs)
                {
                    // Becomes true once Move or Copy has returned; an exception after that point
                    // is reported as an unknown outcome rather than a plain failure.
                    var anyAction = false;
                    try
                    {
                        string copyNote = null;
                        // One transaction per document. Each continue or exception leaves the
                        // using block without calling Complete, and the loop goes on with the next
                        // document.
                        using (var transaction = new DocumentMoveTransaction())
                        {
                            var document = new Document();
                            // A document that cannot be loaded is skipped without any message.
                            if (!document.LoadForPropertyUpdate(docIdDocInfo.DocId))
                            {
                                continue;
                            }

                            var originalDocTypeId = document.DocTypeId.Value;

                            var docPath = document.CurrentVersionMajor.GetDocPath();
                            var docFolder = FilePath.GetDirectory(docPath);

                            // Cutting into the folder the document already lives in is skipped,
                            // comparing case-insensitively, and is not reported.
                            if ((clipboardDocInfo.IsCut) &&
                                (string.Equals(docFolder, destFolder, StringComparison.OrdinalIgnoreCase)))
                            {
                                continue;
                            }
                            
                            // The field access policy applies to both modes. Copies also need view
                            // rights on the source doc type, while cuts rely on the delete check
                            // further down.
                            if (!DocumentLimitingFieldAccessPolicy.AllowsDocument(user, docIdDocInfo.DocId, originalDocTypeId)
                                || (!clipboardDocInfo.IsCut
                                    && !ResolveDocRightForDoc(originalDocTypeId, authenticatedUserId, docIdDocInfo.DocId, 
                                                              dp => dp.AllowDocView.GetValueOrDefault(), destDocTypePermissions, destCreatorPermissions)))
                            {
                                anyPermissionRefused = true;
                                listDocWithNoPermission.Add(System.IO.Path.GetFileName(docIdDocInfo.DocPath));
                                continue;
                            }

                            // By default the document keeps its own doc type. A destination type
                            // is resolved only when that type belongs to a different catalog than
                            // the destination.
                            var destinationDocType = document.UpToDocTypeByDocTypeId;
                            var destinationDocTypeId = originalDocTypeId;
                            destination = null;
                            var validator = new CrossCatalogTransfer(authenticatedUserId, destCatalogId);
                            if (destinationDocType.CatalogId.Value != destCatalogId)
                            {
                                // Cuts and copies resolve the target type by different rules. A
                                // non-null refusal records its message against the file name and
                                // skips the document.
                                var refusal = clipboardDocInfo.IsCut
                                                  ? validator.CheckMoveBeforePermissions(destinationDocType, out destination)
                                                  : validator.ResolveCopyType(destinationDocType, out destination);
                                if (refusal != null)
                                {
                                    listDocFailed.Add(System.IO.Path.GetFileName(docIdDocInfo.DocPath) + ": " + refusal.Message);
                                    continue;
                                }

                                destinationDocTypeId = destination.DocTypeId.Value;
                            }

                            // Add rights are checked on the destination type, and for cuts only,
                            // delete rights on the original type. Either refusal lands in the
                            // no-permission list.
                            var userCanAdd = ResolveDocRightForDoc(destinationDocTypeId, authenticatedUserId, docIdDocInfo.DocId,
                                                                   dp => dp.AllowDocAdd.GetValueOrDefault(), destDocTypePermissions, destCreatorPermissions);
                            var userCanDelete = !clipboardDocInfo.IsCut
                                                || ResolveDocRightForDoc(originalDocTypeId, authenticatedUserId, docIdDocInfo.DocId,
                                                                         dp => dp.AllowDocDelete.GetValueOrDefault(), destDocTypePermissions, destCreatorPermissions);

                            if (!userCanAdd || !userCanDelete)
                            {
                                anyPermissionRefused = true;
                                listDocWithNoPermission.Add(System.IO.Path.GetFileName(docIdDocInfo.DocPath));
                                continue;
                            }

                            if (destination != null)
                            {
                                CrossCatalogTransfer.FieldRisk risk = null;
                                var refusal = clipboardDocInfo.IsCut
                                                  ? validator.CheckMoveAfterPermissions(document, destinationDocType, destination)
                                                  : validator.CheckCopyAfterPermissions(document, destinationDocType, destination, out risk);
                                if (refusal != null)
                                {
                                    listDocFailed.Add(System.IO.Path.GetFileName(docIdDocInfo.DocPath) + ": " + refusal.Message);
                                    continue;
                                }

                                // risk is read only on the copy path, the one that passes it to
                                // CheckCopyAfterPermissions. A note is made when a field is at
                                // risk or the destination type was not matched by name.
                                if (!clipboardDocInfo.IsCut
                                    && (risk.Any || (destination.Match != CrossCatalogTransfer.TypeMatch.SameName)))
                                {
                                    copyNote = System.IO.Path.GetFileName(docIdDocInfo.DocPath) + ": " + DescribeCopyNotes(destination, risk);
                                }
                            }

                            if (clipboardDocInfo.IsCut)
                            {
                                // The destination type is reloaded to read its clipboard-cut
                                // bypass flag. If it is gone, the throw reaches the catch below
                                // while anyAction is still false, so it counts as a plain failure.
                                var destinationType = new DocType();
                                if (!destinationType.LoadByPrimaryKey(destinationDocTypeId))
                                {
                                    throw new InvalidOperationException("The destination document type no longer exists.");
                                }

                                var fileBaseName = document.CurrentVersionMajor.DocumentVersionFile.BaseName;
                                // Cross-catalog moves take their file name from the validator.
                                // Same-catalog moves rebuild it from the original type's
                                // non-line-item fields unless the destination type allows
                                // bypassing; otherwise the current base name is kept.
                                if (destination != null)
                                {
                                    fileBaseName = validator.BuildMoveFileName(document, destinationDocType, destination, fileBaseName);
                                }
                                else if (!(destinationType.AllowUserToBypassFolderFileBuildingForClipboardCut ?? false))
                                {
                                    fileBaseName = DocTypeFileBuildItemCollection.BuildFileName(originalDocTypeId, document.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem), fileBaseName, null);
                                }

                                document.Move(originalDocTypeId, destinationDocTypeId, destFolder, fileBaseName, user.Id.Value, new Dictionary<Guid, String>(), user.DomainUserName,
                                              (DocTypeFolderBuildItemCollection.FolderBuilderDocTypeTracker)null, true, true, true, false, true, transaction);
                            }
                            else
                            {
                                document.Copy(originalDocTypeId, destinationDocTypeId, destFolder, user);
                            }

                            // Set before Complete, so an exception from Complete or from disposing
                            // the transaction is reported as an unknown outcome.
                            anyAction = true;

                            transaction.Complete();
                        }

                        // Notes are kept only once the transaction block has exited without an
                        // exception.
                        if (copyNote != null)
                        {
                            notesInSuccessMessage.Add(copyNote);
                        }
                    }
                    catch (Exception exception)
                    {
                        Utility.LogException(exception);

                        // Example: Copy returns, then Complete throws. anyAction is true, so the
                        // entry reads the file name plus the unknown-outcome text, and
                        // anyUnknownOutcome becomes true.
                        anyUnknownOutcome |= anyAction;
                        listDocFailed.Add(System.IO.Path.GetFileName(docIdDocInfo.DocPath) + ": " + (anyAction ? Resources.folderbrowser_paste_OutcomeUnknown : Resources.folderbrowser_paste_DocumentFailed));
                    }
                }

                // When refusals are the only problem, this block is skipped: MainMessage is left
                // as is and refused file names carry no suffix.
                if ((listDocFailed.Count > 0) || (notesInSuccessMessage.Count > 0))
                {
                    // The displayed list becomes failures first, then refused files with the
                    // no-permission text, then copy notes. For example, failed a.pdf, refused
                    // b.pdf and noted c.pdf give three lines in that order.
                    listDocWithNoPermission = listDocFailed.Concat(listDocWithNoPermission.Select(file => file + ": " + Resources.folderbrowser_paste_NoPermissionForDocument)).Concat(notesInSuccessMessage).ToList();
                    // Notes or unknown outcomes call for the neutral results heading; failures
                    // alone get the some-not-pasted heading.
                    _localView.MainMessage = ((notesInSuccessMessage.Count > 0) || anyUnknownOutcome) ? Resources.folderbrowser_paste_Results
                                                                                                      : Resources.folderbrowser_paste_SomeNotPasted;
                }

                if (anyPermissionRefused || (listDocFailed.Count > 0) || (notesInSuccessMessage.Count > 0))
                {
                    // Each entry is HTML-encoded before joining with <br /> tags, so file names
                    // and messages appear as text.
                    _localView.ErroredFileList = String.Join("<br />", listDocWithNoPermission.Select(HttpUtility.HtmlEncode));
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the text of one copy note. It gives the destination type name, worded for a
        /// same-name match or a default type, then lists fields not carried and fields changed,
        /// each comma-separated. Example: fields A and B not carried and none changed give two
        /// messages joined by a space.
        /// </summary>
        internal static string DescribeCopyNotes(CrossCatalogTransfer.ResolvedType destination, CrossCatalogTransfer.FieldRisk risk)
        {
            var messages = new List<string>
                               {
                                   String.Format(destination.Match == CrossCatalogTransfer.TypeMatch.SameName
                                                     ? Resources.folderbrowser_paste_CopyType
                                                     : Resources.folderbrowser_paste_CopyDefaultType, destination.Name)
                               };

            if (risk.NotCarried.Count > 0)
            {
                messages.Add(String.Format(Resources.folderbrowser_paste_CopyFieldsNotCarried, String.Join(", ", risk.NotCarried)));
            }
            if (risk.NotStoredAsIs.Count > 0)
            {
                messages.Add(String.Format(Resources.folderbrowser_paste_CopyFieldsChanged, String.Join(", ", risk.NotStoredAsIs)));
            }

            return string.Join(" ", messages);
        }

        /// <summary>
        /// Decides one right for one document. The user's type-level permission is checked first.
        /// Failing that, the type's creator permission must grant the right, and then the unified
        /// permission for this document id decides. Type and creator results are cached in the
        /// given dictionaries, with a failed creator load cached as null; the per-document lookup
        /// is not cached.
        /// </summary>
        private static bool ResolveDocRightForDoc(Guid docTypeId, Guid userId, Guid docId,
                                                  Func<DocTypePermission, bool> hasRight,
                                                  Dictionary<Guid, DocTypePermission> dDocTypePermissions,
                                                  Dictionary<Guid, DocTypePermission> dCreatorPermissions)
        {
            DocTypePermission docTypePermission;
            if (!dDocTypePermissions.TryGetValue(docTypeId, out docTypePermission))
            {
                docTypePermission = DocTypePermission.GetUnifiedPermissions(docTypeId, userId, null);
                dDocTypePermissions.Add(docTypeId, docTypePermission);
            }

            if (hasRight(docTypePermission))
            {
                return true;
            }

            DocTypePermission creatorPermission;
            if (!dCreatorPermissions.TryGetValue(docTypeId, out creatorPermission))
            {
                creatorPermission = new DocTypePermission();
                if (!creatorPermission.LoadForCreatorByDocType(docTypeId))
                {
                    creatorPermission = null;
                }

                dCreatorPermissions.Add(docTypeId, creatorPermission);
            }

            if ((creatorPermission == null) || !hasRight(creatorPermission))
            {
                return false;
            }

            return hasRight(DocTypePermission.GetUnifiedPermissions(docTypeId, userId, docId));
        }
    }
}
