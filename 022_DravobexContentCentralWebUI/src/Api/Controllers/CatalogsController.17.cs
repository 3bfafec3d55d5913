/*
 * Fills the field-lookup editor's options for an integration application and converts the editor's
 * free-text selections into fixed enum names. BuildIntegrationSourceOptions branches on the
 * application type. For Workday it offers services, operations and returnable columns. For the
 * QuickBooks, Sage 50 and Epicor types it offers resource types and their text-typed properties as
 * value columns. A blank selection falls back to the first offered choice, so the returned options
 * always show a usable default when choices exist. The Normalize and Parse helpers map any input,
 * including null, onto a fixed name or a fallback, and the label helpers turn a saved lookup and
 * its data source into display strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksDesktop;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Api;
using Dravobex.NetExt.Data.Odbc;
using Util = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.Util;
using ServiceOperationPropertyMetadata = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.ServiceOperationPropertyMetadata;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {
    public partial class CatalogsController : ReactApiController {

        /// <summary>
        /// Fills the options object in place from the application's metadata. The Workday branch
        /// appends to the WorkdayServices, WorkdayOperations and ExternalValueColumns lists already
        /// on options, so they must exist on entry. The other branches replace
        /// IntegrationResourceTypes and ExternalValueColumns outright. The service, operation and
        /// resource-type arguments are local copies: replacing a blank one with a default changes
        /// only what is written back to the Selected properties.
        /// </summary>
        private void BuildIntegrationSourceOptions(
            FieldLookupEditorOptionsResponse options,
            IntegrationApplication integrationApp,
            string integrationResourceType,
            IntegrationApplication.Workday.ServiceType workdayServiceType,
            string workdayService,
            string workdayOperation
        ) {
            // Without an application or its Id there is nothing to query, so options stays exactly
            // as the caller built it. The later (Guid) casts depend on this check.
            if (integrationApp == null || integrationApp.Id == null)
                return;

            IntegrationApplication.ApplicationType applicationType = integrationApp.ApplicationEnum;

            // Application types with no case here fall through the switch and leave options
            // untouched.
            switch (applicationType) {
                case IntegrationApplication.ApplicationType.Workday:
                    options.IsWorkday = true;
                    // Workday lookups are limited to AND between conditions;
                    // BuildLookupOperatorOptions likewise offers only EQ for Workday.
                    options.WorkdayRestrictBooleanToAnd = true;
                    options.SelectedWorkdayServiceType = workdayServiceType.ToString();

                    // Service mode exposes one fixed service and the operations flagged for field
                    // lookup. Report mode instead lists the reports stored for this application
                    // and always uses the Execute operation.
                    if (workdayServiceType == IntegrationApplication.Workday.ServiceType.Service) {
                        // Resource_Management is the only service offered. A non-blank
                        // workdayService from the caller is still kept and passed on as given,
                        // even if it names something else.
                        options.WorkdayServices.Add(new FieldLookupOptionItemResponse { Value = IntegrationApplication.Workday.ServiceService.Resource_Management.ToString(), Label = IntegrationApplication.Workday.ServiceService.Resource_Management.ToString() });
                        if (string.IsNullOrWhiteSpace(workdayService))
                            workdayService = IntegrationApplication.Workday.ServiceService.Resource_Management.ToString();

                        List<string> operationNames = GetWorkdayFieldLookupOperationNames();
                        foreach (string operationName in operationNames)
                            options.WorkdayOperations.Add(new FieldLookupOptionItemResponse { Value = operationName, Label = operationName });

                        // For example, a blank operation with operations [A, B] becomes A. If no
                        // enum member is flagged for field lookup, the operation stays blank and
                        // is passed on blank.
                        if (string.IsNullOrWhiteSpace(workdayOperation) && options.WorkdayOperations.Count > 0)
                            workdayOperation = options.WorkdayOperations[0].Value;

                        // The Workday instance is built only to read ApiVersion for the metadata
                        // query below.
                        Workday workday = new Workday((Guid)integrationApp.Id);
                        // The final null argument is the report id, which only report mode
                        // supplies.
                        ServiceOperationPropertyMetadata[] properties = Util.GetPropertiesForServiceObject(
                            (Guid)integrationApp.Id,
                            workdayServiceType,
                            workdayService,
                            workdayOperation,
                            IntegrationApplication.Workday.OperationUsage.FieldLookup,
                            workday.ApiVersion,
                            null
                        );
                        // Each property's Name is stored as the value and its DisplayName is shown
                        // as the label.
                        foreach (ServiceOperationPropertyMetadata p in properties)
                            options.ExternalValueColumns.Add(new FieldLookupOptionItemResponse { Value = p.Name, Label = p.DisplayName });
                    }
                    else {
                        // Each report is offered with its Guid key, as a string, for the value and
                        // its Name for the label. That Guid is parsed back out of workdayService
                        // further down.
                        ReportCollection reports = Workday.GetAllReportsFromDatabase((Guid)integrationApp.Id);
                        foreach (KeyValuePair<Guid, Report> reportEntry in reports)
                            options.WorkdayServices.Add(new FieldLookupOptionItemResponse { Value = reportEntry.Key.ToString(), Label = reportEntry.Value.Name });

                        // A blank service defaults to the first report listed. With no stored
                        // reports it stays blank.
                        if (string.IsNullOrWhiteSpace(workdayService) && options.WorkdayServices.Count > 0)
                            workdayService = options.WorkdayServices[0].Value;

                        options.WorkdayOperations.Add(new FieldLookupOptionItemResponse { Value = IntegrationApplication.Workday.Reports.AllReportsOperation.Execute.ToString(), Label = IntegrationApplication.Workday.Reports.AllReportsOperation.Execute.ToString() });
                        // The caller's operation is overwritten here in every case, because
                        // reports support only Execute.
                        workdayOperation = IntegrationApplication.Workday.Reports.AllReportsOperation.Execute.ToString();

                        // A service value that is not a Guid, such as a blank string or a name,
                        // yields a null report id instead of throwing.
                        Guid? reportId = Guid.TryParse(workdayService, out Guid parsedReportId)
                            ? parsedReportId
                            : (Guid?)null;

                        Workday workday = new Workday((Guid)integrationApp.Id);
                        ServiceOperationPropertyMetadata[] properties = Util.GetPropertiesForServiceObject(
                            (Guid)integrationApp.Id,
                            workdayServiceType,
                            workdayService,
                            workdayOperation,
                            IntegrationApplication.Workday.OperationUsage.FieldLookup,
                            workday.ApiVersion,
                            reportId
                        );
                        foreach (ServiceOperationPropertyMetadata p in properties)
                            options.ExternalValueColumns.Add(new FieldLookupOptionItemResponse { Value = p.Name, Label = p.DisplayName });
                    }

                    // These write back any defaults chosen above, so the editor shows the same
                    // service and operation that produced the column list.
                    options.SelectedWorkdayService = workdayService;
                    options.SelectedWorkdayOperation = workdayOperation;
                    // Workday uses service and operation rather than a resource type, so any stale
                    // resource-type selection is cleared.
                    options.SelectedIntegrationResourceType = "";
                    break;
                // This case and the four that follow share one pattern. List the known resource
                // types, default a blank selection to the first one, then list that type's
                // Text-typed property names as the value columns.
                case IntegrationApplication.ApplicationType.QuickBooksDesktop: {
                    string[] resourceTypes = QuickBooksDesktopResourceMetadata.GetKnownResourceNamesForLookups();
                    options.IntegrationResourceTypes = resourceTypes.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    // The blank check runs after the list is assigned, so the default is the first
                    // item in the order shown. With an empty list the selection stays blank.
                    if (string.IsNullOrWhiteSpace(integrationResourceType) && options.IntegrationResourceTypes.Count > 0)
                        integrationResourceType = options.IntegrationResourceTypes[0].Value;
                    options.SelectedIntegrationResourceType = integrationResourceType;

                    // Only properties compatible with Text fields are offered, so the stored
                    // external value maps onto a text field.
                    string[] properties = QuickBooksDesktopResourceMetadata.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(
                        integrationResourceType,
                        Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Text
                    );
                    options.ExternalValueColumns = properties.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    break;
                }
                case IntegrationApplication.ApplicationType.QuickBooksOnline: {
                    string[] resourceTypes = QuickBooksOnline.GetKnownResourceNamesForLookups();
                    options.IntegrationResourceTypes = resourceTypes.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    if (string.IsNullOrWhiteSpace(integrationResourceType) && options.IntegrationResourceTypes.Count > 0)
                        integrationResourceType = options.IntegrationResourceTypes[0].Value;
                    options.SelectedIntegrationResourceType = integrationResourceType;

                    string[] properties = QuickBooksOnline.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(
                        integrationResourceType,
                        Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Text
                    );
                    options.ExternalValueColumns = properties.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    break;
                }
                case IntegrationApplication.ApplicationType.Sage50: {
                    string[] resourceTypes = Sage50ResourceMetadata.GetKnownResourceNamesForListAndLookupData();
                    // Sage 50 resource names are sorted before display, so the default for a blank
                    // selection is the alphabetically first name rather than the first one the
                    // metadata returns.
                    options.IntegrationResourceTypes = resourceTypes.OrderBy(x => x).Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    if (string.IsNullOrWhiteSpace(integrationResourceType) && options.IntegrationResourceTypes.Count > 0)
                        integrationResourceType = options.IntegrationResourceTypes[0].Value;
                    options.SelectedIntegrationResourceType = integrationResourceType;

                    string[] properties = Sage50ResourceMetadata.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(
                        integrationResourceType,
                        Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Text
                    );
                    options.ExternalValueColumns = properties.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    break;
                }
                case IntegrationApplication.ApplicationType.Sage50Canada: {
                    string[] resourceTypes = Sage50Canada.GetKnownResourceNamesForListAndLookupData();
                    // Sorted as for Sage 50, so again the alphabetically first name is the
                    // default.
                    options.IntegrationResourceTypes = resourceTypes.OrderBy(x => x).Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    if (string.IsNullOrWhiteSpace(integrationResourceType) && options.IntegrationResourceTypes.Count > 0)
                        integrationResourceType = options.IntegrationResourceTypes[0].Value;
                    options.SelectedIntegrationResourceType = integrationResourceType;

                    // Sage 50 Canada takes its columns from the list-data property method, while
                    // the other resource-based types use a lookup-specific one.
                    string[] properties = Sage50Canada.GetPropertyNamesForListDataResourceByDocTypeFieldDataType(
                        integrationResourceType,
                        Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Text
                    );
                    options.ExternalValueColumns = properties.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    break;
                }
                case IntegrationApplication.ApplicationType.Epicor: {
                    options.IsEpicor = true;
                    // Each entry is a pair, used as [0] value and [1] label, so the stored
                    // selection is the value and not the displayed text.
                    string[][] resourceTypes = Epicor.GetKnownResourceNamesForListAndLookupData(true);
                    options.IntegrationResourceTypes = resourceTypes.Select(x => new FieldLookupOptionItemResponse { Value = x[0], Label = x[1] }).ToList();
                    if (string.IsNullOrWhiteSpace(integrationResourceType) && options.IntegrationResourceTypes.Count > 0)
                        integrationResourceType = options.IntegrationResourceTypes[0].Value;
                    options.SelectedIntegrationResourceType = integrationResourceType;
                    // Set from the final selection, including a defaulted one, so the flag always
                    // matches the resource type the editor shows.
                    options.IsEpicorLineItemType = IsEpicorLineItemResourceType(integrationResourceType);

                    string[] properties = Epicor.GetPropertyNamesForLookupResourceByDocTypeFieldDataType(
                        integrationResourceType,
                        Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Text
                    );
                    options.ExternalValueColumns = properties.Select(x => new FieldLookupOptionItemResponse { Value = x, Label = x }).ToList();
                    break;
                }
            }
        }

        /// <summary>
        /// Lists the names of Resource_Management operations whose WorkdayServiceOperationAttribute
        /// includes the FieldLookup usage, in the order Enum.GetValues returns them.
        /// </summary>
        private static List<string> GetWorkdayFieldLookupOperationNames() {
            List<string> operations = new List<string>();

            foreach (IntegrationApplication.Workday.Services.Resource_ManagementOperation operation in Enum.GetValues(typeof(IntegrationApplication.Workday.Services.Resource_ManagementOperation))) {
                // Attributes sit on the enum's fields, so each value is looked up as a member by
                // name. A member with no match is skipped.
                System.Reflection.MemberInfo memInfo = typeof(IntegrationApplication.Workday.Services.Resource_ManagementOperation)
                    .GetMember(operation.ToString())
                    .FirstOrDefault();
                if (memInfo == null)
                    continue;

                // The false argument skips inherited attributes. Operations without the attribute
                // are never offered.
                List<WorkdayServiceOperationAttribute> attrs = memInfo
                    .GetCustomAttributes(typeof(WorkdayServiceOperationAttribute), false)
                    .OfType<WorkdayServiceOperationAttribute>()
                    .ToList();
                if (attrs.Count == 0)
                    continue;

                // Only the first matching attribute is consulted.
                IntegrationApplication.Workday.OperationUsage usage = attrs[0].OperationUsage;
                // This is a flag test: the operation qualifies when the FieldLookup bits are all
                // set, even if other usage bits are set as well.
                if ((usage & IntegrationApplication.Workday.OperationUsage.FieldLookup) != IntegrationApplication.Workday.OperationUsage.FieldLookup)
                    continue;

                operations.Add(operation.ToString());
            }

            return operations;
        }

        /// <summary>
        /// Returns the operators a lookup condition may use with the given application, with the
        /// enum name as the value and the UI text from GetOperatorForUI as the label. Null means a
        /// non-integration source and gets every operator.
        /// </summary>
        private static List<EnumOptionResponse> BuildLookupOperatorOptions(IntegrationApplication.ApplicationType? applicationType) {
            IEnumerable<DocTypeFieldExternalLookupItem.OperatorType> operators;
            if (!applicationType.HasValue) {
                operators = Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType))
                    .Cast<DocTypeFieldExternalLookupItem.OperatorType>();
            }
            else {
                switch (applicationType.Value) {
                    // These three types get equality and LIKE only.
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    case IntegrationApplication.ApplicationType.Sage50Canada:
                        operators = new[] {
                            DocTypeFieldExternalLookupItem.OperatorType.EQ,
                            DocTypeFieldExternalLookupItem.OperatorType.LIKE
                        };
                        break;
                    // Exact match only, in line with the AND-only restriction set for Workday
                    // above.
                    case IntegrationApplication.ApplicationType.Workday:
                    case IntegrationApplication.ApplicationType.Epicor:
                        operators = new[] { DocTypeFieldExternalLookupItem.OperatorType.EQ };
                        break;
                    case IntegrationApplication.ApplicationType.Sage50:
                        operators = Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType)).Cast<DocTypeFieldExternalLookupItem.OperatorType>();
                        break;
                    // Unlisted types get the full operator set, as Sage 50 does.
                    default:
                        operators = Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType)).Cast<DocTypeFieldExternalLookupItem.OperatorType>();
                        break;
                }
            }

            return operators
                .Select(x => new EnumOptionResponse {
                    Value = x.ToString(),
                    Label = DocTypeFieldExternalLookupItem.GetOperatorForUI(x)
                })
                .ToList();
        }

        /// <summary>
        /// Maps the editor's service-type string onto the enum, falling back to Report by default.
        /// </summary>
        private static IntegrationApplication.Workday.ServiceType ParseWorkdayServiceType(string workdayServiceType, IntegrationApplication.Workday.ServiceType fallback = IntegrationApplication.Workday.ServiceType.Report) {
            IntegrationApplication.Workday.ServiceType parsed;
            // Null is replaced with an empty string, which fails to parse and returns the
            // fallback. Matching ignores case, so "service" parses as Service.
            if (Enum.TryParse<IntegrationApplication.Workday.ServiceType>(workdayServiceType ?? "", true, out parsed))
                return parsed;
            return fallback;
        }

        /// <summary>
        /// Any value other than a case-insensitive "Static", including null, is normalized to
        /// "Field".
        /// </summary>
        private static string NormalizeFieldLookupValueType(string valueType) {
            if (string.Equals(valueType, "Static", StringComparison.InvariantCultureIgnoreCase))
                return "Static";
            return "Field";
        }

        /// <summary>
        /// Returns the canonical Static name for any case-insensitive match, such as "STATIC".
        /// Every other input, null included, becomes Field.
        /// </summary>
        private static string NormalizeLookupItemType(string lookupType) {
            if (string.Equals(lookupType, DocTypeFieldExternalLookupItem.LookupType.Static.ToString(), StringComparison.InvariantCultureIgnoreCase))
                return DocTypeFieldExternalLookupItem.LookupType.Static.ToString();
            if (string.Equals(lookupType, DocTypeFieldExternalLookupItem.LookupType.Static.ToString(), StringComparison.InvariantCultureIgnoreCase))
                return DocTypeFieldExternalLookupItem.LookupType.Static.ToString();
            return DocTypeFieldExternalLookupItem.LookupType.Field.ToString();
        }

        /// <summary>
        /// Only a case-insensitive "or" yields OR. Anything else, including null or an unknown
        /// word, becomes AND.
        /// </summary>
        private static string NormalizeLookupBooleanType(string booleanType) {
            if (string.Equals(booleanType, DocTypeFieldExternalLookupItem.BooleanType.OR.ToString(), StringComparison.InvariantCultureIgnoreCase))
                return DocTypeFieldExternalLookupItem.BooleanType.OR.ToString();
            return DocTypeFieldExternalLookupItem.BooleanType.AND.ToString();
        }

        /// <summary>
        /// Returns the operator enum name in its canonical casing. For example, "like" becomes
        /// "LIKE".
        /// </summary>
        private static string NormalizeLookupOperator(string lookupOperator) {
            foreach (DocTypeFieldExternalLookupItem.OperatorType operatorValue in Enum.GetValues(typeof(DocTypeFieldExternalLookupItem.OperatorType))) {
                if (string.Equals(lookupOperator, operatorValue.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    return operatorValue.ToString();
            }
            // Null or unrecognized text, such as "xyz", falls back to EQ rather than failing.
            return DocTypeFieldExternalLookupItem.OperatorType.EQ.ToString();
        }

        /// <summary>
        /// Returns a fixed display name for each known data source type. Any other type shows its
        /// raw DataSourceType string, or an empty string when that is null.
        /// </summary>
        private string GetLookupDataSourceTypeLabel(ExternalDataSource dataSource) {
            if (dataSource == null)
                return "";

            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Odbc)
                return "ODBC";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.WorkdayIntegration)
                return "Workday";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.QuickBooksDesktopIntegration)
                return "QuickBooks Desktop";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.QuickBooksOnlineIntegration)
                return "QuickBooks Online";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Sage50Integration)
                return "Sage 50";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Sage50CanadaIntegration)
                return "Sage 50 Canada";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Epicor)
                return "Epicor";
            return dataSource.DataSourceType ?? "";
        }

        /// <summary>
        /// Returns the text naming what a lookup reads from: a table for ODBC, service and
        /// operation for Workday, or a resource type for the other integrations. An unknown
        /// combination or a missing part yields an empty string.
        /// </summary>
        private string GetLookupDataSourceTableDisplay(DocTypeFieldExternalLookup lookup, ExternalDataSource dataSource) {
            if (lookup == null || dataSource == null)
                return "";

            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Odbc) {
                if (string.IsNullOrWhiteSpace(lookup.ExternalTableName))
                    return "";

                // The ODBC command formats the schema and table with the identifier quoting of the
                // configured DSN.
                try {
                    OdbcDataSource dataSourceObj = new OdbcDataSource(
                        dataSource.OdbcDsn,
                        dataSource.OdbcUsername,
                        dataSource.OdbcPassword,
                        dataSource.UseBracketedConnectionString ?? false
                    );
                    OdbcDataSourceCommand command = dataSourceObj.CreateOdbcDataSourceCommand();
                    return command.FormatTableIdentifier(new TableInfo(lookup.ExternalTableSchema, lookup.ExternalTableName));
                }
                catch {
                    // If building the data source or formatting fails, the name is joined by hand
                    // instead. For example, schema dbo with table Vendors gives dbo.Vendors, and a
                    // blank schema gives just Vendors.
                    return string.IsNullOrWhiteSpace(lookup.ExternalTableSchema)
                        ? lookup.ExternalTableName
                        : lookup.ExternalTableSchema + "." + lookup.ExternalTableName;
                }
            }

            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.WorkdayIntegration) {
                DocTypeFieldExternalLookup.DataSourceSpecificWorkdayIntegration workday = lookup.DataSourceSpecificAsWorkdayIntegration;
                if (workday == null)
                    return "";

                // ServiceType is compared as its integer value. Service lookups show
                // Service.Operation, such as Resource_Management.SomeOperation.
                if (workday.ServiceType == (int)IntegrationApplication.Workday.ServiceType.Service)
                    return workday.Service + "." + workday.ServiceOperation;

                // Report lookups show only the operation name, or an empty string when it is null.
                return workday.ServiceOperation ?? "";
            }

            // Each integration reads its own data-source-specific settings. A null settings object
            // or a null name shows as an empty string.
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.QuickBooksDesktopIntegration)
                return lookup.DataSourceSpecificAsQuickBooksDesktopIntegration?.ResourceTypeName ?? "";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.QuickBooksOnlineIntegration)
                return lookup.DataSourceSpecificAsQuickBooksOnlineIntegration?.ResourceTypeName ?? "";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Sage50Integration)
                return lookup.DataSourceSpecificAsSage50Integration?.ResourceTypeName ?? "";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Sage50CanadaIntegration)
                return lookup.DataSourceSpecificAsSage50CanadaIntegration?.ResourceTypeName ?? "";
            if (dataSource.DataSourceTypeEnum == ExternalDataSourceType.Epicor)
                return lookup.DataSourceSpecificAsEpicorIntegration?.ResourceTypeName ?? "";

            // Data source types not handled above have no table display.
            return "";
        }
    }
}
