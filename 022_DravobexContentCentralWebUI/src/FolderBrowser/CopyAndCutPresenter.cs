/*
 * Puts documents on a per-session clipboard for a later paste. The constructor resolves the
 * targets into DocIdDocInfo entries holding doc type, document id and item id. A target is either
 * the single content item the view names or every selected card. In cut mode it first checks that
 * the user may delete each entry, and any refusal throws before anything is stored. The list and
 * the cut flag are then saved together in session state.
 */
namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web.SessionState;

    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

    using Properties;

    public class CopyAndCutPresenter : LocalUserControlMaterialDesignPresenter
    {
        private bool _isCut;

        public CopyAndCutPresenter(CopyAndCutView_I view, bool isCut, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            _isCut = isCut;

            List<DocInfo> docInfoList;
            // A specific content item takes precedence, and the card selection is used only when
            // ContentItemId is null.
            if (_localView.ContentItemId != null)
            {
                docInfoList = new List<DocInfo> { GetDocInfoByContentItemId(_localView.ContentItemId.Value) };
            }
            else
            {
                var cardIds = GetSelectedCardIds().ToArray();

                docInfoList = cardIds.Select(cardId =>
                                             {
                                                 var actionItemGuid = GetActionItemGuidFromCardId(cardId);
                                                 return GetDocInfoByContentItemId(actionItemGuid);
                                             }).ToList<DocInfo>();
            }

            if (isCut)
            {
                // Only cuts are checked for delete rights; a copy is stored without any check
                // here.
                VerifyPermissionToCut(docInfoList);
            }

            // Storing comes last, so a refused cut, which throws above, leaves any earlier
            // clipboard entry in the session untouched.
            StoreDocClipboardInfo(docInfoList);
        }

        private CopyAndCutView_I _localView { get; set; }

        /// <summary>
        /// Throws on the first document the user may not delete. Type-level and creator-level
        /// results are cached per doc type, so documents sharing a type load those rights once. The
        /// per-document check after a creator grant is not cached.
        /// </summary>
        private void VerifyPermissionToCut(List<DocInfo> docInfoList)
        {
            Dictionary<Guid, bool> dDocTypePermissions = new Dictionary<Guid, bool>();
            Dictionary<Guid, bool> dCreatorPermissions = new Dictionary<Guid, bool>();

            foreach (DocIdDocInfo docIdDocInfo in docInfoList)
            {
                var docTypeId = docIdDocInfo.DocTypeId;

                bool userCanDeleteFromDocType;
                if (!dDocTypePermissions.TryGetValue(docTypeId, out userCanDeleteFromDocType))
                {
                    // Type-level rights are requested with no document id, and a missing
                    // AllowDocDelete counts as false.
                    userCanDeleteFromDocType = DocTypePermission.GetUnifiedPermissions(docTypeId, _currentUser.Id.Value, null).AllowDocDelete.GetValueOrDefault();

                    dDocTypePermissions[docTypeId] = userCanDeleteFromDocType;
                }

                var userCanDelete = userCanDeleteFromDocType;
                if (!userCanDelete)
                {
                    bool userCanDeleteAsCreator;
                    if (!dCreatorPermissions.TryGetValue(docTypeId, out userCanDeleteAsCreator))
                    {
                        var ccPermission = new DocTypePermission();

                        userCanDeleteAsCreator = ccPermission.LoadForCreatorByDocType(docTypeId) && ccPermission.AllowDocDelete.GetValueOrDefault();

                        dCreatorPermissions[docTypeId] = userCanDeleteAsCreator;
                    }

                    // A creator grant only opens the way: the final answer comes from unified
                    // permissions for this specific document id.
                    if (userCanDeleteAsCreator)
                    {
                        userCanDelete = DocTypePermission.GetUnifiedPermissions(docTypeId, _currentUser.Id.Value, docIdDocInfo.DocId).AllowDocDelete.GetValueOrDefault();
                    }
                }

                if (!userCanDelete)
                {
                    DocType docType = new DocType();
                    // If the doc type itself cannot be loaded, a generic load error replaces the
                    // message that names the type.
                    if (!docType.LoadByPrimaryKey(docTypeId))
                    {
                        throw new Exception(Resources.exception_CannotLoadDocType);
                    }
                    throw new Exception(string.Format(Resources.folderbrowser_copycut_NoPermissionCutFormat, docType.Name));
                }
            }
        }

        private void StoreDocClipboardInfo(List<DocInfo> docInfoList)
        {
            HttpSessionState session = _localView.GetSessionState();
            // HttpSessionState.Add overwrites an existing item, so each new copy or cut replaces
            // the previous clipboard. PastePresenter reads this same key.
            session.Add("parmGlobal_DocClipboardInfo_clipboardDocInfo", new ClipboardDocInfo(_isCut, docInfoList));

            return;
        }

        private DocIdDocInfo GetDocInfoByContentItemId(Guid contentItemId)
        {
            // The content item id is kept as the action item guid next to the resolved document id
            // and doc type id; a null id on the document makes .Value throw.
            var actionItemGuid = contentItemId;
            var document = GetDocumentFromIdByContentLocation(contentItemId);
            var docId = document.Id.Value;
            var docTypeId = document.DocTypeId.Value;
            
            return new DocIdDocInfo(docTypeId, docId, actionItemGuid);
        }
    }
}
