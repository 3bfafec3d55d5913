/*
 * Lets an administrator choose and order the admin search fields for the document type being
 * edited. One list box holds the available search-type fields and the other holds the chosen ones,
 * and each item's value is the field's GUID in "N" form. OnLoad fills them from the database only
 * on the first request, and the add, remove, up, down and add-template-fields handlers then
 * rearrange them across postbacks. ibApply_Click saves the chosen list in its on-screen order,
 * while cancel writes nothing.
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

    public class AdminSearchFields : DocTypeAdminForAnyCatalogBasePage {

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label Label6;
        protected Label Label7;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label9;
        protected Label labelCatalogDescription;
        protected Label Label5;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label1;
        protected Label labelDocTypeDescription;
        protected Label Label3;
        protected ListBox lbAvailableFields;
        protected ImageButton ibAdd;
        protected ImageButton ibRemove;
        protected Label Label4;
        protected ListBox lbSearchFields;
        protected LinkButton lbAddTemplateFields;
        protected ImageButton ibUp;
        protected ImageButton ibDown;
        protected WebImageButton ibApply;
        protected WebImageButton ibCancel;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            // Response.Redirect(string) ends the request, so the page never loads without a
            // document type to edit.
            if (_editDocTypeId == Guid.Empty) {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // On postbacks the lists come back from view state, so reloading here would discard
            // unsaved moves.
            if (!IsPostBack) {
                DocType dt = new DocType();
                dt.LoadByPrimaryKey(_editDocTypeId);

                this.labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;

                // Empty descriptions hide their table rows rather than showing blank labels.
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

                LoadSearchFieldsFromDB();
            }
        }

        /// <summary>
        /// Rebuilds both lists: first the saved search fields, in the order LoadCustom returns
        /// them, then as available every non-line-item search-type field of the document type that
        /// is not already chosen. Captions are the stored field names.
        /// </summary>
        private void LoadSearchFieldsFromDB() {
            this.lbAvailableFields.Items.Clear();
            this.lbSearchFields.Items.Clear();

            DocTypeDefaultAdminSearchFieldCollection col = new DocTypeDefaultAdminSearchFieldCollection();
            col.LoadCustom(_editDocTypeId);
            foreach (DocTypeDefaultAdminSearchField dta in col) {
                this.lbSearchFields.Items.Add(new ListItem(dta.UpToDocTypeFieldByDocTypeFieldId.Name,
                    dta.DocTypeFieldId.Value.ToString("N")));
            }

            DocTypeFieldCollection dtfCol = new DocTypeFieldCollection();

            dtfCol.LoadByDocTypeIdAndFieldType(_editDocTypeId, DocTypeFieldType.Search,
                DocTypeFieldLineItemType.NonLineItem);

            foreach (DocTypeField dtf in dtfCol) {

                // Compares parsed GUIDs, scanning the chosen list once for each field.
                bool exists = lbSearchFields.Items.Cast<ListItem>().Any(x => new Guid(x.Value) == dtf.Id.Value);

                if (!exists) {
                    this.lbAvailableFields.Items.Add(new ListItem(dtf.Name, dtf.Id.Value.ToString("N")));
                }
            }
        }
        protected void ibAdd_Click(object sender, ImageClickEventArgs e) {
            int itemCount = this.lbSearchFields.Items.Count;

            // Walks backwards so that RemoveAt does not shift unvisited items, and inserts each
            // selected item at the chosen list's original length. Moved items therefore keep their
            // relative order after the existing ones: with available [A,B,C], A and C selected and
            // chosen [X], the result is [X,A,C].
            for (int index = this.lbAvailableFields.Items.Count - 1; index > -1; index--) {
                ListItem item = this.lbAvailableFields.Items[index];

                if (item.Selected) {
                    this.lbAvailableFields.Items.RemoveAt(index);
                    this.lbSearchFields.Items.Insert(itemCount, item);
                    item.Selected = false;
                }
            }
        }

        protected void ibRemove_Click(object sender, ImageClickEventArgs e) {
            // Mirror of ibAdd_Click: selected search fields go to the end of the available list,
            // keeping their relative order.
            int itemCount = this.lbAvailableFields.Items.Count;

            for (int index = this.lbSearchFields.Items.Count - 1; index > -1; index--) {
                ListItem item = this.lbSearchFields.Items[index];

                if (item.Selected) {
                    this.lbSearchFields.Items.RemoveAt(index);
                    this.lbAvailableFields.Items.Insert(itemCount, item);
                    item.Selected = false;
                }
            }
        }

        protected void ibUp_Click(object sender, ImageClickEventArgs e) {
            // SelectedIndex is the first selected item, so with several selected only that one
            // moves; index 0 is already at the top.
            int itemIndex = this.lbSearchFields.SelectedIndex;
            if (itemIndex == -1 || itemIndex == 0) {
                return;
            }

            // Leaves only the moving item selected, so repeated clicks keep moving the same field.
            foreach (ListItem item in this.lbSearchFields.Items) {
                item.Selected = false;
            }

            this.lbSearchFields.Items[itemIndex].Selected = true;

            ListItem li = this.lbSearchFields.Items[itemIndex];

            // [X,Y,Z] with Z at index 2 becomes [X,Y] and then [X,Z,Y].
            this.lbSearchFields.Items.Remove(li);
            this.lbSearchFields.Items.Insert(itemIndex - 1, li);
        }

        protected void ibDown_Click(object sender, ImageClickEventArgs e) {
            int itemIndex = this.lbSearchFields.SelectedIndex;
            // The last item cannot move lower.
            if (itemIndex == -1 || this.lbSearchFields.Items.Count - 1 == itemIndex) {
                return;
            }

            foreach (ListItem item in this.lbSearchFields.Items) {
                item.Selected = false;
            }

            this.lbSearchFields.Items[itemIndex].Selected = true;
            ListItem li = this.lbSearchFields.Items[itemIndex];

            // After the removal the list is one shorter, so inserting at itemIndex + 1 moves the
            // item down one place: [X,Y,Z] with X at 0 becomes [Y,X,Z].
            this.lbSearchFields.Items.Remove(li);
            this.lbSearchFields.Items.Insert(itemIndex + 1, li);
        }

        protected void ibApply_Click(object sender, ButtonEventArgs e) {

            // The on-screen order is the order handed to UpdateFields; an empty chosen list passes
            // an empty list.
            var ids = lbSearchFields.Items
                .Cast<ListItem>()
                .Select(itm => new Guid(itm.Value)).ToList();

            DocTypeDefaultAdminSearchFieldCollection.UpdateFields(_editDocTypeId, ids);

            RemoveSessionParms();

            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Appends the fields from LoadCaptureFieldsInOrder to the chosen list in the order that
        /// collection yields them. Each one is taken out of the available list if present and
        /// skipped if it is already chosen, so repeated clicks add no duplicates.
        /// </summary>
        protected void lbAddTemplateFields_Click(object sender, EventArgs e) {

            DocTypeFieldCollection col = new DocTypeFieldCollection();

            col.LoadCaptureFieldsInOrder(_editDocTypeId);

            foreach (DocTypeField field in col) {

                ListItem item = lbAvailableFields.Items.FindByValue(field.Id.Value.ToString("N"));
                if (item != null) {
                    lbAvailableFields.Items.Remove(item);
                }

                item = lbSearchFields.Items.FindByValue(field.Id.Value.ToString("N"));
                if (item == null) {
                    lbSearchFields.Items.Add(new ListItem(field.Name, field.Id.Value.ToString("N")));
                }
            }
        }

        public override void RemoveSessionParms() {

        }
    }
}
