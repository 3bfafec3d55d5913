using System;
using System.Web;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System.Collections.Specialized;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class wucWorkflowTriggerDetails : System.Web.UI.UserControl
	{
		// controls
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.HtmlControls.HtmlTable tableLocation;
		protected System.Web.UI.WebControls.Label Label9;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label11;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label12;
		protected System.Web.UI.WebControls.Label labelDocTypeDescription;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList listType;
		protected System.Web.UI.WebControls.DropDownList listSubType;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox textName;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox textDescription;
		protected System.Web.UI.WebControls.Panel panelDetails;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected WebImageButton ibApply;
		protected WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected WebImageButton ibBack;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Collected in OnInit because the detail controls are rebuilt dynamically and their
			// posted values are read from here rather than from view state.
			PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, this.ClientID);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(IsPostBack)
			{
				// Restored before RenderUIDetails so the trigger type sees the values it stored on
				// the previous request.
				Trigger.SessionDocTypeFieldString = (string) Session[sessionDocTypeFieldString];
				Trigger.SessionUserGroupSourceString = (string) Session[sessionUserGroupSourceString];
			}

			panelError.Visible = false;

			if(!IsPostBack)
			{
				textName.Text = Trigger.Name;
				textDescription.Text = Trigger.Description;

				if(IsDocType)
				{
					DocType dt = new DocType();
					dt.LoadByPrimaryKey(_editDocTypeId);

					labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
					if(!string.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
					{
						labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
					}
					else
					{
						trCatalogDescription.Visible = false;
					}

					labelDocType.Text = dt.Name;
					if(!string.IsNullOrEmpty(dt.Description))
					{
						labelDocTypeDescription.Text = dt.Description;
					}
					else
					{
						trDocTypeDescription.Visible = false;
					}
				}
				else
				{
					tableLocation.Visible = false;
				}

				foreach(WorkflowTrigger.TriggerType tt in Trigger.Types)
				{
					string description = tt.Description;

					if(IsDocType)
					{
						description = tt.DocTypeDescription;

						// Types limited to global scope are hidden when editing within a document
						// type.
						if(tt.DisplayInGlobalAdminScopeOnly)
							continue;	// go to next tt
					}

					listType.Items.Add(new System.Web.UI.WebControls.ListItem(description, tt.Type));
				}
				WorkflowRule.SortList(listType);

				if(Trigger.IsNew)
				{
					// if the trigger type has been passed along keep it selected
					if(Session["SessionTriggerType"] != null)
					{
						System.Web.UI.WebControls.ListItem lii = listType.Items.FindByValue((string) Session["SessionTriggerType"]);
						if(lii != null)
							listType.SelectedValue = lii.Value;
					}
				}
				else
				{
					if(!string.IsNullOrEmpty(Trigger.Type))
					{
						System.Web.UI.WebControls.ListItem lii = listType.Items.FindByValue(Trigger.Type);
						if(lii != null)
							listType.SelectedValue = lii.Value;
					}
				}

				// When editing is disabled only the back button is offered; ibApply_Click also
				// checks this and redirects without saving.
				if(Trigger.DisableUIEdit.HasValue)
				{
					if(Trigger.DisableUIEdit.Value)
					{
						// remove the apply and cancel buttons
						panelMainButtons.Visible = false;

						// add the back button
						panelBackButton.Visible = true;
					}
				}

				// remember the catalog and doc type for later
				if(Session["SessionCatalog"] != null)
				{
					// A malformed or non-GUID session value, such as "IdGlobal" stored for global
					// triggers, is ignored and leaves SessionCatalogId unset.
					try
					{
						Trigger.SessionCatalogId = new Guid((string) Session["SessionCatalog"]);
					}
					catch
					{
					}
				}
				if(Session["SessionDocType"] != null)
				{
					try
					{
						Trigger.SessionDocTypeId = new Guid((string) Session["SessionDocType"]);
					}
					catch
					{
					}
				}
			}

			// Must run before RenderUIDetails, which reads listSubType.SelectedValue to pick the
			// active trigger type.
			FillSubTypeList();

			// save current type so we can detect a change on next post back
			Session.Add("SessionPrevType", listType.SelectedValue);

			RenderUIDetails();

			// NOTE: store away SessionDocTypeFieldString and SessionUserGroupSourceString because
			// they may be modified inside RenderUIDetails which is last called above
			Session.Add(sessionDocTypeFieldString, Trigger.SessionDocTypeFieldString);
			Session.Add(sessionUserGroupSourceString, Trigger.SessionUserGroupSourceString);

			
			// if the name and/or description text were auto-filled, update them accordingly based
			// on the new trigger type if it has been changed

			string prevTypeForNameDesc = (string) Session[sessionPrevTypeForNameDesc];
			string prevName = (string) Session[sessionPrevName];

			// A fresh edit has no remembered name, so on a post back the text box value stands in
			// for it; otherwise a user-typed name would fail the equality test below and never be
			// auto-replaced.
			if(string.IsNullOrEmpty(prevName) && IsPostBack)
			{
				// on a post back load the previous name from the name text box since PostBackData is
				// not yet initialized
				prevName = textName.Text;
			}

			// Assumes listSubType has a selected item; a type whose subtype list is hidden or
			// empty would leave SelectedItem null here.
			string currName = listSubType.SelectedItem.Text;
			// Subtype text longer than the text box limit is cut so the comparison with prevName
			// on the next load matches what the box can hold; with MaxLength 50 a 60-character
			// subtype becomes its first 50 characters.
			if(currName.Length > textName.MaxLength)
				currName = currName.Substring(0, textName.MaxLength);

			// The name is only overwritten when the user has not customised it: empty, still equal
			// to the last auto-filled value, or the trigger type changed on this post back.
			if(string.IsNullOrEmpty(textName.Text) || 
				textName.Text == prevName ||
				(IsPostBack && prevTypeForNameDesc != listType.SelectedValue))
			{
				// autoload name only if empty or name text has same value as previous
				// trigger type, or the trigger type changed on post back
				textName.Text = currName;
			}

			string prevDesc = (string) Session[sessionPrevDescription];

			if(string.IsNullOrEmpty(prevDesc) && IsPostBack)
			{
				// on a post back load the previous description from the description text box since
				// PostBackData is not yet initialized
				prevDesc = textDescription.Text;
			}

			string currDesc = Trigger.GetDefaultTriggerDescription();
			if(currDesc.Length > textDescription.MaxLength)
				currDesc = currDesc.Substring(0, textDescription.MaxLength);

			// An empty default description never replaces what is typed, so a type with no default
			// keeps the user's text.
			if(!string.IsNullOrEmpty(currDesc))
			{
				if(string.IsNullOrEmpty(textDescription.Text) ||
					textDescription.Text == prevDesc ||
					(IsPostBack && prevTypeForNameDesc != listType.SelectedValue))
				{
					// autoload description only if exists, empty, or description text has same
					// value as previous trigger type, or the trigger type changed on post back
					textDescription.Text = currDesc;
				}
			}


			// These three values are the baseline for the next load's "unchanged since auto-fill"
			// tests and must be written after the comparisons above, not before.
			Session.Add(sessionPrevName, currName);
			Session.Add(sessionPrevDescription, currDesc);
			Session.Add(sessionPrevTypeForNameDesc, listType.SelectedValue);
			
			// register js to set the help file location based on the trigger type
			string jsString =
				"window.ccTop.helpLocation = " +
				"'Admin/c_websiteadmin_config_workflow_triggers_" +
				listType.SelectedValue + "_" + listSubType.SelectedValue + ".html';";

			this.Page.ClientScript.RegisterStartupScript(
				this.Page.GetType(), "setHelpLocation", jsString, true);
		}

		protected void FillSubTypeList()
		{
			listSubType.Items.Clear();

			System.Collections.Generic.List<WorkflowTrigger.TriggerType> lst =
				Trigger.GetTriggerType(listType.SelectedValue).SubTypes;

			// A type without subtypes hides the subtype list; its SelectedValue is then empty.
			if(lst == null)
			{
				listSubType.Visible = false;
			}
			else
			{
				listSubType.Visible = true;

				foreach(WorkflowTrigger.TriggerType tt in lst)
				{
					string description = tt.Description;


					if(IsDocType)
					{
						description = tt.DocTypeDescription;

						if(tt.DisplayInGlobalAdminScopeOnly)
							continue;	// got to next tt
					}

					listSubType.Items.Add(new System.Web.UI.WebControls.ListItem(description, tt.SubType));
				}
				WorkflowRule.SortList(listSubType);

				if(!Trigger.IsNew && !string.IsNullOrEmpty(Trigger.SubType))
				{
					System.Web.UI.WebControls.ListItem lii = listSubType.Items.FindByValue(Trigger.SubType);
					if(lii != null)
						listSubType.SelectedValue = Trigger.SubType;
				}

				if(IsPostBack)
				{
					//WORKAROUND: We want to select the sub type from the post back data if the rule type
					// has NOT changed. Since we have dynamic controls, the form is initialized with the
					// initial set of controls that were dynamically created on the original page load. When the
					// rule type is changed then we are running OFF of Session initialized server-side data and
					// the UI is BACK OUT OF SYNC with it's original list of controls that were rendered on the
					// initial page render. This is why we rely on previously save off rule type state in session.
					// There is a check below for this.

					string prevType = (string) Session["SessionPrevType"];
					// The posted subtype is only valid if the type list did not change; after a
					// type change the posted value belongs to the old subtype list and would not
					// match, so the first entry is chosen instead.
					if(prevType != null && prevType == listType.SelectedValue)
					{
						if(PostBackData[listSubType.ID] != null)
						{
							listSubType.SelectedValue = PostBackData[listSubType.ID];
						}
					}
					else
					{
						// reset to top of combo box
						listSubType.SelectedIndex = 0;
					}
				}
				else
				{
					if(Trigger.IsNew)
					{
						// if the sub type has been passed along keep it selected
						if(Session["SessionTriggerSubType"] != null)
						{
							System.Web.UI.WebControls.ListItem lii = listSubType.Items.FindByValue((string) Session["SessionTriggerSubType"]);
							if(lii != null)
								listSubType.SelectedValue = lii.Value;
						}
					}
				}
			}
		}

		protected void RenderUIDetails()
		{
			// The detail panel is rebuilt on every load, so any controls from the previous type
			// are discarded first.
			panelDetails.Controls.Clear();

			Trigger.Type = listType.SelectedValue;
			Trigger.SubType = listSubType.SelectedValue;

			try
			{
				if(IsDocType)
				{
					Trigger.ActiveTriggerType.RenderUIDetails(panelDetails, true, PostBackData);
				}
				else
				{
					Trigger.ActiveTriggerType.RenderUIDetails(panelDetails, false, PostBackData);
				}
			}
			catch(Exception ex)
			{
				panelError.Visible = true;
				labelError.Text = ex.Message;
			}
		}

		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			if(Trigger.DisableUIEdit.HasValue)
			{
				if(Trigger.DisableUIEdit.Value)
				{
					Response.Redirect(RedirectLocation);
				}
			}
			
			try
			{
				// A blank name is rejected before any trigger field is assigned; the message comes
				// from the control's local resources.
				if(string.IsNullOrEmpty(textName.Text))
					throw new Exception(this.GetLocalResourceObject("SR_ProvideName").ToString());

				Trigger.Name = textName.Text.Trim();
				Trigger.Description = textDescription.Text.Trim();
				// Type-specific values are copied from the dynamic controls before saving, so they
				// must exist in panelDetails at this point.
				Trigger.ActiveTriggerType.SaveUIDetails(panelDetails);

				Trigger.Save();
			}
			catch(Exception ex)
			{
				panelError.Visible = true;
				labelError.Text = ex.Message;
				return;
			}

			// remember the trigger type and subtype while creating a new trigger
			Session.Add("SessionTriggerType", Trigger.Type);
			Session.Add("SessionTriggerSubType", Trigger.SubType);

			// Global triggers store the marker "IdGlobal", which does not parse as a GUID on the
			// next load.
			if(Trigger.CatalogId.HasValue)
				Session.Add("SessionCatalog", Trigger.CatalogId.Value.ToString("N"));
			else
				Session.Add("SessionCatalog", "IdGlobal");

			// A trigger without a doc type stores the all-zero GUID in N format.
			if(Trigger.DocTypeId.HasValue)
				Session.Add("SessionDocType", Trigger.DocTypeId.Value.ToString("N"));
			else
				Session.Add("SessionDocType", Guid.Empty.ToString("N"));

			Response.Redirect(RedirectLocation);
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect(RedirectLocation);
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect(RedirectLocation);
		}



		// sessions
		private const string sessionDocTypeFieldString = "sessionDocTypeFieldString";
		private const string sessionUserGroupSourceString = "sessionUserGroupSourceString";
		private const string sessionPrevName = "sessionPrevName";
		private const string sessionPrevDescription = "sessionPrevDescription";
		private const string sessionPrevTypeForNameDesc = "sessionPrevTypeForNameDesc";

		// post back data
		private NameValueCollection PostBackData = new NameValueCollection();

		// control properties
		public bool IsDocType { get; set; }
		public Guid _editDocTypeId { get; set; }
		public string RedirectLocation { get; set; }
		public WorkflowTrigger Trigger { get; set; }
	}
}
