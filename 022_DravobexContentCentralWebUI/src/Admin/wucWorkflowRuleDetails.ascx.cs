using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using Infragistics.WebUI.WebDataInput;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.WebUI.Base.Utility;
   
namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class wucWorkflowRuleDetails : System.Web.UI.UserControl
	{
		#region Classes
		
		/// <summary>
		/// Grid row model for one workflow trigger, filled by CreateTrigger from a WorkflowTrigger
		/// entity. It is marked Serializable because whole lists of it are stored in ViewState
		/// between postbacks.
		/// </summary>
		[Serializable]
		private class Trigger : IEquatable<Trigger>
		{
			#region Local member variables
			
			/// <summary>
			/// Falls back to Guid.Empty; while it stays empty, Equals compares by TriggerId
			/// instead.
			/// </summary>
			private System.Guid			_Id = Guid.Empty;
			/// <summary>
			/// Id of the underlying WorkflowTrigger. It is the grid data key, the value matched by
			/// FindByTriggerIdPredicate, and the id written to link rows on save. Guid.Empty on the
			/// primary trigger means no primary has been chosen.
			/// </summary>
			private System.Guid			_TriggerId = Guid.Empty;
			/// <summary>
			/// CreateTrigger stores the display description of the trigger type here, not the type
			/// code used as the value in listTriggerType.
			/// </summary>
			private string				_Type = "";
			/// <summary>
			/// Holds the subtype description, or the placeholder "&amp;ndash;" that CreateTrigger
			/// uses when the trigger has no subtype.
			/// </summary>
			private string				_SubType = "";
            private string              _Name = "";
            private string              _Description = "";
			private string				_CatalogName = "";
			private string				_DocTypeName = "";
			/// <summary>
			/// Null when the trigger is not tied to a catalog. ibApply_Click then stores "IdGlobal"
			/// as the remembered catalog, which is the value of the "global only" filter item.
			/// </summary>
			private Nullable<Guid>		_CatalogId = null;
			private Nullable<Guid>		_DocTypeId = null;
			/// <summary>
			/// Copied from the trigger type's IsDelete flag. While any trigger on the rule has it
			/// set, AvailableActionList leaves out delete actions. Under AND, a delete primary also
			/// blocks secondary candidates whose object type is not Any.
			/// </summary>
			private bool				_IsDelete = false;
			/// <summary>
			/// Picker checkbox state only. SaveSelectedAvailableTriggers sets it so that ticks
			/// survive paging, and DeselectAvailableTriggers clears it each time the picker opens.
			/// </summary>
			private bool				_Selected = false;

            Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.EventType _EventType;
            Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType _ObjectType;
            Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ScopeType _ScopeType;
			
			#endregion

			#region Constructor

			/// <summary>
			/// Gives an empty trigger whose TriggerId is Guid.Empty, which the control reads as "no
			/// primary trigger".
			/// </summary>
			public Trigger()
			{
			}
			
			/// <summary>
			/// Fills only the type-derived fields; CreateTrigger sets the catalog and doc type
			/// fields afterwards when the entity has them.
			/// </summary>
			public Trigger(Guid triggerId, string type, string subType, string name, string description, 
                           Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.EventType eventType,
                           Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType objectType,
                           Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ScopeType scopeType, bool isDelete)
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
			
			#endregion

			#region Public properties

			public Guid Id
			{
				get				{ return this._Id; }
				set				{ this._Id = value; }
			}

			public Guid TriggerId
			{
				get				{ return this._TriggerId; }
				set				{ this._TriggerId = value; }
			}

			public string Type
			{
				get				{ return this._Type; }
				set				{ this._Type = value; }
			}

			public string SubType
			{
				get				{ return this._SubType; }
				set				{ this._SubType = value; }
			}

            public string Name
            {
                get             { return this._Name; }
                set             { this._Name = value; }
            }

            public string Description
            {
                get             { return this._Description; }
                set             { this._Description = value; }
            }

			public string CatalogName
			{
				get				{ return this._CatalogName; }
				set				{ this._CatalogName = value; }
			}

			public string DocTypeName
			{
				get				{ return this._DocTypeName; }
				set				{ this._DocTypeName = value; }
			}

			public System.Nullable<Guid> CatalogId
			{
				get				{ return this._CatalogId; }
				set				{ this._CatalogId = value; }
			}

			public Nullable<Guid> DocTypeId
			{
				get				{ return this._DocTypeId; }
				set				{ this._DocTypeId = value; }
			}

			public bool IsDelete
			{
                get             { return this._IsDelete; }
				set				{ this._IsDelete = value; }
			}

            public bool Selected
            {
                get             { return this._Selected; }
                set             { this._Selected = value; }
            }

            public Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.EventType EventType
            {
                get { return this._EventType; }
                set { this._EventType = value; }
            }
			
            public Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType ObjectType
            {
                get { return this._ObjectType; }
                set { this._ObjectType = value; }
            }

            public Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ScopeType ScopeType
            {
                get { return this._ScopeType; }
                set { this._ScopeType = value; }
            }
			
			#endregion

			#region Public methods

            /// <summary>
            /// Two triggers are equal by Id when this one has an Id, and by TriggerId otherwise.
            /// For example, two rows both with Id empty and the same TriggerId are equal. other is
            /// read directly, so it must not be null.
            /// </summary>
            public bool Equals(Trigger other)
            {
                if (Id == Guid.Empty)
                {
                    if (TriggerId == other.TriggerId)
                        return true;
                }
                else
                {
                    if (Id == other.Id)
                        return true;
                }

                return false;
            }

			#endregion

			#region Public static methods
			
            /// <summary>
            /// Builds a delegate for List.Find and List.FindAll that matches on TriggerId alone,
            /// whatever Id holds.
            /// </summary>
            public static Predicate<Trigger> FindByTriggerIdPredicate(Guid triggerId)
            {
                return delegate(Trigger trigger)
                {
                    return (trigger.TriggerId == triggerId);
                };
            }

			#endregion
		}
		
		/// <summary>
		/// Grid row model for one workflow action, filled by CreateAction. Unlike Trigger, its
		/// catalog and doc type ids are plain Guids, with Guid.Empty meaning none. It is
		/// Serializable so the action lists can live in ViewState.
		/// </summary>
		[Serializable]
		private class Action : IEquatable<Action>
		{
			#region Local member variables
			
			/// <summary>
			/// Stays Guid.Empty unless set; in that case Equals falls back to ActionId.
			/// </summary>
			private System.Guid			_Id = Guid.Empty;
			/// <summary>
			/// Id of the underlying WorkflowAction. It is the data key of the action grids and is
			/// written to WorkflowRuleAction rows in the order of the list.
			/// </summary>
			private System.Guid			_ActionId = Guid.Empty;
			private string				_Type = "";
            private string              _Name = "";
            private string              _Description = "";
			private string				_CatalogName = "";
			private string				_DocTypeName = "";
			/// <summary>
			/// Guid.Empty means no catalog. AvailableActionList accepts a Global action when both
			/// this and DocTypeId are empty.
			/// </summary>
			private Guid				_CatalogId = Guid.Empty;
			private Guid				_DocTypeId = Guid.Empty;
            private Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType _ObjectType;
            private Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ScopeType _ScopeType;
			/// <summary>
			/// When true, a Global-scope action passes AvailableActionList's Global check whatever
			/// its catalog and doc type ids are.
			/// </summary>
			private bool				_GlobalForCatalogDocTypes = false;
            /// <summary>
            /// If any chosen action has this set, ibApply_Click sets the rule's
            /// HideFromDocTypeScope to true.
            /// </summary>
            private bool                _HideFromDocTypeScope = false;
			/// <summary>
			/// A delete action may only be the last action in the list. ibApply_Click rejects any
			/// earlier position, and AvailableActionList hides such actions while a delete trigger
			/// is present.
			/// </summary>
			private bool				_IsDelete = false;
			/// <summary>
			/// Copied from the action type's AllowPacket flag; AvailableActionList reads it when
			/// deciding whether a Document action may be offered for a Packet primary trigger.
			/// </summary>
			private bool				_AllowPacket = false;
            /// <summary>
            /// Picker checkbox state, kept across paging by SaveSelectedAvailableActions and
            /// cleared by DeselectAvailableActions.
            /// </summary>
            private bool                _Selected = false;
			
			#endregion

			#region Constructor

			public Action()
			{
			}
			
            public Action(System.Guid actionId, string type, string name, string description,
                          Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType objectType,
                          Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ScopeType scopeType,
                          bool isDelete, bool allowPacket, bool hideFromDocTypeScope)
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
			
			#endregion

			#region Public properties

			public Guid Id
			{
				get				{ return this._Id; }
				set				{ this._Id = value; }
			}

			public Guid ActionId
			{
				get				{ return this._ActionId; }
				set				{ this._ActionId = value; }
			}

			public string Type
			{
				get				{ return this._Type; }
				set				{ this._Type = value; }
			}

            public string Name
            {
                get             { return this._Name; }
                set             { this._Name = value; }
            }

            public string Description
            {
                get             { return this._Description; }
                set             { this._Description = value; }
            }

			public string CatalogName
			{
				get				{ return this._CatalogName; }
				set				{ this._CatalogName = value; }
			}

			public string DocTypeName
			{
				get				{ return this._DocTypeName; }
				set				{ this._DocTypeName = value; }
			}

			public Guid CatalogId
			{
				get				{ return this._CatalogId; }
				set				{ this._CatalogId = value; }
			}

			public Guid DocTypeId
			{
				get				{ return this._DocTypeId; }
				set				{ this._DocTypeId = value; }
			}

			public Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType ObjectType
			{
                get             { return this._ObjectType; }
				set				{ this._ObjectType = value; }
			}

			public Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ScopeType ScopeType
			{
                get             { return this._ScopeType; }
				set				{ this._ScopeType = value; }
			}

			public bool GlobalForCatalogDocTypes
			{
                get             { return this._GlobalForCatalogDocTypes; }
				set				{ this._GlobalForCatalogDocTypes = value; }
			}

            public bool HideFromDocTypeScope
            {
                get             { return this._HideFromDocTypeScope; }
                set             { this._HideFromDocTypeScope = value; }
            }

			public bool IsDelete
			{
                get             { return this._IsDelete; }
				set				{ this._IsDelete = value; }
			}

			public bool AllowPacket
			{
                get             { return this._AllowPacket; }
				set				{ this._AllowPacket = value; }
			}
            
            public bool Selected
            {
                get             { return this._Selected; }
                set             { this._Selected = value; }
            }

			#endregion

			#region Public methods

            /// <summary>
            /// Same rule as Trigger.Equals: compare by Id when this one has an Id, otherwise by
            /// ActionId. other must not be null.
            /// </summary>
            public bool Equals(Action other)
            {
                if (Id == Guid.Empty)
                {
                    if (ActionId == other.ActionId)
                        return true;
                }
                else
                {
                    if (Id == other.Id)
                        return true;
                }

                return false;
            }

			#endregion

			#region Public static methods
			
            /// <summary>
            /// Delegate for List.Find that matches on ActionId only.
            /// </summary>
            public static Predicate<Action> FindByActionIdPredicate(Guid actionId)
            {
                return delegate(Action action)
                {
                    return (action.ActionId == actionId);
                };
            }
			
			#endregion
		}
        
        /// <summary>
        /// Says which list the trigger picker is filling. SetTriggerGroup writes it into a hidden
        /// input, and TriggerIsSecondary reads it from the next postback.
        /// </summary>
        public enum TriggerGroupType
        {
            Primary,
            Secondary
        }
		
		#endregion
		
        #region Local member variables
        
        /// <summary>
        /// ViewState keys for the rule's chosen triggers and actions and for the current pick
        /// lists. OnLoad restores each one that is present.
        /// </summary>
        private const string VSPrimaryWorkflowRuleTrigger = "VSPrimaryWorkflowRuleTrigger";
        private const string VSWorkflowRuleSecondaryTriggers = "VSWorkflowRuleSecondaryTriggers";
        private const string VSWorkflowRuleActions = "VSWorkflowRuleActions";
        private const string VSWorkflowRuleAvailableTriggers = "VSWorkflowRuleAvailableTriggers";
        private const string VSWorkflowRuleAvailableActions = "VSWorkflowRuleAvailableActions";

        /// <summary>
        /// Session keys for the grids' "details" column indexes. The indexes are computed only when
        /// a grid's columns are first built, so later postbacks read them back from Session.
        /// </summary>
        private const string SessionTriggerDetailsIndex = "SessionTriggerDetailsIndex";
        private const string SessionAvailableTriggerDetailsIndex = "SessionAvailableTriggerDetailsIndex";
        private const string SessionActionDetailsIndex = "SessionActionDetailsIndex";
        private const string SessionAvailableActionDetailsIndex = "SessionAvailableActionDetailsIndex";

        /// <summary>
        /// Used both as the ID of the hidden input added by SetTriggerGroup and as the key
        /// TriggerIsSecondary looks up in PostBackData; it is also the key of the client script
        /// block that enables multi-select.
        /// </summary>
        private const string IdTriggerGroup = "IdTriggerGroup";
        
        /// <summary>
        /// Starts as an empty Trigger, so TriggerId == Guid.Empty until a primary is picked or
        /// loaded.
        /// </summary>
        private Trigger PrimaryWorkflowRuleTrigger = new Trigger();
		/// <summary>
		/// Secondary triggers in the order they were added; the secondary grid indexes into this
		/// list by row index.
		/// </summary>
		private List<Trigger> WorkflowRuleSecondaryTriggers = new List<Trigger>();
		/// <summary>
		/// Chosen actions. Their position in this list becomes each action's ItemOrder on save,
		/// starting at 1.
		/// </summary>
		private List<Action> WorkflowRuleActions = new List<Action>();		        
		/// <summary>
		/// The result of the last GetAvailableTriggers call, minus the primary and secondary
		/// triggers already on the rule.
		/// </summary>
		private List<Trigger> WorkflowRuleAvailableTriggers = new List<Trigger>();		        
		/// <summary>
		/// The result of the last GetAvailableActions call, before AvailableActionList filters it
		/// against the triggers.
		/// </summary>
		private List<Action> WorkflowRuleAvailableActions = new List<Action>();

        /// <summary>
        /// -1 means the column has not been created yet; while it is -1, the RowDataBound handlers
        /// skip rendering details. The primary and secondary trigger grids share
        /// colTriggerDetailsIndex and colPrimaryTriggerNameIndex.
        /// </summary>
        private int colTriggerDetailsIndex = -1;
        private int colAvailableTriggerDetailsIndex = -1;
        private int colActionDetailsIndex = -1;
        private int colAvailableActionDetailsIndex = -1;
        private int colPrimaryTriggerNameIndex = -1;
        private int colPrimaryActionNameIndex = -1;

        /// <summary>
        /// Always false in the code shown. When true, the grids would get extra EventType,
        /// ObjectType and ScopeType columns.
        /// </summary>
        private bool _ShowDebugColumns = false;
        
        /// <summary>
        /// Filled in OnInit from the posted form for this control's ClientID. TriggerIsSecondary
        /// reads the hidden trigger group from it.
        /// </summary>
        private NameValueCollection PostBackData = new NameValueCollection();
		
		#endregion
	
        #region Web Form Designer generated code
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
	#endregion
	
        #region Public properties
		
        /// <summary>
        /// True when editing a rule in a single document type's scope (_editDocTypeId) rather than
        /// in global admin. This choice changes which filters are shown, how triggers and actions
        /// are loaded, and which detail pages the links open.
        /// </summary>
        public bool IsDocType { get; set; }

        /// <summary>
        /// Must be set before OnLoad; the first load reads Rule.Name straight away.
        /// </summary>
        public WorkflowRule Rule { get; set; }
        /// <summary>
        /// Doc type being edited when IsDocType is true; it fixes the scope of every trigger and
        /// action query.
        /// </summary>
        public Guid _editDocTypeId
        { get; set; }
        /// <summary>
        /// True for a rule not yet saved. In that case the grids start empty, the name and detail
        /// links are not shown, and ibApply_Click adds rows without first looking for existing
        /// ones.
        /// </summary>
        public bool isNew
        { get; set; }
        /// <summary>
        /// URL used by Apply, Cancel and Back, and by Apply when the rule cannot be edited.
        /// </summary>
        public string RedirectLocation { get; set; }
        #endregion

        #region Protected methods
		
		/// <summary>
		/// Posted values are captured here, before any event handler runs. The hidden trigger-group
		/// input is added during handlers, so it is not in the control tree when the next request
		/// begins.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			
            PostBackData = Utility.GetPostBackDataForUserControl(Request.Form, this.ClientID);
		}

        /// <summary>
        /// On every request: registers scripts, restores state on postback, hides the error panel
        /// and shows or hides the filter clear buttons. The long block that sets up lists and grids
        /// runs only on the first load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Registered once per page. While UseMultipleTriggers is false, ticking one
            // checkAddTrigger box unticks the others, so only one primary can be picked. The
            // script finds the grid by a fixed client ID, so it only acts when the rendered grid
            // has exactly that ID.
            if (!this.Page.ClientScript.IsClientScriptBlockRegistered(this.Page.GetType(), "CheckboxToggle"))
            {
                string scriptFunction =
                    @"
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
                this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "CheckboxToggle", scriptFunction, true);
            }

            // Queued on every request, postbacks included, so the call runs after each render.
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "FixFilterTextBoxesScript", "fixFilterTextBoxes();", true);

            // Each ViewState entry exists only if an earlier bind or pick-list refresh wrote it; a
            // missing entry leaves the field's empty initial value.
            if (IsPostBack)
            {
                if (this.ViewState[VSPrimaryWorkflowRuleTrigger] != null)
                {
                    PrimaryWorkflowRuleTrigger = this.ViewState[VSPrimaryWorkflowRuleTrigger] as Trigger;
                }

                if (this.ViewState[VSWorkflowRuleSecondaryTriggers] != null)
                {
                    WorkflowRuleSecondaryTriggers = this.ViewState[VSWorkflowRuleSecondaryTriggers] as List<Trigger>;
                }

                if (this.ViewState[VSWorkflowRuleActions] != null)
                {
                    WorkflowRuleActions = this.ViewState[VSWorkflowRuleActions] as List<Action>;
                }

                if (this.ViewState[VSWorkflowRuleAvailableTriggers] != null)
                {
                    WorkflowRuleAvailableTriggers = this.ViewState[VSWorkflowRuleAvailableTriggers] as List<Trigger>;
                }

                if (this.ViewState[VSWorkflowRuleAvailableActions] != null)
                {
                    WorkflowRuleAvailableActions = this.ViewState[VSWorkflowRuleAvailableActions] as List<Action>;
                }

                // These indexes are restored whenever they are present, because grids whose
                // columns already exist skip rebuilding them and so never recompute the index.
                if (Session[SessionTriggerDetailsIndex] != null)
                {
                    colTriggerDetailsIndex = (int)Session[SessionTriggerDetailsIndex];
                }

                if (Session[SessionAvailableTriggerDetailsIndex] != null)
                {
                    colAvailableTriggerDetailsIndex = (int)Session[SessionAvailableTriggerDetailsIndex];
                }

                if (Session[SessionActionDetailsIndex] != null)
                {
                    colActionDetailsIndex = (int)Session[SessionActionDetailsIndex];
                }

                if (Session[SessionAvailableActionDetailsIndex] != null)
                {
                    colAvailableActionDetailsIndex = (int)Session[SessionAvailableActionDetailsIndex];
                }
            }

            // Hidden on each load; ibApply_Click shows it again when a check or save throws.
            panelError.Visible = false;

            if (!IsPostBack)
            {
                textName.Text = Rule.Name;
                textDescription.Text = Rule.Description;

                // In doc type mode, the doc type and its catalog are shown above the form. Each
                // description row is hidden when its description is empty.
                if (IsDocType)
                {
                    DocType docTyp = new DocType();
                    docTyp.LoadByPrimaryKey(_editDocTypeId);

                    labelCatalogName.Text = docTyp.UpToCatalogByCatalogId.Name;
                    if (!string.IsNullOrEmpty(docTyp.UpToCatalogByCatalogId.Description)) labelCatalogDescription.Text = docTyp.UpToCatalogByCatalogId.Description;
                    else trCatalogDescription.Visible = false;

                    labelDocType.Text = docTyp.Name;
                    if (!string.IsNullOrEmpty(docTyp.Description)) labelDocTypeDescription.Text = docTyp.Description;
                    else trDocTypeDescription.Visible = false;
                }
                else
                    tableLocation.Visible = false;

                // The hide-prebuilt handlers store the checkbox as a "True"/"False" string, which
                // is why it is parsed back here. One value drives both checkboxes.
                if (Session["SessionHidePreBuilt"] != null)
                {
                    bool sessionHidePreBuilt = bool.Parse((string)Session["SessionHidePreBuilt"]);
                    cbHidePreBuiltTrigger.Checked = sessionHidePreBuilt;
                    cbHidePreBuiltAction.Checked = sessionHidePreBuilt;
                }

                if (Session["SessionTriggerTextFilter"] != null)
                {
                    string sessionTriggerTextFilter = (string)Session["SessionTriggerTextFilter"];
                    if (!string.IsNullOrEmpty(sessionTriggerTextFilter))
                        textTriggerFilter.Text = sessionTriggerTextFilter;
                }

                if (Session["SessionActionTextFilter"] != null)
                {
                    string sessionActionTextFilter = (string)Session["SessionActionTextFilter"];
                    if (!string.IsNullOrEmpty(sessionActionTextFilter))
                        textActionFilter.Text = sessionActionTextFilter;
                }

                // Fills the trigger type filter from every type WorkflowTrigger knows about, sorts
                // it, then puts an "all types" item first with the empty Guid as its value.
                // Throughout the control, index 0 means "no type filter".
                WorkflowTrigger trigger = new WorkflowTrigger();
                trigger.AddTriggerTypes();

                foreach (WorkflowTrigger.TriggerType triggerType in trigger.Types)
                    listTriggerType.Items.Add(new ListItem(triggerType.Description, triggerType.Type));

                WorkflowRule.SortList(listTriggerType);

                listTriggerType.Items.Insert(0, new ListItem(this.GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

                // Always true after that insert. The last type remembered in Session is selected
                // only if it still matches an item's value.
                if (listTriggerType.Items.Count >= 1)
                {
                    listTriggerType.SelectedIndex = 0;
                    if (Session["SessionTriggerType"] != null)
                    {
                        ListItem triggerType = listTriggerType.Items.FindByValue((string)Session["SessionTriggerType"]);
                        if (triggerType != null)
                            listTriggerType.SelectedValue = triggerType.Value;
                    }
                }

                // Must run after the type selection above, because the subtype list depends on the
                // selected type.
                FillTriggerSubTypeList();

                // Only action types meant for user additions are listed. AddActionTypes takes
                // IsDocType, so doc type mode can give a different set.
                WorkflowAction action = new WorkflowAction();
                action.AddActionTypes(IsDocType);

                foreach (WorkflowAction.ActionType actionType in action.TypesForUserAdditions)
                    listActionType.Items.Add(new ListItem(actionType.ActionDescription, actionType.Type));

                WorkflowRule.SortList(listActionType);

                listActionType.Items.Insert(0, new ListItem(this.GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

                if (listActionType.Items.Count >= 1)
                {
                    listActionType.SelectedIndex = 0;

                    if (Session["SessionActionType"] != null)
                    {
                        ListItem actionType = listActionType.Items.FindByValue((string)Session["SessionActionType"]);
                        if (actionType != null)
                            listActionType.SelectedValue = actionType.Value;
                    }
                }

                // In doc type mode the scope is already fixed to _editDocTypeId, so the catalog
                // and doc type filters are hidden.
                if (IsDocType)
                {
                    labelTriggerCatalog.Visible = false;
                    labelTriggerDocType.Visible = false;
                    listTriggerCatalog.Visible = false;
                    listTriggerDocType.Visible = false;
                    hrTriggerSeparator.Visible = false;
                }
                else
                {
                    // Fixed items first: index 0 is "global only" (value "IdGlobal") and index 1
                    // is "all catalogs" (empty Guid). Each catalog then follows from index 2, with
                    // its id in "N" format. GetAvailableTriggers branches on these indexes.
                    listTriggerCatalog.Items.Add(new ListItem(this.GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
                    listTriggerCatalog.Items.Add(new ListItem(this.GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));

                    CatalogCollection catalogs = new CatalogCollection();
                    catalogs.LoadAll();
                    foreach (Catalog catalog in catalogs)
                        listTriggerCatalog.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));

                    // The two fixed items make this true. The default is index 2, the first real
                    // catalog, unless Session holds a remembered value. For example, "IdGlobal"
                    // saved after a global primary trigger reopens the list on "global only".
                    if (listTriggerCatalog.Items.Count >= 2)
                    {
                        listTriggerCatalog.SelectedIndex = 2;
                        if (Session["SessionCatalog"] != null)
                        {
                            ListItem catalog = listTriggerCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
                            if (catalog != null)
                                listTriggerCatalog.SelectedValue = catalog.Value;
                        }
                    }

                    // The doc type filter only makes sense for one specific catalog (index 2 and
                    // up), so it is hidden for the two fixed choices.
                    if (listTriggerCatalog.SelectedIndex > 1)
                        FillTriggerDocTypeList();
                    else
                    {
                        labelTriggerDocType.Visible = false;
                        listTriggerDocType.Visible = false;
                    }
                }

                // Item text and value are the enum names "OR" and "AND", which CombineMethodIsAND
                // and CombineMethodIsOR compare against. With no explicit choice the first item is
                // selected, so a new rule starts as OR.
                listBoolean.Items.Add(new ListItem(WorkflowRule.BooleanType.OR.ToString()));
                listBoolean.Items.Add(new ListItem(WorkflowRule.BooleanType.AND.ToString()));
             
                // Empty lists are bound on purpose: binding builds the grid columns and records
                // their indexes. New rules start enabled.
                if (isNew)
                {
                    BindTriggerGrid(gvPrimaryTrigger, new List<Trigger>());
                    BindTriggerGrid(gvSecondaryTriggers, new List<Trigger>());
                    BindActionGrid(gvActions, new List<Action>());
                    checkEnableProcess.Checked = true;
                }
                else
                {
                    // Rule.Enabled must have a value here. The rule counts as multi-trigger when
                    // it has more than one trigger link row. The primary add button is hidden on
                    // the assumption that a primary already exists.
                    checkEnableProcess.Checked = Rule.Enabled.Value;
                    checkMultiple.Checked = (Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Count > 1);
                    listBoolean.SelectedValue = Rule.TriggerBoolean;
                    ibAddTrigger.Visible = false;
                    ibAddSecondary.Visible = true;
                    ibAddAction.Visible = true;
                    LoadTriggersAndActions();
                }

                // Runs after LoadTriggersAndActions, so triggers already on the rule are left out
                // of the available list.
                GetAvailableTriggers();
                
                GetAvailableActions();
                
                SetMultipleTriggerVisibility();
                
                viewMain.ActiveViewIndex = 0;
                
                // A rule with DisableUIEdit set to true can only be viewed: Apply and Cancel give
                // way to a single Back button.
                if (Rule.DisableUIEdit.HasValue)
                {
                    if (Rule.DisableUIEdit.Value == true)
                    {
                        panelMainButtons.Visible = false;
                        panelBackButton.Visible = true;
                    }
                }

                if (isNew)
                    textName.Focus();
            }
            // Re-evaluated on every request, so each clear button shows only while its filter text
            // is not blank.
            divTriggerClear.Visible = !String.IsNullOrEmpty(textTriggerFilter.Text.Trim());
            divActionClear.Visible = !String.IsNullOrEmpty(textActionFilter.Text.Trim());
        }
        
        /// <summary>
        /// Rebuilds the subtype filter for the selected type. The filter is hidden when the type is
        /// "all types" (index 0) or the type has no subtype list. The remembered subtype is applied
        /// only on first load; on postbacks the list resets to "all subtypes".
        /// </summary>
        protected void FillTriggerSubTypeList()
        {
            if (listTriggerType.SelectedIndex == 0)
            {
                labelTriggerSubType.Visible = false;
                listTriggerSubType.Visible = false;
                return;
            }

            WorkflowTrigger trigger = new WorkflowTrigger();
            trigger.AddTriggerTypes();
            List<WorkflowTrigger.TriggerType> subTypes = trigger.GetTriggerType(listTriggerType.SelectedValue).SubTypes;

            if (subTypes == null)
            {
                labelTriggerSubType.Visible = false;
                listTriggerSubType.Visible = false;
                return;
            }
            
            labelTriggerSubType.Visible = true;
            listTriggerSubType.Visible = true;
            listTriggerSubType.Items.Clear();

            foreach (WorkflowTrigger.TriggerType triggerSubType in subTypes)
            {
                string description = triggerSubType.Description;
                if (IsDocType)
                {
                    // Doc type mode shows the doc-type wording and leaves out subtypes marked for
                    // global admin only.
                    description = triggerSubType.DocTypeDescription;
                    if (triggerSubType.DisplayInGlobalAdminScopeOnly) continue;
                }

                listTriggerSubType.Items.Add(new ListItem(description, triggerSubType.SubType));
            }

            WorkflowRule.SortList(listTriggerSubType);
            
            // Like the type list, index 0 ("all subtypes", empty Guid) means no subtype filter.
            listTriggerSubType.Items.Insert(0, new ListItem(this.GetLocalResourceObject("SR_AllSubTypes").ToString(), Guid.Empty.ToString("N")));

            if (listTriggerSubType.Items.Count >= 1)
            {
                listTriggerSubType.SelectedIndex = 0;
                if (!IsPostBack && Session["SessionTriggerSubType"] != null)
                {
                    ListItem subType = listTriggerSubType.Items.FindByValue((string)Session["SessionTriggerSubType"]);
                    if (subType != null)
                        listTriggerSubType.SelectedValue = subType.Value;
                }
            }
        }

        /// <summary>
        /// Rebuilds the doc type filter for the selected catalog. Index 0 is "all document types".
        /// If the catalog has any doc types, the first one (index 1) is selected by default, or the
        /// remembered one on first load.
        /// </summary>
        protected void FillTriggerDocTypeList()
        {
            listTriggerDocType.Items.Clear();
            listTriggerDocType.Items.Add(new ListItem(this.GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));

            DocTypeCollection docTypes = new DocTypeCollection();

            // Items from index 2 onward carry catalog ids in "N" format, which the Guid
            // constructor parses. The two fixed items are skipped by this check.
            if (listTriggerCatalog.SelectedIndex > 1)
                docTypes.LoadByCatalogId(new Guid(listTriggerCatalog.SelectedValue));

            foreach (DocType docType in docTypes)
                listTriggerDocType.Items.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));

            if (listTriggerDocType.Items.Count > 1)
            {
                listTriggerDocType.SelectedIndex = 1;
                if (!IsPostBack && Session["SessionDocType"] != null)
                {
                    ListItem docType = listTriggerDocType.Items.FindByValue((string)Session["SessionDocType"]);
                    if (docType != null)
                        listTriggerDocType.SelectedValue = docType.Value;
                }
            }
        }
        
        /// <summary>
        /// The subtype list must be rebuilt before querying, because GetAvailableTriggers reads its
        /// selection. BindAvailableTriggersGrid then shows either the primary or the secondary
        /// list, depending on which group the picker was opened for.
        /// </summary>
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

        /// <summary>
        /// "Global only" and "all catalogs" have no doc type choice, so the doc type filter appears
        /// only for a real catalog.
        /// </summary>
        protected void listTriggerCatalog_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listTriggerCatalog.SelectedIndex == 0 || listTriggerCatalog.SelectedIndex == 1)
            {
                labelTriggerDocType.Visible = false;
                listTriggerDocType.Visible = false;
            }
            else
            {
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

        /// <summary>
        /// Rebinds with AvailableActionList, so the new results are narrowed against the current
        /// triggers before they are shown.
        /// </summary>
        protected void listActionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetAvailableActions();
            
            BindActionGrid(gvAvailableActions, AvailableActionList);
        }
        
        /// <summary>
        /// Reloads the pick list from the filters, choosing one of several LoadCustom shapes. The
        /// arguments, in order, are: catalog id, doc type id, two flags, type, subtype, text filter
        /// and hide-prebuilt. In doc type mode, catalog is null and doc type is _editDocTypeId. In
        /// global mode, the catalog index picks the shape: 0 and 1 set a flag, while a real catalog
        /// passes its id, or passes the selected doc type's id when index is above 0. Type and
        /// subtype are passed only when their index is above 0.
        /// </summary>
        protected void GetAvailableTriggers()
        {
            WorkflowRuleAvailableTriggers = new List<Trigger>();

            WorkflowTriggerCollection triggers = new WorkflowTriggerCollection();
            
            string filter = textTriggerFilter.Text.Trim();
			bool hidePreBuilt = cbHidePreBuiltTrigger.Checked;
			
			if (IsDocType)
			{
				// DOCUMENT TYPE
				if (listTriggerType.SelectedIndex == 0)
				{
					// ALL TYPES
					triggers.LoadCustom(null, this._editDocTypeId, false, false, null, null, filter, hidePreBuilt);
				}
				else
				{
					// Index 0 on the subtype list is "all subtypes", so the subtype argument stays
					// null.
					if (listTriggerSubType.SelectedIndex == 0)
					{
						// ALL SUBTYPES
                        triggers.LoadCustom(null, this._editDocTypeId, false, false, listTriggerType.SelectedValue, null, filter, hidePreBuilt);
					}
					else
					{
						// Both type and subtype codes are passed as their list values.
						triggers.LoadCustom(null, this._editDocTypeId, false, false, listTriggerType.SelectedValue,
                                            listTriggerSubType.SelectedValue, filter, hidePreBuilt);
					}
				}
			}
			else
			{
				// GLOBAL
				if (listTriggerType.SelectedIndex == 0)
				{
					// ALL TYPES
					if (listTriggerCatalog.SelectedIndex == 0)
					{
						// GLOBAL ONLY
						triggers.LoadCustom(null, null, false, true, null, null, filter, hidePreBuilt);
					}
					else if (listTriggerCatalog.SelectedIndex == 1)
					{
						// ALL CATALOGS
						triggers.LoadCustom(null, null, true, false, null, null, filter, hidePreBuilt);
					}
					else
					{
						// GLOBAL AND CATALOG
						if (listTriggerDocType.SelectedIndex == 0)
						{
							// ALL DOC TYPES
							triggers.LoadCustom(new Guid(listTriggerCatalog.SelectedValue), null, false, false, null, null, filter, hidePreBuilt);
						}
						else
						{
							// GLOBAL AND CATALOG AND DOC TYPE
							triggers.LoadCustom(null, new Guid(listTriggerDocType.SelectedValue), false, false, null, null, filter, hidePreBuilt);
						}
					}
				}
				else
				{
					// Same catalog and doc type branching as the all-types case above, now with
					// the selected type code passed. The "all catalogs" branch here passes both
					// flags false.
					if (listTriggerSubType.SelectedIndex == 0)
					{
						// ALL SUBTYPES
						if (listTriggerCatalog.SelectedIndex == 0)
						{
							// GLOBAL ONLY
                            triggers.LoadCustom(null, null, false, true, listTriggerType.SelectedValue, null, filter, hidePreBuilt);
						}
						else if (listTriggerCatalog.SelectedIndex == 1)
						{
							// ALL CATALOGS
							triggers.LoadCustom(null, null, false, false, listTriggerType.SelectedValue, null, filter, hidePreBuilt);
						}
						else
						{
							// GLOBAL AND CATALOG
							if (listTriggerDocType.SelectedIndex == 0)
							{
								// ALL DOC TYPES
								triggers.LoadCustom(new Guid(listTriggerCatalog.SelectedValue), null, false, false, listTriggerType.SelectedValue, null, filter, hidePreBuilt);
							}
							else
							{
								// GLOBAL AND CATALOG AND DOC TYPE
                                triggers.LoadCustom(null, new Guid(listTriggerDocType.SelectedValue), false, false, listTriggerType.SelectedValue, null, filter, hidePreBuilt);
							}
						}
					}
					else
					{
						// GLOBAL
						if (listTriggerCatalog.SelectedIndex == 0)
						{
							// GLOBAL ONLY
							triggers.LoadCustom(null, null, false, true, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, filter, hidePreBuilt);
						}
						else if (listTriggerCatalog.SelectedIndex == 1)
						{
							// ALL CATALOGS
							triggers.LoadCustom(null, null, false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, filter, hidePreBuilt);
						}
						else
						{
							// GLOBAL AND CATALOG
							if (listTriggerDocType.SelectedIndex == 0)
							{
								// ALL DOC TYPES
								triggers.LoadCustom(new Guid(listTriggerCatalog.SelectedValue), null, false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, filter, hidePreBuilt);
							}
							else
							{
								// GLOBAL AND CATALOG AND DOC TYPE
								triggers.LoadCustom(null, new Guid(listTriggerDocType.SelectedValue), false, false, listTriggerType.SelectedValue, listTriggerSubType.SelectedValue, filter, hidePreBuilt);
							}
						}
					}
				}
			}
            
            // Triggers already on the rule are skipped. For example, if the primary has TriggerId
            // X, a loaded trigger with Id X is not offered again, so it cannot be added twice.
            foreach (WorkflowTrigger trigger in triggers)
                if ((WorkflowRuleSecondaryTriggers.Find(Trigger.FindByTriggerIdPredicate((Guid)trigger.Id)) == null)
                    && (PrimaryWorkflowRuleTrigger.TriggerId != (Guid)trigger.Id))
                    WorkflowRuleAvailableTriggers.Add(CreateTrigger(trigger));

            // Stored straight away, because the next postback's handlers look up picker rows by id
            // in this list.
            this.ViewState[VSWorkflowRuleAvailableTriggers] = WorkflowRuleAvailableTriggers;
        }

        /// <summary>
        /// Reloads the action pick list. Arguments, in order: catalog id, doc type id, three flags,
        /// type, text filter and hide-prebuilt. Doc type mode passes _editDocTypeId with the fifth
        /// flag set; global mode sets the third flag only for "all types". Unlike
        /// GetAvailableTriggers, nothing already on the rule is removed from the result.
        /// </summary>
        protected void GetAvailableActions()
        {
            WorkflowRuleAvailableActions = new List<Action>();
            
            WorkflowActionCollection actions = new WorkflowActionCollection();

            string filter = textActionFilter.Text.Trim();
			bool hidePreBuilt = cbHidePreBuiltAction.Checked;
			
			if (IsDocType)
			{
				// DOCUMENT TYPE
				if (listActionType.SelectedIndex == 0)
					actions.LoadCustom(null, this._editDocTypeId, false, false, true, null, filter, hidePreBuilt);
				else
					actions.LoadCustom(null, this._editDocTypeId, false, false, true, listActionType.SelectedValue, filter, hidePreBuilt);
			}
			else
			{
				// GLOBAL
				if (listActionType.SelectedIndex == 0)
					actions.LoadCustom(null, null, true, false, false, null, filter, hidePreBuilt);
				else
					actions.LoadCustom(null, null, false, false, false, listActionType.SelectedValue, filter, hidePreBuilt);
			}
			
            foreach (WorkflowAction action in actions)
                WorkflowRuleAvailableActions.Add(CreateAction(action));

            this.ViewState[VSWorkflowRuleAvailableActions] = WorkflowRuleAvailableActions;
        }
        
        /// <summary>
        /// With multiple triggers, the primary label wording and the secondary panel are shown. The
        /// primary add button stays hidden once a primary exists. Turning multiple off only hides
        /// the panels; ClearData has already emptied the secondary list.
        /// </summary>
        protected void SetMultipleTriggerVisibility()
        {
            if (UsesMultipleTriggers)
            {
                this.panelMultiple.Visible = true;
                this.labelTrigger.Text = this.GetLocalResourceObject("SR_PrimaryTrigger").ToString();
                this.panelSecondary.Visible = true;

                if (PrimaryWorkflowRuleTrigger.TriggerId != Guid.Empty)
                    ibAddTrigger.Visible = false;
            }
            else
            {
                this.panelMultiple.Visible = false;
                this.labelTrigger.Text = this.GetLocalResourceObject("SR_Trigger").ToString();
                this.panelSecondary.Visible = false;
            }
        }
        
        /// <summary>
        /// Fills the primary trigger, secondaries and ordered actions of an existing rule from its
        /// stored rows, then binds their grids. tickets is the one-item list bound to the primary
        /// grid.
        /// </summary>
        protected void LoadTriggersAndActions()
        {
            List<Trigger> tickets = new List<Trigger>();

            // The primary is found through the rule's primary link row and then that row's
            // trigger.
            if (Rule.PrimaryWorkflowRuleTriggerId != null && Rule.PrimaryWorkflowRuleTriggerId != Guid.Empty)
            {
                PrimaryWorkflowRuleTrigger = CreateTrigger(Rule.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.UpToWorkflowTriggerByWorkflowTriggerId);
                tickets.Add(PrimaryWorkflowRuleTrigger);

                BindTriggerGrid(gvPrimaryTrigger, tickets);
            }
            
            WorkflowRuleSecondaryTriggers = new List<Trigger>();

            // Every link row except the primary's becomes a secondary. If the rule has no primary
            // link, PrimaryWorkflowRuleTrigger.TriggerId is empty, so every link is treated as a
            // secondary.
            foreach (WorkflowRuleTrigger trigger in Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId)
                if ((System.Guid)trigger.WorkflowTriggerId != PrimaryWorkflowRuleTrigger.TriggerId)
                    WorkflowRuleSecondaryTriggers.Add(CreateTrigger(trigger.UpToWorkflowTriggerByWorkflowTriggerId));

            // In single-trigger mode the primary grid is bound again, with an empty list if there
            // is no primary, so its columns and ViewState are set either way.
            if (UsesMultipleTriggers)
                BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
            else
                BindTriggerGrid(gvPrimaryTrigger, tickets);

            WorkflowRuleActions = new List<Action>();

            WorkflowRuleActionCollection workflowRuleActions = new WorkflowRuleActionCollection();
            // Actions come back in stored order. When the call returns false, gvActions is not
            // bound on this path.
            if (workflowRuleActions.LoadByWorkflowRuleInOrder((System.Guid)Rule.Id))
            {
                foreach (WorkflowRuleAction workflowRuleAction in workflowRuleActions)
                    WorkflowRuleActions.Add(CreateAction(workflowRuleAction.UpToWorkflowActionByWorkflowActionId));

                BindActionGrid(gvActions, WorkflowRuleActions);
            }
        }

        /// <summary>
        /// Read straight from the checkbox, so it reflects the posted value during postback
        /// handlers.
        /// </summary>
        protected bool UsesMultipleTriggers
        {
            get
            {
                return checkMultiple.Checked;
            }
        }
        
        /// <summary>
        /// True only when "AND" is selected. AND and OR are both tested where it matters, since
        /// callers treat them as separate conditions.
        /// </summary>
        protected bool CombineMethodIsAND
        {
            get
            {
                if (listBoolean.SelectedValue == WorkflowRule.BooleanType.AND.ToString())
                    return true;
                else
                    return false;
            }
        }

        protected bool CombineMethodIsOR
        {
            get
            {
                if (listBoolean.SelectedValue == WorkflowRule.BooleanType.OR.ToString())
                    return true;
                else
                    return false;
            }
        }
        
        /// <summary>
        /// True only when the hidden input from the last render posted back "Secondary". A missing
        /// value or "Primary" both mean the picker is choosing the primary trigger.
        /// </summary>
        protected bool TriggerIsSecondary
        {
            get
            {
                if (PostBackData[IdTriggerGroup] != null)
                    if (PostBackData[IdTriggerGroup] == TriggerGroupType.Secondary.ToString())
                        return true;
                return false;
            }
        }
        
        /// <summary>
        /// True when there are no secondaries, or when every secondary has the primary's ScopeType
        /// and, for Catalog or DocType scope, the same catalog or doc type id. For example, a
        /// primary in DocType scope D with a secondary in DocType D matches; a secondary in Catalog
        /// scope does not. Other scopes need only the ScopeType to match.
        /// </summary>
        protected bool AllTriggerScopeObjectsMatch
        {
            get
            {
                if (WorkflowRuleSecondaryTriggers.Count == 0)
                    return true;

                foreach (Trigger trigger in WorkflowRuleSecondaryTriggers)
                {
                    if (trigger.ScopeType != PrimaryWorkflowRuleTrigger.ScopeType)
                        return false;

                    switch (PrimaryWorkflowRuleTrigger.ScopeType)
                    {
                        case WorkflowRule.ScopeType.Catalog:
                            // Both ids are nullable, so two nulls count as equal.
                            if (trigger.CatalogId != PrimaryWorkflowRuleTrigger.CatalogId)
                                return false;
                                break;
                        case WorkflowRule.ScopeType.DocType:
                            if (trigger.DocTypeId != PrimaryWorkflowRuleTrigger.DocTypeId)
                                return false;
                                break;
                    }
                }
                
                return true;
            }
        }
        
        /// <summary>
        /// Global actions always pass. Any other action must have the primary trigger's ScopeType,
        /// and for Catalog or DocType scope, the primary's id. For example, with a primary in
        /// DocType D, a DocType-D action passes but a Catalog-scope action fails. ibApply_Click
        /// uses this to decide whether the rule can be bound to a doc type.
        /// </summary>
        protected bool AllActionScopeObjectsMatchPrimaryTrigger
        {
            get
            {
                foreach (Action action in WorkflowRuleActions)
                {
                    if (action.ScopeType != WorkflowRule.ScopeType.Global && action.ScopeType != PrimaryWorkflowRuleTrigger.ScopeType)
                        return false;

                    switch (action.ScopeType)
                    {
                        case WorkflowRule.ScopeType.Catalog:
                            // A plain Guid compared with the primary's nullable id: a null primary
                            // id never equals it, not even Guid.Empty.
                            if (action.CatalogId != PrimaryWorkflowRuleTrigger.CatalogId)
                                return false;
                            break;
                        case WorkflowRule.ScopeType.DocType:
                            if (action.DocTypeId != PrimaryWorkflowRuleTrigger.DocTypeId)
                                return false;
                            break;
                    }
                }
                
                return true;
            }
        }

        /// <summary>
        /// Renders trigger details only after the picker's details column index is known; each
        /// row's WorkflowTrigger is loaded by TriggerId for this. The checkbox is set from
        /// Selected, so ticks made on other pages reappear when paging back.
        /// </summary>
        protected void gvAvailableTriggers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (colAvailableTriggerDetailsIndex > -1)
                {
                    WorkflowTrigger trigger = new WorkflowTrigger();
                    if (trigger.LoadByPrimaryKey((e.Row.DataItem as Trigger).TriggerId))
                        trigger.ActiveTriggerType.RenderAbstractDetails(e.Row.Cells[colTriggerDetailsIndex]);
                }

                CheckBox checkSelected = e.Row.FindControl("checkAddTrigger") as CheckBox;
                if (checkSelected != null)
                    checkSelected.Checked = (e.Row.DataItem as Trigger).Selected;
            }
        }

        /// <summary>
        /// Same pattern for the action picker: details are loaded per row by ActionId and rendered
        /// with IsDocType, and the checkbox is restored from Selected.
        /// </summary>
        protected void gvAvailableActions_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (colAvailableActionDetailsIndex > -1)
                {
                    WorkflowAction action = new WorkflowAction();
                    if (action.LoadByPrimaryKey((e.Row.DataItem as Action).ActionId))
                        action.ActiveActionType.RenderAbstractDetails(e.Row.Cells[colAvailableActionDetailsIndex], IsDocType);
                }

                CheckBox checkSelected = e.Row.FindControl("checkAddAction") as CheckBox;
                if (checkSelected != null)
                    checkSelected.Checked = (e.Row.DataItem as Action).Selected;
            }
        }

        /// <summary>
        /// The primary grid shows at most one row, so details come from PrimaryWorkflowRuleTrigger
        /// rather than from the row's data item.
        /// </summary>
        protected void gvPrimaryTrigger_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (colTriggerDetailsIndex > -1)
                {
                    WorkflowTrigger trigger = new WorkflowTrigger();
                    if (trigger.LoadByPrimaryKey(PrimaryWorkflowRuleTrigger.TriggerId))
                        trigger.ActiveTriggerType.RenderAbstractDetails(e.Row.Cells[colTriggerDetailsIndex]);
                }

                // For saved rules only, the name cell is replaced by a link to the trigger's
                // detail page. The link opens in the window named "ccWorkflowWindow", and the doc
                // type or global admin page is chosen from IsDocType.
                if (colPrimaryTriggerNameIndex > -1 && !isNew)
                {
                    HyperLink hlTrigger = new HyperLink();
                    hlTrigger.Style.Add("text-decoration", "none");
                    hlTrigger.Style.Add("color", "#0880cf");
                    hlTrigger.Text = PrimaryWorkflowRuleTrigger.Name;
                    hlTrigger.Target = "ccWorkflowWindow";
                    if(IsDocType)
                        hlTrigger.NavigateUrl = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx?id=" + PrimaryWorkflowRuleTrigger.TriggerId.ToString("N");
                    else if(!IsDocType)
                        hlTrigger.NavigateUrl = "~/Admin/Workflow/AdminWorkflowTriggerDetails.aspx?id=" + PrimaryWorkflowRuleTrigger.TriggerId.ToString("N");
                    hlTrigger.Visible = true;
                    e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Clear();
                    e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Add(hlTrigger);
                }
            }
        }

        /// <summary>
        /// Removing the primary also drops all secondaries and actions, because both are checked
        /// against the primary. The add button then changes back to "add primary", and actions stay
        /// hidden until a new primary is picked.
        /// </summary>
        protected void gvPrimaryTrigger_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index = Convert.ToInt32(e.CommandArgument);

            switch (e.CommandName)
            {
                case "Remove":

                    ibAddTrigger.Visible = true;
                    ibAddSecondary.Visible = false;

                    PrimaryWorkflowRuleTrigger = new Trigger();
                    BindTriggerGrid(gvPrimaryTrigger, new List<Trigger>());
                    
                    WorkflowRuleSecondaryTriggers = new List<Trigger>();
                    BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);

                    // Must run after the primary and secondaries are reset, so that the removed
                    // triggers show up as available again.
                    GetAvailableTriggers();

                    WorkflowRuleActions = new List<Action>();
                    BindActionGrid(gvActions, WorkflowRuleActions);
                    ibAddAction.Visible = false;

                    break;
            }
        }

        /// <summary>
        /// Same layout as the primary grid, which is why the shared column indexes apply. Details
        /// are looked up by row index in WorkflowRuleSecondaryTriggers, while the link uses the
        /// bound data item.
        /// </summary>
        protected void gvSecondaryTriggers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (colTriggerDetailsIndex > -1)
                {
                    WorkflowTrigger trigger = new WorkflowTrigger();
                    if (trigger.LoadByPrimaryKey(WorkflowRuleSecondaryTriggers[e.Row.RowIndex].TriggerId))
                        trigger.ActiveTriggerType.RenderAbstractDetails(e.Row.Cells[colTriggerDetailsIndex]);
                }

                if (colPrimaryTriggerNameIndex > -1 && !isNew)
                {
                    HyperLink hlTrigger = new HyperLink();
                    hlTrigger.Style.Add("text-decoration", "none");
                    hlTrigger.Style.Add("color", "#0880cf");
                    hlTrigger.Text = (e.Row.DataItem as Trigger).Name;
                    hlTrigger.Target = "ccWorkflowWindow";
                    if (IsDocType)
                        hlTrigger.NavigateUrl = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx?id=" + (e.Row.DataItem as Trigger).TriggerId.ToString("N");
                    else if (!IsDocType)
                        hlTrigger.NavigateUrl = "~/Admin/Workflow/AdminWorkflowTriggerDetails.aspx?id=" + (e.Row.DataItem as Trigger).TriggerId.ToString("N");
                    hlTrigger.Visible = true;
                    e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Clear();
                    e.Row.Cells[colPrimaryTriggerNameIndex].Controls.Add(hlTrigger);
                }
            }
        }

        /// <summary>
        /// Removes by the row index passed as the command argument, rebinds (which also persists
        /// the list), then reloads the pick list so the removed trigger can be picked again.
        /// </summary>
        protected void gvSecondaryTriggers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index;
            
            switch (e.CommandName)
            {
                case "Remove":
                    
                    index = Convert.ToInt32(e.CommandArgument);
                    
                    WorkflowRuleSecondaryTriggers.RemoveAt(index);
                    BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
                    
                    GetAvailableTriggers();
                    
                    // Under OR with multiple triggers, actions are only offered once a secondary
                    // exists (see ibAddTriggerApply_Click and ClearData). Removing the last
                    // secondary therefore also clears the actions and hides the add-action button.
                    if (CombineMethodIsOR && WorkflowRuleSecondaryTriggers.Count == 0)
                    {
                        WorkflowRuleActions = new List<Action>();
                        BindActionGrid(gvActions, WorkflowRuleActions);
                        ibAddAction.Visible = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// Hides "up" on the first row and "down" on the last row of the action list. For example,
        /// with three actions, row 0 has no "up" and row 2 has no "down".
        /// </summary>
        protected void gvActions_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ImageButton moveUp = e.Row.FindControl("ibMoveActionUp") as ImageButton;
                moveUp.Visible = true;
                if (e.Row.RowIndex == 0)
                    moveUp.Visible = false;

                ImageButton moveDown = e.Row.FindControl("ibMoveActionDown") as ImageButton;
                moveDown.Visible = true;
                if (e.Row.RowIndex == (WorkflowRuleActions.Count - 1))
                    moveDown.Visible = false;
                
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    if (colActionDetailsIndex > -1)
                    {
                        WorkflowAction action = new WorkflowAction();
                        if (action.LoadByPrimaryKey((e.Row.DataItem as Action).ActionId))
                            action.ActiveActionType.RenderAbstractDetails(e.Row.Cells[colActionDetailsIndex], IsDocType);
                    }

                    // Saved rules only: the action name becomes a link to the doc type or global
                    // action detail page, opened in "ccWorkflowWindow".
                    if (colPrimaryActionNameIndex > -1 && !isNew)
                    {
                        HyperLink hlAction = new HyperLink();
                        hlAction.Style.Add("text-decoration", "none");
                        hlAction.Style.Add("color", "#0880cf");
                        hlAction.Text = (e.Row.DataItem as Action).Name;
                        if(IsDocType)
                            hlAction.NavigateUrl = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActionDetails.aspx?id=" + (e.Row.DataItem as Action).ActionId.ToString("N");
                        else if(!IsDocType)
                            hlAction.NavigateUrl = "~/Admin/Workflow/AdminWorkflowActionDetails.aspx?id=" + (e.Row.DataItem as Action).ActionId.ToString("N");
                        hlAction.Target = "ccWorkflowWindow";
                        hlAction.Visible = true;
                        e.Row.Cells[colPrimaryActionNameIndex].Controls.Clear();
                        e.Row.Cells[colPrimaryActionNameIndex].Controls.Add(hlAction);
                    }
                }
            }
        }

        /// <summary>
        /// Reorders or removes actions by the row index in the command argument, then rebinds,
        /// which also writes the list to ViewState. Order matters because it becomes ItemOrder on
        /// save, and a delete action must end up last.
        /// </summary>
        protected void gvActions_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index;
            
            switch (e.CommandName)
            {
                case "Up":
                    
                    // For example, [A,B,C] with "Up" on index 2: C is removed, giving [A,B], then
                    // inserted at 1, giving [A,C,B]. Index 0 is left as it is.
                    index = Convert.ToInt32(e.CommandArgument);
                    if (index > 0)
                    {
                        Action action = WorkflowRuleActions[index];
                        WorkflowRuleActions.RemoveAt(index);
                        WorkflowRuleActions.Insert(index - 1, action);
                    }
                    BindActionGrid(gvActions, WorkflowRuleActions);

                    break;
                
                case "Down":
                    
                    // For example, [A,B,C] with "Down" on index 0 gives [B,A,C]; the last index is
                    // left as it is.
                    index = Convert.ToInt32(e.CommandArgument);
                    if (index < WorkflowRuleActions.Count - 1)
                    {
                        Action action = WorkflowRuleActions[index];
                        WorkflowRuleActions.RemoveAt(index);
                        WorkflowRuleActions.Insert(index + 1, action);
                    }
                    BindActionGrid(gvActions, WorkflowRuleActions);

                    break;
                
                case "Remove":
                    
                    index = Convert.ToInt32(e.CommandArgument);
                    WorkflowRuleActions.RemoveAt(index);
                    BindActionGrid(gvActions, WorkflowRuleActions);

                    break;
            }
        }
        
        /// <summary>
        /// Builds a trigger grid's columns the first time it is bound, then binds the given list.
        /// "TriggerId" missing from DataKeyNames is the sign that columns have not been added yet;
        /// DataKeyNames is set at the end, so later binds skip this block.
        /// </summary>
        private void BindTriggerGrid(GridViewWithPageInfo gv, List<Trigger> triggers)
        {
            if (Array.IndexOf(gv.DataKeyNames, "TriggerId") == -1)
            {
                BoundField boundField;
                
                boundField = new BoundField();
                    boundField.DataField = "TriggerId";
                    boundField.Visible = false;
                    gv.Columns.Add(boundField);
                
                boundField = new BoundField();
                    boundField.DataField = "CatalogName";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Catalog").ToString();
                    // In doc type mode every trigger is in the same scope, so the catalog and doc
                    // type columns are hidden rather than left out, keeping later column indexes
                    // the same.
                    if (IsDocType) boundField.Visible = false;
                    gv.Columns.Add(boundField);

                boundField = new BoundField();
                    boundField.DataField = "DocTypeName";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_DocumentType").ToString();
                    if (IsDocType) boundField.Visible = false;
                    gv.Columns.Add(boundField);

                boundField = new BoundField();
                    boundField.DataField = "Type";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Type").ToString();
                    boundField.ItemStyle.Font.Bold = true;
                    gv.Columns.Add(boundField);

				boundField = new BoundField();
					boundField.DataField = "SubType";
					boundField.HeaderText = this.GetLocalResourceObject("SR_SubType").ToString();
					gv.Columns.Add(boundField);

                boundField = new BoundField();
                    boundField.DataField = "Name";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Name").ToString();
                    gv.Columns.Add(boundField);

                // boundField still points at the Name column here; its index must be taken before
                // the variable is reused for Description.
                if (gv == gvPrimaryTrigger || gv == gvSecondaryTriggers)
                {
                    colPrimaryTriggerNameIndex = gv.Columns.IndexOf(boundField);
                }

                boundField = new BoundField();
                    boundField.DataField = "Description";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Description").ToString();
                    gv.Columns.Add(boundField);

                if (_ShowDebugColumns)
                {
                    boundField = new BoundField();
                        boundField.DataField = "EventType";
                        boundField.HeaderText = this.GetLocalResourceObject("SR_Event").ToString();
                        gv.Columns.Add(boundField);

                    boundField = new BoundField();
                        boundField.DataField = "ObjectType";
                        boundField.HeaderText = this.GetLocalResourceObject("SR_Object").ToString();
                        gv.Columns.Add(boundField);

                    boundField = new BoundField();
                        boundField.DataField = "ScopeType";
                        boundField.HeaderText = this.GetLocalResourceObject("SR_Scope").ToString();
                        gv.Columns.Add(boundField);
                }
                
                TemplateField templateField;
                
                templateField = new TemplateField();
                    templateField.HeaderText = this.GetLocalResourceObject("SR_Details").ToString();
                    gv.Columns.Add(templateField);

                // The details column is the last one added, so its index depends on whether the
                // debug columns were included. It is cached in Session for later postbacks.
                if (gv == gvPrimaryTrigger || gv == gvSecondaryTriggers)
                {
                    colTriggerDetailsIndex = gv.Columns.IndexOf(templateField);
                    Session.Add(SessionTriggerDetailsIndex, colTriggerDetailsIndex);
                }
                else if (gv == gvAvailableTriggers)
                {
                    colAvailableTriggerDetailsIndex = gv.Columns.IndexOf(templateField);
                    Session.Add(SessionAvailableTriggerDetailsIndex, colAvailableTriggerDetailsIndex);
                }

                gv.DataKeyNames = new string[] { "TriggerId" };
            }
            
            gv.DataSource = triggers;
            gv.DataBind(triggers.Count);
            
            // This is where the primary and secondary triggers reach ViewState. A change to either
            // field must be followed by binding one of these two grids, or the next postback will
            // lose it.
            if (gv == gvPrimaryTrigger || gv == gvSecondaryTriggers)
            {
                this.ViewState[VSPrimaryWorkflowRuleTrigger] = PrimaryWorkflowRuleTrigger;
                this.ViewState[VSWorkflowRuleSecondaryTriggers] = WorkflowRuleSecondaryTriggers;
            }
        
            // Registers a hidden __EVENTTARGET field whose initial value is the trigger filter
            // button's UniqueID.
            this.Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibTriggerFilter.UniqueID);
        }
        
        /// <summary>
        /// Shows the pick list that matches the picker's current group, then writes the group out
        /// again. The hidden input is not recreated on its own, so every bind of the picker must
        /// call SetTriggerGroup.
        /// </summary>
        private void BindAvailableTriggersGrid()
        {
            if (TriggerIsSecondary)
            {
                BindTriggerGrid(gvAvailableTriggers, AvailableSecondaryTriggerList);
                SetTriggerGroup(TriggerGroupType.Secondary);
            }
            else
            {
                BindTriggerGrid(gvAvailableTriggers, WorkflowRuleAvailableTriggers);
                SetTriggerGroup(TriggerGroupType.Primary);
            }
        }
        
        /// <summary>
        /// Action counterpart of BindTriggerGrid: columns are built on first bind (detected by
        /// "ActionId" missing from DataKeyNames), the Name and details column indexes are recorded,
        /// and the list is bound.
        /// </summary>
        private void BindActionGrid(GridViewWithPageInfo gv, List<Action> actions)
        {
            if (Array.IndexOf(gv.DataKeyNames, "ActionId") == -1)
            {
                BoundField boundField;
                
                boundField = new BoundField();
                    boundField.DataField = "ActionId";
                    boundField.Visible = false;
                    gv.Columns.Add(boundField);
                
                boundField = new BoundField();
                    boundField.DataField = "CatalogName";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Catalog").ToString();
                    if (IsDocType) boundField.Visible = false;
                    gv.Columns.Add(boundField);

                boundField = new BoundField();
                    boundField.DataField = "DocTypeName";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_DocumentType").ToString();
                    if (IsDocType) boundField.Visible = false;
                    gv.Columns.Add(boundField);

                boundField = new BoundField();
                    boundField.DataField = "Type";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Type").ToString();
                    boundField.ItemStyle.Font.Bold = true;
                    gv.Columns.Add(boundField);

                boundField = new BoundField();
                    boundField.DataField = "Name";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Name").ToString();
                    gv.Columns.Add(boundField);

                // Only the rule's own action grid gets linked names, so only its Name column index
                // is recorded.
                if (gv == gvActions)
                {
                    colPrimaryActionNameIndex = gv.Columns.IndexOf(boundField);
                }

                boundField = new BoundField();
                    boundField.DataField = "Description";
                    boundField.HeaderText = this.GetLocalResourceObject("SR_Description").ToString();
                    gv.Columns.Add(boundField);
                    
                if (_ShowDebugColumns)
                {
                    boundField = new BoundField();
                        boundField.DataField = "ObjectType";
                        boundField.HeaderText = this.GetLocalResourceObject("SR_Object").ToString();
                        gv.Columns.Add(boundField);

                    boundField = new BoundField();
                        boundField.DataField = "ScopeType";
                        boundField.HeaderText = this.GetLocalResourceObject("SR_Scope").ToString();
                        gv.Columns.Add(boundField);
                }
                
                TemplateField templateField;
                
                templateField = new TemplateField();
                    templateField.HeaderText = this.GetLocalResourceObject("SR_Details").ToString();
                    gv.Columns.Add(templateField);

                if (gv == gvActions)
                {
                    colActionDetailsIndex = gv.Columns.IndexOf(templateField);
                    Session.Add(SessionActionDetailsIndex, colActionDetailsIndex);
                }
                else if (gv == gvAvailableActions)
                {
                    colAvailableActionDetailsIndex = gv.Columns.IndexOf(templateField);
                    Session.Add(SessionAvailableActionDetailsIndex, colAvailableActionDetailsIndex);
                }

                gv.DataKeyNames = new string[] { "ActionId" };
            }
            
            gv.DataSource = actions;
            gv.DataBind(actions.Count);
            
            // Chosen actions are saved to ViewState only when gvActions is bound; the picker grid
            // binds do not save them.
            if (gv == gvActions)
            {
                this.ViewState[VSWorkflowRuleActions] = WorkflowRuleActions;
            }
        
            // Registers a hidden __EVENTTARGET field whose initial value is the action filter
            // button's UniqueID.
            this.Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibActionFilter.UniqueID);
        }
        
        /// <summary>
        /// Switching between single and multiple triggers makes existing secondaries and actions
        /// invalid, so they are cleared.
        /// </summary>
        protected void checkMultiple_CheckChanged(object sender, EventArgs e)
        {
            ClearData();
        }
        
        /// <summary>
        /// Changing OR/AND changes which secondaries and actions are allowed, so they are cleared.
        /// </summary>
        protected void listBoolean_SelectedIndexChanged(object sender, EventArgs e)
        {
            ClearData();
        }
        
        /// <summary>
        /// Keeps the primary trigger but empties the secondaries and actions, reloads both pick
        /// lists and resets the add buttons. Actions can be added straight away in single mode or
        /// under AND; under OR with multiple triggers they wait until a secondary is added.
        /// </summary>
        protected void ClearData()
        {
            WorkflowRuleSecondaryTriggers = new List<Trigger>();
            BindTriggerGrid(gvSecondaryTriggers, new List<Trigger>());
            
            WorkflowRuleActions = new List<Action>();
            BindActionGrid(gvActions, new List<Action>());
            
            GetAvailableTriggers();
            GetAvailableActions();

            if (PrimaryWorkflowRuleTrigger.TriggerId != Guid.Empty)
                ibAddSecondary.Visible = true;
            
            if (!UsesMultipleTriggers || CombineMethodIsAND)
                ibAddAction.Visible = true;
            else
                ibAddAction.Visible = false;
            
            SetMultipleTriggerVisibility();
        }
        
        /// <summary>
        /// Called before the trigger picker opens, so ticks from an earlier visit do not carry
        /// over.
        /// </summary>
        protected void DeselectAvailableTriggers()
        {
            foreach (Trigger availableTrigger in WorkflowRuleAvailableTriggers)
                availableTrigger.Selected = false;
        }

        protected void DeselectAvailableActions()
        {
            foreach (Action availableAction in WorkflowRuleAvailableActions)
                availableAction.Selected = false;
        }

        /// <summary>
        /// Picks out which available triggers may join as secondaries. Under OR, only triggers with
        /// the primary's ObjectType qualify. Under AND, Live triggers are skipped and ObjectType
        /// Any is always allowed. Other triggers qualify only when the primary is not a delete
        /// trigger, and their object type must match the primary's, or be Packet when the primary's
        /// is Document. Their scope must then fit the primary's scope.
        /// </summary>
        private List<Trigger> AvailableSecondaryTriggerList
        {
            get
            {
                List<Trigger> availableSecondaryTriggers = new List<Trigger>();

                foreach (Trigger availableTrigger in WorkflowRuleAvailableTriggers)
                {
                    if (CombineMethodIsOR && availableTrigger.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType)
                    {
                        availableSecondaryTriggers.Add(availableTrigger);
                    }
                    else if (CombineMethodIsAND)
                    {
                        if (availableTrigger.EventType == Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger.TriggerType.EventType.Live)
                            continue;

                        if (availableTrigger.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Any)
                        {
                            availableSecondaryTriggers.Add(availableTrigger);
                        }
                        else
                        {
                            if (PrimaryWorkflowRuleTrigger.IsDelete)
                                continue;

                            if (availableTrigger.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType
                                || (availableTrigger.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Packet
                                    && PrimaryWorkflowRuleTrigger.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Document))
                            {
                                // For example, a DocType-scope primary in doc type D whose
                                // CatalogId is C accepts candidates in DocType D, in Catalog C, or
                                // with Any scope. A primary with a scope not listed here, such as
                                // Global, admits only candidates whose ObjectType is Any.
                                switch (PrimaryWorkflowRuleTrigger.ScopeType)
                                {
                                    case ContentCentral.BusinessObjects.WorkflowRule.ScopeType.DocType:
                                        if ((availableTrigger.ScopeType == WorkflowRule.ScopeType.DocType
                                                && availableTrigger.DocTypeId == PrimaryWorkflowRuleTrigger.DocTypeId)
                                            || (availableTrigger.ScopeType == WorkflowRule.ScopeType.Catalog
                                                && availableTrigger.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId)
                                            || availableTrigger.ScopeType == WorkflowRule.ScopeType.Any)
                                        {
                                            availableSecondaryTriggers.Add(availableTrigger);
                                        }
                                        break;
                                    case ContentCentral.BusinessObjects.WorkflowRule.ScopeType.Catalog:
                                        if ((availableTrigger.ScopeType == WorkflowRule.ScopeType.Catalog
                                                && availableTrigger.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId)
                                            || availableTrigger.ScopeType == WorkflowRule.ScopeType.Any)
                                        {
                                            availableSecondaryTriggers.Add(availableTrigger);
                                        }
                                        break;
                                    case ContentCentral.BusinessObjects.WorkflowRule.ScopeType.Any:
                                        if (availableTrigger.ScopeType == WorkflowRule.ScopeType.Any)
                                        {
                                            availableSecondaryTriggers.Add(availableTrigger);
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }

                return availableSecondaryTriggers;
            }
        }

        /// <summary>
        /// Narrows the available actions against the current triggers. When any trigger is a delete
        /// trigger, delete actions are dropped first. For Document or Packet primaries, an action
        /// must be Global with a matching or Any object type, or have the primary's own scope and
        /// object type, and it is then checked by scope. Other primaries accept actions whose
        /// object type is the same or Any.
        /// </summary>
        private List<Action> AvailableActionList
        {
            get
            {
                bool hasDelete = PrimaryWorkflowRuleTrigger.IsDelete;
                foreach (Trigger trigger in WorkflowRuleSecondaryTriggers)
                {
                    if (trigger.IsDelete)
                    {
                        hasDelete = true;
                        break;
                    }
                }

                List<Action> availableActions = new List<Action>();

                foreach (Action availableAction in WorkflowRuleAvailableActions)
                {
                    if (availableAction.IsDelete && hasDelete)
                        continue;

                    // Global actions pass when they have no catalog and no doc type, when both
                    // match the primary's, or when GlobalForCatalogDocTypes is set. Catalog and
                    // DocType actions need the primary's id, and under OR every trigger must share
                    // that scope. For example, a DocType-D primary under OR with a Catalog-scope
                    // secondary makes AllTriggerScopeObjectsMatch false, so DocType-D actions are
                    // hidden while global ones with empty ids remain.
                    if (PrimaryWorkflowRuleTrigger.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Document
                            || PrimaryWorkflowRuleTrigger.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Packet)
                    {
                        if ((availableAction.ScopeType == WorkflowRule.ScopeType.Global
                                && availableAction.ObjectType == WorkflowRule.ObjectType.Any)
                            || (availableAction.ScopeType == WorkflowRule.ScopeType.Global
                                && availableAction.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType)
                            || (availableAction.ScopeType != WorkflowRule.ScopeType.Global
                                && availableAction.ScopeType == PrimaryWorkflowRuleTrigger.ScopeType
                                && availableAction.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType))
                        {
                            switch (availableAction.ScopeType)
                            {
                                case WorkflowRule.ScopeType.Global:
                                    if ((availableAction.CatalogId == Guid.Empty
                                            && availableAction.DocTypeId == Guid.Empty)
                                        || (availableAction.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId
                                            && availableAction.DocTypeId == PrimaryWorkflowRuleTrigger.DocTypeId)
                                        || (availableAction.GlobalForCatalogDocTypes))
                                    {
                                        availableActions.Add(availableAction);
                                    }
                                    break;
                                case WorkflowRule.ScopeType.Any:
                                    availableActions.Add(availableAction);
                                    break;
                                case WorkflowRule.ScopeType.Catalog:
                                    if (availableAction.CatalogId == PrimaryWorkflowRuleTrigger.CatalogId)
                                    {
                                        if (CombineMethodIsAND)
                                        {
                                            availableActions.Add(availableAction);
                                        }
                                        else if (CombineMethodIsOR && AllTriggerScopeObjectsMatch)
                                        {
                                            availableActions.Add(availableAction);
                                        }
                                    }
                                    break;
                                case WorkflowRule.ScopeType.DocType:
                                    if (availableAction.DocTypeId == PrimaryWorkflowRuleTrigger.DocTypeId)
                                    {
                                        if (CombineMethodIsAND)
                                        {
                                            availableActions.Add(availableAction);
                                        }
                                        else if (CombineMethodIsOR && AllTriggerScopeObjectsMatch)
                                        {
                                            availableActions.Add(availableAction);
                                        }
                                    }
                                    break;
                            }
                        }

                    }
                    else if (PrimaryWorkflowRuleTrigger.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Packet)
                    {
                        if (availableAction.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Packet
                                || availableAction.ObjectType == Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Any)
                        {
                            availableActions.Add(availableAction);
                        }
                        else if (availableAction.ObjectType == Dravobex.ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Document && availableAction.AllowPacket == true)
                        {
                            availableActions.Add(availableAction);
                        }
                    }
                    else if (availableAction.ObjectType == PrimaryWorkflowRuleTrigger.ObjectType
                                || availableAction.ObjectType == ContentCentral.BusinessObjects.WorkflowRule.ObjectType.Any)
                        availableActions.Add(availableAction);
                }

                return availableActions;
            }
        }

        /// <summary>
        /// Copies the tick state of the rows on the picker's current page into the Selected flags
        /// of the matching entries. Entries on other pages keep the flags they already had. A row
        /// whose data key does not parse as a Guid is skipped.
        /// </summary>
        protected void SaveSelectedAvailableTriggers()
        {
            for (int i = 0; i < gvAvailableTriggers.Rows.Count; i++)
            {
                GridViewRow row = gvAvailableTriggers.Rows[i];

                if (row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox check = row.FindControl("checkAddTrigger") as CheckBox;
                    if (check != null)
                    {
                        Guid id;

                        try
                        {
                            id = new Guid(gvAvailableTriggers.DataKeys[row.RowIndex].Value.ToString());
                        }
                        catch
                        {
                            continue;
                        }

                        if (id != Guid.Empty)
                        {
                            Trigger availableTrigger = WorkflowRuleAvailableTriggers.Find(Trigger.FindByTriggerIdPredicate(id));

                            if (availableTrigger != null)
                                availableTrigger.Selected = check.Checked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as SaveSelectedAvailableTriggers, for the action picker rows and
        /// WorkflowRuleAvailableActions.
        /// </summary>
        protected void SaveSelectedAvailableActions()
        {
            for (int i = 0; i < gvAvailableActions.Rows.Count; i++)
            {
                GridViewRow row = gvAvailableActions.Rows[i];

                if (row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox check = row.FindControl("checkAddAction") as CheckBox;
                    if (check != null)
                    {
                        Guid id;

                        try
                        {
                            id = new Guid(gvAvailableActions.DataKeys[row.RowIndex].Value.ToString());
                        }
                        catch
                        {
                            continue;
                        }

                        if (id != Guid.Empty)
                        {
                            Action availableAction = WorkflowRuleAvailableActions.Find(Action.FindByActionIdPredicate(id));

                            if (availableAction != null)
                                availableAction.Selected = check.Checked;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Adds a new hidden input to divMain on every call, carrying the group to the next
        /// postback for TriggerIsSecondary. For Secondary, it also sets the client flag
        /// UseMultipleTriggers so that several checkboxes can stay ticked.
        /// </summary>
        protected void SetTriggerGroup(TriggerGroupType groupType)
        {
            HtmlInputHidden input = new HtmlInputHidden();
            input.ID = IdTriggerGroup;
            input.Value = groupType.ToString();
            divMain.Controls.Add(input);

            if (groupType == TriggerGroupType.Secondary)
                this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), IdTriggerGroup, "UseMultipleTriggers = true;", true);
        }

        /// <summary>
        /// Opens the picker on view 1 for the primary trigger, on page 0, with the full available
        /// list and no ticks.
        /// </summary>
        protected void ibAddTrigger_Click(object sender, ButtonEventArgs e)
        {
            DeselectAvailableTriggers();
            
            gvAvailableTriggers.PageIndex = 0;
            BindTriggerGrid(gvAvailableTriggers, WorkflowRuleAvailableTriggers);
            SetTriggerGroup(TriggerGroupType.Primary);

            viewMain.ActiveViewIndex = 1;
        }

        /// <summary>
        /// Applies the picker's ticks to the group it was opened for, then rebinds the affected
        /// grid and returns to the rule view.
        /// </summary>
        protected void ibAddTriggerApply_Click(object sender, ButtonEventArgs e)
        {
            GridViewWithPageInfo gv = null;
            List<Trigger> tickets = new List<Trigger>();

            if (TriggerIsSecondary)
            {
                // Ticks on the current page must be saved first; those from other pages were saved
                // while paging.
                SaveSelectedAvailableTriggers();

                // Each tick is added to the secondaries and removed from the available list.
                // Removing inside the loop works because AvailableSecondaryTriggerList builds a
                // new list each time it is read. Adding any secondary also allows actions to be
                // added.
                foreach (Trigger trigger in AvailableSecondaryTriggerList)
                    if (trigger.Selected)
                    {
                        WorkflowRuleSecondaryTriggers.Add(trigger);
                        tickets = WorkflowRuleSecondaryTriggers;
                        gv = gvSecondaryTriggers;
                        ibAddAction.Visible = true;

                        WorkflowRuleAvailableTriggers.Remove(trigger);
                        this.ViewState[VSWorkflowRuleAvailableTriggers] = WorkflowRuleAvailableTriggers;
                    }
            }
            else
            {
                // In primary mode, the checkboxes on the current page are read directly. The
                // client script normally keeps only one ticked. Each checked row found in the
                // available list becomes the primary and is removed from that list.
                for (int i = 0; i < gvAvailableTriggers.Rows.Count; i++)
                {
                    GridViewRow row = gvAvailableTriggers.Rows[i];

                    if (row.RowType == DataControlRowType.DataRow)
                    {
                        CheckBox check = row.FindControl("checkAddTrigger") as CheckBox;
                        if (check.Checked)
                        {
                            Guid id;

                            try
                            {
                                id = new Guid(gvAvailableTriggers.DataKeys[row.RowIndex].Value.ToString());
                            }
                            catch
                            {
                                continue;
                            }

                            if (id != Guid.Empty)
                            {
                                Trigger trigger = WorkflowRuleAvailableTriggers.Find(Trigger.FindByTriggerIdPredicate(id));

                                if (trigger != null)
                                {
                                    PrimaryWorkflowRuleTrigger = trigger;
                                    tickets.Add(trigger);
                                    gv = gvPrimaryTrigger;
                                    ibAddTrigger.Visible = false;
                                    ibAddSecondary.Visible = true;

                                    // Same rule as in ClearData: under OR with multiple triggers,
                                    // actions wait for a secondary.
                                    if (!UsesMultipleTriggers || CombineMethodIsAND)
                                        ibAddAction.Visible = true;

                                    WorkflowRuleAvailableTriggers.Remove(trigger);
                                    this.ViewState[VSWorkflowRuleAvailableTriggers] = WorkflowRuleAvailableTriggers;
                                }
                            }
                        }
                    }
                }
            }

            // gv stays null when nothing was picked; then no grid is rebound and the rule's
            // triggers keep their ViewState values.
            if (gv != null)
                BindTriggerGrid(gv, tickets);

            viewMain.ActiveViewIndex = 0;
        }

        protected void ibAddTriggerCancel_Click(object sender, ButtonEventArgs e)
        {
            viewMain.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Opens the picker for secondaries. Only candidates that AvailableSecondaryTriggerList
        /// allows for the current primary and OR/AND setting are shown, and multi-select is turned
        /// on.
        /// </summary>
        protected void ibAddSecondary_Click(object sender, ButtonEventArgs e)
        {
            DeselectAvailableTriggers();
            
            gvAvailableTriggers.PageIndex = 0;
            BindTriggerGrid(gvAvailableTriggers, AvailableSecondaryTriggerList);
            SetTriggerGroup(TriggerGroupType.Secondary);
            
            viewMain.ActiveViewIndex = 1;
        }

        protected void ibAddSecondaryCancel_Click(object sender, ButtonEventArgs e)
        {
            viewMain.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Ticks are saved before paging only in secondary mode, where several can be collected
        /// across pages; in primary mode only the page shown at Apply is read.
        /// </summary>
        protected void gvAvailableTriggers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (TriggerIsSecondary)
                SaveSelectedAvailableTriggers();

            gvAvailableTriggers.PageIndex = e.NewPageIndex;

            BindAvailableTriggersGrid();
        }
        
        /// <summary>
        /// Opens the action picker on view 2, showing only the actions AvailableActionList allows
        /// for the current triggers.
        /// </summary>
        protected void ibAddAction_Click(object sender, ButtonEventArgs e)
        {
            DeselectAvailableActions();
            
            gvAvailableActions.PageIndex = 0;
            BindActionGrid(gvAvailableActions, AvailableActionList);
            
            viewMain.ActiveViewIndex = 2;
        }
        
        /// <summary>
        /// After the current page's ticks are saved, every selected entry in the pick list, on any
        /// page, is appended in list order. The new list is then bound, which also saves it.
        /// </summary>
        protected void ibAddActionApply_Click(object sender, ButtonEventArgs e)
        {
            SaveSelectedAvailableActions();

            foreach (Action action in WorkflowRuleAvailableActions)
                if (action.Selected)
                {
                    this.WorkflowRuleActions.Add(action);
                }

            BindActionGrid(gvActions, WorkflowRuleActions);

            viewMain.ActiveViewIndex = 0;
        }

        protected void ibAddActionCancel_Click(object sender, ButtonEventArgs e)
        {
            viewMain.ActiveViewIndex = 0;
        }

        /// <summary>
        /// One hide-prebuilt setting is shared by both pickers. It is stored in Session for the
        /// next first load, and the action checkbox is kept in step with it.
        /// </summary>
        protected void cbHidePreBuiltTrigger_CheckedChanged(object sender, EventArgs e)
        {
            Session.Add("SessionHidePreBuilt", cbHidePreBuiltTrigger.Checked.ToString());
            cbHidePreBuiltAction.Checked = cbHidePreBuiltTrigger.Checked;
            
            GetAvailableTriggers();
            
            BindAvailableTriggersGrid();
        }

        /// <summary>
        /// Keeps the two hide-prebuilt checkboxes in step and refreshes the action picker through
        /// AvailableActionList.
        /// </summary>
        protected void cbHidePreBuiltAction_CheckedChanged(object sender, EventArgs e)
        {
            Session.Add("SessionHidePreBuilt", cbHidePreBuiltTrigger.Checked.ToString());
            cbHidePreBuiltTrigger.Checked = cbHidePreBuiltAction.Checked;
            
            GetAvailableActions();
            
            BindActionGrid(gvAvailableActions, AvailableActionList);
        }
        
        protected void gvAvailableActions_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            SaveSelectedAvailableActions();

            gvAvailableActions.PageIndex = e.NewPageIndex;

            BindActionGrid(gvAvailableActions, AvailableActionList);
        }
        
        protected void gvSecondaryTriggers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvSecondaryTriggers.PageIndex = e.NewPageIndex;
            BindTriggerGrid(gvSecondaryTriggers, WorkflowRuleSecondaryTriggers);
        }

        protected void gvActions_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvActions.PageIndex = e.NewPageIndex;
            BindActionGrid(gvActions, WorkflowRuleActions);
        }
        
        /// <summary>
        /// The trimmed filter text is remembered in Session, where OnLoad restores it on the next
        /// first load.
        /// </summary>
        protected void ibTriggerFilter_Click(object sender, ButtonEventArgs e)
        {
            Session.Add("SessionTriggerTextFilter", textTriggerFilter.Text.Trim());

            GetAvailableTriggers();
            
            BindAvailableTriggersGrid();
        }

        /// <summary>
        /// Empties the filter, remembers the empty value and hides the clear button at once,
        /// without waiting for the next OnLoad check.
        /// </summary>
        protected void ibTriggerClear_Click(object sender, ButtonEventArgs e)
        {
            textTriggerFilter.Text = "";
            Session.Add("SessionTriggerTextFilter", textTriggerFilter.Text.Trim());
            divTriggerClear.Visible = false;

            GetAvailableTriggers();

            BindAvailableTriggersGrid();
        }

        /// <summary>
        /// Same as the trigger filter: remember the text, reload, then rebind through
        /// AvailableActionList.
        /// </summary>
        protected void ibActionFilter_Click(object sender, ButtonEventArgs e)
        {
            Session.Add("SessionActionTextFilter", textActionFilter.Text.Trim());

            GetAvailableActions();
            
            BindActionGrid(gvAvailableActions, AvailableActionList);
        }

        /// <summary>
        /// Clears the action filter text, remembers the empty value, hides the clear button and
        /// reloads the action picker.
        /// </summary>
        protected void ibActionClear_Click(object sender, ButtonEventArgs e)
        {
            textActionFilter.Text = "";
            Session.Add("SessionActionTextFilter", textActionFilter.Text.Trim());
            divActionClear.Visible = false;

            GetAvailableActions();

            BindActionGrid(gvAvailableActions, AvailableActionList);
        }
        
        /// <summary>
        /// Checks the form, then saves the rule and rewrites its trigger and action rows. Any
        /// exception, whether from a check or a save, is shown in the error panel and the user
        /// stays on the page. On success the primary's filters are remembered and the page
        /// redirects.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Response.Redirect(string) ends the response, so a view-only rule never reaches the
            // save code below.
            if (Rule.DisableUIEdit.HasValue && Rule.DisableUIEdit.Value == true)
                Response.Redirect(RedirectLocation);

            try
            {
                if (textName.Text == null || textName.Text == String.Empty)
                    throw new Exception(this.GetLocalResourceObject("SR_ProvideName").ToString());
                
                // A rule needs a primary trigger or at least one secondary.
                if (WorkflowRuleSecondaryTriggers.Count <= 0 && PrimaryWorkflowRuleTrigger.TriggerId == Guid.Empty)
                    throw new Exception(this.GetLocalResourceObject("SR_SelectTrigger").ToString());
                
                if (UsesMultipleTriggers && WorkflowRuleSecondaryTriggers.Count <= 0)
                    throw new Exception(this.GetLocalResourceObject("SR_SelectSecondaryTrigger").ToString());
                
                if (WorkflowRuleActions.Count <= 0)
                    throw new Exception(this.GetLocalResourceObject("SR_SelectAction").ToString());
                
                // A delete action may only be the last action. For example, [Delete, Move] fails
                // here while [Move, Delete] passes.
                if (WorkflowRuleActions.Count > 1)
                {
                    for (int index = 0; index < (WorkflowRuleActions.Count - 1); index++)
                    {
                        if (WorkflowRuleActions[index].IsDelete)
                            throw new Exception(this.GetLocalResourceObject("SR_DeleteMustBeLast").ToString());
                    }
                }

                // Under AND, no secondary may have the Live event type. The secondary picker
                // already leaves these out; this check covers lists built another way.
                foreach (Trigger trigger in WorkflowRuleSecondaryTriggers)
                {
                    if (CombineMethodIsAND && trigger.EventType == WorkflowTrigger.TriggerType.EventType.Live)
                        throw new Exception(this.GetLocalResourceObject("SR_LiveCannotBeSecondary").ToString());
                }

                Rule.Enabled = checkEnableProcess.Checked;
                Rule.Name = textName.Text.Trim();
                Rule.Description = textDescription.Text.Trim();

                // TriggerBoolean is stored only for multi-trigger rules and cleared otherwise.
                if (UsesMultipleTriggers)
                    Rule.TriggerBoolean = listBoolean.SelectedValue;
				else
					Rule.TriggerBoolean = null;
					
				// Reset before being worked out again below: DocTypeId from the scope checks at
				// the end, HideFromDocTypeScope from the chosen actions.
				Rule.DocTypeId = null;
				Rule.HideFromDocTypeScope = false;
                
                // Saved first so the rule row exists before its trigger and action rows are
                // written. It is saved again below once the primary link and the doc type are
                // known.
                Rule.Save();
                
                // Starts with every existing trigger link; each link that is kept is taken off,
                // and whatever is left is deleted afterwards. For example, old links L1 (T1,
                // primary) and L2 (T2), with primary T1 and secondary T3 now: L1 is kept, L2 is
                // deleted and a link for T3 is added.
                List<Guid> removeTriggerIds = new List<Guid>();
                
                if (!isNew)
                {
                    foreach (WorkflowRuleTrigger trigger in Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId)
                        removeTriggerIds.Add((Guid)trigger.Id);
                }
                
                if (PrimaryWorkflowRuleTrigger.TriggerId != Guid.Empty)
                {
                    WorkflowRuleTrigger trigger = new WorkflowRuleTrigger();
                
                    if (!isNew)
                    {
                        // An existing link for this trigger is reused. Otherwise a new link is
                        // added and saved first, so the rule can point at that link's id as its
                        // primary.
                        if (trigger.LoadByWorkflowRuleAndTrigger((System.Guid)Rule.Id, PrimaryWorkflowRuleTrigger.TriggerId))
                        {
                            removeTriggerIds.Remove((Guid)trigger.Id);
                            Rule.PrimaryWorkflowRuleTriggerId = (System.Guid)trigger.Id;
                        }
                        else
                        {
                            trigger = Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.AddNew();
                            trigger.WorkflowTriggerId = PrimaryWorkflowRuleTrigger.TriggerId;

                            Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Save();

                            Rule.PrimaryWorkflowRuleTriggerId = (System.Guid)trigger.Id;
                        }
                        Rule.Save();
                    }
                    else
                    {
                        trigger = Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.AddNew();
                        trigger.WorkflowTriggerId = PrimaryWorkflowRuleTrigger.TriggerId;

                        Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Save();

                        Rule.PrimaryWorkflowRuleTriggerId = (System.Guid)trigger.Id;
                        Rule.Save();
                    }
                }

                // Secondaries that already have a link are kept. New ones are added to the
                // collection and written together by the single Save that follows.
                foreach (Trigger trigger in WorkflowRuleSecondaryTriggers)
                {
                    WorkflowRuleTrigger workflowRuleTrigger = new WorkflowRuleTrigger();
                    
                    if (!isNew)
                    {
                        if (workflowRuleTrigger.LoadByWorkflowRuleAndTrigger((System.Guid)Rule.Id, trigger.TriggerId))
                        {
                            removeTriggerIds.Remove((Guid)workflowRuleTrigger.Id);
                            continue;
                        }
                    }
                    
                    workflowRuleTrigger = Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.AddNew();
                    workflowRuleTrigger.WorkflowTriggerId = trigger.TriggerId;
                }

                Rule.WorkflowRuleTriggerCollectionByWorkflowRuleId.Save();

                // Deletes the links that are no longer used, loading each by primary key first.
                foreach (Guid triggerId in removeTriggerIds)
                {
                    WorkflowRuleTrigger trigger = new WorkflowRuleTrigger();
                    
                    if (trigger.LoadByPrimaryKey(triggerId))
                    {
                        trigger.MarkAsDeleted();
                        trigger.Save();
                    }
                }
                
                // Actions are rewritten in full: the existing rule's action rows are deleted, then
                // every chosen action is added again.
                if (!isNew)
                {
                    Rule.WorkflowRuleActionCollectionByWorkflowRuleId.MarkAllAsDeleted();
                    Rule.WorkflowRuleActionCollectionByWorkflowRuleId.Save();
                }

                int ItemOrder = 0;

                foreach (Action action in WorkflowRuleActions)
                {
                    WorkflowRuleAction workflowRuleAction = Rule.WorkflowRuleActionCollectionByWorkflowRuleId.AddNew();
                    workflowRuleAction.WorkflowActionId = action.ActionId;
                    // ItemOrder is 1-based and follows the list. For example, [A,B,C] are stored
                    // with ItemOrder 1, 2 and 3.
                    workflowRuleAction.ItemOrder = ++ItemOrder;
					if (action.HideFromDocTypeScope)
						Rule.HideFromDocTypeScope = true;
                }

                Rule.WorkflowRuleActionCollectionByWorkflowRuleId.Save();
                
                // Binds the rule to the primary's doc type only when every trigger and action
                // scope agrees with it. A null DocTypeId also passes the first test, since null
                // never equals Guid.Empty, and then DocTypeId is saved as null, the value it
                // already had.
                if (PrimaryWorkflowRuleTrigger.DocTypeId != Guid.Empty && AllTriggerScopeObjectsMatch && AllActionScopeObjectsMatchPrimaryTrigger)
                {
                    Rule.DocTypeId = PrimaryWorkflowRuleTrigger.DocTypeId;
                    Rule.Save();
                }

            }
            catch (Exception ex)
            {
                panelError.Visible = true;
                labelError.Text = ex.Message;
                return;
            }
            
            // The primary's filters are remembered for the next time the picker opens. A null
            // catalog is stored as "IdGlobal" and a null doc type as the empty Guid, which match
            // the "global only" and "all document types" item values.
            Session.Add("SessionTriggerType", PrimaryWorkflowRuleTrigger.Type);
            Session.Add("SessionTriggerSubType", PrimaryWorkflowRuleTrigger.SubType);

            if (PrimaryWorkflowRuleTrigger.CatalogId != null)
                Session.Add("SessionCatalog", ((Guid)PrimaryWorkflowRuleTrigger.CatalogId).ToString("N"));
            else
                Session.Add("SessionCatalog", "IdGlobal");

            if (PrimaryWorkflowRuleTrigger.DocTypeId != null)
                Session.Add("SessionDocType", ((Guid)PrimaryWorkflowRuleTrigger.DocTypeId).ToString("N"));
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

        /// <summary>
        /// Turns a WorkflowTrigger entity into a Trigger row. AddTriggerTypes must run first so the
        /// entity's type code can be resolved to a type description.
        /// </summary>
        private Trigger CreateTrigger(WorkflowTrigger trigger)
        {
            trigger.AddTriggerTypes();
			
			WorkflowTrigger.TriggerType triggerType = trigger.GetTriggerType(trigger.Type);

			string type = triggerType.Description;
			string subType = "&ndash;";
			
			if (!String.IsNullOrEmpty(trigger.SubType))
			{
				// When there is a subtype, triggerType is replaced by the subtype entry. The
				// event, object and scope types passed below then come from the subtype, not the
				// parent type.
				triggerType = triggerType.GetTriggerSubType(trigger.SubType);
				subType = triggerType.Description;
			}
			
			Trigger workflowTrigger = new Trigger((System.Guid)trigger.Id, type, subType, trigger.Name, trigger.Description,
                                                  triggerType.TriggerEventType, triggerType.ObjectType, triggerType.ScopeType,
                                                  trigger.ActiveTriggerType.IsDelete);
			
            // Catalog and doc type names come from the related entities, and only when the trigger
            // has those ids.
            if (trigger.CatalogId != null)
			{
				workflowTrigger.CatalogName = trigger.UpToCatalogByCatalogId.Name;
				workflowTrigger.CatalogId = (System.Guid)trigger.CatalogId;
			}
			
            if (trigger.DocTypeId != null)
			{
				workflowTrigger.DocTypeName = trigger.UpToDocTypeByDocTypeId.Name;
				workflowTrigger.DocTypeId = (System.Guid)trigger.DocTypeId;
			}
			
            return workflowTrigger;
        }
        
        /// <summary>
        /// Turns a WorkflowAction entity into an Action row. Here HideFromDocTypeScope, and below
        /// GlobalForCatalogDocTypes, are cast from nullable, so the entity must have values for
        /// both.
        /// </summary>
        private Action CreateAction(WorkflowAction action)
        {
            action.AddActionTypes(IsDocType);

			WorkflowAction.ActionType actionType = action.GetActionType(action.Type);

            Action workflowAction = new Action((System.Guid)action.Id, actionType.ActionDescription, action.Name, action.Description,
                                               actionType.ObjectType, actionType.ScopeType, actionType.IsDelete,
                                                actionType.AllowPacket, (bool)action.HideFromDocTypeScope);
			
			// Ids left unset stay Guid.Empty, which AvailableActionList reads as "no catalog" or
			// "no doc type".
			if (action.CatalogId != null)
			{
				workflowAction.CatalogName = action.UpToCatalogByCatalogId.Name;
				workflowAction.CatalogId = (System.Guid)action.CatalogId;
			}
        
            if (action.DocTypeId != null)
			{
				workflowAction.DocTypeName = action.UpToDocTypeByDocTypeId.Name;
				workflowAction.DocTypeId = (System.Guid)action.DocTypeId;
			}
        
            if ((bool)action.GlobalForCatalogDocTypes)
            {
                workflowAction.GlobalForCatalogDocTypes = true;
			}

            return workflowAction;
        }
        #endregion
	}
}
