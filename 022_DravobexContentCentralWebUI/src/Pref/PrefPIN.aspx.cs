/*
 * Lets the signed-in user set or change a PIN. OnInit themes the page, loads the current user and
 * enables the old-PIN field only when a PIN already exists. OnLoad shapes the new-PIN validator to
 * the configured PIN length. The apply handler checks the old PIN against the stored value before
 * saving the new one, and both buttons return to the preferences menu.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Infragistics.WebUI.WebDataInput;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.Pref
{
	public class PrefPIN : PrefBasePage
	{
        /// <summary>
        /// OnLoad reads PINLength from here, and it sets both the validator pattern and its message
        /// text.
        /// </summary>
        private ApprovalProcessSettings approvalSettings = new ApprovalProcessSettings();
        private User currentUser;

		#region Standard Stuff

		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected wucPrefTop WucPrefTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label lblOldPIN;
		protected System.Web.UI.WebControls.TextBox textOldPIN;
        protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label lblNewPIN;
		protected System.Web.UI.WebControls.TextBox textNewPIN;
        protected System.Web.UI.WebControls.RegularExpressionValidator regexValNewPIN;
		protected System.Web.UI.WebControls.RequiredFieldValidator rfvPIN;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

		#endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Guid themeId = UITheme.SetSideBarProperties(
                HttpContext.Current,
                this.body,
                null,
                myUtil.GetUserId(this));

            this.Header.Controls.Add(UITheme.CreateCssLink(themeId));

            // Loaded here so ibApply_Click, which runs later in the same request, can use it.
            this.currentUser = myUtil.GetCurrentUser(this);

            // Initially, set the old pin to disabled if the user's PIN is NULL or Empty string
            this.textOldPIN.Enabled =
                this.currentUser.Pin != null &&
                this.currentUser.Pin != string.Empty;

            // Additionally, set the label to disabled if the textOldPIN is disabled
            this.lblOldPIN.Enabled =
                this.currentUser.Pin != null &&
                this.currentUser.Pin != string.Empty;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Build the validation expression from the configured PIN length
            regexValNewPIN.ValidationExpression = @"\d{" + approvalSettings.PINLength.ToString() + "}";

            // Replace "#" placeholders in ErrorMessage with PIN Length
            regexValNewPIN.Text = regexValNewPIN.ErrorMessage.Replace("#", approvalSettings.PINLength.ToString());
        }

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            // A user without a PIN may set one without giving an old PIN. Otherwise the stored Pin
            // is compared with the hash of the typed old PIN, not with the typed text.
            if (currentUser.Pin == null ||
                currentUser.Pin == string.Empty ||
                currentUser.Pin == 
                Dravobex.NetExt.Security.Cryptography.SHA1.GetHash(textOldPIN.Text))
            {
                // The new PIN goes in as clear text through PinClearText, while Pin itself is
                // compared against hashes above.
                currentUser.PinClearText = textNewPIN.Text;
                currentUser.Save();

                RemoveSessionParms();
                Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
            }
            else
            {
                // Nothing is saved and the page stays, showing the error label.
                lblError.Visible = true;
            }
        }

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            RemoveSessionParms();
			Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
		}

        public override void RemoveSessionParms()
        {
        }
	}
}
