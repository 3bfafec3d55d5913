/*
 * Shows the signed-in user's approval queue on a mobile page, one queued step at a time, and lets
 * the user approve or reject it, view the document, or page through the queue. OnInit loads the
 * user and settings, and OnLoad sets which panels are visible, including the PIN panel. On the
 * first request only, OnLoad adds the DetailsView fields and binds. detailsViewApprove_Bind calls
 * LoadData to turn the user's approval steps into ApprovalQueueItem rows, binds them, and fills
 * the single-user dropdowns for the record on show. The approve, reject and paging handlers change
 * state or the page index and then rebind, so the list is rebuilt from the database on every bind.
 */
using System;

using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;
using System.Collections.Generic;


using Dravobex.NetExt;
using Dravobex.NetExt.Security.Cryptography;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Actions;

namespace Dravobex.ContentCentral.WebUI.Mobile
{
    public class Approval_Queue : MobileSecurityBasePage
    {
        /// <summary>
        /// Flat row of display strings bound to the DetailsView, one per approval step. Every
        /// string starts as empty, so a value that LoadData never sets (for example Deadline when
        /// no deadline applies) renders empty, and detailsViewApprove_DataBound hides that row.
        /// </summary>
        public class ApprovalQueueItem
        {
            /// <summary>
            /// Key of the approval step. detailsViewApprove_Bind makes it the DataKey, and the
            /// click handlers read it back to reload the step.
            /// </summary>
            private Guid _id = Guid.Empty;
            private string _name = "";
            private string _approvalprocess = "";
            private string _assignedby = "";
            /// <summary>
            /// Remaining-time text from GetTextDuration, the localized expired text, or empty when
            /// the member has no deadline.
            /// </summary>
            private string _deadline = "";
            private string _received = "";
            private string _catalog = "";
            private string _doctype = "";

            private string _priority = "";
            private string _sendernote = "";

            public ApprovalQueueItem()
            { }

            public Guid Id
            {
                get { return this._id; }
                set { this._id = value; }
            }

            public string Name
            {
                get { return this._name; }
                set { this._name = value; }
            }

            public string ApprovalProcess
            {
                get { return this._approvalprocess; }
                set { this._approvalprocess = value; }
            }

            public string AssignedBy
            {
                get { return this._assignedby; }
                set { this._assignedby = value; }
            }

            public string Deadline
            {
                get { return this._deadline; }
                set { this._deadline = value; }
            }

            public string Received
            {
                get { return this._received; }
                set { this._received = value; }
            }

            public string Catalog
            {
                get { return this._catalog; }
                set { this._catalog = value; }
            }

            public string DocType
            {
                get { return this._doctype; }
                set { this._doctype = value; }
            }

            public string Priority
            {
                get { return this._priority; }
                set { this._priority = value; }
            }

            public string SenderNote
            {
                get { return this._sendernote; }
                set { this._sendernote = value; }
            }
        }

        #region private_variables
        /// <summary>
        /// Loaded once per request in OnInit; its Id, Pin and permission-limiting values are used
        /// by LoadData and the PIN checks.
        /// </summary>
        private User currentUser;
        private ApprovalProcessSettings apSettings;
        private DocPropsSettings docPropSettings;

        /// <summary>
        /// Filled by LoadData and bound as the data source. It is a new list for each page instance
        /// and LoadData only appends, so it should be filled once per request; each postback path
        /// calls detailsViewApprove_Bind once.
        /// </summary>
        private List<ApprovalQueueItem> approvalQueueDocs = new List<ApprovalQueueItem>();
        /// <summary>
        /// Set by LoadData when the queue is empty, so that the approve and reject handlers keep
        /// the no-records message instead of clearing labelError after they rebind.
        /// </summary>
        private bool maintainErrorMessage;
        #endregion

