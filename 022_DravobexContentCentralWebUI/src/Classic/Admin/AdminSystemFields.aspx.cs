/*
 * Lets an administrator choose which system fields users can access and in what order, using two
 * list boxes. On the first request, columns from SystemField.MasterColumnInfo are split into an
 * enabled list and an available list according to their AllowUserAccess flag. Add and Remove move
 * the selected entries between the lists, and Up and Down reorder the enabled list. On later
 * postbacks the lists keep their edited contents rather than being rebuilt. Apply then saves a
 * SystemField record for every master column, taking the access flag from whether the column is in
 * the enabled list and the order from its position there.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EntitySpaces.Interfaces;

using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using Brettle.Web.NeatUpload;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminSystemFields : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        #region "Page_OnInit"
        protected override void OnInit(EventArgs e)
        {
            // The permission type is set before base.OnInit runs so that the base page has it
            // during its own initialisation.
            this.PagePermissionType = BusinessObjects.AdminPermission.PermissionType.SystemFields;
            base.OnInit(e);
        }
        #endregion
        #region "Page_OnLoad"
        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // Many actions are specifict to each web postback button press
            // but there are general actions that occur on each page postback.
            if (!IsPostBack)
            {
                // Only the first request fills the lists, so moves made by the buttons are not
                // overwritten on postback.
                LoadSystemFields();
            }

        } // !-- Page_OnLoad
        #endregion
        #region "LoadSystemFields"
        private void LoadSystemFields()
        {
            // Keyed by column key, so the available list comes out sorted by key rather than by
            // header, and a repeated key is added only once.
            var allSystemFields = new SortedList();

            foreach (var oColumn in SystemField.MasterColumnInfo.Items)
            {
                if (oColumn.AllowUserAccess)
                {
                    var oAvailable = new ListItem(oColumn.LocalizedHeader, oColumn.Key);
                    // ListItem equality compares text and value, so a column appearing twice in
                    // the master info is listed once.
                    if (!this.lbEnabledFields.Items.Contains(oAvailable))
                    {
                        this.lbEnabledFields.Items.Add(oAvailable);
                    }
                }
                else
                {
                    if (!allSystemFields.ContainsKey(oColumn.Key))
                    {
                        allSystemFields.Add(oColumn.Key, oColumn.LocalizedHeader);
                    }
                }
            }

            this.lbAvailableFields.Items.Clear();
            this.lbAvailableFields.DataSource = allSystemFields;
            this.lbAvailableFields.DataTextField = "Value";
            this.lbAvailableFields.DataValueField = "Key";
            this.lbAvailableFields.DataBind();
        }
        #endregion
        #region "ibAdd_Click"
        protected void ibAdd_Click(object sender, ImageClickEventArgs e)
        {
            // Every selected item is inserted at this fixed starting count, so they append in
            // their original order. For example, with two enabled items and A, B, C selected, C
            // goes in at 2, then B at 2, then A at 2, giving e1, e2, A, B, C.
            int iIndex = this.lbEnabledFields.Items.Count;
            // Walking backwards keeps the indices of items not yet visited valid after each
            // RemoveAt.
            for (int i = this.lbAvailableFields.Items.Count - 1; i > -1; i--)
            {
                var oItem = this.lbAvailableFields.Items[i];
                if (oItem.Selected)
                {
                    this.lbAvailableFields.Items.RemoveAt(i);
                    this.lbEnabledFields.Items.Insert(iIndex, oItem);
                    oItem.Selected = false;
                }
            }
        }
        #endregion
        #region "ibRemove_Click"
        protected void ibRemove_Click(object sender, ImageClickEventArgs e)
        {
            // Uses the same fixed-index, backward-walk scheme as ibAdd_Click, appending the
            // removed items to the available list in their original order.
            int iIndex = this.lbAvailableFields.Items.Count;
            for (int i = this.lbEnabledFields.Items.Count - 1; i > -1; i--)
            {
                var oItem = this.lbEnabledFields.Items[i];
                if (oItem.Selected)
                {
                    this.lbEnabledFields.Items.RemoveAt(i);
                    this.lbAvailableFields.Items.Insert(iIndex, oItem);
                    oItem.Selected = false;
                }
            }
        }
        #endregion
        #region "ibUp_Click"
        protected void ibUp_Click(object sender, ImageClickEventArgs e)
        {
            int iIndex = this.lbEnabledFields.SelectedIndex;
            // Requires a selection that is not already first, so SelectedIndex of -1 or 0 does
            // nothing.
            if (this.lbEnabledFields.Items.Count < 2 || iIndex < 1)
            {
                return;
            }

            foreach (ListItem oItem in this.lbEnabledFields.Items)
            {
                oItem.Selected = false;
            }
            // Only the moved item remains selected, so repeated clicks keep moving the same entry.
            // For example, index 3 ends up at index 2.
            this.lbEnabledFields.Items[iIndex].Selected = true;

            // Remove and Insert are base upon the index and not the order in the listbox.
            var itm = this.lbEnabledFields.Items[iIndex];
            this.lbEnabledFields.Items.Remove(itm);
            this.lbEnabledFields.Items.Insert(iIndex - 1, itm);
        }
        #endregion
        #region 'linkUpdateUserSystemFields_Click'
        protected void linkUpdateUserSystemFields_Click(object sender, EventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminUpdateUserSystemFields.aspx");
        }
        #endregion
        #region "ibDown_Click"
        protected void ibDown_Click(object sender, ImageClickEventArgs e)
        {
            int iIndex = this.lbEnabledFields.SelectedIndex;
            // Rejects having no selection or having the last item selected. With four items, index
            // 1 moves to index 2.
            if (this.lbEnabledFields.Items.Count < 2 || iIndex < 0 || iIndex >= this.lbEnabledFields.Items.Count - 1)
            {
                return;
            }

            foreach (ListItem oItem in this.lbEnabledFields.Items)
            {
                oItem.Selected = false;
            }
            this.lbEnabledFields.Items[iIndex].Selected = true;

            // Remove and Insert are base upon the index and not the order in the listbox.
            var itm = this.lbEnabledFields.Items[iIndex];
            this.lbEnabledFields.Items.Remove(itm);
            this.lbEnabledFields.Items.Insert(iIndex + 1, itm);
        }
        #endregion

        #region "ibApply_Click"
        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            foreach (var oColumn in SystemField.MasterColumnInfo.Items)
            {
                var oDb = new SystemField();
                // A column with no stored id, or an id that fails to load, gets a new record.
                if (!oColumn.SystemFieldId.HasValue || !oDb.LoadByPrimaryKey(oColumn.SystemFieldId.Value))
                {
                    oDb.AddNew();
                }
                oDb.FieldTypeEnum = oColumn.SystemFieldType.Value;

                var oItem = this.lbEnabledFields.Items.FindByValue(oColumn.Key);
                oDb.AllowUserAccess = oItem != null;
                if (oItem != null)
                {
                    // The list position becomes the saved order. A disabled column leaves
                    // FieldOrder untouched, so a loaded record keeps its previous value.
                    oDb.FieldOrder = this.lbEnabledFields.Items.IndexOf(oItem);
                }
                oDb.Save();
            }

            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }
        #endregion
        #region "ibBack_Click"
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
        }
        #endregion

        #region "RemoveSessionParms"
        /// <summary>
        /// Clears nothing on this page; it is still called before each redirect.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        #endregion
    }
}
