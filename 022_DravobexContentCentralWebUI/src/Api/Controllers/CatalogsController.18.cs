/*
 * These controller helpers prepare integration settings for a field lookup editor response. One
 * helper edits the response's select-item list in place so that Epicor line-item lookups begin
 * with two system-required items. The others turn stored integration records into display strings.
 * The helpers that read a DocTypeField follow one pattern: they treat IntegrationDataSourceType as
 * an IntegrationApplication.ApplicationType value and IntegrationDataSource as the primary key of
 * that application's DocTypeFieldList record, load the record, and return one of its values. They
 * return "" when either value is missing, the load fails, the type has no case, or an exception is
 * thrown. Each call loads its own record, so reading several values for one field loads the same
 * record several times.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50;
using static Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50Canada;
using static Dravobex.ContentCentral.BusinessObjects.Security;
using Dravobex.ContentCentral.CCWebServices;
using Dravobex.ContentCentral.SearchEngine;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        /// <summary>
        /// Rewrites the caller's list in place rather than returning a new one, so the response
        /// object that holds the list sees the result. Only Epicor line-item lookups are affected.
        /// </summary>
        private void EnsureEpicorRequiredSelectItems(
            FieldLookupEditorOptionsResponse options,
            List<FieldLookupSelectItemResponse> selectItems)
        {
            // With nothing to edit, the list is left exactly as it came in.
            if (options == null || selectItems == null)
                return;

            // Both flags must be set. Other integrations and Epicor header lookups keep their
            // select items untouched.
            if (!options.IsEpicor || !options.IsEpicorLineItemType)
                return;

            // Both required items target this field. It is the first populate field marked as a
            // line item, or else the first populate field of any kind.
            var mappedField = options.PopulateFields.FirstOrDefault(x => x.IsLineItem) ??
                              options.PopulateFields.FirstOrDefault();
            // If there are no populate fields, there is no destination for the required items, so
            // nothing is added.
            if (mappedField == null)
                return;

            // The block counts as present only when both items are first, in this order: a Static
            // item whose value equals the selected resource type, then a Field item reading the
            // POLine column. Type names are compared ignoring case, but the static value and the
            // column name must match exactly.
            var hasExpectedRequiredBlock =
                selectItems.Count >= 2 &&
                string.Equals(selectItems[0].Type, "Static", StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(selectItems[0].StaticValue, options.SelectedIntegrationResourceType ?? "", StringComparison.InvariantCulture) &&
                string.Equals(selectItems[1].Type, "Field", StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(selectItems[1].ExternalColumn, "POLine", StringComparison.InvariantCulture);

            // When the block is already in place, only the required flags are set. Ids, item
            // orders and any later items stay as they are.
            if (hasExpectedRequiredBlock)
            {
                selectItems[0].IsSystemRequired = true;
                selectItems[1].IsSystemRequired = true;
                return;
            }

            // The existing items are copied in ItemOrder order and each order is shifted up by 2
            // to free slots 0 and 1. For example, orders 0, 1 and 4 become 2, 3 and 6. ToList runs
            // the query now, so the copies exist before the Clear below empties the source list.
            // The required flag is cleared on every copy, so only the two items added below are
            // marked as required.
            var normalizedItems = selectItems
                .OrderBy(x => x.ItemOrder)
                .Select(x => new FieldLookupSelectItemResponse
                {
                    Id = x.Id,
                    ItemOrder = x.ItemOrder + 2,
                    DestinationDocTypeFieldId = x.DestinationDocTypeFieldId,
                    DestinationDocTypeFieldName = x.DestinationDocTypeFieldName,
                    Type = x.Type,
                    ExternalColumn = x.ExternalColumn,
                    StaticValue = x.StaticValue,
                    IsSystemRequired = false
                })
                .ToList();

            // The list is cleared and refilled, rather than replaced, because the caller holds a
            // reference to this list.
            selectItems.Clear();
            // Required item 0 supplies the selected resource type as a static value, or "" if none
            // is selected.
            selectItems.Add(new FieldLookupSelectItemResponse
            {
                Id = "epicor_required_0",
                ItemOrder = 0,
                DestinationDocTypeFieldId = mappedField.Id,
                DestinationDocTypeFieldName = mappedField.Name,
                Type = "Static",
                StaticValue = options.SelectedIntegrationResourceType ?? "",
                ExternalColumn = "",
                IsSystemRequired = true
            });
            // Required item 1 maps the POLine column to the same destination field as item 0.
            selectItems.Add(new FieldLookupSelectItemResponse
            {
                Id = "epicor_required_1",
                ItemOrder = 1,
                DestinationDocTypeFieldId = mappedField.Id,
                DestinationDocTypeFieldName = mappedField.Name,
                Type = "Field",
                StaticValue = "",
                ExternalColumn = "POLine",
                IsSystemRequired = true
            });
            // Existing items follow the required pair. Nothing is removed or merged, so a partial
            // or differently ordered earlier block stays in the list as ordinary items.
            selectItems.AddRange(normalizedItems);
        }

        /// <summary>
        /// Resolves the name to a known Epicor resource type and reads its
        /// ServiceOperationMetadataAttribute. The result is true only when that attribute exists
        /// and has IsLineItem set.
        /// </summary>
        private bool IsEpicorLineItemResourceType(string resourceTypeName)
        {
            // A blank or whitespace-only name is rejected before any type lookup.
            if (string.IsNullOrWhiteSpace(resourceTypeName))
                return false;

            // Any exception from resolving the type or reading its metadata gives false instead of
            // failing the request.
            try
            {
                Type resourceType = Epicor.GetKnownResourceTypeByName(resourceTypeName);
                var metadata = Epicor.GetEpicorClassMetadata<ServiceOperationMetadataAttribute>(resourceType);
                return metadata != null && metadata.IsLineItem;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a label of the form "&lt;product&gt; - &lt;connection or company name&gt;" by
        /// loading the settings object for the application's type with its Id.
        /// </summary>
        private string GetIntegrationApplicationDisplayLabel(IntegrationApplication integrationApp)
        {
            // The null-conditional covers both a missing application and an application with no
            // Id, and both give "".
            if (integrationApp?.Id == null)
                return "";

            try
            {
                // Each case constructs its settings object from the Id and reads a different name
                // property: Company, CompanyName or ConnectionName, depending on the product.
                switch (integrationApp.ApplicationEnum)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        var qbo = new Dravobex.ContentCentral.BusinessObjects.Integration.QuickBooksOnline(integrationApp.Id.Value);
                        return "QuickBooks Online - " + qbo.Company;
                    }

                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        var qbSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.QuickBooksDesktop.Settings(integrationApp.Id.Value);
                        return "QuickBooks Desktop - " + qbSettings.Company;
                    }

                    case IntegrationApplication.ApplicationType.Sage50:
                    {
                        var sageSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50.Settings(integrationApp.Id.Value);
                        return "Sage 50 - " + sageSettings.CompanyName;
                    }

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        var sage50CanadaSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Sage50Canada.Settings(integrationApp.Id.Value);
                        return "Sage 50 Canada - " + sage50CanadaSettings.CompanyName;
                    }

                    case IntegrationApplication.ApplicationType.Epicor:
                    {
                        var epicorSettings = new Dravobex.ContentCentral.BusinessObjects.IntegrationApplication.Epicor.Settings(integrationApp.Id.Value);
                        return "Epicor - " + epicorSettings.ConnectionName;
                    }

                    case IntegrationApplication.ApplicationType.Workday:
                    {
                        var workday = new Workday(integrationApp.Id.Value);
                        return "Workday - " + workday.ConnectionName;
                    }
                }
            }
            catch
            {
            }

            // Reached for any type without a case and whenever a settings constructor or property
            // throws. The enum name joined to the Id formatted with "N" still gives a non-empty
            // label.
            return integrationApp.ApplicationEnum + " - " + integrationApp.Id.Value.ToString("N");
        }

        /// <summary>
        /// Returns the IntegrationApplicationId stored on the field's per-application list record,
        /// as a string, or "" when the record or the id is missing.
        /// </summary>
        private string GetIntegrationApplicationId(DocTypeField field)
        {
            // Both values are needed: the type chooses which record class to load, and the source
            // value is that record's primary key.
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // A number with no matching case falls through the switch to the final "".
                var appType = (IntegrationApplication.ApplicationType) field.IntegrationDataSourceType.Value;
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        var item = new DocTypeFieldListQuickBooksDesktop();
                        // A failed load breaks out of the switch, so a missing record also gives
                        // "".
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.IntegrationApplicationId?.ToString() ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        var item = new DocTypeFieldListQuickBooksOnline();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.IntegrationApplicationId?.ToString() ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Sage50:
                    {
                        var item = new DocTypeFieldListSage50();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.IntegrationApplicationId?.ToString() ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        var item = new DocTypeFieldListSage50Canada();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.IntegrationApplicationId?.ToString() ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Epicor:
                    {
                        var item = new DocTypeFieldListEpicor();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.IntegrationApplicationId?.ToString() ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Workday:
                    {
                        var item = new DocTypeFieldListWorkday();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.IntegrationApplicationId?.ToString() ?? "";
                        break;
                    }
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns the resource type stored on the field's list record, giving "" when the record
        /// or value is missing.
        /// </summary>
        private string GetIntegrationResourceType(DocTypeField field)
        {
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // The same type-to-record mapping as GetIntegrationApplicationId, with a
                // ResourceType value read from each record instead.
                var appType = (IntegrationApplication.ApplicationType) field.IntegrationDataSourceType.Value;
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        var item = new DocTypeFieldListQuickBooksDesktop();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceType ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        var item = new DocTypeFieldListQuickBooksOnline();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceType ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Sage50:
                    {
                        var item = new DocTypeFieldListSage50();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceType ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        var item = new DocTypeFieldListSage50Canada();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceType ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Epicor:
                    {
                        var item = new DocTypeFieldListEpicor();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceType ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Workday:
                    {
                        var item = new DocTypeFieldListWorkday();
                        // Workday records have no ResourceType. Their ServiceType converted to a
                        // string is used in its place.
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ServiceType?.ToString() ?? "";
                        break;
                    }
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns the stored resource field for the field's integration, giving "" when the record
        /// or value is missing.
        /// </summary>
        private string GetIntegrationResourceField(DocTypeField field)
        {
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // The switch mirrors GetIntegrationResourceType, reading ResourceField from each
                // record instead.
                var appType = (IntegrationApplication.ApplicationType) field.IntegrationDataSourceType.Value;
                switch (appType)
                {
                    case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    {
                        var item = new DocTypeFieldListQuickBooksDesktop();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceField ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    {
                        var item = new DocTypeFieldListQuickBooksOnline();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceField ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Sage50:
                    {
                        var item = new DocTypeFieldListSage50();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceField ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Sage50Canada:
                    {
                        var item = new DocTypeFieldListSage50Canada();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceField ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Epicor:
                    {
                        var item = new DocTypeFieldListEpicor();
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.ResourceField ?? "";
                        break;
                    }

                    case IntegrationApplication.ApplicationType.Workday:
                    {
                        var item = new DocTypeFieldListWorkday();
                        // For Workday the Service value fills this role, matching the way
                        // ServiceType stands in for the resource type.
                        if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                            return item.Service ?? "";
                        break;
                    }
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns the Workday service operation for the field, or "" when the field is not backed
        /// by a Workday record.
        /// </summary>
        private string GetWorkdayServiceOperation(DocTypeField field)
        {
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // Every other integration type gives "" without loading any record.
                if (field.IntegrationDataSourceType.Value == (int) IntegrationApplication.ApplicationType.Workday)
                {
                    var item = new DocTypeFieldListWorkday();
                    // If the load fails, control falls through to the final "".
                    if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                        return item.ServiceOperation ?? "";
                }
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns the Workday service field for the field, or "" for any other integration type.
        /// </summary>
        private string GetWorkdayServiceField(DocTypeField field)
        {
            if (!field.IntegrationDataSource.HasValue || !field.IntegrationDataSourceType.HasValue)
                return "";

            try
            {
                // The same type guard as GetWorkdayServiceOperation. Only ServiceField is read
                // from the loaded record.
                if (field.IntegrationDataSourceType.Value == (int) IntegrationApplication.ApplicationType.Workday)
                {
                    var item = new DocTypeFieldListWorkday();
                    if (item.LoadByPrimaryKey(field.IntegrationDataSource.Value))
                        return item.ServiceField ?? "";
                }
            }
            catch
            {
            }

            return "";
        }
    }
}
