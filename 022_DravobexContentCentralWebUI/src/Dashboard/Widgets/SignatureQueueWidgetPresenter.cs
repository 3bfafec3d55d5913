/*
 * Presenter for the signature-queue widget. On a full render it fetches the first page of the
 * current user's signatory entries in unsubmitted signing sessions, wraps each in a Signatory
 * control, and hands it to the view. In an Ajax call it does nothing and returns null.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.SignatureQueue;
using System.Collections.Specialized;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
    public class SignatureQueueWidgetPresenter : WidgetPresenter
    {
        private SignatureQueueWidgetView_I _localView { get; set; }

        public SignatureQueueWidgetPresenter(SignatureQueueWidgetView_I view, NameValueCollection formData = null,
            bool isAjax = false) : base(view, formData, isAjax)
        {
            _localView = view;

            if (!isAjax)
            {
                LoadSignatureQueue();
            }
        }

        public void LoadSignatureQueue()
        {
            // If the paged load returns false, no signatories are added. The source passed for
            // sorting comes from a new SignatureSession, not from this signatory collection.
            var signatures = new SignatureSessionSignatoryCollection();
            // Page 1 with a size of 5, newest first, so the widget previews at most five unsubmitted signature
            // requests for the current user.
            if (signatures.LoadForUnsubmittedSessionsByUserPaged(_currentUser.Id.GetValueOrDefault(), null, 1, 5,
                    DocTypeFieldDataType.Text, new SignatureSession().es.Source, "CreatedUtc", null, true, null, null))
            {
                // A single throwaway Page loads every signatory control.
                var page = new Page();

                foreach (var signature in signatures)
                {
                    var control = page.LoadControl("~/Dashboard/Widgets/SignatureQueue/Signatory.ascx");
                    // A control that fails to load is skipped, so fewer than five signatories may
                    // appear.
                    if (control != null)
                    {
                        ((Signatory)control).SignatureSessionSignatory = signature;

                        _localView.AddSignatory(control);
                    }
                }
            }
        }

        /// <summary>
        /// The widget has no Ajax action; clicks go through the container's redirect script.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            return null;
        }
    }
}
