/*
 * Turns the cards selected in a grid into a list of document entries, stores that list in the
 * session and sends the view to the document detail page. All of this happens in the constructor,
 * and only for non-Ajax requests. The Ajax content path returns nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.SessionState;

using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// Default presenter for the Action/EditProperties control.
    /// </summary>
    public class EditPropertiesPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="view">
        /// A reference to the <see cref="EditPropertiesView_I"/> instance for this control.
        /// </param>
        public EditPropertiesPresenter(EditPropertiesView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;

            // On Ajax calls the constructor only wires up the view, so there is no session write
            // and no redirect.
            if (!isAjax)
            {
                List<DocInfo> docList = new List<DocInfo>();
                IEnumerable<string> cardList = this.GetSelectedCardIds();

                // With no selected cards, nothing is stored and no redirect is issued.
                if (cardList != null && cardList.Count<string>() > 0)
                {
                    HttpSessionState session = this._localView.GetSessionState();

                    Guid? firstContentItemId = null;
                    Guid? firstDocId = null;

                    foreach (string cardId in cardList)
                    {
                        Guid guid = base.GetActionItemGuidFromCardId(cardId);

                        // Only the first card sets the target item and its document id. For
                        // example, selected cards A, B and C redirect to A with isMulti true.
                        if (!firstContentItemId.HasValue)
                        {
                            firstContentItemId = guid;
                            firstDocId = ContentItemHelper.GetDocumentIdFromContentCardByContentItemId(guid, this._formData);
                        }

                        // Every card, the first one included, is added to the same list.
                        ContentItemHelper.AddContentItemToDocInfoList(guid, ref docList, this._localView.ContentLocation, this._formData);
                    }

                    // The list is stored in the session before the redirect, so it is already in
                    // place when the redirect runs.
                    session.Add(WebUI.Base.WebSessionKeys.WebSession_DocInfoList, docList);

                    // Value cannot be null here, because the list was non-empty and the loop set
                    // it on its first pass.
                    this._localView.RedirectToDocumentDetail(firstContentItemId.Value, firstDocId, (cardList.Count() > 1));
                }
            }
        }

        #region Ajax_GetContent
        /// <summary>
        /// Returns null; this presenter produces no Ajax markup.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
        #endregion Ajax_GetContent

        #region Private Properties
        private EditPropertiesView_I _localView { get; set; }
        #endregion Private Properties
    }
}
