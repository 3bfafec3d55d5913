/*
 * Builds JavaScript call strings that client pages run to navigate to pages or to open user
 * controls in the AJAX action box. Each method first gets a query string or form data for its ids
 * from KeyValueUtility. It then either formats a client function call itself or hands the data to
 * a Core.Ajax_ helper that builds the call. The methods keep no state and can be called in any
 * order.
 */
using System;
using System.Linq;

using Dravobex.ASPNET.Controls.MaterialDesign.Components;

using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Action;
using System.Web;
using System.Web.UI;


namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Utility
{
    /// <summary>
    /// This class should be used for generating javascript actions and javascript action parameters (a la specialized query strings).
    /// </summary>
    public static class ActionGenerator
    {
        // :: builds a javascript string to navigate to the Document Detail page
        public static string GetDocumentDetailAction(TypeOfGrid contentLocation, Guid contentItemId, Guid documentId, bool forceCurrentPageToBrowserHistory = false)
        {
            // The absolute path of the detail page is followed directly by the query string that
            // carries the content location and content item id.
            string query_string = VirtualPathUtility.ToAbsolute("~/DocumentDetail/DocumentDetail.aspx") + KeyValueUtility.GetQueryStringForContentLocationAndContentItem(contentLocation, contentItemId);
            // The URL is passed as a single-quoted JavaScript string argument to the client
            // redirect function.
            return string.Format("ccweb_redirectToDocumentDetailWithNavKey('{0}');", query_string);
        }
        /// <summary>
        /// Gets the action router action string which can be called from Javascript with md_ajax_actionbox_getActionRouter(...) to open ActionRouter.ascx as an Action that will redirect to the Document Detail page
        /// </summary>
        public static string GetActionRouterActionForDocumentDetailAction(TypeOfGrid contentLocation, Guid contentItemId)
        {
            string formDataString = KeyValueUtility.GetFormDataForContentItemId(contentItemId);

            // The action to run is sent as the query string on the ActionRouter.ascx path, while
            // the content item id travels separately as form data.
            string js = Core.Ajax_GetLoadActionBoxUserControlString("~/Action/ActionRouter.ascx" + ActionRouterHelper.GetQueryStringForActionRouterAction(ActionRouterHelper.ActionRouterAction.documentdetail), formDataString);
            return js;
        }
        public static string GetEditSingleItemRedirectAction(Guid itemId, string redirectRelativeLocation)
        {
            string queryString = KeyValueUtility.GetQueryStringForEditSingleItem(itemId);
            // The edit query string is appended to the caller's relative location, so that
            // location must not already contain a query string.
            return Core.Ajax_GetRedirectFunctionString(redirectRelativeLocation + queryString, false);
        }
        /// <summary>
        /// Guid overload; an int overload follows that builds the same remove call for integer ids.
        /// </summary>
        public static string GetRemoveSingleItemAction(Guid itemId)
        {
            string formData = KeyValueUtility.GetFormDataForRemoveSingleItem(itemId);
            return Core.Ajax_GetGetContentFunctionString(formData);
        }
        public static string GetRemoveSingleItemAction(int itemId)
        {
            string formData = KeyValueUtility.GetFormDataForRemoveSingleItem(itemId);
            return Core.Ajax_GetGetContentFunctionString(formData);
        }
        public static string GetFastApproveItemAction(Guid approvalProcessStepId)
        {
            var data = KeyValueUtility.GetFormDataForActionItemIdForContentCardAction(approvalProcessStepId);
            // Loads FastApprove.ascx into the action box and posts the approval process step id as
            // form data.
            return string.Format("md_ajax_actionbox_getContentForUpdateByUserControlPath('{0}','{1}');", "~/ApprovalQueue/FastApprove.ascx", data);
        }
        public static string GetFastRejectItemAction(Guid approvalProcessStepId)
        {
            var data = KeyValueUtility.GetFormDataForActionItemIdForContentCardAction(approvalProcessStepId);
            // Identical to the approve action except that it loads FastReject.ascx.
            return string.Format("md_ajax_actionbox_getContentForUpdateByUserControlPath('{0}','{1}');", "~/ApprovalQueue/FastReject.ascx", data);
        }
    }
}
