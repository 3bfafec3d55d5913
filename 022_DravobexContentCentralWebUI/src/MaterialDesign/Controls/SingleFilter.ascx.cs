/*
 * Renders one filter condition: a combo box for the filter item, one for the match type, and a
 * match value input. The input is either a text, numeric or date text box chosen by the item's
 * data type, or a combo box of restricted values. OnLoad locates the container, creates the
 * presenter with the query string and binds the stored data sources. The write-only properties
 * store values or act on child controls, so Initialize must have found the container first.
 * SetControlAttributesFromLocalProperties hides the inputs that do not apply and fills in mask and
 * value. Render then appends a script that hands the item data types and masks to the client as
 * JSON and replays the current selection there.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using System.Web.UI.HtmlControls;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Combo box data source that also carries per-item data types and input masks, both keyed by
    /// the item's value string. SingleFilter reads these when rendering its script and when
    /// choosing the match value input.
    /// </summary>
    public class SingleFilterOnDemandComboBox2dDataTableDataSource : OnDemandComboBox2dDataTableDataSource
    {
        Dictionary<string, TypeOfData> _itemDataTypes = null;
        public Dictionary<string, TypeOfData> ItemDataTypes => _itemDataTypes;
        Dictionary<string, string> _fieldMasks = null;
        public Dictionary<string, string> FieldMasks => _fieldMasks;
        public SingleFilterOnDemandComboBox2dDataTableDataSource(DataTable data, Dictionary<string, TypeOfData> itemDataTypes, Dictionary<string, string> fieldMasks) : base(data)
        {
            _itemDataTypes = itemDataTypes;
            _fieldMasks = fieldMasks;
        }
    }

    public class SingleFilter : UserControlViewBase, SingleFilterView_I
    {
        private SingleFilterOnDemandComboBox2dDataTableDataSource _filterItemDataSource;
        private IOnDemandComboBoxDataSource _matchTypeDataSource;
        private string _filterItem_ClientEvents_OnChange;
        private TypeOfData _selectedFilterItemDataType;
        private OnDemandComboBoxValue _selectedFilterItem;
        private string _selectedMatchValue;
        private IOnDemandComboBoxDataSource _restrictedMatchValuesDataSource;
        private string _removeItem_ClientEvents_OnClick;
		
		private HtmlGenericControl _singlefilterContainer;
        #region Page LifeCycle

        /// <summary>
        /// Initialize runs before base.OnLoad so the container exists for anything that runs during
        /// that call. The data sources are bound only after the presenter has been created.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Initialize();
            base.OnLoad(e);
            _presenter = new SingleFilterPresenter(this, Request.QueryString);
            ConfigureOnDemandComboBoxes();
        }

        public void Initialize()
        {
            // The container is looked up only once and cached for all later child lookups.
            if (_singlefilterContainer == null)
            {
                _singlefilterContainer = HtmlHelper.GetGenericControlByClassName(Controls, "__singlefilter_container");
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            OnDemandComboBox filterItemOdcb = GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "filterItem");
            // The built-in client handler always runs first, and any caller script is appended
            // after it. Example: "foo();" gives "singlefilter_filterItemChanged.call(this,
            // selectedValue, selectedText, true);foo();".
            filterItemOdcb.ClientEvents_OnChange = string.Format("singlefilter_filterItemChanged.call(this, selectedValue, selectedText, true);{0}", _filterItem_ClientEvents_OnChange);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            var dataSource = _filterItemDataSource;
            // Enum values are turned into their names, so the JSON reads like {"someItem":"Date"}.
            var itemDataTypes = dataSource.ItemDataTypes.ToDictionary(x => x.Key, x => x.Value.ToString());
            string json = GetJsonForObject(itemDataTypes);
            string filterItemControlId = GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "filterItem").ID;
            string script = string.Format("singlefilter_setFilterTypeItemDataTypes('{0}', {1});", filterItemControlId, json);
            var fieldMasks = dataSource.FieldMasks.ToDictionary(x => x.Key, x => x.Value.ToString());
            script += "\r\n" + string.Format("singlefilter_setFilterTypeItemMask('{0}', {1});", filterItemControlId, GetJsonForObject(fieldMasks));
            // Only when an item is selected is the change handler replayed on the client. Its
            // display text falls back to the data source's text for that value when none was
            // supplied.
            if (_selectedFilterItem != null && !string.IsNullOrEmpty(_selectedFilterItem.Value))
            {
                string javaScriptSetValue = System.Web.HttpUtility.JavaScriptStringEncode(_selectedFilterItem.Value);
                string displayText = string.IsNullOrEmpty(_selectedFilterItem.DisplayText) ? dataSource.GetDisplayTextFromValue(_selectedFilterItem.Value) : _selectedFilterItem.DisplayText;
                displayText = System.Web.HttpUtility.JavaScriptStringEncode(displayText);
                script += string.Format("\r\nsinglefilter_filterItemChanged.call(_ODCB_GetPrimaryContainerByParentId('{0}'), '{1}', '{2}', false, true);", filterItemControlId, javaScriptSetValue, displayText);
            }
            HtmlHelper.RenderScriptElement(writer, script);
        }

        static string GetJsonForObject(object o)
        {
            // UseSimpleDictionaryFormat makes a dictionary serialize as a plain JSON object
            // ({"key":"value"}) rather than an array of Key/Value entries. The stream holds UTF-8
            // bytes, which are decoded back into a string.
            var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(o.GetType(),new System.Runtime.Serialization.Json.DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true});
            using (var ms = new System.IO.MemoryStream())
            {
                serializer.WriteObject(ms, o);
                return System.Text.Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        #endregion

        #region SingleFilter_I Implementation
        public void ConfigureOnDemandComboBoxes()
        {
            OnDemandComboBox odcb = GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "filterItem");
            odcb.DataSource = _filterItemDataSource;
            odcb.DataBind();

            odcb = GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "matchType");
            odcb.DataSource = _matchTypeDataSource;
            odcb.DataBind();

            odcb = GetMatchValueOdcbControl();
            // With no restricted values, an empty name/value table is bound, so the combo box
            // always has a data source.
            odcb.DataSource = _restrictedMatchValuesDataSource ?? new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
            odcb.DataBind();
        }

        private OnDemandComboBox GetMatchValueOdcbControl()
        {
            var matchValueOdcbContainer = GetMatchValueOdcbContainer();
            return GetOnDemandComboBoxByIdStart(matchValueOdcbContainer.Controls, "matchValueOdcb");
        }

        public IOnDemandComboBoxDataSource FilterItemDataSource
        {
            set
            {
                // This is an exact type comparison, so a derived type is rejected too. Render and
                // the data-type lookups depend on ItemDataTypes and FieldMasks being present.
                if (value.GetType() != typeof(SingleFilterOnDemandComboBox2dDataTableDataSource))
                { throw new Exception("FilterItemDataSource must be of type " + typeof(SingleFilterOnDemandComboBox2dDataTableDataSource).Name); }
                _filterItemDataSource = (SingleFilterOnDemandComboBox2dDataTableDataSource)value;
            }
        }

        public IOnDemandComboBoxDataSource MatchTypeDataSource
        {
            set { _matchTypeDataSource = value; }
        }

        public string FilterItem_ClientEvents_OnChange
        {
            set { _filterItem_ClientEvents_OnChange = value; }
        }

        public string MatchType_ClientEvents_OnChange
        {
            set
            {
                // Unlike the other setters, this writes straight into the child control, so the
                // container must already be initialized.
                OnDemandComboBox control = GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "matchType");
                control.ClientEvents_OnChange = value;
            }
        }

        public OnDemandComboBoxValue SelectedFilterItem
        {
            set
            {
                // Needs FilterItemDataSource to be set first, and the value must be a key in its
                // ItemDataTypes. It also records the item for the mask lookup and the Render
                // script.
                _selectedFilterItem = value;
                GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "filterItem").SetSelectedValue(value);
                SetSelectedFilterItemDataType(value);
            }
        }

        public OnDemandComboBoxValue SelectedMatchType
        {
            set { GetOnDemandComboBoxByIdStart(_singlefilterContainer.Controls, "matchType").SetSelectedValue(value); }
        }

        public string SelectedMatchValue
        {
            set { _selectedMatchValue = value; }
        }

        public IOnDemandComboBoxDataSource RestrictedMatchValuesDataSource
        {
            set { _restrictedMatchValuesDataSource = value; }
        }

        public string RemoveItem_ClientEvents_OnClick
        {
            set { _removeItem_ClientEvents_OnClick = value; }
        }

        public void SetControlIdsWithSuffixRecursive(string mainId, string idSuffix)
        {
            HtmlHelper.SetControlIdsWithSuffixRecursive(this, mainId, idSuffix);
        }

        private void SetSelectedFilterItemDataType(OnDemandComboBoxValue value)
        {
            // The dictionary indexer throws KeyNotFoundException when the item value has no entry.
            _selectedFilterItemDataType = _filterItemDataSource.ItemDataTypes[value.Value];
        }

        public string MatchValueOnChangeScriptContent
        {
            set
            {
                OnDemandComboBox matchValueOdcbControl = GetMatchValueOdcbControl();
                if (matchValueOdcbControl != null)
                { matchValueOdcbControl.ClientEvents_OnChange = value; }
            }
        }
        #endregion

        public override void SetControlAttributesFromLocalProperties()
        {
            base.SetControlAttributesFromLocalProperties();
            // Without restricted values, only the text box container matching the data type stays
            // visible, and a type other than Text, Numeric or Date leaves all three hidden. The
            // combo box container is always hidden in this branch. Masks apply only to Numeric and
            // Date items and are read from FieldMasks by item value.
            if (_restrictedMatchValuesDataSource == null)
            {
                if (_selectedFilterItemDataType != TypeOfData.Text)
                { GetMatchValueTextContainer().Style.Add(HtmlTextWriterStyle.Display, "none"); }
                if (_selectedFilterItemDataType != TypeOfData.Numeric)
                { GetMatchValueNumericContainer().Style.Add(HtmlTextWriterStyle.Display, "none"); }
                if (_selectedFilterItemDataType != TypeOfData.Date)
                { GetMatchValueDateContainer().Style.Add(HtmlTextWriterStyle.Display, "none"); }
                GetMatchValueOdcbContainer().Style.Add(HtmlTextWriterStyle.Display, "none");
                if (_selectedFilterItem != null)
                {
                    switch (_selectedFilterItemDataType)
                    {
                        case TypeOfData.Numeric:
                        case TypeOfData.Date:
                            GetRelevantMatchValueTextBox().Mask = _filterItemDataSource.FieldMasks[_selectedFilterItem.Value];
                            break;
                    }

                }
                // The value goes to the text box picked by the same data type. Any type other than
                // Date or Numeric uses the text box.
                if (!string.IsNullOrEmpty(_selectedMatchValue))
                { GetRelevantMatchValueTextBox().ValueAsString = _selectedMatchValue; }
            }
            else
            {
                // With restricted values, all three text box containers are hidden and the stored
                // match value (possibly null) is selected in the combo box. The combo box
                // container is not hidden here.
                GetMatchValueTextContainer().Style.Add(HtmlTextWriterStyle.Display, "none");
                GetMatchValueNumericContainer().Style.Add(HtmlTextWriterStyle.Display, "none");
                GetMatchValueDateContainer().Style.Add(HtmlTextWriterStyle.Display, "none");
                OnDemandComboBox control = GetMatchValueOdcbControl();
                control.SetSelectedValue(new OnDemandComboBoxValue(_selectedMatchValue));
            }
            // The remove icon gets an onclick attribute only when a non-blank script was given.
            if (!string.IsNullOrWhiteSpace(_removeItem_ClientEvents_OnClick))
            { FindControlByIdStart<HtmlGenericControl>(_singlefilterContainer.Controls, "removeItemImageMap").Attributes["onclick"] = _removeItem_ClientEvents_OnClick; }

        }

        private HtmlGenericControl GetMatchValueTextContainer()
        {
            return HtmlHelper.GetGenericControlByClassName(_singlefilterContainer.Controls, "__singlefilter_matchValueTextContainer");
        }

        private HtmlGenericControl GetMatchValueNumericContainer()
        {
            return HtmlHelper.GetGenericControlByClassName(_singlefilterContainer.Controls, "__singlefilter_matchValueNumericContainer");
        }

        private HtmlGenericControl GetMatchValueDateContainer()
        {
            return HtmlHelper.GetGenericControlByClassName(_singlefilterContainer.Controls, "__singlefilter_matchValueDateContainer");
        }

        private HtmlGenericControl GetMatchValueOdcbContainer()
        {
            return HtmlHelper.GetGenericControlByClassName(_singlefilterContainer.Controls, "__singlefilter_matchValueOdcbContainer");
        }

        /// <summary>
        /// Date and Numeric map to their own text boxes, and every other type falls back to the
        /// text one.
        /// </summary>
        private TextBox GetRelevantMatchValueTextBox()
        {
            HtmlGenericControl relevantMatchValueDateContainer;
            switch (_selectedFilterItemDataType)
            {
                case TypeOfData.Date:
                    relevantMatchValueDateContainer = GetMatchValueDateContainer();
                    return GetTextBoxByIdStart(relevantMatchValueDateContainer.Controls, "matchValueDate");
                case TypeOfData.Numeric:
                    relevantMatchValueDateContainer = GetMatchValueNumericContainer();
                    return GetTextBoxByIdStart(relevantMatchValueDateContainer.Controls, "matchValueNumeric");
                default:
                    relevantMatchValueDateContainer = GetMatchValueTextContainer();
                    return GetTextBoxByIdStart(relevantMatchValueDateContainer.Controls, "matchValueText");
            }
        }

        private OnDemandComboBox GetOnDemandComboBoxByIdStart(ControlCollection controls, string id)
        {
            return FindControlByIdStart<OnDemandComboBox>(controls, id);
        }

        private TextBox GetTextBoxByIdStart(ControlCollection controls, string id)
        {
            return FindControlByIdStart<TextBox>(controls, id);
        }

        private T FindControlByIdStart<T>(string id) where T : Control
        {
            return FindControlByIdStart<T>(Controls, id);
        }

        /// <summary>
        /// Searches only the given collection, not its descendants, and returns the first control
        /// of type T whose ID starts with the prefix. Example: "filterItem" also matches
        /// "filterItem_2". Enumerable.First throws InvalidOperationException when nothing matches.
        /// </summary>
        private T FindControlByIdStart<T>(ControlCollection controls, string id) where T : Control
        {
            return (T)controls.Cast<Control>()
                    .First(x => x is T
                        && x.ID != null
                        && x.ID.StartsWith(id));
        }
    }
}
