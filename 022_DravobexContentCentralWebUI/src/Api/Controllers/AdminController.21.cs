/*
 * Keeps QuickBooks duplicate-check settings in step across sibling DocType fields, and maintains
 * each field's record in a per-application integration table. PropagateQBDuplicateSettings
 * compares the QuickBooks field names mapped before and after an edit, loads the fields in the
 * same scope (global, or one doc type), collects matching IDs, then reloads each by primary key to
 * set or clear the flag and its four mapping names. ClearQBDuplicateSettingsFromRelatedFields
 * clears the settings of flagged fields that name the edited field as a source.
 * SaveFieldIntegrationRecord creates or updates the record for the chosen application and writes
 * its ID and type onto the field in memory; the field itself is not saved here. The delete helpers
 * remove a record by ID, for one application type or for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
	public partial class AdminController : ReactApiController
	{
        /// <summary>
        /// When a user maps a string DocType field to a QuickBooks vendor, reference number,
        /// transaction date, or amount field, automatically set or remove the
        /// CheckForQuickBooksDuplicateValue flag and copy over the QB field mappings.
        /// Adds the flag to the other mapped field and removes it from fields whose
        /// mappings were removed.
        /// </summary>
        /// <param name="oldMappedFieldNames">The QB field names that were mapped on this field before the server-side field update, used to remove the flag from fields that are no longer mapped.</param>
        private void PropagateQBDuplicateSettings(
            DocTypeField editField,
            bool isGlobalField,
            Guid? docTypeId,
            string vendor,
            string refNumber,
            string txnDate,
            string amount,
            HashSet<string> oldMappedFieldNames)
        {
            // Build the new set of QB field names mapped on this field
            var newMappedFieldNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Null or empty arguments leave that slot unmapped. Because the set ignores case, the
            // same name in two slots becomes one entry: vendor "Vendor" and amount "vendor" give a
            // single entry.
            if (!string.IsNullOrEmpty(vendor))
                newMappedFieldNames.Add(vendor);
            if (!string.IsNullOrEmpty(refNumber))
                newMappedFieldNames.Add(refNumber);
            if (!string.IsNullOrEmpty(txnDate))
                newMappedFieldNames.Add(txnDate);
            if (!string.IsNullOrEmpty(amount))
                newMappedFieldNames.Add(amount);

            // Exclude the field being edited from the new set
            newMappedFieldNames.Remove(editField.Name);

            // This set holds the names that were mapped before but are not mapped now. For
            // example, old {Vendor, Total} and new {Vendor, Date} give removed {Total}. The copy
            // uses OrdinalIgnoreCase whatever comparer the caller's set had, so the subtraction
            // ignores case.
            var removedMappedFieldNames = new HashSet<string>(oldMappedFieldNames, StringComparer.OrdinalIgnoreCase);
            removedMappedFieldNames.ExceptWith(newMappedFieldNames);

            // When nothing was added or removed, the method returns before any fields are loaded.
            if (newMappedFieldNames.Count == 0 && removedMappedFieldNames.Count == 0)
                return;

            // Load all string fields of the same scope
            var relatedFields = new DocTypeFieldCollection();

            // Global fields are only matched against other global fields. Doc-type fields are only
            // matched against fields of the same doc type.
            if (isGlobalField)
            {
                relatedFields.LoadGlobalFields(DocTypeFieldLineItemType.Both);
            }
            else
            {
                // Without a doc type ID there is no scope to search, so no sibling field is
                // changed.
                if (!docTypeId.HasValue)
                    return;
                relatedFields.LoadByDocTypeIdAndFieldType(
                    docTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both);
            }

            var fieldIdsToSetFlag   = new List<Guid>();
            var fieldIdsToClearFlag = new List<Guid>();

            // After ExceptWith the two sets share no names, so each field lands in at most one
            // list. Matching ignores case, so a field named "vendor" matches a mapping of
            // "Vendor".
            foreach (var relatedField in relatedFields)
            {
                // Unsaved fields have no ID to reload by. The edited field is skipped because its
                // own settings are handled by the caller.
                if (relatedField.Id == null || relatedField.Id == editField.Id)
                    continue;

                if (newMappedFieldNames.Contains(relatedField.Name))
                {
                    fieldIdsToSetFlag.Add(relatedField.Id.Value);
                }
                else if (removedMappedFieldNames.Contains(relatedField.Name))
                {
                    fieldIdsToClearFlag.Add(relatedField.Id.Value);
                }
            }

            // Each ID is reloaded by primary key and saved on its own, and an ID that no longer
            // loads is skipped. Every newly mapped field receives the same four names as the
            // edited field, so all fields in the group end up with identical settings.
            foreach (var fieldId in fieldIdsToSetFlag)
            {
                var field = new DocTypeField();
                if (field.LoadByPrimaryKey(fieldId))
                {
                    field.CheckForQuickBooksDuplicateValue = true;
                    field.QBFieldMappingVendor             = vendor;
                    field.QBFieldMappingRefNumber          = refNumber;
                    field.QBFieldMappingTxnDate            = txnDate;
                    field.QBFieldMappingAmount             = amount;
                    field.Save();
                }
            }

            // Clearing drops the flag and all four mapping names, not only the name that was
            // removed.
            foreach (var fieldId in fieldIdsToClearFlag)
            {
                var field = new DocTypeField();
                if (field.LoadByPrimaryKey(fieldId))
                {
                    field.CheckForQuickBooksDuplicateValue = false;
                    field.QBFieldMappingVendor             = null;
                    field.QBFieldMappingRefNumber          = null;
                    field.QBFieldMappingTxnDate            = null;
                    field.QBFieldMappingAmount             = null;
                    field.Save();
                }
            }
        }

        /// <summary>
        /// Find all other string fields in the same scope that have CheckForQuickBooksDuplicateValue = true
        /// and whose QB duplicate settings use the supplied field name as one of their sources,
        /// and clear their CheckForQuickBooksDuplicateValue setting.
        /// Called when a QB duplicate check source field is deleted or a field's name is changed.
        /// </summary>
        /// <param name="editField">The field being deleted (form/table) or renamed (global) whose name was used as a QB duplicate check source.</param>
        private void ClearQBDuplicateSettingsFromRelatedFields(
            DocTypeField editField,
            bool isGlobalField,
            Guid? docTypeId)
        {
            // The scope rule is the same as in PropagateQBDuplicateSettings: global fields among
            // global fields, doc-type fields within their doc type.
            var relatedFields = new DocTypeFieldCollection();

            if (isGlobalField)
            {
                relatedFields.LoadGlobalFields(DocTypeFieldLineItemType.Both);
            }
            else
            {
                if (!docTypeId.HasValue)
                    return;
                relatedFields.LoadByDocTypeIdAndFieldType(
                    docTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.Both);
            }

            var fieldIdsToUpdate = new List<Guid>();

            foreach (var relatedField in relatedFields)
            {
                if (relatedField.Id == null || relatedField.Id == editField.Id)
                    continue;

                // A null flag counts as off, so such fields are never cleared here.
                bool hasFlag = relatedField.CheckForQuickBooksDuplicateValue.HasValue &&
                               relatedField.CheckForQuickBooksDuplicateValue.Value;
                if (!hasFlag)
                    continue;

                // If any of the four QB duplicate field names match this field's name, clear the flag
                bool isRelated =
                    relatedField.QBFieldMappingVendor    == editField.Name ||
                    relatedField.QBFieldMappingRefNumber == editField.Name ||
                    relatedField.QBFieldMappingTxnDate   == editField.Name ||
                    relatedField.QBFieldMappingAmount    == editField.Name;

                // These comparisons use ordinary C# string equality, which is case-sensitive. A
                // mapping of "vendor" does not match a field named "Vendor", unlike the
                // case-insensitive sets above.
                if (isRelated)
                    fieldIdsToUpdate.Add(relatedField.Id.Value);
            }

            // IDs are collected first and each is then reloaded before saving, the same two-step
            // pattern as PropagateQBDuplicateSettings.
            foreach (var fieldId in fieldIdsToUpdate)
            {
                var field = new DocTypeField();
                if (field.LoadByPrimaryKey(fieldId))
                {
                    field.CheckForQuickBooksDuplicateValue = false;
                    field.QBFieldMappingVendor             = null;
                    field.QBFieldMappingRefNumber          = null;
                    field.QBFieldMappingTxnDate            = null;
                    field.QBFieldMappingAmount             = null;
                    field.Save();
                }
            }
        }

        // Saves (or updates) the integration-specific mapping record for a field based on the selected application.
        // If the application has changed, the old record is deleted and a new one is created.
        private void SaveFieldIntegrationRecord(
            DocTypeField field,
            string integrationApplicationId,
            string resourceType,
            string resourceField,
            string workdayServiceOperation = null,
            string workdayServiceField     = null)
        {
            // Parse application ID
            if (string.IsNullOrEmpty(integrationApplicationId))
            {
                // Integration is being removed — delete any existing record
                DeleteFieldIntegrationRecords(field);
                // Once the records are deleted, the pointer and type are cleared so the field
                // references no integration. The caller still has to save the field.
                field.IntegrationDataSource     = null;
                field.IntegrationDataSourceType = null;
                return;
            }

            Guid appGuid;
            // An ID that is not a GUID returns with the field untouched, and nothing is deleted.
            if (!Guid.TryParse(integrationApplicationId, out appGuid))
                return;

            var app = new IntegrationApplication();
            // An application ID with no matching row also returns with the field unchanged.
            if (!app.LoadByPrimaryKey(appGuid))
                return;

            // The application type decides which of the six per-application tables holds this
            // field's record.
            var newAppType = app.ApplicationEnum;

            // If the application type has changed, delete the old integration record
            if (field.IntegrationDataSource.HasValue && field.IntegrationDataSourceType.HasValue)
            {
                // IntegrationDataSourceType holds the enum as an int (written at the end of this
                // method), so the cast recovers the previous application.
                var oldAppType = (IntegrationApplication.ApplicationType)field.IntegrationDataSourceType.Value;
                if (oldAppType != newAppType)
                {
                    try
                    {
                        // Exceptions from the delete are swallowed, and the pointer is cleared
                        // whether or not the delete succeeded.
                        DeleteFieldIntegrationRecordByType(field.IntegrationDataSource.Value, oldAppType);
                    }
                    catch { }
                    // Null out the pointer now — the old record belongs to another application, so leaving
                    // the stale GUID in place would cause the UPDATE path below to attempt
                    // loading a record that no longer applies.
                    field.IntegrationDataSource = null;
                    field.IntegrationDataSourceType = null;
                }
            }

            // When the field still has a pointer, the existing record is loaded and overwritten.
            // Otherwise a new record is created. In every branch the Id is read after Save, so a
            // new record's key is available to write back onto the field.
            switch (newAppType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                    // Create or update the QB Desktop list record
                    var qbdRecord = new DocTypeFieldListQuickBooksDesktop();
                    if (field.IntegrationDataSource.HasValue)
                        qbdRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);
                    qbdRecord.IntegrationApplicationId = appGuid;
                    qbdRecord.ResourceType     = resourceType     ?? "";
                    qbdRecord.ResourceField    = resourceField    ?? "";
                    // The cache refresh time is reset to the minimum T-SQL date on every save,
                    // which places it before any real refresh time.
                    qbdRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    qbdRecord.Save();
                    field.IntegrationDataSource = qbdRecord.Id.Value;
                    break;

                // The QuickBooks Online branch works like the Desktop one but uses its own table.
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                    var qboRecord = new DocTypeFieldListQuickBooksOnline();
                    if (field.IntegrationDataSource.HasValue)
                        qboRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);
                    qboRecord.IntegrationApplicationId = appGuid;
                    qboRecord.ResourceType     = resourceType     ?? "";
                    qboRecord.ResourceField    = resourceField    ?? "";
                    qboRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    qboRecord.Save();
                    field.IntegrationDataSource = qboRecord.Id.Value;
                    break;

                // The Sage 50 branch follows the same create-or-update steps as the QuickBooks
                // branches.
                case IntegrationApplication.ApplicationType.Sage50:
                    var s50Record = new DocTypeFieldListSage50();
                    if (field.IntegrationDataSource.HasValue)
                        s50Record.LoadByPrimaryKey(field.IntegrationDataSource.Value);
                    s50Record.IntegrationApplicationId = appGuid;
                    s50Record.ResourceType     = resourceType     ?? "";
                    s50Record.ResourceField    = resourceField    ?? "";
                    s50Record.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    s50Record.Save();
                    field.IntegrationDataSource = s50Record.Id.Value;
                    break;

                // The Sage 50 Canada branch follows the same create-or-update steps in its own
                // table.
                case IntegrationApplication.ApplicationType.Sage50Canada:
                    var sCnRecord = new DocTypeFieldListSage50Canada();
                    if (field.IntegrationDataSource.HasValue)
                        sCnRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);
                    sCnRecord.IntegrationApplicationId = appGuid;
                    sCnRecord.ResourceType     = resourceType     ?? "";
                    sCnRecord.ResourceField    = resourceField    ?? "";
                    sCnRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    sCnRecord.Save();
                    field.IntegrationDataSource = sCnRecord.Id.Value;
                    break;

                // The Epicor branch follows the same create-or-update steps in its own table.
                case IntegrationApplication.ApplicationType.Epicor:
                    var epRecord = new DocTypeFieldListEpicor();
                    if (field.IntegrationDataSource.HasValue)
                        epRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);
                    epRecord.IntegrationApplicationId = appGuid;
                    epRecord.ResourceType     = resourceType     ?? "";
                    epRecord.ResourceField    = resourceField    ?? "";
                    epRecord.LastCacheRefreshUtc = DateHelper.GetMinimumTSqlDateUtc();
                    epRecord.Save();
                    field.IntegrationDataSource = epRecord.Id.Value;
                    break;

                // Workday uses different columns from the other branches. resourceType becomes an
                // integer service type, resourceField becomes Service, and the two optional
                // Workday arguments fill ServiceOperation and ServiceField.
                case IntegrationApplication.ApplicationType.Workday:
                    var wdRecord = new DocTypeFieldListWorkday();
                    if (field.IntegrationDataSource.HasValue)
                        wdRecord.LoadByPrimaryKey(field.IntegrationDataSource.Value);
                    wdRecord.IntegrationApplicationId = appGuid;
                    int serviceTypeVal;
                    // A numeric string converts to its value, so "3" gives 3. A null or
                    // non-numeric value such as "abc" gives 0.
                    wdRecord.ServiceType           = int.TryParse(resourceType, out serviceTypeVal) ? serviceTypeVal : 0;
                    wdRecord.Service               = resourceField                 ?? "";
                    wdRecord.ServiceOperation      = workdayServiceOperation       ?? "";
                    wdRecord.ServiceField          = workdayServiceField           ?? "";
                    wdRecord.LastCacheRefreshUtc   = DateHelper.GetMinimumTSqlDateUtc();
                    wdRecord.Save();
                    field.IntegrationDataSource = wdRecord.Id.Value;
                    break;
            }

            // The type is written after the switch for every application, and the int is what the
            // type-change check above reads back on the next save.
            field.IntegrationDataSourceType = (int)newAppType;
        }

        // Deletes the integration record referenced by the field's IntegrationDataSource column, trying each application type.
        private void DeleteFieldIntegrationRecords(DocTypeField field)
        {
            // A field without a pointer has no record to delete.
            if (!field.IntegrationDataSource.HasValue)
                return;
            try
            {
                var recordId = field.IntegrationDataSource.Value;
                // The field's stored type is not consulted. The ID is tried against every
                // application table, and only a table holding that key loses a row.
                var appTypes = new[]
                {
                    IntegrationApplication.ApplicationType.QuickBooksDesktop,
                    IntegrationApplication.ApplicationType.QuickBooksOnline,
                    IntegrationApplication.ApplicationType.Sage50,
                    IntegrationApplication.ApplicationType.Sage50Canada,
                    IntegrationApplication.ApplicationType.Epicor,
                    IntegrationApplication.ApplicationType.Workday
                };
                // An exception in one table ends the loop, so later tables are not tried, and the
                // catch below swallows it.
                foreach (var at in appTypes)
                    DeleteFieldIntegrationRecordByType(recordId, at);
            }
            catch { }
        }

        /// <summary>
        /// Deletes the record with this ID from the table for the given application type. A missing
        /// record does nothing, and an enum value without a case does nothing.
        /// </summary>
        private void DeleteFieldIntegrationRecordByType(
            Guid recordId,
            IntegrationApplication.ApplicationType appType)
        {
            switch (appType)
            {
                case IntegrationApplication.ApplicationType.QuickBooksDesktop:
                {
                    var r = new DocTypeFieldListQuickBooksDesktop();
                    // MarkAsDeleted only flags the entity; the following Save performs the delete.
                    if (r.LoadByPrimaryKey(recordId)) { r.MarkAsDeleted(); r.Save(); }
                    break;
                }
                case IntegrationApplication.ApplicationType.QuickBooksOnline:
                {
                    var r = new DocTypeFieldListQuickBooksOnline();
                    if (r.LoadByPrimaryKey(recordId)) { r.MarkAsDeleted(); r.Save(); }
                    break;
                }
                case IntegrationApplication.ApplicationType.Sage50:
                {
                    var r = new DocTypeFieldListSage50();
                    if (r.LoadByPrimaryKey(recordId)) { r.MarkAsDeleted(); r.Save(); }
                    break;
                }
                case IntegrationApplication.ApplicationType.Sage50Canada:
                {
                    var r = new DocTypeFieldListSage50Canada();
                    if (r.LoadByPrimaryKey(recordId)) { r.MarkAsDeleted(); r.Save(); }
                    break;
                }
                case IntegrationApplication.ApplicationType.Epicor:
                {
                    var r = new DocTypeFieldListEpicor();
                    if (r.LoadByPrimaryKey(recordId)) { r.MarkAsDeleted(); r.Save(); }
                    break;
                }
                case IntegrationApplication.ApplicationType.Workday:
                {
                    var r = new DocTypeFieldListWorkday();
                    if (r.LoadByPrimaryKey(recordId)) { r.MarkAsDeleted(); r.Save(); }
                    break;
                }
            }
        }
    }
}
