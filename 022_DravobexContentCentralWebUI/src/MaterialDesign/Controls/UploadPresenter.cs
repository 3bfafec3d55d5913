/*
 * Prepares drag-and-drop upload settings for the upload view. Construction always creates and
 * saves a DragDrop session. On non-Ajax requests it then builds the upload URL with the current
 * user id, the session id and a fresh post-back id, wraps it in DragDropUploadSettings, and has
 * Deployment render the attribute and parameter strings that the view later writes into its
 * script. Ajax_GetContent returns no content.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class UploadPresenter : LocalUserControlMaterialDesignPresenter
    {
        private UploadView_I _localView { get; set; }
        private DragDrop _dragDropSession;
        public UploadPresenter(UploadView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            // Runs on Ajax requests too, so each construction saves a new session.
            Initialize();
            #region Ajax
            if (!isAjax)
            {
                SetupPage();
            }
            #endregion
        }

        private void Initialize()
        {
            _dragDropSession = new DragDrop();
            // Parsed later and merged into the upload URL's query string.
            _dragDropSession.UploadQueryString = "?ah=1";
            // Saved before SetupPage reads the session's Id.
            _dragDropSession.Save();
        }

        private void SetupPage()
        {
            string dragAndDropAttributes;
            string dragAndDropParameters;
            GetDragDropUploadSettingsObjects(out dragAndDropAttributes, out dragAndDropParameters);
            _localView.DragAndDropAttributes = dragAndDropAttributes;
            _localView.DragAndDropParameters = dragAndDropParameters;
        }

        private void GetDragDropUploadSettingsObjects(out string ddAttributes, out string ddParameters)
        {
            // Uses the Full upload type and empty success and failure scripts. It requires a
            // current user whose Id has a value.
            GetDragDropUploadSettingsObjects(DragDropUploadType.Full, _dragDropSession, out ddAttributes, out ddParameters, "", "", _currentUser.Id.Value);
        }

        private static void GetDragDropUploadSettingsObjects(DragDropUploadType dragDropUploadType, DragDrop dragDropSession, 
            out string dragDropAttributesObject, out string dragDropParametersObject, 
            string successJavaScript, string failureJavaScript, Guid userId)
        {
            // An app-relative path resolved under the root; for an app at /cc this gives
            // "/cc/Capture/DragDropUpload.aspx".
            String absUploadUrl = VirtualPathUtility.ToAbsolute("~/Capture/DragDropUpload.aspx");
            var absUploadUrlForTesting = absUploadUrl + "?test=1";

            // The leading '?' is trimmed, or ParseQueryString would read the first key as "?ah".
            // The existing pairs are kept, and the next three keys are added or overwritten.
            NameValueCollection queryStrings = HttpUtility.ParseQueryString((dragDropSession.UploadQueryString ?? String.Empty).TrimStart('?'));
            queryStrings["userId"] = userId.ToString();
            queryStrings["uploadId"] = dragDropSession.Id.Value.ToString("N");
            // A new GUID on every call, so each rendering gets its own post-back id, written as 32
            // hex digits without hyphens.
            queryStrings["NeatUpload_PostBackID"] = Guid.NewGuid().ToString("N");
            // The collection from ParseQueryString turns itself into an encoded query string, for
            // example "ah=1&userId=...&uploadId=...&NeatUpload_PostBackID=...".
            var absUploadUrlWithQueryStrings = absUploadUrl + "?" + queryStrings;

            var settings = new DragDropUploadSettings(
                dragDropUploadType,
                dragDropSession.Id.Value.ToString("N"),
                absUploadUrlForTesting, absUploadUrlWithQueryStrings, failureJavaScript, successJavaScript,
                Resources.folderbrowser_adddocuments_File, Resources.folderbrowser_adddocuments_Size);

            // The current HTTP handler must be a Page, or this cast throws InvalidCastException.
            System.Web.UI.Page page = (System.Web.UI.Page)HttpContext.Current.CurrentHandler;
            Deployment.GetDragDropUploadSettingsObjects(page, settings, out dragDropAttributesObject, out dragDropParametersObject);
        }

        public override string Ajax_GetContent(string targetTypeOptional)
        {
            // Returns null, so an Ajax request to this control produces no content.
            return null;
        }
    }
}
