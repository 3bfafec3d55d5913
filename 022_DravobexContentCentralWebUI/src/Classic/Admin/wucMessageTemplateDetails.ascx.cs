using System;
using System.Collections.Specialized;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Admin control that edits one message template; remembers type, catalog and document type in
	/// session so the next new template starts from the last choices.
	/// </summary>
	public class wucMessageTemplateDetails : UserControl
	{
        public bool IsDocType { get; set; }
        public MessageTemplate Template { get; set; }
        public Guid _editDocTypeId { get; set; }
        public bool IsNew { get; set; }
        public String RedirectLocation { get; set; }

        string sessionUserGroupSourceString = "sessionUserGroupSourceString";

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Captured before OnLoad so RenderUIDetails can rebuild the dynamic detail controls
			// with the posted values.
			PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, ClientID);
		}

		//------------------------------------------------------

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // The key check keeps the script registered only once per page, even if the control
            // appears more than once.
            if (!Page.ClientScript.IsClientScriptBlockRegistered(Page.GetType(), "showHelpCodes"))
            {
                BasePage bp = Page as BasePage;

                // The quote marks splice the client-side window.ccTop.helpSubDir value into the
                // URL at run time, so the path is built in the browser, not here.
                String helpFile = bp.myUtil.CCBaseUrl + "/Classic/Help/' + window.ccTop.helpSubDir + 'MiniHelp/messagetemplates_codes.html";
                String showHelpCodes = "function showHelpCodes() {window.open('"+ helpFile +"',\t" +
                "'minihelp',\t" +
                "'height=500,width=400,directories=no,location=no,menubar=no,resizable=yes,scrollbars=1,status=yes,toolbar=no'); }";
                Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "showHelpCodes", showHelpCodes, true);
            }

            if (IsPostBack)
            {
                // Restores the value stored at the end of the previous request; it must come
                // before RenderUIDetails, which rebuilds the detail controls from the template.
                Template.SessionUserGroupSourceString = (string)Session[sessionUserGroupSourceString];
            }

			// Hide the error panel
			panelError.Visible = false;

			// The first time we execute, set our control values
			if (!IsPostBack)
			{
				// Set our control values
                checkEnabled.Checked = Template.Enabled.Value;
                textName.Text = Template.Name;
                textDescription.Text = Template.Description;

				// Get our document type the have the user selected
				if (IsDocType)
				{
					DocType docType = new DocType();
					docType.LoadByPrimaryKey(_editDocTypeId);

					// Catalog name and description
					labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
					if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
					{
						labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
					}
					else
					{
						trCatalogDescription.Visible = false;
					}

					// The document type name and description
                    uxDocType.Text = docType.Name;
					if (!String.IsNullOrEmpty(docType.Description))
					{
                        uxDocTypeDescription.Text = docType.Description;
					}
					else
					{
						trDocTypeDescription.Visible = false;
					}
				}
				else
				{
					// Hide our location if we don't have a document type selected
					tableLocation.Visible = false;
				}

				// The Type combo
				// Add our type list and make the user select one
				MessageTemplate.MessageType[] messageTypes = (MessageTemplate.MessageType[])Enum.GetValues(typeof(MessageTemplate.MessageType));
				// Every enum value is listed, so the list is never empty and a selection always
				// exists.
				foreach (MessageTemplate.MessageType type in messageTypes)
				{
                    listType.Items.Add(new ListItem(type.ToLocalizedString(), type.ToString()));
				}

				// If this is a new template then show the last template type the user selected
				if (Template.IsNew)
				{
					if (Session["SessionMessageType"] != null)
					{
						// A stale or unknown session value yields null and leaves the default
						// selection.
						ListItem item = listType.Items.FindByValue((string)Session["SessionMessageType"]);
						if (item != null)
							listType.SelectedValue = item.Value;
					}
				}
				else
				{
					// A saved type that is no longer an enum value is ignored rather than throwing
					// on SelectedValue.
					if (!String.IsNullOrEmpty(Template.Type))
					{
						ListItem item = listType.Items.FindByValue(Template.Type);
						if (item != null)
						{
							listType.SelectedValue = Template.Type;
						}
					}
				}

				// If the user cannot edit the details then we need the Okay button.
				if ((Template.DisableUIEdit.HasValue && Template.DisableUIEdit.Value) ||
                    !Template.IsNew && IsDocType && !string.IsNullOrEmpty(Template.Scope) && Template.Scope == MessageTemplate.ScopeType.DocType.ToString())
				{
					// Read-only templates, or existing document-scoped templates on a document
					// type, get only the Back button; ibApply_Click checks the same condition.
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;
				}

				// If we have a catalog saved in session then use it
                if (Session["SessionCatalog"] != null)
                {
                    try
                    {
                        // A malformed session value (such as "IdGlobal", which ibApply_Click
                        // stores for the catalog) throws here and is ignored.
                        Template.SessionCatalogId = new Guid((string)Session["SessionCatalog"]);
                    }
                    catch { }
                }

				// If we have a document type saved in session then use it
                if (Session["SessionDocType"] != null)
                {
                    try
                    {
                        Template.SessionDocTypeId = new Guid((string)Session["SessionDocType"]);
                    }
                    catch { }
                }
			}

			// Render our user interface each time
			RenderUIDetails();
            // Stored on every request so the next postback can restore it before rendering.
            Session.Add(sessionUserGroupSourceString, Template.SessionUserGroupSourceString);
		}

		//------------------------------------------------------

        protected void RenderUIDetails()
		{
			// Dynamic controls are rebuilt on every request; clearing first avoids duplicates.
			panelDetails.Controls.Clear();

            // Uses the current selection so the details rendered match the type chosen on this
            // postback.
            Template.Type = listType.SelectedValue;
            if (IsDocType)
            {
                Template.RenderUIDetails(panelDetails, IsDocType, PostBackData);
            }
            else
            {
                Template.RenderUIDetails(panelDetails, IsDocType, PostBackData);
            }
		}

		//------------------------------------------------------

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// If we don't have a button then go back.
			if (Template.DisableUIEdit.HasValue && Template.DisableUIEdit.Value ||
                !this.Template.IsNew && this.IsDocType && !string.IsNullOrEmpty(this.Template.Scope) && this.Template.Scope == MessageTemplate.ScopeType.DocType.ToString())
			{
				// Same read-only test as OnLoad; Redirect ends the request, so nothing below runs
				// for read-only templates.
				Response.Redirect(this.RedirectLocation);
			}

            // Get our control values
            try
            {
                // Must specify a name
                if (string.IsNullOrEmpty(textName.Text))
                {
                    // An empty name is rejected; the check runs before trimming, so a name of only
                    // spaces is saved as an empty string.
                    throw new Exception(GetLocalResourceObject("SR_NameTemplate").ToString());
                }

                // Don't let a disabled template be attached to an action
                if (!checkEnabled.Checked && Template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
                {
                    // A template used by any workflow action must stay enabled.
                    throw new Exception(GetLocalResourceObject("SR_CannotDisableTemplate").ToString());
                }

                // Values are copied only after both checks pass, so a failed check leaves the
                // template unchanged.
                Template.Enabled = checkEnabled.Checked;
                Template.Name = textName.Text.Trim();
                Template.Description = textDescription.Text.Trim();
                Template.Type = listType.SelectedValue;

                if (IsDocType)
                {
                    Template.SaveUIDetails(panelDetails, IsDocType);
                }
                else
                {
                    Template.SaveUIDetails(panelDetails, IsDocType);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from SaveUIDetails, is shown and the page stays open
                // without redirecting.
                panelError.Visible = true;
                labelError.Text = ex.Message;
                return;
            }

			// Save the values to our session
			Session.Add("SessionMessageType", Template.Type);
            if (Template.DocTypeId.HasValue)
            {
                // Save the catalog in our session if we have a document type
                Session.Add("SessionCatalog", Template.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
                Session.Add("SessionDocType", Template.DocTypeId.Value.ToString("N"));
            }
            else
            {
                // We don't have a document type so make sure we're using the global
                Session.Add("SessionDocType", new Guid().ToString("N"));
                Session.Add("SessionCatalog", "IdGlobal");
            }

			// Send the browser back to our parent
			Response.Redirect(this.RedirectLocation);
		}

		//------------------------------------------------------

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Send the browser back to our parent
            Response.Redirect(this.RedirectLocation);
		}

		//------------------------------------------------------

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Send the browser back to our parent
            Response.Redirect(this.RedirectLocation);
		}

		#region Code View/Field Controls

        protected Label Label2;
        protected HtmlTable tableLocation;
        protected Label Label11;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
		protected Label Label7;
        protected Label labelCatalogDescription;
        protected Label Label12;
        protected Label uxDocType;
        protected HtmlTableRow trDocTypeDescription;
		protected Label Label6;
        protected Label uxDocTypeDescription;
        protected CheckBox checkEnabled;
        protected Label Label3;
        protected TextBox textName;
        protected Label Label4;
        protected TextBox textDescription;
        protected Label Label1;
        protected DropDownList listType;
        protected Panel panelDetails;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		#endregion

        #region Post Back

        NameValueCollection PostBackData = new NameValueCollection();

        #endregion
    }
}
