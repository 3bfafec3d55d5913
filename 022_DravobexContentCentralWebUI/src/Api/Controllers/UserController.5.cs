/*
 * Serves the signed-in user's account page as JSON endpoints: saving which fields show in search
 * results for a document type, reading, marking and deleting inbox messages, reading and updating
 * the profile and password, and paging the address book. Every endpoint first resolves the caller
 * through GetCurrentUser and returns an unauthorized error when that yields null. Only after that
 * does it parse ids, load records and check access. Message endpoints share one access rule: the
 * message's owner id must be in the set returned by UserSubstitute for the caller. Any thrown
 * exception is logged and reported as a BadRequest with an endpoint-specific error code, not as a
 * server error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Users.Management;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    // React API controller for "Your Account"/User Profile page
    public partial class UserController : ReactApiController
    {
        // React endpoint to save the user's document type results fields configuration
        [HttpPut]
        [Route("results-fields/{docTypeId}")]
        public IHttpActionResult UpdateResultsFields(string docTypeId, [FromBody] UpdateDocTypeFieldsRequest request)
        {
            try
            {
                // Every check below needs the caller's id, so the unauthorized result comes before
                // id parsing or any database load.
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                // A docTypeId that is not a GUID is rejected here, before any lookup, so the route
                // can receive arbitrary text.
                if (!Guid.TryParse(docTypeId, out Guid parsedId))
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID", HttpStatusCode.BadRequest);

                DocType docType = new DocType();
                if (!docType.LoadByPrimaryKey(parsedId))
                    return NotFoundError("Document type not found");

                // The permission is looked up per document type and user; a null or false
                // AllowDocView both fail the check, because only an explicit true passes.
                var permission = DocTypePermission.GetUnifiedPermissions(parsedId, user.Id.Value);
                if (permission.AllowDocView != true)
                    return ForbiddenError("Access denied to this document type");

                // These are the field ids the caller may choose from, taken from the document
                // type's own fields. Guests are not offered fields whose names start with "*", so
                // a guest who submits such an id has it dropped.
                var allowedGuids = new HashSet<Guid>();
                var docTypeFields = new DocTypeFieldCollection();
                docTypeFields.LoadByDocTypeIdAndFieldType(parsedId, DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);
                foreach (DocTypeField field in docTypeFields)
                {
                    if (!user.IsGuest || !field.Name.StartsWith("*"))
                        allowedGuids.Add(field.Id.Value);
                }

                // The final false is passed through unchanged to the collection; the save goes to
                // this user and document type, not to a shared default.
                var updateFieldsInfo = new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo(parsedId, user.Id.Value, false);
                // Selected ids are kept in the order the client sent them. Ids that fail to parse
                // or are not in the allowed set are skipped silently rather than failing the
                // request. A null request or null list leaves FieldInfosInOrder empty, and
                // UpdateFields is still called.
                if (request?.SelectedFieldIds != null)
                {
                    foreach (var selectedId in request.SelectedFieldIds)
                    {
                        if (Guid.TryParse(selectedId, out Guid fieldGuid) && allowedGuids.Contains(fieldGuid))
                            updateFieldsInfo.FieldInfosInOrder.Add(new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo.FieldInfo(fieldGuid));
                    }
                }

                DocTypeDefaultUserSearchResultFieldCollection.UpdateFields(updateFieldsInfo, false, false);

                return Success(new { saved = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exceptions are reported as BadRequest with a fixed message; details go only to
                // the log.
                return Error("RESULTS_FIELDS_UPDATE_ERROR", "Failed to update results fields", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to get user messages
        [HttpGet]
        [Route("messages")]
        public IHttpActionResult GetMessages(int top = 50, bool unreadOnly = false)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var messages = new UserMessageCollection();
                // The top limit is handed to the load, and the unread filter below runs in memory
                // on what was loaded. With top=50 and unreadOnly=true, a user whose 50 loaded
                // messages are all read gets an empty list even if older unread ones exist.
                messages.LoadByUser(user.Id.Value, top);

                // A null ReceivedUtc is shown as the current time and a null IsRead as unread.
                // UnreadCount and TotalCount come from separate count queries, so they cover all
                // of the user's messages regardless of top or unreadOnly.
                var messageDtos = new UserMessagesDto
                {
                    Messages = messages.Where(m => !unreadOnly || !m.IsRead.GetValueOrDefault()).Select(m => new UserMessageDto
                    {
                        Id = m.Id.Value.ToString(),
                        FromName = m.FromName,
                        Subject = m.Subject,
                        BodyHtml = m.BodyHtml,
                        ReceivedDate = m.ReceivedUtc ?? DateTime.UtcNow,
                        IsRead = m.IsRead.GetValueOrDefault()
                    }).ToArray(),
                    UnreadCount = UserMessageCollection.GetCount(user.Id.Value, true),
                    TotalCount = UserMessageCollection.GetCount(user.Id.Value, false)
                };

                return Success(messageDtos);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGES_LOAD_ERROR", "Failed to load messages", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to get a specific message
        [HttpGet]
        [Route("messages/{messageId}")]
        public IHttpActionResult GetMessage(string messageId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The same parse, load and access sequence is repeated in GetMessage,
                // MarkMessageAsRead and DeleteMessage, so a change to the access rule must be made
                // in all three.
                if (!Guid.TryParse(messageId, out Guid messageGuid))
                    return Error("INVALID_MESSAGE_ID", "Invalid message ID", HttpStatusCode.BadRequest);

                UserMessage message = new UserMessage();
                if (!message.LoadByPrimaryKey(messageGuid))
                    return NotFoundError("Message not found");

                // Access depends only on the returned id list containing the message's UserId.
                // Whether the caller's own id is included is decided inside UserSubstitute, not
                // here.
                Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);

                // Check if user owns the message or is a substitute
                if (!userIds.Contains(message.UserId.Value))
                    return ForbiddenError("Access denied to this message");

                // The same null handling as GetMessages applies. Reading a message through this
                // endpoint does not mark it read; the client calls MarkMessageAsRead for that.
                var messageDto = new UserMessageDto
                {
                    Id = message.Id.Value.ToString(),
                    FromName = message.FromName,
                    Subject = message.Subject,
                    BodyHtml = message.BodyHtml,
                    ReceivedDate = message.ReceivedUtc ?? DateTime.UtcNow,
                    IsRead = message.IsRead.GetValueOrDefault()
                };

                return Success(messageDto);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGE_LOAD_ERROR", "Failed to load message", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to mark a message as read
        [HttpPost]
        [Route("messages/{messageId}/read")]
        public IHttpActionResult MarkMessageAsRead(string messageId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(messageId, out Guid messageGuid))
                    return Error("INVALID_MESSAGE_ID", "Invalid message ID", HttpStatusCode.BadRequest);

                UserMessage message = new UserMessage();
                if (!message.LoadByPrimaryKey(messageGuid))
                    return NotFoundError("Message not found");

                Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);

                // Check if user owns the message or is a substitute
                if (!userIds.Contains(message.UserId.Value))
                    return ForbiddenError("Access denied to this message");

                // Mark the message as read
                message.IsRead = true;
                // The save runs even when the message was already read, and the response reports
                // isRead true either way.
                message.Save();

                return Success(new { isRead = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGE_UPDATE_ERROR", "Failed to mark message as read", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to mark all messages as read
        [HttpPost]
        [Route("messages/read-all")]
        public IHttpActionResult MarkAllMessagesAsRead()
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                
                var messages = new UserMessageCollection();
                // This load passes no top limit, unlike GetMessages, so marking covers whatever
                // LoadByUser returns for the user.
                messages.LoadByUser(user.Id.Value);

                // Only messages that were unread, including those with a null IsRead, are changed
                // and counted. The collection is saved once, and only when at least one changed,
                // so a user with no unread messages gets markedAsRead 0 with no write.
                int markedCount = 0;
                foreach (var message in messages)
                {
                    if (!message.IsRead.GetValueOrDefault())
                    {
                        message.IsRead = true;
                        markedCount++;
                    }
                }

                if (markedCount > 0)
                    messages.Save();

                return Success(new { markedAsRead = markedCount });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGES_UPDATE_ERROR", "Failed to mark messages as read", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to delete a message
        [HttpDelete]
        [Route("messages/{messageId}")]
        public IHttpActionResult DeleteMessage(string messageId)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(messageId, out Guid messageGuid))
                    return Error("INVALID_MESSAGE_ID", "Invalid message ID", HttpStatusCode.BadRequest);

                UserMessage message = new UserMessage();
                if (!message.LoadByPrimaryKey(messageGuid))
                    return NotFoundError("Message not found");

                Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);

                // Check if user owns the message or is a substitute
                if (!userIds.Contains(message.UserId.Value))
                    return ForbiddenError("Access denied to this message");

                // Deletion is flagged on the loaded object and then written by Save.
                message.MarkAsDeleted();
                message.Save();

                return Success(new { deleted = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("MESSAGE_DELETE_ERROR", "Failed to delete message", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to get user profile
        [HttpGet]
        [Route("profile")]
        public IHttpActionResult GetProfile()
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // With FirstName "Ann" and an empty LastName, "Ann " trims to "Ann". When both are
                // empty, the trimmed result is "" and FullName falls back to UserName.
                var fullName = $"{user.FirstName} {user.LastName}".Trim();
                
                var profile = new UserProfileDto
                {
                    Id = user.Id.Value.ToString(),
                    UserName = user.UserName,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    FullName = string.IsNullOrEmpty(fullName) ? user.UserName : fullName,
                    Email = user.Email,
                    IsAdmin = user.IsAdministrator(),
                    IsActive = !user.Disabled.GetValueOrDefault(),
                    IsActiveDirectory = user.ActiveDirectoryId.HasValue,
                    AllowUpdateProfile = user.AllowUpdateProfile.GetValueOrDefault(),
                    AllowChangePassword = user.AllowChangePassword.GetValueOrDefault(),
                    LastLoginDate = null
                };

                return Success(profile);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PROFILE_LOAD_ERROR", "Failed to load user profile", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to update user profile
        [HttpPut]
        [Route("profile")]
        public IHttpActionResult UpdateProfile([FromBody] UpdateProfileRequest request)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required", HttpStatusCode.BadRequest);

                // Check the session flag for the reset password flow
                bool isResetPasswordFlow = HttpContext.Current?.Session?["IsResetPasswordFlow"] as bool? == true;

                var isActiveDirectoryUser = user.ActiveDirectoryId.HasValue;
                var allowProfileUpdates = user.AllowUpdateProfile.GetValueOrDefault();
                var allowPasswordChanges = user.AllowChangePassword.GetValueOrDefault();

                // Profile changes count any field that is present, even an empty string, so
                // sending Email "" clears the email. Password changes count only non-blank text,
                // so whitespace-only password fields are treated as absent.
                var hasProfileChanges = request.FirstName != null ||
                                       request.LastName != null ||
                                       request.Email != null;
                var hasPasswordChanges = !string.IsNullOrWhiteSpace(request.NewPassword) ||
                                        !string.IsNullOrWhiteSpace(request.ConfirmPassword);

                // The checks run in a fixed order: nothing to change, then Active Directory
                // accounts, then the profile permission, then the password permission. The first
                // failing check decides the response.
                if (!hasProfileChanges && !hasPasswordChanges)
                    return Error("INVALID_REQUEST", "No profile or password changes were provided", HttpStatusCode.BadRequest);

                // Active Directory accounts are refused for any change, profile or password,
                // before the per-account permission flags are considered.
                if (isActiveDirectoryUser && (hasProfileChanges || hasPasswordChanges))
                    return Error("AD_USER", "Active Directory users must be updated through Active Directory", HttpStatusCode.BadRequest);

                if (hasProfileChanges && !allowProfileUpdates)
                    return ForbiddenError("Profile updates are not allowed for this account");

                // If resetpassword flow is active, skip password authentication and ignore account policy
                if (hasPasswordChanges && !isResetPasswordFlow && !allowPasswordChanges)
                    return ForbiddenError("Password change is not allowed for this account");
                
                // Skip password validation if in resetpassword flow
                if (!isResetPasswordFlow && hasPasswordChanges)
                {
                    if (string.IsNullOrWhiteSpace(request.CurrentPassword))
                        return Error("INVALID_REQUEST", "Current password is required to apply changes", HttpStatusCode.BadRequest);

                    // DomainUserName is split into domain and name because Authenticate takes them
                    // separately.
                    BusinessObjects.User.SplitDomainUserName(user.DomainUserName, out var userDomain, out var userName);

                    var authenticationResult = BusinessObjects.User.Authenticate(userDomain, userName, request.CurrentPassword);
                    if (authenticationResult != AuthenticationResult.Success && authenticationResult != AuthenticationResult.Failure)
                        return Error("PASSWORD_INVALID", "You entered an invalid password. Please try again.", HttpStatusCode.BadRequest);
                }

                if (hasProfileChanges)
                {
                    // Fields the request leaves null keep their stored values. The merged values
                    // are then checked, so an existing stored value also has to pass the XSS
                    // check.
                    var firstName = request.FirstName ?? user.FirstName;
                    var lastName = request.LastName ?? user.LastName;
                    var email = request.Email ?? user.Email;

                    if (!BusinessObjects.Security.StringIsXssSafe(firstName) ||
                        !BusinessObjects.Security.StringIsXssSafe(lastName) ||
                        !BusinessObjects.Security.StringIsXssSafe(email))
                        return Error("INVALID_REQUEST", "Potentially unsafe values were detected", HttpStatusCode.BadRequest);

                    // These assignments change only the in-memory user. If a later password check
                    // returns an error, Save is never reached, so profile edits in the same
                    // request are not written either.
                    user.FirstName = firstName;
                    user.LastName = lastName;
                    user.Email = email;
                }

                if (hasPasswordChanges)
                {
                    // This handles a request that supplied only ConfirmPassword, which still
                    // counted as a password change above.
                    if (string.IsNullOrWhiteSpace(request.NewPassword))
                        return Error("INVALID_REQUEST", "New password is required", HttpStatusCode.BadRequest);

                    // A null confirmation is compared as an empty string. The comparison is
                    // ordinal and so case-sensitive: "Abc" and "abc" give PASSWORD_MISMATCH.
                    if (!string.Equals(request.NewPassword, request.ConfirmPassword ?? string.Empty, StringComparison.Ordinal))
                        return Error("PASSWORD_MISMATCH", "New password and confirmation do not match", HttpStatusCode.BadRequest);

                    // Policy checks such as length or history are delegated to
                    // ChangePasswordHelper; a non-null string is the message shown to the user.
                    var passwordValidationError = ChangePasswordHelper.GetPasswordValidationError(
                        user,
                        request.NewPassword,
                        request.ConfirmPassword);

                    if (passwordValidationError != null)
                        return Error("PASSWORD_INVALID", passwordValidationError, HttpStatusCode.BadRequest);

                    user.PassWordClearText = request.NewPassword;
                }

                // One save writes both the profile fields and the new password together.
                user.Save();
                
                // Clear the resetpassword session flag after successful password change
                if (isResetPasswordFlow)
                {
                    // The reset flag is cleared only after Save returns. If Save throws, the catch
                    // block runs and the flag stays set for a retry.
                    HttpContext.Current?.Session?.Remove("IsResetPasswordFlow");
                }

                // The response is rebuilt from the saved user, using the same mapping and name
                // fallback as GetProfile.
                var fullName = $"{user.FirstName} {user.LastName}".Trim();
                
                var profile = new UserProfileDto
                {
                    Id = user.Id.Value.ToString(),
                    UserName = user.UserName,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    FullName = string.IsNullOrEmpty(fullName) ? user.UserName : fullName,
                    Email = user.Email,
                    IsAdmin = user.IsAdministrator(),
                    IsActive = !user.Disabled.GetValueOrDefault(),
                    IsActiveDirectory = user.ActiveDirectoryId.HasValue,
                    AllowUpdateProfile = user.AllowUpdateProfile.GetValueOrDefault(),
                    AllowChangePassword = user.AllowChangePassword.GetValueOrDefault(),
                    LastLoginDate = null
                };

                return Success(profile);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("PROFILE_UPDATE_ERROR", "Failed to update profile", HttpStatusCode.BadRequest);
            }
        }

        // React endpoint to get user's address book entries
        [HttpGet]
        [Route("addressbook")]
        public IHttpActionResult GetAddressBook(int startRow = 0, int endRow = 100, string search = null, string sortBy = "contactName", bool sortDesc = false)
        {
            try
            {
                User user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var addressBook = new UserAddressBookItemCollection();
                // Search, sort and the startRow/endRow window are applied by the collection's
                // paged load. totalCount is the full match count, independent of the page size.
                addressBook.LoadPageByUser(user.Id.Value, search, sortBy, sortDesc, startRow, endRow, out int totalCount);

                var entries = new AddressBookEntryDto[addressBook.Count];
                for (int i = 0; i < addressBook.Count; i++)
                {
                    var item = addressBook[i];
                    entries[i] = new AddressBookEntryDto
                    {
                        Id = item.Id.Value.ToString(),
                        ContactName = item.ContactName,
                        CompanyName = item.CompanyName,
                        Email = item.Email,
                        Fax = item.Fax
                    };
                }

                // Return with pagination info for AG Grid infinite scroll
                var resultWithPagination = new AddressBookInfiniteDto
                {
                    Entries = entries,
                    TotalCount = totalCount,
                    StartRow = startRow,
                    EndRow = startRow + entries.Length
                };

                // EndRow reports the rows actually returned, not the requested endRow. A request
                // for rows 0 to 100 that yields 37 entries returns EndRow 37, letting the grid see
                // the end of the data.
                return Success(resultWithPagination);
            }
            catch (Exception ex)
            {
                // Load failures, including bad sort or search values that make the load throw, are
                // returned as ADDRESSBOOK_LOAD_ERROR.
                LogException(ex);
                return Error("ADDRESSBOOK_LOAD_ERROR", "Failed to load address book", HttpStatusCode.BadRequest);
            }
        }
    }
}
