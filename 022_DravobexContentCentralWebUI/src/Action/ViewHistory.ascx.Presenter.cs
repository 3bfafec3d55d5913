/*
 * Resolves the current action item to a document on a normal render and tells the view to redirect
 * to that document's history. A missing item id or a document without data throws a cannot-load
 * exception. The action has no Ajax content.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.WebUI.Action
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class ViewHistoryPresenter : LocalUserControlMaterialDesignPresenter
    {
        private ViewHistoryView_I _localView { get; set; }

        public ViewHistoryPresenter(ViewHistoryView_I view,
            NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData: formData, isAjax: isAjax)
        {
            _localView = view;

            // The redirect is only set up on the initial, non-Ajax render.
            if (!isAjax)
            {
                Guid? contentItemId = GetCurrentActionItemId();
                if (contentItemId == null)
                {
                    throw new Exception(Resources.exception_CannotLoadDocument);
                }

                Document doc = GetDocumentFromIdByContentLocation(contentItemId);
                // A null document and a loaded document with no data are both treated as
                // unloadable.
                if (doc == null || !doc.es.HasData)
                {
                    throw new Exception(Resources.exception_CannotLoadDocument);
                }

                _localView.RedirectToDocumentHistory(doc.Id.Value);
            }
        }

        /// <summary>
        /// This action never serves Ajax content, so the call throws.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            throw new NotSupportedException();
        }
    }
}
