using System;
using System.Collections.Specialized;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Admin user control for editing one workflow rule. It has three views in viewMain: 0 is the
	/// rule itself, 1 picks triggers and 2 picks actions. The working lists live in fields, are
	/// written to ViewState after each change, and are read back in OnLoad on every postback.
	/// </summary>
	public class wucWorkflowRuleDetails : System.Web.UI.UserControl
	{
		// Private variables
		// * Primary trigger and secondary triggers on the rule details page require different data on the grid,
		// * so when either one is re-binded the other's values are saved in ViewState.
		private Trigger PrimaryWorkflowRuleTrigger = new Trigger();
		/// <summary>
		/// Never holds the primary trigger. LoadTriggersAndActions skips it by TriggerId, and
		/// GetAvailableTriggers leaves out any trigger that is in this list or is the primary.
		/// </summary>
		private List<Trigger> WorkflowRuleSecondaryTriggers = new List<Trigger>();
		/// <summary>
		/// Order matters: ibApply_Click saves ItemOrder from the list position, starting at 1.
		/// </summary>
		private List<Action> WorkflowRuleActions = new List<Action>();
		// Trigger and action available grids contents are re-loaded after each addition to
		// the rule triggers or actions, so they keep their selected status in ViewState.
		private List<Trigger> WorkflowRuleAvailableTriggers = new List<Trigger>();
		/// <summary>
		/// Each entry carries a Selected flag. The flag is kept in ViewState so a ticked checkbox
		/// survives paging and the return from the add-action view.
		/// </summary>
		private List<Action> WorkflowRuleAvailableActions = new List<Action>();
		// Static ViewState key names for each of the above private variables.
		private const string VSPrimaryWorkflowRuleTrigger = "VSPrimaryWorkflowRuleTrigger";
		private const string VSWorkflowRuleSecondaryTriggers = "VSWorkflowRuleSecondaryTriggers";
		private const string VSWorkflowRuleActions = "VSWorkflowRuleActions";
		private const string VSWorkflowRuleAvailableTriggers = "VSWorkflowRuleAvailableTriggers";
		private const string VSWorkflowRuleAvailableActions = "VSWorkflowRuleAvailableActions";
		// Static session key names for JavaScript details grid index variables
		private const string SessionTriggerDetailsIndex = "SessionTriggerDetailsIndex";
		/// <summary>
		/// The column indexes are kept in Session, not ViewState. Columns are only built on the
		/// first bind, so later postbacks would otherwise still hold -1 and skip the details
		/// rendering.
		/// </summary>
		private const string SessionAvailableTriggerDetailsIndex = "SessionAvailableTriggerDetailsIndex";
		private const string SessionActionDetailsIndex = "SessionActionDetailsIndex";
		private const string SessionAvailableActionDetailsIndex = "SessionAvailableActionDetailsIndex";

		// indexes of the gridviews' details columns (where the "Details." strings will be written
		private int colTriggerDetailsIndex = -1;
		/// <summary>
		/// -1 means the details column has not been built yet, and the RowDataBound handlers then
		/// skip rendering details.
		/// </summary>
		private int colAvailableTriggerDetailsIndex = -1;
		private int colActionDetailsIndex = -1;
		private int colAvailableActionDetailsIndex = -1;
		// indexes of the gridviews's "Name" columnss (where the trigger or action name will be written)
		private int colPrimaryTriggerNameIndex = -1;
		/// <summary>
		/// Set only when gvActions builds its columns. It stays -1 for gvAvailableActions, so only
		/// rule actions get a name hyperlink.
		/// </summary>
		private int colPrimaryActionNameIndex = -1;
		// Keys to use with the PostBackData name value collection
		private const string IdTriggerGroup = "IdTriggerGroup";
		// Holds any posted-back data made before the page events are raised
		private NameValueCollection PostBackData = new NameValueCollection();

		/// <summary>
		/// When true, the bind methods add extra event, object and scope columns. This happens
		/// before the Details column is added, so the Details index moves right by that many
		/// columns.
		/// </summary>
		private bool _ShowDebugColumns = false;

		// Page controls
		protected System.Web.UI.HtmlControls.HtmlGenericControl divMain;
		protected System.Web.UI.WebControls.MultiView viewMain;
		protected System.Web.UI.WebControls.View viewRule;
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
		protected System.Web.UI.WebControls.CheckBox checkEnableProcess;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox textName;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.TextBox textDescription;
		protected System.Web.UI.WebControls.CheckBox checkMultiple;
		protected System.Web.UI.WebControls.Panel panelMultiple;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.DropDownList listBoolean;
		protected System.Web.UI.WebControls.Label labelTrigger;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvPrimaryTrigger;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddTrigger;
		protected System.Web.UI.WebControls.Panel panelSecondary;
		protected System.Web.UI.WebControls.Label labelSecondary;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvSecondaryTriggers;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddSecondary;
		protected System.Web.UI.WebControls.Label labelActions;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvActions;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddAction;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
		protected System.Web.UI.WebControls.View viewAddTrigger;
		protected System.Web.UI.WebControls.Label labelTriggerType;
		protected System.Web.UI.WebControls.DropDownList listTriggerType;
		protected System.Web.UI.WebControls.Label labelTriggerSubType;
		protected System.Web.UI.WebControls.DropDownList listTriggerSubType;
		protected System.Web.UI.WebControls.Label labelTriggerCatalog;
		protected System.Web.UI.WebControls.DropDownList listTriggerCatalog;
		protected System.Web.UI.WebControls.Label labelTriggerDocType;
		protected System.Web.UI.WebControls.DropDownList listTriggerDocType;
		protected System.Web.UI.HtmlControls.HtmlGenericControl hrTriggerSeparator;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvAvailableTriggers;
		protected System.Web.UI.WebControls.TextBox textTriggerFilter;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibTriggerFilter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divTriggerClear;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibTriggerClear;
		protected System.Web.UI.WebControls.CheckBox cbHidePreBuiltTrigger;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddTriggerApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddTriggerCancel;
		protected System.Web.UI.WebControls.View viewAddAction;
		protected System.Web.UI.WebControls.Label labelActionType;
		protected System.Web.UI.WebControls.DropDownList listActionType;
		protected Dravobex.ContentCentral.WebUI.Controls.GridViewWithPageInfo gvAvailableActions;
		protected System.Web.UI.WebControls.TextBox textActionFilter;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibActionFilter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divActionClear;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibActionClear;
		protected System.Web.UI.WebControls.CheckBox cbHidePreBuiltAction;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddActionApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddActionCancel;

		/// <summary>
		/// Form data is read here, before control events are raised. TriggerIsSecondary depends on
		/// it during the event handlers.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// Before the page raises the events, load any posted back data
			PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, this.ClientID);
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Registers a JavaScript function to unselect all available secondary triggers when 
			// the Add Primary Trigger link is clicked in Multiple mode.
			if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.Page.GetType(), "CheckboxToggle")) {
				string js = @"
					var UseMultipleTriggers = false;
	    			    		function CheckboxToggle(currentCheckbox) {
	    			    			if (!UseMultipleTriggers) {
	    			    				var table = document.getElementById('wucWorkflowRuleDetails1_gvAvailableTriggers');
	    			    				if (table) {
	    			    					var checkboxes = table.getElementsByTagName('input');
	    			    					for (var i = 0; i < checkboxes.length; i++)
	    			    						if (checkboxes[i].id.indexOf('checkAddTrigger') > -1 && checkboxes[i] != currentCheckbox)
	    			    						checkboxes[i].checked = false;
	    			    				}
	    			    			}
					}
				";
				this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "CheckboxToggle", js, true);
			}
			// Registers a JavaScript function to move the Clear X buttons to the correct place. Needed because of 
			// two separate DIV's for the Filter text area: one always shows when filter has text, the other is visible
			// on page load so if the filter text is empty you can see how to add text, and filter won't read as "blank" 
			// when you load the page manually.
			this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "FixFilterTextBoxesScript", "fixFilterTextBoxes();", true);

			// The restore step must run before any event handler, because every handler reads and
			// edits these lists. If a ViewState entry is missing, the field keeps its empty
			// default.
			if (IsPostBack) {
				// restore view state values
				if (ViewState[VSPrimaryWorkflowRuleTrigger] != null) {
					PrimaryWorkflowRuleTrigger = ViewState[VSPrimaryWorkflowRuleTrigger] as Trigger;
				}
				if (ViewState[VSWorkflowRuleSecondaryTriggers] != null) {
					WorkflowRuleSecondaryTriggers = ViewState[VSWorkflowRuleSecondaryTriggers] as List<Trigger>;
				}
				if (ViewState[VSWorkflowRuleActions] != null) {
					WorkflowRuleActions = ViewState[VSWorkflowRuleActions] as List<Action>;
				}
				if (ViewState[VSWorkflowRuleAvailableTriggers] != null) {
					WorkflowRuleAvailableTriggers = ViewState[VSWorkflowRuleAvailableTriggers] as List<Trigger>;
				}
				if (ViewState[VSWorkflowRuleAvailableActions] != null) {
					WorkflowRuleAvailableActions = ViewState[VSWorkflowRuleAvailableActions] as List<Action>;
				}
				if (Session[SessionTriggerDetailsIndex] != null) {
					// The casts assume BindTriggerGrid or BindActionGrid stored an int under these
					// keys.
					colTriggerDetailsIndex = (int)Session[SessionTriggerDetailsIndex];
				}
				if (Session[SessionAvailableTriggerDetailsIndex] != null) {
					colAvailableTriggerDetailsIndex = (int)Session[SessionAvailableTriggerDetailsIndex];
				}
				if (Session[SessionActionDetailsIndex] != null) {
					colActionDetailsIndex = (int)Session[SessionActionDetailsIndex];
				}
				if (Session[SessionAvailableActionDetailsIndex] != null) {
					colAvailableActionDetailsIndex = (int)Session[SessionAvailableActionDetailsIndex];
				}
			}

			panelError.Visible = false;

			// The rest of this block runs only on the first request. On postbacks the dropdowns
			// and checkboxes keep their state through ViewState.
			if (!IsPostBack) {
				// set primary rule data
				textName.Text = Rule.Name;
				textDescription.Text = Rule.Description;
				if (IsDocType) {
					DocType docType = new DocType();
					docType.LoadByPrimaryKey(_editDocTypeId);
					labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
					if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description)) {
						labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
					}
					else {
						trCatalogDescription.Visible = false;
					}
					labelDocType.Text = docType.Name;
					if (!String.IsNullOrEmpty(docType.Description)) {
						labelDocTypeDescription.Text = docType.Description;
					}
					else {
						trDocTypeDescription.Visible = false;
					}
				}
				else {
					tableLocation.Visible = false;
				}
				// check sessions
				if (Session["SessionHidePreBuilt"] != null) {
					// The value was stored with bool.ToString(), so Boolean.Parse reads it back.
					// The single session key drives both the trigger and the action checkbox,
					// which always stay in step.
					bool isChecked = Boolean.Parse((string)Session["SessionHidePreBuilt"]);
					cbHidePreBuiltTrigger.Checked = isChecked;
					cbHidePreBuiltAction.Checked = isChecked;
				}
				if (Session["SessionTriggerTextFilter"] != null) {
					string textFilter = (string)Session["SessionTriggerTextFilter"];
					if (!String.IsNullOrEmpty(textFilter)) {
						textTriggerFilter.Text = textFilter;
					}
				}
				if (Session["SessionActionTextFilter"] != null) {
					string textFilter = (string)Session["SessionActionTextFilter"];
					if (!String.IsNullOrEmpty(textFilter)) {
						textActionFilter.Text = textFilter;
					}
				}

				// Fill the trigger type list
				WorkflowTrigger dummyTrigger = new WorkflowTrigger();
				dummyTrigger.AddTriggerTypes();
				foreach (WorkflowTrigger.TriggerType type in dummyTrigger.Types) {
                    listTriggerType.Items.Add(new System.Web.UI.WebControls.ListItem(type.Description, type.Type));
				}
				WorkflowRule.SortList(listTriggerType);
				// Index 0 is always the "all types" entry with an all-zero value.
				// FillTriggerSubTypeList and GetAvailableTriggers test SelectedIndex == 0 rather
				// than the value.
				listTriggerType.Items.Insert(0, new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));
				if (listTriggerType.Items.Count >= 1) {
					listTriggerType.SelectedIndex = 0;
					// check if session has filter type set
					if (Session["SessionTriggerType"] != null) {
						ListItem li = listTriggerType.Items.FindByValue((string)Session["SessionTriggerType"]);
						if (li != null) {
							listTriggerType.SelectedValue = li.Value;
						}
					}
				}
				// Must run after the session type is restored, so the sub type list matches the
				// selected type.
				FillTriggerSubTypeList();

				// Fill the action type list
				WorkflowAction dummyAction = new WorkflowAction();
				// IsDocType is passed so the types listed match the scope that CreateAction later
				// uses.
				dummyAction.AddActionTypes(IsDocType);
				foreach (WorkflowAction.ActionType type in dummyAction.Types) {
					listActionType.Items.Add(new System.Web.UI.WebControls.ListItem(type.ActionDescription, type.Type));
				}
				WorkflowRule.SortList(listActionType);
				listActionType.Items.Insert(0, new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));
				if (listActionType.Items.Count >= 1) {
					listActionType.SelectedIndex = 0;
					// check if session has filter type set
					if (Session["SessionActionType"] != null) {
						ListItem li = listActionType.Items.FindByValue((string)Session["SessionActionType"]);
						if (li != null) {
							listActionType.SelectedValue = li.Value;
						}
					}
				}

				// fill catalog/doc type list - only needed in system admin
				if (IsDocType) {
					labelTriggerCatalog.Visible = false;
					labelTriggerDocType.Visible = false;
					listTriggerCatalog.Visible = false;
					listTriggerDocType.Visible = false;
					hrTriggerSeparator.Visible = false;
				}
				else {
					// Index 0 is "global only" and index 1 is "all catalogs". Real catalogs start
					// at index 2. GetAvailableTriggers and listTriggerCatalog_SelectedIndexChanged
					// depend on this fixed layout.
					listTriggerCatalog.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
					listTriggerCatalog.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));
					CatalogCollection catalogs = new CatalogCollection();
					catalogs.LoadAll();
					foreach (Catalog catalog in catalogs) {
						listTriggerCatalog.Items.Add(new System.Web.UI.WebControls.ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
					}
					if (listTriggerCatalog.Items.Count >= 2) {
						// Defaults to the first real catalog. With the list [Global, All, CatA,
						// CatB], index 2 selects CatA. If there are no catalogs, Count is 2 and
						// index 2 would be out of range.
						listTriggerCatalog.SelectedIndex = 2;
						// check if session has filter catalog set
						if (Session["SessionCatalog"] != null) {
							ListItem li = listTriggerCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
							if (li != null) {
								listTriggerCatalog.SelectedValue = li.Value;
							}
						}
					}
					// The document type list only applies to a specific catalog (index 2 or
					// above).
					if (listTriggerCatalog.SelectedIndex > 1) {
						FillTriggerDocTypeList();
					}
					else {
						labelTriggerDocType.Visible = false;
						listTriggerDocType.Visible = false;
					}
				}

				// set multiple trigger list
				listBoolean.Items.Add(new System.Web.UI.WebControls.ListItem(WorkflowRule.BooleanType.OR.ToString()));
				listBoolean.Items.Add(new System.Web.UI.WebControls.ListItem(WorkflowRule.BooleanType.AND.ToString()));

				if (isNew) {
					// default the trigger and action grids to be empty
					BindTriggerGrid(gvPrimaryTrigger, new List<Trigger>());
					BindTriggerGrid(gvSecondaryTriggers, new List<Trigger>());
					BindActionGrid(gvActions, new List<Action>());
					checkEnableProcess.Checked = true;
				}
				else {
					// set fields
					checkEnableProcess.Checked = Rule.Enabled.Value;
					// A rule is shown in multiple mode when it has more than one rule-trigger row,
					// the primary included.
					checkMultiple.Checked = Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Count > 1;
					listBoolean.SelectedValue = Rule.TriggerBoolean;
					// if it has an existing primary trigger, set primary trigger display to singular
					ibAddTrigger.Visible = false;
					// if it has existing actions, set Add Secondary and Add Actions to visible
					ibAddSecondary.Visible = true;
					ibAddAction.Visible = true;

					LoadTriggersAndActions();
				}
				// Must come after LoadTriggersAndActions, so the primary and secondary triggers
				// already chosen are left out of the available list.
				GetAvailableTriggers();
				GetAvailableActions();
				SetMultipleTriggerVisibility();

				// Be sure the main view is showing
				viewMain.ActiveViewIndex = 0;

				// if outside of form designer don't allow changes
				if (Rule.DisableUIEdit.HasValue) {
					if (Rule.DisableUIEdit.Value) {
						panelMainButtons.Visible = false;
						panelBackButton.Visible = true;
					}
				}
				
				// set focus
				if (isNew) {
					textName.Focus();
				}
			}
			// if there is filter text, show the X button (only on page load; then always visible from javascript)
			divTriggerClear.Visible = !String.IsNullOrEmpty(textTriggerFilter.Text.Trim());
			divActionClear.Visible = !String.IsNullOrEmpty(textActionFilter.Text.Trim());
		}
		/// <summary>
		/// Shows sub types for the selected trigger type. It hides the list when "all types" (index
		/// 0) is selected or when the type has no sub types. In document type scope, sub types
		/// marked global-admin-only are skipped and the document type wording is used.
		/// </summary>
		protected void FillTriggerSubTypeList()
		{
			if (listTriggerType.SelectedIndex == 0) {
				labelTriggerSubType.Visible = false;
				listTriggerSubType.Visible = false;
				return;
			}

			// get the sub-trigger types for this type
			WorkflowTrigger workflowTrigger = new WorkflowTrigger();
			workflowTrigger.AddTriggerTypes();
			List<WorkflowTrigger.TriggerType> triggerSubTypes = workflowTrigger.GetTriggerType(listTriggerType.SelectedValue).SubTypes;
			// if no sub-types, just quit
			if (triggerSubTypes == null) {
				labelTriggerSubType.Visible = false;
				listTriggerSubType.Visible = false;
				return;
			}
			labelTriggerSubType.Visible = true;
			listTriggerSubType.Visible = true;
			// fill the sub-trigger type drop down
			listTriggerSubType.Items.Clear();
			foreach (WorkflowTrigger.TriggerType ttype in triggerSubTypes) {
				string description = ttype.Description;
				// if docType scoped, use doc type name
				if (IsDocType) {
					description = ttype.DocTypeDescription;
					// if display in global scope only, skip
					if (ttype.DisplayInGlobalAdminScopeOnly) {
						continue;
					}
				}
                               listTriggerSubType.Items.Add(new System.Web.UI.WebControls.ListItem(description, ttype.SubType));
			}
			WorkflowRule.SortList(listTriggerSubType);
			// Index 0 is "all sub types". GetAvailableTriggers treats SelectedIndex == 0 as no sub
			// type filter.
			listTriggerSubType.Items.Insert(0, new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_AllSubTypes").ToString(), Guid.Empty.ToString("N")));
			if(listTriggerSubType.Items.Count >= 1)
			{
				listTriggerSubType.SelectedIndex = 0;
				// check if session has subtype set and we haven't posted back (initial page load)
				if(!IsPostBack && Session["SessionTriggerSubType"] != null)
				{
					ListItem li = listTriggerSubType.Items.FindByValue((string)Session["SessionTriggerSubType"]);
					if(li != null)
					{
						listTriggerSubType.SelectedValue = li.Value;
					}
				}
			}
		}
		/// <summary>
		/// Lists the document types of the selected catalog under a leading "all document types"
		/// entry at index 0.
		/// </summary>
		protected void FillTriggerDocTypeList()
		{
			listTriggerDocType.Items.Clear();
			listTriggerDocType.Items.Add(new System.Web.UI.WebControls.ListItem(GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));
			DocTypeCollection docTypes = new DocTypeCollection();
			if(listTriggerCatalog.SelectedIndex > 1)
			{
				docTypes.LoadByCatalogId(new Guid(listTriggerCatalog.SelectedValue));
			}
			foreach(DocType docType in docTypes)
			{
				listTriggerDocType.Items.Add(new System.Web.UI.WebControls.ListItem(docType.Name, docType.Id.Value.ToString("N")));
			}
			if(listTriggerDocType.Items.Count >= 1)
			{
				// Defaults to the first real document type. For example, with [All, DocA] it
				// selects DocA. If the catalog has no document types, Count is 1 and index 1 is
				// out of range.
				listTriggerDocType.SelectedIndex = 1;
				// check if session has subtype set and we haven't posted back (initial page load)
				if(!IsPostBack && Session["SessionDocType"] != null)
				{
					ListItem li = listTriggerDocType.Items.FindByValue((string)Session["SessionDocType"]);
					if(li != null)
					{
						listTriggerDocType.SelectedValue = li.Value;
					}
				}
			}
		}
		protected void listTriggerType_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillTriggerSubTypeList();
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void listTriggerSubType_SelectedIndexChanged(object sender, EventArgs e)
		{
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void listTriggerCatalog_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Global only (0) and all catalogs (1) have no document type filter.
			if (listTriggerCatalog.SelectedIndex == 0 || listTriggerCatalog.SelectedIndex == 1) {
				labelTriggerDocType.Visible = false;
				listTriggerDocType.Visible = false;
			}
			else {
				labelTriggerDocType.Visible = true;
				listTriggerDocType.Visible = true;
				FillTriggerDocTypeList();
			}
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void listTriggerDocType_SelectedIndexChanged(object sender, EventArgs e)
		{
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void listActionType_SelectedIndexChanged(object sender, EventArgs e)
		{
			GetAvailableActions();
			// AvailableActionList filters by the current primary and secondary triggers, so the
			// grid never shows the raw available list.
			BindActionGrid(gvAvailableActions, AvailableActionList);
		}
		/// <summary>
		/// Determines which triggers are available for the current filter options
		/// and posts back references to them in WorkflowRuleAvailableTriggers.
		/// </summary>
		protected void GetAvailableTriggers()
		{
			WorkflowRuleAvailableTriggers = new List<Trigger>();

			WorkflowTriggerCollection availableTriggerCollection = new WorkflowTriggerCollection();
			string triggerFilter = textTriggerFilter.Text.Trim();
			bool hidePreBuilt = cbHidePreBuiltTrigger.Checked;
			// Document type scope
			if (IsDocType) {
				// all type
				if (listTriggerType.SelectedIndex == 0) {
					availableTriggerCollection.LoadCustom(null, _editDocTypeId, false, false, null, null, triggerFilter, hidePreBuilt);
				}
				// all sub types for this type
				else if (listTriggerSubType.SelectedIndex == 0) {
					availableTriggerCollection.LoadCustom(null, _editDocTypeId, false, false, listTriggerType.SelectedValue, null, triggerFilter, hidePreBuilt);
				}
				// specific sub type for this type
				else {
					availableTriggerCollection.LoadCustom(null, _editDocTypeId, false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, triggerFilter, hidePreBuilt);
				}
			}
			// Global only
			else if (listTriggerCatalog.SelectedIndex == 0) {
				// all type
				if (listTriggerType.SelectedIndex == 0) {
					availableTriggerCollection.LoadCustom(null, null, false, true, null, null, triggerFilter, hidePreBuilt);
				}
				// all sub types for this type
				else if (listTriggerSubType.SelectedIndex == 0) {
					availableTriggerCollection.LoadCustom(null, null, false, true, listTriggerType.SelectedValue, null, triggerFilter, hidePreBuilt);
				}
				// specific sub type for this type
				else {
					availableTriggerCollection.LoadCustom(null, null, false, true, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, triggerFilter, hidePreBuilt);
				}
			}
			// All catalogs (global and docType)
			else if (listTriggerCatalog.SelectedIndex == 1) {
				// all type
				if (listTriggerType.SelectedIndex == 0) {
					// When all types are shown under "all catalogs", the third flag is true. When
					// a type is chosen, both flags are false.
					availableTriggerCollection.LoadCustom(null, null, true, false, null, null, triggerFilter, hidePreBuilt);
				}
				// all sub types for this type
				else if (listTriggerSubType.SelectedIndex == 0) {
					availableTriggerCollection.LoadCustom(null, null, false, false, listTriggerType.SelectedValue, null, triggerFilter, hidePreBuilt);
				}
				// specific sub type for this type
				else {
					availableTriggerCollection.LoadCustom(null, null, false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, triggerFilter, hidePreBuilt);
				}
			}
			// Specfic catalog
			else {
				// any document type
				if (listTriggerDocType.SelectedIndex == 0) {
					// all type
					if (listTriggerType.SelectedIndex == 0) {
						availableTriggerCollection.LoadCustom(new Guid(listTriggerCatalog.SelectedValue), null, false, false, null, null, triggerFilter, hidePreBuilt);
					}
					// all sub types for this type
					else if (listTriggerSubType.SelectedIndex == 0) {
						availableTriggerCollection.LoadCustom(new Guid(listTriggerCatalog.SelectedValue), null, false, false, listTriggerType.SelectedValue, null, triggerFilter, hidePreBuilt);
					}
					// specific sub type for this type
					else {
						availableTriggerCollection.LoadCustom(new Guid(listTriggerCatalog.SelectedValue), null, false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, triggerFilter, hidePreBuilt);
					}
				}
				// specific document type
				else {
					// all type
					if (listTriggerType.SelectedIndex == 0) {
						availableTriggerCollection.LoadCustom(null, new Guid(listTriggerDocType.SelectedValue), false, false, null, null, triggerFilter, hidePreBuilt);
					}
					// all sub types for this type
					else if (listTriggerSubType.SelectedIndex == 0) {
						availableTriggerCollection.LoadCustom(null, new Guid(listTriggerDocType.SelectedValue), false, false, listTriggerType.SelectedValue, null, triggerFilter, hidePreBuilt);
					}
					// specific sub type for this type
					else {
						availableTriggerCollection.LoadCustom(null, new Guid(listTriggerDocType.SelectedValue), false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, triggerFilter, hidePreBuilt);
					}
				}
			}
			// Load available triggers
			foreach (WorkflowTrigger trigger in availableTriggerCollection) {
				// check the available triggers against all selected triggers
				if (WorkflowRuleSecondaryTriggers.Find(Trigger.FindByTriggerIdPredicate(trigger.Id.Value)) == null && PrimaryWorkflowRuleTrigger.TriggerId != trigger.Id.Value) {
					WorkflowRuleAvailableTriggers.Add(CreateTrigger(trigger));
				}
			}
			ViewState[VSWorkflowRuleAvailableTriggers] = WorkflowRuleAvailableTriggers;
		}
		/// <summary>
		/// Determines which actions are available for the current filter options
		/// and posts back references to them in WorkflowRuleAvailableActions.
		/// </summary>
		protected void GetAvailableActions()
		{
			WorkflowRuleAvailableActions = new List<Action>();
			
			WorkflowActionCollection availableActionCollection = new WorkflowActionCollection();
			string actionFilter = textActionFilter.Text.Trim();
			bool hidePreBuilt = cbHidePreBuiltAction.Checked;
			// Document type scope
			if (IsDocType) {
				// all type
				if (listActionType.SelectedIndex == 0) {
					// The fifth argument is true only in document type scope.
					availableActionCollection.LoadCustom(null, _editDocTypeId, false, false, true, null, actionFilter, hidePreBuilt);
				}
				// specific type
				else {
					availableActionCollection.LoadCustom(null, _editDocTypeId, false, false, true, listActionType.SelectedValue, actionFilter, hidePreBuilt);
				}
			}
			else {
				if (listActionType.SelectedIndex == 0) {
					availableActionCollection.LoadCustom(null, null, true, false, false, null, actionFilter, hidePreBuilt);
				}
				// specific type
				else {
					availableActionCollection.LoadCustom(null, null, false, false, false, listActionType.SelectedValue, actionFilter, hidePreBuilt);
				}
			}

			// Load available actions
			foreach (WorkflowAction action in availableActionCollection) {
				WorkflowRuleAvailableActions.Add(CreateAction(action));
			}

			ViewState[VSWorkflowRuleAvailableActions] = WorkflowRuleAvailableActions;
		}
		/// <summary>
		/// Checks to see if multiple triggers are supported and
		/// hides/shows panels and changes labels to appropriate
		/// values depending on use of multiple triggers.
		/// </summary>
		protected void SetMultipleTriggerVisibility()
		{
			if (UsesMultipleTriggers) {
				panelMultiple.Visible = true;
				labelTrigger.Text = GetLocalResourceObject("SR_PrimaryTrigger").ToString();
				panelSecondary.Visible = true;
				// if the trigger was added, hide primary Add Trigger
				if (PrimaryWorkflowRuleTrigger.TriggerId != Guid.Empty) {
					ibAddTrigger.Visible = false;
				}
			}
			else {
				panelMultiple.Visible = false;
				labelTrigger.Text = GetLocalResourceObject("SR_Trigger").ToString();
				panelSecondary.Visible = false;
			}
		}
		/// <summary>
		/// Loads any existing triggers and actions for the rule.
		/// </summary>
		protected void LoadTriggersAndActions()
		{
			List<Trigger> tempPrimaryTriggerList = new List<Trigger>();

			if (Rule.PrimaryWorkflowRuleTriggerId.HasValue && Rule.PrimaryWorkflowRuleTriggerId.Value != Guid.Empty) {
				PrimaryWorkflowRuleTrigger = CreateTrigger(Rule.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.UpToWorkflowTriggerByWorkflowTriggerId);
				tempPrimaryTriggerList.Add(PrimaryWorkflowRuleTrigger);
				// bind grid with primary trigger
				BindTriggerGrid(gvPrimaryTrigger, tempPrimaryTriggerList);
			}
			
			// initialize secondary trigger and action lists
			WorkflowRuleSecondaryTriggers = new List<Trigger>();
			// load secondary triggers
			foreach (WorkflowRuleTrigger workflowRuleTrigger in Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId) {
				// The primary trigger is also one of the rule-trigger rows, so it is left out here
				// by TriggerId.
				if (workflowRuleTrigger.WorkflowTriggerId.Value != PrimaryWorkflowRuleTrigger.TriggerId) {
					WorkflowRuleSecondaryTriggers.Add(CreateTrigger(workflowRuleTrigger.UpToWorkflowTriggerByWorkflowTriggerId));
				}
			}

			if (UsesMultipleTriggers) {
				BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
			}
			else {
				BindTriggerGrid(gvPrimaryTrigger, tempPrimaryTriggerList);
			}

			WorkflowRuleActions = new List<Action>();
			WorkflowRuleActionCollection actions = new WorkflowRuleActionCollection();
			// The actions grid is only bound when the ordered load returns rows.
			if (actions.LoadByWorkflowRuleInOrder(Rule.Id.Value)) {
				foreach (WorkflowRuleAction workflowRuleAction in actions) {
					WorkflowRuleActions.Add(CreateAction(workflowRuleAction.UpToWorkflowActionByWorkflowActionId));
				}
				BindActionGrid(gvActions, WorkflowRuleActions);
			}
		}
		/// <summary>
		/// [true] if the rule uses a checkbox to determine if multiple triggers are supported
		/// </summary>
		protected bool UsesMultipleTriggers {
			get {
				return checkMultiple.Checked;
			}
		}
		/// <summary>
		/// [true] if the rule uses a drop-down to determine the triggers' AND/OR combine method is AND
		/// </summary>
		protected bool CombineMethodIsAND {
			get {
				if (listBoolean.SelectedValue == WorkflowRule.BooleanType.AND.ToString()) {
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// [true] if the rule uses a drop-down to determine the triggers' AND/OR combine method is OR
		/// </summary>
		protected bool CombineMethodIsOR {
			get {
				if (listBoolean.SelectedValue == WorkflowRule.BooleanType.OR.ToString()) {
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// [true] if the trigger group being added from the current view is the secondary trigger group
		/// </summary>
		protected bool TriggerIsSecondary {
			get {
				if (PostBackData[IdTriggerGroup] != null) {
					if (PostBackData[IdTriggerGroup] == TriggerGroupType.Secondary.ToString()) {
						return true;
					}
				}
				return false;
			}
		}
		/// <summary>
		/// [true] if all secondary triggers match the primary trigger's scope type and scope object
		/// </summary>
		protected bool AllTriggerScopeObjectsMatch {
			get {
				if (WorkflowRuleSecondaryTriggers.Count == 0) {
					return true;
				}
				foreach (Trigger trigger in WorkflowRuleSecondaryTriggers) {
					if (trigger.ScopeType != PrimaryWorkflowRuleTrigger.ScopeType) {
						return false;
					}
					switch (PrimaryWorkflowRuleTrigger.ScopeType) {
						case WorkflowRule.ScopeType.Catalog:
							if (trigger.CatalogId != PrimaryWorkflowRuleTrigger.CatalogId) {
								return false;
							}
							break;
						case WorkflowRule.ScopeType.DocType:
							if (trigger.DocTypeId != PrimaryWorkflowRuleTrigger.DocTypeId) {
								return false;
							}
							break;
					}
				}
				return true;
			}
		}
		/// <summary>
		/// [true] if all currently selected actions match the scope
		/// </summary>
		protected bool AllActionScopeObjectsMatchPrimaryTrigger {
			get {
				foreach (Action action in WorkflowRuleActions) {
					// if any action is not in the same scope nor all, return false
					if (action.ScopeType != WorkflowRule.ScopeType.Any && action.ScopeType != PrimaryWorkflowRuleTrigger.ScopeType) {
						return false;
					}
					switch (action.ScopeType) {
						case WorkflowRule.ScopeType.Catalog:
							if (action.CatalogId != PrimaryWorkflowRuleTrigger.CatalogId) {
								return false;
							}
							break;
						case WorkflowRule.ScopeType.DocType:
							if (action.DocTypeId != PrimaryWorkflowRuleTrigger.DocTypeId) {
								return false;
							}
							break;
					}
				}
				return true;
			}
		}
		// ------------------ Available Trigger methods -----------------------
		// Writes out the details for each available trigger to the appropriate cell
		// in the trigger grid view and sets its checkbox state.
		protected void gvAvailableTriggers_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow) {
				// load trigger details
				if (colAvailableTriggerDetailsIndex > -1) {
					WorkflowTrigger workflowTrigger = new WorkflowTrigger();
					if (workflowTrigger.LoadByPrimaryKey((e.Row.DataItem as Trigger).TriggerId)) {
						// The cell index comes from colTriggerDetailsIndex, the rule grid's
						// column. The guard above tests the available grid's index.
						workflowTrigger.ActiveTriggerType.RenderAbstractDetails(e.Row.Cells[colTriggerDetailsIndex]);
					}
				}
				// set checkbox state
				CheckBox checkBox = e.Row.FindControl("checkAddTrigger") as CheckBox;
				if (checkBox != null) {
					// The Selected flag restores the tick when paging or refiltering rebinds this
					// grid.
					checkBox.Checked = (e.Row.DataItem as Trigger).Selected;
				}
			}
		}
		// Writes out the details for each available action to the appropriate cell
		// in the action grid view and sets its checkbox state.
		protected void gvAvailableActions_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow) {
				// load action details
				if (colAvailableActionDetailsIndex > -1) {
					WorkflowAction workflowAction = new WorkflowAction();
					if (workflowAction.LoadByPrimaryKey((e.Row.DataItem as Action).ActionId)) {
						// Display in the document type and system areas
						workflowAction.ActiveActionType.RenderAbstractDetails(e.Row.Cells[colAvailableActionDetailsIndex], IsDocType);
					}
				}
				// set checkbox state
				CheckBox checkBox = e.Row.FindControl("checkAddAction") as CheckBox;
				if (checkBox != null) {
					checkBox.Checked = (e.Row.DataItem as Action).Selected;
				}
			}
		}
		// ------------------- Primary Trigger Methods ------------------------
		// Displays the primary trigger details
		protected void gvPrimaryTrigger_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow) {
				if (colTriggerDetailsIndex > -1) {
					WorkflowTrigger workflowTrigger = new WorkflowTrigger();
					if (workflowTrigger.LoadByPrimaryKey(PrimaryWorkflowRuleTrigger.TriggerId)) {
						workflowTrigger.ActiveTriggerType.RenderAbstractDetails(e.Row.Cells[colTriggerDetailsIndex]);
					}
				}
				if (colPrimaryTriggerNameIndex > -1 && !isNew) {
					HyperLink h = new HyperLink();
					h.Style.Add("text-decoration", "none");
					h.Style.Add("color", "#0880cf");
					// Only built for saved rules (!isNew). The link opens the trigger editor in a
					// named window, so repeated clicks reuse one window.
					h.Text = PrimaryWorkflowRuleTrigger.Name;
					h.Target = "ccWorkflowWindow";
					if (IsDocType) {
						h.NavigateUrl = "~/Classic/Admin/Admin.aspx?redirect=Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx?id=" + PrimaryWorkflowRuleTrigger.TriggerId.ToString("N");
					}
					else if (!IsDocType) {
						h.NavigateUrl = "~/Classic/Admin/Admin.aspx?redirect=Workflow/AdminWorkflowTriggerDetails.aspx?id=" + PrimaryWorkflowRuleTrigger.TriggerId.ToString("N");
					}
					h.Visible = true;
					e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Clear();
					e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Add(h);
				}
			}
		}
		protected void gvPrimaryTrigger_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int rowIndex = Convert.ToInt32(e.CommandArgument);
			switch (e.CommandName) {
				// Removing the primary trigger resets everything that depended on it: secondary
				// triggers, actions and the available list. Secondary triggers and actions were
				// filtered against the old primary.
				case "Remove":
					ibAddTrigger.Visible = true;
					ibAddSecondary.Visible = false;
					PrimaryWorkflowRuleTrigger = new Trigger();
					BindTriggerGrid(gvPrimaryTrigger, new List<Trigger>());
					// wipe out secondary triggers
					WorkflowRuleSecondaryTriggers = new List<Trigger>();
					BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
					// reset available triggers list
					GetAvailableTriggers();
					// wipe out existing actions
					WorkflowRuleActions = new List<Action>();
					BindActionGrid(gvActions, WorkflowRuleActions);
					ibAddAction.Visible = false;
					break;
			}
		}
		// ------------------ Secondary Trigger methods -----------------------
		// Displays the secondary trigger details
		protected void gvSecondaryTriggers_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow) {
				if (colTriggerDetailsIndex > -1) {
					WorkflowTrigger workflowTrigger = new WorkflowTrigger();
					if (workflowTrigger.LoadByPrimaryKey(WorkflowRuleSecondaryTriggers[e.Row.RowIndex].TriggerId)) {
						workflowTrigger.ActiveTriggerType.RenderAbstractDetails(e.Row.Cells[colTriggerDetailsIndex]);
					}
				}
				if (colPrimaryTriggerNameIndex > -1 && !isNew) {
					HyperLink h = new HyperLink();
					h.Style.Add("text-decoration", "none");
					h.Style.Add("color", "#0880cf");
					h.Text = (e.Row.DataItem as Trigger).Name;
					h.Target = "ccWorkflowWindow";
					if (IsDocType) {
						h.NavigateUrl = "~/Classic/Admin/Admin.aspx?redirect=Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx?id=" + (e.Row.DataItem as Trigger).TriggerId.ToString("N");
					}
					else if (!IsDocType) {
						h.NavigateUrl = "~/Classic/Admin/Admin.aspx?redirect=Workflow/AdminWorkflowTriggerDetails.aspx?id=" + (e.Row.DataItem as Trigger).TriggerId.ToString("N");
					}
					h.Visible = true;
					e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Clear();
					e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Add(h);
				}
			}
		}
		// Removes rows from grid and data if remove button is pressed.
		protected void gvSecondaryTriggers_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int rowIndex;
			switch (e.CommandName) {
				case "Remove":
					rowIndex = Convert.ToInt32(e.CommandArgument);
					WorkflowRuleSecondaryTriggers.RemoveAt(rowIndex);
					BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
					GetAvailableTriggers();
					// Under OR, actions are only allowed once a secondary trigger exists (see
					// ClearData and ibAddTriggerApply_Click). Emptying the secondary list
					// therefore drops the actions. Under AND they stay, because the primary alone
					// allows actions.
					if (CombineMethodIsOR && WorkflowRuleSecondaryTriggers.Count == 0) {
						// if we are using OR and have removed all of the secondary triggers...
						// ...display no actions and hide AddAction
						WorkflowRuleActions = new List<Action>();
						BindActionGrid(gvActions, WorkflowRuleActions);
						ibAddAction.Visible = false;
					}
					break;
			}
		}
		// ------------------- Action methods ---------------------------
		// Displays the action details
		protected void gvActions_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow) {
				// set up/down button visibility
				ImageButton b = e.Row.FindControl("ibMoveActionUp") as ImageButton;
				b.Visible = true;
				// The first row has no Up button and the last row (WorkflowRuleActions.Count - 1)
				// has no Down button. This assumes every action fits on one page, because RowIndex
				// is counted per page.
				if (e.Row.RowIndex == 0) {
					b.Visible = false;
				}
				b = e.Row.FindControl("ibMoveActionDown") as ImageButton;
				b.Visible = true;
				if (e.Row.RowIndex == WorkflowRuleActions.Count - 1) {
					b.Visible = false;
				}

				if (e.Row.RowType == DataControlRowType.DataRow) {
					if (colActionDetailsIndex > -1) {
						WorkflowAction workflowAction = new WorkflowAction();
						if (workflowAction.LoadByPrimaryKey((e.Row.DataItem as Action).ActionId)) {
							workflowAction.ActiveActionType.RenderAbstractDetails(e.Row.Cells[colActionDetailsIndex], IsDocType);
						}
					}
					if (colPrimaryActionNameIndex > -1 && !isNew) {
						HyperLink h = new HyperLink();
						h.Style.Add("text-decoration", "none");
						h.Style.Add("color", "#0880cf");
						h.Text = (e.Row.DataItem as Action).Name;
						if (IsDocType) {
							h.NavigateUrl = "~/Classic/Admin/Admin.aspx?redirect=Catalogs/Workflow/AdminDocTypeWorkflowActionDetails.aspx?id=" + (e.Row.DataItem as Action).ActionId.ToString("N");
						}
						else if (!IsDocType) {
							h.NavigateUrl = "~/Classic/Admin/Admin.aspx?redirect=Workflow/AdminWorkflowActionDetails.aspx?id=" + (e.Row.DataItem as Action).ActionId.ToString("N");
						}
						h.Target = "ccWorkflowWindow";
						h.Visible = true;
						e.Row.Cells[colPrimaryActionNameIndex].Controls.Clear();
						e.Row.Cells[colPrimaryActionNameIndex].Controls.Add(h);
					}
				}
			}
		}
		// move, remove actions
		protected void gvActions_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			int rowIndex;
			switch (e.CommandName) {
				case "Up":
					rowIndex = Convert.ToInt32(e.CommandArgument);
					// Moving the first row up or the last row down does nothing but rebind. For
					// example, with [A,B,C], Up on index 2 gives [A,C,B].
					if (rowIndex > 0) {
						Action movedAction = WorkflowRuleActions[rowIndex];
						WorkflowRuleActions.RemoveAt(rowIndex);
						WorkflowRuleActions.Insert(rowIndex - 1, movedAction);
					}
					BindActionGrid(gvActions, WorkflowRuleActions);
					break;
				case "Down":
					rowIndex = Convert.ToInt32(e.CommandArgument);
					if (rowIndex < WorkflowRuleActions.Count - 1) {
						Action movedAction = WorkflowRuleActions[rowIndex];
						WorkflowRuleActions.RemoveAt(rowIndex);
						WorkflowRuleActions.Insert(rowIndex + 1, movedAction);
					}
					BindActionGrid(gvActions, WorkflowRuleActions);
					break;
				case "Remove":
					rowIndex = Convert.ToInt32(e.CommandArgument);
					WorkflowRuleActions.RemoveAt(rowIndex);
					BindActionGrid(gvActions, WorkflowRuleActions);
					break;
			}
		}
		// -------------------- Bind Trigger and Action methods -------------------------
		/// <summary>
		/// Builds the trigger grid data source and binds it to the trigger grid
		/// </summary>
		/// <param name="gv">
		/// The gridview to bind
		/// </param>
		/// <param name="triggers">
		/// The list of triggers
		/// </param>
		private void BindTriggerGrid(GridViewWithPageInfo gv, List<Trigger> triggers)
		{
			// build columns if they haven't been built
			if (Array.IndexOf(gv.DataKeyNames, "TriggerId") == -1) {
				BoundField bf = new BoundField();
				bf.DataField = "TriggerId";
				bf.Visible = false;
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "CatalogName";
				bf.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
				if (IsDocType) {
					bf.Visible = false;
				}
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "DocTypeName";
				bf.HeaderText = GetLocalResourceObject("SR_DocumentType").ToString();
				if (IsDocType) {
					bf.Visible = false;
				}
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "Type";
				bf.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				bf.ItemStyle.Font.Bold = true;
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "SubType";
				bf.HeaderText = GetLocalResourceObject("SR_SubType").ToString();
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "Name";
				bf.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				gv.Columns.Add(bf);
				// The shared name index is taken from whichever of the two rule trigger grids is
				// built first. Both grids add the same columns, so the index is the same.
				if (gv == gvPrimaryTrigger || gv == gvSecondaryTriggers) {
					// get index of primary trigger name column collection
					colPrimaryTriggerNameIndex = gv.Columns.IndexOf(bf);
				}

				bf = new BoundField();
				bf.DataField = "Description";
				bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				gv.Columns.Add(bf);
				// if  DEBUG, show additional columns
				if (_ShowDebugColumns) {
					bf = new BoundField();
					bf.DataField = "EventType";
					bf.HeaderText = GetLocalResourceObject("SR_Event").ToString();
					gv.Columns.Add(bf);

					bf = new BoundField();
					bf.DataField = "ObjectType";
					bf.HeaderText = GetLocalResourceObject("SR_Object").ToString();
					gv.Columns.Add(bf);

					bf = new BoundField();
					bf.DataField = "ScopeType";
					bf.HeaderText = GetLocalResourceObject("SR_Scope").ToString();
					gv.Columns.Add(bf);
				}
				TemplateField tf = new TemplateField();
				tf.HeaderText = GetLocalResourceObject("SR_Details").ToString();
				gv.Columns.Add(tf);
				if (gv == gvPrimaryTrigger || gv == gvSecondaryTriggers) {
					colTriggerDetailsIndex = gv.Columns.IndexOf(tf);
					// Session.Add replaces any existing value, so a rebuild updates the stored
					// index.
					Session.Add(SessionTriggerDetailsIndex, colTriggerDetailsIndex);
				}
				else if (gv == gvAvailableTriggers) {
					colAvailableTriggerDetailsIndex = gv.Columns.IndexOf(tf);
					Session.Add(SessionAvailableTriggerDetailsIndex, colAvailableTriggerDetailsIndex);
				}
				// Set primary keys
				gv.DataKeyNames = new string[] { "TriggerId" };
			}

			// Load the data
			gv.DataSource = triggers;
			// DataBind(int) is the grid's own overload and is given the total row count.
			gv.DataBind(triggers.Count);

			if (gv == gvPrimaryTrigger || gv == gvSecondaryTriggers) {
				// Save view states
				ViewState[VSPrimaryWorkflowRuleTrigger] = PrimaryWorkflowRuleTrigger;
				ViewState[VSWorkflowRuleSecondaryTriggers] = WorkflowRuleSecondaryTriggers;
			}

			// Track the trigger filter textbox, in order to get value on postback
			Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibTriggerFilter.UniqueID);
		}
		/// <summary>
		/// Binds the available triggers, based on the IdTriggerGroup hidden field's value.
		/// </summary>
		private void BindAvailableTriggersGrid()
		{
			if (TriggerIsSecondary) {
				// if secondary trigger...
				BindTriggerGrid(gvAvailableTriggers, AvailableSecondaryTriggerList);
				SetTriggerGroup(TriggerGroupType.Secondary);
			}
			else {
				// if primary trigger...
				BindTriggerGrid(gvAvailableTriggers, WorkflowRuleAvailableTriggers);
				SetTriggerGroup(TriggerGroupType.Primary);
			}
		}
		/// <summary>
		/// Builds the action grid data source and binds it to the action grid
		/// </summary>
		/// <param name="gv">
		/// The gridview to bind
		/// </param>
		/// <param name="actions">
		/// The list of actions
		/// </param>
		private void BindActionGrid(GridViewWithPageInfo gv, List<Action> actions)
		{
			// build columns if they haven't been built
			if (Array.IndexOf(gv.DataKeyNames, "ActionId") == -1) {
				BoundField bf = new BoundField();
				bf.DataField = "ActionId";
				bf.Visible = false;
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "CatalogName";
				bf.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
				if (IsDocType) {
					bf.Visible = false;
				}
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "DocTypeName";
				bf.HeaderText = GetLocalResourceObject("SR_DocumentType").ToString();
				if (IsDocType) {
					bf.Visible = false;
				}
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "Type";
				bf.HeaderText = GetLocalResourceObject("SR_Type").ToString();
				bf.ItemStyle.Font.Bold = true;
				gv.Columns.Add(bf);

				bf = new BoundField();
				bf.DataField = "Name";
				bf.HeaderText = GetLocalResourceObject("SR_Name").ToString();
				gv.Columns.Add(bf);
				if (gv == gvActions) {
					// get index of action name column collection
					colPrimaryActionNameIndex = gv.Columns.IndexOf(bf);
				}

				bf = new BoundField();
				bf.DataField = "Description";
				bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				gv.Columns.Add(bf);
				// if  DEBUG, show additional columns
				if (_ShowDebugColumns) {
					bf = new BoundField();
					bf.DataField = "ObjectType";
					bf.HeaderText = GetLocalResourceObject("SR_Object").ToString();
					gv.Columns.Add(bf);

					bf = new BoundField();
					bf.DataField = "ScopeType";
					bf.HeaderText = GetLocalResourceObject("SR_Scope").ToString();
					gv.Columns.Add(bf);
				}
				TemplateField tf = new TemplateField();
				tf.HeaderText = GetLocalResourceObject("SR_Details").ToString();
				gv.Columns.Add(tf);
				if (gv == gvActions) {
					colActionDetailsIndex = gv.Columns.IndexOf(tf);
					Session.Add(SessionActionDetailsIndex, colActionDetailsIndex);
				}
				else if (gv == gvAvailableActions) {
					colAvailableActionDetailsIndex = gv.Columns.IndexOf(tf);
					Session.Add(SessionAvailableActionDetailsIndex, colAvailableActionDetailsIndex);
				}
				// Set primary keys
				gv.DataKeyNames = new string[] { "ActionId" };
			}

			// Load the data
			gv.DataSource = actions;
			gv.DataBind(actions.Count);

			if (gv == gvActions) {
				// Save view state
				ViewState[VSWorkflowRuleActions] = WorkflowRuleActions;
			}
			
			// Track the action filter textbox, in order to get value on postback
			Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibActionFilter.UniqueID);
		}
		// Clear any changes and reset if the checkbox or list changes
		protected void checkMultiple_CheckChanged(object sender, EventArgs e)
		{
			// Changing multiple mode drops the secondary triggers and actions, because the trigger
			// and action filters depend on it.
			ClearData();
		}
		protected void listBoolean_SelectedIndexChanged(object sender, EventArgs e)
		{
			ClearData();
		}
		// Wipes out any secondary triggers and actions. This should be done when these values change.
		protected void ClearData()
		{
			WorkflowRuleSecondaryTriggers = new List<Trigger>();
			BindTriggerGrid(gvSecondaryTriggers, new List<Trigger>());
			// also clear actions
			WorkflowRuleActions = new List<Action>();
			BindActionGrid(gvActions, new List<Action>());
			// reset triggers and actions
			GetAvailableTriggers();
			GetAvailableActions();
			// Add Secondary is shown only after a primary trigger exists.
			if (PrimaryWorkflowRuleTrigger.TriggerId != Guid.Empty) {
				ibAddSecondary.Visible = true;
			}
			// Actions may be added straight after the primary trigger in single mode or under AND.
			// Under OR they wait for a secondary trigger (ibAddTriggerApply_Click shows the button
			// then).
			if (!UsesMultipleTriggers || CombineMethodIsAND) {
				ibAddAction.Visible = true;
			}
			else {
				ibAddAction.Visible = false;
			}
			SetMultipleTriggerVisibility();
		}
		// -------------------- Miscellaneous methods -------------------------------
		/// <summary>
		/// Deselects all of the available triggers
		/// </summary>
		protected void DeselectAvailableTriggers()
		{
			foreach (Trigger trigger in WorkflowRuleAvailableTriggers) {
				trigger.Selected = false;
			}
		}
		/// <summary>
		/// Deselects all of the available actions
		/// </summary>
		protected void DeselectAvailableActions()
		{
			foreach (Action action in WorkflowRuleAvailableActions) {
				action.Selected = false;
			}
		}
		/// <summary>
		/// List of available secondary triggers
		/// </summary>
		private List<Trigger> AvailableSecondaryTriggerList
		{
			get {
				List<Trigger> availableSecondaryTriggerList = new List<Trigger>();
				// Under OR, any trigger with the same object type as the primary is offered. Under
				// AND, Live triggers are never offered. Annotation triggers are always offered.
				// For any other trigger, nothing is offered when the primary is a delete.
				// Otherwise the object type must match, or be Page under a Document primary. The
				// trigger's scope must then be the same as, or wider than, the primary's: document
				// type, then catalog, then global. For example, under a document type primary, a
				// catalog trigger is offered only when its CatalogId matches.
				foreach (Trigger trigger in WorkflowRuleAvailableTriggers) {
					// if CombineMethodIsOR then any trigger with the same object type is available
					if (CombineMethodIsOR && trigger.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType) {
						availableSecondaryTriggerList.Add(trigger);
					}
					// if CombineMethodIsAND then any trigger but one that:
					// - follows events
					// - the primary trigger is a delete and it's not live
					// - the primary trigger is not a delete and it's  that:
					// -- matches the object type and the scope type and scope id
					// --- or one which is scoped to all
					// -- or scoped to catalog or global when the primary trigger is at the doc type level
					else if (CombineMethodIsAND && trigger.EventType != WorkflowTrigger.TriggerType.EventType.Live) {
						if (trigger.ObjectType == WorkflowRule.ObjectType.Boolean) {
							availableSecondaryTriggerList.Add(trigger);
						}
						else if (!PrimaryWorkflowRuleTrigger.IsDelete) {
							if (trigger.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType || (trigger.ObjectType == WorkflowRule.ObjectType.Packet && PrimaryWorkflowRuleTrigger.ObjectType == WorkflowRule.ObjectType.Document)) {
								switch (PrimaryWorkflowRuleTrigger.ScopeType) {
									case WorkflowRule.ScopeType.DocType:
										if (trigger.ScopeType == WorkflowRule.ScopeType.DocType) {
											if (trigger.DocTypeId == PrimaryWorkflowRuleTrigger.DocTypeId) {
												availableSecondaryTriggerList.Add(trigger);
												// This break leaves the switch. The later checks for
												// this trigger are skipped, so it is added only
												// once.
												break;
											}
										}
										if (trigger.ScopeType == WorkflowRule.ScopeType.Catalog) {
											if (trigger.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId) {
												availableSecondaryTriggerList.Add(trigger);
												break;
											}
										}
										if (trigger.ScopeType == WorkflowRule.ScopeType.Global) {
											availableSecondaryTriggerList.Add(trigger);
											break;
										}
										break;
									case WorkflowRule.ScopeType.Catalog:
										if (trigger.ScopeType == WorkflowRule.ScopeType.Catalog) {
											if (trigger.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId) {
												availableSecondaryTriggerList.Add(trigger);
												break;
											}
										}
										if (trigger.ScopeType == WorkflowRule.ScopeType.Global) {
											availableSecondaryTriggerList.Add(trigger);
											break;
										}
										break;
									case WorkflowRule.ScopeType.Global:
										if (trigger.ScopeType == WorkflowRule.ScopeType.Global) {
											availableSecondaryTriggerList.Add(trigger);
											break;
										}
										break;
								}
							}
						}
					}
				}
				return availableSecondaryTriggerList;
			}
		}
		/// <summary>
		/// List of available actions
		/// </summary>
		private List<Action> AvailableActionList
		{
			get {
				// check if any of the triggers are deletes
				bool anyTriggerIsDelete = PrimaryWorkflowRuleTrigger.IsDelete;
				foreach (Trigger trigger in WorkflowRuleSecondaryTriggers) {
					if (trigger.IsDelete) {
						anyTriggerIsDelete = true;
						break;
					}
				}
				// only include an action if:
				// - it matches the primary trigger's object type
				// - it matches what the filter has been set to
				// - it matches the global/catalog/doc type scope if set
				// - the trigger is not a delete or the action is not a delete
				List<Action> availableActions = new List<Action>();
				foreach (Action action  in WorkflowRuleAvailableActions) {
					if (!(action.IsDelete == true && anyTriggerIsDelete == true)) {
						if (PrimaryWorkflowRuleTrigger.ObjectType == WorkflowRule.ObjectType.Document || PrimaryWorkflowRuleTrigger.ObjectType == WorkflowRule.ObjectType.Packet) {
							// For Document or Packet primaries, an action must be scope All with
							// object All, scope All with a matching object, or the same scope and
							// object as the primary.
							if ((action.ScopeType == WorkflowRule.ScopeType.Any && action.ObjectType == WorkflowRule.ObjectType.Any) || (action.ScopeType == WorkflowRule.ScopeType.Any && action.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType) || (action.ScopeType == PrimaryWorkflowRuleTrigger.ScopeType && action.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType)) {
								switch (action.ScopeType) {
									case WorkflowRule.ScopeType.Any:
										// also make sure empty place holders are not loaded
										if (action.CatalogId == Guid.Empty && action.DocTypeId == Guid.Empty) {
											availableActions.Add(action);
										}
										else {
											// Action ids are non-nullable Guids that default to
											// all zero, while the trigger ids are nullable. A
											// trigger with no catalog therefore never equals a
											// bound action.
											if (action.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId && action.DocTypeId == PrimaryWorkflowRuleTrigger.DocTypeId) {
												availableActions.Add(action);
											}
											else if (action.GlobalForCatalogDocTypes) {
												availableActions.Add(action);
											}
										}
										break;
									case WorkflowRule.ScopeType.Global:
										availableActions.Add(action);
										break;
									case WorkflowRule.ScopeType.Catalog:
										if (action.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId) {
											if (CombineMethodIsAND) {
												availableActions.Add(action);
											}
											else if (CombineMethodIsOR && AllTriggerScopeObjectsMatch) {
												availableActions.Add(action);
											}
										}
										break;
									case WorkflowRule.ScopeType.DocType:
										if (action.DocTypeId == PrimaryWorkflowRuleTrigger.DocTypeId) {
											if (CombineMethodIsAND) {
												availableActions.Add(action);
											}
											else if (CombineMethodIsOR && AllTriggerScopeObjectsMatch) {
												availableActions.Add(action);
											}
										}
										break;
								}
							}
						}
						else if (PrimaryWorkflowRuleTrigger.ObjectType == WorkflowRule.ObjectType.Packet) {
							// Page primaries accept Page or All actions, and Document actions only
							// when AllowPacket is set.
							if (action.ObjectType == WorkflowRule.ObjectType.Packet || action.ObjectType == WorkflowRule.ObjectType.Any) {
								availableActions.Add(action);
							}
							else if (action.ObjectType == WorkflowRule.ObjectType.Document) {
								if (action.AllowPacket) {
									availableActions.Add(action);
								}
							}
						}
						else if (action.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType || action.ObjectType == WorkflowRule.ObjectType.Any) {
							availableActions.Add(action);
						}
					}
				}
				return availableActions;
			}
		}
		/// <summary>
		/// Loops through all available triggers and saves any selected
		/// ones to WorkflowRuleAvailableTriggers
		/// </summary>
		protected void SaveSelectedAvailableTriggers()
		{
			for(int x = 0; x < gvAvailableTriggers.Rows.Count; x++)
			{
				GridViewRow gvRow = gvAvailableTriggers.Rows[x];
				if(gvRow.RowType == DataControlRowType.DataRow)
				{
					// If the TriggerId isn't found in both lists, add it if selected, remove if it isn't
					CheckBox checkBox = gvRow.FindControl("checkAddTrigger") as CheckBox;
					if (checkBox != null) {
						Guid triggerId;
						try {
							triggerId = new Guid(gvAvailableTriggers.DataKeys[gvRow.RowIndex].Value.ToString());
						}
						catch {
							continue;
						}
						if(triggerId != Guid.Empty) {
							// Set the select value
							Trigger trigger = WorkflowRuleAvailableTriggers.Find(Trigger.FindByTriggerIdPredicate(triggerId));
							if(trigger != null) {
								trigger.Selected = checkBox.Checked;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Loops through all available actions and saves any selected
		/// ones to WorkflowRuleAvailableActions
		/// </summary>
		protected void SaveSelectedAvailableActions()
		{
			for (int x = 0; x < gvAvailableActions.Rows.Count; x++) {
				GridViewRow gvRow = gvAvailableActions.Rows[x];
				if (gvRow.RowType == DataControlRowType.DataRow) {
					// If the ActionId isn't found in both lists, add it if selected, remove if it isn't
					CheckBox checkBox = gvRow.FindControl("checkAddAction") as CheckBox;
					if (checkBox != null) {
						Guid actionId;
						try {
							actionId = new Guid(gvAvailableActions.DataKeys[gvRow.RowIndex].Value.ToString());
						}
						catch {
							continue;
						}
						if (actionId != Guid.Empty) {
							// Set the select value
							Action action = WorkflowRuleAvailableActions.Find(Action.FindByActionIdPredicate(actionId));
							if (action != null) {
								action.Selected = checkBox.Checked;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Determines which value to use for the TriggerGroupType hidden field.
		/// </summary>
		/// <param name="groupType">
		/// TriggerGroupType.Primary or TriggerGroupType.Secondary
		/// </param>
		protected void SetTriggerGroup(TriggerGroupType groupType)
		{
			HtmlInputHidden hidden = new HtmlInputHidden();
			hidden.ID = IdTriggerGroup;
			hidden.Value = groupType.ToString();
			divMain.Controls.Add(hidden);
			// Check for link to primary trigger add to control javascript function to unselect all of the
			// available secondary trigger checkboxes
			if (groupType == TriggerGroupType.Secondary) {
				// The script key is IdTriggerGroup, so the flag is registered at most once per
				// request.
				this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), IdTriggerGroup, "UseMultipleTriggers = true;", true);
			}
		}
		// --------------------------- View 0 Methods (not used directly) -------------------------
		protected void ibAddTrigger_Click(object sender, ButtonEventArgs e)
		{
			DeselectAvailableTriggers();
			gvAvailableTriggers.PageIndex = 0;
			BindTriggerGrid(gvAvailableTriggers, WorkflowRuleAvailableTriggers);
			SetTriggerGroup(TriggerGroupType.Primary);
			// switch the view
			viewMain.ActiveViewIndex = 1;
		}
		// --------------------------- View 1 Methods (not used directly) -------------------------
		protected void ibAddTriggerApply_Click(object sender, ButtonEventArgs e)
		{
			GridViewWithPageInfo gv = null;
			List<Trigger> gvTriggerList = new List<Trigger>();
			// Secondary selection reads the saved Selected flags, so ticks from other pages count.
			// Primary selection reads only the checkboxes on the current page. If several are
			// ticked, the last one becomes the primary.
			if (TriggerIsSecondary) {
				SaveSelectedAvailableTriggers();
				foreach (Trigger trigger in AvailableSecondaryTriggerList) {
					if (trigger.Selected) {
						WorkflowRuleSecondaryTriggers.Add(trigger);
						gvTriggerList = WorkflowRuleSecondaryTriggers;
						gv = gvSecondaryTriggers;
						// if the primary type has been added, display Add Action
						ibAddAction.Visible = true;
						// remove from available triggers
						WorkflowRuleAvailableTriggers.Remove(trigger);
						// The trigger is removed so it cannot be chosen again. The list is written
						// back at once, because removing it changes the stored list.
						ViewState[VSWorkflowRuleAvailableTriggers] = WorkflowRuleAvailableTriggers;
					}
				}
			}
			else {
				for (int x = 0; x < gvAvailableTriggers.Rows.Count; x++) {
					GridViewRow gvRow = gvAvailableTriggers.Rows[x];
					if (gvRow.RowType == DataControlRowType.DataRow) {
						CheckBox checkBox = gvRow.FindControl("checkAddTrigger") as CheckBox;
						if (checkBox.Checked) {
							Guid triggerId;
							try {
								triggerId = new Guid(gvAvailableTriggers.DataKeys[gvRow.RowIndex].Value.ToString());
							}
							catch {
								continue;
							}
							if (triggerId != Guid.Empty) {
								Trigger trigger = WorkflowRuleAvailableTriggers.Find(Trigger.FindByTriggerIdPredicate(triggerId));
								if (trigger != null) {
									PrimaryWorkflowRuleTrigger = trigger;
									gvTriggerList.Add(trigger);
									gv = gvPrimaryTrigger;
									// if the primary type has been added, hide Add Primary Trigger
									ibAddTrigger.Visible = false;
									ibAddSecondary.Visible = true;
									if (!UsesMultipleTriggers || CombineMethodIsAND) {
										ibAddAction.Visible = true;
									}
									// remove from available triggers
									WorkflowRuleAvailableTriggers.Remove(trigger);
									ViewState[VSWorkflowRuleAvailableTriggers] = WorkflowRuleAvailableTriggers;
								}
							}
						}
					}
				}
			}
			if (gv != null) {
				BindTriggerGrid(gv, gvTriggerList);
			}
			// switch the view
			viewMain.ActiveViewIndex = 0;
		}
		protected void ibAddTriggerCancel_Click(object sender, ButtonEventArgs e)
		{
			// switch the view
			viewMain.ActiveViewIndex = 0;
		}
		protected void ibAddSecondary_Click(object sender, ButtonEventArgs e)
		{
			DeselectAvailableTriggers();
			gvAvailableTriggers.PageIndex = 0;
			BindTriggerGrid(gvAvailableTriggers, AvailableSecondaryTriggerList);
			SetTriggerGroup(TriggerGroupType.Secondary);
			// switch the view
			viewMain.ActiveViewIndex = 1;
		}
		protected void ibAddSecondaryCancel_Click(object sender, ButtonEventArgs e)
		{
			// switch the view
			viewMain.ActiveViewIndex = 0;
		}
		protected void gvAvailableTriggers_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// Only the secondary view keeps ticks across pages. A primary tick is lost on a page
			// change.
			if (TriggerIsSecondary) {
				SaveSelectedAvailableTriggers();
			}
			// Set the index the user clicked
			gvAvailableTriggers.PageIndex = e.NewPageIndex;
			BindAvailableTriggersGrid();
		}
		// --------------------------- View 2 Methods (not used directly) -------------------------
		protected void ibAddAction_Click(object sender, ButtonEventArgs e)
		{
			DeselectAvailableActions();
			gvAvailableActions.PageIndex = 0;
			BindActionGrid(gvAvailableActions, AvailableActionList);
			// switch the view
			viewMain.ActiveViewIndex = 2;
		}
		protected void ibAddActionApply_Click(object sender, ButtonEventArgs e)
		{
			SaveSelectedAvailableActions();
			// Load in all selected actions
			foreach (Action action in WorkflowRuleAvailableActions) {
				if (action.Selected) {
					WorkflowRuleActions.Add(action);
				}
			}
			BindActionGrid(gvActions, WorkflowRuleActions);
			// switch the view
			viewMain.ActiveViewIndex = 0;
		}
		protected void ibAddActionCancel_Click(object sender, ButtonEventArgs e)
		{
			// switch the view
			viewMain.ActiveViewIndex = 0;
		}
		protected void cbHidePreBuiltTrigger_CheckedChanged(object sender, EventArgs e)
		{
			// Both hide-pre-built checkboxes share one session value and are kept equal.
			Session.Add("SessionHidePreBuilt", cbHidePreBuiltTrigger.Checked.ToString());
			cbHidePreBuiltAction.Checked = cbHidePreBuiltTrigger.Checked;
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void cbHidePreBuiltAction_CheckedChanged(object sender, EventArgs e)
		{
			Session.Add("SessionHidePreBuilt", cbHidePreBuiltAction.Checked.ToString());
			cbHidePreBuiltTrigger.Checked = cbHidePreBuiltAction.Checked;
			GetAvailableActions();
			BindActionGrid(gvAvailableActions, AvailableActionList);
		}
		protected void gvAvailableActions_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			SaveSelectedAvailableActions();
			// Set the index the user clicked
			gvAvailableActions.PageIndex = e.NewPageIndex;
			BindActionGrid(gvAvailableActions, AvailableActionList);
		}
		protected void gvSecondaryTriggers_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// Set the index the user clicked
			gvSecondaryTriggers.PageIndex = e.NewPageIndex;
			BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
		}
		protected void gvActions_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// Set the index the user clicked
			gvActions.PageIndex = e.NewPageIndex;
			BindActionGrid(gvActions, WorkflowRuleActions);
		}
		protected void ibTriggerFilter_Click(object sender, ButtonEventArgs e)
		{
			Session.Add("SessionTriggerTextFilter", textTriggerFilter.Text.Trim());
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void ibTriggerClear_Click(object sender, ButtonEventArgs e)
		{
			textTriggerFilter.Text = "";
			// Saves the empty filter, so the next first load does not restore the old text.
			Session.Add("SessionTriggerTextFilter", textTriggerFilter.Text.Trim());
			divTriggerClear.Visible = false;
			GetAvailableTriggers();
			BindAvailableTriggersGrid();
		}
		protected void ibActionFilter_Click(object sender, ButtonEventArgs e)
		{
			Session.Add("SessionActionTextFilter", textActionFilter.Text.Trim());
			GetAvailableActions();
			BindActionGrid(gvAvailableActions, AvailableActionList);
		}
		protected void ibActionClear_Click(object sender, ButtonEventArgs e)
		{
			textActionFilter.Text = "";
			Session.Add("SessionActionTextFilter", textActionFilter.Text.Trim());
			divActionClear.Visible = false;
			GetAvailableActions();
			BindActionGrid(gvAvailableActions, AvailableActionList);
		}
		// -------------------- Main view methods ---------------------------
		public bool IsDocType {
			get; set;
		}
		public WorkflowRule Rule {
			get; set; 
		}
		public Guid _editDocTypeId { get; set; }
		public bool isNew { get; set; }
		public string RedirectLocation { get; set; }

		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// if outside of form designer don't allow changes
			if (Rule.DisableUIEdit.HasValue) {
				// A read-only rule is never saved. Response.Redirect ends the request here.
				if (Rule.DisableUIEdit.Value) {
					Response.Redirect(RedirectLocation);
				}
			}

			// Every rule check throws with a localized message. The catch shows that message in
			// panelError and returns without saving or redirecting.
			try {
				if (String.IsNullOrEmpty(textName.Text)) {
					throw new Exception(GetLocalResourceObject("SR_ProvideName").ToString());
				}

				// At least one trigger is required, primary or secondary.
				if (WorkflowRuleSecondaryTriggers.Count == 0 && PrimaryWorkflowRuleTrigger.TriggerId == Guid.Empty) {
					throw new Exception(GetLocalResourceObject("SR_SelectTrigger").ToString());
				}
				
				if (UsesMultipleTriggers && WorkflowRuleSecondaryTriggers.Count == 0) {
					throw new Exception(GetLocalResourceObject("SR_SelectSecondaryTrigger").ToString());
				}

				if (WorkflowRuleActions.Count == 0) {
					throw new Exception(GetLocalResourceObject("SR_SelectAction").ToString());
				}

				// Only the last action may be a delete. For example, [Move, Delete] passes and
				// [Delete, Move] fails.
				if (WorkflowRuleActions.Count > 1) {
					// check that all delete action types are last in the list
					for (int i = 0; i < WorkflowRuleActions.Count - 1; i++) {
						if (WorkflowRuleActions[i].IsDelete) {
							throw new Exception(GetLocalResourceObject("SR_DeleteMustBeLast").ToString());
						}
					}
				}

				foreach (Trigger secondaryTrigger in WorkflowRuleSecondaryTriggers) {
					// Under AND, a Live trigger may only be primary. This matches
					// AvailableSecondaryTriggerList, which never offers one.
					if (CombineMethodIsAND && secondaryTrigger.EventType == WorkflowTrigger.TriggerType.EventType.Live) {
						throw new Exception(GetLocalResourceObject("SR_LiveCannotBeSecondary").ToString());
					}
				}

				// Save primary workflow rule data
				Rule.Enabled = checkEnableProcess.Checked;
				Rule.Name = textName.Text.Trim();
				Rule.Description = textDescription.Text.Trim();
				if (UsesMultipleTriggers) {
					Rule.TriggerBoolean = listBoolean.SelectedValue;
				}
				else {
					Rule.TriggerBoolean = null;
				}

				// DocTypeId and HideFromDocTypeScope are reset here and set again further down
				// from the triggers and actions. This first save gives a new rule its Id before
				// the child rows are added.
				Rule.DocTypeId = null;
				Rule.HideFromDocTypeScope = false;
				Rule.Save();

				// Get list of existing primary workflow rule trigger IDs
				List<Guid> deleteIdList = new List<Guid>();
				// Starts with every existing rule-trigger row. Rows that are still wanted are
				// removed from this list, and whatever remains is deleted afterwards.
				if (!isNew) {
					foreach (WorkflowRuleTrigger workflowRuleTrigger in Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId) {
						deleteIdList.Add(workflowRuleTrigger.Id.Value);
					}
				}

				// Save primary trigger
				if (PrimaryWorkflowRuleTrigger.TriggerId != Guid.Empty) {
					WorkflowRuleTrigger workflowRuleTrigger = new WorkflowRuleTrigger();
					// An existing row for the same trigger is reused, so its Id and
					// PrimaryWorkflowRuleTriggerId stay stable.
					if (!isNew && workflowRuleTrigger.LoadByWorkflowRuleAndTrigger(Rule.Id.Value, PrimaryWorkflowRuleTrigger.TriggerId)) {
						deleteIdList.Remove(workflowRuleTrigger.Id.Value);
						Rule.PrimaryWorkflowRuleTriggerId = workflowRuleTrigger.Id.Value;
					}
					else {
						workflowRuleTrigger = Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.AddNew();
						workflowRuleTrigger.WorkflowTriggerId = PrimaryWorkflowRuleTrigger.TriggerId;
						// The collection is saved here so the new row has an Id to store in
						// PrimaryWorkflowRuleTriggerId.
						Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Save();
						Rule.PrimaryWorkflowRuleTriggerId = workflowRuleTrigger.Id.Value;
					}
					Rule.Save();
				}

				// Save secondary triggers
				foreach (Trigger secondaryTrigger in WorkflowRuleSecondaryTriggers) {
					WorkflowRuleTrigger workflowRuleTrigger = new WorkflowRuleTrigger();
					if (!isNew && workflowRuleTrigger.LoadByWorkflowRuleAndTrigger(Rule.Id.Value, secondaryTrigger.TriggerId)) {
						deleteIdList.Remove(workflowRuleTrigger.Id.Value);
						continue;
					}
					else {
						workflowRuleTrigger = Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.AddNew();
						workflowRuleTrigger.WorkflowTriggerId = secondaryTrigger.TriggerId;
					}
				}
				// One save writes all new secondary rows.
				Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Save();

				// Remove deprecated triggers
				foreach (Guid deleteId in deleteIdList) {
					WorkflowRuleTrigger deleteTrigger = new WorkflowRuleTrigger();
					if (deleteTrigger.LoadByPrimaryKey(deleteId)) {
						deleteTrigger.MarkAsDeleted();
						deleteTrigger.Save();
					}
				}

				// Save actions
				if (!isNew) {
					// Existing action rows are always deleted and written again, because ItemOrder
					// is rebuilt from the current list.
					Rule.WorkflowRuleActionCollectionByWorkflowRuleId.MarkAllAsDeleted();
					Rule.WorkflowRuleActionCollectionByWorkflowRuleId.Save();
				}
				int itemOrder = 0;
				foreach (Action action in WorkflowRuleActions) {
					WorkflowRuleAction workflowRuleAction = Rule.WorkflowRuleActionCollectionByWorkflowRuleId.AddNew();
					workflowRuleAction.WorkflowActionId = action.ActionId;
					// ItemOrder starts at 1. For [A,B,C] the stored orders are 1, 2, 3.
					itemOrder++;
					workflowRuleAction.ItemOrder = itemOrder;
					if (action.HideFromDocTypeScope) {
						// If any action has HideFromDocTypeScope set, the whole rule is hidden
						// from document type scope.
						Rule.HideFromDocTypeScope = true;
					}
				}
				Rule.WorkflowRuleActionCollectionByWorkflowRuleId.Save();

				// Save Doc Type Id property and save rule workflow if all triggers and actions share the primary trigger's scope
				if (PrimaryWorkflowRuleTrigger.DocTypeId != Guid.Empty && AllTriggerScopeObjectsMatch && AllActionScopeObjectsMatchPrimaryTrigger) {
					Rule.DocTypeId = PrimaryWorkflowRuleTrigger.DocTypeId;
					Rule.Save();
				}
			}
			catch (Exception ex) {
				panelError.Visible = true;
				labelError.Text = ex.Message;
				return;
			}
			// These session values preselect this rule's filters the next time the control is
			// first loaded. When the primary has no catalog, the saved value is "IdGlobal", the
			// value of the global-only entry.
			Session.Add("SessionTriggerType", PrimaryWorkflowRuleTrigger.Type);
			Session.Add("SessionTriggerSubType", PrimaryWorkflowRuleTrigger.SubType);
			if (PrimaryWorkflowRuleTrigger.CatalogId != null) {
				Session.Add("SessionCatalog", PrimaryWorkflowRuleTrigger.CatalogId.Value.ToString("N"));
			}
			else {
				Session.Add("SessionCatalog", "IdGlobal");
			}
			if (PrimaryWorkflowRuleTrigger.DocTypeId != null) {
				Session.Add("SessionDocType", PrimaryWorkflowRuleTrigger.DocTypeId.Value.ToString("N"));
			}
			else {
				Session.Add("SessionDocType", Guid.Empty.ToString("N"));
			}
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
		private Trigger CreateTrigger(WorkflowTrigger trigger)
		{
			// The trigger types must be loaded before GetTriggerType can find this type.
			trigger.AddTriggerTypes();
			WorkflowTrigger.TriggerType tType = trigger.GetTriggerType(trigger.Type);
			string typeDescription = tType.Description;
			// An HTML en dash stands in for a missing sub type in the grid. When there is a sub
			// type, tType becomes the sub type, so the event, object and scope types come from it.
			string subTypeDescription = "&ndash;";
			if (!String.IsNullOrEmpty(trigger.SubType)) {
				tType = tType.GetTriggerSubType(trigger.SubType);
				subTypeDescription = tType.Description;
			}
			Trigger workflowTrigger = new Trigger(trigger.Id.Value, typeDescription, subTypeDescription, trigger.Name, trigger.Description, tType.TriggerEventType, tType.ObjectType, tType.ScopeType, trigger.ActiveTriggerType.IsDelete);
			if (trigger.CatalogId != null) {
				workflowTrigger.CatalogName = trigger.UpToCatalogByCatalogId.Name; ;
				workflowTrigger.CatalogId = trigger.CatalogId.Value;
			}
			if (trigger.DocTypeId != null) {
				workflowTrigger.DocTypeName = trigger.UpToDocTypeByDocTypeId.Name;
				workflowTrigger.DocTypeId = trigger.DocTypeId.Value;
			}
			return workflowTrigger;
		}
		private Action CreateAction(WorkflowAction action)
		{
			// IsDocType must match the flag used in AddActionTypes during OnLoad, so both see the
			// same types.
			action.AddActionTypes(IsDocType);
			WorkflowAction.ActionType aType = action.GetActionType(action.Type);
			Action workflowAction = new Action(action.Id.Value, aType.ActionDescription, action.Name, action.Description, aType.ObjectType, aType.ScopeType, aType.IsDelete, aType.AllowPacket, action.HideFromDocTypeScope.Value);
			if (action.CatalogId != null) {
				workflowAction.CatalogName = action.UpToCatalogByCatalogId.Name;
				workflowAction.CatalogId = action.CatalogId.Value;
			}
			if (action.DocTypeId != null) {
				workflowAction.DocTypeName = action.UpToDocTypeByDocTypeId.Name;
				workflowAction.DocTypeId = action.DocTypeId.Value;
			}
			if (action.GlobalForCatalogDocTypes.Value) {
				workflowAction.GlobalForCatalogDocTypes = true;
			}
			return workflowAction;
		}
		/// <summary>
		/// A helper class for displaying condensed trigger information on the grids
		/// </summary>
		[Serializable()]
		private class Trigger : IEquatable<Trigger>
		{
			public Trigger()
			{

			}
			public Trigger(Guid triggerId, string type, string subType, string name, string description, WorkflowTrigger.TriggerType.EventType eventType, WorkflowRule.ObjectType objectType, WorkflowRule.ScopeType scopeType, bool isDelete)
			{
				TriggerId = triggerId;
				Type = type;
				SubType = subType;
				Name = name;
				Description = description;
				EventType = eventType;
				ObjectType = objectType;
				ScopeType = scopeType;
				IsDelete = isDelete;
			}
			// private variables
			private Guid _Id = Guid.Empty;
			private Guid _TriggerId = Guid.Empty;
			private string _Type = "";
			private string _SubType = "";
			private string _Name = "";
			private string _Description = "";
			private string _CatalogName = "";
			private Guid? _CatalogId;
			private string _DocTypeName = "";
			private Guid? _DocTypeId;
			private bool _IsDelete = false;
			private bool _Selected = false;
			private WorkflowTrigger.TriggerType.EventType _EventType;
			private WorkflowRule.ObjectType _ObjectType;
			private WorkflowRule.ScopeType _ScopeType;
			// public properties
			public Guid Id {
				get {
					return _Id;
				}
				set {
					_Id = value;
				}
			}
			public Guid TriggerId {
				get {
					return _TriggerId;
				}
				set {
					_TriggerId = value;
				}
			}
			public string Type {
				get {
					return _Type;
				}
				set {
					_Type = value;
				}
			}
			public string SubType {
				get {
					return _SubType;
				}
				set {
					_SubType = value;
				}
			}
			public string Name {
				get {
					return _Name;
				}
				set {
					_Name = value;
				}
			}
			public string Description {
				get {
					return _Description;
				}
				set {
					_Description = value;
				}
			}
			public string CatalogName {
				get {
					return _CatalogName;
				}
				set {
					_CatalogName = value;
				}
			}
			public string DocTypeName {
				get {
					return _DocTypeName;
				}
				set {
					_DocTypeName = value;
				}
			}
			public Guid? CatalogId {
				get {
					return _CatalogId;
				}
				set {
					_CatalogId = value;
				}
			}
			public Guid? DocTypeId {
				get {
					return _DocTypeId;
				}
				set {
					_DocTypeId = value;
				}
			}
			public bool IsDelete {
				get {
					return _IsDelete;
				}
				set {
					_IsDelete = value;
				}
			}
			public bool Selected {
				get {
					return _Selected;
				}
				set {
					_Selected = value;
				}
			}
			public WorkflowTrigger.TriggerType.EventType EventType {
				get {
					return _EventType;
				}
				set {
					_EventType = value;
				}
			}
			public WorkflowRule.ObjectType ObjectType {
				get {
					return _ObjectType;
				}
				set {
					_ObjectType = value;
				}
			}
			public WorkflowRule.ScopeType ScopeType {
				get {
					return _ScopeType;
				}
				set {
					_ScopeType = value;
				}
			}
			/// <summary>
			/// Compares by Id when Id is set, otherwise by TriggerId. Id is never set in this
			/// control, so the comparison is always by TriggerId. A null other throws.
			/// </summary>
			public bool Equals(Trigger other) {
				// It would be more efficient if we stored whether we pulled this from the database first.
				if (Id == Guid.Empty) {
					if (TriggerId == other.TriggerId) {
						return true;
					}
				}
				else {
					if (Id == other.Id) {
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// The list methods use this predicate, so lookups go by TriggerId and never by Equals.
			/// </summary>
			public static Predicate<Trigger> FindByTriggerIdPredicate(Guid triggerId) {
				return delegate(Trigger trigger)
				{
					return trigger.TriggerId == triggerId;
				};
			}
		}
		/// <summary>
		/// A helper class for displaying condensed action information on the grids
		/// </summary>
		[Serializable()]
		private class Action : IEquatable<Action>
		{
			// private variables
			private Guid _Id = Guid.Empty;
			private Guid _ActionId = Guid.Empty;
			private string _Type = "";
			private string _Name = "";
			private string _Description = "";
			private string _CatalogName = "";
			private string _DocTypeName = "";
			private Guid _CatalogId = Guid.Empty;
			private Guid _DocTypeId = Guid.Empty;
			private WorkflowRule.ObjectType _ObjectType;
			private WorkflowRule.ScopeType _ScopeType;
			private bool _GlobalForCatalogDocTypes = false;
			private bool _HideFromDocTypeScope = false;
			private bool _IsDelete = false;
			private bool _AllowPacket = false;
			private bool _Selected = false;
			// public properties
			public Action()
			{

			}
			public Action(Guid actionId, string type, string name, string description, WorkflowRule.ObjectType objectType, WorkflowRule.ScopeType scopeType, bool isDelete, bool allowPacket, bool hideFromDocTypeScope)
			{
				ActionId = actionId;
				Type = type;
				Name = name;
				Description = description;
				ObjectType = objectType;
				ScopeType = scopeType;
				IsDelete = isDelete;
				AllowPacket = allowPacket;
				HideFromDocTypeScope = hideFromDocTypeScope;
			}
			public Guid Id {
				get {
					return _Id;
				}
				set {
					_Id = value;
				}
			}
			public Guid ActionId {
				get {
					return _ActionId;
				}
				set {
					_ActionId = value;
				}
			}
			public string Type {
				get {
					return _Type;
				}
				set {
					_Type = value;
				}
			}
			public string Name {
				get {
					return _Name;
				}
				set {
					_Name = value;
				}
			}
			public string Description {
				get {
					return _Description;
				}
				set {
					_Description = value;
				}
			}
			public string CatalogName {
				get {
					return _CatalogName;
				}
				set {
					_CatalogName = value;
				}
			}
			public string DocTypeName {
				get {
					return _DocTypeName;
				}
				set {
					_DocTypeName = value;
				}
			}
			public Guid CatalogId {
				get {
					return _CatalogId;
				}
				set {
					_CatalogId = value;
				}
			}
			public Guid DocTypeId {
				get {
					return _DocTypeId;
				}
				set {
					_DocTypeId = value;
				}
			}
			public WorkflowRule.ObjectType ObjectType {
				get {
					return _ObjectType;
				}
				set {
					_ObjectType = value;
				}
			}
			public WorkflowRule.ScopeType ScopeType {
				get {
					return _ScopeType;
				}
				set {
					_ScopeType = value;
				}
			}
			public bool GlobalForCatalogDocTypes {
				get {
					return _GlobalForCatalogDocTypes;
				}
				set {
					_GlobalForCatalogDocTypes = value;
				}
			}
			public bool HideFromDocTypeScope {
				get {
					return _HideFromDocTypeScope;
				}
				set {
					_HideFromDocTypeScope = value;
				}
			}
			public bool IsDelete {
				get {
					return _IsDelete;
				}
				set {
					_IsDelete = value;
				}
			}
			public bool AllowPacket {
				get {
					return _AllowPacket;
				}
				set {
					_AllowPacket = value;
				}
			}
			public bool Selected {
				get {
					return _Selected;
				}
				set {
					_Selected = value;
				}
			}
			/// <summary>
			/// Same rule as Trigger.Equals: compared by ActionId while Id is all zero.
			/// </summary>
			public bool Equals(Action other)
			{
				// It would be more efficient if we stored whether we pulled this from the database first.
				if (Id == Guid.Empty) {
					if (ActionId == other.ActionId) {
						return true;
					}
				}
				else {
					if (Id == other.Id) {
						return true;
					}
				}
				return false;
			}
			public static Predicate<Action> FindByActionIdPredicate(Guid actionId)
			{
				return delegate(Action action)
				{
					return action.ActionId == actionId;
				};
			}
		}
		/// <summary>
		/// Its name is written to the IdTriggerGroup hidden field and compared as a string in
		/// TriggerIsSecondary, so renaming a member breaks that round trip.
		/// </summary>
		public enum TriggerGroupType : int
		{
			Primary,
			Secondary
		}
	}
}
