/*
 * Builds the ASP.NET Web Forms editing controls that trigger types share: a field-evaluation
 * drop-down, a user/group evaluation drop-down with paired available/selected list pickers, and
 * numeric editors for an item count and a maximum record count. The drop-down and numeric methods
 * each add a label and then their control to the container passed as UI. They start from the
 * trigger's stored setting and then let a non-null entry in postBackData under the control's ID
 * override it, so a postback keeps the user's latest choice. RenderUserAndGroupOptions loads users
 * and groups for the current scope and records a source ID. It renders the evaluation drop-down
 * and uses its selection to choose which pickers follow. The pickers compare that source ID with
 * Trigger.SessionUserGroupSourceString to decide on view state, then store the current ID there.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections.Specialized;
using System.Web.UI;
using Infragistics.Web.UI.EditorControls;

using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    public partial class WorkflowTrigger : esWorkflowTrigger
    {
        #region TriggerType (Abstract) Class
        public abstract partial class TriggerType
        {
            #region Render Methods

            /// <summary>
            /// Returns the drop-down as well as adding it, so a caller can branch on its selected
            /// value. showNoneOption controls whether None is offered, and hideHasValueLacksValue
            /// removes both HasValue and LacksValue. Item values are the enum names, so a selection
            /// maps straight back to a DocTypeFieldEvaluationType.
            /// </summary>
            protected DropDownList RenderDocTypeFieldEvaluationTypeDropDown(NameValueCollection postBackData, Control UI, bool showNoneOption, bool hideHasValueLacksValue)
            {
                Label label = new Label();
                label.ID = "label" + IdDocTypeFieldEvaluationType;
                label.CssClass = "labelMedium";
                label.Text = LocalizedResources.SR_FieldEvaluationColon + "&nbsp;";
                UI.Controls.Add(label);

                DropDownList ddl = new DropDownList();
                ddl.ID = IdDocTypeFieldEvaluationType;
                ddl.CssClass = "dropDownNoMargin";
                ddl.EnableViewState = false;
                // With view state off, each change posts back and the control is rebuilt from
                // scratch, and the selection comes back only through the stored value and
                // postBackData below.
                ddl.AutoPostBack = true;

                foreach (DocTypeFieldEvaluationType fEval in Enum.GetValues(typeof(DocTypeFieldEvaluationType)))
                {
                    // An empty caption means the value is skipped. For example, with
                    // showNoneOption false, None keeps "" and no item is added for it.
                    string text = "";
                    switch (fEval)
                    {
                        case DocTypeFieldEvaluationType.None:
                            if (showNoneOption)
                                text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_NoFieldEvaluation;
                            break;
                        case DocTypeFieldEvaluationType.Selected:
                            text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldValue;
                            break;
                        case DocTypeFieldEvaluationType.HasValue:
                            if (!hideHasValueLacksValue)
                                text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldHasValue;
                            break;
                        case DocTypeFieldEvaluationType.LacksValue:
                            if (!hideHasValueLacksValue)
                                text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_FieldLacksValue;
                            break;
                        // Any enum value not matched above gets the no-evaluation caption and is
                        // always listed.
                        default:
                            text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderDocTypeFieldEvaluationTypeDropDown_NoFieldEvaluation;
                            break;
                    }

                    if (!string.IsNullOrEmpty(text))
                        ddl.Items.Add(new ListItem(text, fEval.ToString()));
                }

                // The stored setting is applied first. Any posted value is applied after it, so
                // the posted value wins.
                ddl.SelectedValue = DocTypeFieldEvaluation.ToString();

                if (postBackData[IdDocTypeFieldEvaluationType] != null)
                    ddl.SelectedValue = postBackData[IdDocTypeFieldEvaluationType];

                UI.Controls.Add(ddl);
                return ddl;
            }

            /// <summary>
            /// Callers can pass labelOverride to replace the default caption on the evaluation
            /// drop-down. The selection drives what follows. All adds nothing more, and each
            /// Selected option adds a picker, or a message when the scope has no users or groups.
            /// </summary>
            protected void RenderUserAndGroupOptions(NameValueCollection postBackData, Control UI, string labelOverride)
            {
                UserCollection users = new UserCollection();
                GroupCollection groups = new GroupCollection();

                // Global loads every user and group. Catalog and DocType load by the trigger's id,
                // and .Value throws InvalidOperationException if that nullable id is empty. Any
                // other scope leaves both collections empty and UserGroupSourceId unchanged.
                switch (ScopeType)
                {
                    case WorkflowRule.ScopeType.Global:
                        users.LoadAll();
                        groups.LoadAll();
                        UserGroupSourceId = "IdGlobal";
                        break;
                    case WorkflowRule.ScopeType.Catalog:
                        users.LoadByCatalog(Trigger.CatalogId.Value);
                        groups.LoadByCatalog(Trigger.CatalogId.Value);
                        // Both the catalog and doc type source IDs use the "N" format string. The
                        // pickers compare the resulting value with the one stored in session.
                        UserGroupSourceId = Trigger.CatalogId.Value.ToString("N");
                        break;
                    case WorkflowRule.ScopeType.DocType:
                        users.LoadByDocType(Trigger.DocTypeId.Value);
                        groups.LoadByDocType(Trigger.DocTypeId.Value);
                        UserGroupSourceId = Trigger.DocTypeId.Value.ToString("N");
                        break;
                }

                // The value parsed here already includes any posted override, so changing the
                // drop-down and posting back immediately re-renders the matching pickers.
                // Enum.Parse throws ArgumentException for a value that is not a
                // UserGroupEvaluationType name.
                DropDownList ddl = RenderUserGroupEvaluationTypeDropDown(postBackData, UI, labelOverride);
                switch ((UserGroupEvaluationType)Enum.Parse(typeof(UserGroupEvaluationType), ddl.SelectedValue))
                {
                    case UserGroupEvaluationType.All:
                        break;
                    case UserGroupEvaluationType.SelectedUsers:
                        // GenerateRule(UI) is called before each picker or message. In the
                        // combined case it is therefore called twice.
                        GenerateRule(UI);
                        // An empty collection gets a message instead of two empty list boxes.
                        if (users.Count > 0)
                            RenderUserSelector(postBackData, UI, users);
                        else
                            RenderNoUsersMessage(UI);
                        break;
                    case UserGroupEvaluationType.SelectedGroups:
                        GenerateRule(UI);
                        if (groups.Count > 0)
                            RenderGroupSelector(postBackData, UI, groups);
                        else
                            RenderNoGroupsMessage(UI);
                        break;
                    case UserGroupEvaluationType.SelectedUsersAndGroups:
                        GenerateRule(UI);
                        if (users.Count > 0)
                            RenderUserSelector(postBackData, UI, users);
                        else
                            RenderNoUsersMessage(UI);

                        GenerateRule(UI);
                        if (groups.Count > 0)
                            RenderGroupSelector(postBackData, UI, groups);
                        else
                            RenderNoGroupsMessage(UI);
                        break;
                }
            }

            /// <summary>
            /// The label is labelOverride plus ":&amp;nbsp;", so "Approver" becomes
            /// "Approver:&amp;nbsp;". A null or empty override falls back to the localized default
            /// caption.
            /// </summary>
            protected DropDownList RenderUserGroupEvaluationTypeDropDown(NameValueCollection postBackData, Control UI, string labelOverride)
            {
                Label label = new Label();
                label.ID = "label" + IdUserGroupEvaluationType;
                label.CssClass = "labelMedium";

                if (!string.IsNullOrEmpty(labelOverride))
                    label.Text = labelOverride + ":&nbsp;";
                else
                    label.Text = LocalizedResources.SR_UserEvaluationColon + "&nbsp;";

                UI.Controls.Add(label);

                DropDownList ddl = new DropDownList();
                ddl.ID = IdUserGroupEvaluationType;
                ddl.CssClass = "dropDownNoMargin";
                ddl.EnableViewState = false;
                ddl.AutoPostBack = true;

                // Only the four named values get captions. Any other enum value keeps an empty
                // caption and is not listed.
                foreach (UserGroupEvaluationType userGroupEval in Enum.GetValues(typeof(UserGroupEvaluationType)))
                {
                    string text = "";
                    switch (userGroupEval)
                    {
                        case UserGroupEvaluationType.All:
                            text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_AllUsersGroups;
                            break;
                        case UserGroupEvaluationType.SelectedUsers:
                            text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedUsers;
                            break;
                        case UserGroupEvaluationType.SelectedGroups:
                            text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedGroups;
                            break;
                        case UserGroupEvaluationType.SelectedUsersAndGroups:
                            text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderUserGroupEvaluationTypeDropDown_SelectedUsersGroups;
                            break;
                    }

                    if (!string.IsNullOrEmpty(text))
                        ddl.Items.Add(new ListItem(text, userGroupEval.ToString()));
                }

                // The stored setting is applied first, and the posted value below overrides it.
                ddl.SelectedValue = UserGroupEvaluation.ToString();

                if (postBackData[IdUserGroupEvaluationType] != null)
                    ddl.SelectedValue = postBackData[IdUserGroupEvaluationType];

                UI.Controls.Add(ddl);
                return ddl;
            }

            /// <summary>
            /// Renders three left-floated divs side by side: available users, add/remove arrow
            /// buttons, and selected users. Selected items come from
            /// UsersSelectedBySourceListItems. Available items are computed from the loaded users
            /// together with those selected items.
            /// </summary>
            protected void RenderUserSelector(NameValueCollection postBackData, Control UI, UserCollection users)
            {
                // build available list
                System.Web.UI.HtmlControls.HtmlGenericControl div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                div.ID = "div" + IdUsersAvailable;
                div.Attributes.Add("style", "float:left");

                Label l = new Label();
                l.ID = "label" + IdUsersAvailable;
                l.CssClass = "labelMedium";
                l.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderUserSelector_AvailableUsers;
                div.Controls.Add(l);
                GenerateBreak(div);

                ListBox lb = new ListBox();
                lb.ID = IdUsersAvailable;

                // View state stays enabled only when the source ID stored in session by the
                // previous render matches the current one. After a scope change it is disabled for
                // this request.
                if (Trigger.SessionUserGroupSourceString != UserGroupSourceId)
                    lb.EnableViewState = false;

                lb.SelectionMode = ListSelectionMode.Multiple;
                lb.Rows = 10;
                lb.CssClass = "listBoxNoMargin";
                lb.Width = 200;
                lb.Height = 218;

                // The selected items are read into one array, which feeds both the available-list
                // computation and the selected list, so both lists use the same snapshot.
                ListItem[] selectedBySourceListItems = UsersSelectedBySourceListItems;
                lb.Items.AddRange(GetUsersAvailable(users, selectedBySourceListItems));
                // Both list boxes are sorted after filling, so display order does not depend on
                // load order.
                WorkflowRule.SortListItems(lb.Items);

                div.Controls.Add(lb);
                UI.Controls.Add(div);

                // build image buttons
                div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                // Button IDs are derived from IdUsersSelected, so they are the same on every
                // render. ASP.NET needs stable IDs on dynamically created controls to route a
                // postback click to its handler.
                div.ID = "divImages" + IdUsersSelected;
                div.Attributes.Add("style", "margin-left:20px;padding-top:90px;float:left");

                ImageButton ib = new ImageButton();
                ib.ID = "ibAdd" + IdUsersSelected;
                ib.BorderWidth = 0;
                ib.ImageUrl = "~/Classic/images/arrowR32.png";
                // Clicks are handled by ibAddUser_Click and ibRemoveUser_Click. These handlers
                // only fire if this method runs again on the postback, so the button is recreated
                // before events are raised.
                ib.Click += new ImageClickEventHandler(ibAddUser_Click);
                div.Controls.Add(ib);
                GenerateBreak(div);

                ib = new ImageButton();
                ib.ID = "ibRemove" + IdUsersSelected;
                ib.BorderWidth = 0;
                ib.ImageUrl = "~/Classic/images/arrowL32.png";
                ib.Click += new ImageClickEventHandler(ibRemoveUser_Click);
                div.Controls.Add(ib);

                UI.Controls.Add(div);

                // build selected list
                div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                div.ID = "div" + IdUsersSelected;
                div.Attributes.Add("style", "margin-left:20px;float:left;margin-bottom:10px");

                l = new Label();
                l.ID = "label" + IdUsersSelected;
                l.CssClass = "labelMedium";
                l.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderUserSelector_SelectedUsers;
                div.Controls.Add(l);
                GenerateBreak(div);

                lb = new ListBox();
                lb.ID = IdUsersSelected;

                if (Trigger.SessionUserGroupSourceString != UserGroupSourceId)
                    lb.EnableViewState = false;

                lb.SelectionMode = ListSelectionMode.Multiple;
                lb.Rows = 10;
                lb.CssClass = "listBoxNoMargin";
                lb.Width = 200;
                lb.Height = 218;
                // Unlike the available list, this list gets the stored selection as it is, with no
                // filtering against the loaded users.
                lb.Items.AddRange(selectedBySourceListItems);
                WorkflowRule.SortListItems(lb.Items);

                div.Controls.Add(lb);
                UI.Controls.Add(div);

                // The session value is stored only after both list boxes have been compared with
                // it. This way the checks above see the previous render's source, not the current
                // one.
                Trigger.SessionUserGroupSourceString = UserGroupSourceId;
            }

            /// <summary>
            /// Mirrors RenderUserSelector for groups, using the group IDs,
            /// GroupsSelectedBySourceListItems, GetGroupsAvailable and the group add/remove
            /// handlers.
            /// </summary>
            protected void RenderGroupSelector(NameValueCollection postBackData, Control UI, GroupCollection groups)
            {
                // build available list
                System.Web.UI.HtmlControls.HtmlGenericControl div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                div.ID = "div" + IdGroupsAvailable;
                div.Attributes.Add("style", "float:left");

                Label l = new Label();
                l.ID = "label" + IdGroupsAvailable;
                l.CssClass = "labelMedium";
                l.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderGroupSelector_AvailableGroups;
                div.Controls.Add(l);
                GenerateBreak(div);

                ListBox lb = new ListBox();
                lb.ID = IdGroupsAvailable;

                // The user selector writes the same session value. When both pickers render, this
                // check therefore compares against the value the user selector just stored.
                if (Trigger.SessionUserGroupSourceString != UserGroupSourceId)
                    lb.EnableViewState = false;

                lb.SelectionMode = ListSelectionMode.Multiple;
                lb.Rows = 10;
                lb.CssClass = "listBoxNoMargin";
                lb.Width = 200;
                lb.Height = 218;

                // As for users, one snapshot of the selected groups feeds both the available-list
                // computation and the selected list.
                ListItem[] selectedBySourceListItems = GroupsSelectedBySourceListItems;
                lb.Items.AddRange(GetGroupsAvailable(groups, selectedBySourceListItems));
                WorkflowRule.SortListItems(lb.Items);

                div.Controls.Add(lb);
                UI.Controls.Add(div);

                // build image buttons
                div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                div.ID = "divImages" + IdGroupsSelected;
                div.Attributes.Add("style", "margin-left:20px;padding-top:90px;float:left");

                ImageButton ib = new ImageButton();
                ib.ID = "ibAdd" + IdGroupsSelected;
                ib.BorderWidth = 0;
                ib.ImageUrl = "~/Classic/images/arrowR32.png";
                ib.Click += new ImageClickEventHandler(ibAddGroup_Click);
                div.Controls.Add(ib);
                GenerateBreak(div);

                ib = new ImageButton();
                ib.ID = "ibRemove" + IdGroupsSelected;
                ib.BorderWidth = 0;
                ib.ImageUrl = "~/Classic/images/arrowL32.png";
                ib.Click += new ImageClickEventHandler(ibRemoveGroup_Click);
                div.Controls.Add(ib);

                UI.Controls.Add(div);

                // build selected list
                div = new System.Web.UI.HtmlControls.HtmlGenericControl("div");
                div.ID = "div" + IdGroupsSelected;
                div.Attributes.Add("style", "margin-left:20px;float:left;margin-bottom:10px");

                l = new Label();
                l.ID = "label" + IdGroupsSelected;
                l.CssClass = "labelMedium";
                l.Text = LocalizedResources.SR_WorkflowTrigger_TriggerType_RenderGroupSelector_SelectedGroups;
                div.Controls.Add(l);
                GenerateBreak(div);

                lb = new ListBox();
                lb.ID = IdGroupsSelected;

                if (Trigger.SessionUserGroupSourceString != UserGroupSourceId)
                    lb.EnableViewState = false;

                lb.SelectionMode = ListSelectionMode.Multiple;
                lb.Rows = 10;
                lb.CssClass = "listBoxNoMargin";
                lb.Width = 200;
                lb.Height = 218;
                lb.Items.AddRange(selectedBySourceListItems);
                WorkflowRule.SortListItems(lb.Items);

                div.Controls.Add(lb);
                UI.Controls.Add(div);

                // Groups and users share this session entry, so the last picker rendered
                // determines the stored source.
                Trigger.SessionUserGroupSourceString = UserGroupSourceId;
            }

            /// <summary>
            /// The value is resolved in three steps, each overriding the last: a default of 1, then
            /// the count stored in XML under controlId, then any posted value. For example, XML 5
            /// and a post of "12" give 12. labelText gets ":&amp;nbsp;" appended.
            /// </summary>
            protected void RenderTotalItemsSelector(NameValueCollection postBackData, Control UI, string controlId, string labelText)
            {
                Label l = new Label();
                l.ID = "label" + controlId;
                l.CssClass = "labelMedium";
                l.Text = labelText + ":&nbsp;";
                UI.Controls.Add(l);

                WebNumericEditor ne = new WebNumericEditor();
                // A static client ID makes the rendered HTML id equal controlId, the same key used
                // for the XML lookup and postBackData.
                ne.ClientIDMode = ClientIDMode.Static;
                ne.ID = controlId;
                ne.CssClass = "textBoxNoMargin";
                ne.EnableViewState = false;
                ne.DataMode = NumericDataMode.Int;
                // A six-character limit matches the six digits of MaxValue 999999, and MinValue 1
                // excludes zero.
                ne.MaxLength = 6;
                ne.MinValue = 1;
                ne.MaxValue = 999999;
                ne.ValueInt = 1;
                ne.Width = 50;
                ne.Height = 22;
                ne.Style.Add(HtmlTextWriterStyle.PaddingTop, "2px");

                int? totalItems = GetTotalItemsFromXml(controlId);
                if (totalItems.HasValue)
                    ne.ValueInt = totalItems.Value;

                // int.Parse throws FormatException for posted text that is empty or not a whole
                // number, and OverflowException for one outside the int range.
                if (postBackData[controlId] != null)
                    ne.ValueInt = int.Parse(postBackData[controlId]);

                UI.Controls.Add(ne);
            }

            /// <summary>
            /// Shows MaxRecordsToProcess in an editor limited to 1–500, with MaxLength 3 fitting at
            /// most three digits. A posted value overrides the stored one.
            /// </summary>
            protected void RenderMaxRecordsToProcessSelector(NameValueCollection postBackData, Control UI)
            {
                Label l = new Label();
                // This label ID is a fixed string, while the editor's ID comes from
                // IdMaxRecordsToProcess.
                l.ID = "labelIdMaxRecordsToProcess";
                l.CssClass = "labelMedium";
                l.Text = LocalizedResources.SR_MaximumRecordsToReturnColon + "&nbsp;";
                UI.Controls.Add(l);

                WebNumericEditor ne = new WebNumericEditor();
                ne.ClientIDMode = ClientIDMode.Static;
                ne.ID = IdMaxRecordsToProcess; 
                ne.CssClass = "textBoxNoMargin";
                ne.EnableViewState = false;
                ne.DataMode = NumericDataMode.Int;
                ne.MaxLength = 3;
                ne.MinValue = 1;
                ne.MaxValue = 500;
                ne.Width = 50;
                ne.Height = 22;
                ne.Style.Add(HtmlTextWriterStyle.PaddingTop, "2px");
                ne.ValueInt = MaxRecordsToProcess;

                // As above, int.Parse throws for non-numeric posted text. A value such as "50"
                // replaces the stored MaxRecordsToProcess for this render.
                if (postBackData[IdMaxRecordsToProcess] != null)
                    ne.ValueInt = int.Parse(postBackData[IdMaxRecordsToProcess]);

                UI.Controls.Add(ne);
            }

            #endregion
        }
        #endregion
    }
}
