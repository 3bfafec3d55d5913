/*
 * Asks for a free-text reason before access to a document, then records the reason and redirects
 * onward. On a normal load the page stores the incoming query string in a hidden field and shows a
 * reason textbox. A later Ajax call builds a presenter over the posted form data. Ajax_GetContent
 * reads back the pass-through data and the reason, and creates a reason-for-access minor version
 * for the document of the first content item. It then returns a redirect script built from the
 * original form data, with the reason attached.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Action;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class ProvideReasonForAccess : ViewBase, ProvideReasonForAccessView_I
    {
        #region Page Functions
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.ContentContainer_ForcedContentMode = Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer.ContentModeType.minimal;
            this.Toolbar_Title = Resources.md_ToolBar_Title_ProvideReasonForAccess;
            // Keeps the original request so the Ajax post can recover it; Ajax_GetContent parses
            // this string back into a collection.
            this.PassThruFormData = Request.QueryString.ToString();
            _presenter = new ProvideReasonForAccessPresenter(this, this.Request.QueryString);
        }
        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // A fresh page instance acts as the view for the Ajax presenter, with event validation
            // switched off and the posted formData passed in.
            Dravobex.ContentCentral.WebUI.FolderBrowser.ProvideReasonForAccess page = new ProvideReasonForAccess();
            page.EnableEventValidation = false;
            return new ProvideReasonForAccessPresenter(page, formData, true);
        }
        #endregion

        #region Properties
        public string PassThruFormData
        {
            get
            {
                // Reads through ComponentHelper, which is given the form data, the control and the
                // field's client name.
                return ComponentHelper.GetInputHiddenValue(this._formData,
                    this.__passThruFormData,
                    "__passThruFormData");
            }
            set
            {
                this.__passThruFormData.Value = value;
            }
        }
        public string Reason
        {
            get
            {
                return ComponentHelper.GetTextBoxValue(this._formData,
                    this.textbox_reason,
                    "textbox_reason");
            }
        }
        #endregion
    }
    public class ProvideReasonForAccessPresenter : LocalMaterialDesignPresenter
    {
        #region Private Properties
        private ProvideReasonForAccessView_I _localView { get; set; }
        #endregion
        #region Constructor
        public ProvideReasonForAccessPresenter(ProvideReasonForAccessView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
        {
            this._localView = view;

            try
            {

            }
            catch (Exception e)
            {
                this._localView.LogAndShowException(e);
            }
        }
        #endregion
        #region Ajax Code

        /// <summary>
        /// Both inputs are checked before any parsing, so a missing value throws the matching
        /// resource message instead of failing later.
        /// </summary>
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            if (string.IsNullOrEmpty(this._localView.PassThruFormData))
            {
                throw new Exception(Resources.exception_CannotDeterminePassThruData);
            }

            if (string.IsNullOrEmpty(this._localView.Reason))
            {
                throw new Exception(Resources.action_provideReasonForAccess_EnterReason);
            }

            NameValueCollection formData = HttpUtility.ParseQueryString(this._localView.PassThruFormData);

            List<Guid> contentItemIds = ContentItemHelper.GetContentItemIdsFromFormData(formData);
            // Only the first content item id is used to find the document, and the same id is
            // passed to the redirect below.
            Guid? docId = ContentItemHelper.GetDocumentIdFromContentCardByContentItemId(contentItemIds[0], formData);

            if (!docId.HasValue)
            {
                throw new Exception(Resources.exception_CannotDetermineDocument);
            }

            List<Guid> docIds = new List<Guid>() { docId.Value };
            // Line breaks are flattened so the reason is stored on one line. For example, "a\r\nb"
            // becomes "a b"; replacing the \r\n pair first gives one space rather than two.
            string reason = this._localView.Reason.Replace("\r\n", " ").Replace("\n", " ");

            ProvideReasonForAccessHelper.CreateReasonForAccessMinorVersion(formData, docIds, this._currentUser.DomainUserName, reason);

            // NameValueCollection.Add appends to an existing key, so the check keeps an existing
            // __reasonForAccess instead of adding a second value.
            if (formData["__reasonForAccess"] == null)
            {
                formData.Add("__reasonForAccess", reason);
            }

            return ActionRouterHelper.GetPageRedirectScriptByFormData(formData, contentItemIds[0], docId);
        }
        #endregion
    }
}
