/*
 * Admin message-template endpoints (delete, duplicate, list types), plus private helpers that read
 * integration metadata for a DocTypeField. Every endpoint runs the same gate: get the current
 * user, allow administrators or holders of the MessageTemplates permission, then do its work. Any
 * exception is logged, and the client gets a generic message with 400 Bad Request. The helpers map
 * the field's IntegrationDataSourceType to one of the DocTypeFieldList record classes and load
 * that record by IntegrationDataSource. They return one column as a string, or "" when either
 * field value is missing, the type has no case, the record is not found, or anything throws.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        #region Message Template Management

        /// <summary>
        /// Deletes a template only when nothing refers to it and it is not system-owned; otherwise
        /// it answers 400 with a code naming the reason and leaves the row untouched.
        /// </summary>
        [HttpDelete]
        [Route("message-templates/{id}")]
        public IHttpActionResult DeleteMessageTemplate(string id)
        {
            // Everything, including the permission lookup and every database read, sits inside
            // this try so failures become a logged, generic 400 rather than an unhandled error.
            try
            {
                // No resolved user yields 401 before any permission or database work is done.
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = currentUser.IsAdministrator();
                // Administrators skip the permission lookup entirely; other users must hold the
                // MessageTemplates permission or get 403, so both checks must pass for a non-admin
                // to reach the delete.
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new AdminPermission.PermissionType[] { AdminPermission.PermissionType.MessageTemplates }))
                    return ForbiddenError("Access denied");

                Guid templateId;
                // A route value that is not a GUID is rejected with 400 here, so no lookup is
                // attempted with a malformed key.
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_TEMPLATE_ID", "Invalid message template id", HttpStatusCode.BadRequest);

                Dravobex.ContentCentral.BusinessObjects.MessageTemplate template =
                    new Dravobex.ContentCentral.BusinessObjects.MessageTemplate();
                // LoadByPrimaryKey returns false when no row has this id, which becomes a 404
                // instead of a delete attempt.
                if (!template.LoadByPrimaryKey(templateId))
                    return NotFoundError("Message template not found");

                // Guard: do not delete templates still in use by workflow actions
                if (template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
                    return Error("MESSAGE_TEMPLATE_IN_USE",
                        "Message template is used by workflow actions",
                        HttpStatusCode.BadRequest);

                // Guard: do not delete templates still in use by signature sessions
                if (template.SignatureSessionCollectionByRequestEmailMessageTemplateId.Count > 0)
                    return Error("MESSAGE_TEMPLATE_IN_USE",
                        "Message template is used by signature sessions",
                        HttpStatusCode.BadRequest);

                // Guard: system templates cannot be deleted
                if (template.DisableUIEdit == true)
                    return Error("MESSAGE_TEMPLATE_READONLY",
                        "System message templates cannot be deleted",
                        HttpStatusCode.BadRequest);

                // Guard: do not delete templates still in use by approval processes
                if (template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count > 0 ||
                    template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count > 0)
                    return Error("MESSAGE_TEMPLATE_IN_USE",
                        "Message template is associated with approval processes",
                        HttpStatusCode.BadRequest);

                // MarkAsDeleted only flags the loaded entity; the row is removed when Save runs,
                // so both calls are needed and must stay in this order, after every guard has
                // passed.
                template.MarkAsDeleted();
                template.Save();

                // The guards run in a fixed order and the first match wins. A template used by
                // both workflow actions and approval processes reports only the workflow-action
                // message; templates with DisableUIEdit null or false count as deletable.
                return Success(new { message = "Message template deleted successfully" });
            }
            catch (Exception ex)
            {
                // The exception detail goes only to the log. The response carries the text
                // GenericMessageFor returns for this code, and it is sent as 400 even when the
                // failure came from the server side.
                LogException(ex);
                return Error(
                    "MESSAGE_TEMPLATE_DELETE_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor(
                        "MESSAGE_TEMPLATE_DELETE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Copies an existing template through CreateNewFromExisting and returns the new template's
        /// id. It uses the same user, permission, id-parsing and 404 checks as the delete endpoint.
        /// </summary>
        [HttpPost]
        [Route("message-templates/{id}/duplicate")]
        public IHttpActionResult DuplicateMessageTemplate(string id)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = currentUser.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new AdminPermission.PermissionType[] { AdminPermission.PermissionType.MessageTemplates }))
                    return ForbiddenError("Access denied");

                // Same parse rule as the delete endpoint: a non-GUID id returns 400 before any
                // load.
                Guid templateId;
                if (!Guid.TryParse(id, out templateId))
                    return Error("INVALID_TEMPLATE_ID", "Invalid message template id", HttpStatusCode.BadRequest);

                Dravobex.ContentCentral.BusinessObjects.MessageTemplate original =
                    new Dravobex.ContentCentral.BusinessObjects.MessageTemplate();
                // The source template must exist; a missing id returns 404 and nothing is created.
                if (!original.LoadByPrimaryKey(templateId))
                    return NotFoundError("Message template not found");

                // CreateNewFromExisting takes this dictionary by ref, so a fresh empty one is
                // passed in. This endpoint reads only the returned template, not the dictionary's
                // contents.
                Dictionary<Guid, Guid> oldIdToNewIdMapping = new Dictionary<Guid, Guid>();
                // Passing the original's own DocTypeId keeps the copy under the same document type
                // as the source.
                Dravobex.ContentCentral.BusinessObjects.MessageTemplate newTemplate =
                    Dravobex.ContentCentral.BusinessObjects.MessageTemplate.CreateNewFromExisting(
                        original,
                        original.DocTypeId,
                        ref oldIdToNewIdMapping,
                        true);

                // The new id is returned as a string so the client can open or select the copy
                // straight away.
                return Success(new
                {
                    id = newTemplate.Id.Value.ToString(),
                    message = "Message template duplicated successfully"
                });
            }
            catch (Exception ex)
            {
                // Errors while copying are logged and reported under their own code, so the client
                // can tell a failed duplicate apart from a failed delete.
                LogException(ex);
                return Error(
                    "MESSAGE_TEMPLATE_DUPLICATE_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor(
                        "MESSAGE_TEMPLATE_DUPLICATE_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Lists the MessageTemplate.MessageType values a client may choose, built from the enum
        /// itself so it follows the enum without a separate table.
        /// </summary>
        [HttpGet]
        [Route("message-templates/types")]
        public IHttpActionResult GetMessageTemplateTypes()
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = currentUser.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                    currentUser.Id.Value,
                    new AdminPermission.PermissionType[] { AdminPermission.PermissionType.MessageTemplates }))
                    return ForbiddenError("Access denied");

                // Value and Label are both set to the enum member's name, so the client sees the
                // identifier text, with no separate display name.
                List<MessageTemplateTypeItemResponse> types = new List<MessageTemplateTypeItemResponse>();
                // Enum.GetValues returns members ordered by their underlying numeric value, and
                // that order is kept in the response.
                foreach (MessageTemplate.MessageType type in
                    System.Enum.GetValues(typeof(MessageTemplate.MessageType)))
                {
                    // Email is left out of the list, so it is never offered as a choice; every
                    // other member is included.
                    if (type == MessageTemplate.MessageType.Email)
                        continue;

                    types.Add(new MessageTemplateTypeItemResponse
                    {
                        Value = type.ToString(),
                        Label = type.ToString()
                    });
                }

                // The list is wrapped in MessageTemplateTypesResponse rather than sent as a bare
                // array.
                return Success(new MessageTemplateTypesResponse { Types = types });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error(
                    "MESSAGE_TEMPLATE_TYPES_ERROR",
                    Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor(
                        "MESSAGE_TEMPLATE_TYPES_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        #endregion

        #region Backend helpers

        /// <summary>
        /// Returns the integration application ID (as string) for a DocType field's linked integration.
        /// </summary>
        private static string GetFieldIntegrationAppId(DocTypeField field)
        {
            // Both values are required: IntegrationDataSource is the key of the linked record and
            // IntegrationDataSourceType selects which table to look in. If either is null the
            // method returns "" without touching the database.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // Casting an int to an enum never throws. A stored number with no matching case
                // falls through the switch and ends at the final return "".
                IntegrationApplication.ApplicationType appType =
                    (IntegrationApplication.ApplicationType)field.IntegrationDataSourceType.Value;

                // Each case loads the linked record from the table for that application type. A
                // load that finds no row breaks out to the final return "", so a dangling key
                // behaves like an unset field.
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        DocTypeFieldListQuickBooksDesktop qbdField = new DocTypeFieldListQuickBooksDesktop();
                        // IntegrationApplicationId is nullable, so a record without an application
                        // id yields "" rather than a null string.
                        if (qbdField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return qbdField.IntegrationApplicationId?.ToString() ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        DocTypeFieldListQuickBooksOnline qboField = new DocTypeFieldListQuickBooksOnline();
                        if (qboField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return qboField.IntegrationApplicationId?.ToString() ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Sage50:
                        DocTypeFieldListSage50 sage50Field = new DocTypeFieldListSage50();
                        if (sage50Field.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return sage50Field.IntegrationApplicationId?.ToString() ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        DocTypeFieldListSage50Canada sage50CanadaField = new DocTypeFieldListSage50Canada();
                        if (sage50CanadaField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return sage50CanadaField.IntegrationApplicationId?.ToString() ?? "";
                        break;

                    // Epicor and Workday records are read the same way as the accounting
                    // integrations above; only the record class differs.
                    case IntegrationApplication.ApplicationType.Epicor:
                        DocTypeFieldListEpicor epicorField = new DocTypeFieldListEpicor();
                        if (epicorField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return epicorField.IntegrationApplicationId?.ToString() ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Workday:
                        DocTypeFieldListWorkday workdayField = new DocTypeFieldListWorkday();
                        if (workdayField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return workdayField.IntegrationApplicationId?.ToString() ?? "";
                        break;
                }
            }
            catch { }

            // The empty catch above also ends here, so every failure path, whether an unknown
            // type, a missing row or an exception, produces the same "" as an unset field.
            return "";
        }

        /// <summary>
        /// Returns the ResourceType string for a DocType field's linked integration record.
        /// </summary>
        private static string GetFieldIntegrationResourceType(DocTypeField field)
        {
            // Same null guard as the application-id helper; both values must be present to choose
            // and load a record.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                IntegrationApplication.ApplicationType appType =
                    (IntegrationApplication.ApplicationType)field.IntegrationDataSourceType.Value;

                // Same dispatch as GetFieldIntegrationAppId; this helper reads ResourceType
                // instead of the application id.
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        DocTypeFieldListQuickBooksDesktop qbdField = new DocTypeFieldListQuickBooksDesktop();
                        // A loaded record with a null ResourceType returns "", which callers
                        // cannot tell apart from a missing record.
                        if (qbdField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return qbdField.ResourceType ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        DocTypeFieldListQuickBooksOnline qboField = new DocTypeFieldListQuickBooksOnline();
                        if (qboField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return qboField.ResourceType ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Sage50:
                        DocTypeFieldListSage50 sage50Field = new DocTypeFieldListSage50();
                        if (sage50Field.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return sage50Field.ResourceType ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        DocTypeFieldListSage50Canada sage50CanadaField = new DocTypeFieldListSage50Canada();
                        if (sage50CanadaField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return sage50CanadaField.ResourceType ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Epicor:
                        DocTypeFieldListEpicor epicorField = new DocTypeFieldListEpicor();
                        if (epicorField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return epicorField.ResourceType ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Workday:
                        DocTypeFieldListWorkday workdayField = new DocTypeFieldListWorkday();
                        if (workdayField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return workdayField.ServiceType?.ToString() ?? "";
                        break;
                }
            }
            catch { }

            // Reached for unmatched types, missing rows and swallowed exceptions alike.
            return "";
        }

        /// <summary>
        /// Returns the ResourceField (QBD/QBO/SAGE50/SAGE50CA/EPICOR) or Service (Workday).
        /// </summary>
        private static string GetFieldIntegrationResourceField(DocTypeField field)
        {
            // Same null guard as the other integration helpers.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                IntegrationApplication.ApplicationType appType =
                    (IntegrationApplication.ApplicationType)field.IntegrationDataSourceType.Value;

                // For the non-Workday types this returns ResourceField; Workday has its own
                // mapping below.
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        DocTypeFieldListQuickBooksDesktop qbdField = new DocTypeFieldListQuickBooksDesktop();
                        if (qbdField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return qbdField.ResourceField ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        DocTypeFieldListQuickBooksOnline qboField = new DocTypeFieldListQuickBooksOnline();
                        if (qboField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return qboField.ResourceField ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Sage50:
                        DocTypeFieldListSage50 sage50Field = new DocTypeFieldListSage50();
                        if (sage50Field.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return sage50Field.ResourceField ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        DocTypeFieldListSage50Canada sage50CanadaField = new DocTypeFieldListSage50Canada();
                        if (sage50CanadaField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return sage50CanadaField.ResourceField ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Epicor:
                        DocTypeFieldListEpicor epicorField = new DocTypeFieldListEpicor();
                        if (epicorField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return epicorField.ResourceField ?? "";
                        break;

                    case IntegrationApplication.ApplicationType.Workday:
                        DocTypeFieldListWorkday workdayField = new DocTypeFieldListWorkday();
                        if (workdayField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return workdayField.Service ?? "";
                        break;
                }
            }
            catch { }

            // Every path that does not return a column value ends here with "".
            return "";
        }

        /// <summary>
        /// Returns the Workday service operation name for a DocType field.
        /// Only valid when IntegrationDataSourceType == Workday; returns "" otherwise.
        /// </summary>
        private static string GetFieldWorkdayServiceOperation(DocTypeField field)
        {
            // Both values must be present before the type is compared or a record is loaded.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // Only Workday-typed fields are looked up. Any other type skips the load and
                // returns "", so calling this for a QuickBooks field costs no database read.
                if (field.IntegrationDataSourceType.Value == (int)IntegrationApplication.ApplicationType.Workday)
                {
                    DocTypeFieldListWorkday workdayField = new DocTypeFieldListWorkday();
                    // A missing Workday row or a null ServiceOperation both produce "".
                    if (workdayField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                        return workdayField.ServiceOperation ?? "";
                }
            }
            catch { }

            return "";
        }

        /// <summary>
        /// Returns the Workday service field name for a DocType field.
        /// Only valid when IntegrationDataSourceType == Workday; returns "" otherwise.
        /// </summary>
        private static string GetFieldWorkdayServiceField(DocTypeField field)
        {
            // Same null guard as GetFieldWorkdayServiceOperation.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // The type check mirrors GetFieldWorkdayServiceOperation; non-Workday fields
                // return "" without loading anything.
                if (field.IntegrationDataSourceType.Value == (int)IntegrationApplication.ApplicationType.Workday)
                {
                    DocTypeFieldListWorkday workdayField = new DocTypeFieldListWorkday();
                    // This loads the same Workday record again and reads ServiceField. Calling
                    // both Workday helpers for one field therefore loads that record twice.
                    if (workdayField.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                        return workdayField.ServiceField ?? "";
                }
            }
            catch { }

            // Exceptions from the load are swallowed above, so a database error here looks the
            // same as an unset Workday field.
            return "";
        }

        #endregion
    }
}
