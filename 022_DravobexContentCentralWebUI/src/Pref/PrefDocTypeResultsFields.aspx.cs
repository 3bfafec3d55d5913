/*
 * Lets the user choose which fields, and in what order, appear in search results for one document
 * type. On the first request OnLoad fills the catalog drop-down and selects its first entry. That
 * cascades through the catalog and doc-type selection handlers into LoadSearchResultsFieldsFromDB,
 * which splits the doc type's fields into a results list box and an available list box. The add,
 * remove, up and down buttons only rearrange those two list boxes on postbacks, and ibApply_Click
 * writes the results order back. Both drop-downs' selected indexes are kept in ViewState by the
 * selection handlers and put back onto the controls in OnPreRender.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.Web.UI.GridControls;
using Dravobex.ASPNET.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Logging;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI;
using Brettle.Web.NeatUpload;
using Permission = Dravobex.ContentCentral.BusinessObjects.Permission;

namespace Dravobex.ContentCentral.WebUI.Pref
{
    /// <summary>
    /// Used to manage the fields shown in the search results for a document type
    /// </summary>
    public class PrefDocTypeResultsFields : PrefBasePage
    {
        #region controls
        protected HtmlGenericControl body;
        protected HtmlForm Form1;
        protected wucPrefTop WucPrefTop1;
        protected ScriptManager scriptManager1;
        protected Label labelSelectCatalog;
        protected Panel panelDataLists;
        protected Label labelCatalog;
        protected Infragistics.Web.UI.ListControls.WebDropDown wddCatalogs1;
        protected Label labelDocType;
        protected Infragistics.Web.UI.ListControls.WebDropDown wddDocTypes1;
        protected Panel panelError;
        protected Label labelError;
        protected HtmlGenericControl divFields;
        protected Label Label3;
        protected ListBox lbAvailableFields;
        protected ImageButton ibAdd;
        protected ImageButton ibRemove;
        protected Label Label4;
        protected ListBox lbResultsFields;
        protected LinkButton lbAddTemplateFields;
        protected ImageButton ibUp;
        protected ImageButton ibDown;
        protected Label labelSpecial;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
        protected Panel panelConfirmation;
        protected Label labelConfirmation;
        #endregion

        #region fields
        /// <summary>
        /// Replaced in OnLoad by the user for this request, so every handler that runs after OnLoad
        /// works with that user.
        /// </summary>
        User currentUser = new User();
        /// <summary>
        /// Only its CheckCreatedByWhenLoadingCatalogList flag is read, when the catalog and
        /// doc-type lists are loaded.
        /// </summary>
        FolderSettings folderSettings = new FolderSettings();
        /// <summary>
        /// ViewState key holding the selected catalog index, which OnPreRender writes back onto
        /// wddCatalogs1.
        /// </summary>
        static readonly string selectedCatalogIndex_int = "selectedCatalogIndex_int";
        /// <summary>
        /// ViewState key holding the selected doc type index; OnPreRender casts it to int, so it
        /// must be set on every first request.
        /// </summary>
        static readonly string selectedDocTypeIndex_int = "selectedDocTypeIndex_int";
        #endregion

        #region events

        /// <summary>
        /// Set the user's SideBar style based on their UserPref
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            currentUser = myUtil.GetCurrentUser(this);
            var styleTemplateId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, currentUser.Id.Value);
            Header.Controls.Add(UITheme.CreateCssLink(styleTemplateId));

            // The drop-downs and list boxes are filled only on the first request; on postbacks
            // their contents are left as they are and changed only by the event handlers.
            if (!IsPostBack) {
                // Seeded with -1 so OnPreRender has a value to cast even when no catalog or doc
                // type ends up selected.
                ViewState[selectedCatalogIndex_int] = -1;
                ViewState[selectedDocTypeIndex_int] = -1;
                divFields.Visible = false;
                ibApply.Visible = false;
                labelSelectCatalog.Visible = true;

                //fill the catalogs combo
                FillCatalogCombo();
                // With no catalogs, nothing is selected and both ViewState indexes stay at -1.
                if (wddCatalogs1.Items.Count > 0)
                {
                    SelectedCatalogIndex = 0;

                    //load the doc types
                    wddCatalogs1_SelectionChanged(null, null);
                }

                //check the  user doesn't have permission to view any docs in the catalog
                if (!currentUser.HasSpecifiedPermissionForAnyDocType("AllowDocView", true))
                {
                    // With no doc type the user may view, the lists are hidden and the method
                    // returns before the guest check and before the confirmation panel is hidden.
                    labelError.Text = GetLocalResourceObject("SR_NoViewPermission").ToString();
                    panelDataLists.Visible = false;
                    divFields.Visible = false;
                    panelError.Visible = true;
                    labelSpecial.Visible = false;
                    ibApply.Visible = false;
                    return;
                }

                else
                {
                    // Refills the doc-type drop-down for the currently selected catalog and then
                    // selects and loads its first doc type again.
                    FillDocTypeCombo();

                    if (wddDocTypes1.Items.Count > 0)
                    {
                        SelectedDocTypeIndex = 0;

                        //load the fields for the selected doc type
                        wddDocTypes1_SelectionChanged(null, null);
                    }
                }
            }

            // Guests never see the link that merges their search fields into the results list.
            lbAddTemplateFields.Visible = !currentUser.IsGuest;
            panelConfirmation.Visible = false;
        }

        /// <summary>
        /// Returns -1 when the drop-down has no selection, which the callers treat as "nothing
        /// chosen".
        /// </summary>
        int SelectedCatalogIndex
        {
            get { return wddCatalogs1.SelectedItemIndex; }

            set
            {
                var index = value;

                // An index past the last item is ignored and leaves the selection unchanged; for
                // example, setting 0 on an empty list (Count - 1 = -1) does nothing.
                if (index > (wddCatalogs1.Items.Count - 1))
                {
                    return;
                }
                
                wddCatalogs1.SelectedItemIndex = index;
            }
        }
        
        /// <summary>
        /// Works like SelectedCatalogIndex but on the doc-type drop-down.
        /// </summary>
        int SelectedDocTypeIndex
        {
            get { return wddDocTypes1.SelectedItemIndex; }

            set
            {
                var index = value;

                if (index > (wddDocTypes1.Items.Count - 1))
                {
                    return;
                }

                wddDocTypes1.SelectedItemIndex = index;
            }
        }

        #endregion

        #region methods

        void FillCatalogCombo() {
            //get a CatalogCollection of all the catalogs the user has permission to view docs in
            CatalogCollection c = new CatalogCollection();
            // Loads only catalogs in which the user holds AllowDocView.
            c.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocView", folderSettings.CheckCreatedByWhenLoadingCatalogList);

            wddCatalogs1.Items.Clear();
            foreach (Catalog catalog in c) 
            {
                // The item value is the catalog id in "N" format (32 hex digits, no hyphens),
                // which FillDocTypeCombo parses back with new Guid.
                wddCatalogs1.Items.Add(new Infragistics.Web.UI.ListControls.DropDownItem(catalog.Name, catalog.Id.Value.ToString("N")));
            }
        }
        
        /// <summary>
        /// Reads the catalog drop-down's SelectedValue, so a catalog must already be selected when
        /// this runs.
        /// </summary>
        void FillDocTypeCombo()
        {
            //get the selected catalog
            var selectedCatalogId = new Guid(wddCatalogs1.SelectedValue);

            //get the list of doctypes in the selected catalog the user has permission to view
            var d = new DocTypeCollection();
            // Filters by the same AllowDocView permission and created-by setting as the catalog
            // list.
            d.LoadByCatalogAndSpecifiedPermission(selectedCatalogId, currentUser, "AllowDocView", folderSettings.CheckCreatedByWhenLoadingCatalogList);

            wddDocTypes1.Items.Clear();
            foreach (DocType doctype in d)
            {
                wddDocTypes1.Items.Add(new Infragistics.Web.UI.ListControls.DropDownItem(doctype.Name, doctype.Id.Value.ToString("N")));
            }
        }

        /// <summary>
        /// Rebuilds both list boxes from stored data and discards any unsaved moves. Fields saved
        /// for this user go into the results list in their stored order, and every remaining
        /// non-line-item field goes into the available list.
        /// </summary>
        void LoadSearchResultsFieldsFromDB()
        {
            lbAvailableFields.Items.Clear();
            lbResultsFields.Items.Clear();

            var selectedCatalogIndex = SelectedCatalogIndex;
            var selectedDocTypeIndex = SelectedDocTypeIndex;

            // If either drop-down has no selection, both list boxes are left empty.
            if (-1 == selectedCatalogIndex || -1 == selectedDocTypeIndex)
            {
                return;
            }

            var selectedDocTypeId = new Guid(wddDocTypes1.SelectedValue);

            //get the current search results fields
            var r = new DocTypeDefaultUserSearchResultFieldCollection();
            r.LoadByDocTypeAndUser(selectedDocTypeId, currentUser.Id.Value);

            //load the results fields list box
            foreach (var _r in r) {
                // For guests, fields whose names start with "*" are left out of the results list.
                if (currentUser.IsGuest && _r.UpToDocTypeFieldByDocTypeFieldId.Name.StartsWith("*"))
                {
                    continue;
                }

                // Special fields are shown under a localized name; when the lookup returns null,
                // the stored name is used.
                var name = DocTypeField.GetSpecialFieldLocalizedFromKey(_r.UpToDocTypeFieldByDocTypeFieldId.Name) ?? _r.UpToDocTypeFieldByDocTypeFieldId.Name;
                lbResultsFields.Items.Add(new ListItem(name, _r.DocTypeFieldId.Value.ToString("N")));
            }

            //load all existing doctype fields
            var f = new DocTypeFieldCollection();
            // Loads fields of every type but excludes line-item fields, so those can never be
            // offered.
            f.LoadByDocTypeIdAndFieldType(selectedDocTypeId, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

            foreach (var dtf in f)
            {
                // The same "*" rule for guests applies to the available list.
                if (currentUser.IsGuest && dtf.Name.StartsWith("*")) {
                    continue;
                }

                //make sure it's not already in the results fields collection
                var alreadyExists = lbResultsFields.Items.Cast<ListItem>().Any(x => {
                                                                                   var fieldId = new Guid(x.Value);
                                                                                   return (fieldId == dtf.Id.Value);
                                                                               });

                if (!alreadyExists)
                {
                    var name = DocTypeField.GetSpecialFieldLocalizedFromKey(dtf.Name) ?? dtf.Name;
                    lbAvailableFields.Items.Add(new ListItem(name, dtf.Id.Value.ToString("N")));
                }
            }
        }


        /// <summary>
        /// Moves every selected available field to the end of the results list and keeps their
        /// relative order. The loop runs backwards so RemoveAt does not shift items not yet
        /// visited. Because each item is inserted at the same position i, an earlier item lands in
        /// front of the ones already moved. For example, with available [A,B,C], B and C selected
        /// and results [X], i is 1: C is inserted at 1 giving [X,C], then B at 1 giving [X,B,C].
        /// </summary>
        protected void ibAdd_Click(object sender, ImageClickEventArgs e) {
            var i = lbResultsFields.Items.Count;

            for (var index = lbAvailableFields.Items.Count - 1; index > -1; index--)
            {
                var item = lbAvailableFields.Items[index];

                if (item.Selected)
                {
                    lbAvailableFields.Items.RemoveAt(index);
                    lbResultsFields.Items.Insert(i, item);
                    item.Selected = false;
                }
            }
        }

        /// <summary>
        /// Mirror of ibAdd_Click. It moves the selected results fields to the end of the available
        /// list, in their original order, using the same backward loop and fixed insert position.
        /// </summary>
        protected void ibRemove_Click(object sender, ImageClickEventArgs e) {
            var i = lbAvailableFields.Items.Count;

            for (var index = lbResultsFields.Items.Count - 1; index > -1; index--)
            {
                var item = lbResultsFields.Items[index];

                if (item.Selected)
                {
                    lbResultsFields.Items.RemoveAt(index);
                    lbAvailableFields.Items.Insert(i, item);
                    // Clearing the selection stops the moved item from staying selected in its new
                    // list box.
                    item.Selected = false;
                }
            }
        }

        protected void ibUp_Click(object sender, ImageClickEventArgs e) {
            // SelectedIndex is the first selected item, so with several items selected only the
            // first one moves.
            var selectedIndex = lbResultsFields.SelectedIndex;

            // The top item cannot move further up.
            if (-1 == selectedIndex || selectedIndex == 0)
            {
                return;
            }

            // Clears all selections so that, after the move, only the moved item is selected.
            foreach (ListItem item in lbResultsFields.Items)
            {
                item.Selected = false;
            }

            lbResultsFields.Items[selectedIndex].Selected = true;
            var listItem = lbResultsFields.Items[selectedIndex];
            lbResultsFields.Items.Remove(listItem);
            // After removal the item goes back one slot higher; for example, in [A,B,C] with C at
            // index 2, removing it gives [A,B] and inserting at 1 gives [A,C,B].
            lbResultsFields.Items.Insert(selectedIndex - 1, listItem);
        }

        protected void ibDown_Click(object sender, ImageClickEventArgs e) {
            var selectedIndex = lbResultsFields.SelectedIndex;

            // The last item cannot move further down.
            if (-1 == selectedIndex || (lbResultsFields.Items.Count - 1) == selectedIndex)
            {
                return;
            }

            foreach (ListItem item in lbResultsFields.Items)
            {
                item.Selected = false;
            }

            lbResultsFields.Items[selectedIndex].Selected = true;
            var listItem = lbResultsFields.Items[selectedIndex];
            lbResultsFields.Items.Remove(listItem);
            // After removal the list is one shorter, so inserting at selectedIndex + 1 puts the
            // item after its former next neighbour. For example, [A,B,C] with B at 1 becomes [A,C]
            // and then [A,C,B].
            lbResultsFields.Items.Insert(selectedIndex + 1, listItem);
        }

        /// <summary>
        /// Saves the results list for the selected doc type and current user. Only the list box as
        /// it is on this postback counts, so unsaved moves made before the drop-downs were changed
        /// are lost.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
            var selectedCatalogIndex = SelectedCatalogIndex;
            var selectedDocTypeIndex = SelectedDocTypeIndex;

            if (-1 == selectedCatalogIndex || -1 == selectedDocTypeIndex)
            {
                return;
            }

            //save the selected fields
            var u = new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo(new Guid(wddDocTypes1.SelectedValue),
                                                                                       currentUser.Id.Value,
                                                                                       false);

            //build the collection of field ids in the correct order
            foreach (ListItem item in lbResultsFields.Items) {
                // The save order follows the list box order, and each value is the field id in "N"
                // format.
                u.FieldInfosInOrder.Add(new DocTypeDefaultUserSearchResultFieldCollection.UpdateFieldsInfo.FieldInfo(new Guid(item.Value)));
            }

            DocTypeDefaultUserSearchResultFieldCollection.UpdateFields(u, false, false);
            // The confirmation panel is shown only for the request that saves, because OnLoad
            // hides it on every other request.
            panelConfirmation.Visible = true;
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e) {
            // Runs before the redirect because Response.Redirect ends processing of this request.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Pref/PrefMainMenu.aspx");
        }

        /// <summary>
        /// Merges the user's custom search fields for the selected doc type into the end of the
        /// results list without saving. Each one is taken off the available list if it is there,
        /// and is added to the results list only if it is not already present. The change is stored
        /// only when Apply is pressed.
        /// </summary>
        protected void lbAddSearchFields_Click(object sender, EventArgs e) {
            var selectedCatalogIndex = SelectedCatalogIndex;
            var selectedDocTypeIndex = SelectedDocTypeIndex;

            if (-1 == selectedCatalogIndex || -1 == selectedDocTypeIndex) {
                return;
            }

            var selectedDocTypeId = new Guid(wddDocTypes1.SelectedValue);

            //get the current Search fields
            var s = new DocTypeDefaultUserSearchFieldCollection();
            s.LoadCustom(selectedDocTypeId, currentUser.Id.Value);

            //add the search fields to the results fields list box
            foreach (var _s in s) {
                //remove the field from the available list box
                var htmlItem = lbAvailableFields.Items.FindByValue(_s.DocTypeFieldId.Value.ToString("N"));
                if (htmlItem != null)
                {
                    lbAvailableFields.Items.Remove(htmlItem);
                }

                //don't add the field to the selected list box if it's already in the selected list box
                htmlItem = lbResultsFields.Items.FindByValue(_s.DocTypeFieldId.Value.ToString("N"));
                if (htmlItem == null)
                {
                    var name = DocTypeField.GetSpecialFieldLocalizedFromKey(_s.UpToDocTypeFieldByDocTypeFieldId.Name) ?? _s.UpToDocTypeFieldByDocTypeFieldId.Name;
                    // The value comes from the related field's id, which is the same id used in
                    // the lookups above.
                    lbResultsFields.Items.Add(new ListItem(name, _s.UpToDocTypeFieldByDocTypeFieldId.Id.Value.ToString("N")));
                }
            }
        }

        #endregion

        #region Page Overrides

        protected override void OnPreRender(EventArgs e) {
            // Puts the stored indexes back onto the drop-downs just before rendering; -1 shows no
            // selection.
            wddCatalogs1.SelectedItemIndex = (int)ViewState[selectedCatalogIndex_int];
            wddDocTypes1.SelectedItemIndex = (int)ViewState[selectedDocTypeIndex_int];

            base.OnPreRender(e);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Marks the field area and Apply button visible before checking the selection; the
        /// doc-type handler called below hides them again if no doc type can be selected.
        /// </summary>
        protected void wddCatalogs1_SelectionChanged(object sender, Infragistics.Web.UI.ListControls.DropDownSelectionChangedEventArgs e) {
            divFields.Visible = true;
            ibApply.Visible = true;
            labelSelectCatalog.Visible = true;
            var selectedCatalogIndex = SelectedCatalogIndex;

            if (-1 != selectedCatalogIndex)
            {
                // Recorded only for a real selection, so a -1 never replaces the previously stored
                // catalog.
                ViewState[selectedCatalogIndex_int] = selectedCatalogIndex;
                FillDocTypeCombo();
                // A new catalog always starts on its first doc type; if it has none, the setter
                // ignores 0 and the doc-type handler sees -1.
                SelectedDocTypeIndex = 0;
                wddDocTypes1_SelectionChanged(null, null);
            }
        }

        /// <summary>
        /// Stores the doc-type index and reloads both list boxes. With no selection it hides the
        /// field area and Apply button instead.
        /// </summary>
        protected void wddDocTypes1_SelectionChanged(object sender, Infragistics.Web.UI.ListControls.DropDownSelectionChangedEventArgs e) {
            divFields.Visible = true;
            ibApply.Visible = true;
            labelSelectCatalog.Visible = true;
            var selectedDocTypeIndex = SelectedDocTypeIndex;

            if (-1 != selectedDocTypeIndex)
            {
                ViewState[selectedDocTypeIndex_int] = selectedDocTypeIndex;
                LoadSearchResultsFieldsFromDB();
            }
            else {
                divFields.Visible = false;
                ibApply.Visible = false;
            }
        }

        #endregion

        /// <summary>
        /// Empty override; this page has nothing to clear from session before ibBack_Click
        /// redirects.
        /// </summary>
        public override void RemoveSessionParms() {

        }
    }
}
