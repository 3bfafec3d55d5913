/*
 * Loads and saves a user's saved grid layout: per-column records holding field order, filter state
 * and sort state. LoadUserGridResultsFields picks the record collection type and lookup key for a
 * grid. Both public save methods pass into SaveGridLayoutFromFilterOrSort, which loads the
 * existing records through it and matches them to the data source's columns. It then updates,
 * creates or marks records deleted and saves the collection once. A call writes either filter
 * state or sort state, chosen by the isForFilter flag; the two helper setters copy one column's
 * state onto a record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter;
using ColumnInfo = Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfo;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base
{
	internal static class Common
	{
		/// <summary>
		/// grfc is assigned on every path. For the InformaticaSearchResults grid, a catalog sort
		/// save loads by catalog id; otherwise records are loaded by browse path. Only when nothing
		/// was found and not saving does it fall back to catalog id. It returns true once any
		/// record exists. Otherwise, with allowBrowserTemplate, it returns LoadByGridType's result
		/// on that same collection; without it, false. Other grids load by grid type only.
		/// </summary>
		public static bool LoadUserGridResultsFields(GridColumn.TypeOfGrid contentLocation, 
			                                         User currentUser,
			                                         string browsePath, 
			                                         out IGridResultsFieldCollection<IGridResultsField> grfc,
			                                         bool allowBrowserTemplate,
			                                         Guid catalogId,
			                                         bool isSavingCatalogSort=false,
			                                         bool isSaving=false)
		{
			// The grid is recognised by comparing its enum name as a string.
			if (contentLocation.ToString() == "InformaticaSearchResults")
			{
				if (isSavingCatalogSort)
				{
					grfc = new CatalogGridResultsFieldCollection();
					grfc.LoadByGridTypeAndParameter(currentUser.Id.Value, contentLocation, catalogId.ToString());
				}
				else
				{
					grfc = new GridResultsFieldCollection();
					// try to find a GridResultsFields matching the given path.
					grfc.LoadByGridTypeAndParameter(currentUser.Id.Value, contentLocation, browsePath);
					// While saving, the fallback is skipped so grfc stays a
					// GridResultsFieldCollection, and new records created during the save are path
					// records rather than catalog records.
					if (grfc.Count == 0 && !isSaving)
					{
						grfc = new CatalogGridResultsFieldCollection();
						grfc.LoadByGridTypeAndParameter(currentUser.Id.Value, contentLocation, catalogId.ToString());
					}
				}
				if (grfc.Count > 0)
				{
					return true;
				}

				if (allowBrowserTemplate)
				{
					return grfc.LoadByGridType(currentUser.Id.Value, contentLocation, false);
				}
				else
				{
					return false;
				}
			}
			GridColumn.TypeOfGrid gridType = contentLocation;
			// Search layouts are stored under BrowseCatalog, matching the grid type written when
			// saving.
			if (contentLocation == GridColumn.TypeOfGrid.Search)
			{
				gridType = GridColumn.TypeOfGrid.BrowseCatalog;
			}

			grfc = new GridResultsFieldCollection();
			return grfc.LoadByGridType(currentUser.Id.Value, gridType, false);
		}

		/// <summary>
		/// Filter save: isForFilter is true, no sort list is passed and the catalog id is the
		/// default.
		/// </summary>
		public static void SaveGridLayoutFromFilter(IFilterableOrSortableDataSourceBase filterOrSortDataSource, 
			                                        GridColumn.TypeOfGrid contentLocation, 
			                                        User currentUser, 
			                                        string browsePath, 
			                                        ColumnFilters2 columnFilters)
		{
			SaveGridLayoutFromFilterOrSort(filterOrSortDataSource, 
				                           contentLocation, 
				                           currentUser, 
				                           browsePath, 
				                           true, 
				                           columnFilters, 
				                           null, 
				                           false, 
				                           default(Guid));
		}

		/// <summary>
		/// Sort save: isForFilter is false, so the filter dictionary is never built and
		/// sortedColumns must be non-null.
		/// </summary>
		public static void SaveGridLayoutFromSort(IFilterableOrSortableDataSourceBase filterOrSortDataSource, 
			                                        GridColumn.TypeOfGrid contentLocation, 
			                                        User currentUser, 
			                                        string browsePath, 
			                                        Guid catalogId,
					                                List<DataOrder> sortedColumns,
					                                bool isSavingCatalogSort)
		{
			SaveGridLayoutFromFilterOrSort(filterOrSortDataSource, 
				                           contentLocation, 
				                           currentUser, 
				                           browsePath, 
				                           false, 
				                           null, 
				                           sortedColumns, 
				                           isSavingCatalogSort, 
				                           catalogId);
		}

		/// <summary>
		/// Precondition: columnFilters must be non-null in filter mode, and sortedColumns must be
		/// non-null in sort mode. No record is written or deleted until the Save calls at the end.
		/// </summary>
		private static void SaveGridLayoutFromFilterOrSort(IFilterableOrSortableDataSourceBase filterOrSortDataSource, 
			                                               GridColumn.TypeOfGrid contentLocation, 
			                                               User currentUser, 
			                                               string browsePath, 
			                                               bool isForFilter, 
			                                               ColumnFilters2 columnFilters,
									                       List<DataOrder> sortedColumns,
									                       bool isSavingCatalogSort = false,
			                                               Guid catalogId = default(Guid))
		{
			const bool isSaving = true;
			var documentFolderId = Guid.Empty;
			var gridType = contentLocation;
			Dictionary<string, Stack<ColumnFilter2>> columnFiltersFromUIDictionary = null;

			if (isForFilter)
			{
				// Filters are grouped into per-key stacks. Example: filters [A1, B, A2] give key A
				// the stack with A2 on top, so the first matching record for A takes A2, with
				// FieldOrder 2.
				columnFiltersFromUIDictionary = columnFilters.GroupBy(x => x.ColumnKey)
															 .ToDictionary(x => x.Key, x => new Stack<ColumnFilter2>(x));
			}

			// A null path is treated as empty so the folder lookup and LoadUserGridResultsFields
			// get a string.
			if (browsePath == null)
			{
				browsePath = "";
			}

			// If no folder matches the path, documentFolderId stays Guid.Empty and is stored as
			// null on new records.
			if (gridType.ToString() == "InformaticaSearchResults")
			{
				var documentFolder = new DocumentFolder();
				if (documentFolder.LoadByFolder(browsePath))
				{
					documentFolderId = documentFolder.Id.Value;
				}
			}

			IGridResultsFieldCollection<IGridResultsField> grfc;
			const bool allowBrowserTemplate = false;
			// isSaving is true, so there is no catalog fallback. allowBrowserTemplate is false, so
			// a grid with no saved records leaves grfc empty.
			LoadUserGridResultsFields(contentLocation, currentUser, browsePath, out grfc, allowBrowserTemplate, catalogId, isSavingCatalogSort, isSaving);

			// A saved grid results field belongs to a column when both the key and the field type match.
			Func<IGridResultsField, ColumnInfo, bool> gridResultsFieldAndColumnInfoAreForSameColumn = (grf, columnInfo) => 
			{
				return columnInfo.Key == grf.GridColumnKey && columnInfo.FieldTypeEnum == grf.FieldTypeEnum;
			};

			// We are not adding the record anymore if there is nothing in it, and in the filter "IsFiltered" is checked, or in the sort "SortOrder" and "SortIndex" is checked.
			// This is to clean up unused records that were left over in the DB previously.
			Func<IGridResultsField, bool> isGrfRecordUsed = (grf) => grf.IsFiltered.GetValueOrDefault() || 
																	 !string.IsNullOrEmpty(grf.SortOrder) ||
																	 grf.SortIndex > 0;

			// Counts columns in data source order; it is used only in sort mode, giving FieldOrder
			// 0, 1, 2 and so on.
			var fieldOrder = 0;
			// New rows get their owner, column identity, grid type and the catalog or folder key
			// first. Either the filter or the sort state is then written.
			Action<bool, IGridResultsField, ColumnInfo> updateAllRelevantFields = delegate(bool isNewRow, IGridResultsField grf, ColumnInfo columnInfo)
			{
				if (isNewRow)
				{
					grf.UserId = currentUser.Id.Value;
					grf.FieldTypeEnum = columnInfo.FieldTypeEnum;
					grf.GridColumnKey = columnInfo.Key;
					
					// Catalog records are keyed by catalog id, and path records by document folder
					// id.
					var catalogGridResultsField = grf as CatalogGridResultsField;
					if (catalogGridResultsField != null)
					{
						catalogGridResultsField.CatalogId = catalogId;
					}
					else
					{
						var gridResultsField = (GridResultsField)grf;
						gridResultsField.DocumentFolderId = documentFolderId.Equals(Guid.Empty) ? default(Guid?) : documentFolderId;
					}

					var typeOfGridToSave = gridType != GridColumn.TypeOfGrid.Search ? gridType : GridColumn.TypeOfGrid.BrowseCatalog;
					grf.GridType = typeOfGridToSave.ToString();
				}

				if (isForFilter) // for now, this code won't be executed for both filter and sort simultaneously.
				{
                    ColumnFilter2 columnFilter = null;
					if (columnFiltersFromUIDictionary.ContainsKey(columnInfo.Key))
					{
                        // In CategorizationColumnBrowser, a DocumentType filter is not stored
                        // unless a Catalog filter is also present. The column's filter fields are
                        // cleared, its stack stays unpopped, and the leftover pass at the end
                        // finds the same condition again, so that filter is dropped.
                        if (!(contentLocation.ToString() == "CategorizationColumnBrowser" &&
                                columnInfo.Key == "DocumentType" && !columnFiltersFromUIDictionary.ContainsKey("Catalog")))
                        {
                            var columnFiltersStack = columnFiltersFromUIDictionary[columnInfo.Key];
                            columnFilter = columnFiltersStack.Pop();
                            // In filter mode, field order is the filter's position in the UI
                            // filter list, not the column position.
                            grf.FieldOrder = columnFilters.IndexOf(columnFilter);
                            if (columnFiltersStack.Count == 0)
                            {
                                // Emptied keys are removed so the dictionary ends up holding only
                                // filters that no record consumed.
                                columnFiltersFromUIDictionary.Remove(columnInfo.Key);
                            }
                        }
                    }
					
					SetFilterFieldsInternal(grf, columnFilter);
				}
				else
				{
					// we are setting the ordering of the grid layout as specified by the UI..
					grf.FieldOrder = fieldOrder++;

					// Key matching is case-insensitive and takes the first entry; a column absent
					// from the sort list gets cleared sort fields.
					var sortedColumn = sortedColumns.FirstOrDefault(x => string.Compare(x.ColumnInfoKey, columnInfo.Key, true) == 0);

					SetSortFieldsInternal(grf, sortedColumn, sortedColumns);
				}
			};

			// Creates a record for a column that has no saved record yet, and attaches it only if it is used.
			Action<ColumnInfo> addNewGridResultsField = delegate(ColumnInfo newColumnInfo)
			{
				// The new record's type follows the collection type, so it can be attached to
				// grfc.
				IGridResultsField grf;
				if (grfc is GridResultsFieldCollection)
				{
					grf = new GridResultsField();
				}
				else
				{
					grf = new CatalogGridResultsField();
				}

				updateAllRelevantFields(true, grf, newColumnInfo);
				// A new record with no filter or sort state is never attached, so it is not saved.
				if (isGrfRecordUsed(grf))
				{
					grfc.AttachEntity(grf);
				}
			};

			// Send field information to save by updating the grid layout based on parameters in the current state of the filter and sort classes.
			var filterOrSortColumns = filterOrSortDataSource.FieldsForFilteringOrSorting.Items;
			// These form the order the column fixers should be saved in, as the database collection will be unordered.

			// Save a new list of these, which include the GridResultCollection records which need to be deleted after and should be skipped.
			var recordsToBeDeleted = new List<Guid>(grfc.Select(x => x.Id.Value));
			// recordsToBeDeleted starts with every loaded id. Each matched record that is still
			// used is removed from it. Whatever remains, including records for columns no longer
			// in the data source, is deleted later.
			foreach (ColumnInfo newColumnInfo in filterOrSortColumns)
			{
				// Records match a column only when both key and field type are equal.
				var gridResultsFields = grfc.Where(grf => gridResultsFieldAndColumnInfoAreForSameColumn(grf, newColumnInfo)).ToArray();
				
				if (gridResultsFields.Length > 0)
				{
					// Since the results fields are for the same fieldTypeEnum and the same Key, there should only be one item.
					foreach (var gridResultsField in gridResultsFields)
					{
						updateAllRelevantFields(false, gridResultsField, newColumnInfo);
						if (isGrfRecordUsed(gridResultsField))
						{
							recordsToBeDeleted.Remove(gridResultsField.Id.Value);
						}
					}
				}
				else
				{
					addNewGridResultsField(newColumnInfo);
				}
			}

			// Remaining filters are those beyond the number of matching columns, such as a second
			// filter on one key. Each one causes one more addNewGridResultsField call, which pops
			// the next filter for that key. A filter whose key is not among the data source
			// columns is dropped.
			if (columnFiltersFromUIDictionary?.Count > 0)
			{
				var columnFiltersStacks = columnFiltersFromUIDictionary.Values.SelectMany(x => x).ToArray();
				foreach (var columnFilter in columnFiltersStacks)
				{
					var savedColumn = filterOrSortColumns.FirstOrDefault(x => x.Key == columnFilter.ColumnKey);
					if (savedColumn != null)
					{
						addNewGridResultsField(savedColumn);
					}
				}
			}

			// When sortedColumns is non-empty, the reload uses the browse path. When it is empty,
			// the catalog records are loaded a second time. Every persisted record in that second
			// collection is deleted and saved before grfc is saved.
			if (isSavingCatalogSort)
			{
				// NOTE: Must load again, because grfc contains a number of items (from GetGridResultsFields)
				// and then IGridResultsField.LoadByGridType will fail inside the Save operation below
				IGridResultsFieldCollection<IGridResultsField> grfc2;
				LoadUserGridResultsFields(contentLocation,
										  currentUser,
										  browsePath,
										  out grfc2,
										  allowBrowserTemplate,
										  catalogId,
										  sortedColumns.Count == 0,
										  isSaving);

				foreach (var gridResultsField in grfc2)
				{
					// Only persisted records (those with an id) can be marked deleted.
					if (gridResultsField.Id.HasValue)
					{
						gridResultsField.MarkAsDeleted();
					}
				}
				grfc2.Save();
			}

			if (recordsToBeDeleted.Count >= 1)
			{
				foreach (IGridResultsField gridResultsField in grfc)
				{
					if (gridResultsField.Id.HasValue)
					{
						if (recordsToBeDeleted.Contains(gridResultsField.Id.Value))
						{
							gridResultsField.MarkAsDeleted();
						}
					}
				}
			}

			// One Save writes the updated records, newly attached records and deletions.
			grfc.Save();
		}

		/// <summary>
		/// A null filter clears every filter field. Otherwise only the field matching the
		/// condition's node type is written, and the other filter value fields keep whatever they
		/// held.
		/// </summary>
		private static void SetFilterFieldsInternal(IGridResultsField grf, ColumnFilter2 filter)
		{
			if (filter == null)
			{
				grf.IsFiltered = false;
				grf.FilterCondition = null;
				grf.FilterText = null;
				grf.FilterNumeric = null;
				grf.FilterDate = null;

				return;
			}

			grf.IsFiltered = true;

			if (filter.Condition is RuleTextNode2)
			{
				var ruleTextNode = filter.Condition as RuleTextNode2;
				grf.FilterCondition = ruleTextNode.Rule.ToString();
				// An empty text value leaves FilterText unchanged while the condition is still
				// stored.
				if (!string.IsNullOrEmpty(ruleTextNode.Value))
				{
					grf.FilterText = ruleTextNode.Value;
				}
			}
			else if (filter.Condition is RuleNumberNode2)
			{
				var ruleNumberode = filter.Condition as RuleNumberNode2;
				grf.FilterCondition = ruleNumberode.Rule.ToString();
				grf.FilterNumeric = ruleNumberode.Value;
			}
			else if (filter.Condition is RuleDateNode2)
			{
				var ruleDateNode = filter.Condition as RuleDateNode2;
				grf.FilterCondition = ruleDateNode.Rule.ToString();
				// SQL Server datetime cannot hold dates before 1753.
				if (ruleDateNode.Value.Date != default(DateTime).Date && ruleDateNode.Value.Date.Year >= 1753)
				{
					// Example: the default DateTime (year 1) fails both checks, so FilterDate
					// keeps its previous value.
					grf.FilterDate = ruleDateNode.Value;
				}
			}
		}

		/// <summary>
		/// SortIndex is the 1-based position in sortedColumns: for [Title, Date], Date gets 2. Zero
		/// means unsorted, which isGrfRecordUsed treats as unused. Clearing does not reset
		/// SortDirection.
		/// </summary>
		private static void SetSortFieldsInternal(IGridResultsField grf, DataOrder sortedColumn, List<DataOrder> sortedColumns)
		{
			if (sortedColumn == null)
			{
				grf.SortOrder = "";
				grf.SortIndex = 0;
				return;
			}

			grf.SortDirection = sortedColumn.Descending ? SortDirection2.Descending : SortDirection2.Ascending;
			grf.SortIndex = sortedColumns.IndexOf(sortedColumn) + 1;
		}

		/// <summary>
		/// Only the column key and direction are copied; the result is a new object, unrelated to
		/// the source instance.
		/// </summary>
		public static DataOrder ConvertDataOrderClass_ContentCardCollectionDataSourceToFilterAndSort(LocalContentCardCollectionDataSource.DataOrder fromContentCardCollectionDataSource)
		{
			return new DataOrder
			{
				ColumnInfoKey = fromContentCardCollectionDataSource.ColumnInfoKey,
				Descending = fromContentCardCollectionDataSource.Descending
			};
		}
	}
}
