/*
 * Serves the administrative integration screens of the single-page app with read-only JSON: the
 * configured integration instances as one flat list, the catalogue of integration types, the
 * instances of one type, the settings of one instance, and the option lists used to pick fields
 * when setting up validation or mapping. Every action runs the same gate in the same order:
 * resolve the current user, require administrator status or the Integrations admin permission,
 * then refuse the Workgroup license edition. IntegrationTypeMetadataMap decides which types are
 * enumerated. Helper methods of the partial controller turn each type and stored application into
 * display names, instance names and settings. Any exception is logged and returned as a 400
 * response with an error code specific to the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using Util = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Util;


namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Provides React SPA endpoints for administrative settings.
    /// </summary>
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Gets the list of configured integrations.
        /// </summary>
        [HttpGet]
        [Route("integrations")]
        public IHttpActionResult GetIntegrations()
        {
            // The whole body is wrapped, so a failure in the user lookup, permission query,
            // license read or any helper ends in the INTEGRATIONS_LOAD_ERROR response below rather
            // than an unhandled exception.
            try
            {
                // A null user means the request carries no signed-in account, so it gets 401
                // before the permission check reads currentUser.Id.
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Administrators pass straight through; because of short-circuit evaluation the
                // permission query runs only for non-administrators, and it reads the value of the
                // user's nullable Id.
                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Integrations))
                {
                    // The caller is known but lacks the right, so this is a 403 and not a 401.
                    return ForbiddenError("Access denied");
                }

                // The edition check comes after authorization, so an unauthenticated or
                // unpermitted caller on a Workgroup install gets 401 or 403 and never sees the
                // edition message.
                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Integrations are not available in Workgroup edition");

                var integrations = new List<IntegrationListItemResponse>();

                // Each key of the metadata map is an integration type. A type with no stored
                // applications adds nothing, so the list holds only instances that exist.
                foreach (var kvp in IntegrationTypeMetadataMap)
                {
                    var instances = GetIntegrationApplicationsByType(kvp.Key);

                    foreach (var app in instances)
                    {
                        // IsConfigured is set to true for every entry, since an entry is only
                        // created for an application that was loaded. Id is the application's Guid
                        // as a string, and Type is the enum member name.
                        integrations.Add(new IntegrationListItemResponse
                        {
                            Id = app.Id.Value.ToString(),
                            Type = kvp.Key.ToString(),
                            DisplayName = GetIntegrationDisplayName(kvp.Key),
                            Name = GetIntegrationInstanceName(kvp.Key, app),
                            IsConfigured = true
                        });
                    }
                }

                // Sorting by type display name and then by instance name keeps instances of one
                // type together; for example, two instances of one type named West and East come
                // out as East then West, both under the same display name.
                integrations = integrations
                    .OrderBy(x => x.DisplayName)
                    .ThenBy(x => x.Name)
                    .ToList();

                // The list goes out wrapped in IntegrationListResponse rather than as a bare
                // array.
                return Success(new IntegrationListResponse
                {
                    Integrations = integrations
                });
            }
            catch (Exception e)
            {
                // Exception details go only to the log; the client receives a generic message
                // looked up by error code, with status 400.
                LogException(e);
                return Error(
                    "INTEGRATIONS_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("INTEGRATIONS_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets the available integration types.
        /// </summary>
        [HttpGet]
        [Route("integrations/types")]
        public IHttpActionResult GetIntegrationTypes()
        {
            // Same gate and error handling as the instance list, with its own error code.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Integrations are not available in Workgroup edition");

                var types = new List<IntegrationTypeResponse>();

                // One entry per map key, whether or not any instance of that type exists, so this
                // lists every type that can be set up rather than what is configured.
                foreach (var kvp in IntegrationTypeMetadataMap)
                {
                    // The display name is computed once because it is both returned and passed to
                    // GetIntegrationDescription along with the type.
                    var displayName = GetIntegrationDisplayName(kvp.Key);

                    // Category and Icon are copied straight from the map's metadata value, while
                    // the display name and description come from helper methods.
                    types.Add(new IntegrationTypeResponse
                    {
                        Type = kvp.Key.ToString(),
                        DisplayName = displayName,
                        Description = GetIntegrationDescription(kvp.Key, displayName),
                        Category = kvp.Value.Category,
                        Icon = kvp.Value.Icon
                    });
                }

                // Types are ordered by display name only, since each type appears once.
                types = types
                    .OrderBy(x => x.DisplayName)
                    .ToList();

                return Success(new IntegrationTypesResponse
                {
                    Types = types
                });
            }
            catch (Exception e)
            {
                // Failures are logged and reported under INTEGRATION_TYPES_LOAD_ERROR with status
                // 400.
                LogException(e);
                return Error(
                    "INTEGRATION_TYPES_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("INTEGRATION_TYPES_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets list options for validation/mapping field selection controls based on integration instance and DocTypeFieldDataType.
        /// </summary>
        [HttpGet]
        [Route("integrations/field-list-options")]
        public IHttpActionResult GetIntegrationFieldListOptions(
            [FromUri] string integrationApplicationId = null,
            [FromUri] string resourceType = null,
            [FromUri] string fieldDataType = null,
            [FromUri] string serviceType = null,
            [FromUri] string service = null,
            [FromUri] string serviceOperation = null)
        {
            // The response narrows step by step as the client fills in parameters: with no
            // integrationApplicationId only the instance list is filled; with an id, the resource
            // list for that instance's type; with resourceType as well, that resource's properties
            // filtered by fieldDataType. Workday instances use serviceType, service and
            // serviceOperation instead of resourceType.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Integrations are not available in Workgroup edition");

                // Anonymous objects with value, text and type keys form the option list for
                // picking an instance, and it is built on every call whatever the other parameters
                // are.
                var integrationOptions = new List<object>();

                foreach (var kvp in IntegrationTypeMetadataMap)
                {
                    var instances = GetIntegrationApplicationsByType(kvp.Key);
                    // The label prefix comes from GetIntegrationTypeDisplayName, a different
                    // helper from the GetIntegrationDisplayName used by the other actions.
                    var typeDisplayName = GetIntegrationTypeDisplayName(kvp.Key);

                    foreach (var app in instances)
                    {
                        var instanceName = GetIntegrationInstanceName(kvp.Key, app);
                        // The text joins type and instance names with a dash; for example, type
                        // name T and instance name Prod give "T - Prod".
                        integrationOptions.Add(new
                        {
                            value = app.Id.Value.ToString(),
                            text = $"{typeDisplayName} - {instanceName}",
                            type = kvp.Key.ToString()
                        });
                    }
                }

                // With no instance chosen, the resource and property lists are sent empty, so the
                // response always carries the same three keys.
                if (string.IsNullOrWhiteSpace(integrationApplicationId))
                {
                    return Success(new
                    {
                        integrations = integrationOptions,
                        resources = new List<object>(),
                        resourceProperties = new List<object>()
                    });
                }

                // A malformed id is a 400, while a well-formed id with no stored row gives a 404
                // below.
                if (!Guid.TryParse(integrationApplicationId, out Guid appId))
                    return Error("INVALID_APPLICATION_ID", "Invalid integration application id", HttpStatusCode.BadRequest);

                var integrationApp = new IntegrationApplication();
                if (!integrationApp.LoadByPrimaryKey(appId))
                    return NotFoundError("Integration application not found");

                var resources = new List<object>();
                var resourceProperties = new List<object>();
                // Text is the filter used when no fieldDataType is given.
                var selectedFieldDataType = DocTypeFieldDataType.Text;
                if (!string.IsNullOrWhiteSpace(fieldDataType))
                {
                    // Parsing ignores case, so "text" and "TEXT" select the same member; the
                    // method's return value is not checked.
                    Enum.TryParse(fieldDataType, true, out selectedFieldDataType);
                }

                // Each supported application type supplies its own resource and property
                // catalogues. A type with no case here falls through to the final response with
                // both lists empty.
                switch (integrationApp.ApplicationEnum)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                        // Resource names serve as both value and text, in the order the metadata
                        // returns them.
                        var quickBooksDesktopResources = QuickBooksDesktopResourceMetadata.GetKnownResourceNamesForListData();
                        resources = quickBooksDesktopResources
                            .Select(x => (object)new { value = x, text = x })
                            .ToList();

                        // Properties are loaded only once a resource is chosen, and only those
                        // matching the selected field data type are returned.
                        if (!string.IsNullOrWhiteSpace(resourceType))
                        {
                            var quickBooksDesktopProperties =
                                QuickBooksDesktopResourceMetadata.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
                                    resourceType,
                                    selectedFieldDataType);
                            resourceProperties = quickBooksDesktopProperties
                                .Select(x => (object)new { value = x, text = x })
                                .ToList();
                        }
                        break;

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                        // Same pattern as the Desktop case, but the catalogue comes from the
                        // QuickBooksOnline class.
                        var quickBooksOnlineResources = QuickBooksOnline.GetKnownResourceNamesForListData();
                        resources = quickBooksOnlineResources
                            .Select(x => (object)new { value = x, text = x })
                            .ToList();

                        if (!string.IsNullOrWhiteSpace(resourceType))
                        {
                            var quickBooksOnlineProperties =
                                QuickBooksOnline.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
                                    resourceType,
                                    selectedFieldDataType);
                            resourceProperties = quickBooksOnlineProperties
                                .Select(x => (object)new { value = x, text = x })
                                .ToList();
                        }
                        break;

                    case IntegrationApplication.ApplicationType.Sage50:
                        // This catalogue covers lookup data as well as list data, and it is sorted
                        // alphabetically before being mapped to options.
                        var sage50Resources = Sage50ResourceMetadata.GetKnownResourceNamesForListAndLookupData();
                        resources = sage50Resources
                            .OrderBy(x => x)
                            .Select(x => (object)new { value = x, text = x })
                            .ToList();

                        if (!string.IsNullOrWhiteSpace(resourceType))
                        {
                            var sage50Properties =
                                Sage50ResourceMetadata.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
                                    resourceType,
                                    selectedFieldDataType);
                            resourceProperties = sage50Properties
                                .Select(x => (object)new { value = x, text = x })
                                .ToList();
                        }
                        break;

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        // Same pattern as Sage50, sorted alphabetically, with the catalogue read
                        // from the Sage50Canada class.
                        var sage50CanadaResources = Sage50Canada.GetKnownResourceNamesForListAndLookupData();
                        resources = sage50CanadaResources
                            .OrderBy(x => x)
                            .Select(x => (object)new { value = x, text = x })
                            .ToList();

                        if (!string.IsNullOrWhiteSpace(resourceType))
                        {
                            var sage50CanadaProperties =
                                Sage50Canada.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
                                    resourceType,
                                    selectedFieldDataType);
                            resourceProperties = sage50CanadaProperties
                                .Select(x => (object)new { value = x, text = x })
                                .ToList();
                        }
                        break;

                    case IntegrationApplication.ApplicationType.Epicor:
                        // Each Epicor entity is indexable: element 0 becomes the submitted value
                        // and element 1 the shown text, so the value sent back as resourceType can
                        // differ from the label.
                        var epicorEntities = Epicor.GetKnownResourceNamesForListAndLookupData(true);
                        resources = epicorEntities
                            .Select(x => (object)new { value = x[0], text = x[1] })
                            .ToList();

                        if (!string.IsNullOrWhiteSpace(resourceType))
                        {
                            // The selected resourceType here is the element-0 value from the list
                            // above.
                            var epicorProperties = Epicor.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
                                resourceType,
                                selectedFieldDataType);
                            resourceProperties = epicorProperties
                                .Select(x => (object)new { value = x, text = x })
                                .ToList();
                        }
                        break;

                    case IntegrationApplication.ApplicationType.Workday:
                        // Workday skips the resource and property lists. It offers a fixed pair of
                        // service types whose values are the enum members' integer values as
                        // strings, which is the form serviceType has to take on the next request.
                        var serviceTypes = new List<object>
                        {
                            new { value = ((int)IntegrationApplication.Workday.ServiceType.Service).ToString(), text = "Service" },
                            new { value = ((int)IntegrationApplication.Workday.ServiceType.Report).ToString(), text = "Report" }
                        };
                        var workdayServices = new List<object>();
                        var workdayOperations = new List<object>();
                        var workdayProperties = new List<object>();
                        // Service is used when serviceType is missing or not an integer.
                        var parsedServiceType = IntegrationApplication.Workday.ServiceType.Service;
                        if (!string.IsNullOrWhiteSpace(serviceType) &&
                            int.TryParse(serviceType, out int parsedServiceTypeInt))
                        {
                            // The integer is cast without a range check, so any number other than
                            // Service's value takes the report branch below.
                            parsedServiceType = (IntegrationApplication.Workday.ServiceType)parsedServiceTypeInt;
                        }

                        if (parsedServiceType == IntegrationApplication.Workday.ServiceType.Service)
                        {
                            // In service mode Resource Management is the only service offered.
                            workdayServices.Add(new
                            {
                                value = IntegrationApplication.Workday.ServiceService.Resource_Management.ToString(),
                                text = "Resource Management"
                            });

                            // Operations are listed only when the submitted service parses to
                            // Resource_Management; no ignoreCase flag is passed, so the name must
                            // match in case.
                            if (!string.IsNullOrWhiteSpace(service) &&
                                Enum.TryParse(service, out IntegrationApplication.Workday.ServiceService parsedService) &&
                                parsedService == IntegrationApplication.Workday.ServiceService.Resource_Management)
                            {
                                // All members of the Resource Management operation enum are
                                // candidates, filtered by their attribute below.
                                foreach (var operation in
                                         Enum.GetValues(typeof(IntegrationApplication.Workday.Services.Resource_ManagementOperation)))
                                {
                                    var enumOperation = (Enum)operation;
                                    var serviceOperationAttributes =
                                        enumOperation.GetMemberCustomAttributes<WorkdayServiceOperationAttribute>(false);
                                    // An operation is kept only if its
                                    // WorkdayServiceOperationAttribute has the FieldList bit in
                                    // OperationUsage. For example, usage FieldList combined with
                                    // another flag ANDed with FieldList is non-zero and kept,
                                    // while another flag alone gives zero and the operation is
                                    // skipped, as is an operation with no attribute.
                                    if (serviceOperationAttributes.Length == 0 ||
                                        (serviceOperationAttributes[0].OperationUsage & IntegrationApplication.Workday.OperationUsage.FieldList) == 0)
                                    {
                                        continue;
                                    }

                                    // The enum member name is both value and label, so that name
                                    // is what serviceOperation carries back.
                                    workdayOperations.Add(new
                                    {
                                        value = operation.ToString(),
                                        text = operation.ToString()
                                    });
                                }
                            }
                        }
                        else
                        {
                            // In report mode the services are the reports stored for this
                            // instance. Each report's key string is the option value; it comes
                            // back as service and is parsed as a Guid below.
                            var allReports = Workday.GetAllReportsFromDatabase(appId);
                            foreach (var reportPair in allReports)
                            {
                                workdayServices.Add(new
                                {
                                    value = reportPair.Key.ToString(),
                                    text = reportPair.Value.Name
                                });
                            }

                            if (!string.IsNullOrWhiteSpace(service))
                            {
                                // Reports have a single Execute operation, offered once a report
                                // has been chosen.
                                workdayOperations.Add(new
                                {
                                    value = IntegrationApplication.Workday.Reports.AllReportsOperation.Execute.ToString(),
                                    text = "Execute"
                                });
                            }
                        }

                        // Property metadata is fetched only when both a service and an operation
                        // have been chosen.
                        if (!string.IsNullOrWhiteSpace(serviceOperation) &&
                            !string.IsNullOrWhiteSpace(service))
                        {
                            // Any failure here, including a service that is not a Guid in report
                            // mode, leaves the property list empty while the rest of the Workday
                            // response is still returned.
                            try
                            {
                                // Only report mode needs the report id; service mode passes null.
                                Guid? workdayReportId = parsedServiceType == IntegrationApplication.Workday.ServiceType.Report
                                    ? Guid.Parse(service)
                                    : (Guid?)null;
                                // A Workday object is built from the instance id so its ApiVersion
                                // can be passed to the metadata lookup.
                                var instance = new Workday(appId);
                                var serviceOperationMetadata = Util.GetPropertiesForServiceObject(
                                    appId,
                                    parsedServiceType,
                                    service,
                                    serviceOperation,
                                    IntegrationApplication.Workday.OperationUsage.FieldList,
                                    instance.ApiVersion,
                                    workdayReportId);
                                // Each property's Name is the submitted value and its DisplayName
                                // the shown text.
                                workdayProperties = serviceOperationMetadata
                                    .Select(x => (object)new { value = x.Name, text = x.DisplayName })
                                    .ToList();
                            }
                            catch
                            {
                            }
                        }

                        // Workday returns here with its own keys. resources and resourceProperties
                        // are still present but empty so the common shape is kept, and
                        // supportsWorkdayMetadata marks that the Workday keys are filled.
                        return Success(new
                        {
                            integrations = integrationOptions,
                            resources = new List<object>(),
                            resourceProperties = new List<object>(),
                            supportsWorkdayMetadata = true,
                            serviceTypes,
                            services = workdayServices,
                            serviceOperations = workdayOperations,
                            serviceOperationProperties = workdayProperties
                        });
                }

                // For the non-Workday types, resources and resourceProperties hold whatever the
                // matching case filled, or stay empty.
                return Success(new
                {
                    integrations = integrationOptions,
                    resources = resources,
                    resourceProperties = resourceProperties
                });
            }
            catch (Exception e)
            {
                // Failures, including errors thrown by the metadata classes, are logged and
                // reported under INTEGRATION_FIELD_LIST_OPTIONS_ERROR with status 400.
                LogException(e);
                return Error(
                    "INTEGRATION_FIELD_LIST_OPTIONS_ERROR",
                    ErrorCodes.GenericMessageFor("INTEGRATION_FIELD_LIST_OPTIONS_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets all configured instances for a specific integration type.
        /// </summary>
        [HttpGet]
        [Route("integrations/{type}")]
        public IHttpActionResult GetIntegrationInstances(string type)
        {
            // Same gate and error handling as the other integration actions.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Integrations are not available in Workgroup edition");

                // The route's type segment is resolved by TryGetIntegrationApplicationType; an
                // unrecognized value gives 400 before any instances are loaded.
                if (!TryGetIntegrationApplicationType(type, out IntegrationApplication.ApplicationType applicationType))
                    return Error("INVALID_INTEGRATION_TYPE", "Invalid integration type", HttpStatusCode.BadRequest);

                // The display name is taken once for the response header, not per instance.
                var displayName = GetIntegrationDisplayName(applicationType);
                var integrations = GetIntegrationApplicationsByType(applicationType);

                var response = new List<IntegrationInstanceSummaryResponse>();

                // An empty result is still a success, with an empty Instances list.
                foreach (var app in integrations)
                {
                    response.Add(new IntegrationInstanceSummaryResponse
                    {
                        Id = app.Id.Value.ToString(),
                        Name = GetIntegrationInstanceName(applicationType, app)
                    });
                }

                // Type is the resolved enum name, not the raw route text.
                return Success(new IntegrationInstancesResponse
                {
                    Type = applicationType.ToString(),
                    DisplayName = displayName,
                    Instances = response
                });
            }
            catch (Exception e)
            {
                // Failures are logged and reported under INTEGRATION_INSTANCES_LOAD_ERROR with
                // status 400.
                LogException(e);
                return Error(
                    "INTEGRATION_INSTANCES_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("INTEGRATION_INSTANCES_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Gets details for a specific integration instance.
        /// </summary>
        [HttpGet]
        [Route("integrations/{type}/{id}")]
        public IHttpActionResult GetIntegrationDetail(string type, string id)
        {
            // Both route segments are checked in order: type first, then id, then the stored
            // instance itself.
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (!currentUser.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        currentUser.Id.Value,
                        AdminPermission.PermissionType.Integrations))
                {
                    return ForbiddenError("Access denied");
                }

                var license = new UserLicense();
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return ForbiddenError("Integrations are not available in Workgroup edition");

                if (!TryGetIntegrationApplicationType(type, out IntegrationApplication.ApplicationType applicationType))
                    return Error("INVALID_INTEGRATION_TYPE", "Invalid integration type", HttpStatusCode.BadRequest);

                // A non-Guid id is rejected as 400, while a valid id with no stored row becomes
                // 404 below.
                if (!Guid.TryParse(id, out Guid instanceId))
                    return Error("INVALID_INSTANCE_ID", "Invalid instance ID", HttpStatusCode.BadRequest);

                // A null result here means no stored instance has this id.
                var integration = LoadIntegrationApplication(instanceId);
                if (integration == null)
                    return NotFoundError("Integration instance not found");

                // The stored Application string must equal the enum member name of the route's
                // type, so an instance id cannot be read through another type's route.
                if (integration.Application != applicationType.ToString())
                    return Error("INTEGRATION_TYPE_MISMATCH", "Instance does not match the specified integration type", HttpStatusCode.BadRequest);

                var displayName = GetIntegrationDisplayName(applicationType);
                // The shape of the settings depends on the application type and is produced by
                // BuildIntegrationSettings from the loaded instance.
                var settings = BuildIntegrationSettings(applicationType, integration);

                // IsConfigured is always true here, because reaching this point means the instance
                // was loaded.
                return Success(new IntegrationDetailResponse
                {
                    Id = integration.Id.Value.ToString(),
                    Type = applicationType.ToString(),
                    DisplayName = displayName,
                    IsConfigured = true,
                    Settings = settings
                });
            }
            catch (Exception e)
            {
                // Failures are logged and reported under INTEGRATION_LOAD_ERROR with status 400.
                LogException(e);
                return Error(
                    "INTEGRATION_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("INTEGRATION_LOAD_ERROR"),
                    HttpStatusCode.BadRequest);
            }
        }
    }

}
