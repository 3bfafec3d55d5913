/*
 * Shows the confirmation page after a capture upload and picks its messages from the action query
 * value. OnLoad gets the current user's id, adds that user's theme stylesheet if one is stored,
 * and then sets the Localize texts. For append or replace, it shows one modification message and
 * adds a close button at the end of the form. Any other action shows both default messages. A
 * clearDocument value of 1 also queues a startup script that resets the document viewer in another
 * window.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Capture
{
	public class UploadSuccessful : CaptureBasePage
	{
	    #region Member Variables
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Localize Localize3;
		protected System.Web.UI.WebControls.Localize Localize1;
	    protected System.Web.UI.WebControls.Localize Localize2;
        /// <summary>
        /// Stays empty until OnLoad sets it, and is then used as the key for the theme lookup.
        /// </summary>
        System.Guid currentUserId = System.Guid.Empty;
	    #endregion
		#region Overridden Events
		protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            currentUserId = myUtil.GetUserId(this);

            // Add theme stylesheet.
            UITheme theme = new UITheme();
            Guid uiThemeId = Guid.Empty;
            UIThemeMember uiThemeMember = new UIThemeMember();
            // If no theme row loads for this user, no stylesheet link is added and the page keeps
            // its default look.
            if (uiThemeMember.LoadByPrimaryKey(currentUserId))
            {
                uiThemeId = uiThemeMember.UIThemeId.Value;
                Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));
            }

            // A missing action becomes an empty string and falls to the default case; matching
            // ignores case, so Append or REPLACE reach the same cases.
            switch (Request.QueryString["action"] == null ? "" : Request.QueryString["action"].ToLowerInvariant())
            {
                case "append":
                    Localize1.Text = GetLocalResourceObject("SR_ModificationAvailableMomentarily").ToString();
                    Localize1.Visible = true;
                    Localize2.Visible = false;

                    // Insert close button.
                    this.BuildCloseButtonArea();
                    break;
                case "replace":
                    Localize1.Text = GetLocalResourceObject("SR_ModificationAvailableMomentarily").ToString();
                    Localize1.Visible = true;
                    Localize2.Visible = false;

                    // Insert close button.
                    this.BuildCloseButtonArea();
                    break;
                default:
                    Localize1.Text = GetLocalResourceObject("Localize1Resource1.Text").ToString();
                    Localize2.Text = GetLocalResourceObject("Localize2Resource1.Text").ToString();
                    Localize1.Visible = true;
                    Localize2.Visible = true;
                    break;
            }

            // Only the exact value "1" clears the document; "true" or "01" does not.
            if (Request.QueryString["clearDocument"] != null && Request.QueryString["clearDocument"] == "1")
            {
                this.ClearDocument();
            }

		}

        private void ClearDocument()
        {
            const string strKey = "reloadResults";
            // The key check keeps the script from being added twice in one request.
            if (!this.ClientScript.IsClientScriptBlockRegistered(strKey))
            {
                // Calling window.open with an empty URL reaches the window named ContentCentral,
                // or opens a blank one if none exists; location.replace changes the lower frame
                // without adding a history entry.
                string strScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccTop.ccLowerFrame.location.replace('../DocumentViewer.htm');";
                this.ClientScript.RegisterStartupScript(this.GetType(), strKey, strScript, true);
            }
        }

        /// <summary>
        /// Called only for append and replace; the separator and button go after everything already
        /// in the form.
        /// </summary>
        private void BuildCloseButtonArea()
        {
            HtmlGenericControl separator = new HtmlGenericControl("hr");
            separator.Attributes["class"] = "separator";
            this.Form.Controls.Add(separator);

            HtmlGenericControl divCPTX = new HtmlGenericControl("div");
            divCPTX.Style.Add("margin-top", "95px");

            WebImageButton imgButton = new WebImageButton();
            imgButton.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
            imgButton.ID = "btnCloseWindowUpload";
            // Closing the window is handled in the browser by this client script.
            imgButton.ClientSideEvents.Click = "this.window.close()";
            imgButton.UseBrowserDefaults = false;

            imgButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.External;
            imgButton.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
            imgButton.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
            imgButton.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
            imgButton.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
            imgButton.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
            imgButton.Appearance.Style.Height = 27;
            imgButton.Appearance.Style.Width = 74;

            divCPTX.Controls.Add(imgButton);
            this.Form.Controls.Add(divCPTX);
        }

		protected override void SetDefaultFramesetUrl()
		{
			// If makeFrames is absent or is anything other than exactly "1", the inherited default
			// frameset URL is emptied.
			if(Request.QueryString["makeFrames"] == null || Request.QueryString["makeFrames"] != "1")
			{
				_defaultFrameSetUrl = "";
			}
		}

		#endregion
	}
}