        #region controls
        protected HtmlForm form1;
        protected HtmlGenericControl divNav1;
        protected LinkButton lnkPrev;
        protected LinkButton lnkNext;
        protected LinkButton lnkViewDocument;
        protected HtmlGenericControl divComplete;
        protected Label lblComplete;
        protected HtmlGenericControl divError;
        protected Label labelError;
        protected DetailsView detailsViewApprove;
        protected HtmlGenericControl divNote;
        protected Label lblNote;
        protected TextBox TxtNote;
        protected HtmlGenericControl divSingleUserApprove;
        protected Label lblSingleUserApprove;
        protected DropDownList listSingleUsersApprove;
        protected HtmlGenericControl divSingleUserReject;
        protected Label lblSingleUserReject;
        protected DropDownList listSingleUsersReject;
        protected HtmlGenericControl divPIN;
        protected Label lblPIN;
        protected TextBox textPIN;
        protected HtmlGenericControl divNav2;
        protected LinkButton lnkApprove;
        protected LinkButton lnkReject;
        protected LinkButton lnkHome;
        protected HtmlAnchor lnkHelp;
        protected LinkButton lnkLogout;
        #endregion

        #region page_events
        protected override void OnInit(EventArgs e)
        {
            // The base page runs first, so myUtil is available to get the current user.
            base.OnInit (e);


            // main user
            currentUser = myUtil.GetCurrentUser(this);

            // settings
            apSettings = new ApprovalProcessSettings();

            // docprop settings
            docPropSettings = new DocPropsSettings();
        }
        protected override void OnLoad(EventArgs e)
        {
            // Error, completion and single-user panels start hidden on every request, and later
            // steps turn them on only when needed.
            base.OnLoad(e);

            // Hide these guys
            divError.Visible = false;
            divComplete.Visible = false;
            divSingleUserApprove.Visible = false;
            divSingleUserReject.Visible = false;

            // PIN Required
            if (apSettings.RequirePINForApproval)
            {
                // An empty stored PIN means the user cannot meet the PIN rule, so the PIN box,
                // note and action links are hidden and only the PIN-required message is shown.
                if (currentUser.Pin == "")
                {
                    divPIN.Visible = false;
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_PinRequired").ToString();
                    divNote.Visible = false;
                    divNav2.Visible = false;
                }
                else
                {
                    divPIN.Visible = true;
                }
            }
            else
            {
                divPIN.Visible = false;
            }

            // Fields are added and data bound only on the first request; on postbacks the click
            // and paging handlers rebind after they have changed state or the page index.
            if (!Page.IsPostBack)
            {
                PrepareApprovalQueueDetailsView();
                detailsViewApprove_Bind();
            }

        }
        #endregion

