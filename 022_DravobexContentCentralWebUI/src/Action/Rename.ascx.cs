/*
 * User control for the Rename action. It shows the current file name alongside a text box for the
 * new one, and delegates both loading and renaming to RenamePresenter. The presenter fills both
 * properties on the initial load and reads them back on the Ajax submit.
 */
using System;
using System.Collections.Specialized;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.NetExt.Diagnostics;
using EntitySpaces.Core;


namespace Dravobex.ContentCentral.WebUI.Action
{
    public partial class Rename : WebUI.Base.UserControlViewBase, RenameView_I
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A non-Ajax presenter loads the current item and sets both names while it is being
            // constructed.
            this._presenter = new RenamePresenter(this, this.Request.QueryString);
        }

        #region RenameView_I Implementation

        #region Public Method
        public override ASPNET.Controls.MaterialDesign.Base.MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Ajax submits get a presenter built around a fresh control and the posted form data.
            // The presenter is flagged as Ajax, so no item is loaded during construction.
            return new RenamePresenter(new Rename(), formData, true);
        }
        #endregion Public Method

        #region Public Properties
        public string OriginalDocumentName
        {
            get
            {
                // Read back through the helper using the hidden field's name. The presenter takes
                // the file extension from this value.
                return MaterialDesign.Utility.ComponentHelper.GetInputHiddenValue(this._formData, this.hidden_originalDocumentName, "hidden_originalDocumentName");
            }
            set
            {
                // The original name goes into a hidden field so it comes back on submit, and into
                // a literal so the user sees it.
                this.hidden_originalDocumentName.Value = value;
                this.literal_originalDocumentName.Text = value;
            }
        }
        public string NewDocumentName
        {
            get
            {
                // Returns the user's entry as typed; the presenter trims and cleans it before
                // using it.
                return MaterialDesign.Utility.ComponentHelper.GetTextBoxValue(this._formData, this.textbox_newDocumentName, "textbox_newDocumentName", false);
            }
            set
            {
                this.textbox_newDocumentName.ValueAsString = value;
            }
        }
        #endregion Public Properties

        #endregion RenameView_I Implementation
    }
}
