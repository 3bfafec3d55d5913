/*
 * Turns a "ccf" form value into the URL of a quick-link destination page, so the caller can decide
 * whether to redirect. Each known key maps to a fixed page resolved to an absolute path, except
 * "catalogbrowser", which asks Quicklinks first and falls back to the folder browser page. Login
 * verification always passes, and both Ajax handlers return null, so this presenter serves no
 * partial content.
 */
#region

using System;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;

#endregion

namespace Dravobex.ContentCentral.WebUI.Folders
{
    public class FoldersPresenter : MaterialDesignPresenter
    {
        public FoldersPresenter(FoldersView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            // Keeps the view under its FoldersView_I type for this presenter's own use.
            _view = view;
        }

        private FoldersView_I _view { get; set; }

        /// <summary>
        /// Returns true only when "ccf" is present and matches a known key; in every other case
        /// redirectToUrl stays null.
        /// </summary>
        public bool EvaluateQuickLink(out string redirectToUrl)
        {
            var foundRedirect = false;
            redirectToUrl = null;

            if (_formData["ccf"] != null)
            {
                foundRedirect = true;

                // Matching ignores case, so "CheckedOut" and "CHECKEDOUT" both give the
                // checked-out page URL.
                switch (_formData["ccf"].ToLowerInvariant())
                {
                    case "messages":
                        redirectToUrl = VirtualPathUtility.ToAbsolute("~/User/Messages.aspx");
                        break;

                    case "checkedout":
                        redirectToUrl = VirtualPathUtility.ToAbsolute("~/CheckedOut/CheckedOut.aspx");
                        break;

                    case "approvalqueue":
                        redirectToUrl = VirtualPathUtility.ToAbsolute("~/ApprovalQueue/ApprovalQueue.aspx");
                        break;

                    case "workqueue":
                        redirectToUrl = VirtualPathUtility.ToAbsolute("~/WorkQueue/WorkQueue.aspx");
                        break;

                    case "codingqueue":
                        redirectToUrl = VirtualPathUtility.ToAbsolute("~/CodingQueue/CodingQueue.aspx");
                        break;

                    case "custompolicies":
                        redirectToUrl = VirtualPathUtility.ToAbsolute("~/RetentionPolicies/RetentionPolicies.aspx");
                        break;

                    case "catalogbrowser":
                        // A URL from Quicklinks is kept as it is; otherwise the app-relative "~/"
                        // folder browser path is used without being resolved to an absolute path,
                        // unlike the other cases.
                        if (Quicklinks.EvaluateForCatalogBrowserAndOutputRedirectUrl(out redirectToUrl)) break;
                        redirectToUrl = "~/FolderBrowser/FolderBrowser.aspx";
                        break;

                    default:
                        // An unknown value, for example "ccf=foo", gives false and leaves
                        // redirectToUrl null.
                        foundRedirect = false;
                        break;
                }
            }

            return foundRedirect;
        }

        protected override bool VerifyLogin()
        {
            // Always reports the login check as passed for this presenter.
            return true;
        }

        public override string Ajax_GetContent(string targetType_optional)
        {
            return null;
        }

        public override string Ajax_GetNextPage()
        {
            return null;
        }
    }
}
