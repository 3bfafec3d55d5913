using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;

using System.Web.SessionState;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class wucWorkflowActionDetails : System.Web.UI.UserControl
	{
    #region public properties

    public bool IsDocType { get; set; }

    public Guid _editDocTypeId { get; set; }

    public string RedirectLocation { get; set; }

    public WorkflowAction Action { get; set; }

    #endregion public properties

    #region protected constants

    //These are the session keys
    private const string sessionUserGroupSourceString = "sessionUserGroupSourceString";
    private const string sessionPrevName = "sessionPrevName";
    private const string sessionPrevDescription = "sessionPrevDescription";
    private const string sessionPrevTypeForNameDesc = "sessionPrevTypeForNameDesc";

    #endregion protected constants
    
    #region OnInit
		
    private NameValueCollection PostBackData = new NameValueCollection();

		/// <summary>
		/// Postback data is read here, before view state and load, because the detail controls do
		/// not exist yet when the form is posted and are rebuilt later from this collection.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			//Gather the form post data for the user control. This gets it
			//outside of the normal VanillaControlCollection mechanism. 
			//Why? Because we build controls on a postback within the user
			//control. This is necessary because the user control is built
			//dynamically depending on what the user picks for the action
			//type.
			PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, 
				this.ClientID);
		}

    #endregion OnInit

    #region OnLoad

    protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

      // Restored from the session before RenderUIDetails runs, which reads them; they are written
      // back after rendering so the detail controls can change them.
      if(IsPostBack)
      {
        //It is necessary to remember all these in the session because
        //the user control doesn't remember it. this is ok because they are
        //all transient, storing in the database so no issue of same user
        //doing two at the same time. this would just be a problem if the 
        //same user tried to edit two different actions at the same time,
        //which isn't going to happen.
        this.Action.SessionFolderSourceString = 
          (string)Session["SessionFolderSourceStringId"];
        this.Action.SessionFolderPath =
          (string)Session["SessionFolderPathId"];
        this.Action.SessionUserGroupSourceString = 
          (string)Session[sessionUserGroupSourceString];
      }

      panelError.Visible = false;

      if(!IsPostBack)
      {
        textName.Text = Action.Name;
        textDescription.Text = Action.Description;

        //populate the location name/description info if necessary
        if(IsDocType)
        {
          DocType reqDocType = new DocType();
          reqDocType.LoadByPrimaryKey(_editDocTypeId);

          labelCatalogName.Text = reqDocType.UpToCatalogByCatalogId.Name;
          if(!string.IsNullOrEmpty(reqDocType.UpToCatalogByCatalogId.Description))
          {
            labelCatalogDescription.Text = 
              reqDocType.UpToCatalogByCatalogId.Description;
          }else
          {
            trCatalogDescription.Visible = false;
          }

          labelDocType.Text = reqDocType.Name;
          if(!string.IsNullOrEmpty(reqDocType.Description))
          {
            labelDocTypeDescription.Text = reqDocType.Description;
          }else
          {
            trDocTypeDescription.Visible = false;
          }
        }
        else
        {
          //if it's global, remove everything.
          tableLocation.Visible = false;
        }

        //Add the global types to the list, in their sorted order.
        //Then we get the correct order for the list.
        WorkflowAction reqAction = new WorkflowAction();
        reqAction.AddActionTypes(IsDocType);
        foreach(WorkflowAction.ActionType reqType in reqAction.Types)
        {
          // Types marked for global scope only are left out when editing at the document type
          // level.
          if(IsDocType && reqType.DisplayInGlobalAdminScopeOnly){
            continue;
          }

          listType.Items.Add(new ListItem(reqType.ActionDescription, 
            reqType.Type));
        }
        // Sorted after filtering so the list order matches WorkflowRule's order whatever
        // AddActionTypes returns.
        WorkflowRule.SortList(listType);

        // The type in the session is used only when it is still in the list; otherwise the first
        // item stays selected.
        if(this.Action.IsNew)
        {
          //if it's a new rule we want to default to the last used rule 
          //type if possible.
          if(Session["SessionActionType"] != null)
          {
            ListItem selPriority = listType.Items.FindByValue(
              (string)Session["SessionActionType"]);
          
            if(selPriority != null)
            {
              listType.SelectedValue = selPriority.Value;
            }
          }
        }
        else
        {
          //if editing an existing rule we want to default to that rule 
          //type.
          if(!string.IsNullOrEmpty(Action.Type))
          {
            ListItem selPriority = listType.Items.FindByValue(Action.Type);
          
            if(selPriority != null)
            {
              listType.SelectedValue = Action.Type;
            }
          }
        }

        // An action that has to stay hidden at this document type keeps only the back button, and
        // Apply redirects away without saving.
        if(this.Action.HideFromDocType(_editDocTypeId, IsDocType))
        {
          panelMainButtons.Visible = false;
          panelBackButton.Visible = true;
        }

        //get these items for the session.
        if(Session["SessionCatalog"] != null)
        {
          // A missing or malformed value leaves the session location unset without error.
          try
          {
            this.Action.SessionCatalogId = 
              new Guid((string)Session["SessionCatalog"]);
          }catch
          {
            //if it's not there, or doesn't convert, doesn't matter.
          }
        }

        if(Session["SessionDocType"] != null)
        {
          try
          {
            this.Action.SessionDocTypeId = 
              new Guid((string)Session["SessionDocType"]);
          }catch
          {
            //if it's not there, or doesn't convert, doesn't matter.
          }
        }
      }

      // Runs on every request, postback or not, because the detail controls are created
      // dynamically and are lost between requests.
      RenderUIDetails();

      //stuff them for the user control!
      Session.Add("SessionFolderSourceStringId", 
        this.Action.SessionFolderSourceString);
      Session.Add("SessionFolderPathId", this.Action.SessionFolderPath);
      Session.Add(sessionUserGroupSourceString, 
        this.Action.SessionUserGroupSourceString);

      #region change the name and description if it's the same as the default

      //get the previous item type so we know if it has changed
      string prevTypeForNameDesc =  
        (string)Session[sessionPrevTypeForNameDesc];

      //get the previous name and description
      string prevName = (string)Session[sessionPrevName];
      // Empty only on the first postback of a visit, so the name currently on screen counts as the
      // automatic one and is kept unless the type changed.
      if(string.IsNullOrEmpty(prevName) && IsPostBack)
      {
        prevName = this.textName.Text;
      }
      //set the name
      string autoName = listType.SelectedItem.Text;
      //truncate the name if it's too long.
      if(autoName.Length > textName.MaxLength)
      {
        autoName = autoName.Substring(0, textName.MaxLength);
      }
      //apply name to screen if it's not got anything in it, if it's the
      //same as the previous name, or if we are changing the type, but
      //not if we aren't. but we have to make sure not to change the 
      //automatic setting if we changed the page before applying it.
      if(string.IsNullOrEmpty(textName.Text) ||  
        textName.Text == prevName || 
        (IsPostBack && prevTypeForNameDesc != listType.SelectedValue))
      {
        textName.Text = autoName;
      }

      string prevDescription = (string)Session[sessionPrevDescription];
      if(string.IsNullOrEmpty(prevDescription) && IsPostBack)
      {
        prevDescription = this.textDescription.Text;
      }
      string autoDescription = 
        Action.GetDefaultActionDescription();
      //truncate the description if it's too long.
      if(autoDescription.Length > textDescription.MaxLength)
      {
        autoDescription = 
          autoDescription.Substring(0, textDescription.MaxLength);
      }
      if(string.IsNullOrEmpty(textDescription.Text) ||  
        textDescription.Text == prevDescription ||
        (IsPostBack && prevTypeForNameDesc != listType.SelectedValue))
      {
        textDescription.Text = autoDescription;
      }
     

      //remember the current name and description so we know later
      //whether we changed them or not.
      Session.Add(sessionPrevName, autoName);
      Session.Add(sessionPrevDescription, 
        autoDescription);
      // Must be stored after the comparisons above, otherwise every postback would look like an
      // unchanged type.
      Session.Add(sessionPrevTypeForNameDesc, listType.SelectedValue);

      #endregion change the name and description if it's the same 
      //as the default

      //set help location (this also needs to be set in render UI details when
      //new type is picked)
      string sBuild = "";

      // The help page name comes from the selected type value, so every type needs a matching help
      // file.
      sBuild += "window.ccTop.helpLocation = " +
				"'Admin/c_websiteadmin_config_workflow_actions_" + 
				listType.SelectedValue + ".html';";
			this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), 
				"setHelpLocation", sBuild, true);
		}

    #endregion OnLoad

		#region routine procedures

		protected void RenderUIDetails()
		{
			//clear out the UI to start
			panelDetails.Controls.Clear();

			// The selected type decides which ActiveActionType renders, so it has to be set before
			// the call below.
			Action.Type = listType.SelectedValue;

			try
      {
        if(IsDocType)
        {
          Action.ActiveActionType.RenderUIDetails(panelDetails, true, 
            PostBackData);
        }else
        {
          Action.ActiveActionType.RenderUIDetails(panelDetails, false, 
            PostBackData);
        }
			}catch(Exception ex)
			{
				panelError.Visible = true;
				labelError.Text = ex.Message;
			}
		}

    #endregion routine procedures

		#region events

		protected void ibApply_Click(object sender, 
			Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
      
      // Checked again on the server, because hiding the buttons does not stop a posted Apply.
      if(Action.HideFromDocType(_editDocTypeId, IsDocType))
      {
        Response.Redirect(RedirectLocation);
      }

			try
			{
				// A name of only spaces passes this check and is saved trimmed to empty.
				if(string.IsNullOrEmpty(textName.Text))
				{
					throw new Exception(
            GetLocalResourceObject("SR_ProvideName").ToString());
				}
				Action.Name = textName.Text.Trim();
        Action.Description = textDescription.Text.Trim();

        if(IsDocType)
        {
          if(Action.IsNew)
          {
            // Only new actions get the creating document type; an existing action keeps its own.
            Action.CreatingDocTypeId = _editDocTypeId;
          }
        }

				Action.ActiveActionType.SaveUIDetails(panelDetails);

				Action.Save();
			}catch(Exception ex)
			{
				panelError.Visible = true;
				labelError.Text = ex.Message;
				// Returns without redirecting so the error stays visible and the entered values
				// remain.
				return;
			}

			//remember for next time we hit add new (for default)
			Session.Add("SessionActionType", Action.Type);

      //remember the location for next time. if the action is at the docType
      //level, it is remembered elsewhere.
      if(Action.CatalogId.HasValue)
      {
        Session.Add("SessionCatalog", 
          Action.CatalogId.Value.ToString("N"));
      }else if(!Action.Global.Value){
        Session.Add("SessionCatalog", Guid.Empty.ToString("N"));
      }else
      {
        Session.Add("SessionCatalog", "IdGlobal");
      }
      //this doesn't need an else because you can't do global here 
      //and the session gets used to restore state
      if(Action.DocTypeId.HasValue)
      {
        Session.Add("SessionDocType", 
          Action.DocTypeId.Value.ToString("N"));
      }else{
        Session.Add("SessionDocType", Guid.Empty.ToString("N"));
      }

      //Using a response redirect to make sure that the screen doesn't
      //refresh as a postback. This is to prevent duplicate updates which
      //can happen when you click the Apply button multiple times while
      //the screen is in certain states.
      Response.Redirect(RedirectLocation);
		}

    protected void ibCancel_Click(object sender, 
			Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
      //using response redirect instead of client  back, because the user
      //may have hit return to get to this point. Also helps prevent possible
      //double posting.
      Response.Redirect(RedirectLocation);
		}

    protected void ibBack_Click(object sender, 
			Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			//using response redirect instead of client  back, because the user
      //may have hit return to get to this point. Also helps prevent possible
      //double posting.
      Response.Redirect(RedirectLocation);
		}

    #endregion events
	}
}
