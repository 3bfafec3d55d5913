/*
 * Adds nested helper types to DocTypeField. A partial DocTypeFieldControlOperations reads and
 * writes a field's value through a Material Design TextBox built on demand from posted form data.
 * Serializable holders describe selective-field choice sources, cache refresh tasks and sync
 * tallies, along with several enums. A per-instance cache loads DocTypeField rows by Guid only
 * once, and an immutable plan carries what one integration choice refresh needs.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using TextBox = Dravobex.ASPNET.Controls.MaterialDesign.Components.TextBox;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocTypeField : esDocTypeField
	{
        #region Internal Classes

        public partial class DocTypeFieldControlOperations
        {
            /// <summary>
            /// Fields that use an entry list never report an initial value. Otherwise the value
            /// comes from TextBox.GetInitialInputValue for this control id in the posted form data,
            /// trimmed, and it is null when either is missing.
            /// </summary>
            public string InitialInputValue {
                get{
                    if (_dtf.UseEntryList.Value)
                    {
                        return null;
                    }
                    if ((_formData != null) && !String.IsNullOrEmpty(_id)) {
                        return TextBox.GetInitialInputValue(_id, _formData).Trim();
                    }
                    return null;
                }
            }

            public decimal? ValueAsDecimal 
            {
                // The getter may create the control as a side effect: with no control yet but form
                // data and an id, it builds one on a throwaway Page and keeps it in _control for
                // later calls.
                get {
                    TextBox control = null;
                    if ((_control == null) && (_formData != null) && !String.IsNullOrEmpty(_id)) {
                        _control = GetControl(new Page(), false, null, null, null, null, null, null);
                    }
                    if ((_control != null) && (_control is TextBox)) {
                        control = _control as TextBox;
                        // An empty TextBox is filled from the posted value under _id before
                        // parsing, so a control just built still reads the submitted input; a
                        // non-TextBox control gives null.
                        if (String.IsNullOrEmpty(control.ValueAsString) && (_formData != null) && !String.IsNullOrEmpty(_id)) {
                            control.ValueAsString = _formData[_id];
                        }
                        return control.ValueAsDecimal;
                    }
                    return null;
                }
                // A null value is ignored, and only Numeric fields are written; any other data
                // type leaves the control as it is.
                set {
                    if (value == null) { return; }
                    if (_dtf.DataTypeEnum == DocTypeFieldDataType.Numeric) {
                        TextBox control = _control as TextBox;
                        try {
                            // DecimalLength sets the places: 3.14159 with DecimalLength 2 gives
                            // "3.14", and with 0 or null it uses F0 and gives "3". Any exception,
                            // such as when _control is not a TextBox, leaves the text unchanged.
                            control.ValueAsString = _dtf.DecimalLength > 0 ? value.Value.ToString("F" + _dtf.DecimalLength.Value) : value.Value.ToString("F0");
                        } catch { }
                    }
                }
            }
            /// <summary>
            /// Works like ValueAsDecimal, building and filling the TextBox from form data when
            /// needed, but it returns the control's parsed date.
            /// </summary>
            public DateTime? ValueAsDate {
                get {
                    TextBox control = null;
                    if ((_control == null) && (_formData != null) && !String.IsNullOrEmpty(_id)) {
                        _control = GetControl(new Page(), false, null, null, null, null, null, null);
                    }
                    if ((_control != null) && (_control is TextBox)) {
                        control = _control as TextBox;
                        if (String.IsNullOrEmpty(control.ValueAsString) && (_formData != null) && !String.IsNullOrEmpty(_id)) {
                            control.ValueAsString = _formData[_id];
                        }
                        return control.ValueAsDate;
                    }
                    return null;
                }
                set {
                    // Only Date fields that have a Format set are written, and the text comes from
                    // FormatDateFieldValue. A null value or an empty Format does nothing, and
                    // exceptions are swallowed, as in the decimal setter.
                    if ((value == null) || String.IsNullOrEmpty(_dtf.Format)) { return; }
                    if (_dtf.DataTypeEnum == DocTypeFieldDataType.Date) {
                        TextBox control = _control as TextBox;
                        try {
                            control.ValueAsString = FormatDateFieldValue(value.Value);
                        } catch { }
                    }
                }
            }

        }

        /// <summary>
        /// Holds where a selective field gets its choices: a literal list, an external data source
        /// table and column, or an integration application with filter parameters.
        /// </summary>
        [Serializable]
        public class SelectiveFieldChoices
        {
            /// <summary>
            /// Set to an empty list by the constructor, so it is never null unless a caller assigns
            /// null.
            /// </summary>
            public List<string> FieldChoices { get; set; }
            public Guid? ExternalDataSource { get; set; }
            public string ExternalDataTable { get; set; }
            public string ExternalDataColumn { get; set; }
            public Guid? IntegrationApplicationId { get; set; }
            public string IntegrationFilterParameters { get; set; }
            public SelectiveFieldChoices() {
                FieldChoices = new List<string>();
            }
        }

        /// <summary>
        /// StandardField is 0 and SelectiveField follows as 1.
        /// </summary>
        public enum CacheRefreshTaskType : int { StandardField = 0, SelectiveField }
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a named member.
        /// </summary>
        public enum ChoiceListDependencyModeType : int { ParentValue = 1, Criteria }
        /// <summary>
        /// Values run from SenderName at 0 to ReceivedDateTime at 11 in declared order. Each member
        /// names its own resource key through EnumLocalization, so reordering changes the stored
        /// numbers but not the labels.
        /// </summary>
        public enum OutlookFieldType : int {
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_SenderName")]
            SenderName,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_SenderAddress")]
            SenderAddress,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_RecipientName")]
            RecipientName,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_RecipientAddress")]
            RecipientAddress,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_Subject")]
            Subject,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_Body")]
            Body,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_CCName")]
            CCName,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_CCAddress")]
            CCAddress,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_BCCName")]
            BCCName,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_BCCAddress")]
            BCCAddress,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_SentDateTime")]
            SentDateTime,
            [EnumLocalization("SR_DocTypeField_OutlookFieldType_ReceivedDateTime")]
            ReceivedDateTime
        }

        /// <summary>
        /// Private to DocTypeField: ChoiceList is 0, ExternalDataSource 1, Integration 2, following
        /// the three sources SelectiveFieldChoices can describe.
        /// </summary>
        private enum FieldChoiceListSourceType : int { ChoiceList, ExternalDataSource, Integration }
        /// <summary>
        /// Describes a recurring <see cref="DocTypeField"/> cache refresh action for a
        /// given dataset table (and optional parent-dependancy filter).
        /// </summary>
        public class CacheRefreshTask
        {
            public DocTypeField.CacheRefreshTaskType Type { get; set; }
            /// <summary>
            /// This is the actual ID of the cache you're updating.
            /// </summary>
            public Guid CacheEntryId { get; set; }
            /// <summary>
            /// This is the ID of the DocTypeField whose datatable is being synchronized.
            /// </summary>
            public Guid DocTypeFieldId { get; set; }
            public string ResourceType { get; set; }
            public string ResourceField { get; set; }
            public string ParentTriggerValue { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Create a blank cache refresh task.
            /// </summary>
            public CacheRefreshTask() { }
        }
        /// <summary>
        /// Plain tallies for a sync run. Nothing here keeps ItemsProcessed equal to SuccessCount
        /// plus FailureCount, so whoever fills it sets each count.
        /// </summary>
        public class SyncResult
        {
            public bool Completed { get; set; }
            public bool Cancelled { get; set; }
            public int ItemsProcessed { get; set; }
            public int SuccessCount { get; set; }
            public int FailureCount { get; set; }
            public SyncResult() { }
        }
        /// <summary>
        /// AdditionalFilters starts as an empty dictionary; LastCacheRefreshUtc is null until a
        /// refresh time is recorded.
        /// </summary>
        public class IntegrationFilterParametersData
        {
            public string ResourceType { get; set; }
            public string ResourceField { get; set; }
            public Dictionary<String, Object> AdditionalFilters { get; set; }
            public DateTime? LastCacheRefreshUtc { get; set; }
            public IntegrationFilterParametersData() {
                AdditionalFilters = new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Cache of DocTypeFields
        /// </summary>
        public class DocTypeFieldCache
        {
            /// <summary>
            /// Keyed by DocTypeField id, and lives only as long as this cache instance; nothing is
            /// ever removed.
            /// </summary>
            private Dictionary<Guid, DocTypeField> _cache = new Dictionary<Guid, DocTypeField>();

            public DocTypeFieldCache() {
            }

            public DocTypeField GetById(Guid id)
            {
                DocTypeField df ;

                // On a miss it creates the field, loads it by primary key, and stores it before
                // returning.
                if (!_cache.TryGetValue(id, out df))
                {
                    df = new DocTypeField();
                    // The load result is not checked, so an id with no row still caches an empty
                    // entity, and later calls return it without querying again.
                    df.LoadByPrimaryKey(id);
                    _cache.Add(id, df);
                }

                return df;
            }
        }

        /// <summary>
        /// Immutable holder of one integration choice refresh: target cache id, application type,
        /// cache row, definition text, route digest, bindings by Guid and owner ids.
        /// </summary>
        internal sealed class IntegrationChoiceRefreshPlan
        {
            internal readonly Guid CacheId;
            internal readonly IntegrationApplication.ApplicationType Type;
            internal readonly DataRow Cache;
            internal readonly string Definition;
            internal readonly string RouteDigest;
            /// <summary>
            /// Readonly fixes only the references; the Bindings dictionary and the OwnerIds array
            /// passed in stay shared with the caller and can still be changed.
            /// </summary>
            internal readonly Dictionary<Guid, string> Bindings;
            internal readonly Guid[] OwnerIds;

            internal IntegrationChoiceRefreshPlan(Guid cacheId, IntegrationApplication.ApplicationType type, DataRow cache, string definition, string routeDigest, Dictionary<Guid, string> bindings, Guid[] ownerIds)
            {
                CacheId = cacheId;
                Type = type;
                Cache = cache;
                Definition = definition;
                RouteDigest = routeDigest;
                Bindings = bindings;
                OwnerIds = ownerIds;
            }
        }

        #endregion
    }
}