        /// <summary>
        /// Builds approvalQueueDocs from the approval steps assigned to the current user. The
        /// permission-limiting field id is passed only when that setting is enabled, together with
        /// the user's own limiting field values, so the count and the load filter the same way.
        /// </summary>
        protected void LoadData()
        {
            int assignedDocsCount = ApprovalProcessStepCollection.GetCountByUser(currentUser.Id.Value
                                                                                        , null
                                                                                        , docPropSettings.EnableFieldForLimitingPermissions ? docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null
                                                                                        , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray()
                                                                                        , null
                                                                                        , null);

            // No steps: show the no-records message, hide both navigation bars and the note, and
            // flag the message to be kept by the action handlers.
            if (assignedDocsCount == 0)
            {
                divError.Visible = true;
                labelError.Text = GetLocalResourceObject("SR_NoRecords").ToString();
                divNote.Visible = false;
                divNav1.Visible = false;
                divNav2.Visible = false;
                maintainErrorMessage = true;
                return;
            }

            // The count from above is used as the page size for page 1, so the one paged call
            // returns every assigned step, ordered by the "Priority" column.
            ApprovalProcessStepCollection assignedDocs = new ApprovalProcessStepCollection();
            assignedDocs.LoadByUserPaged(currentUser.Id.Value, null, 1, assignedDocsCount, DocTypeFieldDataType.Date, assignedDocs.es.Source, "Priority", null, false
				, docPropSettings.EnableFieldForLimitingPermissions ? docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null
				, currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray()
				, null, null
				) ;

            foreach (ApprovalProcessStep assignedDoc in assignedDocs)
            {
                ApprovalQueueItem item = new ApprovalQueueItem();
                item.Id = assignedDoc.Id.Value;
                item.Catalog = assignedDoc.UpToApprovalProcessByApprovalProcessId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;

                DateTime prepTime = assignedDoc.CreatedUtc.Value.ToLocalTime();
                // Received and Catalog are assigned again near the end of the loop, and those
                // later values are the ones bound.
                item.Received = prepTime.ToShortDateString() + "<br />" + prepTime.ToShortTimeString();

                Document d = new Document();
                // If the document does not load, Name stays empty and its row is hidden when
                // bound. A packet step is named from its packet template, key field name and key
                // value; any other step uses the base file name of the current major version.
                if (d.LoadByPrimaryKey(assignedDoc.DocumentId.Value))
                {
                    if (assignedDoc.IsPacket)
                    {
                        item.Name = string.Format("{0} - {1} {2}"
                            , assignedDoc.UpToPacketTemplateByPacketTemplateId.Name
                            , assignedDoc.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.Name
                            , assignedDoc.PacketTemplateKeyFieldValue);
                    }
                    else
                    {
                        item.Name = d.CurrentVersionMajor.DocumentVersionFile.BaseName;
                    }
                }

                ApprovalProcess approvalProcess = assignedDoc.UpToApprovalProcessByApprovalProcessId;

                // A deadline is shown only when the process enables member deadlines and the
                // member has both an interval type and a multiplier. Example: Hour with a
                // multiplier of 4 and a step created at 09:00 gives an expiry of 13:00; at 10:30
                // the remaining 2 h 30 min is shown as hours and minutes.
                if (approvalProcess.MemberDeadlinesEnabled)
                {
                    ApprovalProcessMember apMember = assignedDoc.UpToApprovalProcessMemberByApprovalProcessMemberId;
                    WorkflowRule.AgeIntervalType? ageInterval = apMember.DeadlineIntervalAsEnum;
                    int? ageMultiplier = apMember.DeadlineMultiplier;
                    if (ageMultiplier != null && ageInterval != null)
                    {
                        DateTime sent = assignedDoc.CreatedUtc.Value.ToLocalTime();
                        // expires starts equal to sent, so it only differs when one of the cases
                        // below moves it.
                        DateTime deadline = sent, expires = sent;
                        switch (ageInterval.Value)
                        {
                            case WorkflowRule.AgeIntervalType.Minute:
                                expires = sent.AddMinutes(ageMultiplier.Value);
                                break;
                            case WorkflowRule.AgeIntervalType.Hour:
                                expires = sent.AddHours(ageMultiplier.Value);
                                break;
                            // Other interval types are turned into days through the
                            // AgeIntervalTypeInDays table multiplied by the multiplier. Any
                            // exception is swallowed, which leaves expires equal to sent, so no
                            // deadline text is set.
                            default:
                                try
                                {
                                    decimal? theMultiplier = (decimal?)ageMultiplier;
                                    decimal theIntervalInDays = WorkflowRule.AgeIntervalTypeInDays[ageInterval.Value];
                                    expires = sent.AddDays((double)(theMultiplier * theIntervalInDays).Value);
                                }
                                catch { }
                                break;
                        }

                        // A zero multiplier or a failed day conversion leaves expires equal to
                        // sent, so Deadline stays empty. Zero or negative time left shows the
                        // localized expired text.
                        if (expires != sent)
                        {
                            TimeSpan ts = expires - DateTime.Now;
                            if (ts.TotalMinutes <= 0)
                                item.Deadline = LocalizedResources.SR_DocumentResults_Expired;
                            else
                                item.Deadline = GetTextDuration(ts);
                        }
                    }
                }

                item.ApprovalProcess = assignedDoc.UpToApprovalProcessByApprovalProcessId.Name;
                item.AssignedBy = assignedDoc.AssigningUserName;
                // The step's creation time in server local time, with date and time separated by a
                // space.
                item.Received = assignedDoc.CreatedUtc.Value.ToLocalTime().ToShortDateString() + " " + assignedDoc.CreatedUtc.Value.ToLocalTime().ToShortTimeString();
                item.Catalog = assignedDoc.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                item.DocType = assignedDoc.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.Name;

                // Priority.Value is read with no null check, so every step is expected to carry a
                // priority.
                item.Priority = assignedDoc.Priority.Value.ToString();
                item.SenderNote = assignedDoc.Note;

                approvalQueueDocs.Add(item);
            }
        }

