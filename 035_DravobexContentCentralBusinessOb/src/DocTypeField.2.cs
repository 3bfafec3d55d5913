/*
 * Adds behaviour to the document-type field entity: setters that fill it as a text, numeric or
 * date field, a Save that clears dependent records before deleting the row and writes staged
 * selective choices, and helpers for numeric counters. Each Set...Atomic method first resets every
 * type-specific column through SetTypeSpecificPropertiesToDefault, then sets its own columns, then
 * fills the shared columns through SetCommonAtomic. Selective choices staged by SetTextAtomic or
 * SaveSelectiveFieldChoices stay in _selectiveFieldChoicesToPersist until Save, which writes them
 * after the field row inside the same transaction scope. When a field derives from a global field,
 * its counter values are read and advanced on that global field.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

namespace Dravobex.ContentCentral.BusinessObjects
{
    // Created by EntitySpaces Version 2007.3.20.1707
    // Atomic Model Created Tue Dec 18 12:24:24 AM 2007
    public partial class DocTypeField : esDocTypeField
    {
		#region BindingProperties
		/// <summary>
		/// Builds the list of extra bindable properties that is handed back to the base entity,
		/// here one string-typed property named "Example", beside the entity's own columns.
		/// </summary>
		protected override List<esPropertyDescriptor> GetLocalBindingProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			props.Add(new esPropertyDescriptor(this, "Example", typeof(System.String)));
			return props;
		}
		#endregion

		#region AtomicSettors

		/// <summary>
		/// Puts every type-specific column back to a fixed baseline, so a field whose type changes
		/// keeps no stale setting from its old type. For example, a Text field with Length 20 that
		/// is re-set as Numeric ends with Length 0, because SetNumericAtomic never assigns Length.
		/// Padding characters default to "0", the multi-line height to 3 and the number group
		/// separator to on.
		/// </summary>
		private void SetTypeSpecificPropertiesToDefault()
		{
            this.DataTypeEnum = DocTypeFieldDataType.Text;
            this.Format = "";
            this.UseCustomMask = false;
            this.LeftPad = false;
            this.LeftPadChar = "0";
            this.RightPad = false;
            this.RightPadChar = "0";
            this.Length = 0;
            this.MultiLineText = false;
            this.MultiLineTextHeight = 3;
            this.MultiLineTextWrap = false;
            this.UseNumberGroupSeparator = true;
            this.DecimalLength = 0;
            this.ZeroFillDecimal = false;
            this.AutoCaptureDate = false;
            this.DefaultCurrentDate = false;
            this.AllowIncrementOverride = false;
            this.AutoIncrement = false;
		}

        /// <param name="mapToOutlookField">for the sake of older & not yet updated clients that use this atomic model, which predate the ability to map a doctype field to an email element</param>
        private void SetCommonAtomic(Guid? DocTypeId, Guid? GlobalDocTypeFieldId, Guid? RequiredEntryDependsOnDocTypeFieldId, string RequiredEntryDependsOnValue, bool CheckForDuplicateValue, Guid? DuplicateValueDependsOnDocTypeFieldId, bool RequireUniqueValue, bool UseFreeTextSearchInput, bool UseEntryList, bool AllowMultiSelect, Guid? FieldChoicesDependOnDocTypeFieldId, bool AllowNewEntry, bool AddNewEntry, bool RequiredEntry, bool HideFieldInUI, bool PrintEntry, bool TemplateField, int TemplateFieldOrder, string DefaultEntryValue, bool KeepFieldChoicesSorted, List<string> FieldChoices, bool mapToOutlookField, OutlookFieldType? outlookField, bool IsLineItem, bool FiePredictable, bool FieContextField, Guid? BalanceCheckFieldId = null, bool FieLineItemContext = false)
        {
            this.DocTypeId = DocTypeId;
            this.GlobalDocTypeFieldId = GlobalDocTypeFieldId;
            this.RequiredEntryDependsOnDocTypeFieldId = RequiredEntryDependsOnDocTypeFieldId;
            this.RequiredEntryDependsOnValue = RequiredEntryDependsOnValue;
            this.CheckForDuplicateValue = CheckForDuplicateValue;
            this.DuplicateValueDependsOnDocTypeFieldId = DuplicateValueDependsOnDocTypeFieldId;
            this.RequireUniqueValue = RequireUniqueValue;
            this.UseFreeTextSearchInput = UseFreeTextSearchInput;
            this.UseEntryList = UseEntryList;
            this.AllowMultiSelect = AllowMultiSelect;
            this.FieldChoicesDependOnDocTypeFieldId = FieldChoicesDependOnDocTypeFieldId;
            this.AllowNewEntry = AllowNewEntry;
            this.AddNewEntry = AddNewEntry;
            this.RequiredEntry = RequiredEntry;
            this.HideFieldInUI = HideFieldInUI;
            this.PrintEntry = PrintEntry;
            this.TemplateField = TemplateField;
            this.TemplateFieldOrder = TemplateFieldOrder;
            this.DefaultEntryValue = DefaultEntryValue;
            this.KeepFieldChoicesSorted = KeepFieldChoicesSorted;

            // The mail-element name is written only when mapping is on; when mapping is off,
            // OutlookFieldName keeps whatever value it already had.
            this.MapToOutlookField = mapToOutlookField;
            if (mapToOutlookField)
            {
                this.OutlookFieldName = outlookField.ToString();
            }
            // Only a field with no global parent stores its own raw choice list; a field that
            // derives from a global field leaves its choices row as it is.
            if (!this.GlobalDocTypeFieldId.HasValue)
            {  // update any doctype fields that inherit from this one
                this.DocTypeFieldFieldChoices.FieldChoices = GetFieldChoicesAsRaw(FieldChoices);
            }

            this.IsLineItem = IsLineItem;

            this.FiePredictable = FiePredictable;

            this.FieContextField = FieContextField;

            this.FieLineItemContext = FieLineItemContext;

            // BalanceCheckFieldId defaults to null, and only SetNumericAtomic passes a value, so
            // re-setting a field as Text or Date clears any balance-check link.
            this.BalanceCheckFieldId = BalanceCheckFieldId;
        }

        /// <param name="mapToOutlookField">for the sake of older & not yet updated clients that use this atomic model, which predate the ability to map a doctype field to an email element</param>
		/// <summary>
		/// Stages the selective field choices that the next Save writes, replacing those the field
		/// has; the rows are written after the field row, so a new field gets its Id first.
		/// </summary>
		public void SaveSelectiveFieldChoices(Dictionary<string, Dictionary<string, SelectiveFieldChoices>> selectiveFieldChoices)
		{
			// Replaces any staging done earlier, including what SetTextAtomic staged, and writes
			// nothing until Save runs.
			_selectiveFieldChoicesToPersist = selectiveFieldChoices;
		}

		public void SetTextAtomic(Guid? DocTypeId, Guid? GlobalDocTypeFieldId, Guid? RequiredEntryDependsOnDocTypeFieldId, string RequiredEntryDependsOnValue, string FieldName, string DisplayName, string TextFormat, bool UseCustomMask, bool LeftPad, string LeftPadChar, bool RightPad, string RightPadChar, int TextLength, bool MultiLineText, int MultiLineTextHeight, bool MultiLineTextWrap, bool CheckForDuplicateValue, Guid? DuplicateValueDependsOnDocTypeFieldId, bool RequireUniqueValue, bool UseFreeTextSearchInput, bool UseEntryList, bool AllowMultiSelect, Guid? FieldChoicesDependOnDocTypeFieldId, bool AllowNewEntry, bool AddNewEntry, bool RequiredEntry, bool HideFieldInUI, bool PrintEntry, bool TemplateField, int TemplateFieldOrder, string DefaultEntryValue, bool KeepFieldChoicesSorted, List<string> FieldChoices, Dictionary<string, Dictionary<string, SelectiveFieldChoices>> SelectiveFieldChoices, bool mapToOutlookField, OutlookFieldType? outlookField, bool IsLineItem, bool FiePredictable = false, bool FieContextField = false, bool FieLineItemContext = false)
		{
            // The reset has to come first, so that the Text-specific assignments below override
            // the baseline rather than being undone by it.
            SetTypeSpecificPropertiesToDefault();
            this.Name = FieldName;
            this.DisplayName = DisplayName;
			this.DataTypeEnum = DocTypeFieldDataType.Text;
			this.Format = TextFormat;
			this.UseCustomMask = UseCustomMask;
			this.LeftPad = LeftPad;
			this.LeftPadChar = LeftPadChar;
			this.RightPad = RightPad;
			this.RightPadChar = RightPadChar;
			this.Length = TextLength;
			this.MultiLineText = MultiLineText;
			this.MultiLineTextHeight = MultiLineTextHeight;
			this.MultiLineTextWrap = MultiLineTextWrap;
			// Only the text setter forwards FieldChoicesDependOnDocTypeFieldId; the numeric and
			// date setters pass null, so only text fields can take their choices from another
			// field.
			SetCommonAtomic(DocTypeId, GlobalDocTypeFieldId, RequiredEntryDependsOnDocTypeFieldId, RequiredEntryDependsOnValue, CheckForDuplicateValue, DuplicateValueDependsOnDocTypeFieldId, RequireUniqueValue, UseFreeTextSearchInput, UseEntryList, AllowMultiSelect, FieldChoicesDependOnDocTypeFieldId, AllowNewEntry, AddNewEntry, RequiredEntry, HideFieldInUI, PrintEntry, TemplateField, TemplateFieldOrder, DefaultEntryValue, KeepFieldChoicesSorted, FieldChoices, mapToOutlookField, outlookField, IsLineItem, FiePredictable, FieContextField, FieLineItemContext: FieLineItemContext);
            // don't save pieces of datasets in esDocTypeFields; they should be locally cached and then saved in one go at the end of the execution.
            // otherwise, we end up with an unstable state if an error occurs midway through the transaction.
            if (FieldChoicesDependOnDocTypeFieldId != null && SelectiveFieldChoices != null && SelectiveFieldChoices.Count > 0)
            {
                // Choices are staged only when the field depends on a parent field and at least
                // one parent value was supplied. In every other case the earlier staging, if any,
                // is kept as it is.
                _selectiveFieldChoicesToPersist = SelectiveFieldChoices;
            }
		}

        /// <param name="mapToOutlookField">for the sake of older & not yet updated clients that use this atomic model, which predate the ability to map a doctype field to an email element</param>
		public void SetNumericAtomic(Guid? DocTypeId, Guid? GlobalDocTypeFieldId, Guid? RequiredEntryDependsOnDocTypeFieldId, string RequiredEntryDependsOnValue, string FieldName, string DisplayName, bool AutoIncrement, bool AllowIncrementOverride, bool UseNumberGroupSeparator, int DecimalLength, bool ZeroFillDecimal, bool CheckForDuplicateValue, Guid? DuplicateValueDependsOnDocTypeFieldId, bool RequireUniqueValue, bool UseFreeTextSearchInput, bool UseEntryList, bool AllowMultiSelect, bool AllowNewEntry, bool AddNewEntry, bool RequiredEntry, bool HideFieldInUI, bool PrintEntry, bool TemplateField, int TemplateFieldOrder, string DefaultEntryValue, bool KeepFieldChoicesSorted, List<string> FieldChoices, bool mapToOutlookField, OutlookFieldType? outlookField, bool IsLineItem, bool FiePredictable = false, bool FieContextField = false, Guid? BalanceCheckFieldId = null, bool FieLineItemContext = false)
		{
			// Runs the same sequence as SetTextAtomic: reset, numeric-only columns, then the
			// shared columns with no choice dependency.
			SetTypeSpecificPropertiesToDefault();
			this.Name = FieldName;
            this.DisplayName = DisplayName;
			this.DataTypeEnum = DocTypeFieldDataType.Numeric;
			this.AutoIncrement = AutoIncrement;
			this.AllowIncrementOverride = AllowIncrementOverride;
			this.UseNumberGroupSeparator = UseNumberGroupSeparator;
			this.DecimalLength = DecimalLength;
			this.ZeroFillDecimal = ZeroFillDecimal;
			// This is the only setter that forwards BalanceCheckFieldId; the others leave it at
			// the null default.
			SetCommonAtomic(DocTypeId, GlobalDocTypeFieldId, RequiredEntryDependsOnDocTypeFieldId, RequiredEntryDependsOnValue, CheckForDuplicateValue, DuplicateValueDependsOnDocTypeFieldId, RequireUniqueValue, UseFreeTextSearchInput, UseEntryList, AllowMultiSelect, null, AllowNewEntry, AddNewEntry, RequiredEntry, HideFieldInUI, PrintEntry, TemplateField, TemplateFieldOrder, DefaultEntryValue, KeepFieldChoicesSorted, FieldChoices, mapToOutlookField, outlookField, IsLineItem, FiePredictable, FieContextField, BalanceCheckFieldId, FieLineItemContext);
        }

        /// <param name="mapToOutlookField">for the sake of older & not yet updated clients that use this atomic model, which predate the ability to map a doctype field to an email element</param>
		public void SetDateAtomic(Guid? DocTypeId, Guid? GlobalDocTypeFieldId, Guid? RequiredEntryDependsOnDocTypeFieldId, string RequiredEntryDependsOnValue, string FieldName, string DisplayName, string DateFormat, bool AutoCaptureDate, bool DefaultCurrentDate, bool CheckForDuplicateValue, Guid? DuplicateValueDependsOnDocTypeFieldId, bool RequireUniqueValue, bool UseFreeTextSearchInput, bool UseEntryList, bool AllowMultiSelect, bool AllowNewEntry, bool AddNewEntry, bool RequiredEntry, bool HideFieldInUI, bool PrintEntry, bool TemplateField, int TemplateFieldOrder, string DefaultEntryValue, bool KeepFieldChoicesSorted, List<string> FieldChoices, bool mapToOutlookField, OutlookFieldType? outlookField, bool IsLineItem, bool FiePredictable = false, bool FieContextField = false, bool FieLineItemContext = false)
		{
			// Sets Format from DateFormat. Padding, length and numeric settings stay at the
			// baseline set by the reset.
			SetTypeSpecificPropertiesToDefault();
            this.Name = FieldName;
            this.DisplayName = DisplayName;
			this.DataTypeEnum = DocTypeFieldDataType.Date;
			this.Format = DateFormat;
			this.AutoCaptureDate = AutoCaptureDate;
			this.DefaultCurrentDate = DefaultCurrentDate;
			SetCommonAtomic(DocTypeId, GlobalDocTypeFieldId, RequiredEntryDependsOnDocTypeFieldId, RequiredEntryDependsOnValue, CheckForDuplicateValue, DuplicateValueDependsOnDocTypeFieldId, RequireUniqueValue, UseFreeTextSearchInput, UseEntryList, AllowMultiSelect, null, AllowNewEntry, AddNewEntry, RequiredEntry, HideFieldInUI, PrintEntry, TemplateField, TemplateFieldOrder, DefaultEntryValue, KeepFieldChoicesSorted, FieldChoices, mapToOutlookField, outlookField, IsLineItem, FiePredictable, FieContextField, FieLineItemContext: FieLineItemContext);
		}
		#endregion

        //only used by the UI for static search display.
        public static string GetNameById(Guid id)
        {
            // A throwaway entity is used as the query target. Only Id and Name are selected, so no
            // other column of it is filled.
            var field = new DocTypeField();
            var query = field.Query;
            query.Select(query.Id, query.Name);
            query.Where(query.Id == id);

            // Returns the loaded Name, or the empty literal when Load finds no row with that Id.
            return (query.Load()) ? field.Name : "";
        }

        public override void Save()
        {
            // Every save below, including the cascade deletes and the selective-choice rows, runs
            // inside this one scope. Complete is reached only after all of them have succeeded.
            using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
            {
                // The deleted branch removes or detaches every record that points at this field,
                // and then marks the row deleted again, so that base.Save removes it last.
                if (this.es.RowState == DataRowState.Deleted)
                {
                    // Takes the row out of its Deleted state so the lookups below can run on its
                    // values. MarkAsDeleted at the end of this branch restores the deletion.
                    RejectChanges();
                    // A field with a DocTypeId belongs to one document type, so only its own
                    // post-scan values are removed. A field without one is global, so the
                    // post-scan values of every field derived from it are removed instead.
                    if (DocTypeId != null)
                    {
                        PostScanDocumentFieldCollection pcoll = PostScanDocumentFieldCollectionByDocTypeFieldId;
                        pcoll.MarkAllAsDeleted();
                        pcoll.Save();
                    }
                    else
                    {
                        DocTypeFieldCollection dtflds = new DocTypeFieldCollection();
                        if (dtflds.LoadDocTypeFieldsByGlobalField((Guid)this.Id))
                        {   // remove any postscandocumentfield associated with these doctype fields
                            foreach (DocTypeField dtfld in dtflds)
                            {
                                PostScanDocumentFieldCollection pcoll = dtfld.PostScanDocumentFieldCollectionByDocTypeFieldId;
                                pcoll.MarkAllAsDeleted();
                                pcoll.Save();
                            }
                        }
                    }
                    // Each capture-job collection that names this field for a mail part (body, cc,
                    // date, from, subject, to and their address or name variants) is emptied and
                    // saved one by one.
                    CaptureJobCollectionByEmailBodyDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailBodyDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailCcAddressDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailCcAddressDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailCcDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailCcDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailCcNameDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailCcNameDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailDateTimeDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailDateTimeDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailFromAddressDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailFromAddressDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailFromDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailFromDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailFromNameDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailFromNameDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailSubjectDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailSubjectDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailToAddressDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailToAddressDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailToDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailToDocTypeFieldId.Save();
                    CaptureJobCollectionByEmailToNameDocTypeFieldId.MarkAllAsDeleted();
                    CaptureJobCollectionByEmailToNameDocTypeFieldId.Save();

                    // any doctype fields that use this field being deleted as a source for choices lists, remove those choice lists
                    var extDTFLICollection = new DocTypeFieldExternalLookupSelectItemCollection();
                    //select any external record keys where this doctype field is the destination
                    extDTFLICollection.LoadByDestinationDocTypeFieldId(this.Id.Value);
                    //then delete them.
                    extDTFLICollection.MarkAllAsDeleted();
                    extDTFLICollection.Save();

                    // remove any external lookup items by this doctype field
                    List<Guid> lstExtLkupId = new List<Guid>();
                    // Several lookup items can share one external lookup, so their Ids are
                    // collected without repeats. For example, items pointing to lookups A, A and B
                    // yield [A, B], and each lookup is loaded and deleted once.
                    foreach (var extItem in DocTypeFieldExternalLookupItemCollectionByDocTypeFieldId)
                    {
                        if (!lstExtLkupId.Contains(extItem.DocTypeFieldExternalLookupId.Value))
                        {
                            lstExtLkupId.Add(extItem.DocTypeFieldExternalLookupId.Value);   // may be more than one
                        }
                    }
                    // Each lookup is reloaded by its key before it is deleted; an Id that no
                    // longer loads is skipped.
                    foreach (var id in lstExtLkupId)
                    {
                        var extLkup = new DocTypeFieldExternalLookup();
                        if (extLkup.LoadByPrimaryKey(id))
                        {
                            extLkup.MarkAsDeleted();
                            extLkup.Save();
                        }
                    }

                    // remove any export data elements associated with this field
                    List<Guid> lstFldId = new List<Guid>();
                    // Export elements are gathered by their own Id without repeats, then reloaded
                    // and deleted one at a time, the same way as the lookups above.
                    foreach (var fld in ExportDataElementCollectionByDocTypeFieldId)
                    {
                        if (!lstFldId.Contains(fld.Id.Value))
                        {
                            lstFldId.Add(fld.Id.Value);     // may be more than one
                        }
                    }
                    foreach (var id in lstFldId)
                    {
                        var expFld = new ExportDataElement();
                        if (expFld.LoadByPrimaryKey(id))
                        {
                            expFld.MarkAsDeleted();
                            expFld.Save();
                        }
                    }

                    // if deleting a global field, then any local doctype fields that use this field's id for a required entry dependency must be updated
                    if (this.GlobalDocTypeFieldId == null)
                    {
                        // Only local fields whose required-entry dependency points at this global
                        // field are loaded. Their link is set to null instead of deleting them,
                        // and they are saved as one collection.
                        var lcldtf = new DocTypeFieldCollection();
                        if (lcldtf.LoadLocalDocTypeFieldsByRequiredEntryDependencyGlobalField((Guid)this.Id))
                        {
                            foreach (var dtf in lcldtf)
                            {
                                dtf.RequiredEntryDependsOnDocTypeFieldId = null;
                            }
                            lcldtf.Save();
                        }
                    }

                    // Fields derived from this global field are deleted with it. For a local field
                    // this collection has nothing to delete.
                    DocTypeFieldCollectionByGlobalDocTypeFieldId.MarkAllAsDeleted();
                    DocTypeFieldCollectionByGlobalDocTypeFieldId.Save();

                    // Workflow triggers and actions tied to this field are handed over together
                    // with empty user and group collections, for removal of their associated
                    // records.
                    WorkflowRule.RemoveAssociatedRecords(
                        WorkflowTriggerCollectionByDocTypeFieldId,
                        WorkflowActionCollectionByDocTypeFieldId,
                        new WorkflowTriggerUserCollection(),
                        new WorkflowTriggerGroupCollection(),
                        new WorkflowActionUserCollection(),
                        new WorkflowActionGroupCollection()
                    );

                    // if deleting a field, then any doctype fields that use this field's id for require entry dependency must be updated
                    foreach (DocTypeField dtf in DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId)
                    {
                        // Fields that depended on this one for a required entry keep existing, but
                        // lose the dependency.
                        dtf.RequiredEntryDependsOnDocTypeFieldId = null;
                    }
                    DocTypeFieldCollectionByRequiredEntryDependsOnDocTypeFieldId.Save();

                    // if deleting a field, then any doctype fields that use this field's id for choices dependency must be updated
                    foreach (DocTypeField dtf in DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId)
                    {
                        // Likewise, fields that took their choice lists from this one are detached
                        // rather than deleted.
                        dtf.FieldChoicesDependOnDocTypeFieldId = null;
                    }
                    DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId.Save();

                    // Chained list filters are removed only when the row has an Id to match on.
                    if (this.Id != null)
                    {
                        // removing chained list filters
                        DocTypeFieldChoiceListFilterCollection.DeleteBySourceDocTypeField(this.Id.Value);
                    }

                    this.MarkAsDeleted();
                }

                // Writes this row (insert, update or delete) before any selective choices, so a
                // new field has its Id when the child rows below reference it.
                base.Save();

                // we cache the record here and save any
                // DocTypeFieldSelectiveFieldChoices until the very end of save()
                if (_selectiveFieldChoicesToPersist != null && _selectiveFieldChoicesToPersist.Count > 0)
                {
                    // Staged choices replace, and do not merge with, the stored ones: every
                    // existing row for this field is deleted first.
                    DocTypeFieldSelectiveFieldChoicesCollection.DeleteAllForDocTypeField(Id.Value);
                    // One row is written for each pair of parent value and trigger value. For
                    // example, {North: {A, B}, South: {A}} produces three rows, each with its own
                    // choice list and external-source settings.
                    foreach (string parentValue in _selectiveFieldChoicesToPersist.Keys)
                    {
                        Dictionary<string, SelectiveFieldChoices> dictTriggerValues = _selectiveFieldChoicesToPersist[parentValue];
                        foreach (string value in dictTriggerValues.Keys)
                        {
                            SelectiveFieldChoices choices = dictTriggerValues[value];
                            DocTypeFieldSelectiveFieldChoices dbSel = new DocTypeFieldSelectiveFieldChoices();
                            dbSel.DocTypeFieldId = Id;
                            dbSel.ParentTriggerValue = parentValue;
                            dbSel.TriggerValue = value;
                            dbSel.FieldChoices = GetFieldChoicesAsRaw(choices.FieldChoices);
                            dbSel.ExternalDataSource = choices.ExternalDataSource;
                            dbSel.ExternalDataTable = choices.ExternalDataTable;
                            dbSel.ExternalDataColumn = choices.ExternalDataColumn;
                            dbSel.IntegrationApplicationId = choices.IntegrationApplicationId;
                            dbSel.IntegrationFilterParameters = choices.IntegrationFilterParameters;
                            dbSel.Save();
                        }
                    }
                }

                // Marks the scope complete only after the field row and all of its child rows have
                // been saved.
                scope.Complete();
            }
        }

        /// <summary>
        /// Returns DisplayName if populated; otherwise returns Name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // An empty DisplayName is treated the same as null, so the getter falls back to
                // Name in both cases.
                if (!String.IsNullOrEmpty(base.DisplayName))
                {
                    return base.DisplayName;
                }
                return base.Name;
            }
            set
            {
                base.DisplayName = value;
            }
        }

        private long Increment()
        {
            // A field without auto-increment returns 0 and leaves the counter untouched.
            if (!AutoIncrement.Value)
            {
                return 0;
            }
            // A derived field advances the counter stored under the global field's Id, so every
            // field derived from one global field shares a single sequence.
            if (this.FromGlobalField)
            {
                return DocTypeFieldSpentNumericValue.IncrementByDocTypeField(GlobalDocTypeFieldId.Value);
            }
            else
            {
                return DocTypeFieldSpentNumericValue.IncrementByDocTypeField(Id.Value);
            }
        }

        public long IncrementedValue
        {
            get
            {
                var incrementedValue = 0L;
                // For a derived field, the global field's Increment runs, so the global field's
                // AutoIncrement setting decides whether anything is advanced, not this field's
                // setting.
                if (this.FromGlobalField)
                {
                    incrementedValue = UpToDocTypeFieldByGlobalDocTypeFieldId.Increment();
                }
                else
                {
                    incrementedValue = Increment();
                }
                return incrementedValue;
            }
        }

        public long CurrentValue
        {
            get
            {
                // Reads the current-value row of the global field for a derived field, and this
                // field's own row otherwise.
                if (this.FromGlobalField)
                {
                    return UpToDocTypeFieldByGlobalDocTypeFieldId.DocTypeFieldCurrentNumericValue.CurrentValue.Value;
                }
                else
                {
                    return this.DocTypeFieldCurrentNumericValue.CurrentValue.Value;
                }
            }
        }

        public bool TryGetCurrentValue(out long value)
        {
            value = default;

            // Picks the same source as CurrentValue. Instead of reading the value directly, it
            // reports false when there is no global field, no current-value row, or a row with no
            // value; in that case value is 0.
            DocTypeField field = this.FromGlobalField
                ? this.UpToDocTypeFieldByGlobalDocTypeFieldId
                : this;

            if (field == null)
            {
                return false;
            }

            DocTypeFieldCurrentNumericValue fieldValue = field.DocTypeFieldCurrentNumericValue;
            if (fieldValue == null || !fieldValue.CurrentValue.HasValue)
            {
                return false;
            }

            value = fieldValue.CurrentValue.Value;
            return true;
        }
    }
}
