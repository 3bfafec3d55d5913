/*
 * Builds the data an editor needs to show one external field lookup of a document type, both for a
 * stored lookup and for a new one (null lookup). Stored settings are read first: the data source
 * kind, ODBC table details, or integration application details. Any non-blank override string from
 * the caller then replaces its matching value. The combined choice goes to
 * BuildFieldLookupEditorOptions, and the Selected values it returns become the final state. Stored
 * select and lookup items are loaded in order, and each list gets one default row from the first
 * offered option when it is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Data.Odbc;
using EntitySpaces.Interfaces;
using EntitySpaces.Loader;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// The docType must have an Id, because each docType.Id!.Value read throws when it is null.
        /// The lookup may be null, which means a new lookup. An override parameter counts only when
        /// it is not null, empty or whitespace, so the caller can pass blanks to keep the stored
        /// values.
        /// </summary>
        private FieldLookupDetailsResponse BuildFieldLookupDetailsResponse(
            DocType docType,
            DocTypeFieldExternalLookup lookup,
            string overrideDataSourceType,
            string overrideExternalDataSourceId,
            string overrideExternalTable,
            string overrideIntegrationApplicationId,
            string overrideIntegrationResourceType,
            string overrideWorkdayServiceType,
            string overrideWorkdayService,
            string overrideWorkdayOperation)
        {
            // When the navigation property returns nothing, an empty Catalog stands in so that the
            // later Name and Description reads cannot hit null. If the doc type still carries a
            // CatalogId, that empty catalog is then loaded by primary key.
            var catalog = docType.UpToCatalogByCatalogId ?? new Catalog();

            if (catalog.Id == null && docType.CatalogId != null)
            {
                catalog.LoadByPrimaryKey(docType.CatalogId.Value);
            }

            // These defaults remain when the lookup is null or has no external data source: ODBC,
            // empty ids, and the Service Workday type.
            var dataSourceType = "ODBC";
            var externalDataSourceId = "";
            var externalTableName = "";
            // For a stored ODBC lookup the table travels only as a TableInfo built from schema and
            // name. externalTableName stays empty unless overrideExternalTable supplies a name.
            TableInfo externalTable = null;
            var integrationApplicationId = "";
            var integrationApplicationType = "";
            var integrationResourceType = "";
            var workdayServiceType = IntegrationApplication.Workday.ServiceType.Service;
            var workdayService = "";
            var workdayServiceOperation = "";

            if (lookup != null)
            {
                // The pattern reads the navigation property once into externalDataSource and skips
                // all stored settings when it yields null.
                if (lookup.UpToExternalDataSourceByExternalDataSourceId is
                    var externalDataSource && externalDataSource != null)
                {
                    if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.Odbc)
                    {
                        dataSourceType = ExternalDataSourceType.Odbc.ToString();
                        // A data source without an Id leaves the id as an empty string, not null.
                        externalDataSourceId = externalDataSource.Id?.ToString() ?? "";
                        if (!string.IsNullOrWhiteSpace(lookup.ExternalTableName))
                        {
                            // The TableInfo is built only when a table name is present. A schema
                            // with a blank name leaves externalTable null.
                            externalTable = new TableInfo(lookup.ExternalTableSchema, lookup.ExternalTableName);
                        }
                    }
                    else
                    {
                        // Every non-ODBC data source is labelled Integration, even one that
                        // matches none of the branches below. In that case the application and
                        // resource fields stay empty.
                        dataSourceType = "Integration";
                        if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.WorkdayIntegration)
                        {
                            // Workday keeps a service type, a service and an operation rather than
                            // a resource type name. The stored service type is converted to the
                            // enum with a direct cast.
                            var workdayIntegration = lookup.DataSourceSpecificAsWorkdayIntegration;
                            integrationApplicationId = workdayIntegration.IntegrationApplicationId.ToString();
                            integrationApplicationType = IntegrationApplication.ApplicationType.Workday.ToString();
                            workdayServiceType =
                                (IntegrationApplication.Workday.ServiceType)workdayIntegration.ServiceType;
                            workdayService = workdayIntegration.Service;
                            workdayServiceOperation = workdayIntegration.ServiceOperation;
                        }
                        else if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.QuickBooksDesktopIntegration)
                        {
                            // QuickBooks Desktop, QuickBooks Online, Sage 50, Sage 50 Canada and
                            // Epicor all follow one pattern. Each reads the application id and
                            // resource type name from its own data-source-specific record and
                            // names the application type from the matching enum member.
                            var integration = lookup.DataSourceSpecificAsQuickBooksDesktopIntegration;
                            integrationApplicationId = integration.IntegrationApplicationId.ToString();
                            integrationApplicationType = IntegrationApplication.ApplicationType.QuickBooksDesktop
                                .ToString();
                            integrationResourceType = integration.ResourceTypeName;
                        }

                        else if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.QuickBooksOnlineIntegration)
                        {
                            var integration = lookup.DataSourceSpecificAsQuickBooksOnlineIntegration;
                            integrationApplicationId = integration.IntegrationApplicationId.ToString();
                            integrationApplicationType = IntegrationApplication.ApplicationType.QuickBooksOnline
                                .ToString();
                            integrationResourceType = integration.ResourceTypeName;
                        }

                        else if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.Sage50Integration)
                        {
                            var integration = lookup.DataSourceSpecificAsSage50Integration;
                            integrationApplicationId = integration.IntegrationApplicationId.ToString();
                            integrationApplicationType = IntegrationApplication.ApplicationType.Sage50.ToString();
                            integrationResourceType = integration.ResourceTypeName;
                        }
                        else if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.Sage50CanadaIntegration)
                        {
                            var integration = lookup.DataSourceSpecificAsSage50CanadaIntegration;
                            integrationApplicationId = integration.IntegrationApplicationId.ToString();
                            integrationApplicationType = IntegrationApplication.ApplicationType.Sage50Canada
                                .ToString();
                            integrationResourceType = integration.ResourceTypeName;
                        }
                        else if (externalDataSource.DataSourceTypeEnum == ExternalDataSourceType.Epicor)
                        {
                            var integration = lookup.DataSourceSpecificAsEpicorIntegration;
                            integrationApplicationId = integration.IntegrationApplicationId.ToString();
                            integrationApplicationType = IntegrationApplication.ApplicationType.Epicor
                                .ToString();
                            integrationResourceType = integration.ResourceTypeName;
                        }
                    }
                }
            }

            // Each override is applied on its own, so the values can mix. For example, a stored
            // ODBC lookup with overrideDataSourceType "Integration" and no other overrides gives
            // dataSourceType "Integration" but keeps the stored ODBC data source id. The options
            // builder below then settles the mix.
            if (!string.IsNullOrWhiteSpace(overrideDataSourceType))
            {
                dataSourceType = overrideDataSourceType;
            }

            if (!string.IsNullOrWhiteSpace(overrideExternalDataSourceId))
            {
                externalDataSourceId = overrideExternalDataSourceId;
            }

            if (!string.IsNullOrWhiteSpace(overrideExternalTable))
            {
                externalTableName = overrideExternalTable;
            }

            if (!string.IsNullOrWhiteSpace(overrideIntegrationApplicationId))
            {
                integrationApplicationId = overrideIntegrationApplicationId;
            }

            if (!string.IsNullOrWhiteSpace(overrideIntegrationResourceType))
            {
                integrationResourceType = overrideIntegrationResourceType;
            }

            if (!string.IsNullOrWhiteSpace(overrideWorkdayService))
            {
                workdayService = overrideWorkdayService;
            }

            if (!string.IsNullOrWhiteSpace(overrideWorkdayOperation))
            {
                workdayServiceOperation = overrideWorkdayOperation;
            }

            // The Workday service type override is a string, so it is parsed, and the value
            // gathered so far is passed as the fallback.
            workdayServiceType = ParseWorkdayServiceType(overrideWorkdayServiceType, workdayServiceType);

            // Overrides must be applied before this call, because the options are built from the
            // selection passed in here. The method then trusts whatever the options report as
            // selected.
            var options = BuildFieldLookupEditorOptions(
                docType.Id!.Value,
                dataSourceType,
                externalDataSourceId,
                externalTableName,
                externalTable,
                integrationApplicationId,
                integrationResourceType,
                workdayServiceType,
                workdayService,
                workdayServiceOperation);

            // From here on every selection comes from the options, with null mapped to an empty
            // string. Values chosen above survive only as far as the options echo them back.
            dataSourceType = options.SelectedDataSourceType ?? "";
            externalDataSourceId = options.SelectedExternalDataSourceId ?? "";
            externalTableName = options.SelectedExternalTable ?? "";
            integrationApplicationId = options.SelectedIntegrationApplicationId ?? "";
            integrationApplicationType = options.SelectedIntegrationApplicationType ?? "";
            integrationResourceType = options.SelectedIntegrationResourceType ?? "";
            // Parsed again, with the pre-options value as the fallback in case the options give no
            // usable service type.
            workdayServiceType = ParseWorkdayServiceType(
                options.SelectedWorkdayServiceType,
                workdayServiceType);
            workdayService = options.SelectedWorkdayService ?? "";
            workdayServiceOperation = options.SelectedWorkdayOperation ?? "";

            var selectItems = new List<FieldLookupSelectItemResponse>();
            var lookupItems = new List<FieldLookupLookupItemResponse>();

            // Stored items are loaded only for a saved lookup. A new lookup, or one without an Id,
            // relies on the default rows added below.
            if (lookup != null && lookup.Id is not null)
            {
                var selectItemSource = new DocTypeFieldExternalLookupSelectItemCollection();
                selectItemSource.LoadByDocTypeFieldExternalLookupId(lookup.Id.Value);
                foreach (DocTypeFieldExternalLookupSelectItem item in selectItemSource
                             .Cast<DocTypeFieldExternalLookupSelectItem>()
                             .OrderBy(x => x.ItemOrder ?? 0))
                {
                    // The Id comes from the order, with null read as 0: ItemOrder 3 gives
                    // "select_3". Two items with the same order therefore share an Id. A blank
                    // Type falls back to "Field".
                    selectItems.Add(new FieldLookupSelectItemResponse
                    {
                        Id = "select_" + (item.ItemOrder ?? 0),
                        ItemOrder = item.ItemOrder ?? 0,
                        DestinationDocTypeFieldId = item.DestinationDocTypeFieldId?.ToString() ?? "",
                        DestinationDocTypeFieldName =
                            item.UpToDocTypeFieldByDestinationDocTypeFieldId?.Name ?? "",
                        Type = string.IsNullOrWhiteSpace(item.Type)
                            ? "Field"
                            : item.Type,
                        ExternalColumn = item.ExternalValueColumn ?? "",
                        StaticValue = item.StaticValue ?? "",
                        IsSystemRequired = false
                    });
                }

                var lookupItemSource = new DocTypeFieldExternalLookupItemCollection();
                lookupItemSource.LoadByDocTypeFieldExternalLookup(lookup.Id.Value);
                // Rows are sorted by group and then by order within the group, with nulls treated
                // as 0.
                foreach (DocTypeFieldExternalLookupItem item in lookupItemSource
                             .Cast<DocTypeFieldExternalLookupItem>()
                             .OrderBy(x => x.Group ?? 0)
                             .ThenBy(x => x.ItemOrder ?? 0))
                {
                    // The Id joins group and order: group 2, order 1 gives "2_1". The NewGroup
                    // flag is passed through unchanged.
                    lookupItems.Add(new FieldLookupLookupItemResponse
                    {
                        Id = (item.Group ?? 0) + "_" + (item.ItemOrder ?? 0),
                        Group = item.Group ?? 0,
                        ItemOrder = item.ItemOrder ?? 0,
                        Type = string.IsNullOrWhiteSpace(item.Type)
                            ? DocTypeFieldExternalLookupItem.LookupType.Field.ToString()
                            : item.Type,
                        ExternalColumn = item.ExternalColumn ?? "",
                        Operator = item.Operator ?? "",
                        DocTypeFieldId = item.DocTypeFieldId?.ToString() ?? "",
                        DocTypeFieldName = item.UpToDocTypeFieldByDocTypeFieldId?.Name ?? "",
                        StaticValue = item.StaticValue ?? "",
                        NewGroup = item.NewGroup,
                        BooleanType = item.Boolean ?? ""
                    });
                }
            }

            // The default select row fills the first offered populate field and the first external
            // value column. Each becomes an empty string when the options list is empty.
            if (selectItems.Count == 0)
            {
                selectItems.Add(new FieldLookupSelectItemResponse
                {
                    Id = "select_0",
                    ItemOrder = 0,
                    DestinationDocTypeFieldId = options.PopulateFields.FirstOrDefault()?.Id ?? "",
                    DestinationDocTypeFieldName = options.PopulateFields.FirstOrDefault()?.Name ?? "",
                    Type = "Field",
                    ExternalColumn = options.ExternalValueColumns.FirstOrDefault()?.Value ?? "",
                    StaticValue = "",
                    IsSystemRequired = false
                });
            }

            // The default lookup row uses the first offered column, operator and lookup field.
            // When no operator is offered it uses EQ, and it always joins with AND.
            if (lookupItems.Count == 0)
            {
                lookupItems.Add(new FieldLookupLookupItemResponse
                {
                    Id = "0_0",
                    Group = 0,
                    ItemOrder = 0,
                    Type = DocTypeFieldExternalLookupItem.LookupType.Field.ToString(),
                    ExternalColumn = options.ExternalValueColumns.FirstOrDefault()?.Value ?? "",
                    Operator = options.LookupOperators.FirstOrDefault()?.Value ??
                               DocTypeFieldExternalLookupItem.OperatorType.EQ.ToString(),
                    DocTypeFieldId = options.LookupFields.FirstOrDefault()?.Id ?? "",
                    DocTypeFieldName = options.LookupFields.FirstOrDefault()?.Name ?? "",
                    StaticValue = "",
                    BooleanType = DocTypeFieldExternalLookupItem.BooleanType.AND.ToString()
                });
            }

            // This runs after the default rows are added, so it sees the final select list rather
            // than an empty one.
            EnsureEpicorRequiredSelectItems(options, selectItems);

            // For a saved lookup, MaxResults comes from that lookup, or 1 when unset. A new lookup
            // copies MaxResults from the doc type's first lookup whose WorkflowOnly is not true; a
            // null WorkflowOnly counts as editable. With no such lookup the value is 1.
            var maxResults = 1;
            if (lookup != null)
            {
                maxResults = lookup.MaxResults ?? 1;
            }
            else
            {
                var lookups = new DocTypeFieldExternalLookupCollection();
                lookups.LoadByDocTypeId(docType.Id!.Value);
                var firstEditable = lookups.Cast<DocTypeFieldExternalLookup>()
                    .FirstOrDefault(x => x.WorkflowOnly != true);
                if (firstEditable != null)
                {
                    maxResults = firstEditable.MaxResults ?? 1;
                }
            }

            // A null lookup yields IsNew true, and Enabled and OverwriteFieldDataInsideUI default
            // to true. A stored lookup with a null flag yields false instead. CatalogId falls back
            // to the doc type's CatalogId when the catalog did not load.
            // IntegrationApplicationType is read straight from the options, without the
            // empty-string fallback used for the other values. Both item lists are sorted again,
            // because default or Epicor rows may have been added after the ordered loads.
            var response = new FieldLookupDetailsResponse
            {
                Id = lookup?.Id?.ToString() ?? "",
                IsNew = lookup?.Id == null,
                DocTypeId = docType.Id!.Value.ToString(),
                DocTypeName = docType.Name ?? "",
                DocTypeDescription = docType.Description ?? "",
                CatalogId = catalog.Id?.ToString() ??
                            (docType.CatalogId?.ToString() ?? ""),
                CatalogName = catalog.Name ?? "",
                CatalogDescription = catalog.Description ?? "",
                Enabled = lookup == null || (lookup.Enabled ?? false),
                DataSourceType = dataSourceType,
                ExternalDataSourceId = externalDataSourceId,
                ExternalTable = externalTableName,
                IntegrationApplicationId = integrationApplicationId,
                IntegrationApplicationType = options.SelectedIntegrationApplicationType,
                IntegrationResourceType = integrationResourceType,
                WorkdayServiceType = workdayServiceType.ToString(),
                WorkdayService = workdayService,
                WorkdayOperation = workdayServiceOperation,
                OverwriteFieldDataInsideUI = lookup == null || (lookup.OverwriteFieldDataInsideUI ?? false),
                OverwriteFieldDataOutsideUI = lookup?.OverwriteFieldDataOutsideUI ?? false,
                WorkflowOnly = lookup?.WorkflowOnly ?? false,
                MaxResults = maxResults,
                SelectItems = selectItems.OrderBy(x => x.ItemOrder).ToList(),
                LookupItems = lookupItems.OrderBy(x => x.Group).ThenBy(x => x.ItemOrder).ToList(),
                Options = options
            };
            return response;
        }
    }
}
