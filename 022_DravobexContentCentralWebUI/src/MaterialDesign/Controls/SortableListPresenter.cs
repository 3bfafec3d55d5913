using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Presenter for the sortable list. The items travel to the browser and back as one JSON array
    /// in a hidden field; the browser keeps that array in the order the user gives the items.
    /// </summary>
    public class SortableListPresenter : LocalUserControlMaterialDesignPresenter
    {
        /// <summary>
        /// Form key of the hidden field holding the items as JSON.
        /// </summary>
        public const string FormDataKey_ListItems = "sortableListItems";

        /// <summary>
        /// Form key of the enabled checkboxes; each checked box posts its item's key.
        /// </summary>
        public const string FormDataKey_EnabledKeys = "sortableListItemEnabled";

        /// <summary>
        /// One entry of the list. AdditionalContent is rendered under the item and is not sent back;
        /// what the user enters in it comes back as AdditionalContentFormData (url-encoded).
        /// </summary>
        public class ListItem
        {
            public string Key { get; set; }
            public string DisplayName { get; set; }
            public int Index { get; set; }
            public bool Enabled { get; set; }
            public bool EnabledValueCanBeChanged { get; set; }
            public string SubMenuPath { get; set; }
            public Guid? CustomListItemId { get; set; }
            public string AdditionalContentFormData { get; set; }

            [JsonIgnore]
            public Control AdditionalContent { get; set; }
        }

        private SortableListView_I _localView { get; set; }

        public SortableListPresenter(SortableListView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            _localView = view;
        }

        public static string GetListItemsAsJson(IEnumerable<ListItem> listItems)
        {
            return JsonConvert.SerializeObject((listItems ?? Enumerable.Empty<ListItem>()).ToArray());
        }

        /// <summary>
        /// Rebuilds the items from posted form data, in the posted order, with Index set to the
        /// position. Items whose enabled value can be changed take it from the posted checkboxes.
        /// Without posted items the result is empty.
        /// </summary>
        public static ListItem[] GetOrderedListItemsFromFormData(NameValueCollection formData)
        {
            string json = formData == null ? null : formData[FormDataKey_ListItems];
            if (string.IsNullOrEmpty(json))
            {
                return new ListItem[0];
            }

            ListItem[] listItems = JsonConvert.DeserializeObject<ListItem[]>(json) ?? new ListItem[0];
            string[] enabledKeys = formData.GetValues(FormDataKey_EnabledKeys) ?? new string[0];
            for (int i = 0; i < listItems.Length; i++)
            {
                listItems[i].Index = i;
                if (listItems[i].EnabledValueCanBeChanged)
                {
                    listItems[i].Enabled = enabledKeys.Contains(listItems[i].Key);
                }
            }

            return listItems;
        }
    }
}
