/*
 * Assembles every option list that a field-lookup editor needs for one document type: search
 * fields, ODBC data sources, lookup-capable integration applications, and then either ODBC tables
 * and columns or integration-specific choices. Fixed lists are filled first and the caller's
 * selections are echoed back; catalog data is then loaded and the effective source type is
 * resolved, and only after that are source-specific details fetched, since tables depend on the
 * data source and columns on the table. Blank selections cascade to defaults: the first ODBC
 * source, the saved table or else the first listed table, and the first integration by label.
 * IsWorkday and WorkdayRestrictBooleanToAnd are set only to false in this method, so any true
 * value they hold when read at the end comes from BuildIntegrationSourceOptions, which must run
 * before those reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Workday;
using Dravobex.NetExt.Data.Odbc;
using System.Data;
using System.Data.Odbc;
using System.Net.Http;
using System.Web.Http;
using static Dravobex.ContentCentral.BusinessObjects.DocTypeFieldExternalLookupItem;
using IntegrationApplication = Dravobex.ContentCentral.BusinessObjects.IntegrationApplication;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// savedExternalTable is consulted only when externalTable is blank and an ODBC source
        /// actually loads; the Workday arguments are used only on the integration path.
        /// </summary>
        private FieldLookupEditorOptionsResponse BuildFieldLookupEditorOptions(
            Guid docTypeId,
            string dataSourceType,
            string externalDataSourceId,
            string externalTable,
            TableInfo savedExternalTable,
            string integrationApplicationId,
            string integrationResourceType,
            ServiceType workdayServiceType,
            string workdayService,
            string workdayOperation
        )
        {
            // Every list starts empty rather than null, so consumers can always iterate them even
            // when nothing loads. The Selected values echo the caller's input here, and several
            // are overwritten below once defaults are resolved.
            var response = new FieldLookupEditorOptionsResponse
            {
                DataSourceTypes = new List<EnumOptionResponse>(),
                OdbcDataSources = new List<FieldLookupOptionItemResponse>(),
                OdbcTables = new List<FieldLookupOptionItemResponse>(),
                IntegrationApplications = new List<FieldLookupIntegrationApplicationOptionResponse>(),
                IntegrationResourceTypes = new List<FieldLookupOptionItemResponse>(),
                ExternalValueColumns = new List<FieldLookupOptionItemResponse>(),
                PopulateFields = new List<FieldLookupFieldOptionResponse>(),
                LookupFields = new List<FieldLookupFieldOptionResponse>(),
                LookupBooleanTypes = new List<EnumOptionResponse>
                {
                    new EnumOptionResponse
                    {
                        // Both AND and OR are offered by default; at the end this list is cut back
                        // to AND alone when WorkdayRestrictBooleanToAnd is true.
                        Value = BooleanType.AND.ToString(),
                        Label = "AND"
                    },

                    new EnumOptionResponse
                    {
                        Value = BooleanType.OR.ToString(),
                        Label = "OR"
                    }
                },
                LookupOperators = new List<EnumOptionResponse>(),
                WorkdayServiceTypes = new List<EnumOptionResponse>
                {
                    new EnumOptionResponse
                    {
                        Value = ServiceType.Service.ToString(),
                        Label = "Service"
                    },

                    new EnumOptionResponse
                    {
                        Value = ServiceType.Report.ToString(),
                        Label = "Report"
                    }
                },
                WorkdayServices = new List<FieldLookupOptionItemResponse>(),
                WorkdayOperations = new List<FieldLookupOptionItemResponse>(),
                AllowLookupGroups = false,
                IsWorkday = false,
                IsEpicor = false,
                IsEpicorLineItemType = false,
                WorkdayRestrictBooleanToAnd = false,
                SelectedDataSourceType = dataSourceType,
                SelectedExternalDataSourceId = externalDataSourceId,
                SelectedExternalTable = externalTable,
                SelectedIntegrationApplicationId = integrationApplicationId,
                SelectedIntegrationApplicationType = "",
                SelectedIntegrationResourceType = integrationResourceType,
                SelectedWorkdayServiceType = workdayServiceType.ToString(),
                SelectedWorkdayService = workdayService,
                SelectedWorkdayOperation = workdayOperation
            };

            // Populate targets always include both non-line-item and line-item search fields,
            // whereas the lookup fields loaded later may exclude line items depending on the
            // source.
            var docTypeFieldCollection = new DocTypeFieldCollection();
            docTypeFieldCollection.LoadByDocTypeIdAndFieldType(
                docTypeId,
                DocTypeFieldType.Search,
                DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem
            );

            // Fields without an Id are skipped because Id.Value is read below.
            foreach (var item in docTypeFieldCollection
                .Cast<DocTypeField>()
                .Where(x => x.Id.HasValue)
                .OrderBy(x => x.Name))
            {
                response.PopulateFields.Add(new FieldLookupFieldOptionResponse
                {
                    Id = item.Id.Value.ToString(),
                    Name = item.Name ?? "",
                    IsLineItem = item.IsLineItem.GetValueOrDefault()
                });
            }

            var dataSourceCollection = new ExternalDataSourceCollection();
            dataSourceCollection.LoadAllOdbc();

            foreach (var item in dataSourceCollection
                .Cast<ExternalDataSource>()
                .Where(x => x.Id.HasValue)
                .OrderBy(x => x.Name))
            {
                response.OdbcDataSources.Add(new FieldLookupOptionItemResponse
                {
                    Value = item.Id.Value.ToString(),
                    Label = item.Name ?? ""
                });
            }

            var integrationCollection = new IntegrationApplicationCollection();
            integrationCollection.LoadAll();

            // Only the application types that serve external lookups can be lookup sources; others are
            // left out of the list entirely.
            var supportedTypes = new[]
            {
                IntegrationApplication.ApplicationType.Epicor,
                IntegrationApplication.ApplicationType.Sage50,
                IntegrationApplication.ApplicationType.Sage50Canada,
                IntegrationApplication.ApplicationType.Workday,
                IntegrationApplication.ApplicationType.QuickBooksDesktop,
                IntegrationApplication.ApplicationType.QuickBooksOnline
            };

            // Applications whose type is not in supportedTypes, or that have no Id, never appear
            // as choices.
            foreach (var item in integrationCollection
                .Cast<IntegrationApplication>()
                .Where(x => x.Id.HasValue && supportedTypes.Contains(x.ApplicationEnum)))
            {
                response.IntegrationApplications.Add(new FieldLookupIntegrationApplicationOptionResponse
                {
                    Value = item.Id.Value.ToString(),
                    Label = GetIntegrationApplicationDisplayLabel(item),
                    ApplicationType = item.ApplicationEnum.ToString()
                });
            }

            // The list is sorted by display label, case-insensitively, after it has been built, so
            // index 0, which is used below as the default integration, is the alphabetically first
            // label.
            response.IntegrationApplications = response.IntegrationApplications
                .OrderBy(x => x.Label, StringComparer.InvariantCultureIgnoreCase)
                .ToList();

            // ODBC is added before Integration, so when the requested type is unavailable the
            // First() fallback below picks ODBC whenever ODBC sources exist.
            if (response.OdbcDataSources.Count > 0)
            {
                response.DataSourceTypes.Add(new EnumOptionResponse
                {
                    Value = "ODBC",
                    Label = "ODBC"
                });
            }

            if (response.IntegrationApplications.Count > 0)
            {
                response.DataSourceTypes.Add(new EnumOptionResponse
                {
                    Value = "Integration",
                    Label = "Integration"
                });
            }

            var selectedDataSourceType = "";

            if (response.DataSourceTypes.Count > 0)
            {
                // Only a case-insensitive match of "Integration" selects integrations; null, empty
                // or any other text maps to ODBC. For example, "integration" gives "Integration",
                // and null gives "ODBC".
                selectedDataSourceType = string.Equals(
                    dataSourceType,
                    "Integration",
                    StringComparison.InvariantCultureIgnoreCase
                )
                    ? "Integration"
                    : "ODBC";

                // A type that has no options falls back to the first offered type. For example, a
                // request for Integration when there are no integration applications but one ODBC
                // source resolves to ODBC. When no types are offered at all, the selection stays
                // empty.
                if (!response.DataSourceTypes.Any(x => string.Equals(
                        x.Value,
                        selectedDataSourceType,
                        StringComparison.InvariantCultureIgnoreCase
                    )))
                {
                    selectedDataSourceType = response.DataSourceTypes.First().Value;
                }
            }

            response.SelectedDataSourceType = selectedDataSourceType;
            // Lookup groups are allowed only for ODBC sources.
            response.AllowLookupGroups = string.Equals(
                selectedDataSourceType,
                "ODBC",
                StringComparison.InvariantCultureIgnoreCase
            );

            // With no types offered, the selection is empty and control goes to the integration
            // branch, which has nothing to load, so this message is kept.
            if (response.DataSourceTypes.Count == 0)
            {
                response.DataSourceError = "No available external data sources exist.";
            }

            IntegrationApplication selectedIntegration = null;

            // The requested application is loaded before the branch on source type, but it is used
            // only on the integration path. An unparsable or unknown id leaves it null, which
            // triggers the first-application fallback below.
            if (!string.IsNullOrWhiteSpace(integrationApplicationId)
                && Guid.TryParse(integrationApplicationId, out var selectedIntegrationId))
            {
                selectedIntegration = new IntegrationApplication();

                if (!selectedIntegration.LoadByPrimaryKey(selectedIntegrationId))
                {
                    selectedIntegration = null;
                }
            }

            // An exact comparison is enough here, because selectedDataSourceType only ever holds
            // the literal "ODBC", "Integration" or empty; empty takes the else branch.
            if (selectedDataSourceType == "ODBC")
            {
                response.LookupOperators = BuildLookupOperatorOptions(null);

                if (string.IsNullOrWhiteSpace(externalDataSourceId)
                    && response.OdbcDataSources.Count > 0)
                {
                    // A blank source id defaults to the first ODBC source, which is the first by
                    // name.
                    externalDataSourceId = response.OdbcDataSources[0].Value;
                }

                response.SelectedExternalDataSourceId = externalDataSourceId;

                // An id that is not a GUID, or a source that does not load, leaves tables and
                // columns empty without setting an error.
                if (!string.IsNullOrWhiteSpace(externalDataSourceId)
                    && Guid.TryParse(externalDataSourceId, out var selectedDataSourceId))
                {
                    // Any failure while connecting, listing tables or listing columns is turned
                    // into DataSourceError. Lists already filled are kept; for example, if
                    // GetColumns throws, OdbcTables stays populated.
                    try
                    {
                        var dataSource = new ExternalDataSource();

                        if (dataSource.LoadByPrimaryKey(selectedDataSourceId))
                        {
                            var odbc = new OdbcDataSource(
                                dataSource.OdbcDsn,
                                dataSource.OdbcUsername,
                                dataSource.OdbcPassword,
                                dataSource.UseBracketedConnectionString.GetValueOrDefault()
                            );

                            var odbcCommand = odbc.CreateOdbcDataSourceCommand();

                            // The saved table is formatted with this command's identifier format
                            // so that it matches the values placed in OdbcTables.
                            if (string.IsNullOrWhiteSpace(externalTable)
                                && savedExternalTable != null)
                            {
                                externalTable = odbcCommand
                                    .FormatTableIdentifier(savedExternalTable);
                            }

                            // Set before GetTables so the chosen table is still echoed back if
                            // listing the tables throws.
                            response.SelectedExternalTable = externalTable;

                            var tables = odbcCommand.GetTables();

                            foreach (var table in tables)
                            {
                                var value = odbcCommand.FormatTableIdentifier(table);

                                response.OdbcTables.Add(new FieldLookupOptionItemResponse
                                {
                                    Value = value,
                                    Label = value
                                });
                            }

                            if (string.IsNullOrWhiteSpace(externalTable)
                                && response.OdbcTables.Count > 0)
                            {
                                // Still blank after the saved-table fallback, so the first listed
                                // table is used.
                                externalTable = response.OdbcTables[0].Value;
                            }

                            response.SelectedExternalTable = externalTable;

                            if (!string.IsNullOrWhiteSpace(externalTable))
                            {
                                // Columns are read for whatever table is selected, which may be a
                                // caller-supplied name that does not appear in OdbcTables.
                                var columns = odbcCommand.GetColumns(externalTable);

                                foreach (var column in columns)
                                {
                                    response.ExternalValueColumns.Add(new FieldLookupOptionItemResponse
                                    {
                                        Value = column.Column,
                                        Label = column.Column
                                    });
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        response.DataSourceError = ex.Message;
                    }
                }
            }
            else
            {
                // Falls back to the first application in label order when none was requested or
                // the requested one failed to load.
                if (selectedIntegration == null
                    && response.IntegrationApplications.Count > 0
                    && Guid.TryParse(
                        response.IntegrationApplications[0].Value,
                        out var firstIntegrationId
                    ))
                {
                    selectedIntegration = new IntegrationApplication();

                    if (!selectedIntegration.LoadByPrimaryKey(firstIntegrationId))
                    {
                        selectedIntegration = null;
                    }
                }

                if (selectedIntegration != null)
                {
                    // The echoed selection is replaced by the loaded application, so an unknown
                    // requested id comes back as the id of the first application.
                    response.SelectedIntegrationApplicationId = selectedIntegration.Id.Value.ToString();
                    response.SelectedIntegrationApplicationType = selectedIntegration
                        .ApplicationEnum.ToString();
                    response.LookupOperators = BuildLookupOperatorOptions(
                        selectedIntegration.ApplicationEnum
                    );

                    // Receives the raw caller values for resource type and the Workday settings;
                    // it runs after LookupOperators is set and before the line-item and boolean
                    // decisions below that read response flags.
                    BuildIntegrationSourceOptions(
                        response,
                        selectedIntegration,
                        integrationResourceType,
                        workdayServiceType,
                        workdayService,
                        workdayOperation
                    );
                }
                else
                {
                    // No integration is available, so the operators are built the same way as for
                    // ODBC.
                    response.LookupOperators = BuildLookupOperatorOptions(null);
                }
            }

            // Line-item fields can be lookup inputs only for ODBC sources or when the response is
            // marked as Workday; every other integration is limited to non-line-item fields.
            var lookupFieldsSupportLineItems = selectedDataSourceType == "ODBC"
                || response.IsWorkday;

            // A separate load is needed because its line-item filter can differ from the
            // populate-field load above.
            var lookupFieldCollection = new DocTypeFieldCollection();
            lookupFieldCollection.LoadByDocTypeIdAndFieldType(
                docTypeId,
                DocTypeFieldType.Search,
                lookupFieldsSupportLineItems
                    ? DocTypeFieldLineItemType.NonLineItem | DocTypeFieldLineItemType.LineItem
                    : DocTypeFieldLineItemType.NonLineItem
            );

            foreach (var item in lookupFieldCollection
                .Cast<DocTypeField>()
                .Where(x => x.Id.HasValue)
                .OrderBy(x => x.Name))
            {
                response.LookupFields.Add(new FieldLookupFieldOptionResponse
                {
                    Id = item.Id.Value.ToString(),
                    Name = item.Name ?? "",
                    IsLineItem = item.IsLineItem.GetValueOrDefault()
                });
            }

            // When true, OR is removed and AND is the only combinator offered.
            if (response.WorkdayRestrictBooleanToAnd)
            {
                response.LookupBooleanTypes = new List<EnumOptionResponse>
                {
                    new EnumOptionResponse
                    {
                        Value = BooleanType.AND.ToString(),
                        Label = "AND"
                    }
                };
            }

            return response;
        }
    }
}
