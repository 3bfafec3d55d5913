/*
 * Lets a user enter an extension code for an evaluation license and shows whether the extension
 * worked. OnLoad runs on every request, postbacks included, before the button handlers. It
 * rebuilds the localized labels and hides all three messages each time. ibApply_Click then reveals
 * at most one message, so each postback starts from a clean state.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects.Licensing;


namespace Dravobex.ContentCentral.WebUI
{
    public partial class ExtendEval : System.Web.UI.Page
    {
        #region Protected UI Controls

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.HtmlControls.HtmlGenericControl uxCodeLabel;
        protected System.Web.UI.WebControls.TextBox uxExtensionCode;
        protected System.Web.UI.HtmlControls.HtmlGenericControl uxCodeInputError;
        protected System.Web.UI.HtmlControls.HtmlGenericControl uxSuccessMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl uxSuccessLabel;
        protected System.Web.UI.HtmlControls.HtmlGenericControl uxErrorMessage;
        protected System.Web.UI.HtmlControls.HtmlGenericControl uxErrorMessageText;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The code label's resource string is a format string whose placeholder receives a
            // link, so it is assigned as InnerHtml rather than text.
            uxCodeLabel.InnerHtml = "<strong>" + this.GetLocalResourceObject("SR_ExtensionCode") + "</strong> ("
                + string.Format(this.GetLocalResourceObject("SR_CodeRequest").ToString(),
                    "<a href=\"http://www.dravobex.com/\" target=\"dravobexWeb\">Dravobex</a>")
                + ")";

            // The two arguments are an opening and closing anchor, which wrap the part of the
            // localized sentence that links to the login page.
            uxSuccessLabel.InnerHtml = string.Format(this.GetLocalResourceObject("SR_Login").ToString(),
                " <a href=\"Login.aspx\">", "</a> ");

            uxErrorMessageText.InnerHtml = string.Format(this.GetLocalResourceObject("SR_Error").ToString(),
                    "<a href=\"http://www.dravobex.com/\" target=\"dravobexWeb\">Dravobex</a>");

            // This reset runs before the click handler on a postback, so messages from an earlier
            // attempt disappear.
            uxSuccessMessage.Visible = false;
            uxErrorMessage.Visible = false;
            uxCodeInputError.Visible = false;

            ibCancel.Visible = true;
            
            uxExtensionCode.Focus();

            // This allows the enter key to be used to press ibApply
            ClientScript.RegisterHiddenField(postEventSourceID, ibApply.ID);
        }

        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            string code = uxExtensionCode.Text;

            // An empty code shows the input error and returns before any license call is made.
            if (string.IsNullOrEmpty(code))
            {
                uxCodeInputError.Visible = true;
                return;
            }

            UserLicense license = new UserLicense();
            // On success the cancel button is hidden, leaving the login link in the success
            // message as the way forward.
            bool success = license.ExtendEval(code);
            
            if (success == true)
            {
                uxSuccessMessage.Visible = true;
                ibCancel.Visible = false;
            }
            else
            {
                uxErrorMessage.Visible = true;
            }
        }

        protected void ibCancel_Click( object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Login.aspx");
        }
    }
}
