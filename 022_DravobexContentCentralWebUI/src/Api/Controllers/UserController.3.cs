/*
 * Serves per-user grid settings to the React client: which columns a grid shows, saved grid layout
 * JSON, and direct-scan device settings. GetGridConfig reads the user's saved column rows for a
 * grid type, falling back from browse-path rows to general rows to generated defaults. It then
 * filters them against the master schemas and access rules, and returns selected columns plus the
 * remaining available ones. UpdateGridConfig writes the choice back in one of two ways: in place
 * (PreserveColumnOrder) or by deleting and rewriting all rows. Both ways write the "x_Hidden" row
 * that GetGridConfig looks for. Every endpoint resolves the current user first and turns any
 * exception into a logged 400 with its own error code.
 */
using System;
using System.Linq;
using System.Net;
using System.Collections.Generic;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
  public partial class UserController : ReactApiController
  {
    /// <summary>
    /// Builds a GridConfigDto for one grid type. SelectedFields follows the saved column order, and
    /// the two Available lists hold master columns not already selected.
    /// </summary>
    [HttpGet]
    [Route("grid-config/{gridType}")]
    public IHttpActionResult GetGridConfig(string gridType, [FromUri] string browsePath = null)
    {
      try
      {
        // No current user gives 401. Later code reads user.Id.Value without a check, so a returned
        // user is expected to have an Id.
        User user = GetCurrentUser();
        if (user == null)
        {
          return UnauthorizedError("Unauthorized");
        }

        if (string.IsNullOrWhiteSpace(gridType))
        {
          return Error("INVALID_GRIDTYPE", "Grid type is required", HttpStatusCode.BadRequest);
        }

        GridColumn.TypeOfGrid typeOfGrid;
        // Parsing ignores case, so "workqueue" and "WorkQueue" give the same enum value.
        if (!Enum.TryParse(gridType, true, out typeOfGrid))
        {
          return Error("INVALID_GRIDTYPE", "Invalid grid type", HttpStatusCode.BadRequest);
        }

        GridResultsFieldCollection collection = new GridResultsFieldCollection();
        bool loaded;
        // Browse-catalog grids with a path first try rows saved for that exact path.
        if (typeOfGrid == GridColumn.TypeOfGrid.BrowseCatalog && !string.IsNullOrWhiteSpace(browsePath))
        {
          loaded = collection.LoadByGridTypeAndParameter(user.Id.Value, typeOfGrid, browsePath);
        }
        else
        {
          loaded = collection.LoadByGridType(user.Id.Value, typeOfGrid, false);
        }

        // No saved configuration yet for this (grid, browsePath): fall back to the grid's general configuration.
        if (!loaded || collection.Count == 0)
        {
          // Only the browse-path case needs this second load. Every other grid already tried
          // LoadByGridType above.
          if (typeOfGrid == GridColumn.TypeOfGrid.BrowseCatalog && !string.IsNullOrWhiteSpace(browsePath))
          {
            loaded = collection.LoadByGridType(user.Id.Value, typeOfGrid, false);
          }
        }

        // With still nothing saved, defaults are generated for the user. They are only used to
        // build the response and are not saved here.
        if (!loaded || collection.Count == 0)
        {
          collection = GridResultsFieldCollection.GenerateDefaultByUserAndGridType(user.Id.Value, typeOfGrid);
        }

        // Whether the "x_Hidden" row exists decides below whether WorkQueue grids get the
        // sys_DocProps_* fields appended.
        bool hasHiddenResultFieldRow = false;
        foreach (GridResultsField field in collection)
        {
          if (field.GridColumnKey == "x_Hidden")
          {
            hasHiddenResultFieldRow = true;
            break;
          }
        }

        // The saved columns come in display order. The two master collections define which grid
        // columns and system fields exist for this grid type. The flags pick the browse-catalog or
        // field-only-search variant of the system fields.
        GridColumn.ColumnInfoCollection columnInfoCollection = collection.ColumnInfoCollectionInOrder;
        GridColumn.ColumnInfoCollection masterColumnInfoCollection = GridColumn.GetMasterGridColumnInfoByGridType(typeOfGrid);
        GridColumn.ColumnInfoCollection masterSystemFieldColumnInfoCollection = SystemField.GetMasterColumnInfo(
          user.Id.Value,
          typeOfGrid == GridColumn.TypeOfGrid.BrowseCatalog,
          typeOfGrid == GridColumn.TypeOfGrid.FieldOnlySearch);
        XmlKeyedSection.DocPropsSettings docPropsSettings = new XmlKeyedSection.DocPropsSettings();

        List<GridFieldDto> selected = new List<GridFieldDto>();
        foreach (GridColumn.ColumnInfo columnInfo in columnInfoCollection.Items)
        {
          // sys_DocProps_* system fields are selectable regardless of the access flags.
          bool isSelectableReactFieldKey =
            columnInfo.FieldTypeEnum == GridColumn.TypeOfField.System &&
            ReactDocPropSystemFieldKeys.Contains(columnInfo.Key);
          // A column is kept if it is one of the React doc-prop keys, or if AllowUserAccess is set
          // and (the setting lets users see admin-only fields, or the column is not admin-only, or
          // the user is an administrator). Example: an admin-only column with the setting off and
          // a non-admin user is skipped.
          if (!isSelectableReactFieldKey && !(columnInfo.AllowUserAccess && (docPropsSettings.AllowAdminOnlySystemFieldsForUsers || !columnInfo.IsAdminOnly || user.IsAdministrator())))
          {
            continue;
          }

          // Only Grid and System field types are handled. A saved column of any other type matches
          // no case and is left out of the list.
          switch (columnInfo.FieldTypeEnum)
          {
            case GridColumn.TypeOfField.Grid:
              // Saved keys that are no longer in the master grid schema are dropped from the
              // response.
              if (!masterColumnInfoCollection.AllKeys.Contains(columnInfo.Key))
              {
                continue;
              }

              selected.Add(new GridFieldDto
              {
                Key = columnInfo.Key,
                Name = columnInfo.LocalizedHeader,
                FieldType = "Grid"
              });
              break;
            case GridColumn.TypeOfField.System:
              {
                if (!masterSystemFieldColumnInfoCollection.AllKeys.Contains(columnInfo.Key))
                {
                  continue;
                }

                selected.Add(new GridFieldDto
                {
                  Key = columnInfo.Key,
                  Name = columnInfo.LocalizedHeader,
                  FieldType = "System"
                });
                break;
              }
          }
        }

        // Queue grids without a hidden fill row get the sys_DocProps_* system fields added.
        if (!hasHiddenResultFieldRow && typeOfGrid == GridColumn.TypeOfGrid.WorkQueue)
        {
          // Fields are appended in the order of ReactDocPropSystemFieldKeysInOrder, skipping keys
          // already selected (ignoring case). The header falls back to the raw key when the master
          // collection has no definition for it.
          foreach (string sysKey in ReactDocPropSystemFieldKeysInOrder)
          {
            if (!selected.Any(f => string.Equals(f.Key, sysKey, StringComparison.OrdinalIgnoreCase)))
            {
              GridColumn.ColumnInfo sysDef = masterSystemFieldColumnInfoCollection.FromKey(sysKey);
              selected.Add(new GridFieldDto
              {
                Key = sysKey,
                Name = sysDef != null ? sysDef.LocalizedHeader : sysKey,
                FieldType = "System"
              });
            }
          }
        }

        // These are the keys selected so far, passed to the queue helper below. Unlike the
        // duplicate check above, this set compares keys with case.
        HashSet<string> selectedKeysSet = new HashSet<string>(selected.Select(f => f.Key));

        foreach (GridColumn.ColumnInfo sysCi in GridColumn.GetQueueColumnsShownWithoutColumnChoice(
                   typeOfGrid,
                   collection,
                   masterColumnInfoCollection,
                   selectedKeysSet))
        {
          // Applies the same access rule as the selection loop, in two steps. Columns that pass
          // are listed with FieldType "Grid".
          if (!sysCi.AllowUserAccess)
            continue;
          if (!(docPropsSettings.AllowAdminOnlySystemFieldsForUsers || !sysCi.IsAdminOnly || user.IsAdministrator()))
            continue;
          selected.Add(new GridFieldDto
          {
            Key = sysCi.Key,
            Name = sysCi.LocalizedHeader,
            FieldType = "Grid"
          });
        }

        // Available columns from master schema
        var availableGridFields = new List<GridFieldDto>();
        foreach (GridColumn.ColumnInfo columnInfo in masterColumnInfoCollection.Items)
        {
          // A master grid column is offered only when no selected entry has the same key (exact,
          // case-sensitive match).
          if (selected.Any(f => f.Key == columnInfo.Key))
          {
            continue;
          }

          availableGridFields.Add(new GridFieldDto
          {
            Key = columnInfo.Key,
            Name = columnInfo.LocalizedHeader,
            FieldType = "Grid"
          });
        }

        // Available system fields from master schema
        var availableSystemFields = new List<GridFieldDto>();
        // Unlike the grid columns above, available system fields are also filtered by the access
        // rules.
        foreach (GridColumn.ColumnInfo columnInfo in masterSystemFieldColumnInfoCollection.Items)
        {
          // Check if user has access to this column
          if (!columnInfo.AllowUserAccess)
          {
            continue;
          }

          // Check admin-only filtering
          if (!(docPropsSettings.AllowAdminOnlySystemFieldsForUsers || !columnInfo.IsAdminOnly || user.IsAdministrator()))
          {
            continue;
          }

          // Skip if already selected
          if (selected.Any(f => f.Key == columnInfo.Key))
          {
            continue;
          }

          availableSystemFields.Add(new GridFieldDto
          {
            Key = columnInfo.Key,
            Name = columnInfo.LocalizedHeader,
            FieldType = "System"
          });
        }

        // GridType is written back as the enum name, so a request for "workqueue" returns
        // "WorkQueue".
        GridConfigDto result = new GridConfigDto
        {
          GridType = typeOfGrid.ToString(),
          SelectedFields = selected.ToArray(),
          AvailableGridFields = availableGridFields.ToArray(),
          AvailableSystemFields = availableSystemFields.ToArray()
        };

        return Success(result);
      }
      catch (Exception ex)
      {
        // Any failure is logged and reported as 400 with a generic message; no partial result is
        // returned.
        LogException(ex);
        return Error("GRID_CONFIG_ERROR", "Failed to load grid configuration", HttpStatusCode.BadRequest);
      }
    }

    /// <summary>
    /// Saves the user's column choice for a grid type. With PreserveColumnOrder it edits existing
    /// rows and appends new ones at the end. Otherwise it deletes every saved row and rewrites them
    /// in the order of the request.
    /// </summary>
    [HttpPut]
    [Route("grid-config/{gridType}")]
    public IHttpActionResult UpdateGridConfig(string gridType, [FromBody] UpdateGridConfigRequest request)
    {
      try
      {
        User user = GetCurrentUser();
        if (user == null)
        {
          return UnauthorizedError("Unauthorized");
        }

        if (string.IsNullOrWhiteSpace(gridType))
        {
          return Error("INVALID_GRIDTYPE", "Grid type is required", HttpStatusCode.BadRequest);
        }

        GridColumn.TypeOfGrid typeOfGrid;
        if (!Enum.TryParse(gridType, true, out typeOfGrid))
        {
          return Error("INVALID_GRIDTYPE", "Invalid grid type", HttpStatusCode.BadRequest);
        }

        GridResultsFieldCollection collection = new GridResultsFieldCollection();
        // If nothing is saved, generated defaults serve as the base. The preserve path then saves
        // this collection, defaults included.
        if (!collection.LoadByGridType(user.Id.Value, typeOfGrid, false))
        {
          collection = GridResultsFieldCollection.GenerateDefaultByUserAndGridType(user.Id.Value, typeOfGrid);
        }

        // The saved columns in order. Only the DocType columns are kept aside, and the
        // full-rewrite path appends them after the selected fields.
        List<GridColumn.ColumnInfo> masterColumnInfoCollection = collection.ColumnInfoCollectionInOrder.Items.ToList();
        List<GridColumn.ColumnInfo> masterSystemColumnInfoCollection = masterColumnInfoCollection
          .Where(ci => ci.FieldTypeEnum == GridColumn.TypeOfField.DocType)
          .ToList();
        GridColumn.ColumnInfoCollection masterDefinitions = GridColumn.GetMasterGridColumnInfoByGridType(typeOfGrid);
        List<GridColumn.ColumnInfo> selectedColumnsInfo = new List<GridColumn.ColumnInfo>();

        // Process selected fields
        if (request != null && request.SelectedFieldKeys != null)
        {
          // Keys starting with "sys_" resolve against the system-field master, all others against
          // this grid's master. Unknown keys are dropped silently. Repeats are dropped ignoring
          // case with the first one kept, so request order becomes column order.
          foreach (string fieldKey in request.SelectedFieldKeys)
          {
            if (string.IsNullOrWhiteSpace(fieldKey))
            {
              continue;
            }

            GridColumn.ColumnInfo columnInfo;
            if (fieldKey.StartsWith("sys_"))
            {
              columnInfo = SystemField.MasterColumnInfo.FromKey(fieldKey);
            }
            else
            {
              columnInfo = masterDefinitions.FromKey(fieldKey);
            }

            if (columnInfo != null && !selectedColumnsInfo.Any(existing => string.Equals(existing.Key, columnInfo.Key, StringComparison.InvariantCultureIgnoreCase)))
            {
              selectedColumnsInfo.Add(columnInfo);
            }
          }
        }

        // In-place mode: existing rows keep their FieldOrder, and only DisplayInGrid flags change
        // plus any rows appended.
        if (request != null && request.PreserveColumnOrder)
        {
          // Only keys listed in ReactGridConfigFieldKeys take part in this mode. Other selected
          // keys are ignored.
          List<GridColumn.ColumnInfo> reactOrderedCols = selectedColumnsInfo
            .Where(columnInfo => ReactGridConfigFieldKeys.Contains(columnInfo.Key))
            .ToList();
          HashSet<string> reactOrderedKeysSet = new HashSet<string>(
            reactOrderedCols.Select(columnInfo => columnInfo.Key),
            StringComparer.InvariantCultureIgnoreCase);

          HashSet<string> reactUpdateKeysSet = null;
          // ChangedFieldKeys limits which rows may change; null means every React-configurable
          // row. If none of the given keys resolves, including an empty array, the request is
          // rejected before anything is saved.
          if (request.ChangedFieldKeys != null)
          {
            reactUpdateKeysSet = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (string changedKey in request.ChangedFieldKeys)
            {
              if (string.IsNullOrWhiteSpace(changedKey))
                continue;

              GridColumn.ColumnInfo changedColumnInfo;
              if (changedKey.StartsWith("sys_"))
              {
                changedColumnInfo = SystemField.MasterColumnInfo.FromKey(changedKey);
              }
              else
              {
                changedColumnInfo = masterDefinitions.FromKey(changedKey);
              }

              if (changedColumnInfo != null && ReactGridConfigFieldKeys.Contains(changedColumnInfo.Key))
                reactUpdateKeysSet.Add(changedColumnInfo.Key);
            }

            if (reactUpdateKeysSet.Count == 0)
            {
              return Error("INVALID_CHANGED_FIELD_KEYS", "At least one valid changed field key is required", HttpStatusCode.BadRequest);
            }
          }

          HashSet<string> reactOrderedKeysSelectedSet =
            new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
          // New rows go after the highest saved FieldOrder. Example: orders 0, 3 and 5 give 6.
          // With no ordered rows, DefaultIfEmpty(-1) gives 0.
          int nextFieldOrder = (collection.Where(field => field.FieldOrder.HasValue).Select(field => field.FieldOrder.Value)
                    .DefaultIfEmpty(-1)
                    .Max()) + 1;

          // Checked before this method adds any x_Hidden row, so it reflects the stored state
          // only.
          bool hasHiddenResultFieldRow = collection.Any(field => string.Equals(field.GridColumnKey, "x_Hidden", StringComparison.InvariantCultureIgnoreCase));

          // A WorkQueue grid with no hidden row gets rows for any missing sys_DocProps_* fields,
          // appended in order, matching what GetGridConfig showed. This happens only when
          // ChangedFieldKeys was sent.
          if (reactUpdateKeysSet != null && !hasHiddenResultFieldRow
            && typeOfGrid == GridColumn.TypeOfGrid.WorkQueue)
          {
            foreach (string systemFieldKey in ReactDocPropSystemFieldKeysInOrder)
            {
              if (collection.Any(field => string.Equals(field.GridColumnKey, systemFieldKey, StringComparison.InvariantCultureIgnoreCase)))
                continue;

              GridColumn.ColumnInfo sysDef = SystemField.MasterColumnInfo.FromKey(systemFieldKey);
              if (sysDef != null)
                AddNewGridResultFieldToCollection(collection, sysDef, nextFieldOrder++, user.Id.Value, typeOfGrid);
              
            }
          }

          // The loop also covers rows added just above. x_Hidden is always hidden. DocType rows,
          // non-React rows and rows outside the changed set keep their flag. Every other row is
          // shown exactly when its key was selected.
          foreach (GridResultsField savedField in collection)
          {
            if (string.Equals(savedField.GridColumnKey, "x_Hidden", StringComparison.InvariantCultureIgnoreCase))
            {
              savedField.DisplayInGrid = false;
              continue;
            }

            if (savedField.FieldTypeEnum == GridColumn.TypeOfField.DocType)
              continue;
            if (!ReactGridConfigFieldKeys.Contains(savedField.GridColumnKey))
              continue;
            if (reactUpdateKeysSet != null && !reactUpdateKeysSet.Contains(savedField.GridColumnKey))
              continue;

            bool shouldDisplay = reactOrderedKeysSet.Contains(savedField.GridColumnKey);
            savedField.DisplayInGrid = shouldDisplay;
            if (shouldDisplay)
              reactOrderedKeysSelectedSet.Add(savedField.GridColumnKey);
          }

          // Selected React columns with no visible row yet get a new row at the next order.
          // Columns already shown by an existing row are skipped, so no key gets a second visible
          // row.
          foreach (GridColumn.ColumnInfo columnInfo in reactOrderedCols)
          {
            if (reactUpdateKeysSet != null && !reactUpdateKeysSet.Contains(columnInfo.Key))
              continue;

            if (reactOrderedKeysSelectedSet.Contains(columnInfo.Key))
              continue;

            AddNewGridResultFieldToCollection(
              collection,
              columnInfo,
              nextFieldOrder++,
              user.Id.Value,
              typeOfGrid);
          }

          // The hidden row is added once, so later GET and PUT calls treat this grid as already
          // having had the doc-prop fields added.
          if (!hasHiddenResultFieldRow)
          {
            GridResultsField hiddenFill = collection.AddNew();
            hiddenFill.UserId = user.Id.Value;
            hiddenFill.GridTypeEnum = typeOfGrid;
            hiddenFill.FieldTypeEnum = GridColumn.TypeOfField.Grid;
            hiddenFill.DisplayInGrid = false;
            hiddenFill.GridColumnKey = "x_Hidden";
          }

          // One Save writes both the changed flags and the appended rows.
          collection.Save();
          return Success(new { success = true });
        }

        // Delete ALL existing fields for this user + gridType
        GridResultsFieldCollection deleteCollection = new GridResultsFieldCollection();
        // All saved rows for the user and grid are deleted and committed by this Save before any
        // new row is written; the new rows are saved separately at the end.
        if (deleteCollection.LoadByGridType(user.Id.Value, typeOfGrid, true))
        {
          deleteCollection.MarkAllAsDeleted();
          deleteCollection.Save();
        }

        // Insert selected fields first, then the saved configuration's fields
        int displayOrder = 0;
        // Orders are numbered from 0 in request order, then continue for the DocType columns.
        // Example: 3 selected and 2 DocType columns give orders 0–2 and 3–4.
        foreach (GridColumn.ColumnInfo columnInfo in selectedColumnsInfo)
        {
          AddNewGridResultFieldToCollection(deleteCollection, columnInfo, displayOrder++, user.Id.Value, typeOfGrid);
        }

        // Add saved configuration's fields
        foreach (GridColumn.ColumnInfo masterColumnInfo in masterSystemColumnInfoCollection)
        {
          AddNewGridResultFieldToCollection(deleteCollection, masterColumnInfo, displayOrder++, user.Id.Value, typeOfGrid);
        }

        // Add hidden fill field
        GridResultsField hiddenField = deleteCollection.AddNew();
        hiddenField.UserId = user.Id.Value;
        hiddenField.GridTypeEnum = typeOfGrid;
        hiddenField.FieldTypeEnum = GridColumn.TypeOfField.Grid;
        hiddenField.DisplayInGrid = false;
        hiddenField.GridColumnKey = "x_Hidden";

        // Save
        deleteCollection.Save();

        return Success(new { success = true });
      }
      catch (Exception ex)
      {
        LogException(ex);
        return Error("GRID_CONFIG_UPDATE_ERROR", "Failed to update grid configuration", HttpStatusCode.BadRequest);
      }
    }

    /// <summary>
    /// Returns the stored layout JSON for this user and grid key as a string, echoing the key back
    /// to the client.
    /// </summary>
    [HttpGet]
    [Route("grid-layout")]
    public IHttpActionResult GetGridLayout([FromUri] string gridKey)
    {
      try
      {
        User user = GetCurrentUser();
        if (user == null)
        {
          return UnauthorizedError("Unauthorized");
        }

        if (string.IsNullOrWhiteSpace(gridKey))
        {
          return Error("INVALID_GRIDKEY", "Grid key is required", HttpStatusCode.BadRequest);
        }

        string layoutJson = UserGridLayoutStore.GetLayoutJson(user.Id.Value, gridKey);
        return Success(new { gridKey = gridKey, layoutJson = layoutJson });
      }
      catch (Exception ex)
      {
        LogException(ex);
        return Error("GRID_LAYOUT_GET_ERROR", "Failed to load grid layout", HttpStatusCode.BadRequest);
      }
    }

    [HttpPut]
    [Route("grid-layout")]
    public IHttpActionResult UpdateGridLayout([FromBody] UpdateGridLayoutRequest request)
    {
      try
      {
        User user = GetCurrentUser();
        if (user == null)
        {
          return UnauthorizedError("Unauthorized");
        }

        if (request == null || string.IsNullOrWhiteSpace(request.GridKey))
        {
          return Error("INVALID_GRIDKEY", "Grid key is required", HttpStatusCode.BadRequest);
        }

        if (request.LayoutJson == null)
        {
          return Error("INVALID_LAYOUT", "Layout is required", HttpStatusCode.BadRequest);
        }

        // A missing or non-positive version is stored as 1.
        int version = request.Version > 0 ? request.Version : 1;
        // When property names are given, only those properties are merged into the stored layout.
        // Otherwise the whole layout JSON is replaced.
        if (request.MergePropertyNames != null && request.MergePropertyNames.Length > 0)
        {
          UserGridLayoutStore.MergeLayoutJsonProperties(
            user.Id.Value,
            request.GridKey,
            request.LayoutJson,
            request.MergePropertyNames,
            version);
        }
        else
        {
          UserGridLayoutStore.SaveLayoutJson(user.Id.Value, request.GridKey, request.LayoutJson, version);
        }
        return Success(new { success = true });
      }
      catch (Exception ex)
      {
        LogException(ex);
        return Error("GRID_LAYOUT_UPDATE_ERROR", "Failed to save grid layout", HttpStatusCode.BadRequest);
      }
    }

    [HttpDelete]
    [Route("grid-layout")]
    public IHttpActionResult DeleteGridLayout([FromUri] string gridKey)
    {
      try
      {
        User user = GetCurrentUser();
        if (user == null)
        {
          return UnauthorizedError("Unauthorized");
        }

        if (string.IsNullOrWhiteSpace(gridKey))
        {
          return Error("INVALID_GRIDKEY", "Grid key is required", HttpStatusCode.BadRequest);
        }

        // Removes the stored layout for this user and grid key, which resets the grid to its
        // default layout.
        UserGridLayoutStore.DeleteLayout(user.Id.Value, gridKey);
        return Success(new { deleted = true });
      }
      catch (Exception ex)
      {
        LogException(ex);
        return Error("GRID_LAYOUT_DELETE_ERROR", "Failed to reset grid layout", HttpStatusCode.BadRequest);
      }
    }

    [HttpGet]
    [Route("directscan-settings")]
    public IHttpActionResult GetDirectScanSettings()
    {
      try
      {
        User user = GetCurrentUser();
        if (user == null)
        {
          return UnauthorizedError("Unauthorized");
        }

        UserDirectScanSettings settings = new UserDirectScanSettings();
        // The settings row is looked up by the user's id as primary key, so each user has at most
        // one row.
        if (settings.LoadByPrimaryKey(user.Id.Value))
        {
          return Success(new
          {
            DeviceSourceName = settings.DeviceSourceName,
            UseDeviceSoftware = settings.UseDeviceSoftware,
            DeviceResolution = settings.DeviceResolution,
            DeviceSize = settings.DeviceSize,
            DevicePixelType = settings.DevicePixelType,
            DeviceInputSource = settings.DeviceInputSource,
            DeviceDuplexType = settings.DeviceDuplexType
          });
        }

        // With nothing saved, the response has the same shape with all values null, so the client
        // can read the same properties either way.
        return Success(new
        {
          DeviceSourceName = (string)null,
          UseDeviceSoftware = (bool?)null,
          DeviceResolution = (string)null,
          DeviceSize = (string)null,
          DevicePixelType = (string)null,
          DeviceInputSource = (string)null,
          DeviceDuplexType = (string)null
        });
      }
      catch (Exception ex)
      {
        LogException(ex);
        return Error("DIRECTSCAN_SETTINGS_GET_ERROR", "Failed to load scan settings", HttpStatusCode.BadRequest);
      }
    }
  }
}
