/*
 * Edits one WorkflowAction supplied by the host page, either in global scope or, when IsDocType is
 * set, within the document type in _editDocTypeId. OnInit captures this control's posted form
 * values. OnLoad restores session state onto the action, fills the type list on first load, has
 * the selected action type build its detail controls, then sets the default name and description.
 * Session keys carry values between postbacks and past the redirect after a save. ibApply_Click
 * validates and copies the form into the action, saves it, records the last type, catalog and doc
 * type, then redirects.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Google;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;
using EntitySpaces.Core;
using Infragistics.WebUI.Shared;
using System;
using System.Collections.Specialized;
using System.Security.Principal;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class wucWorkflowActionDetails : System.Web.UI.UserControl
    {
        #region members

        private const string sessionUserGroupSourceString = "sessionUserGroupSourceString";
        private const string sessionPrevName = "sessionPrevName";
        private const string sessionPrevDescription = "sessionPrevDescription";
        private const string sessionPrevTypeForNameDesc = "sessionPrevTypeForNameDesc";

        /// <summary>
        /// This control's posted values, taken from Utility.GetPostBackDataForUserControl in OnInit
        /// and handed to the action type renderer; it starts empty, not null.
        /// </summary>
        private NameValueCollection PostBackData = new NameValueCollection();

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
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox textName;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.TextBox textDescription;
        protected System.Web.UI.WebControls.Panel panelDetails;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        #endregion members

        #region properties

        /// <summary>
        /// True in document-type scope: the location table is shown, and types marked
        /// DisplayInGlobalAdminScopeOnly are left out of the list.
        /// </summary>
        public bool IsDocType { get; set; }
        /// <summary>
        /// Document type that fills the location labels, is passed to HideFromDocType, and is
        /// stamped as CreatingDocTypeId on new actions.
        /// </summary>
        public Guid _editDocTypeId { get; set; }
        public string RedirectLocation { get; set; }
        /// <summary>
        /// Must be set by the host before this control's OnLoad, since every handler dereferences
        /// it; the host pages set their objects in their own OnLoad, which runs before the child
        /// control's.
        /// </summary>
        public Dravobex.ContentCentral.BusinessObjects.WorkflowAction Action { get; set; }


        #endregion properties

        #region page events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Captured at init, before OnLoad rebuilds panelDetails, so the rebuilt detail
            // controls can be given the values the user posted.
            this.PostBackData = Utility.GetPostBackDataForUserControl(this.Request.Form, this.ClientID);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (this.IsPostBack)
            {
                // Action is a fresh object on each request, so the folder and user-group strings
                // stored at the end of the previous request are copied back before rendering.
                this.Action.SessionFolderSourceString = ((string)this.Session["SessionFolderSourceStringId"]);
                this.Action.SessionFolderPath = ((string)this.Session["SessionFolderPathId"]);
                this.Action.SessionUserGroupSourceString = ((string)this.Session[sessionUserGroupSourceString]);
            }

            // Hidden on every load; RenderUIDetails or ibApply_Click shows it again only when they
            // catch an exception.
            this.panelError.Visible = false;

            if (!this.IsPostBack)
            {
                this.textName.Text = this.Action.Name;
                this.textDescription.Text = this.Action.Description;

                if (this.IsDocType)
                {
                    // The catalog and doc type names fill the location table; a row whose
                    // description is empty is hidden instead of left blank.
                    DocType doctype = new DocType();
                    doctype.LoadByPrimaryKey(this._editDocTypeId);
                    this.labelCatalogName.Text = doctype.UpToCatalogByCatalogId.Name;
                    if (!string.IsNullOrEmpty(doctype.UpToCatalogByCatalogId.Description))
                    {
                        this.labelCatalogDescription.Text = doctype.UpToCatalogByCatalogId.Description;
                    }
                    else
                    {
                        this.trCatalogDescription.Visible = false;
                    }
                    this.labelDocType.Text = doctype.Name;
                    if (!string.IsNullOrEmpty(doctype.Description))
                    {
                        this.labelDocTypeDescription.Text = doctype.Description;
                    }
                    else
                    {
                        this.trDocTypeDescription.Visible = false;
                    }
                }
                else
                {
                    this.tableLocation.Visible = false;
                }

                // A separate action object serves only to build the addable types for this scope;
                // the edited Action is not changed by this.
                WorkflowAction typeSource = new WorkflowAction();
                typeSource.AddActionTypes(this.IsDocType);
                foreach (WorkflowAction.ActionType aType in typeSource.TypesForUserAdditions)
                {
                    if (!(this.IsDocType && ((aType.DisplayInGlobalAdminScopeOnly))))
                    {
                        listType.Items.Add(new ListItem(aType.ActionDescription, aType.Type));
                    }
                }
                WorkflowRule.SortList(this.listType);

                // A new action preselects the type saved by the last successful apply, and an
                // existing action preselects its own type. A value not found in the list leaves
                // the list's default selection.
                if (this.Action.IsNew)
                {
                    if (this.Session["SessionActionType"] != null)
                    {
                        ListItem li = this.listType.Items.FindByValue(((string)this.Session["SessionActionType"]));
                        if (li != null)
                        {
                            this.listType.SelectedValue = li.Value;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.Action.Type))
                    {
                        ListItem li = this.listType.Items.FindByValue(this.Action.Type);
                        if (li != null)
                        {
                            this.listType.SelectedValue = this.Action.Type;
                        }
                    }
                }

                // For actions hidden from this doc type, Apply and Cancel give way to Back;
                // ibApply_Click checks the same condition and only redirects.
                if (this.Action.HideFromDocType(this._editDocTypeId, this.IsDocType))
                {
                    this.panelMainButtons.Visible = false;
                    this.panelBackButton.Visible = true;
                }

                // Catalog and doc type from the last save are parsed as Guids. The "IdGlobal"
                // value written by ibApply_Click for global actions fails to parse, and the empty
                // catch leaves SessionCatalogId unset.
                if (this.Session["SessionCatalog"] != null)
                {
                    try
                    {
                        this.Action.SessionCatalogId = new Guid(((string)this.Session["SessionCatalog"]));
                    }
                    catch
                    { }
                }
                if (this.Session["SessionDocType"] != null)
                {
                    try
                    {
                        this.Action.SessionDocTypeId = new Guid(((string)this.Session["SessionDocType"]));
                    }
                    catch
                    { }
                }
            }

            // Runs on every request, postbacks included, so the detail controls exist again before
            // SaveUIDetails reads them.
            this.RenderUIDetails();

            // Session.Add replaces any earlier value, so these hold the current strings for the
            // next postback.
            this.Session.Add("SessionFolderSourceStringId", this.Action.SessionFolderSourceString);
            this.Session.Add("SessionFolderPathId", this.Action.SessionFolderPath);
            this.Session.Add(sessionUserGroupSourceString, this.Action.SessionUserGroupSourceString);

            // Type that was selected at the end of the previous request, used to detect a type
            // change.
            string sessionTypeNameDesc = ((string)this.Session[sessionPrevTypeForNameDesc]);

            // get the previous name text from the session, or some other sources if that fails
            string sessionNameText = ((string)this.Session[sessionPrevName]);
            // With no stored name on a postback, the posted name counts as the previous default,
            // so it may be replaced.
            if (string.IsNullOrEmpty(sessionNameText) && this.IsPostBack)
            {
                sessionNameText = this.textName.Text;
            }

            // make the action type text
            string actionTypeText = this.listType.SelectedItem.Text;
            // The type text is cut to the name box's MaxLength so the default fits the field.
            if (actionTypeText.Length > this.textName.MaxLength)
            {
                actionTypeText = actionTypeText.Substring(0, this.textName.MaxLength);
            }

            // set the default text for the user defined name, but only if it has not already been set
            if (
                    (
                     string.IsNullOrEmpty(this.textName.Text)
                     ||
                     (this.textName.Text == sessionNameText)
                    )
                    ||
                    (
                     this.IsPostBack
                     &&
                     (sessionTypeNameDesc != this.listType.SelectedValue)
                    )
               )
            {
                this.textName.Text = actionTypeText;
            }

            // get the previous description text from the session, or some other sources if that fails
            string sessionDescriptionText = ((string)this.Session[sessionPrevDescription]);
            // Same fallback as for the name: on a postback with nothing stored, the posted
            // description is treated as the previous default.
            if (string.IsNullOrEmpty(sessionDescriptionText) && this.IsPostBack)
            {
                sessionDescriptionText = this.textDescription.Text;
            }

            // make the default action description
            string actionDescriptionText = this.Action.GetDefaultActionDescription();
            if (actionDescriptionText.Length > this.textDescription.MaxLength)
            {
                actionDescriptionText = actionDescriptionText.Substring(0, this.textDescription.MaxLength);
            }

            // set the default text for the user defined description, but only if it has not already been set
            if (!string.IsNullOrEmpty(actionDescriptionText))
            {
                if (
                        (
                         string.IsNullOrEmpty(this.textDescription.Text)
                         ||
                         (this.textDescription.Text == sessionDescriptionText)
                        )
                        ||
                        (
                         this.IsPostBack
                         &&
                         (sessionTypeNameDesc != this.listType.SelectedValue)
                        )
                   )
                {
                    this.textDescription.Text = actionDescriptionText;
                }
            }

            // Stores this request's defaults and type so the next request can tell user edits from
            // generated text.
            this.Session.Add(sessionPrevName, actionTypeText);
            this.Session.Add(sessionPrevDescription, actionDescriptionText);
            this.Session.Add(sessionPrevTypeForNameDesc, this.listType.SelectedValue);

            // The help page name is built from the selected type value, so each type points to its
            // own help file.
            string helpLocation = "window.ccTop.helpLocation = 'Admin/c_websiteadmin_config_workflow_actions_"
             + this.listType.SelectedValue + ".html';";

            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "setHelpLocation", helpLocation, true);
        }

        #endregion page events

        #region other methods

        /// <summary>
        /// Rebuilds panelDetails from scratch for the selected type. Type is copied from the list
        /// before ActiveActionType is used. Any exception from the renderer is shown in the error
        /// panel instead of failing the page.
        /// </summary>
        protected void RenderUIDetails()
        {
            this.panelDetails.Controls.Clear();

            this.Action.Type = this.listType.SelectedValue;

            try
            {

                if (IsDocType)
                {
                    this.Action.ActiveActionType.RenderUIDetails(this.panelDetails, IsDocType, PostBackData);
                }
                else
                {
                    this.Action.ActiveActionType.RenderUIDetails(this.panelDetails, IsDocType, PostBackData);
                }
            }
            catch (Exception ex)
            {
                this.panelError.Visible = true;
                this.labelError.Text = ex.Message;
            }
        }

        #endregion other methods

        #region event implementations

        /// <summary>
        /// Runs after OnLoad has rebuilt the detail controls, so SaveUIDetails reads the posted
        /// values from them.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Actions hidden from this doc type are never saved from here.
            if (this.Action.HideFromDocType(this._editDocTypeId, this.IsDocType))
            {
                this.Response.Redirect(this.RedirectLocation);
                return;
            }

            try
            {
                // The thrown message is localized and reaches the user through the catch below.
                if (string.IsNullOrEmpty(this.textName.Text))
                {
                    throw new Exception(this.GetLocalResourceObject("SR_ProvideName").ToString());
                }

                this.Action.Name = this.textName.Text.Trim();
                this.Action.Description = this.textDescription.Text.Trim();

                // Only new actions created in doc type scope record the creating doc type;
                // existing actions keep theirs.
                if (this.IsDocType && this.Action.IsNew)
                {
                    this.Action.CreatingDocTypeId = this._editDocTypeId;
                }

                this.Action.ActiveActionType.SaveUIDetails(this.panelDetails);

                // Any failure in this block shows its message, keeps the user on the page and
                // skips the session writes and the redirect.
                this.Action.Save();
            }
            catch (Exception ex)
            {
                this.panelError.Visible = true;
                this.labelError.Text = ex.Message;
                return;
            }

            // Read back in OnLoad to preselect the type for the next new action.
            this.Session.Add("SessionActionType", this.Action.Type);
            // The catalog becomes its id in "N" format (32 hex digits, no hyphens), Guid.Empty for
            // an action that is not global, or "IdGlobal" for a global action. "IdGlobal" is the
            // one value OnLoad's Guid parse skips.
            if (this.Action.CatalogId.HasValue)
            {
                this.Session.Add("SessionCatalog", this.Action.CatalogId.Value.ToString("N"));
            }
            else if (!this.Action.Global.Value)
            {
                this.Session.Add("SessionCatalog", Guid.Empty.ToString("N"));
            }
            else
            {
                this.Session.Add("SessionCatalog", "IdGlobal");
            }
            // Doc type is recorded the same way, with Guid.Empty when the action has none.
            if (this.Action.DocTypeId.HasValue)
            {
                this.Session.Add("SessionDocType", this.Action.DocTypeId.Value.ToString("N"));
            }
            else
            {
                this.Session.Add("SessionDocType", Guid.Empty.ToString("N"));
            }

            this.Response.Redirect(this.RedirectLocation);
        }

        /// <summary>
        /// Cancel and Back both leave without saving, reusing the same return URL.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            this.Response.Redirect(this.RedirectLocation);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            this.Response.Redirect(this.RedirectLocation);
        }

        #endregion event implementations

    }
}
