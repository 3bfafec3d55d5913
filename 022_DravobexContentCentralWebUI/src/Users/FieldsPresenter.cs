/*
 * Builds, saves and resets one user's column list settings: which columns are enabled, in what
 * order, and an optional width for each. On a full page load the constructor checks the view
 * permission and loads the permitted document types. It then gives the view user-accessible system
 * columns followed by field names from those types, applying any saved per-user entries. Later
 * Ajax posts skip that setup, and Ajax_GetContent sends a Save or Reset event to write the view's
 * ordered list back or clear it.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;


namespace Dravobex.ContentCentral.WebUI.Users
{
    using Dravobex.ContentCentral.WebUI.Properties;
    public class FieldsPresenter : LocalMaterialDesignPresenter
    {
        public FieldsPresenter
        (
            FieldsView_I        view, 
            NameValueCollection formData    = null, 
            bool                isAjax      = false
        )
        : base(view, formData, isAjax)
        {
            _localView          = view;

            try
            {
                // Ajax requests only carry an event for Ajax_GetContent, so the permission check
                // and list building run on full page loads only; on the Ajax path
                // _permittedDocTypes stays empty.
                if (!isAjax)
                {
                    SetupPage();
                }
            }
            catch (Exception ex)
            {
                // Failures while building the page are logged and shown through the view instead
                // of escaping the constructor.
                _localView.LogAndShowException(ex);
            }
        }

        #region Methods
        private void SetupPage()
        {
            //No Access
            if (!_currentUser.HasSpecifiedPermissionForAnyDocType("AllowDocView", true))
            {
                // Without AllowDocView on at least one document type, the list is never built:
                // only the no-permission notice shows, and the method returns before loading any
                // document types.
                _localView.NoViewPermissionVisible = true;
                _localView.ActionButtonsVisible    = false;
                _localView.InstructionsVisible     = false;
                return;
            }

            // Must run before GetFieldListItems, whose document-type filter keeps only fields that
            // belong to one of these types.
            _permittedDocTypes.LoadBySpecifiedPermission(_currentUser, "AllowDocView", _folderSettings.CheckCreatedByWhenLoadingCatalogList);

            _localView.SetListItems(this.GetFieldListItems());
        }
        #endregion

        #region GetFieldListItems
        private List<SortableListPresenter.ListItem> GetFieldListItems()
        {
            var fields  = new List<SortableListPresenter.ListItem>();

            // Built for the current user, the comparer also exposes that user's saved column
            // entries by key; its key and display-name selectors let it order the items built
            // below.
            var comparer            = new UserTableViewFieldCollection.FieldSortComparer<SortableListPresenter.ListItem>
            (
                ((esUser)_currentUser).Id.Value,
                false,
                x => x.Key,
                x => x.DisplayName
            );
            var userFieldsByKey     = comparer.UserTableViewFieldsByName;

            int index               = 0;
            foreach (var masterColumnInfo in SystemField.MasterColumnInfo.Items.OrderBy(x => x.LocalizedHeader))
            {
                if (!masterColumnInfo.AllowUserAccess)
                {
                    continue;
                }

                string columnKey        = masterColumnInfo.Key;
                // A column with no saved entry gets a null width (an empty textbox) and is enabled
                // by default; a saved entry supplies both, and its FieldEnabled is read with
                // .Value, so it must hold a value.
                int?   columnWidth      = (userFieldsByKey.ContainsKey(columnKey)) ? ((esUserTableViewField)userFieldsByKey[columnKey]).FieldWidth : default(int?);

                // Index keeps counting across both loops, so n system columns take 0 to n-1 and
                // document-type fields continue from n.
                fields.Add(new SortableListPresenter.ListItem()
                {
                    DisplayName         = masterColumnInfo.LocalizedHeader,
                    Key                 = columnKey,
                    Enabled             = (userFieldsByKey.ContainsKey(columnKey)) ? ((esUserTableViewField)userFieldsByKey[columnKey]).FieldEnabled.Value : true,
                    EnabledValueCanBeChanged = true,
                    Index               = index++,
                    AdditionalContent   = this.GetListItemAdditionalContent(columnWidth)
                });
            }

            var columns            = new DocTypeFieldCollection();
            columns.LoadByFieldType(DocTypeFieldType.All, DocTypeFieldLineItemType.Both);

            #region Filter Out Columns without accessible DocTypes
            var permittedDocTypeIds = new HashSet<Guid>(_permittedDocTypes.Select(x => x.Id.Value));
            // Same-named fields on several document types collapse into one item, compared
            // case-insensitively; the group key keeps the casing of its first field and serves as
            // both key and display text.
            foreach (var group in columns.GroupBy(x => x.Name, StringComparer.InvariantCultureIgnoreCase).OrderBy(x => x.Key))
            {
                // A name is listed if any of its fields belongs to a permitted type; fields
                // without a DocTypeId never count. A name on one permitted and one unpermitted
                // type is still listed once.
                bool isValidColumn  = group.Where(x => x.DocTypeId.HasValue).Select(x => x.DocTypeId.Value).Any(x => permittedDocTypeIds.Contains(x));
                if(isValidColumn)
                {
                    string columnKey    = group.Key;

                    int?   columnWidth  = (userFieldsByKey.ContainsKey(columnKey)) ? ((esUserTableViewField)userFieldsByKey[columnKey]).FieldWidth : default(int?);

                    fields.Add(new SortableListPresenter.ListItem()
                    {
                        DisplayName         = columnKey,
                        Key                 = columnKey,
                        Enabled             = (userFieldsByKey.ContainsKey(columnKey)) ? ((esUserTableViewField)userFieldsByKey[columnKey]).FieldEnabled.Value : true,
                        EnabledValueCanBeChanged = true,
                        Index               = index++,
                        AdditionalContent   = this.GetListItemAdditionalContent(columnWidth)
                    });
                }
            }
            #endregion

            // With no saved entries, the built order stays: system columns by header, then field
            // names by key.
            if (userFieldsByKey.Count > 0)
            {
                fields.Sort(comparer);
            }

            return fields;
        }
        private Control GetListItemAdditionalContent(int? fieldWidth)
        {
            // A null width leaves the box empty; MaxLength 4 caps a typed width at four
            // characters, such as 9999.
            var control = new HtmlGenericControl();

            control.Controls.Add(new System.Web.UI.WebControls.TextBox()
            {
                Text        = (fieldWidth.HasValue) ? fieldWidth.Value.ToString() : (string)null,
                MaxLength   = 4,
                Width       = Unit.Pixel(40)   
            });
            return control;
        }
        #endregion

        private void SaveUserFields()
        {
            #region Get Info
            // All three arrays come from the same ordered list, so index i in keys, statuses and
            // widths describes the same column in the user's order.
            var orderedListItems    = _localView.GetOrderedListItems();
            
            string[]  keys          = orderedListItems.Select(x => x.Key).ToArray();
            bool[]    statuses      = orderedListItems.Select(x => x.Enabled).ToArray();
            int?[]    widths        = orderedListItems.Select(x => 
            {
                // Extra content is parsed as a query string. A missing or empty columnWidth
                // becomes null, "080" becomes 80, and non-numeric text makes Convert.ToInt32 throw
                // a FormatException.
                var columnWidth = HttpUtility.ParseQueryString(x.AdditionalContentFormData)["columnWidth"];
                if (!string.IsNullOrEmpty(columnWidth))
                {
                    return Convert.ToInt32(columnWidth);
                }
                return (int?)null;
            }).ToArray();
            #endregion
            
            UserTableViewFieldCollection.UpdateFields(((esUser)_currentUser).Id.Value, keys, statuses, widths, false);
        }
        private void ResetUserFields()
        {
            // Passes empty arrays for the current user; the Reset handler follows with a page
            // reload, which rebuilds the list.
            UserTableViewFieldCollection.UpdateFields(((esUser)_currentUser).Id.Value, new string[]{}, new bool[]{}, new int?[]{}, false);
        }

        #region Ajax_GetContent
        public override string Ajax_GetContent(string targetTypeOptional)
        {
            string eventType    = KeyValueUtility.GetEventTypeFromCollection(_formData);
            string scriptToRun  = null;

            // Enum.TryParse is case-sensitive and also accepts numbers. "Save" or "0" saves and
            // "Reset" or "1" resets. "save", a missing event or an undefined number such as "5"
            // match no case, so null is returned.
            if (Enum.TryParse(eventType, out EventType eventTypeValue))
            {

                switch (eventTypeValue)
                {
                    #region Save
                    case EventType.Save:
                    {
                        #region Save User Fields

                        #region Save Settings
                        this.SaveUserFields();
                        #endregion

                        #endregion
                        #region Script
                        // Save answers with a success message box script and does not reload the
                        // page.
                        scriptToRun         = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.user_Fields_FieldsSaved);
                        #endregion
                    }
                    break;
                    #endregion
                    #region Reset
                    case EventType.Reset:
                    {
                        #region Save User Fields

                        #region Save Settings
                        this.ResetUserFields();
                        #endregion

                        #endregion
                        #region Script
                        scriptToRun         = Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageScript();
                        #endregion
                    }
                    break;
                    #endregion
                }
			}
			return scriptToRun;
        }
        #endregion

        private FieldsView_I        _localView          {get;set;}
        private FolderSettings      _folderSettings     = new FolderSettings();
        /// <summary>
        /// Empty until SetupPage loads it; GetFieldListItems is its only reader.
        /// </summary>
        private DocTypeCollection   _permittedDocTypes  = new DocTypeCollection();

        /// <summary>
        /// Posted event strings map to these members by name or by position (Save 0, Reset 1), so
        /// renaming or reordering them changes which requests work.
        /// </summary>
        public enum EventType
        {
            Save,
            Reset
        }
    }
}
