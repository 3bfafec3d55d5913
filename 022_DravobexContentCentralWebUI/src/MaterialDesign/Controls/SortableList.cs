/*
 * Renders a list the user can reorder from presenter items and reads the reordered items back from
 * the posted form. The ListDataSource setter builds one li per item, holding a checkbox posted
 * under one shared name, the encoded display name and any additional content, then adds a hidden
 * field carrying every item as JSON. The two style setters only store values that this setter
 * reads, so they must be set before ListDataSource. OrderedListItems hands Request.Form to the
 * presenter, which rebuilds the items in their posted order.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// List that the user can reorder: one row per item with its enabled checkbox, name and
    /// additional content, plus the hidden field that carries the items back in their new order.
    /// </summary>
    public class SortableList : UserControlViewBase, SortableListView_I
    {
        protected HtmlGenericControl ul_sortableList;
        protected HtmlInputHidden hidden_getAdditionalContentFormDataMethodName;

        /// <summary>
        /// Read only while ListDataSource builds the rows; setting a style afterwards leaves rows
        /// already built unstyled.
        /// </summary>
        private string _itemContainerStyles;
        private string _additionalContentItemContainerStyles;

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            // Ajax requests get a presenter over a new SortableList in Ajax mode, not over this
            // instance.
            return new SortableListPresenter(new SortableList(), formData, true);
        }

        public IEnumerable<SortableListPresenter.ListItem> ListDataSource
        {
            set
            {
                // Clearing first makes a second assignment replace the rows. A null value leaves
                // the list empty and without the hidden items field, so the next postback reads
                // back no items.
                ul_sortableList.Controls.Clear();
                if (value == null)
                {
                    return;
                }

                foreach (SortableListPresenter.ListItem listItem in value)
                {
                    HtmlGenericControl li = new HtmlGenericControl("li");
                    li.Attributes["data-key"] = listItem.Key;
                    if (!string.IsNullOrEmpty(_itemContainerStyles))
                    {
                        li.Attributes["style"] = _itemContainerStyles;
                    }

                    HtmlInputCheckBox checkbox = new HtmlInputCheckBox();
                    // Every checkbox shares this name, so the form posts one value per checked
                    // box, the item's key, and the presenter matches those keys against each
                    // item's Key.
                    checkbox.Attributes["name"] = SortableListPresenter.FormDataKey_EnabledKeys;
                    checkbox.Value = listItem.Key;
                    checkbox.Checked = listItem.Enabled;
                    // A disabled box is not posted. The presenter only reads checkbox state for
                    // items whose enabled value can change, so such an item keeps the Enabled
                    // carried in its JSON.
                    checkbox.Disabled = !listItem.EnabledValueCanBeChanged;
                    li.Controls.Add(checkbox);
                    // Encoded so a name like "A & B" renders as text and not as markup.
                    li.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(listItem.DisplayName)));

                    if (listItem.AdditionalContent != null)
                    {
                        HtmlGenericControl additionalContent = new HtmlGenericControl("div");
                        if (!string.IsNullOrEmpty(_additionalContentItemContainerStyles))
                        {
                            additionalContent.Attributes["style"] = _additionalContentItemContainerStyles;
                        }
                        // The control is added to the new div, so AdditionalContent must not
                        // already be rendered elsewhere on the page.
                        additionalContent.Controls.Add(listItem.AdditionalContent);
                        li.Controls.Add(additionalContent);
                    }

                    ul_sortableList.Controls.Add(li);
                }

                // The items go out under a fixed field name so the same key is read back on a
                // postback and from Ajax form data.
                HtmlGenericControl hidden = new HtmlGenericControl("input");
                hidden.Attributes["type"] = "hidden";
                hidden.Attributes["id"] = SortableListPresenter.FormDataKey_ListItems;
                hidden.Attributes["name"] = SortableListPresenter.FormDataKey_ListItems;
                // The JSON leaves out AdditionalContent, which is JsonIgnore; what the user enters
                // in it comes back as AdditionalContentFormData.
                hidden.Attributes["value"] = SortableListPresenter.GetListItemsAsJson(value);
                ul_sortableList.Controls.Add(hidden);
            }
        }

        public SortableListPresenter.ListItem[] OrderedListItems
        {
            // Parsed again on each get, with Index reset to the posted position.
            get { return SortableListPresenter.GetOrderedListItemsFromFormData(Request.Form); }
        }

        public string GetAdditionalContentFormDataMethodName
        {
            set { hidden_getAdditionalContentFormDataMethodName.Value = value; }
        }

        public string ItemContainerStyles
        {
            set { _itemContainerStyles = value; }
        }

        public string AdditionalContentItemContainerStyles
        {
            set { _additionalContentItemContainerStyles = value; }
        }

        public void RegisterStartupScript(string script)
        {
            // The key includes ClientID, so each list on a page registers its own script. A second
            // call for the same control is ignored, because the type and key are already
            // registered.
            Page.ClientScript.RegisterStartupScript(GetType(), ClientID + "_startup", script, true);
        }
    }
}
