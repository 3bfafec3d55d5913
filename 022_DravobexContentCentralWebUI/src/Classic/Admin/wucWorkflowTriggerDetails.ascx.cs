/*
 * This code lets an admin view and edit one workflow trigger. On the first request OnLoad fills
 * the type dropdown from Trigger.Types, selects a type and restores catalog and doc-type ids from
 * session. On every request it then calls FillSubTypeList and RenderUIDetails, which writes the
 * chosen type and subtype into Trigger and draws that type's detail controls into panelDetails.
 * After that it fills in default name and description text. Session keys carry values between
 * postbacks and between trigger creations. The Apply button validates and saves the trigger;
 * Apply, Cancel and Back all redirect to RedirectLocation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class wucWorkflowTriggerDetails : System.Web.UI.UserControl
	{
        /// <summary>
        /// These keys name session slots that hold values across postbacks: two trigger strings,
        /// plus the name, description and type that were last auto-filled, so the control can tell
        /// the user's edits from its own defaults.
        /// </summary>
        private const string sessionDocTypeFieldString = "sessionDocTypeFieldString";
        private const string sessionUserGroupSourceString = "sessionUserGroupSourceString";
        private const string sessionPrevName = "sessionPrevName";
        private const string sessionPrevDescription = "sessionPrevDescription";
        private const string sessionPrevTypeForNameDesc = "sessionPrevTypeForNameDesc";
        /// <summary>
        /// When true, the control works in the scope of one document type: it shows the catalog and
        /// doc type table, skips entries marked DisplayInGlobalAdminScopeOnly and uses
        /// DocTypeDescription text.
        /// </summary>
        public bool IsDocType { get; set; }
        /// <summary>
        /// Read only on the first request and only when IsDocType is true, to load the DocType
        /// whose names are shown.
        /// </summary>
        public Guid _editDocTypeId { get; set; }
        public string RedirectLocation { get; set; }
        /// <summary>
        /// Must be set before OnLoad, which reads it on every request.
        /// </summary>
        public WorkflowTrigger Trigger { get; set; }

        /// <summary>
        /// Holds form values posted for this control. FillSubTypeList reads it, and RenderUIDetails
        /// passes it to the type-specific renderer.
        /// </summary>
        private System.Collections.Specialized.NameValueCollection PostBackData = new System.Collections.Specialized.NameValueCollection();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Filled in OnInit so the posted values are ready before OnLoad rebuilds the subtype
            // list and detail controls.
            PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, this.ClientID);
        }

        protected override void OnLoad(EventArgs e)
        {
			base.OnLoad(e);

            if (this.IsPostBack)
            {
                // These two strings are kept only in session. They are copied back here from the
                // values stored at the end of the previous request.
                this.Trigger.SessionDocTypeFieldString = (string)Session[sessionDocTypeFieldString]; 
                this.Trigger.SessionUserGroupSourceString = (string)Session[sessionUserGroupSourceString]; 
            }

            // Hidden on every request; RenderUIDetails or Apply shows it again if they catch an
            // error.
            panelError.Visible = false;

            if (!this.IsPostBack)
            {
                textName.Text = this.Trigger.Name;
                textDescription.Text = this.Trigger.Description;

                if (IsDocType)
                {
                    // Loads the doc type to display its catalog and its own name. An empty
                    // description hides its table row instead of showing a blank one.
                    DocType d = new DocType();
                    d.LoadByPrimaryKey(_editDocTypeId);
                    this.labelCatalogName.Text = d.UpToCatalogByCatalogId.Name;
                    if (!string.IsNullOrEmpty(d.UpToCatalogByCatalogId.Description))
                        this.labelCatalogDescription.Text = d.UpToCatalogByCatalogId.Description;
                    else
                        this.trCatalogDescription.Visible = false;
                    this.labelDocType.Text = d.Name;
                    if (!string.IsNullOrEmpty(d.Description))
                        this.labelDocTypeDescription.Text = d.Description;
                    else
                        this.trDocTypeDescription.Visible = false;
                }
                else
                {
                    this.tableLocation.Visible = false;
                }

                // Items are added only on the first request; on later requests the list keeps the
                // items it already holds.
                foreach (WorkflowTrigger.TriggerType triggerType in this.Trigger.Types)
                {
                    string description = triggerType.Description;
                    if (IsDocType)
                    {
                        description = triggerType.DocTypeDescription;
                        // In doc-type scope, types that belong to global admin only are left out
                        // of the list.
                        if (triggerType.DisplayInGlobalAdminScopeOnly)
                            continue;
                    }
                    this.listType.Items.Add(new ListItem(description, triggerType.Type));
                }

                WorkflowRule.SortList(this.listType);
                
                // If this is a new trigger, than select item based on whatever
                // was saved in the user's session during the last trigger creation...
                // ...this makes it easier when the user needs to create multiple
                // triggers of the same type.
                if (this.Trigger.IsNew)
                {
                    if (Session["SessionTriggerType"] != null)
                    {
                        ListItem t = this.listType.Items.FindByValue((string)Session["SessionTriggerType"]);
                        if (t!= null)
                            this.listType.SelectedValue = t.Value;
                    }
                }
                else if (!string.IsNullOrEmpty(this.Trigger.Type))
                {
                    // Selects the stored type only if the list offers it; otherwise the first item
                    // stays selected.
                    ListItem t = this.listType.Items.FindByValue(this.Trigger.Type);
                    if (t != null)
                        this.listType.SelectedValue = t.Value;
                }

                // A trigger marked DisableUIEdit gets only the Back button. ibApply_Click also
                // checks this flag and redirects without saving.
                if (this.Trigger.DisableUIEdit.HasValue)
                {
                    if (this.Trigger.DisableUIEdit.Value == true)
                    {
                        this.panelMainButtons.Visible = false;
                        this.panelBackButton.Visible = true;
                    }
                }

                // ibApply_Click stores "IdGlobal" here when there is no catalog. That text is not
                // a Guid, so the constructor throws, and the empty catch leaves SessionCatalogId
                // unset.
                if (Session["SessionCatalog"] != null)
                {
                    try
                    {
                        // this will keep the user from navigating away from the workflow editor
                        this.Trigger.SessionCatalogId = new Guid((string)Session["SessionCatalog"]);
                    }
                    catch
                    {
                    }
                }
                // When there is no doc type, the stored value is Guid.Empty in "N" format, which
                // parses without error.
                if (Session["SessionDocType"] != null)
                {
                    try 
                    {
                        // this will keep the user from navigating away from the workflow editor
                        this.Trigger.SessionDocTypeId = new Guid((string)Session["SessionDocType"]);
                    }
                    catch
                    {
                    }
                }
            }
            
            // Order matters here. FillSubTypeList needs the type selection. RenderUIDetails copies
            // both selections into Trigger. The name and description defaults below depend on the
            // selected subtype and on the trigger's updated type.
            FillSubTypeList();

            // Written after FillSubTypeList has read the old value, so on the next postback
            // FillSubTypeList compares against this request's type.
            Session.Add("SessionPrevType", listType.SelectedValue);

            RenderUIDetails();

            // Stored after rendering, so the next postback's OnLoad restores the values the
            // trigger holds at this point.
            Session.Add(sessionDocTypeFieldString, this.Trigger.SessionDocTypeFieldString);
            Session.Add(sessionUserGroupSourceString, this.Trigger.SessionUserGroupSourceString);

            //Auto populate the name and description fields with defaults
            string prevTypeForNameDesc = (string)Session[sessionPrevTypeForNameDesc];

            //auto-populate name
            string prevName = (string)Session[sessionPrevName];
            // If the session has no previous name on a postback, the current text counts as the
            // previous default and can be replaced.
            if (string.IsNullOrEmpty(prevName) && IsPostBack)
                prevName = textName.Text;

            string newName = this.listSubType.SelectedItem.Text;

            if (newName.Length > this.textName.MaxLength)
                newName = newName.Substring(0, this.textName.MaxLength);

            // The name is replaced when it is empty, still equals the last default, or the type
            // changed on a postback. For example, if "Item Added" is still in the box and the user
            // picks another subtype, the new subtype text replaces it; a name the user typed stays
            // unless the type changes.
            if (string.IsNullOrEmpty(this.textName.Text) || this.textName.Text == prevName  || ((IsPostBack) && (prevTypeForNameDesc != this.listType.SelectedValue)))
            {
                this.textName.Text = newName;
            }

            //auto-populate description
            string prevDescription = (string)Session[sessionPrevDescription];
            if (string.IsNullOrEmpty(prevDescription) && IsPostBack)
                prevDescription = textDescription.Text;

            // Computed after RenderUIDetails has set Trigger.Type and SubType, so it reflects the
            // current selection.
            string newDescription = this.Trigger.GetDefaultTriggerDescription();

            if (newDescription.Length > this.textDescription.MaxLength)
                newDescription = newDescription.Substring(0, this.textDescription.MaxLength);

            bool isAutoDescriptionGenerated = false;
            if (string.IsNullOrEmpty(newDescription))
            {
                //auto description returns nothing so the default description for the dropdown will be used instead(see below)
                //this cannot be bound in the textbox, instead, set the control to empty text and track this event
                newDescription = prevDescription;
                isAutoDescriptionGenerated = true;      //this is for the default workflow dropdown items(see below) 
            }

            if (isAutoDescriptionGenerated) //reset the textbox description to empty if this is supposed to display the ref value
            {
                textDescription.Text = "";
            }
            else if (string.IsNullOrEmpty(this.textDescription.Text) || this.textDescription.Text == prevDescription || ((IsPostBack) && (prevTypeForNameDesc != this.listType.SelectedValue)))
            {
                this.textDescription.Text = newDescription;
            }
       
            // The newly computed defaults become the "previous" values for the next request. When
            // no auto description exists, the earlier value carries forward.
            Session.Add(sessionPrevName, newName);
            Session.Add(sessionPrevDescription, newDescription);
            Session.Add(sessionPrevTypeForNameDesc, listType.SelectedValue);
       
            //
            // Set help file location
            //
            string script = "window.ccTop.helpLocation = 'Admin/c_websiteadmin_config_workflow_triggers_" + listType.SelectedValue + "_" + listSubType.SelectedValue + ".html';";
            // The help page path is built from the current type and subtype values, for example
            // type A with subtype B gives ..._A_B.html. The fixed key registers the script once
            // per page.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "setHelpLocation", script, true);
        }

        /// <summary>
        /// Rebuilds the subtype list on every request from the selected type's SubTypes and then
        /// picks a selection. An existing trigger's own subtype is chosen first. On a postback with
        /// an unchanged type, the posted value is reapplied; if the type changed, the first item is
        /// chosen. On a new trigger's first load, the last saved subtype is used.
        /// </summary>
        protected void FillSubTypeList()
        {
            this.listSubType.Items.Clear();

            List<WorkflowTrigger.TriggerType> subTypes = this.Trigger.GetTriggerType(listType.SelectedValue).SubTypes;
            // A type without subtypes leaves the list empty and hidden, and the selection steps
            // below are skipped.
            if (subTypes == null)
            {
                listSubType.Visible = false;
                return;
            }
            else
            {
                listSubType.Visible = true;
            }

            foreach (WorkflowTrigger.TriggerType st in subTypes)
            {
                string description = st.Description;
                if (IsDocType)
                {
                    description = st.DocTypeDescription;
                    if (st.DisplayInGlobalAdminScopeOnly)
                        continue;
                }
                this.listSubType.Items.Add(new ListItem(description, st.SubType));
            }

            WorkflowRule.SortList(this.listSubType);

            // The postback branch below can override this selection.
            if ((this.Trigger.IsNew == false) && !string.IsNullOrEmpty(this.Trigger.SubType))
            {
                ListItem t = this.listSubType.Items.FindByValue(this.Trigger.SubType);
                if (t != null)
                    this.listSubType.SelectedValue = this.Trigger.SubType;
            }

            if (base.IsPostBack)
            {
                string prevType = (string)Session["SessionPrevType"];
                // SessionPrevType holds the previous request's type. If the type changed, the old
                // subtype value may not exist in the new list, so the first item is chosen
                // instead.
                if (prevType != null && prevType == listType.SelectedValue)
                {
                    //Page tends to reload too quickly, which precludes saving of dynamic controls...so use postback collection...
                    if (IsPostBack && PostBackData[listSubType.ID] != null)
                    {
                        // The list was just rebuilt, so the user's posted choice is taken from the
                        // raw form data.
                        listSubType.SelectedValue = PostBackData[listSubType.ID];
                    }
                }
                else
                    listSubType.SelectedIndex = 0;
            }
            else
            {
                // If this is a new trigger, than select item based on whatever
                // was saved in the user's session during the last trigger creation...
                // ...this makes it easier when the user needs to create multiple
                // triggers of the same type.
                if (this.Trigger.IsNew && Session["SessionTriggerSubType"] != null)
                {
                    ListItem t = this.listSubType.Items.FindByValue((string)Session["SessionTriggerSubType"]);
                    if (t != null)
                        this.listSubType.SelectedValue = t.Value;
                }
            }
        }

        /// <summary>
        /// Clears the panel and copies the dropdown selections into Trigger so ActiveTriggerType
        /// matches them. The type then renders its own controls, using posted values where they
        /// exist. Any exception is shown in the error panel instead of failing the page.
        /// </summary>
        protected void RenderUIDetails()
        {
            panelDetails.Controls.Clear();
            this.Trigger.Type = this.listType.SelectedValue;
            this.Trigger.SubType = this.listSubType.SelectedValue;

            try
            {
                if (IsDocType)
                    this.Trigger.ActiveTriggerType.RenderUIDetails(panelDetails, true, PostBackData);
                else
                    this.Trigger.ActiveTriggerType.RenderUIDetails(panelDetails, false, PostBackData);
            }
            catch (Exception ex)
            {
                panelError.Visible = true;
                labelError.Text = ex.Message;
            }
        }

        /// <summary>
        /// A trigger marked DisableUIEdit is never saved; the handler redirects first. Otherwise it
        /// checks that the name is not empty and copies the trimmed name and description into
        /// Trigger. SaveUIDetails reads the detail controls, and then Save runs.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            if (this.Trigger.DisableUIEdit.HasValue)
            {
                if (this.Trigger.DisableUIEdit.Value == true)
                {
                    Response.Redirect(this.RedirectLocation);
                }
            }

            try
            {
                if (string.IsNullOrEmpty(textName.Text))
                    throw new Exception(base.GetLocalResourceObject("SR_ProvideName").ToString());

                this.Trigger.Name = this.textName.Text.Trim();
                this.Trigger.Description = this.textDescription.Text.Trim();

                this.Trigger.ActiveTriggerType.SaveUIDetails(this.panelDetails);
                this.Trigger.Save();
            }
            catch (Exception ex)
            {
                // On any failure the message is shown and the user stays on the page. The session
                // values below are not updated.
                panelError.Visible = true;
                labelError.Text = ex.Message;
                return;
            }

            // save recently used values in the session
            Session.Add("SessionTriggerType", this.Trigger.Type);
            Session.Add("SessionTriggerSubType", this.Trigger.SubType);
            if (this.Trigger.CatalogId.HasValue)
                Session.Add("SessionCatalog", this.Trigger.CatalogId.Value.ToString("N"));
            else
                Session.Add("SessionCatalog", "IdGlobal");
            if (this.Trigger.DocTypeId.HasValue)
                Session.Add("SessionDocType", this.Trigger.DocTypeId.Value.ToString("N"));
            else
                Session.Add("SessionDocType", Guid.Empty.ToString("N"));

            Response.Redirect(this.RedirectLocation);
        }
        
        /// <summary>
        /// Leaves without saving; ibBack_Click does the same for triggers marked DisableUIEdit.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect(this.RedirectLocation);
        }
        
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect(this.RedirectLocation);
        }
	}
}