        /// <summary>
        /// Adds the bound fields in display order: name, approval process, received, deadline,
        /// catalog, document type, priority, sender note. Each DataField must match an
        /// ApprovalQueueItem property name. Headers come from the page's local resources, and every
        /// field except the sender note gets a 60% width.
        /// </summary>
        private void PrepareApprovalQueueDetailsView()
        {
            BoundField nameField = new BoundField();
            nameField.DataField = "Name";
            nameField.HeaderText = GetLocalResourceObject("SR_Name").ToString();
            nameField.SortExpression = "Name";
            nameField.HeaderStyle.CssClass = "instrumentHeader";
            nameField.ItemStyle.CssClass = "instrumentCell";
            nameField.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(nameField);

            BoundField apprPros = new BoundField();
            apprPros.DataField = "ApprovalProcess";
            apprPros.HeaderText = GetLocalResourceObject("SR_ApprovalProcess").ToString();
            apprPros.SortExpression = "ApprovalProcess";
            apprPros.HeaderStyle.CssClass = "instrumentHeader";
            apprPros.ItemStyle.CssClass = "instrumentCell";
            apprPros.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(apprPros);

            BoundField receivedField = new BoundField();
            receivedField.DataField = "Received";
            receivedField.HeaderText = GetLocalResourceObject("SR_Received").ToString();
            receivedField.SortExpression = "Received";
            receivedField.HeaderStyle.CssClass = "instrumentHeader";
            receivedField.ItemStyle.CssClass = "instrumentCell";
            receivedField.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(receivedField);

            BoundField deadline = new BoundField();
            deadline.DataField = "Deadline";
            deadline.HeaderText = GetLocalResourceObject("SR_Deadline").ToString();
            deadline.SortExpression = "Deadline";
            deadline.HeaderStyle.CssClass = "instrumentHeader";
            deadline.ItemStyle.CssClass = "instrumentCell";
            deadline.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(deadline);

            BoundField catalogField = new BoundField();
            catalogField.DataField = "Catalog";
            catalogField.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
            catalogField.SortExpression = "Catalog";
            catalogField.HeaderStyle.CssClass = "instrumentHeader";
            catalogField.ItemStyle.CssClass = "instrumentCell";
            catalogField.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(catalogField);

            BoundField doctypeField = new BoundField();
            doctypeField.DataField = "DocType";
            doctypeField.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
            doctypeField.SortExpression = "DocType";
            doctypeField.HeaderStyle.CssClass = "instrumentHeader";
            doctypeField.ItemStyle.CssClass = "instrumentCell";
            doctypeField.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(doctypeField);

            BoundField priorityField = new BoundField();
            priorityField.DataField = "Priority";
            priorityField.HeaderText = GetLocalResourceObject("SR_Priority").ToString();
            priorityField.SortExpression = "Priority";
            priorityField.HeaderStyle.CssClass = "instrumentHeader";
            priorityField.ItemStyle.CssClass = "instrumentCell";
            priorityField.ItemStyle.Width = Unit.Percentage(60);
            detailsViewApprove.Fields.Add(priorityField);

            BoundField senderNoteField = new BoundField();
            senderNoteField.DataField = "SenderNote";
            senderNoteField.HeaderText = GetLocalResourceObject("SR_NoteFromSender").ToString();
            senderNoteField.SortExpression = "SenderNote";
            senderNoteField.HeaderStyle.CssClass = "instrumentHeader";
            senderNoteField.ItemStyle.CssClass = "instrumentCell";
            detailsViewApprove.Fields.Add(senderNoteField);
        }

