namespace Dravobex.ContentCentral.BusinessObjects
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Xml.Serialization;

    // ReSharper disable PossibleNullReferenceException

    /// <summary>
    /// Common methods that both DocumentProperties and SearchPropertiesService use.
    /// </summary>
    public static class DocumentPropertiesCommon
    {
        /// <summary>
        /// Determines if the field is required (always runtime evaluated) given the fieldsAndValues.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="fieldsAndValues">The fields and values. Keys are DocTypeFieldIds. Key is always present even if fieldValue is null/empty.</param>
        /// <returns>true if the field is required.</returns>
        public static bool IsFieldRequired(DocTypeField field, IDictionary<Guid, string> fieldsAndValues)
        {
            // A dependency overrides RequiredEntry only when it decides; otherwise the static
            // RequiredEntry flag applies.
            if (field.RequiredEntryDependsOnDocTypeFieldId != null)
            {
                string dependencyFieldValue;
                // A missing key leaves dependencyFieldValue null, the same as an empty value.
                fieldsAndValues.TryGetValue(field.RequiredEntryDependsOnDocTypeFieldId.Value, out dependencyFieldValue);

                string dependencyValueFromConfigurationToEnforceRequiredRule = field.RequiredEntryDependsOnValue;
                // With a configured value the field is required only on an exact, case-sensitive
                // match, for example dependency "Yes" against "Yes"; RequiredEntry is then
                // ignored.
                if (!string.IsNullOrEmpty(dependencyValueFromConfigurationToEnforceRequiredRule))
                {
                    return dependencyFieldValue == dependencyValueFromConfigurationToEnforceRequiredRule;
                }

                // Without a configured value any non-empty dependency value makes the field
                // required; an empty one falls back to RequiredEntry.
                if (!string.IsNullOrEmpty(dependencyFieldValue))
                {
                    return true;
                }
            }

            // A null RequiredEntry counts as not required.
            return field.RequiredEntry.GetValueOrDefault();
        }

        /// <summary>
        /// Sets the index field data.
        /// </summary>
        /// <param name="df">The DocumentField.</param>
        /// <param name="dtf">The DocTypeField.</param>
        /// <param name="fieldData">Content to store.</param>
        /// <param name="onlySetValueIfFieldDataHasContent">if set to <c>true</c> the passed fieldData will only be set if it contains something.</param>
        /// <param name="allowSettingAsMultiLineText">if set to <c>true</c> allow storing fieldData into the DocumentField's MemoField property if the DocTypeField is MultiLineText = true.</param>
        /// <param name="bypassLineItemCheck">Attempts to store LineItem data if set to false.</param>
        public static void SetIndexFieldData(IIndexFieldDataItem df, DocTypeField dtf, string fieldData, bool onlySetValueIfFieldDataHasContent, bool allowSettingAsMultiLineText, bool bypassLineItemCheck = false, System.Globalization.CultureInfo numericCulture = null)
        {
            // Line item fields hold serialized rows, so the raw string goes to line item storage
            // and no typed parsing is done.
            if (!bypassLineItemCheck && dtf.IsLineItem.Value)
            {
                df.SetLineItemData(fieldData);
                return;
            }

            // Multi-line text goes only to the memo field and gets no typed value.
            if (allowSettingAsMultiLineText && dtf.MultiLineText.Value)
            {
                df.SetMemoFieldText(fieldData);
                return;
            }

            var allowSettingOfFieldData = true;
            var dataType = dtf.DataTypeEnum;
            if (dataType == DocTypeFieldDataType.Date)
            {
                // A date already stored with a time component is kept when the UI sends back the
                // same local date, since the UI hides the time.
                allowSettingOfFieldData = AllowSettingOfDateFieldData(dtf, df, fieldData);
            }

            if (allowSettingOfFieldData)
            {
                var hasFieldData = fieldData != null && fieldData.Trim().Length > 0;

                // The text is stored before the content check, so empty input still clears the
                // text value even when typed values are left untouched.
                df.SetIndexFieldText(fieldData);

                if (onlySetValueIfFieldDataHasContent & !hasFieldData)
                {
                    return;
                }

                if (dataType == DocTypeFieldDataType.Numeric)
                {
                    try
                    {
                        // Empty input stores zero unless onlySetValueIfFieldDataHasContent
                        // returned early; NumberStyles.Number accepts sign, thousands separators
                        // and decimals in the given culture, for example "1,234.50" in en-US.
                        var value = hasFieldData
                            ? Decimal.Parse(fieldData, System.Globalization.NumberStyles.Number, numericCulture ?? System.Globalization.CultureInfo.CurrentCulture)
                            : Decimal.Zero;

                        df.SetIndexFieldNumeric(value);
                    }
                    catch
                    {
                        // if the value couldn't be parsed, we don't store anything into the numeric field
                    }
                    // Parse failures leave the previous numeric value in place while the text
                    // value already holds the new input.
                    return;
                }

                if (dataType == DocTypeFieldDataType.Date)
                {
                    DateTime parsedDateTime;
                    // An unparsable date leaves the previous date value unchanged.
                    var valueIsDate = TryParseDateFieldValue(fieldData, dtf.Format, out parsedDateTime);
                    if (valueIsDate)
                    {
                        df.SetIndexFieldDate(parsedDateTime);
                    }
                }
            }
        }

        /// <summary>
        /// Parses date by attempting a number of different operations to mitigate culture issues / fat fingering by user.
        /// </summary>
        /// <param name="fieldData">A date as a string.</param>
        /// <param name="format">Format to use if Parse attempt fails.</param>
        /// <param name="parsedDateTime">A parsed date.</param>
        /// <returns>bool if parsed.</returns>
        /// <remarks>
        /// Rule: Smart parse of DateTime, this covers idiot user input,
        /// plus attempts to keep things running when different region / culture settings are used.
        /// </remarks>
        public static bool TryParseDateFieldValue(string fieldData, string format, out DateTime parsedDateTime)
        {
            // The date could have already been sent in a format that is convertible to the target format we need (as an ISO-8601 sendable date)
            if (DateTime.TryParseExact(fieldData, format, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDateTime))
            {
                // The configured format is tried first under the invariant culture so results do
                // not depend on the machine region.
                return true;
            }

            // Support intermediate format
            if (DateTime.TryParseExact(fieldData, "MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDateTime))
            {
                // This fixed US style format with a 12 hour clock and AM/PM is accepted regardless
                // of the field's format.
                return true;
            }

            // Fat fingering by user to correct the separators (slash is always the correct separator phonetically, but for users they may not discern this correctly in their head)
            var fieldValue = fieldData.Replace('/', '-').Replace('.', '-');
            // The format is normalized the same way, so "dd.MM.yyyy" becomes "dd-MM-yyyy" and
            // "31/12/2024" input matches as "31-12-2024".
            var modifiedFormat = format.Replace('/', '-').Replace('.', '-');
            return DateTime.TryParseExact(fieldValue, modifiedFormat, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDateTime);
        }

        /// <summary>
        /// Determines whether we allow setting of field data. Dates are evaluated to known constraints.
        /// </summary>
        /// <param name="dtf">The Field.</param>
        /// <param name="df">The DocumentField.</param>
        /// <param name="fieldValueFromUI">The field value from the UI.</param>
        /// <returns>If false is returned, we do not allow updating the date field data because the existing date stored already satisfies the content passed.</returns>
        /// <remarks>Part of a fix for #11700.</remarks>
        private static bool AllowSettingOfDateFieldData(DocTypeField dtf, IIndexFieldDataItem df, string fieldValueFromUI)
        {
            return !OriginalDateTimeHasTimestampAndDatePortionIsEqual(dtf, df, fieldValueFromUI);
        }

        /// <summary>
        /// Determines whether [the date and time] [set from UI] has timestamp and date portion is equal.
        /// </summary>
        /// <param name="dtf">The Field.</param>
        /// <param name="df">The DocumentField.</param>
        /// <param name="fieldValueFromUI">The date and time from UI.</param>
        /// <returns>If field already has time stamp data, and the date is the same when UTC datetime is converted to local as the UI (which hides the timestamp), then return true.</returns>
        /// <remarks>Part of a fix for #11700.</remarks>
        public static bool OriginalDateTimeHasTimestampAndDatePortionIsEqual(DocTypeField dtf, IIndexFieldDataItem df, string fieldValueFromUI)
        {
            var originalFieldValue = df?.GetIndexFieldDate();
            if (originalFieldValue.HasValue)
            {
                var originalDateTime = originalFieldValue.Value;
                // A midnight time counts as no time stamp, so pure dates are always overwritten.
                if (!originalDateTime.TimeOfDay.Equals(TimeSpan.Zero))
                {
                    // The stored value is converted to local time and formatted like the UI before
                    // the string comparison, so the match is exact text equality.
                    var originalDateTimeAsUtcDate = UtcDateToString(dtf, originalDateTime);
                    if (originalDateTimeAsUtcDate == fieldValueFromUI)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Converts a UTC DateTime to the local date (the UI will be in local, so the date is now in the UI format. IMPORTANT: Time is stripped always, hence why this method has taken on a more private condition.
        /// </summary>
        /// <param name="dtf">The dtf.</param>
        /// <param name="dateTime">The date time.</param>
        /// <returns>The local date based on UTC (the system treats all dates / times as UTC).</returns>
        /// <remarks>Part of a fix for #11700.</remarks>
        public static string UtcDateToString(DocTypeField dtf, DateTime dateTime)
        {
            // ToLocalTime treats an Unspecified kind as UTC, so the value near midnight can fall
            // on a different local date.
            var dt = dateTime.ToLocalTime();
            // The setting picks invariant formatting; otherwise the current culture formats the
            // same pattern, which can change month names and separators.
            return (new XmlKeyedSection.DocPropsSettings()).UseExactDateFormatRegardlessOfRegion ? dt.ToString(dtf.Format, System.Globalization.CultureInfo.InvariantCulture) : dt.ToString(dtf.Format);
        }

        /// <summary>
        /// Stores all associated web line item data into the index field data passed.
        /// NOTE: use carefully (needed for the audit class), because line items will all get a chomped white space treatment.
        /// </summary>
        /// <param name="indexFieldData">The index field data.</param>
        /// <param name="docTypeId">The doc type id.</param>
        /// <param name="lineItemFieldsAndValuesFromUi">The line item fields and values from the Ui.</param>
        /// <remarks>This logic exists in both DocumentProperties (the form) and SearchPropertiesService (the service) so we don't have duplicative code.</remarks>
        public static void StoreLineItemData(IIndexFieldData indexFieldData, Guid docTypeId, Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemFieldsAndValuesFromUi)
        {
            var docTypeFields = new DocTypeFieldCollection();
            // Only search fields marked as line items are loaded, so values for any other fields
            // are skipped during conversion.
            docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.LineItem);
            StoreLineItemData(indexFieldData, docTypeFields, lineItemFieldsAndValuesFromUi);
        }

        /// <summary>
        /// Stores all associated web line item data into the index field data passed.
        /// NOTE: use carefully (needed for the audit class), because line items will all get a chomped white space treatment.
        /// </summary>
        /// <param name="indexFieldData">The index field data.</param>
        /// <param name="docTypeFields">The doc type fields.</param>
        /// <param name="lineItemFieldsAndValuesFromUi">The line item fields and values from the Ui.</param>
        /// <remarks>This logic exists in both DocumentProperties (the form) and SearchPropertiesService (the service) so we don't have duplicative code.</remarks>
        public static void StoreLineItemData(IIndexFieldData indexFieldData, DocTypeFieldCollection docTypeFields, Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemFieldsAndValuesFromUi)
        {
            var fieldsAndValues = ConvertLineItemFieldsToXml(docTypeFields, lineItemFieldsAndValuesFromUi);
            foreach (var item in fieldsAndValues)
            {
                // Each field receives the whole serialized line item list, replacing its previous
                // data.
                indexFieldData.SetFieldData(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Converts the line item fields values to XML.
        /// </summary>
        /// <param name="docTypeId">The doc type id.</param>
        /// <param name="lineItemFieldsAndValuesFromUi">The line item fields and values from the Ui.</param>
        /// <param name="resolveDocTypeFieldsToTheirUnderlyingGlobalField">Will cause us to load the line item quantity field from the global field (ie. that was used by the doc type field), and from there resolve into the doc type field.</param>
        public static Dictionary<Guid, string> ConvertLineItemFieldsToXml(Guid docTypeId, Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemFieldsAndValuesFromUi, bool resolveDocTypeFieldsToTheirUnderlyingGlobalField)
        {
            var docTypeFields = new DocTypeFieldCollection();
            docTypeFields.LoadByDocTypeIdAndFieldType(docTypeId, DocTypeFieldType.Search, DocTypeFieldLineItemType.LineItem);

            /*
             * Because line item quantity could be changed, but not yet saved, we need to resolve the doc type fields by their
             * underlying global field in case the quantity field has been changed.
             */
            var collection = new DocTypeFieldCollection();
            if (resolveDocTypeFieldsToTheirUnderlyingGlobalField)
            {
                // Each pass detaches the first entity, so index 0 always holds the next one; the
                // count is captured once to run exactly that many passes.
                for (var i = docTypeFields.Count; i >= 1; i--)
                {
                    var docTypeField = docTypeFields[0];
                    docTypeFields.DetachEntity(docTypeField);
                    if (docTypeField.GlobalDocTypeFieldId != null)
                    {
                        // The field reached through GlobalDocTypeFieldId is used in place of the
                        // original so a changed quantity field is resolved.
                        collection.AttachEntity(docTypeField.UpToDocTypeFieldByGlobalDocTypeFieldId);
                    }
                    else
                    {
                        collection.AttachEntity(docTypeField);
                    }
                }
            }
            else
            {
                collection = docTypeFields;
            }

            // do the logic.
            var fieldsAndValues = ConvertLineItemFieldsToXml(collection, lineItemFieldsAndValuesFromUi);
            return fieldsAndValues;
        }

        /// <summary>
        /// Converts the line item fields values to XML.
        /// </summary>
        /// <param name="docTypeFields">The doc type fields.</param>
        /// <param name="lineItemFieldsAndValuesFromUi">The line item fields and values from the UI.</param>
        /// <returns>A dictionary of field IDs and their serialized data.</returns>
        public static Dictionary<Guid, string> ConvertLineItemFieldsToXml(DocTypeFieldCollection docTypeFields, Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemFieldsAndValuesFromUi)
        {
            // Fields in the input that are absent from docTypeFields get no entry in the result.
            var fieldsAndValues = new Dictionary<Guid, string>(lineItemFieldsAndValuesFromUi.Count);

            foreach (var item in lineItemFieldsAndValuesFromUi)
            {
                var webLineItemsCollection = new DocumentField.DocumentFieldLineItems();

                var fieldId = item.Key;
                var webDocTypeField = docTypeFields.FirstOrDefault(f => f.Id.Value == fieldId);
                if (webDocTypeField != null)
                {
                    // Rows are written in ascending row index order, so gaps in the indexes close
                    // up in the serialized list.
                    foreach (var lineItem in item.Value.GetAllValuesByRowIndex().OrderBy(x => x.Key))
                    {
                        var webLineItem = new DocumentField.DocumentFieldLineItem();
                        // bypassLineItemCheck is true here so the value is stored as typed item
                        // data instead of recursing into line item storage.
                        SetIndexFieldData(webLineItem, webDocTypeField, lineItem.Value, false, false, true);
                        webLineItemsCollection.Add(webLineItem);
                    }
                    fieldsAndValues.Add(fieldId, webLineItemsCollection.ToXml());
                }
            }

            return fieldsAndValues;
        }

        public abstract class LineItemsFieldValuesBase
        {
            protected Dictionary<int, string> _valuesByRowIndex = new Dictionary<int, string>();

            public int Count
            {
                get { return _valuesByRowIndex.Count; }
            }

            public System.Collections.ObjectModel.ReadOnlyDictionary<int, string> GetAllValuesByRowIndex()
            {
                return new System.Collections.ObjectModel.ReadOnlyDictionary<int, string>(_valuesByRowIndex);
            }

            public string GetValueByRowIndex(int rowIndex)
            {
                // Throws KeyNotFoundException for a row index never set.
                return _valuesByRowIndex[rowIndex];
            }

            protected T Clone<T>() where T : LineItemsFieldValuesBase, new()
            {
                var theClone = new T();
                // The dictionary is copied so changes to the clone do not affect the source; the
                // strings themselves are shared.
                theClone._valuesByRowIndex = new Dictionary<int, string>(this._valuesByRowIndex);
                return theClone;
            }
        }

        public sealed class LineItemsFieldValuesByRowIndex : LineItemsFieldValuesBase
        {
            public void SetValue(int rowIndex, string value)
            {
                _valuesByRowIndex[rowIndex] = value;
            }

            public LineItemsFieldValuesByRowIndex Clone()
            {
                var theClone = base.Clone<LineItemsFieldValuesByRowIndex>();
                return theClone;
            }
        }

        public sealed class LineItemsFieldValues : LineItemsFieldValuesBase
        {
            private Dictionary<int, string> _rowIndexToKey = new Dictionary<int, string>();
            private Dictionary<string, string> _valuesByKey = new Dictionary<string, string>();

            /// <summary>
            /// Setting a key again overwrites its value without removing an earlier row mapped to
            /// that key, so keys and rows can diverge.
            /// </summary>
            public void SetValue(int rowIndex, string key, string value)
            {
                _rowIndexToKey[rowIndex] = key;
                _valuesByRowIndex[rowIndex] = value;
                _valuesByKey[key] = value;
            }

            public System.Collections.ObjectModel.ReadOnlyDictionary<string, string> GetAllValuesByKey()
            {
                return new System.Collections.ObjectModel.ReadOnlyDictionary<string, string>(_valuesByKey);
            }

            public string GetValueByKey(string key)
            {
                return _valuesByKey[key];
            }

            /// <summary>
            /// Only the row-indexed values are kept; the keys are dropped.
            /// </summary>
            public LineItemsFieldValuesByRowIndex ToLineItemsFieldValuesByRowIndex()
            {
                var clone = new LineItemsFieldValuesByRowIndex();
                foreach (var item in _valuesByRowIndex)
                {
                    clone.SetValue(item.Key, item.Value);
                }

                return clone;
            }

            public LineItemsFieldValues Clone()
            {
                var theClone = base.Clone<LineItemsFieldValues>();
                theClone._rowIndexToKey = new Dictionary<int, string>(this._rowIndexToKey);
                theClone._valuesByKey = new Dictionary<string, string>(this._valuesByKey);

                return theClone;
            }
        }

        public interface IIndexFieldData
        {
            string GetFieldData(Guid docTypeFieldId, string dateFormatOverride = null);

            decimal GetNumericFieldData(Guid docTypeFieldId);

            void SetFieldData(Guid docTypeFieldId, string fieldData);

            string GetFieldDataForLineItems(Guid docTypeFieldId, int lineItemIndex, string dateFormatOverride = null);

            decimal GetNumericFieldDataForLineItems(Guid docTypeFieldId, int lineItemIndex);

            int GetLineItemCount(Guid? docTypeFieldId = null);

            Dictionary<Guid, string> GetFieldsAndValues(DocTypeFieldLineItemType fieldLineItemType = DocTypeFieldLineItemType.Both);
        }

        public interface IIndexFieldDataItem
        {
            string GetIndexFieldText();

            void SetIndexFieldText(string value);

            string GetMemoFieldText();

            void SetMemoFieldText(string value);

            decimal? GetIndexFieldNumeric();

            void SetIndexFieldNumeric(decimal? value);

            DateTime? GetIndexFieldDate();

            void SetIndexFieldDate(DateTime? value);

            string GetLineItemData();

            void SetLineItemData(string value);
        }
    }
}
