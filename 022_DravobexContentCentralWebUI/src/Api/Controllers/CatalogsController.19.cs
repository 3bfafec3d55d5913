/*
 * Links a document type field to one integration application record (QuickBooks Desktop,
 * QuickBooks Online, Sage 50, Sage 50 Canada, Epicor or Workday), and serves the search result
 * field configuration of a document type. The field keeps the record's id in IntegrationDataSource
 * and the application type as an int in IntegrationDataSourceType. SaveIntegrationRecord first
 * calls DeleteIntegrationRecordsExcept, which clears the stored id when the type changes, so its
 * switch then creates a new row instead of loading the old id into the wrong table. The Ensure
 * methods load an ExternalDataSource row by type, or create it if none exists. GetResultsFields
 * checks permissions, then splits the type's fields into selected and available lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Saves an integration record (QuickBooks, Sage 50, Epicor or Workday) for a document type field
        /// </summary>
        private void SaveIntegrationRecord(DocTypeField field, string integrationApplicationId, string resourceType, string resourceField, string workdayServiceOperation = null, string workdayServiceField = null)
        {
            // A null or empty id means the link is being removed. The linked record is deleted and
            // both field properties are nulled. Only the in-memory field changes here; this method
            // does not save the field itself.
            if (string.IsNullOrEmpty(integrationApplicationId))
            {
                // Delete existing integration records if no application selected
                DeleteIntegrationRecords(field);
                field.IntegrationDataSource = null;
                field.IntegrationDataSourceType = null;
                return;
            }

            // Get the IntegrationApplication by GUID
            Guid appId;
            // An unparseable GUID, or an id with no IntegrationApplication row, returns without
            // touching the field, so any existing link stays as it was.
            if (!Guid.TryParse(integrationApplicationId, out appId))
                return;

            var integrationApp = new IntegrationApplication();
            if (!integrationApp.LoadByPrimaryKey(appId))
                return;

            // The type chosen here drives both the switch and the stored
            // IntegrationDataSourceType. For a type outside the six cases, no record is written,
            // but the type is still stored after the switch.
            var appType = integrationApp.ApplicationEnum;

            // Delete any existing integration records for other types
            DeleteIntegrationRecordsExcept(field, appType);

            // Create or update the appropriate integration record based on type
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    var qbdRecord = new DocTypeFieldListQuickBooksDesktop();
                    // Reusing the stored id lets a second save with the same application type
                    // update the existing row instead of adding another. The id survives to this
                    // point only if DeleteIntegrationRecordsExcept left it in place.
                    if (field.IntegrationDataSource.HasValue)
                        qbdRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);

                    qbdRecord.IntegrationApplicationId = appId;
                    // Null resource values are stored as empty strings.
                    qbdRecord.ResourceType = resourceType ?? "";
                    qbdRecord.ResourceField = resourceField ?? "";
                    // The cache timestamp is reset to the minimum SQL Server date on every save,
                    // updates included.
                    qbdRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    qbdRecord.Save();

                    // The Id is read after Save, so a newly inserted row's key is what gets stored
                    // on the field.
                    field.IntegrationDataSource = qbdRecord.Id;
                    break;

                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    var qboRecord = new DocTypeFieldListQuickBooksOnline();
                    if (field.IntegrationDataSource.HasValue)
                        qboRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);

                    qboRecord.IntegrationApplicationId = appId;
                    qboRecord.ResourceType = resourceType ?? "";
                    qboRecord.ResourceField = resourceField ?? "";
                    qboRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    qboRecord.Save();

                    field.IntegrationDataSource = qboRecord.Id;
                    break;

                case IntegrationApplication.ApplicationType.Sage50:
                    var sage50Record = new DocTypeFieldListSage50();
                    if (field.IntegrationDataSource.HasValue)
                        sage50Record.LoadByPrimaryKey(field.IntegrationDataSource.Value);

                    sage50Record.IntegrationApplicationId = appId;
                    sage50Record.ResourceType = resourceType ?? "";
                    sage50Record.ResourceField = resourceField ?? "";
                    sage50Record.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    sage50Record.Save();

                    field.IntegrationDataSource = sage50Record.Id;
                    break;

                case IntegrationApplication.ApplicationType.Sage50Canada:
                    var sage50CARecord = new DocTypeFieldListSage50Canada();
                    if (field.IntegrationDataSource.HasValue)
                        sage50CARecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);

                    sage50CARecord.IntegrationApplicationId = appId;
                    sage50CARecord.ResourceType = resourceType ?? "";
                    sage50CARecord.ResourceField = resourceField ?? "";
                    sage50CARecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    sage50CARecord.Save();

                    field.IntegrationDataSource = sage50CARecord.Id;
                    break;

                case IntegrationApplication.ApplicationType.Epicor:
                    var epicorRecord = new DocTypeFieldListEpicor();
                    if (field.IntegrationDataSource.HasValue)
                        epicorRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);

                    epicorRecord.IntegrationApplicationId = appId;
                    epicorRecord.ResourceType = resourceType ?? "";
                    epicorRecord.ResourceField = resourceField ?? "";
                    epicorRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    epicorRecord.Save();

                    field.IntegrationDataSource = epicorRecord.Id;
                    break;

                case IntegrationApplication.ApplicationType.Workday:
                    var workdayRecord = new DocTypeFieldListWorkday();
                    if (field.IntegrationDataSource.HasValue)
                        workdayRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);

                    workdayRecord.IntegrationApplicationId = appId;
                    int workdayServiceTypeInt;
                    // Workday stores resourceType as an integer service type: "12" becomes 12,
                    // while null or "abc" becomes 0. resourceField goes into Service, and the two
                    // Workday-only parameters are used nowhere else.
                    workdayRecord.ServiceType = int.TryParse(resourceType, out workdayServiceTypeInt) ? workdayServiceTypeInt : 0;
                    workdayRecord.Service = resourceField ?? "";
                    workdayRecord.ServiceOperation = workdayServiceOperation ?? "";
                    workdayRecord.ServiceField = workdayServiceField ?? "";
                    workdayRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    workdayRecord.Save();

                    field.IntegrationDataSource = workdayRecord.Id;
                    break;
            }

            // Set the integration data source type
            field.IntegrationDataSourceType = (int)appType;
        }

        /// <summary>
        /// Deletes all integration records associated with a field
        /// </summary>
        private void DeleteIntegrationRecords(DocTypeField field)
        {
            // With no linked id, there is nothing to look up in any table.
            if (!field.IntegrationDataSource.HasValue)
                return;

            // The first exception stops the remaining table deletions and is swallowed. The caller
            // nulls the field properties either way.
            try
            {
                var recordId = field.IntegrationDataSource.Value;

                // The stored type is not consulted, so the same id is tried against all six
                // tables. A table without that id simply loads nothing.
                var appTypes = new[]
                {
                    IntegrationApplication.ApplicationType.QuickBooksDesktop,
                    IntegrationApplication.ApplicationType.QuickBooksOnline,
                    IntegrationApplication.ApplicationType.Sage50,
                    IntegrationApplication.ApplicationType.Sage50Canada,
                    IntegrationApplication.ApplicationType.Epicor,
                    IntegrationApplication.ApplicationType.Workday
                };

                foreach (var appType in appTypes)
                {
                    DeleteIntegrationRecordByType(recordId, appType);
                }
            }
            catch
            {
                // Ignore errors during cleanup
            }
        }

        /// <summary>
        /// Deletes all integration records except the specified type
        /// </summary>
        private void DeleteIntegrationRecordsExcept(DocTypeField field, IntegrationApplication.ApplicationType keepType)
        {
            // Both values must be present. If only the id is set, nothing is deleted and the id is
            // kept, so the caller's switch will try to load that id from the new type's table.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return;

            // IntegrationDataSourceType holds the enum as an int; the cast restores it for
            // comparison and dispatch.
            var existingType = (IntegrationApplication.ApplicationType)field.IntegrationDataSourceType.Value;

            // If the existing type is different from what we want to keep, delete it
            if (existingType != keepType)
            {
                try
                {
                    var recordId = field.IntegrationDataSource.Value;
                    DeleteIntegrationRecordByType(recordId, existingType);
                }
                catch
                {
                    // Ignore errors during cleanup
                }
                // Cleared even when the delete throws, so the caller always creates a fresh record
                // for the new type.
                field.IntegrationDataSource = null;
                field.IntegrationDataSourceType = null;
            }
        }

        /// <summary>
        /// Deletes an integration record by its ID and type
        /// </summary>
        private void DeleteIntegrationRecordByType(Guid recordId, IntegrationApplication.ApplicationType appType)
        {
            // Each case deletes only if the id loads in that type's table, using MarkAsDeleted
            // followed by Save. An unmatched type or a missing row does nothing.
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    var qbdRecord = new DocTypeFieldListQuickBooksDesktop();
                    if (qbdRecord.LoadByPrimaryKey(recordId))
                    {
                        qbdRecord.MarkAsDeleted();
                        qbdRecord.Save();
                    }
                    break;

                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    var qboRecord = new DocTypeFieldListQuickBooksOnline();
                    if (qboRecord.LoadByPrimaryKey(recordId))
                    {
                        qboRecord.MarkAsDeleted();
                        qboRecord.Save();
                    }
                    break;

                case IntegrationApplication.ApplicationType.Sage50:
                    var sage50Record = new DocTypeFieldListSage50();
                    if (sage50Record.LoadByPrimaryKey(recordId))
                    {
                        sage50Record.MarkAsDeleted();
                        sage50Record.Save();
                    }
                    break;

                case IntegrationApplication.ApplicationType.Sage50Canada:
                    var sage50CARecord = new DocTypeFieldListSage50Canada();
                    if (sage50CARecord.LoadByPrimaryKey(recordId))
                    {
                        sage50CARecord.MarkAsDeleted();
                        sage50CARecord.Save();
                    }
                    break;

                case IntegrationApplication.ApplicationType.Epicor:
                    var epicorRecord = new DocTypeFieldListEpicor();
                    if (epicorRecord.LoadByPrimaryKey(recordId))
                    {
                        epicorRecord.MarkAsDeleted();
                        epicorRecord.Save();
                    }
                    break;

                case IntegrationApplication.ApplicationType.Workday:
                    var workdayRecord = new DocTypeFieldListWorkday();
                    if (workdayRecord.LoadByPrimaryKey(recordId))
                    {
                        workdayRecord.MarkAsDeleted();
                        workdayRecord.Save();
                    }
                    break;
            }
        }

        /// <summary>
        /// Ensures Workday ExternalDataSource exists and returns it
        /// </summary>
        private ExternalDataSource EnsureWorkdayExternalDataSourceExistsAndReturn()
        {
            // Name and DataSourceType are both set to the enum member's name, for example
            // "WorkdayIntegration". The returned entity is either the loaded row or the one just
            // saved.
            var externalDataSource = new ExternalDataSource();
            if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.WorkdayIntegration))
            {
                // Create if it doesn't exist
                externalDataSource.Name = ExternalDataSourceType.WorkdayIntegration.ToString();
                externalDataSource.DataSourceType = ExternalDataSourceType.WorkdayIntegration.ToString();
                externalDataSource.Save();
            }
            return externalDataSource;
        }

        /// <summary>
        /// Same load-or-create pattern, keyed on QuickBooksDesktopIntegration.
        /// </summary>
        private ExternalDataSource EnsureQuickBooksDesktopExternalDataSourceExistsAndReturn()
        {
            var externalDataSource = new ExternalDataSource();
            if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.QuickBooksDesktopIntegration))
            {
                // Create if it doesn't exist
                externalDataSource.Name = ExternalDataSourceType.QuickBooksDesktopIntegration.ToString();
                externalDataSource.DataSourceType = ExternalDataSourceType.QuickBooksDesktopIntegration.ToString();
                externalDataSource.Save();
            }
            return externalDataSource;
        }

        /// <summary>
        /// Same load-or-create pattern, keyed on QuickBooksOnlineIntegration.
        /// </summary>
        private ExternalDataSource EnsureQuickBooksOnlineExternalDataSourceExistsAndReturn()
        {
            var externalDataSource = new ExternalDataSource();
            if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.QuickBooksOnlineIntegration))
            {
                // Create if it doesn't exist
                externalDataSource.Name = ExternalDataSourceType.QuickBooksOnlineIntegration.ToString();
                externalDataSource.DataSourceType = ExternalDataSourceType.QuickBooksOnlineIntegration.ToString();
                externalDataSource.Save();
            }
            return externalDataSource;
        }

        /// <summary>
        /// Same load-or-create pattern, keyed on Sage50Integration.
        /// </summary>
        private ExternalDataSource EnsureSage50ExternalDataSourceExistsAndReturn()
        {
            var externalDataSource = new ExternalDataSource();
            if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.Sage50Integration))
            {
                // Create if it doesn't exist
                externalDataSource.Name = ExternalDataSourceType.Sage50Integration.ToString();
                externalDataSource.DataSourceType = ExternalDataSourceType.Sage50Integration.ToString();
                externalDataSource.Save();
            }
            return externalDataSource;
        }

        /// <summary>
        /// Same load-or-create pattern, keyed on Sage50CanadaIntegration.
        /// </summary>
        private ExternalDataSource EnsureSage50CanadaExternalDataSourceExistsAndReturn()
        {
            var externalDataSource = new ExternalDataSource();
            if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.Sage50CanadaIntegration))
            {
                // Create if it doesn't exist
                externalDataSource.Name = ExternalDataSourceType.Sage50CanadaIntegration.ToString();
                externalDataSource.DataSourceType = ExternalDataSourceType.Sage50CanadaIntegration.ToString();
                externalDataSource.Save();
            }
            return externalDataSource;
        }

        /// <summary>
        /// This one uses the enum member Epicor, so the stored name is "Epicor", without the
        /// Integration suffix the others carry.
        /// </summary>
        private ExternalDataSource EnsureEpicorExternalDataSourceExistsAndReturn()
        {
            var externalDataSource = new ExternalDataSource();
            if (!externalDataSource.LoadByDataSourceType(ExternalDataSourceType.Epicor))
            {
                // Create if it doesn't exist
                externalDataSource.Name = ExternalDataSourceType.Epicor.ToString();
                externalDataSource.DataSourceType = ExternalDataSourceType.Epicor.ToString();
                externalDataSource.Save();
            }
            return externalDataSource;
        }

        /// <summary>
        /// Gets available and selected search result fields for a document type
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/results-fields")]
        public IHttpActionResult GetResultsFields(Guid docTypeId)
        {
            // Any exception, including those from the permission and load calls, is logged and
            // returned as the generic RESULTS_FIELDS_LOAD_ERROR response.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                bool isAdmin = currentUser.IsAdministrator();
                // Administrators skip the permission lookup. Other users need the Catalogs admin
                // permission. A null user Id would throw here and reach the catch.
                bool hasAdminPermission = isAdmin ||
                    AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, AdminPermission.PermissionType.Catalogs);
                if (!hasAdminPermission)
                {
                    return ForbiddenError("You do not have permission to manage field configuration");
                }

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(docTypeId))
                {
                    return NotFoundError("Document type not found");
                }

                // A user with general catalog permission still needs access to this particular
                // document type, checked after the type is known to exist.
                if (!HasCatalogAdminAccessToDocType(currentUser, docType))
                {
                    return ForbiddenError("You do not have permission to manage field configuration");
                }

                // Called before either list is loaded, so both lists read whatever state this call
                // leaves for the document type.
                DocTypeFieldCollection.AddSpecialSearchResultsFields(docTypeId);

                var selectedFields = new List<FieldConfigItemResponse>();
                // Holds the ids already placed in the selected list, so the available list can
                // exclude them with a constant-time lookup.
                var selectedFieldIds = new HashSet<Guid>();

                var defaultFields = new DocTypeDefaultAdminSearchResultFieldCollection();
                defaultFields.LoadCustom(docTypeId);

                // The selected list keeps the order in which LoadCustom returns the default
                // entries.
                foreach (DocTypeDefaultAdminSearchResultField defaultField in defaultFields)
                {
                    // Default entries with no field id, or whose field cannot be resolved, are
                    // skipped silently.
                    if (defaultField.DocTypeFieldId.HasValue)
                    {
                        var field = defaultField.UpToDocTypeFieldByDocTypeFieldId;
                        if (field != null && field.Id.HasValue)
                        {
                            // Special fields are shown under their localized name; any field
                            // without one falls back to its stored Name.
                            var fieldName = DocTypeField.GetSpecialFieldLocalizedFromKey(field.Name) ?? field.Name;
                            selectedFields.Add(new FieldConfigItemResponse
                            {
                                Id = field.Id.Value.ToString(),
                                Name = fieldName
                            });
                            selectedFieldIds.Add(field.Id.Value);
                        }
                    }
                }

                var availableFields = new List<FieldConfigItemResponse>();
                var docFields = new DocTypeFieldCollection();
                // Only non-line-item fields are offered, across all field types.
                docFields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem);

                foreach (DocTypeField field in docFields)
                {
                    // A field appears in only one list. For example, with fields A, B and C where
                    // B is a default, selected is [B] and available is [A, C].
                    if (field.Id.HasValue && !selectedFieldIds.Contains(field.Id.Value))
                    {
                        var fieldName = DocTypeField.GetSpecialFieldLocalizedFromKey(field.Name) ?? field.Name;
                        availableFields.Add(new FieldConfigItemResponse
                        {
                            Id = field.Id.Value.ToString(),
                            Name = fieldName
                        });
                    }
                }

                var response = new FieldConfigResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    CatalogName = docType.UpToCatalogByCatalogId?.Name ?? "",
                    AvailableFields = availableFields,
                    SelectedFields = selectedFields
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client gets only the generic message for the code; the exception details go
                // only to the log.
                return Error("RESULTS_FIELDS_LOAD_ERROR", ErrorCodes.GenericMessageFor("RESULTS_FIELDS_LOAD_ERROR"));
            }
        }
    }
}
