/*
 * Lets the owner of a set of user options pick other users as substitutes for one shared date
 * range, and turns those choices into substitution records, log entries and user messages. On
 * first load it builds the pool of eligible users, loads the saved substitutes from the database
 * and keeps both lists in a StateBag supplied through Initialize; postbacks restore the lists from
 * that bag. Checkbox choices in the add-user grid survive paging through session state, and
 * EditList switches between the member list and the add view. IsValid checks the dates, and
 * GetUserSubstituteChanges compares the UI against the enabled state recorded at first load,
 * returning the changed collection plus extra entities to save afterward.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Core;
using Infragistics.Web.UI.EditorControls;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Controls
{
    public class wucUserSubstitution : System.Web.UI.UserControl
    {
        /// <summary>
        /// Session key for the dictionary of add-grid checkbox states keyed by user id;
        /// UpdateUserState writes it, and first load and BeginEditing remove it.
        /// </summary>
        private const string Session_UserState = "Session_UserState";

        /// <summary>
        /// PageViewState keys for the chosen and the still-available member lists; each change
        /// re-adds the list, because StateBag.Add replaces any value already held under a key.
        /// </summary>
        private const string VS_SubstituteMembers = "VS_SubstituteMembers";

        private const string VS_SubstituteMembersAvailable = "VS_SubstituteMembersAvailable";

        /// <summary>
        /// Session key for the checkbox state at first load; GetUserSubstituteChanges unboxes it
        /// directly, so a non-postback load must have run in this session first.
        /// </summary>
        private const string Session_InitialStateEnabled = "Session_UserSubstitutionInitialStateEnabled";

        /// <summary>
        /// Backing field for EditList; only the property setter switches the MultiView, so writing
        /// this field directly leaves the visible view unchanged.
        /// </summary>
        public bool _editList;

        #region Member Variables

        protected MultiView mainView;
        protected View viewUserDetails;
        protected CheckBox checkEnableSubstitute;
        protected Panel panelSubstitutionMembership;
        protected Label lblFromDate;
        protected WebDatePicker wdcFrom;
        protected WebMonthCalendar WebMonthCalendar1;
        protected Label lblToDate;
        protected WebDatePicker wdcTo;
        protected WebMonthCalendar WebMonthCalendar2;
        protected GridViewWithPageInfo gvMembers;
        protected WebImageButton ibAddUser;
        protected View viewAddUser;
        protected Label labelUsers;
        protected GridViewWithPageInfo gvUsers;
        protected WebImageButton ibAddUserApply;
        protected WebImageButton ibAddUserCancel;

        /// <summary>
        /// Users currently chosen as substitutes; filled from the database on first load and
        /// replaced by the list held in PageViewState on postbacks.
        /// </summary>
        private List<SubstituteMember> SubstituteMembers = new List<SubstituteMember>();

        /// <summary>
        /// Users who could still be chosen; never holds the options owner or any backing-service
        /// user, since CreateSubstituteMembersAvailable skips them.
        /// </summary>
        private List<SubstituteMember> SubstituteMembersAvailable = new List<SubstituteMember>();

        /// <summary>
        /// Checkbox state from the add-user grid, true meaning selected; it spans pages and
        /// postbacks because it round-trips through session.
        /// </summary>
        private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();

        #endregion Member Variables

        #region Event Handlers

        /// <summary>
        /// On postbacks it restores the checkbox state and both lists. On the first request it
        /// clears stale state and builds the available pool before loading saved substitutes; that
        /// order matters because the database load takes matching entries out of the pool and
        /// reuses their names. At that point SubstituteMembers is still empty, so the pool filter
        /// removes nobody, and the database load does the removal instead.
        /// </summary>
        protected override void  OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IsPostBack)
            {
                if (Session[Session_UserState] != null)
                {
                    UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
                }

                RefreshSubstituteMembersList();
            }
            else
            {
                Session.Remove(Session_UserState);

                PageViewState.Remove(VS_SubstituteMembers);
                PageViewState.Remove(VS_SubstituteMembersAvailable);

                CreateSubstituteMembersAvailable();
                LoadSubstituteMembersFromDatabase();

                // EnableSubstitute is read through the esUserOptions cast as a nullable value and
                // unwrapped.
                checkEnableSubstitute.Checked = ((esUserOptions)UserOptions).EnableSubstitute.Value;

                UserSettings settings = new UserSettings();
                // The checkbox visibility follows the user settings, while the membership panel
                // follows the checkbox, so the panel is hidden whenever substitution is off.
                checkEnableSubstitute.Visible = settings.AllowUserSubstitution;
                panelSubstitutionMembership.Visible = checkEnableSubstitute.Checked;

                // Remembered so that a later save can tell whether substitution is being switched
                // on, switched off or left as it was.
                Session[Session_InitialStateEnabled] = checkEnableSubstitute.Checked;
            }
        }

        /// <summary>
        /// The member grid is rebound on every request after the event handlers have run, so
        /// removals and applied additions appear in the same response.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            BindMembersGrid();
        }

        #endregion Event Handlers

        #region Public Accessors

        /// <summary>
        /// Setting true shows view index 1 and setting false shows index 0; reading it returns the
        /// last value set.
        /// </summary>
        public bool EditList
        {
            get { return _editList; }
            set
            {
                if (value == true)
                {
                    mainView.ActiveViewIndex = 1;
                }
                else
                {
                    mainView.ActiveViewIndex = 0;
                }

                _editList = value;
            }
        }

        /// <summary>
        /// Supplied by Initialize; the code reads UserId, UpToUser and, through the esUserOptions
        /// cast, EnableSubstitute from it.
        /// </summary>
        public UserOptions UserOptions
        {
            get;
            set;
        }

        public bool EnableSubstituteVisible
        {
            get
            {
                return checkEnableSubstitute.Visible;
            }
        }

        public bool EnableSubstituteChecked
        {
            get
            {
                return checkEnableSubstitute.Checked;
            }
        }

        /// <summary>
        /// The StateBag that holds both member lists; it comes from Initialize, so the lists live
        /// in whatever bag the caller passes in.
        /// </summary>
        public StateBag PageViewState
        {
            get;
            set;
        }
        #endregion Public Accessors

        #region Helper Functions

        /// <summary>
        /// Only toggles the panel; the member lists are left untouched, and the effect of the
        /// change is worked out at save time.
        /// </summary>
        protected void checkEnableSubstitute_CheckChanged(object sender, EventArgs e)
        {
            panelSubstitutionMembership.Visible = checkEnableSubstitute.Checked;
        }

        /// <summary>
        /// Loads every user, asks the integration manager in a single call which of them are
        /// backing-service users, and keeps the rest except the options owner and anyone already in
        /// SubstituteMembers.
        /// </summary>
        private void CreateSubstituteMembersAvailable()
        {
            Guid userId = ((esUserOptions)UserOptions).UserId.Value;

            UserCollection users = new UserCollection();
            users.LoadAll();

            ISet<Guid> backingServiceUserIds = new IntegrationClientManager().GetBackingServiceUserIds(
                (from user in users.Cast<User>() where user.Id.HasValue select user.Id.Value).ToArray());

            foreach (User user in users)
            {
                if (user.Id.Value == userId)
                {
                    continue;
                }

                if (backingServiceUserIds.Contains(user.Id.Value))
                {
                    continue;
                }

                if (SubstituteMembers.Find(FindByIdPredicate(user.Id.Value)) != null)
                {
                    continue;
                }

                SubstituteMembersAvailable.Add(new SubstituteMember(user.Id.Value, user.DomainUserName, user.FirstName, user.LastName, user.Email));
            }

            // Stored in the bag so that postbacks can rebuild the pool without querying the users
            // again.
            PageViewState.Add(VS_SubstituteMembersAvailable, SubstituteMembersAvailable);
        }

        /// <summary>
        /// Columns are created only once: the Id column name appears in DataKeyNames only after the
        /// first setup, so the check stops duplicate columns on later binds. The columns are a
        /// hidden Id, a bold sortable user name, then last name, first name and email.
        /// </summary>
        private void BindMembersGrid()
        {
            //create columns in the grid
            User user = new User();

            // A throwaway User is created only to take column names from its query definition.
            if (Array.IndexOf(gvMembers.DataKeyNames, user.Query.Id.ToString()) == -1)
            {
                BoundField bf = new BoundField();

                bf.DataField = user.Query.Id.ToString();
                bf.Visible = false;
                gvMembers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.DomainUserName.ToString();
                bf.SortExpression = bf.DataField;
                bf.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bf.ItemStyle.Font.Bold = true;
                gvMembers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.LastName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                gvMembers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.FirstName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                gvMembers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.Email.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                gvMembers.Columns.Add(bf);

                // Registering the data key last makes it the marker the check above relies on.
                gvMembers.DataKeyNames = new string[] { user.Query.Id.ToString() };
            }

            gvMembers.DataSource = SubstituteMembers;
            // Binds to the in-memory list and passes its total row count to the grid's own
            // DataBind overload.
            gvMembers.DataBind(SubstituteMembers.Count);
        }

        /// <summary>
        /// Builds the add-user grid the same way as the member grid, except that every visible
        /// column here is sortable.
        /// </summary>
        private void BindMembersAvailableGrid()
        {
            //create columns in the grid
            User user = new User();

            if (Array.IndexOf(gvUsers.DataKeyNames, user.Query.Id.ToString()) == -1)
            {
                BoundField bf = new BoundField();

                bf.DataField = user.Query.Id.ToString();
                bf.Visible = false;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.DomainUserName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.LastName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.FirstName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                bf = new BoundField();
                bf.DataField = user.Query.Email.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                bf.SortExpression = bf.DataField;
                gvUsers.Columns.Add(bf);

                gvUsers.DataKeyNames = new string[] { user.Query.Id.ToString() };

            }

            gvUsers.DataSource = SubstituteMembersAvailable;
            gvUsers.DataBind(SubstituteMembersAvailable.Count);
        }

        /// <summary>
        /// Copies the checkbox of each data row on the current page into UserState, keyed by the
        /// row's data key. Rows on other pages keep their earlier values. The whole dictionary is
        /// then written back to session.
        /// </summary>
        protected void UpdateUserState()
        {
            foreach (GridViewRow row in gvUsers.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // The data key is turned into a Guid through its string form.
                    Guid userId = new Guid(gvUsers.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox checkAddUser = row.FindControl("checkAddUser") as CheckBox;

                    if (checkAddUser != null)
                    {
                        if (!UserState.ContainsKey(userId))
                        {
                            UserState.Add(userId, checkAddUser.Checked);
                        }
                        else
                        {
                            UserState[userId] = checkAddUser.Checked;
                        }
                    }
                }
            }

            Session.Add(Session_UserState, UserState);
        }

        #endregion

        #region Grid Handlers

        /// <summary>
        /// CommandArgument must parse as an integer; otherwise the command is ignored. For
        /// "Remove", that number is used directly as a position in SubstituteMembers.
        /// </summary>
        protected void gvMembers_RowCommand(
            object sender, 
            GridViewCommandEventArgs e)
        {
            int index = 0;

            if (!int.TryParse(e.CommandArgument.ToString(), out index))
            {
                return;
            }

            if (e.CommandName == "Remove")
            {
                //keep track of the member being removed
                SubstituteMember member = SubstituteMembers[index];

                //remove the member from the list
                SubstituteMembers.RemoveAt(index);
                // The removed member goes back into the pool. The pool is then re-sorted by user
                // name so it binds in order, and both lists are saved back to the bag.
                SubstituteMembersAvailable.Add(member);

                //sort the list for databinding
                SubstituteMembersAvailable.Sort(new SubstituteMemberByDomainUserNameComparer());

                PageViewState.Add(VS_SubstituteMembersAvailable, SubstituteMembersAvailable);

                //sort the list for databinding
                SubstituteMembers.Sort(new SubstituteMemberByDomainUserNameComparer());

                //save the list in viewstate
                PageViewState.Add(VS_SubstituteMembers, SubstituteMembers);

                //rebind the members grid
                BindMembersGrid();
            }
        }

        /// <summary>
        /// Changing the page only needs a rebind, because the full list is already in memory.
        /// </summary>
        protected void gvMembers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            gvMembers.PageIndex = e.NewPageIndex;

            BindMembersGrid();
        }

        /// <summary>
        /// Builds a match-by-Id predicate for List.Find, which returns null when nothing matches.
        /// </summary>
        private static Predicate<SubstituteMember> FindByIdPredicate(Guid id)
        {
            return member => member.Id == id;
        }

        #region Membersavailable grid

        /// <summary>
        /// Restores a row's checkbox from UserState as the row binds, so choices made on other
        /// pages or before a postback show up again.
        /// </summary>
        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // The data key is cast straight to Guid here, unlike the string parse in
            // UpdateUserState.
            Guid userId = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];

            if (UserState.ContainsKey(userId))
            {
                CheckBox checkAddUser = e.Row.FindControl("checkAddUser") as CheckBox;

                if (checkAddUser != null)
                {
                    checkAddUser.Checked = UserState[userId];
                }
            }
        }

        /// <summary>
        /// The current page's checkboxes are saved before switching pages; otherwise they would be
        /// lost when the new page binds.
        /// </summary>
        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            UpdateUserState();

            gvUsers.PageIndex = e.NewPageIndex;

            BindMembersAvailableGrid();
        }

        #endregion Membersavailable grid

        #endregion Grid Handlers

        #region Button Handlers

        /// <summary>
        /// Only raises EditingStarted; switching views and preparing the pool grid are left to the
        /// subscribers.
        /// </summary>
        protected void ibAddUser_Click(object sender, ButtonEventArgs e)
        {
            if (EditingStarted != null)
            {
                EditingStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Saves the current page's checkboxes, copies every checked pool member into
        /// SubstituteMembers, then takes every checked id out of the pool. The pool keeps its
        /// sorted order because removal does not reorder it. Both lists are saved, and
        /// EditingFinished is raised.
        /// </summary>
        protected void ibAddUserApply_Click(object sender, ButtonEventArgs e)
        {
            // store any user state in the session cache
            UpdateUserState();

            // add any selected users to the list of substitute users
            foreach (SubstituteMember member in SubstituteMembersAvailable)
            {
                // Only entries still set to true count, so a user checked and later unchecked on
                // another page is not added.
                if (UserState.ContainsKey(member.Id) && UserState[member.Id] == true)
                {
                    SubstituteMembers.Add(new SubstituteMember(member.Id, member.DomainUserName, member.FirstName, member.LastName, member.Email));
                }
            }

            // remove all selected users from the list of available users
            foreach (KeyValuePair<Guid, bool> state in UserState)
            {
                if (state.Value == true)
                {
                    // Find returns null for an id that is no longer in the pool, and
                    // List.Remove(null) then just returns false.
                    SubstituteMembersAvailable.Remove(SubstituteMembersAvailable.Find(FindByIdPredicate(state.Key)));
                }
            }

            PageViewState.Add(VS_SubstituteMembersAvailable, SubstituteMembersAvailable);

            //sort the list for databinding
            SubstituteMembers.Sort(new SubstituteMemberByDomainUserNameComparer());

            //save the list in viewstate
            PageViewState.Add(VS_SubstituteMembers, SubstituteMembers);

            if (EditingFinished != null)
            {
                EditingFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cancel leaves both lists unchanged; the checkbox state stays in session until
        /// BeginEditing clears it.
        /// </summary>
        protected void ibAddUserCancel_Click(object sender, ButtonEventArgs e)
        {
            if (EditingFinished != null)
            {
                EditingFinished(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before OnLoad, because OnLoad reads both PageViewState and UserOptions.
        /// </summary>
        public void Initialize(StateBag pageViewState, UserOptions userOptions)
        {
            this.PageViewState = pageViewState;
            this.UserOptions = userOptions;
        }

        public event EventHandler EditingStarted;

        public event EventHandler EditingFinished;
        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Starts a fresh selection by clearing checkbox state in memory and in session, then shows
        /// the first page of the pool.
        /// </summary>
        public void BeginEditing()
        {
            // clear the user state
            UserState.Clear();
            Session.Remove(Session_UserState);

            gvUsers.PageIndex = 0;
            BindMembersAvailableGrid();
        }

        /// <summary>
        /// Reloads both lists from the bag and rebinds the member grid.
        /// </summary>
        public void RefreshMembers()
        {
            RefreshSubstituteMembersList();
            BindMembersGrid();
        }

        /// <summary>
        /// Each field is replaced only when the bag has an entry; the "as" cast yields null if the
        /// entry is a different type.
        /// </summary>
        private void RefreshSubstituteMembersList()
        {
            if (PageViewState[VS_SubstituteMembers] != null)
            {
                SubstituteMembers = PageViewState[VS_SubstituteMembers] as List<SubstituteMember>;
            }

            if (PageViewState[VS_SubstituteMembersAvailable] != null)
            {
                SubstituteMembersAvailable = PageViewState[VS_SubstituteMembersAvailable] as List<SubstituteMember>;
            }
        }

        /// <summary>
        /// Loads every substitution row whose owner is the options user.
        /// </summary>
        private UserSubstituteCollection GetUserSubstitutes()
        {
            UserSubstituteCollection substitutes = new UserSubstituteCollection();
            UserSubstituteQuery query = substitutes.Query;
            query.Where(query.UserId.Equal(UserOptions.UserId.Value));
            query.Load();
            return substitutes;
        }

        /// <summary>
        /// Loads the substitute members from the database as SubstituteMember objects
        /// and bind the grid to the resulting list.
        /// </summary>
        private void LoadSubstituteMembersFromDatabase()
        {
            // Substitute rows pointing at backing-service users are skipped, so they never appear
            // in the list or in the date pickers.
            UserSubstituteCollection substitutes = GetUserSubstitutes();

            ISet<Guid> serviceUserIds = new IntegrationClientManager().GetBackingServiceUserIds(
                (from item in substitutes.Cast<UserSubstitute>() where item.SubstituteUserId.HasValue 
                    select item.SubstituteUserId.Value).ToArray());

            // Cleared so that repeated loads do not add duplicates.
            SubstituteMembers.Clear();

            // add the existing user substitutions using any remaining,
            // unselected users, not including those that are excluded.
            foreach (UserSubstitute substitute in substitutes)
            {
                if (substitute.SubstituteUserId.HasValue &&
                    !serviceUserIds.Contains(substitute.SubstituteUserId.Value))
                {
                    Guid substituteUserId = substitute.SubstituteUserId.Value;

                    SubstituteMember member = 
                        // test for match with remaining users
                        SubstituteMembersAvailable.FirstOrDefault(x => x.Id == substituteUserId) ??
                        // otherwise, the user object could no longer be available (user was deleted, or is archived)
                        new SubstituteMember(substituteUserId, null, null, null, null);

                    // Removing a placeholder that was never in the pool just returns false.
                    SubstituteMembers.Add(member);
                    SubstituteMembersAvailable.Remove(member);
                }
            }

            // sort the list for databinding
            SubstituteMembers.Sort(new SubstituteMemberByDomainUserNameComparer());

            // save the list in viewstate
            PageViewState.Add(VS_SubstituteMembers, SubstituteMembers);

            // The date pickers take their range from the first qualifying row;
            // GetUserSubstituteChanges writes the same two dates to every row, so any one row
            // stands for the whole range.
            UserSubstitute firstChange = substitutes.Cast<UserSubstitute>()
                .FirstOrDefault(item => 
                item.SubstituteUserId.HasValue && 
                !serviceUserIds.Contains(item.SubstituteUserId.Value));

            if (firstChange != null)
            {
                wdcFrom.Date = firstChange.FromDate.Value;
                wdcTo.Date = firstChange.ToDate.Value;
            }
        }

        /// <summary>
        /// Add and Modify write a log entry and send messages, Delete writes a log entry only, and
        /// None does neither.
        /// </summary>
        enum ChangeType 
        {
            None,
            Add,
            Modify,
            Delete
        };
        
        /// <summary>
        /// Returns the owner's substitution rows with additions, edits and deletions applied, and
        /// fills additionalEntitiesToSave with log entries and messages. Examples: unchecked at
        /// load and checked now with members A (existing row) and B (new) logs Add for both;
        /// checked both times logs nothing for A if its dates match, Modify for A if they differ,
        /// and Add for B; checked at load and unchecked now logs Delete for every row.
        /// </summary>
        public UserSubstituteCollection GetUserSubstituteChanges(out List<esEntity> additionalEntitiesToSave)
        {
            // save log entries for these changes later, after 'Save()' is called.
            additionalEntitiesToSave = new List<esEntity>();

            // compare the current state of the UI against initial state of the control 
            // as a whole (saved in session for the round trip) to determine what activities
            // are occurring.

            bool enableSubstituteNowEnabled = checkEnableSubstitute.Checked;
            // This throws if the session entry is missing, for example when no first load ran in
            // this session.
            bool enableSubstituteOriginallyEnabled = (bool)Session[Session_InitialStateEnabled];

            // Exactly one of these flags can be true; both are false when the checkbox kept its
            // state.
            bool enableSubstituteBeingEnabled = !enableSubstituteOriginallyEnabled && enableSubstituteNowEnabled;
            bool enableSubstituteBeingDisabled = enableSubstituteOriginallyEnabled && !enableSubstituteNowEnabled;

            // use the owner of these options for all comparison, as this
            // may no longer be the user who is using the system.
            User currentUser = UserOptions.UpToUser;
            Guid currentUserId = UserOptions.UserId.Value;

            Guid[] substituteMembersNowUserIds = SubstituteMembers.Select(x => x.Id).ToArray();

            // Refuses to go on if the owner or any chosen substitute is a backing-service user,
            // before any rows are loaded.
            if (new IntegrationClientManager().GetBackingServiceUserIds(
                substituteMembersNowUserIds.Concat(new Guid[] { currentUserId })).Count > 0)
            {
                throw new InvalidOperationException("Unable to update user substitution settings.");
            }

            // fetch all existing substitutes of the current user to local memory.
            // this call will also be used to catch all deletions.
            UserSubstituteCollection substitutionRelationships = new UserSubstituteCollection();
            UserSubstituteQuery query = substitutionRelationships.Query;
            query.Where(query.UserId.Equal(currentUserId));

            // Load returns false when the owner has no rows; the collection is then empty and
            // every member goes through AddNew below.
            if (query.Load())
            {
                // begin setup of final action processing. here we are only concerned with
                // deletions and modifications. resolve deletions right away.

                if (new IntegrationClientManager().GetBackingServiceUserIds(
                        substitutionRelationships
                            .SelectMany(item => new Guid?[] { item.UserId, item.SubstituteUserId })
                            .Where(value => value.HasValue)
                            .Select(value => value.Value)).Count > 0)
                {
                    // A second check covers ids already stored in existing rows, on both the owner
                    // and the substitute side.
                    throw new InvalidOperationException("Unable to update user substitution settings.");
                }


                // find all of the members that were deleted
                foreach (UserSubstitute substitute in substitutionRelationships)
                {
                    // A row is kept whenever its substitute is still in the current list; every
                    // other row is removed.
                    if (substituteMembersNowUserIds.Contains(substitute.SubstituteUserId.Value))
                    {
                        // the substitute is still active
                        continue;
                    }

                    // log each substitution membership that has been deleted,
                    // in the case of 'enable substitution' being disabled,
                    // each is included - this is because the 'enable substitution' was
                    // only where the activity was noted & logged against.
                    if (enableSubstituteNowEnabled || enableSubstituteBeingDisabled)
                    {
                        // Rows dropped while substitution is being switched on, or while it stays
                        // off, are removed without a log entry.
                        WriteLogEntryAndSendUserMessage(
                            currentUser, 
                            substitute.UpToUserBySubstituteUserId, 
                            ChangeType.Delete, 
                            null, 
                            null,
                            additionalEntitiesToSave);
                    }

                    // The row stays in the returned collection, flagged for deletion.
                    substitute.MarkAsDeleted();
                }
            }

            bool foundSubstitutionToMarkModified;
            bool didMarkModified;
            bool isNewSubstitution;

            ChangeType change;

            // The flags are reset here because they are set again in each loop iteration below.
            foundSubstitutionToMarkModified = false;
            didMarkModified = false;
            change = ChangeType.None;

            // A switch-on logs every member as Add and a switch-off logs every member as Delete;
            // when it stays on, each member is judged on its own; when it stays off, nothing is
            // logged.
            if (enableSubstituteBeingEnabled)
            {
                change = ChangeType.Add;
            }
            else if (enableSubstituteBeingDisabled)
            {
                change = ChangeType.Delete;
            }
            else if (enableSubstituteNowEnabled)
            {
                // This flag means the add or modify decision is made per member inside the loop.
                didMarkModified = true;
            }
            else
            {
                change = ChangeType.None;
            }

            UserSubstitute substitutionRelationship;
            foreach (SubstituteMember member in SubstituteMembers)
            {
                // see if a substitute relationship already exists
                substitutionRelationship = substitutionRelationships.FirstOrDefault(x => x.SubstituteUserId.Value == member.Id);

                // A member with no matching row becomes a new substitution.
                isNewSubstitution = substitutionRelationship == null;

                if (isNewSubstitution)
                {
                    // AddNew puts the new row into the same collection, so it is returned and
                    // saved together with the existing ones.
                    substitutionRelationship = substitutionRelationships.AddNew();
                }
                else
                {
                    // determine whether the dates have been modified
                    foundSubstitutionToMarkModified =
                        (substitutionRelationship.FromDate != wdcFrom.Date) ||
                        (substitutionRelationship.ToDate != wdcTo.Date);
                }

                // Every current member's row is rewritten with the owner and the picker dates,
                // even when nothing changed and even when substitution is off.
                substitutionRelationship.UserId = currentUserId;
                substitutionRelationship.SubstituteUserId = member.Id;
                substitutionRelationship.FromDate = wdcFrom.Date;
                substitutionRelationship.ToDate = wdcTo.Date;

                if (didMarkModified)
                {
                    // decide whether it's an add or modify
                    if (isNewSubstitution)
                    {
                        change = ChangeType.Add;
                    }
                    else if (foundSubstitutionToMarkModified)
                    {
                        change = ChangeType.Modify;
                    }
                    else
                    {
                        change = ChangeType.None;
                    }
                }

                // Only members whose change is not None produce a log entry and messages.
                if (change != ChangeType.None)
                {
                    // this sends the member a 'user message' about being substituted
                    WriteLogEntryAndSendUserMessage(
                        currentUser,
                        substitutionRelationship.UpToUserBySubstituteUserId,
                        change,
                        substitutionRelationship.FromDate,
                        substitutionRelationship.ToDate,
                        additionalEntitiesToSave);
                }
            }

            // One collection carries new, modified, deleted and unchanged rows.
            return substitutionRelationships;
        }

        /// <summary>
        /// Builds one LogEntry for the owner, tagged with the client address and the
        /// UserSubstitution action. Add and Modify format the substitute name, owner name and both
        /// dates, so those dates must be non-null, and they also queue messages; Delete formats the
        /// two names only. Whatever the type, the entry is queued for later saving.
        /// </summary>
        private void WriteLogEntryAndSendUserMessage(
            User currentUser,
            User substituteUser,
            ChangeType changeType,
            DateTime? startDate,
            DateTime? endDate,
            List<esEntity> entitiesToSaveLater)
        {
            LogEntry logEntry = new LogEntry();
            logEntry.AddNew();
            logEntry.UserId = currentUser.Id.Value;
            logEntry.DomainUserName = currentUser.DomainUserName;
            // The address is taken from the current HTTP request, so this must run inside a
            // request.
            logEntry.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            logEntry.Action = LogEntry.ActionType.UserSubstitution.ToString();

            switch (changeType)
            {
                case ChangeType.Add:
                    logEntry.Details = string.Format(
                        GetLocalResourceObject("SR_LogEntryMessageAddFormat").ToString(),
                        substituteUser.DomainUserName,
                        currentUser.DomainUserName,
                        startDate.Value.ToShortDateString(),
                        endDate.Value.ToShortDateString());

                    SendMessage(substituteUser, currentUser, startDate.Value, endDate.Value, entitiesToSaveLater);
                    break;

                case ChangeType.Modify:
                    logEntry.Details = string.Format(
                        GetLocalResourceObject("SR_LogEntryMessageModifyFormat").ToString(),
                        substituteUser.DomainUserName,
                        currentUser.DomainUserName,
                        startDate.Value.ToShortDateString(),
                        endDate.Value.ToShortDateString());

                    SendMessage(substituteUser, currentUser, startDate.Value, endDate.Value, entitiesToSaveLater);
                    break;

                case ChangeType.Delete:
                    logEntry.Details = string.Format(
                        GetLocalResourceObject("SR_LogEntryMessageDeleteFormat").ToString(),
                        substituteUser.DomainUserName,
                        currentUser.DomainUserName);
                    break;
            }

            entitiesToSaveLater.Add(logEntry);
        }

        /// <summary>
        /// Queues one message per user returned for the recipient. The user whose Id matches the
        /// recipient gets the direct text; every other user gets the proxy text, which also names
        /// the recipient.
        /// </summary>
        private void SendMessage(
            User recipientUser,
            User substituteForUser,
            DateTime fromDate,
            DateTime toDate,
            List<esEntity> entitiesToSaveLater)
        {
            User[] recipientSubstitutes = UserSubstitute.GetSubstituteUsersList(recipientUser);

            // The proxy format is looked up once outside the loop, while the direct format is
            // looked up each time it is needed.
            string usersOwnReportsFormat = GetLocalResourceObject("SR_UserMessageProxySubstituteFormat").ToString();

            // send the recipient (parameter) as well as all of the substitutes for the recipient 
            // (parameter) a message saying that someone has designated this person as a 
            // substitute while another person is out.  all use the same message, that is
            // tailored based on direct or indirect substitution.
            foreach (User u in recipientSubstitutes)
            {
                UserMessage userMessage = new UserMessage();

                userMessage.AddNew();
                userMessage.UserId = u.Id;
                userMessage.Subject = GetLocalResourceObject("SR_UserMessageSubject").ToString();
                // Every message carries the same fixed sender name.
                userMessage.FromName = "Content Central";

                string msg;

                if (u.Id == recipientUser.Id)
                {
                    msg = string.Format(
                        GetLocalResourceObject("SR_UserMessageDirectSubstituteFormat").ToString(),
                        substituteForUser.DomainUserName,
                        fromDate.ToShortDateString(),
                        toDate.ToShortDateString());
                }
                else
                {
                    msg = string.Format(
                        usersOwnReportsFormat,
                        recipientUser.DomainUserName,
                        substituteForUser.DomainUserName,
                        fromDate.ToShortDateString(),
                        toDate.ToShortDateString());
                }

                // Wraps the text in an XHTML page titled with the subject. "\r\n" is replaced
                // before "\n", so a Windows line break becomes one <br /> rather than two.
                string title = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
                    "<html xmlns='http://www.w3.org/1999/xhtml'><head>" +
                    "\t<title>" + userMessage.Subject + "</title>" +
                    "</head><body>" + msg.Replace("\r\n", "<br />").Replace("\n", "<br />") + "</body></html>";

                userMessage.BodyHtml = title;

                // Nothing is saved here; the messages join the caller's list of entities to save
                // later.
                entitiesToSaveLater.Add(userMessage);
            }
        }

        /// <summary>
        /// Checks only while substitution is enabled: a From date is required, then a To date, then
        /// From must not be later than To, and the first failure wins. Equal dates pass; From 10
        /// with To 9 gives the invalid-range message.
        /// </summary>
        internal bool IsValid(out string errorMessage)
        {
            if (checkEnableSubstitute.Checked)
            {
                if (string.IsNullOrEmpty(this.wdcFrom.Text))
                {
                    errorMessage = GetLocalResourceObject("SR_SelectFromDate").ToString();

                    return false;
                }

                if (string.IsNullOrEmpty(this.wdcTo.Text))
                {
                    errorMessage = GetLocalResourceObject("SR_SelectToDate").ToString();

                    return false;
                }

                if (wdcFrom.Date > wdcTo.Date)
                {
                    errorMessage = GetLocalResourceObject("SR_InvalidDateRange").ToString();

                    return false;
                }
            }

            errorMessage = null;
            return true;
        }

        #endregion Internal Methods

        #region Private Helper Classes

        /// <summary>
        /// Marked serializable so that lists of members can be held in the StateBag and round-trip
        /// between requests.
        /// </summary>
        [Serializable]
        class SubstituteMember : IComparable<SubstituteMember>
        {
            /// <summary>
            /// The names may be null, as for the placeholder created for a substitute who is no
            /// longer in the pool.
            /// </summary>
            public SubstituteMember(Guid Id, string domainUserName, string firstName, string lastName, string email)
            {
                this.Id = Id;
                this.DomainUserName = domainUserName;
                this.FirstName = firstName;
                this.LastName = lastName;
                this.Email = email;
            }

            private Guid _Id = System.Guid.Empty;
            public Guid Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            private string _DomainUserName = "";
            public string DomainUserName
            {
                get { return _DomainUserName; }
                set { _DomainUserName = value; }
            }

            private string _FirstName = "";
            public string FirstName
            {
                get { return _FirstName; }
                set { _FirstName = value; }
            }

            private string _LastName = "";
            public string LastName
            {
                get { return _LastName; }
                set { _LastName = value; }
            }

            private string _Email = "";
            public string Email
            {
                get { return _Email; }
                set { _Email = value; }
            }

            #region IComparable<SubstituteMember> Members

            /// <summary>
            /// Orders by a key made of the user name followed by its lowercase form, so "Bob" gives
            /// "Bobbob", compared with the culture-sensitive string comparison.
            /// </summary>
            public int CompareTo(SubstituteMember other)
            {
                string thisMemberNameKey = DomainUserName.ToString() + DomainUserName.ToLower();
                string otherMemberNameKey = other.DomainUserName.ToString() + other.DomainUserName.ToLower();

                return thisMemberNameKey.CompareTo(otherMemberNameKey);
            }

            #endregion
        }

        /// <summary>
        /// Passed to every Sort call in this control; it compares user names with the
        /// culture-sensitive string comparison.
        /// </summary>
        class SubstituteMemberByDomainUserNameComparer : IComparer<SubstituteMember>
        {
            #region IComparer<SubstituteMember> Members

            public int Compare(SubstituteMember x, SubstituteMember y)
            {
                return x.DomainUserName.CompareTo(y.DomainUserName);
            }

            #endregion
        }

        #endregion Private Helper Classes
    }
}
