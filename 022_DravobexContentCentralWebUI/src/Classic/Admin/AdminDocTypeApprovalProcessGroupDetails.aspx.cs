/*
 * Drives an admin page for creating or editing a group of approval processes that belong to one
 * document type, including which processes are members and how the group is assigned to documents.
 * On the first request it loads the document type, the group and its members, then builds the list
 * of the document type's remaining processes. Both lists are kept in ViewState between postbacks,
 * and the checkbox choices in the paged "add process" grid are kept in Session. The add-process
 * view moves checked processes into the member list, and the member grid's Remove command moves
 * them back. Only Apply writes to the database: it saves the group, reconciles its member rows,
 * saves again and redirects.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDocTypeApprovalProcessGroupDetails : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Group being edited; OnLoad either starts a new record on it or loads it by the "id"
        /// query string value.
        /// </summary>
        private ApprovalProcessGroup editProcessGroup = new ApprovalProcessGroup();
        /// <summary>
        /// Set only on a GET or postback without an "id" query value; it decides whether the form
        /// is filled from the stored group and whether Apply starts a new record.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// Working list of the group's member processes, sorted by name and restored from ViewState
        /// on each postback; Apply persists this list, not the rows already in the database.
        /// </summary>
        private List<ProcessMember> ApprovalProcessGroupMembers = new List<ProcessMember>();
        /// <summary>
        /// Processes of the document type that are not in the member list; together with the member
        /// list each process of the document type appears in exactly one of the two after first
        /// load.
        /// </summary>
        private List<ProcessMember> ApprovalProcessesAvailable = new List<ProcessMember>();
        /// <summary>
        /// Checkbox state of the available-processes grid keyed by process id; it accumulates
        /// across grid pages so choices on pages not shown are kept.
        /// </summary>
        private Dictionary<Guid, bool> ProcessState = new Dictionary<Guid, bool>();

        /// <summary>
        /// Session key for ProcessState, which is kept in Session rather than ViewState.
        /// </summary>
        private const string Session_ProcessState = "Session_ProcessState";

        /// <summary>
        /// ViewState keys for the two working lists; ProcessMember is serializable so the lists can
        /// be stored there.
        /// </summary>
        private const string VS_ApprovalProcessGroupMembers = "VS_ApprovalProcessGroupMembers";
        private const string VS_ApprovalProcessesAvailable = "VS_ApprovalProcessesAvailable";

        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected MultiView mainView;
        protected View viewGroup;
        protected Label Label2;
        protected Label Label9;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label10;
        protected Label labelCatalogDescription;
        protected Label Label11;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label12;
        protected Label labelDocTypeDescription;
        protected Panel panelContent;
        protected Label Label3;
        protected TextBox textGroupName;
        protected Label Label1;
        protected TextBox textGroupDescription;
        protected Label Label4;
        protected GridViewWithPageInfo gvGroupMembers;
        protected WebImageButton ibAddProcess;
        protected Panel panelOptions;
        protected CheckBox cbAssignToDocument;
        protected Panel panelAssignmentOptions;
        protected CheckBox cbAutoStartOnCapture;
        protected CheckBox cbAutoStartOnUpdate;
        protected CheckBox cbHideAfterRelatedAssignment;
        protected CheckBox cbRequireAssignment;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;
        protected View viewAddProcess;
        protected Label labelProcesses;
        protected GridViewWithPageInfo gvAvailableProcesses;
        protected WebImageButton ibAddProcessApply;
        protected WebImageButton ibAddProcessCancel;

        protected override void OnInit(EventArgs e)
        {
            // always do this first
            base.OnInit(e);

            // check for required arguments
            if (_editDocTypeId == Guid.Empty)
            {
                // Redirect ends the request here, so OnLoad never runs without a document type id.
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        /// <summary>
        /// Page setup runs on every request; postbacks only restore state, while the first request
        /// loads data and fills the form.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // No "id" in the query string means a new group; an id that does not load redirects
            // back to the process list.
            if (Request.QueryString["id"] == null)
            {
                editProcessGroup.AddNew();
                isNew = true;
            }
            else if (!editProcessGroup.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
            }

            // Restore the working state saved by earlier requests; each value is taken only if
            // present, so the field initializers remain as empty defaults otherwise.
            if (Page.IsPostBack)
            {
                if (Session[Session_ProcessState] != null)
                {
                    ProcessState = (Dictionary<Guid, bool>) Session[Session_ProcessState];
                }

                if (ViewState[VS_ApprovalProcessGroupMembers] != null)
                {
                    ApprovalProcessGroupMembers = ViewState[VS_ApprovalProcessGroupMembers] as List<ProcessMember>;
                }

                if (ViewState[VS_ApprovalProcessesAvailable] != null)
                {
                    ApprovalProcessesAvailable = ViewState[VS_ApprovalProcessesAvailable] as List<ProcessMember>;
                }
            }
            else
            {
                // A first request starts clean, so checkbox choices or lists left from an earlier
                // visit in the same session are dropped.
                Session.Remove(Session_ProcessState);
                ViewState.Remove(VS_ApprovalProcessGroupMembers);

                // The catalog and document type labels are display only; a description row is
                // hidden when its text is null or empty.
                DocType docType = new DocType();
                docType.LoadByPrimaryKey(_editDocTypeId);

                labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
                if (!string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                {
                    labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                labelDocType.Text = docType.Name;
                if (!string.IsNullOrEmpty(docType.Description))
                {
                    labelDocTypeDescription.Text = docType.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                // Existing groups fill the form from the stored record, while a new group starts
                // with all options unchecked.
                if (!isNew)
                {
                    textGroupName.Text = editProcessGroup.Name;
                    textGroupDescription.Text = editProcessGroup.Description;

                    // The .Value reads assume the stored flags are set; a missing value would
                    // throw here.
                    cbAssignToDocument.Checked = editProcessGroup.AssignToDocument.Value;
                    cbAutoStartOnCapture.Checked = editProcessGroup.EnableAutoStartOnCapture.Value;
                    cbAutoStartOnUpdate.Checked = editProcessGroup.EnableAutoStartOnUpdate.Value;
                    cbHideAfterRelatedAssignment.Checked = editProcessGroup.HideAfterRelatedAssignment.Value;
                    cbRequireAssignment.Checked = editProcessGroup.RequireAssignment.Value;

                    LoadProcessMembers();
                }
                else
                {
                    cbAssignToDocument.Checked = false;
                    cbAutoStartOnCapture.Checked = false;
                    cbAutoStartOnUpdate.Checked = false;
                    cbHideAfterRelatedAssignment.Checked = false;
                    cbRequireAssignment.Checked = false;
                }

                // Called after LoadProcessMembers so processes already in the group are excluded
                // from the available list.
                CreateProcessesAvailable();
            }

            panelError.Visible = false;

            // Runs on every request, so the assignment options follow the AssignToDocument
            // checkbox after each postback.
            panelAssignmentOptions.Visible = cbAssignToDocument.Checked;

            // The member grid is bound from data only on the first request; later rebinds happen
            // in the handlers that change the list or page.
            if (!Page.IsPostBack)
            {
                BindGrid(gvGroupMembers, ApprovalProcessGroupMembers);
            }
        }
        /// <summary>
        /// Rebuilds the available list from the document type's processes, skipping any whose id is
        /// already in the member list. For example with processes A, B, C and member B, the list
        /// becomes A and C. If the load returns false the list stays empty, and it is stored in
        /// ViewState either way.
        /// </summary>
        private void CreateProcessesAvailable()
        {
            ApprovalProcessesAvailable.Clear();

            ApprovalProcessCollection processes = new ApprovalProcessCollection();
            if (processes.LoadByDocType(_editDocTypeId))
            {
                foreach (ApprovalProcess process in processes)
                {
                    // Match by process id through the shared predicate rather than by name.
                    if (ApprovalProcessGroupMembers.Find(FindByApprovalProcessIdPredicate(process.Id.Value)) == null)
                    {
                        ApprovalProcessesAvailable.Add(new ProcessMember(process.Id.Value, process.Name,
                                                                         process.Enabled.Value,
                                                                         process.EnableDeadlines.Value));
                    }
                }
            }

            ViewState.Add(VS_ApprovalProcessesAvailable, ApprovalProcessesAvailable);
        }

        /// <summary>
        /// Copies the stored group member rows into the working list, reading name and flags from
        /// each row's related process, then sorts by name and stores the list in ViewState.
        /// </summary>
        private void LoadProcessMembers()
        {
            foreach (ApprovalProcessGroupMember processGroupMember in
                editProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId)
            {
                ProcessMember member = new ProcessMember(processGroupMember.ApprovalProcessId.Value,
                                                         processGroupMember.UpToApprovalProcessByApprovalProcessId.
                                                             Name,
                                                         processGroupMember.UpToApprovalProcessByApprovalProcessId.
                                                             Enabled.Value,
                                                         processGroupMember.UpToApprovalProcessByApprovalProcessId.
                                                             EnableDeadlines.Value);
                ApprovalProcessGroupMembers.Add(member);
            }

            ApprovalProcessGroupMembers.Sort(new ProcessMemberByNameComparer());

            ViewState.Add(VS_ApprovalProcessGroupMembers, ApprovalProcessGroupMembers);
        }

        /// <summary>
        /// Binds either grid to a list of ProcessMember. The bound columns are appended only once
        /// per grid, using the presence of "ApprovalProcessId" in DataKeyNames as the marker, so
        /// repeated binds do not duplicate columns and the grid's first template column is kept.
        /// </summary>
        void BindGrid(GridViewWithPageInfo gv, List<ProcessMember> processMembers)
        {
            // Add the necessary DataFields - don't wipe out the 1st Template column.
            if(Array.IndexOf(gv.DataKeyNames, "ApprovalProcessId") == -1)
            {
                // Hidden id column; the visible columns bind to Name and to the localized Yes/No
                // text properties, and each sorts by its own data field.
                BoundField field1 = new BoundField();
                field1.DataField = "ApprovalProcessId";
                field1.Visible = false;
                gv.Columns.Add(field1);

                BoundField field2 = new BoundField();
                field2.DataField = "Name";
                field2.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                field2.SortExpression = field2.DataField;
                field2.ItemStyle.Font.Bold = true;
                gv.Columns.Add(field2);

                BoundField field3 = new BoundField();
                field3.DataField = "EnabledText";
                field3.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                field3.SortExpression = field3.DataField;
                gv.Columns.Add(field3);

                BoundField field4 = new BoundField();
                field4.DataField = "EnableDeadlinesText";
                field4.HeaderText = GetLocalResourceObject("SR_UsesDeadlines").ToString();
                field4.SortExpression = field4.DataField;
                gv.Columns.Add(field4);

                // Setting the key here is also what stops later calls from adding the columns
                // again, and it lets handlers read the process id of a row through DataKeys.
                gv.DataKeyNames = new string[] { "ApprovalProcessId" };
            }

            // The list count is passed to the grid's own DataBind overload along with the data
            // source.
            gv.DataSource = processMembers;
            gv.DataBind(processMembers.Count);
        }

        /// <summary>
        /// Copies the checkbox of each data row on the current page of the available grid into
        /// ProcessState, adding new ids and overwriting known ones. Entries for rows on other pages
        /// are left alone, so checking X on page 1 and then moving to page 2 keeps X as true. The
        /// whole dictionary is then stored in Session.
        /// </summary>
        protected void UpdateProcessState()
        {
            foreach (GridViewRow row in gvAvailableProcesses.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // The row's data key is the process id set up by BindGrid.
                    Guid key = new Guid(gvAvailableProcesses.DataKeys[row.RowIndex].Value.ToString());

                    CheckBox cb = row.FindControl("checkAddProcess") as CheckBox;
                    if (cb != null)
                    {
                        if (!ProcessState.ContainsKey(key))
                        {
                            ProcessState.Add(key, cb.Checked);
                        }
                        else
                        {
                            ProcessState[key] = cb.Checked;
                        }
                    }
                }
            }

            Session.Add(Session_ProcessState, ProcessState);
        }

        /// <summary>
        /// Handles the Remove command of the member grid by moving one process back into the
        /// available list.
        /// </summary>
        protected void gvGroupMembers_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int index = 0;
            // The command argument is used as an index into the working member list; an argument
            // that is not a number is ignored.
            if (!Int32.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            switch (e.CommandName)
            {
                case "Remove":
                    {
                        // Add to processes available
                        ProcessMember processMember = new ProcessMember(ApprovalProcessGroupMembers[index].ApprovalProcessId,
                                                                        ApprovalProcessGroupMembers[index].Name,
                                                                        ApprovalProcessGroupMembers[index].Enabled,
                                                                        ApprovalProcessGroupMembers[index].
                                                                            EnableDeadlines);

                        // Remove from members after copying its values, then add the copy to the
                        // available list; for members [A, B, C] removing index 1 gives members [A,
                        // C] and adds B to the available list.
                        ApprovalProcessGroupMembers.RemoveAt(index);

                        ApprovalProcessesAvailable.Add(processMember);
                        // Both lists are re-sorted by name and written back to ViewState so the
                        // next postback restores the changed lists.
                        ApprovalProcessesAvailable.Sort(new ProcessMemberByNameComparer());

                        ViewState.Add(VS_ApprovalProcessesAvailable, ApprovalProcessesAvailable);

                        ApprovalProcessGroupMembers.Sort(new ProcessMemberByNameComparer());

                        ViewState.Add(VS_ApprovalProcessGroupMembers, ApprovalProcessGroupMembers);

                        BindGrid(gvGroupMembers, ApprovalProcessGroupMembers);
                    }
                    break;
            }
        }

        /// <summary>
        /// Paging the member grid only changes the page index and rebinds from the working list.
        /// </summary>
        protected void gvGroupMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvGroupMembers.PageIndex = e.NewPageIndex;

            BindGrid(gvGroupMembers, ApprovalProcessGroupMembers);
        }

        /// <summary>
        /// Restores a row's checkbox from ProcessState as the available grid is bound, so a page
        /// shown again keeps the choices made on it earlier; ids with no entry keep the template's
        /// default.
        /// </summary>
        protected void gvAvailableProcesses_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // Key index 0 is the ApprovalProcessId key set in BindGrid, stored as a Guid.
            Guid approvalProcessId = (Guid)gvAvailableProcesses.DataKeys[e.Row.RowIndex][0];

            if (ProcessState.ContainsKey(approvalProcessId))
            {
                CheckBox cb = e.Row.FindControl("checkAddProcess") as CheckBox;
                if (cb != null)
                {
                    cb.Checked = ProcessState[approvalProcessId];
                }
            }
        }

        /// <summary>
        /// Checkbox values exist only in the rows now posted back, so they are saved before the
        /// page change replaces those rows.
        /// </summary>
        protected void gvAvailableProcesses_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Save the state of the grid before we re-bind it
            UpdateProcessState();

            gvAvailableProcesses.PageIndex = e.NewPageIndex;

            BindGrid(gvAvailableProcesses, ApprovalProcessesAvailable);
        }

        /// <summary>
        /// Opens the add-process view with a fresh selection: the stored choices are dropped, the
        /// grid returns to its first page and all visible checkboxes are cleared.
        /// </summary>
        protected void ibAddProcess_Click(object sender, ButtonEventArgs e)
        {
            Session.Remove(Session_ProcessState);

            gvAvailableProcesses.PageIndex = 0;
            BindGrid(gvAvailableProcesses, ApprovalProcessesAvailable);

            foreach (GridViewRow row in gvAvailableProcesses.Rows)
            {
                CheckBox cb = row.FindControl("checkAddProcess") as CheckBox;
                cb.Checked = false;
            }

            // View index 1 is the add-process view and index 0 is the group form.
            mainView.ActiveViewIndex = 1;
        }

        /// <summary>
        /// Moves every available process whose id is marked true in ProcessState into the member
        /// list, then removes those ids from the available list and returns to the group form.
        /// </summary>
        protected void ibAddProcessApply_Click(object sender, ButtonEventArgs e)
        {
            // Save state
            UpdateProcessState();

            // Loop thru processes and move the ones that have been checked.
            foreach (ProcessMember process in ApprovalProcessesAvailable)
            {
                // Both conditions are needed because ProcessState only holds ids of rows that were
                // shown, and a shown row may be unchecked.
                if (ProcessState.ContainsKey(process.ApprovalProcessId) && ProcessState[process.ApprovalProcessId])
                {
                    ApprovalProcessGroupMembers.Add(new ProcessMember(process.ApprovalProcessId, process.Name,
                                                                      process.Enabled, process.EnableDeadlines));
                }
            }

            // Remove the ones that were moved
            foreach (KeyValuePair<Guid, bool> kvp in ProcessState)
            {
                if (kvp.Value)
                {
                    // List.Remove compares through ProcessMember.Equals, which matches by process
                    // id only.
                    ApprovalProcessesAvailable.Remove(ApprovalProcessesAvailable.Find(FindByApprovalProcessIdPredicate(kvp.Key)));
                }
            }

            // Both lists go back into ViewState so the move survives the next postback, and the
            // member grid is rebound in name order.
            ViewState.Add(VS_ApprovalProcessesAvailable, ApprovalProcessesAvailable);

            ApprovalProcessGroupMembers.Sort(new ProcessMemberByNameComparer());

            ViewState.Add(VS_ApprovalProcessGroupMembers, ApprovalProcessGroupMembers);

            BindGrid(gvGroupMembers, ApprovalProcessGroupMembers);

            mainView.ActiveViewIndex = 0;
        }

        protected void ibAddProcessCancel_Click(object sender, ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Validates the form, saves the group with its options, then brings the stored member rows
        /// in line with the working member list before redirecting.
        /// </summary>
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // The name must be one or more word characters, underscores, hyphens, periods or
            // spaces: "Legal Review-2" passes, while an empty name or "A/B" fails and shows the
            // error panel.
            Regex regex = new Regex(@"^[\w_\-\.\ ]+$");
            if (!regex.Match(textGroupName.Text).Success)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideValidName").ToString() + "<br />" +
                                  GetLocalResourceObject("SR_NamesConsistOf").ToString();
                panelError.Visible = true;
                return;
            }

            // Require at least 1 process
            if (ApprovalProcessGroupMembers.Count == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_SelectAP").ToString();
                panelError.Visible = true;
                return;
            }

            // A new group gets its record started here before the fields are assigned.
            if (isNew)
            {
                editProcessGroup.AddNew();
            }

            editProcessGroup.DocTypeId = _editDocTypeId;
            editProcessGroup.Name = textGroupName.Text;
            editProcessGroup.Description = textGroupDescription.Text;
            editProcessGroup.AssignToDocument = cbAssignToDocument.Checked;

            // Without assignment to documents the four dependent options are stored as false
            // whatever their checkboxes show.
            if (editProcessGroup.AssignToDocument.Value)
            {
                editProcessGroup.EnableAutoStartOnCapture = cbAutoStartOnCapture.Checked;
                editProcessGroup.EnableAutoStartOnUpdate = cbAutoStartOnUpdate.Checked;
                editProcessGroup.RequireAssignment = cbRequireAssignment.Checked;
                editProcessGroup.HideAfterRelatedAssignment = cbHideAfterRelatedAssignment.Checked;
            }
            else
            {
                editProcessGroup.EnableAutoStartOnCapture = false;
                editProcessGroup.EnableAutoStartOnUpdate = false;
                editProcessGroup.HideAfterRelatedAssignment = false;
                editProcessGroup.RequireAssignment = false;
            }

            // The group is saved before its member rows are reconciled, because those rows are
            // matched and created using editProcessGroup.Id.
            editProcessGroup.Save();

            // In our last page visit we may have altered the grid, so be sure we know what's up!
            UpdateProcessState();

            // Delete all process group members that are not in ApprovalProcessGroupMembers
            foreach (ApprovalProcessGroupMember member in editProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId)
            {
                // Stored rows whose process is no longer in the working list are marked deleted;
                // the deletes take effect on the second Save.
                if (ApprovalProcessGroupMembers.Find(FindByApprovalProcessIdPredicate(member.ApprovalProcessId.Value)) == null)
                {
                    member.MarkAsDeleted();
                }
            }

            // Create all process group members 
            foreach (ProcessMember member in ApprovalProcessGroupMembers)
            {
                ApprovalProcessGroupMember pgm = new ApprovalProcessGroupMember();
                // Existing rows for a process and group pair are left as they are; only missing
                // pairs get a new row added to the group's collection.
                if (!pgm.LoadByApprovalProcessAndApprovalProcessGroup(member.ApprovalProcessId,
                                                                      editProcessGroup.Id.Value))
                {
                    pgm = editProcessGroup.ApprovalProcessGroupMemberCollectionByApprovalProcessGroupId.AddNew();
                    pgm.ApprovalProcessId = member.ApprovalProcessId;
                    pgm.ApprovalProcessGroupId = editProcessGroup.Id.Value;
                }
            }

            // Second save writes the marked deletions and the new member rows.
            editProcessGroup.Save();

            // After all the processes are members of this group, we setup any processes
            // in this group that should be auto-started
            editProcessGroup.ManageWorkflowRecordsForAutoStart();

            // Redirect ends the request after a successful save; validation failures above return
            // with the error panel shown instead.
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        /// <summary>
        /// Overrides the base page's session cleanup with an empty body, so the calls in OnInit and
        /// OnLoad do nothing extra here.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        #region Inner Classes

        /// <summary>
        /// Serializable so lists of it can be stored in ViewState; its public properties are the
        /// fields the grids bind to.
        /// </summary>
        [Serializable]
        private class ProcessMember : IEquatable<ProcessMember>
        {
            public ProcessMember()
            {
            }

            public ProcessMember(Guid approvalProcessId, string name, bool enabled, bool enableDeadlines)
            {
                ApprovalProcessId = approvalProcessId;
                Name = name;
                Enabled = enabled;
                EnableDeadlines = enableDeadlines;
            }

            private Guid _ApprovalProcessId = Guid.Empty;
            public Guid ApprovalProcessId
            {
                get { return _ApprovalProcessId; }
                set { _ApprovalProcessId = value; }
            }

            private string _Name = "";
            public string Name
            {
                get { return _Name; }
                set { _Name = value; }
            }

            private bool _Enabled = false;
            public bool Enabled
            {
                get { return _Enabled; }
                set { _Enabled = value; }
            }

            public string EnabledText
            {
                get
                {
                    if (_Enabled)
                    {
                        return LocalizedResources.SR_Yes;
                    }

                    return LocalizedResources.SR_No;
                }
            }

            private bool _EnableDeadlines = false;
            public bool EnableDeadlines
            {
                get { return _EnableDeadlines; }
                set { _EnableDeadlines = value; }
            }

            public string EnableDeadlinesText
            {
                get
                {
                    if (_EnableDeadlines)
                    {
                        return LocalizedResources.SR_Yes;
                    }

                    return LocalizedResources.SR_No;
                }
            }

            /// <summary>
            /// Two members are equal when their process ids match, regardless of name or flags; the
            /// id is the identity used across both lists.
            /// </summary>
            public bool Equals(ProcessMember other)
            {
                if (ApprovalProcessId == other.ApprovalProcessId)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Orders members by Name with string.CompareTo, which is a culture-sensitive comparison;
        /// both working lists are sorted with it after every change.
        /// </summary>
        private class ProcessMemberByNameComparer : IComparer<ProcessMember>
        {
            public int Compare(ProcessMember x, ProcessMember y)
            {
                return x.Name.CompareTo(y.Name);
            }
        }

        /// <summary>
        /// Builds a predicate matching one process id, used with List.Find to test membership or
        /// locate an entry in either list.
        /// </summary>
        private static Predicate<ProcessMember> FindByApprovalProcessIdPredicate(Guid approvalProcessId)
        {
            return
                delegate(ProcessMember processMember) { return processMember.ApprovalProcessId == approvalProcessId; };
        }
        #endregion
    }
}
