/*
 * Shows progress for a folder-browser drag-and-drop upload by passing two client-side names from
 * the request into hidden fields. The presenter's constructor reads both names from formData and
 * writes them through the view's setters. On a page load that data is the query string. On an Ajax
 * request it is the posted data, and a new control instance serves as the view.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    public partial class UploadProgress : UserControlViewBase, UploadProgressView_I
    {
        #region Page Functions
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this._presenter = new UploadProgressPresenter(this, Request.QueryString);
        }
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // The presenter is flagged as Ajax, and its constructor runs the setters against the
            // new instance using the posted formData.
            return new UploadProgressPresenter(new Dravobex.ContentCentral.WebUI.FolderBrowser.UploadProgress(), formData, true);
        }
        #endregion

        #region Properties
        public string FolderBrowserDragAndDropObjectName
        {
            set
            {
                this.hidden_folderBrowserDragAndDropObjectName.Value = value;
            }
        }
        public string FolderBrowserDragAndDropProgressElementName
        {
            set
            {
                this.hidden_folderBrowserDragAndDropProgressElementName.Value = value;
            }
        }
        #endregion
    }
    public class UploadProgressPresenter : LocalUserControlMaterialDesignPresenter
    {
        #region Private Properties
        private UploadProgressView_I _localView { get; set; }
        #endregion
        #region Constructor
        public UploadProgressPresenter(UploadProgressView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;
            // Keys carry a double-underscore prefix in the incoming data while the hidden fields
            // use a hidden_ prefix; the values are copied unchanged.
            this._localView.FolderBrowserDragAndDropObjectName = formData["__folderBrowserDragAndDropObjectName"];
            this._localView.FolderBrowserDragAndDropProgressElementName = formData["__folderBrowserDragAndDropProgressElementName"];
        }
        #endregion
    }
}
