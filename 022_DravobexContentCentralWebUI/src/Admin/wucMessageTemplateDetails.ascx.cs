using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Specialized;

using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;

using Infragistics.WebUI.WebDataInput;

using EntitySpaces.Core;

using PDFLibrary = O2S.Components.PDF4NET;
using Dravobex.ContentCentral.WebUI.Base.Utility;


namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucMessageTemplateDetails : System.Web.UI.UserControl
	{
		#region Public Properties

		public bool IsDocType { get; set; }
		public MessageTemplate Template { get; set; }
		public Guid _editDocTypeId { get; set; }
		public bool IsNew { get; set; }

		public string RedirectLocation { get; set; }

		private string sessionUserGroupSourceString = "sessionUserGroupSourceString";

		#endregion

		#region Event Handlers

		/// <summary>
		/// Post-back data is read during init so the dynamic child controls can be rebuilt before
		/// load.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// required for configuring the child custom control
			this.PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, this.ClientID);
		}

		/// <summary>
		/// Registers the help script, restores session state on post-back, fills the form on first
		/// load, and always rebuilds the dynamic details.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// register the help link JS function
			if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.Page.GetType(), "showHelpCodes"))
			{
				// The page is assumed to be a BasePage; any other page makes p null and throws
				// here.
				BasePage p = this.Page as BasePage;
				// The quote characters splice the client-side window.ccTop.helpSubDir value into
				// the URL when the JavaScript runs.
				string urlPath = p.myUtil.CCBaseUrl + "/Admin/Help/' + window.ccTop.helpSubDir + 'MiniHelp/messagetemplates_codes.html";
				string script = "function showHelpCodes() {window.open('" + urlPath + "',\t" +
								"'minihelp',\t" +
								"'height=500,width=400,directories=no,location=no,menubar=no,resizable=yes,scrollbars=1,status=yes,toolbar=no'); }";
				this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "showHelpCodes", script, true);
			}

			if (this.IsPostBack)
			{
				// Template is recreated on every request, so this value is restored from session
				// before the details are rendered.
				this.Template.SessionUserGroupSourceString = (string)Session[this.sessionUserGroupSourceString];
			}

			// reset the error message panel
			panelError.Visible = false;

			// run OnLoad code ONLY once
			if (!Page.IsPostBack)
			{
				// Load Message Template data
				checkEnabled.Checked = (bool)Template.Enabled;
				textName.Text = Template.Name;
				textDescription.Text = Template.Description;

				if (IsDocType)
				{
					DocType dt = new DocType();
					dt.LoadByPrimaryKey(this._editDocTypeId);
					labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
					if (!String.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
					{
						labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
					}
					else
					{
						this.trCatalogDescription.Visible = false;
					}

					uxDocType.Text = dt.Name;
					if (!String.IsNullOrEmpty(dt.Description))
					{
						uxDocTypeDescription.Text = dt.Description;
					}
					else
					{
						this.trDocTypeDescription.Visible = false;
					}
				}
				else
				{
					// hide location childtable if not doctype specific
					this.tableLocation.Visible = false;
				}

				foreach (MessageTemplate.MessageType mt in Enum.GetValues(typeof(MessageTemplate.MessageType)))
				{
					// filter out some items that we don't need to show in the ui
					if (mt.ToString() != "DataIn")
					{
						listType.Items.Add(new ListItem(mt.ToLocalizedString<MessageTemplate.MessageType>(), mt.ToString()));
					}
				}

				// A new template preselects the type that was last saved in this session, if that
				// type is still in the list.
				if (Template.IsNew)
				{	
					// try to find last used setting
					if (Session["SessionMessageType"] != null)
					{
						ListItem tempItem = listType.Items.FindByValue((string)Session["SessionMessageType"]);
						if (tempItem != null)
						{
							listType.SelectedValue = tempItem.Value;
						}
					}
				}
				else if (!String.IsNullOrEmpty(Template.Type))
				{
					ListItem li = listType.Items.FindByValue(Template.Type);
					if (li != null)
					{
						listType.SelectedValue = Template.Type;
					}
				}

				// check if this message template only allows viewing
				if ((Template.DisableUIEdit != null && (bool)Template.DisableUIEdit) ||
					(!Template.IsNew && IsDocType && !String.IsNullOrEmpty(Template.Scope) && Template.Scope == MessageTemplate.ScopeType.Global.ToString()))
				{
					// remove apply/cancel buttons and add a back button
					this.panelMainButtons.Visible = false;
					this.panelBackButton.Visible = true;
				}

				// store current selection in the session
				if (Session["SessionCatalog"] != null)
				{
					// A session value that is not a valid Guid is ignored, including "IdGlobal",
					// which is stored for templates without a doc type.
					try
					{
						Template.SessionCatalogId = new Guid((string)Session["SessionCatalog"]);
					}
					catch
					{
					}
				}
				if (Session["SessionDocType"] != null)
				{
					try
					{
						Template.SessionDocTypeId = new Guid((string)Session["SessionDocType"]);
					}
					catch
					{
					}
				}
			}

			// Runs on every request because panelDetails is cleared and rebuilt from the selected
			// type each time.
			RenderUIDetails();

            Session.Add(this.sessionUserGroupSourceString, this.Template.SessionUserGroupSourceString);
		}

		/// <summary>
		/// Uses the BusinessObject and the Request form collection to render any dynamic child UI settings.
		/// </summary>
		/// <remarks>
		/// This should be invoked immediately after OnInit.
		/// </remarks>
		protected void RenderUIDetails()
		{
			// Type follows the drop-down selection, so changing the type on a post-back renders
			// that type's settings.
			panelDetails.Controls.Clear();

			Template.Type = listType.SelectedValue;

			if (IsDocType)
			{
				// make the user who owns the doctype our focal point
				Template.RenderUIDetails(panelDetails, true, PostBackData);
			}
			else
			{
				Template.RenderUIDetails(panelDetails, false, PostBackData);
			}
		}

		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// update this the message template has disallowed editing and bounced the user back to the edit page
			if ((Template.DisableUIEdit != null && (bool)Template.DisableUIEdit) ||
				(!Template.IsNew && IsDocType && !String.IsNullOrEmpty(Template.Scope) && Template.Scope == MessageTemplate.ScopeType.Global.ToString()))
			{
				// Response.Redirect ends the request, so the save below does not run.
				Response.Redirect(this.RedirectLocation);
			}

			try
			{
				// verify fields
				if (String.IsNullOrEmpty(textName.Text)) throw new Exception(this.GetLocalResourceObject("SR_NameTemplate").ToString());
				// A template still used by workflow actions cannot be disabled.
				if (!checkEnabled.Checked && Template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
				{
					throw new Exception(this.GetLocalResourceObject("SR_CannotDisableTemplate").ToString());
				}

				Template.Enabled = checkEnabled.Checked;
				Template.Name = textName.Text.Trim();
				Template.Description = textDescription.Text.Trim();
				Template.Type = listType.SelectedValue;

				// save values
				if (IsDocType)
				{
					// make the user who owns the doctype our focal point
					Template.SaveUIDetails(panelDetails, true);
				}
				else
				{
					Template.SaveUIDetails(panelDetails, false);
				}
			}
			catch (Exception ex)
			{
				// reveal error label with issue
				panelError.Visible = true;
				labelError.Text = ex.Message;

				// leave function
				return;
			}
			

			// save how we were on this form
			Session.Add("SessionMessageType", Template.Type);

			// ok, redirect back to our last location (which should be the default.aspx page) which will put us back to Design our Settings!
			if (Template.DocTypeId.HasValue)
			{
				Session.Add("SessionCatalog", Template.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
				Session.Add("SessionDocType", Template.DocTypeId.Value.ToString("N"));
			}
			else
			{
				// Templates without a doc type select the global catalog with an empty doc type id
				// on return.
				Session.Add("SessionDocType", Guid.Empty.ToString("N"));
				Session.Add("SessionCatalog", "IdGlobal");
			}
			Response.Redirect(this.RedirectLocation);
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			// ok, redirect back to our last location (which should be the default.aspx page) which will put us back to Design our Settings!
			Response.Redirect(this.RedirectLocation);
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			// ok, redirect back to our last location (which should be the default.aspx page) which will put us back to Design our Settings!
			Response.Redirect(this.RedirectLocation);
		}

		#endregion

		#region Variables

		// we need to do this because nulls aren't supported in SessionStateItemCollection (used by CustomPropertyCollection)
		private NameValueCollection PostBackData = new NameValueCollection();

		#endregion


		#region Web Control Codebehind Wireup

		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlTable tableLocation;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.Label uxDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label uxDocTypeDescription;
		protected System.Web.UI.WebControls.CheckBox checkEnabled;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox textName;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox textDescription;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList listType;
		protected System.Web.UI.WebControls.Panel panelDetails;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		#endregion
	}
}
