//  ================================================================================================
/// <summary>
///   Admin System Fields page
/// </summary>
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	/// <summary>
	///   Provides an interface to configure the available system fields
	/// </summary>
	public partial class AdminSystemFields : AdminBasePage
    {
        /// <summary>
        ///  Page initialization
        /// </summary>
        //------------------------------------------------------------------------------------------
        protected override void OnInit(EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.SystemFields;

			base.OnInit(e);
		}

        //------------------------------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The lists are built only on the first request. On postbacks the list boxes keep
            // their items through view state, so the user's pending moves survive until Apply or
            // Back.
            if (!IsPostBack)
            {
                LoadSystemFields();
            }
        }

        //------------------------------------------------------------------------------------------
        private void LoadSystemFields()
        {
            // A SortedList keyed by column key makes the available list come out ordered by key
            // rather than by header text. It also drops a second column that has the same key.
            SortedList availableFields = new SortedList();
            foreach (ColumnInfo cInfo in SystemField.MasterColumnInfo.Items)
            {
                // Fields that allow user access go to the enabled list in MasterColumnInfo order.
                // All others go to the available list.
                if (cInfo.AllowUserAccess == true)
                {
                    ListItem li = new ListItem(cInfo.LocalizedHeader, cInfo.Key);
                    // Contains uses ListItem equality, which compares both Text and Value, so only
                    // an item with the same header and key is skipped as a duplicate.
                    if (!lbEnabledFields.Items.Contains(li))
                    {
                        lbEnabledFields.Items.Add(li);
                    }
                }
                else
                {
                    if (!availableFields.ContainsKey(cInfo.Key))
                    {
                        availableFields.Add(cInfo.Key, cInfo.LocalizedHeader);
                    }
                }
            }
            // Clearing first keeps DataBind from leaving stale items. Each SortedList entry binds
            // as a DictionaryEntry, so "Value" supplies the text and "Key" the value. For example,
            // {B:Beta, A:Alpha} yields Alpha(A) then Beta(B).
            lbAvailableFields.Items.Clear();
            lbAvailableFields.DataSource = availableFields;
            lbAvailableFields.DataTextField = "Value";
            lbAvailableFields.DataValueField = "Key";
            lbAvailableFields.DataBind();
        }

        //------------------------------------------------------------------------------------------
        protected void ibAdd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The insertion index is fixed at the target's count before any move. Because the loop
            // walks backwards, each selected item is inserted at that same index, ahead of the
            // ones moved before it. Example: available [a,b,c] with a and c selected, enabled [x]:
            // c goes in at 1 giving [x,c], then a at 1 giving [x,a,c].
            int nTo = lbEnabledFields.Items.Count;

            // Walking from the end means RemoveAt never shifts the index of an item not yet
            // visited.
            for (int i = lbAvailableFields.Items.Count - 1; i > -1; i--)
            {
                ListItem li = lbAvailableFields.Items[i];

                if (li.Selected)
                {
                    lbAvailableFields.Items.RemoveAt(i);
                    lbEnabledFields.Items.Insert(nTo, li);
                    // Cleared so the item does not arrive selected in the other list.
                    li.Selected = false;
                }
            }
        }

        //------------------------------------------------------------------------------------------
        protected void ibRemove_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // This mirrors ibAdd_Click. Returned fields are appended after the existing available
            // items and are not re-sorted by key.
            int nTo = lbAvailableFields.Items.Count;

            for (int i = lbEnabledFields.Items.Count - 1; i > -1; i--)
            {
                ListItem li = lbEnabledFields.Items[i];

                if (li.Selected)
                {
                    lbEnabledFields.Items.RemoveAt(i);
                    lbAvailableFields.Items.Insert(nTo, li);
                    li.Selected = false;
                }
            }
        }

        //------------------------------------------------------------------------------------------
        protected void ibUp_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // SelectedIndex is the first selected item, so with several selected only that one
            // moves. It is -1 with no selection, and the nIndex > 0 test also leaves the top item
            // alone.
            int nIndex = lbEnabledFields.SelectedIndex;
            if (lbEnabledFields.Items.Count > 1 && nIndex > 0)
            {
                // Clearing every selection leaves only the moved item selected, so repeated clicks
                // keep moving the same field.
                foreach (ListItem li in lbEnabledFields.Items)
                {
                    li.Selected = false;
                }
                lbEnabledFields.Items[nIndex].Selected = true;
                ListItem li2 = lbEnabledFields.Items[nIndex];
                lbEnabledFields.Items.Remove(li2);
                // Example: [a,b,c] with b at index 1 becomes [a,c] after Remove, then [b,a,c]
                // after Insert at 0.
                lbEnabledFields.Items.Insert(nIndex - 1, li2);
            }
        }

        //------------------------------------------------------------------------------------------
        protected void linkUpdateUserSystemFields_Click(object sender, EventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminUpdateUserSystemFields.aspx");
        }

        //------------------------------------------------------------------------------------------
        protected void ibDown_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            int nIndex = lbEnabledFields.SelectedIndex;
            // This requires a selection that is not already last. Example: [a,b,c] with b at 1
            // becomes [a,c], then Insert at 2 gives [a,c,b].
            if (lbEnabledFields.Items.Count > 1 && nIndex > -1 && nIndex < lbEnabledFields.Items.Count - 1)
            {
                foreach (ListItem li in lbEnabledFields.Items)
                {
                    li.Selected = false;
                }
                lbEnabledFields.Items[nIndex].Selected = true;
                ListItem li2 = lbEnabledFields.Items[nIndex];
                lbEnabledFields.Items.Remove(li2);
                lbEnabledFields.Items.Insert(nIndex + 1, li2);
            }
        }

        //------------------------------------------------------------------------------------------
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // Every master column gets a record saved, whether enabled or not. An existing record
            // is loaded by SystemFieldId, otherwise a new one is added.
            foreach (ColumnInfo cInfo in SystemField.MasterColumnInfo.Items)
            {
                // if the record doesn't exist, create a new record
                SystemField sysField = new SystemField();

                // Short-circuit evaluation calls LoadByPrimaryKey only when an id exists. A
                // missing id or a failed load both fall through to AddNew.
                if (!cInfo.SystemFieldId.HasValue
                 || !sysField.LoadByPrimaryKey(cInfo.SystemFieldId.Value))
                {
                    sysField.AddNew();
                }

                // set the field type enum based on this field's column info key
                sysField.FieldTypeEnum = cInfo.SystemFieldType.Value;

                // configure the selected state & order
                ListItem li = lbEnabledFields.Items.FindByValue(cInfo.Key);
                // Enabled means the key is present in the enabled list. FieldOrder is its
                // zero-based position there, so the Up/Down order is what gets saved. Disabled
                // fields keep whatever FieldOrder was loaded.
                sysField.AllowUserAccess = (li != null);
                if (li != null)
                {
                    sysField.FieldOrder = lbEnabledFields.Items.IndexOf(li);
                }

                // save the record
                sysField.Save();
            }

            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        //------------------------------------------------------------------------------------------
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // Back leaves without saving, so moves made in the lists are discarded.
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminMainMenu.aspx");
        }

        /// <summary>
        /// remove the session parms used by this admin page
        /// </summary>
        //------------------------------------------------------------------------------------------
        public override void RemoveSessionParms()
        {
        }
    }
}
