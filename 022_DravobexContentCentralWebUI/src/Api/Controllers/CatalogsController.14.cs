/*
 * Turns a doc-type field's external lookups into list rows for the React Catalog panels. Lookups
 * without an Id are dropped, and the rest are sorted by item order, then by Id. Each row gets
 * "destination = source" mapping strings built from the lookup's select items, the names of the
 * workflow actions that use it, and a query preview. A lookup used by any workflow action cannot
 * be deleted. The preview comes from the data source type's own query builder, which is given
 * empty inputs; any failure is replaced by a fixed message, so one bad lookup never breaks the
 * list.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Data;
using Dravobex.NetExt.Data.Odbc;
using System;
using System.Linq;
using System.Web.Http;
using ASPNET = System.Web;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	#region CatalogsController
	/// <summary>
	/// Defines the API methods for the React Catalog panels.
	/// </summary>
	public partial class CatalogsController : ReactApiController
	{
        /// <summary>
        /// Returns one response per lookup that has an Id, in display order; an empty collection
        /// gives an empty list.
        /// </summary>
        private System.Collections.Generic.List<FieldLookupListItemResponse> BuildFieldLookupListItems(DocTypeFieldExternalLookupCollection lookups)
        {
            var results = new System.Collections.Generic.List<FieldLookupListItemResponse>();

            // Id.Value is read below without a check, so lookups without an Id must be filtered
            // out here. A missing ItemOrder counts as int.MaxValue, which puts unordered lookups
            // last; ties are broken by Id. Example: orders 2, null and 1 come out as 1, 2, null.
            var lookupItems = lookups.Cast<DocTypeFieldExternalLookup>()
                .Where(x => x.Id.HasValue)
                .OrderBy(x => x.ItemOrder.GetValueOrDefault(int.MaxValue))
                .ThenBy(x => x.Id.Value)
                .ToList();

            foreach (DocTypeFieldExternalLookup lookup in lookupItems)
            {
                var selectItems = new DocTypeFieldExternalLookupSelectItemCollection();
                // Select items are loaded separately for each lookup, by its Id.
                selectItems.LoadByDocTypeFieldExternalLookupId(lookup.Id.Value);

                var mappings = new System.Collections.Generic.List<string>();
                foreach (DocTypeFieldExternalLookupSelectItem selectItem in selectItems)
                {
                    // Falls back to "Field" when the destination field cannot be resolved, so a
                    // mapping line is always produced.
                    string destinationFieldName = selectItem.UpToDocTypeFieldByDestinationDocTypeFieldId?.Name ?? "Field";
                    string sourceText;
                    // The type check ignores case. A "Static" item shows its value in quotes; any
                    // other type shows the external column name, or an empty string when it is
                    // null. Example: destination Vendor with static ABC gives Vendor = "ABC", and
                    // with column VendName gives Vendor = VendName.
                    if (string.Equals(selectItem.Type, "Static", StringComparison.InvariantCultureIgnoreCase))
                        sourceText = "\"" + selectItem.StaticValue + "\"";
                    else
                        sourceText = selectItem.ExternalValueColumn ?? "";

                    mappings.Add(destinationFieldName + " = " + sourceText);
                }

                // Blank names are skipped and duplicates removed before sorting. This one list
                // feeds the display, the CanDelete flag and the reason text, so the three always
                // agree.
                var usedByWorkflowActions = lookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId
                    .Cast<WorkflowAction>()
                    .Select(x => x.Name)
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .Distinct()
                    .OrderBy(x => x)
                    .ToList();

                // May be null. The name then falls back to an empty string, and the null is passed
                // on to the type-label and table helpers.
                ExternalDataSource dataSource = lookup.UpToExternalDataSourceByExternalDataSourceId;

                // Unset Enabled and WorkflowOnly become false, and an unset MaxResults becomes 1.
                // Example reason: "Lookup is used by workflow action(s): Approve, Route"; it is
                // empty when the lookup can be deleted.
                results.Add(new FieldLookupListItemResponse
                {
                    Id = lookup.Id.Value.ToString(),
                    Enabled = lookup.Enabled.GetValueOrDefault(),
                    WorkflowOnly = lookup.WorkflowOnly.GetValueOrDefault(),
                    DataSourceName = dataSource?.Name ?? "",
                    DataSourceType = GetLookupDataSourceTypeLabel(dataSource),
                    DataSourceTable = GetLookupDataSourceTableDisplay(lookup, dataSource),
                    FieldMappings = mappings,
                    SampleQuery = BuildFieldLookupQueryPreview(lookup),
                    MaxResults = lookup.MaxResults.GetValueOrDefault(1),
                    UsedByWorkflowActions = usedByWorkflowActions,
                    CanDelete = usedByWorkflowActions.Count == 0,
                    CanDeleteReason = usedByWorkflowActions.Count == 0 ? "" : "Lookup is used by workflow action(s): " + string.Join(", ", usedByWorkflowActions)
                });
            }

            return results;
        }

        /// <summary>
        /// Returns an empty string when the lookup has no data source. Otherwise it calls the
        /// builder for the data source type and returns its text. Types the switch does not handle,
        /// and any exception, end in the fixed fallback message.
        /// </summary>
        private string BuildFieldLookupQueryPreview(DocTypeFieldExternalLookup lookup)
        {
            try
            {
                ExternalDataSource dataSource = lookup.UpToExternalDataSourceByExternalDataSourceId;
                if (dataSource == null)
                    return "";

                // These collections and every dictionary below are new and empty, so each builder
                // runs without document field values or selections. Whatever the builders put into
                // them is thrown away afterwards.
                var parameterNames = new System.Collections.Generic.List<string>();
                var parameterValues = new System.Collections.Generic.List<string>();
                var tokens = new System.Collections.Generic.List<string>();

                switch (dataSource.DataSourceTypeEnum)
                {
                    case ExternalDataSourceType.Odbc:
                        {
                            // Built from the stored DSN and credentials; an unset
                            // bracketed-connection flag counts as false. It is used only to create
                            // the command handed to the query builder.
                            var odbcDataSource = new OdbcDataSource(
                                dataSource.OdbcDsn,
                                dataSource.OdbcUsername,
                                dataSource.OdbcPassword,
                                dataSource.UseBracketedConnectionString.GetValueOrDefault());

                            OdbcDataSourceCommand cmd = odbcDataSource.CreateOdbcDataSourceCommand();
                            // Every document-value input is empty here. The result is returned
                            // straight to the caller.
                            return lookup.CreateOdbcQuery(cmd,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(),
                                -1,
                                parameterNames,
                                parameterValues,
                                tokens,
                                new System.Collections.Generic.Dictionary<Guid, int>(),
                                true);
                        }

                    case ExternalDataSourceType.WorkdayIntegration:
                        {
                            DocTypeFieldExternalLookup.DataSourceSpecificWorkdayIntegration workdayConfig = lookup.DataSourceSpecificAsWorkdayIntegration;
                            // Report services skip the query builder. The preview is just the
                            // service and operation joined by a dot, for example
                            // MyService.GetData.
                            if (workdayConfig.ServiceType == (int)IntegrationApplication.Workday.ServiceType.Report)
                                return workdayConfig.Service + "." + workdayConfig.ServiceOperation;

                            // Non-report Workday services go through the query builder with empty
                            // value maps and empty selections.
                            return lookup.CreateWorkdayIntegrationQuery(
                                workdayConfig,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(),
                                tokens,
                                new DocTypeFieldExternalLookupCollection.LookupSelection<string>(),
                                new DocTypeFieldExternalLookupCollection.LookupSelection<DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(),
                                true);
                        }

                    case ExternalDataSourceType.QuickBooksDesktopIntegration:
                        {
                            DocTypeFieldExternalLookup.DataSourceSpecificQuickBooksDesktopIntegration qbDesktopConfig = lookup.DataSourceSpecificAsQuickBooksDesktopIntegration;
                            // The QuickBooks Desktop builder receives empty value, match, and
                            // operator collections.
                            return lookup.CreateQuickBooksDesktopIntegrationQuery(
                                qbDesktopConfig,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.Dictionary<string, string>(),
                                new System.Collections.Generic.List<string>(),
                                new System.Collections.Generic.Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>(),
                                true);
                        }

                    case ExternalDataSourceType.QuickBooksOnlineIntegration:
                        {
                            DocTypeFieldExternalLookup.DataSourceSpecificQuickBooksOnlineIntegration qboConfig = lookup.DataSourceSpecificAsQuickBooksOnlineIntegration;
                            // Same pattern as QuickBooks Desktop, except the operator dictionary
                            // holds non-nullable operator types.
                            return lookup.CreateQuickBooksOnlineIntegrationQuery(
                                qboConfig,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.Dictionary<string, string>(),
                                new System.Collections.Generic.List<string>(),
                                new System.Collections.Generic.Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType>(),
                                true);
                        }

                    case ExternalDataSourceType.Sage50Integration:
                        {
                            DocTypeFieldExternalLookup.DataSourceSpecificSage50Integration sageConfig = lookup.DataSourceSpecificAsSage50Integration;
                            // Sage 50 gets an empty match-entry list; the Canada case below
                            // follows the same pattern with its own proxy type.
                            return lookup.CreateSage50IntegrationQuery(
                                sageConfig,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50.Sage50Proxy.LookupMatchEntry>(),
                                new System.Collections.Generic.List<string>(),
                                true);
                        }

                    case ExternalDataSourceType.Sage50CanadaIntegration:
                        {
                            DocTypeFieldExternalLookup.DataSourceSpecificSage50CanadaIntegration sageCaConfig = lookup.DataSourceSpecificAsSage50CanadaIntegration;
                            // Uses the Canada proxy's match-entry type, which differs from the
                            // Sage 50 one above.
                            return lookup.CreateSage50CanadaIntegrationQuery(
                                sageCaConfig,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.List<Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy.LookupMatchEntry>(),
                                new System.Collections.Generic.List<string>(),
                                true);
                        }

                    case ExternalDataSourceType.Epicor:
                        {
                            DocTypeFieldExternalLookup.DataSourceSpecificEpicorIntegration epicorConfig = lookup.DataSourceSpecificAsEpicorIntegration;
                            // The Epicor builder needs a destination write list and an out value.
                            // Both are discarded; only the returned text is used.
                            var dummyDestinationWriteList = new System.Collections.Generic.List<DocTypeFieldExternalLookupSelectItem>();
                            return lookup.CreateEpicorIntegrationQuery(
                                epicorConfig,
                                new System.Collections.Generic.Dictionary<Guid, string>(),
                                new System.Collections.Generic.Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(),
                                dummyDestinationWriteList,
                                new DocTypeFieldExternalLookupCollection.LookupSelection<string>(),
                                new DocTypeFieldExternalLookupCollection.LookupSelection<DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(),
                                true,
                                out _);
                        }
                }
            }
            catch
            {
                // Best effort only.
            }

            // Reached when the data source type is not handled by the switch, or when any step
            // above threw.
            return "Unable to generate query preview";
        }
	}
	#endregion
}
