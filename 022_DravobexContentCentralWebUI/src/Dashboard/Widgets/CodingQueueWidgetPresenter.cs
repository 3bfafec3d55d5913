/*
 * Presenter for the coding-queue widget. On a full render it fetches the first page of the current
 * user's post-scan documents, wraps each in a CodingQueueItem control, and hands it to the view.
 * In an Ajax call it does nothing and returns null.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.CodingQueue;
using System.Collections.Specialized;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class CodingQueueWidgetPresenter : WidgetPresenter
    {
        private CodingQueueWidgetView_I _localView { get; set; }

        public CodingQueueWidgetPresenter(CodingQueueWidgetView_I view, NameValueCollection formData = null,
            bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;

            if (!isAjax)
            {
                LoadCodingQueueItems();
            }
        }

        public void LoadCodingQueueItems()
        {
            // If the paged load returns false, no items are added and the widget shows only its
            // static markup.
            var items = new PostScanDocumentCollection();
            // Page 1 with a size of 5, newest first, so the widget previews at most five documents from the
            // user's coding queue.
            if (items.LoadByUserPaged(_currentUser.Id.Value, null, 1, 5,
                    DocTypeFieldDataType.Numeric, items.es.Source, "CreatedUtc", null, true, null, null))
            {
                // A single throwaway Page loads every item control.
                var page = new Page();

                foreach (var item in items)
                {
                    var control = page.LoadControl("~/Dashboard/Widgets/CodingQueue/CodingQueueItem.ascx");
                    // A control that fails to load is skipped, so fewer than five items may
                    // appear.
                    if (control != null)
                    {
                        ((CodingQueueItem)control).PostScanDocument = item;

                        _localView.AddItem(control);
                    }
                }
            }
        }

        /// <summary>
        /// The widget has no Ajax action; clicks are handled by the container's redirect script
        /// instead.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
    }
}
