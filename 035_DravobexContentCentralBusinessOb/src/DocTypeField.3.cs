/*
 * Copies one document-type field's settings onto another and works out where a field's choice list
 * comes from. Copy always overwrites most scalar settings and copies a few others only when its
 * flags ask. For an integration-backed choice list, it loads the source's per-application record
 * and copies it into the destination's existing record, or into a new one. It then saves that
 * record and points the destination at it; when the source has no integration source, the
 * destination's record is marked deleted instead. GetFieldChoiceListSource ranks the external
 * source, the integration flag and integration sources above a plain choice list, and both
 * UseEntryList and UsesEntryListForSearch report true for the first two kinds.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocTypeField : esDocTypeField
	{
		/// <summary>
		/// The flags guard the ids, dependency settings, choice text, template order and
		/// auto-increment; every other setting is overwritten. Many source values are read with
		/// .Value, so the source must have those nullable settings filled, or
		/// InvalidOperationException is thrown.
		/// </summary>
		public static void Copy(DocTypeField fromDtf, DocTypeField toDtf, bool copyDocTypeId,
			bool copyGlobalDocTypeFieldId, bool copyRequiredEntryDependsOnDocTypeFieldId,
			bool copyFieldChoices, bool copyTemplateFieldOrder, bool copyAutoIncrement)
		{
			if (copyDocTypeId)
				toDtf.DocTypeId = fromDtf.DocTypeId;
			if (copyGlobalDocTypeFieldId)
				toDtf.GlobalDocTypeFieldId = fromDtf.GlobalDocTypeFieldId;
			if (copyRequiredEntryDependsOnDocTypeFieldId)
			{
				// The dependency id and the value it waits for are copied as a pair, so the
				// destination never mixes one field's id with another's trigger value.
				toDtf.RequiredEntryDependsOnDocTypeFieldId = fromDtf.RequiredEntryDependsOnDocTypeFieldId;
				toDtf.RequiredEntryDependsOnValue =	fromDtf.RequiredEntryDependsOnValue;
			}
			if (copyTemplateFieldOrder)
				toDtf.TemplateFieldOrder = fromDtf.TemplateFieldOrder.Value;
			if (copyAutoIncrement)
			{
				toDtf.AutoIncrement = fromDtf.AutoIncrement.Value;
				if (fromDtf.StartValue.HasValue)
				{
					toDtf.StartValue = fromDtf.StartValue.Value;
					// Copying auto-increment also resets the destination's current counter to the
					// start value, so the copy numbers from the start (for example 1000) rather
					// than continuing the source's sequence; without a start value the counter is
					// left as it was.
					toDtf.DocTypeFieldCurrentNumericValue.CurrentValue = fromDtf.StartValue.Value;
				}
			}

			toDtf.Name = fromDtf.Name;
			toDtf.DisplayName =	fromDtf.DisplayName;
			toDtf.DataType = fromDtf.DataType;
			toDtf.Format = fromDtf.Format;
			toDtf.Length = fromDtf.Length.Value;
			toDtf.MultiLineText = fromDtf.MultiLineText.Value;
			toDtf.MultiLineTextHeight = fromDtf.MultiLineTextHeight.Value;
			toDtf.MultiLineTextWrap = fromDtf.MultiLineTextWrap.Value;
			toDtf.UseNumberGroupSeparator = fromDtf.UseNumberGroupSeparator.Value;
			toDtf.DecimalLength = fromDtf.DecimalLength.Value;
			toDtf.ZeroFillDecimal = fromDtf.ZeroFillDecimal.Value;
			toDtf.AutoCaptureDate = fromDtf.AutoCaptureDate.Value;
			toDtf.CheckForDuplicateValue = fromDtf.CheckForDuplicateValue.Value;
			toDtf.DuplicateValueDependsOnDocTypeFieldId = fromDtf.DuplicateValueDependsOnDocTypeFieldId;
			toDtf.RequireUniqueValue = fromDtf.RequireUniqueValue.Value;
			toDtf.AllowIncrementOverride = fromDtf.AllowIncrementOverride.Value;
			toDtf.UseFreeTextSearchInput = fromDtf.UseFreeTextSearchInput.Value;
			toDtf.UseEntryList = fromDtf.UseEntryList.Value;
			toDtf.AllowMultiSelect = fromDtf.AllowMultiSelect.Value;
			toDtf.FieldChoicesDependOnDocTypeFieldId = fromDtf.FieldChoicesDependOnDocTypeFieldId;
            toDtf.ChoiceListDependencyMode = fromDtf.ChoiceListDependencyMode;
			toDtf.AllowNewEntry = fromDtf.AllowNewEntry.Value;
			toDtf.AddNewEntry = fromDtf.AddNewEntry.Value;
			toDtf.RequiredEntry = fromDtf.RequiredEntry.Value;
			toDtf.HideFieldInUI = fromDtf.HideFieldInUI.Value;
			toDtf.PrintEntry = fromDtf.PrintEntry.Value;
			toDtf.TemplateField = fromDtf.TemplateField.Value;
			toDtf.DefaultEntryValue = fromDtf.DefaultEntryValue;
			toDtf.DefaultCurrentDate = fromDtf.DefaultCurrentDate.Value;
			toDtf.KeepFieldChoicesSorted = fromDtf.KeepFieldChoicesSorted.Value;
			toDtf.UseCustomMask = fromDtf.UseCustomMask.Value;
			toDtf.LeftPad = fromDtf.LeftPad.Value;
			toDtf.LeftPadChar = fromDtf.LeftPadChar;
			toDtf.RightPad = fromDtf.RightPad.Value;
			toDtf.RightPadChar = fromDtf.RightPadChar;

			toDtf.IsLineItem = fromDtf.IsLineItem;
			toDtf.FiePredictable = fromDtf.FiePredictable;
			toDtf.FieContextField = fromDtf.FieContextField;
			toDtf.FieLineItemContext = fromDtf.FieLineItemContext;

			toDtf.ChoiceListFromExternalDataSource = fromDtf.ChoiceListFromExternalDataSource;
			toDtf.ChoiceListFromIntegration = fromDtf.ChoiceListFromIntegration;

			toDtf.CheckForQuickBooksDuplicateValue = fromDtf.CheckForQuickBooksDuplicateValue;
			toDtf.QBFieldMappingVendor = fromDtf.QBFieldMappingVendor;
			toDtf.QBFieldMappingRefNumber = fromDtf.QBFieldMappingRefNumber;
			toDtf.QBFieldMappingTxnDate = fromDtf.QBFieldMappingTxnDate;
			toDtf.QBFieldMappingAmount = fromDtf.QBFieldMappingAmount;

			// If the property is not null:
			if (fromDtf.ExternalDataSource != null)
			{
				// Source, table and column are copied or cleared together, so the destination
				// never points at a table from one source and a column from another.
				toDtf.ExternalDataSource = fromDtf.ExternalDataSource.Value;
				toDtf.ExternalDataTable = fromDtf.ExternalDataTable;
				toDtf.ExternalDataColumn = fromDtf.ExternalDataColumn;
			}
			else
			{
				toDtf.ExternalDataSource = null;
				toDtf.ExternalDataTable = null;
				toDtf.ExternalDataColumn = null;
			}
			// Both the record id and the application type are needed to pick the table; if either
			// is missing, the else branch clears the destination's integration link instead.
			if (fromDtf.IntegrationDataSource != null && fromDtf.IntegrationDataSourceType != null)
			{
				switch ((IntegrationApplication.ApplicationType)fromDtf.IntegrationDataSourceType)
				{
					case IntegrationApplication.ApplicationType.Workday:
						var src = new DocTypeFieldListWorkday();
						// If the source record does not load, or the type matches no case, the
						// destination keeps whatever integration link it already had.
						if (src.LoadByPrimaryKey(fromDtf.IntegrationDataSource.Value))
						{
							var dst = new DocTypeFieldListWorkday();
							// The destination's own record is reused when its id loads, so
							// repeated copies update one row rather than adding a new row each
							// time; otherwise a fresh record is filled. Example: destination id 42
							// loads, so row 42 is overwritten; destination id null, so a new row
							// is created.
							if (toDtf.IntegrationDataSource != null)
							{
								if (!dst.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
									dst = new DocTypeFieldListWorkday();
							}
							dst.IntegrationApplicationId = src.IntegrationApplicationId;
							dst.ServiceType = src.ServiceType;
							dst.Service = src.Service;
							dst.ServiceOperation = src.ServiceOperation;
							dst.ServiceField = src.ServiceField;
							dst.LastCacheRefreshUtc = src.LastCacheRefreshUtc;
							// Save runs before dst.Id is read, so the destination is pointed at
							// the stored record and takes the source's application type with it.
							dst.Save();
							toDtf.IntegrationDataSource = dst.Id;
							toDtf.IntegrationDataSourceType = fromDtf.IntegrationDataSourceType;
						}
						break;
					// Same reuse-or-create pattern as the Workday case; these lists copy a
					// resource type and field instead of the service settings.
					case IntegrationApplication.ApplicationType.QuickBooksOnline:
						var srcQbo = new DocTypeFieldListQuickBooksOnline();
						if (srcQbo.LoadByPrimaryKey(fromDtf.IntegrationDataSource.Value))
						{
							var dstQbo = new DocTypeFieldListQuickBooksOnline();
							if (toDtf.IntegrationDataSource != null)
							{
								if (!dstQbo.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
									dstQbo = new DocTypeFieldListQuickBooksOnline();
							}
							dstQbo.IntegrationApplicationId = srcQbo.IntegrationApplicationId;
							dstQbo.ResourceType = srcQbo.ResourceType;
							dstQbo.ResourceField = srcQbo.ResourceField;
							dstQbo.LastCacheRefreshUtc = srcQbo.LastCacheRefreshUtc;
							dstQbo.Save();
							toDtf.IntegrationDataSource = dstQbo.Id;
							toDtf.IntegrationDataSourceType = fromDtf.IntegrationDataSourceType;
						}
						break;
					case IntegrationApplication.ApplicationType.QuickBooksDesktop:
						var srcQbd = new DocTypeFieldListQuickBooksDesktop();
						if (srcQbd.LoadByPrimaryKey(fromDtf.IntegrationDataSource.Value))
						{
							var dstQbd = new DocTypeFieldListQuickBooksDesktop();
							if (toDtf.IntegrationDataSource != null)
							{
								if (!dstQbd.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
									dstQbd = new DocTypeFieldListQuickBooksDesktop();
							}
							dstQbd.IntegrationApplicationId = srcQbd.IntegrationApplicationId;
							dstQbd.ResourceType = srcQbd.ResourceType;
							dstQbd.ResourceField = srcQbd.ResourceField;
							dstQbd.LastCacheRefreshUtc = srcQbd.LastCacheRefreshUtc;
							dstQbd.Save();
							toDtf.IntegrationDataSource = dstQbd.Id;
							toDtf.IntegrationDataSourceType = fromDtf.IntegrationDataSourceType;
						}
						break;
					case IntegrationApplication.ApplicationType.Sage50:
						var srcSage50 = new DocTypeFieldListSage50();
						if (srcSage50.LoadByPrimaryKey(fromDtf.IntegrationDataSource.Value))
						{
							var dstSage50 = new DocTypeFieldListSage50();
							if (toDtf.IntegrationDataSource != null)
							{
								if (!dstSage50.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
									dstSage50 = new DocTypeFieldListSage50();
							}
							dstSage50.IntegrationApplicationId = srcSage50.IntegrationApplicationId;
							dstSage50.ResourceType = srcSage50.ResourceType;
							dstSage50.ResourceField = srcSage50.ResourceField;
							dstSage50.LastCacheRefreshUtc = srcSage50.LastCacheRefreshUtc;
							dstSage50.Save();
							toDtf.IntegrationDataSource = dstSage50.Id;
							toDtf.IntegrationDataSourceType = fromDtf.IntegrationDataSourceType;
						}
						break;
					case IntegrationApplication.ApplicationType.Sage50Canada:
						var srcSage50Canada = new DocTypeFieldListSage50Canada();
						if (srcSage50Canada.LoadByPrimaryKey(fromDtf.IntegrationDataSource.Value))
						{
							var dstSage50Canada = new DocTypeFieldListSage50Canada();
							if (toDtf.IntegrationDataSource != null)
							{
								if (!dstSage50Canada.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
									dstSage50Canada = new DocTypeFieldListSage50Canada();
							}
							dstSage50Canada.IntegrationApplicationId = srcSage50Canada.IntegrationApplicationId;
							dstSage50Canada.ResourceType = srcSage50Canada.ResourceType;
							dstSage50Canada.ResourceField = srcSage50Canada.ResourceField;
							dstSage50Canada.LastCacheRefreshUtc = srcSage50Canada.LastCacheRefreshUtc;
							dstSage50Canada.Save();
							toDtf.IntegrationDataSource = dstSage50Canada.Id;
							toDtf.IntegrationDataSourceType = fromDtf.IntegrationDataSourceType;
						}
						break;
				}
			}
			else
			{
				// Release orphaned external integration records
				if (toDtf.IntegrationDataSource != null)
				{
					// The destination's own stored type picks the table, since its record may
					// belong to a different application than the source.
					switch ((IntegrationApplication.ApplicationType) toDtf.IntegrationDataSourceType)
					{
						case IntegrationApplication.ApplicationType.Workday:
							var dstWorkday = new DocTypeFieldListWorkday();
							if (dstWorkday.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
							{
								// The record is only marked here; this method calls no Save after
								// marking it.
								dstWorkday.MarkAsDeleted();
							}
							break;
						case IntegrationApplication.ApplicationType.QuickBooksOnline:
							var dstQbo = new DocTypeFieldListQuickBooksOnline();
							if (dstQbo.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
							{
								dstQbo.MarkAsDeleted();
							}
							break;
						case IntegrationApplication.ApplicationType.QuickBooksDesktop:
							var dstQbd = new DocTypeFieldListQuickBooksDesktop();
							if (dstQbd.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
							{
								dstQbd.MarkAsDeleted();
							}
							break;
						case IntegrationApplication.ApplicationType.Sage50:
							var dstSage50 = new DocTypeFieldListSage50();
							if (dstSage50.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
							{
								dstSage50.MarkAsDeleted();
							}
							break;
						case IntegrationApplication.ApplicationType.Sage50Canada:
							var dstSage50Canada = new DocTypeFieldListSage50Canada();
							if (dstSage50Canada.LoadByPrimaryKey(toDtf.IntegrationDataSource.Value))
							{
								dstSage50Canada.MarkAsDeleted();
							}
							break;
					}
				}
				// The link is cleared whether or not a record was found and marked.
				toDtf.IntegrationDataSource = null;
				toDtf.IntegrationDataSourceType = null;
			}
			toDtf.MapToOutlookField = fromDtf.MapToOutlookField;
			toDtf.OutlookFieldName = fromDtf.OutlookFieldName;

			// Only the choice text is assigned, through the destination's existing field-choices
			// object.
			if (copyFieldChoices)
				toDtf.DocTypeFieldFieldChoices.FieldChoices = fromDtf.DocTypeFieldFieldChoices.FieldChoices;
		}
		
		/// <summary>
		/// The order decides ties: the external-source flag wins over the integration flag, which
		/// wins over an integration source on this field, and then on its global field. Example:
		/// both flags false, no own integration source, but a global field with one, gives
		/// Integration. Callers may pass loadGlobal to replace the default lazy related-field load;
		/// it runs only when FromGlobalField holds.
		/// </summary>
		FieldChoiceListSourceType GetFieldChoiceListSource(Func<DocTypeField> loadGlobal = null)
		{
			if (ChoiceListFromExternalDataSource.Value)
				return FieldChoiceListSourceType.ExternalDataSource;
			if (ChoiceListFromIntegration.Value)
				return FieldChoiceListSourceType.Integration;
			if (IntegrationDataSource != null && IntegrationDataSourceType != null)
				return FieldChoiceListSourceType.Integration;
			if (FromGlobalField)
			{
				var gdtf = loadGlobal == null ? UpToDocTypeFieldByGlobalDocTypeFieldId : loadGlobal();
				if (gdtf != null && gdtf.IntegrationDataSource != null && gdtf.IntegrationDataSourceType != null)
					return FieldChoiceListSourceType.Integration;
			}
			return FieldChoiceListSourceType.ChoiceList;
		}

		/// <summary>
		/// Cancellation is checked once up front; the global field is loaded through the batch
		/// loader with the caller's timeout and token. The lambda, and so
		/// GlobalDocTypeFieldId.Value, runs only for fields that come from a global field.
		/// </summary>
		public bool UsesEntryListForSearch(int timeoutSeconds, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			var choiceListSource = GetFieldChoiceListSource(() =>
			{
				var dict = DocTypeFieldCollection.LoadByIdsBatch(new[] {GlobalDocTypeFieldId.Value}, 1000, timeoutSeconds, cancellationToken);
				// A missing id leaves globalField null, and GetFieldChoiceListSource then skips
				// the global check.
				dict.TryGetValue(GlobalDocTypeFieldId.Value, out var globalField);
				return globalField;
			});
			switch (choiceListSource)
			{
				case FieldChoiceListSourceType.ExternalDataSource:
				case FieldChoiceListSourceType.Integration:
					return true;
				default:
					// The base value is read directly, so the overridden getter does not rerun
					// source detection with the default loader.
					return base.UseEntryList.GetValueOrDefault();
			}
		}

		public string Example
		{
			get => example;
			set => example = value;
		}

		public DocTypeFieldDataType DataTypeEnum
		{
			// Parsing ignores case, so "text" and "Text" give the same member; a null or unknown
			// DataType makes Enum.Parse throw. The setter stores the member name.
			get => (DocTypeFieldDataType) Enum.Parse(typeof(DocTypeFieldDataType), DataType, true);
			set => DataType = value.ToString();
		}

		public ChoiceListDependencyModeType? ChoiceListDependencyModeEnum
		{
			// The stored integer maps straight to the enum; null stays null in both directions.
			get => ChoiceListDependencyMode == null ? null : (ChoiceListDependencyModeType?) ChoiceListDependencyMode;
			set => ChoiceListDependencyMode = value == null ? null : (int?) value;
		}

		/// <summary>
		/// The field's own mode wins; otherwise the global field is loaded fresh by key. It returns
		/// null when there is no field, no mode, no global id, or the global row does not load.
		/// </summary>
		static ChoiceListDependencyModeType? ChoiceListDependencyModeFromMyselfOrGlobal(DocTypeField dtf)
		{
			if (dtf == null)
				return null;
			if (dtf.ChoiceListDependencyModeEnum != null)
				return dtf.ChoiceListDependencyModeEnum;
			if (dtf.GlobalDocTypeFieldId != null)
			{
				var gdtf = new DocTypeField();
				if (gdtf.LoadByPrimaryKey(dtf.GlobalDocTypeFieldId.Value))
					return gdtf.ChoiceListDependencyModeEnum;
			}
			return null;
		}

		/// <summary>
		/// Reads the overridden UseEntryList, so integration and external sources count as offering
		/// choices even when the stored flag is false.
		/// </summary>
		public bool OffersEntryListChoices => UseEntryList.GetValueOrDefault();

		public override bool? UseEntryList
		{
			get
			{
				// Integration and external sources force true; a plain choice list keeps the
				// stored, possibly null, value, which the setter writes untouched.
				switch (GetFieldChoiceListSource())
				{
					case FieldChoiceListSourceType.Integration:
					case FieldChoiceListSourceType.ExternalDataSource:
						return true;
					default:
						return base.UseEntryList;
				}
			}
			set => base.UseEntryList = value;
		}

		public string LocalOrSharedFieldChoices => GetLocalOrSharedFieldChoices();

		/// <summary>
		/// Dependent fields store one choice list per parent trigger and trigger value; an empty
		/// triggerValue stores nothing. A null parentTriggerValue becomes the single-choice-list
		/// constant. Example: triggerValue "A" with no parent value looks up the constant and "A",
		/// adds an entry if none exists, then sets its text.
		/// </summary>
		public void SetLocalOrSharedFieldChoices(string value, string parentTriggerValue = null, string triggerValue = null)
		{
			if (FieldChoicesDependOnDocTypeFieldId != null)
			{
				if (!string.IsNullOrEmpty(triggerValue))
				{
					if (parentTriggerValue == null)
						parentTriggerValue = DocTypeFieldSelectiveFieldChoices.ParentTriggerValue_ParentFieldHasSingleChoiceList;
					// A field from a global field keeps its selective choices on the global field,
					// keyed by the global id, so all fields that share it see the same lists.
					var allFcId = GlobalDocTypeFieldId != null ? GlobalDocTypeFieldId.Value : Id.Value;
					var allFc = GlobalDocTypeFieldId != null ? UpToDocTypeFieldByGlobalDocTypeFieldId.DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId : DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId;
					var fc = allFc.GetByDocTypeFieldAndParentTriggerValueAndTriggerValue(allFcId, parentTriggerValue, triggerValue);
					if (fc == null)
					{
						fc = allFc.AddNew();
						fc.DocTypeFieldId = allFcId;
						fc.ParentTriggerValue = parentTriggerValue;
						fc.TriggerValue = triggerValue;
					}
					fc.FieldChoices = value;
				}
			}
			else
			{
				// Non-dependent choices go to the global field when there is one, otherwise to
				// this field's own choices.
				if (GlobalDocTypeFieldId != null)
					UpToDocTypeFieldByGlobalDocTypeFieldId.DocTypeFieldFieldChoices.FieldChoices = value;
				else
					DocTypeFieldFieldChoices.FieldChoices = value;
			}
		}
	}
}
