/*
 * Serves read-only lookup data for the workflow configuration screens: mappings of an external
 * field lookup, configured integration connections per vendor, mappable Epicor AP invoice
 * properties, and the Workday service-type, service and operation chain with its properties. Each
 * action first checks HasWorkflowLookupAccess and returns its denial result unchanged. Missing or
 * unparseable query values give a successful empty list, not an error. Any exception is logged and
 * mapped to a BadRequest carrying an action-specific code and a generic message. The Workday
 * hierarchy ids are meant to be passed back into GetWorkdayProperties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;
using System.Web.Http.Results;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes;
using Erp_BO_APInvoiceSvc = Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API.Classes.Erp_BO_APInvoiceSvc;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.NetExt;
using WorkdayApi = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class AdminController : ReactApiController
    {
        /// <summary>
        /// Lists the fields a lookup reads as keys and the fields it fills as values, each with its
        /// external column.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/field-lookup-mappings")]
        public IHttpActionResult GetFieldLookupMappings(string lookupId)
        {
            try
            {
                if (!HasWorkflowLookupAccess(out var denied)) return denied;

                // A blank or non-GUID id gets the same empty success as a missing lookup, so the
                // client cannot tell bad input from an empty lookup.
                if (string.IsNullOrEmpty(lookupId) || !Guid.TryParse(lookupId, out var lid))
                    return Success(new { items = new object[0] });

                var lookup = new DocTypeFieldExternalLookup();
                // The loaded lookup is used only to confirm it exists; the item queries below key
                // on the parsed id.
                if (!lookup.LoadByPrimaryKey(lid))
                    return Success(new { items = new object[0] });

                var items = new List<object>();

                var lookupItems = new DocTypeFieldExternalLookupItemCollection();
                lookupItems.LoadByDocTypeFieldExternalLookup(lid);
                foreach (var item in lookupItems)
                {
                    // Only Field-type key items are listed; items of any other type are skipped.
                    if (item.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
                    {
                        // Items with no field id, or whose field no longer loads, are dropped
                        // silently rather than reported.
                        if (item.DocTypeFieldId.HasValue)
                        {
                            var field = new DocTypeField();
                            if (field.LoadByPrimaryKey(item.DocTypeFieldId.Value))
                                items.Add(new { category = "Key Field", field = field.DisplayName, mapping = item.ExternalColumn ?? "" });
                        }
                    }
                }

                var selectItems = new DocTypeFieldExternalLookupSelectItemCollection();
                selectItems.LoadByDocTypeFieldExternalLookupId(lid);
                foreach (var item in selectItems)
                {
                    // Type is stored as a string here, so it is compared against the enum name
                    // instead of an enum value.
                    if (item.Type == DocTypeFieldExternalLookupSelectItem.SelectType.Field.ToString())
                    {
                        if (item.DestinationDocTypeFieldId.HasValue)
                        {
                            var field = new DocTypeField();
                            if (field.LoadByPrimaryKey(item.DestinationDocTypeFieldId.Value))
                                items.Add(new { category = "Value Field", field = field.DisplayName, mapping = item.ExternalValueColumn ?? "" });
                        }
                    }
                }

                // Key Field entries always precede Value Field entries, each group in the order
                // its collection loaded.
                return Success(new { items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Exception details go only to the log; the caller sees the generic message for
                // this code.
                return Error("FIELD_LOOKUP_MAPPINGS_ERROR", ErrorCodes.GenericMessageFor("FIELD_LOOKUP_MAPPINGS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Lists configured connections of one vendor as id and display name pairs.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/integrations")]
        public IHttpActionResult GetIntegrationConnections(string vendor)
        {
            try
            {
                if (!HasWorkflowLookupAccess(out var denied)) return denied;

                if (string.IsNullOrEmpty(vendor))
                    return Success(new { properties = new object[0] });

                // Parsing ignores case, so "workday" matches Workday; Enum.TryParse also accepts
                // numeric strings, even ones outside the defined values.
                if (!Enum.TryParse(vendor, true, out IntegrationApplication.ApplicationType applicationType))
                    return Success(new { properties = new object[0] });

                var apps = new IntegrationApplicationCollection();
                apps.LoadByApplicationType(applicationType);

                var items = new List<object>();
                for (int i = 0; i < apps.Count; i++)
                {
                    string settingValue = null;
                    // Each known vendor keeps its display name under a different setting key, so
                    // the key is chosen by application type.
                    switch (applicationType)
                    {
                        case IntegrationApplication.ApplicationType.QuickBooksOnline:
                            settingValue = apps[i].GetSetting<IntegrationApplication.QuickBooksOnline_Key>(IntegrationApplication.QuickBooksOnline_Key.Company)?.ValueString; break;
                        case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                            settingValue = apps[i].GetSetting<IntegrationApplication.QuickBooksDesktop_Key>(IntegrationApplication.QuickBooksDesktop_Key.Company)?.ValueString; break;
                        case IntegrationApplication.ApplicationType.Sage50:
                            settingValue = apps[i].GetSetting<IntegrationApplication.Sage50.Key>(IntegrationApplication.Sage50.Key.CompanyName)?.ValueString; break;
                        case IntegrationApplication.ApplicationType.Sage50Canada:
                            settingValue = apps[i].GetSetting<IntegrationApplication.Sage50Canada.Key>(IntegrationApplication.Sage50Canada.Key.CompanyName)?.ValueString; break;
                        case IntegrationApplication.ApplicationType.Workday:
                            settingValue = apps[i].GetSetting<IntegrationApplication.Workday.Key>(IntegrationApplication.Workday.Key.ConnectionName)?.ValueString; break;
                        case IntegrationApplication.ApplicationType.Epicor:
                            settingValue = apps[i].GetSetting<IntegrationApplication.Epicor.Key>(IntegrationApplication.Epicor.Key.ConnectionName)?.ValueString; break;
                        default:
                            // Vendors without a named setting show their id in "N" format, 32 hex
                            // digits without hyphens.
                            settingValue = apps[i].Id?.ToString("N"); break;
                    }
                    // A missing setting shows as "(unnamed)" and a null id as an empty string. The
                    // response key is "properties" even though the entries are connections.
                    items.Add(new { id = apps[i].Id?.ToString("N") ?? "", name = settingValue ?? "(unnamed)" });
                }

                return Success(new { properties = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("INTEGRATIONS_ERROR", ErrorCodes.GenericMessageFor("INTEGRATIONS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns mappable properties of the four Epicor AP invoice row types, tagged by category.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/epicor-properties")]
        public IHttpActionResult GetEpicorProperties()
        {
            try
            {
                if (!HasWorkflowLookupAccess(out var denied)) return denied;
                var apInvoiceProps = Epicor.GetPropertiesForType(typeof(Erp_BO_APInvoiceSvc.APInvHedRow));
                var apInvoiceDtlProps = Epicor.GetPropertiesForType(typeof(Erp_BO_APInvoiceSvc.APInvDtlRow));
                var apInvoiceExpProps = Epicor.GetPropertiesForType(typeof(Erp_BO_APInvoiceSvc.APInvExpRow));
                var apInvoiceExpTgLcProps = Epicor.GetPropertiesForType(typeof(Erp_BO_APInvoiceSvc.APInvExpTGLCRow));

                // Hidden properties are removed, required ones come first, then the rest by name.
                // isLineItemField is always false in this list.
                Func<ServiceOperationPropertyMetadata[], string, object[]> toPropertyItems = (props, category) =>
                    props.Where(p => !p.IsHidden).OrderBy(p => p.IsRequired ? 0 : 1).ThenBy(p => p.Name)
                        .Select(p => new { id = p.Name, name = p.Name, isRequired = p.IsRequired, isLineItemField = false, category })
                        .ToArray();

                var items = new List<object>();
                // Categories are appended in a fixed order: header, detail, expense, expense TGLC.
                items.AddRange(toPropertyItems(apInvoiceProps, "APInvoice"));
                items.AddRange(toPropertyItems(apInvoiceDtlProps, "APInvoiceDtl"));
                items.AddRange(toPropertyItems(apInvoiceExpProps, "APInvExp"));
                items.AddRange(toPropertyItems(apInvoiceExpTgLcProps, "APInvExpTGLC"));

                return Success(new { properties = items });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EPICOR_PROPERTIES_ERROR", ErrorCodes.GenericMessageFor("EPICOR_PROPERTIES_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Builds the cascade a client walks: service types always, services once a type is given,
        /// operations once a service is given too.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/workday-hierarchy")]
        public IHttpActionResult GetWorkdayHierarchy(string connectionId, string serviceType = null, string service = null, string usage = null)
        {
            try
            {
                if (!HasWorkflowLookupAccess(out var denied)) return denied;

                if (string.IsNullOrEmpty(connectionId) || !Guid.TryParse(connectionId, out var connId))
                    return Success(new { serviceTypes = new object[0], services = new object[0], operations = new object[0] });

                // Any usage other than "ExportData" in any case, including null, means
                // FieldLookup.
                var usageFlag = string.Equals(usage, "ExportData", StringComparison.OrdinalIgnoreCase)
                    ? IntegrationApplication.Workday.OperationUsage.ExportData
                    : IntegrationApplication.Workday.OperationUsage.FieldLookup;

                // Ids are the integer values as strings, which GetWorkdayProperties accepts back
                // because its enum parse takes numeric strings.
                var serviceTypes = new List<object>
                {
                    new { id = ((int)IntegrationApplication.Workday.ServiceType.Service).ToString(),  name = "Service"  },
                    new { id = ((int)IntegrationApplication.Workday.ServiceType.Report).ToString(),   name = "Report"   }
                };

                var services   = new List<object>();
                var operations = new List<object>();

                IntegrationApplication.Workday.ServiceType selectedType = IntegrationApplication.Workday.ServiceType.Service;
                // A non-numeric type such as "abc" keeps the Service default but still enters the
                // block below. The cast does not check the number, so an undefined value is
                // treated like Report by the else branch.
                if (!string.IsNullOrWhiteSpace(serviceType) && int.TryParse(serviceType, out int stInt))
                    selectedType = (IntegrationApplication.Workday.ServiceType)stInt;

                // A blank type returns only the two service types, with services and operations
                // empty.
                if (!string.IsNullOrWhiteSpace(serviceType))
                {

                    if (selectedType == IntegrationApplication.Workday.ServiceType.Service)
                    {
                        // Resource Management is the only service offered for the Service type.
                        services.Add(new { id = IntegrationApplication.Workday.ServiceService.Resource_Management.ToString(), name = "Resource Management" });

                        // This parse is case-sensitive, unlike the other enum parses in this
                        // controller.
                        if (!string.IsNullOrWhiteSpace(service) && Enum.TryParse(service, out IntegrationApplication.Workday.ServiceService svcEnum)
                            && svcEnum == IntegrationApplication.Workday.ServiceService.Resource_Management)
                        {
                            // An operation is listed only if its attribute's usage flags overlap
                            // the requested usage. For example, an operation flagged only for
                            // ExportData appears when usage is "ExportData" and not for
                            // FieldLookup. Operations without the attribute are skipped.
                            foreach (var opVal in Enum.GetValues(typeof(IntegrationApplication.Workday.Services.Resource_ManagementOperation)))
                            {
                                var opEnum = (Enum)opVal;
                                var attrs = opEnum.GetMemberCustomAttributes<WorkdayApi.WorkdayServiceOperationAttribute>(false);
                                if (attrs.Length > 0 && (attrs[0].OperationUsage & usageFlag) != (IntegrationApplication.Workday.OperationUsage)0)
                                    operations.Add(new { id = opVal.ToString(), name = opVal.ToString() });
                            }
                        }
                    }
                    else
                    {
                        // Failures reading reports are swallowed, so the response can hold some or
                        // no services without any error.
                        try
                        {
                            var allReports = Workday.GetAllReportsFromDatabase(connId);
                            foreach (var kvp in allReports)
                                services.Add(new { id = kvp.Key.ToString(), name = kvp.Value.Name });

                            // Any non-blank service gets the single Execute operation; the id is
                            // not checked against the loaded reports.
                            if (!string.IsNullOrWhiteSpace(service))
                                operations.Add(new { id = IntegrationApplication.Workday.Reports.AllReportsOperation.Execute.ToString(), name = "Execute" });
                        }
                        catch { }
                    }
                }

                return Success(new { serviceTypes, services, operations });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKDAY_HIERARCHY_ERROR", ErrorCodes.GenericMessageFor("WORKDAY_HIERARCHY_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns mappable properties for one Workday service or report operation on a connection.
        /// </summary>
        [HttpGet]
        [Route("workflow/lookups/workday-properties")]
        public IHttpActionResult GetWorkdayProperties(string connectionId, string serviceType = null, string service = null, string operation = null, string apiVersion = null, string reportId = null, string usage = null)
        {
            try
            {
                if (!HasWorkflowLookupAccess(out var denied)) return denied;

                if (string.IsNullOrEmpty(connectionId) || !Guid.TryParse(connectionId, out var connId))
                    return Success(new { properties = new object[0] });

                // Type, service and operation are all required; if any is missing the result is
                // empty.
                if (string.IsNullOrEmpty(serviceType) || string.IsNullOrEmpty(service) || string.IsNullOrEmpty(operation))
                    return Success(new { properties = new object[0] });

                // Ignoring case, this accepts a name such as "report" or the integer string the
                // hierarchy returns.
                if (!Enum.TryParse(serviceType, true, out IntegrationApplication.Workday.ServiceType svcType))
                    return Success(new { properties = new object[0] });

                Guid? reportGuid = null;
                // An unparseable report id becomes null silently instead of failing the request.
                if (!string.IsNullOrEmpty(reportId) && Guid.TryParse(reportId, out var rg))
                    reportGuid = rg;

                var usageFlag = string.Equals(usage, "ExportData", StringComparison.OrdinalIgnoreCase)
                    ? IntegrationApplication.Workday.OperationUsage.ExportData
                    : IntegrationApplication.Workday.OperationUsage.FieldLookup;

                // An explicit apiVersion wins; otherwise the connection's own version is read. If
                // that read fails the error is swallowed and an empty string is passed on.
                string version = apiVersion;
                if (string.IsNullOrWhiteSpace(version))
                {
                    try { var wd = new Workday(connId); version = wd.ApiVersion; } catch { }
                }

                // Service and operation are passed through as the raw strings the client sent.
                var props = WorkdayApi.Util.GetPropertiesForServiceObject(connId, svcType, service, operation, usageFlag, version ?? "", reportGuid);

                // A property without a display name shows its name, so name is never empty when
                // Name is set.
                var propItems = props.Select(p => new
                {
                    id = p.Name,
                    name = string.IsNullOrEmpty(p.DisplayName) ? p.Name : p.DisplayName,
                    isRequired = p.IsRequired,
                    isLineItemField = p.IsLineItemField,
                    allowMultipleMappings = p.AllowMultipleMappings
                }).ToArray();

                return Success(new { properties = propItems });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("WORKDAY_PROPERTIES_ERROR", ErrorCodes.GenericMessageFor("WORKDAY_PROPERTIES_ERROR"), HttpStatusCode.BadRequest);
            }
        }
    }
}
