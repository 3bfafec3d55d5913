/*
 * Part of the DocTypeField business object: it keeps the cached choice lists that fields pull from
 * external integration applications, converts field choices between one newline-separated string
 * and lists, sorted lists and tables, and builds fields from PDF form fields. The cache methods
 * work on the same rows. InvalidateAllCacheForIntegration back-dates every cache row of an
 * integration. EnumerateCacheItemsForIntegration turns those rows into CacheRefreshTask items, and
 * RefreshSingleCacheItem refreshes one such task. Standard lists live in per-integration tables
 * keyed by integration application id, while dependent choices live in selective-choice rows whose
 * filter parameters carry their own refresh time. The parent/selective methods chain the same way:
 * GetParentChoicesByParentTriggerValue builds a map of trigger values to parent choices, and
 * GetSelectiveFieldChoicesByParentTriggerValue takes that map and expands it into the child
 * field's choices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dravobex.NetExt.Collections;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using O2S.Components.PDF4NET.Forms;
using Dravobex.ContentCentral.BusinessObjects.Integration;
using System.Data;
using Dravobex.ContentCentral.BusinessObjects.Google;
using static Dravobex.ContentCentral.BusinessObjects.MicrosoftGraph;


namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Represents the DocTypeField business object.
	/// </summary>
	public partial class DocTypeField : esDocTypeField
	{
		#region Integration Choice List Cache Update Methods

		/// <summary>
		/// Runs the canonical choice refresh for a Sage50Canada field list only when the
		/// data-source id equals the list id. The finally block drops the list id from the shared
		/// lock table even after the early return or an exception, so the entry does not outlive
		/// the call.
		/// </summary>
		private static void RefreshSage50CanadaCacheForFieldList(Guid integrationDataSourceId,
			Guid docTypeFieldId, Guid docTypeFieldListSage50CanadaId, bool? useContainsStyleMatching = null)
		{
			try
			{
				if (integrationDataSourceId != docTypeFieldListSage50CanadaId) return;

				// The boolean result of the refresh is discarded, so success or failure is not
				// reported to the caller.
				RefreshCanonicalIntegrationFieldChoices(
					integrationDataSourceId,
					IntegrationApplication.ApplicationType.Sage50Canada,
					docTypeFieldId,
					null,
					int.MaxValue,
					useContainsStyleMatching);
			}
			finally
			{
				// The shared lock table is changed only while holding its lock object.
				lock (_refreshIntegrationFieldListLockObject)
				{
					_refreshIntegrationFieldListLocks.Remove(docTypeFieldListSage50CanadaId);
				}
			}
		}

		/// <summary>
		/// Same steps as the Sage50Canada variant, for an Epicor list: refresh only when the ids
		/// match, and always release the list id's lock entry in the finally block.
		/// </summary>
		private static void RefreshEpicorCacheForFieldList(Guid integrationDataSourceId,
			Guid docTypeFieldId, Guid docTypeFieldListEpicorId, bool? useContainsStyleMatching = null)
		{
			try
			{
				if (integrationDataSourceId != docTypeFieldListEpicorId) return;

				RefreshCanonicalIntegrationFieldChoices(
					integrationDataSourceId,
					IntegrationApplication.ApplicationType.Epicor,
					docTypeFieldId,
					null,
					int.MaxValue,
					useContainsStyleMatching);
			}
			finally
			{
				lock (_refreshIntegrationFieldListLockObject)
				{
					_refreshIntegrationFieldListLocks.Remove(docTypeFieldListEpicorId);
				}
			}
		}

		/// <summary>
		/// Marks every cached choice list of one integration as stale by setting
		/// LastCacheRefreshUtc to a fixed timestamp far in the past. This is done in the per-type
		/// list table picked by integrationType and again in the selective-choice rows. A type with
		/// no case here touches only the selective rows, and when Load finds no rows the matching
		/// Save is skipped.
		/// </summary>
		public static void InvalidateAllCacheForIntegration(Guid integrationApplicationId, IntegrationApplication.ApplicationType integrationType)
		{
			switch (integrationType)
			{
				case IntegrationApplication.ApplicationType.QuickBooksDesktop:
					DocTypeFieldListQuickBooksDesktopCollection dtFieldsQBDCol = new DocTypeFieldListQuickBooksDesktopCollection();
					if (dtFieldsQBDCol.Query
						.Where(dtFieldsQBDCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListQuickBooksDesktop sourceQBD in dtFieldsQBDCol)
						{
							// Rows are changed in memory first and then written together by the
							// single Save on the collection.
							sourceQBD.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						}
						dtFieldsQBDCol.Save();
					}
					break;
				case IntegrationApplication.ApplicationType.QuickBooksOnline:
					DocTypeFieldListQuickBooksOnlineCollection dtFieldsQBOCol = new DocTypeFieldListQuickBooksOnlineCollection();
					if (dtFieldsQBOCol.Query
						.Where(dtFieldsQBOCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListQuickBooksOnline sourceQBO in dtFieldsQBOCol)
						{
							sourceQBO.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						}
						dtFieldsQBOCol.Save();
					}
					break;
				case IntegrationApplication.ApplicationType.Sage50:
					DocTypeFieldListSage50Collection dtFieldsSage50Col = new DocTypeFieldListSage50Collection();
					if (dtFieldsSage50Col.Query
						.Where(dtFieldsSage50Col.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListSage50 sourceSage50 in dtFieldsSage50Col)
						{
							sourceSage50.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						}
						dtFieldsSage50Col.Save();
					}
					break;
				case IntegrationApplication.ApplicationType.Sage50Canada:
					DocTypeFieldListSage50CanadaCollection dtFieldsSage50CanadaCol = new DocTypeFieldListSage50CanadaCollection();
					if (dtFieldsSage50CanadaCol.Query
						.Where(dtFieldsSage50CanadaCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListSage50Canada sourceSage50Canada in dtFieldsSage50CanadaCol)
						{
							sourceSage50Canada.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						}
						dtFieldsSage50CanadaCol.Save();
					}
					break;
				case IntegrationApplication.ApplicationType.Epicor:
					DocTypeFieldListEpicorCollection dtFieldsEpicorCol = new DocTypeFieldListEpicorCollection();
					if (dtFieldsEpicorCol.Query
						.Where(dtFieldsEpicorCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListEpicor sourceEpicor in dtFieldsEpicorCol)
						{
							sourceEpicor.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						}
						dtFieldsEpicorCol.Save();
					}
					break;
				case IntegrationApplication.ApplicationType.Workday:
					DocTypeFieldListWorkdayCollection dtFieldsWorkdayCol = new DocTypeFieldListWorkdayCollection();
					if (dtFieldsWorkdayCol.Query
						.Where(dtFieldsWorkdayCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListWorkday sourceWorkday in dtFieldsWorkdayCol)
						{
							sourceWorkday.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						}
						dtFieldsWorkdayCol.Save();
					}
					break;
			}

			// Selective Field Choices
			DocTypeFieldSelectiveFieldChoicesCollection selFieldChoicesCol =
				new DocTypeFieldSelectiveFieldChoicesCollection();
			if (selFieldChoicesCol.Query
				.Where(selFieldChoicesCol.Query.IntegrationApplicationId == integrationApplicationId)
				.Load())
			{
				foreach (DocTypeFieldSelectiveFieldChoices selFieldChoices2 in selFieldChoicesCol)
				{
					// The filter parameters are read, reset and stored back with
					// SetIntegrationFilterParameters before the collection Save; rows whose
					// parameters are null are left unchanged.
					IntegrationFilterParametersData fp = selFieldChoices2.GetIntegrationFilterParameters();
					if (fp != null)
					{
						// Reset
						fp.LastCacheRefreshUtc = new DateTime(1900, 1, 1);
						selFieldChoices2.SetIntegrationFilterParameters(fp);
					}
				}
				selFieldChoicesCol.Save();
			}
		}

		/// <summary>
		/// Builds one refresh task per cache row of the integration. Each row of the per-type list
		/// table gives a StandardField task with DocTypeFieldId left empty and the row id as
		/// CacheEntryId. Each selective-choice row that has filter parameters then gives a
		/// SelectiveField task. An unlisted type yields only selective tasks.
		/// </summary>
		public static List<CacheRefreshTask> EnumerateCacheItemsForIntegration(Guid integrationApplicationId, IntegrationApplication.ApplicationType integrationType)
		{
			List<CacheRefreshTask> cacheItems = new List<CacheRefreshTask>();
			switch (integrationType)
			{
				case IntegrationApplication.ApplicationType.QuickBooksOnline:
					DocTypeFieldListQuickBooksOnlineCollection qboCol = new DocTypeFieldListQuickBooksOnlineCollection();
					if (qboCol.Query
						.Where(qboCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListQuickBooksOnline qboDt in qboCol)
						{
							// Id.Value throws InvalidOperationException if a loaded row has no id;
							// Description joins type and field, e.g. Invoice and Number give
							// "Invoice - Number".
							cacheItems.Add(new CacheRefreshTask
							{
								Type = CacheRefreshTaskType.StandardField,
								DocTypeFieldId = Guid.Empty,
								CacheEntryId = qboDt.Id.Value,
								ResourceType = qboDt.ResourceType,
								ResourceField = qboDt.ResourceField,
								Description = qboDt.ResourceType + " - " + qboDt.ResourceField
							});
						}
					}
					break;
				case IntegrationApplication.ApplicationType.QuickBooksDesktop:
					DocTypeFieldListQuickBooksDesktopCollection qbdCol = new DocTypeFieldListQuickBooksDesktopCollection();
					if (qbdCol.Query
						.Where(qbdCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListQuickBooksDesktop qbdDt in qbdCol)
						{
							cacheItems.Add(new CacheRefreshTask
							{
								Type = CacheRefreshTaskType.StandardField,
								DocTypeFieldId = Guid.Empty,
								CacheEntryId = qbdDt.Id.Value,
								ResourceType = qbdDt.ResourceType,
								ResourceField = qbdDt.ResourceField,
								Description = qbdDt.ResourceType + " - " + qbdDt.ResourceField
							});
						}
					}
					break;
				case IntegrationApplication.ApplicationType.Sage50:
					DocTypeFieldListSage50Collection sage50Col = new DocTypeFieldListSage50Collection();
					if (sage50Col.Query
							.Where(sage50Col.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListSage50 sage50Dt in sage50Col)
						{
							cacheItems.Add(new CacheRefreshTask
							{
								Type = CacheRefreshTaskType.StandardField,
								DocTypeFieldId = Guid.Empty,
								CacheEntryId = sage50Dt.Id.Value,
								ResourceType = sage50Dt.ResourceType,
								ResourceField = sage50Dt.ResourceField,
								Description = sage50Dt.ResourceType + " - " + sage50Dt.ResourceField
							});
						}
					}
					break;
				case IntegrationApplication.ApplicationType.Sage50Canada:
					DocTypeFieldListSage50CanadaCollection sage50CanadaCol = new DocTypeFieldListSage50CanadaCollection();
					if (sage50CanadaCol.Query
							.Where(sage50CanadaCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListSage50Canada sage50CanadaDt in sage50CanadaCol)
						{
							cacheItems.Add(new CacheRefreshTask
							{
								Type = CacheRefreshTaskType.StandardField,
								DocTypeFieldId = Guid.Empty,
								CacheEntryId = sage50CanadaDt.Id.Value,
								ResourceType = sage50CanadaDt.ResourceType,
								ResourceField = sage50CanadaDt.ResourceField,
								Description = sage50CanadaDt.ResourceType + " - " + sage50CanadaDt.ResourceField
							});
						}
					}
					break;
				case IntegrationApplication.ApplicationType.Epicor:
					DocTypeFieldListEpicorCollection epiCol = new DocTypeFieldListEpicorCollection();
					if (epiCol.Query
						.Where(epiCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListEpicor epiDt in epiCol)
						{
							cacheItems.Add(new CacheRefreshTask
							{
								Type = CacheRefreshTaskType.StandardField,
								DocTypeFieldId = Guid.Empty,
								CacheEntryId = epiDt.Id.Value,
								ResourceType = epiDt.ResourceType,
								ResourceField = epiDt.ResourceField,
								Description = epiDt.ResourceType + " - " + epiDt.ResourceField
							});
						}
					}
					break;
				case IntegrationApplication.ApplicationType.Workday:
					DocTypeFieldListWorkdayCollection workdayCol = new DocTypeFieldListWorkdayCollection();
					if (workdayCol.Query
							.Where(workdayCol.Query.IntegrationApplicationId == integrationApplicationId)
						.Load())
					{
						foreach (DocTypeFieldListWorkday workdayDt in workdayCol)
						{
							// Workday rows store Service and ServiceField instead of ResourceType
							// and ResourceField, and these fill the same task slots so every
							// standard task has one shape.
							cacheItems.Add(new CacheRefreshTask
							{
								Type = CacheRefreshTaskType.StandardField,
								DocTypeFieldId = Guid.Empty,
								CacheEntryId = workdayDt.Id.Value,
								ResourceType = workdayDt.Service,
								ResourceField = workdayDt.ServiceField,
								Description = workdayDt.Service + " - " + workdayDt.ServiceField
							});
						}
					}
					break;
			}

			// Selective Field Choices
			DocTypeFieldSelectiveFieldChoicesCollection selFieldChoicesCol =
				new DocTypeFieldSelectiveFieldChoicesCollection();
			if (selFieldChoicesCol.Query
				.Where(selFieldChoicesCol.Query.IntegrationApplicationId == integrationApplicationId)
				.Load())
			{
				foreach (DocTypeFieldSelectiveFieldChoices selFieldChoices in selFieldChoicesCol)
				{
					IntegrationFilterParametersData fp = selFieldChoices.GetIntegrationFilterParameters();
					if (fp != null)
					{
						// Selective tasks carry the owning field id and the parent trigger value,
						// which RefreshSingleCacheItem hands on to the selective refresh;
						// DocTypeFieldId.Value throws if the row has no field id.
						cacheItems.Add(new CacheRefreshTask
						{
							Type = CacheRefreshTaskType.SelectiveField,
							CacheEntryId = selFieldChoices.Id.Value,
							DocTypeFieldId = selFieldChoices.DocTypeFieldId.Value,
							ResourceType = fp.ResourceType,
							ResourceField = fp.ResourceField,
							ParentTriggerValue = selFieldChoices.ParentTriggerValue,
							Description = "Dependent field: " + fp.ResourceType
						});
					}
				}
			}

			// The collected tasks, standard ones first and selective ones after, go through
			// FilterCanonicalIntegrationChoiceTasks, and its result is what the caller receives.
			return FilterCanonicalIntegrationChoiceTasks(cacheItems, integrationType);
		}

		/// <summary>
		/// Refreshes the cache behind one task from EnumerateCacheItemsForIntegration and reports
		/// the outcome as a bool. Any exception is caught and returned as false, so a caller cannot
		/// tell a missing row from a failed refresh.
		/// </summary>
		public static bool RefreshSingleCacheItem(CacheRefreshTask task, Guid integrationApplicationId, IntegrationApplication.ApplicationType integrationType)
		{
			try
			{
				if (task.Type == CacheRefreshTaskType.StandardField)
				{
					// For standard tasks the cache entry id is passed where the refresh methods
					// above pass the data-source id.
					// The same value caps as the direct refreshes: Workday 1000, the others none.
					return RefreshCanonicalIntegrationFieldChoices(
						task.CacheEntryId,
						integrationType,
						null,
						integrationApplicationId,
						integrationType == IntegrationApplication.ApplicationType.Workday ? 1000 : int.MaxValue,
						null);
				}
				else
				{
					// The selective row is reloaded by CacheEntryId, so the stored filter
					// parameters are used rather than anything captured when the task was built. A
					// row deleted since enumeration returns false, and so does a row whose
					// parameters are now null.
					DocTypeFieldSelectiveFieldChoices selfieldChoices = new DocTypeFieldSelectiveFieldChoices();
					if (!selfieldChoices.LoadByPrimaryKey(task.CacheEntryId))
					{
						return false;
					}

					IntegrationFilterParametersData filterParametersData = selfieldChoices.GetIntegrationFilterParameters();
					if (filterParametersData == null) return false;

					// Unlike the standard branch, this call's outcome is not inspected; reaching
					// the return below counts as success.
					RefreshSelectiveIntegrationFieldChoicesCache(
						task.DocTypeFieldId, task.CacheEntryId, integrationApplicationId, integrationType,
						filterParametersData, task.ParentTriggerValue);
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion

		#region Sorting Methods

		/// <summary>
		/// Sorts the array in place: Numeric and Date fields use their own string comparers, and
		/// every other data type, Text included, uses the logical comparer. A null array makes
		/// Array.Sort throw ArgumentNullException.
		/// </summary>
		public static void SortDocTypeFieldChoices(string[] choices, DocTypeFieldDataType dataType)
		{
			IComparer comparer;
			switch (dataType)
			{
				case DocTypeFieldDataType.Numeric:
					comparer = StringNumericComparer.Default;
					break;
				case DocTypeFieldDataType.Date:
					comparer = StringDateTimeComparer.Default;
					break;
				default:
					comparer = StringLogicalComparer.Default;
					break;
			}
			Array.Sort(choices, comparer);
		}
		#endregion

		#region List Conversion Methods

		/// <summary>
		/// Instance form of the static split; this field's ExternalDataColumn and
		/// KeepFieldChoicesSorted decide whether the result is sorted.
		/// </summary>
		public List<string> GetFieldChoicesAsList(string FieldChoicesRaw)
		{
			return GetFieldChoicesAsList(this, FieldChoicesRaw);
		}

		/// <summary>
		/// Splits the raw text on '\n' only, so a CRLF text such as "A\r\nB" yields "A\r" and "B",
		/// and blank lines stay as empty entries. FieldChoicesRaw must not be null, since Length is
		/// read first.
		/// </summary>
		internal static List<string> GetFieldChoicesAsList(DocTypeField dtf, string FieldChoicesRaw)
		{
			List<string> choices = new List<string>();

			// The length check keeps empty text from becoming one empty choice, because
			// "".Split('\n') returns a single empty string.
			if (FieldChoicesRaw.Length > 0)
			{
				string[] choicesArray = FieldChoicesRaw.Split('\n');
				choices = new List<string>(choicesArray);
			}
			// Sorting applies only to fields with a non-empty ExternalDataColumn and
			// KeepFieldChoicesSorted set to true. List.Sort uses the default culture-aware string
			// comparison, and the raw text itself is not changed.
			if (!string.IsNullOrEmpty(dtf.ExternalDataColumn) && choices.Count > 0)
			{
				if (dtf.KeepFieldChoicesSorted.HasValue &&
					dtf.KeepFieldChoicesSorted.Value)
				{
					choices.Sort();
				}
			}
			return choices;
		}

		/// <summary>
		/// Produces a one-column table whose column is named by ChoiceListColumnKey, with one row
		/// per choice, in the order the split and the optional sort leave them.
		/// </summary>
		public System.Data.DataTable GetFieldChoicesAsDataTable(string FieldChoicesRaw)
		{
			List<string> choices = GetFieldChoicesAsList(FieldChoicesRaw);
			// When the raw text is non-empty, the list from the call above is replaced by a fresh
			// split and the same sort rule runs again, so the rows match GetFieldChoicesAsList.
			// Empty text keeps that call's empty list.
			if (FieldChoicesRaw.Length > 0)
			{
				string[] choicesArray = FieldChoicesRaw.Split('\n');
				choices = new List<string>(choicesArray);
			}
			if (!string.IsNullOrEmpty(this.ExternalDataColumn) && choices.Count > 0)
			{
				if (this.KeepFieldChoicesSorted.HasValue &&
					this.KeepFieldChoicesSorted.Value)
				{
					choices.Sort();
				}
			}
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add(ChoiceListColumnKey);

			foreach (string item in choices)
			{
				table.Rows.Add(new object[] { item });
			}

			return table;
		}

		/// <summary>
		/// Inverse of GetFieldChoicesAsList: ["A", "B"] joins to "A\nB", which splits back to the
		/// same two entries. Null and an empty sequence both give "", which splits back to an empty
		/// list.
		/// </summary>
		public string GetFieldChoicesAsRaw(IEnumerable<string> FieldChoicesList)
		{
			if (FieldChoicesList == null)
				return "";

			return String.Join("\n", FieldChoicesList);
		}

		/// <summary>
		/// Always inserts the separator, so appending "X" to an empty raw list gives "\nX", which
		/// splits into an empty entry followed by "X".
		/// </summary>
		public string AddFieldChoiceToEndOfRawList(string fieldChoicesRawList, string newFieldChoice)
		{
			return fieldChoicesRawList + "\n" + newFieldChoice;
		}

		/// <summary>
		/// Keys and values are the same choice, ordered by the given comparer; a null comparer
		/// falls back to the default string comparer. SortedList.Add throws on a key the comparer
		/// treats as equal to an existing one, and the empty catch drops it, so the first
		/// occurrence wins. With a case-insensitive comparer, "a\nA" keeps only "a".
		/// </summary>
		public SortedList<string, string> GetFieldChoicesAsSortedList(string FieldChoicesRaw, IComparer<string> comparer)
		{
			SortedList<string, string> choices = new SortedList<string,string>(comparer);
			if (FieldChoicesRaw.Length > 0)
			{
				string[] choicesArray = FieldChoicesRaw.Split('\n');
				foreach (string c in choicesArray)
				{
					try
					{
						choices.Add(c, c);
					}
					catch { }
				}
			}
			return choices;
		}

		/// <summary>
		/// Joins Values in the comparer's key order, so the raw text comes back sorted and without
		/// the duplicates that GetFieldChoicesAsSortedList dropped.
		/// </summary>
		public string GetFieldChoicesAsRaw(SortedList<string, string> FieldChoicesList)
		{
			if (FieldChoicesList == null)
				return "";

			return String.Join("\n", FieldChoicesList.Values);
		}
		#endregion

		/// <summary>
		/// Reads RequiredEntry.Value, so a null RequiredEntry throws InvalidOperationException
		/// rather than showing "No".
		/// </summary>
		public string RequiredEntryText
		{
			get
			{
				return RequiredEntry.Value ? "Yes" : "No";
			}
		}

		#region Globals

		/// <summary>
		/// True when GlobalDocTypeFieldId links this field to a global field; the global field
		/// itself is not loaded here.
		/// </summary>
		public bool FromGlobalField
		{
			get
			{
				return GlobalDocTypeFieldId != null;
			}
		}

		/// <summary>
		/// For each editable PDF form field, finds or creates a global template field by name, then
		/// a local field of docTypeId linked to it. An existing global field is reused unchanged;
		/// only a new one gets a data type and choices from the PDF field. A save failure is
		/// recorded as "name: message" in errors, and processing moves to the next PDF field.
		/// Read-only PDF fields are skipped.
		/// </summary>
		public static void CreateGlobalAndMappedLocalDocTypeFieldsFromPdfAcroformFields(
			List<PDFField> acroFormFields, Guid docTypeId)
		{
			List<string> errors = new List<string>();

			foreach (PDFField field in acroFormFields)
			{
				if (!field.ReadOnly)
				{
					DocTypeField globalField = new DocTypeField();

					if (!globalField.LoadGlobalField(field.Name))
					{
						// New global fields are template fields named after the PDF field. Every
						// case below stores Text as the data type and leaves
						// KeepFieldChoicesSorted off, so the choices keep their PDF order.
						globalField.AddNew();
						globalField.Name = field.Name;
						globalField.TemplateField = true;
						List<string> choices = new List<string>();
						// PDF field types without a case here get a global field with only the
						// name and template flag set.
						switch (field.Type)
						{
							case PDFFieldType.Text:
								globalField.DataTypeEnum = DocTypeFieldDataType.Text;
								globalField.UseEntryList = false;
								globalField.KeepFieldChoicesSorted = false;
								break;
							case PDFFieldType.ComboBox:
							case PDFFieldType.ListBox:
								globalField.DataTypeEnum = DocTypeFieldDataType.Text;
								globalField.UseEntryList = true;
								globalField.KeepFieldChoicesSorted = false;
								// Choices are the item values with duplicates removed and the
								// first occurrence kept, so items with values A, B, A give "A\nB".
								if (field.Type == PDFFieldType.ComboBox)
								{
									PDFListField listField = (PDFListField)(field as PDFDropDownListField);
									foreach (PDFListItem item in listField.Items)
									{
										if (!choices.Contains(item.Value))
										{
											choices.Add(item.Value);
										}
									}
								}
								else if (field.Type == PDFFieldType.ListBox)
								{
									PDFListField listField = (PDFListField)(field as PDFListBoxField);
									foreach (PDFListItem item in listField.Items)
									{
										if (!choices.Contains(item.Value))
										{
											choices.Add(item.Value);
										}
									}
								}
								globalField.DocTypeFieldFieldChoices.FieldChoices = globalField.GetFieldChoicesAsRaw(choices);
								break;
							case PDFFieldType.CheckBox:
								globalField.DataTypeEnum = DocTypeFieldDataType.Text;
								globalField.UseEntryList = true;
								globalField.KeepFieldChoicesSorted = false;
								// A check box becomes a two-choice list of the localized Yes and
								// No texts, not its PDF export value.
								choices.Add(LocalizedResources.SR_Yes);
								choices.Add(LocalizedResources.SR_No);
								globalField.DocTypeFieldFieldChoices.FieldChoices = globalField.GetFieldChoicesAsRaw(choices);
								break;
							case PDFFieldType.RadioButton:
								globalField.DataTypeEnum = DocTypeFieldDataType.Text;
								globalField.UseEntryList = true;
								globalField.KeepFieldChoicesSorted = false;
								// Radio buttons take their choices from each widget's ExportValue,
								// with duplicates removed in widget order; the cast to
								// PDFRadioButtonItem throws InvalidCastException for any other
								// widget type.
								foreach (PDFFieldWidget widget in (field as PDFRadioButtonListField).Widgets)
								{
									PDFRadioButtonItem radioItem = (PDFRadioButtonItem)widget;
									if (!choices.Contains(radioItem.ExportValue))
									{
										choices.Add(radioItem.ExportValue);
									}
								}
								globalField.DocTypeFieldFieldChoices.FieldChoices = globalField.GetFieldChoicesAsRaw(choices);
								break;
						}

						try
						{
							globalField.Save();
						}
						catch (Exception ex)
						{
							errors.Add(field.Name + ": " + ex.Message);
							// Without a saved global field there is no id to link, so no local
							// field is attempted for this PDF field.
							continue;
						}
					}

					DocTypeField localField = new DocTypeField();
					// An existing local field with that name is left as it is, even if it is not
					// linked to the global field.
					if (!localField.LoadByDocTypeAndName(docTypeId, field.Name))
					{
						localField.AddNew();
						// Copies the global field's settings and choices into the new local field.
						// DocTypeId and GlobalDocTypeFieldId are set afterwards, so they replace
						// anything the copy set.
						Copy(globalField, localField,
							false, false, false,
							copyFieldChoices: true, copyTemplateFieldOrder: false, copyAutoIncrement: false);
						localField.DocTypeId = docTypeId;
						localField.GlobalDocTypeFieldId = globalField.Id.Value;

						try
						{
							localField.Save();
						}
						catch (Exception ex)
						{
							errors.Add(field.Name + ": " + ex.Message);
							continue;
						}
					}
				}
			}
		}

		#endregion

		#region Integration

		/// <summary>
		/// Deletes the integration list row whose primary key is this field's
		/// IntegrationDataSource, choosing the table by casting IntegrationDataSourceType to
		/// ApplicationType. Both values must be set, or nothing happens. Only the five types with a
		/// case delete anything, and a missing row is ignored.
		/// </summary>
		public void DeleteAllIntegrationRecordsRelatedToField()
		{
			if (!IntegrationDataSource.HasValue ||
				!IntegrationDataSourceType.HasValue) return;

			switch ((IntegrationApplication.ApplicationType)IntegrationDataSourceType.Value)
			{
				case IntegrationApplication.ApplicationType.Workday:
					DocTypeFieldListWorkday dtflw = new DocTypeFieldListWorkday();
					if (dtflw.LoadByPrimaryKey(IntegrationDataSource.Value)) { dtflw.MarkAsDeleted(); dtflw.Save(); }
					break;
				case IntegrationApplication.ApplicationType.QuickBooksOnline:
					DocTypeFieldListQuickBooksOnline dtflq = new DocTypeFieldListQuickBooksOnline();
					if (dtflq.LoadByPrimaryKey(IntegrationDataSource.Value)) { dtflq.MarkAsDeleted(); dtflq.Save(); }
					break;
				case IntegrationApplication.ApplicationType.QuickBooksDesktop:
					DocTypeFieldListQuickBooksDesktop dtflq2 = new DocTypeFieldListQuickBooksDesktop();
					if (dtflq2.LoadByPrimaryKey(IntegrationDataSource.Value)) { dtflq2.MarkAsDeleted(); dtflq2.Save(); }
					break;
				case IntegrationApplication.ApplicationType.Sage50:
					DocTypeFieldListSage50 dtfl = new DocTypeFieldListSage50();
					if (dtfl.LoadByPrimaryKey(IntegrationDataSource.Value)) { dtfl.MarkAsDeleted(); dtfl.Save(); }
					break;
				case IntegrationApplication.ApplicationType.Sage50Canada:
					DocTypeFieldListSage50Canada dtflsc = new DocTypeFieldListSage50Canada();
					if (dtflsc.LoadByPrimaryKey(IntegrationDataSource.Value)) { dtflsc.MarkAsDeleted(); dtflsc.Save(); }
					break;
			}
		}
		#endregion

		#region Parent/Selective Field Choices Methods

		/// <summary>
		/// Callback raised once per parent choice found. The flag is true when the parent has a
		/// single choice list, and false when the parent itself depends on another field.
		/// </summary>
		public delegate void GetParentChoicesByParentTriggerValueHandler(
			bool isForAutoPopulatingField, string parentTriggerValue, string viewedFieldChoice);

		/// <summary>
		/// This method returns all field choices for the parent field 
		/// (specified by the DataFieldId param).  The parameters that can be 
		/// used to filter the query can be empty if no filter is needed.
		/// </summary>
		/// <param name="fieldChoiceDependsOnDocTypeFieldId"></param>
		/// <param name="triggerValueFoundCallback"></param>
		/// <param name="parentFieldExists"></param>
		/// <returns></returns>
		public static Dictionary<string, List<string>> GetParentChoicesByParentTriggerValue(
			Guid fieldChoiceDependsOnDocTypeFieldId,
			GetParentChoicesByParentTriggerValueHandler triggerValueFoundCallback,
			out bool parentFieldExists)
		{
			// Returns an empty map with parentFieldExists false when the parent id loads nothing.
			// A dependent parent yields one entry per selective-choice row, keyed by that row's
			// TriggerValue. A plain parent yields one entry under
			// ParentTriggerValue_ParentFieldHasSingleChoiceList.
			Dictionary<string, List<string>> parentChoicesByTriggerValues =
				new Dictionary<string, List<string>>();
			DocTypeField parentDocTypeField = new DocTypeField();
			parentFieldExists = parentDocTypeField.LoadByPrimaryKey(fieldChoiceDependsOnDocTypeFieldId);
			if (parentFieldExists)
			{
				if (parentDocTypeField.FieldChoicesDependOnDocTypeFieldId != null)
				{
					// Is a Field Parent field

					// Get the parent field choices
					DocTypeFieldSelectiveFieldChoicesCollection selectiveFieldChoicesCol =
						new DocTypeFieldSelectiveFieldChoicesCollection();
					if (selectiveFieldChoicesCol.LoadByDocTypeField(parentDocTypeField.Id.Value))
					{
						foreach (
							DocTypeFieldSelectiveFieldChoices selFieldChoices in selectiveFieldChoicesCol)
						{
							List<string> choices = new List<string>();

							// Choices are split using the parent's own ExternalDataColumn and
							// KeepFieldChoicesSorted settings, so a sorted parent reports its
							// choices sorted.
							foreach (string choice in parentDocTypeField.GetFieldChoicesAsList(selFieldChoices.FieldChoices))
							{
								choices.Add(choice);

								if (triggerValueFoundCallback != null)
								{
									triggerValueFoundCallback(false,
										selFieldChoices.TriggerValue, choice);
								}
							}
							// Dictionary.Add throws ArgumentException if two selective rows of the
							// parent share a TriggerValue.
							parentChoicesByTriggerValues.Add(selFieldChoices.TriggerValue, choices);
						}
					}
				}
				else
				{
					// This parent field uses a single value choice list
					parentChoicesByTriggerValues.Add(
						DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList,
						parentDocTypeField.GetFieldChoicesAsList(parentDocTypeField.GetLocalOrSharedFieldChoices(null, null, null, false, null)));

					// First() is the entry just added, since the map holds only that key on this
					// path. Here callbacks start after the whole list is built, while the
					// dependent branch calls back during building.
					foreach (string parmChoice in parentChoicesByTriggerValues.First().Value)
					{
						if (triggerValueFoundCallback != null)
						{
							triggerValueFoundCallback(
								true,
								DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList,
								parmChoice);
						}
					}
				}
			}
			return parentChoicesByTriggerValues;
		}

		/// <summary>
		/// Returns the selective field choices of the specified parent DocTypeField
		/// by parent trigger values
		/// </summary>
		/// <param name="dtf"></param>
		/// <param name="parentChoicesByOptionalTriggerValues"></param>
		/// <returns></returns>
		public static Dictionary<string, Dictionary<string, SelectiveFieldChoices>>
			GetSelectiveFieldChoicesByParentTriggerValue(DocTypeField dtf,
			Dictionary<string, List<string>> parentChoicesByOptionalTriggerValues)
		{
			// Looks up the child field's choices for every parent trigger value and parent choice,
			// loading the child's selective row keyed by dtf id, trigger value and choice. Choices
			// without a row are left out, but every input key still appears, even with an empty
			// inner map. Example: {"X": ["A","B"]} with only a row for ("X","A") gives {"X": {"A":
			// ...}}.
			Dictionary<string, Dictionary<string, SelectiveFieldChoices>> result =
				new Dictionary<string, Dictionary<string, SelectiveFieldChoices>>();
			foreach (string parentTriggerValue in parentChoicesByOptionalTriggerValues.Keys)
			{
				List<string> parentChoices = parentChoicesByOptionalTriggerValues[parentTriggerValue];

				Dictionary<string, SelectiveFieldChoices> childChoicesByTriggerValues =
					new Dictionary<string, SelectiveFieldChoices>();
				
				foreach (string choice in parentChoices)
				{
					// A parent choice listed twice is looked up once, which also avoids the
					// ArgumentException a second Add would throw.
					if (!childChoicesByTriggerValues.ContainsKey(choice))
					{
						DocTypeFieldSelectiveFieldChoices selectiveFieldChoices = new DocTypeFieldSelectiveFieldChoices();
						if (selectiveFieldChoices.LoadByDocTypeFieldAndParentTriggerValueAndTriggerValue(
							dtf.Id.Value, parentTriggerValue, choice))
						{
							// The stored choices are split with dtf's sort rule, and the row's
							// external data source, table and column are carried over with them.
							List<string> selChoicesForParmVal = dtf.GetFieldChoicesAsList(selectiveFieldChoices.FieldChoices);
							SelectiveFieldChoices selFieldChoicesForParentVal =
								new SelectiveFieldChoices
								{
									FieldChoices = selChoicesForParmVal,
									ExternalDataSource = selectiveFieldChoices.ExternalDataSource,
									ExternalDataTable = selectiveFieldChoices.ExternalDataTable,
									ExternalDataColumn = selectiveFieldChoices.ExternalDataColumn
								};

							childChoicesByTriggerValues.Add(choice, selFieldChoicesForParentVal);
						}
					}
				}
				result.Add(parentTriggerValue, childChoicesByTriggerValues);
			}
			return result;

		}
		#endregion

		/// <summary>
		/// Created on first read and cached in _webControl, so every later read on this instance
		/// returns the same object.
		/// </summary>
		public WebControlOperations WebControl
		{
			get
			{
				if (_webControl == null)
				{
					_webControl = new WebControlOperations(this);
				}
				return _webControl;
			}
		}

		/// <summary>
		/// Creates a DocTypeFieldControlOperations on first read, with all optional arguments null.
		/// The setter can replace it, and setting null makes the next read create a fresh default
		/// one.
		/// </summary>
		public DocTypeFieldControlOperations Control
		{
			get
			{
				if (_control == null)
				{
					_control = new DocTypeFieldControlOperations(this, null, null, null, null, null);
				}
				return _control;
			}
			set
			{
				_control = value;
			}
		}
	}
}
