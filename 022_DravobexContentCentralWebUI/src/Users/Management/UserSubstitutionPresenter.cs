/*
 * Presenter for the panel that edits which users substitute for a given user and over which date
 * range. The constructor reads the system settings and, on full page loads, fills the view with
 * the stored substitutes, the date mask and the combo box callback. The view's Internal_
 * properties carry the selection ids, the dates and the checkbox's initial state to a later
 * request. On save, IsValid checks the dates, then GetUserSubstituteChanges rebuilds the
 * substitute rows. It also collects log entries and user messages that the caller must save along
 * with those rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EntitySpaces.Core;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using System.Collections.Specialized;
using System.Web;
using Dravobex.ContentCentral.CCWebServices;
using System.Globalization;
using System.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;

namespace Dravobex.ContentCentral.WebUI.Users.Management
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class UserSubstitutionPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Fixed callback id. It is handed to the view and also used to register the data source
        /// callback, so the combo box's requests reach GetOnDemandComboBoxDataSource.
        /// </summary>
        private static readonly Guid _substituteUserListSelectionDataSourceCallbackId
            = new Guid("D266770A-C684-4924-9B6C-37AE2C5932E7");

        #region Constructor

        /// <summary>
        /// Same object as the base view, typed so the substitution-specific members can be reached.
        /// </summary>
        private UserSubstitutionView_I _localView;
        /// <summary>
        /// True only when both substitution settings are enabled; set once in InitalizeInstance.
        /// </summary>
        private bool _systemAllowsUserSubstitution;
        public UserSubstitutionPresenter(UserSubstitutionView_I view, NameValueCollection formData = null,
                                        bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
            // Runs on every request, including AJAX ones, so the panel's visibility always follows
            // the current settings.
            InitalizeInstance();
            
            // AJAX requests skip loading from the database and registering the callback; only full
            // page loads fill the view.
            if (!isAjax)
            {
                InitalizeControl();
            }
        }

        private void InitalizeInstance()
        {
            Guid currentUserId = (Guid)_localView.AuthenticatedUser_Id;

            var userSettings = new UserSettings();
            // Substitution counts as allowed only if the system permits it and also lets users
            // define their own substitutes.
            _systemAllowsUserSubstitution = userSettings.AllowUserSubstitution 
                                 && userSettings.AllowUsersToDefineSubstitutes;
            _localView.Internal_SetSubstitutionIsVisible(_systemAllowsUserSubstitution);
        }

        private void InitalizeControl()
        {
            UserOptions userOptions = _localView.UserToEditOptions;

            _localView.Internal_SubstituteUserListSelectionDataSourceCallbackId
                = _substituteUserListSelectionDataSourceCallbackId;

            // The edited user is excluded from the list, so nobody can pick themselves as a
            // substitute. UserId.Value throws if the options hold no id.
            _localView.Internal_ListSelectionUserIdToExclude = userOptions.UserId.Value;

            // The delegate runs later, when the combo box asks for data, not during registration.
            ListSelectionPresenter.RegisterDataSourceCallback(
                _substituteUserListSelectionDataSourceCallbackId,
                delegate () { return GetOnDemandComboBoxDataSource("odcb_listSelectionUserSubstitutes"); });

            // This same mask is used to format the dates written to the view and to parse them
            // back in IsValid and GetUserSubstituteChanges, so all three must agree.
            _localView.Internal_DateMask = GetDateMaskForCurrentCulture();

            LoadSubstituteMembersFromDatabase();

            bool enableSubstitute = userOptions.EnableSubstitute.Value;
            _localView.IsEnableUserSubstitutionChecked = enableSubstitute;

            // Records the checkbox state at load time. GetUserSubstituteChanges compares it with
            // the posted state to tell enabling, disabling and editing apart.
            _localView.Internal_InitialStateEnabled = enableSubstitute;
        }

        /// <summary>
        /// Returns "dd/MM/yyyy" when the UI language's two-letter code matches the one for
        /// Language.EN_US, and "MM/dd/yyyy" for every other language.
        /// </summary>
        private string GetDateMaskForCurrentCulture()
        {
            if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
                    == CultureInfo.CreateSpecificCulture(
                            Language.EN_US.ToCultureString()).TwoLetterISOLanguageName)
            {
                return "dd/MM/yyyy";
            }

            return "MM/dd/yyyy";
        }

        #endregion


        #region Load Current User's UserSubstitute Data Methods

        /// <summary>
        /// Loads every UserSubstitute row whose UserId is the edited user. An empty collection
        /// comes back when none exist.
        /// </summary>
        private UserSubstituteCollection GetUserSubstitutes()
        {
            UserSubstituteCollection userSubstitutes = new UserSubstituteCollection();

            UserSubstituteQuery userSubstituteQuery = userSubstitutes.Query;

            userSubstituteQuery.Where(userSubstituteQuery.UserId ==
                                              _localView.UserToEditOptions.UserId.Value);

            userSubstituteQuery.Load();

            return userSubstitutes;
        }

        private void LoadSubstituteMembersFromDatabase()
        {
            UserSubstituteCollection userSubstitutes = GetUserSubstitutes();

            StringBuilder selectedSubstituteUserIds
                = new StringBuilder(userSubstitutes.Count * 10);

            StringBuilder selectedSubstituteUserNames
                = new StringBuilder(userSubstitutes.Count * 10);

            // Maps user id strings to display names for the edited user's lookup. Ids missing from
            // it fall back to showing the raw id below.
            Dictionary<string, string> userValueNameDictionary
                = OnDemandComboBoxUserDataSource.GetUserValueNameDictionary(
                    new Guid[] { _localView.UserToEditOptions.UserId.Value }, true);

            var selectedUsers = new List<KeyValuePair<string, string>>();

            IntegrationClientManager integrationManager = new IntegrationClientManager();
            // Collects the ids among the stored substitutes that the integration manager reports
            // as backing service users. Those substitutes are left out of everything shown in the
            // view.
            ISet<Guid> serviceUserIdsWithoutSubstitutes = integrationManager.GetBackingServiceUserIds(
                userSubstitutes
                    .Cast<UserSubstitute>()
                        .Where(item => item.SubstituteUserId.HasValue)
                        .Select(item => item.SubstituteUserId.Value));

            foreach (UserSubstitute userSubstitute in userSubstitutes)
            {
                if (userSubstitute.SubstituteUserId.HasValue)
                {
                    // Integration Lookup User Substitutes should only become effective on the User's Work Queues, and shouldn't affect who has Security Access
                    if (!serviceUserIdsWithoutSubstitutes.Contains(userSubstitute.SubstituteUserId.Value))
                    {
                        string selectedSubstituteUserId = userSubstitute.SubstituteUserId.Value.ToString();

                        // A known id shows its display name; an unknown one shows the id text in
                        // place of a name.
                        if (userValueNameDictionary.ContainsKey(selectedSubstituteUserId))
                        {
                            selectedUsers.Add(
                                        new KeyValuePair<string, string>
                                        (
                                            userValueNameDictionary[selectedSubstituteUserId],
                                            selectedSubstituteUserId.ToString()                                           
                                        ));
                        }
                        else
                        {
                            selectedUsers.Add(
                                        new KeyValuePair<string, string>
                                        (
                                            selectedSubstituteUserId.ToString(),
                                            selectedSubstituteUserId.ToString()
                                        ));
                        }
                    }
                }
            }

            // Sorts by display name using string.CompareTo, so names with substitutes "b" and "a"
            // become "a, b". Ids are joined from the same sorted list, so position i in the names
            // matches position i in the ids.
            selectedUsers.Sort(delegate (KeyValuePair<string, string> x, KeyValuePair<string, string> y)
                            { return x.Key.CompareTo(y.Key); });

            _localView.Internal_SelectedSubstituteUserNames
                            = String.Join(", ", selectedUsers.Select(x => x.Key));

            // Joined with a bare comma, matching the Split(',') in GetUserSubstituteChanges.
            _localView.Internal_SelectedSubstituteUserIds
                            = String.Join(",", selectedUsers.Select(x => x.Value));

            // Every row saved by GetUserSubstituteChanges gets the same dates, so the first shown
            // substitute stands for the whole range. FromDate.Value and ToDate.Value throw if that
            // row lacks a date.
            var firstNonIntegrationLookupUser = userSubstitutes
                                                .Cast<UserSubstitute>()
                                                .FirstOrDefault(item =>
                                                            item.SubstituteUserId.HasValue
                                                            && !serviceUserIdsWithoutSubstitutes.Contains(
                                                                item.SubstituteUserId.Value));

            if (firstNonIntegrationLookupUser != null)
            {
                _localView.Internal_FromDate = firstNonIntegrationLookupUser.FromDate.Value
                                                    .ToString(GetDateMaskForCurrentCulture());
                _localView.Internal_ToDate = firstNonIntegrationLookupUser.ToDate.Value
                                                .ToString(GetDateMaskForCurrentCulture());
            }
        }

        /// <summary>
        /// Builds the set of UserSubstitute changes from the posted view state. It returns the
        /// loaded collection with rows marked deleted, updated or added. Log entries and messages
        /// go out through additionalEntitiesToSave, for the caller to save.
        /// </summary>
        public UserSubstituteCollection GetUserSubstituteChanges(
                                                out List<esEntity> additionalEntitiesToSave)
        {
            additionalEntitiesToSave = new List<esEntity>();

            bool isSubstitutionCurrentlyEnabled = _localView.IsEnableUserSubstitutionChecked;
            bool wasSubstitutionEnabled = _localView.Internal_InitialStateEnabled;

            // Unchecked at load and checked now counts as enabling. The reverse counts as
            // disabling. Any other combination is neither.
            bool isAdd = (wasSubstitutionEnabled == false)
                             && (isSubstitutionCurrentlyEnabled == true);

            bool isDelete = (wasSubstitutionEnabled == true)
                             && (isSubstitutionCurrentlyEnabled == false);

            UserOptions currentUserOptions = _localView.UserToEditOptions;
            User currentUser = currentUserOptions.UpToUser;

            Guid currentUserId = currentUserOptions.UserId.Value;

            string selectedSubstituteUserIds = _localView.Internal_SelectedSubstituteUserIds;

            UserSubstituteCollection userSubstitutes = new UserSubstituteCollection();
            UserSubstituteQuery userSubstituteQuery = userSubstitutes.Query;

            userSubstituteQuery.Where(userSubstituteQuery.UserId == currentUserId);

            Guid[] selectedSubstituteUserIdArray;

            if (String.IsNullOrEmpty(selectedSubstituteUserIds))
            {
                // All substitutes presumably deleted
                selectedSubstituteUserIdArray = new Guid[] { };
            }
            else
            {
                // Each comma-separated piece must be a Guid string; new Guid throws
                // FormatException otherwise.
                selectedSubstituteUserIdArray = selectedSubstituteUserIds.Split(',')
                                                .Select(x => new Guid(x)).ToArray();
            }

            IntegrationClientManager integrationManager = new IntegrationClientManager();

            // If any chosen substitute, or the edited user, is a backing service user, the whole
            // update is refused before anything is loaded or changed.
            ISet<Guid> serviceUserIdsWithoutSubstitutes = integrationManager.GetBackingServiceUserIds(
                selectedSubstituteUserIdArray.Concat(new[] { currentUserId }));

            if (serviceUserIdsWithoutSubstitutes.Count > 0)
            {
                throw new InvalidOperationException("Unable to update user substitution settings.");
            }

            // Load returns true only when rows exist. With no stored rows, the delete pass is
            // skipped and every selected id becomes a new row below.
            if (userSubstituteQuery.Load())
            {

                // Applies the same refusal to the stored rows, checking both their user and their
                // substitute ids.
                ISet<Guid> allUserIdsWithoutSubstitutes = integrationManager.GetBackingServiceUserIds(
                    userSubstitutes
                        .Cast<UserSubstitute>()
                            .SelectMany(item => new[] { item.UserId, item.SubstituteUserId })
                            .Where(value => value.HasValue)
                            .Select(value => value.Value));

                if (allUserIdsWithoutSubstitutes.Count > 0)
                {
                    throw new InvalidOperationException("Unable to update user substitution settings.");
                }

                // Remove (delete) any pre-existing UserSubstitutes that were not checked in the List Selection
                // (this is only triggered when unchecking 'Enable User Substitution')
                foreach (UserSubstitute userSubstitute in userSubstitutes)
                {

                    Guid[] tmpArr = selectedSubstituteUserIdArray;
                    // Rows whose substitute is no longer selected are marked deleted every time. A
                    // log entry is written for them only when the checkbox was toggled.
                    if (!tmpArr.Contains(userSubstitute.SubstituteUserId.Value))
                    {
                        if (isAdd || isDelete)
                        {
                            WriteLogEntryAndSendUserMessage(currentUser,
                                                            userSubstitute.UpToUserBySubstituteUserId,
                                                            ChangeType.Delete,
                                                            null, null,
                                                            additionalEntitiesToSave);
                        }

                        userSubstitute.MarkAsDeleted();
                    }
                }
            }

            bool datesChanged = false;
            bool selectedUsersAlreadyPresent = false;
            ChangeType changeTypeToLog = ChangeType.None;

            // Toggling decides the change type for every selected row: enabling logs Add and
            // disabling logs Delete. Left enabled, each row decides for itself in the loop. Left
            // disabled, nothing is logged.
            if (isAdd)
            {
                changeTypeToLog = ChangeType.Add;
            }
            else if (isDelete)
            {
                changeTypeToLog = ChangeType.Delete;
            }
            else
            {
                if (isSubstitutionCurrentlyEnabled)
                {
                    selectedUsersAlreadyPresent = true;
                }
                else
                {
                    changeTypeToLog = ChangeType.None;
                }
            }

            // ParseExact throws FormatException if the text does not match the mask. IsValid
            // checks these dates only while substitution is checked.
            DateTime fromDate = DateTime.ParseExact(_localView.Internal_FromDate,
                                                    GetDateMaskForCurrentCulture(),
                                                    CultureInfo.InvariantCulture);

            DateTime toDate = DateTime.ParseExact(_localView.Internal_ToDate,
                                                  GetDateMaskForCurrentCulture(),
                                                  CultureInfo.InvariantCulture);

            foreach (Guid selectedSubstituteUserId in selectedSubstituteUserIdArray)
            {
                // Looks for a stored row with this substitute, to update it in place instead of
                // adding a duplicate.
                UserSubstitute userSubstitute
                    = userSubstitutes.Cast<UserSubstitute>()
                        .FirstOrDefault(x => x.SubstituteUserId.Value == selectedSubstituteUserId);

                bool newlyAddedUserSubstitute = (userSubstitute == null);

                if (newlyAddedUserSubstitute)
                {
                    userSubstitute = userSubstitutes.AddNew();
                }
                else
                {
                    // datesChanged is not reset between iterations. Once one existing row's dates
                    // differ, later existing rows in the same loop also count as changed.
                    if ((userSubstitute.FromDate != fromDate)
                       || (userSubstitute.ToDate != toDate))
                    {
                        datesChanged = true;
                    }
                }

                // New and existing rows both get the same user, substitute and date range.
                userSubstitute.UserId = currentUserId;
                userSubstitute.SubstituteUserId = selectedSubstituteUserId;
                userSubstitute.FromDate = fromDate;
                userSubstitute.ToDate = toDate;

                // Per-row decision, used only when the checkbox stayed enabled. A new row logs
                // Add, changed dates log Modify, and otherwise nothing is logged.
                if (selectedUsersAlreadyPresent)
                {
                    if (newlyAddedUserSubstitute)
                    {
                        changeTypeToLog = ChangeType.Add;
                    }
                    else if (datesChanged)
                    {
                        changeTypeToLog = ChangeType.Modify;
                    }
                    else
                    {
                        changeTypeToLog = ChangeType.None;
                    }
                }

                // A Delete chosen by disabling substitution also reaches here, once for each id
                // still selected.
                if (changeTypeToLog != ChangeType.None)
                {
                    WriteLogEntryAndSendUserMessage(currentUser,
                                                    userSubstitute.UpToUserBySubstituteUserId,
                                                    changeTypeToLog,
                                                    userSubstitute.FromDate,
                                                    userSubstitute.ToDate,
                                                    additionalEntitiesToSave);
                }
            }

            return userSubstitutes;
        }

        enum ChangeType { None, Add, Modify, Delete };

        /// <summary>
        /// Queues one LogEntry for a substitution change, stamped with the acting user, the
        /// request's client address and the UserSubstitution action. Add and Modify also queue
        /// messages through SendMessage. Delete uses a format without dates, since its callers may
        /// pass null dates.
        /// </summary>
        private void WriteLogEntryAndSendUserMessage(User currentUser,
                                                     User substituteUser,
                                                     ChangeType changeType,
                                                     DateTime? startDate,
                                                     DateTime? endDate,
                                                     List<esEntity> entitiesToSaveLater)
        {
            LogEntry le = new LogEntry();
            le.AddNew();

            le.UserId = currentUser.Id.Value;
            le.DomainUserName = currentUser.DomainUserName;
            // Reads HttpContext.Current, so this works only while handling a web request.
            le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
            le.Action = LogEntry.ActionType.UserSubstitution.ToString();

            switch (changeType)
            {
                case ChangeType.Add:
                    // startDate and endDate must have values here; callers for Add and Modify pass
                    // the row's dates.
                    le.Details = String.Format(Resources.user_UserSubstitution_LogEntryMessageAddFormat,
                                               substituteUser.DomainUserName,
                                               currentUser.DomainUserName,
                                               startDate.Value.ToShortDateString(),
                                               endDate.Value.ToShortDateString());

                    SendMessage(substituteUser, currentUser, startDate.Value, endDate.Value, entitiesToSaveLater);

                    break;

                case ChangeType.Modify:
                    le.Details = String.Format(
                                     Resources.user_UserSubstitution_LogEntryMessageModifyFormat,
                                     substituteUser.DomainUserName,
                                     currentUser.DomainUserName,
                                     startDate.Value.ToShortDateString(),
                                     endDate.Value.ToShortDateString());

                    SendMessage(substituteUser, currentUser, startDate.Value, endDate.Value, entitiesToSaveLater);
                    break;

                case ChangeType.Delete:
                    le.Details = String.Format(
                                    Resources.user_UserSubstitution_LogEntryMessageDeleteFormat,
                                    substituteUser.DomainUserName,
                                    currentUser.DomainUserName);
                    break;
            }

            // The entry is only queued, not saved; it is written when the caller saves the list.
            entitiesToSaveLater.Add(le);
        }

        /// <summary>
        /// Queues one UserMessage for each user returned by UserSubstitute.GetSubstituteUsersList
        /// for the recipient. The recipient gets the direct text naming whom they substitute for.
        /// Every other returned user gets the proxy text, which also names the recipient.
        /// </summary>
        private void SendMessage(User recipientUser, User substituteForUser,
                                 DateTime fromDate, DateTime toDate,
                                 List<esEntity> entitiesToSaveLater)
        {
            User[] substituteUsers = UserSubstitute.GetSubstituteUsersList(recipientUser);

            string messageFormat = Resources.user_UserSubstitution_UserMessageProxySubstituteFormat;

            foreach (User u in substituteUsers)
            {
                UserMessage msg = new UserMessage();
                msg.AddNew();

                msg.UserId = u.Id;
                msg.Subject = Resources.user_UserSubstitution_UserMessageSubject;
                msg.FromName = "Content Central";

                string messageBody;

                // Compares ids, not object references, to find the recipient's own entry.
                if (u.Id == recipientUser.Id)
                {
                    // Direct Substitute Message
                    messageBody = String.Format(
                                      Resources.user_UserSubstitution_UserMessageDirectSubstituteFormat,
                                      substituteForUser.DomainUserName,
                                      fromDate.ToShortDateString(),
                                      toDate.ToShortDateString());
                }
                else
                {
                    // Proxy format arguments: recipient name, substituted-for name, from date, to
                    // date.
                    messageBody = String.Format(
                                      messageFormat, recipientUser.DomainUserName,
                                      substituteForUser.DomainUserName,
                                      fromDate.ToShortDateString(),
                                      toDate.ToShortDateString());
                }

                // Convert the message to html
                string html = "<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' "
                            + "'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>"
                            + "<html xmlns='http://www.w3.org/1999/xhtml'><head>"
                            + "\t<title>" + msg.Subject + "</title></head><body>"
                            + messageBody
                                .Replace("\r\n", "<br />")
                                .Replace("\n", "<br />")
                            + "</body></html>";

                // The plain text is wrapped in an XHTML page. "\r\n" is replaced before "\n", so
                // "a\r\nb" becomes "a<br />b" rather than leaving a stray carriage return.
                msg.BodyHtml = html;

                // Like the log entries, messages are saved later by the caller.
                entitiesToSaveLater.Add(msg);
            }
        }
        #endregion
        #region Validate Method

        /// <summary>
        /// Checks the dates only when substitution is checked; otherwise it always passes with a
        /// null message. A missing date or one not matching the current mask reports the
        /// field-specific message. Equal from and to dates pass, because only a from date after the
        /// to date fails.
        /// </summary>
        internal bool IsValid(out string errorMessage)
        {
            if (_localView.IsEnableUserSubstitutionChecked)
            {
                DateTime fromDate;

                if ((String.IsNullOrEmpty(_localView.Internal_FromDate)) ||
                            (!DateTime.TryParseExact(
                                    _localView.Internal_FromDate,
                                    GetDateMaskForCurrentCulture(),
                                    CultureInfo.InvariantCulture,
                                    DateTimeStyles.None,
                                    out fromDate)))
                {
                    errorMessage = Resources.user_UserSubstitution_SelectFromDate;
                    return false;
                }

                DateTime toDate;

                if ((String.IsNullOrEmpty(_localView.Internal_ToDate)) ||
                            (!DateTime.TryParseExact(
                                _localView.Internal_ToDate,
                                GetDateMaskForCurrentCulture(),
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out toDate)))
                {
                    errorMessage = Resources.user_UserSubstitution_SelectToDate;
                    return false;
                }

                if (fromDate > toDate)
                {
                    errorMessage = Resources.user_UserSubstitution_InvalidDateRange;
                    return false;
                }
            }

            errorMessage = null;
            return true;
        }

        #endregion
        #region OnDemandComboBox Data Source

        /// <summary>
        /// Only the substitutes combo box id is served; any other id returns null.
        /// </summary>
        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            if (id == "odcb_listSelectionUserSubstitutes")
            {
                // Uses the id stored in the view, so the edited user stays excluded on callback
                // requests too.
                return GetAvailableUserSubstitutesDataSource(_localView.Internal_ListSelectionUserIdToExclude);
            }

            return null;
        }

        private IOnDemandComboBoxDataSource GetAvailableUserSubstitutesDataSource(Guid? userIdToExclude)
        {
            // With no id, null is passed instead of an empty array.
            Guid[] userIdsToExclude = userIdToExclude.HasValue ? new Guid[] { userIdToExclude.Value } : null;

            return new OnDemandComboBoxUserDataSource(userIdsToExclude, true);
        }

        #endregion
    }
}
