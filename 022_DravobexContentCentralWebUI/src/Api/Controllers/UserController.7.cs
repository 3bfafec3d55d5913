/*
 * Serves the signed-in user's UI settings over Web API routes: it lists audit action types,
 * resolves theme colors and a logo, builds effective menu configurations by laying stored menu
 * rows over each menu enum's members, lists enabled custom menu items, and runs a custom menu item
 * against chosen documents. Every public action first calls GetCurrentUser and returns an
 * unauthorized result on null. Each one then does its work inside a try/catch that turns
 * exceptions into an error result. Private helpers write substitution changes to the audit log and
 * post HTML messages to affected users, append grid result fields, and write exceptions to the
 * Windows Event Log. The execute action hands target resolution and per-document runs to
 * CustomMenuItemTargetPolicy through callbacks that share per-request memo objects.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public partial class UserController : ReactApiController
    {
        #region Utility (matching Ext.Direct order)

        /// <summary>
        /// Returns one entry per LogEntry.ActionType member, with name and value both set to the
        /// member's name. That matches the string LogSubstitutionChange stores in LogEntry.Action,
        /// so a client can send a value straight back as a filter.
        /// </summary>
        [HttpGet]
        [Route("events/action-types")]
        public IHttpActionResult GetEventActionTypes()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // Enum.GetValues returns members sorted by their underlying numeric value, not by
                // declaration order, so that is the order the client receives.
                var items = System.Enum.GetValues(typeof(LogEntry.ActionType))
                    .Cast<LogEntry.ActionType>()
                    .Select(a => new { name = a.ToString(), value = a.ToString() })
                    .ToArray();

                return Success(items);
            }
            catch (Exception ex)
            {
                // This action writes the exception with LogException and then returns a plain
                // Error, while the other actions here use ErrorWithLogging.
                LogException(ex);
                return Error("ACTION_TYPES_LOAD_ERROR", "Failed to load action types");
            }
        }

        #endregion

        #region Theme

        /// <summary>
        /// A theme row tied to the user's id takes precedence, and the active theme from
        /// XmlKeyedSection is the fallback. If there is no theme id, or the theme row fails to
        /// load, the action still returns success with every field null, not an error.
        /// </summary>
        [HttpGet]
        [Route("theme")]
        public IHttpActionResult GetUserTheme()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                Guid? themeId = null;

                var userTheme = new UIThemev7Member();
                if (userTheme.LoadByPrimaryKey(user.Id.Value))
                {
                    themeId = userTheme.UIThemev7Id.Value;
                }
                else
                {
                    // Reached only when the user has no theme row of their own; Themev7Id may
                    // itself be null, which leads to the all-null response below.
                    var activeTheme = new XmlKeyedSection.ActiveThemev7();
                    themeId = activeTheme.Themev7Id;
                }

                if (!themeId.HasValue)
                {
                    return Success(new UserThemeResponse
                    {
                        PrimaryColor = null,
                        AccentColor = null,
                        LogoUrl = null
                    });
                }

                var theme = new UIThemev7();
                // A theme id that no longer matches a stored theme is handled like having no theme
                // at all.
                if (!theme.LoadByPrimaryKey(themeId.Value))
                {
                    return Success(new UserThemeResponse
                    {
                        PrimaryColor = null,
                        AccentColor = null,
                        LogoUrl = null
                    });
                }

                // Priority: GeneralLogo -> MainMenuLogo
                string logoUrl = null;
                // This inner try keeps a logo failure from discarding the colors: any exception
                // while resolving the image leaves logoUrl null, and the response is still built.
                try
                {
                    var imageKeys = new[] { "GeneralLogo", "MainMenuLogo" };
                    // Keys are tried in array order, and the first one with a non-empty path wins
                    // because of the break, so MainMenuLogo is used only when GeneralLogo yields
                    // nothing.
                    foreach (var key in imageKeys)
                    {
                        var imagePath = theme.GetImage(key, HttpContext.Current);
                        if (!string.IsNullOrEmpty(imagePath))
                        {
                            // imagePath may contain query string e.g. ~/path?v=123
                            int idx = imagePath.IndexOf('?');
                            // The query string is split off so only the path goes through
                            // ToAbsolute, and the query is then re-appended unchanged. For
                            // "~/img/logo.png?v=123", baseVirtual is "~/img/logo.png" and query is
                            // "?v=123", giving "/<app root>/img/logo.png?v=123".
                            var baseVirtual = idx >= 0 ? imagePath.Substring(0, idx) : imagePath;
                            var query = idx >= 0 ? imagePath.Substring(idx) : string.Empty;
                            logoUrl = VirtualPathUtility.ToAbsolute(baseVirtual) + query;
                            break;
                        }
                    }
                }
                catch
                {
                    // ignore image errors and fall back to null
                }

                // Colors come from the theme's General section as stored; nothing here checks or
                // converts their format.
                return Success(new UserThemeResponse
                {
                    PrimaryColor = theme.General.PrimaryColor,
                    AccentColor = theme.General.AccentColor,
                    LogoUrl = logoUrl
                });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("GET_USER_THEME", ex, "Failed to load user theme");
            }
        }
        #endregion

        #region Private Helpers

        /// <summary>
        /// Builds the display name as "DomainUserName FirstName LastName". The inner Trim removes
        /// stray spaces when a first or last name is missing, and TrimEnd removes the trailing
        /// space when both are missing. For example, "u1" with first name "A" and no last name
        /// gives "u1 A", and with neither name gives "u1".
        /// </summary>
        private SubstituteUserDto MapSubstituteUser(User user)
        {
            var name = (user.DomainUserName + " " + (user.FirstName + " " + user.LastName).Trim())
                .TrimEnd();

            return new SubstituteUserDto
            {
                Id = user.Id.Value.ToString(),
                Name = name
            };
        }

        /// <summary>
        /// Logs a substitution change to the audit trail and sends notifications to people whose queues are affected
        /// </summary>
        private void LogSubstitutionChange(User currentUser, User substituteUser, SubstitutionChangeType changeType,
            DateTime? fromDate, DateTime? toDate)
        {
            // If either user is missing, the method returns silently: nothing is logged and no
            // message is sent.
            if (currentUser == null || substituteUser == null) return;

            try
            {
                // Create log entry
                var log = new LogEntry();
                // AddNew starts a new unsaved row. Its fields are filled in first, and nothing is
                // stored until Save runs after the switch.
                log.AddNew();
                log.UserId = currentUser.Id.Value;
                log.DomainUserName = currentUser.DomainUserName;
                // The null-conditional operators leave IPAddress null when there is no current
                // HTTP context, for example outside a request.
                log.IPAddress = System.Web.HttpContext.Current?.Request?.UserHostAddress;
                log.Action = LogEntry.ActionType.UserSubstitution.ToString();

                // Add and Modify read fromDate.Value and toDate.Value, so both dates must be
                // present. A null date throws InvalidOperationException, the catch below handles
                // it, and no log entry is saved.
                switch (changeType)
                {
                    case SubstitutionChangeType.Add:
                        // Format arguments are {0} the substitute's account, {1} the current
                        // user's account, and {2}/{3} the dates as current-culture short dates.
                        // The message is sent before log.Save, so if sending throws, the catch
                        // runs and the log row is never stored.
                        log.Details = string.Format(
                            Resources.user_UserSubstitution_LogEntryMessageAddFormat,
                            substituteUser.DomainUserName,
                            currentUser.DomainUserName,
                            fromDate.Value.ToShortDateString(),
                            toDate.Value.ToShortDateString());

                        // Send message to substitute user
                        SendSubstitutionMessage(
                            substituteUser,
                            currentUser,
                            fromDate.Value,
                            toDate.Value);
                        break;

                    case SubstitutionChangeType.Modify:
                        log.Details = string.Format(
                            Resources.user_UserSubstitution_LogEntryMessageModifyFormat,
                            substituteUser.DomainUserName,
                            currentUser.DomainUserName,
                            fromDate.Value.ToShortDateString(),
                            toDate.Value.ToShortDateString());

                        // Send message to substitute user
                        SendSubstitutionMessage(
                            substituteUser,
                            currentUser,
                            fromDate.Value,
                            toDate.Value);
                        break;

                    // Delete only records the two account names; it takes no dates and sends no
                    // message.
                    case SubstitutionChangeType.Delete:
                        log.Details = string.Format(
                            Resources.user_UserSubstitution_LogEntryMessageDeleteFormat,
                            substituteUser.DomainUserName,
                            currentUser.DomainUserName);
                        break;
                }

                // Save is the single point where the audit row is written. Any exception before
                // this line leaves no trace except the event-log entry made by LogException.
                log.Save();
            }
            catch (Exception ex)
            {
                // Log error but don't fail the operation
                LogException(ex);
            }
        }

        /// <summary>
        /// Sends a message to a user whose queue is directly affected by a substitution change
        /// </summary>
        private void SendSubstitutionMessage(User recipientUser, User substituteForUser,
            DateTime fromDate, DateTime toDate)
        {
            // Each user in the list GetSubstituteUsersList returns for recipientUser receives a
            // separate saved UserMessage. An empty list sends nothing.
            var userMessageRecipientsForSubstitute = UserSubstitute.GetSubstituteUsersList(recipientUser);
            var messageFormat = Resources.user_UserSubstitution_UserMessageProxySubstituteFormat;
            foreach (var recipientUserForSubstitute in userMessageRecipientsForSubstitute)
            {
                var userMessage = new UserMessage();
                userMessage.AddNew();
                userMessage.UserId = recipientUserForSubstitute.Id;
                userMessage.Subject = Resources.user_UserSubstitution_UserMessageSubject;
                // The sender name is a fixed literal and does not change per call.
                userMessage.FromName = "Content Central";

                string message;
                // The recipient whose Id equals recipientUser.Id gets the direct format with
                // (substituted-for user, from, to). Every other recipient gets the proxy format,
                // which puts recipientUser's account name first.
                if (recipientUserForSubstitute.Id == recipientUser.Id)
                    message = string.Format(
                        Resources.user_UserSubstitution_UserMessageDirectSubstituteFormat,
                        substituteForUser.DomainUserName,
                        fromDate.ToShortDateString(),
                        toDate.ToShortDateString());
                else
                    message = string.Format(
                        messageFormat,
                        recipientUser.DomainUserName,
                        substituteForUser.DomainUserName,
                        fromDate.ToShortDateString(),
                        toDate.ToShortDateString());

                // "\r\n" is replaced before "\n" so that Windows line breaks become a single <br
                // />. In the other order, "a\r\nb" would become "a\r<br />b", leaving a stray
                // carriage return.
                var messageHtml = @"<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>" +
                @"<html xmlns='http://www.w3.org/1999/xhtml'>" +
                    @"<head>" +
                        "\t<title>" + userMessage.Subject + "</title>" +
                    @"</head>" +
                    @"<body>" +
                        message.Replace("\r\n", "<br />").Replace("\n", "<br />") +
                    @"</body>" +
                @"</html>";
                userMessage.BodyHtml = messageHtml;

                // Each message is saved on its own inside the loop, so an exception partway
                // through leaves the earlier recipients' messages stored.
                userMessage.Save();
            }
        }

        /// <summary>
        /// Adds a new GridResultsField to the collection.
        /// </summary>
        private void AddNewGridResultFieldToCollection(GridResultsFieldCollection grfc, 
                                                        GridColumn.ColumnInfo columnInfo,
                                                        int fieldOrder,
                                                        Guid userId,
                                                        GridColumn.TypeOfGrid gridType)
        {
            // Only appends a new row to the caller's collection and sets its fields. Nothing is
            // saved here; the caller must persist the collection.
            var grf = grfc.AddNew();
            grf.UserId = userId;
            grf.GridTypeEnum = gridType;
            grf.GridColumnKey = columnInfo.Key;
            grf.FieldTypeEnum = columnInfo.FieldTypeEnum;
            // fieldOrder is stored as given, with no check for clashes with fields already in the
            // collection.
            grf.FieldOrder = fieldOrder;
        }

        /// <summary>
        /// Writes the exception to the Windows Event Log under the "AdmCCWebsite" source. Any
        /// failure of that write, such as an unregistered source or missing rights, is swallowed so
        /// that logging never throws from inside a caller's catch block.
        /// </summary>
        private void LogException(Exception ex)
        {
            // Log to Windows Event Log
            try
            {
                System.Diagnostics.EventLog.WriteEntry("AdmCCWebsite", Utility.ExceptionToEventLogString(ex),
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch
            {
                // Ignore logging errors
            }
        }
        #endregion

        /// <summary>
        /// Add and Modify need both dates and trigger user messages in LogSubstitutionChange;
        /// Delete only writes the audit entry.
        /// </summary>
        private enum SubstitutionChangeType
        {
            Add,
            Modify,
            Delete
        }

        #region Menu Management

        /// <summary>
        /// Gets the effective menu configuration for a specific menu type, resolving user overrides against defaults
        /// </summary>
        [HttpGet]
        [Route("menus/{menuTypeName}/effective")]
        public IHttpActionResult GetEffectiveMenuConfig(string menuTypeName)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // menuTypeName must be a key of UserMenuTypes, which maps a menu name to the enum
                // type whose members are the menu's possible items.
                if (!UserMenuTypes.ContainsKey(menuTypeName))
                {
                    return Error("INVALID_MENU_TYPE", "Invalid menu type: " + menuTypeName);
                }

                var menuType = UserMenuTypes[menuTypeName];

                // Load ALL user customizations for this menu type
                var userMenuItems = new UserMenuItemv7Collection();
                // The stored rows are loaded once, and each enum member is then matched against
                // them in memory.
                userMenuItems.LoadByUserMenuTypeInDisplayOrder(menuType);

                // Get all enum values for this menu type (excluding special "Custom"/"SubMenu" items)
                var allPossibleItems = new List<EffectiveMenuItemDto>();
                int index = 0;

                // index counts only regular items, so skipping CustomMenuItem and SubMenuItem
                // leaves no gaps in the default positions.
                foreach (Enum enumItem in Enum.GetValues(menuType))
                {
                    string itemTypeName = enumItem.ToString();

                    // Skip special enum items that aren't regular menu items
                    if (itemTypeName == "CustomMenuItem" || itemTypeName == "SubMenuItem")
                        continue;

                    // If several stored rows have the same item type, the first one in display
                    // order is used.
                    var userItem = userMenuItems.FirstOrDefault(item => item.UserMenuItemType == itemTypeName);

                    // With no stored row, or a stored Enabled that is null, the item defaults to
                    // enabled. The position comes from the stored row when there is one, otherwise
                    // from the item's place among the regular members.
                    allPossibleItems.Add(new EffectiveMenuItemDto
                    {
                        ItemType = itemTypeName,
                        Enabled = userItem?.Enabled ?? true,  // Default to enabled
                        Index = userItem != null ? userItem.Index.Value : index
                    });
                    // Example: members A, B, C, with only C stored at index 0, give A=0, B=1, C=0.
                    // The stable OrderBy below keeps A ahead of C on the tie, so the final order
                    // is A, C, B.
                    index++;
                }

                // Sort by index
                allPossibleItems = allPossibleItems.OrderBy(i => i.Index).ToList();

                var config = new EffectiveMenuConfigDto
                {
                    MenuTypeName = menuTypeName,
                    Items = allPossibleItems
                };

                return Success(config);
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("USER_MENU_EFFECTIVE_ERROR", ex, "Failed to load effective menu config");
            }
        }

        /// <summary>
        /// Gets effective menu configurations for all menu types (reduces API calls on initial load)
        /// </summary>
        [HttpGet]
        [Route("menus/effective")]
        public IHttpActionResult GetAllEffectiveMenuConfigs()
        {
            // Runs the same overlay-and-sort algorithm as GetEffectiveMenuConfig for every entry
            // of UserMenuTypes. Any change to the defaulting or skip rules must be made in both
            // places to keep the two routes in agreement.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var allConfigs = new Dictionary<string, List<EffectiveMenuItemDto>>();

                foreach (var menuType in UserMenuTypes)
                {
                    var userMenuItems = new UserMenuItemv7Collection();
                    userMenuItems.LoadByUserMenuTypeInDisplayOrder(menuType.Value);

                    var items = new List<EffectiveMenuItemDto>();
                    int index = 0;

                    foreach (Enum enumItem in Enum.GetValues(menuType.Value))
                    {
                        string itemTypeName = enumItem.ToString();

                        if (itemTypeName == "CustomMenuItem" || itemTypeName == "SubMenuItem")
                            continue;

                        var userItem = userMenuItems.FirstOrDefault(item => item.UserMenuItemType == itemTypeName);

                        items.Add(new EffectiveMenuItemDto
                        {
                            ItemType = itemTypeName,
                            Enabled = userItem?.Enabled ?? true,
                            Index = userItem != null ? userItem.Index.Value : index
                        });
                        index++;
                    }

                    // The result is keyed by menu name. OrderBy is stable, so ties keep enum
                    // order, as in the single-menu route.
                    allConfigs[menuType.Key] = items.OrderBy(i => i.Index).ToList();
                }

                // The dictionary is wrapped in a "menus" property rather than returned at the top
                // level.
                return Success(new { menus = allConfigs });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("USER_MENU_ALL_EFFECTIVE_ERROR", ex, "Failed to load effective menu configs");
            }
        }

        /// <summary>
        /// Gets enabled custom menu items for the current user
        /// </summary>
        [HttpGet]
        [Route("custom-menu-items")]
        public IHttpActionResult GetCustomMenuItems()
        {
            // For each menu name, loads the enabled custom items whose parent menu is that name.
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                var allCustomItems = new Dictionary<string, List<CustomMenuItemDto>>();

                foreach (var menuType in UserMenuTypes)
                {
                    string parentMenu = menuType.Key;

                    var customItemsCollection = new CustomMenuItemv7Collection();
                    customItemsCollection.LoadEnabledByParentMenu(parentMenu);

                    // Only menus with at least one enabled item get a key, so clients must treat a
                    // missing key as an empty list.
                    if (customItemsCollection.Count > 0)
                    {
                        var items = new List<CustomMenuItemDto>();
                        foreach (var customItem in customItemsCollection)
                        {
                            // A null SubMenuPath is sent as an empty string, while the other
                            // fields are copied as stored.
                            items.Add(new CustomMenuItemDto
                            {
                                Id = customItem.Id.Value.ToString(),
                                Title = customItem.Title,
                                ParentMenu = customItem.ParentMenu,
                                SubMenuPath = customItem.SubMenuPath ?? "",
                                Type = customItem.Type
                            });
                        }
                        allCustomItems[parentMenu] = items;
                    }
                }

                return Success(new { customItems = allCustomItems });
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("USER_CUSTOM_MENU_ITEMS_ERROR", ex, "Failed to load custom menu items");
            }
        }

        /// <summary>
        /// Executes a custom menu item with selected documents (for URL or External Application types)
        /// </summary>
        [HttpPost]
        [Route("custom-menu-items/{id}/execute")]
        public IHttpActionResult ExecuteCustomMenuItem(string id, [FromBody] ExecuteCustomMenuItemRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                // Checks run in this order: user, at least one document id, a parseable item GUID,
                // then an item that exists and is enabled. The first check that fails decides the
                // response.
                if (request == null || request.DocumentIds == null || request.DocumentIds.Length == 0)
                {
                    return Error("INVALID_REQUEST", "At least one document ID is required");
                }

                Guid itemId;
                if (!Guid.TryParse(id, out itemId))
                {
                    return Error("INVALID_ID", "Invalid custom menu item ID");
                }

                var cmi = new CustomMenuItemv7();
                // The || short-circuits, so Enabled is read only after the row has loaded.
                if (!cmi.LoadByPrimaryKey(itemId) || !cmi.Enabled.Value)
                {
                    return NotFoundError("Custom menu item not found or not enabled");
                }

                // Memo shared by the candidate lookups of this request.
                var codingDocTypeAdminMemo = new Dictionary<Guid, bool>();

                // The same memo dictionary is captured by both fetchers, so entries added during
                // one lookup are visible to later lookups within this request only.
                Func<Guid, CustomMenuItemTargetPolicy.Candidate> fetchCandidate =
                    documentId => FetchCodingFormCandidate(documentId, user, cmi, codingDocTypeAdminMemo);
                CustomMenuItemv7.ItemType itemKind = cmi.ItemTypeEnum;

                // Only the first document id is used here; the rest are never validated or read.
                if (itemKind == CustomMenuItemv7.ItemType.LaunchURL)
                {
                    // Only the FIRST supplied document id may resolve the target; the rest are ignored.
                    var resolveStatus = CustomMenuItemTargetPolicy.Resolve(
                        request.DocumentIds[0],
                        documentId => FetchDocumentCandidate(documentId, user, cmi, codingDocTypeAdminMemo),
                        fetchCandidate,
                        out object resolvedDocument);

                    // Only these three statuses produce errors. Any other status goes on to build
                    // the URL from resolvedDocument.
                    switch (resolveStatus)
                    {
                        case CustomMenuItemTargetPolicy.Status.InvalidId:
                            return Error("INVALID_DOCUMENT_ID", "Invalid document ID");
                        case CustomMenuItemTargetPolicy.Status.NotFound:
                            return Error("DOCUMENT_NOT_FOUND", "Document not found");
                        case CustomMenuItemTargetPolicy.Status.PermissionDenied:
                            return ForbiddenError("You do not have permission to view this document");
                    }

                    // The URL is built from whatever object the policy resolved, and its scheme is
                    // checked right after.
                    string launchUrl = cmi.GetURL(resolvedDocument);

                    // Scheme allow-list enforced server-side. Log only a short prefix, never the full URL.
                    if (!CustomMenuUrlValidator.IsAllowedLaunchUrl(launchUrl))
                    {
                        // Math.Min keeps Substring in range: a 100-character URL logs its first 32
                        // characters, and a 10-character URL logs all 10.
                        string urlForLog = launchUrl == null ? "<null>" : launchUrl.Substring(0, Math.Min(launchUrl.Length, 32));

                        LogHelper.Log(String.Format("[ExecuteCustomMenuItem] Rejected disallowed scheme. Item: {0}. Url-prefix: {1}", itemId, urlForLog), System.Diagnostics.TraceEventType.Warning, "Security");

                        return Error("INVALID_URL", "Custom menu URL has a disallowed scheme.");
                    }

                    // Missing options default to a width of 800, a height of 500, and true for
                    // every window flag. A present but malformed value makes int.Parse or
                    // bool.Parse throw, which the outer catch reports as
                    // CUSTOM_MENU_EXECUTE_ERROR.
                    var options = cmi.GetOptionsFromXmlKeyValuePairs();
                    return Success(new LaunchURLResultDto
                    {
                        Url = launchUrl,
                        WindowOptions = new WindowOptionsDto
                        {
                            Width = options.ContainsKey("idLaunchWidth") ? int.Parse(options["idLaunchWidth"]) : 800,
                            Height = options.ContainsKey("idLaunchHeight") ? int.Parse(options["idLaunchHeight"]) : 500,
                            Location = !options.ContainsKey("idLaunchLocation") || bool.Parse(options["idLaunchLocation"]),
                            Menubar = !options.ContainsKey("idLaunchMenubar") || bool.Parse(options["idLaunchMenubar"]),
                            Toolbar = !options.ContainsKey("idLaunchToolbar") || bool.Parse(options["idLaunchToolbar"]),
                            Status = !options.ContainsKey("idLaunchStatus") || bool.Parse(options["idLaunchStatus"]),
                            Directories = !options.ContainsKey("idLaunchDirectories") || bool.Parse(options["idLaunchDirectories"]),
                            Scrollbars = !options.ContainsKey("idLaunchScrollbars") || bool.Parse(options["idLaunchScrollbars"]),
                            Resizable = !options.ContainsKey("idLaunchResizable") || bool.Parse(options["idLaunchResizable"])
                        }
                    });
                }
                else if (itemKind == CustomMenuItemv7.ItemType.ExternalApplicationRun)
                {
                    // A single clickId is created per request and shared by every document in the
                    // batch.
                    var results = new List<ExternalAppDocResultDto>();
                    var clickId = Guid.NewGuid();

                    // Per-batch memo: view permission is evaluated once per distinct document type across the batch.
                    var runPerms = new BulkDocTypePermissionMemo(
                        user.Id.Value,
                        p => p.AllowDocView == true);

                    // Both callbacks capture the same clickId and runPerms memo, so view
                    // permission for a document type is evaluated once even when several documents
                    // share that type.
                    Func<Guid, CustomMenuItemTargetPolicy.Candidate> fetchRunCandidate =
                        documentId => FetchRunCandidate(documentId, user, cmi, clickId, runPerms);
                    Func<object, CustomMenuItemTargetPolicy.RunOutcome> runApplication =
                        document => RunExternalApplicationForDocument(document, user, cmi, clickId, runPerms);

                    // Document ids are handled one at a time in request order, and each gets its
                    // own result entry, so a repeated id is run again and reported twice.
                    foreach (string docId in request.DocumentIds)
                    {
                        // LogException is passed as a callback so the policy can record an
                        // exception for one document and go on with the rest.
                        var outcome = CustomMenuItemTargetPolicy.RunExternalApplication(
                            docId,
                            fetchRunCandidate,
                            fetchCandidate,
                            runApplication,
                            LogException);

                        results.Add(new ExternalAppDocResultDto { DocumentId = docId, Success = outcome.Success, Message = outcome.Message });
                    }

                    // The response is an HTTP success even when some documents fail; the overall
                    // Success flag and Message report a partial failure. Because DocumentIds was
                    // checked to be non-empty, All is never evaluated over an empty list.
                    bool allSuccess = results.All(r => r.Success);
                    return Success(new ExternalAppRunResultDto
                    {
                        Success = allSuccess,
                        Message = allSuccess ? "Application request accepted" : "Some application requests could not be accepted",
                        Results = results
                    });
                }
                else
                {
                    // Any item type other than LaunchURL or ExternalApplicationRun is rejected,
                    // and the error names the raw Type value.
                    return Error("UNSUPPORTED_TYPE", "Unsupported custom menu item type: " + cmi.Type);
                }
            }
            catch (Exception ex)
            {
                return ErrorWithLogging("CUSTOM_MENU_EXECUTE_ERROR", ex, "Failed to execute custom menu item");
            }
        }

        #endregion
    }
}