        /// <summary>
        /// Reloads the queue, binds it with Id as the data key, and then prepares the routing
        /// choices for the step now on show. DataKey[0] is the Id of the record at the current
        /// PageIndex.
        /// </summary>
        protected void detailsViewApprove_Bind()
        {
            LoadData();
            detailsViewApprove.DataSource = approvalQueueDocs;
            detailsViewApprove.DataKeyNames = new string[] { "Id" };
            detailsViewApprove.DataBind();

            // Nothing bound means an empty queue, so no dropdowns are prepared.
            if (detailsViewApprove.Rows.Count > 0)
            {
                divSingleUserApprove.Visible = false;
                ApprovalProcessStep docToApprove = new ApprovalProcessStep();
                docToApprove.LoadByPrimaryKey(new Guid(detailsViewApprove.DataKey[0].ToString()));
                ApprovalProcessMember nextAProcMember = new ApprovalProcessMember();
                // When the member after the current position uses Single group routing, the
                // approver must pick one user from that member's group. The list holds each user's
                // display name with the domain user name in brackets, or the domain name alone if
                // there is no first or last name, and the value is the user Id in "N" format,
                // which lnkApprove_Click parses back into a Guid.
                if (nextAProcMember.LoadNextMember(docToApprove.ApprovalProcessId.Value, docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value) && nextAProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                {
                    listSingleUsersApprove.Items.Clear();
                    UserCollection singleUserCol = new UserCollection();
                    if (singleUserCol.LoadCustom(nextAProcMember.GroupId.Value))
                    {
                        foreach (User singleUser in singleUserCol)
                        {
                            string name = (singleUser.FirstName + " " + singleUser.LastName).Trim();
                            string txt = !string.IsNullOrEmpty(name) ? (name + " (" + singleUser.DomainUserName + ")") : singleUser.DomainUserName;
                            listSingleUsersApprove.Items.Add(new ListItem(txt, singleUser.Id.Value.ToString("N")));
                        }
                    }
                    divSingleUserApprove.Visible = true;
                }

                divSingleUserReject.Visible = false;
                ApprovalProcessMember prevAProcMember = new ApprovalProcessMember();
                // A custom reject-to position is passed only when the process allows it and the
                // current member defines one; otherwise null is passed and LoadPreviousMember
                // picks the member to return to.
                int? rejectPosition = null;
                if (docToApprove.UpToApprovalProcessByApprovalProcessId.AllowCustomRejectToPositions.Value)
                    if (docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition != null)
                        rejectPosition = docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value;
                // Same as the approve list, but for the member a rejection would go back to.
                // lnkReject_Click repeats this test, so it reads the dropdown only when this code
                // filled it.
                if (prevAProcMember.LoadPreviousMember(docToApprove.ApprovalProcessId.Value, docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, rejectPosition) && prevAProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
                {
                    listSingleUsersReject.Items.Clear();
                    UserCollection singleUserCol = new UserCollection();
                    if (singleUserCol.LoadCustom(prevAProcMember.GroupId.Value))
                    {
                        foreach (User singleUser in singleUserCol)
                        {
                            string name = (singleUser.FirstName + " " + singleUser.LastName).Trim();
                            string txt = !string.IsNullOrEmpty(name) ? (name + " (" + singleUser.DomainUserName + ")") : singleUser.DomainUserName;
                            listSingleUsersReject.Items.Add(new ListItem(txt, singleUser.Id.Value.ToString("N")));
                        }
                    }
                    divSingleUserReject.Visible = true;
                }
            }
        }

        /// <summary>
        /// Hides any row whose value cell (index 1, after the header cell) is empty or holds
        /// "&amp;nbsp;", the text a BoundField renders for an empty value. This is how fields such
        /// as Deadline or SenderNote disappear when they have no value.
        /// </summary>
        protected void detailsViewApprove_DataBound(object sender, EventArgs e)
        {
            foreach (DetailsViewRow row in detailsViewApprove.Rows)
            {
                if (string.IsNullOrEmpty(row.Cells[1].Text) || row.Cells[1].Text == "&nbsp;")
                {
                    row.Visible = false;
                }
            }
        }

        /// <summary>
        /// Turns a positive span into localized text in the largest fitting unit plus, where it
        /// applies, the next smaller one. Examples: 45 s gives seconds only, 2 h 30 min gives "2"
        /// hours and "30" mins, and 3 d 5 h gives days and hours.
        /// </summary>
        private string GetTextDuration(TimeSpan timeSpan)
        {
            string str = "";
            if (timeSpan.TotalMinutes < 1)
            {
                str = timeSpan.Seconds.ToString("N0");
                str += timeSpan.Seconds == 1 ? " " + LocalizedResources.SR_Second : " " + LocalizedResources.SR_Seconds;
            }
            else if (timeSpan.TotalHours < 1)
            {
                str = timeSpan.Minutes.ToString("N0");
                str += timeSpan.Minutes == 1 ? " " + LocalizedResources.SR_Minute : " " + LocalizedResources.SR_Minutes;
            }
            else if (timeSpan.TotalDays < 1)
            {
                str = timeSpan.Hours.ToString("N0");
                str += timeSpan.Hours == 1 ? " " + LocalizedResources.SR_Hour + " " : " " + LocalizedResources.SR_Hours + " ";
                str += timeSpan.Minutes.ToString("N0");
                str += timeSpan.Minutes == 1 ? " " + LocalizedResources.SR_Min : " " + LocalizedResources.SR_Mins;
            }
            else if (timeSpan.TotalDays < 7)
            {
                str = timeSpan.Days.ToString("N0");
                str += timeSpan.Days == 1 ? " " + LocalizedResources.SR_Day + " " : " " + LocalizedResources.SR_Days + " ";
                str += timeSpan.Hours.ToString("N0");
                str += timeSpan.Hours == 1 ? " " + LocalizedResources.SR_Hour : " " + LocalizedResources.SR_Hours;
            }
            else if (timeSpan.TotalDays < 31)
            {
                // print weeks and days
                double WeeksSpan = Math.Floor(timeSpan.Days / (double)7);
                TimeSpan DaysSpan = timeSpan - TimeSpan.FromDays(WeeksSpan * 7);
                str = WeeksSpan.ToString("N0");
                str += WeeksSpan == 1 ? " " + LocalizedResources.SR_Week + " " : " " + LocalizedResources.SR_Weeks + " ";
                if (DaysSpan.Days > 0)
                {
                    str += DaysSpan.Days.ToString("N0");
                    str += DaysSpan.Days == 1 ? " " + LocalizedResources.SR_Day : " " + LocalizedResources.SR_Days;
                }
            }
            else if (timeSpan.TotalDays < 366)
            {
                // print months and weeks
                double MonthsSpan = Math.Floor(timeSpan.Days / (double)30.4375);
                TimeSpan WeeksSpan = timeSpan - TimeSpan.FromDays(MonthsSpan * 30.4375);
                str = MonthsSpan.ToString("N0");
                str += MonthsSpan == 1 ? " " + LocalizedResources.SR_Month + " " : " " + LocalizedResources.SR_Months + " ";
                double Weeks = Math.Floor(WeeksSpan.Days / (double)7);
                if (Weeks > 0)
                {
                    str += Weeks.ToString("N0");
                    str += Weeks == 1 ? " " + LocalizedResources.SR_Week : " " + LocalizedResources.SR_Weeks;
                }
            }
            else
            {
                // print years and months
                double YearsSpan = Math.Floor(timeSpan.Days / (double)365.25);
                TimeSpan MonthsSpan = timeSpan - TimeSpan.FromDays(YearsSpan * 365.25);
                str = YearsSpan.ToString("N0");
                str += YearsSpan == 1 ? " " + LocalizedResources.SR_Year + " " : " " + LocalizedResources.SR_Years + " ";
                double Months = Math.Floor(MonthsSpan.Days / (double)30.4375);
                if (Months > 0)
                {
                    str += Months.ToString("N0");
                    str += Months == 1 ? " " + LocalizedResources.SR_Month : " " + LocalizedResources.SR_Months;
                }
            }
            return str;
        }
        /// <summary>
        /// Approves the step on show. Checks run in order (note format, required note, PIN) and the
        /// first failure shows its message and returns without approving. On success it approves,
        /// rebinds, releases any check-out, and shows the completion message.
        /// </summary>
        protected void lnkApprove_Click(object sender, EventArgs e)
        {
            ApprovalProcessStep docToApprove = new ApprovalProcessStep();
            docToApprove.LoadByPrimaryKey(new Guid(detailsViewApprove.DataKey[0].ToString()));
            string Note = TxtNote.Text;

            // The note must match the shared pattern from ApprovalProcessAction, the same rule
            // used elsewhere for approval notes.
            Regex noteRegex = new Regex(ApprovalProcessAction.regexNote);
            Match m = noteRegex.Match(Note);
            if (!m.Success)
            {
                divError.Visible = true;
                labelError.Text = GetLocalResourceObject("SR_NotesConstraints").ToString();
                return;
            }

            if (docToApprove.UpToApprovalProcessByApprovalProcessId.RequireNote.Value)
            {
                if (string.IsNullOrEmpty(Note))
                {
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_NoteRequired").ToString();
                    return;
                }
            }

            if (apSettings.RequirePINForApproval)
            {
                if (string.IsNullOrEmpty(textPIN.Text.Trim()))
                {
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_ProvidePIN").ToString();
                    return;
                }

                // The stored PIN is compared against the SHA1.GetHash of the trimmed input, so the
                // stored value is in hashed form.
                if (currentUser.Pin != SHA1.GetHash(textPIN.Text.Trim()))
                {
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_InvalidPIN").ToString();
                    return;
                }
            }

            Guid? selectedMemberID = null;
            ApprovalProcessMember nextAProcMember = new ApprovalProcessMember();
            // Uses the same next-member test as detailsViewApprove_Bind, so the approve dropdown
            // is read only when it was filled and shown.
            if (nextAProcMember.LoadNextMember(docToApprove.ApprovalProcessId.Value, docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value) && nextAProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
            {
                selectedMemberID = new Guid(listSingleUsersApprove.SelectedValue);
            }
            // The current user is fetched again here and passed as the acting user, along with the
            // page's _edition and the approval settings.
            docToApprove.Approve(Note, selectedMemberID, myUtil.GetCurrentUser(this), false, _edition, false, apSettings);
            // The rebind reloads the queue after the approval and prepares the dropdowns for
            // whatever record is now at the current page index.
            detailsViewApprove_Bind();

            // Uses the step loaded before the approval to reach its document.
            CheckForAndUndoCheckOutIfHiddenFromOthers(docToApprove.UpToDocumentByDocumentId);

            // If the rebind found the queue empty, the no-records text is kept.
            if (!maintainErrorMessage)
                labelError.Text = "";
            TxtNote.Text = "";
            divComplete.Visible = true;
            lblComplete.Text = GetLocalResourceObject("SR_ApprovalComplete").ToString();
        }

        /// <summary>
        /// Rejects the step on show, with the same checks and the same order as lnkApprove_Click.
        /// The user to send it back to comes from the reject dropdown when the previous member uses
        /// Single routing.
        /// </summary>
        protected void lnkReject_Click(object sender, EventArgs e)
        {
            ApprovalProcessStep docToApprove = new ApprovalProcessStep();
            docToApprove.LoadByPrimaryKey(new Guid(detailsViewApprove.DataKey[0].ToString()));
            string Note = TxtNote.Text;

            Regex noteRegex = new Regex(ApprovalProcessAction.regexNote);
            Match m = noteRegex.Match(Note);
            if (!m.Success)
            {
                divError.Visible = true;
                labelError.Text = GetLocalResourceObject("SR_NotesConstraints").ToString();
                return;
            }

            if (docToApprove.UpToApprovalProcessByApprovalProcessId.RequireNote.Value)
            {
                if (string.IsNullOrEmpty(Note))
                {
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_NoteRequired").ToString();
                    return;
                }
            }

            if (apSettings.RequirePINForApproval)
            {
                if (string.IsNullOrEmpty(textPIN.Text.Trim()))
                {
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_ProvidePIN").ToString();
                    return;
                }

                if (currentUser.Pin != SHA1.GetHash(textPIN.Text.Trim()))
                {
                    divError.Visible = true;
                    labelError.Text = GetLocalResourceObject("SR_InvalidPIN").ToString();
                    return;
                }
            }

            Guid? selectedMemberID = null;
            // Worked out exactly as in detailsViewApprove_Bind, so LoadPreviousMember returns the
            // same member that the reject dropdown was built for.
            int? rejectPosition = null;
            if (docToApprove.UpToApprovalProcessByApprovalProcessId.AllowCustomRejectToPositions.Value)
                if (docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition != null)
                    rejectPosition = docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.RejectToPosition.Value;
            ApprovalProcessMember nextAProcMember = new ApprovalProcessMember();
            if (nextAProcMember.LoadPreviousMember(docToApprove.ApprovalProcessId.Value, docToApprove.UpToApprovalProcessMemberByApprovalProcessMemberId.Position.Value, rejectPosition) && nextAProcMember.GroupMemberRoutingTypeEnum == ApprovalProcessMember.GroupRoutingType.Single)
            {
                selectedMemberID = new Guid(listSingleUsersReject.SelectedValue);
            }
            // Passes the same kinds of arguments as the approve call, but through Reject.
            docToApprove.Reject(Note, selectedMemberID, myUtil.GetCurrentUser(this), false, _edition, false, apSettings);
            detailsViewApprove_Bind();

            CheckForAndUndoCheckOutIfHiddenFromOthers(docToApprove.UpToDocumentByDocumentId);

            if (!maintainErrorMessage)
                labelError.Text = "";
            TxtNote.Text = "";
            divComplete.Visible = true;
            lblComplete.Text = GetLocalResourceObject("SR_RejectionComplete").ToString();
        }

        /// <summary>
        /// Opens the mobile document viewer for the document of the step on show, with the document
        /// id in "N" format in the query string.
        /// </summary>
        protected void lnkViewDocument_Click(object sender, EventArgs e)
        {
            ApprovalProcessStep docToView = new ApprovalProcessStep();
            docToView.LoadByPrimaryKey(new Guid(detailsViewApprove.DataKey[0].ToString()));
            UrlParams urlParams = new UrlParams("~/Mobile/ViewDocument.aspx");
            urlParams["id"] = docToView.DocumentId.Value.ToString("N");
            Response.Redirect(urlParams.Url);
        }

        /// <summary>
        /// Moves to the previous record. The new PageIndex only takes effect once
        /// detailsViewApprove_Bind reloads and rebinds the data.
        /// </summary>
        protected void lnkPrev_Click(object sender, EventArgs e)
        {
            detailsViewApprove.PageIndex = detailsViewApprove.PageIndex - 1;
            detailsViewApprove_Bind();
        }

        protected void lnkNext_Click(object sender, EventArgs e)
        {
            detailsViewApprove.PageIndex = detailsViewApprove.PageIndex + 1;
            detailsViewApprove_Bind();
        }

        /// <summary>
        /// Handles the DetailsView's own pager by taking the requested index and rebinding, since
        /// the data source is not kept between requests.
        /// </summary>
        protected void detailsViewApprove_PageIndexChanging(object sender, DetailsViewPageEventArgs e)
        {
            detailsViewApprove.PageIndex = e.NewPageIndex;
            detailsViewApprove_Bind();
        }

        protected void lnkLogout_Click(object sender, EventArgs e)
        {
            myUtil.Logout(true, true, null, true, null, false, null);
        }

        protected void lnkHome_Click(object sender, EventArgs e)
        {
            Response.Redirect("~/Mobile/Home.aspx");
        }

        /// <summary>
        /// When settings allow check-out and hide checked-out documents, every check-out record for
        /// the document is marked deleted and saved. This runs after approve or reject, so the
        /// document is released from check-out whatever state it ends up in.
        /// </summary>
        private void CheckForAndUndoCheckOutIfHiddenFromOthers(Document doc)
        {
            // Undo a check out if this document is now hidden from other users
            ApprovalProcessSettings settings = new ApprovalProcessSettings();
            // A new ApprovalProcessSettings is read here, separate from apSettings.
            if (settings.AllowCheckOut && settings.HideWhenCheckedOut)
            {
                if (doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                {
                    doc.DocumentCheckedOutCollectionByDocumentId.MarkAllAsDeleted();
                    doc.DocumentCheckedOutCollectionByDocumentId.Save();
                }
            }
        }
    }
}
