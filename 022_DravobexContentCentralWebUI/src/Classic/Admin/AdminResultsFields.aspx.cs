/*
 * Lets an administrator choose and order the fields shown in admin search results for the document
 * type being edited. Two list boxes hold the available fields and the chosen result fields, and
 * each item's value is the field's GUID in "N" form. OnLoad fills them from the database only on
 * the first request, and the add, remove, up, down and add-search-fields handlers then rearrange
 * them across postbacks. ibApply_Click saves the chosen list in its on-screen order, while cancel
 * writes nothing.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin {
    public class AdminResultsFields : DocTypeAdminForAnyCatalogBasePage {

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label1;
        protected Label Label7;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label9;
        protected Label labelCatalogDescription;
        protected Label Label5;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label6;
        protected Label labelDocTypeDescription;
        protected Label Label3;
        protected ListBox lbAvailableFields;
        protected ImageButton ibAdd;
        protected ImageButton ibRemove;
        protected Label Label4;
        protected ListBox lbResultsFields;
        protected LinkButton lbAddSearchFields;
        protected ImageButton ibUp;
        protected ImageButton ibDown;
        protected Label Label2;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            // Response.Redirect(string) ends the request, so the call below never runs without a
            // document type.
            if (_editDocTypeId == Guid.Empty) {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

            // Runs on every request, postbacks included, and before OnLoad builds the lists from
            // the database.
            DocTypeFieldCollection.AddSpecialSearchResultsFields(_editDocTypeId);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // On postbacks the list contents and order come from view state, so reloading here
            // would discard the user's unsaved moves.
            if (!IsPostBack) {
                DocType dt = new DocType();
                dt.LoadByPrimaryKey(_editDocTypeId);

                this.labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;

                if (!string.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description)) {
                    this.labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
                }
                else {
                    this.trCatalogDescription.Visible = false;
                }
                this.labelDocType.Text = dt.Name;

                if (!string.IsNullOrEmpty(dt.Description)) {
                    this.labelDocTypeDescription.Text = dt.Description;
                }
                else {
                    this.trDocTypeDescription.Visible = false;
                }

                LoadSearchResultsFieldsFromDB();
            }
        }

        /// <summary>
        /// Rebuilds both lists: first the saved result fields, in the order LoadCustom returns
        /// them, then as available every non-line-item field of the document type that is not
        /// already chosen.
        /// </summary>
        private void LoadSearchResultsFieldsFromDB() {
            this.lbAvailableFields.Items.Clear();
            this.lbResultsFields.Items.Clear();

            DocTypeDefaultAdminSearchResultFieldCollection col =
                new DocTypeDefaultAdminSearchResultFieldCollection();

            col.LoadCustom(_editDocTypeId);

            foreach (DocTypeDefaultAdminSearchResultField dta in col) {
                // Special fields get a localized caption from their key; when that lookup returns
                // null, the stored field name is shown.
                string text =
                    DocTypeField.GetSpecialFieldLocalizedFromKey(dta.UpToDocTypeFieldByDocTypeFieldId.Name)
                    ?? dta.UpToDocTypeFieldByDocTypeFieldId.Name;

                this.lbResultsFields.Items.Add(new ListItem(text, dta.DocTypeFieldId.Value.ToString("N")));
            }

            DocTypeFieldCollection dtfCol = new DocTypeFieldCollection();

            dtfCol.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem);

            foreach (DocTypeField dtf in dtfCol) {

                // Compares parsed GUIDs, scanning the chosen list once for each field.
                bool exists = lbResultsFields.Items.Cast<ListItem>().Any(x => new Guid(x.Value) == dtf.Id.Value);

                if (!exists) {

                    string text = DocTypeField.GetSpecialFieldLocalizedFromKey(dtf.Name) ?? dtf.Name;

                    this.lbAvailableFields.Items.Add(new ListItem(text, dtf.Id.Value.ToString("N")));
                }
            }
        }

        protected void ibAdd_Click(object sender, ImageClickEventArgs e) {
            int itemCount = this.lbResultsFields.Items.Count;

            // Walks backwards so that RemoveAt does not shift items still to be visited. Each
            // selected item is inserted at itemCount, the chosen list's length before the loop, so
            // moved items keep their relative order after the existing ones. With available
            // [A,B,C], A and C selected and chosen [X], C goes to index 1, giving [X,C], then A
            // goes to index 1, giving [X,A,C].
            for (int index = this.lbAvailableFields.Items.Count - 1; index > -1; index--) {
                ListItem item = this.lbAvailableFields.Items[index];

                if (item.Selected) {
                    this.lbAvailableFields.Items.RemoveAt(index);
                    this.lbResultsFields.Items.Insert(itemCount, item);
                    item.Selected = false;
                }
            }
        }

        protected void ibRemove_Click(object sender, ImageClickEventArgs e) {
            // Mirror of ibAdd_Click: selected result fields go to the end of the available list,
            // keeping their relative order.
            int itemCount = this.lbAvailableFields.Items.Count;

            for (int index = this.lbResultsFields.Items.Count - 1; index > -1; index--) {
                ListItem item = this.lbResultsFields.Items[index];

                if (item.Selected) {
                    this.lbResultsFields.Items.RemoveAt(index);
                    this.lbAvailableFields.Items.Insert(itemCount, item);
                    item.Selected = false;
                }
            }
        }

        protected void ibUp_Click(object sender, ImageClickEventArgs e) {
            // SelectedIndex is the first selected item, so with several selected only that one
            // moves.
            int itemIndex = this.lbResultsFields.SelectedIndex;
            if (itemIndex == -1 || itemIndex == 0) {
                return;
            }

            // Leaves only the moving item selected, so repeated clicks keep moving the same field.
            foreach (ListItem item in this.lbResultsFields.Items) {
                item.Selected = false;
            }

            this.lbResultsFields.Items[itemIndex].Selected = true;

            ListItem li = this.lbResultsFields.Items[itemIndex];

            // Removes the item and inserts it one place higher: [X,Y,Z] with Z at index 2 becomes
            // [X,Y] and then [X,Z,Y].
            this.lbResultsFields.Items.Remove(li);
            this.lbResultsFields.Items.Insert(itemIndex - 1, li);
        }

        protected void ibDown_Click(object sender, ImageClickEventArgs e) {
            int itemIndex = this.lbResultsFields.SelectedIndex;
            if (itemIndex == -1 || this.lbResultsFields.Items.Count - 1 == itemIndex) {
                return;
            }

            foreach (ListItem item in this.lbResultsFields.Items) {
                item.Selected = false;
            }

            this.lbResultsFields.Items[itemIndex].Selected = true;
            ListItem li = this.lbResultsFields.Items[itemIndex];

            // After the removal the list is one shorter, so inserting at itemIndex + 1 lands the
            // item one place lower: [X,Y,Z] with X at 0 becomes [Y,Z] and then [Y,X,Z].
            this.lbResultsFields.Items.Remove(li);
            this.lbResultsFields.Items.Insert(itemIndex + 1, li);
        }

        protected void ibApply_Click(object sender, ButtonEventArgs e) {

            // The on-screen order is the order handed to UpdateFields; an empty chosen list passes
            // an empty list.
            var ids = lbResultsFields.Items
                .Cast<ListItem>()
                .Select(itm => new Guid(itm.Value)).ToList();

            DocTypeDefaultAdminSearchResultFieldCollection.UpdateFields(_editDocTypeId, ids);

            RemoveSessionParms();

            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Copies the document type's saved admin search fields into the chosen list. Each one is
        /// removed from the available list if present and appended unless it is already chosen, so
        /// repeated clicks add no duplicates. Appended items show the stored field name, without
        /// the special-field caption lookup.
        /// </summary>
        protected void lbAddSearchFields_Click(object sender, EventArgs e) {

            DocTypeDefaultAdminSearchFieldCollection col = new DocTypeDefaultAdminSearchFieldCollection();

            col.LoadCustom(_editDocTypeId);

            foreach (DocTypeDefaultAdminSearchField field in col) {

                ListItem item = lbAvailableFields.Items.FindByValue(field.DocTypeFieldId.Value.ToString("N"));
                if (item != null) {
                    lbAvailableFields.Items.Remove(item);
                }

                item = lbResultsFields.Items.FindByValue(field.DocTypeFieldId.Value.ToString("N"));
                if (item == null) {
                    lbResultsFields.Items.Add(new ListItem(field.UpToDocTypeFieldByDocTypeFieldId.Name,
                        field.DocTypeFieldId.Value.ToString("N")));
                }
            }
        }

        public override void RemoveSessionParms() {

        }
    }
}
