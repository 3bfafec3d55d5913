/*
 * Serves the admin endpoints that edit how a document type builds folder and file names, and that
 * read and edit its retention policy. Each action runs the same gate first: a signed-in user, then
 * administrator status or the Catalogs admin permission, then HasCatalogAdminAccessToDocType on
 * the loaded document type. The retention actions also refuse the Workgroup edition. Updates are
 * partial: request fields left null keep the stored value, while a supplied item list replaces
 * every stored item of that kind. Any exception is logged and returned as a BadRequest carrying a
 * generic message for an action-specific code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Net;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers {

  public partial class CatalogsController : ReactApiController {

    #region API Actions

    /// <summary>
    /// PUT api/react/catalogs/doctypes/{docTypeId}/folder-file-building
    /// Update folder/file building settings for a document type
    /// </summary>
    [HttpPut]
    [Route("doctypes/{docTypeId:guid}/folder-file-building")]
    [FilingConfigurationLockFilter]
    public IHttpActionResult UpdateFolderFileBuilding(Guid docTypeId, [FromBody] UpdateFolderFileBuildingRequest request) {

      // The try covers every step, so a malformed field id in an item (new Guid throws) or a
      // failing save ends in the catch below.
      try {
        // Authentication & authorization
        User user = GetCurrentUser();
        // A null user ends the request before any permission or data lookup.
        if (user == null) {
          return UnauthorizedError("Unauthorized");
        }

        bool isAdmin = user.IsAdministrator();
        // Administrators skip the permission lookup; other users need the Catalogs admin
        // permission.
        if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new AdminPermission.PermissionType[] {
          AdminPermission.PermissionType.Catalogs})) {
          return ForbiddenError("You do not have permission to update folder/file building settings");
        }

        // Load document type
        DocType docType = new DocType();
        // LoadByPrimaryKey returning false maps to 404, and this happens before the
        // per-document-type access check.
        if (!docType.LoadByPrimaryKey(docTypeId)) {
          return NotFoundError("Document type not found");
        }

        // Check catalog access
        if (!HasCatalogAdminAccessToDocType(user, docType)) {
          // The general Catalogs permission is not enough on its own, because access to this
          // document type is also checked. Both refusals return the same message.
          return ForbiddenError("You do not have permission to update folder/file building settings");
        }

        // Default null request to empty
        request = request ?? new UpdateFolderFileBuildingRequest();

        // Validate field values
        string fileBuilderInvalidChar = request.FolderFileBuilderInvalidChar ?? docType.FolderFileBuilderInvalidChar ?? "_";
        // Trim to max 1 char
        if (!string.IsNullOrEmpty(fileBuilderInvalidChar)) {
          // The character resolves from the request, then the stored value, then "_", and only its
          // first character is kept, so "-x" becomes "-". An empty string from the request skips
          // trimming and stays empty.
          fileBuilderInvalidChar = fileBuilderInvalidChar.Substring(0, 1);
        }

        // Same precedence as the builder character: request, then stored value, then empty string.
        string folderEmptyFieldText = request.FolderEmptyFieldText ?? docType.FolderEmptyFieldText ?? "";

        // Validate no invalid filename chars in field text values
        char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
        // Both values are checked even when the request leaves them out, because they fall back to
        // the stored values. A stored value holding a character from GetInvalidFileNameChars
        // therefore makes this request return 400 as well.
        if (!string.IsNullOrEmpty(fileBuilderInvalidChar) && fileBuilderInvalidChar.IndexOfAny(invalidChars) > -1) {
          return Error("VALIDATION_ERROR", "Invalid file builder character", HttpStatusCode.BadRequest);
        }

        if (!string.IsNullOrEmpty(folderEmptyFieldText) && folderEmptyFieldText.IndexOfAny(invalidChars) > -1) {
          return Error("VALIDATION_ERROR", "Folder empty field text contains invalid characters", HttpStatusCode.BadRequest);
        }

        // Update document type settings
        if (request.FolderBuildingEnabled != null) {
          // Each setting below is written only when the request supplies it; null keeps the stored
          // value.
          docType.FolderBuildingEnabled = request.FolderBuildingEnabled.Value;
        }

        if (request.FileBuildingEnabled != null) {
          docType.FileBuildingEnabled = request.FileBuildingEnabled.Value;
        }

        if (request.AllowUserToBypassFolderFileBuilding != null) {
          docType.AllowUserToBypassFolderFileBuilding = request.AllowUserToBypassFolderFileBuilding.Value;
        }

        if (request.AllowUserToBypassForClipboardCut != null) {
          docType.AllowUserToBypassFolderFileBuildingForClipboardCut = request.AllowUserToBypassForClipboardCut.Value;
        }

        // The trimmed, validated value is written, not the raw request string.
        if (request.FolderFileBuilderInvalidChar != null) {
          docType.FolderFileBuilderInvalidChar = fileBuilderInvalidChar;
        }

        if (request.FolderEmptyFieldText != null) {
          docType.FolderEmptyFieldText = folderEmptyFieldText;
        }

        // Process folder build items if provided
        if (request.FolderBuildItems != null) {
          // Delete existing items for this doctype
          DocTypeFolderBuildItemCollection existingFolderItems = new DocTypeFolderBuildItemCollection();
          // The folder items loaded for this id are marked deleted and saved at once, before any
          // new item is read, so the new list fully replaces the old one.
          existingFolderItems.LoadCustom(docTypeId);
          if (existingFolderItems.Count > 0) {
            existingFolderItems.MarkAllAsDeleted();
            existingFolderItems.Save();
          }

          // Strip trailing document ID and extension items
          List<FolderBuildItemRequest> folderBuildItems = request.FolderBuildItems.ToList();
          // Trailing DocIdAndExtension entries are dropped case-insensitively, and only from the
          // end. For example, [Field, Text, DocIdAndExtension, docidandextension] becomes [Field,
          // Text]. An entry in the middle stays and must then parse as a folder item type below.
          while (folderBuildItems.Count > 0 &&
                 string.Equals(folderBuildItems[folderBuildItems.Count - 1].ItemType,
                               "DocIdAndExtension",
                               StringComparison.OrdinalIgnoreCase)) {
            folderBuildItems.RemoveAt(folderBuildItems.Count - 1);
          }

          // Create new items
          DocTypeFolderBuildItemCollection items = new DocTypeFolderBuildItemCollection();
          // ItemOrder numbers the kept items from 1 in request order, so three items get 1, 2 and
          // 3 with no gap left by stripped entries.
          int order = 1;
          foreach (FolderBuildItemRequest itemReq in folderBuildItems) {
            // Validate item type
            DocTypeFolderBuildItemType itemType;
            // An unknown or blank type stops the request with 400, and the new items built so far
            // are not saved, because their Save call comes after the loop.
            if (!TryParseFolderItemType(itemReq.ItemType, out itemType)) {
              return Error("VALIDATION_ERROR", "Invalid folder item type: " + itemReq.ItemType, HttpStatusCode.BadRequest);
            }

            DocTypeFolderBuildItem item = new DocTypeFolderBuildItem();
            item.AddNew();
            item.DocTypeId = docTypeId;
            item.ItemTypeEnum = itemType;
            item.ItemOrder = order++;

            // Set fields based on item type
            if (itemType == DocTypeFolderBuildItemType.Field) {
              // A Field item must name a field. An empty id is rejected here, while a non-empty id
              // that is not a GUID makes new Guid throw and lands in the catch block.
              if (string.IsNullOrEmpty(itemReq.DocTypeFieldId)) {
                return Error("VALIDATION_ERROR", "Folder field item requires a field selection", HttpStatusCode.BadRequest);
              }
              item.DocTypeFieldId = new Guid(itemReq.DocTypeFieldId);
              item.ItemText = itemReq.ItemText ?? "";
              // Only folder Field items carry NumFieldSubfolderChars, and it is copied as sent.
              item.NumFieldSubfolderChars = itemReq.NumFieldSubfolderChars;
            }
            else if (itemType == DocTypeFolderBuildItemType.Text) {
              item.DocTypeFieldId = null;
              item.ItemText = itemReq.ItemText ?? "";
            }
            else if (itemType == DocTypeFolderBuildItemType.DocumentType) {
              item.DocTypeFieldId = null;
              // A DocumentType item with empty or null text stores the document type's name
              // instead.
              item.ItemText = string.IsNullOrEmpty(itemReq.ItemText) ? docType.Name : itemReq.ItemText;
            }
            else {
              // DOCUMENT_ID - system property, no user text needed
              item.DocTypeFieldId = null;
              // Any other parsed type stores no field id and keeps the text sent, or an empty
              // string.
              item.ItemText = itemReq.ItemText ?? "";
            }

            items.AttachEntity(item);
          }

          // Save runs only when at least one item was built. An empty list, or one made only of
          // trailing DocIdAndExtension entries, leaves no folder items, since the old ones were
          // already deleted.
          if (items.Count > 0) {
            items.Save();
          }
        }

        // Process file build items if provided
        if (request.FileBuildItems != null) {
          // Delete existing items for this doctype
          DocTypeFileBuildItemCollection existingItems = new DocTypeFileBuildItemCollection();
          // Same replace-all flow as the folder items, except that DocIdAndExtension entries are
          // not stripped and Field items carry no subfolder character count.
          existingItems.LoadCustom(docTypeId);
          if (existingItems.Count > 0) {
            existingItems.MarkAllAsDeleted();
            existingItems.Save();
          }

          // Create new items
          DocTypeFileBuildItemCollection items = new DocTypeFileBuildItemCollection();
          // Numbering starts at 1 here too, independent of the folder list.
          int order = 1;
          foreach (FileBuildItemRequest itemReq in request.FileBuildItems) {
            // Validate item type
            DocTypeFileBuildItemType itemType;
            // TryParseFileItemType decides validity; a failure returns 400 with the raw type in
            // the message.
            if (!TryParseFileItemType(itemReq.ItemType, out itemType)) {
              return Error("VALIDATION_ERROR", "Invalid file item type: " + itemReq.ItemType, HttpStatusCode.BadRequest);
            }

            DocTypeFileBuildItem item = new DocTypeFileBuildItem();
            item.AddNew();
            item.DocTypeId = docTypeId;
            item.ItemTypeEnum = itemType;
            item.ItemOrder = order++;

            // Set fields based on item type
            if (itemType == DocTypeFileBuildItemType.Field) {
              // Same field rule as for folder items: an empty id gives 400, and a malformed one
              // throws into the catch.
              if (string.IsNullOrEmpty(itemReq.DocTypeFieldId)) {
                return Error("VALIDATION_ERROR", "File field item requires a field selection", HttpStatusCode.BadRequest);
              }
              item.DocTypeFieldId = new Guid(itemReq.DocTypeFieldId);
              item.ItemText = itemReq.ItemText ?? "";
            }
            else if (itemType == DocTypeFileBuildItemType.Text) {
              item.DocTypeFieldId = null;
              item.ItemText = itemReq.ItemText ?? "";
            }
            else if (itemType == DocTypeFileBuildItemType.DocumentType) {
              item.DocTypeFieldId = null;
              // Empty text falls back to the document type's name here as well.
              item.ItemText = string.IsNullOrEmpty(itemReq.ItemText) ? docType.Name : itemReq.ItemText;
            }
            else {
              // DOCUMENT_ID - system property, no user text needed
              item.DocTypeFieldId = null;
              item.ItemText = itemReq.ItemText ?? "";
            }

            items.AttachEntity(item);
          }

          // With no items built, nothing is inserted and the document type keeps no file items.
          if (items.Count > 0) {
            items.Save();
          }
        }

        // Save document type settings
        docType.Save();

        // Before this point docType.Save has written the scalar settings, after both item lists.
        // The response carries only a message, not the updated values.
        return Success(new { Message = "Folder/file building settings updated successfully" });
      }
      catch (Exception ex) {
        LogException(ex);
        // Any exception, a malformed GUID or a failed save included, is reported as 400 with the
        // generic text for this code rather than the exception text.
        return Error("FOLDER_FILE_BUILDING_UPDATE_ERROR", ErrorCodes.GenericMessageFor("FOLDER_FILE_BUILDING_UPDATE_ERROR"), HttpStatusCode.BadRequest);
      }
    }

    /// <summary>
    /// GET api/react/catalogs/doctypes/{docTypeId}/retention
    /// Get retention policy for a document type
    /// </summary>
    [HttpGet]
    [Route("doctypes/{docTypeId:guid}/retention")]
    public IHttpActionResult GetRetentionPolicy(Guid docTypeId) {

      // Reads the policy without writing it. When none is stored, a new in-memory policy supplies
      // the defaults and is never saved here.
      try {

        // Authentication & authorization

        // Get current user
        User user = GetCurrentUser();
        if (user == null) {
          return UnauthorizedError("Unauthorized");
        }

        // Check for Manage Document Types Catalog Changes permission
        bool isAdmin = user.IsAdministrator();
        if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new AdminPermission.PermissionType[] {
          AdminPermission.PermissionType.Catalogs})) {
          return ForbiddenError("You do not have permission to view retention policy");
        }

        // License check - Workgroup doesn't have retention
        UserLicense license = new UserLicense();
        // Edition is checked before the document type is loaded, so Workgroup gets 403 even for an
        // unknown id.
        if (license.Edition == ContentCentralEdition.Workgroup) {
          return ForbiddenError("Retention policy is not available in Workgroup edition");
        }

        // Load document type
        DocType docType = new DocType();
        if (!docType.LoadByPrimaryKey(docTypeId)) {
          return NotFoundError("Document type not found");
        }

        // Document type must have an associated catalog
        if (!docType.CatalogId.HasValue) {
          // Unlike the update action, reading requires the document type to have a catalog, whose
          // id and name go into the response.
          return NotFoundError("Document type has no associated catalog");
        }

        // Load the associated catalog
        Catalog catalog = new Catalog();
        if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value)) {
          return NotFoundError("Associated catalog not found");
        }

        // Check document type access (catalog admin or DocumentTypes_Catalogs_Changes admin)
        if (!HasCatalogAdminAccessToDocType(user, docType)) {
          // Access is checked only after the catalog loads, so a missing catalog answers 404
          // rather than 403.
          return ForbiddenError("You do not have permission to view retention policy");
        }

        // Load retention policy (create by default if not exists)
        DocTypeRetentionPolicy policy = new DocTypeRetentionPolicy();
        if (!policy.LoadByPrimaryKey(docTypeId)) {
          // Create new policy with defaults
          policy.AddNew();
          // The new policy stays unsaved, and its null fields pick up the response defaults below.
          policy.DocTypeId = docTypeId;
        }

        // Determine period base enum from value
        string periodBase = GetPeriodKeyFromValue(policy.PeriodBase);
        // PeriodBase is stored as a PeriodTypes value and mapped back to its key here. If no key
        // results, the first key of PeriodTypes is used, or "Year" when there are no keys.
        if (string.IsNullOrEmpty(periodBase)) {
          periodBase = DocTypeRetentionPolicy.PeriodTypes.Keys.FirstOrDefault() ?? "Year";
        }

        // Determine interval enum from value
        string processInterval = string.IsNullOrEmpty(policy.ProcessInterval)
          ? "Never"
          : policy.ProcessInterval;

        // Build response with dropdown options
        List<IntervalTypeOptionResponse> intervalTypes = BuildIntervalTypeOptions();
        // The interval options are the same list the update action reads its start-day limits
        // from.
        List<PeriodTypeOptionResponse> periodTypes = BuildPeriodTypeOptions();

        // Null stored values fall back to defaults: Enabled false, multiplier 1, start day 1,
        // start hour 0 and interval "Never". A stored description wins; otherwise the description
        // is computed from the resolved key and multiplier.
        RetentionPolicyResponse response = new RetentionPolicyResponse {
          DocTypeId = docType.Id.Value.ToString(),
          DocTypeName = docType.Name,
          CatalogId = catalog.Id.Value.ToString(),
          CatalogName = catalog.Name,
          Enabled = policy.Enabled ?? false,
          PeriodBase = periodBase,
          PeriodMultiplier = policy.PeriodMultiplier ?? 1,
          PeriodDescription = policy.PeriodDescription ?? DocTypeRetentionPolicy.GetPeriodDescription(periodBase, policy.PeriodMultiplier ?? 1),
          ProcessInterval = processInterval,
          ProcessStartDay = policy.ProcessStartDay ?? 1,
          ProcessStartHour = policy.ProcessStartHour ?? 0,
          PeriodTypes = periodTypes,
          IntervalTypes = intervalTypes
        };

        return Success(response);
      }
      catch (Exception ex) {
        LogException(ex);
        // A load failure is reported as 400 with the generic text for RETENTION_POLICY_LOAD_ERROR.
        return Error("RETENTION_POLICY_LOAD_ERROR", ErrorCodes.GenericMessageFor("RETENTION_POLICY_LOAD_ERROR"), HttpStatusCode.BadRequest);
      }
    }

    /// <summary>
    /// PUT api/react/catalogs/doctypes/{docTypeId}/retention
    /// Update retention policy for a document type
    /// </summary>
    [HttpPut]
    [Route("doctypes/{docTypeId:guid}/retention")]
    public IHttpActionResult UpdateRetentionPolicy(Guid docTypeId, [FromBody] UpdateRetentionPolicyRequest request) {

      // Applies the same gate as the read action but does not require the document type to have a
      // catalog. A missing policy row is created and saved.
      try {

        // Authentication & authorization

        // Get current user
        User user = GetCurrentUser();
        if (user == null) {
          return UnauthorizedError("Unauthorized");
        }

        // Check for Manage Document Types Catalog Changes permission
        bool isAdmin = user.IsAdministrator();
        if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(user.Id.Value, new AdminPermission.PermissionType[] {
          AdminPermission.PermissionType.Catalogs})) {
          return ForbiddenError("You do not have permission to update retention policy");
        }

        // License check - Workgroup doesn't have retention
        UserLicense license = new UserLicense();
        if (license.Edition == ContentCentralEdition.Workgroup) {
          return ForbiddenError("Retention policy is not available in Workgroup edition");
        }

        // Load document type
        DocType docType = new DocType();
        if (!docType.LoadByPrimaryKey(docTypeId)) {
          return NotFoundError("Document type not found");
        }

        // Check document type access (catalog admin or DocumentTypes_Catalogs_Changes admin)
        if (!HasCatalogAdminAccessToDocType(user, docType)) {
          return ForbiddenError("You do not have permission to update retention policy");
        }

        // Default null request to empty
        request = request ?? new UpdateRetentionPolicyRequest();

        // Load or create policy
        DocTypeRetentionPolicy policy = new DocTypeRetentionPolicy();
        // A new policy exists only in memory until policy.Save below.
        if (!policy.LoadByPrimaryKey(docTypeId)) {
          policy.AddNew();
          policy.DocTypeId = docTypeId;
        }

        // Resolve period base (use existing value if not provided)
        string periodBase = request.PeriodBase ?? GetPeriodKeyFromValue(policy.PeriodBase) ?? "Year";
        // The period key resolves from the request, then the stored value, then "Year", and it
        // must be a key of PeriodTypes or the request gets 400.
        if (!DocTypeRetentionPolicy.PeriodTypes.ContainsKey(periodBase)) {
          return Error("VALIDATION_ERROR", "Invalid retention period base", HttpStatusCode.BadRequest);
        }

        // Resolve interval (use existing value if not provided)
        string intervalValue = request.ProcessInterval ?? (string.IsNullOrEmpty(policy.ProcessInterval)
          ? "Never"
          : policy.ProcessInterval);
        DocTypeRetentionPolicy.IntervalEnum interval;
        // The interval resolves from the request, then the stored value, then "Never", and it must
        // parse to IntervalEnum. This overload is case-sensitive and also accepts numeric strings.
        if (!System.Enum.TryParse(intervalValue, out interval)) {
          return Error("VALIDATION_ERROR", "Invalid retention process interval", HttpStatusCode.BadRequest);
        }

        // Interval-specific validation
        List<IntervalTypeOptionResponse> intervalTypes = BuildIntervalTypeOptions();
        // The matching option, found case-insensitively, supplies MaxStartDay and HasStartDay.
        // With no match, for example a numeric interval string, the limit is 1 and no start day is
        // used.
        IntervalTypeOptionResponse intervalOption = intervalTypes.FirstOrDefault(i => string.Equals(i.Value, intervalValue, StringComparison.OrdinalIgnoreCase));
        int maxSetDayAllowed = intervalOption != null ? intervalOption.MaxStartDay : 1;
        bool hasStartDay = intervalOption != null && intervalOption.HasStartDay;

        // Resolve period multiplier (at least 1)
        int periodMultiplier = request.PeriodMultiplier ?? policy.PeriodMultiplier ?? 1;
        // Multipliers below 1 are raised to 1 rather than rejected, so 0 and -5 both store 1.
        if (periodMultiplier < 1) {
          periodMultiplier = 1;
        }

        // Resolve start day (default to 1 if not provided)
        int startDayOfMonth = request.ProcessStartDay ?? policy.ProcessStartDay ?? 1;
        // Intervals without a start day store 1, whatever was sent. Otherwise the day must lie in
        // 1..MaxStartDay, so with MaxStartDay 7 a day of 8 gets 400.
        if (!hasStartDay) {
          startDayOfMonth = 1; // Always 1 when interval doesn't use a start day
        }
        else if (startDayOfMonth < 1 || startDayOfMonth > maxSetDayAllowed) {
          return Error("VALIDATION_ERROR", "Retention start day is out of range", HttpStatusCode.BadRequest);
        }

        // Resolve start hour (default to midnight, 0)
        int startHour = request.ProcessStartHour ?? policy.ProcessStartHour ?? 0;
        // The start hour resolves from the request, then the stored value, then 0, and must be 0
        // to 23; 24 is rejected.
        if (startHour < 0 || startHour > 23) {
          return Error("VALIDATION_ERROR", "Retention start hour must be between 0 and 23", HttpStatusCode.BadRequest);
        }

        // Update policy settings
        if (request.Enabled != null) {
          // Enabled changes only when sent; a new policy left unset keeps the new entity's value.
          policy.Enabled = request.Enabled.Value;
        }

        // PeriodBase stores the PeriodTypes value for the key, not the key itself, which is why
        // the read action maps it back. The description is regenerated on each update, so it
        // matches the base and multiplier.
        policy.PeriodBase = DocTypeRetentionPolicy.PeriodTypes[periodBase];
        policy.PeriodMultiplier = periodMultiplier;
        policy.PeriodDescription = DocTypeRetentionPolicy.GetPeriodDescription(periodBase, periodMultiplier);
        // The interval is stored as the resolved string, in the caller's casing, not as the parsed
        // enum.
        policy.ProcessInterval = intervalValue;
        policy.ProcessStartDay = startDayOfMonth;
        policy.ProcessStartHour = startHour;

        // Save
        policy.Save();

        // policy.Save above inserts or updates the row; the response is only a confirmation
        // message.
        return Success(new { Message = "Retention policy updated successfully" });
      }
      catch (Exception ex) {
        LogException(ex);
        // Failures are logged and reported as 400 with the generic text for
        // RETENTION_POLICY_UPDATE_ERROR.
        return Error("RETENTION_POLICY_UPDATE_ERROR", ErrorCodes.GenericMessageFor("RETENTION_POLICY_UPDATE_ERROR"), HttpStatusCode.BadRequest);
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Parses a folder item type name case-insensitively, and null, empty or whitespace input fails
    /// at once. A failed Enum.TryParse resets the out value to the enum's default, so callers use
    /// it only when the result is true. Numeric strings such as "5" also parse, even when no member
    /// has that value.
    /// </summary>
    private static bool TryParseFolderItemType(string value, out DocTypeFolderBuildItemType itemType) {
      itemType = DocTypeFolderBuildItemType.DocumentType;
      if (string.IsNullOrWhiteSpace(value)) return false;
      return Enum.TryParse(value, true, out itemType);
    }

    #endregion

  }

}
